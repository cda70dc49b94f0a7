/*
 * Reports available serial ports and raises PortsChanged; implementations are disposable, and the
 * enum tells insertion from removal.
 */
using System;

namespace Vellelia.CWSI.Client
{
    public interface ISerialPortService : IDisposable
    {
        event EventHandler<PortsChangedArgs> PortsChanged;

        string[] GetAvailableSerialPorts();
    }

    public enum PortsChangedEventType
    {
        Insertion,
        Removal
    }
}

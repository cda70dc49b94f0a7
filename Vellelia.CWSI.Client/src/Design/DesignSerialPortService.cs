/*
 * Reports three fixed port names and never watches hardware; the constructor attaches a no-op
 * handler, then raises PortsChanged once with null arguments.
 */
using System;

namespace Vellelia.CWSI.Client.Design
{
    class DesignSerialPortService : ISerialPortService
    {
        public DesignSerialPortService()
        {
            PortsChanged += (sender, args) => { };
            PortsChanged(this, null);
        }

        public void Dispose()
        {

        }

        public event EventHandler<PortsChangedArgs> PortsChanged;

        public string[] GetAvailableSerialPorts()
        {
            return new[] { "COM1", "COM2", "COM3" };
        }
    }
}

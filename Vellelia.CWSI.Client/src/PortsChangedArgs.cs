using System;

namespace Vellelia.CWSI.Client
{
    /// <summary>
    /// Tells whether a port appeared or disappeared, with the serial ports present after the
    /// change.
    /// </summary>
    public class PortsChangedArgs : EventArgs
    {
        public PortsChangedArgs(PortsChangedEventType eventType, string[] serialPorts)
        {
            EventType = eventType;
            SerialPorts = serialPorts;
        }

        public PortsChangedEventType EventType { get; private set; }

        public string[] SerialPorts { get; private set; }
    }
}

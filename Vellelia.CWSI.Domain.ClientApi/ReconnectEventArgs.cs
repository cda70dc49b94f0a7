namespace Vellelia.CWSI.Domain.ClientApi
{
    using System;

    /// <summary>
    /// Steps of an automatic reconnect.
    /// </summary>
    public enum ReconnectEventType
    {
        /// <summary>The connection was lost.</summary>
        Disconnected,

        /// <summary>The connection is up again.</summary>
        Connected,

        /// <summary>Every reconnect try failed.</summary>
        Failed,

        /// <summary>The server gave the client another id.</summary>
        NewGuid
    }

    public class ReconnectEventArgs : EventArgs
    {
        public ReconnectEventArgs(ReconnectEventType eventType, Guid clientGuid)
        {
            EventType = eventType;
            ClientGuid = clientGuid;
        }

        public ReconnectEventType EventType { get; }

        /// <summary>The client's id when the event was raised.</summary>
        public Guid ClientGuid { get; }
    }
}

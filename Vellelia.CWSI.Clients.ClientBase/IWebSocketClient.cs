namespace Vellelia.CWSI.Clients.ClientBase
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A binary WebSocket connection that can be opened again after it closed.
    /// </summary>
    public interface IWebSocketClient : IDisposable
    {
        event EventHandler Opened;

        event EventHandler Closed;

        event EventHandler<Exception> Error;

        event EventHandler<byte[]> DataReceived;

        /// <summary>Opens a new connection; the old one, if any, is dropped.</summary>
        void Open(string location, string subProtocol, List<KeyValuePair<string, string>> headers);

        void Send(byte[] data);

        void Close();
    }
}

/*
 * Implements IWebSocketClient with a fresh WebSocket4Net socket for each Open, with automatic
 * pings enabled. Only the socket held in _socket forwards its events. Each handler checks
 * IsCurrent, so the events of a socket that Open has replaced or Dispose has dropped never reach
 * the subscribers.
 */
namespace Vellelia.CWSI.Clients.ClientBase
{
    using System;
    using System.Collections.Generic;

    using WebSocket4Net;

    /// <summary>
    /// <see cref="IWebSocketClient"/> on WebSocket4Net. A new socket is made for each Open; it
    /// keeps the link alive with WebSocket pings.
    /// </summary>
    public class WebSocket4NetClient : IWebSocketClient
    {
        private readonly object _lock = new object();

        private WebSocket _socket;

        public event EventHandler Opened;

        public event EventHandler Closed;

        public event EventHandler<Exception> Error;

        public event EventHandler<byte[]> DataReceived;

        public void Open(string location, string subProtocol, List<KeyValuePair<string, string>> headers)
        {
            WebSocket socket = new WebSocket(location, subProtocol, null, headers)
                                   {
                                       EnableAutoSendPing = true
                                   };
            // The handlers are attached before the socket becomes current and before it opens, so
            // none of its own events is missed.
            socket.Opened += (s, e) => { if (IsCurrent(s)) Opened?.Invoke(this, EventArgs.Empty); };
            socket.Closed += (s, e) => { if (IsCurrent(s)) Closed?.Invoke(this, EventArgs.Empty); };
            socket.Error += (s, e) => { if (IsCurrent(s)) Error?.Invoke(this, e.Exception); };
            socket.DataReceived += (s, e) => { if (IsCurrent(s)) DataReceived?.Invoke(this, e.Data); };

            WebSocket old;
            lock (_lock)
            {
                old = _socket;
                _socket = socket;
            }

            // The old socket is closed only after the swap, so its Closed event fails IsCurrent
            // and is not reported as a close of the new connection.
            DisposeSocket(old);
            socket.Open();
        }

        public void Send(byte[] data)
        {
            // The field is read once; after Dispose or before the first Open it is null, and Send
            // throws.
            WebSocket socket = _socket;
            if (socket == null)
            {
                throw new InvalidOperationException("The connection is not open.");
            }

            socket.Send(data, 0, data.Length);
        }

        public void Close()
        {
            WebSocket socket = _socket;
            // Only an open or connecting socket is closed; the socket stays in _socket, so its
            // Closed event still reaches the subscribers.
            if (socket != null && (socket.State == WebSocketState.Open || socket.State == WebSocketState.Connecting))
            {
                socket.Close();
            }
        }

        public void Dispose()
        {
            WebSocket socket;
            lock (_lock)
            {
                socket = _socket;
                _socket = null;
            }

            // The field is cleared first, so a Closed event raised during disposal is not
            // forwarded.
            DisposeSocket(socket);
        }

        private bool IsCurrent(object socket)
        {
            return ReferenceEquals(socket, _socket);
        }

        private static void DisposeSocket(WebSocket socket)
        {
            if (socket == null)
            {
                return;
            }

            if (socket.State == WebSocketState.Open || socket.State == WebSocketState.Connecting)
            {
                socket.Close();
            }

            socket.Dispose();
        }
    }
}

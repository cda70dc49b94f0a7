/*
 * Keeps one client connection to the CWSI server over an IWebSocketClient. ConnectAsync and each
 * reconnect try go through OpenAsync, which opens the socket and waits on a shared
 * TaskCompletionSource. The socket callbacks settle that source: ReceiveConnected with the
 * server's status, OnError or OnClosed with a failure, or cancellation. Each received frame is
 * split by the serializer and passed to the derived class's Route. When a connection that was up
 * closes without Shutdown, OnClosed starts ReconnectAsync in the background.
 */
namespace Vellelia.CWSI.Clients.ClientBase
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Vellelia.CWSI.Domain.ClientApi;
    using Vellelia.CWSI.Domain.ClientApi.Interfaces;
    using Vellelia.CWSI.Domain.CommonApi;
    using Vellelia.CWSI.Domain.CommonApi.Entities;
    using Vellelia.CWSI.Domain.CommonApi.Interfaces;
    using Vellelia.CWSI.Infrastructure.Logging;
    using Vellelia.CWSI.Infrastructure.Serialization;

    /// <summary>
    /// Connection to the CWSI server: opens the WebSocket with the configured subprotocol and
    /// headers, waits for the server's <see cref="ServerMethod.Connected"/> message with the id it
    /// gives this client, splits every received message into header and payload for
    /// <see cref="Route"/>, and reconnects after a lost connection until <see cref="Shutdown"/>.
    /// </summary>
    public abstract class CWSIClientBase : IDisposable
    {
        /// <summary>
        /// Guards _connected, _shuttingDown and the replacement of _shutdownSource, which both the
        /// socket callbacks and the public methods touch.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Holds the completion source of the latest OpenAsync. It is never cleared, so once it has
        /// completed, later TrySetResult calls on it simply return false.
        /// </summary>
        private TaskCompletionSource<Status> _pendingConnect;

        /// <summary>
        /// Shutdown cancels it to stop ReconnectAsync; ConnectAsync replaces it once it is
        /// cancelled, so a new connection can reconnect again.
        /// </summary>
        private CancellationTokenSource _shutdownSource = new CancellationTokenSource();

        /// <summary>
        /// True only between a successful OpenAsync and the next close or Shutdown; OnClosed uses
        /// it to tell a lost connection from a failed connect.
        /// </summary>
        private bool _connected;

        private bool _shuttingDown;

        protected CWSIClientBase(
            ICWSIClientConfiguration config,
            ICWSISerializer serializer,
            IWebSocketClient webSocketClient,
            ICWSIClientConnectionInfo connectionInfo,
            ICWSILogger logger)
        {
            Configuration = config;
            // Each missing dependency is replaced by a default; config has no such default and is
            // dereferenced here when no serializer is given.
            Serializer = serializer ?? new ProtobufNetSerializer(config.ServerApiVersion);
            WebSocket = webSocketClient ?? new WebSocket4NetClient();
            ConnectionInfo = connectionInfo ?? new CWSIClientConnectionInfo(Guid.Empty);
            Log = logger ?? LoggerFactory.GetLogger(GetType());

            // ReceiveConnected is what completes OpenAsync; registering Connected a second time
            // would make Dictionary.Add throw.
            ServerMethodRoutes.Add(ServerMethod.Connected, ReceiveConnected);

            WebSocket.DataReceived += OnDataReceived;
            WebSocket.Error += OnError;
            WebSocket.Closed += OnClosed;
        }

        public event EventHandler<ReconnectEventArgs> NotifyReconnectEvent;

        public ICWSIClientConnectionInfo ConnectionInfo { get; private set; }

        public ICWSIClientConfiguration Configuration { get; }

        protected ICWSILogger Log { get; }

        protected ICWSISerializer Serializer { get; }

        protected IWebSocketClient WebSocket { get; }

        protected bool Disposed { get; set; }

        protected Dictionary<ClientMethod, Action<CWSIMessageArgs>> ClientMethodRoutes { get; } =
            new Dictionary<ClientMethod, Action<CWSIMessageArgs>>();

        protected Dictionary<ServerMethod, Action<CWSIMessageArgs>> ServerMethodRoutes { get; } =
            new Dictionary<ServerMethod, Action<CWSIMessageArgs>>();

        /// <summary>
        /// Connects and completes once the server has given this client its id. A failure comes
        /// back as a status; cancelling throws <see cref="OperationCanceledException"/>.
        /// </summary>
        public async Task<Status> ConnectAsync(CancellationToken cancellationToken)
        {
            lock (_lock)
            {
                _shuttingDown = false;
                // A source cancelled by an earlier Shutdown would end every later reconnect at
                // once, so it is replaced.
                if (_shutdownSource.IsCancellationRequested)
                {
                    _shutdownSource = new CancellationTokenSource();
                }
            }

            Status status = await OpenAsync(cancellationToken).ConfigureAwait(false);
            if (status.Code != HttpStatusCode.OK)
            {
                // A failed first connect is reported as Disconnected; ConnectAsync itself does not
                // start reconnecting.
                RaiseReconnectEvent(ReconnectEventType.Disconnected);
            }

            return status;
        }

        /// <summary>
        /// Closes the connection for good: no reconnect, no more pings.
        /// </summary>
        public void Shutdown()
        {
            lock (_lock)
            {
                _shuttingDown = true;
                _connected = false;
                // Cancelling stops a running ReconnectAsync, both in its delay and in the
                // OpenAsync it is waiting on.
                _shutdownSource.Cancel();
            }

            // A connect that is still waiting now ends as cancelled, before the close can complete
            // it with a failure status.
            _pendingConnect?.TrySetCanceled();
            WebSocket.Close();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Disposed)
            {
                return;
            }

            if (disposing)
            {
                Shutdown();
                WebSocket.Dispose();
            }

            Disposed = true;
        }

        protected abstract void Route(CWSIMessageArgs args);

        protected void Send(byte[] message)
        {
            WebSocket.Send(message);
        }

        private async Task<Status> OpenAsync(CancellationToken cancellationToken)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inline inside
            // the socket callback that completes the source.
            var pending = new TaskCompletionSource<Status>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pendingConnect = pending;
            using (cancellationToken.Register(() =>
                {
                    // The socket is closed only when cancellation wins the race; a source the
                    // server has already completed is left alone.
                    if (pending.TrySetCanceled())
                    {
                        CloseQuietly();
                    }
                }))
            {
                Log.Info($"Connecting to {Configuration.Location}");
                try
                {
                    WebSocket.Open(Configuration.Location, Configuration.SubProtocol, Configuration.CustomHeaders);
                }
                catch (Exception ex)
                {
                    pending.TrySetResult(new Status { Code = HttpStatusCode.InternalServerError, Message = ex.Message });
                }

                Status status = await pending.Task.ConfigureAwait(false);
                lock (_lock)
                {
                    // A Shutdown that ran while this connect was pending keeps the client
                    // disconnected, even after an OK status.
                    _connected = status.Code == HttpStatusCode.OK && !_shuttingDown;
                }

                return status;
            }
        }

        private void CloseQuietly()
        {
            try
            {
                WebSocket.Close();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void ReceiveConnected(CWSIMessageArgs args)
        {
            MessageMetadata metadata = args.MessageMetadata;
            ConnectionInfo = new CWSIClientConnectionInfo(metadata.DestinationGuid);
            Log.Info($"Server accepted the connection, client id {metadata.DestinationGuid}");
            // The server's status is used when the server sent one; otherwise the connect counts
            // as OK.
            _pendingConnect?.TrySetResult(metadata.Status ?? new Status { Code = HttpStatusCode.OK, Message = "Connected" });
        }

        private void OnDataReceived(object sender, byte[] data)
        {
            try
            {
                MessageMetadata metadata = Serializer.GetMetadata(data, out byte[] payload);
                Route(new CWSIMessageArgs { MessageMetadata = metadata, Message = payload });
            }
            catch (Exception ex)
            {
                // Bad frames and exceptions from Route are logged and dropped, so the socket's
                // receive callback never throws.
                Log.Error(ex);
            }
        }

        private void OnError(object sender, Exception exception)
        {
            Log.Error(exception);
            _pendingConnect?.TrySetResult(new Status { Code = HttpStatusCode.InternalServerError, Message = exception.Message });
        }

        private void OnClosed(object sender, EventArgs e)
        {
            bool lost;
            lock (_lock)
            {
                // A connection counts as lost only if it was up and Shutdown did not close it; a
                // close during a connect finds _connected false.
                lost = _connected && !_shuttingDown;
                _connected = false;
            }

            // If this call completes a pending connect, the close ended that attempt, and its
            // caller handles the failure. After a successful connect the source has already
            // completed, so TrySetResult returns false and the code goes on to the reconnect
            // check.
            if (_pendingConnect != null && _pendingConnect.TrySetResult(new Status { Code = HttpStatusCode.InternalServerError, Message = "The connection was closed." }))
            {
                return;
            }

            if (lost)
            {
                Log.Info("Connection lost");
                RaiseReconnectEvent(ReconnectEventType.Disconnected);
                Task.Run(ReconnectAsync);
            }
        }

        /// <summary>
        /// Tries <see cref="ICWSIClientConfiguration.ReconnectAttempts"/> times, waiting
        /// <see cref="ICWSIClientConfiguration.ReconnectTimeout"/> seconds before each try.
        /// </summary>
        private async Task ReconnectAsync()
        {
            CancellationToken shutdown = _shutdownSource.Token;
            Guid previousId = ConnectionInfo.ClientId;
            // With 0 attempts the loop is skipped and Failed is raised at once. With 3 attempts
            // and a timeout of 5, each try starts about 5 seconds after the previous try ended.
            for (int attempt = 1; attempt <= Configuration.ReconnectAttempts; attempt++)
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(Configuration.ReconnectTimeout), shutdown).ConfigureAwait(false);
                    Log.Info($"Reconnect attempt {attempt} of {Configuration.ReconnectAttempts}");
                    Status status = await OpenAsync(shutdown).ConfigureAwait(false);
                    if (status.Code == HttpStatusCode.OK)
                    {
                        // NewGuid is raised before Connected, so a handler sees the id change
                        // first.
                        if (ConnectionInfo.ClientId != previousId)
                        {
                            RaiseReconnectEvent(ReconnectEventType.NewGuid);
                        }

                        RaiseReconnectEvent(ReconnectEventType.Connected);
                        return;
                    }

                    Log.Error($"Reconnect attempt {attempt} failed: {status.Message}");
                }
                catch (OperationCanceledException)
                {
                    // A Shutdown during the delay or the open ends the loop without raising
                    // Failed.
                    return;
                }
            }

            Log.Error("Reconnect failed");
            RaiseReconnectEvent(ReconnectEventType.Failed);
        }

        private void RaiseReconnectEvent(ReconnectEventType eventType)
        {
            NotifyReconnectEvent?.Invoke(this, new ReconnectEventArgs(eventType, ConnectionInfo.ClientId));
        }
    }
}

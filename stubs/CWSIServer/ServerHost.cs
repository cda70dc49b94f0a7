// Stand-in for the CWSI server (see Program.cs): the WebSocket host and the request/reply exchange.
namespace CWSIServer
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Net;
    using System.Threading;

    using Vellelia.CWSI.Domain.CommonApi;
    using Vellelia.CWSI.Infrastructure.Serialization;

    using WebSocketSharp.Server;

    /// <summary>
    /// Accepts one producer at ws://127.0.0.1:{port}/{endpoint} with the given subprotocol,
    /// sends it requests and waits for the replies.
    /// </summary>
    public class ServerHost : IDisposable
    {
        private readonly WebSocketServer _server;

        private readonly BlockingCollection<Tuple<MessageMetadata, byte[]>> _replies =
            new BlockingCollection<Tuple<MessageMetadata, byte[]>>();

        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();

        private ProducerSession _session;

        private int _nextMethodId;

        public ServerHost(int port, string endpoint, string subProtocol, TextWriter output)
        {
            Out = output;
            Serializer = new ProtobufNetSerializer(1);
            _server = new WebSocketServer(IPAddress.Loopback, port, false);
            _server.AddWebSocketService<ProducerSession>(
                "/" + endpoint,
                session =>
                    {
                        session.Host = this;
                        session.Protocol = subProtocol;
                    });
        }

        public TextWriter Out { get; }

        public ICWSISerializer Serializer { get; }

        /// <summary>Id given to the producer now connected; Guid.Empty when none is.</summary>
        public Guid ProducerId => _session?.ProducerId ?? Guid.Empty;

        public void Start()
        {
            _server.Start();
        }

        public bool WaitForProducer(TimeSpan timeout)
        {
            return _connected.Wait(timeout);
        }

        /// <summary>
        /// Sends one request and returns the reply header and payload, or null when none came in
        /// time.
        /// </summary>
        public Tuple<MessageMetadata, byte[]> Request(MessageMetadata metadata, byte[] payload, TimeSpan timeout)
        {
            ProducerSession session = _session;
            if (session == null)
            {
                throw new InvalidOperationException("No producer is connected.");
            }

            while (_replies.TryTake(out _))
            {
            }

            metadata.Source = metadata.Source ?? "CWSIServer consumer";
            metadata.Destination = "producer";
            metadata.DestinationGuid = session.ProducerId;
            metadata.ClientMethodId = Interlocked.Increment(ref _nextMethodId);
            byte[] header = Serializer.PackNoPayloadMessage(metadata);
            var frame = new byte[header.Length + (payload?.Length ?? 0)];
            header.CopyTo(frame, 0);
            payload?.CopyTo(frame, header.Length);
            session.SendFrame(frame);
            return _replies.TryTake(out Tuple<MessageMetadata, byte[]> reply, timeout) ? reply : null;
        }

        /// <summary>Closes the producer's connection, as a server restart would.</summary>
        public void DropProducer()
        {
            _session?.Drop();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        internal void SetSession(ProducerSession session)
        {
            _session = session;
            _connected.Set();
        }

        internal void ClearSession(ProducerSession session)
        {
            if (ReferenceEquals(_session, session))
            {
                _session = null;
                _connected.Reset();
            }
        }

        internal void Receive(byte[] data)
        {
            MessageMetadata metadata = Serializer.GetMetadata(data, out byte[] payload);
            _replies.Add(Tuple.Create(metadata, payload));
        }
    }
}

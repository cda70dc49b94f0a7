/*
 * Checks the producer client end to end against a `ServerHost` on a loopback port. The host
 * listens and the producer connects to it. The host then plays the consumer: `_host.Request` sends
 * metadata to the producer and waits for a reply tuple of metadata and payload bytes.
 * `FakeController` answers those requests, and the test reads back what it last saw through
 * `LastSource` and `LastCalibratorId`. The host's log is kept in `_serverOutput` so tests can
 * check the handshake headers. A new instance is built for each test, so each test gets its own
 * port, host and controller, and `Dispose` tears them down.
 */
namespace Messaging.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    using CWSIServer;

    using Vellelia.CWSI.Clients.Producer;
    using Vellelia.CWSI.Domain.ClientApi;
    using Vellelia.CWSI.Domain.ClientApi.Entities;
    using Vellelia.CWSI.Domain.CommonApi;
    using Vellelia.CWSI.Domain.CommonApi.Entities;
    using Vellelia.CWSI.Infrastructure.Configuration.Client;
    using Vellelia.CWSI.Infrastructure.Configuration.CustomSections;
    using Vellelia.CWSI.Infrastructure.Security;

    using Xunit;

    using HttpStatusCode = Vellelia.CWSI.Domain.CommonApi.Entities.HttpStatusCode;

    /// <summary>
    /// The producer against the stand-in server on a free loopback port.
    /// </summary>
    public class ProducerTests : IDisposable
    {
        /// <summary>
        /// Source id that requests claim to come from; replies must be addressed back to it as
        /// `DestinationGuid`.
        /// </summary>
        private static readonly Guid Consumer = new Guid("00000000-0000-0000-0000-00000000000a");

        /// <summary>
        /// Shared limit for connecting, for each request and for waiting on each reconnect event.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Server log text that tests search for handshake header lines. It is written through a
        /// synchronized wrapper because the host writes to it outside the test thread.
        /// </summary>
        private readonly StringWriter _serverOutput = new StringWriter();

        private readonly FakeController _controller = new FakeController();

        private readonly int _port;

        /// <summary>
        /// Not readonly because the reconnect test disposes the host partway through and sets this
        /// to null.
        /// </summary>
        private ServerHost _host;

        /// <summary>
        /// Null until `Connect` runs, so `Dispose` checks for null.
        /// </summary>
        private ProducerClient _producer;

        public ProducerTests()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped at once so
            // the host can bind that port number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // `TextWriter.Synchronized` serializes writes from the host's threads into the shared
            // `StringWriter`.
            _host = new ServerHost(_port, "cwsi", "cwsi", TextWriter.Synchronized(_serverOutput));
            _host.Start();
        }

        public void Dispose()
        {
            // The producer is shut down before the host goes away, so its reconnect logic is not
            // triggered by the host closing. Each member may be null: `_producer` if `Connect`
            // never ran, `_host` after the reconnect test.
            _producer?.Shutdown();
            _producer?.Dispose();
            _host?.Dispose();
        }

        [Fact]
        public void ServesClientInfoRequest()
        {
            // With zero reconnect attempts, a lost connection would not be retried during this
            // test.
            Connect(attempts: 0);

            // The metadata has no payload, and the call blocks until the producer's reply arrives
            // or `Timeout` passes.
            var reply = _host.Request(new MessageMetadata { ClientMethod = ClientMethod.GetClientInfo, SourceGuid = Consumer }, null, Timeout);

            Assert.NotNull(reply);
            MessageMetadata metadata = reply.Item1;
            // A request is answered with the matching `_cb` method, routed back to the sender,
            // with the producer's own id as the source.
            Assert.Equal(ClientMethod.GetClientInfo_cb, metadata.ClientMethod);
            Assert.Equal(HttpStatusCode.OK, metadata.Status.Code);
            Assert.Equal(Consumer, metadata.DestinationGuid);
            Assert.Equal(_host.ProducerId, metadata.SourceGuid);
            Assert.Equal(Consumer, _controller.LastSource);
            // The payload bytes are decoded with the host's serializer, so both ends must agree on
            // the `ClientInfo` layout.
            ClientInfo info = _host.Serializer.GetPayload<ClientInfo>(reply.Item2);
            Assert.Equal("test client", info.Name);
            Assert.Equal("COM3", info.Ports[0].Serial);
            // The handshake sends the secret as `HashBuilder`'s hash of "s3cret", not the plain
            // text. The host logs each header as "header Name: value".
            Assert.Contains("header Secret: " + HashBuilder.BuildHashForSecret("s3cret"), _serverOutput.ToString());
            Assert.Contains("header ClientType: Cwsi", _serverOutput.ToString());
        }

        [Fact]
        public void ControllerStatusAndFailuresTravelBack()
        {
            Connect(attempts: 0);

            // Three outcomes: a request the controller refuses, a request whose handling fails,
            // and metadata with no `ClientMethod` set.
            var refused = _host.Request(
                new MessageMetadata { ClientMethod = ClientMethod.ReserveCalibrator, SourceGuid = Consumer, CalibratorId = "cal-1" }, null, Timeout);
            var failed = _host.Request(
                new MessageMetadata { ClientMethod = ClientMethod.GetCalibratorSettings, SourceGuid = Consumer, CalibratorId = "cal-1" }, null, Timeout);
            var unnamed = _host.Request(new MessageMetadata { SourceGuid = Consumer }, null, Timeout);

            Assert.Equal("cal-1", _controller.LastCalibratorId);
            Assert.Equal(ClientMethod.ReserveCalibrator_cb, refused.Item1.ClientMethod);
            // A refusal still comes back as the normal `_cb` reply, carrying the controller's
            // `BadRequest` status and the calibrator id.
            Assert.Equal(HttpStatusCode.BadRequest, refused.Item1.Status.Code);
            Assert.Equal("cal-1", refused.Item1.CalibratorId);
            // A failure is reported as `ClientError` instead of `GetCalibratorSettings_cb`, with
            // `BadRequest` status and an empty payload, and it is still addressed to the sender.
            Assert.Equal(ClientMethod.ClientError, failed.Item1.ClientMethod);
            Assert.Equal(HttpStatusCode.BadRequest, failed.Item1.Status.Code);
            Assert.Equal(Consumer, failed.Item1.DestinationGuid);
            Assert.Empty(failed.Item2);
            // Metadata whose method is left at its default is also answered with `ClientError`.
            Assert.Equal(ClientMethod.ClientError, unnamed.Item1.ClientMethod);
            Assert.Equal(Consumer, unnamed.Item1.DestinationGuid);
        }

        [Fact]
        public void ReconnectsAfterDropAndFailsWhenServerIsGone()
        {
            var events = new BlockingCollection<ReconnectEventArgs>();
            // Two attempts let the first drop be recovered. The test then expects the attempts
            // against a server that has been disposed to end in `Failed`.
            Connect(attempts: 2, events: events);
            Guid firstId = _producer.ConnectionInfo.ClientId;

            // The expected sequence after the drop is `Disconnected` under the old id, `NewGuid`
            // with a different id, then `Connected`.
            _host.DropProducer();
            ReconnectEventArgs disconnected = Next(events);
            ReconnectEventArgs newGuid = Next(events);
            ReconnectEventArgs connected = Next(events);
            _host.Dispose();
            // Setting this to null keeps `Dispose` from disposing the host a second time.
            _host = null;
            // With no server left, the producer reports `Disconnected` and then `Failed`.
            ReconnectEventArgs lost = Next(events);
            ReconnectEventArgs failed = Next(events);

            Assert.Equal(ReconnectEventType.Disconnected, disconnected.EventType);
            Assert.Equal(firstId, disconnected.ClientGuid);
            Assert.Equal(ReconnectEventType.NewGuid, newGuid.EventType);
            Assert.NotEqual(firstId, newGuid.ClientGuid);
            Assert.Equal(ReconnectEventType.Connected, connected.EventType);
            // After reconnecting, the producer's `ConnectionInfo` holds the id announced in the
            // `NewGuid` event.
            Assert.Equal(newGuid.ClientGuid, _producer.ConnectionInfo.ClientId);
            Assert.Equal(ReconnectEventType.Disconnected, lost.EventType);
            Assert.Equal(ReconnectEventType.Failed, failed.EventType);
        }

        /// <summary>
        /// Builds a client configuration aimed at the host's port and endpoint, creates the
        /// producer around the shared controller, and connects while blocking the test thread. It
        /// asserts an OK status and that the producer's id is the one the host assigned.
        /// </summary>
        private void Connect(int attempts, BlockingCollection<ReconnectEventArgs> events = null)
        {
            var section = new ClientConfiguration();
            section.ServerLocation.Scheme = "ws";
            section.ServerLocation.Address = "127.0.0.1";
            section.ServerLocation.Port = _port;
            section.ServerLocation.Endpoint = "cwsi";
            section.Subprotocol.Name = "CWSI";
            section.Authentication.UserName = "tester";
            section.Authentication.Secret = "s3cret";
            section.ClientTypeConfig.Description = "test machine";
            section.Reconnect.Attempts = attempts;
            // Short reconnect timeout keeps the reconnect test fast.
            section.Reconnect.Timeout = 1;
            _producer = new ProducerClient(CWSIClientConfiguration.FromSettings(section), _controller);
            // The handler is attached before connecting, so no reconnect event can be missed.
            if (events != null)
            {
                _producer.NotifyReconnectEvent += (sender, e) => events.Add(e);
            }

            // The token cancels after `Timeout`, so a hung handshake fails the test instead of
            // blocking it.
            Status status = _producer.ConnectAsync(new CancellationTokenSource(Timeout).Token).Result;

            Assert.Equal(HttpStatusCode.OK, status.Code);
            Assert.Equal(_host.ProducerId, _producer.ConnectionInfo.ClientId);
        }

        private static ReconnectEventArgs Next(BlockingCollection<ReconnectEventArgs> events)
        {
            // Waits up to `Timeout` for the next event, in the order the producer raised them, and
            // fails the test with a message if none arrives.
            Assert.True(events.TryTake(out ReconnectEventArgs e, Timeout), "no reconnect event");
            return e;
        }
    }
}

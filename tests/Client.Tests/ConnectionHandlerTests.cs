/*
 * Drives ConnectionHandler against an in-process ServerHost on a loopback port, a listener that
 * never answers, or a port where nobody listens. CreateHandler puts every ConnectionChanged,
 * ReConnectChanged and UnhandledException notice into one list in the order they are raised. Each
 * test can then assert the exact sequence of connection states, reconnect events and errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CWSIServer;
using FcintfCalibrator;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Client.Services;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using HttpStatusCode = Vellelia.CWSI.Domain.CommonApi.Entities.HttpStatusCode;
using Xunit;

namespace Vellelia.CWSI.Client.Tests
{
    /// <summary>
    /// The client's connection against the stand-in server (or a port where none answers).
    /// </summary>
    public class ConnectionHandlerTests
    {
        /// <summary>
        /// One list for all three events, so booleans, ReconnectEventType values and exception
        /// objects are interleaved in arrival order.
        /// </summary>
        private readonly List<object> _notices = new List<object>();

        private ConnectionHandler CreateHandler(int port, int connectionTimeout = 180)
        {
            var settings = TestSettings.Create();
            settings.Port = port;
            settings.ConnectionTimeout = connectionTimeout;
            settings.ReconnectTimeout = 1;
            var handler = new ConnectionHandler(CommonInterfaceFactory.HandlerInstance, settings);
            handler.ConnectionChanged += (sender, e) => _notices.Add(e.IsConnected);
            handler.ReConnectChanged += (sender, e) => _notices.Add(e.EventType);
            handler.UnhandledException += (sender, e) => _notices.Add(e.ExceptionObject);
            return handler;
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick a free loopback port, which is then released. It is
        /// free when returned but not held, so another process could take it before the test binds
        /// it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Polls until the condition holds or 20 seconds pass, and returns false on timeout so
            // the caller can assert on the result.
            return SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(20));
        }

        [Fact]
        public async Task ConnectServesRequestsAndDisconnectReleasesTheCalibrators()
        {
            int port = FreePort();
            using (var server = new ServerHost(port, "cwsi", "cwsi", TextWriter.Null))
            {
                server.Start();
                var handler = CreateHandler(port);
                // fresh: false keeps the settings the handler just loaded. The calibrator is
                // enabled on COM3 so that the client lists it among its serial devices.
                var calibrator = TestSettings.FciCalibrator(TestSettings.Create(false));
                calibrator.Serial.Enabled = true;
                calibrator.Serial.SetPort(new Port { Serial = "COM3" });

                await handler.Connect();

                Assert.True(handler.IsConnected);
                Assert.True(server.WaitForProducer(TimeSpan.FromSeconds(20)));
                Assert.Equal(server.ProducerId.ToString(), handler.ClientUniqueId);
                Assert.Equal(new object[] { true }, _notices);

                // Takes the calibrator id the client reports for the FCI model and has the server
                // ask the client to reserve it. The answer must be the _cb method with status OK.
                var id = CommonInterfaceFactory.HandlerInstance.GetClientInfo().DtoResult.SerialDevices.Single(d => d.Model == Registration.Name).CalibratorId;
                var reply = server.Request(new MessageMetadata { ClientMethod = ClientMethod.ReserveCalibrator, SourceGuid = Guid.NewGuid(), CalibratorId = id }, null, TimeSpan.FromSeconds(20));
                Assert.Equal(ClientMethod.ReserveCalibrator_cb, reply.Item1.ClientMethod);
                Assert.Equal(HttpStatusCode.OK, reply.Item1.Status.Code);
                Assert.True(calibrator.IsReserved);

                handler.Disconnect();
                Assert.False(handler.IsConnected);
                // Disconnect releases the reservation, and ConnectionChanged fires once more, with
                // false.
                Assert.False(calibrator.IsReserved);
                Assert.Equal(new object[] { true, false }, _notices);
                Assert.True(WaitFor(() => server.ProducerId == Guid.Empty));
            }
        }

        [Fact]
        public async Task LostConnectionIsRestoredUnderTheNewId()
        {
            int port = FreePort();
            using (var server = new ServerHost(port, "cwsi", "cwsi", TextWriter.Null))
            {
                server.Start();
                var handler = CreateHandler(port);
                await handler.Connect();
                string firstId = handler.ClientUniqueId;

                // After the server drops the producer, the handler reports Disconnected, then
                // NewGuid, then Connected. No second ConnectionChanged notice follows the first
                // true.
                server.DropProducer();

                Assert.True(WaitFor(() => _notices.Contains(ReconnectEventType.Connected)));
                Assert.Equal(new object[] { true, ReconnectEventType.Disconnected, ReconnectEventType.NewGuid, ReconnectEventType.Connected }, _notices);
                Assert.NotEqual(firstId, handler.ClientUniqueId);
                Assert.True(WaitFor(() => server.ProducerId.ToString() == handler.ClientUniqueId));
                handler.Disconnect();
            }
        }

        [Fact]
        public async Task ConnectGivesUpAfterTheTimeoutOrWhenCanceled()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                // The listener completes TCP connections but never replies. With a timeout of 1,
                // Connect ends with an OperationCanceledException, reported through
                // UnhandledException as the only notice.
                var handler = CreateHandler(((IPEndPoint)silent.LocalEndpoint).Port, connectionTimeout: 1);
                await handler.Connect();
                Assert.IsAssignableFrom<OperationCanceledException>(_notices.Single());

                handler = CreateHandler(((IPEndPoint)silent.LocalEndpoint).Port);
                _notices.Clear();
                Task connect = handler.Connect();
                // Canceling right after Connect starts gives the same single
                // OperationCanceledException notice and leaves the handler disconnected.
                handler.CancelConnect();
                await connect;
                Assert.IsAssignableFrom<OperationCanceledException>(_notices.Single());
                Assert.False(handler.IsConnected);
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public async Task RefusedConnectionIsReported()
        {
            // Nothing listens on this port, so the connection is refused. The first notice is
            // Disconnected, the second is an exception that is not a cancellation, and nothing
            // follows.
            var handler = CreateHandler(FreePort());

            await handler.Connect();

            Assert.False(handler.IsConnected);
            Assert.Equal(ReconnectEventType.Disconnected, _notices[0]);
            Assert.IsNotType<OperationCanceledException>(_notices[1]);
            Assert.Equal(2, _notices.Count);
        }
    }
}

/*
 * Manages the client's single connection to the server through a producer client. Connect builds a
 * controller and producer client from the client settings and awaits ConnectAsync under a timeout
 * token. It reports every failure through UnhandledException rather than throwing. On success it
 * stores the server-assigned id and raises ConnectionChanged(true). IsConnected depends only on
 * that id being non-empty, so Connect, Disconnect and the reconnect handler track connection state
 * by setting or clearing it. CancelConnect cancels the token source made by the latest Connect, so
 * it needs Connect to have run first.
 */
namespace Vellelia.CWSI.Client.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Vellelia.CWSI.Client.CommonInterface;
    using Vellelia.CWSI.Client.Model;
    using Vellelia.CWSI.Infrastructure.Logging;
    using Vellelia.CWSI.Domain.ClientApi;
    using Vellelia.CWSI.Clients.Producer;
    using Vellelia.CWSI.Domain.ClientApi.Interfaces;
    using Vellelia.CWSI.Domain.CommonApi.Interfaces;
    using Vellelia.CWSI.Client.Common;

    internal class ConnectionHandler : IConnectionHandler
    {
        /// <summary>
        /// Static logging instance for this class.
        /// </summary>
        private static readonly ICWSILogger Log = LoggerFactory.GetLogger(typeof(ConnectionHandler));

        private readonly ICommonInterfaceHandler _commonInterfaceHandler;
        private readonly IClientSettings _clientSettings;
        /// <summary>
        /// Created by Connect and null until then, which is why Disconnect checks it before
        /// shutting it down.
        /// </summary>
        private IProducerClientAsync _producerClient;
        /// <summary>
        /// Created anew on each Connect; CancelConnect cancels whichever source the latest Connect
        /// created.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// An empty string means not connected; IsConnected reads only this value.
        /// </summary>
        public string ClientUniqueId
        {
            get; private set;
        }

        public ConnectionHandler(ICommonInterfaceHandler commonInterfaceHandler, IClientSettings clientSettings)
        {
            if (commonInterfaceHandler == null)
            {
                throw new ArgumentNullException("commonInterfaceHandler");
            }

            if (clientSettings == null)
            {
                throw new ArgumentNullException("clientSettings");
            }

            this._commonInterfaceHandler = commonInterfaceHandler;
            this._clientSettings = clientSettings;

            this.ClientUniqueId = "";
        }

        public event ConnectionChangedEventHandler ConnectionChanged;

        public event UnhandledExceptionEventHandler UnhandledException;
        
        public event ReConnectChangedEventHandler ReConnectChanged;

        public async Task Connect()
        {
            ICWSIClientConfiguration clientConfiguration = _clientSettings.ClientConfiguration;
            CWSIClientController clientController = new CWSIClientController(this._commonInterfaceHandler);
            _producerClient = new ProducerClient(clientConfiguration, clientController);
            _producerClient.NotifyReconnectEvent += ReConnect;
            // ConnectionTimeout is in seconds and the source takes milliseconds, so the default
            // 180 becomes 180000 ms before the token cancels on its own.
            _cancellationTokenSource = new CancellationTokenSource(_clientSettings.ConnectionTimeout * 1000);

            Domain.CommonApi.Entities.Status connectStatus;
            try
            {
                connectStatus = await this._producerClient.ConnectAsync(_cancellationTokenSource.Token);
            }
            catch (OperationCanceledException ex)
            {
                Log.Error(ex);
                if (this.UnhandledException != null)
                {
                    this.UnhandledException(this, new UnhandledExceptionEventArgs(ex, false));
                }
                
                return;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                if (this.UnhandledException != null)
                {
                    this.UnhandledException(this, new UnhandledExceptionEventArgs(ex, false));
                }

                return;
            }

            // A null status is reported as "Unknown Error", and a non-OK code is reported with its
            // message. ClientUniqueId stays empty in both cases, so IsConnected remains false.
            if ( ( connectStatus == null ) ||
                 ( connectStatus.Code != Domain.CommonApi.Constants.StatusCode.OK ) )
            {
                if ( this.UnhandledException != null )
                {
                    this.UnhandledException(
                        this,
                        new UnhandledExceptionEventArgs(
                            new Exception( connectStatus == null ? "Unknown Error" : connectStatus.Message ),
                            false ) );
                }

                return;
            }

            // Without ConnectionInfo there is no server-assigned id, so the connection is treated
            // as failed even though the status was OK.
            if ( this._producerClient.ConnectionInfo != null )
            {
                this.ClientUniqueId = this._producerClient.ConnectionInfo.ClientId.ToString();

                Log.Info(string.Format("Connected with id[{0}]", ClientUniqueId));
            }
            else
            {
                Log.Error("Fatal error while connecting, no ClientUniqueID received from server.");
                if (this.UnhandledException != null)
                {
                    this.UnhandledException(this, new UnhandledExceptionEventArgs(new Exception("No ClientUniqueId received from server."), false));
                }

                return;
            }

            // ConnectionChanged is raised only after the id is stored, so handlers already see
            // IsConnected as true.
            if ( this.ConnectionChanged != null )
            {
                this.ConnectionChanged( this, new ConnectionChangedEventArgs( true ) );
            }
        }

        /// <summary>
        /// Handles the producer client's reconnect notification. Only a NewGuid event replaces the
        /// stored id; every event, including that one, is forwarded unchanged through
        /// ReConnectChanged.
        /// </summary>
        private void ReConnect(object sender, ReconnectEventArgs e)
        {
            if (e.EventType == ReconnectEventType.NewGuid)
            {
                ClientUniqueId = e.ClientGuid.ToString();
            }

            if (this.ReConnectChanged != null)
            {
                this.ReConnectChanged(this, e);
            }
        }

        public void Disconnect()
        {
            if (this._commonInterfaceHandler != null)
            {
                // Calibrators are released before the producer client is shut down.
                this._commonInterfaceHandler.ReleaseAllCalibrators();
            }

            if (this._producerClient != null)
            {
                // We need to call Shutdown() to make sure that the client is properly disconnected 
                // politely. Otherwise there is a scenario where the producer client keeps calling
                // ping infinitely, causing CPU and network to work needlessly when the UI is already
                // closed.
                this._producerClient.Shutdown();
                this._producerClient.Dispose();
            }

            // The id is cleared before ConnectionChanged(false) is raised, so handlers see
            // IsConnected as false. The event is raised even when no connection was ever made.
            this.ClientUniqueId = "";

            Log.Info("Released all calibrators and Disconnected from server.");
            
            if (this.ConnectionChanged != null)
            {
                this.ConnectionChanged(this, new ConnectionChangedEventArgs(false));
            }
        }

        public bool IsConnected
        {
            get
            {
                return !string.IsNullOrEmpty(this.ClientUniqueId);
            }
        }

        public void CancelConnect()
        {
            Log.Info("Connect was manually canceled!");
            // Cancels only the token source from the most recent Connect. Before any Connect, the
            // field is still null.
            _cancellationTokenSource.Cancel();
        }
    }
}

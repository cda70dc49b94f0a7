/*
 * Describes the connection to the server: Connect is awaitable, Disconnect and CancelConnect are
 * not, and three events report connection changes, unhandled exceptions and reconnect changes.
 */
using System;
using System.Threading.Tasks;

namespace Vellelia.CWSI.Client
{
    public delegate void ConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e);
    public delegate void ReConnectChangedEventHandler(object sender, Vellelia.CWSI.Domain.ClientApi.ReconnectEventArgs e);
    public interface IConnectionHandler
    {
        event ConnectionChangedEventHandler ConnectionChanged;
        /// <summary>
        /// Uses the System delegate, so handlers receive UnhandledExceptionEventArgs.
        /// </summary>
        event UnhandledExceptionEventHandler UnhandledException;
        event ReConnectChangedEventHandler ReConnectChanged;
        string ClientUniqueId { get; }
        Task Connect();
        void Disconnect();
        bool IsConnected { get; }
        void CancelConnect();
    }
}

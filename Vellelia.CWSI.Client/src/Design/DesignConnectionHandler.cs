/*
 * Stands in for the server connection in the designer: Connect completes at once, Disconnect and
 * CancelConnect do nothing, and the fixed client id keeps IsConnected true.
 */
using System;
using System.Threading.Tasks;

namespace Vellelia.CWSI.Client.Design
{
    class DesignConnectionHandler : IConnectionHandler
    {
        public DesignConnectionHandler()
        {
            // Each event gets a no-op handler before it is raised once with null arguments, so the
            // raises cannot throw on a null delegate.
            ConnectionChanged += (sender, args) => { };
            UnhandledException += (sender, args) => { };
            ReConnectChanged += (sender, args) => { };
            ConnectionChanged(this, null);
            UnhandledException(this, null);
            ReConnectChanged(this, null);
        }

        public string ClientUniqueId { get => "246BB79D-D7A2-4973-A529-19F689F9FD56"; }

        public Task Connect()
        {
            return Task.FromResult(0);
        }

        public void Disconnect()
        {

        }

        public bool IsConnected { get => !string.IsNullOrEmpty(ClientUniqueId); }

        public void CancelConnect()
        {

        }

        public event ConnectionChangedEventHandler ConnectionChanged;
        public event UnhandledExceptionEventHandler UnhandledException;
        public event ReConnectChangedEventHandler ReConnectChanged;
    }
}

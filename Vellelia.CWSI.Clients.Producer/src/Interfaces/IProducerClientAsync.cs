/*
 * Declares what the application uses of a producer connection: ConnectAsync returns the server's
 * Status, NotifyReconnectEvent reports automatic reconnect steps, and Shutdown or Dispose ends it.
 */
namespace Vellelia.CWSI.Clients.Producer
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Vellelia.CWSI.Domain.ClientApi;
    using Vellelia.CWSI.Domain.ClientApi.Interfaces;
    using Vellelia.CWSI.Domain.CommonApi.Entities;

    /// <summary>
    /// A producer's connection to the server, as the application sees it.
    /// </summary>
    public interface IProducerClientAsync : IDisposable
    {
        ICWSIClientConnectionInfo ConnectionInfo { get; }

        ICWSIClientConfiguration Configuration { get; }

        /// <summary>
        /// Each event carries its step and the client's id at the moment it was raised.
        /// </summary>
        event EventHandler<ReconnectEventArgs> NotifyReconnectEvent;

        Task<Status> ConnectAsync(CancellationToken cancellationToken);

        void Shutdown();
    }
}

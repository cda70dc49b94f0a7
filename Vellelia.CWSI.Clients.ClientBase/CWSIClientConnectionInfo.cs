namespace Vellelia.CWSI.Clients.ClientBase
{
    using System;

    using Vellelia.CWSI.Domain.ClientApi.Interfaces;

    /// <summary>
    /// The id the server gave the client; Guid.Empty until it has given one.
    /// </summary>
    public class CWSIClientConnectionInfo : ICWSIClientConnectionInfo
    {
        public CWSIClientConnectionInfo(Guid clientId)
        {
            ClientId = clientId;
        }

        public Guid ClientId { get; }
    }
}

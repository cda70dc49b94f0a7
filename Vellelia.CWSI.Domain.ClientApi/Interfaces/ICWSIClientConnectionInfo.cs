namespace Vellelia.CWSI.Domain.ClientApi.Interfaces
{
    using System;

    /// <summary>
    /// The connection as the server sees it.
    /// </summary>
    public interface ICWSIClientConnectionInfo
    {
        /// <summary>Id the server gave this client.</summary>
        Guid ClientId { get; }
    }
}

namespace Vellelia.CWSI.Domain.ClientApi.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// What a client needs to open and keep its connection to the server.
    /// </summary>
    public interface ICWSIClientConfiguration
    {
        string Location { get; }

        string Secret { get; }

        string SubProtocol { get; }

        List<KeyValuePair<string, string>> CustomHeaders { get; }

        byte ServerApiVersion { get; }

        string ClientApiVersion { get; }

        /// <summary>Number of reconnect tries after a lost connection.</summary>
        int ReconnectAttempts { get; }

        /// <summary>Seconds between two reconnect tries.</summary>
        int ReconnectTimeout { get; }
    }
}

namespace Vellelia.CWSI.Domain.CommonApi
{
    /// <summary>
    /// Messages between the server and a client about the connection itself. Empty marks a
    /// message that is addressed to a client method instead.
    /// </summary>
    public enum ServerMethod
    {
        Empty = 0,

        /// <summary>
        /// Sent by the server once it has accepted a client; DestinationGuid holds the id the
        /// server gave it.
        /// </summary>
        Connected = 1
    }
}

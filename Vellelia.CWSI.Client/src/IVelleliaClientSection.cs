/*
 * Connection settings with a Save method; Description and both API version strings have no
 * setters, so they can only be read through this interface.
 */
namespace Vellelia.CWSI.Client
{
    public interface IVelleliaClientSection
    {
        string Address { get; set; }
        int Port { get; set; }
        string Scheme { get; set; }
        string Subprotcol { get; set; }
        string UserName { get; set; }
        string Secret { get; set; }
        string Description { get; }
        string ServerApiVersion { get; }
        string ClientApiVersion { get; }
        string Endpoint { get; set; }
        bool IsSecure { get; set; }
        int ReconnectAttempts { get; set; }
        int ReconnectTimeout { get; set; }
        void Save();
    }
}

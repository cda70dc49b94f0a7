/*
 * Supplies constant connection settings for the designer; setters discard values and Save does
 * nothing, so reads always return the same constants.
 */
namespace Vellelia.CWSI.Client.Design
{
    class DesignVelleliaClientSection : IVelleliaClientSection
    {
        /// <summary>
        /// Same values as the matching members of DesignClientSettings except this address; the two
        /// API version strings have no setters.
        /// </summary>
        public string Address { get => "localhost"; set { } }
        public int Port { get => 443; set { } }
        public string Scheme { get => "wss"; set { } }
        public string Subprotcol { get => "cwsi"; set { } }
        public string UserName { get => "admin"; set { } }
        public string Secret { get => "password"; set { } }
        public string Description { get => "description"; }
        public string ServerApiVersion { get => "1"; }
        public string ClientApiVersion { get => "2.0"; }
        public string Endpoint { get => "cwsi"; set { } }
        public bool IsSecure { get => true; set { } }
        public int ReconnectAttempts { get => 10; set { } }
        public int ReconnectTimeout { get => 4; set { } }

        public void Save()
        {

        }
    }
}

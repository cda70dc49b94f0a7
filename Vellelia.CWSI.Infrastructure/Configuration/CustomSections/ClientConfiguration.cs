/*
 * Defines the VelleliaClient section that System.Configuration reads. One section class holds five
 * child elements: server location, subprotocol, credentials, client type and reconnect policy.
 * Each property reads and writes the ConfigurationElement indexer under its XML name. The string
 * in the attribute and the string in the indexer must match each other and the config file
 * exactly, or the value is neither found nor stored.
 */
namespace Vellelia.CWSI.Infrastructure.Configuration.CustomSections
{
    using System.Configuration;

    using Vellelia.CWSI.Domain.CommonApi.Entities;

    /// <summary>
    /// The VelleliaClient section: where the server is and how to sign in to it.
    /// <code>
    /// &lt;VelleliaClient&gt;
    ///   &lt;serverlocation scheme="ws" address="localhost" port="8080" endpoint="cwsi"/&gt;
    ///   &lt;subprotocol name="CWSI"/&gt;
    ///   &lt;authentication username="" secret=""/&gt;
    ///   &lt;clienttype type="Cwsi" description=""/&gt;
    ///   &lt;reconnect attempts="10" timeout="4"/&gt;
    /// &lt;/VelleliaClient&gt;
    /// </code>
    /// </summary>
    public class ClientConfiguration : ConfigurationSection
    {
        /// <summary>The section of the running application's configuration.</summary>
        public static ClientConfiguration Settings =>
            ConfigurationManager.GetSection(CustomSectionNames.VelleliaClient) as ClientConfiguration;

        /// <summary>
        /// IsRequired makes loading the section throw ConfigurationErrorsException when the element
        /// is missing. The same holds for subprotocol, authentication and clienttype below.
        /// </summary>
        [ConfigurationProperty("serverlocation", IsRequired = true)]
        public ServerLocationElement ServerLocation
        {
            get { return (ServerLocationElement)this["serverlocation"]; }
            set { this["serverlocation"] = value; }
        }

        [ConfigurationProperty("subprotocol", IsRequired = true)]
        public SubprotocolElement Subprotocol
        {
            get { return (SubprotocolElement)this["subprotocol"]; }
            set { this["subprotocol"] = value; }
        }

        [ConfigurationProperty("authentication", IsRequired = true)]
        public AuthenticationElement Authentication
        {
            get { return (AuthenticationElement)this["authentication"]; }
            set { this["authentication"] = value; }
        }

        [ConfigurationProperty("clienttype", IsRequired = true)]
        public ClientTypeElement ClientTypeConfig
        {
            get { return (ClientTypeElement)this["clienttype"]; }
            set { this["clienttype"] = value; }
        }

        /// <summary>
        /// Optional: without the element, the section still loads and this getter returns an
        /// element built from defaults. Attempts and Timeout then both read 0, as neither declares
        /// a DefaultValue.
        /// </summary>
        [ConfigurationProperty("reconnect")]
        public ReconnectElement Reconnect
        {
            get { return (ReconnectElement)this["reconnect"]; }
            set { this["reconnect"] = value; }
        }
    }

    /// <summary>
    /// All four attributes are required. Port is converted to int while the section loads, so a
    /// non-numeric port fails there, before any connection is tried.
    /// </summary>
    public class ServerLocationElement : ConfigurationElement
    {
        [ConfigurationProperty("scheme", IsRequired = true)]
        public string Scheme
        {
            get { return (string)this["scheme"]; }
            set { this["scheme"] = value; }
        }

        [ConfigurationProperty("address", IsRequired = true)]
        public string Address
        {
            get { return (string)this["address"]; }
            set { this["address"] = value; }
        }

        [ConfigurationProperty("port", IsRequired = true)]
        public int Port
        {
            get { return (int)this["port"]; }
            set { this["port"] = value; }
        }

        [ConfigurationProperty("endpoint", IsRequired = true)]
        public string Endpoint
        {
            get { return (string)this["endpoint"]; }
            set { this["endpoint"] = value; }
        }
    }

    public class SubprotocolElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }
    }

    public class AuthenticationElement : ConfigurationElement
    {
        /// <summary>
        /// Neither credential is required. An absent attribute reads as an empty string, as
        /// System.Configuration gives string properties without a DefaultValue.
        /// </summary>
        [ConfigurationProperty("username")]
        public string UserName
        {
            get { return (string)this["username"]; }
            set { this["username"] = value; }
        }

        [ConfigurationProperty("secret")]
        public string Secret
        {
            get { return (string)this["secret"]; }
            set { this["secret"] = value; }
        }
    }

    public class ClientTypeElement : ConfigurationElement
    {
        /// <summary>
        /// An omitted type attribute reads as ClientType.Cwsi. Text that names no ClientType member
        /// makes the section fail to load.
        /// </summary>
        [ConfigurationProperty("type", DefaultValue = ClientType.Cwsi)]
        public ClientType ClientType
        {
            get { return (ClientType)this["type"]; }
            set { this["type"] = value; }
        }

        [ConfigurationProperty("description")]
        public string Description
        {
            get { return (string)this["description"]; }
            set { this["description"] = value; }
        }
    }

    public class ReconnectElement : ConfigurationElement
    {
        [ConfigurationProperty("attempts")]
        public int Attempts
        {
            get { return (int)this["attempts"]; }
            set { this["attempts"] = value; }
        }

        /// <summary>Seconds between two tries.</summary>
        [ConfigurationProperty("timeout")]
        public int Timeout
        {
            get { return (int)this["timeout"]; }
            set { this["timeout"] = value; }
        }
    }
}

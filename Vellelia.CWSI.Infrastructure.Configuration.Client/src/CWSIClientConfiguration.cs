/*
 * Builds the client's connection settings from a custom configuration section, read either from a
 * named config file or from the application's own configuration. FromConfigFile finds the section
 * and passes it to FromSettings, which assembles the server URL and the handshake headers.
 * FromSettings hashes the secret once and also reads the API versions from assembly attributes. A
 * configured reconnect timeout that is not positive falls back to a built-in default.
 */
using System.Configuration;
using System.Collections.Generic;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Configuration.CustomSections;
using Vellelia.CWSI.Domain.CommonApi.Assembly;
using Vellelia.CWSI.Infrastructure.Configuration.Utilities;
using Vellelia.CWSI.Domain.ClientApi.Assembly;
using Vellelia.CWSI.Infrastructure.Security;

namespace Vellelia.CWSI.Infrastructure.Configuration.Client {
    public class CWSIClientConfiguration : ICWSIClientConfiguration {
        /// <summary>
        /// Used instead of a configured reconnect timeout that is zero or negative, so a configured
        /// 0 becomes 4.
        /// </summary>
        private const int ReconnectTimerSecondsDefault = 4;

        /// <summary>
        /// A null path reads the section from the running application's default configuration,
        /// while a non-null path opens that file as a mapped exe configuration.
        /// </summary>
        public static CWSIClientConfiguration FromConfigFile(string fileLocation = null) {
            ClientConfiguration section = null;
            if (fileLocation != null) {
                var map = new ExeConfigurationFileMap() { ExeConfigFilename = fileLocation };
                var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                // The `as` cast gives null when the section is absent or has another type, and
                // both cases end in the exception below.
                section = config.GetSection(CustomSectionNames.VelleliaClient) as ClientConfiguration;
            } else {
                section = ClientConfiguration.Settings;
            }
            if (section == null) throw new ConfigurationErrorsException(string.Format("Missing {0} Configuration Section", CustomSectionNames.VelleliaClient));
            return FromSettings(section);
        }

        public static CWSIClientConfiguration FromSettings(ClientConfiguration settings) {
            // Both versions are read from attributes on the assemblies that define the attribute
            // types.
            var serverApiVersionAttribute =
                AssemblyAttributeResolver<ServerApiVersionAttribute>.GetAttributeFromAssembly(typeof(ServerApiVersionAttribute).Assembly);

            var clientApiVersionAttribute =
                AssemblyAttributeResolver<ClientApiVersionAttribute>.GetAttributeFromAssembly(typeof(ClientApiVersionAttribute).Assembly);

            // The secret is hashed only once, so the Secret property and the "Secret" header
            // always carry the same hashed value.
            var hashedSecret = HashBuilder.BuildHashForSecret(settings.Authentication.Secret);
            var c = new CWSIClientConfiguration() {
                Location = string.Format("{0}://{1}:{2}/{3}", settings.ServerLocation.Scheme, settings.ServerLocation.Address, settings.ServerLocation.Port, settings.ServerLocation.Endpoint),
                Secret = hashedSecret,
                SubProtocol = settings.Subprotocol.Name.ToLower(),
                CustomHeaders = new List<KeyValuePair<string, string>>() {
                    new KeyValuePair<string, string>("ClientType", settings.ClientTypeConfig.ClientType.ToString()),
                    new KeyValuePair<string, string>("UserName", settings.Authentication.UserName),
                    new KeyValuePair<string, string>("Secret", hashedSecret),
                    new KeyValuePair<string, string>("Description", settings.ClientTypeConfig.Description),
                    new KeyValuePair<string, string>("ServerApiVersion", serverApiVersionAttribute.Version.ToString("G"))
                },
                ServerApiVersion = serverApiVersionAttribute.Version,
                ClientApiVersion = clientApiVersionAttribute.Version,
                ReconnectAttempts = settings.Reconnect.Attempts,
                ReconnectTimeout = settings.Reconnect.Timeout > 0 ? settings.Reconnect.Timeout : ReconnectTimerSecondsDefault,
                
            };
      
            return c;
        }

        public string Location { get; set; }
        public string Secret { get; set; }
        public string SubProtocol { get; set; }

        public List<KeyValuePair<string, string>> CustomHeaders { get; set; }

        /// <summary>
        /// The same byte goes into the "ServerApiVersion" header as its plain decimal text, so 3 is
        /// sent as "3".
        /// </summary>
        public byte ServerApiVersion { get; set; }

        public string ClientApiVersion { get; set; }

        public int ReconnectAttempts { get; set; }

        /// <summary>
        /// When built through FromSettings this value is always positive.
        /// </summary>
        public int ReconnectTimeout { get; set; }
    }
}

using System;
using System.Configuration;
using System.Globalization;
using Vellelia.CWSI.Client.Model;
using Vellelia.CWSI.Infrastructure.Configuration.CustomSections;
using Vellelia.CWSI.Infrastructure.Configuration.Client;
using Vellelia.CWSI.Domain.CommonApi.Entities;

namespace Vellelia.CWSI.Client.Model
{
    /// <summary>
    /// Wraps the client section of the executable's configuration file; every property reads or
    /// writes that section, and nothing reaches the file until Save is called.
    /// </summary>
    internal class VelleliaClientSection : IVelleliaClientSection
    {
        #region fields

        private readonly ClientConfiguration _clientConfiguration;

        #endregion

        #region members

        /// <summary>
        /// Gets or sets the address of the CWSI Server.
        /// </summary>
        public string Address
        {
            get { return _clientConfiguration.ServerLocation.Address; }
            set { _clientConfiguration.ServerLocation.Address = value; }
        }

        /// <summary>
        /// Gets or sets the port of the CWSI Server.
        /// </summary>
        public int Port
        {
            get { return _clientConfiguration.ServerLocation.Port; }
            set { _clientConfiguration.ServerLocation.Port = value; }
        }

        /// <summary>
        /// Gets or sets the scheme of the CWSI Server.
        /// </summary>
        public string Scheme
        {
            get { return _clientConfiguration.ServerLocation.Scheme; }
            set { _clientConfiguration.ServerLocation.Scheme = value; }
        }

        /// <summary>
        /// Gets or sets the subprotocol of the CWSI Server.
        /// </summary>
        public string Subprotcol
        {
            get { return _clientConfiguration.Subprotocol.Name; }
            set { _clientConfiguration.Subprotocol.Name = value; }
        }

        /// <summary>
        /// Gets or sets the user name of the CWSI Client.
        /// </summary>
        public string UserName
        {
            get { return _clientConfiguration.Authentication.UserName; }
            set { _clientConfiguration.Authentication.UserName = value; }
        }

        /// <summary>
        /// Gets or sets the secret of the CWSI Client.
        /// </summary>
        public string Secret
        {
            get { return _clientConfiguration.Authentication.Secret; }
            set { _clientConfiguration.Authentication.Secret = value; }
        }

        /// <summary>
        /// Gets or sets the endpoint of the CWSI Server.
        /// </summary>
        public string Endpoint
        {
            get { return _clientConfiguration.ServerLocation.Endpoint; }
            set { _clientConfiguration.ServerLocation.Endpoint = value; }
        }

        /// <summary>
        /// Gets or sets the description of the CWSI Client.
        /// </summary>
        public string Description
        {
            get { return _clientConfiguration.ClientTypeConfig.Description; }
            private set { _clientConfiguration.ClientTypeConfig.Description = value; }
        }

        /// <summary>
        /// Gets or sets should the connection be secure.
        /// </summary>
        public bool IsSecure
        {
            // Compares ordinal and case-sensitive, so a scheme of "WSS" counts as not secure, and
            // a null Scheme throws here.
            get { return Scheme.Equals("wss"); }
            // Setting false always writes "ws", dropping any scheme that was neither "ws" nor
            // "wss".
            set { Scheme = value ? "wss" : "ws"; }
        }

        /// <summary>
        /// Gets or sets reconnect attempts
        /// </summary>
        public int ReconnectAttempts
        {
            get { return _clientConfiguration.Reconnect.Attempts; }
            set { _clientConfiguration.Reconnect.Attempts = value; }
        }

        /// <summary>
        /// Gets or sets reconnect timeout value. (In milliseconds)
        /// </summary>
        public int ReconnectTimeout
        {
            get { return _clientConfiguration.Reconnect.Timeout; }
            set { _clientConfiguration.Reconnect.Timeout = value; }
        }

        /// <summary>
        /// Gets the server API version.
        /// </summary>
        public string ServerApiVersion { get; private set; }

        /// <summary>
        /// Gets the client API version.
        /// </summary>
        public string ClientApiVersion { get; private set; }

        /// <summary>
        /// Saves this settings to the settings section.
        /// </summary>
        public void Save()
        {
            // Modified mode writes only the values that differ from inherited configuration, not
            // the full section.
            _clientConfiguration.CurrentConfiguration.Save(ConfigurationSaveMode.Modified);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VelleliaClientSection" /> class.
        /// </summary>
        public VelleliaClientSection()
        {
            // The section must be loaded first, since every setter below writes through
            // _clientConfiguration.
            _clientConfiguration = GetClientConfiguration();
            // The machine name always overwrites any description stored in the configuration file.
            Description = Environment.MachineName;
            _clientConfiguration.ClientTypeConfig.ClientType = ClientType.Cwsi;

            var cwsiSettings = CWSIClientConfiguration.FromSettings(_clientConfiguration);

            // When no runtime settings can be built, both API version properties stay null.
            if (cwsiSettings != null)
            {
                // Invariant culture keeps the version text the same whatever the user's regional
                // settings are.
                ServerApiVersion = cwsiSettings.ServerApiVersion.ToString(CultureInfo.InvariantCulture);
                ClientApiVersion = cwsiSettings.ClientApiVersion;
            }
        }

        private ClientConfiguration GetClientConfiguration()
        {
            // Throws InvalidCastException if the named section has another type, and returns null
            // if the section is missing, so later member access fails.
            return (ClientConfiguration)ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).GetSection(CustomSectionNames.VelleliaClient);
        }
    }
}

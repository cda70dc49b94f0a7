/*
 * Reads and writes three application settings, AutoConnect, Language and ConnectionTimeout, in the
 * executable's app.config. Getters read through ConfigurationManager.AppSettings and fall back to
 * a default when reading or converting throws. Setters write into the Configuration object opened
 * when the instance is created. A set value therefore reaches the file, and becomes visible to the
 * getters, only after Save writes the modified sections and refreshes the appSettings section.
 */
namespace Vellelia.CWSI.Client.Model
{
    using System;
    using System.Configuration;

    internal class AppSettings : IAppSettings
    {
        /// <summary>
        /// Configuration instance to the app.config file.
        /// </summary>
        private readonly System.Configuration.Configuration _configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

        public bool AutoConnect
        {
            get
            {
                try
                {
                    // Convert.ToBoolean returns false for a missing key (null), so both an absent
                    // key and unparsable text such as "yes" give false.
                    return Convert.ToBoolean(ConfigurationManager.AppSettings.Get("AutoConnect"));
                }
                catch
                {
                    return false;
                }
            }

            set
            {
                SetConfiguration("AutoConnect", value.ToString());
            }
        }

        public string Language
        {
            get
            {
                try
                {
                    return ConfigurationManager.AppSettings.Get("Language");
                }
                catch
                {
                    return string.Empty;
                }
            }

            set
            {
                SetConfiguration("Language", value.ToString());
            }
        }

        public int ConnectionTimeout
        {
            get
            {
                try
                {
                    // Convert.ToInt32 returns 0 for a missing key (null). The fallback of 180
                    // therefore applies only when the stored text is not a valid Int32, for
                    // example "abc" or "99999999999".
                    return Convert.ToInt32(ConfigurationManager.AppSettings.Get("ConnectionTimeout"));
                }
                catch
                {
                    return 180;
                }
            }

            set
            {
                SetConfiguration("ConnectionTimeout", value.ToString());
            }
        }

        public void Save()
        {
            try
            {
                System.Configuration.Configuration config = _configuration ?? ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.Save(ConfigurationSaveMode.Modified);
                // Refreshing the section makes the next ConfigurationManager.AppSettings read in
                // the getters load the saved values rather than the cached ones.
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (ConfigurationErrorsException)
            {
                throw;
            }
        }

        private bool SetConfiguration( string sKey, string sValue)
        {
            if (_configuration != null)
            {
                try
                {
					// The indexer returns null for a key that is not already in appSettings, so
					// the assignment throws and false is returned; the property setters ignore
					// this result.
					_configuration.AppSettings.Settings[sKey].Value = sValue;
					return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}

using System;
using System.Configuration;

namespace SelriVo.Internal
{
    internal static class Constants
    {
        /// <summary>
        /// Switches and secrets of the device files, read once from the driver's own configuration file
        /// (BxDriverSelriVo.dll.config beside the assembly). A missing value is off or empty.
        /// </summary>
        internal static class Settings
        {
            private static readonly KeyValueConfigurationCollection Values =
                ConfigurationManager.OpenExeConfiguration(typeof(Settings).Assembly.Location).AppSettings.Settings;

            public static bool Checksum = Flag("Checksum");
            public static bool Encryption = Flag("Encryption");
            public static bool Debug = Flag("Debug");
            public static string DebugFilePath = Text("DebugFilePath");
            public static string Salt = Text("Salt");
            public static string EncryptionKey = Text("EncryptionKey");

            private static string Text(string key)
            {
                return Values[key]?.Value ?? "";
            }

            private static bool Flag(string key)
            {
                bool value;
                return bool.TryParse(Text(key), out value) && value;
            }
        }
    }
}

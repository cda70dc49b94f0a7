using System;
using System.IO;
using Vellelia.CWSI.Client.Design;
using Vellelia.CWSI.Client.Model;
using Xunit;

// The tests share the settings folder and the default localization manager.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vellelia.CWSI.Client.Tests
{
    /// <summary>
    /// Builds the client settings as the program does, from the client's app.config, with the
    /// user's application data folder pointed at a folder of the tests' own.
    /// </summary>
    internal static class TestSettings
    {
        private static readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "cwsi-client-tests");

        static TestSettings()
        {
            Directory.CreateDirectory(ConfigHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
        }

        public static string Folder => Path.Combine(ConfigHome, "Vellelia Oy Ab");

        public static ClientSettings Create(bool fresh = true)
        {
            if (fresh && Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }

            return new ClientSettings(new VelleliaClientSection(), new AppSettings(), new DesignProductInformation());
        }
    }
}

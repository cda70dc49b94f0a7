using System;
using System.IO;
using System.Linq;
using Vellelia.CWSI.Client.CommonInterface;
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
            // The simulated FCI calibrator, registered before the first registry access (Mono keeps
            // the registry root it found first), keeps its files in the tests' folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(ConfigHome, "registry"));
            Environment.SetEnvironmentVariable(FcintfCalibrator.Memory.FolderVariable, Path.Combine(ConfigHome, "fci"));
            FcintfCalibrator.Registration.Register();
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

        /// <summary>
        /// The simulated FCI calibrator as the serial options list it (SerialDeviceSettings).
        /// </summary>
        public static ICalibrator FciCalibrator(IClientSettings settings)
        {
            return new SerialDeviceSettings(CommonInterfaceFactory.HandlerInstance, settings).SerialDevices.Single(d => d.CalibratorListItem.CalModel == FcintfCalibrator.Registration.Name);
        }
    }
}

// Stand-in for the COM registration of the vendor's FCI calibrator driver: writes under
// HKCR\CLSID what registering a managed COM class writes, plus the FCI calibrator category, so the
// FCINTF driver lists the simulated calibrator and the wrapper can create it.
using System;
using System.Globalization;
using Microsoft.Win32;

namespace FcintfCalibrator
{
    public static class Registration
    {
        public const string Clsid = "{5B7C3E1A-94D2-4F0B-8A6E-2C1D9F3B7E64}";
        public const string ProgId = "FcintfCalibrator.Simulated";
        public const string Name = "Simulated FCI calibrator";
        private const string FcintfCategory = "{FF5EFD40-7B15-11D1-B326-00001CBE02AA}";

        public static void Register()
        {
            Type type = typeof(SimulatedCalibrator);
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\" + Clsid))
            {
                key.SetValue("", Name);
                key.CreateSubKey("Implemented Categories\\" + FcintfCategory).Close();
                using (RegistryKey server = key.CreateSubKey("InprocServer32"))
                {
                    server.SetValue("", "mscoree.dll");
                    server.SetValue("ThreadingModel", "Both");
                    server.SetValue("Class", type.FullName);
                    server.SetValue("Assembly", type.Assembly.FullName);
                    server.SetValue("RuntimeVersion", "v4.0.30319");
                    server.SetValue("CodeBase", new Uri(type.Assembly.Location).AbsoluteUri);
                }
                using (RegistryKey progId = key.CreateSubKey("ProgId"))
                {
                    progId.SetValue("", ProgId);
                }
            }
        }

        /// <summary>
        /// register: registers the simulated calibrator.
        /// calibrate LOCATION TECHNICIAN AS_FOUND_ERROR [AS_LEFT_ERROR]: records a calibration of a
        /// held tag (errors in percent of span).
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "register")
            {
                Register();
                Console.WriteLine(Name + " registered as " + Clsid + ".");
                return 0;
            }
            if (args.Length >= 4 && args[0] == "calibrate")
            {
                double? asLeftError = args.Length > 4 ? double.Parse(args[4], CultureInfo.InvariantCulture) : (double?)null;
                SimulatedCalibrator.RecordCalibration(args[1], args[2], "", double.Parse(args[3], CultureInfo.InvariantCulture), asLeftError);
                Console.WriteLine("Calibration recorded for location " + args[1] + " in " + Memory.Folder + ".");
                return 0;
            }
            Console.WriteLine("usage: FcintfCalibrator register | calibrate LOCATION TECHNICIAN AS_FOUND_ERROR [AS_LEFT_ERROR]");
            return 1;
        }
    }
}

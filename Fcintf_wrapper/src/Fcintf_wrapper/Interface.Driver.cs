/*
 * Wraps a calibrator driver object behind the Interface class. The constructor finds the driver's
 * assembly and class in the registry and stores the created object in calib.Driver. Every
 * calibrator function passes its arguments straight to that object and returns its RETVAL and
 * STATUS unchanged. Open and Close keep connection_open up to date, and close_interface reads it
 * to decide whether a Close is still owed before it releases the driver.
 */
using System;
using System.Reflection;
using Microsoft.Win32;

namespace Fcintf_wrapper
{
    public partial class Interface
    {
        #region Constructor

        /// <summary>
        /// Creates the calibrator driver object registered under the class ID. Its registration
        /// (CLSID\{clsid}\InprocServer32) names the assembly and the class, as for a managed COM
        /// class; the assembly is loaded by name, else from its CodeBase.
        /// </summary>
        public Interface(ref Guid clsid, object main_form) : this(main_form)
        {
            try
            {
                // ToString("B") writes the GUID in braces, the form used for CLSID subkey names.
                // If the key is absent, server is null and the first GetValue throws, so control
                // goes to the outer catch.
                using (RegistryKey server = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid.ToString("B") + "\\InprocServer32"))
                {
                    string assemblyName = (string)server.GetValue("Assembly");
                    string codeBase = (string)server.GetValue("CodeBase");
                    Assembly assembly;
                    try
                    {
                        // The assembly is loaded by its display name first.
                        assembly = Assembly.Load(assemblyName);
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        // Without a CodeBase there is no other place to load from, so the
                        // FileNotFoundException is rethrown and handled by the outer catch.
                        if (codeBase == null) throw;
                        // CodeBase is a file URI. LocalPath turns it into a path that LoadFrom
                        // accepts.
                        assembly = Assembly.LoadFrom(new Uri(codeBase).LocalPath);
                    }
                    // GetType is called with throwOnError true, so an unknown class name throws
                    // here instead of passing null to CreateInstance. The cast also throws when
                    // the created class does not implement IFciCalibrator.
                    calib.Driver = (IFciCalibrator)Activator.CreateInstance(assembly.GetType((string)server.GetValue("Class"), true));
                }
            }
            catch (Exception)
            {
                // Failures in the lookup, the loading, the type search and the creation all end up
                // here.
                ErrorHandler("Could not create the calibrator driver " + clsid.ToString("B") + ".", RETVAL.FAIL, STATUS.NO_ERROR);
            }
        }

        #endregion Constructor

        #region Calibrator functions

        public RETVAL Open(int port, ref int caps, out STATUS status)
        {
            RETVAL ret = calib.Driver.Open(port, ref caps, out status);
            // The connection counts as open only when the driver returns SUCCESS together with
            // NO_ERROR. A success HRESULT with any error status leaves connection_open false, and
            // close_interface then skips Close.
            connection_open = ret == RETVAL.SUCCESS && status == STATUS.NO_ERROR;
            return ret;
        }

        public RETVAL GetId(out string manufacturer, out string model, out string serial, out STATUS status)
        {
            return calib.Driver.GetId(out manufacturer, out model, out serial, out status);
        }

        public RETVAL Close(out STATUS status)
        {
            // The flag is cleared before the driver call, so the wrapper treats the connection as
            // closed even when that call fails or throws.
            connection_open = false;
            return calib.Driver.Close(out status);
        }

        public RETVAL SetDateAndTime(out STATUS status)
        {
            return calib.Driver.SetDateAndTime(out status);
        }

        public RETVAL SetTempStandard(TEMPERATURESTD temperatureStd, out STATUS status)
        {
            return calib.Driver.SetTempStandard(temperatureStd, out status);
        }

        public RETVAL ClearMemory(out STATUS status)
        {
            return calib.Driver.ClearMemory(out status);
        }

        public RETVAL ValidateTag(COMMDEF commDef, DEVIN inputDef, DEVOUT outputDef, DEVRELATION relationDef, TEST testDef, out STATUS status)
        {
            return calib.Driver.ValidateTag(commDef, inputDef, outputDef, relationDef, testDef, out status);
        }

        public RETVAL StartDownloading(string sessionName, out STATUS status)
        {
            return calib.Driver.StartDownloading(sessionName, out status);
        }

        public RETVAL DownloadTag(string tag, string serial, COMMDEF commDef, DEVIN inputDef, DEVOUT outputDef, DEVRELATION relationDef, TEST testDef,
                                  string setupInstructions, string cleanupInstructions, out string location, out STATUS status)
        {
            return calib.Driver.DownloadTag(tag, serial, commDef, inputDef, outputDef, relationDef, testDef, setupInstructions, cleanupInstructions, out location, out status);
        }

        public RETVAL FinishDownloading(out STATUS status)
        {
            return calib.Driver.FinishDownloading(out status);
        }

        public RETVAL StartUploading(out STATUS status)
        {
            return calib.Driver.StartUploading(out status);
        }

        /// <summary>
        /// Returns the next uploaded record; after the last one the status is TAG_NOT_FOUND.
        /// </summary>
        public RETVAL UploadNextTag(out string location, out string tag, out string serial, out string technician, out string serviceNote,
                                    out TEMPERATURESTD temperatureStd, out COMMDEF commDef, out RESULT asFound, out RESULT asLeft, out STATUS status)
        {
            return calib.Driver.UploadNextTag(out location, out tag, out serial, out technician, out serviceNote, out temperatureStd, out commDef, out asFound, out asLeft, out status);
        }

        public RETVAL FinishUploading(out STATUS status)
        {
            return calib.Driver.FinishUploading(out status);
        }

        public RETVAL DriverProperties(out STATUS status)
        {
            return calib.Driver.DriverProperties(out status);
        }

        public RETVAL Properties(out STATUS status)
        {
            return calib.Driver.Properties(out status);
        }

        #endregion Calibrator functions

        #region Private functions

        /// <summary>
        /// Closes an open connection and releases the driver object.
        /// </summary>
        private void close_interface()
        {
            if (connection_open)
            {
                STATUS status;
                // The status and the return value are ignored. A failed Close does not stop the
                // driver from being released.
                Close(out status);
            }
            // The driver is dropped in every case, whether or not a connection was open.
            calib.Driver = null;
        }

        #endregion Private functions
    }
}

/*
 * Drives a calibrator over a USB port and turns its file system and module data into the shared
 * calibration interfaces. Open clears the port buffers, opens the port, runs GetCalibratorInfo to
 * fill in the manufacturer name and language revision that the module and spec builders read, and
 * caches the contents tree of /data/cal. Instrument lookups, removals, updates, uploads and the
 * instrument list all work against that cached tree. GetResultsList reloads the tree, while
 * DownloadInstrument with a list item and the removals change it in place. Downloads and updates
 * also need SetDatabaseInfo to have been called and must pass CheckPartnerCommunicationOption, and
 * every device path they use is built by BuildPath under /data/cal.
 */
using MiraRen;
using BxCommonInterface;
using PeltaTix.DataTransfer;
using PeltaTix.Helpers;
using PeltaTix.MC4Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using Module = BxCommonInterface.Module;

namespace PeltaTix
{
    /// <summary>
    /// An instance holds at most one port, one cached contents tree and one database reference at a
    /// time. Close drops the port but keeps the cache and the database, so a later Open on the same
    /// instance builds a new port object and reloads the cache.
    /// </summary>
    public class Driver : IDriver, ICalibrator, ICalibratorDownload, ICalibratorUpload, IDisposable, IDatabase
    {
        /// <summary>
        /// Holds the character code of lowercase r, which is 114. A device whose language revision
        /// equals it gets no specs built from device data and no temperature table, but the fixed
        /// frequency specs are still added.
        /// </summary>
        private const byte RUSSIAN_EDITION = (byte)'r';

        /// <summary>
        /// Every device call goes through this port, and the field is null after Close. The
        /// constructor and Open create it, and IsConnected treats null as not connected.
        /// </summary>
        private UsbPort _usbPort;
        /// <summary>
        /// Holds the contents tree of /data/cal. Open fills it and GetResultsList replaces it, and
        /// it stays null until Open has loaded it. The instrument lookups, InstrumentHasResults,
        /// the removals, UpdateInstrument, GetInstrumentList and UploadResult all read it without
        /// reloading, so device changes made by other means appear only after a reload.
        /// </summary>
        private CalibratorContents _calContents;
        /// <summary>
        /// GetCalibratorInfo sets this from the device's info block, and both module builders copy
        /// it into the Manufacturer of every module they create. Until the first GetCalibratorInfo
        /// it is null.
        /// </summary>
        private string _manufacturerName;
        /// <summary>
        /// Stays zero until GetCalibratorInfo reads it from the info block, which happens before
        /// any module is built. The advanced module builder and the temperature table both compare
        /// it with RUSSIAN_EDITION.
        /// </summary>
        private byte _programLanguageRevision;

        /// <remarks>
        /// Database is used only when downloading/updating file to/in calibrator 
        /// </remarks>    
        private Database _database = null;

        /// <summary>
        /// The port object is created here but not opened. IsConnected stays false, and every
        /// method that calls CheckConnection throws until Open succeeds.
        /// </summary>
        public Driver()
        {
            _usbPort = new UsbPort();
        }

        /// <summary>
        /// Follows the standard dispose pattern. The public Dispose passes true, and a derived
        /// class can override this method and call the base version to release the port.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The port is closed before it is disposed. Calling with disposing false releases
            // nothing.
            if (disposing && _usbPort != null)
            {
                _usbPort.Close();
                _usbPort.Dispose();
            }
        }

        /// <summary>
        /// The class declares no finalizer, so this call is the only place the port is disposed.
        /// Close only closes it and drops the reference.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Runs on the communication layer and does not use _usbPort, so it works before Open and
        /// after Close. The CommunicationID of each returned item is what Open uses to pick the
        /// device.
        /// </summary>
        public CalibratorListItem[] ListDevicesOnLine()
        {
            return CommHandler.GetConnectedDevices();
        }

        /// <summary>
        /// Reports the version of the assembly that contains this driver, read through reflection
        /// at call time, next to a fixed name for the supported calibrator.
        /// </summary>
        public DriverInfo GetDriverInfo()
        {
            return new DriverInfo { SupportedCalibrator = "MC4", AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version };
        }

        /// <summary>
        /// Always returns null, so callers must check the result before using it.
        /// </summary>
        public IFcIntF GetIFcIntF()
        {
            return null;
        }

        /// <summary>
        /// The link demand asks the immediate caller for unrestricted environment permission.
        /// calItem must come from ListDevicesOnLine or carry the same CommunicationID, because that
        /// value selects the USB device to open.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Open(CalibratorListItem calItem, ICallback callbackInterface)
        {
            // Close sets the port to null, so reopening after Close needs a new port object.
            if (_usbPort == null)
            {
                _usbPort = new UsbPort();
            }
            // The buffers are cleared before the port opens, so no earlier leftovers are read as
            // replies. GetCalibratorInfo must run before any module specs are built, because it
            // sets the manufacturer name and the language revision those builders read.
            CommHandler.ClearDataBuffers(_usbPort);
            // If OpenPort throws, execution never reaches the try block below. No Close is
            // attempted, and the exception goes straight to the caller.
            _usbPort.OpenPort(calItem.CommunicationID);
            try
            {
                // The Calibrator object this returns is discarded here. Only its side effects on
                // _manufacturerName and _programLanguageRevision are kept for later use. Its own
                // CheckConnection passes now because the port is already open.
                GetCalibratorInfo();
                // This caches the device contents tree. The instrument lookups use this cache until
                // GetResultsList reloads it.
                _calContents = CommHandler.LoadCalibratorContents(_usbPort, "/data/cal");
            }
            catch
            {
                // A refused open (such as a missing partner communication option) leaves the port closed.
                _usbPort.Close();
                // Rethrows the original exception with its stack trace after the port has been
                // closed, so the caller sees the real cause of the refused open.
                throw;
            }
        }

        /// <summary>
        /// The overload that takes a COM port number always throws NotSupportedException. Only the
        /// USB overload opens a device.
        /// </summary>
        public void Open(CalibratorListItem calItem, ICallback callbackInterface, int comPort)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Closing sets _usbPort to null but leaves _calContents and _database in place, so a later
        /// Open reuses the database reference and replaces the cache. A second Close finds null and
        /// does nothing.
        /// </summary>
        public void Close()
        {
            if (_usbPort != null)
            {
                _usbPort.Close();
                _usbPort = null;
            }
        }

        /// <summary>
        /// With no port it returns false without touching the device. Otherwise it reports the
        /// port's own open state.
        /// </summary>
        public bool IsConnected()
        {
            if (_usbPort == null)
            {
                return false;
            }
            return _usbPort.IsOpen();
        }

        /// <summary>
        /// Checks the connection, then sends the host's local clock as read by DateTime.Now, not
        /// UTC.
        /// </summary>
        public void SetDateAndTime()
        {
            CheckConnection();
            CommHandler.SetDateTime(_usbPort, DateTime.Now);
        }

        /// <summary>
        /// Writes the caller's value to the device as given. SetDateAndTime is the variant that
        /// checks the connection and supplies the local time itself.
        /// </summary>
        public void SetDateTime(DateTime date_time)
        {
            CommHandler.SetDateTime(_usbPort, date_time);
        }

        public DateTime GetDatetime()
        {
            return CommHandler.GetDateTime(_usbPort);
        }

        /// <summary>
        /// Reads the device in a fixed order: model, serial number, the info block, then the module
        /// list. The info block must come before the modules, because the builders read the
        /// manufacturer name and language revision it stores. Each call builds a new module list,
        /// so the derived absolute and barometric specs are added once per list.
        /// </summary>
        public Calibrator GetCalibratorInfo()
        {
            CheckConnection();
            Calibrator result = new Calibrator();
            result.Model = CommHandler.GetCalibratorModel(_usbPort);
            // The model and serial number are two separate device requests. The serial number is
            // turned into text with ToString to fit the Calibrator record.
            result.SerialNumber = CommHandler.GetCalibratorSerialNumber(_usbPort).ToString();

            // The same info block is passed on to the module builder. Its pressure module count
            // and first external index decide which branch each module number takes.
            MC4Data.CalibratorInfo ci = CommHandler.GetCalibratorInfo(_usbPort);
            // The parts are joined with dots as major.minor.build, so the values 2, 10 and 5 give
            // the string 2.10.5.
            result.SoftwareVersion = ci.program_version_major + "." + ci.program_revision_minor + "." + ci.program_build_number;
            _manufacturerName = ci.GetManufacturerName();
            // The Calibrator record gets the same name the modules will carry, so the calibrator
            // and its modules report one manufacturer.
            result.Manufacturer = _manufacturerName;

            // The revision is kept for the spec builders, which leave out specs for one edition.
            _programLanguageRevision = ci.program_language_revision;

            // Each item's Number picks the branch of the builder that handles it, and items the
            // builder does not recognise come back as null.
            var mods = CommHandler.GetModules(_usbPort);
            foreach (ModuleItem mi in mods)
            {
                Module mod = CreateModuleFromDataAdvancedStatic(mi, ci);
                if (mod != null)
                    result.Modules.Add(mod);
            }
            // This must run after all modules are built, because it searches the whole list for
            // the NPMB or EXT B reference module.
            CreateAbsSpecsForPressureModules(result.Modules);
            return result;
        }

        /// <summary>
        /// Called once per module item, with the calibrator info read just before. For the NPMB and
        /// EXT B slots it ignores item.Data and queries the device again for each function port
        /// mode. For lower slots it builds from item.Data as the module list delivered it, after
        /// rewriting its mode.
        /// </summary>
        private Module CreateModuleFromDataAdvancedStatic(ModuleItem item, MC4Data.CalibratorInfo ci)
        {
            Module m = null;
            // Module numbers are positional. The number equal to the pressure module maximum is
            // the NPMB slot, the next number is the EXT B slot, and lower numbers are ordinary
            // pressure or external modules. Any other number falls through every branch and
            // returns null, and the caller leaves that null out of the module list.
            if (item.Number == ci.mm_max_nbr_of_pressure_modules) /* NPMB */
            {
                // The NPMB slot is queried once per function port mode, and the specs from all
                // three modes are merged into the first module. Model, serial number and
                // calibration data therefore come from the first (GPOFF) query only.
                ModuleData md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.NEW_PRES_GPOFF);
                // The model name from this GPOFF query is the one that
                // CreateAbsSpecsForPressureModules later compares with NPMB when it searches for
                // the reference module.
                m = CreateModuleFromDataAdvanced(md);
                // Each further query is a separate device exchange. The module built from its
                // answer is used only for its spec list and then dropped.
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.NEW_PRES_ON);
                Module m2 = CreateModuleFromDataAdvanced(md);
                // AddRange appends, so the NPMB specs are ordered GPOFF first, then ON, then
                // COMPENSATED, with the two fixed frequency rows at the end.
                m.Specs.AddRange(m2.Specs);
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.NEW_PRES_COMPENSATED);
                m2 = CreateModuleFromDataAdvanced(md);
                m.Specs.AddRange(m2.Specs);
                // Two fixed internal-method specs are appended after the queried pressure specs.
                // Their high limits evaluate to 12E3 * 250 = 3,000,000 and 240E3 * 750 =
                // 180,000,000.
                m.Specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0.162, 12E3 * 250, "cpm", 0, 0.01, "", 0, 0, 0, 0, SpecsCalcAlgorithms.Standard));
                m.Specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 9.72, 240E3 * 750, "cph", 0, 0.01, "", 0, 0, 0, 0, SpecsCalcAlgorithms.Standard));
            }
            else if (item.Number == ci.mm_max_nbr_of_pressure_modules + 1) /* EXT B */
            {
                // The EXT B slot is queried for seven modes in a fixed order. Only the first query
                // supplies the module identity, and the later ones contribute specs only.
                ModuleData md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.EXT_M_MANOMETER);
                // As with NPMB, the model set by this first query is the one later matched against
                // EXTB or EXT B when a reference module is chosen.
                m = CreateModuleFromDataAdvanced(md);
                // The specs are appended in query order, so the list holds the manometer specs
                // first and the fast absolute specs last, followed by the temperature rows and the
                // two frequency rows.
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.EXT_M_BAROMETER);
                Module m2 = CreateModuleFromDataAdvanced(md);
                m.Specs.AddRange(m2.Specs);
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.EXT_M_ABSOLUTE);
                m2 = CreateModuleFromDataAdvanced(md);
                m.Specs.AddRange(m2.Specs);
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.EXT_M_DIFFERENTIAL);
                m2 = CreateModuleFromDataAdvanced(md);
                m.Specs.AddRange(m2.Specs);
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.EXT_M_MANOMETER_FAST);
                m2 = CreateModuleFromDataAdvanced(md);
                m.Specs.AddRange(m2.Specs);
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.EXT_M_BAROMETER_FAST);
                m2 = CreateModuleFromDataAdvanced(md);
                m.Specs.AddRange(m2.Specs);
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (int)item.Number, (int)MC4Data.Constants.function_port_modes.EXT_M_ABSOLUTE_FAST);
                m2 = CreateModuleFromDataAdvanced(md);
                m.Specs.AddRange(m2.Specs);
                // The temperature specs are attached to the EXT B module only. They come back
                // empty for the language revision that is checked in GetMC4TemperatureSpecs.
                m.Specs.AddRange(GetMC4TemperatureSpecs());
                // Two fixed external-method specs. Their high limits evaluate to 10E3 * 60 =
                // 600,000 and 200E3 * 180 = 36,000,000.
                m.Specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0.030, 10E3 * 60, "cpm", 0, 0.01, "", 0, 0, 0, 0, SpecsCalcAlgorithms.Standard));
                m.Specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1.800, 200E3 * 180, "cph", 0, 0.01, "", 0, 0, 0, 0, SpecsCalcAlgorithms.Standard));
            }
            else if (item.Number < ci.mm_max_nbr_of_pressure_modules)
            {
                // For indices at or above the first external index, the EEPROM pressure type is
                // rewritten into an external function port mode, so that spec lookup by mode picks
                // the external tables. This mutates item.Data in place. An unknown type leaves
                // function_port_mode as it was.
                if (item.Number >= ci.mm_first_external_module_index) /* fake new modes to func port modes */
                {
                    // The raw EEPROM pressure type is cast to the enum for the switch. A value
                    // other than the four listed types matches only the default case.
                    switch ((MC4Data.Constants.pressure_module_type_eeprom)item.Data.pressure_module_basic_pressure_type)
                    {
                        // The external mapping is ABS to EXT_ONLYCOMP, BAROM to EXT_ONLYRAW, DIFF
                        // to EXT_DIFF and GAUGE to EXT_RAW. The internal branch below mirrors it
                        // with the PRES_ modes.
                        case Constants.pressure_module_type_eeprom.ABS_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.EXT_ONLYCOMP;
                            break;
                        case Constants.pressure_module_type_eeprom.BAROM_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.EXT_ONLYRAW;
                            break;
                        case Constants.pressure_module_type_eeprom.DIFF_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.EXT_DIFF;
                            break;
                        case Constants.pressure_module_type_eeprom.GAUGE_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.EXT_RAW;
                            break;
                        default:
                            break;
                    }
                }
                else /* pressure modules */
                {
                    // Internal pressure modules get the same rewrite into the PRES_* modes. An
                    // unlisted type also leaves the mode unchanged here.
                    switch ((MC4Data.Constants.pressure_module_type_eeprom)item.Data.pressure_module_basic_pressure_type)
                    {
                        // The same four types map to PRES_ONLYCOMP, PRES_ONLYRAW, PRES_DIFF and
                        // PRES_RAW. This switch has no default case, which has the same effect as
                        // the empty default above.
                        case Constants.pressure_module_type_eeprom.ABS_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.PRES_ONLYCOMP;
                            break;
                        case Constants.pressure_module_type_eeprom.BAROM_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.PRES_ONLYRAW;
                            break;
                        case Constants.pressure_module_type_eeprom.DIFF_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.PRES_DIFF;
                            break;
                        case Constants.pressure_module_type_eeprom.GAUGE_TYPE_EEPROM:
                            item.Data.function_port_mode = (int)MC4Data.Constants.function_port_modes.PRES_RAW;
                            break;
                    }
                }
                // This must run after the switch, because the advanced builder looks up specs by
                // function_port_mode.
                m = CreateModuleFromDataAdvanced(item.Data);
            }
            // Null when the number lies above the EXT B slot, and GetCalibratorInfo then leaves
            // that entry out of the module list.
            return m;
        }

        /// <summary>
        /// Builds a new list on every call, so each EXT B module gets its own spec objects. Every
        /// row uses degrees Celsius, the ITS90 scale and no pressure type. The rows differ in
        /// range, errors, sensor type, family, reference junction mode and calculation algorithm.
        /// </summary>
        private BxCommonInterface.Specs[] GetMC4TemperatureSpecs()
        {
            bool skipSpecs = false;
            // When the device reports this language revision, the whole temperature table is
            // omitted and an empty array is returned.
            if (_programLanguageRevision == RUSSIAN_EDITION)
                skipSpecs = true;

            var specs = new List<BxCommonInterface.Specs>();
            if (!skipSpecs)
            {
                // Each sensor range appears as a pair: internal method first, then external.
                // Thermocouple ranges come in fours: without reference junction, then with the
                // internal reference junction, which carries a larger basic error. For example, K
                // over 0..1000 °C has 0.1 without RJ and 0.35 with it. The lowest range of several
                // thermocouple types uses the TypeB calculation algorithm instead of Standard.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt50 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* 13, Pt50 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt50 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 13, Pt50 alpha385 */
                // The sub-zero platinum rows keep the basic errors of the positive range, 0.06
                // internal and 0.1 external. They have no relative error, whereas the 0 to 850
                // rows add 0.025.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt50 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* 13, Pt50 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt50 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 13, Pt50 alpha385 */
                // Every platinum type repeats the same four rows whatever its nominal resistance,
                // and only the sensor type string differs between them.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt100 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 2, Pt100 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt100 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 2, Pt100 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt100 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 2, Pt100 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt100 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 2, Pt100 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt200 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 14, Pt200 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt200 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 14, Pt200 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt200 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 14, Pt200 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt200 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 14, Pt200 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt400 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 15, Pt400 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt400 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 15, Pt400 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt400 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 15, Pt400 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt400 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 15, Pt400 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt500 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 16, Pt500 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt500 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 16, Pt500 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt500 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 16, Pt500 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt500 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 16, Pt500 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt1000 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 25, Pt1000 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt1000 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 25, Pt1000 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt1000 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 25, Pt1000 alpha385 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt1000 α385", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 25, Pt1000 alpha385 */
                // The platinum rows with the other alpha values, 3926, 391, 375 and 3923, use
                // exactly the same limits and errors as the alpha 385 rows.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt100 α3926", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 1, Pt100 alpha3926 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt100 α3926", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 1, Pt100 alpha3926 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt100 α3926", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 1, Pt100 alpha3926 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt100 α3926", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 1, Pt100 alpha3926 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt100 α391", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 17, Pt100 alpha391 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt100 α391", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 17, Pt100 alpha391 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt100 α391", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 17, Pt100 alpha391 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt100 α391", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 17, Pt100 alpha391 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt100 α375", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 18, Pt100 alpha375 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt100 α375", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 18, Pt100 alpha375 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt100 α375", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 18, Pt100 alpha375 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt100 α375", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 18, Pt100 alpha375 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 850, "°C", 0.06, 0.025, "Pt100 α3923", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 19, Pt100 alpha3923 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 850, "°C", 0.1, 0.025, "Pt100 α3923", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 19, Pt100 alpha3923 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.06, 0, "Pt100 α3923", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 19, Pt100 alpha3923 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0, "Pt100 α3923", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 19, Pt100 alpha3923 */
                // Nickel and copper RTD rows have no relative error, and the external method
                // doubles or quadruples the basic error, for example Cu10 at 0.20 internal versus
                // 0.80 external.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -60, 180, "°C", 0.06, 0, "Ni100 α618", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 3, Ni100 alpha618 */
                // Ni100 and Ni120 double the internal basic error for the external method, from
                // 0.06 to 0.12, over their own ranges of -60 to 180 and -80 to 260.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -60, 180, "°C", 0.12, 0, "Ni100 α618", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 3, Ni100 alpha618 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -80, 260, "°C", 0.06, 0, "Ni120 α672", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 4, Ni120 alpha672 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -80, 260, "°C", 0.12, 0, "Ni120 α672", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* 4, Ni120 alpha672 */
                // Cu10 covers -200 to 260 and has the largest basic errors of all the resistance
                // rows, 0.20 internal and 0.80 external.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 260, "°C", 0.20, 0, "Cu10 α427", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* 5, Cu10 alpha427 */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 260, "°C", 0.80, 0, "Cu10 α427", SensorFamilies.RTD, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* 5, Cu10 alpha427 */
                // The lowest B range, 0 to 200, is a TypeB range. All four of its rows share a
                // basic error of 0.004 and a relative error of 0.02, so the reference junction
                // mode changes nothing there. The same TypeB values appear in the lowest ranges of
                // E, J, K, N, T and G.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 200, "°C", 0.004, 0.02, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));  /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 200, "°C", 0.004, 0.02, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB)); /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 200, "°C", 0.004, 0.02, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));  /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 200, "°C", 0.004, 0.02, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB)); /* TC_B */
                // From here on, every Standard thermocouple range has the same values for the
                // internal and external methods. The internal reference junction raises the basic
                // error by exactly 0.25 and leaves the relative error unchanged. For example, B
                // over 200 to 500 goes from 2 to 2.25.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 200, 500, "°C", 2, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 200, 500, "°C", 2, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 200, 500, "°C", 2.25, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 200, 500, "°C", 2.25, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 500, 800, "°C", 0.8, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 500, 800, "°C", 0.8, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 500, 800, "°C", 1.05, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 500, 800, "°C", 1.05, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_B */
                // The B ranges meet at 200, 500 and 800, so each boundary value lies in two
                // ranges. The highest B range ends at 1820.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 800, 1820, "°C", 0.6, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 800, 1820, "°C", 0.6, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 800, 1820, "°C", 0.85, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_B */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 800, 1820, "°C", 0.85, 0, "B  Pt30Rh/Pt6Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_B */
                // R starts at -50 and is split at 0, 50 and 1400, up to 1768. Its basic error
                // falls from 1 at the cold end to 0.5 over 50 to 1400, then rises to 0.6 above
                // that.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -50, 0, "°C", 1, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -50, 0, "°C", 1, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -50, 0, "°C", 1.25, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -50, 0, "°C", 1.25, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));/* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 50, "°C", 0.7, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 50, "°C", 0.7, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 50, "°C", 0.95, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 50, "°C", 0.95, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 50, 1400, "°C", 0.5, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 50, 1400, "°C", 0.5, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 50, 1400, "°C", 0.75, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 50, 1400, "°C", 0.75, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1400, 1768, "°C", 0.6, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1400, 1768, "°C", 0.6, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1400, 1768, "°C", 0.85, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_R */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1400, 1768, "°C", 0.85, 0, "R  Pt13Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_R */
                // S repeats the R values from -50 to 50 but splits its upper span at 1500 instead
                // of 1400. It uses 0.6 from 50 to 1500 and 0.7 from 1500 to 1768.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -50, 0, "°C", 1, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -50, 0, "°C", 1, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -50, 0, "°C", 1.25, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -50, 0, "°C", 1.25, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 50, "°C", 0.7, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 50, "°C", 0.7, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 50, "°C", 0.95, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 50, "°C", 0.95, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 50, 1500, "°C", 0.6, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 50, 1500, "°C", 0.6, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 50, 1500, "°C", 0.85, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 50, 1500, "°C", 0.85, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1500, 1768, "°C", 0.7, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1500, 1768, "°C", 0.7, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1500, 1768, "°C", 0.95, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_S */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1500, 1768, "°C", 0.95, 0, "S  Pt10Rh/Pt", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_S */
                // The E ranges meet at -200, 0 and 600. The -200 to 0 range has a larger relative
                // error, 0.08, than the 0 to 600 range, which has 0.015.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -200, "°C", 0.004, 0.02, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));  /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -200, "°C", 0.004, 0.02, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB)); /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -200, "°C", 0.004, 0.02, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));  /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -200, "°C", 0.004, 0.02, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB)); /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.07, 0.08, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.07, 0.08, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.32, 0.08, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.32, 0.08, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 600, "°C", 0.07, 0.015, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 600, "°C", 0.07, 0.015, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 600, "°C", 0.32, 0.015, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 600, "°C", 0.32, 0.015, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_E */
                // Above 600 the E rows have no basic error without a reference junction and rely
                // on the relative error 0.026 alone. With the internal junction, the basic error
                // is just the 0.25 increment. The same zero-basic pattern appears in K above 1000,
                // in N from -200 to -100 and above 750, in C from 900 to 2000, and in D from 1000
                // to 2000.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 600, 1000, "°C", 0, 0.026, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 600, 1000, "°C", 0, 0.026, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 600, 1000, "°C", 0.25, 0.026, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_E */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 600, 1000, "°C", 0.25, 0.026, "E  NiCr/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_E */
                // J begins at -210 rather than -270, so its TypeB range is only 10 degrees wide,
                // from -210 to -200.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -210, -200, "°C", 0.004, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));          /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -210, -200, "°C", 0.004, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));         /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -210, -200, "°C", 0.004, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));      /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -210, -200, "°C", 0.004, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));     /* TC_J */
                // J keeps a basic error of 0.08 on both sides of zero but lowers the relative
                // error from 0.07 below zero to 0.02 from 0 up to 1200.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.08, 0.07, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));               /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.08, 0.07, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));              /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.33, 0.07, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.33, 0.07, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 1200, "°C", 0.08, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                 /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 1200, "°C", 0.08, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 1200, "°C", 0.33, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 1200, "°C", 0.33, 0.02, "J  Fe/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_J */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -200, "°C", 0.004, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));           /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -200, "°C", 0.004, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));         /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -200, "°C", 0.004, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));       /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -200, "°C", 0.004, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));      /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.1, 0.1, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));              /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0.1, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.35, 0.1, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.35, 0.1, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 1000, "°C", 0.1, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 1000, "°C", 0.1, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 1000, "°C", 0.35, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 1000, "°C", 0.35, 0.02, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1000, 1372, "°C", 0, 0.03, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1000, 1372, "°C", 0, 0.03, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));               /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1000, 1372, "°C", 0.25, 0.03, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_K */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1000, 1372, "°C", 0.25, 0.03, "K  NiCr/NiAl", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_K */
                // N has five ranges instead of the four of most types: a TypeB range up to -200,
                // then splits at -100, 0 and 750, up to 1300.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -200, "°C", 0.004, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));       /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -200, "°C", 0.004, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));      /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -200, "°C", 0.004, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));   /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -200, "°C", 0.004, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));  /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, -100, "°C", 0, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, -100, "°C", 0, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, -100, "°C", 0.25, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, -100, "°C", 0.25, 0.02, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -100, 0, "°C", 0.15, 0.05, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -100, 0, "°C", 0.15, 0.05, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -100, 0, "°C", 0.4, 0.05, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -100, 0, "°C", 0.4, 0.05, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 750, "°C", 0.15, 0.01, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 750, "°C", 0.15, 0.01, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 750, "°C", 0.4, 0.01, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 750, "°C", 0.4, 0.01, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 750, 1300, "°C", 0, 0.03, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 750, 1300, "°C", 0, 0.03, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 750, 1300, "°C", 0.25, 0.03, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_N */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 750, 1300, "°C", 0.25, 0.03, "N  NiCrSi/NiSi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_N */
                // T adds a separate Standard range from -250 to -200 between its TypeB range and
                // the -200 to 0 range, and it stops at 400.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -250, "°C", 0.004, 0.02, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));              /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -250, "°C", 0.004, 0.02, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));             /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -270, -250, "°C", 0.004, 0.02, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));          /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -270, -250, "°C", 0.004, 0.02, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));         /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -250, -200, "°C", 0.7, 0, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                    /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -250, -200, "°C", 0.7, 0, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                   /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -250, -200, "°C", 0.95, 0, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -250, -200, "°C", 0.95, 0, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.1, 0.1, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));               /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.1, 0.1, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));              /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.35, 0.1, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.35, 0.1, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 400, "°C", 0.1, 0.01, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                 /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 400, "°C", 0.1, 0.01, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 400, "°C", 0.35, 0.01, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_T */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 400, "°C", 0.35, 0.01, "T  Cu/CuNi", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_T */
                // U and L have no TypeB range. Each starts at -200 and has two ranges split at 0,
                // ending at 600 for U and 900 for L.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.150, 0.1, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_U */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.150, 0.1, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_U */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.400, 0.1, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_U */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.400, 0.1, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_U */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 600, "°C", 0.150, 0.01, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_U */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 600, "°C", 0.150, 0.01, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_U */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 600, "°C", 0.4, 0.01, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_U */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 600, "°C", 0.4, 0.01, "U  Cu/CuNi T-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_U */
                // L uses the same relative errors as J, 0.07 below zero and 0.02 above, with a
                // basic error of 0.13 in place of 0.08.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.13, 0.07, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_L */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.13, 0.07, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard)); /* TC_L */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, -200, 0, "°C", 0.38, 0.07, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));   /* TC_L */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, -200, 0, "°C", 0.38, 0.07, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));  /* TC_L */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 900, "°C", 0.13, 0.02, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_L */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 900, "°C", 0.13, 0.02, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_L */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 900, "°C", 0.38, 0.02, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_L */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 900, "°C", 0.38, 0.02, "L  Fe/CuNi J-DIN", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_L */
                // C has no TypeB range. Its end ranges, 0 to 900 and 2000 to 2315, use basic error
                // only, while 900 to 2000 uses the relative error 0.045 only.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 900, "°C", 0.4, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                 /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 900, "°C", 0.4, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));                /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 900, "°C", 0.65, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 900, "°C", 0.65, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 900, 2000, "°C", 0, 0.045, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 900, 2000, "°C", 0, 0.045, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 900, 2000, "°C", 0.25, 0.045, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 900, 2000, "°C", 0.25, 0.045, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_C */
                // C and D both end at 2315 with a basic error of 1.2 and no relative error. G ends
                // at the same temperature with 1.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 2000, 2315, "°C", 1.2, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 2000, 2315, "°C", 1.2, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 2000, 2315, "°C", 1.45, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_C */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 2000, 2315, "°C", 1.45, 0, "C  W5Rh/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_C */
                // G is the only tungsten type with a TypeB range, 0 to 70. Four Standard ranges
                // follow, split at 200, 1600 and 2000, up to 2315.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 70, "°C", 0.004, 0.02, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));            /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 70, "°C", 0.004, 0.02, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));           /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 70, "°C", 0.004, 0.02, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));         /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 70, "°C", 0.004, 0.02, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.TypeB));        /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 70, 200, "°C", 1, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));              /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 70, 200, "°C", 1, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 70, 200, "°C", 1.25, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 70, 200, "°C", 1.25, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 200, 1600, "°C", 0.5, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 200, 1600, "°C", 0.5, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));           /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 200, 1600, "°C", 0.75, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 200, 1600, "°C", 0.75, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1600, 2000, "°C", 0.7, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1600, 2000, "°C", 0.7, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1600, 2000, "°C", 0.95, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1600, 2000, "°C", 0.95, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 2000, 2315, "°C", 1, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 2000, 2315, "°C", 1, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));            /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 2000, 2315, "°C", 1.25, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_G */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 2000, 2315, "°C", 1.25, 0, "G  W/W26Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_G */
                // D follows the layout of C, but its middle range is split at 1000 instead of 900
                // and has a relative error of 0.04.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 1000, "°C", 0.4, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));              /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 1000, "°C", 0.4, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));             /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 0, 1000, "°C", 0.65, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 0, 1000, "°C", 0.65, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_D */
                // The relative error is written as 0.4 / 10, which evaluates to 0.04.
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1000, 2000, "°C", 0, 0.4 / 10, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));          /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1000, 2000, "°C", 0, 0.4 / 10, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 1000, 2000, "°C", 0.25, 0.4 / 10, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));       /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 1000, 2000, "°C", 0.25, 0.4 / 10, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));      /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 2000, 2315, "°C", 1.2, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));         /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 2000, 2315, "°C", 1.2, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.None, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));        /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnIntern, 2000, 2315, "°C", 1.45, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));     /* TC_D */
                specs.Add(GenerateSpec(IOMethods.IOMethodFnExtern, 2000, 2315, "°C", 1.45, 0, "D  W3Rh/W25Rh", SensorFamilies.Thermocouple, TemperatureScales.ITS90, IOBlockTemperatureTC.RJModes.Internal, PressureTypes.NONE, SpecsCalcAlgorithms.Standard));    /* TC_D */
            }
            // ToArray copies the list, so the caller's AddRange cannot change it later. An empty
            // list gives an empty array rather than null, and AddRange accepts that.
            return specs.ToArray();
        }

        /// <summary>
        /// Builds a module from the data already held in the item, with no further device queries,
        /// and gives it at most one spec.
        /// </summary>
        private Module CreateModuleFromDataSimple(ModuleItem mi, int maxPresModIndex)
        {
            MC4Data.ModuleData md = mi.Data;
            Module module = new Module();
            // The identity fields come from the module's own data block, while the manufacturer is
            // the calibrator's name stored earlier by GetCalibratorInfo.
            module.Manufacturer = _manufacturerName;
            module.Model = md.GetModuleName();
            module.SerialNumber = md.GetModuleSerialNumber();
            try
            {
                // Calendar values from the device can be invalid for DateTime, which then throws.
                // 1900-01-01 is then stored as a recognisable placeholder instead of failing the
                // whole module read.
                module.CalibrationDate = new DateTime((int)md.calibration_date.LongYear(), (int)md.calibration_date.Month(), (int)md.calibration_date.Day());
            }
            catch
            {
                module.CalibrationDate = new DateTime(1900, 1, 1);
            }
            module.CalibrationInterval = md.calibration_interval;
            module.CalibrationLaboratoryName = md.GetCalLabName();
            // Create specs only for first range
            if (0.0 != md.module_specs.GetBasicError(0) || 0.0 != md.module_specs.GetRelativeError(0))
            {
                // The spec is created only when range 0 has a nonzero basic or relative error. A
                // module whose first range has both at zero gets an empty spec list.
                BxCommonInterface.Specs specs = new BxCommonInterface.Specs();
                // Kilopascal limits are filled only for pressure module indices. Other modules
                // still receive a Specs object, but with none of these fields set.
                if (mi.Number <= maxPresModIndex)
                {
                    specs.Unit = "kPa";
                    // The limits are the module's span limits, and the errors come from the SPAN
                    // entry of the spec table, while the test above reads entry 0.
                    specs.Low = new Value(md.span_low_limit);
                    specs.High = new Value(md.span_high_limit);
                    specs.BasicError = new Value(md.module_specs.GetBasicError(MC4Data.Constants.module_specs_index.SPAN));
                    specs.RelativeError = new Value(md.module_specs.GetRelativeError(MC4Data.Constants.module_specs_index.SPAN));
                }
                module.Specs.Add(specs);
            }
            return module;
        }

        /// <summary>
        /// Unlike the simple builder, this one takes the full spec list for the module's function
        /// port mode from ResultDataHandler. The mode set by the caller therefore decides which
        /// specs come back.
        /// </summary>
        private Module CreateModuleFromDataAdvanced(MC4Data.ModuleData md)
        {
            Module module = new Module();
            module.Manufacturer = _manufacturerName;
            module.Model = md.GetModuleName();
            module.SerialNumber = md.GetModuleSerialNumber();
            try
            {
                // An invalid calendar value from the device is caught and replaced with the same
                // placeholder as in the simple builder, so one bad date does not stop the module
                // list.
                module.CalibrationDate = new DateTime((int)md.calibration_date.LongYear(), (int)md.calibration_date.Month(), (int)md.calibration_date.Day());
            }
            catch
            {
                module.CalibrationDate = new DateTime(1900, 1, 1);
            }
            module.CalibrationInterval = md.calibration_interval;
            module.CalibrationLaboratoryName = md.GetCalLabName();
            // For the language revision held in RUSSIAN_EDITION, modules are returned with
            // identity and calibration data but an empty spec list.
            if(_programLanguageRevision != RUSSIAN_EDITION)
                module.Specs.AddRange(ResultDataHandler.GetSpecs(md, (MC4Data.Constants.function_port_modes)md.function_port_mode));
            return module;
        }

        /// <summary>
        /// Builds a spec with fixed environmental limits: operating from -10 to 50 °C, specified
        /// from 18 to 28 °C, and a temperature coefficient of 0.0015. Enum arguments equal to zero
        /// and a null sensor type are not assigned, so those properties keep the defaults of Specs.
        /// </summary>
        private Specs GenerateSpec(IOMethods DIOM, double low, double high, string unit, double basicError, double relativeError, string sensorType, SensorFamilies sensorFamily, TemperatureScales tempScale, IOBlockTemperatureTC.RJModes RJMode, PressureTypes pressType, SpecsCalcAlgorithms specAlgorithm)
        {
            // A new Specs object is made for each call, so no two rows share an instance, and
            // later changes to one row leave the others unchanged.
            var result = new Specs();

            // These six properties are set on every call. Only the optional ones below depend on
            // their arguments.
            result.IOMethod = DIOM;
            result.Low = new Value(low);
            result.High = new Value(high);
            result.BasicError = new Value(basicError);
            result.RelativeError = new Value(relativeError);
            result.Unit = unit;

            // The fixed frequency specs pass an empty string, which is not null, so their
            // SensorType becomes an empty string rather than the Specs default.
            if (sensorType != null)
                result.SensorType = sensorType;

            // The frequency calls pass the literal 0, which C# converts to any enum type. The
            // enums are then left at their defaults.
            if (sensorFamily != 0)
                result.SensorFamily = sensorFamily;

            if (tempScale != 0)
                result.TemperatureScale = tempScale;

            if (RJMode != 0)
                result.RJMode = RJMode;

            if (pressType != 0)
                result.PressureType = pressType;

            result.MinOperatingTemperature = -10;
            result.MaxOperatingTemperature = 50;
            result.MinSpecsTemperature = 18;
            result.MaxSpecsTemperature = 28;
            // The operating and specification limits are in degrees Celsius, as
            // TemperatureRangeUnit states, whatever unit the spec itself uses, such as cpm or cph.
            result.TemperatureRangeUnit = "°C";
            result.TemperatureCoefficient = 0.0015;
            // Unlike the enums above, the algorithm is assigned even when it is zero, so every row
            // carries the algorithm its caller chose.
            result.SpecsCalcAlgorithm = specAlgorithm;

            return result;
        }

        /// <summary>
        /// Picks a reference module, then derives extra absolute and barometric specs for every
        /// module. The reference is NPMB whenever one is present, regardless of order, because an
        /// EXT B module is taken only while no NPMB has been seen yet and NPMB always overwrites
        /// it.
        /// </summary>
        private void CreateAbsSpecsForPressureModules(List<Module> modules)
        {
            // Stays null until a reference module is found. If it is still null after the loop, no
            // module gets any derived specs.
            Module npmb = null;
            foreach (Module m in modules)
            {
                // The model names are compared exactly and case-sensitively. EXT B is accepted in
                // both spellings, with and without the space.
                if (m.Model == "NPMB")
                    npmb = m;
                else if (m.Model == "EXTB" || m.Model == "EXT B")
                {
                    if (npmb == null)
                        npmb = m;
                }
            }
            if (npmb != null)
            {
                // The loop includes the reference module itself, so NPMB or EXT B can also receive
                // specs derived from its own DIFF or BAROM rows.
                foreach (Module m in modules)
                {
                    // These are reset per module. Within one module only the last BAROM or DIFF
                    // spec survives as the absolute source, and only the last DIFF spec becomes
                    // the barometric source.
                    Specs absSpec = null;
                    Specs diffSpec = null;
                    foreach (var s in m.Specs)
                    {
                        // Only BAROM and DIFF rows feed the absolute spec. Rows of any other
                        // pressure type, including ABS and rows with no pressure type, are passed
                        // over.
                        if (s.PressureType == PressureTypes.BAROM || s.PressureType == PressureTypes.DIFF)
                        {
                            absSpec = new Specs();
                            // A reference module with exactly one spec has its basic error added
                            // to the derived absolute error. With more specs, the source error is
                            // used alone.
                            if (npmb.Specs.Count == 1) // It is only pressure module
                            {
                                // For example, a source basic error of 0.05 plus a single
                                // reference spec with 0.01 gives 0.06, using the addition of the
                                // Value type.
                                absSpec.BasicError = s.BasicError + npmb.Specs[0].BasicError;
                            }
                            else
                            {
                                absSpec.BasicError = s.BasicError;
                            }
                            // The absolute range is the source range shifted up by 100 and floored
                            // at 0. For example, a spec from -100 to 200 becomes 0 to 300.
                            absSpec.High = new Value(s.High + 100);
                            absSpec.Low = new Value(s.Low + 100);
                            // The comparison with 0 uses the Value type's operator. Only the lower
                            // limit is floored, so the range can get narrower: -200 to 50 becomes
                            // 0 to 150.
                            if (absSpec.Low < 0)
                                absSpec.Low = new Value(0);
                            // Every other property is copied from the source row except
                            // PressureType, which is forced to ABS. The derived row therefore
                            // keeps the unit, method and temperature limits of its source.
                            absSpec.IOMethod = s.IOMethod;
                            absSpec.MaxOperatingTemperature = s.MaxOperatingTemperature;
                            absSpec.MaxSpecsTemperature = s.MaxSpecsTemperature;
                            absSpec.MinOperatingTemperature = s.MinOperatingTemperature;
                            absSpec.MinSpecsTemperature = s.MinSpecsTemperature;
                            absSpec.PressureType = PressureTypes.ABS;
                            absSpec.RelativeError = s.RelativeError;
                            absSpec.RJMode = s.RJMode;
                            absSpec.SensorFamily = s.SensorFamily;
                            absSpec.SensorType = s.SensorType;
                            absSpec.SpecsCalcAlgorithm = s.SpecsCalcAlgorithm;
                            absSpec.TemperatureCoefficient = s.TemperatureCoefficient;
                            absSpec.TemperatureRangeUnit = s.TemperatureRangeUnit;
                            absSpec.TemperatureScale = s.TemperatureScale;
                            absSpec.Unit = s.Unit;
                            absSpec.WireCount = s.WireCount;
                        }
                        if (s.PressureType == PressureTypes.DIFF)
                        {
                            diffSpec = s;
                        }
                    }
                    // The derived specs are added after the loop over m.Specs, because adding
                    // inside the foreach would invalidate the enumerator.
                    if (diffSpec != null)
                    {
                        // The barometric row keeps the differential range unchanged, with no shift
                        // of 100 and no reference error added. Only its pressure type changes, to
                        // BAROM.
                        Specs baromSpec = new Specs();
                        baromSpec.BasicError = diffSpec.BasicError;
                        baromSpec.High = diffSpec.High;
                        baromSpec.Low = diffSpec.Low;
                        baromSpec.IOMethod = diffSpec.IOMethod;
                        baromSpec.MaxOperatingTemperature = diffSpec.MaxOperatingTemperature;
                        baromSpec.MaxSpecsTemperature = diffSpec.MaxSpecsTemperature;
                        baromSpec.MinOperatingTemperature = diffSpec.MinOperatingTemperature;
                        baromSpec.MinSpecsTemperature = diffSpec.MinSpecsTemperature;
                        baromSpec.PressureType = PressureTypes.BAROM;
                        baromSpec.RelativeError = diffSpec.RelativeError;
                        baromSpec.RJMode = diffSpec.RJMode;
                        baromSpec.SensorFamily = diffSpec.SensorFamily;
                        baromSpec.SensorType = diffSpec.SensorType;
                        baromSpec.SpecsCalcAlgorithm = diffSpec.SpecsCalcAlgorithm;
                        baromSpec.TemperatureCoefficient = diffSpec.TemperatureCoefficient;
                        baromSpec.TemperatureRangeUnit = diffSpec.TemperatureRangeUnit;
                        baromSpec.TemperatureScale = diffSpec.TemperatureScale;
                        baromSpec.Unit = diffSpec.Unit;
                        baromSpec.WireCount = diffSpec.WireCount;
                        // The barometric row is added before the absolute one, so a module with a
                        // DIFF row ends its list with BAROM and then ABS. The loop over m.Specs
                        // has already finished, so neither new row is examined again.
                        m.Specs.Add(baromSpec);
                    }
                    if (absSpec != null)
                    {
                        m.Specs.Add(absSpec);
                    }
                }
            }
        }

        /// <summary>
        /// Temperature scaling cannot be set on this device, and the call always throws
        /// NotSupportedException.
        /// </summary>
        public void SetTemperatureScaling(TemperatureScales temperatureScale)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Needs an open device, a passing partner option check and a database set by
        /// SetDatabaseInfo, checked in that order. It returns the combined key from
        /// Util.CreateInstrumentKey, not the raw device key.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public byte[] DownloadInstrument(Instrument instr)
        {
            CheckConnection();
            CheckPartnerCommunicationOption();

            // The database supplies the error graph scaling and the save-as-both flag for the
            // instrument file, so SetDatabaseInfo must be called before any download or update.
            if (_database == null)
            {
                // The database check runs after the connection and partner option checks, so a
                // missing database is reported only when both of those pass.
                throw new ApplicationException("Database reference not set. Please use IDatabase.");
            }
            // The order matters: the folder chain is created on the device before the file is sent
            // into it. The returned key combines the path and the key the device assigned to the
            // file.
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);
            // The instrument is converted to the device file format and serialized before any
            // folder is created. A failing conversion therefore stops the method before a folder
            // is made or a file is sent.
            byte[] contents = InstrumentDataHandler.CreateMC4InstrFromInstrument(_usbPort, instr, _database.ErrorGraphScaling, _database.SaveAsBoth).ToBytes();
            FileHandler.MakeSurePathExists(_usbPort, path);
            // The device assigns the key of the new file and returns it here. That key is needed
            // later to find, update or remove the file.
            byte[] fileKey = FileHandler.SendInstrumentFile(_usbPort, contents, path);
            return Util.CreateInstrumentKey(path, fileKey);
        }

        /// <summary>
        /// Does the same steps as the overload above, then records the sent file in the cached
        /// contents and returns a list item for it.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public byte[] DownloadInstrument(Instrument instr, out ResultListItem RLI)
        {
            CheckConnection();
            CheckPartnerCommunicationOption();
            if (_database == null)
            {
                throw new ApplicationException("Database reference not set. Please use IDatabase.");
            }
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);
            byte[] contents = InstrumentDataHandler.CreateMC4InstrFromInstrument(_usbPort, instr, _database.ErrorGraphScaling, _database.SaveAsBoth).ToBytes();
            FileHandler.MakeSurePathExists(_usbPort, path);
            byte[] fileKey = FileHandler.SendInstrumentFile(_usbPort, contents, path);
            // The cached contents hold the sent file, so the list item returned can be read back before a reload.
            _calContents.Items.Add(new ContentsItemInstrument(path, fileKey, contents));
            // A freshly sent file is its own original, so the current key and the original key are
            // the same value, and the version starts at 0.
            RLI = new ResultListItem(instr.PositionID, instr.DeviceID, 0, 0, DateTime.MinValue, path, fileKey, fileKey);
            RLI.InstrumentVersion = new InstrumentVersion(0, true); // New version, and it is now an original instrument
            // The returned key is built the same way as in the other overload, while the list item
            // keeps the path and the device key as separate values.
            return Util.CreateInstrumentKey(path, fileKey);
        }

        /// <summary>
        /// Uses the contents cached by Open or GetResultsList, so instruments sent since the last
        /// refresh are not seen unless that cache was reloaded. Returns null when the folder is
        /// missing, the position is unknown, or the entry has no instrument data.
        /// </summary>
        public Instrument IfInstrumentExistsInCalibrator(Instrument instr)
        {
            CheckConnection();
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);
            // This check asks the device directly before the cached contents are searched. A
            // folder removed on the device therefore gives null even if the cache still lists it.
            if (!FileHandler.DoesPathExists(_usbPort, path))
            {
                return null;
            }
            // The position and device IDs are converted to UTF-8 before the search, the form in
            // which the cached contents hold them. The function number narrows the match within
            // the folder.
            ContentsItemInstrument cii = _calContents.GetCurrentInstrument(path, instr.PositionID.UnicodeToUTF8(), instr.DeviceID.UnicodeToUTF8(), instr.FunctionNumber);
            if (cii != null)
            {
                if (cii.Instrument != null)
                {
                    bool showPrompt = false;
                    return InstrumentDataHandler.CreateInstrumentFromMC4Instr(_usbPort, cii.Instrument, showPrompt);
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the same lookup as the overload above. RLI is set to null first, so every early
        /// return leaves it null, and it is filled only when an instrument is found.
        /// </summary>
        public Instrument IfInstrumentExistsInCalibrator(Instrument instr, out ResultListItem RLI)
        {
            CheckConnection();
            RLI = null;
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);
            if (!FileHandler.DoesPathExists(_usbPort, path))
            {
                return null;
            }
            ContentsItemInstrument cii = _calContents.GetCurrentInstrument(path, instr.PositionID.UnicodeToUTF8(), instr.DeviceID.UnicodeToUTF8(), instr.FunctionNumber);
            if (cii != null)
            {
                if (cii.Instrument != null)
                {
                    bool showPrompt = false;
                    // Unlike the download path, the current and original file keys can differ
                    // here. They come from the cached entry's version chain.
                    RLI = new ResultListItem(instr.PositionID, instr.DeviceID, 0, 0, DateTime.MinValue, path, cii.FileKey, cii.OriginalInstrumentFileKey);
                    // The version number and the original flag are read from the cached entry, so
                    // they reflect the device state at the last contents load.
                    RLI.InstrumentVersion = new InstrumentVersion(cii.InstrumentVersion, cii.IsOriginalInstrument());
                    return InstrumentDataHandler.CreateInstrumentFromMC4Instr(_usbPort, cii.Instrument, showPrompt);
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the lookups above, this passes no folder path. The cached contents are searched
        /// by position ID, device ID and function number alone.
        /// </summary>
        public bool InstrumentHasResults(Instrument instr)
        {
            CheckConnection();
            return _calContents.InstrumentHasResults(instr.PositionID.UnicodeToUTF8(), instr.DeviceID.UnicodeToUTF8(), instr.FunctionNumber);
        }

        /// <summary>
        /// The key may name a result rather than an instrument. In that case the owning instrument
        /// is found through the result first.
        /// </summary>
        public void RemoveInstrument(ResultListItem rli)
        {
            CheckConnection();
            ContentsItemInstrument cii;
            // The key's link type decides how the entry is found. An instrument key is looked up
            // directly in its folder, and any other key is treated as a result key.
            if (!File.LinkTypeIsInstrument(rli.Key))
            {
                // For a result key, the result is first looked up in the cache and its owning
                // instrument is taken from it.
                cii = _calContents.GetInstrumentForResult(_calContents.GetResult(rli.Path, rli.Key));
            }
            else
            {
                cii = _calContents.GetInstrument(rli.Path, rli.Key);

            }
            // An instrument that has a newer version linked is refused, so that the version chain
            // on the device is not broken from the middle.
            if (cii != null && cii.Instrument.LinkNewerInstrument != null)
            {
                // When this exception is thrown, neither the device nor the cache has been
                // changed.
                throw new CommunicationException(ComStatus.INSTRUMENT_HAS_NEWER_VERSION);
            }
            if (cii != null)
            {
                // The device file is removed first, and the cache entry goes only if that call
                // returns. A failing removal therefore leaves the cache unchanged.
                FileHandler.RemoveInstrumentFile(_usbPort, cii.Path, cii.FileKey);
                // Dropped from the cached contents too, so a list item of its results no longer leads to it.
                _calContents.Items.Remove(cii);
            }
        }

        /// <summary>
        /// Finds the current instrument for the position the same way
        /// IfInstrumentExistsInCalibrator does, then removes its file and its cache entry. If none
        /// is found, it does nothing.
        /// </summary>
        public void RemoveInstrument(Instrument instr)
        {
            CheckConnection();
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);
            ContentsItemInstrument cii = _calContents.GetCurrentInstrument(path, instr.PositionID.UnicodeToUTF8(), instr.DeviceID.UnicodeToUTF8(), instr.FunctionNumber);
            if (cii != null)
            {
                FileHandler.RemoveInstrumentFile(_usbPort, cii.Path, cii.FileKey);
                _calContents.Items.Remove(cii);
            }
        }

        /// <summary>
        /// The target file is located through the list item, not through the instrument's position.
        /// The instrument is therefore written back to the same folder and key even if its position
        /// path has changed.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void UpdateInstrument(Instrument instr, ResultListItem rli)
        {
            CheckConnection();
            CheckPartnerCommunicationOption();

            if (_database == null)
            {
                throw new ApplicationException("Database reference not set. Please use IDatabase.");
            }
            // The new file is built first, then the link fields of the stored instrument are
            // copied into it. This keeps the version chain and the newest result link intact when
            // the file is overwritten in place under the same key.
            MC4Instrument mci = InstrumentDataHandler.CreateMC4InstrFromInstrument(_usbPort, instr, _database.ErrorGraphScaling, _database.SaveAsBoth);
            ContentsItemInstrument cii;
            if (!File.LinkTypeIsInstrument(rli.Key))
            {
                cii = _calContents.GetInstrumentForResult(_calContents.GetResult(rli.Path, rli.Key));
            }
            else
            {
                cii = _calContents.GetInstrument(rli.Path, rli.Key);
            }
            // The list item must resolve to an entry in the cached contents, because the stored
            // instrument's links are read from that entry.
            mci.LinkNewerInstrument = cii.Instrument.LinkNewerInstrument;
            mci.LinkNewestResult = cii.Instrument.LinkNewestResult;
            mci.LinkOlderInstrument = cii.Instrument.LinkOlderInstrument;
            // The folder of the stored file is made sure of before writing, the same step the
            // downloads take before sending.
            FileHandler.MakeSurePathExists(_usbPort, cii.Path);
            // The file is overwritten under its existing key. The cached entry keeps its previous
            // instrument data until the contents are reloaded.
            FileHandler.UpdateInstrumentFile(_usbPort, mci.ToBytes(), cii.Path, cii.FileKey);
        }

        public Instrument[] GetInstrumentList()
        {
            CheckConnection();
            List<Instrument> instruments = new List<Instrument>();
            // One device read is made per listed result, to obtain the instrument embedded in each
            // result file. The list comes from the cached contents, not from a fresh load.
            ResultListItem[] resultsList = ResultDataHandler.CreateResultsList(_calContents, '/');
            foreach (var rli in resultsList)
            {
                // Get FILE_RESULT with model info
                Result result = ResultDataHandler.CreateCalibrationResult(_usbPort, _calContents, rli, '/');
                // Each listed result adds the instrument stored with it, in the order of the
                // results list.
                instruments.Add(result.Instrument);
            }
            return instruments.ToArray();
        }

        /// <summary>
        /// Asks the device for its free space on every call. Exactly 40 available blocks counts as
        /// not full, and 39 counts as full.
        /// </summary>
        public bool CalibratorMemoryIsFull()
        {
            CheckConnection();
            FreeDiskDataSpace freeSpace = CommHandler.GetFreeDiskDataSpace(_usbPort);
            // The threshold is 40 free blocks. Fewer than that is reported as full.
            if (freeSpace.blocks_available < 40)
            {
                return true; // we need at least 20 kB free space
            }
            return false;
        }

        public void UpdateInstrumentListInCalibrator()
        {
        }

        /// <summary>
        /// Builds the results list with '/' as the plant path separator. The overload below lets
        /// the caller choose the separator.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public ResultListItem[] GetResultsList()
        {
            // Stale bytes are flushed before the contents tree is reloaded, and the reload
            // replaces the cache that the instrument queries use.
            CommHandler.ClearDataBuffers(_usbPort); // Clear comm buffers before operation
            CheckConnection();
            // The new tree replaces the cache as a whole, which drops any entries added by
            // DownloadInstrument since the last load.
            _calContents = CommHandler.LoadCalibratorContents(_usbPort, "/data/cal");
            ResultListItem[] results = ResultDataHandler.CreateResultsList(_calContents, '/');
            return results;
        }

        /// <summary>
        /// Does the same reload as the overload above, and uses the caller's separator to build the
        /// list items.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public ResultListItem[] GetResultsList(char plantPathSeparator)
        {
            CommHandler.ClearDataBuffers(_usbPort); // Clear comm buffers before operation
            CheckConnection();
            _calContents = CommHandler.LoadCalibratorContents(_usbPort, "/data/cal");
            return ResultDataHandler.CreateResultsList(_calContents, plantPathSeparator);
        }

        /// <summary>
        /// Reads the result from the device, using the cached contents to resolve the list item
        /// without reloading them. As with downloads, the partner option must be present.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public Result UploadResult(ResultListItem rli)
        {
            CheckConnection();
            CheckPartnerCommunicationOption();
            return ResultDataHandler.CreateCalibrationResult(_usbPort, _calContents, rli, '/');
        }

        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public Result UploadResult(ResultListItem rli, char plantPathSeparator)
        {
            CheckConnection();
            CheckPartnerCommunicationOption();
            return ResultDataHandler.CreateCalibrationResult(_usbPort, _calContents, rli, plantPathSeparator);
        }

        /// <summary>
        /// Only the device is changed, in both branches. The cached contents keep their entries
        /// until GetResultsList reloads them.
        /// </summary>
        public void RemoveResult(ResultListItem rli, bool removeAlsoInstrument)
        {
            CheckConnection();
            if (removeAlsoInstrument)
            {
                // Removing the instrument file makes the calibrator remove its results as well.
                // The other branch removes only the results and keeps the instrument.
                FileHandler.RemoveInstrumentFile(_usbPort, rli.Path, rli.Key); // Calibrator removes also all the results if it is a instrument
            }
            else
            {
                // Only the results of the entry are removed, so the instrument file and its key
                // stay valid.
                FileHandler.RemoveInstrumentResultsFile(_usbPort, rli.Path, rli.Key);
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's database. Later changes to its error graph scaling or
        /// save-as-both flag are seen by the next download or update.
        /// </summary>
        public void SetDatabaseInfo(Database database)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database is null.");
            }
            _database = database;
        }

        /// <summary>
        /// Throws CommunicationException with NO_CONNECTION when there is no port or the port is
        /// not open. It makes no attempt to reopen.
        /// </summary>
        private void CheckConnection()
        {
            if (IsConnected())
            {
                return;
            }
            throw new CommunicationException("No device connected.", ComStatus.NO_CONNECTION);
        }

        /// <summary>
        /// Each non-empty segment becomes a "!"-prefixed, mangled folder under /data/cal. For
        /// example, "A/B" with '/' gives /data/cal/!&lt;A&gt;/!&lt;B&gt;. Empty segments are
        /// skipped, so "A//B" maps to the same path. A null or empty position path maps to
        /// /data/cal itself.
        /// </summary>
        private string BuildPath(string sPosPath, char sPlantPathSeparator)
        {
            // The root /data/cal is the same folder that Open and GetResultsList load, so every
            // instrument path built here lies inside the cached tree.
            string path = "/data/cal";
            if (sPosPath != null && sPosPath != "")
            {
                string[] folders = sPosPath.Split(sPlantPathSeparator);
                foreach (string f in folders)
                {
                    // Each segment is mangled and prefixed with ! before the UTF-8 conversion, and
                    // only a single / joins the segments in the device path.
                    if (f != "")
                        path = path + ("/!" + Conv.MangleFileName(f)).UnicodeToUTF8();
                }
            }
            // The path always starts with /data/cal and never ends with a separator, whatever the
            // input.
            return path;
        }

        private void CheckPartnerCommunicationOption()
        {
            // Only the file name of the process's main module is used, without its directory.
            string exeName = System.IO.Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            // Three client executables, recognised by comparing the leading characters of the
            // running process's file name, skip the device check. Every other host must have the
            // partner communication option reported as installed by the calibrator, or the call
            // throws, so this gate runs before any upload or download of instrument data.
            if (String.Compare(exeName, 0, "BxbMU", 0, 5) == 0 || String.Compare(exeName, 0, "Vellelia.CWSI.Client", 0, 18) == 0 || String.Compare(exeName, 0, "Vellelia.LOGiCAL.Client", 0, 21) == 0)
            {
                // String.Compare with a length compares at most that many leading characters,
                // case-sensitively and culture-sensitively. Any file name that begins with an
                // accepted prefix returns here, whatever follows it.
                return; // It is a BxbMU or Vellelia.CWSI.Client or Vellelia.LOGiCAL.Client -> Does not block
            }
            // Otherwise the device is asked whether the option is installed. The answer is not
            // cached, so each gated call makes this request again.
            if (!CommHandler.GetPartnerCommunicationOptionInstalled(_usbPort))
            {
                throw new CommunicationException("Partner Communication Option Missing", ComStatus.PARTNER_COMMUNICATION_OPTION_MISSING);
            }
        }
    }
}

using BxCommonInterface;
using TorlaRex.DataTransfer;
using TorlaRex.Helpers;
using TorlaRex.MC6Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Reflection;
using Module = BxCommonInterface.Module;
using System.Diagnostics;

namespace TorlaRex
{
    /// <summary>
    ///  Implements the GUIDx driver interface to MC6 calibrators.
    /// </summary>
    public class Driver : IDriver, ICalibrator, ICalibratorDownload, ICalibratorUpload, IDatabase, IUsers, IReferences, IDisposable
    {
        #region members

        #region private members
        /// <summary>
        /// This is compared with program_language_revision to choose the edition-specific hardcoded
        /// specs.
        /// </summary>
        private static byte RUSSIAN_EDITION = 0x72;

        /// <summary>
        /// The USB-port communicator.
        /// </summary>
        private UsbPort _usbPort;

        /// <summary>
        /// The contents of the calibrator is read every time a new communication port is opened.
        /// </summary>
        private CalibratorContents _calContents;

        /// <summary>
        /// Manufacturer name from calibrator string table.
        /// </summary>
        private string _manufacturerName;

        /// <summary>
        /// Program language revision from calibrator.
        /// </summary>
        private byte _programLanguageRevision;

        /// <summary>
        /// The calibrator type, id string.
        /// </summary>
        private CalibratorInfo? _connectedCalibratorInfo;

        /// <summary>
        /// The database currently in use.
        /// </summary>
        private Database _database;

        /// <summary>
        /// The reference ID of the currently used database, as stored in the calibrator.
        /// </summary>
        private byte? _databaseReferenceId;

        /// <summary>
        /// Driver has been used for upload and should now not allow for download anymore.
        /// </summary>
        private bool _driverUsedForUpload;

        /// <summary>
        /// Hardcoded specs.
        /// </summary>
        private SpecsData _specsData;

        private Version _firmwareVersion;

        #endregion

        #endregion

        #region properties

        #endregion

        #region constructors

        /// <summary>
        /// Driver constructor.
        /// </summary>
        public Driver()
        {
            _usbPort = new UsbPort();
        }

        /// <summary>
        /// Disposes the class (<see cref="IDisposable"/>).
        /// </summary>
        /// <param name="disposing">True if disposing, false if finalizing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_usbPort != null)
                {
                    // Dispose closes and releases the port only when it is still held. After Close
                    // the port is null and nothing is done.
                    _usbPort.Close();
                    _usbPort.Dispose();
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Disposes the class (<see cref="IDisposable"/>).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Gets all devices currently on-line through all existing types of communication,
        /// nessecary permissions should already have been checked.
        /// The driver does not have to do anything about it,
        /// and can consider it been taken care of.
        /// </summary>
        /// <returns>An array of CalibratorListItem</returns>
        public CalibratorListItem[] ListDevicesOnLine()
        {
            return CommHandler.GetConnectedDevices();
        }

        public DriverInfo GetDriverInfo()
        {
            // The reported version is that of this driver assembly, not the calibrator firmware.
            return new DriverInfo() { SupportedCalibrator = "MC6", AssemblyVersion = Assembly.GetExecutingAssembly().GetName(false).Version };
        }

        public IFcIntF GetIFcIntF()
        {
            return null;
        }

        /// <summary>
        /// Open communication with device.
        /// </summary>
        /// <param name="calItem">calItem is type CalibratorListItem supplied from ListDevicesOnLine.</param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Open(CalibratorListItem calItem, ICallback callbackInterface)
        {
            if (_usbPort == null)
            {
                _usbPort = new UsbPort();
            }

            // Buffers are cleared before opening so that stale bytes from an earlier session are
            // not read as replies.
            CommHandler.ClearDataBuffers(_usbPort);

            // This will throw a COMMUNICATON-exception if it fails or otherwise return true if it succeeds.
            _usbPort.OpenPort(calItem.CommunicationID);

            try
            {
                // This must precede LoadCalibratorContents because it sets _firmwareVersion and
                // _connectedCalibratorInfo. Many later methods depend on both.
                GetCalibratorInfo(); // Read model, id and R240.

                // The contents snapshot is taken only here and in GetResultsList. Instrument lookups
                // between those calls use this snapshot, not the device's live state.
                _calContents = CommHandler.LoadCalibratorContents(_usbPort, "/data/cal", _firmwareVersion);
            }
            catch
            {
                // A refused open (such as a missing partner communication option) leaves the port closed.
                _usbPort.Close();
                throw;
            }

            _driverUsedForUpload = false;
        }

        public void Open(CalibratorListItem calItem, ICallback callbackInterface, int comPort)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Close communication with device.
        /// </summary>
        public void Close()
        {
            // If driver used for upload and current database features supported, check if there are any unused.
            if (SupportsUsersAndDatabases() && _driverUsedForUpload)
            {
                // This must happen before the port is closed because it talks to the calibrator.
                // It uses _calContents as last loaded, so it relies on a contents load having
                // happened.
                RemoveUnusedDatabaseInfos();
            }

            // Reset so that a later Open starts with downloads allowed again.
            _driverUsedForUpload = false;

            if (_usbPort != null)
            {
                _usbPort.Close();
                // Set to null after closing so that Open creates a new UsbPort. Dispose after
                // Close then has nothing to release.
                _usbPort = null;
            }
        }

        /// <summary>
        /// Check the on/off-line status of the USB communication port..
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            if (_usbPort == null)
            {
                return false;
            }

            return _usbPort.IsOpen();
        }


        /// <summary>
        /// Sets the date and time in the device.
        /// </summary>
        public void SetDateAndTime()
        {
            // First check Open..
            CheckConnection();

            // Check daylight saving..
            bool daylightSaving = TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now);
            // The daylight saving flag is sent before the time itself, so the device applies the
            // time with the right offset.
            CommHandler.SetDaylightSaving(_usbPort, daylightSaving);

            SetDateTime(DateTime.UtcNow);
        }

        /// <summary>
        /// Sets the date and time in the device.
        /// </summary>
        public void SetDateTime(DateTime dateTime)
        {
            // The time is sent as UTC. Daylight saving is set separately in SetDateAndTime so the
            // device can show local time.
            CommHandler.SetDateTimeUtc(_usbPort, dateTime);
        }

        /// <summary>
        /// Gets the date and time from the device.
        /// </summary>
        public DateTime GetDatetime()
        {
            return CommHandler.GetDateTime(_usbPort);
        }

        /// <summary>
        /// Get the model, id and software information.
        /// </summary>
        /// <returns>Calibrator</returns>
        public Calibrator GetCalibratorInfo()
        {
            // First check connection..
            CheckConnection();

            Calibrator calibrator = new Calibrator();
            calibrator.Model = CommHandler.GetCalibratorModel(_usbPort);
            calibrator.SerialNumber = CommHandler.GetCalibratorSerialNumber(_usbPort).ToString();

            CalibratorInfo ci = CommHandler.GetCalibratorInfo(_usbPort);
            _connectedCalibratorInfo = ci;

            if (ci.program_build_number != 0)
            {
                // The minor revision is padded to two digits and the build is omitted when it is
                // 0. For example, 1/71/4 gives "1.71.4" and 1/71/0 gives "1.71".
                calibrator.SoftwareVersion = ci.program_version_major + "." + ci.program_revision_minor.ToString("00") + "." + ci.program_build_number;
            }
            else
            {
                calibrator.SoftwareVersion = ci.program_version_major + "." + ci.program_revision_minor.ToString("00");
            }

            // _firmwareVersion is parsed from that string and later passed to
            // LoadCalibratorContents. GetCalibratorInfo must therefore run before the contents are
            // loaded.
            _firmwareVersion = new Version(calibrator.SoftwareVersion);

            // A two-part version such as "1.71" has an undefined build, which Version compares as
            // lower than 4. So 1.71 is not supported here and 1.71.4 or later is.
            calibrator.MobileSecuritySupported = _firmwareVersion >= new Version(1, 71, 4);

            calibrator.MobileSecurityEnabled = CommHandler.GetMobileSecurityPlusOptionInstalled(_usbPort);


            _manufacturerName = ci.GetManufacturerName();
            calibrator.Manufacturer = _manufacturerName;

            _programLanguageRevision = ci.program_language_revision;


            // Prepare MC6Constants
            Constants.measurement_module_index.IsPanel = IsMC6Panel();
            Constants.measurement_module_index.IsMC6Ex = IsMC6Ex();


            // Create specs data
            _specsData = new SpecsData(IsMC6Ex(), _programLanguageRevision == RUSSIAN_EDITION);


            // MC6-INcp/hp/pm/Tcp/Rcp/hpm specs
            // For MC6-Ex the specs change so create them here.

            ModuleItem[] modules = CommHandler.GetModules(_usbPort);

            foreach (ModuleItem item in modules)
            {
                // Module numbering: mm_max_nbr_of_pressure_modules + 1 is the combined IN module,
                // which expands into several Modules. Exactly mm_max_nbr_of_pressure_modules is
                // INpm, and lower numbers are pressure modules. Any other number yields null and
                // is skipped.
                if (item.Number == (ci.mm_max_nbr_of_pressure_modules + 1)) // IN, INcp/hp/hpm modules
                {
                    calibrator.Modules.AddRange(CreateModulesFromDataAdvancedStatic(item, ci));
                }
                else
                {
                    // this is the measure input
                    Module module = CreateModuleFromDataAdvancedStatic(item, ci);

                    if (module != null)
                    {
                        calibrator.Modules.Add(module);
                    }
                }
            }

            // create absolute specs for the pressure modules
            CreateAbsSpecsForPressureModules(calibrator.Modules);

            return calibrator;
        }

        #region Advanced Static Methods

        private Module CreateModuleFromDataAdvancedStatic(ModuleItem item, CalibratorInfo ci)
        {
            Module module = null;



            // Read "advanced" module data for base architecture modules that support "advanced" modes
            // After that the module data will be reconstructed if a supporting advanced mode is used.
            if (item.Number == ci.mm_max_nbr_of_pressure_modules) // INpm is this
            {
                // INpm is read in three function port modes (measure, sink and simulate), and all
                // their specs are merged into the first module's spec list. The module name,
                // serial and calibration data come from the measurement mode read.
                ModuleData md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.ACTIVE_MEASUREMENT_MULTI_MODE_INPM, 0, 0);
                module = CreateModuleFromDataAdvanced(md);

                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.ACTIVE_SINK_MULTI_MODE_INPM, 0, 0);
                Module tmp = CreateModuleFromDataAdvanced(md);
                module.Specs.AddRange(tmp.Specs);

                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.SIMULATE_MULTI_MODE_INPM, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);
                module.Specs.AddRange(tmp.Specs);

                // Add hardcoded INcp/hp/pm specs.
                module.Specs.AddRange(_specsData.GetMC6INcphcpmSpecs());
            }
            else if (item.Number < ci.mm_max_nbr_of_pressure_modules) // pressure modules
            {
                #region Set correct function port mode for the pressure module
                // Modules at or above mm_first_external_module_index are external. The pressure
                // type from module EEPROM selects the EXT or INT function port mode, and that mode
                // then decides which specs GetSpecs produces. An unknown type leaves the mode as
                // read from the device.
                if (item.Number >= ci.mm_first_external_module_index)
                {
                    switch ((Constants.pressure_module_type_eeprom)item.Data.module_use.pressure_module_basic_pressure_type)
                    {
                        case Constants.pressure_module_type_eeprom.ABS_TYPE_EEPROM:
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.EXT_ABSOLUTE_PRESSURE;
                            break;
                        case Constants.pressure_module_type_eeprom.BAROM_TYPE_EEPROM:
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.EXT_BAROMETRIC_ABSOLUTE_PRESSURE;
                            break;
                        case Constants.pressure_module_type_eeprom.DIFF_TYPE_EEPROM:
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.EXT_DIFFERENTIAL_PRESSURE;
                            break;
                        case Constants.pressure_module_type_eeprom.GAUGE_TYPE_EEPROM:
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.EXT_GAUGE_PRESSURE;
                            break;
                    }
                }
                else
                {
                    switch ((Constants.pressure_module_type_eeprom)item.Data.module_use.pressure_module_basic_pressure_type)
                    {
                        case Constants.pressure_module_type_eeprom.ABS_TYPE_EEPROM:
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.INT_ABSOLUTE_PRESSURE;
                            break;
                        case Constants.pressure_module_type_eeprom.BAROM_TYPE_EEPROM:
                            // Barometric modules use the same function port mode internally and externally.
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.EXT_BAROMETRIC_ABSOLUTE_PRESSURE;
                            break;
                        case Constants.pressure_module_type_eeprom.DIFF_TYPE_EEPROM:
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.INT_DIFFERENTIAL_PRESSURE;
                            break;
                        case Constants.pressure_module_type_eeprom.GAUGE_TYPE_EEPROM:
                            item.Data.basic_module_data.function_port_mode = (byte)Constants.function_port_modes.INT_GAUGE_PRESSURE;
                            break;
                    }
                }
                #endregion Set correct function port mode for the pressure module

                // This uses item.Data, whose function_port_mode was just overwritten. Any other
                // use of item.Data after this point sees the changed mode.
                module = CreateModuleFromDataAdvanced(item.Data);
            }

            return module;
        }

        private Module[] CreateModulesFromDataAdvancedStatic(ModuleItem item, CalibratorInfo ci)
        {
            List<Module> moduleList = new List<Module>();
            Module module = null;

            if (item.Number == (ci.mm_max_nbr_of_pressure_modules + 1)) // IN, INcp/hp/hpm modules
            {
                // The combined IN module yields five Modules in this order: measure/sink/external
                // measure, external simulate plus RTD 2-wire, RTD 4-wire, thermocouple measure
                // plus simulate, and thermocouple reference. Each starts from a fresh read, and
                // later reads only contribute specs.
                ModuleData md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.ACTIVE_MEASUREMENT_INTERNAL_MODE, 0, 0);
                module = CreateModuleFromDataAdvanced(md);

                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.ACTIVE_SINK_INTERNAL_MODE, 0, 0);
                Module tmp = CreateModuleFromDataAdvanced(md);
                module.Specs.AddRange(tmp.Specs);

                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.ACTIVE_MEASUREMENT_EXTERNAL_MODE, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);
                module.Specs.AddRange(tmp.Specs);

                // Add INcp/hp/pm additional module specs.
                module.Specs.AddRange(_specsData.GetMC6OUTcphcpmSpecs());
                moduleList.Add(module);


                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.SIMULATE_EXTERNAL_MODE, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);

                // The previous module is already in moduleList, so module is rebound to a new
                // object rather than modified.
                module = tmp; // Base is this one.
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.MEASURE_RTD_2_WIRE, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);
                module.Specs.AddRange(tmp.Specs);

                // Add RTD-1 (Resistance temperature detector) specific correction specs and RTD module specs.
                module.Specs.AddRange(_specsData.GetMC6R1TemperatureSpecs());

                moduleList.Add(module);

                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.MEASURE_RTD_4_WIRE, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);

                module = tmp;

                // Add RTD-2 (Resistance temperature detector) specific correction specs
                // Actually not really needed, there are no specs for this in the base module, but if there is a need for something additional, then it can be added from here.
                module.Specs.AddRange(_specsData.GetMC6R2TemperatureSpecs());

                moduleList.Add(module);

                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.MEASURE_TC, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);

                module = tmp;
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.SIMULATE_TC, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);
                module.Specs.AddRange(tmp.Specs);

                // Add TC-1 (Thermocouple) specific correction specs and TC module specs.
                module.Specs.AddRange(_specsData.GetMC6TC1TemperatureSpecs());

                moduleList.Add(module);

                // Add TC-2 (Thermocouple) specific correction specs
                // Actually not really needed, there are no specs for this in the base module, but if there is a need for something additional, then it can be added from here.
                md = CommHandler.GetModuleDataForFunctionPort(_usbPort, (byte)Constants.function_port_modes.MEASURE_TC_REF, 0, 0);
                tmp = CreateModuleFromDataAdvanced(md);

                module = tmp;
                module.Specs.AddRange(_specsData.GetMC6TC2TemperatureSpecs());

                moduleList.Add(module);
            }

            return moduleList.ToArray();
        }

        #endregion Advanced Static Methodsstatic

        #region Simple Dynamic Methodsstatic

        private Module CreateModuleFromDataSimple(ModuleItem mi, int maxPresModIndex)
        {
            Module module = new Module();
            module.Manufacturer = _manufacturerName;
            module.Model = mi.Data.GetModuleName();
            module.SerialNumber = mi.Data.GetModuleSerialNumber();

            #region Calibration date, interval and laboratory name
            try
            {
                // If the date is malformatted, then the conversion will throw an exception.
                module.CalibrationDate = mi.Data.basic_module_data.cal_date.date.ToDateTime();
            }
            catch
            {
                // Change date to 1900-01-01
                module.CalibrationDate = new DateTime(1900, 1, 1);
            }
            module.CalibrationInterval = mi.Data.basic_module_data.cal_date.cal_interval;
            module.CalibrationLaboratoryName = mi.Data.GetCalLabName();
            #endregion Calibration date, interval and laboratory name

            // Only the first spec entry decides whether a spec is added, and a zero basic and
            // relative error there means no spec. For non-pressure modules the added Specs object
            // is left with no limits or errors set.
            if (mi.Data.module_specs.module_specs_data[0].basic_error != 0 ||
                mi.Data.module_specs.module_specs_data[0].relative_error != 0)
            {
                Specs specs = new Specs();

                // Pressure module spans and errors are taken as kPa without any conversion.
                if (mi.Number <= maxPresModIndex) // Pressure modules
                {
                    specs.Unit = "kPa";
                    specs.Low = new Value(mi.Data.module_span_limits.span_low_limit);
                    specs.High = new Value(mi.Data.module_span_limits.span_high_limit);
                    specs.BasicError = new Value(mi.Data.module_specs.module_specs_data[0].basic_error);
                    specs.RelativeError = new Value(mi.Data.module_specs.module_specs_data[0].relative_error);
                }

                module.Specs.Add(specs);
            }

            return module;
        }

        #endregion Simple Dynamic Methodsstatic

        #region Module factory method

        private Module CreateModuleFromDataAdvanced(ModuleData md)
        {
            Module module = new Module()
            {
                Manufacturer = _manufacturerName,
                Model = md.GetModuleName(),
                SerialNumber = md.GetModuleSerialNumber(),
                CalibrationDate = Conv.CreateDateTime(md.basic_module_data.cal_date.date.LongYear(), md.basic_module_data.cal_date.date.Month(), md.basic_module_data.cal_date.date.Day()),
                CalibrationInterval = md.basic_module_data.cal_date.cal_interval,
                CalibrationLaboratoryName = md.GetCalLabName()
            };
            // IsMC6Ex() is passed because spec calculation differs on Ex models. It depends on
            // _connectedCalibratorInfo having been read.
            module.Specs.AddRange(ResultDataHandler.GetSpecs(md, (Constants.function_port_modes)md.basic_module_data.function_port_mode, IsMC6Ex()));
            return module;
        }
        #endregion Module factory method

        #region After Module creation methods

        /// <summary>
        /// Create the absolute specs after getting all the values from calibrator.
        /// </summary>
        /// <param name="modules"></param>
        private void CreateAbsSpecsForPressureModules(List<Module> modules)
        {
            // Find pressure module for B1 and Ex.
            Module baseModModule = null;
            // A B, PB or PB-Ex module always becomes the base, even if an EXT module was picked
            // earlier in the list. An EXT variant is used only while no base has been found yet.
            foreach (Module mod in modules)
            {
                // In EX models there is one more specs in module EXT module's specs list
                // that has the base B1 error included, so instead select the EXT module itself
                // and add a new APB specs there.
                if (mod.Model == "B" || mod.Model == "PB" || mod.Model == "PB-Ex")
                {
                    baseModModule = mod;
                }
                else if (mod.Model == "EXTB" || mod.Model == "EXT B" || mod.Model == "EXT B-IS" || mod.Model == "EXT B-Ex")
                {
                    if (baseModModule == null)
                    {
                        baseModModule = mod;
                    }
                }
            }

            // Without any B, PB or EXT B module, no module gets absolute or extra differential
            // specs.
            if (baseModModule != null)
            {
                // Now for each pressure module in the list go through it's specs and add absolute specs.
                // Absolute specs have the definition "A"
                foreach (Module presMod in modules)
                {
                    // specs
                    Specs abs = null;
                    // Per module, at most one absolute spec and one extra differential spec are
                    // added. Each is built from the last matching spec in the list, because later
                    // matches overwrite abs and gauge.
                    Specs gauge = null;
                    foreach (Specs sp in presMod.Specs)
                    {
                        if (sp.PressureType == PressureTypes.DifferentialPressure || sp.PressureType == PressureTypes.GaugePressure)
                        {
                            abs = new Specs();

                            // The base barometric error is added only when the base module has
                            // exactly one spec. When it has more, as the EXT module does on Ex
                            // models, that error is already included in the spec's own basic
                            // error, so it is taken unchanged.
                            if (baseModModule.Specs.Count == 1)
                            {
                                // First specs object has basic error for at 21 C.
                                abs.BasicError = sp.BasicError + baseModModule.Specs[0].BasicError;
                            }
                            else
                            {
                                abs.BasicError = sp.BasicError;
                            }

                            // The absolute range is the gauge or differential range shifted up by
                            // 100 in the spec's own unit. For example, a -95…200 spec gives 5…300,
                            // and a -120 low limit gives -20, which the next check clamps to 0.
                            abs.High = new Value((double)sp.High + 100.0);
                            abs.Low = new Value((double)sp.Low + 100.0);
                            // Make sure it is not lower that zero.
                            if ((double)abs.Low < 0.0)
                            {
                                abs.Low = new Value(0);
                            }
                            abs.IOMethod = sp.IOMethod;
                            abs.MaxOperatingTemperature = sp.MaxOperatingTemperature;
                            abs.MaxSpecsTemperature = sp.MaxSpecsTemperature;
                            abs.MinOperatingTemperature = sp.MinOperatingTemperature;
                            abs.MinSpecsTemperature = sp.MinSpecsTemperature;
                            abs.PressureType = PressureTypes.AbsolutePressure;
                            abs.RelativeError = sp.RelativeError; // should be the same in every specs?
                            abs.RJMode = sp.RJMode;
                            abs.SensorFamily = sp.SensorFamily;
                            abs.SensorType = sp.SensorType;
                            abs.SpecsCalcAlgorithm = sp.SpecsCalcAlgorithm;
                            abs.TemperatureCoefficient = sp.TemperatureCoefficient;
                            abs.TemperatureRangeUnit = sp.TemperatureRangeUnit;
                            abs.TemperatureScale = sp.TemperatureScale;
                            abs.Unit = sp.Unit; // should be the same in every specs
                            abs.WireCount = sp.WireCount; // should be the same in every specs
                        }

                        if (sp.PressureType == PressureTypes.GaugePressure)
                        {
                            gauge = sp;
                        }
                    }

                    // If the module has gauge specs, create an additional differential specs from it.
                    if (gauge != null)
                    {
                        Specs gauge2 = new Specs();
                        gauge2.BasicError = gauge.BasicError;
                        gauge2.High = gauge.High;
                        gauge2.Low = gauge.Low;
                        gauge2.IOMethod = gauge.IOMethod;
                        gauge2.MaxOperatingTemperature = gauge.MaxOperatingTemperature;
                        gauge2.MaxSpecsTemperature = gauge.MaxSpecsTemperature;
                        gauge2.MinOperatingTemperature = gauge.MinOperatingTemperature;
                        gauge2.MinSpecsTemperature = gauge.MinSpecsTemperature;
                        gauge2.PressureType = PressureTypes.DifferentialPressure;
                        gauge2.RelativeError = gauge.RelativeError; // should be the same in every specs?
                        gauge2.RJMode = gauge.RJMode;
                        gauge2.SensorFamily = gauge.SensorFamily;
                        gauge2.SensorType = gauge.SensorType;
                        gauge2.SpecsCalcAlgorithm = gauge.SpecsCalcAlgorithm;
                        gauge2.TemperatureCoefficient = gauge.TemperatureCoefficient;
                        gauge2.TemperatureRangeUnit = gauge.TemperatureRangeUnit;
                        gauge2.TemperatureScale = gauge.TemperatureScale;
                        gauge2.Unit = gauge.Unit; // should be the same in every specs
                        gauge2.WireCount = gauge.WireCount; // should be the same in every specs

                        // New specs are added only after the inner foreach over presMod.Specs has
                        // finished. Adding to the list while it is being enumerated would throw.
                        presMod.Specs.Add(gauge2);
                    }

                    // Add the new absolute presssure specs.
                    if (abs != null)
                    {
                        presMod.Specs.Add(abs);
                    }
                }
            }
        }

        #endregion After Module creation

        /// <summary>
        /// The temperature scale should only be set if needed in the application.
        /// If it is set then it is visible in the procedures li.
        /// If it is not set, then no logic should not change that and it is ignored.
        /// </summary>
        public void SetTemperatureScaling(TemperatureScales temperatureScale)
        {
            throw new NotSupportedException();
        }

        #region Instrument handling methods

        /// <summary>
        /// Download an instrument to the MC6 and return the file key.
        /// </summary>
        /// <param name="instr">The instrument to be downloaded.</param>
        /// <returns>The 16 byte instrument key to be stored.</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public byte[] DownloadInstrument(Instrument instr)
        {
            CheckConnection();

            CheckPartnerCommunicationOption();

            // If the driver inteface does not use databases, then we need to do nothing here.
            // If there is no database reference set, throw exception with message.
            if (_database == null)
            {
                // Instruments carry the database's settings and reference id, so a database must
                // be set before any download, even on calibrators without database support.
                throw new ApplicationException("Database reference not set. Please use IDatabase.");
            }

            if (_database != null)
            {
                // If user and databases are supported, but database reference not set, then throw exception.
                if (SupportsUsersAndDatabases() == true)
                {
                    // With database support, the reference id comes from SetDatabaseInfo. Without
                    // it, the id passed on stays null.
                    if (_databaseReferenceId == null)
                    {
                        throw new ApplicationException("Database reference not retrieved from calibrator.");
                    }
                }
            }


            // Downloads are blocked after an upload in the same session, until Close resets the
            // flag.
            if (_driverUsedForUpload)
            {
                throw new ApplicationException("You cannot send instruments to calibrator when you are uploading results with current driver implementation.");
            }


            // Convert to local type, just for hiding the nasty stuff from the data routines that operate on a class.
            string positionPath = BuildPath(instr.PositionPath, instr.PositionPathSeparator);

            // Create MC6Instrument with the new structure so that it is easier to work with.
            byte[] operationalDataBuffer = InstrumentDataHandler.CreateMC6InstrFromInstrument(_usbPort, instr,  _database.ErrorGraphScaling, _database.RequireAbnormalPointNote, _database.DenyPointSkipping, _database.SaveAsBoth, _databaseReferenceId)
                             .ToBytes(); // Reorders fields as needed and creates a byte array..

            // Make sure that the path exists in the calibrator.
            FileHandler.MakeSurePathExists(_usbPort, positionPath);

            // The file key returned by the device, combined with the path, forms the instrument
            // key that the application stores.
            byte[] fileKey = FileHandler.SendInstrumentFile(_usbPort, operationalDataBuffer, positionPath);

            // Now I need to generate the key that the applications gets.
            return Util.CreateInstrumentKey(positionPath, fileKey);
        }

        /// <summary>
        /// Download an instrument to the MC6 and return the file key.
        /// Upgraded to update also the instrument version of the RLI object for the instrument being active calibrator instrument.
        /// </summary>
        /// <param name="instr">The instrument to be downloaded.</param>
        /// <param name="RLI">The ResultListItem to be updated if the instr is the active instrument on calibrator.</param>
        /// <returns>The 16 byte instrument key to be stored.</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public byte[] DownloadInstrument(Instrument instr, out ResultListItem RLI)
        {
            CheckConnection();

            CheckPartnerCommunicationOption();

            // If the driver inteface does not use databases, then we need to do nothing here.
            // If there is no database reference set, throw exception with message.
            if (_database == null)
            {
                throw new ApplicationException("Database reference not set. Please use IDatabase.");
            }

            if (_database != null)
            {
                // If user and databases are supported, but database reference not set, then throw exception.
                if (SupportsUsersAndDatabases() == true)
                {
                    if (_databaseReferenceId == null)
                    {
                        throw new ApplicationException("Database reference not retrieved from calibrator.");
                    }
                }
            }


            if (_driverUsedForUpload)
            {
                throw new ApplicationException("You cannot send instruments to calibrator when you are uploading results with current driver implementation.");
            }


            // Convert to local type, just for hiding the nasty stuff from the data routines that operate on a class.
            string positionPath = BuildPath(instr.PositionPath, instr.PositionPathSeparator);

            // Create MC6Instrument with the new structure so that it is easier to work with.
            byte[] operationalDataBuffer = InstrumentDataHandler.CreateMC6InstrFromInstrument(_usbPort, instr, _database.ErrorGraphScaling, _database.RequireAbnormalPointNote, _database.DenyPointSkipping, _database.SaveAsBoth, _databaseReferenceId)
                             .ToBytes(); // Reorders fields as needed and creates a byte array..

            // Make sure that the path exists in the calibrator.
            FileHandler.MakeSurePathExists(_usbPort, positionPath);

            byte[] fileKey = FileHandler.SendInstrumentFile(_usbPort, operationalDataBuffer, positionPath);

            // Since this download is mostly used by the LOGiCAL application to make it possible to export instruments
            // one by one to an MC6 calibrator, we assume that this is the first version (10.0 = 0).

            RLI = new ResultListItem(instr.PositionID, instr.DeviceID, 0, 0, DateTime.MinValue, positionPath, fileKey, fileKey);
            // Note that we can set the InstrumentVersion here, but COMMUNICATOR will never use this but rather get the RLIs from GetResultsList. ??
            RLI.InstrumentVersion = new InstrumentVersion(0, true);

            // Now I need to generate the key that the applications gets.
            return Util.CreateInstrumentKey(positionPath, fileKey);
        }

        /// <summary>
        /// Return the instrument the calibrator has of the same position, device and calibrator ids.
        /// </summary>
        /// <param name="instr">An instrument.</param>
        /// <returns>An instrument that the HH lies about on HH of this position id</returns>
        public Instrument IfInstrumentExistsInCalibrator(Instrument instr)
        {
            CheckConnection();

            // Convert to local type, just for hiding the nasty stuff from the data routines that operate on a class.
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);

            if (FileHandler.DoesPathExists(_usbPort, path) == false)
            {
                return null;
            }

            // Get the key for the current database.
            // This is null if no database is set or in admin mode.
            byte? databaseKey = null;

            if (_database != null)
            {
                // In admin mode no database filter is applied, so instruments of every database
                // are visible. Otherwise, only those with the current reference id are visible.
                databaseKey = _database.AdminMode ? null : _databaseReferenceId;
            }

            ContentsItemInstrument currentInstrument = _calContents.GetCurrentInstrument(path, instr.PositionID, instr.DeviceID, instr.FunctionNumber, databaseKey);

            if (currentInstrument != null)
            {
                // Need to add check in case the instrument content item was created because a result content item was missing a instrument content item..
                if (currentInstrument.Instrument != null)
                {
                    return InstrumentDataHandler.CreateInstrumentFromMC6Instr(_usbPort, currentInstrument.Instrument);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Return the instrument the calibrator has of the same position, device and calibrator ids.
        /// Updated to also return the ResultListItem for the current instrument - including the instrument version.
        /// </summary>
        /// <param name="instr">An instrument.</param>
        /// <returns>An instrument that the HH lies about on HH of this position id</returns>
        public Instrument IfInstrumentExistsInCalibrator(Instrument instr, out ResultListItem RLI)
        {
            CheckConnection();

            RLI = null;

            // Convert to local type, just for hiding the nasty stuff from the data routines that operate on a class.
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);

            if (FileHandler.DoesPathExists(_usbPort, path) == false)
            {
                return null;
            }

            // Get the key for the current database.
            // This is null if no database is set or in admin mode.
            byte? databaseKey = null;

            if (_database != null)
            {
                databaseKey = _database.AdminMode ? null : _databaseReferenceId;
            }


            ContentsItemInstrument currentInstrument = _calContents.GetCurrentInstrument(path, instr.PositionID, instr.DeviceID, instr.FunctionNumber, databaseKey);

            if (currentInstrument != null)
            {
                // Need to add check in case the instrument content item was created because a result content item was missing a instrument content item..
                if (currentInstrument.Instrument != null)
                {
                    // Unlike the shorter overload, this also reports the current and original file
                    // keys and the instrument version of the version chain found.
                    RLI = new ResultListItem(instr.PositionID, instr.DeviceID, 0, 0, DateTime.MinValue, path, currentInstrument.FileKey, currentInstrument.OriginalInstrumentFileKey);
                    RLI.InstrumentVersion = new InstrumentVersion(currentInstrument.InstrumentVersion, currentInstrument.IsOriginalInstrument());

                    return InstrumentDataHandler.CreateInstrumentFromMC6Instr(_usbPort, currentInstrument.Instrument);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Check if the passed instrument has got results stored on the calibrator.
        /// Used by the two "Remove" methods to give proper exceptions if calibrator data is incorrect and to make sure data is sync'ed after removal.
        /// </summary>
        /// <param name="instr">The instrument to check for results for..</param>
        public bool InstrumentHasResults(Instrument instr)
        {
            CheckConnection();

            // This uses the current reference id even in admin mode, unlike the lookups above.
            return _calContents.InstrumentHasResults(instr.PositionID, instr.DeviceID, instr.FunctionNumber, _databaseReferenceId);
        }

        public void RemoveInstrument(ResultListItem rli)
        {
            CheckConnection();

            ContentsItemInstrument instrContItem;

            // The key's link type tells whether the list item points at an instrument file or at a
            // result file. For a result, the owning instrument is found through the result's link.
            if (File.LinkTypeIsInstrument(rli.Key))
            {
                // If instrument is passed, then just get it.
                instrContItem = _calContents.GetInstrument(rli.Path, rli.Key);
            }
            else
            {
                // If a result is passed, then get the instrument by using the result's link info key.
                instrContItem = _calContents.GetInstrumentForResult(_calContents.GetResult(rli.Path, rli.Key));
            }

            // Check if this instrument has a pointer to a newer version.. if so throw communication exception.
            if (instrContItem != null && instrContItem.Instrument.LinkNewerInstrument != null)
            {
                throw new CommunicationException(ComStatus.NOT_CURRENT_VERSION_OF_INSTRUMENT);
            }

            if (instrContItem != null)
            {
                // Remove the instrument file from MC6.
                FileHandler.RemoveInstrumentFile(_usbPort, instrContItem.Path, instrContItem.FileKey);

                // And from the database.
                // This, will also remove the result chain from the calibrator contents.
                _calContents.RemoveInstrument(instrContItem);
            }
        }

        /// <summary>
        /// Remove the passed instrument from the calibrator if it exists based on the instruments Position ID, Device ID and function ID.
        /// </summary>
        /// <param name="instr">The instrument to remove from the calibrator.</param>
        public void RemoveInstrument(Instrument instr)
        {
            CheckConnection();

            // Convert to local type, just for hiding the nasty stuff from the data routines that operate on a class.
            string path = BuildPath(instr.PositionPath, instr.PositionPathSeparator);

            // Get the key for the current database.
            // This is null if no database is set or in admin mode.
            byte? databaseKey = null;

            if (_database != null)
            {
                databaseKey = _database.AdminMode ? null : _databaseReferenceId;
            }

            ContentsItemInstrument currentInstrument = _calContents.GetCurrentInstrument(path, instr.PositionID, instr.DeviceID, instr.FunctionNumber, databaseKey);

            if (currentInstrument != null)
            {
                // Remove the instrument file from MC6.
                FileHandler.RemoveInstrumentFile(_usbPort, currentInstrument.Path, currentInstrument.FileKey);

                // And from the database.
                // This, will also remove the result chain from the calibrator contents.
                _calContents.RemoveInstrument(currentInstrument);
            }
            // Else nothing to remove..
        }

        /// <summary>
        /// Updates the passed instrument on the calibrator.
        /// </summary>
        /// <param name="instr">Instrument</param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void UpdateInstrument(Instrument instr, ResultListItem rli)
        {
            CheckConnection();

            CheckPartnerCommunicationOption();

            // See download instrument.
            if (_database == null)
            {
                // This applies the same database preconditions as DownloadInstrument, but an
                // update is allowed after an upload.
                throw new ApplicationException("Database reference not set. Please use IDatabase.");
            }

            if (_database != null)
            {
                // If user and databases are supported, but database reference not set, then throw exception.
                if (SupportsUsersAndDatabases() == true)
                {
                    if (_databaseReferenceId == null)
                    {
                        throw new ApplicationException("Database reference not retrieved from calibrator.");
                    }
                }
            }


            ContentsItemInstrument contContentsItem;

            // Create MC6Instrument
            MC6Instrument instrumentToUpdate = InstrumentDataHandler.CreateMC6InstrFromInstrument(_usbPort, instr, _database.ErrorGraphScaling, _database.RequireAbnormalPointNote, _database.DenyPointSkipping, _database.SaveAsBoth, _databaseReferenceId);

            if (File.LinkTypeIsInstrument(rli.Key))
            {
                // If instrument is passed, then just get it.
                contContentsItem = _calContents.GetInstrument(rli.Path, rli.Key);
            }
            else
            {
                // If a result is passed, then get the instrument by using the result's link info key.
                contContentsItem = _calContents.GetInstrumentForResult(_calContents.GetResult(rli.Path, rli.Key));
            }

            // Set links to the ones the old instrument in calibrator has.
            instrumentToUpdate.LinkNewerInstrument = contContentsItem.Instrument.LinkNewerInstrument;
            instrumentToUpdate.LinkNewestResult= contContentsItem.Instrument.LinkNewestResult;
            instrumentToUpdate.LinkOlderInstrument = contContentsItem.Instrument.LinkOlderInstrument;

            FileHandler.MakeSurePathExists(_usbPort, contContentsItem.Path);

            // Wrong path not handled here forever, now is only instrument file wrong as results should bring the calibrator to sync
            // with the telecom base that does the removals to the HH.
            FileHandler.UpdateInstrumentFile(_usbPort, instrumentToUpdate.ToBytes(), contContentsItem.Path, contContentsItem.FileKey);
        }

        /// <summary>
        /// The current available instruments in the device.
        /// </summary>
        /// <returns>Array of Instrument objects.</returns>
        public Instrument[] GetInstrumentList()
        {
            CheckConnection();

            List<Instrument> instruments = new List<Instrument>();

            // This uses the existing _calContents without reloading and needs _database set. A
            // result is built for each list item only to obtain its instrument versions.
            foreach (ResultListItem rli in ResultDataHandler.CreateResultsList(_calContents, _databaseReferenceId, _database.AdminMode, '/'))
            {
                // Create a result because when the results are fetched from the calibrator, I also have the instrument in initial and current versions - handling it all this in the method below.
                // The results are only needed again in UploadResult so they are not fully fetched.
                Result result = ResultDataHandler.CreateCalibrationResult(_usbPort, _calContents, rli, '/', IsMC6Ex());

                instruments.Add(result.Instrument);
            }

            return instruments.ToArray();
        }

        /// <summary>
        /// Check if calibrator memory is full and should be first uploaded so that memory is available to make the memory situation known to a user.
        /// </summary>
        /// <returns></returns>
        public bool CalibratorMemoryIsFull()
        {
            CheckConnection();

            // Fewer than 40 free blocks counts as full.
            if (CommHandler.GetFreeDiskDataSpace(_usbPort).blocks_available < 40)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Send an instrument list to the calibrator.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void UpdateInstrumentListInCalibrator()
        {
            CheckConnection();

            CheckPartnerCommunicationOption();

            CommHandler.UpdateInstrumentList(_usbPort);
        }

        #endregion

        #region Result handling methods

        /// <summary>
        /// The current available results ION the device. With '/' as path separator.
        /// </summary>
        /// <returns>Array of ResultListItem objects.</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public ResultListItem[] GetResultsList()
        {
            // Clear receive buffer
            CommHandler.ClearDataBuffers(_usbPort);

            CheckConnection();

            // Read the contents file again to be sure we have the latest changes if the device has been used after Open() was called on the driver.
            // I don't expect it to be a performance hit because the file is not huge 2500 items is about 900KB xml.
            _calContents = CommHandler.LoadCalibratorContents(_usbPort, "/data/cal", _firmwareVersion);

            // _database must have been set through SetDatabaseInfo, because its AdminMode is read
            // here.
            return ResultDataHandler.CreateResultsList(_calContents, _databaseReferenceId, _database.AdminMode, '/');
        }

        /// <summary>
        /// The current available results ION the device. With the given parameter as path separator.
        /// </summary>
        /// <returns>Array of ResultListItem objects.</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public ResultListItem[] GetResultsList(char plantPathSeparator)
        {
            // Clear receive buffer
            CommHandler.ClearDataBuffers(_usbPort);

            CheckConnection();

            // Read the contents file again to be sure we have the latest changes if the device has been used after Open() was called on the driver.
            // I don't expect it to be a performance hit because the file is not huge 2500 items is about 900KB xml.
            _calContents = CommHandler.LoadCalibratorContents(_usbPort, "/data/cal", _firmwareVersion);

            return ResultDataHandler.CreateResultsList(_calContents, _databaseReferenceId, _database.AdminMode, plantPathSeparator);
        }

        /// <summary>
        /// Upload a result from the device.
        /// Uses '/' as path separator.
        /// </summary>
        /// <param name="rli">A valid result list item.</param>
        /// <returns>Null if failure.</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public Result UploadResult(ResultListItem rli)
        {
            CheckConnection();

            CheckPartnerCommunicationOption();

            Result calResult = ResultDataHandler.CreateCalibrationResult(_usbPort, _calContents, rli, '/', IsMC6Ex());

            // Once any result has been uploaded, downloads and updates through this driver are
            // refused until Close. Close then removes database infos that no content item
            // references.
            _driverUsedForUpload = true;

            return calResult;
        }

        /// <summary>
        /// Upload a result from the device.
        /// Uses the given parameter as path separator.
        /// </summary>
        /// <param name="rli">A valid result list item.</param>
        /// <param name="plantPathSeparator">The type of separator of the calibration plant.</param>
        /// <returns>Null if failure.</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public Result UploadResult(ResultListItem rli, char plantPathSeparator)
        {
            CheckConnection();

            CheckPartnerCommunicationOption();

            Result calResult = ResultDataHandler.CreateCalibrationResult(_usbPort, _calContents, rli, plantPathSeparator, IsMC6Ex());

            _driverUsedForUpload = true;


            return calResult;
        }

        public void RemoveResult(ResultListItem rli, bool removeAlsoInstrument)
        {
            CheckConnection();

            // If you delete instrument, then you remove the results also..

            if (removeAlsoInstrument == true)
            {
                // LH/TB functionality with the instrument remove method may have been done differently if removing instrument
                // should first remove results and only if no results left on he instrument, it gets removed.
                // In this case it does not matter that much because LOGiCAL checks removal of latest result and passes an instrument based on the instrument RLI and
                // COMMUNICATOR does not remove any results that are left on the instrument when removing instrument. But the functionality of these two methods
                // has gotten mixed with time..

                // That's why we just remove instrument in any case.
                FileHandler.RemoveInstrumentFile(_usbPort, rli.Path, rli.Key);

            }
            else
            {
                // When removing only a result, COMMUNICATOR will always pass the initial version instrument RLI, so don't worry about removal of the
                // latest results file if there are more than one results files
                FileHandler.RemoveInstrumentResultsFile(_usbPort, rli.Path, rli.Key);
            }
        }

        #endregion

        #region IUsers methods

        public void SetDatabaseInfo(Database database)
        {
            CheckConnection();

            if (database == null)
            {
                throw new ArgumentNullException("database is null.");
            }

            // _database is stored before the capability check, so calibrators without user and
            // database support still get the settings used when instruments are created.
            _database = database;

            // If driver used with a device that does not support the user and database features..
            if (SupportsUsersAndDatabases() == false)
            {
                return;
            }

            // Create a MC6 database from the GUIDx definition
            MC6Database mc6database = UserDataHandler.ConvertCiDatabaseToMC6(_database);

            // Check if the database exists in the calibrator first.
            byte? dbId = CommHandler.GetDatabaseIdByGuid(_usbPort, mc6database.DatabaseGuid);

            // An existing database with the same GUID keeps its calibrator id and is only updated.
            // Instruments and users already stored under that id stay attached to it.
            if (dbId == null)
            {
                // The database does not exist.
                byte mc6DatabaseKey = CommHandler.StoreDatabaseInfo(_usbPort, 0, database.Name, mc6database);
                _databaseReferenceId = mc6DatabaseKey;
            }
            else
            {
                // MC6 time-stamps whole database, say if password used by a user from 4 year ago, but a new database now, then the database should be updated
                // also since MC6 time-stamps each content item.

                // The database does exist, update the information.
                byte mc6DatabaseKey = CommHandler.StoreDatabaseInfo(_usbPort, (byte)dbId, database.Name, mc6database);
                _databaseReferenceId = mc6DatabaseKey;
            }
        }

        public IEnumerable<User> GetUserList()
        {
            // If driver is connected with a device that does not support users nor databases, return an empty list.
            if (SupportsUsersAndDatabases() == false)
            {
                // This returns before CheckConnection. SupportsUsersAndDatabases still throws if
                // no calibrator info has been read since construction.
                return new User[0];
            }

            CheckConnection();

            if (_databaseReferenceId == null)
            {
                // Users are tied to a database id, so SetDatabaseInfo must run first on
                // calibrators that support databases.
                throw new NullReferenceException("_databaseReferenceId is null.");
            }


            List<User> pams = new List<User>();

            // A user code is a record slot number, so it is not stable across devices.
            foreach (UInt16 userCode in CommHandler.GetUserCodes(_usbPort)) // E.g. 1,2,3 etc is the code for first, second, third record, it has nothing to do with user creation.
            {
                string userName;

                MC6User mc6User = CommHandler.ReadUserInfo(_usbPort, userCode, out userName);

                if (mc6User != null)
                {
                    // Filter the user list by the current database reference id.
                    if (mc6User.UserManagementData.database_id == _databaseReferenceId)
                    {
                        // Create a LOGiCAL user.
                        User user = UserDataHandler.ConvertMC6UserToCi(mc6User, userName);

                        // Add to list.
                        pams.Add(user);
                    }
                }
                // Else there was some error.
            }

            return pams.ToArray();
        }

        public void AddUser(User user)
        {
            // If driver is connected with a device that does not support users nor databases, do nothing.
            if (SupportsUsersAndDatabases() == false)
            {
                return;
            }


            CheckConnection();

            if (user == null)
            {
                throw new ArgumentNullException("user is null.");
            }

            if (_databaseReferenceId == null)
            {
                throw new NullReferenceException("_databaseReferenceId is null.");
            }

            if (_database == null)
            {
                throw new NullReferenceException("_database is null.");
            }

            // Convert user to MC6 user.
            MC6User mc6User = UserDataHandler.ConvertCiUserToMC6(user, _database, (byte)_databaseReferenceId);

            // Add new user.
            CommHandler.StoreUserInfo(_usbPort, 0, user.Name, mc6User);
        }

        public void UpdateUser(User user)
        {
            // If driver is connected with a device that does not support users nor databases, do nothing.
            if (SupportsUsersAndDatabases() == false)
            {
                return;
            }


            CheckConnection();

            if (user == null)
            {
                throw new ArgumentNullException("user is null.");
            }

            if (_databaseReferenceId == null)
            {
                throw new NullReferenceException("_databaseReferenceId is null.");
            }

            if (_database == null)
            {
                throw new NullReferenceException("_database is null.");
            }

            // Get user code.
            UInt16? userCode = CommHandler.GetUserCodeByUserId(_usbPort, (byte)_databaseReferenceId, user.Id);

            if (userCode != null)
            {
                // Convert user to MC6 user.
                MC6User mc6User = UserDataHandler.ConvertCiUserToMC6(user, _database, (byte)_databaseReferenceId);

                // Update existing user.
                CommHandler.StoreUserInfo(_usbPort, (UInt16)userCode, user.Name, mc6User);
            }
            else
            {
                // UpdateUser does not create missing users, unlike UpdateUserList.
                throw new ApplicationException("User not found: " + user.Id);
            }
        }

        /// <summary>
        /// Send a user list to a device.
        /// If list contains new users on MC6, they are created, existing users are just updated with the relevant
        /// attributes of the LOGiCAL users.
        /// If there is users in the MC6 that belong to the current database and the passed list doesn't have it
        /// (the user id wasn't found), then that user is flagged as removed.
        /// </summary>
        public void UpdateUserList(IEnumerable<User> users)
        {
            // If driver is connected with a device that does not support users nor databases, do nothing.
            if (SupportsUsersAndDatabases() == false)
            {
                return;
            }


            CheckConnection();

            if (users == null)
            {
                throw new ArgumentNullException("users is null.");
            }

            if (_databaseReferenceId == null)
            {
                throw new NullReferenceException("_databaseReferenceId is null.");
            }

            if (_database == null)
            {
                throw new NullReferenceException("_database is null.");
            }


            // First check if any users should be flagged as remove.
            foreach (UInt16 userCode in CommHandler.GetUserCodes(_usbPort))
            {
                string userName;

                MC6User mc6User = CommHandler.ReadUserInfo(_usbPort, userCode, out userName);

                if (mc6User != null)
                {
                    // The user belongs to the same database..
                    if (mc6User.UserManagementData.database_id == _databaseReferenceId)
                    {
                        // If the user id not found on the list, the user should be removed..
                        if (UserExistsInList(users, mc6User.UserId) == false)
                        {
                            UserPasswordData pd = mc6User.UserPasswordData;
                            // The user is not deleted. The slot is rewritten with password state
                            // USER_REMOVE.
                            pd.password_state = (byte)Constants.user_password_state.USER_REMOVE;
                            mc6User.UserPasswordData = pd;

                            // Store updated user into a slot.
                            CommHandler.StoreUserInfo(_usbPort, userCode, userName, mc6User);
                        }
                    }
                }
            }

            // Now perform add/update passed list.
            foreach (User user in users)
            {
                // Convert user to MC6 user.
                MC6User mc6User = UserDataHandler.ConvertCiUserToMC6(user, _database, (byte)_databaseReferenceId);

                UInt16? userCode = CommHandler.GetUserCodeByUserId(_usbPort, (byte)_databaseReferenceId, user.Id);

                // If no user code, we create a new user by passing 0 as user code.
                if (userCode == null)
                {
                    // A user code of 0 stores the user in a new slot. A listed user not yet found
                    // for this database is always added, never matched by name.
                    userCode = CommHandler.StoreUserInfo(_usbPort, 0, user.Name, mc6User);
                }
                else
                {
                    // Update existing user.
                    userCode = CommHandler.StoreUserInfo(_usbPort, (UInt16)userCode, user.Name, mc6User);
                }
            }
        }

        public void RemoveUser(User user)
        {
            // If driver is connected with a device that does not support users nor databases, do nothing.
            if (SupportsUsersAndDatabases() == false)
            {
                return;
            }

            CheckConnection();

            if (user == null)
            {
                throw new ArgumentNullException("user is null.");
            }

            if (_databaseReferenceId == null)
            {
                throw new NullReferenceException("_databaseReferenceId is null.");
            }

            if (_database == null)
            {
                throw new NullReferenceException("_database is null.");
            }

            // This removes every record with this database id and user id, so duplicates of the
            // same user are removed as well.
            CommHandler.RemoveAllUsersWithDatabaseIdUserId(_usbPort, (byte)_databaseReferenceId, user.Id);
        }

        #endregion

        #region IReferences methods

        /// <summary>
        /// The calibrator's reference stores, each with its list and set message: fixed modules, keyed (external)
        /// modules and reference sensors. A module code is unique over all three.
        /// </summary>
        private static readonly MessageIds[,] ReferenceStores =
        {
            { MessageIds.MSG_LIST_FIXED_MODULES, MessageIds.MSG_SET_FIXED_MODULE_DATA },
            { MessageIds.MSG_LIST_KEYED_MODULES, MessageIds.MSG_SET_USER_KEYED_MODULE_DATA },
            { MessageIds.MSG_LIST_REFERENSE_SENSORS, MessageIds.MSG_SET_USER_REFERENCE_SENSOR_DATA }
        };

        public IEnumerable<Module> GetReferenceList()
        {
            CheckConnection();

            return ReadReferenceModules().Select(stored => stored.Reference).ToArray();
        }

        public void AddReference(Module reference)
        {
            CheckConnection();

            if (reference == null)
            {
                throw new ArgumentNullException("reference is null.");
            }

            CommHandler.StoreReferenceModule(_usbPort, ReferenceStores[ReferenceStoreOf(reference), 1], 0, ConvertCiReferenceToMC6(reference, ReferenceModule.FromBytes(null)));
        }

        /// <summary>
        /// Rewrites the stored reference with the same manufacturer, model and serial number in its own store.
        /// The fields that the reference does not carry keep their stored values.
        /// </summary>
        public void UpdateReference(Module reference)
        {
            CheckConnection();

            if (reference == null)
            {
                throw new ArgumentNullException("reference is null.");
            }

            var stored = ReadReferenceModules().FirstOrDefault(r => IsSameReference(r.Reference, reference));
            if (stored.Reference == null)
            {
                throw new ApplicationException("Reference not found: " + reference.Model + " " + reference.SerialNumber);
            }

            CommHandler.StoreReferenceModule(_usbPort, stored.SetMessage, stored.Code, ConvertCiReferenceToMC6(reference, stored.Data));
        }

        /// <summary>
        /// Removes every stored reference with the manufacturer, model and serial number of the reference.
        /// </summary>
        public void RemoveReference(Module reference)
        {
            CheckConnection();

            if (reference == null)
            {
                throw new ArgumentNullException("reference is null.");
            }

            foreach (var stored in ReadReferenceModules().Where(r => IsSameReference(r.Reference, reference)))
            {
                CommHandler.RemoveReferenceModule(_usbPort, stored.Code);
            }
        }

        /// <summary>
        /// Send a reference list to a device, as UpdateUserList does with users: listed references are updated or
        /// added, stored references that the list doesn't have are removed.
        /// </summary>
        public void UpdateReferenceList(IEnumerable<Module> references)
        {
            CheckConnection();

            if (references == null)
            {
                throw new ArgumentNullException("references is null.");
            }

            var storedReferences = ReadReferenceModules();

            foreach (var stored in storedReferences.Where(r => references.Any(reference => IsSameReference(r.Reference, reference)) == false))
            {
                CommHandler.RemoveReferenceModule(_usbPort, stored.Code);
            }

            foreach (Module reference in references)
            {
                var stored = storedReferences.FirstOrDefault(r => IsSameReference(r.Reference, reference));
                if (stored.Reference == null)
                {
                    CommHandler.StoreReferenceModule(_usbPort, ReferenceStores[ReferenceStoreOf(reference), 1], 0, ConvertCiReferenceToMC6(reference, ReferenceModule.FromBytes(null)));
                }
                else
                {
                    CommHandler.StoreReferenceModule(_usbPort, stored.SetMessage, stored.Code, ConvertCiReferenceToMC6(reference, stored.Data));
                }
            }
        }

        /// <summary>
        /// All stored references: code, set message of the store, device record and the reference made from it
        /// (External in the keyed store, a ReferenceSensor in the sensor store).
        /// </summary>
        private List<(uint Code, MessageIds SetMessage, ReferenceModule Data, Module Reference)> ReadReferenceModules()
        {
            var storedReferences = new List<(uint Code, MessageIds SetMessage, ReferenceModule Data, Module Reference)>();

            for (int store = 0; store < ReferenceStores.GetLength(0); store++)
            {
                foreach (uint moduleCode in CommHandler.GetReferenceModuleCodes(_usbPort, ReferenceStores[store, 0]))
                {
                    ReferenceModule md = CommHandler.ReadReferenceModule(_usbPort, moduleCode);
                    Module reference = (store == 2) ? new ReferenceSensor() : new Module();
                    reference.Manufacturer = md.ModuleData.GetManufacturerName();
                    reference.Model = md.ModuleData.GetModuleName();
                    reference.SerialNumber = md.ModuleData.GetModuleSerialNumber();
                    reference.External = (store == 1);
                    reference.CalibrationDate = md.ModuleData.basic_module_data.cal_date.date.ToDateTime();
                    reference.CalibrationInterval = md.ModuleData.basic_module_data.cal_date.cal_interval;
                    reference.CalibrationLaboratoryName = md.ModuleData.GetCalLabName();
                    reference.ReferenceNotes = md.Notes;
                    storedReferences.Add((moduleCode, ReferenceStores[store, 1], md, reference));
                }
            }

            return storedReferences;
        }

        private static int ReferenceStoreOf(Module reference)
        {
            return (reference is ReferenceSensor) ? 2 : (reference.External ? 1 : 0);
        }

        /// <summary>
        /// References are told apart by manufacturer, model and serial number; null and empty are equal.
        /// </summary>
        private static bool IsSameReference(Module a, Module b)
        {
            return (a.Manufacturer ?? "") == (b.Manufacturer ?? "") && (a.Model ?? "") == (b.Model ?? "") && (a.SerialNumber ?? "") == (b.SerialNumber ?? "");
        }

        private static ReferenceModule ConvertCiReferenceToMC6(Module reference, ReferenceModule md)
        {
            md.ModuleData.manufacturer_name = ToFixedField(reference.Manufacturer, md.ModuleData.manufacturer_name.Length);
            md.ModuleData.module_name = ToFixedField(reference.Model, md.ModuleData.module_name.Length);
            md.ModuleData.module_serial_number = ToFixedField(reference.SerialNumber, md.ModuleData.module_serial_number.Length);
            md.ModuleData.basic_module_data.cal_date.date = new Date(reference.CalibrationDate);
            md.ModuleData.basic_module_data.cal_date.cal_interval = (ushort)reference.CalibrationInterval;
            md.ModuleData.cal_lab_name = ToFixedField(reference.CalibrationLaboratoryName, md.ModuleData.cal_lab_name.Length);
            md.Notes = reference.ReferenceNotes;
            return md;
        }

        /// <summary>
        /// The text in UTF-8 in a zero-filled field of the size, cut to leave the closing zero.
        /// </summary>
        private static byte[] ToFixedField(string text, int size)
        {
            byte[] field = new byte[size];
            byte[] bytes = Conv.GetUTF8BytesFromString(text ?? "");
            Conv.SetData(field, 0, Math.Min(bytes.Length, size - 1), bytes);
            return field;
        }

        #endregion

        #region Utility methods

        private bool IsMC6Panel()
        {
            // .Value throws when GetCalibratorInfo has not run yet.
            return (_connectedCalibratorInfo.Value.model_number_code == (byte)Constants.calibrator_model.CALIBRATOR_MODEL_NUMBER_CODE_MC6_PANEL);
        }
        private bool IsMC6Ex()
        {
            return (_connectedCalibratorInfo.Value.model_number_code == (byte)Constants.calibrator_model.CALIBRATOR_MODEL_NUMBER_CODE_MC6_EX);
        }

        private void CheckConnection()
        {
            if (IsConnected() == false)
            {
                // Every device operation first requires an open port. This is a
                // CommunicationException with NOT_CONNECTED rather than a null reference.
                throw new CommunicationException(@"No device connected.", ComStatus.NOT_CONNECTED);
            }

        }

        /// <summary>
        /// Create a determined version from the _calibratorInfo and compare to the version parameter.
        /// x.y.z
        /// </summary>
        /// <param name="version">x.y.z. z is optional.</param>
        /// <returns>True if typeVersion is greater or equal to the passed version parameter</returns>
        private bool IsVersionSameOrOver(string version)
        {
            // Throw exception if the connection hasn't been opened.. Set by GetCalibratorInfo.
            if (_connectedCalibratorInfo == null)
            {
                throw new ApplicationException("_connectedCalibratorInfo not set.");
            }

            // Only the major and minor parts are compared, and the build number is ignored.
            decimal currentVersion = Decimal.Parse(_connectedCalibratorInfo.Value.program_version_major.ToString() + "." + _connectedCalibratorInfo.Value.program_revision_minor.ToString(), CultureInfo.InvariantCulture);
            decimal supportedVersion = Decimal.Parse(version, CultureInfo.InvariantCulture);

            return (currentVersion >= supportedVersion);
        }





        /// <summary>
        /// Check if the calibrator model (from the connected calibrator), software version and settings (from the connected calibrator)
        /// support databases and users.
        /// </summary>
        /// <returns></returns>
        private bool SupportsUsersAndDatabases()
        {
            if (_connectedCalibratorInfo == null)
            {
                throw new ApplicationException("_connectedCalibratorInfo not set.");
            }

            // Bit 0x10: databases and users supported.
            return ((_connectedCalibratorInfo.Value.communication_capabilities1 & 0x10u) != 0);
        }

        private string BuildPath(string posPath, char plantPathSeparator)
        {
            string dataFileDir = "/data/cal";

            if (SupportsUsersAndDatabases() == true && _database.DatabaseNameFirstInPlantPath == true)
            {
                // When the database name leads the plant path, every position is stored under an
                // extra "!☰<database name>" folder. Changing this moves where instruments are
                // looked up, so existing files would no longer be found. _database must be set
                // whenever users and databases are supported.
                dataFileDir += @"/" + "!" + @"☰" + _database.Name;
            }

            if (!String.IsNullOrEmpty(posPath))
            {
                // Empty segments, for example from a leading, trailing or doubled separator, are
                // skipped. For example, "/A//B" becomes "/data/cal" followed by "/!" plus the
                // mangled "A" and "/!" plus the mangled "B".
                List<string> folderlist = posPath.Split(plantPathSeparator).ToList<string>();

                foreach (string folder in folderlist)
                {
                    if (folder != "" )
                    {
                        // Each folder name is mangled, prefixed with "!" and converted to UTF-8.
                        // The same plant path therefore always maps to the same calibrator path,
                        // which lookups and removals depend on.
                        dataFileDir = dataFileDir + Conv.UnicodeToUTF8(@"/" + "!" + Conv.MangleFileName(folder));
                    }
                }
            }

            return dataFileDir;
        }

        /// <summary>
        /// Check if Partner Communication Option (CWSI) is installed.
        /// This throws a CommuncationException if not installed and the calling application's name is not BxbMU.
        /// BxbMU is same as used in PeltaTixShared, so the same exception is thrown in both drivers.
        /// </summary>
        private void CheckPartnerCommunicationOption()
        {
            string executingModuleFilename = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

            // Return, don't check if the following is the calling application.
            //  - BxbMU                     = COMMUNICATOR
            //  - Vellelia.CWSI.Client        = CWSI client
            //  - Vellelia.LOGiCAL.Client     = LOGiCAL client 
            if (string.Compare(executingModuleFilename, 0, "BxbMU", 0, 5) == 0 ||
                string.Compare(executingModuleFilename, 0, "Vellelia.CWSI.Client", 0, 18) == 0 ||
                string.Compare(executingModuleFilename, 0, "Vellelia.LOGiCAL.Client", 0, 21) == 0)
            {
                return;
            }

            // Other callers need the Partner Communication Option installed in the calibrator,
            // otherwise the operation fails with FORBIDDEN before anything is sent.
            if (CommHandler.GetPartnerCommunicationOptionInstalled(_usbPort) == false)
            {
                throw new CommunicationException("Partner Communication Option Missing", ComStatus.FORBIDDEN);
            }
        }

        /// <summary>
        /// Remove users and databases that are not used anymore. 
        /// </summary>
        private void RemoveUnusedDatabaseInfos()
        {
            // Get used ids.
            List<byte> usedIds = new List<byte>();
            usedIds.AddRange(_calContents.GetUsedDatabaseIds());

            // Get all ids in the calibrator.
            byte[] calibratorIds = CommHandler.GetDatabaseIdsList(_usbPort);

            foreach (byte calId in calibratorIds)
            {
                // Every calibrator database id that no content item references is removed,
                // together with its users. This includes a database set in this session that has
                // no instruments yet.
                if(usedIds.Contains(calId) == false)
                {
                    // Remove the database info and all the users with the same database id ref.
                    CommHandler.RemoveAllUsersWithDatabaseId(_usbPort, calId);
                    CommHandler.RemoveDatabaseInfo(_usbPort, calId);
                }
            }
        }

        /// <summary>
        /// Check if user id exists in a user list.
        /// </summary>
        /// <param name="users">User list to search</param>
        /// <param name="userId">The user id to search for.</param>
        /// <returns></returns>
        private bool UserExistsInList(IEnumerable<User> users, string userId)
        {
            foreach (User user in users)
            {
                // The ids are matched exactly, including case.
                if (user.Id == userId)
                {
                    return true;
                }
            }

            // User not found from the list.. 
            return false;
        }
        #endregion

        #endregion
    }
}

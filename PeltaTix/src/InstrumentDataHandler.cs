/*
 * Converts instrument setups between the model types InstrumentXmtr and InstrumentSwitch and the
 * device record MC4Instrument. CreateMC4InstrFromInstrument validates first, then builds setup
 * blocks, base-unit ranges, limits, flags and test point data. Along the way it may create
 * sensors, pressure units, test point sets and transfer tables on the device through CommHandler,
 * and it rewrites the caller's test points in place when they are given on the output side.
 * CreateInstrumentFromMC4Instr reverses each mapping, reads user sets, sensors and tables back
 * from the device, and rounds floats to 6 significant numbers. Original block types and work order
 * data travel as DataBasket XML in DriverPrivateData.
 */
using System;
using System.Globalization;
using PeltaTix.DataTransfer;
using PeltaTix.MC4Data;
using BxCommonInterface;
using PeltaTix.Helpers;
using System.Collections.Generic;

namespace PeltaTix
{
    /// <summary>
    /// This class's function is to create data structures MC4Instrument and Instrument and make data type conversions between those.
    /// </summary>
    internal sealed partial class InstrumentDataHandler
    {
        /// <summary>
        /// Every member shown in this part of the class is static, so callers reach the conversions
        /// through the class name. The constructor sets nothing.
        /// </summary>
        public InstrumentDataHandler() { }
        /// <summary>
        /// Creates a MC4Instrument class from the Instrument class.
        /// </summary>
        internal static MC4Instrument CreateMC4InstrFromInstrument(UsbPort usbPort, Instrument instr, ErrorGraphScalings errorGraphScaling, bool allowSaveAsBoth)
        {
            // Validation runs first, because the conversion below can create sensors, pressure
            // units, test point sets and transfer tables on the device. An invalid setup must fail
            // before any of those writes happen.
            VerifyThatInstrumentIsValid(instr);
            
            // The record starts with default field values. Each branch below fills only the fields
            // for its instrument kind, so the others keep those defaults; for example, a switch
            // never gets an IORange.
            MC4Instrument MC4Instr = new MC4Instrument();
            
            // Establishing positioning and device information
            MC4Instr.PositionID = Conv.UnicodeToUTF8(instr.PositionID);
            // Each text field goes through Conv.UnicodeToUTF8 here, and
            // CreateInstrumentFromMC4Instr applies Conv.UTF8ToUnicode to the same field. A field
            // added on one side needs the matching line on the other.
            MC4Instr.PositionName = Conv.UnicodeToUTF8(instr.PositionName);
            MC4Instr.PositionLocation = Conv.UnicodeToUTF8(instr.PositionLocation);
            MC4Instr.WorkOrderName = Conv.UnicodeToUTF8(instr.PositionWorkorder);
            MC4Instr.DeviceID = Conv.UnicodeToUTF8(instr.DeviceID);
            MC4Instr.DeviceModelName = Conv.UnicodeToUTF8(instr.DeviceModel);
            MC4Instr.DeviceManufacturer = Conv.UnicodeToUTF8(instr.DeviceModelManufacturer);
            MC4Instr.DeviceSerialNumber = Conv.UnicodeToUTF8(instr.DeviceSerialNumber);
            MC4Instr.FunctionName = Conv.UnicodeToUTF8(instr.FunctionName);
            // FunctionNumber is cast to uint without a range check, so a negative number wraps to
            // a large channel index. The read side turns a stored 0 into 1, so a function number
            // of 0 comes back as 1 after a save and load.
            MC4Instr.ChannelIndex = (uint)instr.FunctionNumber;
            MC4Instr.ChannelNameAbbreviation = Conv.UnicodeToUTF8(instr.ChannelName);
            MC4Instr.DatabaseKeyID = Conv.UnicodeToUTF8(instr.DatabaseKeyID);
            MC4Instr.SensorSerialNumber = Conv.UnicodeToUTF8(instr.SensorSerialNumber);
            
            // Establishing input and output setup block
            IOSetupBlock inputBlock, outputBlock;

            // Only transmitters and switches are converted. Any other Instrument subtype falls
            // through to the UnknownInstrument exception below.
            if (instr is InstrumentXmtr)
            {
                // The type test just above guarantees this cast succeeds. The transmitter's
                // blocks, procedure and transfer function are all read through this typed
                // reference for the rest of the branch.
                var ix = (InstrumentXmtr)instr;
                // The range is filled piece by piece below and is assigned to MC4Instr.IORange
                // only at the end of the branch, after the test point set code and stepping mode
                // are known.
                IORange ioRange = new IORange();

                string nonStandardUnit;
                // The out value is non-null when the unit has no device code, or when the block is
                // Gen. In that case the unit text is kept as a string in InputScaledOrKeyedUnit
                // instead of a unit code.
                inputBlock = GetIOSetupFromIOBlock(usbPort, ix.Input, out nonStandardUnit);
                // Readout blocks with a standard unit also store their unit text. On read, this
                // text is used when GetIOBlock leaves the block's unit or its symbol null.
                if (nonStandardUnit != null)
                    MC4Instr.InputScaledOrKeyedUnit = Conv.UnicodeToUTF8(nonStandardUnit);
                else if (ix.Input is IOBlockAnalogReadout || ix.Input is IOBlockDigitalReadout)
                    MC4Instr.InputScaledOrKeyedUnit = ix.Input.Unit.ToString(); 

                #region Input Sensor

                // Sensor, scale and reference junction fields are filled only for temperature
                // blocks. Other blocks leave these fields at their defaults.
                if (ix.Input is IOBlockTemperatureBase)
                {
                    // A null sensor and a sensor whose text is empty are treated the same. Both
                    // store sensor code 0 and skip the unsupported-sensor check below.
                    if ((ix.Input as IOBlockTemperatureBase).Sensor != null && (ix.Input as IOBlockTemperatureBase).Sensor.ToString() != "")
                    {
                        // This lookup may write to the device. A Callendar–Van Dusen sensor with
                        // no equal on the device is created there, and the new code is returned.
                        inputBlock.MainSensor = GetMC4SensorCodeBySensor(usbPort, (ix.Input as IOBlockTemperatureBase).Sensor);
                        // A sensor code of 0 means the device does not support the sensor, so the
                        // setup is rejected instead of being saved without a sensor.
                        if (inputBlock.MainSensor == 0)
                            throw new CommunicationException((ix.Input as IOBlockTemperatureBase).Sensor.ToString(), ComStatus.SensorNotSupported);
                    }
                    else
                        inputBlock.MainSensor = 0x00;

                    // A Gen block with no temperature scale stores scale 0. Any other block with
                    // Missing reaches GetTemperatureScale, which throws.
                    if (ix.Input.IOMethod == IOBlockBase.IOMethods.Gen && (ix.Input as IOBlockTemperatureBase).TemperatureScale == TemperatureScales.Missing)
                        inputBlock.MainSensorScale = 0x00;
                    else
                        inputBlock.MainSensorScale = (byte)GetTemperatureScale((ix.Input as IOBlockTemperatureBase).TemperatureScale);

                    // Only thermocouple blocks carry reference junction data. RTD and other
                    // temperature blocks leave the external sensor, manual temperature and
                    // junction mode at their defaults.
                    if (ix.Input is IOBlockTemperatureTC)
                    {
                        // When no external sensor is set, code 0 is stored. On read,
                        // GetSensorByMC4SensorCode turns code 0 into whatever standard sensor the
                        // Sensors table names for it, not into null.
                        if ((ix.Input as IOBlockTemperatureTC).ExternalRJSensor != null && (ix.Input as IOBlockTemperatureTC).ExternalRJSensor.ToString() != "")
                        {
                            inputBlock.ExtRJSensor = GetMC4SensorCodeBySensor(usbPort, (ix.Input as IOBlockTemperatureTC).ExternalRJSensor);
                            if (inputBlock.ExtRJSensor == 0)
                                throw new CommunicationException((ix.Input as IOBlockTemperatureTC).ExternalRJSensor.ToString(), ComStatus.SensorNotSupported);
                        }
                        else
                            inputBlock.ExtRJSensor = 0x00;

                        // The external reference junction sensor always uses the main sensor's
                        // scale. The model has no separate scale for it.
                        inputBlock.ExtRJSensorScale = inputBlock.MainSensorScale;
                        // The manual reference junction temperature is converted to the device
                        // base unit using the same unit code and port mode as the main range.
                        inputBlock.ManualRJTemperature = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(ix.Input as IOBlockTemperatureTC).ManualRJTemperature, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);
                        // The junction mode is stored as the numeric value of the RJModes enum.
                        // GetIOSetupFromIOBlock has already picked the port mode from the same
                        // RJMode, so the two fields agree.
                        inputBlock.RefJunction = (sbyte)(ix.Input as IOBlockTemperatureTC).RJMode;
                    }
                }

                #endregion

                // The output block is handled the same way as the input block, reusing the
                // nonStandardUnit variable.
                outputBlock = GetIOSetupFromIOBlock(usbPort, ix.Output, out nonStandardUnit);
                // Output readout blocks follow the same rule as the input and write their unit
                // text to OutputScaledOrKeyedUnit.
                if (nonStandardUnit != null)
                    MC4Instr.OutputScaledOrKeyedUnit = Conv.UnicodeToUTF8(nonStandardUnit);
                else if (ix.Output is IOBlockAnalogReadout || ix.Output is IOBlockDigitalReadout)
                    MC4Instr.OutputScaledOrKeyedUnit = ix.Output.Unit.ToString(); 

                #region Output Sensor

                // The output sensor handling repeats the input steps field for field. A change to
                // one side usually needs the same change on the other side and in the switch
                // branch further down.
                if (ix.Output is IOBlockTemperatureBase)
                {
                    if ((ix.Output as IOBlockTemperatureBase).Sensor != null && (ix.Output as IOBlockTemperatureBase).Sensor.ToString() != "")
                    {
                        outputBlock.MainSensor = GetMC4SensorCodeBySensor(usbPort, (ix.Output as IOBlockTemperatureBase).Sensor);
                        if (outputBlock.MainSensor == 0)
                            throw new CommunicationException((ix.Output as IOBlockTemperatureBase).Sensor.ToString(), ComStatus.SensorNotSupported);
                    }
                    else
                        outputBlock.MainSensor = 0x00;

                    // As on the input side, a Gen block with a Missing scale stores 0. This
                    // exception exists only in the transmitter branch.
                    if (ix.Output.IOMethod == IOBlockBase.IOMethods.Gen && (ix.Output as IOBlockTemperatureBase).TemperatureScale == TemperatureScales.Missing)
                        outputBlock.MainSensorScale = 0x00;
                    else
                        outputBlock.MainSensorScale = (byte)GetTemperatureScale((ix.Output as IOBlockTemperatureBase).TemperatureScale);

                    if (ix.Output is IOBlockTemperatureTC)
                    {
                        if ((ix.Output as IOBlockTemperatureTC).ExternalRJSensor != null && (ix.Output as IOBlockTemperatureTC).ExternalRJSensor.ToString() != "")
                        {
                            outputBlock.ExtRJSensor = GetMC4SensorCodeBySensor(usbPort, (ix.Output as IOBlockTemperatureTC).ExternalRJSensor);
                            if (outputBlock.ExtRJSensor == 0)
                                throw new CommunicationException((ix.Output as IOBlockTemperatureTC).ExternalRJSensor.ToString(), ComStatus.SensorNotSupported);
                        }
                        else
                            outputBlock.ExtRJSensor = 0x00;

                        outputBlock.ExtRJSensorScale = outputBlock.MainSensorScale;
                        outputBlock.ManualRJTemperature = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(ix.Output as IOBlockTemperatureTC).ManualRJTemperature, outputBlock.UnitCode, (Constants.function_port_modes)outputBlock.FunctionPortMode);
                        outputBlock.RefJunction = (sbyte)(ix.Output as IOBlockTemperatureTC).RJMode;
                    }
                }
                #endregion

                // Setting up necessary calibration data
                ioRange.transfer_function_code = GetMC4TransferFunctionFromTransferFunction(usbPort, ix.TransferFunction);

                // Low and High are in the block's own unit and are converted with the unit code
                // and port mode chosen for that block. Changing how the port mode is chosen
                // therefore changes the base-unit numbers written here.
                if (ix.Input != null)
                {
                    // Ranges are stored as a start value plus a span, both in base units. For
                    // example, Low 4 and High 20 with a conversion factor f give range_0_value 4·f
                    // and range_span_value 16·f.
                    ioRange.input_range.range_0_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Input.Low, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);

                    // Both ends are converted before subtracting. This keeps the span correct for
                    // conversions that include an offset, such as temperature units.
                    ioRange.input_range.range_span_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Input.High, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode)
                                                        - (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Input.Low, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);
                }

                // The output range uses the output block's own unit code and port mode,
                // independent of the input side. A Gen block carries FPM_ET_DEFAULT_MODE here, as
                // set by GetIOSetupFromIOBlock.
                if (ix.Output != null)
                {
                    ioRange.output_range.range_0_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Output.Low, outputBlock.UnitCode, (Constants.function_port_modes)outputBlock.FunctionPortMode);

                    ioRange.output_range.range_span_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Output.High, outputBlock.UnitCode, (Constants.function_port_modes)outputBlock.FunctionPortMode)
                                                        - (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Output.Low, outputBlock.UnitCode, (Constants.function_port_modes)outputBlock.FunctionPortMode);
                }

                // The delay is stored as a float without unit conversion, and the read path copies
                // it back the same way.
                ioRange.setpoint_delay_time = (float)ix.CalibrationProcedure.SetPointDelayTime;
                // The advancement method holds only the free or supervised half of the calibration
                // method. HandleGeneralProcedureFields writes the manual or automatic half into
                // AcceptMethod. An unlisted method throws UnknownCalibrationMethod here, before
                // any test point set is looked up or created.
                ioRange.advancement_method = (byte)GetAdvancementMethodFromCalibrationMethod(ix.CalibrationProcedure.CalibrationMethod);

                // The shared procedure fields (limits, accept method, repeats, notes, interval)
                // are written here for both instrument kinds.
                HandleGeneralProcedureFields(usbPort, MC4Instr, ix.CalibrationProcedure);

                // GetErrorGraphScaling throws for Default. A transmitter therefore cannot be saved
                // with the default error graph scaling.
                DatabaseFlags databaseFlags = new DatabaseFlags();
                // The low three bits, covered by mask 0x07, hold the error graph scaling code. Bit
                // 0x80 is handled separately below.
                databaseFlags.settings = (byte)GetErrorGraphScaling(errorGraphScaling);
                // Worked example, taking a scaling whose code is 3: with allowSaveAsBoth the
                // settings become 0x83 and the mask 0x87; without it the settings stay 0x03 with
                // the same mask 0x87.
                databaseFlags.mask = 0x07;
                /// Value 0x80 controls the keeping or not the option of being calibrated as off-line and as on-line calibration.
                if (allowSaveAsBoth) 
                    databaseFlags.settings |= 0x80;
                else
                    databaseFlags.settings &= 0x7f;
                // Bit 0x80 is added to the mask in both branches, so the device always applies the
                // save-as-both setting.
                databaseFlags.mask |= 0x80;
                MC4Instr.DatabaseFlags = databaseFlags;

                #region Setting up calibration points on IODefault

                // Points defined on the output side are converted to input-side values before
                // matching or storing, because the device holds input points. Only fixed transfer
                // functions can be converted, and the inverse conversion is done on read.
                if (ix.CalibrationProcedure.TestPointsOnOutput)
                {
                    // Quadratic is a fixed function, but Pow2N has no case for it. Output points
                    // with a Quadratic transfer function therefore throw UnknownTransferFunction
                    // from inside ToTrFunction.
                    if (ix.TransferFunction is TransferFunctionFixed)
                        ToTrFunction(ref ix.CalibrationProcedure.TestPoints, ((TransferFunctionFixed)ix.TransferFunction).Function);
                    else
                        throw new CommunicationException("User defined transfer function and output points combination not supported.", ComStatus.UnknownTransferFunction);
                }

                // Scaling must happen before the point sets are matched. The comparison uses the
                // raw readings as they are at this moment.
                if (ix.CalibrationProcedure.TestPointScalabilityMode == ProcedureBase.TestPointScalabilityModes.Scaling)
                    CIHelpers.TestPointsToScalableValues(ix);

                #endregion

                #region Setting up calibration points

                // Each lookup sets calPointsCode and mode through out parameters, and the first
                // one that succeeds decides both values written to IORange. A new set is named
                // from the local short date text, a dash and the point count.
                int calPointsCode;
                Constants.stepping_modes mode;
                // Lookup order is: built-in fixed sets, then user sets already on the device, and
                // only then a new user set. This reuses existing sets instead of adding a
                // duplicate on every save.
                if (!GetExistingFixedCalibrationPointSettings(ix.CalibrationProcedure.TestPoints, out calPointsCode, out mode))
                    if (!GetExistingUserCalibrationPointSettings(usbPort, ix.CalibrationProcedure.TestPoints, out calPointsCode, out mode))
                        CreateCalibrationPoints(usbPort, ix.CalibrationProcedure.TestPoints, out calPointsCode, out mode, Conv.UnicodeToUTF8(DateTime.Now.ToShortDateString() + " - " + ix.CalibrationProcedure.TestPoints.Count));

                // One entry is made per test point, in list order. This is the same order used for
                // the float array that the set lookups above compared.
                List<string> tpNotes = new List<string>();
                foreach (TestPoint tp in ix.CalibrationProcedure.TestPoints)
                {
                    // An empty remark is stored as null so the notes array stays index-aligned
                    // with the test points. On read, notes are applied only when the two counts
                    // match.
                    if (tp.Remark == null || tp.Remark == "")
                        tpNotes.Add(null);
                    else
                        tpNotes.Add(Util.IfNoZeroCharAtEndAddOne(Conv.UnicodeToUTF8(tp.Remark)));
                }
                // The procedure's list is the full sequence that matched the stored set through
                // its stepping mode, so on read the expanded points line up one to one with these
                // notes. For example, five points matched as STEP_UP_DOWN against a three-point
                // set store five notes and read back five points.
                MC4Instr.TestPointNotes = tpNotes.ToArray();

                // Codes below 50 come from the fixed sets and higher codes from user sets on the
                // device. GetCalibrationPoints uses the same below-50 split on read.
                ioRange.test_point_set_code = calPointsCode;
                // The stepping mode enum is narrowed to a byte. The read path casts it back, and
                // GetCalibrationPoints throws for any mode it does not handle.
                ioRange.test_point_repeat_mode = (byte)mode;
                // The device has a single deviation limit per instrument, so the largest per-point
                // limit is used. An empty list yields Double.MinValue, which becomes negative
                // infinity when cast to float.
                ioRange.test_point_deviation_limit = (float)GetMaxTestPointDeviation(ix.CalibrationProcedure.TestPoints);

                #endregion

                // IORange is assigned only in the transmitter branch. Switches use
                // SwitchInstrumentRange instead.
                MC4Instr.IORange = ioRange;
            }
            else if (instr is InstrumentSwitch)
            {
                // Switches have no transfer function and no IORange. Their span, set points, scan
                // limits and cycles go into SwitchInstrumentRange and SwitchScanRanges instead.
                var ix = (InstrumentSwitch)instr;
                SwitchInstrumentRange switchInstrRange = new SwitchInstrumentRange();

                string nonStandardUnit;
                // Unlike the transmitter path, the readout unit text is not stored here. Only a
                // non-standard or Gen unit is kept.
                inputBlock = GetIOSetupFromIOBlock(usbPort, ix.Input, out nonStandardUnit);
                if (nonStandardUnit != null)
                    MC4Instr.InputScaledOrKeyedUnit = Conv.UnicodeToUTF8(nonStandardUnit);

                #region Input Sensor

                // Input sensor handling matches the transmitter's input side, except for the
                // temperature scale rule noted below.
                if (ix.Input is IOBlockTemperatureBase)
                {
                    if ((ix.Input as IOBlockTemperatureBase).Sensor != null && (ix.Input as IOBlockTemperatureBase).Sensor.ToString() != "")
                    {
                        inputBlock.MainSensor = GetMC4SensorCodeBySensor(usbPort, (ix.Input as IOBlockTemperatureBase).Sensor);
                        if (inputBlock.MainSensor == 0)
                            throw new CommunicationException((ix.Input as IOBlockTemperatureBase).Sensor.ToString(), ComStatus.SensorNotSupported);
                    }
                    else
                        inputBlock.MainSensor = 0x00;

                    // Unlike the transmitter path, there is no Gen/Missing exception here. A
                    // Missing scale always throws.
                    inputBlock.MainSensorScale = (byte)GetTemperatureScale((ix.Input as IOBlockTemperatureBase).TemperatureScale);

                    if (ix.Input is IOBlockTemperatureTC)
                    {
                        if ((ix.Input as IOBlockTemperatureTC).ExternalRJSensor != null && (ix.Input as IOBlockTemperatureTC).ExternalRJSensor.ToString() != "")
                        {
                            inputBlock.ExtRJSensor = GetMC4SensorCodeBySensor(usbPort, (ix.Input as IOBlockTemperatureTC).ExternalRJSensor);
                            if (inputBlock.ExtRJSensor == 0)
                                throw new CommunicationException((ix.Input as IOBlockTemperatureTC).ExternalRJSensor.ToString(), ComStatus.SensorNotSupported);
                        }
                        else
                            inputBlock.ExtRJSensor = 0x00;

                        inputBlock.ExtRJSensorScale = inputBlock.MainSensorScale;
                        inputBlock.ManualRJTemperature = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(ix.Input as IOBlockTemperatureTC).ManualRJTemperature, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);
                        inputBlock.RefJunction = (sbyte)(ix.Input as IOBlockTemperatureTC).RJMode;
                    }
                }
                #endregion

                // Setting up necessary calibration data
                switchInstrRange.input_range.range_0_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Input.Low, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);
                // The switch range uses the same start-plus-span layout as a transmitter's input
                // range. The read path rebuilds High from Range100 through the same unit code and
                // port mode.
                switchInstrRange.input_range.range_span_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Input.High, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode)
                                                    - (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Input.Low, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);

                // The set and reset points are input-side values (where the switch toggles). They
                // are converted with the input block's unit and port mode, not the output's.
                switchInstrRange.expected_set_point = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Output.SetPoint, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);
                switchInstrRange.expected_reset_point = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.Output.ReSetPoint, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode);
                // Both directions go through the model-to-device overload of
                // GetErrorCalcDirection. Unknown and any unlisted direction throw
                // UnknownSwitchErrorCalcDirection.
                switchInstrRange.set_point_error_calculation = (byte)GetErrorCalcDirection(ix.CalibrationProcedure.ErrDirecnSet);
                switchInstrRange.reset_point_error_calculation = (byte)GetErrorCalcDirection(ix.CalibrationProcedure.ErrDirecnReset);
                // The device stores the number of extra cycles, not the total. For example,
                // TestRepeatCount 3 is stored as 2, and the read path adds one back. Zero or a
                // negative count is rejected.
                if (ix.CalibrationProcedure.TestRepeatCount > 0)
                    switchInstrRange.switch_test_cycles = (ushort)(ix.CalibrationProcedure.TestRepeatCount - 1);
                else
                    throw new CommunicationException(ix.CalibrationProcedure.TestRepeatCount.ToString(),ComStatus.TestRepeatCountLow);

                // The output block is built after the input-side fields above, and its sound and
                // trigger level are then overwritten below.
                outputBlock = GetIOSetupFromIOBlock(usbPort, ix.Output, out nonStandardUnit);

                // To enable sounds when operating device manually.
                outputBlock.SwitchSound = 3;
                // Open collector and high current have their own trigger level codes. Any other
                // contact type maps a numeric level through GetTriggerLevelFromCMX.
                if (ix.Output.ContactType == ContactTypes.OpenCollector)
                    outputBlock.TriggerLevel = (sbyte)MC4Data.Constants.triggering_levels.TL_OPEN_COLECTOR;
                else if (ix.Output.ContactType == ContactTypes.HighCurrent)
                    outputBlock.TriggerLevel = (sbyte)MC4Data.Constants.triggering_levels.TL_HIGH_CURRENT;
                else
                    outputBlock.TriggerLevel = (sbyte)GetTriggerLevelFromCMX(ix.Output.TriggerLevel);
 
                // The scan limits use the same start-plus-span layout as the ranges. Reset limits
                // are always a copy of the set limits.
                SwitchScanRanges switchScanRanges = new SwitchScanRanges();
                // This method always writes false to this flag.
                switchScanRanges.update_instrument_ramp_data = false;
                // ScanLowLimit and ScanHighLimit are in the input block's unit, so they are
                // converted with the input unit code and port mode, the same as the set points.
                switchScanRanges.limits.set.range_0_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.CalibrationProcedure.ScanLowLimit, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode); 
                switchScanRanges.limits.set.range_span_value = (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.CalibrationProcedure.ScanHighLimit, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode)
                                                    - (float)CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)ix.CalibrationProcedure.ScanLowLimit, inputBlock.UnitCode, (Constants.function_port_modes)inputBlock.FunctionPortMode); 
                // The read path rebuilds ScanLowLimit and ScanHighLimit from the set limits only,
                // so this copy does not affect a save and load of the procedure.
                switchScanRanges.limits.reset.range_0_value = switchScanRanges.limits.set.range_0_value;
                switchScanRanges.limits.reset.range_span_value = switchScanRanges.limits.set.range_span_value;
                // These casts to ushort do not check the range. The read path copies the stored
                // values back unchanged.
                switchScanRanges.prescan_step_delay = (ushort)ix.CalibrationProcedure.PrescanStepDelay;
                switchScanRanges.switch_ramp_delay = (ushort)ix.CalibrationProcedure.FinalRampDelay;

                // Prescanning is rejected when the input is read rather than generated.
                if (ix.CalibrationProcedure.Prescanning && ix.Input.IOMethod == IOBlockBase.IOMethods.Read)
                {
                    // Prescanning with a Vgen or Gen input passes this test. Only the Read method
                    // is refused.
                    throw new CommunicationException("", ComStatus.PrescanningNotPossible);
                }

                switchScanRanges.switch_prescan_in_use = ix.CalibrationProcedure.Prescanning;
                // SetState is stored as its enum number, and the read path casts it back to
                // IOBlockState.States.
                switchScanRanges.switch_default_state = (byte)ix.Output.SetState;

                // Separate reset limits are written only when the multiplier differs from 1. On
                // read, the multiplier is rebuilt from the ratio of the two reject limits.
                if (ix.CalibrationProcedure.ResetErrMult != 1.0)
                {
                    // This flag tells the read path whether SwitchResetPointErrorLimits holds
                    // data. When it is false, GetResetErrorMultiplier sets the multiplier to 1.0.
                    switchScanRanges.separate_reset_point_limits = true;
                    // HandleResetPointErrorLimits reads only the procedure and not
                    // MC4Instr.ErrorLimits. Running it before HandleGeneralProcedureFields
                    // therefore does not change its result.
                    HandleResetPointErrorLimits(MC4Instr, ix.CalibrationProcedure);
                }
                else
                {
                    switchScanRanges.separate_reset_point_limits = false;
                }

                MC4Instr.SwitchScanRanges = switchScanRanges;
                MC4Instr.SwitchInstrumentRange = switchInstrRange;

                // For a switch this writes the main error limits, the fixed input-absolute error
                // method and the AutoTest code. It also writes the repeats, notes and interval
                // that transmitters share.
                HandleGeneralProcedureFields(usbPort, MC4Instr, ix.CalibrationProcedure);

                DatabaseFlags databaseFlags = new DatabaseFlags();
                // For switches, bit 0x80 works the opposite way to transmitters. With
                // allowSaveAsBoth, 0x80 is set in settings and the mask is 0x00. Without it, the
                // mask is 0x80 and the bit stays clear.
                if ((errorGraphScaling & ErrorGraphScalings.Ascending) == ErrorGraphScalings.Ascending) // These two upper bits are stored to device in another way.
                {
                    // The Ascending value is removed first because GetErrorGraphScaling is then
                    // given only the plain scaling. The ascending information itself is not
                    // written into these flags.
                    if (allowSaveAsBoth)
                    {
                        // The XOR clears the Ascending flag, which is known to be set in this
                        // branch, before the value is mapped to a scaling code.
                        databaseFlags.settings = (byte)((byte)GetErrorGraphScaling(errorGraphScaling ^ ErrorGraphScalings.Ascending) ^ 0x80);
                        databaseFlags.mask = 0x00;
                    }
                    else
                    {
                        databaseFlags.settings = (byte)GetErrorGraphScaling(errorGraphScaling ^ ErrorGraphScalings.Ascending);
                        databaseFlags.mask = 0x80;
                    }
                }
                else
                {
                    // Worked example, taking a scaling whose code is 3: with allowSaveAsBoth, XOR
                    // with 0x80 sets the top bit, giving settings 0x83 and mask 0x00; without the
                    // option the settings stay 0x03 and the mask is 0x80.
                    if (allowSaveAsBoth)
                    {
                        databaseFlags.settings = (byte)((byte)GetErrorGraphScaling(errorGraphScaling) ^ 0x80);
                        databaseFlags.mask = 0x00;
                    }
                    else
                    {
                        databaseFlags.settings = (byte)GetErrorGraphScaling(errorGraphScaling);
                        databaseFlags.mask = 0x80;
                    }
                }

                MC4Instr.DatabaseFlags = databaseFlags;
            }
            else
                throw new CommunicationException("", ComStatus.UnknownInstrument);                        
            
            // Both setup blocks are assigned here because each instrument branch above sets them
            // on every path that does not throw.
            MC4Instr.OutputSetupBlock = outputBlock;
            MC4Instr.InputSetupBlock = inputBlock;

            // Saving additional settings to DriverPrivateData if necessary
            MC4Instr.DriverPrivateData = GetSettingsDataXml(instr);
            
            return MC4Instr;
        }

        #region see TestPointScalabilityModes in BxCommonInterface

        /// <summary>
        /// Converts each point through Pow2N for the given function. A zero point is replaced
        /// directly and keeps its significant numbers.
        /// </summary>
        private static void ToTrFunction(ref List<TestPoint> list, BxCommonInterface.TransferFunctions funType)
        {
            // The list is changed in place. The caller passes the procedure's TestPoints field by
            // reference, so the Instrument given to CreateMC4InstrFromInstrument keeps the
            // converted points after the save. Each replacement TestPoint is built from a Value
            // alone.
            for (int i = 0; i < list.Count; i++)
            {
                // Pow2N works on the absolute raw reading, so the converted value is never
                // negative.
                Value cou = new Value(Pow2N(list[i].Value.GetRawReading(), funType));
                // Zero has no ratio to scale by, so the converted value is used as it is. Pow2N
                // returns 0 for any magnitude below double.Epsilon.
                if (list[i].Value == 0)
                {
                    cou.SignificantNumbers = list[i].Value.SignificantNumbers;
                    list[i] = new TestPoint(cou);
                }
                else
                {
                    // Dividing and then multiplying by the original point gives the transformed
                    // reading. The result is built through Value arithmetic on the original point
                    // rather than from the bare double.
                    cou /= list[i].Value;
                    // Worked example with Square: a point of 0.5 gives Pow2N 0.25. The ratio 0.25
                    // / 0.5 is 0.5, so the new point is 0.5 × 0.5 = 0.25.
                    list[i] = new TestPoint(list[i].Value * cou);
                }
            }
        }

        /// <summary>
        /// This is the read-side counterpart of ToTrFunction. It uses InvPow2N and handles zero the
        /// same way.
        /// </summary>
        private static void ToInvTrFunction(ref List<TestPoint> list, BxCommonInterface.TransferFunctions funType)
        {
            // On read this runs after the points have been loaded and expanded, and turns the
            // stored input-side values back into output-side points.
            for (int i = 0; i < list.Count; i++)
            {
                Value cou = new Value(InvPow2N(list[i].Value.GetRawReading(), funType));
                if (list[i].Value == 0)
                {
                    cou.SignificantNumbers = list[i].Value.SignificantNumbers;
                    list[i] = new TestPoint(cou);
                }
                else
                {
                    // Worked example with Square: a stored 0.25 gives InvPow2N 0.5. The ratio 0.5
                    // / 0.25 is 2, so the point becomes 0.25 × 2 = 0.5, undoing the ToTrFunction
                    // example.
                    cou /= list[i].Value;
                    list[i] = new TestPoint(list[i].Value * cou);
                }
            }
        }

        /// <summary>
        /// Linear returns the value unchanged. The other functions first take the square root of
        /// the absolute value, so the sign of y is lost.
        /// </summary>
        private static double InvPow2N(double y, BxCommonInterface.TransferFunctions funType)
        {
            // Linear returns before the absolute value is taken, so it is the only case that keeps
            // a negative sign.
            if (funType == BxCommonInterface.TransferFunctions.Linear)
                return y;

            // x is the square root of |y|, so each case below raises |y| to half the exponent it
            // names. SquareRoot gives |y|², Square gives |y|^0.5, ThirdOrder gives |y|^1.5 and
            // FifthOrder gives |y|^2.5.
            double x = Math.Sqrt(Math.Abs(y));
            switch (funType)
            {
                case BxCommonInterface.TransferFunctions.SquareRoot:
                    // Worked example: y 0.25 gives x 0.5 and a result of 0.0625, which is the
                    // square of 0.25. Likewise, Pow2N's square root of 0.25 is 0.5, and this case
                    // maps 0.5 back to 0.25.
                    return Math.Pow(x, 4);
                case BxCommonInterface.TransferFunctions.ThirdOrder:
                    return Math.Pow(x, 3);
                case BxCommonInterface.TransferFunctions.Square:
                    return Math.Pow(x, 1);
                case BxCommonInterface.TransferFunctions.FifthOrder:
                    return Math.Pow(x, 5);
                // Quadratic and any other unlisted function reach this default and throw.
                default:
                    throw new CommunicationException(funType.ToString(), ComStatus.UnknownTransferFunction);
            }
        }

        /// <summary>
        /// Maps a value through the named fixed function. Only the absolute value is used, so
        /// negative points lose their sign.
        /// </summary>
        private static double Pow2N(double y, BxCommonInterface.TransferFunctions funType)
        {
            y = Math.Abs(y);
            // Values below double.Epsilon return 0 before Math.Log would be called on zero.
            if (y < double.Epsilon) return 0;

            switch (funType)
            {
                case BxCommonInterface.TransferFunctions.ThirdOrder:
                case BxCommonInterface.TransferFunctions.FifthOrder:
                    // This is |y| raised to the power ln 4 / ln(2·n), where n is the numeric value
                    // of the enum member. The exponent therefore depends on the numeric values of
                    // ThirdOrder and FifthOrder.
                    return Math.Exp(Math.Log(4d) * Math.Log(y) / Math.Log(2d * (int)funType));
                case BxCommonInterface.TransferFunctions.SquareRoot:
                    return Math.Sqrt(y);
                case BxCommonInterface.TransferFunctions.Linear:
                    return y;
                case BxCommonInterface.TransferFunctions.Square:
                    // Worked example: 0.5 gives 0.25. SquareRoot here and the Square case of
                    // InvPow2N undo each other's work, and the reverse pairing holds as well.
                    return y * y;
            }
            // Any function not listed, including Quadratic, is rejected here.
            throw new CommunicationException(funType.ToString(), ComStatus.UnknownTransferFunction);
        }
        #endregion
        /// <summary>
        /// Filling MC4Instrument structure with general procedure data
        /// </summary>
        /// <param name="usbPort"></param>
        /// <param name="MC4Instr"></param>
        /// <param name="pb"></param>
        private static void HandleGeneralProcedureFields(UsbPort usbPort, MC4Instrument MC4Instr, ProcedureBase pb)
        {
            // Both structures start at their defaults. If pb is neither ProcedureXmtr nor
            // ProcedureSwitch, ErrorLimits is not assigned, but a default AcceptMethod is still
            // stored below.
            ErrorLimits er = new ErrorLimits();
            AcceptMethod am = new AcceptMethod();

            if (pb is ProcedureXmtr)
            {
                // The device has a single reject limit, so a procedure that sets both a constant
                // and a relative reject limit is refused.
                if ((double)((ProcedureXmtr)pb).RejectIfConstant > 0 && (double)((ProcedureXmtr)pb).RejectIfRelative != 0)
                {
                    // Worked example: RejectIfConstant 0.5 with RejectIfRelative 0.2 throws
                    // CommonRejectLim, while RejectIfConstant 0 with RejectIfRelative 0.2 passes.
                    // A negative constant limit does not trigger this test, because the test is >
                    // 0.
                    throw new CommunicationException("", ComStatus.CommonRejectLim);
                }
                // RelativeToOutput stores the relative limit. Every other error type stores the
                // constant one.
                if (((ProcedureXmtr)pb).ErrorType == ProcedureBase.ErrorTypes.RelativeToOutput)
                {
                    er.reject_limit = (float)(double)((ProcedureXmtr)pb).RejectIfRelative;
                }
                else
                {
                    // For Absolute, Relative or any other type, the constant limit is stored. It
                    // is stored even when it is zero and only a relative limit was set.
                    er.reject_limit = (float)(double)((ProcedureXmtr)pb).RejectIfConstant;
                }
                // The adjust limits are stored as absolute values: the procedure factor times the
                // reject limit. For example, reject 0.5 with AdjustIf 0.8 is stored as 0.4. The
                // read path divides by reject_limit to get 0.8 back.
                er.adjust_limit = (float)(double)((ProcedureXmtr)pb).AdjustIf * er.reject_limit;
                er.adjust_to_limit = (float)(double)((ProcedureXmtr)pb).AdjustTo * er.reject_limit;
                er.do_not_adjust_limit = (float)(double)((ProcedureXmtr)pb).DoNotAdjustIf * er.reject_limit;
                MC4Instr.ErrorLimits = er; // ErrorLimits

                // An unmapped resolution throws NotSupportedException here rather than a
                // CommunicationException.
                am.error_percent_resolution = ConvertCIResolutionToMC4Resolution(((ProcedureXmtr)pb).ErrorResolution);
                // With isSwitch false, every type and side pair that GetMC4ErrorTypeFromErrorType
                // maps is allowed. RelativeToOutput also makes that method query the device's
                // capability level.
                am.error_calc_method = (byte)GetMC4ErrorTypeFromErrorType(usbPort, ((ProcedureXmtr)pb).ErrorType, ((ProcedureXmtr)pb).ErrorCalcSide, false);
                // Only the manual or automatic half of the calibration method is stored here. The
                // free or supervised half went into IORange.advancement_method.
                am.accept_method_code = (byte)GetPointAcceptMethodFromCalibrationMethod(((ProcedureXmtr)pb).CalibrationMethod);
                am.require_stable_output_signal = ((ProcedureXmtr)pb).RequireStableOutputSignal;
            }
            if (pb is ProcedureSwitch)
            {
                // A switch procedure has a single RejectIf value, so there is no
                // constant-versus-relative check.
                er.reject_limit = (float)(double)((ProcedureSwitch)pb).RejectIf;
                // Worked example: RejectIf 2 with AdjustIf 0.5 stores an adjust_limit of 1. The
                // read path recovers 0.5 as 1 / 2.
                er.adjust_limit = (float)(double)((ProcedureSwitch)pb).AdjustIf * er.reject_limit;
                er.adjust_to_limit = (float)(double)((ProcedureSwitch)pb).AdjustTo * er.reject_limit;
                er.do_not_adjust_limit = (float)(double)((ProcedureSwitch)pb).DoNotAdjustIf * er.reject_limit;
                MC4Instr.ErrorLimits = er; // ErrorLimits

                am.error_percent_resolution = ConvertCIResolutionToMC4Resolution(((ProcedureSwitch)pb).ErrorResolution);
                // Switches always use an absolute error on the input side. Any other type throws
                // in GetMC4ErrorTypeFromErrorType.
                am.error_calc_method = (byte)GetMC4ErrorTypeFromErrorType(usbPort, ((ProcedureSwitch)pb).ErrorType, ProcedureBase.ErrorCalcSides.Input, true);
                // AutoTest is stored in accept_method_code as 0x01, with manual as 0x00. The read
                // path checks for 0x01.
                if (((ProcedureSwitch)pb).AutoTest)
                    am.accept_method_code = 0x01;
                else
                    am.accept_method_code = 0x00;
            }
            
            MC4Instr.AcceptMethod = am;

            // Repeats, notes and interval are written the same way for both procedure kinds, after
            // the kind-specific limits above.
            DesiredCalibrationRepeats desiredCalibrationRepeats = new DesiredCalibrationRepeats();
            // The casts do not check the range. Counts above 65535 or below zero wrap.
            desiredCalibrationRepeats.desired_as_found_repeats = (ushort)pb.AsFoundRepeatCount;
            desiredCalibrationRepeats.desired_as_left_repeats = (ushort)pb.AsLeftRepeatCount;
            MC4Instr.DesiredCalibrationRepeats = desiredCalibrationRepeats;

            MC4Instr.BeforeCalibrationNote = Conv.UnicodeToUTF8(pb.BeforeCalibrationNote);
            MC4Instr.AdjustmentNote = Conv.UnicodeToUTF8(pb.AdjustmentNote);
            MC4Instr.AfterCalibrationNote = Conv.UnicodeToUTF8(pb.AfterCalibrationNote);

            // Only calibration_interval is set. The other fields of this record keep their default
            // values.
            PreviousCalibrationDate previousCalibrationDate = new PreviousCalibrationDate();            
            // A negative period wraps when cast to uint.
            previousCalibrationDate.calibration_interval = (uint)pb.CalibrationPeriod;
            MC4Instr.PreviousCalibrationDate = previousCalibrationDate;

        }

        /// <summary>
        /// Unlike the main limits, each reset limit is the procedure value times ResetErrMult, not
        /// a multiple of the reject limit. For example, RejectIf 1 with multiplier 2 gives a reset
        /// reject limit of 2.
        /// </summary>
        private static void HandleResetPointErrorLimits(MC4Instrument MC4Instr, ProcedureBase pb)
        {
            // The caller already checks ResetErrMult against 1.0, so this test repeats that guard.
            // With a multiplier of 1, nothing is written and SwitchResetPointErrorLimits is left
            // as it was.
            if (((ProcedureSwitch)pb).ResetErrMult != 1)
            {
                ErrorLimits er = new ErrorLimits();
                // Worked example: RejectIf 1, AdjustIf 0.5 and multiplier 2 give a reset reject
                // limit of 2 and a reset adjust limit of 1, both as plain values.
                er.reject_limit = (float)(((ProcedureSwitch)pb).RejectIf * ((ProcedureSwitch)pb).ResetErrMult);
                er.adjust_limit = (float)(((ProcedureSwitch)pb).AdjustIf * ((ProcedureSwitch)pb).ResetErrMult);
                er.adjust_to_limit = (float)(((ProcedureSwitch)pb).AdjustTo * ((ProcedureSwitch)pb).ResetErrMult);
                er.do_not_adjust_limit = (float)(((ProcedureSwitch)pb).DoNotAdjustIf * ((ProcedureSwitch)pb).ResetErrMult);
                MC4Instr.SwitchResetPointErrorLimits = er;
            }
        }

        #region Verification of instrument config

        /// <summary>
        /// Throws for setups the device cannot hold. Nothing is written before this check.
        /// </summary>
        private static void VerifyThatInstrumentIsValid(Instrument instr)
        {
            // At least one identifier must be present for the setup to be stored.
            if (instr.PositionID == null && instr.DeviceID == null)
                throw new CommunicationException("Both Position and Device ID null.", ComStatus.PositionNDeviceNotSet);

            // Most transmitter checks share one shape: a pair of unit kinds is refused when both
            // sides use the same IOMethod and that method is not Gen. For example, a Read mA input
            // with a Read V output throws IOModesMismatch, while a Vgen mA input with a Read V
            // output passes.
            if (instr is InstrumentXmtr)
            {
                var ix = (InstrumentXmtr)instr;

                // The Sim and Vsim methods have no device mapping.
                if (ix.Input.IOMethod == IOBlockBase.IOMethods.Sim || ix.Input.IOMethod == IOBlockBase.IOMethods.Vsim)
                {
                    throw new CommunicationException(ix.Input.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }

                // Following if clauses will verify mode consistency
                if (IsFrequencyUnit(ix.Input.Unit) && IsFrequencyUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsVoltageUnit(ix.Input.Unit) && IsVoltageUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsVoltageUnit(ix.Input.Unit) && IsFrequencyUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsFrequencyUnit(ix.Input.Unit) && IsVoltageUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // current can't coexist with others
                if (IsCurrentUnit(ix.Input.Unit) && IsCurrentUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    // Together with the checks above and below, this refuses all nine pairs drawn
                    // from frequency, voltage and current units whenever both sides share one
                    // non-Gen method.
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsVoltageUnit(ix.Input.Unit) && IsCurrentUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsFrequencyUnit(ix.Input.Unit) && IsCurrentUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsCurrentUnit(ix.Input.Unit) && IsVoltageUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsCurrentUnit(ix.Input.Unit) && IsFrequencyUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                if (IsResistanceUnit(ix.Input.Unit) && IsResistanceUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    // Resistance, RTD and thermocouple pairings are refused only in the
                    // combinations listed. For example, a Read ohm input with a Read thermocouple
                    // output that has an Internal junction passes.
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // simulating both
                if (IsResistanceUnit(ix.Input.Unit) && ix.Output is IOBlockTemperatureRTD
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // simulating both R and T
                if (ix.Input is IOBlockTemperatureRTD && ix.Output is IOBlockTemperatureRTD
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // simulating RTD and RES
                if (ix.Input is IOBlockTemperatureRTD && IsResistanceUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // measuring RES and simulating TC without RJ0 not supported 
                if (IsResistanceUnit(ix.Input.Unit) && ix.Output is IOBlockTemperatureTC
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen
                    && ((IOBlockTemperatureTC)ix.Output).RJMode != IOBlockTemperatureTC.RJModes.No
                    && ((IOBlockTemperatureTC)ix.Output).RJMode == IOBlockTemperatureTC.RJModes.External)
                {
                    // The RJMode != No test is always true when RJMode is External. The check
                    // therefore fires exactly for an External junction.
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // measuring RTD or simulating TC without RJ0 not supported 
                if (ix.Input is IOBlockTemperatureRTD && ix.Output is IOBlockTemperatureTC
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen
                    && ((IOBlockTemperatureTC)ix.Output).RJMode != IOBlockTemperatureTC.RJModes.No
                    && ((IOBlockTemperatureTC)ix.Output).RJMode == IOBlockTemperatureTC.RJModes.External)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // measuring or simulating TC (diff cold junction setting) not allowed 
                if (ix.Input is IOBlockTemperatureTC && ix.Output is IOBlockTemperatureTC
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen)
                {
                    // Two thermocouple blocks that share one non-Gen method are refused whatever
                    // their junction modes.
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // measuring TC (critical (diff) cold junction setting) and RES not supported.
                if (ix.Input is IOBlockTemperatureTC && IsResistanceUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen
                    && ((IOBlockTemperatureTC)ix.Input).RJMode != IOBlockTemperatureTC.RJModes.No
                    && ((IOBlockTemperatureTC)ix.Input).RJMode == IOBlockTemperatureTC.RJModes.External)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // measuring TC (critical (diff) cold junction setting) and RTD not supported.
                if (ix.Input is IOBlockTemperatureTC && ix.Output is IOBlockTemperatureRTD
                    && ix.Input.IOMethod == ix.Output.IOMethod && ix.Input.IOMethod != IOBlockBase.IOMethods.Gen
                    && ((IOBlockTemperatureTC)ix.Input).RJMode != IOBlockTemperatureTC.RJModes.No
                    && ((IOBlockTemperatureTC)ix.Input).RJMode == IOBlockTemperatureTC.RJModes.External)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // A thermocouple on both sides is rejected whenever the input is Vgen, whatever
                // the output method.
                if (ix.Input is IOBlockTemperatureTC && ix.Output is IOBlockTemperatureTC
                    && ix.Input.IOMethod == IOBlockBase.IOMethods.Vgen)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // With a Vgen input, a resistance output is allowed only when the input is a
                // thermocouple with an Internal, Manual or RJ0 junction.
                if (IsResistanceUnit(ix.Output.Unit)
                    && ix.Input.IOMethod == IOBlockBase.IOMethods.Vgen)
                {
                    // Worked example: a Vgen thermocouple input with a Manual junction may pair
                    // with an ohm output. An RTD input with Vgen, or a thermocouple input with an
                    // External junction, throws.
                    if (!(ix.Input is IOBlockTemperatureTC)
                        || ((IOBlockTemperatureTC)ix.Input).RJMode == IOBlockTemperatureTC.RJModes.No
                        || ((IOBlockTemperatureTC)ix.Input).RJMode == IOBlockTemperatureTC.RJModes.External)
                        throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // The same rule applies to an RTD output.
                if (ix.Output is IOBlockTemperatureRTD
                    && ix.Input.IOMethod == IOBlockBase.IOMethods.Vgen)
                {
                    if (!(ix.Input is IOBlockTemperatureTC)
                        || ((IOBlockTemperatureTC)ix.Input).RJMode == IOBlockTemperatureTC.RJModes.No
                        || ((IOBlockTemperatureTC)ix.Input).RJMode == IOBlockTemperatureTC.RJModes.External)
                        throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // With a Vgen input, a thermocouple output with an External junction is rejected.
                if (ix.Output is IOBlockTemperatureTC
                    && ix.Input.IOMethod == IOBlockBase.IOMethods.Vgen
                    && ((IOBlockTemperatureTC)ix.Output).RJMode != IOBlockTemperatureTC.RJModes.No
                    && ((IOBlockTemperatureTC)ix.Output).RJMode == IOBlockTemperatureTC.RJModes.External)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }
            }

            // A switch input cannot be read as frequency, current or voltage. Each of these is
            // rejected below.
            if (instr is InstrumentSwitch)
            {
                InstrumentSwitch instrSwitch = (InstrumentSwitch)instr;

                // Switch inputs get the same Sim and Vsim rejection as transmitter inputs. The
                // switch output block is not checked here.
                if (instrSwitch.Input.IOMethod == IOBlockBase.IOMethods.Sim || instrSwitch.Input.IOMethod == IOBlockBase.IOMethods.Vsim)
                {
                    throw new CommunicationException(instrSwitch.Input.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }

                if (instrSwitch.Input is IOBlockFrequency && instrSwitch.Input.IOMethod == IOBlockBase.IOMethods.Read)
                {
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                }

                // An electrical input read as resistance, or with any unit that is neither current
                // nor voltage, passes this check.
                if (instrSwitch.Input is IOBlockElectrical && instrSwitch.Input.IOMethod == IOBlockBase.IOMethods.Read)
                {                    
                    if (IsCurrentUnit(instrSwitch.Input.Unit))
                    {
                        throw new CommunicationException("", ComStatus.IOModesMismatch);
                    }
                    else if(IsVoltageUnit(instrSwitch.Input.Unit))
                    {
                        throw new CommunicationException("", ComStatus.IOModesMismatch);
                    }
                }
            }
        }

        #endregion

        #region Creating Instruments

        /// <summary>
        /// Creates an Instrument class from the MC4Instrument class.
        /// </summary>
        internal static Instrument CreateInstrumentFromMC4Instr(UsbPort usbPort, MC4Instrument MC4Instr, bool throwException = true)
        {
            Instrument instr;

            // The record's own IsSwitch test chooses the model type. Every later step branches on
            // that type.
            if (!(MC4Instr.IsSwitch()))				// Transmitter
            {
                instr = new InstrumentXmtr();
            }
            else									// Switch
            {
                instr = new InstrumentSwitch();
            }

            instr.PositionID = Conv.UTF8ToUnicode(MC4Instr.PositionID);
            instr.PositionName = Conv.UTF8ToUnicode(MC4Instr.PositionName);
            instr.PositionLocation = Conv.UTF8ToUnicode(MC4Instr.PositionLocation);
            instr.PositionWorkorder = Conv.UTF8ToUnicode(MC4Instr.WorkOrderName);
            instr.DeviceID = Conv.UTF8ToUnicode(MC4Instr.DeviceID);
            instr.DeviceModel = Conv.UTF8ToUnicode(MC4Instr.DeviceModelName);
            instr.DeviceModelManufacturer = Conv.UTF8ToUnicode(MC4Instr.DeviceManufacturer);
            instr.DeviceSerialNumber = Conv.UTF8ToUnicode(MC4Instr.DeviceSerialNumber);
            instr.FunctionName = Conv.UTF8ToUnicode(MC4Instr.FunctionName);
            // ChannelIndex is a uint cast to int, so values above int.MaxValue become negative.
            instr.FunctionNumber = (int)MC4Instr.ChannelIndex;
            // Channel index 0 is read as function 1.
            if (instr.FunctionNumber == 0) instr.FunctionNumber = 1; //to be compatible with mc2 version
            instr.ChannelName = Conv.UTF8ToUnicode(MC4Instr.ChannelNameAbbreviation);
            instr.DatabaseKeyID = Conv.UTF8ToUnicode(MC4Instr.DatabaseKeyID);
            instr.SensorSerialNumber = Conv.UTF8ToUnicode(MC4Instr.SensorSerialNumber);

            // A missing or empty private data string gives a default DataBasket, so the fields it
            // supplies get default values.
            DataBasket additionalData = GetSettingsData(MC4Instr.DriverPrivateData);

            if (instr is InstrumentXmtr)
            {
                InstrumentXmtr ix = (InstrumentXmtr)instr;

                // Transfer function code 0 is never valid for a transmitter.
                if (MC4Instr.IORange.transfer_function_code == 0)
                    throw new CommunicationException("", BxCommonInterface.ComStatus.UnknownTransferFunction);

                // A code in the custom table range is read from the device as a free transfer
                // function. Other codes map to fixed functions or throw.
                ix.TransferFunction = GetTransferFunctionFromMC4TransferFunction(usbPort, MC4Instr.IORange.transfer_function_code);
                // The type name saved in DriverPrivateData is passed on so that GetIOBlock can
                // rebuild the block type the instrument was saved with. Records without private
                // data pass the DataBasket default.
                ix.Input = GetIOBlock(usbPort, MC4Instr.InputSetupBlock, additionalData.OriginalInputBlock, throwException) as IOBlockSpanBase;

                //For Missing Units
                if (ix.Input.Unit == null || ix.Input.Unit.Symbol == null)
                    ix.Input.Unit = new Unit(MC4Instr.InputScaledOrKeyedUnit);

                #region 	Issues with IORange accuracy

                //1. number of significant numbers on limits must be increased from 5 to 6
                ix.Input.Low = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.IORange.input_range.range_0_value, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                // Converting from float adds noise, so the value is rounded to 5 decimals and then
                // given 6 significant numbers. For example, 19.9999981 becomes 20.0000.
                ix.Input.Low = new Value(Value.Round((double)ix.Input.Low, 5));
                ix.Input.Low.SetSignificantNumbers(6);
                // Range100 is converted with the same unit code and port mode as the start value,
                // then rounded the same way.
                ix.Input.High = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.IORange.input_range.Range100, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                ix.Input.High = new Value(Value.Round((double)ix.Input.High, 5));
                ix.Input.High.SetSignificantNumbers(6);

                // The output block is rebuilt the same way as the input, using its own saved type
                // name and unit text.
                ix.Output = GetIOBlock(usbPort, MC4Instr.OutputSetupBlock, additionalData.OriginalOutputBlock, throwException) as IOBlockSpanBase;
  
                //For Missing Units
                if (ix.Output.Unit == null || ix.Output.Unit.Symbol == null)
                    ix.Output.Unit = new Unit(MC4Instr.OutputScaledOrKeyedUnit);

                //1. number of significant numbers on limits must be increased from 5 to 6
                ix.Output.Low = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.IORange.output_range.range_0_value, MC4Instr.OutputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.OutputSetupBlock.FunctionPortMode));
                ix.Output.Low = new Value(Value.Round((double)ix.Output.Low, 5));
                ix.Output.Low.SetSignificantNumbers(6);
                ix.Output.High = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.IORange.output_range.Range100, MC4Instr.OutputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.OutputSetupBlock.FunctionPortMode));
                ix.Output.High = new Value(Value.Round((double)ix.Output.High, 5));
                ix.Output.High.SetSignificantNumbers(6);

                #endregion				

                //For Pressure Seetings
                if (ix.Input is IOBlockPressure)
                {
                    // A Gen pressure block has no pressure type on the device, so it is set to
                    // Not_in_Use instead of being mapped.
                    if (ix.Input.IOMethod == IOBlockBase.IOMethods.Gen)
                    {
                        (ix.Input as IOBlockPressure).PressureType = PressureTypes.Not_in_Use;
                    }
                    else
                    {
                        (ix.Input as IOBlockPressure).PressureType = GetPressureTypeFromMC4PressureType((Constants.pressure_types)MC4Instr.InputSetupBlock.PressureType);
                    }
                }

                if (ix.Output is IOBlockPressure)
                {
                    if (ix.Output.IOMethod == IOBlockBase.IOMethods.Gen)
                    {
                        (ix.Output as IOBlockPressure).PressureType = PressureTypes.Not_in_Use;
                    }
                    else
                    {
                        (ix.Output as IOBlockPressure).PressureType = GetPressureTypeFromMC4PressureType((Constants.pressure_types)MC4Instr.OutputSetupBlock.PressureType);
                    }
                }
                
                //For Temperature Settings
                if (ix.Input is IOBlockTemperatureBase)
                {
                    (ix.Input as IOBlockTemperatureBase).Sensor = GetSensorByMC4SensorCode(usbPort, MC4Instr.InputSetupBlock.MainSensor);
                    (ix.Input as IOBlockTemperatureBase).TemperatureScale = GetTemperatureScale((Constants.temperature_scales)(int)MC4Instr.InputSetupBlock.MainSensorScale);

                    // The RTD check has no effect on the outcome, because only thermocouples read
                    // the reference junction fields.
                    if (!(ix.Input is IOBlockTemperatureRTD))
                    {
                        if (ix.Input is IOBlockTemperatureTC)
                        {
                            // The manual junction temperature is converted back from base units
                            // with the block's unit code and port mode, the inverse of the write
                            // side. It is given 6 significant numbers without the 5-decimal
                            // rounding used for the range limits.
                            Value rj = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.InputSetupBlock.ManualRJTemperature, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                            rj.SetSignificantNumbers(6);
                            (ix.Input as IOBlockTemperatureTC).ManualRJTemperature = rj.Reading;
                            (ix.Input as IOBlockTemperatureTC).ExternalRJSensor = GetSensorByMC4SensorCode(usbPort, MC4Instr.InputSetupBlock.ExtRJSensor);
                        }
                    }
                }

                if (ix.Output is IOBlockTemperatureBase)
                {
                    (ix.Output as IOBlockTemperatureBase).Sensor = GetSensorByMC4SensorCode(usbPort, MC4Instr.OutputSetupBlock.MainSensor);
                    (ix.Output as IOBlockTemperatureBase).TemperatureScale = GetTemperatureScale((Constants.temperature_scales)(int)MC4Instr.OutputSetupBlock.MainSensorScale);

                    if (!(ix.Output is IOBlockTemperatureRTD))
                    {
                        if (ix.Output is IOBlockTemperatureTC)
                        {
                            Value rj = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.OutputSetupBlock.ManualRJTemperature, MC4Instr.OutputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.OutputSetupBlock.FunctionPortMode));
                            rj.SetSignificantNumbers(6);
                            (ix.Output as IOBlockTemperatureTC).ManualRJTemperature = rj.Reading;
                            (ix.Output as IOBlockTemperatureTC).ExternalRJSensor = GetSensorByMC4SensorCode(usbPort, MC4Instr.OutputSetupBlock.ExtRJSensor);
                        }
                    }
                }

                // Repeats, notes, interval and work order fields are filled first. The error type
                // is read next because both the resolution fallback and the choice of reject limit
                // field depend on it.
                GetGeneralProcedureData(ix.CalibrationProcedure, MC4Instr, additionalData);
                ProcedureBase.ErrorTypes errType;
                ProcedureBase.ErrorCalcSides errCalcSide;
                // The transmitter path accepts every calculation method listed in the mapping. The
                // side comes from the method code.
                GetErrorTypeFromMC4ErrorType((Constants.error_calc_methods)MC4Instr.AcceptMethod.error_calc_method, out errType, out errCalcSide, false);
                ix.CalibrationProcedure.ErrorType = errType;
                ix.CalibrationProcedure.ErrorCalcSide = errCalcSide;

                // Resolution code 0 is not in the resolution table. Together with an absolute
                // error type, it is read as the finest resolution instead of throwing.
                if (MC4Instr.AcceptMethod.error_percent_resolution == 0 && ix.CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.Absolute)
                    ix.CalibrationProcedure.ErrorResolution = ValueResolution.Percent_0p000001;
                else
                    ix.CalibrationProcedure.ErrorResolution = ConvertMC4ResolutionToCIResolution(MC4Instr.AcceptMethod.error_percent_resolution);

                //3. Issues with float equality
                Value vl = new Value(Value.Round((double)MC4Instr.ErrorLimits.reject_limit, 6));
                // Worked example: a stored reject limit of 0.1F widens to 0.100000001490116 as a
                // double, and rounding to 6 decimals turns it back into 0.1.
                vl.SetSignificantNumbers(6);

                // The single stored reject limit goes to the field that matches the error type.
                // The other field is set to zero, mirroring the write side, which refuses
                // procedures with both set.
                if (ix.CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.RelativeToOutput)
                {
                    ix.CalibrationProcedure.RejectIfRelative = new Value(vl.Reading);
                    ix.CalibrationProcedure.RejectIfConstant = new Value(0);
                }
                else
                {
                    ix.CalibrationProcedure.RejectIfConstant = new Value(vl.Reading);
                    ix.CalibrationProcedure.RejectIfRelative = new Value(0);
                }

                // These are the inverse of the write-side multiplication. If reject_limit is 0,
                // the float division gives NaN or Infinity.
                vl = new Value(Value.Round((double)(MC4Instr.ErrorLimits.adjust_limit / MC4Instr.ErrorLimits.reject_limit), 6));
                vl.SetSignificantNumbers(6);
                ix.CalibrationProcedure.AdjustIf = new Value(vl.Reading);
                vl = new Value(Value.Round((double)(MC4Instr.ErrorLimits.adjust_to_limit / MC4Instr.ErrorLimits.reject_limit), 6));
                vl.SetSignificantNumbers(6);
                ix.CalibrationProcedure.AdjustTo = new Value(vl.Reading);
                vl = new Value(Value.Round((double)(MC4Instr.ErrorLimits.do_not_adjust_limit / MC4Instr.ErrorLimits.reject_limit), 6));
                vl.SetSignificantNumbers(6);
                ix.CalibrationProcedure.DoNotAdjustIf = new Value(vl.Reading);

                // The delay is copied back without conversion, matching the write side.
                ix.CalibrationProcedure.SetPointDelayTime = MC4Instr.IORange.setpoint_delay_time;
                // The accept and advancement fields are recombined into one calibration method. A
                // code pair outside the four known combinations throws.
                ix.CalibrationProcedure.CalibrationMethod = GetCalibrationMethodFromMC4Data((Constants.calibration_methods)MC4Instr.AcceptMethod.accept_method_code, (Constants.advancement_methods)MC4Instr.IORange.advancement_method);
                ix.CalibrationProcedure.RequireStableOutputSignal = MC4Instr.AcceptMethod.require_stable_output_signal;

                // Points come back already expanded for the stored stepping mode. For example,
                // STEP_UP_DOWN of 3 points gives the up pass and then the reverse pass.
                float[] points = GetCalibrationPoints(usbPort, MC4Instr.IORange.test_point_set_code, (Constants.stepping_modes)MC4Instr.IORange.test_point_repeat_mode);
                // This index runs over TestPointNotes in step with the expanded points.
                int i = 0;
                foreach (float point in points)
                {
                    // Parsing the float's invariant text gives the short decimal. For example,
                    // 0.1F becomes 0.1 rather than 0.100000001490116.
                    TestPoint tp = new TestPoint(new Value(point.ToString(CultureInfo.InvariantCulture)));
                    // Every point receives the single stored limit. For example, points saved with
                    // limits 0.1 and 0.3 both read back 0.3.
                    tp.MaxDeviation = MC4Instr.IORange.test_point_deviation_limit;
                    if (MC4Instr.TestPointNotes != null)
                    {
                        int noteCount = MC4Instr.TestPointNotes.Length;
                        // Notes are applied only when their count equals the number of expanded
                        // points. Otherwise no remarks are set.
                        if (noteCount == points.Length) // Notes are valid for both Up and Down ramps
                            tp.Remark = Conv.UTF8ToUnicode(MC4Instr.TestPointNotes[i]);
                    }
                    ix.CalibrationProcedure.TestPoints.Add(tp);
                    i++;
                }
                
                // Read test-point-scale-mode
                ix.CalibrationProcedure.TestPointScalabilityMode = ProcedureBase.TestPointScalabilityModes.NoScaling;
                // Only the transmitter save path writes TestPointsOnOutput into the DataBasket,
                // and it is read back from there.
                ix.CalibrationProcedure.TestPointsOnOutput = additionalData.TestPointsOnOutput;
                if (ix.CalibrationProcedure.TestPointsOnOutput)
                {
                    // The output-side conversion done on save is undone here using the inverse
                    // function.
                    if (ix.TransferFunction is TransferFunctionFixed)
                        ToInvTrFunction(ref ix.CalibrationProcedure.TestPoints, ((TransferFunctionFixed)ix.TransferFunction).Function);
                    else
                        throw new CommunicationException("User defined transfer function and output points combination not supported.", ComStatus.UnknownTransferFunction);
                }
            }
            else if (instr is InstrumentSwitch)
            {
                InstrumentSwitch instrSwt = instr as InstrumentSwitch;
                
                // The switch input is rebuilt like a transmitter input, but its start and span
                // come from SwitchInstrumentRange instead of IORange.
                instrSwt.Input = GetIOBlock(usbPort, MC4Instr.InputSetupBlock, additionalData.OriginalInputBlock, throwException) as IOBlockSpanBase;

                //For Missing Units
                if (instrSwt.Input.Unit == null || instrSwt.Input.Unit.Symbol == null)
                    instrSwt.Input.Unit = new Unit(MC4Instr.InputScaledOrKeyedUnit);

                #region 	Issues with IORange accuracy

                //1. number of significant numbers on limits must be increased from 5 to 6
                instrSwt.Input.Low = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.SwitchInstrumentRange.input_range.range_0_value, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                instrSwt.Input.Low = new Value(Value.Round((double)instrSwt.Input.Low, 5));
                instrSwt.Input.Low.SetSignificantNumbers(6);
                instrSwt.Input.High = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.SwitchInstrumentRange.input_range.Range100, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                instrSwt.Input.High = new Value(Value.Round((double)instrSwt.Input.High, 5));
                instrSwt.Input.High.SetSignificantNumbers(6);
               
                #endregion

                //For Pressure Seetings
                if (instrSwt.Input is IOBlockPressure)
                {
                    if (instrSwt.Input.IOMethod == IOBlockBase.IOMethods.Gen)
                    {
                        (instrSwt.Input as IOBlockPressure).PressureType = PressureTypes.Not_in_Use;
                    }
                    else
                    {
                        (instrSwt.Input as IOBlockPressure).PressureType = GetPressureTypeFromMC4PressureType((Constants.pressure_types)MC4Instr.InputSetupBlock.PressureType);
                    }
                }

                //For Temperature Settings
                if (instrSwt.Input is IOBlockTemperatureBase)
                {
                    (instrSwt.Input as IOBlockTemperatureBase).Sensor = GetSensorByMC4SensorCode(usbPort, MC4Instr.InputSetupBlock.MainSensor);
                    (instrSwt.Input as IOBlockTemperatureBase).TemperatureScale = GetTemperatureScale((Constants.temperature_scales)(int)MC4Instr.InputSetupBlock.MainSensorScale);

                    if (!(instrSwt.Input is IOBlockTemperatureRTD))
                    {
                        if (instrSwt.Input is IOBlockTemperatureTC)
                        {
                            Value rj = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.InputSetupBlock.ManualRJTemperature, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                            rj.SetSignificantNumbers(6);
                            (instrSwt.Input as IOBlockTemperatureTC).ManualRJTemperature = rj.Reading;
                            (instrSwt.Input as IOBlockTemperatureTC).ExternalRJSensor = GetSensorByMC4SensorCode(usbPort, MC4Instr.InputSetupBlock.ExtRJSensor);
                        }
                    }
                }

                #region Issues with IORange accuracy

                // The output is rebuilt from its saved type name and cast to IOBlockState. The set
                // and reset points below are then written onto it.
                instrSwt.Output = GetIOBlock(usbPort, MC4Instr.OutputSetupBlock, additionalData.OriginalOutputBlock, throwException) as IOBlockState;
                // The set and reset points are converted with the input setup block's unit and
                // port mode, matching the write side.
                instrSwt.Output.SetPoint = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.SwitchInstrumentRange.expected_set_point, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                // The set point gets the same treatment as the range limits: rounding to 5
                // decimals, then 6 significant numbers.
                Value vl = new Value(Value.Round((double)instrSwt.Output.SetPoint, 5));
                vl.SetSignificantNumbers(6);
                instrSwt.Output.SetPoint = vl;
                instrSwt.Output.ReSetPoint = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, MC4Instr.SwitchInstrumentRange.expected_reset_point, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode));
                vl = new Value(Value.Round((double)instrSwt.Output.ReSetPoint, 5));
                vl.SetSignificantNumbers(6);
                instrSwt.Output.ReSetPoint = vl;

                #endregion

                instrSwt.Output.SetState = (BxCommonInterface.IOBlockState.States)MC4Instr.SwitchScanRanges.switch_default_state;
                // Worked example on the numeric path: a trigger level of 2 is saved as code 3 and
                // read back as 3 − 1 = 2. A level of 2.5 also saves as code 3, so it reads back as
                // 2.
                if (MC4Instr.OutputSetupBlock.TriggerLevel == (sbyte)MC4Data.Constants.triggering_levels.TL_OPEN_COLECTOR)
                    instrSwt.Output.ContactType = BxCommonInterface.ContactTypes.OpenCollector;
                else if (MC4Instr.OutputSetupBlock.TriggerLevel == (sbyte)MC4Data.Constants.triggering_levels.TL_HIGH_CURRENT)
                    instrSwt.Output.ContactType = BxCommonInterface.ContactTypes.HighCurrent;
                else
                {
                    instrSwt.Output.ContactType = BxCommonInterface.ContactTypes.TriggerLevel;
                    instrSwt.Output.TriggerLevel = GetTriggerLevelFromDevice((MC4Data.Constants.triggering_levels)MC4Instr.OutputSetupBlock.TriggerLevel);
                }
                // Value 0x03 means the open and closed states are inverted. The write side stores
                // 0x03 or 0x00.
                if (MC4Instr.OutputSetupBlock.SwitchStateInversion == 0x03)
                    instrSwt.Output.InvertOpenClose = true;
                else
                    instrSwt.Output.InvertOpenClose = false;

                instrSwt.CalibrationProcedure.Prescanning = MC4Instr.SwitchScanRanges.switch_prescan_in_use;

                GetGeneralProcedureData(instrSwt.CalibrationProcedure, MC4Instr, additionalData);

                //3. Issues with float equality
                vl = new Value(Value.Round((double)MC4Instr.ErrorLimits.reject_limit, 6));
                vl.SetSignificantNumbers(6);
                // A switch's reject limit maps straight to RejectIf. There is no relative field to
                // clear.
                instrSwt.CalibrationProcedure.RejectIf = new Value(vl.Reading);
                // The adjust factors are divided by the main reject limit, the inverse of
                // HandleGeneralProcedureFields. The reset limits are not used here.
                vl = new Value(Value.Round((double)(MC4Instr.ErrorLimits.adjust_limit / MC4Instr.ErrorLimits.reject_limit), 6));
                vl.SetSignificantNumbers(6);
                instrSwt.CalibrationProcedure.AdjustIf = new Value(vl.Reading);
                vl = new Value(Value.Round((double)(MC4Instr.ErrorLimits.adjust_to_limit / MC4Instr.ErrorLimits.reject_limit), 6));
                vl.SetSignificantNumbers(6);
                instrSwt.CalibrationProcedure.AdjustTo = new Value(vl.Reading);
                vl = new Value(Value.Round((double)(MC4Instr.ErrorLimits.do_not_adjust_limit / MC4Instr.ErrorLimits.reject_limit), 6));
                vl.SetSignificantNumbers(6);
                instrSwt.CalibrationProcedure.DoNotAdjustIf = new Value(vl.Reading);

                // For switches the side is fixed to Input. The out value from the call below is
                // not stored.
                ProcedureBase.ErrorCalcSides errCalcSide = BxCommonInterface.ProcedureBase.ErrorCalcSides.Input;
                ProcedureBase.ErrorTypes errType;
                // For a switch, any code other than EC_INPUT_ABSOLUTE throws.
                GetErrorTypeFromMC4ErrorType((Constants.error_calc_methods)MC4Instr.AcceptMethod.error_calc_method, out errType, out errCalcSide, true);
                instrSwt.CalibrationProcedure.ErrorType = errType;
                // For a switch the error type here is always Absolute, because any other code has
                // already thrown. Resolution code 0 therefore always reads as Percent_0p000001.
                if (MC4Instr.AcceptMethod.error_percent_resolution == 0 && instrSwt.CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.Absolute)
                    instrSwt.CalibrationProcedure.ErrorResolution = ValueResolution.Percent_0p000001;
                else
                    instrSwt.CalibrationProcedure.ErrorResolution = ConvertMC4ResolutionToCIResolution(MC4Instr.AcceptMethod.error_percent_resolution);
                //errCalcSide is never ErrorCalcSides.Output when SWITCH.

                GetResetErrorMultiplier(instrSwt.CalibrationProcedure, MC4Instr);

                // The scan limits are rebuilt from start and span. For example, start 2 with span
                // 8 gives a low of 2 and a high of 10, both in base units before conversion.
                double scanLowLimit = MC4Instr.SwitchScanRanges.limits.set.range_0_value;
                double scanHighLimit = MC4Instr.SwitchScanRanges.limits.set.range_span_value + MC4Instr.SwitchScanRanges.limits.set.range_0_value;
                // The scan limits use the input unit code and port mode, as on the write side, and
                // get the same rounding as the set points.
                instrSwt.CalibrationProcedure.ScanLowLimit = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, (float)scanLowLimit, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode);
                vl = new Value(Value.Round(instrSwt.CalibrationProcedure.ScanLowLimit, 5));
                vl.SetSignificantNumbers(6);
                instrSwt.CalibrationProcedure.ScanLowLimit = vl.Reading;
                instrSwt.CalibrationProcedure.ScanHighLimit = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, (float)scanHighLimit, MC4Instr.InputSetupBlock.UnitCode, (Constants.function_port_modes)MC4Instr.InputSetupBlock.FunctionPortMode);
                vl = new Value(Value.Round(instrSwt.CalibrationProcedure.ScanHighLimit, 5));
                vl.SetSignificantNumbers(6);
                instrSwt.CalibrationProcedure.ScanHighLimit = vl.Reading;
                // Both directions are decoded with the device-to-model overload of
                // GetErrorCalcDirection, which throws for codes outside its four cases.
                instrSwt.CalibrationProcedure.ErrDirecnReset = GetErrorCalcDirection((Constants.switch_error_calc_directions)MC4Instr.SwitchInstrumentRange.reset_point_error_calculation);
                instrSwt.CalibrationProcedure.ErrDirecnSet = GetErrorCalcDirection((Constants.switch_error_calc_directions)MC4Instr.SwitchInstrumentRange.set_point_error_calculation);

                // The delays come back exactly as stored. A value that wrapped in the ushort cast
                // on save comes back wrapped.
                instrSwt.CalibrationProcedure.PrescanStepDelay = MC4Instr.SwitchScanRanges.prescan_step_delay;
                // Adds back the one subtracted on write. A stored 0 gives a single test cycle.
                instrSwt.CalibrationProcedure.TestRepeatCount = MC4Instr.SwitchInstrumentRange.switch_test_cycles + 1;
                instrSwt.CalibrationProcedure.FinalRampDelay = MC4Instr.SwitchScanRanges.switch_ramp_delay;

                // Any code other than 0x01 reads as manual, including codes the write side never
                // stores.
                if (MC4Instr.AcceptMethod.accept_method_code == 0x01)
                    instrSwt.CalibrationProcedure.AutoTest = true;
                else
                    instrSwt.CalibrationProcedure.AutoTest = false;
            }
            else
                throw new CommunicationException("", ComStatus.UnknownInstrument);

            return instr;
        }

        #region Part 1. Filling general procedure data.

        /// <summary>
        /// Filling general procedure data.
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="MC4Instr"></param>
        private static void GetGeneralProcedureData(ProcedureBase pb, MC4Instrument MC4Instr, DataBasket db)
        {
            // The repeat counts come back from ushort, so a negative count that wrapped on save
            // reads back as a large positive number. For example, -1 returns as 65535.
            pb.AsFoundRepeatCount = MC4Instr.DesiredCalibrationRepeats.desired_as_found_repeats;
            pb.AsLeftRepeatCount = MC4Instr.DesiredCalibrationRepeats.desired_as_left_repeats;
            pb.BeforeCalibrationNote = Conv.UTF8ToUnicode(MC4Instr.BeforeCalibrationNote);
            pb.AdjustmentNote = Conv.UTF8ToUnicode(MC4Instr.AdjustmentNote);
            pb.AfterCalibrationNote = Conv.UTF8ToUnicode(MC4Instr.AfterCalibrationNote);

            // The interval goes through uint and back to int, so even a negative period returns
            // unchanged. For example, -1 is saved as 4294967295 and cast back to -1.
            pb.CalibrationPeriod = (int)MC4Instr.PreviousCalibrationDate.calibration_interval;

            // The work order fields are held only in DriverPrivateData, not in the device record's
            // own fields.
            if (pb is ProcedureXmtr)
            {
                ((ProcedureXmtr)pb).WorkorderNumber = db.WorkOrderNumber;
                ((ProcedureXmtr)pb).WorkorderStartDate = db.WorkOrderStartDate;
                ((ProcedureXmtr)pb).WorkorderEndDate = db.WorkOrderEndDate;
            }
            else if (pb is ProcedureSwitch)
            {
                ((ProcedureSwitch)pb).WorkorderNumber = db.WorkOrderNumber;
                ((ProcedureSwitch)pb).WorkorderStartDate = db.WorkOrderStartDate;
                ((ProcedureSwitch)pb).WorkorderEndDate = db.WorkOrderEndDate;
            }
        }

        #endregion

        /// <summary>
        /// The ratio is a float division that is not rounded, unlike the other limits read in
        /// CreateInstrumentFromMC4Instr. For example, multiplier 1.1 with RejectIf 1 stores 1.1F
        /// and reads back as about 1.10000002.
        /// </summary>
        private static void GetResetErrorMultiplier(ProcedureBase pb, MC4Instrument MC4Instr)
        {
            // The multiplier is the ratio of the reset reject limit to the main reject limit. For
            // example, 2 / 1 gives 2.
            if (MC4Instr.SwitchScanRanges.separate_reset_point_limits)
                ((ProcedureSwitch)pb).ResetErrMult = MC4Instr.SwitchResetPointErrorLimits.reject_limit / MC4Instr.ErrorLimits.reject_limit;
            else
                ((ProcedureSwitch)pb).ResetErrMult = 1.0;
        }

        #endregion

        #region MC4 unit <-> CIUnit conversions

        /// <summary>
        /// Reuses a matching user-defined pressure unit on the device, or creates one in the first
        /// free slot.
        /// </summary>
        private static int GetMC4UDPressureUnitCodeByUnit(UsbPort usbPort, Constants.function_port_modes portMode, DefinedUnit UDUnit)
        {
            int unitCode;
            // An existing unit with the same name, factor and reference unit is reused. Saving the
            // same instrument twice therefore does not take a second slot.
            if (GetExistingUDPressureUnitCodeIfAvailable(usbPort, portMode, UDUnit, out unitCode))
                return unitCode;

            // The free slot is found before the unit is built. A full list throws before the
            // factor is converted.
            int i = CommHandler.GetFirstFreeUDPressureUnitIndex(usbPort);
            // Index -1 means every user pressure unit slot is in use.
            if (i == -1)
                throw new CommunicationException("User Defined Pressure Unit List, max 16 units can be used.", ComStatus.MaxNoUDPressUnitsReached);

            MC4Data.UserDefinedPressureUnit ud = GetUDPressureUnit(usbPort, portMode, UDUnit);
           
            // The code returned is whatever CreateUDPressureUnit reports for the new slot; it is
            // not computed here from the index.
            return CommHandler.CreateUDPressureUnit(usbPort, ud, i);
        }

        /// <summary>
        /// Searches the device's user pressure unit slots for one equal to UDUnit. It makes one
        /// device request for the calibrator info and one per slot.
        /// </summary>
        private static bool GetExistingUDPressureUnitCodeIfAvailable(UsbPort usbPort, Constants.function_port_modes fpm, DefinedUnit UDUnit, out int UDPressureUnitCode)
        {
            var fu = CommHandler.GetCalibratorInfo(usbPort);
            int count = fu.user_pressure_unit_factor_count;

            for (int i = 0; i < count; i++)
            {
                var ud = CommHandler.GetUDPressureUnit(usbPort, (ushort)i);
                // Code 0x40 plus the slot index identifies a user-defined pressure unit. For
                // example, slot 2 gives 0x42.
                UDPressureUnitCode = i + 0x40;

                // The stored factor is in base pressure units, so it is converted back into its
                // reference unit before being compared with the model's Factor.
                Value v0 = new Value(CommHandler.ConvertBasePressureUnitToAnyPressureUnit(usbPort, ud.factor_in_base_units, ud.reference_unit));
                // The factor is converted back and given 14 significant numbers, so that float
                // noise does not stop an exact match with the stored factor.
                v0.SetSignificantNumbers(14);
                // Names are compared with exact, case-sensitive string equality, and the factor
                // with exact double equality after the 14-significant-number step. For example, a
                // slot named "myunit" does not match a unit named "MyUnit".
                if (ud.name == UDUnit.Symbol && v0.Reading == UDUnit.Factor
                    && ud.reference_unit == UnitToMC4Unit(UDUnit.BaseUnitSymbol))
                {
                    return true;
                }
            }

            // On no match, the code is 0 and the caller creates a new unit.
            UDPressureUnitCode = 0;
            return false;
        }

        private static MC4Data.UserDefinedPressureUnit GetUDPressureUnit(UsbPort usbPort, Constants.function_port_modes portMode, DefinedUnit pressureUnit)
        {
            MC4Data.UserDefinedPressureUnit udpu = new MC4Data.UserDefinedPressureUnit();

			// UnitToMC4Unit throws for some symbols, such as "A" or "MHz". Those base units stop
			// the save instead of leaving reference_unit at its default.
			int mc4BaseUnit = UnitToMC4Unit(pressureUnit.BaseUnitSymbol);
			// An unrecognised base unit leaves reference_unit at its default. The factor is then
			// converted against that default.
			if(mc4BaseUnit != Int32.MinValue)
				udpu.reference_unit = (byte)mc4BaseUnit;

            // The caller has already limited the symbol to 20 characters.
            udpu.name = pressureUnit.Symbol;
            // The factor is given in the chosen reference unit, converted to base pressure units
            // and narrowed to float. GetExistingUDPressureUnitCodeIfAvailable reverses this
            // conversion when it looks for a match.
            udpu.factor_in_base_units = (float)CommHandler.ConvertAnyPressureUnitToBasePressureUnit(usbPort, pressureUnit.Factor, udpu.reference_unit);

            return udpu;
        }

        /// <summary>
        /// Model-to-device direction. GetIOSetupFromIOBlock calls it only for pressure blocks whose
        /// method is Read.
        /// </summary>
        private static MC4Data.Constants.pressure_types GetMC4PressureTypeFromPressureType(PressureTypes pt)
        {
            switch (pt)
            {
                case PressureTypes.Absolute:
                    return MC4Data.Constants.pressure_types.PT_ABSOLUTE;
                case PressureTypes.Differential:
                    return MC4Data.Constants.pressure_types.PT_DIFFERENTIAL;
                case PressureTypes.Gauge:
                    return MC4Data.Constants.pressure_types.PT_GAUGE;
                // Not_in_Use has no device code. Only read pressure blocks call this.
                case PressureTypes.Not_in_Use:
                    throw new CommunicationException(pt.ToString(), ComStatus.UnknownPressureType);
                default:
                    throw new CommunicationException(pt.ToString(), ComStatus.UnknownPressureType);
            }
        }

        /// <summary>
        /// Device-to-model direction. The read path calls it only when the pressure block's method
        /// is not Gen.
        /// </summary>
        private static PressureTypes GetPressureTypeFromMC4PressureType(MC4Data.Constants.pressure_types pt)
        {
            switch (pt)
            {
                case MC4Data.Constants.pressure_types.PT_ABSOLUTE:
                    return PressureTypes.Absolute;
                case MC4Data.Constants.pressure_types.PT_DIFFERENTIAL:
                    return PressureTypes.Differential;
                case MC4Data.Constants.pressure_types.PT_GAUGE:
                    return PressureTypes.Gauge;
                // PT_MAX is read as Not_in_Use rather than rejected.
                case MC4Data.Constants.pressure_types.PT_MAX:
                    return PressureTypes.Not_in_Use;
                default:
                    throw new CommunicationException(pt.ToString(), ComStatus.UnknownPressureType);
            }
        }

        private static void GetErrorTypeFromMC4ErrorType(MC4Data.Constants.error_calc_methods ecm, out ProcedureBase.ErrorTypes et, out ProcedureBase.ErrorCalcSides es, bool isSwitch)
        {
            // Both out values get their defaults first, so every path that returns without
            // throwing has assigned them.
            et = default(ProcedureBase.ErrorTypes);
            es = default(ProcedureBase.ErrorCalcSides);

            // For switches, only the absolute input-side method is valid.
            if (isSwitch)
            {
                if (ecm == MC4Data.Constants.error_calc_methods.EC_INPUT_ABSOLUTE)
                {
                    et = ProcedureBase.ErrorTypes.Absolute;
                    es = ProcedureBase.ErrorCalcSides.Input;
                    return;
                }
                // Any other code for a switch throws UnknownErrorType. A switch record written
                // with another method cannot be read back.
                throw new CommunicationException(ecm.ToString(), ComStatus.UnknownErrorType);
            }

            // EC_MAX and EC_INPUT_PERCENTAGE leave the default type and side. Any code not listed
            // is handled the same way.
            switch (ecm)
            {
                case MC4Data.Constants.error_calc_methods.EC_INPUT_ABSOLUTE:
                    et = ProcedureBase.ErrorTypes.Absolute;
                    es = ProcedureBase.ErrorCalcSides.Input;
                    break;
                case MC4Data.Constants.error_calc_methods.EC_OUTPUT_ABSOLUTE:
                    et = ProcedureBase.ErrorTypes.Absolute;
                    es = ProcedureBase.ErrorCalcSides.Output;
                    break;
                case MC4Data.Constants.error_calc_methods.EC_OUTPUT_PERCENTAGE:
                    et = ProcedureBase.ErrorTypes.Relative;
                    es = ProcedureBase.ErrorCalcSides.Output;
                    break;
                case MC4Data.Constants.error_calc_methods.EC_OUTPUT_READING_PERC:
                    et = ProcedureBase.ErrorTypes.RelativeToOutput;
                    es = ProcedureBase.ErrorCalcSides.Output;
                    break;
                // EC_NO_ERROR_CALC is rejected for transmitters too. EC_INPUT_PERCENTAGE, by
                // contrast, passes and leaves the defaults.
                case MC4Data.Constants.error_calc_methods.EC_NO_ERROR_CALC:
                    throw new CommunicationException(ecm.ToString(), ComStatus.UnknownErrorType);
                case MC4Data.Constants.error_calc_methods.EC_MAX:
                case MC4Data.Constants.error_calc_methods.EC_INPUT_PERCENTAGE:
                    break;
            }
        }

        /// <summary>
        /// Inverse of GetErrorTypeFromMC4ErrorType. For example, Relative with Output gives
        /// EC_OUTPUT_PERCENTAGE, while Relative with Input throws UnknownErrorCalcSide. No model
        /// pair produces EC_INPUT_PERCENTAGE.
        /// </summary>
        private static MC4Data.Constants.error_calc_methods GetMC4ErrorTypeFromErrorType(UsbPort usbPort, BxCommonInterface.ProcedureBase.ErrorTypes et, BxCommonInterface.ProcedureBase.ErrorCalcSides es, bool isSwitch)
        {
            if (isSwitch)
            {
                if (et == BxCommonInterface.ProcedureBase.ErrorTypes.Absolute && es == BxCommonInterface.ProcedureBase.ErrorCalcSides.Input)
                {
                    return MC4Data.Constants.error_calc_methods.EC_INPUT_ABSOLUTE;
                }
                throw new CommunicationException(et.ToString(), ComStatus.UnknownErrorType);
            }

            if (et == BxCommonInterface.ProcedureBase.ErrorTypes.Absolute)
            {
                if (es == BxCommonInterface.ProcedureBase.ErrorCalcSides.Input)
                {
                    return MC4Data.Constants.error_calc_methods.EC_INPUT_ABSOLUTE;
                }
                else if (es == BxCommonInterface.ProcedureBase.ErrorCalcSides.Output)
                {
                    return MC4Data.Constants.error_calc_methods.EC_OUTPUT_ABSOLUTE;
                }
                throw new CommunicationException(es.ToString(), ComStatus.UnknownErrorCalcSide);
            }
            else if (et == BxCommonInterface.ProcedureBase.ErrorTypes.Relative)
            {
                if (es == BxCommonInterface.ProcedureBase.ErrorCalcSides.Output)
                {
                    return MC4Data.Constants.error_calc_methods.EC_OUTPUT_PERCENTAGE;
                }
                throw new CommunicationException(es.ToString(), ComStatus.UnknownErrorCalcSide);
            }
            else if (et == BxCommonInterface.ProcedureBase.ErrorTypes.RelativeToOutput)
            {
                // RelativeToOutput needs device capability level 7 or higher.
                if (CommHandler.GetCalibratorInfo(usbPort).communication_capabilities1 < 7)
                    throw new CommunicationException("", ComStatus.NotSuchErrorType2);

                // The capability query runs before the side test. A device below level 7 therefore
                // reports NotSuchErrorType2 even when the side is also wrong.
                if (es == BxCommonInterface.ProcedureBase.ErrorCalcSides.Output)
                {
                    return MC4Data.Constants.error_calc_methods.EC_OUTPUT_READING_PERC;
                }
                throw new CommunicationException(es.ToString(), ComStatus.UnknownErrorCalcSide);
            }
            else
                throw new CommunicationException(et.ToString(), ComStatus.UnknownErrorType);
        }

        /// <summary>
        /// A calibration method is stored as two device fields: accept method (manual or automatic)
        /// and advancement (free or supervised). This rebuilds the single model value from both.
        /// </summary>
        private static ProcedureXmtr.CalibrationMethods GetCalibrationMethodFromMC4Data(MC4Data.Constants.calibration_methods cm, MC4Data.Constants.advancement_methods am)
        {
            // Worked example: CM_AUTOMATIC with AM_FREE gives AutomaticFree. This is the pair that
            // the two methods below write for AutomaticFree, so every listed method reads back as
            // itself.
            if (cm == MC4Data.Constants.calibration_methods.CM_MANUAL)
            {
                if (am == MC4Data.Constants.advancement_methods.AM_FREE)
                {
                    return ProcedureXmtr.CalibrationMethods.ManualFree;
                }
                else if (am == MC4Data.Constants.advancement_methods.AM_SUPERVICED)
                {
                    return ProcedureXmtr.CalibrationMethods.ManualSupervised;
                }
                throw new CommunicationException(am.ToString(), ComStatus.UnsupportedAdvancementMethod);
            }
            else if (cm == MC4Data.Constants.calibration_methods.CM_AUTOMATIC)
            {
                if (am == MC4Data.Constants.advancement_methods.AM_FREE)
                {
                    return ProcedureXmtr.CalibrationMethods.AutomaticFree;
                }
                else if (am == MC4Data.Constants.advancement_methods.AM_SUPERVICED)
                {
                    return ProcedureXmtr.CalibrationMethods.AutomaticSupervised;
                }
                throw new CommunicationException(am.ToString(), ComStatus.UnsupportedAdvancementMethod);
            }
            throw new CommunicationException(cm.ToString(), ComStatus.UnsupportedAcceptMethod);
        }

        /// <summary>
        /// Gives the manual or automatic half of a calibration method.
        /// GetAdvancementMethodFromCalibrationMethod gives the free or supervised half.
        /// </summary>
        private static MC4Data.Constants.calibration_methods GetPointAcceptMethodFromCalibrationMethod(ProcedureXmtr.CalibrationMethods cm)
        {
            switch (cm)
            {
                case ProcedureXmtr.CalibrationMethods.AutomaticFree:
                case ProcedureXmtr.CalibrationMethods.AutomaticSupervised:
                    return MC4Data.Constants.calibration_methods.CM_AUTOMATIC;
                case ProcedureXmtr.CalibrationMethods.ManualFree:
                case ProcedureXmtr.CalibrationMethods.ManualSupervised:
                    return MC4Data.Constants.calibration_methods.CM_MANUAL;
            }
            throw new CommunicationException(cm.ToString(), ComStatus.UnknownCalibrationMethod);
        }

        private static MC4Data.Constants.advancement_methods GetAdvancementMethodFromCalibrationMethod(ProcedureXmtr.CalibrationMethods cm)
        {
            switch (cm)
            {
                case ProcedureXmtr.CalibrationMethods.AutomaticFree:
                case ProcedureXmtr.CalibrationMethods.ManualFree:
                    return MC4Data.Constants.advancement_methods.AM_FREE;
                case ProcedureXmtr.CalibrationMethods.AutomaticSupervised:
                case ProcedureXmtr.CalibrationMethods.ManualSupervised:
                    return MC4Data.Constants.advancement_methods.AM_SUPERVICED;
            }
            throw new CommunicationException(cm.ToString(), ComStatus.UnknownCalibrationMethod);
        }

        /// <summary>
        /// Device-to-model scale mapping, used on read. Only the two listed codes are accepted.
        /// </summary>
        private static TemperatureScales GetTemperatureScale(MC4Data.Constants.temperature_scales ts)
        {
            switch (ts)
            {
                case MC4Data.Constants.temperature_scales.TS_ITS90:
                    return TemperatureScales.ITS90;
                case MC4Data.Constants.temperature_scales.TS_IPTS68:
                    return TemperatureScales.IPTS68;
                default:
                    throw new CommunicationException(ts.ToString(), ComStatus.UnknownTemperatureScale);
            }
        }

        /// <summary>
        /// Model-to-device overload. C# picks it when the argument is a TemperatureScales value, as
        /// on the write side. Missing and any other value throw.
        /// </summary>
        private static MC4Data.Constants.temperature_scales GetTemperatureScale(TemperatureScales ts)
        {
            switch (ts)
            {
                case TemperatureScales.ITS90:
                    return MC4Data.Constants.temperature_scales.TS_ITS90;
                case TemperatureScales.IPTS68:
                    return MC4Data.Constants.temperature_scales.TS_IPTS68;
            }
            throw new CommunicationException(ts.ToString(), ComStatus.UnknownTemperatureScale);
        }

        /// <summary>
        /// Model-to-device direction of the switch error directions. Unknown throws in the same way
        /// as an unlisted value.
        /// </summary>
        private static MC4Data.Constants.switch_error_calc_directions GetErrorCalcDirection(BxCommonInterface.ProcedureSwitch.ErrorDirections ed)
        {
            switch (ed)
            {
                case ProcedureSwitch.ErrorDirections.DownScanDisabled:
                    return MC4Data.Constants.switch_error_calc_directions.SECD_INTERNAL_DOWN_DISABLED_BIT;
                case ProcedureSwitch.ErrorDirections.UpScanDisabled:
                    return MC4Data.Constants.switch_error_calc_directions.SECD_INTERNAL_UP_DISABLED_BIT;
                case ProcedureSwitch.ErrorDirections.NoErrorScan:
                    return MC4Data.Constants.switch_error_calc_directions.SECD_NONE_ENABLED;
                case ProcedureSwitch.ErrorDirections.BiDirectional:
                    return MC4Data.Constants.switch_error_calc_directions.SECD_UP_AND_DOWN_ENABLED;
                case ProcedureSwitch.ErrorDirections.Unknown:
                    throw new CommunicationException(ed.ToString(), ComStatus.UnknownSwitchErrorCalcDirection);
            }
            throw new CommunicationException(ed.ToString(), ComStatus.UnknownSwitchErrorCalcDirection);
        }

        /// <summary>
        /// Device-to-model direction. Its four cases are the reverse of the overload above, so
        /// every direction that saves also reads back as itself.
        /// </summary>
        private static ProcedureSwitch.ErrorDirections GetErrorCalcDirection(MC4Data.Constants.switch_error_calc_directions secd)
        {
            switch (secd)
            {
                case MC4Data.Constants.switch_error_calc_directions.SECD_NONE_ENABLED:
                    return ProcedureSwitch.ErrorDirections.NoErrorScan;
                case MC4Data.Constants.switch_error_calc_directions.SECD_UP_AND_DOWN_ENABLED:
                    return ProcedureSwitch.ErrorDirections.BiDirectional;
                case MC4Data.Constants.switch_error_calc_directions.SECD_INTERNAL_UP_DISABLED_BIT:
                    return ProcedureSwitch.ErrorDirections.UpScanDisabled;
                case MC4Data.Constants.switch_error_calc_directions.SECD_INTERNAL_DOWN_DISABLED_BIT:
                    return ProcedureSwitch.ErrorDirections.DownScanDisabled;
            }
            throw new CommunicationException(secd.ToString(), ComStatus.UnknownSwitchErrorCalcDirection);
        }

        /// <summary>
        /// Ascending variants map to the same codes as plain ones. The ascending property is
        /// carried by database flag bit 0x80 instead. Default has no code.
        /// </summary>
        private static MC4Data.Constants.error_graph_scalings GetErrorGraphScaling(BxCommonInterface.ErrorGraphScalings errorGraphScaling)
        {
            // Transmitters pass the full value here. Switches pass the value with the Ascending
            // flag removed first.
            switch (errorGraphScaling)
            {
                case BxCommonInterface.ErrorGraphScalings.Default:
                    throw new CommunicationException(errorGraphScaling.ToString(), ComStatus.UnsupportedScaling);
                case BxCommonInterface.ErrorGraphScalings.E0p5Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_HALF;
                case BxCommonInterface.ErrorGraphScalings.E0p25Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_QUATER;
                case BxCommonInterface.ErrorGraphScalings.E1Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1;
                case BxCommonInterface.ErrorGraphScalings.E10Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_10;
                case BxCommonInterface.ErrorGraphScalings.E1p5Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1p5;
                case BxCommonInterface.ErrorGraphScalings.E2Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_2;
                case BxCommonInterface.ErrorGraphScalings.E4Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_4;
                case BxCommonInterface.ErrorGraphScalings.E5Percent:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_5;
                // For example, E0p25PercentAscending gives the same code as E0p25Percent.
                case BxCommonInterface.ErrorGraphScalings.E0p25PercentAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_QUATER;
                case BxCommonInterface.ErrorGraphScalings.E0p5PercentAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_HALF;
                case BxCommonInterface.ErrorGraphScalings.E10PercentAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_10;
                case BxCommonInterface.ErrorGraphScalings.E1PercentAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1;
                case BxCommonInterface.ErrorGraphScalings.E1p5PercentAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1p5;
                case BxCommonInterface.ErrorGraphScalings.E2PercentAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_2;
                case BxCommonInterface.ErrorGraphScalings.E4PercenrAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_4;
                case BxCommonInterface.ErrorGraphScalings.E5PercentAscending:
                    return MC4Data.Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_5;
                default:
                    throw new CommunicationException(errorGraphScaling.ToString(), ComStatus.UnsupportedScaling);
            }
        }

        #endregion

        #region Sensor mappings

        /// <summary>
        /// Gets the sensor code by name or communicates new sensor.
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns>Sensor code 0 = sensor not support</returns>
        private static byte GetMC4SensorCodeBySensor(UsbPort usbPort, BxCommonInterface.Sensor sensor)
        {
            // Callendar–Van Dusen sensors are matched against the device by their coefficients.
            // Other sensors are matched by their name through the Sensors table.
            if (sensor is CallendarVanDusenDefinedSensor)
            {
                // Check whether sensor defined alreadu exists on device
                foreach (MC4Data.Sensor s in CommHandler.GetSensors(usbPort))
                {
                    // Only CvD sensors must be compared, otherwise too long time is required to compare sensor settings.
                    if (s.Type == MC4Data.Sensor.Types.RTD_CVD)
                    {
                        // Each device CvD sensor is read and rebuilt into a model sensor so that
                        // Equals on the model type can compare them. A device sensor that
                        // GetCVDSensor cannot rebuild throws out of this loop.
                        var devSensor = GetCVDSensor(CommHandler.GetCvDSensor(usbPort, s.Code), s.Name);
                        if (devSensor.Equals((CallendarVanDusenDefinedSensor)sensor))
                            return s.Code;
                    }
                }
                // No equal sensor was found, so a new one is created. The returned code is
                // narrowed to a byte.
                var cvdSensor = GetCVDSensor(sensor as CallendarVanDusenDefinedSensor);
                // The symbol is passed as the new sensor's name on the device.
                return (byte)CommHandler.CreateCvDSensor(usbPort, cvdSensor, sensor.Symbol);
            }
            else
            {
                // The name is mapped through the fixed Sensors table, and the code is returned
                // only if the device lists a sensor with that code.
                byte sensorCode = new Sensors().GetSensorCodeByName(sensor.Symbol);
                foreach(MC4Data.Sensor s in CommHandler.GetSensors(usbPort))
                {
                    if(s.Code == sensorCode)
                        return sensorCode;
                }
                // The caller treats 0 as unsupported and throws.
                return 0; // sensor not support
            }
        }

        private static BxCommonInterface.Sensor GetSensorByMC4SensorCode(UsbPort usbPort, byte code)
        {
            // Codes below 128 are standard sensors named from a fixed table. Codes from 128 are
            // user CvD sensors held on the device.
            if (code < 128)
            {
                // Standard codes are named without asking the device. A code the device does not
                // have still gives a Sensor.
                return new BxCommonInterface.Sensor(new Sensors().GetSensorNameByCode((int)code));
            }
            else
            {
                foreach (MC4Data.Sensor s in CommHandler.GetSensors(usbPort))
                {
                    if (s.Code >= 128 && s.Code == code)
                    {
                        // The UTF-8 name from the device is converted before it becomes the symbol
                        // of the rebuilt sensor.
                        string name = Conv.UTF8ToUnicode(s.Name);
                        CallendarVanDusenDefinedSensor cvd;
                        try
                        {
                            cvd = GetCVDSensor(CommHandler.GetCvDSensor(usbPort, s.Code), name);
                        }
                        catch (Exception) // Sensor consists something that custommer does not need that we are able to show.
                        {
                            // Any failure while reading or rebuilding the sensor, including
                            // NotSupportedException from ConvertSensorResolution, becomes
                            // UnknownSensor carrying the sensor's name.
                            throw new CommunicationException(name, ComStatus.UnknownSensor); // Throwin forward.
                        }
                        return cvd;
                    }
                }
            }
            // A user code not present on the device gives null.
            return null; // Sensor not supported
        }

        /// <summary>
        /// Rebuilds R0, A, B and C from the device polynomials, which store each coefficient
        /// multiplied by R0. For example, a stored A·R0 of 0.39083 with R0 100 gives A 0.0039083.
        /// </summary>
        private static unsafe CallendarVanDusenDefinedSensor GetCVDSensor(MC4Data.CvDSensor cvdSensor, string symbol)
        {
            // The model sensor is created with the given symbol, then filled from whichever
            // subrange layout the device holds.
            var cvds = new CallendarVanDusenDefinedSensor(symbol);

            if (cvdSensor.subrange_count == 0)
                throw new CommunicationException(symbol, ComStatus.UnknownSensor);

            // One subrange holds only the degree-3 polynomial above zero, laid out as [B·R0, A·R0,
            // R0], so C is 0.
            if (cvdSensor.subrange_count == 1)
            {
                if (cvdSensor.poly_above_zero.calculation_formula != 0x00)
                {
                    throw new CommunicationException(symbol, ComStatus.UnknownSensor);
                }

                if (cvdSensor.poly_above_zero.polynomial_degree != 3)
                {
                    throw new CommunicationException(symbol, ComStatus.UnknownSensor);
                }

                cvds.R0 = cvdSensor.poly_above_zero.calculation_poly_factor_array[2];
                cvds.A = cvdSensor.poly_above_zero.calculation_poly_factor_array[1] / cvds.R0;
                cvds.B = cvdSensor.poly_above_zero.calculation_poly_factor_array[0] / cvds.R0;
                cvds.C = 0;
                // The limits come from the first and last entries of sensor_signal_range, which
                // has two entries in this layout.
                cvds.LowLimit = cvdSensor.sensor_signal_range[0];
                cvds.HighLimit = cvdSensor.sensor_signal_range[1];
                cvds.Resolution = ConvertSensorResolution(cvdSensor.display_resolution);
            }
            else if (cvdSensor.subrange_count == 2)
            {
                // With two subranges only the below-zero polynomial is read, because its five
                // coefficients hold R0, A, B and C. The above-zero polynomial is not checked.
                if (cvdSensor.poly_below_zero.calculation_formula != 0x00)
                {
                    throw new CommunicationException(symbol, ComStatus.UnknownSensor);
                }

                if (cvdSensor.poly_below_zero.polynomial_degree != 5)
                {
                    throw new CommunicationException(symbol, ComStatus.UnknownSensor);
                }

                cvds.R0 = cvdSensor.poly_below_zero.calculation_poly_factor_array[4];
                cvds.A = cvdSensor.poly_below_zero.calculation_poly_factor_array[3] / cvds.R0;
                cvds.B = cvdSensor.poly_below_zero.calculation_poly_factor_array[2] / cvds.R0;
                // Index 0 holds C·R0. Index 1 holds −100·C·R0 and is not needed to recover C. For
                // example, with R0 100, a stored index 0 of −4e-10 gives C −4e-12.
                cvds.C = cvdSensor.poly_below_zero.calculation_poly_factor_array[0] / cvds.R0;
                cvds.LowLimit = cvdSensor.sensor_signal_range[0];
                // The high limit is the third entry. The second entry is the 0 split point written
                // by the model-to-device GetCVDSensor.
                cvds.HighLimit = cvdSensor.sensor_signal_range[2];
                cvds.Resolution = ConvertSensorResolution(cvdSensor.display_resolution);
            }
            else
                throw new CommunicationException(symbol, ComStatus.UnknownSensor);

            return cvds;
        }

        /// <summary>
        /// Unlisted codes throw NotSupportedException. GetSensorByMC4SensorCode turns that into
        /// UnknownSensor.
        /// </summary>
        private static ValueResolution ConvertSensorResolution(MC4Data.Constants.sensor_display_resolutions sensor_display_resolutions)
        {
            switch (sensor_display_resolutions)
            {
                case MC4Data.Constants.sensor_display_resolutions.SDR_10: return ValueResolution.Percent_10;
                case MC4Data.Constants.sensor_display_resolutions.SDR_1: return ValueResolution.Percent_1;
                case MC4Data.Constants.sensor_display_resolutions.SDR_0p1: return ValueResolution.Percent_0p1;
                case MC4Data.Constants.sensor_display_resolutions.SDR_0p01: return ValueResolution.Percent_0p01;
                case MC4Data.Constants.sensor_display_resolutions.SDR_0p001: return ValueResolution.Percent_0p001;
                case MC4Data.Constants.sensor_display_resolutions.SDR_0p0001: return ValueResolution.Percent_0p0001;
                case MC4Data.Constants.sensor_display_resolutions.SDR_0p00001: return ValueResolution.Percent_0p00001;
                case MC4Data.Constants.sensor_display_resolutions.SDR_0p000001: return ValueResolution.Percent_0p000001;
                default: throw new NotSupportedException("sensor_display_resolutions");
            }
        }

        /// <summary>
        /// Device error resolution codes: a positive n means 10^-n percent, and -1, -2, -3 mean 1,
        /// 10 and 100 percent. For example, 3 gives 0.001. Code 0 has no mapping.
        /// </summary>
        private static ValueResolution ConvertMC4ResolutionToCIResolution(sbyte error_display_resolutions)
        {
            switch (error_display_resolutions)
            {
                case -3: return ValueResolution.Percent_100;
                case -2: return ValueResolution.Percent_10;
                case -1: return ValueResolution.Percent_1;
                case 1: return ValueResolution.Percent_0p1;
                case 2: return ValueResolution.Percent_0p01;
                case 3: return ValueResolution.Percent_0p001;
                case 4: return ValueResolution.Percent_0p0001;
                case 5: return ValueResolution.Percent_0p00001;
                case 6: return ValueResolution.Percent_0p000001;
                default: throw new NotSupportedException("error_display_resolutions");
            }
        }

        /// <summary>
        /// Exact inverse of ConvertMC4ResolutionToCIResolution: each listed resolution maps to the
        /// code that reads back as the same resolution. For example, Percent_0p000001 gives 6 and
        /// Percent_100 gives -3.
        /// </summary>
        private static sbyte ConvertCIResolutionToMC4Resolution(ValueResolution error_display_resolutions)
        {
            switch (error_display_resolutions)
            {
                case ValueResolution.Percent_100: return -3;
                case ValueResolution.Percent_10: return -2;
                case ValueResolution.Percent_1: return -1;
                case ValueResolution.Percent_0p1: return 1;
                case ValueResolution.Percent_0p01: return 2;
                case ValueResolution.Percent_0p001: return 3;
                case ValueResolution.Percent_0p0001: return 4;
                case ValueResolution.Percent_0p00001: return 5;
                case ValueResolution.Percent_0p000001: return 6;
                default: throw new NotSupportedException("error_display_resolutions");
            }
        }

        /// <summary>
        /// Builds the device form of a CvD sensor. A negative low limit needs a second subrange
        /// below zero, where the C term applies.
        /// </summary>
        private static unsafe MC4Data.CvDSensor GetCVDSensor(CallendarVanDusenDefinedSensor cvds)
        {
            MC4Data.CvDSensor cvdSensor = new MC4Data.CvDSensor();

            // A low limit of exactly 0 takes the one-subrange path.
            if (cvds.LowLimit < 0)
            {
                cvdSensor.sensor_signal_range = new float[3];
                cvdSensor.sensor_signal_range[0] = (float)cvds.LowLimit;
                cvdSensor.sensor_signal_range[1] = 0;
                cvdSensor.sensor_signal_range[2] = (float)cvds.HighLimit;
                cvdSensor.electrical_range = new float[3];
                // Resistance from the Callendar–Van Dusen equation R0(1 + At + Bt² + C(t−100)t³).
                // The C term applies only below 0 °C.
                cvdSensor.electrical_range[0] = (float)(cvds.R0 * (1 + cvds.A * cvds.LowLimit + cvds.B * Math.Pow(cvds.LowLimit, 2) + cvds.C * (cvds.LowLimit - 100) * Math.Pow(cvds.LowLimit, 3)));
                // The split point is 0 °C, where the resistance equals R0.
                cvdSensor.electrical_range[1] = (float)cvds.R0;
                // The upper end lies above zero, so the C term is left out.
                cvdSensor.electrical_range[2] = (float)(cvds.R0 * (1 + cvds.A * cvds.HighLimit + cvds.B * Math.Pow(cvds.HighLimit, 2)));
                // The subrange count is the first thing the device-to-model GetCVDSensor checks
                // when choosing its layout.
                cvdSensor.subrange_count = 2;
                // sensor_mode and the pointer values below are fixed constants. The
                // device-to-model GetCVDSensor does not read them back.
                cvdSensor.sensor_mode = 0xD8;
                cvdSensor.display_resolution = ConvertResolution(cvds.Resolution);

                // Coefficients are stored from the highest power down. Expanding R0·(1 + A·t +
                // B·t² + C·(t−100)·t³) gives [R0·C, −100·R0·C, R0·B, R0·A, R0]. polynomial_degree
                // is set to the number of values written: 5 here and 3 above zero.
                cvdSensor.poly_below_zero.calculation_formula = 0x00;
                cvdSensor.poly_below_zero.polynomial_degree = 5;
                cvdSensor.poly_below_zero.solve_accuracy_class = 1;
                cvdSensor.poly_below_zero.calculation_poly_factor_array[0] = (double)(cvds.R0 * cvds.C);
                cvdSensor.poly_below_zero.calculation_poly_factor_array[1] = (double)(cvds.R0 * (-100 * cvds.C));
                cvdSensor.poly_below_zero.calculation_poly_factor_array[2] = (double)(cvds.R0 * cvds.B);
                cvdSensor.poly_below_zero.calculation_poly_factor_array[3] = (double)(cvds.R0 * cvds.A);
                cvdSensor.poly_below_zero.calculation_poly_factor_array[4] = (double)cvds.R0;
                // The above-zero polynomial is also written in the two-subrange layout, with the
                // same three values as in the one-subrange case.
                cvdSensor.poly_above_zero.calculation_formula = 0x00;
                cvdSensor.poly_above_zero.polynomial_degree = 3;
                cvdSensor.poly_above_zero.solve_accuracy_class = 1;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[0] = (double)(cvds.R0 * cvds.B);
                cvdSensor.poly_above_zero.calculation_poly_factor_array[1] = (double)(cvds.R0 * cvds.A);
                cvdSensor.poly_above_zero.calculation_poly_factor_array[2] = (double)cvds.R0;
                cvdSensor.to_electrical_calc_data_pointer_array = new ushort[] {0x0040, 0x0024};
                cvdSensor.p_sensor_signal_limits_subranges_array = 0x000C;
                cvdSensor.p_electrical_limits_subranges_array = 0x0018;
            }
            else
            {
                cvdSensor.sensor_signal_range = new float[2];
                cvdSensor.sensor_signal_range[0] = (float)cvds.LowLimit;
                cvdSensor.sensor_signal_range[1] = (float)cvds.HighLimit;
                cvdSensor.electrical_range = new float[2];
                // At a LowLimit of 0, the A, B and C terms all vanish and the value is R0.
                cvdSensor.electrical_range[0] = (float)(cvds.R0 * (1 + cvds.A * cvds.LowLimit + cvds.B * Math.Pow(cvds.LowLimit, 2) + cvds.C * (cvds.LowLimit - 100) * Math.Pow(cvds.LowLimit, 3)));
                // Worked example: R0 100, A 0.0039083, B −5.775e-7 and HighLimit 100 give 100 × (1
                // + 0.39083 − 0.005775) = 138.5055 for the upper end.
                cvdSensor.electrical_range[1] = (float)(cvds.R0 * (1 + cvds.A * cvds.HighLimit + cvds.B * Math.Pow(cvds.HighLimit, 2)));
                cvdSensor.subrange_count = 1;
                cvdSensor.sensor_mode = 0xD8;
                cvdSensor.display_resolution = ConvertResolution(cvds.Resolution);

                cvdSensor.poly_above_zero.calculation_formula = 0x00;
                cvdSensor.poly_above_zero.polynomial_degree = 3;
                cvdSensor.poly_above_zero.solve_accuracy_class = 1;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[0] = (double)(cvds.R0 * cvds.B);
                cvdSensor.poly_above_zero.calculation_poly_factor_array[1] = (double)(cvds.R0 * cvds.A);
                cvdSensor.poly_above_zero.calculation_poly_factor_array[2] = (double)cvds.R0;
                cvdSensor.to_electrical_calc_data_pointer_array = new ushort[] {0x0018};
                cvdSensor.p_sensor_signal_limits_subranges_array = 0x0008;
                cvdSensor.p_electrical_limits_subranges_array = 0x0010;
            }

            return cvdSensor;
        }

        /// <summary>
        /// Used on save for CvD sensor display resolution. It covers the same eight resolutions as
        /// ConvertSensorResolution, so those values survive a save and load. Percent_100 is not in
        /// this table.
        /// </summary>
        private static MC4Data.Constants.sensor_display_resolutions ConvertResolution(BxCommonInterface.ValueResolution valueResolution)
        {
            switch (valueResolution)
            {
                case BxCommonInterface.ValueResolution.Percent_10: return MC4Data.Constants.sensor_display_resolutions.SDR_10;
                case BxCommonInterface.ValueResolution.Percent_1: return MC4Data.Constants.sensor_display_resolutions.SDR_1;
                case BxCommonInterface.ValueResolution.Percent_0p1: return MC4Data.Constants.sensor_display_resolutions.SDR_0p1;
                case BxCommonInterface.ValueResolution.Percent_0p01: return MC4Data.Constants.sensor_display_resolutions.SDR_0p01;
                case BxCommonInterface.ValueResolution.Percent_0p001: return MC4Data.Constants.sensor_display_resolutions.SDR_0p001;
                case BxCommonInterface.ValueResolution.Percent_0p0001: return MC4Data.Constants.sensor_display_resolutions.SDR_0p0001;
                case BxCommonInterface.ValueResolution.Percent_0p00001: return MC4Data.Constants.sensor_display_resolutions.SDR_0p00001;
                case BxCommonInterface.ValueResolution.Percent_0p000001: return MC4Data.Constants.sensor_display_resolutions.SDR_0p000001;
                default: throw new NotSupportedException("valueResolution");
            }
        }

        #endregion

        #region Unit mappings

        // Please see BX_measurement_unit_data_base.doc for unit mappings.
        private static int UnitToMC4Unit(string sUnit)
        {
            // Symbols match with exact, case-sensitive text. Unrecognised text returns
            // Int32.MinValue, so the caller stores the unit as text, while a few recognised
            // symbols throw instead. Codes from different families overlap, as the notes beside mV
            // and mA show, so a code has meaning only together with its port mode.
            switch (sUnit)
            {
                case "Undefined":
                    throw new CommunicationException(sUnit, ComStatus.UnknownUnit);				// No constant value (MC4)	
                case "mV":
                    return (int)MC4Data.Constants.voltage_units.V_UNIT_mV;					// 1
                case "V":
                    return (int)MC4Data.Constants.voltage_units.V_UNIT_V;					// 2
                case "mA":
                    return (int)MC4Data.Constants.current_units.C_UNIT_mA;					// 1
                case "A":
                    throw new CommunicationException(sUnit, ComStatus.UnknownUnit);				// No constants value (MC4)	
                case "Hz":
                    return (int)MC4Data.Constants.frequency_units.FQ_UNIT_Hz;					// 0
                case "kHz":
                    return (int)MC4Data.Constants.frequency_units.FQ_UNIT_kHz;				// 1
                case "MHz":
                    throw new CommunicationException(sUnit, ComStatus.UnknownUnit);				// No constants value (MC4)	
                case "1/Hz (s)":
                    return (int)MC4Data.Constants.frequency_units.FQ_UNIT_1_per_Hz;			// 4
                case "1/kHz (ms)":
                    return (int)MC4Data.Constants.frequency_units.FQ_UNIT_1_per_kHz;			// 5
                case "1/MHz (µs)":
                    return (int)MC4Data.Constants.frequency_units.FQ_UNIT_1_per_MHz;			// 6
                case "cph":
                    return (int)MC4Data.Constants.frequency_units.FQ_UNIT_cph;				// 2
                case "cpm":
                    return (int)MC4Data.Constants.frequency_units.FQ_UNIT_cpm;				// 3
                case "ohm":
                    return (int)MC4Data.Constants.resistance_units.R_UNIT_Ohm;				// 0
                case "V (AC)":
                    throw new CommunicationException(sUnit, ComStatus.UnknownUnit);				//no constant value (MC4)
                case "µV":
                    return (int)MC4Data.Constants.voltage_units.V_UNIT_uV;					// 0
                case "µA":
                    return (int)MC4Data.Constants.current_units.C_UNIT_uA;					// 0
                case "kohm":
                    return (int)MC4Data.Constants.resistance_units.R_UNIT_kOhm;				// 1
                case "psi":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_psi;					// 7
                case "Pa":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_Pa;					// 0
                case "kPa":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_kPa;					// 3
                case "MPa":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_MPa;					// 5
                case "mbar":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mbar;					// 2
                case "bar":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_bar;					// 4
                case "mmH2O":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mmH2O;				// 13
                case "mH2O":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mH2O;					// 15
                case "mmHg":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mmHg;					// 18
                case "iwc":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_iwc;					// 16
                case "at":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_at;					// 12
                case "kgf/cm²":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_kgf_per_cm2;			// 10
                case "inHg":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_inHg;					// 21
                case "inH2O":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_inH2O;					// 39
                case "ftH2O":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_ftH2O;					// 17
                case "hPa":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_hPa;					// 1
                case "kgf/m²":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_kgf_per_m2;			// 9
                case "gf/cm²":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_gf_per_cm2;			// 8
                case "kp/cm²":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_kp_per_cm2;			// 11
                case "torr":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_torr;					// 31
                case "atm":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_atm;					// 32
                case "inHg@0°C":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_inHg_at_0_deg_C;		// 23
                case "mmHg@0°C":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mmHg_at_0_deg_C;		// 22
                case "cmHg":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_cmHg;					// 19
                case "mHg":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mHg;					// 20
                case "cmH2O":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_cmH2O;				// 14
                case "mmH2O@68°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mmH2O_at_68_deg_F;		// 28
                case "inH2O@68°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_inH2O_at_68_deg_F;		// 29
                case "ftH2O@68°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_ftH2O_at_68_deg_F;		// 30
                case "mmH2O@4°C":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mmH2O_at_4_deg_C;		// 24
                case "inH2O@4°C":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_inH2O_at_4_deg_C;		// 25
                case "ftH2O@4°C":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_ftH2O_at_4_deg_C;		// 26
                case "inH2O@60°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_inH2O_at_60_deg_F;	// 27
                case "lbf/ft²":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_lbf_per_ft2;			// 6
                case "ozf/in²":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_osi;					// 33
                case "cmH2O@4°C":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_cmH2O_at_4_deg_C;		// 34
                case "mmH2O@60°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_mmH2O_at_60_deg_F;	// 35
                case "cmH2O@60°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_cmH2O_at_60_deg_F;	// 36
                case "ftH2O@60°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_ftH2O_at_60_deg_F;	// 37
                case "cmH2O@68°F":
                    return (int)MC4Data.Constants.pressure_units.P_UNIT_cmH2O_at_68_deg_F;	// 38
                case "°C":
                    return (int)MC4Data.Constants.temperature_units.T_UNIT_DEG_C;				// 0
                case "°F":
                    return (int)MC4Data.Constants.temperature_units.T_UNIT_DEG_F;				// 1
                case "K":
                    return (int)MC4Data.Constants.temperature_units.T_UNIT_K;					// 2
                case "°Ré":
                    return (int)MC4Data.Constants.temperature_units.T_UNIT_DEG_REAMUR;		// 3
                case "°Ra":
                    return (int)MC4Data.Constants.temperature_units.T_UNIT_RANKINE;			// 4
                default:
					return Int32.MinValue; // if not recognized this procedure is supposed to store the unit as non standard
            }
        }

        /// <summary>
        /// Reverse mapping. The port mode picks the unit family, and null means the code has no
        /// symbol in that family.
        /// </summary>
        private static string MC4UnitToUnit(int unit, PeltaTix.MC4Data.Constants.function_port_modes mode)
        {
            // The port mode lists in the helpers below share no members, so at most one family
            // block applies. FPM_ET_DEFAULT_MODE appears in none of them and always gives null.
            if (IsCurrentUnit(mode))
            {
                switch ((PeltaTix.MC4Data.Constants.current_units)unit)
                {
                    case PeltaTix.MC4Data.Constants.current_units.C_UNIT_uA:
                        return "µA";
                    case PeltaTix.MC4Data.Constants.current_units.C_UNIT_mA:
                        return "mA";
                }
            }
            if (IsVoltageUnit(mode))
            {
                switch ((PeltaTix.MC4Data.Constants.voltage_units)unit)
                {
                    case PeltaTix.MC4Data.Constants.voltage_units.V_UNIT_V: return "V";
                    case PeltaTix.MC4Data.Constants.voltage_units.V_UNIT_mV: return "mV";
                    case PeltaTix.MC4Data.Constants.voltage_units.V_UNIT_uV: return "µV";
                }
            }
            if (IsPressureUnit(mode))
            {
                switch ((PeltaTix.MC4Data.Constants.pressure_units)unit)
                {
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_at: return "at";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_atm: return "atm";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_bar: return "bar";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_cmH2O: return "cmH2O";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_cmH2O_at_4_deg_C: return "cmH2O@4°C";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_cmH2O_at_60_deg_F: return "cmH2O@60°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_cmH2O_at_68_deg_F: return "cmH2O@68°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_cmHg: return "cmHg";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_ftH2O: return "ftH2O";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_ftH2O_at_4_deg_C: return "ftH2O@4°C";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_ftH2O_at_60_deg_F: return "ftH2O@60°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_ftH2O_at_68_deg_F: return "ftH2O@68°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_gf_per_cm2: return "gf/cm²";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_hPa: return "hPa";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_inH2O_at_4_deg_C: return "inH2O@4°C";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_inH2O_at_60_deg_F: return "inH2O@60°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_inH2O_at_68_deg_F: return "inH2O@68°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_inHg: return "inHg";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_inHg_at_0_deg_C: return "inHg@0°C";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_iwc: return "iwc";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_kgf_per_cm2: return "kgf/cm²";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_kgf_per_m2: return "kgf/m²";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_kp_per_cm2: return "kp/cm²";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_kPa: return "kPa";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_lbf_per_ft2: return "lbf/ft²";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mbar: return "mbar";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mH2O: return "mH2O";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mHg: return "mHg";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mmH2O: return "mmH2O";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mmH2O_at_4_deg_C: return "mmH2O@4°C";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mmH2O_at_60_deg_F: return "mmH2O@60°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mmH2O_at_68_deg_F: return "mmH2O@68°F";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mmHg: return "mmHg";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_mmHg_at_0_deg_C: return "mmHg@0°C";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_MPa: return "MPa";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_osi: return "ozf/in²";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_Pa: return "Pa";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_psi: return "psi";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_torr: return "torr";
                    case PeltaTix.MC4Data.Constants.pressure_units.P_UNIT_inH2O: return "inH2O";
                }
            }
            if (IsTemperatureUnit(mode))
            {
                switch ((PeltaTix.MC4Data.Constants.temperature_units)unit)
                {
                    case PeltaTix.MC4Data.Constants.temperature_units.T_UNIT_DEG_C: return "°C";
                    case PeltaTix.MC4Data.Constants.temperature_units.T_UNIT_DEG_F: return "°F";
                    case PeltaTix.MC4Data.Constants.temperature_units.T_UNIT_DEG_REAMUR: return "°Ré";
                    case PeltaTix.MC4Data.Constants.temperature_units.T_UNIT_K: return "K";
                    case PeltaTix.MC4Data.Constants.temperature_units.T_UNIT_RANKINE: return "°Ra";
                }
            }
            if (IsResistanceUnit(mode))
            {
                switch ((PeltaTix.MC4Data.Constants.resistance_units)unit)
                {
                    case PeltaTix.MC4Data.Constants.resistance_units.R_UNIT_Ohm: return "ohm";
                    case PeltaTix.MC4Data.Constants.resistance_units.R_UNIT_kOhm: return "kohm";
                }
            }
            if (IsFrequencyUnit(mode))
            {
                switch ((PeltaTix.MC4Data.Constants.frequency_units)unit)
                {
                    case PeltaTix.MC4Data.Constants.frequency_units.FQ_UNIT_cph: return "cph";
                    case PeltaTix.MC4Data.Constants.frequency_units.FQ_UNIT_cpm: return "cpm";
                    case PeltaTix.MC4Data.Constants.frequency_units.FQ_UNIT_Hz: return "Hz";
                    case PeltaTix.MC4Data.Constants.frequency_units.FQ_UNIT_kHz: return "kHz";
                    case PeltaTix.MC4Data.Constants.frequency_units.FQ_UNIT_1_per_Hz: return "1/Hz (s)";
                    case PeltaTix.MC4Data.Constants.frequency_units.FQ_UNIT_1_per_kHz: return "1/kHz (ms)";
                    case PeltaTix.MC4Data.Constants.frequency_units.FQ_UNIT_1_per_MHz: return "1/MHz (µs)";
                }
            }
            return null;
        }

        /// <summary>
        /// Unit families are judged by exact symbol text, so a user-defined unit counts as current
        /// only if its symbol is "µA" or "mA".
        /// </summary>
        private static bool IsCurrentUnit(Unit unit)
        {
            if (unit.ToString() == "µA")
                return true;
            if (unit.ToString() == "mA")
                return true;
            return false;
        }

        /// <summary>
        /// Lists the port modes for measuring or generating current. GetIOSetupFromIOBlock sets
        /// each of these modes for current blocks.
        /// </summary>
        private static bool IsCurrentUnit(MC4Data.Constants.function_port_modes mode)
        {
            switch (mode)
            {
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_EL_MEASURE:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_ON_EL_MEASURE:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_HART_EL_MEASURE:
                case MC4Data.Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET:
                case MC4Data.Constants.function_port_modes.FPM_GENERATE_CURRENT_SINK_ET:
                    return true;
            }
            return false;
        }

        private static bool IsVoltageUnit(Unit unit)
        {
            if (unit.ToString() == "V")
                return true;
            if (unit.ToString() == "mV")
                return true;
            if (unit.ToString() == "µV")
                return true;
            return false;
        }

        /// <summary>
        /// Only the two voltage measure and generate modes count. GetIOSetupFromIOBlock writes
        /// exactly these for Read and Vgen voltage blocks.
        /// </summary>
        private static bool IsVoltageUnit(MC4Data.Constants.function_port_modes mode)
        {
            if (mode == MC4Data.Constants.function_port_modes.FPM_MEASURE_VOLTAGE_EL_MEASURE
                || mode == MC4Data.Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET)
                return true;
            return false;
        }

        /// <summary>
        /// Every pressure measuring mode on the internal and external ports counts here.
        /// GetAvailablePressureFPM chooses among them on save.
        /// </summary>
        private static bool IsPressureUnit(MC4Data.Constants.function_port_modes mode)
        {
            switch (mode)
            {
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_ANY_PRESSURE_INT1_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_INT1_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT1_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT1_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_ANY_PRESSURE_INT2_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_INT2_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_INT2_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT2_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_INT2_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_ANY_PRESSURE_EXT_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_BAROMETRIC_PRESSURE_EXT_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_ABSOLUTE_PRESSURE_EXT_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_EXT_P:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_DIFF_PRESSURE_EXT_P:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Covers the RTD and thermocouple modes in both directions, including every reference
        /// junction variant that GetIOSetupFromIOBlock can write.
        /// </summary>
        private static bool IsTemperatureUnit(MC4Data.Constants.function_port_modes mode)
        {
            switch (mode)
            {
                case MC4Data.Constants.function_port_modes.FPM_SIMULATE_RTD_ET:
                case MC4Data.Constants.function_port_modes.FPM_SIMULATE_TC_0C_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_SIMULATE_TC_EXT_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_SIMULATE_TC_INT_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_SIMULATE_TC_MAN_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_TC_0C_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_TC_EXT_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_TC_INT_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_TC_MAN_RJ_ET:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_RTD_ET:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_RJ_RTD_ET:
                case MC4Data.Constants.function_port_modes.FPM_MEASURE_RJ_INTERNAL_ET:
                    return true;
            }
            return false;
        }

        private static bool IsResistanceUnit(Unit unit)
        {
            // Both "Ohm" and "ohm" count as resistance. Only "ohm" is in the code mapping.
            if (unit.ToString() == "Ohm")
                return true;
            if (unit.ToString() == "ohm")
                return true;
            if (unit.ToString() == "kohm")
                return true;
            return false;
        }

        /// <summary>
        /// The resistance read mode FPM_NONE_I_IMPEDANCE_EL_MEASURE and the simulate mode
        /// FPM_SIMULATE_RESISTANCE_ET are both listed, so both resistance port modes written on
        /// save are recognised on read.
        /// </summary>
        private static bool IsResistanceUnit(MC4Data.Constants.function_port_modes mode)
        {
            switch (mode)
            {
                case MC4Data.Constants.function_port_modes.FPM_NONE_U_IMPEDANCE_EL_MEASURE:
                case MC4Data.Constants.function_port_modes.FPM_NONE_I_IMPEDANCE_EL_MEASURE:
                case MC4Data.Constants.function_port_modes.FPM_SIMULATE_RESISTANCE_ET:			
		        case MC4Data.Constants.function_port_modes.FPM_SIMULATE_OTHER_SENSOR_OHMS_ET:	
		        case MC4Data.Constants.function_port_modes.FPM_MEASURE_OTHER_SENSOR_OHMS_ET:		
		        case MC4Data.Constants.function_port_modes.FPM_MEASURE_RESISTANCE_ET:
                    return true;
            }
            return false;
        }

        private static bool IsFrequencyUnit(MC4Data.Constants.function_port_modes mode)
        {
            switch (mode)
            {
                case PeltaTix.MC4Data.Constants.function_port_modes.FPM_MEASURE_FREQUENCY_EL_MEASURE:
                case PeltaTix.MC4Data.Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_PULSES_ET:
                case PeltaTix.MC4Data.Constants.function_port_modes.FPM_GENERATE_POSITIVE_PULSES_ET:
                case PeltaTix.MC4Data.Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET:
                case PeltaTix.MC4Data.Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This list includes MHz, which UnitToMC4Unit rejects. A MHz side therefore counts as
        /// frequency during validation but throws when its setup block is built.
        /// </summary>
        private static bool IsFrequencyUnit(Unit unit)
        {
            if (unit.ToString() == "Hz")
                return true;
            if (unit.ToString() == "kHz")
                return true;
            if (unit.ToString() == "MHz")
                return true;
            if (unit.ToString() == "cpm")
                return true;
            if (unit.ToString() == "cph")
                return true;
            if (unit.ToString() == "1/Hz (s)")
                return true;
            if (unit.ToString() == "1/kHz (ms)")
                return true;
            if (unit.ToString() == "1/MHz (µs)")
                return true;

            return false;
        }

        #endregion

        #region Calibration points and stepping modes handlers

        /// <summary>
        /// Codes below 50 are built-in fixed sets. Other codes are user sets read from the device.
        /// The set is then expanded or reversed by the stepping mode.
        /// </summary>
        private static float[] GetCalibrationPoints(UsbPort usbport, int tpSetCode, MC4Data.Constants.stepping_modes mode)
        {
            float[] userPoints;
            // A code is below 50 when GetExistingFixedCalibrationPointSettings chose it on save.
            // User set codes come from the device and are 50 or more.
            if (tpSetCode < 50)
                userPoints = GetFixedPoints(tpSetCode);
            else
                userPoints = CommHandler.GetUserTestPointSet(usbport, tpSetCode);

            // STEP_VALID_DIRECTION_BIT returns the points as stored, in one direction.
            if (mode == MC4Data.Constants.stepping_modes.STEP_VALID_DIRECTION_BIT)
            {
                return userPoints;
            }
            else if (mode == MC4Data.Constants.stepping_modes.STEP_DOWN)
            {
                // Worked example: a stored [0, 0.5, 1] read with STEP_DOWN gives [1, 0.5, 0].
                return Util.ReverseArray(userPoints);
            }
            else if (mode == MC4Data.Constants.stepping_modes.STEP_UP_DOWN)
            {
                return Util.ExpandUpDown(userPoints);
            }
            else if (mode == MC4Data.Constants.stepping_modes.STEP_DOWN_UP)
            {
                return Util.ExpandDownUp(userPoints);
            }

            // Any other stepping mode is invalid.
            throw new CommunicationException(mode.ToString(), ComStatus.ExtraTestpointConfigInvalid);
        }

        /// <summary>
        /// The defaults assigned first are overwritten by the device call. A device failure
        /// propagates as an exception, not as a false return.
        /// </summary>
        private static bool CreateCalibrationPoints(UsbPort usbport, List<TestPoint> testPoints, out int calPointsCode, out MC4Data.Constants.stepping_modes mode, string name)
        {
            calPointsCode = 0;
            mode = MC4Data.Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;

            // The new set is stored in one direction, so the mode is always as-is. This method
            // always returns true.
            calPointsCode = CommHandler.CreateUserTestPointSet(usbport, ConvertPointsIntoFloatArray(testPoints), name);
            return true;
        }

        private static bool GetExistingFixedCalibrationPointSettings(List<TestPoint> testPoints, out int calPointsCode, out MC4Data.Constants.stepping_modes mode)
        {
            float[] calPoints = ConvertPointsIntoFloatArray(testPoints);
            // Every code from -11 to 49 is tried. Codes without a fixed set return null and are
            // skipped.
            for (int i = -11; i < 50; i++)
            {
                float[] userPoints = GetFixedPoints(i);
                if (userPoints != null)
                {
                    calPointsCode = i;
                    if (PointsEqualsWithSteppingMode(userPoints, calPoints, out mode))
                        return true;
                }
            }
            // The code is reset here because the loop leaves the last tried code in it.
            calPointsCode = 0;
            mode = MC4Data.Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
            return false;
        }

        private static bool GetExistingUserCalibrationPointSettings(UsbPort usbport, List<TestPoint> testPoints, out int calPointsCode, out MC4Data.Constants.stepping_modes mode)
        {
            float[] calPoints = ConvertPointsIntoFloatArray(testPoints);
            // User set codes are read from the device, and each set is fetched in turn, so this
            // lookup makes one request per stored set.
            foreach (int i in CommHandler.GetUserTestPointSetCodes(usbport))
            {
                if (i < 50)
                    continue; //Error should be fixed in Firmware there should not be any points set codes below 50
                float[] userPoints = CommHandler.GetUserTestPointSet(usbport, i);
                if (userPoints != null)
                {
                    calPointsCode = i;
                    if (PointsEqualsWithSteppingMode(userPoints, calPoints, out mode))
                        return true;
                }
            }
            calPointsCode = 0;
            mode = MC4Data.Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
            return false;
        }

        /// <summary>
        /// Checks in the order: as-is, reversed, up-down and down-up. The first match sets the
        /// stepping mode. For example, [0, 0.5, 1, 0.5, 0] against stored [0, 0.5, 1] gives
        /// STEP_UP_DOWN, assuming the expansion does not repeat the turning point.
        /// </summary>
        private static bool PointsEqualsWithSteppingMode(float[] points1, float[] points2, out MC4Data.Constants.stepping_modes mode)
        {
            // points1 is the stored set and points2 the procedure's points, and only the stored
            // set is reversed or expanded. A set that reads the same both ways matches as-is
            // first, so STEP_VALID_DIRECTION_BIT wins that tie.
            if (Util.DoArraysEquals(points1, points2))
            {
                mode = MC4Data.Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
                return true;
            }
            if (Util.DoArraysEquals(Util.ReverseArray(points1), points2))
            {
                mode = MC4Data.Constants.stepping_modes.STEP_DOWN;
                return true;
            }
            if (Util.DoArraysEquals(Util.ExpandUpDown(points1), points2))
            {
                mode = MC4Data.Constants.stepping_modes.STEP_UP_DOWN;
                return true;
            }
            if (Util.DoArraysEquals(Util.ExpandDownUp(points1), points2))
            {
                mode = MC4Data.Constants.stepping_modes.STEP_DOWN_UP;
                return true;
            }

            mode = MC4Data.Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
            return false;
        }

        /// <summary>
        /// The fixed sets run from 0 to 1, except TPC_FREE_9_VALVE, which runs from −0.02 to 1.02.
        /// Procedure points must equal these float values exactly to match.
        /// </summary>
        private static float[] GetFixedPoints(int pointsCode)
        {
            switch ((MC4Data.Constants.test_point_set_codes)pointsCode)
            {
                case MC4Data.Constants.test_point_set_codes.TPC_EQUAL_STEPS_11:
                    return new float[11] { 0, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1 };
                case MC4Data.Constants.test_point_set_codes.TPC_FREE_4_VALVE:
                    return new float[4] { 0, 0.05F, 0.4F, 1 };
                case MC4Data.Constants.test_point_set_codes.TPC_FREE_7_VALVE:
                    return new float[7] { 0, 0.02F, 0.04F, 0.5F, 0.96F, 0.98F, 1 };
                case MC4Data.Constants.test_point_set_codes.TPC_FREE_7_NORMAL:
                    return new float[7] { 0, 0.1F, 0.25F, 0.5F, 0.75F, 0.9F, 1 };
                case MC4Data.Constants.test_point_set_codes.TPC_FREE_9_VALVE:
                    return new float[9] { -0.02F, 0, 0.02F, 0.04F, 0.5F, 0.96F, 0.98F, 1, 1.02F };
                case MC4Data.Constants.test_point_set_codes.TPC_EQUAL_STEPS_3:
                    return new float[3] { 0, 0.5F, 1 };
                case MC4Data.Constants.test_point_set_codes.TPC_EQUAL_STEPS_5:
                    return new float[5] { 0, 0.25F, 0.5F, 0.75F, 1 };
                case MC4Data.Constants.test_point_set_codes.TPC_EQUAL_STEPS_6:
                    return new float[6] { 0, 0.2F, 0.4F, 0.6F, 0.8F, 1 };
            }
            return null;
        }

        private static float[] ConvertPointsIntoFloatArray(List<TestPoint> testPoints)
        {
            float[] calPoints = new float[testPoints.Count];
            for (int i = 0; i < calPoints.Length; i++)
            {
                // Round-tripping through invariant text normalises the value to float precision,
                // so matches against stored float arrays are exact.
                calPoints[i] = float.Parse(((float)testPoints[i].Value.GetRawReading()).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }
            return calPoints;
        }

        private static double GetMaxTestPointDeviation(List<TestPoint> testPoints)
        {
            // An empty list returns Double.MinValue.
            double maxDev = Double.MinValue;
            foreach (TestPoint tp in testPoints)
            {
                if (tp.MaxDeviation > maxDev)
                    maxDev = tp.MaxDeviation;
            }
            return maxDev;
        }
        #endregion

        #region IOBlocks

        /// <summary>
        /// Builds a device setup block. The out parameter is set when the unit must be stored as
        /// text.
        /// </summary>
        private static MC4Data.IOSetupBlock GetIOSetupFromIOBlock(UsbPort usbPort, IOBlockBase iobb, out string nonStandardUnit)
        {
            // The setup block starts at its defaults, and only the fields for this block kind are
            // set. For example, PressureType stays at its default for a Gen pressure block.
            MC4Data.IOSetupBlock iobb_rv = new MC4Data.IOSetupBlock();
            nonStandardUnit = null;
            
            #region Standard or User Defined Unit
            
            // IOBlocks relying on unit symbols
            if (iobb is IOBlockSpanBase)
            {
                // User-defined pressure units skip the standard unit table. Their unit code refers
                // to a device slot instead.
                if (iobb is IOBlockPressure && ((IOBlockSpanBase)iobb).Unit is DefinedUnit)
                {
                    // User-defined pressure units need device capability level 7 or higher. They
                    // cannot be used with Gen.
                    if (CommHandler.GetCalibratorInfo(usbPort).communication_capabilities1 < 7)
                        throw new CommunicationException("", ComStatus.NotSuchPressPortMode);

                    if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                        throw new CommunicationException(((DefinedUnit)((IOBlockSpanBase)iobb).Unit).Symbol, ComStatus.UnknownUnit);

                    if (iobb is IOBlockPressure)
                    {
                        // A user pressure unit name may be at most 20 characters.
                        if (((DefinedUnit)((IOBlockSpanBase)iobb).Unit).Symbol.Length > 20)
                            throw new CommunicationException("20 (" + ((IOBlockSpanBase)iobb).Unit.Symbol + ")", ComStatus.UD_PressUnitNameTooLong);

                        // The port mode is fetched before the unit code because
                        // GetMC4UDPressureUnitCodeByUnit is given that mode.
                        iobb_rv.FunctionPortMode = (sbyte)CommHandler.GetAvailablePressureFPM(usbPort);
                        iobb_rv.UnitCode = (byte)GetMC4UDPressureUnitCodeByUnit(usbPort, (Constants.function_port_modes)iobb_rv.FunctionPortMode, (DefinedUnit)((IOBlockSpanBase)iobb).Unit);
                    }
                }
                else
                {
                    // UnitToMC4Unit throws for symbols such as "A", "MHz" or "V (AC)", which stops
                    // the save here.
                    int mc4Unit = UnitToMC4Unit(((IOBlockSpanBase)iobb).Unit.ToString());
                    if (mc4Unit == Int32.MinValue)
						nonStandardUnit = ((IOBlockSpanBase)iobb).Unit.ToString(); // if Unit not recognised it is stored to InputScaledOrKeyedUnit
                    else
                        iobb_rv.UnitCode = (byte)mc4Unit;

                    // A Gen block always keeps its unit as text, even when the unit has a device
                    // code.
                    if(iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                        nonStandardUnit = ((IOBlockSpanBase)iobb).Unit.ToString();
                }
            }

            #endregion

            #region Function port mode and other function setup parameters

            // IOBlocks having impact on function port mode and on other function setup parameters.
            if (iobb is IOBlockPressure)
            {
                // For a user-defined unit read with Read, GetAvailablePressureFPM is called a
                // second time here, and its result replaces the mode chosen above.
                if (iobb.IOMethod == IOBlockBase.IOMethods.Read)
				{
					iobb_rv.PressureType = (sbyte)GetMC4PressureTypeFromPressureType(((IOBlockPressure)iobb).PressureType);
                    iobb_rv.FunctionPortMode = (sbyte)CommHandler.GetAvailablePressureFPM(usbPort);
				}
                else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                {
                    iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                }
            }
            else if (iobb is IOBlockElectrical)
            {
                // The electrical family is chosen by unit symbol, tested in the order current,
                // voltage, resistance. A unit in none of them leaves the port mode at its default.
                if (IsCurrentUnit(((IOBlockSpanBase)(iobb as IOBlockElectrical)).Unit))
                {
                    if (iobb.IOMethod == IOBlockBase.IOMethods.Read)
                    {
                        // Loop supply maps to the current measuring mode. Any other supply value
                        // throws.
                        if (((iobb as IOBlockElectrical)).LoopSupply == LoopSupplys.TwoW)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_EL_MEASURE;
                        else if (((iobb as IOBlockElectrical)).LoopSupply == LoopSupplys.TwoWHART)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_ON_EL_MEASURE;
                        else if (((iobb as IOBlockElectrical)).LoopSupply == LoopSupplys.Active)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_HART_EL_MEASURE;
                        else
                            throw new CommunicationException(((iobb as IOBlockElectrical)).LoopSupply.ToString(), ComStatus.UnknownLoopSupply);
                    }
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Vgen)
                    {
                        // When generating current, TwoW maps to sink and TwoWHART to source. Any
                        // other supply throws.
                        if (((iobb as IOBlockElectrical)).LoopSupply == LoopSupplys.TwoW)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_GENERATE_CURRENT_SINK_ET;
                        else if (((iobb as IOBlockElectrical)).LoopSupply == LoopSupplys.TwoWHART)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET;
                        else
                            throw new CommunicationException(((iobb as IOBlockElectrical)).LoopSupply.ToString(), ComStatus.UnknownLoopSupply);
                    }
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                    {
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                    }
                    else throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else if (IsVoltageUnit(((IOBlockSpanBase)(iobb as IOBlockElectrical)).Unit))
                {
                    if (iobb.IOMethod == IOBlockBase.IOMethods.Read)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_VOLTAGE_EL_MEASURE;
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Vgen)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET;
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                    else throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else if (IsResistanceUnit(((IOBlockSpanBase)(iobb as IOBlockElectrical)).Unit))
                {
                    // Resistance read uses FPM_NONE_I_IMPEDANCE_EL_MEASURE, which
                    // IsResistanceUnit(mode) recognises when the unit symbol is rebuilt.
                    if (iobb.IOMethod == IOBlockBase.IOMethods.Read)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_NONE_I_IMPEDANCE_EL_MEASURE;
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Vgen)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_SIMULATE_RESISTANCE_ET;
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                    else throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
            }
            else if (iobb is IOBlockFrequency)
            {
                // Amplitude and trigger level are set for every method, not only when generating.
                iobb_rv.GenAmplitude = (float)(iobb as IOBlockFrequency).Amplitude;
                if ((iobb as IOBlockFrequency).ContactType == ContactTypes.OpenCollector)
                    iobb_rv.TriggerLevel = (sbyte)MC4Data.Constants.triggering_levels.TL_OPEN_COLECTOR;
                else if ((iobb as IOBlockFrequency).ContactType == ContactTypes.HighCurrent)
                    iobb_rv.TriggerLevel = (sbyte)MC4Data.Constants.triggering_levels.TL_HIGH_CURRENT;
                else
                    iobb_rv.TriggerLevel = (sbyte)GetTriggerLevelFromCMX((iobb as IOBlockFrequency).TriggerLevel);

                if (iobb.IOMethod == IOBlockBase.IOMethods.Read)
                    iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_FREQUENCY_EL_MEASURE;
                else if (iobb.IOMethod == IOBlockBase.IOMethods.Vgen)
                {
                    if ((iobb as IOBlockFrequency).WaveForm == IOBlockFrequency.WaveForms.Symmetric)
                    {
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET;
                        iobb_rv.GenWaveform = (sbyte)Constants.output_waveforms.OW_SYMMETRIC;
                        // The duty cycle must be between 1 and 99 percent inclusive, so the byte
                        // cast cannot overflow.
                        if ((iobb as IOBlockFrequency).FreqPulseDutyCycle < 1 || (iobb as IOBlockFrequency).FreqPulseDutyCycle > 99)
                            throw new CommunicationException(((iobb as IOBlockFrequency)).FreqPulseDutyCycle.ToString(), ComStatus.DutyCycleNotInRequestedRange);
                        else
                            iobb_rv.FreqPulseDutyCycle = (byte)(iobb as IOBlockFrequency).FreqPulseDutyCycle;
                    }
                    else if ((iobb as IOBlockFrequency).WaveForm == IOBlockFrequency.WaveForms.Positive)
                    {
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET;
                        iobb_rv.GenWaveform = (sbyte)Constants.output_waveforms.OW_POSITIVE;
                        if ((iobb as IOBlockFrequency).FreqPulseDutyCycle < 1 || (iobb as IOBlockFrequency).FreqPulseDutyCycle > 99)
                            throw new CommunicationException(((iobb as IOBlockFrequency)).FreqPulseDutyCycle.ToString(), ComStatus.DutyCycleNotInRequestedRange);
                        else
                            iobb_rv.FreqPulseDutyCycle = (byte)(iobb as IOBlockFrequency).FreqPulseDutyCycle;
                    }
                    else throw new CommunicationException(((iobb as IOBlockFrequency)).WaveForm.ToString(), ComStatus.UnknownWaveform);
                }
                else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                    iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                else throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
            }
            else if (iobb is IOBlockTemperatureBase)
            {
                if (iobb is IOBlockTemperatureRTD)
                {
                    if (iobb.IOMethod == IOBlockBase.IOMethods.Vgen)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_SIMULATE_RTD_ET;
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Read)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_RTD_ET;
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                    else
                        throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else if (iobb is IOBlockTemperatureTC)
                {
                    // The junction mode picks the port mode. RJModes.No and any other value throw
                    // UnknownRJMode, both when generating and when reading.
                    if (iobb.IOMethod == IOBlockBase.IOMethods.Vgen)
                    {
                        if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.Internal)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_SIMULATE_TC_INT_RJ_ET;
                        else if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.External)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_SIMULATE_TC_EXT_RJ_ET;
                        else if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.Manual)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_SIMULATE_TC_MAN_RJ_ET;
                        else if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.RJ0)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_SIMULATE_TC_0C_RJ_ET;
                        else
                            throw new CommunicationException((iobb as IOBlockTemperatureTC).RJMode.ToString(), ComStatus.UnknownRJMode);
                    }
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Read)
                    {
                        if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.Internal)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_TC_INT_RJ_ET;
                        else if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.External)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_TC_EXT_RJ_ET;
                        else if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.Manual)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_TC_MAN_RJ_ET;
                        else if ((iobb as IOBlockTemperatureTC).RJMode == IOBlockTemperatureTC.RJModes.RJ0)
                            iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_TC_0C_RJ_ET;
                        else
                            throw new CommunicationException((iobb as IOBlockTemperatureTC).RJMode.ToString(), ComStatus.UnknownRJMode);
                    }
                    else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                        iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                    else throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else if (iobb.IOMethod == IOBlockBase.IOMethods.Gen)
                    iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                else throw new CommunicationException(iobb.ToString(), ComStatus.UnknownInstrument);
            }
            else if (iobb is IOBlockState) // Switch
            {
                // A switch output always gets the state-reading port mode, whatever its IOMethod.
                iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_MEASURE_STATE_DI;
                // Inversion is stored as 0x03 and no inversion as 0x00. The read path tests for
                // 0x03.
                if (((IOBlockState)iobb).InvertOpenClose)
                    iobb_rv.SwitchStateInversion = 0x03;
                else
                    iobb_rv.SwitchStateInversion = 0x00;
            }
            else if (iobb is IOBlockGeneric) // Transmitter
            {
                iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
            }
            else if (iobb is IOBlockAnalogReadout)
            {
                iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                iobb_rv.DefaultKeyedResolution = ConvertResolution((iobb as IOBlockAnalogReadout).RequiredReadability);
            }
            else if (iobb is IOBlockDigitalReadout)
            {
                iobb_rv.FunctionPortMode = (sbyte)Constants.function_port_modes.FPM_ET_DEFAULT_MODE;
                iobb_rv.DefaultKeyedResolution = ConvertResolution((iobb as IOBlockDigitalReadout).RequiredResolution);
            }
            else if (iobb != null)
                throw new CommunicationException("", ComStatus.IOModesMismatch);

            #endregion

            // IODefault has no function port mode.
            // otherwise DefaultKeyedParameter should always be zero.
            if (iobb.IOMethod == IOBlockBase.IOMethods.Gen && iobb_rv.DefaultKeyedResolution == 0)
            {
                // In the sbyte table of ConvertResolution, code 2 stands for 0.01.
                iobb_rv.DefaultKeyedResolution = 0x02;
            }

            return iobb_rv;
        }

        /// <summary>
        /// Maps a numeric trigger level from -1 to 14 to its device code by adding one and
        /// truncating. For example, 2.5 becomes 3. NaN is rejected.
        /// </summary>
        private static MC4Data.Constants.triggering_levels GetTriggerLevelFromCMX(double triggerlevel)
        {
            // NaN fails every comparison, so it would pass both range tests. The IsNaN test is
            // what rejects it.
            if (triggerlevel < -1 || triggerlevel > 14 || Double.IsNaN(triggerlevel))
                throw new CommunicationException(triggerlevel.ToString(CultureInfo.InvariantCulture), ComStatus.NotSuchTriggerLevel);

            // Worked example: −1 gives code 0 and 14 gives code 15. −0.5 gives (int)0.5 = 0, the
            // same code as −1.
            return (MC4Data.Constants.triggering_levels)(int)(triggerlevel + 1);
        }

        private static double GetTriggerLevelFromDevice(MC4Data.Constants.triggering_levels triggerlevel)
        {
            // Open collector and high current give the fixed values 1 and 2. Other codes subtract
            // one, which inverts GetTriggerLevelFromCMX for whole levels.
            if (triggerlevel == MC4Data.Constants.triggering_levels.TL_OPEN_COLECTOR)
                return 1;
            else if (triggerlevel == MC4Data.Constants.triggering_levels.TL_HIGH_CURRENT)
                return 2;
            else
                return (int)triggerlevel - 1;
        }

        /// <summary>
        /// Only exact powers of ten from 1E-06 to 100 are accepted, matched on their invariant
        /// text. For example, 0.5 throws. NaN gives 0.
        /// </summary>
        private static sbyte ConvertResolution(double resolution)
        {
            // NaN gives 0, a value that is not among the codes below.
            if (Double.IsNaN(resolution))
                return 0;

            switch (resolution.ToString(CultureInfo.InvariantCulture))
            {
                case "1E-06":
                    return 6;
                case "1E-05":
                    return 5;
                case "0.0001":
                    return 4;
                case "0.001":
                    return 3;
                case "0.01":
                    return 2;
                case "0.1":
                    return 1;
                case "1":
                    return -1;
                case "10":
                    return -2;
                case "100":
                    return -3;
            }
            throw new CommunicationException(resolution.ToString(CultureInfo.InvariantCulture), ComStatus.KeyedResolutionNotModifiable);
        }

        /// <summary>
        /// Code 0 and unknown codes throw because no resolution is defined for them.
        /// </summary>
        private static double ConvertResolution(sbyte resolution)
        {
            // Inverse of the double overload: each code maps back to the power of ten that
            // produces it. For example, -2 gives 10.
            switch (resolution)
            {
                case 6:
                    return 0.000001;
                case 5:
                    return 0.00001;
                case 4:
                    return 0.0001;
                case 3:
                    return 0.001;
                case 2:
                    return 0.01;
                case 1:
                    return 0.1;
                case -1:
                    return 1;
                case -2:
                    return 10;
                case -3:
                    return 100;
                case 0:
                default:
                    throw new CommunicationException(resolution.ToString(CultureInfo.InvariantCulture), ComStatus.KeyedResolutionNotModifiable);
            }
        }

        #endregion

        #region Data Basket

        /// <summary>
        /// Written to DataBasket.Version on save. GetSettingsData does not check it.
        /// </summary>
        private const byte SettingsDataVersion = 1;

        /// <summary>
        /// Stores the settings the device fields cannot hold. The full type names of the blocks let
        /// GetIOBlock restore the original block type.
        /// </summary>
        private static string GetSettingsDataXml(Instrument instr)
        {
            var db = new DataBasket();
            db.Version = SettingsDataVersion;

            if (instr is InstrumentXmtr)
            {
                // FullName records the block's runtime type, not the declared type of the Input
                // property.
                db.OriginalInputBlock = ((InstrumentXmtr)instr).Input.GetType().FullName;
                db.OriginalOutputBlock = ((InstrumentXmtr)instr).Output.GetType().FullName;
                // TestPointsOnOutput is kept only for transmitters. The switch branch does not
                // write it.
                db.TestPointsOnOutput = ((InstrumentXmtr)instr).CalibrationProcedure.TestPointsOnOutput;
                db.WorkOrderNumber = ((InstrumentXmtr)instr).CalibrationProcedure.WorkorderNumber;
                db.WorkOrderStartDate = ((InstrumentXmtr)instr).CalibrationProcedure.WorkorderStartDate;
                db.WorkOrderEndDate = ((InstrumentXmtr)instr).CalibrationProcedure.WorkorderEndDate;
            }
            else if (instr is InstrumentSwitch)
            {
                db.OriginalInputBlock = ((InstrumentSwitch)instr).Input.GetType().FullName;
                db.OriginalOutputBlock = ((InstrumentSwitch)instr).Output.GetType().FullName;
                db.WorkOrderNumber = ((InstrumentSwitch)instr).CalibrationProcedure.WorkorderNumber;
                db.WorkOrderStartDate = ((InstrumentSwitch)instr).CalibrationProcedure.WorkorderStartDate;
                db.WorkOrderEndDate = ((InstrumentSwitch)instr).CalibrationProcedure.WorkorderEndDate;
            }
            return db.ToXml();
        }

        private static DataBasket GetSettingsData(string xml)
        {
            // A null or empty string gives default settings, for data saved without private data.
            if (xml == null || xml == "")
                return new DataBasket();
            // Any other text is handed to the DataBasket constructor as XML.
            return new DataBasket(xml);
        }

        #endregion

        #region Transfer funtions

        /// <summary>
        /// Fixed functions map to constant codes. A free function is matched against the custom
        /// tables on the device, or stored as a new table.
        /// </summary>
        private static UInt16 GetMC4TransferFunctionFromTransferFunction(UsbPort usbPort, TransferFunction tf)
        {
            if (tf is TransferFunctionFixed)
                switch (((TransferFunctionFixed)tf).Function)
                {
                    // Quadratic maps to TRF_2nd_order and reads back as Quadratic. Pow2N and
                    // InvPow2N have no case for it, so it cannot be combined with output test
                    // points.
                    case TransferFunctions.Quadratic:
                        return (UInt16)MC4Data.Constants.transfer_functions.TRF_2nd_order;
                    case TransferFunctions.ThirdOrder:
                        return (UInt16)MC4Data.Constants.transfer_functions.TRF_3rd_order;
                    case TransferFunctions.FifthOrder:
                        return (UInt16)MC4Data.Constants.transfer_functions.TRF_5th_order;
                    case TransferFunctions.Square:
                        return (UInt16)MC4Data.Constants.transfer_functions.TRF_pow2;
                    case TransferFunctions.SquareRoot:
                        return (UInt16)MC4Data.Constants.transfer_functions.TRF_sqrt;
                    case TransferFunctions.Linear:
                        return (UInt16)MC4Data.Constants.transfer_functions.TRF_Linear;
                    default:
                        throw new CommunicationException(((TransferFunctionFixed)tf).Function.ToString(), ComStatus.UnknownTransferFunction);
                }
            else if (tf is TransferFunctionSwitch)
                return (UInt16)MC4Data.Constants.transfer_functions.TRF_SWITCH;
            else if (tf is TransferFunctionFree)
            {
                // Free points are narrowed to float, so they can be compared exactly with the
                // float tables already on the device.
                List<float> inp = new List<float>();
                List<float> outp = new List<float>();
                foreach (var item in ((TransferFunctionFree)tf).TransferPoints)
                {
                    inp.Add(item.Input.ToFloat());
                    outp.Add(item.Output.ToFloat());
                }
                // The table layout is all inputs followed by all outputs. For example, 3 points
                // give [in0, in1, in2, out0, out1, out2].
                inp.AddRange(outp);
                float[] retVal = inp.ToArray();

                ushort tfcode;
                // An equal table on the device is reused. A new table is created only when none
                // matches.
                if (!GetExistingTransferPointConfigurationCodeIfAvailable(usbPort, retVal, out tfcode))
                {
                    // A new table is described by its number of points.
                    string desc = (retVal.Length / 2).ToString();
                    tfcode = (ushort)CommHandler.CreateTransferFunctionTable(usbPort, retVal, desc);
                }

                return tfcode;
            }

            // Only fixed, switch and free transfer functions are handled. Any other subtype
            // throws.
            throw new CommunicationException(tf.ToString(), ComStatus.UnknownTransferFunction);
        }

        static TransferFunction GetTransferFunctionFromMC4TransferFunction(UsbPort usbPort,UInt16 tf)
        {
            // Codes in the custom range are read as tables. Output i is at index i plus half the
            // table length.
            if (tf >= (ushort)MC4Data.Constants.transfer_functions.TRF_CUSTOM_FIRST_00010 && tf <= (ushort)MC4Data.Constants.transfer_functions.TRF_CUSTOM_LAST_32767)
            {
                // The device table is read on every load. A null table throws
                // UnknownTransferFunction.
                float[] inout = CommHandler.GetTransferFunctionTable(usbPort, tf);
                if (inout != null)
                {
                    TransferFunctionFree tsd = new TransferFunctionFree();
                    tsd.TransferPoints = new List<TransferPoint>();
                    // Worked example: a table of 6 floats gives 3 points, with point 0 pairing
                    // index 0 and index 3. With an odd length such as 7, the last float is not
                    // used.
                    for (int i = 0; i < inout.Length / 2; i++)
                    {
                        TransferPoint tp = new TransferPoint();
                        tp.Input = new Value(inout[i]);
                        tp.Output = new Value(inout[i + inout.Length / 2]);
                        // The interpolation mode is set to Linear inside the loop, so an empty
                        // table leaves it unset.
                        tsd.InterpolationMode = InterpolationModes.Linear;
                        tsd.TransferPoints.Add(tp);
                    }
                    return tsd;
                }
                else
                    throw new CommunicationException("", ComStatus.UnknownTransferFunction);
            }

            TransferFunctionFixed tff = new TransferFunctionFixed();
            switch (tf)
            {
                case (ushort)MC4Data.Constants.transfer_functions.TRF_2nd_order:
                    tff.Function = TransferFunctions.Quadratic;
                    return tff;
                case (ushort)MC4Data.Constants.transfer_functions.TRF_3rd_order:
                    tff.Function = TransferFunctions.ThirdOrder;
                    return tff;
                case (ushort)MC4Data.Constants.transfer_functions.TRF_5th_order:
                    tff.Function = TransferFunctions.FifthOrder;
                    return tff;
                case (ushort)MC4Data.Constants.transfer_functions.TRF_sqrt:
                    tff.Function = TransferFunctions.SquareRoot;
                    return tff;
                case (ushort)MC4Data.Constants.transfer_functions.TRF_pow2:
                    tff.Function = TransferFunctions.Square;
                    return tff;
                // TRF_SWITCH gives a TransferFunctionSwitch rather than a fixed function.
                case (ushort)MC4Data.Constants.transfer_functions.TRF_SWITCH:
                    return new TransferFunctionSwitch();
                case (ushort)MC4Data.Constants.transfer_functions.TRF_Linear:
                    tff.Function = TransferFunctions.Linear;
                    return tff;
                default:
                    throw new CommunicationException(tf.ToString(), ComStatus.UnknownTransferFunction);
            }
        }

        private static bool GetExistingTransferPointConfigurationCodeIfAvailable(UsbPort usbPort, float[] transferArray, out ushort transferFunctionCode)
        {
            // Only codes in the custom range are fetched, and each fetch is a device request.
            foreach (int i in CommHandler.GetTransferFunctionCodes(usbPort))
            {
                if (i >= (int)MC4Data.Constants.transfer_functions.TRF_CUSTOM_FIRST_00010 && i <= (int)MC4Data.Constants.transfer_functions.TRF_CUSTOM_LAST_32767)
                {
                    float[] inout = CommHandler.GetTransferFunctionTable(usbPort, i);
                    if (inout != null)
                    {
                        // The code is set before each comparison and reset to 0 when nothing
                        // matches.
                        transferFunctionCode = (ushort)i;
                        // The comparison covers the whole array, inputs and outputs together. The
                        // same inputs with different outputs do not match.
                        if (Util.DoArraysEquals(transferArray, inout))
                            return true;
                    }
                }
            }
            transferFunctionCode = 0;
            return false;
        }

        #endregion
    }
}

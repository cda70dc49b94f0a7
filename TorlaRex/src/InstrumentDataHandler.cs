/*
 * Converts host-side instrument definitions into the calibrator's MC6Instrument structures, and
 * maps several calibrator codes back into host values. CreateMC6InstrFromInstrument is the entry
 * point. It checks the calibrator's communication capability level when the input needs it, builds
 * the input and output setup blocks, ranges and database flags for a transmitter or a switch, and
 * hands the procedure fields to HandleGeneralProcedureFields. Many helpers take the UsbPort
 * because they query the calibrator for stored test point sets, transfer function tables,
 * Callendar-Van Dusen sensors and user pressure units. They reuse a matching entry when one exists
 * and otherwise create a new one, so one conversion can write to the device. Paired mapping
 * methods translate enums, resolutions, trigger levels and sensors in both directions, and a
 * bit-packing group builds the pressure and temperature module search keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BxCommonInterface;
using MeldeTra = BxCommonInterface;
using IOMethods = BxCommonInterface.IOBlockBase.IOMethods;
using TorlaRex.DataTransfer;
using TorlaRex.Helpers;
using TorlaRex.MC6Data;

namespace TorlaRex
{
    internal sealed partial class InstrumentDataHandler
    {
        #region Inner enums

        /// <summary>
        /// Pressure module kinds numbered from 0. GeneratePressureModuleSearchKey shifts one of
        /// these values left by SHIFT_PRESSURE_MODULE_TYPE, so the kind sits in the key's high
        /// bits. For example, GAUGE_TYPE_EEPROM (2) becomes 0x20000000 and DIFF_TYPE_EEPROM (3)
        /// becomes 0x30000000.
        /// </summary>
        private enum pressure_module_type_eeprom : int { /* Starts at 0 */
                BAROM_TYPE_EEPROM = 0,
                ABS_TYPE_EEPROM,
                GAUGE_TYPE_EEPROM,
                DIFF_TYPE_EEPROM
        }

        #endregion

        #region Constants

        private const int BITS_PRESSURE_MODULE_INDEX = 3;
        private const int BITS_PRESSURE_RANGE_LOW_LIMIT = 8;
        private const int BITS_PRESSURE_RANGE_HIGH_LIMIT = 19;
        /// <summary>
        /// A shift of 28 places the values 0 to 3 of pressure_module_type_eeprom in bits 28 and 29
        /// of the search key.
        /// </summary>
        private const int SHIFT_PRESSURE_MODULE_TYPE = 28; /* Codes for pressure module types. Can be or'd with the above values */
        /// <summary>
        /// Bit-selection pattern that MaskBitValue uses for the compressed pressure low limit. Each
        /// set bit, counted upward from bit 0, receives the next bit of the value. This mask and
        /// the high-limit mask have no set bit in common, so ORing the two parts into one key does
        /// not mix them.
        /// </summary>
        private const uint SCALING_PRESSURE_RANGE_LOW_LIMIT_MASK = 0x09249240u;
        /// <summary>
        /// Counterpart pattern for the compressed pressure high limit. PressureSearchKeyBits caps
        /// the value at 0x0007ffff before it is spread across these positions.
        /// </summary>
        private const uint SCALING_PRESSURE_RANGE_HIGH_LIMIT_MASK = 0xC6DB6DB8u;

        private const int BITS_TEMPERATURE_CONTROLLER_MODULE_INDEX = 4;
        private const int BITS_TEMPERATURE_RANGE_LOW_LIMIT = 10;
        private const int BITS_TEMPERATURE_RANGE_HIGH_LIMIT = 18;
        /// <summary>
        /// Bit-selection pattern for the clipped temperature low limit, which
        /// GenerateTemperatureModuleSearchKey caps at 1023. It shares no set bit with the
        /// temperature high-limit mask.
        /// </summary>
        private const uint SCALING_TEMPERATURE_RANGE_LOW_LIMIT_MASK = 0x18C63110u;
        /// <summary>
        /// Bit-selection pattern for the clipped temperature high limit, capped at 262143 before
        /// MaskBitValue spreads it.
        /// </summary>
        private const uint SCALING_TEMPERATURE_RANGE_HIGH_LIMIT_MASK = 0xE739CEE0u;

        #endregion
        /// <summary>
        /// The constructor is private, so callers use the static conversion methods instead of
        /// creating instances.
        /// </summary>
        private InstrumentDataHandler()
        {
        }

        /// <summary>
        /// Builds a complete MC6Instrument from a transmitter or switch Instrument. Unsupported
        /// instrument types, sensors, contact types, delays, repeat counts or enum values raise
        /// CommunicationException. Along the way, helpers may create new test point sets, transfer
        /// function tables or Callendar-Van Dusen sensors on the calibrator behind usbPort, so a
        /// call that throws partway can leave such entries already written. errorGraphScaling,
        /// requireAbnormalPointNote, denyPointSkipping and allowSaveAsBoth feed only the
        /// DatabaseFlags bytes.
        /// </summary>
        internal static MC6Instrument CreateMC6InstrFromInstrument(UsbPort usbPort, Instrument instr, ErrorGraphScalings errorGraphScaling, bool requireAbnormalPointNote, bool denyPointSkipping, bool allowSaveAsBoth, byte? databaseReferenceId)
        {
            // Validation runs before any field of instr is read or any device call is made.
            Validator.VerifyThatInstrumentIsValid(instr);

            MC6Instrument MC6Instr = new MC6Instrument();
            // Every text field goes through UnicodeToUTF8 before it enters the MC6 structure.
            // GetGeneralProcedureData applies UTF8ToUnicode on the way back for the procedure
            // notes.
            MC6Instr.PositionID = instr.PositionID.UnicodeToUTF8();
            MC6Instr.PositionName = instr.PositionName.UnicodeToUTF8();
            MC6Instr.PositionLocation = instr.PositionLocation.UnicodeToUTF8();
            MC6Instr.DeviceID = instr.DeviceID.UnicodeToUTF8();
            MC6Instr.DeviceModelName = instr.DeviceModel.UnicodeToUTF8();
            MC6Instr.DeviceManufacturer = instr.DeviceModelManufacturer.UnicodeToUTF8();
            MC6Instr.DeviceSerialNumber = instr.DeviceSerialNumber.UnicodeToUTF8();
            MC6Instr.FunctionName = instr.FunctionName.UnicodeToUTF8();
            // The host's function number becomes the calibrator channel index through an unsigned
            // cast.
            MC6Instr.ChannelIndex = (uint)instr.FunctionNumber;
            MC6Instr.DatabaseKeyID = instr.DatabaseKeyID.UnicodeToUTF8();
            MC6Instr.SensorSerialNumber = instr.SensorSerialNumber.UnicodeToUTF8();
            // User-defined result fields are handed over together with the port, so that call can
            // consult the calibrator.
            MC6Instr.SetUserFieldResult(instr.UserDefinedResultFields, usbPort);

            // The nullable reference ID is copied only when a value is supplied; otherwise
            // DatabaseReferenceID keeps the value MC6Instrument starts with.
            if (databaseReferenceId != null)
                MC6Instr.DatabaseReferenceID = (byte)databaseReferenceId;

            // These are declared without values. Both the transmitter and the switch branch assign
            // them, and the final else throws, so both are set before they are stored near the end
            // of the method.
            IOSetupBlock inputSetupBlock;
            IOSetupBlock outputSetupBlock;
            // Starts empty. It is filled only for a generic float current input on a pressure or
            // temperature block, or for a pressure block with a sensor supply unit. In every other
            // case the empty settings are stored as they are.
            InputExtraSettings inputExtraSettings = new InputExtraSettings();

            // The capability check runs before any setup block is built or any table is created. A
            // calibrator that is too old therefore fails before the conversion touches it.
            TestCalibratorSoftwareCompability(usbPort, instr);

            #region Normal System

            // Transmitter path. It fills one IORange that holds the input range, output range,
            // transfer function, test point set and timing.
            if (instr is InstrumentXmtr)
            {
                InstrumentXmtr instrument = (InstrumentXmtr)instr;
                IORange ioRange = new IORange();

                // The boolean is stored as byte 1 or 0 and tells the calibrator whether test
                // points are given on the output side.
                ioRange.test_points_are_output_values = Convert.ToByte(instrument.CalibrationProcedure.TestPointsOnOutput);

                string fieldbusOrUnit;
                // The final true marks the input side. A non-null fieldbusOrUnit from that call
                // takes priority. Only when it is null do readout and digital blocks fall back to
                // the text of their Unit.
                inputSetupBlock = GetIOSetupFromIOBlock(usbPort, instrument.Input, out fieldbusOrUnit, true);
                if (fieldbusOrUnit != null)
                {
                    MC6Instr.InputFieldbusOrKeyedUnit = fieldbusOrUnit.UnicodeToUTF8();
                }
                else if (instrument.Input is IOBlockAnalogReadout 
                         || instrument.Input is IOBlockDigitalReadout 
                         || instrument.Input is IOBlockDigital)
                {
                    MC6Instr.InputFieldbusOrKeyedUnit = instrument.Input.Unit.ToString();
                }

                // Only a generic float current input gets controller settings. The pressure type
                // selects the controller function, and the converted range becomes a fuzzy search
                // key. A PressureTypes value outside the three cases leaves
                // controller_ctrl_function at 0, and GeneratePressureModuleSearchKey then returns
                // a key of 0.
                if(instrument.Input.IOMethod == IOMethods.GenericFloatCurrentInput)
                {
                    if (instrument.Input is IOBlockPressure)
                    {
                        switch ((instrument.Input as IOBlockPressure).PressureType)
                        {
                            case PressureTypes.Absolute:
                                inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_absp;
                                break;
                            case PressureTypes.Gauge:
                                inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_gauge;
                                break;
                            case PressureTypes.Differential:
                                inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_diff;
                                break;
                        }
                        // Low and High are converted with the input setup block's unit code and
                        // port mode before packing, so the key depends on converted values and not
                        // on the unit the user chose. The 20 passed as module_bits becomes 27
                        // inside the key generator.
                        inputExtraSettings.fuzzy_controller_search_key = GeneratePressureModuleSearchKey(
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockPressure).Low, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockPressure).High, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            (instrument.Input as IOBlockPressure).PressureType, 20);
                    }
                    else if (instrument.Input is IOBlockTemperatureBase)
                    {
                        // Temperature blocks always use the ctrl_temper_c controller function.
                        // With module_bits 20, GenerateTemperatureModuleSearchKey contributes 0
                        // for the module part, leaving only the packed limits.
                        inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_temper_c;
                        inputExtraSettings.fuzzy_controller_search_key = GenerateTemperatureModuleSearchKey(
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockTemperatureBase).Low, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockTemperatureBase).High, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            20);
                    }
                }

                // Sensor supply settings are written only when the pressure block names a supply
                // unit. An empty unit leaves all sensor_supply fields at their defaults.
                if (instrument.Input is IOBlockPressure && (instrument.Input as IOBlockPressure).SensorSupplyUnit != "")
                {
                    Constants.function_port_modes supplyFpm;
                    // The supply unit picks the generation mode: a current unit selects the
                    // current source mode and a voltage unit the voltage mode. Any other unit
                    // still writes the value, but with FPM_NONE_SPECIFIED as the mode.
                    if (UnitHandler.IsCurrentUnit((instrument.Input as IOBlockPressure).SensorSupplyUnit))
                        supplyFpm = Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET;
                    else if (UnitHandler.IsVoltageUnit((instrument.Input as IOBlockPressure).SensorSupplyUnit))
                        supplyFpm = Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET;
                    else
                        supplyFpm = Constants.function_port_modes.FPM_NONE_SPECIFIED;

                    inputExtraSettings.sensor_supply_function = (byte)supplyFpm;

                    // The supply value is converted with its own unit code and the supply mode
                    // chosen above, not with the input setup block's unit.
                    uint Unit = (uint)UnitHandler.UnitToMC6Unit((instrument.Input as IOBlockPressure).SensorSupplyUnit);

                    inputExtraSettings.sensor_supply_output_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockPressure).SensorSupply, Unit, supplyFpm);
                    inputExtraSettings.sensor_supply_unit = (byte)Unit;
                }

                // For temperature inputs the sensor code and temperature scale are packed into one
                // ushort. The scale goes in bits 12 to 15 and the code in the lower bits. This
                // runs only when the input has a method and names a non-empty sensor.
                if (instrument.Input is IOBlockTemperatureBase)
                {
                    if (instrument.Input.IOMethod != IOMethods.None && 
                        ((IOBlockTemperatureBase)instrument.Input).Sensor != null && 
                        ((IOBlockTemperatureBase)instrument.Input).Sensor.ToString() != "")
                    {
                        // GetMC6SensorCodeBySensor returns 0 when the calibrator does not list the
                        // sensor. It may also create a Callendar-Van Dusen sensor on the device
                        // first.
                        ushort sensorCode = GetMC6SensorCodeBySensor(usbPort, ((IOBlockTemperatureBase)instrument.Input).Sensor);
                        // The scale is looked up before the zero-code test, so an unsupported
                        // scale throws UnkonwnTemperatureScale even when the sensor is also
                        // missing.
                        ushort scale = (byte)GetTemperatureScale(((IOBlockTemperatureBase)instrument.Input).TemperatureScale);
                        if (sensorCode == 0)
                        {
                            throw new CommunicationException(((IOBlockTemperatureBase)instrument.Input).Sensor.ToString(), ComStatus.InvalidSensorForCalibrator);
                        }
                        // Worked example: a scale value of 1 shifted by 12 is 0x1000; ORed with
                        // sensor code 0x0005 this gives 0x1005 for MainSensor.
                        scale <<= 12;
                        sensorCode = (ushort)(sensorCode | scale);
                        inputSetupBlock.MainSensor = sensorCode;
                    }

                    // Thermocouple inputs also carry an external reference-junction sensor, packed
                    // the same way as the main sensor, plus a manual RJ temperature and an RJ
                    // mode.
                    if (instrument.Input is IOBlockTemperatureTC)
                    {
                        if (instrument.Input.IOMethod != IOMethods.None &&
                            ((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor != null &&
                            ((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor.ToString() != "")
                        {
                            ushort extSensorCode = GetMC6SensorCodeBySensor(usbPort, ((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor);
                            ushort scale = (byte)GetTemperatureScale(((IOBlockTemperatureBase)((IOBlockTemperatureTC)instrument.Input)).TemperatureScale);
                            if (extSensorCode == 0)
                            {
                                throw new CommunicationException(((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor.ToString(), ComStatus.InvalidSensorForCalibrator);
                            }
                            scale <<= 12;
                            extSensorCode = (ushort)(extSensorCode | scale);
                            inputSetupBlock.ExtRjSensor = extSensorCode;
                        }

                        // The manual RJ temperature is converted and stored whatever the RJ mode
                        // is, using the input unit code and port mode.
                        inputSetupBlock.ManualRjTemperature = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)((IOBlockTemperatureTC)instrument.Input).ManualRJTemperature, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);
                        // RefJunction is filled from the host RJ mode only while it is still 0. A
                        // non-zero value already present in the setup block returned by
                        // GetIOSetupFromIOBlock is kept.
                        if (inputSetupBlock.RefJunction == 0)
                        {
                            // The enum goes through byte and then sbyte because the setup field is
                            // signed.
                            inputSetupBlock.RefJunction = (sbyte)(byte)GetRJMode(((IOBlockTemperatureTC)instrument.Input).RJMode);
                        }
                    }
                }

                // Output side of the transmitter; false marks it as output. Output readout and
                // digital blocks fall back to the text of their Unit when no fieldbus or keyed
                // unit comes back.
                outputSetupBlock = GetIOSetupFromIOBlock(usbPort,instrument.Output, out fieldbusOrUnit, false);
                if (fieldbusOrUnit != null)
                {
                    MC6Instr.OutputFieldbusOrKeyedUnit = fieldbusOrUnit.UnicodeToUTF8();
                }
                else if (instrument.Output is IOBlockAnalogReadout
                         || instrument.Output is IOBlockDigitalReadout 
                         || instrument.Output is IOBlockDigital)
                {
                    MC6Instr.OutputFieldbusOrKeyedUnit = instrument.Output.Unit.ToString();
                }
                

                // Same sensor, scale and RJ packing as for the input, applied to a temperature
                // output block and written into outputSetupBlock.
                if (instrument.Output is IOBlockTemperatureBase)
                {
                    if (instrument.Output.IOMethod != IOMethods.None &&
                        ((IOBlockTemperatureBase)instrument.Output).Sensor != null &&
                        ((IOBlockTemperatureBase)instrument.Output).Sensor.ToString() != "")
                    {
                        ushort sensorCode = GetMC6SensorCodeBySensor(usbPort, ((IOBlockTemperatureBase)instrument.Output).Sensor);
                        ushort scale = (byte)GetTemperatureScale(((IOBlockTemperatureBase)instrument.Output).TemperatureScale);
                        if (sensorCode == 0)
                        {
                            throw new CommunicationException(((IOBlockTemperatureBase)instrument.Output).Sensor.ToString(), ComStatus.InvalidSensorForCalibrator);
                        }
                        scale <<= 12;
                        sensorCode = (ushort)(sensorCode | scale);
                        outputSetupBlock.MainSensor = sensorCode;
                    }

                    if (instrument.Output is IOBlockTemperatureTC)
                    {
                        if (instrument.Output.IOMethod != IOMethods.None &&
                            ((IOBlockTemperatureTC)instrument.Output).ExternalRJSensor != null &&
                            ((IOBlockTemperatureTC)instrument.Output).ExternalRJSensor.ToString() != "")
                        {
                            ushort extSensorCode = GetMC6SensorCodeBySensor(usbPort, ((IOBlockTemperatureTC)instrument.Output).ExternalRJSensor);
                            ushort scale = (byte)GetTemperatureScale(((IOBlockTemperatureBase)((IOBlockTemperatureTC)instrument.Output)).TemperatureScale);
                            if (extSensorCode == 0)
                            {
                                throw new CommunicationException(((IOBlockTemperatureTC)instrument.Output).ExternalRJSensor.ToString(), ComStatus.InvalidSensorForCalibrator);
                            }
                            scale <<= 12;
                            extSensorCode = (ushort)(extSensorCode | scale);
                            outputSetupBlock.ExtRjSensor = extSensorCode;
                        }

                        outputSetupBlock.ManualRjTemperature = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)((IOBlockTemperatureTC)instrument.Output).ManualRJTemperature, outputSetupBlock.unit_code, (Constants.function_port_modes)outputSetupBlock.function_port_mode);
                        if (outputSetupBlock.RefJunction == 0)
                        {
                            outputSetupBlock.RefJunction = (sbyte)(byte)GetRJMode(((IOBlockTemperatureTC)instrument.Output).RJMode);
                        }
                    }
                }



                // Fixed transfer functions map to constant codes. A free transfer function reuses
                // a matching table on the calibrator or creates a new one, so this line can write
                // to the device.
                ioRange.transfer_function_code = GetMC6TransferFunctionFromTransferFunction(usbPort, instrument.TransferFunction);

                // Ranges are stored as a start value plus a span, both in converted units. Worked
                // example: if Low converts to 4 and High to 20, range_0_value is 4 and
                // range_span_value is 16.
                if (instrument.Input != null)
                {
                    ioRange.input_range.range_0_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Input.Low.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);
                    // Low is converted twice, once for the start and once inside the subtraction;
                    // both conversions use the same unit code and mode.
                    ioRange.input_range.range_span_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Input.High.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode) - CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Input.Low.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);
                }

                if (instrument.Output != null)
                {
                    // Output range follows the same start-plus-span rule, using the output setup
                    // block's unit code and port mode.
                    ioRange.output_range.range_0_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Output.Low.ToFloat(), outputSetupBlock.unit_code, (Constants.function_port_modes)outputSetupBlock.function_port_mode);
                    ioRange.output_range.range_span_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Output.High.ToFloat(), outputSetupBlock.unit_code, (Constants.function_port_modes)outputSetupBlock.function_port_mode) - CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Output.Low.ToFloat(), outputSetupBlock.unit_code, (Constants.function_port_modes)outputSetupBlock.function_port_mode);
                }

                // The procedure's set-point delay is narrowed from double to float.
                ioRange.setpoint_delay_time = (float)instrument.CalibrationProcedure.SetPointDelayTime;

                // Error limits, resolutions, adjust multipliers, notes, work order and due-date
                // fields are filled by the shared helper for the transmitter type.
                HandleGeneralProcedureFields(MC6Instr, instrument);

                //database
                DatabaseFlags[] databaseFlags = new DatabaseFlags[2];

                // True when the Old flag is present in errorGraphScaling. GetErrorGraphScaling
                // accepts the value with or without Old and returns the same code for both.
                bool scalingbitsInUse = ((int)errorGraphScaling & (int)ErrorGraphScalings.Old) == (int)ErrorGraphScalings.Old;

                // Byte 0 of the database flags starts as the error graph scaling code. Bit 4 and
                // bit 7 are then adjusted below.
                databaseFlags[0].settings = (byte)GetErrorGraphScaling(errorGraphScaling);
                if (scalingbitsInUse)
                {
                    // With Old set, bit 4 is forced on, and the mask 0x17 covers bits 0 to 2 and
                    // bit 4.
                    databaseFlags[0].settings |= 0x10; //does not look like it is needed for MC6, but for compability leave it - although MC6 does not support scaling half
                    databaseFlags[0].mask = 0b_0001_0111;
                }
                else
                {
                    databaseFlags[0].mask = 0b_0011_0111;
                    databaseFlags[0].mask = 0b_0000_0111;
                }

                // Bit 7 of byte 0 carries allowSaveAsBoth, and bit 7 is always added to the mask
                // afterwards. Worked example: without Old and with allowSaveAsBoth, settings
                // become scaling code | 0x80 and the mask ends as 0x07 | 0x80 = 0x87.
                if (allowSaveAsBoth)
                {
                    databaseFlags[0].settings |= 0x80;
                }
                else
                {
                    databaseFlags[0].settings &= 0b_0111_1111;
                }
                databaseFlags[0].mask |= 0x80;

                //---

                if (requireAbnormalPointNote)
                {
                    // Byte 1, bit 3 (0x08) carries requireAbnormalPointNote. Elements of the new
                    // array start at zero, so the clearing branch leaves the bit 0, and the mask
                    // always includes bit 3.
                    databaseFlags[1].settings |= 0b_1000;
                }
                else
                {
                    databaseFlags[1].settings &= 0b_1111_0111;
                }
                databaseFlags[1].mask |= 0b_1000;

                //---

                if (denyPointSkipping)
                {
                    // Byte 1, bit 4 (0x10) carries denyPointSkipping, and the mask always includes
                    // it. When both options are on, byte 1 ends with settings 0x18 and mask 0x18.
                    databaseFlags[1].settings |= 0b_0001_0000;
                }
                else
                {
                    databaseFlags[1].settings &= 0b_1110_1111;
                }
                databaseFlags[1].mask |= 0b_0001_0000;

                // The two-byte array is stored whole; byte 0 holds the graph scaling and save
                // flags, byte 1 the note and skip flags.
                MC6Instr.DatabaseFlags = databaseFlags;
                //done database

                if (instrument.CalibrationProcedure.TestPointScalabilityMode == ProcedureBase.TestPointScalabilityModes.InputIsBelowUpperRange)
                {
                    // Scaling the procedure's test points must happen before the lookups below,
                    // because fixed and user test point sets are matched against the values after
                    // this conversion.
                    CIHelpers.TestPointsToScalableValues(instrument);
                }

                int tpCode;
                Constants.stepping_modes mode;
                // The calls short-circuit in a set order. Built-in fixed sets are tried first,
                // stored user sets only when no fixed set matches, and a new user set is created
                // on the calibrator only when neither matches. Each helper assigns tpCode and mode
                // in every path.
                if (!GetExistingFixedCalibrationPointSettings(
                        instrument.CalibrationProcedure.TestPoints, out tpCode, out mode) &&
                    !GetExistingUserCalibrationPointSettings(
                        usbPort, instrument.CalibrationProcedure.TestPoints, out tpCode, out mode))
                {
                        // A new set is named with the current short date, " - " and the number of
                        // test points, converted to UTF-8.
                        CreateCalibrationPoints(usbPort, instrument.CalibrationProcedure.TestPoints, out tpCode, out mode, Conv.UnicodeToUTF8(
                            DateTime.Now.ToShortDateString() + " - " + instrument.CalibrationProcedure.TestPoints.Count));
                }
                // Code and stepping mode are stored together; the mode records whether the matched
                // set is used as stored, reversed or expanded up-down or down-up.
                ioRange.test_point_set_code = tpCode;
                ioRange.test_point_repeat_mode = (byte)mode;

                // The largest MaxDeviation among the test points is divided by 100. Worked
                // example: a largest deviation of 0.5 gives 0.005. For an empty list the helper
                // returns double.MinValue, which is then divided by 100.
                ioRange.test_point_deviation_limit = (float)GetMaxTestPointDeviation(instrument.CalibrationProcedure.TestPoints) / 100;

                // IORange is a complete value here; nothing on the transmitter path writes to it
                // after this.
                MC6Instr.IORange = ioRange;

            }

            #endregion

            #region Switch System

            else if (instr is InstrumentSwitch)
            {
                // Switch path. It fills SwitchInstrumentRange and SwitchScanRanges in place of an
                // IORange.
                InstrumentSwitch instrument = (InstrumentSwitch)instr;
                // Holds the input range, expected set and reset points, error directions, repeat
                // count, default state and reset multiplier flag.
                SwitchInstrumentRange switchInstrumentRange = new SwitchInstrumentRange();

                string fieldbusOrUnit;
                // Unlike the transmitter path, a null fieldbusOrUnit here leaves
                // InputFieldbusOrKeyedUnit unset, and no fallback to the block's Unit is applied.
                inputSetupBlock = GetIOSetupFromIOBlock(usbPort, instrument.Input, out fieldbusOrUnit, true);
                if (fieldbusOrUnit != null)
                {
                    MC6Instr.InputFieldbusOrKeyedUnit = fieldbusOrUnit.UnicodeToUTF8();
                }

                // Controller function and fuzzy module search key for a generic float current
                // input, built the same way as on the transmitter path.
                if (instrument.Input.IOMethod == IOMethods.GenericFloatCurrentInput)
                {
                    if (instrument.Input is IOBlockPressure)
                    {
                        switch ((instrument.Input as IOBlockPressure).PressureType)
                        {
                            case PressureTypes.Absolute:
                                inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_absp;
                                break;
                            case PressureTypes.Gauge:
                                inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_gauge;
                                break;
                            case PressureTypes.Differential:
                                inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_diff;
                                break;
                        }
                        inputExtraSettings.fuzzy_controller_search_key = GeneratePressureModuleSearchKey(
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockPressure).Low, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockPressure).High, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            (instrument.Input as IOBlockPressure).PressureType, 20);
                    }
                    else if (instrument.Input is IOBlockTemperatureBase)
                    {
                        inputExtraSettings.controller_ctrl_function = (byte)Constants.extra_fetaure_controller_function.ctrl_temper_c;
                        inputExtraSettings.fuzzy_controller_search_key = GenerateTemperatureModuleSearchKey(
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockTemperatureBase).Low, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockTemperatureBase).High, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode),
                            20);
                    }
                }

                // Sensor supply handling as on the transmitter path: the unit selects current or
                // voltage generation, and the value is converted with the supply unit's own code.
                if (instrument.Input is IOBlockPressure && (instrument.Input as IOBlockPressure).SensorSupplyUnit != "")
                {
                    Constants.function_port_modes supplyFpm;
                    if (UnitHandler.IsCurrentUnit((instrument.Input as IOBlockPressure).SensorSupplyUnit))
                        supplyFpm = Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET;
                    else if (UnitHandler.IsVoltageUnit((instrument.Input as IOBlockPressure).SensorSupplyUnit))
                        supplyFpm = Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET;
                    else
                        supplyFpm = Constants.function_port_modes.FPM_NONE_SPECIFIED;

                    inputExtraSettings.sensor_supply_function = (byte)supplyFpm;

                    uint Unit = (uint)UnitHandler.UnitToMC6Unit((instrument.Input as IOBlockPressure).SensorSupplyUnit);

                    inputExtraSettings.sensor_supply_output_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.Input as IOBlockPressure).SensorSupply, Unit, supplyFpm);
                    inputExtraSettings.sensor_supply_unit = (byte)Unit;
                }

                // Sensor, scale and reference-junction packing for a temperature input, identical
                // to the transmitter input handling.
                if (instrument.Input is IOBlockTemperatureBase)
                {
                    if (instrument.Input.IOMethod != IOMethods.None &&
                        ((IOBlockTemperatureBase)instrument.Input).Sensor != null &&
                        ((IOBlockTemperatureBase)instrument.Input).Sensor.ToString() != "")
                    {
                        ushort sensorCode = GetMC6SensorCodeBySensor(usbPort, ((IOBlockTemperatureBase)instrument.Input).Sensor);
                        ushort scale = (byte)GetTemperatureScale(((IOBlockTemperatureBase)instrument.Input).TemperatureScale);
                        if (sensorCode == 0)
                        {
                            throw new CommunicationException(((IOBlockTemperatureBase)instrument.Input).Sensor.ToString(), ComStatus.InvalidSensorForCalibrator);
                        }
                        scale <<= 12;
                        sensorCode = (ushort)(sensorCode | scale);
                        inputSetupBlock.MainSensor = sensorCode;
                    }

                    if (instrument.Input is IOBlockTemperatureTC)
                    {
                        if (instrument.Input.IOMethod != IOMethods.None &&
                            ((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor != null &&
                            ((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor.ToString() != "")
                        {
                            ushort extSensorCode = GetMC6SensorCodeBySensor(usbPort, ((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor);
                            ushort scale = (byte)GetTemperatureScale(((IOBlockTemperatureBase)((IOBlockTemperatureTC)instrument.Input)).TemperatureScale);
                            if (extSensorCode == 0)
                            {
                                throw new CommunicationException(((IOBlockTemperatureTC)instrument.Input).ExternalRJSensor.ToString(), ComStatus.InvalidSensorForCalibrator);
                            }
                            scale <<= 12;
                            extSensorCode = (ushort)(extSensorCode | scale);
                            inputSetupBlock.ExtRjSensor = extSensorCode;
                        }

                        inputSetupBlock.ManualRjTemperature = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)((IOBlockTemperatureTC)instrument.Input).ManualRJTemperature, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);
                        if (inputSetupBlock.RefJunction == 0)
                        {
                            inputSetupBlock.RefJunction = (sbyte)(byte)GetRJMode(((IOBlockTemperatureTC)instrument.Input).RJMode);
                        }
                    }
                }


                // The switch input range is stored as a converted start plus a converted span, as
                // for transmitters.
                switchInstrumentRange.input_range.range_0_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Input.Low.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);
                switchInstrumentRange.input_range.range_span_value = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Input.High.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode) - CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Input.Low.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);

                // Set and reset points are read from the output block but converted with the input
                // setup block's unit code and port mode.
                switchInstrumentRange.expected_set_point = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Output.SetPoint.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);
                switchInstrumentRange.expected_reset_point = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, instrument.Output.ReSetPoint.ToFloat(), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);

                // Separate error directions for the set point and the reset point; NotSet and
                // unknown values throw UnknownErrorDirection.
                switchInstrumentRange.set_point_error_calculation = (byte)GetErrorCalcDirection(instrument.CalibrationProcedure.ErrDirecnSet);
                switchInstrumentRange.reset_point_error_calculation = (byte)GetErrorCalcDirection(instrument.CalibrationProcedure.ErrDirecnReset);

                // TestRepeatCount counts all runs, while the device field counts extra runs.
                // Worked example: 3 runs give desired_extra_repeats 2, and 1 run gives 0. Zero or
                // a negative count throws InvalidValueSwitch.
                if (instrument.CalibrationProcedure.TestRepeatCount > 0 )
                {
                    switchInstrumentRange.desired_extra_repeats = (ushort)(instrument.CalibrationProcedure.TestRepeatCount - 1);
                }
                else
                {
                    throw new CommunicationException(instrument.CalibrationProcedure.TestRepeatCount.ToString(), ComStatus.InvalidValueSwitch);
                }

                // Output setup for the switch contact; the fieldbusOrUnit returned here is not
                // stored on the switch path.
                outputSetupBlock = GetIOSetupFromIOBlock(usbPort, instrument.Output, out fieldbusOrUnit, false);

                //not yet implemented in cim. By default false.
                outputSetupBlock.SwitchSound = 0;

                // Only two contact types are accepted. Opto uses trigger level 0, and a wet relay
                // encodes its trigger voltage through GetTriggerLevelFromCMX. Every other contact
                // type throws ContactTypeNotSupported.
                if (instrument.Output.ContactType == ContactTypes.Opto)
                {
                    outputSetupBlock.TriggerLevel = 0;
                }
                else if (instrument.Output.ContactType == ContactTypes.WetRelay)
                {
                    // Worked example: a trigger level of 2.5 is encoded as 2.5 × 10 + 50 = 75.
                    // Levels outside −1 to 14 throw before encoding.
                    outputSetupBlock.TriggerLevel = (sbyte)(byte)GetTriggerLevelFromCMX(instrument.Output.TriggerLevel);
                }
                else
                {
                    throw new CommunicationException(instrument.Output.ContactType.ToString(), ComStatus.ContactTypeNotSupported);
                }

                // Scan settings describe the ramp used to find the switch points, the delays
                // between steps and whether a prescan runs first.
                SwitchScanRanges switchScanRanges = new SwitchScanRanges();

                // Ramp start is the converted ScanLowLimit.
                switchScanRanges.switch_ramp_start = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)instrument.CalibrationProcedure.ScanLowLimit, inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);
                // The end field receives the converted width ScanHighLimit − ScanLowLimit, not the
                // converted high limit. For example, limits 2 and 10 pass 8 to the conversion.
                switchScanRanges.switch_ramp_end = CommHandler.ConvertAnyUnitToBaseUnit(usbPort, (float)(instrument.CalibrationProcedure.ScanHighLimit - instrument.CalibrationProcedure.ScanLowLimit), inputSetupBlock.unit_code, (Constants.function_port_modes)inputSetupBlock.function_port_mode);

                // Delays must lie in 0 to 65530 so that the ushort cast below cannot wrap; values
                // outside that range throw with the invariant-culture text of the value.
                if (instrument.CalibrationProcedure.PrescanStepDelay < 0 ||
                    instrument.CalibrationProcedure.PrescanStepDelay > 65530)
                {
                    throw new CommunicationException(instrument.CalibrationProcedure.PrescanStepDelay.ToString(CultureInfo.InvariantCulture), ComStatus.InvalidPrescanDelay);
                }
                switchScanRanges.prescan_step_delay = (ushort)instrument.CalibrationProcedure.PrescanStepDelay;

                // Same 0 to 65530 range check for the final ramp delay before it is narrowed to
                // ushort.
                if (instrument.CalibrationProcedure.FinalRampDelay < 0 ||
                    instrument.CalibrationProcedure.FinalRampDelay > 65530)
                {
                    throw new CommunicationException(instrument.CalibrationProcedure.FinalRampDelay.ToString(CultureInfo.InvariantCulture), ComStatus.InvalidFinalRampDelay);
                }
                switchScanRanges.switch_ramp_delay = (ushort)instrument.CalibrationProcedure.FinalRampDelay;

                // A prescan cannot be combined with a manually entered input, so that combination
                // throws InvalidPrescanManual with an empty value text.
                if (instrument.CalibrationProcedure.Prescanning && instrument.Input.IOMethod == IOMethods.Manual)
                {
                    throw new CommunicationException("", ComStatus.InvalidPrescanManual);
                }
                // Prescanning is stored as byte 1 or 0.
                switchScanRanges.switch_prescan_in_use = Convert.ToByte(instrument.CalibrationProcedure.Prescanning);

                // The output's default state is cast directly to a byte code.
                switchInstrumentRange.switch_default_state = (byte)instrument.Output.SetState;

                // The multiplier flag is set only when ResetErrMult differs from exactly 1, but
                // the multiplier itself is stored in both branches. GetResetErrorMultiplier reads
                // the flag back and returns 1.0 when it is off. Worked example: 1.5 gives flag 1
                // and stored value 1.5.
                if (instrument.CalibrationProcedure.ResetErrMult != 1)
                {
                    // BitConverter.GetBytes(true)[0] is 1, so the flag byte becomes 1; the false
                    // branch gives 0.
                    switchInstrumentRange.use_reset_point_error_multiplier = (byte)BitConverter.GetBytes(true)[0];
                    MC6Instr.SwitchResetPointErrorMultiplier = (float)instrument.CalibrationProcedure.ResetErrMult;
                }
                else
                {
                    switchInstrumentRange.use_reset_point_error_multiplier = (byte)BitConverter.GetBytes(false)[0];
                    MC6Instr.SwitchResetPointErrorMultiplier = (float)instrument.CalibrationProcedure.ResetErrMult;
                }


                // Both switch structures are complete at this point and are stored before the
                // shared procedure fields are filled.
                MC6Instr.SwitchScanRanges = switchScanRanges;
                MC6Instr.SwitchInstrumentRange = switchInstrumentRange;

                // Same shared helper as on the transmitter path; its switch branch fills limits,
                // multipliers, notes and the due date.
                HandleGeneralProcedureFields(MC6Instr, instrument);

                //BEGIN database
                DatabaseFlags[] databaseFlags = new DatabaseFlags[2];

                // The switch flag byte 0 uses XOR instead of OR and AND. The Old flag is removed
                // with XOR before lookup, because it is known to be set here.
                if (((int)errorGraphScaling & (int)ErrorGraphScalings.Old) == (int)ErrorGraphScalings.Old)
                {
                    if (allowSaveAsBoth)
                    {
                        // Old with allowSaveAsBoth: bit 7 and bit 4 are each toggled on the
                        // scaling code. Both end up set when the code has them clear, and the mask
                        // is 0.
                        databaseFlags[0].settings = (byte)((byte)GetErrorGraphScaling(errorGraphScaling ^ ErrorGraphScalings.Old) ^ 0x80);
                        databaseFlags[0].settings = (byte)(databaseFlags[0].settings ^ 0x10);
                        databaseFlags[0].mask = 0;
                    }
                    else
                    {
                        // Old without allowSaveAsBoth toggles only bit 4 and leaves mask 0x80.
                        databaseFlags[0].settings = (byte)GetErrorGraphScaling(errorGraphScaling ^ ErrorGraphScalings.Old);
                        databaseFlags[0].settings = (byte)(databaseFlags[0].settings ^ 0x10);
                        databaseFlags[0].mask = 0x80; //0x80 mask as this should never be used
                    }
                }
                else
                {
                    if (allowSaveAsBoth)
                    {
                        // Without Old and with allowSaveAsBoth, only bit 7 is toggled on the
                        // scaling code.
                        databaseFlags[0].settings = (byte)((byte)GetErrorGraphScaling(errorGraphScaling) ^ 0x80);
                        databaseFlags[0].mask = 0x10; //0x10 mask as this should never be used
                    }
                    else
                    {
                        // Without Old and without allowSaveAsBoth, settings are the plain scaling
                        // code. The mask becomes 0x80 XOR 0x10 = 0x90.
                        databaseFlags[0].settings = (byte)GetErrorGraphScaling(errorGraphScaling);
                        databaseFlags[0].mask = 0x80;
                        databaseFlags[0].mask = (byte)(databaseFlags[0].mask ^ 0x10);
                    }

                }

                // Byte 1 is handled as on the transmitter path: bit 3 follows
                // requireAbnormalPointNote and bit 4 follows denyPointSkipping, and each bit is
                // always added to the mask.
                if (requireAbnormalPointNote)
                {
                    databaseFlags[1].mask |= 0b_1000;
                    databaseFlags[1].settings |= 0b_1000;
                }
                else
                {
                    databaseFlags[1].mask |= 0b_1000;
                    databaseFlags[1].settings &= 0b_1111_0111;
                }

                if (denyPointSkipping)
                {
                    databaseFlags[1].mask |= 0b_0001_0000;
                    databaseFlags[1].settings |= 0b_0001_0000;
                }
                else
                {
                    databaseFlags[1].mask |= 0b_0001_0000;
                    databaseFlags[1].settings &= 0b_1110_1111;
                }

                // Stores the two-byte flag array for the switch.
                MC6Instr.DatabaseFlags = databaseFlags;
            }
            #endregion

            else
            {
                // Any Instrument that is neither an InstrumentXmtr nor an InstrumentSwitch is
                // rejected here, after the capability check has already run.
                throw new CommunicationException("", ComStatus.UnknownInstrument);
            }


            // The setup blocks and extra settings are stored last, after all branch-specific edits
            // to them are finished.
            MC6Instr.OutputSetupBlock = outputSetupBlock;
            MC6Instr.InputSetupBlock = inputSetupBlock;
            MC6Instr.InputExtraSettings = inputExtraSettings;
            // DriverPrivateData carries an XML record of the original input and output block types
            // and, for transmitters, the advancement method.
            MC6Instr.DriverPrivateData = GetSettingsDataXml(instr);

            return MC6Instr;
        }

        /// <summary>
        /// Fills the error limit, resolution, adjust multiplier, accept method, repeat, note, work
        /// order and due-date parts of MC6Instr from the procedure of a transmitter or switch. The
        /// four limit and calculation structures start from defaults and are stored at the end
        /// whatever the type. An instrument of neither type therefore gets all four at their
        /// defaults.
        /// </summary>
        private static void HandleGeneralProcedureFields(MC6Instrument MC6Instr, Instrument inst)
        {
            // These structures are filled locally and stored together at the end; the reflection
            // helper's result is assigned back each time, so the value stored is the updated one.
            ErrorLimits errorLimits = new ErrorLimits();
            OtherErrorLimits otherErrorLimits = new OtherErrorLimits();
            ErrorCalculation errorCalculation = new ErrorCalculation();
            AcceptMethod acceptMethod = new AcceptMethod();

            if (inst is InstrumentXmtr)
            {
                // Work order number and start and end dates are copied as given; each date is
                // wrapped in the calibrator's Date type.
                MC6Instr.WorkOrderNumber = ((InstrumentXmtr)inst).CalibrationProcedure.WorkorderNumber;

                WorkOrderParameters workOrderParameters;
                workOrderParameters.work_order_start_date = new Date(((InstrumentXmtr)inst).CalibrationProcedure.WorkorderStartDate);
                workOrderParameters.work_order_end_date = new Date(((InstrumentXmtr)inst).CalibrationProcedure.WorkorderEndDate);

                MC6Instr.WorkOrderParameters = workOrderParameters;

                // For reading-percentage errors the basic reject limit comes from
                // RejectIfRelative; for every other error type it comes from RejectIfConstant.
                if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.ReadingPercentage)
                {
                    errorLimits.reject_limit_basic_0 = (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.RejectIfRelative;
                    // Extra limits go into the numbered fields reject_limit_basic_1, _2 and so on,
                    // through a field-name lookup. Worked example: two ErrorLimits entries fill
                    // fields _1 and _2 from indexes 0 and 1. A null list compares as false under
                    // ?. and runs no iterations.
                    for (int i = 0;
                        ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                        i++)
                    {
                        errorLimits = (ErrorLimits)
                            Util.GetFieldAndSetValue(errorLimits, 
                                "reject_limit_basic_" + (i + 1),
                                (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].RejectIfRelative);
                    }
                }
                else //IF PERSENTAGE OR ABSOLUTE USE THIS
                {
                    errorLimits.reject_limit_basic_0 = (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.RejectIfConstant;
                    for (int i = 0;
                        ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                        i++)
                    {
                        errorLimits = (ErrorLimits)
                            Util.GetFieldAndSetValue(errorLimits,
                                "reject_limit_basic_" + (i + 1),
                                (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].RejectIfConstant);
                    }
                }

                // Reading-based reject limits depend on the side the error is calculated on. Input
                // and projected sides divide a percentage by the input span, the output side
                // divides by the output span, and any other side throws InvalidErrorCalcMethod.
                if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorCalcSide == ProcedureBase.ErrorCalcSides.Input ||
                    ((InstrumentXmtr)inst).CalibrationProcedure.ErrorCalcSide == ProcedureBase.ErrorCalcSides.Projected)
                {
                    
                    if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.Percentage)
                    {
                        // Worked example: RejectIfRelative 0.5 with an input span of 16 gives 0.5
                        // / 16 = 0.03125.
                        errorLimits.reject_limit_reading_0 = (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.RejectIfRelative / (float)(double)((InstrumentXmtr)inst).Input.Span;
                        for (int i = 0;
                            ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                            i++)
                        {
                            errorLimits = (ErrorLimits)
                                Util.GetFieldAndSetValue(errorLimits,
                                    "reject_limit_reading_" + (i + 1),
                                    (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].RejectIfRelative / (float)(double)((InstrumentXmtr)inst).Input.Span);
                        }
                    }
                    else if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.PointConstant)
                    {
                        // For PointConstant the relative value is treated as a percentage. Worked
                        // example: 0.25 becomes 0.0025.
                        errorLimits.reject_limit_reading_0 = (float)((double)((InstrumentXmtr)inst).CalibrationProcedure.RejectIfRelative / 100);
                        for (int i = 0;
                            ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                            i++)
                        {
                            errorLimits = (ErrorLimits)
                                Util.GetFieldAndSetValue(errorLimits,
                                    "reject_limit_reading_" + (i + 1),
                                    (float)((double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].RejectIfRelative / 100));
                        }
                    }
                    else
                    {
                        // Error types other than Percentage and PointConstant store 0 for the base
                        // reading limit and for every numbered one.
                        errorLimits.reject_limit_reading_0 = 0;
                        for (int i = 0;
                            ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                            i++)
                        {
                            errorLimits = (ErrorLimits)
                                Util.GetFieldAndSetValue(errorLimits,
                                    "reject_limit_reading_" + (i + 1),
                                    0f);
                        }
                    }
                }
                else if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorCalcSide == ProcedureBase.ErrorCalcSides.Output)
                {
                    if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.Percentage)
                    {
                        // Same percentage rule as on the input side, but divided by the output
                        // span. For example, 0.5 over an output span of 100 gives 0.005.
                        errorLimits.reject_limit_reading_0 = (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.RejectIfRelative / (float)(double)((InstrumentXmtr)inst).Output.Span;
                        for (int i = 0;
                            ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                            i++)
                        {
                            errorLimits = (ErrorLimits)
                                Util.GetFieldAndSetValue(errorLimits,
                                    "reject_limit_reading_" + (i + 1),
                                    (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].RejectIfRelative / (float)(double)((InstrumentXmtr)inst).Output.Span);
                        }
                    }
                    else if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorType == ProcedureBase.ErrorTypes.PointConstant)
                    {
                        errorLimits.reject_limit_reading_0 = (float)((double)((InstrumentXmtr)inst).CalibrationProcedure.RejectIfRelative / 100);
                        for (int i = 0;
                            ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                            i++)
                        {
                            errorLimits = (ErrorLimits)
                                Util.GetFieldAndSetValue(errorLimits,
                                    "reject_limit_reading_" + (i + 1),
                                    (float)((double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].RejectIfRelative / 100));
                        }
                    }
                    else
                    {
                        errorLimits.reject_limit_reading_0 = 0;
                        for (int i = 0;
                            ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                            i++)
                        {
                            errorLimits = (ErrorLimits)
                                Util.GetFieldAndSetValue(errorLimits,
                                    "reject_limit_reading_" + (i + 1),
                                    0f);
                        }
                    }
                }
                else
                {
                    // Reached only when ErrorCalcSide is none of Input, Projected or Output. The
                    // exception text carries the ErrorType value.
                    throw new CommunicationException(((InstrumentXmtr)inst).CalibrationProcedure.ErrorType.ToString(), ComStatus.InvalidErrorCalcMethod);
                }

                // Transition points go into change_point_to_1, _2 and so on. With PercentOfSpan,
                // 50 is stored as 0.5.
                if (((InstrumentXmtr)inst).CalibrationProcedure.TransitionPointUnit == TransitionPointUnits.PercentOfSpan)
                {
                    for (int i = 0;
                        ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                        i++)
                    {
                        errorLimits = (ErrorLimits)
                            Util.GetFieldAndSetValue(errorLimits,
                                "change_point_to_" + (i + 1),
                                (float)((double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].TransitionPoint / 100));
                    }
                }
                else if (((InstrumentXmtr)inst).CalibrationProcedure.TransitionPointUnit == TransitionPointUnits.PresentationUnit)
                {
                    for (int i = 0;
                        ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                        i++)
                    {
                        // With PresentationUnit the transition point is divided by the output span
                        // whatever the calc side is. For example, 8 over a span of 16 gives 0.5.
                        errorLimits = (ErrorLimits)
                            Util.GetFieldAndSetValue(errorLimits,
                                "change_point_to_" + (i + 1),
                                (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].TransitionPoint / (float)(double)((InstrumentXmtr)inst).Output.Span);
                    }
                }
                else if (((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > 0)
                {
                    // An unknown transition point unit is rejected only when there is at least one
                    // limit entry; with a null or empty list it is ignored.
                    throw new Exception("Invalid TransitionPointUnit. Please correct the problem.");
                }

                // Resolutions are mapped from ValueResolution to the calibrator's signed display
                // code. The base resolution goes in error_resolution_max_0 and each limit entry's
                // resolution in the numbered fields after it.
                errorCalculation.error_resolution_max_0 = ConvertCIResolutionToMC6Resolution(((InstrumentXmtr)inst).CalibrationProcedure.ErrorResolution);
                for (int i = 0;
                    ((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits?.Count > i;
                    i++)
                {
                    errorCalculation = (ErrorCalculation)
                        Util.GetFieldAndSetValue(errorCalculation,
                            "error_resolution_max_" + (i + 1),
                            ConvertCIResolutionToMC6Resolution(((InstrumentXmtr)inst).CalibrationProcedure.ErrorLimits[i].ErrorResolution));
                }

                // A multiplier holding an illegal value is sent as 0; the same rule applies to
                // AdjustTo and DoNotAdjustIf.
                if (((InstrumentXmtr)inst).CalibrationProcedure.AdjustIf.IsIllegalValue)
                {
                    otherErrorLimits.adjust_limit_multiplier = 0;
                }
                else
                {
                    otherErrorLimits.adjust_limit_multiplier = (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.AdjustIf;
                }

                if (((InstrumentXmtr)inst).CalibrationProcedure.AdjustTo.IsIllegalValue)
                {
                    otherErrorLimits.adjust_to_limit_multiplier = 0;
                }
                else
                {
                    otherErrorLimits.adjust_to_limit_multiplier = (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.AdjustTo;
                }

                if (((InstrumentXmtr)inst).CalibrationProcedure.DoNotAdjustIf.IsIllegalValue)
                {
                    otherErrorLimits.do_not_adjust_limit_multiplier = 0;
                }
                else
                {
                    otherErrorLimits.do_not_adjust_limit_multiplier = (float)(double)((InstrumentXmtr)inst).CalibrationProcedure.DoNotAdjustIf;
                }
                
                // The asymmetry correction is copied without an illegal-value check.
                otherErrorLimits.reject_limit_asymmetry_correction = (float)((InstrumentXmtr)inst).CalibrationProcedure.AsymmetricErrorLimitMultiplier;

                // Error type and calc side are combined into one calibrator code; unsupported
                // pairs throw InvalidErrorCalcMethod.
                errorCalculation.error_calc_method = GetMC6ErrorTypeFromErrorType(((InstrumentXmtr)inst).CalibrationProcedure.ErrorType, ((InstrumentXmtr)inst).CalibrationProcedure.ErrorCalcSide);

                // The accept method keeps only the manual or automatic part of CalibrationMethod.
                // The free or supervised part goes into DriverPrivateData through
                // GetAdvancementMethodFromCalibrationMethod.
                acceptMethod.accept_method_code = (byte)GetPointAcceptMethodFromCalibrationMethod(((InstrumentXmtr)inst).CalibrationProcedure.CalibrationMethod);
                acceptMethod.require_stable_output_signal = Convert.ToByte(((InstrumentXmtr)inst).CalibrationProcedure.RequireStableOutputSignal);

                DesiredCalibrationRepeats desiredCalibrationRepeats = new DesiredCalibrationRepeats();
                // Repeat counts are narrowed to ushort with unchecked casts.
                desiredCalibrationRepeats.desired_as_found_repeats = (ushort)((InstrumentXmtr)inst).CalibrationProcedure.AsFoundRepeatCount;
                desiredCalibrationRepeats.desired_as_left_repeats = (ushort)((InstrumentXmtr)inst).CalibrationProcedure.AsLeftRepeatCount;
                MC6Instr.DesiredCalibrationRepeats = desiredCalibrationRepeats;

                // Notes are converted to UTF-8, as the identification fields were.
                MC6Instr.BeforeCalibrationNote = ((InstrumentXmtr)inst).CalibrationProcedure.BeforeCalibrationNote.UnicodeToUTF8();
                MC6Instr.AdjustmentNote = ((InstrumentXmtr)inst).CalibrationProcedure.AdjustmentNote.UnicodeToUTF8();
                MC6Instr.AfterCalibrationNote = ((InstrumentXmtr)inst).CalibrationProcedure.AfterCalibrationNote.UnicodeToUTF8();

                CalibrationDueInterval calibrationDueInterval = new CalibrationDueInterval();
                // The interval value is narrowed to ushort, and the period unit is mapped to a
                // calibrator unit code and then to byte.
                calibrationDueInterval.calibration_interval_value = (ushort)((InstrumentXmtr)inst).CalibrationProcedure.CalibrationPeriodDisplayValue;
                calibrationDueInterval.calibration_interval_unit = (byte)UnitHandler.UnitToMC6Unit(((InstrumentXmtr)inst).CalibrationProcedure.CalibrationPeriodUnit);
                // A due date equal to default(DateTime) counts as absent, and calibration_due_date
                // keeps its default. The switch branch has no such check.
                if (((InstrumentXmtr)inst).CalibrationProcedure.CalibrationDueDate != default(DateTime))
                {
                    calibrationDueInterval.calibration_due_date = new Date(((InstrumentXmtr)inst).CalibrationProcedure.CalibrationDueDate);
                }
                calibrationDueInterval.due_date_calculation_formula = (byte)Constants.calibration_due_calculations.CDC_WITH_INTERVAL_VALUE; //also CDC_WHOLE_CALENDAR_MONTHS, CDC_DUE_DATE_EXACT_UNIT_V
                
                MC6Instr.CalibrationDueInterval = calibrationDueInterval;

            }


            // Switch procedures have a single reject limit and no numbered limit entries, so only
            // the base fields are written.
            if (inst is InstrumentSwitch)
            {
                MC6Instr.WorkOrderNumber = ((InstrumentSwitch)inst).CalibrationProcedure.WorkorderNumber;

                WorkOrderParameters work_order_parameters;
                work_order_parameters.work_order_start_date = new Date(((InstrumentSwitch)inst).CalibrationProcedure.WorkorderStartDate);
                work_order_parameters.work_order_end_date = new Date(((InstrumentSwitch)inst).CalibrationProcedure.WorkorderEndDate);

                MC6Instr.WorkOrderParameters = work_order_parameters;

                // RejectIf fills the basic limit, and the reading-based limit is always 0 for
                // switches.
                errorLimits.reject_limit_basic_0 = (float)(double)((InstrumentSwitch)inst).CalibrationProcedure.RejectIf;
                errorLimits.reject_limit_reading_0 = 0;
                
                // Only the base resolution field is set for switches.
                errorCalculation.error_resolution_max_0 = ConvertCIResolutionToMC6Resolution(((InstrumentSwitch)inst).CalibrationProcedure.ErrorResolution);

                if (((InstrumentSwitch)inst).CalibrationProcedure.AdjustIf.IsIllegalValue)
                {
                    otherErrorLimits.adjust_limit_multiplier = 0;
                }
                else
                {
                    otherErrorLimits.adjust_limit_multiplier = (float)(double)((InstrumentSwitch)inst).CalibrationProcedure.AdjustIf;
                }

                if (((InstrumentSwitch)inst).CalibrationProcedure.AdjustTo.IsIllegalValue)
                {
                    otherErrorLimits.adjust_to_limit_multiplier = 0;
                }
                else
                {
                    otherErrorLimits.adjust_to_limit_multiplier = (float)(double)((InstrumentSwitch)inst).CalibrationProcedure.AdjustTo;
                }

                if (((InstrumentSwitch)inst).CalibrationProcedure.DoNotAdjustIf.IsIllegalValue)
                {
                    otherErrorLimits.do_not_adjust_limit_multiplier = 0;
                }
                else
                {
                    otherErrorLimits.do_not_adjust_limit_multiplier = (float)(double)((InstrumentSwitch)inst).CalibrationProcedure.DoNotAdjustIf;
                }

                otherErrorLimits.reject_limit_asymmetry_correction = (float)((InstrumentSwitch)inst).CalibrationProcedure.AsymmetricErrorLimitMultiplier;
                
                // Switches always combine their ErrorType with the Input side when the calibrator
                // code is chosen.
                errorCalculation.error_calc_method = GetMC6ErrorTypeFromErrorType(((InstrumentSwitch)inst).CalibrationProcedure.ErrorType, ProcedureBase.ErrorCalcSides.Input);

                // AutoTest alone picks automatic or manual acceptance; switches write no
                // advancement method and no stable-output flag.
                if (((InstrumentSwitch)inst).CalibrationProcedure.AutoTest)
                {
                    acceptMethod.accept_method_code = (byte)Constants.calibration_methods.CM_AUTOMATIC;
                }
                else
                {
                    acceptMethod.accept_method_code = (byte)Constants.calibration_methods.CM_MANUAL;
                }

                DesiredCalibrationRepeats desiredCalibrationRepeats = new DesiredCalibrationRepeats();
                desiredCalibrationRepeats.desired_as_found_repeats = (ushort)((InstrumentSwitch)inst).CalibrationProcedure.AsFoundRepeatCount;
                desiredCalibrationRepeats.desired_as_left_repeats = (ushort)((InstrumentSwitch)inst).CalibrationProcedure.AsLeftRepeatCount;
                MC6Instr.DesiredCalibrationRepeats = desiredCalibrationRepeats;

                MC6Instr.BeforeCalibrationNote = ((InstrumentSwitch)inst).CalibrationProcedure.BeforeCalibrationNote.UnicodeToUTF8();
                MC6Instr.AdjustmentNote = ((InstrumentSwitch)inst).CalibrationProcedure.AdjustmentNote.UnicodeToUTF8();
                MC6Instr.AfterCalibrationNote = ((InstrumentSwitch)inst).CalibrationProcedure.AfterCalibrationNote.UnicodeToUTF8();

                CalibrationDueInterval calibrationDueInterval = new CalibrationDueInterval();
                calibrationDueInterval.calibration_interval_value = (ushort)((InstrumentSwitch)inst).CalibrationProcedure.CalibrationPeriodDisplayValue;
                calibrationDueInterval.calibration_interval_unit = (byte)UnitHandler.UnitToMC6Unit(((InstrumentSwitch)inst).CalibrationProcedure.CalibrationPeriodUnit);
                // The due date is always converted for switches, including a default DateTime.
                calibrationDueInterval.calibration_due_date = new Date(((InstrumentSwitch)inst).CalibrationProcedure.CalibrationDueDate);
                calibrationDueInterval.due_date_calculation_formula = (byte)Constants.calibration_due_calculations.CDC_WITH_INTERVAL_VALUE; //also CDC_WHOLE_CALENDAR_MONTHS, CDC_DUE_DATE_EXACT_UNIT_V
                
                MC6Instr.CalibrationDueInterval = calibrationDueInterval;
            }




            // All four structures are stored for any instrument, including the defaults when
            // neither branch ran.
            MC6Instr.ErrorLimits = errorLimits;
            MC6Instr.OtherErrorLimits = otherErrorLimits;
            MC6Instr.ErrorCalculation = errorCalculation;
            MC6Instr.AcceptMethod = acceptMethod;
        }

        /// <summary>
        /// Returns true only for the twelve thermocouple port modes listed here, which use an
        /// external RTD1 or RTD2 reference junction in generate, simulate or measure form; every
        /// other mode returns false.
        /// </summary>
        internal static bool IsRtd1OrRtd2(Constants.function_port_modes funcPortMode)
        {
            switch (funcPortMode)
            {
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_SIMULATE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC1_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_EXT_RTD2_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD1_RJ_ET:
                case Constants.function_port_modes.FPM_MEASURE_TC2_EXT_RTD2_RJ_ET:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reverse direction: copies repeat counts, notes, work order and due-interval data from an
        /// MC6Instrument into a host procedure. Only the two due-date formulas handled below are
        /// accepted; any other throws UnknownDueCalculationFormula after the earlier fields are
        /// already written.
        /// </summary>
        private static void GetGeneralProcedureData(ProcedureBase pb, MC6Instrument MC6Instr)
        {
            // The ushort repeat counts are widened into the procedure without checks.
            pb.AsFoundRepeatCount = MC6Instr.DesiredCalibrationRepeats.desired_as_found_repeats;
            pb.AsLeftRepeatCount = MC6Instr.DesiredCalibrationRepeats.desired_as_left_repeats;

            // UTF8ToUnicode reverses the UnicodeToUTF8 applied when the instrument was built.
            pb.BeforeCalibrationNote = MC6Instr.BeforeCalibrationNote.UTF8ToUnicode();
            pb.AdjustmentNote = MC6Instr.AdjustmentNote.UTF8ToUnicode();
            pb.AfterCalibrationNote = MC6Instr.AfterCalibrationNote.UTF8ToUnicode();

            pb.WorkorderNumber = MC6Instr.WorkOrderNumber;
            pb.WorkorderStartDate = MC6Instr.WorkOrderParameters.work_order_start_date.ToDateTime();
            pb.WorkorderEndDate = MC6Instr.WorkOrderParameters.work_order_end_date.ToDateTime();

            // The interval-value formula returns early. The later if therefore sees only the other
            // formulas and throws for anything besides whole calendar months.
            if (MC6Instr.CalibrationDueInterval.due_date_calculation_formula == (byte)Constants.calibration_due_calculations.CDC_WITH_INTERVAL_VALUE)
            {//we cannot use address in another instance. Therefore we have to write variable-store them in a new variable & write the values back, a bit stupid but works.
                pb.CalibrationPeriodDisplayValue = MC6Instr.CalibrationDueInterval.calibration_interval_value;
                pb.CalibrationPeriodUnit = UnitHandler.MC6TimeUnitToUnit((Constants.calibration_interval_units)MC6Instr.CalibrationDueInterval.calibration_interval_unit);
                // PreviousCalDate is set to the current local time, not to a value read from the
                // calibrator.
                pb.PreviousCalDate = System.DateTime.Now;

                var m = MC6Instr.CalibrationDueInterval;
                pb.CalibrationDueDate = m.calibration_due_date.ToDateTime();
                return;
            }

            // Whole-calendar-months data is copied the same way as interval-value data.
            if (MC6Instr.CalibrationDueInterval.due_date_calculation_formula == (byte)Constants.calibration_due_calculations.CDC_WHOLE_CALENDAR_MONTHS)
            {
                pb.CalibrationPeriodDisplayValue = MC6Instr.CalibrationDueInterval.calibration_interval_value;
                pb.CalibrationPeriodUnit = UnitHandler.MC6TimeUnitToUnit((Constants.calibration_interval_units)MC6Instr.CalibrationDueInterval.calibration_interval_unit);
                pb.PreviousCalDate = System.DateTime.Now;

                var m = MC6Instr.CalibrationDueInterval;
                pb.CalibrationDueDate = m.calibration_due_date.ToDateTime();
            }
            else
            {
                // The exception text is the formula's enum name, or its number when the byte has
                // no named member.
                throw new CommunicationException(
                    ((Constants.calibration_due_calculations)MC6Instr.CalibrationDueInterval.due_date_calculation_formula).ToString(),
                    ComStatus.UnknownDueCalculationFormula
                    );
            }
        }

        /// <summary>
        /// Reads the reset-point error multiplier back for a switch. A flag byte equal to 1 copies
        /// the stored multiplier, and any other flag gives 1.0, mirroring how
        /// CreateMC6InstrFromInstrument writes it. pb must be a ProcedureSwitch or the cast throws.
        /// </summary>
        private static void GetResetErrorMultiplier(ProcedureBase pb, MC6Instrument MC6Instr)
        {
            if (MC6Instr.SwitchInstrumentRange.use_reset_point_error_multiplier == Convert.ToByte(true))
            {
                ((ProcedureSwitch)pb).ResetErrMult = MC6Instr.SwitchResetPointErrorMultiplier;
            }
            else
            {
                ((ProcedureSwitch)pb).ResetErrMult = 1.0;
            }
        }

        #region CIM => MC6

        /// <summary>
        /// Maps a host transfer function to a calibrator code. Fixed functions map to constants, a
        /// switch returns 0, and a free table is matched against the user tables on the device or
        /// created there. Any other TransferFunction subtype throws UnknownTransferFunction.
        /// </summary>
        private static ushort GetMC6TransferFunctionFromTransferFunction(UsbPort usbPort, TransferFunction tf)
        {
            if (tf is TransferFunctionFixed)
            {
                // Each fixed function has its own code; SquarePlus uses 0x8002 while the others
                // are small integers.
                switch (((TransferFunctionFixed)tf).Function)
                {
                    case TransferFunctions.Linear:
                        return 1;
                    case TransferFunctions.SquareRoot:
                        return 3;
                    case TransferFunctions.CubicRoot:
                        return 4;
                    case TransferFunctions.SquarePlus:
                        return 0x8002;
                    case TransferFunctions.Power:
                        return 2;
                    case TransferFunctions.CustomerProvided:
                        return 5;
                    default:
                        // A fixed function missing from the list throws with its name as the
                        // message.
                        throw new CommunicationException(((TransferFunctionFixed)tf).Function.ToString(), ComStatus.UnknownTransferFunction);
                }
            }
            else if (tf is TransferFunctionSwitch)
            {
                return 0; //switch has a switch calc mode by default.
            }
            else if (tf is TransferFunctionFree)
            {
                ushort transferFunctionCode;
                // The free table's points are compared with each user table already on the
                // calibrator; the first equal table's code is reused.
                if (!GetExistingTransferPointConfigurationCodeIfAvailable(usbPort, ((TransferFunctionFree)tf).TransferPoints.ToArray(), out transferFunctionCode))
                {
                    // The new table is named with the current short date, a space and the point
                    // count.
                    string name = DateTime.Now.ToShortDateString() + " " + ((TransferFunctionFree)tf).TransferPoints.Count;
                    // The creation result is narrowed to ushort and becomes the returned code.
                    transferFunctionCode = (ushort)CommHandler.CreateTransferFunctionTable(usbPort, ((TransferFunctionFree)tf).TransferPoints.ToArray(), ((TransferFunctionFree)tf).InterpolationMode, name);
                }
                return transferFunctionCode;
            }

            throw new CommunicationException("", ComStatus.UnknownTransferFunction);
        }

        /// <summary>
        /// Searches the user range of transfer function codes for a table whose points equal
        /// transferArray. Codes outside TFC_USER_MIN to TFC_USER_MAX are skipped without a device
        /// read, and tables that come back null are skipped. It returns true with the first match,
        /// and false with code 0 when nothing matches.
        /// </summary>
        private static bool GetExistingTransferPointConfigurationCodeIfAvailable(UsbPort usbPort, TransferPoint [] transferArray, out ushort transferFunctionCode)
        {
            ushort[] codes = CommHandler.GetTransferFunctionCodes(usbPort);
            foreach (ushort code in codes)
            {
                if (code >= (ushort)Constants.transfer_function_codes.TFC_USER_MIN && code <= (ushort)Constants.transfer_function_codes.TFC_USER_MAX)
                {
                    TransferFunctionData MC6transferFunctionData = CommHandler.GetTransferFunctionTable(usbPort, code);
                    if (MC6transferFunctionData != null)
                    {
                        TransferPoint[] MC6TransferPoints = MC6transferFunctionData.TransferFunctionPoints.ToArray();
                        // The out code is set before the comparison on each pass; when no table
                        // matches, the assignment after the loop resets it to 0.
                        transferFunctionCode = code;
                        if (Util.DoArraysEquals(transferArray, MC6TransferPoints))
                            return true;
                    }
                }
            }
            transferFunctionCode = 0;
            return false;
        }
        

        /// <summary>
        /// Returns the calibrator code for a user-defined pressure unit. It reuses an existing unit
        /// with the same symbol, factor and reference unit, or else creates one and returns the
        /// creation result.
        /// </summary>
        private static int GetMC6UDPressureUnitCodeByUnit(UsbPort usbPort, Constants.function_port_modes portMode, DefinedUnit UDUnit)
        {
            int udPressureUnitCode;
            // Reuse avoids adding a duplicate unit to the calibrator on every conversion.
            if (GetExistingUDPressureUnitCodeIfAvailable(usbPort, portMode, UDUnit, out udPressureUnitCode))
                return udPressureUnitCode;

            UserDefinedPressureUnit MC6PressureUnit = GetUDPressureUnit(usbPort, portMode, UDUnit);
            // The unit is created under UDUnit.Symbol; GetExistingUDPressureUnitCodeIfAvailable
            // compares names with that symbol on later calls.
            return CommHandler.CreateUDPressureUnit(usbPort, MC6PressureUnit, UDUnit.Symbol);
        }

        /// <summary>
        /// Scans the calibrator's user pressure unit codes inside PRES_UNIT_MIN to PRES_UNIT_MIX
        /// and returns the first one that matches UDUnit. A match needs an equal name, an equal
        /// converted factor and an equal reference unit. With no match it returns false and a code
        /// of 0.
        /// </summary>
        private static bool GetExistingUDPressureUnitCodeIfAvailable(UsbPort usbPort, Constants.function_port_modes fpm, DefinedUnit UDUnit, out int UDPressureUnitCode)
        {
            foreach (int code in CommHandler.GetUDPressureUnitCodes(usbPort))
            {
                ushort c = (ushort) code;
                // Each code is narrowed to ushort before the range test and the device reads.
                if (c >= (uint) Constants.user_defined_pressure_unit_codes.PRES_UNIT_MIN &&
                    c <= (uint) Constants.user_defined_pressure_unit_codes.PRES_UNIT_MIX)
                {
                    UserDefinedPressureUnit MC6PressureUnit = CommHandler.GetUDPressureUnit(usbPort, c);
                    string name = CommHandler.GetUDPressureUnitName(usbPort, c);
                    UDPressureUnitCode = c;
                    if(fpm == Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE_KEY ||
                        fpm == Constants.function_port_modes.FPM_ENTERED_VALUE_KEY)
                        fpm = Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P; //FPM_ENTERED do not in work when reading
                    // The converted factor is compared with == against UDUnit.Factor, so the
                    // reused unit must convert back to exactly the same number; a different
                    // rounding means no match, and a new unit is created instead.
                    if (name == UDUnit.Symbol &&
                            CommHandler.ConvertAnyPressureUnitToBasePressureUnit(usbPort, MC6PressureUnit.factor_in_base_units, MC6PressureUnit.reference_unit) == UDUnit.Factor &&
                            MC6PressureUnit.reference_unit == UnitHandler.UnitToMC6Unit(UDUnit.BaseUnitSymbol))
                        return true;
                }
            }

            UDPressureUnitCode = 0;
            return false;
        }

        /// <summary>
        /// Maps the three host pressure types to calibrator codes; None and any other value throw
        /// UnknownPressureType.
        /// </summary>
        private static Constants.pressure_types GetMC6PressureTypeFromPressureType(PressureTypes pt)
        {
            switch (pt)
            {
                case PressureTypes.Absolute:
                    return Constants.pressure_types.PT_ABSOLUTE;
                case PressureTypes.Differential:
                    return Constants.pressure_types.PT_DIFFERENTIAL;
                case PressureTypes.Gauge:
                    return Constants.pressure_types.PT_GAUGE;
                case PressureTypes.None:
                    throw new CommunicationException(pt.ToString(), ComStatus.UnknownPressureType);
                default:
                    throw new CommunicationException(pt.ToString(), ComStatus.UnknownPressureType);
            }

        }

        /// <summary>
        /// Reverse pressure-type mapping. PT_MAX maps to PressureTypes.None instead of throwing;
        /// unknown codes throw.
        /// </summary>
        private static PressureTypes GetPressureTypeFromMC4PressureType(Constants.pressure_types pt)
        {
            switch (pt)
            {
                case Constants.pressure_types.PT_ABSOLUTE:
                    return PressureTypes.Absolute;
                case Constants.pressure_types.PT_DIFFERENTIAL:
                    return PressureTypes.Differential;
                case Constants.pressure_types.PT_GAUGE:
                    return PressureTypes.Gauge;
                case Constants.pressure_types.PT_MAX:
                    return PressureTypes.None;
                default:
                    throw new CommunicationException(pt.ToString(), ComStatus.UnknownPressureType);
            }
        }

        /// <summary>
        /// Splits a calibrator error calculation code into the host error type and calc side. Bit
        /// 0x100 is reported through ecrulb and removed before the switch, so a code with that bit
        /// set maps like the same code without it. EC_NO_ERROR_CALC and unknown codes throw
        /// InvalidErrorCalcMethod after the outs hold their zero defaults.
        /// </summary>
        private static void GetErrorTypeFromMC6ErrorType(Constants.error_calc_methods ecm, out ProcedureBase.ErrorTypes et, out ProcedureBase.ErrorCalcSides es, out bool ecrulb)
        {
            et = (ProcedureBase.ErrorTypes)0;
            es = (ProcedureBase.ErrorCalcSides)0;
            // Worked example: EC_INPUT_PERCENTAGE | 0x100 gives ecrulb true, and after masking the
            // switch sees EC_INPUT_PERCENTAGE, giving Percentage on the Input side.
            ecrulb = ((int)ecm & 0x100) == 0x100;
            ecm = (Constants.error_calc_methods)((int)ecm & ~0x100);
            switch (ecm)
            {
                /* Input side absolute error */
                case Constants.error_calc_methods.EC_INPUT_ABSOLUTE:
                    et = ProcedureBase.ErrorTypes.PointConstant;
                    es = ProcedureBase.ErrorCalcSides.Input;
                    break;
                /* Input side percentage */
                case Constants.error_calc_methods.EC_INPUT_PERCENTAGE:
                    et = ProcedureBase.ErrorTypes.Percentage;
                    es = ProcedureBase.ErrorCalcSides.Input;
                    break;
                /* Input side reading percentage */
                case Constants.error_calc_methods.EC_INPUT_READING_PERCENTAGE:
                    et = ProcedureBase.ErrorTypes.ReadingPercentage;
                    es = ProcedureBase.ErrorCalcSides.Input;
                    break;

                /* Output side absolute error */
                case Constants.error_calc_methods.EC_OUTPUT_ABSOLUTE:
                    et = ProcedureBase.ErrorTypes.PointConstant;
                    es = ProcedureBase.ErrorCalcSides.Output;
                    break;
                /* Output side percentage */
                case Constants.error_calc_methods.EC_OUTPUT_PERCENTAGE:
                    et = ProcedureBase.ErrorTypes.Percentage;
                    es = ProcedureBase.ErrorCalcSides.Output;
                    break;
                /* Output side reading percentage */
                case Constants.error_calc_methods.EC_OUTPUT_READING_PERCENTAGE:
                    et = ProcedureBase.ErrorTypes.ReadingPercentage;
                    es = ProcedureBase.ErrorCalcSides.Output;
                    break;

                /* Projected input side absolute error */
                case Constants.error_calc_methods.EC_PROJECTEDINPUT_ABSOLUTE:
                    et = ProcedureBase.ErrorTypes.PointConstant;
                    es = ProcedureBase.ErrorCalcSides.Projected;
                    break;
                /* Projected input side percentage */
                case Constants.error_calc_methods.EC_PROJECTEDINPUT_PERCENTAGE:
                    et = ProcedureBase.ErrorTypes.Percentage;
                    es = ProcedureBase.ErrorCalcSides.Projected;
                    break;
                /* Projected input side reading percentage */
                case Constants.error_calc_methods.EC_PROJECTEDINPUT_READING_PERCENTAGE:
                    et = ProcedureBase.ErrorTypes.ReadingPercentage;
                    es = ProcedureBase.ErrorCalcSides.Projected;
                    break;

                /* No error calc method defined */
                case Constants.error_calc_methods.EC_NO_ERROR_CALC:
                    throw new CommunicationException(ecm.ToString(), ComStatus.InvalidErrorCalcMethod);

                default:
                    throw new CommunicationException(ecm.ToString(), ComStatus.InvalidErrorCalcMethod);

            }
        }

        /// <summary>
        /// Builds the calibrator error calculation code from error type and calc side; it is the
        /// inverse of GetErrorTypeFromMC6ErrorType without the 0x100 bit. Each of the nine type and
        /// side pairs has its own code, and anything else throws InvalidErrorCalcMethod.
        /// </summary>
        private static Constants.error_calc_methods GetMC6ErrorTypeFromErrorType(ProcedureBase.ErrorTypes et, ProcedureBase.ErrorCalcSides es)
        {
            if (et == ProcedureBase.ErrorTypes.PointConstant)
            {
                if (es == ProcedureBase.ErrorCalcSides.Input)
                {
                    return Constants.error_calc_methods.EC_INPUT_ABSOLUTE;
                }
                else if (es == ProcedureBase.ErrorCalcSides.Output)
                {
                    return Constants.error_calc_methods.EC_OUTPUT_ABSOLUTE;
                }
                else if (es == ProcedureBase.ErrorCalcSides.Projected)
                {
                    return Constants.error_calc_methods.EC_PROJECTEDINPUT_ABSOLUTE;
                }
                else
                {
                    throw new CommunicationException(et.ToString(), ComStatus.InvalidErrorCalcMethod);
                }
            }
            else if (et == ProcedureBase.ErrorTypes.Percentage)
            {
                if (es == ProcedureBase.ErrorCalcSides.Output)
                {
                    return Constants.error_calc_methods.EC_OUTPUT_PERCENTAGE;
                }
                if (es == ProcedureBase.ErrorCalcSides.Input)
                {
                    return Constants.error_calc_methods.EC_INPUT_PERCENTAGE;
                }
                if (es == ProcedureBase.ErrorCalcSides.Projected)
                {
                    return Constants.error_calc_methods.EC_PROJECTEDINPUT_PERCENTAGE;
                }
                else
                {
                    throw new CommunicationException(et.ToString(), ComStatus.InvalidErrorCalcMethod);
                }
            }
            else if (et == ProcedureBase.ErrorTypes.ReadingPercentage)
            {
                if (es == ProcedureBase.ErrorCalcSides.Output)
                {
                    return Constants.error_calc_methods.EC_OUTPUT_READING_PERCENTAGE;
                }
                if (es == ProcedureBase.ErrorCalcSides.Input)
                {
                    return Constants.error_calc_methods.EC_INPUT_READING_PERCENTAGE;
                }
                if (es == ProcedureBase.ErrorCalcSides.Projected)
                {
                    return Constants.error_calc_methods.EC_PROJECTEDINPUT_READING_PERCENTAGE;
                }
                else
                {
                    throw new CommunicationException(et.ToString(), ComStatus.InvalidErrorCalcMethod);
                }
            }

            // Reached for error types other than the three handled above.
            throw new CommunicationException(et.ToString(), ComStatus.InvalidErrorCalcMethod);
        }

        /// <summary>
        /// Combines the calibrator's calibration method (manual or automatic) with its advancement
        /// method (free or supervised) into one of the four host calibration methods. It reverses
        /// the split done by GetPointAcceptMethodFromCalibrationMethod and
        /// GetAdvancementMethodFromCalibrationMethod.
        /// </summary>
        private static ProcedureXmtr.CalibrationMethods GetCalibrationMethodFromMC6Data(Constants.calibration_methods cm, Constants.advancement_methods am)
        {
            if (cm == Constants.calibration_methods.CM_MANUAL)
            {
                if (am == Constants.advancement_methods.AM_FREE)
                    return ProcedureXmtr.CalibrationMethods.AsFoundOnlyFree;
                else if (am == Constants.advancement_methods.AM_SUPERVICED)
                    return ProcedureXmtr.CalibrationMethods.AsFoundOnly;
                else
                    throw new CommunicationException(am.ToString(), ComStatus.UnknownAdvacementMethod);
            }
            else if (cm == Constants.calibration_methods.CM_AUTOMATIC)
            {
                if (am == Constants.advancement_methods.AM_FREE)
                    return ProcedureXmtr.CalibrationMethods.AutoFree;
                else if (am == Constants.advancement_methods.AM_SUPERVICED)
                    return ProcedureXmtr.CalibrationMethods.AutoSupervised;
                else
                    throw new CommunicationException(am.ToString(), ComStatus.UnknownAdvacementMethod);
            }
            else
                throw new CommunicationException(cm.ToString(), ComStatus.UnknownCalibrationMethod);
        }

        /// <summary>
        /// Keeps only the manual or automatic part: both AutoFree and AutoSupervised give
        /// CM_AUTOMATIC, and both AsFoundOnly variants give CM_MANUAL.
        /// </summary>
        private static Constants.calibration_methods GetPointAcceptMethodFromCalibrationMethod(
            ProcedureXmtr.CalibrationMethods cm)
        {
            switch (cm)
            {
                case ProcedureXmtr.CalibrationMethods.AutoSupervised:
                    return Constants.calibration_methods.CM_AUTOMATIC;
                case ProcedureXmtr.CalibrationMethods.AsFoundOnly:
                    return Constants.calibration_methods.CM_MANUAL;
                case ProcedureXmtr.CalibrationMethods.AsFoundOnlyFree:
                    return Constants.calibration_methods.CM_MANUAL;
                case ProcedureXmtr.CalibrationMethods.AutoFree:
                    return Constants.calibration_methods.CM_AUTOMATIC;
                default:
                    throw new CommunicationException(cm.ToString(), ComStatus.InvalidCalibrationMethod);
            }
        }


        /// <summary>
        /// Keeps only the free or supervised part; GetSettingsDataXml stores this value as
        /// OriginalAdvancementMethod.
        /// </summary>
        private static Constants.advancement_methods GetAdvancementMethodFromCalibrationMethod(
            ProcedureXmtr.CalibrationMethods cm)
        {
            switch (cm)
            {
                case ProcedureXmtr.CalibrationMethods.AutoSupervised:
                    return Constants.advancement_methods.AM_SUPERVICED;
                case ProcedureXmtr.CalibrationMethods.AsFoundOnly:
                    return Constants.advancement_methods.AM_SUPERVICED;
                case ProcedureXmtr.CalibrationMethods.AsFoundOnlyFree:
                    return Constants.advancement_methods.AM_FREE;
                case ProcedureXmtr.CalibrationMethods.AutoFree:
                    return Constants.advancement_methods.AM_FREE;
                default:
                    throw new CommunicationException(cm.ToString(), ComStatus.InvalidCalibrationMethod);
            }
        }
        /// <summary>
        /// Calibrator-to-host temperature scale mapping; only IPTS-68 and ITS-90 are accepted. The
        /// overload below takes the host enum instead.
        /// </summary>
        private static TemperatureScales GetTemperatureScale(Constants.temperature_scales ts)
        {
            switch (ts)
            {
                case Constants.temperature_scales.TS_IPTS68:
                    return TemperatureScales.IPTS68;
                case Constants.temperature_scales.TS_ITS90:
                    return TemperatureScales.ITS90;
                default:
                    throw new CommunicationException(ts.ToString(), ComStatus.UnkonwnTemperatureScale);
            }
        }

        /// <summary>
        /// Host-to-calibrator temperature scale mapping; the sensor packing shifts its result into
        /// bits 12 to 15.
        /// </summary>
        private static Constants.temperature_scales GetTemperatureScale(TemperatureScales ts)
        {
            switch (ts)
            {
                case TemperatureScales.ITS90:
                    return Constants.temperature_scales.TS_ITS90;
                case TemperatureScales.IPTS68:
                    return Constants.temperature_scales.TS_IPTS68;
                default:
                    throw new CommunicationException(ts.ToString(), ComStatus.UnkonwnTemperatureScale);
            }
        }

        /// <summary>
        /// Maps the host reference-junction mode to a calibrator compensation mode. External maps
        /// to the RTD2 mode and SingleRTD to the RTD1 mode, and unknown modes throw InvalidRJMode.
        /// </summary>
        private static Constants.rj_compensation_modes GetRJMode(IOBlockTemperatureTC.RJModes rj)
        {
            switch (rj)
            {
                case IOBlockTemperatureTC.RJModes.External:
                    return Constants.rj_compensation_modes.RJ_EXTERNAL_RTD2;
                case IOBlockTemperatureTC.RJModes.None:
                    return Constants.rj_compensation_modes.RJ_NONE;
                case IOBlockTemperatureTC.RJModes.Manual:
                    return Constants.rj_compensation_modes.RJ_MANUAL;
                case IOBlockTemperatureTC.RJModes.Internal:
                    return Constants.rj_compensation_modes.RJ_INTERNAL;
                case IOBlockTemperatureTC.RJModes.SingleRTD:
                    return Constants.rj_compensation_modes.RJ_EXTERNAL_RTD1;
                default:
                    throw new CommunicationException(rj.ToString(), ComStatus.InvalidRJMode);
            }
        }

        /// <summary>
        /// Converts a readability step to a calibrator display resolution by matching the
        /// invariant-culture text of the double. Worked example: 0.01 formats as "0.01" and gives
        /// DR_2, and 0.00001 formats as "1E-05" and gives DR_5. Values that are not one of these
        /// nine powers of ten, such as 0.05, throw UnknownResolution.
        /// </summary>
        public static sbyte ConvertResolution(double resolution)
        {
            // NaN means no resolution was requested and maps to DR_AS_CHANNEL_INFORMATION;
            // SetKeyedValues later replaces that code with DR_2.
            if (double.IsNaN(resolution))
                return (sbyte)(Constants.display_resolutions.DR_AS_CHANNEL_INFORMATION);

            switch (resolution.ToString(CultureInfo.InvariantCulture))
            {
                case "1E-06":
                    return (sbyte)(Constants.display_resolutions.DR_6);
                case "1E-05":
                    return (sbyte)(Constants.display_resolutions.DR_5);
                case "0.0001":
                    return (sbyte)(Constants.display_resolutions.DR_4);
                case "0.001":
                    return (sbyte)(Constants.display_resolutions.DR_3);
                case "0.01":
                    return (sbyte)(Constants.display_resolutions.DR_2);
                case "0.1":
                    return (sbyte)(Constants.display_resolutions.DR_1);
                case "1":
                    return (sbyte)(Constants.display_resolutions.DR_MINUS_1);
                case "10":
                    return (sbyte)(Constants.display_resolutions.DR_MINUS_2);
                case "100":
                    return (sbyte)(Constants.display_resolutions.DR_MINUS_3);
                default:
                    throw new CommunicationException(resolution.ToString(CultureInfo.InvariantCulture), ComStatus.UnknownResolution);
            }
        }

        /// <summary>
        /// Inverse of the double overload for the nine resolution codes; DR_AS_CHANNEL_INFORMATION
        /// and any other code throw UnknownResolution.
        /// </summary>
        public static double ConvertResolution(sbyte resolution)
        {
            switch (resolution)
            {
                case (sbyte)Constants.display_resolutions.DR_6:
                    return 1E-06;
                case (sbyte)Constants.display_resolutions.DR_5:
                    return 1E-05;
                case (sbyte)Constants.display_resolutions.DR_4:
                    return 0.0001;
                case (sbyte)Constants.display_resolutions.DR_3:
                    return 0.001;
                case (sbyte)Constants.display_resolutions.DR_2:
                    return 0.01;
                case (sbyte)Constants.display_resolutions.DR_1:
                    return 0.1;
                case (sbyte)Constants.display_resolutions.DR_MINUS_1:
                    return 1;
                case (sbyte)Constants.display_resolutions.DR_MINUS_2:
                    return 10;
                case (sbyte)Constants.display_resolutions.DR_MINUS_3:
                    return 100;
                default:
                    throw new CommunicationException(resolution.ToString(CultureInfo.InvariantCulture), ComStatus.UnknownResolution);
            }
        }

        

        /// <summary>
        /// Finds the calibrator code for a host sensor. A Callendar-Van Dusen sensor is matched
        /// against the device's CvD sensors by value, and is created on the device when none is
        /// equal. Any other sensor is looked up by symbol in the Sensors name table and returned
        /// only if the device lists that code. A result of 0 means not available, and callers turn
        /// 0 into InvalidSensorForCalibrator.
        /// </summary>
        private static ushort GetMC6SensorCodeBySensor(UsbPort usbPort, MeldeTra.Sensor sensor)
        {
            // The name table is used only on the non-CvD path below.
            Sensors mc6Sensors = new Sensors();

            if (sensor is CallendarVanDusenDefinedSensor)
            {
                foreach (MC6Data.Sensor s in CommHandler.GetSensors(usbPort))
                {
                    // Only device sensors of type RTD_CVD can match a CvD definition.
                    if (s.Type == MC6Data.Sensor.Types.RTD_CVD)
                    {
                        CallendarVanDusenDefinedSensor existingSensor;
                        try
                        {
                            // Each stored CvD sensor is decoded back into a host definition so it
                            // can be compared with the requested one.
                            existingSensor = GetCVDSensor(CommHandler.GetCvDSensor(usbPort, s.Code), s.Name);
                        }
                        catch (Exception)
                        {
                            // A stored sensor that cannot be decoded, because of an unexpected
                            // formula, degree or subrange count, is skipped instead of ending the
                            // search.
                            continue;
                        }

                        // Equality is decided by CallendarVanDusenDefinedSensor.Equals; the first
                        // equal sensor's code is returned.
                        if (existingSensor.Equals((CallendarVanDusenDefinedSensor)sensor))
                        {
                            return s.Code;
                        }
                    }
                }
                // No equal sensor exists, so the host coefficients are encoded and a new sensor is
                // stored on the device under the sensor's symbol.
                CvDSensor newSensor = GetCVDSensor((CallendarVanDusenDefinedSensor)sensor);
                return CommHandler.CreateCvDSensor(usbPort, newSensor, sensor.Symbol);
            }



            // Non-CvD sensors are identified by symbol alone through the fixed name table.
            ushort code = mc6Sensors.GetSensorCodeByName(sensor.Symbol);
            // The code is accepted only if the connected calibrator reports a sensor with it;
            // otherwise the method falls through to 0.
            foreach (MC6Data.Sensor s in CommHandler.GetSensors(usbPort))
            {
                if (s.Code == code)
                {
                    return code;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reverse lookup from a calibrator sensor code to a host sensor. Codes below 128 come from
        /// the fixed name table without a device read. Higher codes are searched on the device and
        /// decoded as CvD sensors. Returns null when no device sensor has the code.
        /// </summary>
        private static MeldeTra.Sensor GetSensorByMC6SensorCode(UsbPort usbPort, ushort code)
        {
            Sensors mc6Sensors = new Sensors();
            // Codes below 128 are resolved from the name table only, so no device read happens for
            // them.
            if (code < 128)
                return new MeldeTra.Sensor(mc6Sensors.GetSensorNameByCode(code));

            foreach (MC6Data.Sensor s in CommHandler.GetSensors(usbPort))
            {
                // Only codes from 128 upward are searched on the device; the first sensor with the
                // exact code is decoded.
                if (s.Code >= 128 && s.Code == code)
                {
                    string name = s.Name.UTF8ToUnicode();
                    CallendarVanDusenDefinedSensor existingSensor;
                    try
                    {
                        existingSensor = GetCVDSensor(CommHandler.GetCvDSensor(usbPort, s.Code), name);
                    }
                    catch (Exception)
                    {
                        // Unlike the forward search, a decode failure here is reported as
                        // ErrorInCvD carrying the sensor name.
                        throw new CommunicationException(name, ComStatus.ErrorInCvD);
                    }
                    return existingSensor;
                }
            }
            return null;
        }

        /// <summary>
        /// Decodes a stored CvD sensor into host coefficients by reversing
        /// GetCVDSensor(CallendarVanDusenDefinedSensor). The subrange count selects the single or
        /// double layout, and the formula and coefficient count must match what the encoder writes;
        /// any mismatch throws ErrorInCvD.
        /// </summary>
        private static unsafe CallendarVanDusenDefinedSensor GetCVDSensor(CvDSensor cvdSensor, string symbol)
        {
            CallendarVanDusenDefinedSensor sensor = new CallendarVanDusenDefinedSensor(symbol);

            // A single-range sensor keeps only the above-zero polynomial, which must use the
            // expected formula and hold 3 coefficients.
            if (cvdSensor.subrange_count == (byte)Constants.sensor_subranges.ST_SINGLE_RANGE_SENSOR)
            {
                if (cvdSensor.poly_above_zero.calculation_formula != (byte)Constants.polynomial_formulas.PF_D_Y_EQ_D_Y_DX_X)
                {
                    throw new CommunicationException(symbol, ComStatus.ErrorInCvD);
                }

                if (cvdSensor.poly_above_zero.polynomial_degree != 3)
                {
                    throw new CommunicationException(symbol, ComStatus.ErrorInCvD);
                }

                // Coefficients are stored highest power first as R0·B, R0·A and R0. R0 is read
                // from index 2, and A and B are recovered by dividing by R0. Worked example:
                // stored {−0.0000578, 0.39, 100} gives R0 100, A 0.0039 and B −0.000000578.
                sensor.R0 = cvdSensor.poly_above_zero.calculation_poly_factor_array[2];
                sensor.A = (cvdSensor.poly_above_zero.calculation_poly_factor_array[1]) / sensor.R0;
                sensor.B = (cvdSensor.poly_above_zero.calculation_poly_factor_array[0]) / sensor.R0;
                // A single-range sensor has no C term, so C is set to 0.
                sensor.C = 0;
                sensor.LowLimit = cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_SENSOR_LOW_LIMIT];
                // A single-range sensor keeps its high limit at the SSRV_0_OR_SENSOR_MIDDLE slot,
                // which is where the encoder writes it.
                sensor.HighLimit = cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE];
                sensor.Resolution = ConvertResolution(cvdSensor.display_resolution);
            }
            else if (cvdSensor.subrange_count == (byte)Constants.sensor_subranges.ST_DOUBLE_RANGE_SENSOR)
            {
                // A double-range sensor is decoded from the below-zero polynomial, which must hold
                // 5 coefficients.
                if (cvdSensor.poly_below_zero.calculation_formula != (byte)Constants.polynomial_formulas.PF_D_Y_EQ_D_Y_DX_X)
                {
                    throw new CommunicationException(symbol, ComStatus.ErrorInCvD);
                }

                if (cvdSensor.poly_below_zero.polynomial_degree != 5)
                {
                    throw new CommunicationException(symbol, ComStatus.ErrorInCvD);
                }

                // Below-zero layout highest power first: R0·C, −100·R0·C, R0·B, R0·A, R0. Index 1
                // is implied by C and is not read back.
                sensor.R0 = cvdSensor.poly_below_zero.calculation_poly_factor_array[4];
                sensor.A = (cvdSensor.poly_below_zero.calculation_poly_factor_array[3]) / sensor.R0;
                sensor.B = (cvdSensor.poly_below_zero.calculation_poly_factor_array[2]) / sensor.R0;
                sensor.C = (cvdSensor.poly_below_zero.calculation_poly_factor_array[0]) / sensor.R0;
                sensor.LowLimit = cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_SENSOR_LOW_LIMIT];
                // In the double layout the middle slot holds 0 and the high limit sits in the
                // SSRV_0_OR_SENSOR_MIDDLE_DOUBLE slot.
                sensor.HighLimit = cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE_DOUBLE];
                sensor.Resolution = ConvertResolution(cvdSensor.display_resolution);
            }
            else
            {
                // Subrange counts other than single and double are rejected.
                throw new CommunicationException(symbol, ComStatus.ErrorInCvD);
            }
            return sensor;
        }

        /// <summary>
        /// Maps a sensor display resolution code to ValueResolution; this table stops at 10, and
        /// codes outside it throw NotSupportedException.
        /// </summary>
        private static ValueResolution ConvertResolution(Constants.sensor_display_resolutions sensor_display_resolutions)
        {
            switch (sensor_display_resolutions)
            {
                case Constants.sensor_display_resolutions.SDR_10:
                    return ValueResolution.R10;
                case Constants.sensor_display_resolutions.SDR_1:
                    return ValueResolution.R1;
                case Constants.sensor_display_resolutions.SDR_0p1:
                    return ValueResolution.R0p1;
                case Constants.sensor_display_resolutions.SDR_0p01:
                    return ValueResolution.R0p01;
                case Constants.sensor_display_resolutions.SDR_0p001:
                    return ValueResolution.R0p001;
                case Constants.sensor_display_resolutions.SDR_0p0001:
                    return ValueResolution.R0p0001;
                case Constants.sensor_display_resolutions.SDR_0p00001:
                    return ValueResolution.R0p00001;
                case Constants.sensor_display_resolutions.SDR_0p000001:
                    return ValueResolution.R0p000001;
                default:
                    throw new NotSupportedException("sensor_display_resolutions");
            }
        }

        /// <summary>
        /// Maps a signed error display resolution code to ValueResolution. It covers 100 down to
        /// 0.000001 and inverts ConvertCIResolutionToMC6Resolution.
        /// </summary>
        private static ValueResolution ConvertMC6ResolutionToCIResolution(sbyte error_display_resolutions)
        {
            switch (error_display_resolutions)
            {
                case (sbyte)Constants.display_resolutions.DR_MINUS_3:
                    return ValueResolution.R100;
                case (sbyte)Constants.display_resolutions.DR_MINUS_2:
                    return ValueResolution.R10;
                case (sbyte)Constants.display_resolutions.DR_MINUS_1:
                    return ValueResolution.R1;
                case (sbyte)Constants.display_resolutions.DR_1:
                    return ValueResolution.R0p1;
                case (sbyte)Constants.display_resolutions.DR_2:
                    return ValueResolution.R0p01;
                case (sbyte)Constants.display_resolutions.DR_3:
                    return ValueResolution.R0p001;
                case (sbyte)Constants.display_resolutions.DR_4:
                    return ValueResolution.R0p0001;
                case (sbyte)Constants.display_resolutions.DR_5:
                    return ValueResolution.R0p00001;
                case (sbyte)Constants.display_resolutions.DR_6:
                    return ValueResolution.R0p000001;
                default:
                    throw new NotSupportedException("error_display_resolutions");
            }
        }

        /// <summary>
        /// Maps ValueResolution to the signed error display code. Positive codes mean digits after
        /// the point and negative codes steps of 1, 10 or 100; values outside the nine cases throw.
        /// </summary>
        private static sbyte ConvertCIResolutionToMC6Resolution(ValueResolution error_display_resolutions)
        {
            switch (error_display_resolutions)
            {
                case ValueResolution.R100:
                    return (sbyte)Constants.display_resolutions.DR_MINUS_3;
                case ValueResolution.R10:
                    return (sbyte)Constants.display_resolutions.DR_MINUS_2;
                case ValueResolution.R1:
                    return (sbyte)Constants.display_resolutions.DR_MINUS_1;
                case ValueResolution.R0p1:
                    return (sbyte)Constants.display_resolutions.DR_1;
                case ValueResolution.R0p01:
                    return (sbyte)Constants.display_resolutions.DR_2;
                case ValueResolution.R0p001:
                    return (sbyte)Constants.display_resolutions.DR_3;
                case ValueResolution.R0p0001:
                    return (sbyte)Constants.display_resolutions.DR_4;
                case ValueResolution.R0p00001:
                    return (sbyte)Constants.display_resolutions.DR_5;
                case ValueResolution.R0p000001:
                    return (sbyte)Constants.display_resolutions.DR_6;
                default:
                    throw new NotSupportedException("error_display_resolutions");
            }
        }


        /// <summary>
        /// Encodes a host Callendar-Van Dusen sensor into the calibrator's CvD structure. A
        /// negative LowLimit selects a two-range layout with separate below-zero and above-zero
        /// polynomials; otherwise a single above-zero polynomial is used. Both layouts store the
        /// sensor range, the matching electrical range, the resolution and coefficients in the
        /// order GetCVDSensor(CvDSensor, string) reads them.
        /// </summary>
        private static unsafe CvDSensor GetCVDSensor(CallendarVanDusenDefinedSensor cvds)
        {
            CvDSensor cvdSensor;
            cvdSensor = new CvDSensor();
            // Worked example: LowLimit −200 selects the two-range layout, while LowLimit 0 or more
            // selects the single-range one.
            if (cvds.LowLimit < 0)
            {
                //two range sensor
                cvdSensor.sensor_signal_range = new float[3];
                // The two-range signal range has three slots: low limit, 0 and high limit.
                cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_SENSOR_LOW_LIMIT] = (float)cvds.LowLimit;
                cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE] = 0;
                cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE_DOUBLE] = (float)cvds.HighLimit;

                cvdSensor.electrical_range = new float[3];
                // Electrical value at the low limit from the Callendar-Van Dusen equation R0·(1 +
                // A·t + B·t² + C·(t − 100)·t³) with t = LowLimit.
                cvdSensor.electrical_range[ (int)Constants.sensor_signal_range_values.SSRV_SENSOR_LOW_LIMIT] = (float)(cvds.R0 * (1 + cvds.A * cvds.LowLimit + cvds.B * Math.Pow(cvds.LowLimit, 2) + cvds.C * (cvds.LowLimit - 100) * Math.Pow(cvds.LowLimit, 3)));
                // At 0 the equation reduces to R0, so the middle electrical slot is R0 itself.
                cvdSensor.electrical_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE] = (float)cvds.R0;
                // The high limit uses the equation without the C term. Worked example: R0 100, A
                // 0.004, B 0 and HighLimit 100 give 100 × (1 + 0.4) = 140.
                cvdSensor.electrical_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE_DOUBLE] = (float)(cvds.R0 * (1 + cvds.A * cvds.HighLimit + cvds.B * Math.Pow(cvds.HighLimit, 2)));

                // The subrange count written here is what the decoder checks first to pick the
                // coefficient layout.
                cvdSensor.subrange_count = (byte)Constants.sensor_subranges.ST_DOUBLE_RANGE_SENSOR;
                cvdSensor.sensor_mode = (byte)0b_00011110;

                // The host resolution must be one of the sensor resolutions from 10 down to
                // 0.000001; others throw NotSupportedException.
                cvdSensor.display_resolution = ConvertResolution(cvds.Resolution);

                cvdSensor.poly_below_zero.calculation_formula = (byte)Constants.polynomial_formulas.PF_D_Y_EQ_D_Y_DX_X;
                cvdSensor.poly_below_zero.polynomial_degree = 5;
                cvdSensor.poly_below_zero.solve_accuracy_class = (int)Constants.calculation_solve_methods.CSM_INVERSE_POLY_BISECTION_LOOP;
                // The below-zero polynomial is the expanded equation with coefficients highest
                // power first: t⁴ → R0·C, t³ → −100·R0·C, t² → R0·B, t → R0·A and constant → R0.
                // polynomial_degree holds the coefficient count, 5.
                cvdSensor.poly_below_zero.calculation_poly_factor_array[0] = cvds.R0 * cvds.C;
                cvdSensor.poly_below_zero.calculation_poly_factor_array[1] = cvds.R0 * (-100 * cvds.C);
                cvdSensor.poly_below_zero.calculation_poly_factor_array[2] = cvds.R0 * cvds.B;
                cvdSensor.poly_below_zero.calculation_poly_factor_array[3] = cvds.R0 * cvds.A;
                cvdSensor.poly_below_zero.calculation_poly_factor_array[4] = cvds.R0;

                cvdSensor.poly_above_zero.calculation_formula = (byte)Constants.polynomial_formulas.PF_D_Y_EQ_D_Y_DX_X;
                cvdSensor.poly_above_zero.polynomial_degree = 3;
                cvdSensor.poly_above_zero.solve_accuracy_class = (int)Constants.calculation_solve_methods.CSM_INVERSE_POLY_BISECTION_LOOP;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[0] = cvds.R0 * cvds.B;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[1] = cvds.R0 * cvds.A;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[2] = cvds.R0;

                // Fixed offset values for the two-range layout; the single-range branch uses a
                // different set.
                cvdSensor.to_electrical_calc_data_pointer_array = new ushort[]{
                    72,
                    40
                };

                cvdSensor.p_sensor_signal_limits_subranges_array = 12;
                cvdSensor.p_electrical_limits_subranges_array = 24;
                
            }
            else
            {
                //single range sensor
                cvdSensor.sensor_signal_range = new float[2];
                // Single-range signal range has two slots: low limit and high limit.
                cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_SENSOR_LOW_LIMIT] = (float)cvds.LowLimit;
                // The high limit goes in the SSRV_0_OR_SENSOR_MIDDLE slot, the slot the
                // single-range decoder reads it from.
                cvdSensor.sensor_signal_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE] = (float)cvds.HighLimit;

                cvdSensor.electrical_range = new float[2];
                // Same equation as the two-range case, evaluated at a low limit of 0 or more.
                cvdSensor.electrical_range[ (int)Constants.sensor_signal_range_values.SSRV_SENSOR_LOW_LIMIT] = (float)(cvds.R0 * (1 + cvds.A * cvds.LowLimit + cvds.B * Math.Pow(cvds.LowLimit, 2) + cvds.C * (cvds.LowLimit - 100) * Math.Pow(cvds.LowLimit, 3)));
                cvdSensor.electrical_range[ (int)Constants.sensor_signal_range_values.SSRV_0_OR_SENSOR_MIDDLE] = (float)(cvds.R0 * (1 + cvds.A * cvds.HighLimit + cvds.B * Math.Pow(cvds.HighLimit, 2)));

                cvdSensor.subrange_count = (byte)Constants.sensor_subranges.ST_SINGLE_RANGE_SENSOR;
                cvdSensor.sensor_mode = (byte)0b_00011110;
                
                cvdSensor.display_resolution = ConvertResolution(cvds.Resolution);

                cvdSensor.poly_above_zero.calculation_formula = (byte)Constants.polynomial_formulas.PF_D_Y_EQ_D_Y_DX_X;
                cvdSensor.poly_above_zero.polynomial_degree = 3;
                cvdSensor.poly_above_zero.solve_accuracy_class = (int)Constants.calculation_solve_methods.CSM_INVERSE_POLY_BISECTION_LOOP;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[0] = cvds.R0 * cvds.B;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[1] = cvds.R0 * cvds.A;
                cvdSensor.poly_above_zero.calculation_poly_factor_array[2] = cvds.R0;

                // Single offset entry for the one-polynomial layout.
                cvdSensor.to_electrical_calc_data_pointer_array = new ushort[]{
                    24 };

                cvdSensor.p_sensor_signal_limits_subranges_array = 8;
                cvdSensor.p_electrical_limits_subranges_array = 16;

            }
            return cvdSensor;
        }

        /// <summary>
        /// Maps ValueResolution to a sensor display resolution. R100 has no counterpart here and
        /// throws NotSupportedException, as does any other unlisted value.
        /// </summary>
        private static Constants.sensor_display_resolutions ConvertResolution(ValueResolution valueResolution)
        {
            switch (valueResolution)
            {
                case ValueResolution.R10:
                    return Constants.sensor_display_resolutions.SDR_10;
                case ValueResolution.R1:
                    return Constants.sensor_display_resolutions.SDR_1;
                case ValueResolution.R0p1:
                    return Constants.sensor_display_resolutions.SDR_0p1;
                case ValueResolution.R0p01:
                    return Constants.sensor_display_resolutions.SDR_0p01;
                case ValueResolution.R0p001:
                    return Constants.sensor_display_resolutions.SDR_0p001;
                case ValueResolution.R0p0001:
                    return Constants.sensor_display_resolutions.SDR_0p0001;
                case ValueResolution.R0p00001:
                    return Constants.sensor_display_resolutions.SDR_0p00001;
                case ValueResolution.R0p000001:
                    return Constants.sensor_display_resolutions.SDR_0p000001;
                // Throws for any resolution outside 10 down to 0.000001, including R100.
                default:
                    throw new NotSupportedException("valueResolution");
            }
        }

        /// <summary>
        /// Builds the calibrator record for a new user-defined pressure unit. It holds the
        /// reference unit taken from the unit's base symbol and the factor converted into that
        /// reference unit, and an empty note.
        /// </summary>
        private static UserDefinedPressureUnit GetUDPressureUnit(UsbPort usbPort, Constants.function_port_modes portMode, DefinedUnit pressureUnit)
        {
            UserDefinedPressureUnit mc6UDPressureUnit;
            mc6UDPressureUnit = new UserDefinedPressureUnit();


            // UnitToMC6Unit returns int.MinValue for a symbol it cannot map.
            var sym = UnitHandler.UnitToMC6Unit(pressureUnit.BaseUnitSymbol);
            // On int.MinValue, reference_unit keeps its default 0 and the factor below is
            // converted with that value.
            if (sym != int.MinValue)
            {
                mc6UDPressureUnit.reference_unit = (byte)sym;
            }
            

            if (portMode == Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE_KEY ||
                portMode == Constants.function_port_modes.FPM_ENTERED_VALUE_KEY)
                portMode = Constants.function_port_modes.FPM_MEASURE_GAUGE_PRESSURE_INT1_P; //do not seem to work, use int as ref unit then

            // The host factor is converted from the base pressure unit into the chosen reference
            // unit before storage. GetExistingUDPressureUnitCodeIfAvailable converts in the
            // opposite direction when comparing.
            mc6UDPressureUnit.factor_in_base_units = CommHandler.ConvertBasePressureUnitToAnyPressureUnit(usbPort, pressureUnit.Factor, mc6UDPressureUnit.reference_unit);
            mc6UDPressureUnit.note = "";
            return mc6UDPressureUnit;
        }

        /// <summary>
        /// Maps the host switch error direction to the calibrator's direction code. DownOnly uses
        /// the internal down-disabled code and UpOnly the internal up-disabled code. NotSet throws,
        /// as does any unknown value.
        /// </summary>
        private static Constants.switch_error_calc_directions GetErrorCalcDirection(ProcedureSwitch.ErrorDirections ed)
        {
            switch (ed)
            {
                case ProcedureSwitch.ErrorDirections.DownOnly:
                    return Constants.switch_error_calc_directions.SECD_INTERNAL_DOWN_DISABLED_BIT;
                case ProcedureSwitch.ErrorDirections.UpOnly:
                    return Constants.switch_error_calc_directions.SECD_INTERNAL_UP_DISABLED_BIT;
                case ProcedureSwitch.ErrorDirections.None:
                    return Constants.switch_error_calc_directions.SECD_NONE_ENABLED;
                case ProcedureSwitch.ErrorDirections.Both:
                    return Constants.switch_error_calc_directions.SECD_UP_AND_DOWN_ENABLED;
                case ProcedureSwitch.ErrorDirections.NotSet:
                    throw new CommunicationException(ed.ToString(), ComStatus.UnknownErrorDirection);
                default:
                    throw new CommunicationException(ed.ToString(), ComStatus.UnknownErrorDirection);
            }
        }

        /// <summary>
        /// Reverse of the mapping above; unknown calibrator codes throw UnknownErrorDirection.
        /// </summary>
        private static ProcedureSwitch.ErrorDirections GetErrorCalcDirection(Constants.switch_error_calc_directions secd)
        {
            switch (secd)
            {
                case Constants.switch_error_calc_directions.SECD_NONE_ENABLED:
                    return ProcedureSwitch.ErrorDirections.None;
                case Constants.switch_error_calc_directions.SECD_UP_AND_DOWN_ENABLED:
                    return ProcedureSwitch.ErrorDirections.Both;
                case Constants.switch_error_calc_directions.SECD_INTERNAL_UP_DISABLED_BIT:
                    return ProcedureSwitch.ErrorDirections.UpOnly;
                case Constants.switch_error_calc_directions.SECD_INTERNAL_DOWN_DISABLED_BIT:
                    return ProcedureSwitch.ErrorDirections.DownOnly;
                default:
                    throw new CommunicationException(secd.ToString(), ComStatus.UnknownErrorDirection);
            }
        }

        /// <summary>
        /// Maps host error graph scaling to the calibrator code. Each scaling maps to the same code
        /// with or without the Old flag, so callers may pass either form. None and any unlisted
        /// combination throw UnknownErrorGraph.
        /// </summary>
        private static Constants.error_graph_scalings GetErrorGraphScaling(
            ErrorGraphScalings errorGraphScaling)
        {
            switch ((int)errorGraphScaling)
            {
                case (int)ErrorGraphScalings.None:
                    throw new CommunicationException(errorGraphScaling.ToString(), ComStatus.UnknownErrorGraph);
                case (int)ErrorGraphScalings.HalfSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_HALF;
                case (int)ErrorGraphScalings.QuarterSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_QUATER;
                case (int)ErrorGraphScalings.FullSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1;
                case (int)ErrorGraphScalings.TenSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_10;
                case (int)ErrorGraphScalings.OnePointFiveSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1p5;
                case (int)ErrorGraphScalings.DoubleSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_2;
                case (int)ErrorGraphScalings.QuadrupleSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_4;
                case (int)ErrorGraphScalings.QuintupleSpans:
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_5;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.HalfSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_HALF;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.QuarterSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_QUATER;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.FullSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.TenSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_10;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.OnePointFiveSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_1p5;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.DoubleSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_2;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.QuadrupleSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_4;
                case (int)(ErrorGraphScalings.Old | ErrorGraphScalings.QuintupleSpans):
                    return Constants.error_graph_scalings.FLAG0_ERROR_GRAPH_SCALING_5;
                default:
                    throw new CommunicationException(errorGraphScaling.ToString(),
                        ComStatus.UnknownErrorGraph);
            }
        }

        /// <summary>
        /// Reads a test point set as fractions or stored values, plus point notes. Codes below
        /// TPC_FIRST_FREE_CODE are fixed or generated sets without notes, and higher codes are read
        /// from the calibrator. The stepping mode then decides whether points are returned as
        /// stored, reversed or expanded; notes stay in stored order whatever the mode. A user set
        /// the device does not return gives null.
        /// </summary>
        private static Tuple<float [], string []> GetCalibrationPoints(UsbPort usbPort, int tpSetCode, Constants.stepping_modes mode)
        {
            float [] points;
            string [] pointNotes = null;
            // Built-in codes never touch the device.
            if (tpSetCode < (int)Constants.test_point_set_codes.TPC_FIRST_FREE_CODE)
            {
                points = GetFixedPoints(tpSetCode);
                // A code with no fixed table and below TPC_ALLOWED_ZERO is read as an equal-step
                // set whose point count is the code's absolute value.
                if (points == null && tpSetCode < (int)Constants.test_point_set_codes.TPC_ALLOWED_ZERO)
                {
                    // Worked example: an absolute value of 5 gives stepCount 4 and step 25, so the
                    // points are 0, 0.25, 0.5, 0.75 and 1.
                    float stepCount = Math.Abs(tpSetCode) - 1;
                    float step = 100.0f / stepCount;
                    float[] newTpCode = new float[Math.Abs(tpSetCode)];
                    for (int i = 0;
                        i < Math.Abs(tpSetCode);
                        i++)
                    {
                        // The percentage step is divided by 100 so that generated points are
                        // fractions of span like the fixed tables.
                        newTpCode[i] = (float)(i * step / 100d);
                    }
                    points = newTpCode;
                }
            }
            else
            {
                // User sets supply both the raw reading of each point and its remark.
                TestPoint[] tpArray = CommHandler.GetUserTestPointSet(usbPort, tpSetCode);
                if (tpArray != null)
                {
                    points = new float[tpArray.Length];
                    pointNotes = new string[tpArray.Length];
                    int i = 0;
                    foreach (var tp in tpArray)
                    {
                        points[i] = (float) tp.Value.GetRawReading();
                        pointNotes[i] = tp.Remark;
                        i++;
                    }
                }
                else
                {
                    // A user code the device does not return yields null instead of throwing.
                    return null;
                }
            }

            // STEP_VALID_DIRECTION_BIT is the mode the matching code returns when points are used
            // as stored.
            if (mode == Constants.stepping_modes.STEP_VALID_DIRECTION_BIT)
            {
                return new Tuple<float[], string[]>(points, pointNotes);
            }
            // Down, up-down and down-up modes transform only the points; pointNotes is returned
            // unchanged.
            if (mode == Constants.stepping_modes.STEP_DOWN)
            {
                return new Tuple<float[], string[]>(Util.ReverseArray(points), pointNotes);
            }
            if (mode == Constants.stepping_modes.STEP_UP_DOWN)
            {
                return new Tuple<float[], string[]>(Util.ExpandUpDown(points), pointNotes);
            }
            if (mode == Constants.stepping_modes.STEP_DOWN_UP)
            {
                return new Tuple<float[], string[]>(Util.ExpandDownUp(points), pointNotes);
            }
            throw new CommunicationException(mode.ToString(), ComStatus.UnknownTestRepeatMode);
        }
        
        /// <summary>
        /// Stores the procedure's test points as a new user set on the calibrator and returns its
        /// code. The stepping mode is always STEP_VALID_DIRECTION_BIT because the points are stored
        /// in the order they are used, and the method always returns true.
        /// </summary>
        private static bool CreateCalibrationPoints(UsbPort usbPort, List<TestPoint> testPoints, out int calPointsCode, out Constants.stepping_modes mode, string name)
        {
            calPointsCode = 0;
            mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;

            // Notes and values are converted separately but from the same list, so their indexes
            // line up.
            calPointsCode = CommHandler.CreateUserTestPointSet(usbPort, ConvertToPointNotesIntoStringArray(testPoints), ConvertPointsIntoFloatArray(testPoints), name, testPoints);

            return true;
        }

        /// <summary>
        /// Builds the per-point note array for a new user set. A null or empty remark becomes null,
        /// and any other remark is converted to UTF-8 and ends with a zero character.
        /// </summary>
        private static string[] ConvertToPointNotesIntoStringArray(List<TestPoint> testPoints)
        {
            string [] points = new string[testPoints.Count];
            for (int i = 0; i < testPoints.Count; i++)
            {
                
                // Empty remarks are sent as null, not as a string holding only the terminator.
                if (testPoints[i].Remark == null || testPoints[i].Remark == "")
                {
                    points[i] = null;
                }
                else
                {
                    // IfNoZeroCharAtEndAddOne appends a zero character only when one is not
                    // already at the end.
                    points[i] = Conv.UnicodeToUTF8(testPoints[i].Remark).IfNoZeroCharAtEndAddOne();
                }
            }
            return points;
        }

        /// <summary>
        /// Looks for a built-in fixed set that matches the procedure's points as stored, reversed,
        /// or expanded up-down or down-up. Returns false with code 0 when the list is null, when
        /// any point has a remark, or when no fixed set matches.
        /// </summary>
        private static bool GetExistingFixedCalibrationPointSettings(List<TestPoint> testPoints,
            out int calPointsCode, out Constants.stepping_modes mode)
        {
            // A null list cannot match any set.
            if (testPoints == null)
            {
                calPointsCode = 0;
                mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
                return false;
            }

            // Fixed sets carry no notes, so any point with a remark rules them all out.
            foreach (var testPoint in testPoints)
            {
                if (!String.IsNullOrEmpty(testPoint.Remark))
                {
                    calPointsCode = 0;
                    mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
                    return false;
                }
            }

            // The procedure's points become a float array once and are compared with each fixed
            // table in turn.
            float[] cimCalPointsAsFloat = ConvertPointsIntoFloatArray(testPoints);

            // Scans the codes from TPC_FREE_11 up to, but not including, TPC_FIRST_FREE_CODE.
            for (int i = (int) Constants.test_point_set_codes.TPC_FREE_11;
                i < (int) Constants.test_point_set_codes.TPC_FIRST_FREE_CODE;
                i++)
            {
                // Codes in that range without a table give null and are skipped.
                float[] mc6CalPointsAsFloat = GetFixedPoints(i);
                if (mc6CalPointsAsFloat == null) continue;


                // The candidate code is assigned before the comparison; when nothing matches, both
                // outs are reset after the loop.
                calPointsCode = i;
                if (PointsEqualsWithSteppingMode(mc6CalPointsAsFloat, cimCalPointsAsFloat, out mode))
                    return true;
            }

            calPointsCode = 0;
            mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
            return false;
        }

        /// <summary>
        /// Looks for a stored user set on the calibrator whose values match the procedure's points
        /// in any stepping mode. On a value match, notes are then compared point by point. Codes
        /// below TPC_USERMIN and sets the device does not return are skipped.
        /// </summary>
        private static bool GetExistingUserCalibrationPointSettings(UsbPort usbPort, List<TestPoint> testPoints, out int calPointsCode, out Constants.stepping_modes mode)
        {
            if (testPoints == null)
            {
                calPointsCode = 0;
                mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
                return false;
            }

            float[] cimCalPointsAsFloat = ConvertPointsIntoFloatArray(testPoints);


            // Every listed code can cost a device read, so the cost grows with the number of
            // stored sets.
            int[] userTPArrayCodes = CommHandler.GetUserTestPointSetCodes(usbPort);
            foreach (int code in userTPArrayCodes)
            {
                // Codes below TPC_USERMIN belong to built-in sets, which
                // GetExistingFixedCalibrationPointSettings handles.
                if (code >= (int)Constants.test_point_set_codes.TPC_USERMIN)
                {
                    TestPoint[] mc6TestPointArray = CommHandler.GetUserTestPointSet(usbPort, code);
                    if (mc6TestPointArray != null)
                    {
                        List<TestPoint> mc6Points = new List<TestPoint>();
                        mc6Points.AddRange(mc6TestPointArray);
                        // Device points go through the same float conversion as the procedure's
                        // points, so both sides are rounded alike before comparison.
                        float[] mc6CalPointsAsFloat = ConvertPointsIntoFloatArray(mc6Points);

                        // The candidate code stays in the out parameter when the note check below
                        // fails, together with the mode matched for it.
                        calPointsCode = code;
                        if (PointsEqualsWithSteppingMode(mc6CalPointsAsFloat, cimCalPointsAsFloat, out mode))
                        {
                            // Notes are compared at each index of the stored set. A pair where
                            // both remarks are null or empty counts as equal; otherwise the texts
                            // must be identical.
                            for (int i = 0; i < mc6TestPointArray.Length; i++)
                            {
                                if (!String.IsNullOrEmpty(mc6TestPointArray[i].Remark) ||
                                    !String.IsNullOrEmpty(testPoints[i].Remark))
                                {
                                    // A note mismatch returns false at once, without trying later
                                    // stored sets. The caller then creates a new user set.
                                    if (!(mc6TestPointArray[i].Remark == testPoints[i].Remark))
                                        return false;
                                }
                            }
                            return true;
                        }
                    }
                }
            }

            calPointsCode = 0;
            mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
            return false;
        }

        /// <summary>
        /// Checks whether points2 equals points1 as stored, reversed, expanded up then down, or
        /// expanded down then up. The checks run in that order, so the first fitting mode wins.
        /// Returns false with STEP_VALID_DIRECTION_BIT when none fit.
        /// </summary>
        private static bool PointsEqualsWithSteppingMode<T>(T[] points1, T[] points2, out Constants.stepping_modes mode)
        {
            // Equality is decided by Util.DoArraysEquals for each candidate arrangement.
            if (Util.DoArraysEquals(points1, points2))
            {
                mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
                return true;
            }

            // Reversed order corresponds to STEP_DOWN, which GetCalibrationPoints undoes with
            // ReverseArray.
            if (Util.DoArraysEquals(Util.ReverseArray<T>(points1), points2))
            {
                mode = Constants.stepping_modes.STEP_DOWN;
                return true;
            }

            if (Util.DoArraysEquals(Util.ExpandUpDown(points1), points2))
            {
                mode = Constants.stepping_modes.STEP_UP_DOWN;
                return true;
            }

            if (Util.DoArraysEquals(Util.ExpandDownUp(points1), points2))
            {
                mode = Constants.stepping_modes.STEP_DOWN_UP;
                return true;
            }

            // The direction-bit mode is returned for a failed match too, so callers must check the
            // boolean result.
            mode = Constants.stepping_modes.STEP_VALID_DIRECTION_BIT;
            return false;
        }

        /// <summary>
        /// Get points fixed calbration points as a float array. pointsCode = 
        /// TPC_EQUAL_STEPS_11, TPC_EQUAL_STEPS_6, TPC_EQUAL_STEPS_5, TPC_EQUAL_STEPS_3,
        /// TPC_FREE_7_NORMAL, TPC_FREE_7_VALVE, TPC_FREE_9_VALVE, TPC_FREE_4_VALVE
        /// </summary>
        private static float[] GetFixedPoints(int pointsCode)
        {
            // Points are fractions of span. For example, TPC_EQUAL_STEPS_6 steps by 0.2, and
            // TPC_FREE_7_VALVE crowds points near 0 and 1. Codes not listed return null, which the
            // lookup loops skip.
            switch ((Constants.test_point_set_codes)pointsCode)
            {
                case Constants.test_point_set_codes.TPC_EQUAL_STEPS_11:
                    return new[] { 
                        0f, 
                        0.1f, 
                        0.2f, 
                        0.3f, 
                        0.4f, 
                        0.5f, 
                        0.6f, 
                        0.7f, 
                        0.8f, 
                        0.9f, 
                        1f };
                case Constants.test_point_set_codes.TPC_EQUAL_STEPS_6:
                    return new[] { 
                                    0f, 
                                    0.2f , 
                                    0.4f , 
                                    0.6f , 
                                    0.8f , 
                                    1f};
                case Constants.test_point_set_codes.TPC_EQUAL_STEPS_5:
                    return new[] { 
                                    0f, 
                                    0.25f , 
                                    0.5f , 
                                    0.75f , 
                                    1f};
                case Constants.test_point_set_codes.TPC_EQUAL_STEPS_3:
                    return new[] { 
                                    0f, 
                                    0.5f , 
                                    1f};
                case Constants.test_point_set_codes.TPC_FREE_7_NORMAL:
                    return new[] { 
                                    0f, 
                                    0.1f , 
                                    0.25f , 
                                    0.5f , 
                                    0.75f , 
                                    0.9f , 
                                    1f};
                case Constants.test_point_set_codes.TPC_FREE_7_VALVE:
                    return new[] { 
                                    0f, 
                                    0.02f , 
                                    0.04f , 
                                    0.5f , 
                                    0.96f , 
                                    0.98f , 
                                    1f};
                // This set reaches 0.02 beyond both ends, from −0.02 to 1.02, unlike the other
                // tables that stay within 0 to 1.
                case Constants.test_point_set_codes.TPC_FREE_9_VALVE:
                    return new[] { 
                                    -0.02f, 
                                    0.0f , 
                                    0.02f , 
                                    0.04f , 
                                    0.5f , 
                                    0.96f , 
                                    0.98f , 
                                    1f,
                                    1.02f };
                case Constants.test_point_set_codes.TPC_FREE_4_VALVE:
                    return new[] { 
                                    0f, 
                                    0.05f , 
                                    0.4f , 
                                    1f};
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converts test points to floats for comparison and storage. Each raw reading is narrowed
        /// to float, written in invariant-culture text and parsed back, so the array holds what
        /// that text form represents.
        /// </summary>
        private static float[] ConvertPointsIntoFloatArray(List<TestPoint> testPoints)
        {
            float[] points = new float[testPoints.Count];
            for (int i = 0; i < points.Length; i++)
            {
                // The invariant culture on both sides keeps the decimal separator fixed, so the
                // round trip does not depend on the machine's regional settings.
                points[i] = float.Parse(((float)testPoints[i].Value.GetRawReading()).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }
            return points;
        }

        /// <summary>
        /// Returns the largest MaxDeviation of the points. For an empty list the starting value
        /// double.MinValue is returned unchanged.
        /// </summary>
        private static double GetMaxTestPointDeviation(List<TestPoint> testPoints)
        {
            // Starting from double.MinValue lets negative deviations be found as the maximum too.
            double maxDev = double.MinValue;
            foreach (var tp in testPoints)
            {
                if (tp.MaxDeviation > maxDev) 
                    maxDev = tp.MaxDeviation;
            }
            return maxDev;
        }

        /// <summary>
        /// Fills the keyed-value category, quantity and resolution for a block whose value is
        /// entered by hand. The block type decides the quantity, and readout and digital blocks
        /// also set the function port mode. Afterwards a resolution still at
        /// DR_AS_CHANNEL_INFORMATION is replaced by DR_2 with entry resolution on.
        /// </summary>
        private static void SetKeyedValues(IOBlockSpanBase block, ref IOSetupBlock ioSetupBlock)
        {
            // Electrical blocks take their quantity from their unit symbol. A symbol that is not
            // current, frequency, resistance or voltage leaves the quantity as it was.
            if (block is IOBlockElectrical) 
            {
                ioSetupBlock.KeyedValueCategory = (ushort) Constants.keyed_value_categories.KVC_INPUT_ELECTRICAL;
                if (UnitHandler.IsCurrentUnit(block.Unit.Symbol))
                    ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_CURRENT;
                else if (UnitHandler.IsFrequencyUnit(block.Unit.Symbol))
                    ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_FREQUENCY;
                else if (UnitHandler.IsResistanceUnit(block.Unit.Symbol))
                    ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_RESISTANCE;
                else if (UnitHandler.IsVoltageUnit(block.Unit.Symbol))
                    ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_VOLTAGE;
            }
            else if (block is IOBlockFrequency)
            {
                // Frequency, pressure and temperature blocks all use the input-electrical category
                // with a fixed quantity.
                ioSetupBlock.KeyedValueCategory = (ushort)Constants.keyed_value_categories.KVC_INPUT_ELECTRICAL;
                ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_FREQUENCY;
            }

            else if (block is IOBlockPressure)
            {
                ioSetupBlock.KeyedValueCategory = (ushort) Constants.keyed_value_categories.KVC_INPUT_ELECTRICAL;
                ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_PRESSURE;
            }
            else if (block is IOBlockTemperatureTC)
            {
                // The TC and RTD checks come before the IOBlockTemperatureBase check, so those
                // blocks get their own quantities; any other temperature block gets
                // KVQ_TEMPERATURE.
                ioSetupBlock.KeyedValueCategory = (ushort)Constants.keyed_value_categories.KVC_INPUT_ELECTRICAL;
                ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_TC;
            }
            else if (block is IOBlockTemperatureRTD)
            {
                ioSetupBlock.KeyedValueCategory = (ushort)Constants.keyed_value_categories.KVC_INPUT_ELECTRICAL;
                ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_RTD;
            }
            else if (block is IOBlockTemperatureBase)
            {
                ioSetupBlock.KeyedValueCategory = (ushort)Constants.keyed_value_categories.KVC_INPUT_ELECTRICAL;
                ioSetupBlock.KeyedValueQuantity = (ushort) Constants.keyed_value_quantities.KVQ_TEMPERATURE;
            }


            else if (block is IOBlockAnalogReadout)
            {
                // Analog readouts take their quantity from the block and choose the keyed port
                // mode from it, overwriting the mode SetupKeyedBlock set before calling.
                ioSetupBlock.KeyedValueCategory = (ushort)Constants.keyed_value_categories.KVC_ANALOG_OUTPUT_WITH_RESOLUTION;
                ioSetupBlock.KeyedValueQuantity = (ushort)((IOBlockAnalogReadout)block).KeyedQuantity;
                ioSetupBlock.function_port_mode = (byte)GetKeyedFunctionPortMode(((IOBlockAnalogReadout) block).KeyedQuantity);
                // RequiredReadability is translated by ConvertResolution(double): NaN gives
                // DR_AS_CHANNEL_INFORMATION, and values other than the nine powers of ten throw.
                ioSetupBlock.DefaultKeyedResolution = ConvertResolution((((IOBlockAnalogReadout)block).RequiredReadability));
                // UseEntryResolution is copied only when a concrete resolution was requested;
                // otherwise the fallback after the chain sets it.
                if (ioSetupBlock.DefaultKeyedResolution != (sbyte) Constants.display_resolutions.DR_AS_CHANNEL_INFORMATION)
                {
                    ioSetupBlock.UseEntryResolution = Convert.ToByte(((IOBlockAnalogReadout) block).UseEntryResolution);
                }
            }
            else if (block is IOBlockDigital)
            {
                ioSetupBlock.KeyedValueCategory = (ushort)Constants.keyed_value_categories.KVC_DIGITAL_OUTPUT;
                ioSetupBlock.KeyedValueQuantity = (ushort)((IOBlockDigital) block).KeyedQuantity;
                ioSetupBlock.function_port_mode = (byte)GetKeyedFunctionPortMode(((IOBlockDigital)block).KeyedQuantity);
            }
            else if (block is IOBlockDigitalReadout)
            {
                // Digital readouts are handled like analog ones but take their resolution from
                // RequiredResolution.
                ioSetupBlock.KeyedValueCategory = (ushort)Constants.keyed_value_categories.KVC_DIGITAL_INPUT_WITH_RESOLUTION;
                ioSetupBlock.KeyedValueQuantity = (ushort)((IOBlockDigitalReadout) block).KeyedQuantity;
                ioSetupBlock.function_port_mode = (byte)GetKeyedFunctionPortMode(((IOBlockDigitalReadout)block).KeyedQuantity);
                ioSetupBlock.DefaultKeyedResolution = ConvertResolution((((IOBlockDigitalReadout)block).RequiredResolution));
                if (ioSetupBlock.DefaultKeyedResolution != (sbyte)Constants.display_resolutions.DR_AS_CHANNEL_INFORMATION)
                {
                    ioSetupBlock.UseEntryResolution = Convert.ToByte(((IOBlockDigitalReadout)block).UseEntryResolution);
                }
            }
            // Applies to every block type: a resolution still at DR_AS_CHANNEL_INFORMATION after
            // the chain becomes DR_2, and entry resolution is switched on.
            if (ioSetupBlock.DefaultKeyedResolution == (sbyte)Constants.display_resolutions.DR_AS_CHANNEL_INFORMATION)
            {
                ioSetupBlock.DefaultKeyedResolution = (sbyte) Constants.display_resolutions.DR_2; // a resonable default value
                ioSetupBlock.UseEntryResolution = 1;
            }
        }

        /// <summary>
        /// Fixed values and DtmInfo use the plain entered-value key mode; every other keyed
        /// quantity uses the quantity-entered key mode.
        /// </summary>
        private static Constants.function_port_modes GetKeyedFunctionPortMode(KeyedValueQuantity keyedValueQuantity)
        {
            if(keyedValueQuantity == KeyedValueQuantity.FixedValue ||
                keyedValueQuantity == KeyedValueQuantity.DtmInfo)
                return Constants.function_port_modes.FPM_ENTERED_VALUE_KEY;
            else
                return Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE_KEY;
        }

        /// <summary>
        /// Prepares a setup block for a manually entered value. It acts only when the block has no
        /// IO method and is a span block, and returns without changes otherwise. Generic blocks set
        /// only the plain entered-value mode and a category, while others set the quantity mode and
        /// then defer to SetKeyedValues.
        /// </summary>
        private static void SetupKeyedBlock(IOBlockBase iobb, ref IOSetupBlock ioSetupBlock)
        {
            // Blocks that are measured or generated, and blocks without a span, are left to the
            // caller's other setup.
            if (iobb.IOMethod != IOMethods.None || !(iobb is IOBlockSpanBase))
                return;

            if (iobb is IOBlockGeneric) //"pure" generic out is easy since there is no analog/digital readout info
            {
                // The category is chosen by subtype even inside the generic case; a generic block
                // that is none of the three readout or digital kinds gets the input-electrical
                // category.
                ioSetupBlock.function_port_mode = (byte)Constants.function_port_modes.FPM_ENTERED_VALUE;
                if(iobb is IOBlockAnalogReadout)
                    ioSetupBlock.KeyedValueCategory = (ushort) Constants.keyed_value_categories.KVC_ANALOG_OUTPUT_WITH_RESOLUTION;
                else if(iobb is IOBlockDigital)
                    ioSetupBlock.KeyedValueCategory = (ushort) Constants.keyed_value_categories.KVC_DIGITAL_OUTPUT;
                else if(iobb is IOBlockDigitalReadout)
                    ioSetupBlock.KeyedValueCategory = (ushort) Constants.keyed_value_categories.KVC_DIGITAL_INPUT_WITH_RESOLUTION;
                else
                    ioSetupBlock.KeyedValueCategory = (ushort) Constants.keyed_value_categories.KVC_INPUT_ELECTRICAL;

                // Only the resolution is defaulted here. UseEntryResolution is left as it is,
                // unlike the fallback in SetKeyedValues.
                if (ioSetupBlock.DefaultKeyedResolution == (sbyte)Constants.display_resolutions.DR_AS_CHANNEL_INFORMATION)
                {
                    ioSetupBlock.DefaultKeyedResolution = (sbyte) Constants.display_resolutions.DR_2; // a resonable default value
                }
            }
            else // outs with values
            {
                // This mode is set first; SetKeyedValues then overwrites it for analog readout,
                // digital and digital readout blocks.
                ioSetupBlock.function_port_mode = (byte)Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE;

                SetKeyedValues((IOBlockSpanBase)iobb, ref ioSetupBlock);
            }

        }

        /// <summary>
        /// Encodes a wet-relay trigger level for the calibrator as level × 10 + 50 in a byte.
        /// Accepted levels run from −1 to 14, giving 40 to 190. Worked example: 2.57 gives 75.7,
        /// which the byte cast truncates to 75.
        /// </summary>
        private static Constants.triggering_levels GetTriggerLevelFromCMX(double triggerlevel)
        {
            // NaN fails both comparisons, so the explicit IsNaN test is what rejects it.
            if (triggerlevel < -1 || triggerlevel > 14 || double.IsNaN(triggerlevel))
            {
                throw new CommunicationException(triggerlevel.ToString(CultureInfo.InvariantCulture), ComStatus.InvalidSwitchTriggerLevel);
            }

            return
                (Constants.triggering_levels) (byte)((triggerlevel*10) + 50);
        }

        /// <summary>
        /// Decodes a device trigger level byte as (value − 50) / 10. For example, 75 decodes to
        /// 2.5. Byte 0, which the opto contact type writes, decodes to 1.0 instead of −5.
        /// </summary>
        private static double GetTriggerLevelFromDevice(Constants.triggering_levels triggerlevel)
        {
            if ((byte) triggerlevel == 0)
                return 1d;

            return (((byte)triggerlevel-50))/10d;
        }

        /// <summary>
        /// Serializes to XML the values CreateMC6InstrFromInstrument does not send in the
        /// calibrator structures: the full type names of the input and output blocks and, for
        /// transmitters, the advancement method. The container version is 1.
        /// </summary>
        private static string GetSettingsDataXml(Instrument instr)
        {
            DataBasket data = new DataBasket();
            data.Version = 1;
            /*
                * NOTE! if a switch or xmtr is able to have a setting that cames not from the usb port itself
                * such setting MUST be stored in the data (databasket) container class!
                */
            if (instr is InstrumentXmtr)
            {
                // Full type names record the exact host block subtypes, which the calibrator
                // structures alone do not capture.
                data.OriginalInputBlock = ((object)((InstrumentXmtr)instr).Input).GetType().FullName;
                data.OriginalOutputBlock = ((object)((InstrumentXmtr)instr).Output).GetType().FullName;
                // The free or supervised half of the calibration method is kept here, because the
                // accept method code only holds manual or automatic.
                data.OriginalAdvancementMethod = (byte)GetAdvancementMethodFromCalibrationMethod(((InstrumentXmtr) instr).CalibrationProcedure.CalibrationMethod);
            }
            else if(instr is InstrumentSwitch)
            {
                data.OriginalInputBlock = ((object)((InstrumentSwitch)instr).Input).GetType().FullName;
                data.OriginalOutputBlock = ((object)((InstrumentSwitch)instr).Output).GetType().FullName;
            }
           
            return data.ToXml();
        }

        /// <summary>
        /// Restores the private data container from XML; null or empty text gives an empty
        /// container instead of a parse attempt.
        /// </summary>
        private static DataBasket GetSettingsData(string xml)
        {
            if (xml == null || xml == "")
            {
                return new DataBasket();
            }

            return new DataBasket(xml);
        }

        /// <summary>
        /// Rejects a calibrator whose communication capability level is below 7 when the
        /// instrument's input uses a generic float current or voltage method. The calibrator is
        /// queried only in that case, so other instruments need no device read here.
        /// </summary>
        private static void TestCalibratorSoftwareCompability(UsbPort usbPort, Instrument instr)
        {
            bool requireNewSotware = false;
            if (instr is InstrumentXmtr)
            {
                InstrumentXmtr instrument = (InstrumentXmtr) instr;
                // Transmitters and switches are checked the same way, on their input method only.
                if (instrument.Input.IOMethod == IOMethods.GenericFloatCurrentInput ||
                    instrument.Input.IOMethod == IOMethods.GenericFloatVoltageInput)
                {
                    requireNewSotware = true;
                }
            }
            else if (instr is InstrumentSwitch)
            {
                InstrumentSwitch instrument = (InstrumentSwitch)instr;
                if (instrument.Input.IOMethod == IOMethods.GenericFloatCurrentInput ||
                    instrument.Input.IOMethod == IOMethods.GenericFloatVoltageInput)
                {
                    requireNewSotware = true;
                }
            }

            if (requireNewSotware)
            {
                CalibratorInfo calibratorInfo = CommHandler.GetCalibratorInfo(usbPort);
                // A capability value of 7 or higher passes; anything lower throws TooOldSoftware
                // with an empty value text.
                if (calibratorInfo.communication_capabilities1 < 7u)
                {
                    throw new CommunicationException("", ComStatus.TooOldSoftware);
                }
            }
        }

        #endregion



        /// <summary>
        /// Packs a pressure module kind, a module number and a compressed pressure range into one
        /// uint. The kind sits from bit 28 up, and the low and high limits are spread through their
        /// masks. Only absolute, gauge and differential types produce a key; any other type returns
        /// 0.
        /// </summary>
        private static uint GeneratePressureModuleSearchKey(float lowLimit, float highLimit, PressureTypes pressureType, int module_bits)
        {
            // A module_bits value of 20 or more is replaced by 47 − module_bits; the callers' 20
            // becomes 27. Values below 20 pass unchanged.
            if (module_bits >= 20)
            {
                module_bits = 47 - module_bits;
            }

            // Limits given in reverse order are swapped, so lowLimit never exceeds highLimit
            // below.
            if (lowLimit > highLimit)
            {
                float maximumPressure = lowLimit;
                lowLimit = highLimit;
                highLimit = maximumPressure;
            }

            // A negative high limit is raised to 0; CompressFloatValue would also map it to 0.
            if (highLimit < 0.000f)
            {
                highLimit = 0.000f;
            }

            // In each case the shift is applied before the OR, so the module kind goes to bit 28
            // while module_bits stays in the low bits.
            switch (pressureType)
            {
                case PressureTypes.Absolute:
                    // Absolute pressure encodes 100 − lowLimit as the low part. Worked example:
                    // limits 0 and 200 pass 100 and 200 to PressureSearchKeyBits, and a low limit
                    // above 100 makes the low part 0.
                    return
                        (uint)
                            (module_bits | (int)pressure_module_type_eeprom.ABS_TYPE_EEPROM << SHIFT_PRESSURE_MODULE_TYPE) |
                        (uint)PressureSearchKeyBits(100 - lowLimit, highLimit);

                case PressureTypes.Gauge:
                    // For gauge pressure a positive low limit is lowered to 0, and the negated
                    // limit is packed. Worked example: −1 to 20 packs 1 and 20, while 5 to 20
                    // packs 0 and 20.
                    if (lowLimit > 0.000f)
                    {
                        lowLimit = 0.000f;
                    }
                    // The gauge kind (2) is placed at bit 28 before the limit bits are ORed in.
                    return
                        (uint)
                            (module_bits | (int)pressure_module_type_eeprom.GAUGE_TYPE_EEPROM << SHIFT_PRESSURE_MODULE_TYPE) |
                        (uint)PressureSearchKeyBits(-lowLimit, highLimit);

                case PressureTypes.Differential:
                    if (lowLimit > 0.000f)
                    {
                        lowLimit = 0.000f;
                    }
                    return
                        (uint)
                            (module_bits | (int)pressure_module_type_eeprom.DIFF_TYPE_EEPROM << SHIFT_PRESSURE_MODULE_TYPE) |
                        (uint)PressureSearchKeyBits(-lowLimit, highLimit);
            }

            // Reached for PressureTypes values outside the three handled cases.
            return 0;

            /*
             * return unsigned integer value, containing enough data to
             * uniquely identify a specific pressure module based on lower and upper limit.
             *
             * input: limits
             * output: unsigned integer containing enough information to identify the target pressure module
             * The unsigned int output is usually stored in the particular instrument definition structure.
             */
        }

        /// <summary>
        /// Compresses the two limits logarithmically and spreads them through the pressure masks.
        /// The low part is capped at 255 and the high part at 0x0007ffff before spreading, and
        /// limits of 0 or less compress to 0.
        /// </summary>
        private static uint PressureSearchKeyBits(float low_limit, float high_limit)
        {

            /*
             * it is required that the searching is able to find all the pressure modules as the normal behavior.
             * The accuracy with which the search be done is very high at low pressures; for higher pressures the size
             * of the search area will be wider and wider as the upper range is increased.
             */
            float
                low_limit_scaling_factor,
                high_limit_scaling_factor,
                low_limit_scale_range,
                high_limit_scale_range;

            // The scaling factors and scale ranges are fixed inputs of the compression; the key
            // depends on them, so a change gives different keys for the same range.
            low_limit_scaling_factor = 0.07810372f;
            high_limit_scaling_factor = 0.00022910425f;
            low_limit_scale_range = 0.44230804f;
            high_limit_scale_range = 0.28044665f;

            // Worked example for the low part: 100 × 0.07810372 + 1 ≈ 8.8104, its natural log is
            // about 2.1759, and times 255 × 0.44230804 ≈ 112.789 this gives about 245.4. That
            // truncates to 245, under the 255 cap.
            return MaskBitValue(CompressFloatValue(low_limit,
                     low_limit_scaling_factor,
                     (float)255.0 * low_limit_scale_range), 255, (uint)(SCALING_PRESSURE_RANGE_LOW_LIMIT_MASK)) |
                   MaskBitValue(CompressFloatValue(high_limit,
                     high_limit_scaling_factor,
                     (float)(0x0007ffff) * high_limit_scale_range), (uint)0x0007ffff, (uint)(SCALING_PRESSURE_RANGE_HIGH_LIMIT_MASK));
        }

        /// <summary>
        /// Packs a temperature range into a search key without logarithmic compression. The low
        /// part is 754 − lowLimit capped at 1023, and the high part is 273 + highLimit capped at
        /// 262143. Each is spread through its mask, and module_bits − 20 is ORed into the low bits.
        /// </summary>
        private static uint GenerateTemperatureModuleSearchKey(float lowLimit, float highLimit, int module_bits)
        {
            // Worked example: limits −50 and 150 give a low part of 804 and a high part of 423.
            // With module_bits 20 the module part is 0.
            float
                low_limit_base = 754, // base value for temperature scaling
                high_limit_base = 273; // base value for temperature scaling

            // Reversed limits are swapped first, as in the pressure key.
            if (lowLimit > highLimit)
            {
                float temp_swap = lowLimit;
                lowLimit = highLimit;
                highLimit = temp_swap;
            }

            /* compress and scale the values */
            /* mask void bits from them, and add to the module selection bit pattern */

            return (uint)(module_bits - 20) |
                (uint)MaskBitValue(ClipFloatValue(low_limit_base - lowLimit), 1023,
                                 SCALING_TEMPERATURE_RANGE_LOW_LIMIT_MASK) |
                (uint)MaskBitValue(ClipFloatValue(high_limit_base + highLimit), 262143,
                                 SCALING_TEMPERATURE_RANGE_HIGH_LIMIT_MASK);
        }

        /// <summary>
        /// Returns ln(v·scale_factor + 1) × scaled_range, truncated to uint, and 0 for v of 0 or
        /// less. The log is the natural log computed in double.
        /// </summary>
        private static uint CompressFloatValue(float v, float scale_factor, float scaled_range)
        {
            // Zero and negative inputs return 0 early, so the log is only taken of values above 1.
            if (v <= 0)
            {
                return 0;
            }

            // The uint cast truncates toward zero; callers cap the result through MaskBitValue's
            // max_value.
            return (uint)((Math.Log((v * scale_factor) + (float)1.0)) * scaled_range);
        }

        /// <summary>
        /// Truncates a float to uint, returning 0 for values of 0 or less. Worked example: 804.9
        /// becomes 804, and −3 becomes 0.
        /// </summary>
        private static uint ClipFloatValue(float v)
        {
            if (v <= 0)
            {
                return 0;
            }

            return (uint)v;
        }

        /// <summary>
        /// Spreads the low bits of scaled_value across the set bit positions of mask_bits, from
        /// least significant upward, after capping the value at max_value. Worked example: mask
        /// 0b1010 with value 0b11 places bit 0 at position 1 and bit 1 at position 3, giving
        /// 0b1010.
        /// </summary>
        private static uint MaskBitValue(uint scaled_value, uint max_value, uint mask_bits)
        {
            uint masked_bits = 0;
            uint bit_mask = 1;

            // The cap runs before spreading, so an oversized value spreads as max_value.
            if (scaled_value > max_value)
            {
                scaled_value = max_value;
            }

            // The loop stops when either the mask or the value runs out of set bits; value bits
            // beyond the mask's set bits are dropped.
            while ((mask_bits > 0) && (scaled_value > 0))
            {
                // A value bit is consumed only at a mask position whose bit is 1; positions with a
                // 0 mask bit are skipped without consuming one.
                if ((mask_bits & (uint)0x00000001) > 0)
                {
                    if ((scaled_value & (uint)0x00000001) > 0)
                    {
                        masked_bits |= bit_mask;
                    }
                    scaled_value >>= 1;
                }
                // bit_mask tracks the current output position and moves one step with each mask
                // bit examined, whether or not that bit is set.
                bit_mask <<= 1;
                mask_bits >>= 1;
            }

            // Mask positions left over after the value is used up stay 0 in the result.
            return masked_bits;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using BxCommonInterface;
using TorlaRex.DataTransfer;
using TorlaRex.Helpers;
using TorlaRex.MC6Data;
using IOMethods = BxCommonInterface.IOBlockBase.IOMethods;

namespace TorlaRex
{
    /// <summary>
    /// Instrument blocks of the calibrator and their CI counterparts: the setup block of an IO block
    /// (instrument to calibrator) and the instrument rebuilt from a calibrator record (calibrator to instrument).
    /// </summary>
    internal sealed partial class InstrumentDataHandler
    {
        #region CIM => MC6: IO setup block

        /// <summary>
        /// Builds the setup block of one IO block: function port mode, unit and the settings of the block's
        /// kind. A unit the calibrator has no code for comes back in nonStandardUnit (stored as the keyed or
        /// fieldbus unit text). Sensors, RJ sensor and manual RJ temperature are set by the caller.
        /// </summary>
        private static IOSetupBlock GetIOSetupFromIOBlock(UsbPort usbPort, IOBlockBase iobb, out string nonStandardUnit, bool isInput)
        {
            // A null block gets this default setup back unchanged.
            IOSetupBlock setup = new IOSetupBlock();
            nonStandardUnit = null;

            if (iobb == null)
                return setup;

            #region Standard or user defined unit

            // Blocks not derived from IOBlockSpanBase keep unit code 0 and return no
            // nonStandardUnit.
            IOBlockSpanBase span = iobb as IOBlockSpanBase;
            if (span != null && span.Unit != null && span.Unit.Symbol != null)
            {
                // A user pressure unit needs a pressure function port mode for its code lookup, so
                // the mode is set here; the Measurement case below keeps it for a DefinedUnit.
                if (iobb is IOBlockPressure && span.Unit is DefinedUnit)
                {
                    // A user pressure unit name may be at most 20 characters.
                    if (span.Unit.Symbol.Length > 20)
                        throw new CommunicationException("20 (" + span.Unit.Symbol + ")", ComStatus.UD_PressUnitNameTooLong);

                    setup.function_port_mode = (byte)CommHandler.GetAvailablePressureFPM(usbPort);
                    setup.unit_code = (byte)GetMC6UDPressureUnitCodeByUnit(usbPort, (Constants.function_port_modes)setup.function_port_mode, (DefinedUnit)span.Unit);
                }
                else
                {
                    // int.MinValue marks a unit without a code; unit_code then stays 0 and the
                    // unit text goes back to the caller.
                    int mc6Unit = UnitHandler.UnitToMC6Unit(span.Unit.ToString());
                    if (mc6Unit == int.MinValue)
                        nonStandardUnit = span.Unit.ToString();
                    else
                        setup.unit_code = (byte)mc6Unit;
                }
            }

            #endregion

            #region Function port mode and the settings of the block's kind

            // A switch is tested before the IO method, so a state block never reaches the keyed
            // branches.
            if (iobb is IOBlockState) // Switch
            {
                setup.function_port_mode = ((IOBlockState)iobb).InvertOpenClose
                    ? (byte)Constants.function_port_modes.FPM_SENSE_SWITCH_INVERTED_STATE_E
                    : (byte)Constants.function_port_modes.FPM_SENSE_SWITCH_NORMAL_STATE_E;
            }
            else if (iobb.IOMethod == IOMethods.None || iobb.IOMethod == IOMethods.KeyedInput || iobb.IOMethod == IOMethods.Manual)
            {
                // None, KeyedInput and Manual all need a span block; None is set up by
                // SetupKeyedBlock, the other two as an entered quantity.
                if (span == null)
                    throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);

                if (iobb.IOMethod == IOMethods.None)
                {
                    SetupKeyedBlock(iobb, ref setup);
                }
                else
                {
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE;
                    SetKeyedValues(span, ref setup);
                }
            }
            else if (iobb is IOBlockPressure)
            {
                PressureTypes pressureType = ((IOBlockPressure)iobb).PressureType;
                switch (iobb.IOMethod)
                {
                    case IOMethods.Measurement:
                        setup.MeasurePressureType = (sbyte)GetMC6PressureTypeFromPressureType(pressureType);
                        // Skipped for a user unit, whose mode was already set with its unit code
                        // above.
                        if (!(span.Unit is DefinedUnit))
                            setup.function_port_mode = (byte)CommHandler.GetAvailablePressureFPM(usbPort);
                        break;
                    case IOMethods.ControlledOutput:
                        setup.MeasurePressureType = (sbyte)GetMC6PressureTypeFromPressureType(pressureType);
                        // Controller modes run absolute, gauge, differential, so a gauge type
                        // gives CTRL1 + 1.
                        setup.function_port_mode = (byte)(Constants.function_port_modes.FPM_CONTROL_MEASURE_ABSOLUTE_PRESSURE_CTRL1 + (int)GetPressureTypeOffset(pressureType));
                        break;
                    case IOMethods.MeasuredPressureTemp:
                        setup.MeasurePressureType = (sbyte)GetMC6PressureTypeFromPressureType(pressureType);
                        setup.function_port_mode = (byte)(Constants.function_port_modes.FPM_ONLY_MEASURE_ABSOLUTE_PRESSURE_CTRL1 + (int)GetPressureTypeOffset(pressureType));
                        break;
                    case IOMethods.GenericFloatCurrentInput:
                        // A generic current or voltage input uses a fixed mode whatever the
                        // pressure type.
                        setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_E;
                        break;
                    case IOMethods.GenericFloatVoltageInput:
                        setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_VOLTAGE_E;
                        break;
                    default:
                        throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
            }
            else if (iobb is IOBlockElectrical)
            {
                IOBlockElectrical electrical = (IOBlockElectrical)iobb;
                string unit = electrical.Unit.ToString();
                if (UnitHandler.IsCurrentUnit(unit))
                {
                    if (iobb.IOMethod == IOMethods.Measurement)
                    {
                        // With Off or TwoW the calibrator's 24 V stays off; Active and TwoWHART
                        // switch it on.
                        if (electrical.LoopSupply == LoopSupplys.Off || electrical.LoopSupply == LoopSupplys.TwoW)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_E;
                        else if (electrical.LoopSupply == LoopSupplys.Active || electrical.LoopSupply == LoopSupplys.TwoWHART)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_ON_E;
                        else if (electrical.LoopSupply == LoopSupplys.Hart)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_HART_E;
                        else if (electrical.LoopSupply == LoopSupplys.FFPA)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_FIELDBUS_E;
                        else
                            throw new CommunicationException(electrical.LoopSupply.ToString(), ComStatus.UnknownLoopSupply);
                    }
                    else if (iobb.IOMethod == IOMethods.SimulateOutput)
                    {
                        // With the loop supplied by the device under test the calibrator sinks the current.
                        if (electrical.LoopSupply == LoopSupplys.Off || electrical.LoopSupply == LoopSupplys.TwoW)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_GENERATE_CURRENT_SINK_ET;
                        else
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET;
                    }
                    else
                        throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else if (UnitHandler.IsVoltageUnit(unit))
                {
                    if (iobb.IOMethod == IOMethods.Measurement)
                    {
                        // Channels 1 and 2 measure low voltage through the TC inputs with a 0 °C
                        // junction; any other channel uses the plain voltage mode.
                        if (electrical.ChannelNumber == 1)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC1_0C_RJ_ET;
                        else if (electrical.ChannelNumber == 2)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_LOW_VOLTAGE_TC2_0C_RJ_ET;
                        else
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_VOLTAGE_E;
                    }
                    else if (iobb.IOMethod == IOMethods.SimulateOutput)
                    {
                        // Only TC1 generates low voltage; channel 2 falls to the plain generation
                        // mode.
                        if (electrical.ChannelNumber == 1)
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_GENERATE_LOW_VOLTAGE_TC1_0C_RJ_ET;
                        else
                            setup.function_port_mode = (byte)Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET;
                    }
                    else
                        throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else if (UnitHandler.IsResistanceUnit(unit))
                {
                    // Channel 2 measures on CH2, any other channel on CH1; simulation is always on
                    // CH1.
                    if (iobb.IOMethod == IOMethods.Measurement)
                        setup.function_port_mode = electrical.ChannelNumber == 2
                            ? (byte)Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH2_ET
                            : (byte)Constants.function_port_modes.FPM_MEASURE_RESISTANCE_CH1_ET;
                    else if (iobb.IOMethod == IOMethods.SimulateOutput)
                        setup.function_port_mode = (byte)Constants.function_port_modes.FPM_SIMULATE_RESISTANCE_CH1_ET;
                    else
                        throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else if (UnitHandler.IsFrequencyUnit(unit))
                {
                    if (iobb.IOMethod == IOMethods.Measurement)
                        setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_FREQUENCY_E;
                    else if (iobb.IOMethod == IOMethods.SimulateOutput)
                        setup.function_port_mode = (byte)Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET;
                    else
                        throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                }
                else
                    throw new CommunicationException(unit, ComStatus.UnknownUnit);
            }
            else if (iobb is IOBlockFrequency)
            {
                IOBlockFrequency frequency = (IOBlockFrequency)iobb;
                if (iobb.IOMethod == IOMethods.Measurement)
                {
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_MEASURE_FREQUENCY_E;
                    // The trigger level code sits as a byte in an sbyte field; the read side casts
                    // it back through byte.
                    setup.TriggerLevel = (sbyte)(byte)GetTriggerLevelFromCMX(frequency.TriggerLevel);
                }
                else if (iobb.IOMethod == IOMethods.SimulateOutput)
                {
                    if (frequency.WaveForm == IOBlockFrequency.WaveForms.Positive)
                        setup.function_port_mode = (byte)Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET;
                    else if (frequency.WaveForm == IOBlockFrequency.WaveForms.Symmetric)
                        setup.function_port_mode = (byte)Constants.function_port_modes.FPM_GENERATE_SYMMETRIC_FREQUENCY_ET;
                    else
                        throw new CommunicationException(frequency.WaveForm.ToString(), ComStatus.UnknownWaveform);

                    // The duty cycle must be between 1 and 99 percent inclusive.
                    if (frequency.FreqPulseDutyCycle < 1 || frequency.FreqPulseDutyCycle > 99)
                        throw new CommunicationException(frequency.FreqPulseDutyCycle.ToString(CultureInfo.InvariantCulture), ComStatus.DutyCycleNotInRequestedRange);
                    // The cast keeps the value, since the range check above allows only 1 to 99.
                    setup.FreqPulseDutyCycle = (byte)frequency.FreqPulseDutyCycle;
                    setup.GenAmplitude = (float)frequency.Amplitude;
                }
                else
                    throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
            }
            else if (iobb is IOBlockTemperatureRTD)
            {
                IOBlockTemperatureRTD rtd = (IOBlockTemperatureRTD)iobb;
                if (iobb.IOMethod == IOMethods.Measurement)
                    setup.function_port_mode = rtd.ChannelNumber == 2
                        ? (byte)Constants.function_port_modes.FPM_MEASURE_RTD_CH2_ET
                        : (byte)Constants.function_port_modes.FPM_MEASURE_RTD_CH1_ET;
                else if (iobb.IOMethod == IOMethods.SimulateOutput)
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_SIMULATE_RTD_CH1_ET;
                else if (iobb.IOMethod == IOMethods.ControlledOutput)
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1;
                else if (iobb.IOMethod == IOMethods.MeasuredPressureTemp)
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL1;
                else
                    throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
            }
            else if (iobb is IOBlockTemperatureTC)
            {
                IOBlockTemperatureTC tc = (IOBlockTemperatureTC)iobb;
                // The measure and simulate modes of TC1 and TC2 are in the order 0 °C, internal, manual,
                // external RTD1, external RTD2 RJ.
                int rjOffset = GetTCModeOffset(tc.RJMode);
                // Example: a TC2 measurement with manual RJ gives FPM_MEASURE_TC2_0C_RJ_ET + 2.
                if (iobb.IOMethod == IOMethods.Measurement)
                    setup.function_port_mode = (byte)((tc.ChannelNumber == 2
                        ? (int)Constants.function_port_modes.FPM_MEASURE_TC2_0C_RJ_ET
                        : (int)Constants.function_port_modes.FPM_MEASURE_TC1_0C_RJ_ET) + rjOffset);
                else if (iobb.IOMethod == IOMethods.SimulateOutput)
                    setup.function_port_mode = (byte)((int)Constants.function_port_modes.FPM_SIMULATE_TC1_0C_RJ_ET + rjOffset);
                else if (iobb.IOMethod == IOMethods.ControlledOutput)
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1;
                else if (iobb.IOMethod == IOMethods.MeasuredPressureTemp)
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL1;
                else
                    throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
            }
            else if (iobb is IOBlockTemperatureBase)
            {
                // Other temperature blocks only have the controller modes.
                if (iobb.IOMethod == IOMethods.ControlledOutput)
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_CONTROL_MEASURE_TEMPERATURE_CTRL1;
                else if (iobb.IOMethod == IOMethods.MeasuredPressureTemp)
                    setup.function_port_mode = (byte)Constants.function_port_modes.FPM_ONLY_MEASURE_TEMPERATURE_CTRL1;
                else
                    throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
            }
            else if (iobb is IOBlockDigital)
            {
                LoopSupplys supply = ((IOBlockDigital)iobb).LoopSupply;
                // Any supply but Off picks the 24 V on, terminated mode.
                if (iobb.IOMethod == IOMethods.CurrentMeasurementHart)
                    setup.function_port_mode = supply == LoopSupplys.Off
                        ? (byte)Constants.function_port_modes.FPM_DIGITAL_HART_24V_OFF_E
                        : (byte)Constants.function_port_modes.FPM_DIGITAL_HART_24V_ON_TERM_E;
                else if (iobb.IOMethod == IOMethods.CurrentMeasurementFF)
                    setup.function_port_mode = supply == LoopSupplys.Off
                        ? (byte)Constants.function_port_modes.FPM_DIGITAL_FIELDBUS_H1_24V_OFF_E
                        : (byte)Constants.function_port_modes.FPM_DIGITAL_FIELDBUS_H1_24V_ON_TERM_E;
                else if (iobb.IOMethod == IOMethods.CurrentMeasurementPA)
                    setup.function_port_mode = supply == LoopSupplys.Off
                        ? (byte)Constants.function_port_modes.FPM_DIGITAL_PROFIBUS_PA_24V_OFF_E
                        : (byte)Constants.function_port_modes.FPM_DIGITAL_PROFIBUS_PA_24V_ON_TERM_E;
                else
                    throw new CommunicationException(iobb.IOMethod.ToString(), ComStatus.UnknownIOMethod);
                // The read side restores KeyedQuantity from this field.
                setup.KeyedValueQuantity = (ushort)((IOBlockDigital)iobb).KeyedQuantity;
            }
            else
                throw new CommunicationException("", ComStatus.IOModesMismatch);

            #endregion

            return setup;
        }

        /// <summary>
        /// Offset of a pressure type in the absolute, gauge, differential order of the controller modes.
        /// </summary>
        private static int GetPressureTypeOffset(PressureTypes pressureType)
        {
            // Absolute and any unmapped type give offset 0.
            switch (GetMC6PressureTypeFromPressureType(pressureType))
            {
                case Constants.pressure_types.PT_GAUGE:
                    return 1;
                case Constants.pressure_types.PT_DIFFERENTIAL:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Offset of an RJ mode in the TC mode order: 0 °C and unmapped modes give 0, internal 1 up
        /// to external RTD2 4.
        /// </summary>
        private static int GetTCModeOffset(IOBlockTemperatureTC.RJModes rjMode)
        {
            switch (GetRJMode(rjMode))
            {
                case Constants.rj_compensation_modes.RJ_INTERNAL:
                    return 1;
                case Constants.rj_compensation_modes.RJ_MANUAL:
                    return 2;
                case Constants.rj_compensation_modes.RJ_EXTERNAL_RTD1:
                    return 3;
                case Constants.rj_compensation_modes.RJ_EXTERNAL_RTD2:
                    return 4;
                default:
                    return 0;
            }
        }

        #endregion

        #region MC6 => CIM: instrument

        /// <summary>
        /// Rebuilds the instrument of a calibrator record: identity, IO blocks (their types from the driver's
        /// private data), transfer function, test points and procedure.
        /// </summary>
        internal static Instrument CreateInstrumentFromMC6Instr(UsbPort usbPort, MC6Instrument MC6Instr)
        {
            Instrument instr;
            // The record's switch flag picks the instrument class, and everything below branches
            // on it.
            if (!MC6Instr.IsSwitch())
                instr = new InstrumentXmtr();
            else
                instr = new InstrumentSwitch();

            // Texts are held as UTF-8 on the calibrator.
            instr.PositionID = MC6Instr.PositionID.UTF8ToUnicode();
            instr.PositionName = MC6Instr.PositionName.UTF8ToUnicode();
            instr.PositionLocation = MC6Instr.PositionLocation.UTF8ToUnicode();
            instr.DeviceID = MC6Instr.DeviceID.UTF8ToUnicode();
            instr.DeviceModel = MC6Instr.DeviceModelName.UTF8ToUnicode();
            instr.DeviceModelManufacturer = MC6Instr.DeviceManufacturer.UTF8ToUnicode();
            instr.DeviceSerialNumber = MC6Instr.DeviceSerialNumber.UTF8ToUnicode();
            instr.FunctionName = MC6Instr.FunctionName.UTF8ToUnicode();
            instr.FunctionNumber = (int)MC6Instr.ChannelIndex;
            instr.DatabaseKeyID = MC6Instr.DatabaseKeyID.UTF8ToUnicode();
            instr.SensorSerialNumber = MC6Instr.SensorSerialNumber.UTF8ToUnicode();

            // The driver's private data keeps what the calibrator fields cannot: the original
            // block types and advancement method.
            DataBasket additionalData = GetSettingsData(MC6Instr.DriverPrivateData);
            IOSetupBlock inputSetup = MC6Instr.InputSetupBlock;
            IOSetupBlock outputSetup = MC6Instr.OutputSetupBlock;

            if (instr is InstrumentXmtr)
            {
                InstrumentXmtr ix = (InstrumentXmtr)instr;
                IORange ioRange = MC6Instr.IORange;

                ix.TransferFunction = GetTransferFunctionFromMC6TransferFunction(usbPort, ioRange.transfer_function_code);
                ix.Input = GetIOBlockFromIOSetup(usbPort, inputSetup, additionalData.OriginalInputBlock, MC6Instr.InputFieldbusOrKeyedUnit, ioRange.input_range);
                ix.Output = GetIOBlockFromIOSetup(usbPort, outputSetup, additionalData.OriginalOutputBlock, MC6Instr.OutputFieldbusOrKeyedUnit, ioRange.output_range);
                // Only the input carries extra settings.
                SetInputExtraSettings(usbPort, ix.Input, MC6Instr.InputExtraSettings);

                ProcedureXmtr pb = ix.CalibrationProcedure;
                GetGeneralProcedureData(pb, MC6Instr);

                ProcedureBase.ErrorTypes errType;
                ProcedureBase.ErrorCalcSides errCalcSide;
                bool ecrulb;
                ErrorCalculation errorCalculation = MC6Instr.ErrorCalculation;
                GetErrorTypeFromMC6ErrorType(errorCalculation.error_calc_method, out errType, out errCalcSide, out ecrulb);
                pb.ErrorType = errType;
                pb.ErrorCalcSide = errCalcSide;
                // The procedure takes the resolution of limit 0; each band takes its own below.
                pb.ErrorResolution = ConvertMC6ResolutionToCIResolution(errorCalculation.error_resolution_max_0);

                // The reverse of HandleGeneralProcedureFields: limit 0 is the procedure's own, limits 1 and up
                // are the error limit bands, each up to its change point (stored as a fraction of the span).
                ErrorLimits errorLimits = MC6Instr.ErrorLimits;
                // Needs Input and Output set above; the span comes from the side the error is
                // calculated on.
                double span = (double)(pb.ErrorCalcSide == ProcedureBase.ErrorCalcSides.Output ? ix.Output.Span : ix.Input.Span);
                Value rejectIfConstant, rejectIfRelative;
                GetRejectLimits(pb.ErrorType, errorLimits.reject_limit_basic_0, errorLimits.reject_limit_reading_0, span, out rejectIfConstant, out rejectIfRelative);
                pb.RejectIfConstant = rejectIfConstant;
                pb.RejectIfRelative = rejectIfRelative;

                // The loop reads the same index from all four arrays.
                object[] basicLimits = Util.GetValuesByField(errorLimits, "reject_limit_basic_", true);
                object[] readingLimits = Util.GetValuesByField(errorLimits, "reject_limit_reading_", true);
                object[] changePoints = Util.GetValuesByField(errorLimits, "change_point_to_", false);
                object[] resolutions = Util.GetValuesByField(errorCalculation, "error_resolution_max_", true);
                // A zero change point ends the bands and later entries are ignored. Example:
                // change points 0.3, 0.7, 0 give two bands.
                for (int i = 0; i < changePoints.Length && (float)changePoints[i] != 0; i++)
                {
                    ErrorLimit limit = new ErrorLimit();
                    GetRejectLimits(pb.ErrorType, (float)basicLimits[i], (float)readingLimits[i], span, out rejectIfConstant, out rejectIfRelative);
                    limit.RejectIfConstant = rejectIfConstant;
                    limit.RejectIfRelative = rejectIfRelative;
                    // Fraction to percent of span: 0.25 becomes 25.
                    limit.TransitionPoint = RoundLimit((float)changePoints[i] * 100.0);
                    limit.ErrorResolution = ConvertMC6ResolutionToCIResolution((sbyte)resolutions[i]);
                    // ErrorLimits stays null when no band is stored.
                    if (pb.ErrorLimits == null)
                        pb.ErrorLimits = new List<ErrorLimit>();
                    pb.ErrorLimits.Add(limit);
                }
                pb.TransitionPointUnit = TransitionPointUnits.PercentOfSpan;

                OtherErrorLimits otherErrorLimits = MC6Instr.OtherErrorLimits;
                pb.AdjustIf = RoundLimit(otherErrorLimits.adjust_limit_multiplier);
                pb.AdjustTo = RoundLimit(otherErrorLimits.adjust_to_limit_multiplier);
                pb.DoNotAdjustIf = RoundLimit(otherErrorLimits.do_not_adjust_limit_multiplier);
                // Copied as stored, without rounding.
                pb.AsymmetricErrorLimitMultiplier = otherErrorLimits.reject_limit_asymmetry_correction;

                pb.SetPointDelayTime = ioRange.setpoint_delay_time;
                pb.CalibrationMethod = GetCalibrationMethodFromMC6Data((Constants.calibration_methods)MC6Instr.AcceptMethod.accept_method_code, (Constants.advancement_methods)additionalData.OriginalAdvancementMethod);
                pb.RequireStableOutputSignal = MC6Instr.AcceptMethod.require_stable_output_signal != 0;
                pb.TestPointsOnOutput = ioRange.test_points_are_output_values != 0;
                pb.TestPointScalabilityMode = ProcedureBase.TestPointScalabilityModes.NoScaling;

                // Points come back as stored (fractions of the span), expanded for the stored stepping mode.
                Tuple<float[], string[]> points = GetCalibrationPoints(usbPort, ioRange.test_point_set_code, (Constants.stepping_modes)ioRange.test_point_repeat_mode);
                if (points != null && points.Item1 != null)
                {
                    for (int i = 0; i < points.Item1.Length; i++)
                    {
                        // The float's invariant text gives the short decimal (0.1F becomes 0.1).
                        TestPoint tp = new TestPoint(new Value(points.Item1[i].ToString(CultureInfo.InvariantCulture)));
                        // Stored as a fraction: 0.05 becomes a 5 percent deviation.
                        tp.MaxDeviation = ioRange.test_point_deviation_limit * 100;
                        // Remarks are optional; points past the last remark get none.
                        if (points.Item2 != null && i < points.Item2.Length)
                            tp.Remark = points.Item2[i].UTF8ToUnicode();
                        pb.TestPoints.Add(tp);
                    }
                }
            }
            else
            {
                InstrumentSwitch instrSwt = (InstrumentSwitch)instr;
                SwitchInstrumentRange switchRange = MC6Instr.SwitchInstrumentRange;

                instrSwt.Input = GetIOBlockFromIOSetup(usbPort, inputSetup, additionalData.OriginalInputBlock, MC6Instr.InputFieldbusOrKeyedUnit, switchRange.input_range);
                SetInputExtraSettings(usbPort, instrSwt.Input, MC6Instr.InputExtraSettings);

                // A state output has no range, and any output mode other than a switch mode counts
                // as a mismatch.
                IOBlockState state = GetIOBlockFromIOSetup(usbPort, outputSetup, additionalData.OriginalOutputBlock, MC6Instr.OutputFieldbusOrKeyedUnit, new RangeValues()) as IOBlockState;
                if (state == null)
                    throw new CommunicationException("", ComStatus.IOModesMismatch);
                instrSwt.Output = state;

                // Set and reset points are in the input's units, as they were written.
                state.SetPoint = ToValue(usbPort, switchRange.expected_set_point, inputSetup);
                state.ReSetPoint = ToValue(usbPort, switchRange.expected_reset_point, inputSetup);
                state.SetState = (IOBlockState.States)switchRange.switch_default_state;
                // Trigger level 0 means an opto contact; any other value is a wet relay with that
                // level.
                if (outputSetup.TriggerLevel == 0)
                {
                    state.ContactType = ContactTypes.Opto;
                }
                else
                {
                    state.ContactType = ContactTypes.WetRelay;
                    state.TriggerLevel = GetTriggerLevelFromDevice((Constants.triggering_levels)(byte)outputSetup.TriggerLevel);
                }

                ProcedureSwitch pb = instrSwt.CalibrationProcedure;
                GetGeneralProcedureData(pb, MC6Instr);
                GetResetErrorMultiplier(pb, MC6Instr);

                ProcedureBase.ErrorTypes errType;
                ProcedureBase.ErrorCalcSides errCalcSide;
                bool ecrulb;
                ErrorCalculation errorCalculation = MC6Instr.ErrorCalculation;
                GetErrorTypeFromMC6ErrorType(errorCalculation.error_calc_method, out errType, out errCalcSide, out ecrulb);
                pb.ErrorType = errType;
                pb.ErrorResolution = ConvertMC6ResolutionToCIResolution(errorCalculation.error_resolution_max_0);

                // A switch has only the basic reject limit, no bands.
                pb.RejectIf = RoundLimit(MC6Instr.ErrorLimits.reject_limit_basic_0);
                OtherErrorLimits otherErrorLimits = MC6Instr.OtherErrorLimits;
                pb.AdjustIf = RoundLimit(otherErrorLimits.adjust_limit_multiplier);
                pb.AdjustTo = RoundLimit(otherErrorLimits.adjust_to_limit_multiplier);
                pb.DoNotAdjustIf = RoundLimit(otherErrorLimits.do_not_adjust_limit_multiplier);
                pb.AsymmetricErrorLimitMultiplier = otherErrorLimits.reject_limit_asymmetry_correction;

                // Only the automatic accept method counts as an auto test.
                pb.AutoTest = MC6Instr.AcceptMethod.accept_method_code == (byte)Constants.calibration_methods.CM_AUTOMATIC;
                pb.ErrDirecnSet = GetErrorCalcDirection((Constants.switch_error_calc_directions)switchRange.set_point_error_calculation);
                pb.ErrDirecnReset = GetErrorCalcDirection((Constants.switch_error_calc_directions)switchRange.reset_point_error_calculation);
                // The calibrator holds the repeats after the first test.
                pb.TestRepeatCount = switchRange.desired_extra_repeats + 1;

                SwitchScanRanges scanRanges = MC6Instr.SwitchScanRanges;
                pb.Prescanning = scanRanges.switch_prescan_in_use != 0;
                pb.PrescanStepDelay = scanRanges.prescan_step_delay;
                pb.FinalRampDelay = scanRanges.switch_ramp_delay;
                // switch_ramp_end holds the scan width.
                pb.ScanLowLimit = ToValue(usbPort, scanRanges.switch_ramp_start, inputSetup).Reading;
                pb.ScanHighLimit = ToValue(usbPort, scanRanges.switch_ramp_start + scanRanges.switch_ramp_end, inputSetup).Reading;
            }

            return instr;
        }

        /// <summary>
        /// Rebuilds one IO block: its type (the one written, else from the function port mode), IO method, unit,
        /// range and the settings of its kind.
        /// </summary>
        private static IOBlockBase GetIOBlockFromIOSetup(UsbPort usbPort, IOSetupBlock setup, string originalBlockType, string keyedOrFieldbusUnit, RangeValues range)
        {
            Constants.function_port_modes fpm = (Constants.function_port_modes)setup.function_port_mode;
            // The block is created first, since the IO method and every setting go onto it.
            IOBlockBase iobb = CreateIOBlock(originalBlockType, fpm);
            iobb.IOMethod = GetIOMethodFromPortMode(fpm);

            // Keyed modes get no pressure type and no temperature sensor.
            bool keyed = fpm == Constants.function_port_modes.FPM_ENTERED_VALUE || fpm == Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE;

            IOBlockSpanBase span = iobb as IOBlockSpanBase;
            if (span != null)
            {
                // Unit: the text written for units without a code, a user pressure unit, or the unit code.
                if (!string.IsNullOrEmpty(keyedOrFieldbusUnit))
                {
                    span.Unit = new Unit(keyedOrFieldbusUnit.UTF8ToUnicode());
                }
                else if (UnitHandler.IsPressureUnit(fpm) && setup.unit_code >= (byte)Constants.user_defined_pressure_unit_codes.PRES_UNIT_MIN)
                {
                    UserDefinedPressureUnit udUnit = CommHandler.GetUDPressureUnit(usbPort, setup.unit_code);
                    DefinedUnit definedUnit = new DefinedUnit(CommHandler.GetUDPressureUnitName(usbPort, setup.unit_code));
                    definedUnit.BaseUnitSymbol = UnitHandler.MC6UnitToUnit((int)udUnit.reference_unit, fpm);
                    // The stored factor is in its reference unit and is converted to the base
                    // pressure unit.
                    definedUnit.Factor = CommHandler.ConvertAnyPressureUnitToBasePressureUnit(usbPort, udUnit.factor_in_base_units, udUnit.reference_unit);
                    span.Unit = definedUnit;
                }
                else if (keyed)
                {
                    span.Unit = new Unit(UnitHandler.MC6UnitToUnit(setup.unit_code, (Constants.keyed_value_quantities)setup.KeyedValueQuantity));
                }
                else
                {
                    span.Unit = new Unit(UnitHandler.MC6UnitToUnit(setup.unit_code, fpm));
                }

                span.Low = ToValue(usbPort, range.range_0_value, setup);
                // The range holds a start and a span in base units: 0 and 100 give 0 to 100 before
                // conversion.
                span.High = ToValue(usbPort, range.range_0_value + range.range_span_value, setup);
            }

            if (iobb is IOBlockPressure)
            {
                // Generic current and voltage inputs and keyed pressure have no pressure type;
                // otherwise the type code is read from the sbyte field through byte.
                if (iobb.IOMethod == IOMethods.GenericFloatCurrentInput || iobb.IOMethod == IOMethods.GenericFloatVoltageInput || keyed)
                    ((IOBlockPressure)iobb).PressureType = PressureTypes.None;
                else
                    ((IOBlockPressure)iobb).PressureType = GetPressureTypeFromMC4PressureType((Constants.pressure_types)(byte)setup.MeasurePressureType);
                ((IOBlockPressure)iobb).SensorSupplyUnit = "";
            }
            else if (iobb is IOBlockElectrical)
            {
                IOBlockElectrical electrical = (IOBlockElectrical)iobb;
                // 0 when the mode name holds no channel.
                electrical.ChannelNumber = GetChannelNumber(fpm);
                switch (fpm)
                {
                    case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_ON_E:
                    case Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET:
                        electrical.LoopSupply = LoopSupplys.Active;
                        break;
                    case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_HART_E:
                        electrical.LoopSupply = LoopSupplys.Hart;
                        break;
                    case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_FIELDBUS_E:
                        electrical.LoopSupply = LoopSupplys.FFPA;
                        break;
                    // A TwoW mode comes back as Off and a TwoWHART one as Active, since they share
                    // modes with those; sink and voltage modes also give Off.
                    default:
                        electrical.LoopSupply = LoopSupplys.Off;
                        break;
                }
            }
            else if (iobb is IOBlockFrequency)
            {
                IOBlockFrequency frequency = (IOBlockFrequency)iobb;
                if (iobb.IOMethod == IOMethods.SimulateOutput)
                {
                    frequency.WaveForm = fpm == Constants.function_port_modes.FPM_GENERATE_POSITIVE_FREQUENCY_ET ? IOBlockFrequency.WaveForms.Positive : IOBlockFrequency.WaveForms.Symmetric;
                    frequency.FreqPulseDutyCycle = setup.FreqPulseDutyCycle;
                    frequency.Amplitude = setup.GenAmplitude;
                }
                else
                {
                    // Only a measured frequency has a trigger level.
                    frequency.ContactType = ContactTypes.TriggerLevel;
                    frequency.TriggerLevel = GetTriggerLevelFromDevice((Constants.triggering_levels)(byte)setup.TriggerLevel);
                }
            }
            else if (iobb is IOBlockTemperatureBase && !keyed)
            {
                IOBlockTemperatureBase temperature = (IOBlockTemperatureBase)iobb;
                // Sensor codes carry the temperature scale in bits 12 and up.
                if (setup.MainSensor != 0)
                {
                    // Example: 0x2005 gives sensor code 5 and scale 2.
                    temperature.Sensor = GetSensorByMC6SensorCode(usbPort, (ushort)(setup.MainSensor & 0x0FFF));
                    temperature.TemperatureScale = GetTemperatureScale((Constants.temperature_scales)(setup.MainSensor >> 12));
                }
                if (iobb is IOBlockTemperatureRTD)
                {
                    ((IOBlockTemperatureRTD)iobb).ChannelNumber = GetChannelNumber(fpm);
                }
                else if (iobb is IOBlockTemperatureTC)
                {
                    IOBlockTemperatureTC tc = (IOBlockTemperatureTC)iobb;
                    tc.ChannelNumber = GetChannelNumber(fpm);
                    tc.RJMode = GetRJModeFromMC6((Constants.rj_compensation_modes)(byte)setup.RefJunction);
                    // 0 leaves ExternalRJSensor unset.
                    if (setup.ExtRjSensor != 0)
                        tc.ExternalRJSensor = GetSensorByMC6SensorCode(usbPort, (ushort)(setup.ExtRjSensor & 0x0FFF));
                    // Read whatever the RJ mode is, in the block's own unit.
                    Value rj = ToValue(usbPort, setup.ManualRjTemperature, setup);
                    tc.ManualRJTemperature = rj;
                }
            }
            else if (iobb is IOBlockState)
            {
                ((IOBlockState)iobb).InvertOpenClose = fpm == Constants.function_port_modes.FPM_SENSE_SWITCH_INVERTED_STATE_E;
            }
            else if (iobb is IOBlockDigital)
            {
                IOBlockDigital digital = (IOBlockDigital)iobb;
                digital.KeyedQuantity = (KeyedValueQuantity)setup.KeyedValueQuantity;
                // The three 24 V off modes give Off; otherwise HART gives Hart and fieldbus or
                // PROFIBUS gives FFPA.
                digital.LoopSupply = (fpm == Constants.function_port_modes.FPM_DIGITAL_HART_24V_OFF_E
                    || fpm == Constants.function_port_modes.FPM_DIGITAL_FIELDBUS_H1_24V_OFF_E
                    || fpm == Constants.function_port_modes.FPM_DIGITAL_PROFIBUS_PA_24V_OFF_E)
                    ? LoopSupplys.Off
                    : (iobb.IOMethod == IOMethods.CurrentMeasurementHart ? LoopSupplys.Hart : LoopSupplys.FFPA);
            }

            // Readout settings apply on top of the kind-specific ones above.
            if (iobb is IOBlockAnalogReadout)
            {
                ((IOBlockAnalogReadout)iobb).KeyedQuantity = (KeyedValueQuantity)setup.KeyedValueQuantity;
                ((IOBlockAnalogReadout)iobb).RequiredReadability = ConvertResolution(setup.DefaultKeyedResolution);
                ((IOBlockAnalogReadout)iobb).UseEntryResolution = setup.UseEntryResolution != 0;
            }
            else if (iobb is IOBlockDigitalReadout)
            {
                ((IOBlockDigitalReadout)iobb).KeyedQuantity = (KeyedValueQuantity)setup.KeyedValueQuantity;
                ((IOBlockDigitalReadout)iobb).RequiredResolution = ConvertResolution(setup.DefaultKeyedResolution);
                ((IOBlockDigitalReadout)iobb).UseEntryResolution = setup.UseEntryResolution != 0;
            }

            return iobb;
        }

        /// <summary>
        /// The block of the type name written with the instrument, else the one the function port mode implies.
        /// </summary>
        private static IOBlockBase CreateIOBlock(string originalBlockType, Constants.function_port_modes fpm)
        {
            if (!string.IsNullOrEmpty(originalBlockType))
            {
                // Looked up only in IOBlockBase's assembly, without throwing; an unknown,
                // unrelated or abstract type falls back to the mode.
                Type type = typeof(IOBlockBase).Assembly.GetType(originalBlockType, false);
                if (type != null && typeof(IOBlockBase).IsAssignableFrom(type) && !type.IsAbstract)
                    return (IOBlockBase)Activator.CreateInstance(type);
            }

            if (fpm == Constants.function_port_modes.FPM_SENSE_SWITCH_NORMAL_STATE_E || fpm == Constants.function_port_modes.FPM_SENSE_SWITCH_INVERTED_STATE_E)
                return new IOBlockState();
            if (fpm == Constants.function_port_modes.FPM_ENTERED_VALUE || fpm == Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE)
                return new IOBlockGeneric();
            if (UnitHandler.IsPressureUnit(fpm))
                return new IOBlockPressure();
            if (UnitHandler.IsTemperatureUnit(fpm))
            {
                // Chosen by enum member name, TC before RTD, so renaming members changes the block
                // type.
                string name = fpm.ToString();
                if (name.Contains("_TC"))
                    return new IOBlockTemperatureTC();
                if (name.Contains("_RTD"))
                    return new IOBlockTemperatureRTD();
                return new IOBlockTemperatureBase();
            }
            // Any mode not matched above gives an electrical block.
            if (fpm.ToString().StartsWith("FPM_DIGITAL_"))
                return new IOBlockDigital();
            return new IOBlockElectrical();
        }

        private static IOMethods GetIOMethodFromPortMode(Constants.function_port_modes fpm)
        {
            // Chosen by enum member name, first match wins; switch sense modes and other unmatched
            // names give Measurement.
            string name = fpm.ToString();
            if (fpm == Constants.function_port_modes.FPM_ENTERED_VALUE)
                return IOMethods.None;
            if (fpm == Constants.function_port_modes.FPM_ENTERED_QUANTITY_VALUE)
                return IOMethods.KeyedInput;
            if (name.StartsWith("FPM_CONTROL_MEASURE_"))
                return IOMethods.ControlledOutput;
            if (name.StartsWith("FPM_ONLY_MEASURE_"))
                return IOMethods.MeasuredPressureTemp;
            if (name.StartsWith("FPM_DIGITAL_HART_"))
                return IOMethods.CurrentMeasurementHart;
            if (name.StartsWith("FPM_DIGITAL_FIELDBUS_"))
                return IOMethods.CurrentMeasurementFF;
            if (name.StartsWith("FPM_DIGITAL_PROFIBUS_"))
                return IOMethods.CurrentMeasurementPA;
            if (name.StartsWith("FPM_GENERATE_") || name.StartsWith("FPM_SIMULATE_"))
                return IOMethods.SimulateOutput;
            return IOMethods.Measurement;
        }

        private static int GetChannelNumber(Constants.function_port_modes fpm)
        {
            string name = fpm.ToString();
            // CH2 and TC2 are tested first. Example: FPM_MEASURE_RTD_CH2_ET gives 2,
            // FPM_MEASURE_LOW_VOLTAGE_TC1_0C_RJ_ET gives 1.
            if (name.Contains("_CH2") || name.Contains("_TC2_"))
                return 2;
            if (name.Contains("_CH1") || name.Contains("_TC1_"))
                return 1;
            return 0;
        }

        private static IOBlockTemperatureTC.RJModes GetRJModeFromMC6(Constants.rj_compensation_modes rj)
        {
            // External RTD1 maps to SingleRTD and RTD2 to External; 0 °C and unknown modes give
            // None.
            switch (rj)
            {
                case Constants.rj_compensation_modes.RJ_INTERNAL:
                    return IOBlockTemperatureTC.RJModes.Internal;
                case Constants.rj_compensation_modes.RJ_MANUAL:
                    return IOBlockTemperatureTC.RJModes.Manual;
                case Constants.rj_compensation_modes.RJ_EXTERNAL_RTD1:
                    return IOBlockTemperatureTC.RJModes.SingleRTD;
                case Constants.rj_compensation_modes.RJ_EXTERNAL_RTD2:
                    return IOBlockTemperatureTC.RJModes.External;
                default:
                    return IOBlockTemperatureTC.RJModes.None;
            }
        }

        /// <summary>
        /// Reverse of GetMC6TransferFunctionFromTransferFunction.
        /// </summary>
        private static TransferFunction GetTransferFunctionFromMC6TransferFunction(UsbPort usbPort, ushort code)
        {
            switch (code)
            {
                case 1:
                    return new TransferFunctionFixed { Function = TransferFunctions.Linear };
                case 2:
                    return new TransferFunctionFixed { Function = TransferFunctions.Power };
                case 3:
                    return new TransferFunctionFixed { Function = TransferFunctions.SquareRoot };
                case 4:
                    return new TransferFunctionFixed { Function = TransferFunctions.CubicRoot };
                case 5:
                    return new TransferFunctionFixed { Function = TransferFunctions.CustomerProvided };
                case 0x8002:
                    return new TransferFunctionFixed { Function = TransferFunctions.SquarePlus };
            }

            // A code in the user range is a free function whose table is read from the calibrator.
            if (code >= (ushort)Constants.transfer_function_codes.TFC_USER_MIN && code <= (ushort)Constants.transfer_function_codes.TFC_USER_MAX)
            {
                TransferFunctionData data = CommHandler.GetTransferFunctionTable(usbPort, code);
                TransferFunctionFree free = new TransferFunctionFree();
                free.InterpolationMode = data.InterpolationMode;
                free.TransferPoints = new List<TransferPoint>(data.TransferFunctionPoints);
                return free;
            }

            // Any other code throws.
            throw new CommunicationException(code.ToString(CultureInfo.InvariantCulture), ComStatus.UnknownTransferFunction);
        }

        /// <summary>
        /// Sensor supply of a pressure input (the reverse of the write side).
        /// </summary>
        private static void SetInputExtraSettings(UsbPort usbPort, IOBlockBase input, InputExtraSettings settings)
        {
            IOBlockPressure pressure = input as IOBlockPressure;
            // Non-pressure inputs and a supply mode of FPM_NONE_SPECIFIED are left as they are.
            if (pressure == null || settings.sensor_supply_function == (byte)Constants.function_port_modes.FPM_NONE_SPECIFIED)
                return;

            Constants.function_port_modes supplyFpm = (Constants.function_port_modes)settings.sensor_supply_function;
            // A unit without text becomes an empty string.
            pressure.SensorSupplyUnit = UnitHandler.MC6UnitToUnit(settings.sensor_supply_unit, supplyFpm) ?? "";
            pressure.SensorSupply = new Value(CommHandler.ConvertBaseUnitToAnyUnit(usbPort, settings.sensor_supply_output_value, settings.sensor_supply_unit, supplyFpm));
        }

        /// <summary>
        /// A base-unit value of the calibrator in the block's unit, rounded to 5 decimals with 6 significant numbers.
        /// </summary>
        private static Value ToValue(UsbPort usbPort, float baseValue, IOSetupBlock setup)
        {
            float value = CommHandler.ConvertBaseUnitToAnyUnit(usbPort, baseValue, setup.unit_code, (Constants.function_port_modes)setup.function_port_mode);
            // Example: 1.2345678 becomes 1.23457.
            Value rounded = new Value(Value.Round(value, 5));
            rounded.SetSignificantNumbers(6);
            return rounded;
        }

        /// <summary>
        /// The reject limits of one error limit band: the basic limit is the relative limit for reading-percentage
        /// errors; the reading limit is a fraction of the span for percentage errors and of 100 for point-constant.
        /// </summary>
        private static void GetRejectLimits(ProcedureBase.ErrorTypes errorType, float basicLimit, float readingLimit, double span, out Value rejectIfConstant, out Value rejectIfRelative)
        {
            if (errorType == ProcedureBase.ErrorTypes.ReadingPercentage)
            {
                // For reading-percentage errors the constant limit is always 0.
                rejectIfRelative = RoundLimit(basicLimit);
                rejectIfConstant = new Value(0);
                return;
            }

            rejectIfConstant = RoundLimit(basicLimit);
            if (errorType == ProcedureBase.ErrorTypes.Percentage)
                rejectIfRelative = RoundLimit(readingLimit * span);
            else if (errorType == ProcedureBase.ErrorTypes.PointConstant)
                rejectIfRelative = RoundLimit(readingLimit * 100.0);
            else
                rejectIfRelative = new Value(0);
        }

        private static Value RoundLimit(double limit)
        {
            // Rounded to 6 decimals and shown with 6 significant numbers.
            Value value = new Value(Value.Round(limit, 6));
            value.SetSignificantNumbers(6);
            return value;
        }

        #endregion
    }
}

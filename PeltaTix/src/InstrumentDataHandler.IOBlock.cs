/*
 * Rebuilds an IOBlock object for one MC4 instrument side from its setup block. The function port
 * mode picks the block class and its IOMethod (Read, Vgen or Gen) in one if/else chain, where the
 * first matching test wins. The exact default-mode and state-input tests run before the predicate
 * helpers, and the RTD modes are tested before IsTemperatureUnit. The unit is attached afterwards:
 * user pressure units are read from the calibrator through CommHandler over the given port, while
 * other codes are mapped locally by MC4UnitToUnit.
 */
using System;
using BxCommonInterface;
using PeltaTix.DataTransfer;
using PeltaTix.MC4Data;

namespace PeltaTix
{
    internal sealed partial class InstrumentDataHandler
    {
        /// <summary>
        /// Builds the IOBlock of one instrument side from its device setup: the reverse of GetIOSetupFromIOBlock.
        /// The block type, method, unit, loop supply, reference junction mode and frequency/keyed settings come
        /// from here; the caller sets the range, pressure type, sensors and switch points. A keyed (default mode)
        /// block gets back its original type from originalBlockType, the type name kept in DataBasket.
        /// An unknown function port mode throws, or with throwException false gives a generic keyed block.
        /// </summary>
        private static IOBlockBase GetIOBlock(UsbPort usbPort, IOSetupBlock block, string originalBlockType, bool throwException)
        {
            // The stored number is cast as it is. A number with no enum member fails both exact
            // tests, so the predicate helpers decide whether it reaches the throw or the generic
            // block at the end.
            var mode = (Constants.function_port_modes)block.FunctionPortMode;
            IOBlockBase iob;

            if (mode == Constants.function_port_modes.FPM_ET_DEFAULT_MODE)
            {
                // Assembly.GetType searches only the assembly defining IOBlockBase and returns
                // null for a name not found there. A missing name, or a type that is not an
                // IOBlockSpanBase, yields an IOBlockGeneric. CreateInstance needs a public
                // parameterless constructor on the stored type.
                Type type = originalBlockType == null ? null : typeof(IOBlockBase).Assembly.GetType(originalBlockType);
                iob = type != null && typeof(IOBlockSpanBase).IsAssignableFrom(type) ? (IOBlockBase)Activator.CreateInstance(type) : new IOBlockGeneric();
                iob.IOMethod = IOBlockBase.IOMethods.Gen;
                // A resolution of 0 leaves the block's own default. Only analog readouts (as
                // readability) and digital readouts (as resolution) take a resolution; other span
                // types ignore it.
                if (iob is IOBlockAnalogReadout && block.DefaultKeyedResolution != 0)
                    (iob as IOBlockAnalogReadout).RequiredReadability = ConvertResolution(block.DefaultKeyedResolution);
                else if (iob is IOBlockDigitalReadout && block.DefaultKeyedResolution != 0)
                    (iob as IOBlockDigitalReadout).RequiredResolution = ConvertResolution(block.DefaultKeyedResolution);
            }
            else if (mode == Constants.function_port_modes.FPM_MEASURE_STATE_DI)
            {
                iob = new IOBlockState();
                iob.IOMethod = IOBlockBase.IOMethods.Read;
            }
            else if (IsPressureUnit(mode))
            {
                iob = new IOBlockPressure();
                iob.IOMethod = IOBlockBase.IOMethods.Read;
            }
            else if (IsCurrentUnit(mode) || IsVoltageUnit(mode) || IsResistanceUnit(mode))
            {
                var ie = new IOBlockElectrical();
                ie.IOMethod = IOBlockBase.IOMethods.Read;
                // Only the current modes set LoopSupply: 24 V off gives TwoW, 24 V on TwoWHART,
                // HART Active, sink TwoW and source TwoWHART. The generate and simulate modes
                // switch to Vgen. Any other mode, such as FPM_MEASURE_VOLTAGE_EL_MEASURE, stays
                // Read with the block's initial LoopSupply.
                switch (mode)
                {
                    case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_OFF_EL_MEASURE: ie.LoopSupply = LoopSupplys.TwoW; break;
                    case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_ON_EL_MEASURE: ie.LoopSupply = LoopSupplys.TwoWHART; break;
                    case Constants.function_port_modes.FPM_MEASURE_CURRENT_24V_HART_EL_MEASURE: ie.LoopSupply = LoopSupplys.Active; break;
                    case Constants.function_port_modes.FPM_GENERATE_CURRENT_SINK_ET: ie.LoopSupply = LoopSupplys.TwoW; ie.IOMethod = IOBlockBase.IOMethods.Vgen; break;
                    case Constants.function_port_modes.FPM_GENERATE_CURRENT_SOURCE_ET: ie.LoopSupply = LoopSupplys.TwoWHART; ie.IOMethod = IOBlockBase.IOMethods.Vgen; break;
                    case Constants.function_port_modes.FPM_GENERATE_VOLTAGE_ET:
                    case Constants.function_port_modes.FPM_SIMULATE_RESISTANCE_ET:
                    case Constants.function_port_modes.FPM_SIMULATE_OTHER_SENSOR_OHMS_ET: ie.IOMethod = IOBlockBase.IOMethods.Vgen; break;
                }
                iob = ie;
            }
            else if (IsFrequencyUnit(mode))
            {
                var ifr = new IOBlockFrequency();
                // Only FPM_MEASURE_FREQUENCY_EL_MEASURE reads; every other mode that
                // IsFrequencyUnit accepts is treated as generation.
                ifr.IOMethod = mode == Constants.function_port_modes.FPM_MEASURE_FREQUENCY_EL_MEASURE ? IOBlockBase.IOMethods.Read : IOBlockBase.IOMethods.Vgen;
                if (ifr.IOMethod == IOBlockBase.IOMethods.Vgen)
                {
                    // Any GenWaveform other than OW_POSITIVE counts as Symmetric. Waveform and
                    // duty cycle are set only when generating, while the amplitude below is copied
                    // in both directions.
                    ifr.WaveForm = block.GenWaveform == (sbyte)Constants.output_waveforms.OW_POSITIVE ? IOBlockFrequency.WaveForms.Positive : IOBlockFrequency.WaveForms.Symmetric;
                    ifr.FreqPulseDutyCycle = block.FreqPulseDutyCycle;
                }
                ifr.Amplitude = block.GenAmplitude;
                if (block.TriggerLevel == (sbyte)Constants.triggering_levels.TL_OPEN_COLECTOR)
                    ifr.ContactType = ContactTypes.OpenCollector;
                else if (block.TriggerLevel == (sbyte)Constants.triggering_levels.TL_HIGH_CURRENT)
                    ifr.ContactType = ContactTypes.HighCurrent;
                else
                {
                    ifr.ContactType = ContactTypes.TriggerLevel;
                    // Per triggering_levels, values other than 16 and 17 hold a voltage level v
                    // stored as v + 1, so a stored 3 stands for 2 V. GetTriggerLevelFromDevice
                    // turns the stored value back into the level.
                    ifr.TriggerLevel = GetTriggerLevelFromDevice((Constants.triggering_levels)block.TriggerLevel);
                }
                iob = ifr;
            }
            else if (mode == Constants.function_port_modes.FPM_MEASURE_RTD_ET || mode == Constants.function_port_modes.FPM_SIMULATE_RTD_ET)
            {
                iob = new IOBlockTemperatureRTD();
                iob.IOMethod = mode == Constants.function_port_modes.FPM_MEASURE_RTD_ET ? IOBlockBase.IOMethods.Read : IOBlockBase.IOMethods.Vgen;
            }
            else if (IsTemperatureUnit(mode))
            {
                var itc = new IOBlockTemperatureTC();
                switch (mode)
                {
                    case Constants.function_port_modes.FPM_MEASURE_TC_INT_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.Internal; itc.IOMethod = IOBlockBase.IOMethods.Read; break;
                    case Constants.function_port_modes.FPM_MEASURE_TC_EXT_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.External; itc.IOMethod = IOBlockBase.IOMethods.Read; break;
                    case Constants.function_port_modes.FPM_MEASURE_TC_MAN_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.Manual; itc.IOMethod = IOBlockBase.IOMethods.Read; break;
                    case Constants.function_port_modes.FPM_MEASURE_TC_0C_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.RJ0; itc.IOMethod = IOBlockBase.IOMethods.Read; break;
                    case Constants.function_port_modes.FPM_SIMULATE_TC_INT_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.Internal; itc.IOMethod = IOBlockBase.IOMethods.Vgen; break;
                    case Constants.function_port_modes.FPM_SIMULATE_TC_EXT_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.External; itc.IOMethod = IOBlockBase.IOMethods.Vgen; break;
                    case Constants.function_port_modes.FPM_SIMULATE_TC_MAN_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.Manual; itc.IOMethod = IOBlockBase.IOMethods.Vgen; break;
                    case Constants.function_port_modes.FPM_SIMULATE_TC_0C_RJ_ET: itc.RJMode = IOBlockTemperatureTC.RJModes.RJ0; itc.IOMethod = IOBlockBase.IOMethods.Vgen; break;
                    // Reached by a mode that IsTemperatureUnit accepts but that is not one of the
                    // eight thermocouple modes. Without throwing, it becomes a reading TC block
                    // with the class's initial RJMode.
                    default:
                        if (throwException)
                            throw new CommunicationException(mode.ToString(), ComStatus.IOModesMismatch);
                        itc.IOMethod = IOBlockBase.IOMethods.Read;
                        break;
                }
                iob = itc;
            }
            else if (throwException)
                throw new CommunicationException(mode.ToString(), ComStatus.IOModesMismatch);
            else
            {
                // With throwException false, an unknown mode still returns a block, so the caller
                // gets an object for every mode.
                iob = new IOBlockGeneric();
                iob.IOMethod = IOBlockBase.IOMethods.Gen;
            }

            // User pressure units have codes from 0x40 up (slot + 0x40), the others are standard units of the
            // function; a code without symbol leaves the unit text to the caller.
            if (IsPressureUnit(mode) && block.UnitCode >= 0x40)
            {
                // The slot is the code minus 0x40, so code 0x42 reads slot 2. This is a call to
                // the calibrator, made while the block is built.
                UserDefinedPressureUnit ud = CommHandler.GetUDPressureUnit(usbPort, (ushort)(block.UnitCode - 0x40));
                // The stored factor is in base pressure units. It is converted into the user
                // unit's reference unit, so the DefinedUnit factor is relative to the
                // BaseUnitSymbol set below.
                Value factor = new Value(CommHandler.ConvertBasePressureUnitToAnyPressureUnit(usbPort, ud.factor_in_base_units, ud.reference_unit));
                factor.SetSignificantNumbers(14);
                var unit = new DefinedUnit(ud.name);
                unit.BaseUnitSymbol = MC4UnitToUnit(ud.reference_unit, mode);
                unit.Factor = factor.Reading;
                iob.Unit = unit;
            }
            else
                iob.Unit = new Unit(MC4UnitToUnit(block.UnitCode, mode));

            return iob;
        }
    }
}

using System;
using BxCommonInterface;
using Fcintf_wrapper;
using Bx.Proxy;

namespace BxDriverFCINTF
{
    public static partial class InstrumentDataHandler
    {
        #region IO block setup

        /// <summary>
        /// Builds the calibrator's input definition. The read channel tells whether the calibrator
        /// reads the input, the source channel whether it generates it (BY_CALIBRATOR, otherwise
        /// BY_USER); the power channel is the block's loop power source (0 for a non-electrical
        /// block).
        /// </summary>
        private static void GetInputSetupFromIOBlock(IOBlockBase input, float setPointDelay, out DEVIN inputDef, out ushort readChannel, out ushort sourceChannel, out ushort powerChannel)
        {
            inputDef = GetDeviceSetupFromIOBlock<DEVIN>(input, setPointDelay);
            readChannel = input.IOMethod == IOBlockBase.IOMethods.Read ? FCINTF.Constants.BY_CALIBRATOR : FCINTF.Constants.BY_USER;
            sourceChannel = IsGeneratedByCalibrator(input) ? FCINTF.Constants.BY_CALIBRATOR : FCINTF.Constants.BY_USER;
            powerChannel = inputDef.wPowerSource;
        }

        /// <summary>
        /// Builds the calibrator's output definition. The output is measured by the calibrator
        /// when it is read or comes over HART; a switch's state output gives the same structure.
        /// </summary>
        private static void GetOutputSetupFromIOBlock(IOBlockBase output, float setPointDelay, out DEVOUT outputDef, out ushort measureChannel, out ushort powerSourceChannel)
        {
            outputDef = GetDeviceSetupFromIOBlock<DEVOUT>(output, setPointDelay);
            measureChannel = (output.IOMethod == IOBlockBase.IOMethods.Read || output.IOMethod == IOBlockBase.IOMethods.HART) ? FCINTF.Constants.BY_CALIBRATOR : FCINTF.Constants.BY_USER;
            powerSourceChannel = outputDef.wPowerSource;
        }

        /// <summary>
        /// Rejects switch setups the calibrator cannot run: an electrical input channel number
        /// above 1, as for transmitters.
        /// </summary>
        private static void ValidateSwitchInstrument(InstrumentSwitch instrSwitch)
        {
            if (instrSwitch.Input is IOBlockElectrical && (ushort)(instrSwitch.Input as IOBlockElectrical).ChannelNumber > (ushort)1)
            {
                throw new CommunicationException("Input channel number too big.", (ushort)ComStatus.MAXIOMODULESAE);
            }
        }

        /// <summary>
        /// Maps range, unit, pressure type, probe, cold junction, waveform, channel and loop power
        /// of one block. Settings the block does not have get the interface's "none" codes.
        /// </summary>
        private static T GetDeviceSetupFromIOBlock<T>(IOBlockBase block, float setPointDelay) where T : DEVIN, new()
        {
            T def = new T();
            def.wUnits = GetFcintfUnit(block.Unit == null ? null : block.Unit.Symbol);
            def.rLowerRange = ReferenceEquals(block.Low, null) ? 0 : block.Low.ToFloat();
            def.rUpperRange = ReferenceEquals(block.High, null) ? 0 : block.High.ToFloat();
            def.rSetPointDelay = setPointDelay;
            def.wPressureType = (ushort)PressureType.ptypeNone;
            def.wProbe = FCINTF.Probes.PROBE_NONE;
            def.wCjcMode = (ushort)CjMode.cjcNone;
            def.wWaveform = FCINTF.Waveforms.WAVEFORM_NONE;

            if (block is IOBlockPressure)
            {
                def.wPressureType = GetFcintfPressureType((block as IOBlockPressure).PressureType);
            }
            else if (block is IOBlockTemperatureBase)
            {
                def.wProbe = GetFcintfProbe((block as IOBlockTemperatureBase).Sensor.ToString());
                if (block is IOBlockTemperatureTC)
                {
                    IOBlockTemperatureTC tc = block as IOBlockTemperatureTC;
                    def.wCjcMode = GetFcintfCjCompensationMode(tc.RJMode);
                    if (tc.RJMode == IOBlockTemperatureTC.RJModes.MANUAL)
                    {
                        def.rCjcTemperature = tc.ManualRJTemperature.ToFloat();
                    }
                }
            }
            else if (block is IOBlockFrequency)
            {
                def.wWaveform = GetWaveForm((block as IOBlockFrequency).WaveForm);
                def.rAmplitudeVolt = (float)(block as IOBlockFrequency).Amplitude;
            }

            if (block is IOBlockElectrical)
            {
                def.wChannel = (ushort)(block as IOBlockElectrical).ChannelNumber;
                def.wPowerSource = GetPowerSource((block as IOBlockElectrical).LoopSupply);
            }
            else if (block is IOBlockDigital)
            {
                def.wPowerSource = GetPowerSource((block as IOBlockDigital).LoopSupply);
            }
            return def;
        }

        /// <summary>
        /// The calibrator powers the loop only for a two-wire HART loop; other loops are powered
        /// externally.
        /// </summary>
        private static ushort GetPowerSource(LoopSupplys loopSupply)
        {
            return loopSupply == LoopSupplys.TwoWHART ? FCINTF.Constants.PWR_CALIBRATOR : FCINTF.Constants.PWR_EXTERNAL;
        }

        private static bool IsGeneratedByCalibrator(IOBlockBase block)
        {
            return block.IOMethod == IOBlockBase.IOMethods.Vgen || block.IOMethod == IOBlockBase.IOMethods.Sim || block.IOMethod == IOBlockBase.IOMethods.Vsim;
        }

        #endregion
    }
}

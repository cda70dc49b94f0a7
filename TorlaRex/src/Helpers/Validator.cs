/*
 * Decides whether an instrument's input and output I/O blocks form an allowed pairing, and rejects
 * malformed instruments with exceptions. A static table, built once when the class is first used,
 * holds rows of two predicates over IOBlockBase: the input block must satisfy the first and the
 * output block the second. Each predicate is a lambda from a local dictionary that tests the
 * block's runtime type, unit category via UnitHandler, channel number, IO method and sometimes
 * loop supply. VerifyThatInstrumentIsValid checks the instrument's IDs, error-limit count and
 * type, takes out its input and output blocks, and scans the table until some row accepts both. It
 * returns true on a match and throws a CommunicationException otherwise, so callers never see
 * false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using BxCommonInterface;
using EIOMethod = BxCommonInterface.IOBlockBase.IOMethods;

namespace TorlaRex.Helpers
{
    /// <summary>
    /// Its only state is the pairing table, which the shown code writes during type initialization
    /// and afterwards only reads.
    /// </summary>
    internal static class Validator
    {
        /// <summary>
        /// A static field initializer, so CreateValidInstrumentTable runs once, before the first
        /// use of any member of the class. If building the table throws, for example on a repeated
        /// dictionary key, the runtime wraps the error in a TypeInitializationException, and every
        /// later use of Validator fails the same way.
        /// </summary>
        private static System.Data.DataTable _validInstruments = CreateValidInstrumentTable();

        /// <summary>
        /// Returns a datatable containing Input Output pair
        /// </summary>
        private static DataTable CreateValidInstrumentTable()
        {
            //Function setups
            Dictionary<string, Func<IOBlockBase, bool>> MeasureFunction = new Dictionary<string, Func<IOBlockBase, bool>>();
            // Each predicate tests the type with is before casting. Because && short-circuits, the
            // cast only runs on a block of that type. Here an electrical block qualifies by
            // resistance unit and channel 1 in any IO method, while an RTD block on channel 1 must
            // also be in Measurement mode.
            MeasureFunction.Add("ResRTDCh1Meas", x => ((x is IOBlockElectrical && UnitHandler.IsResistanceUnit(((IOBlockElectrical)x).Unit.ToString()) && ((IOBlockElectrical)x).ChannelNumber == 1) || (x is IOBlockTemperatureRTD && ((IOBlockTemperatureRTD)x).ChannelNumber == 1 && x.IOMethod == EIOMethod.Measurement)));
            // Same shape as the channel 1 entry but for channel 2. An electrical resistance block
            // on channel 2 matches this key but not ResRTDCh1Sim, which excludes channel 2.
            MeasureFunction.Add("ResRTDCh2Meas", x => ((x is IOBlockElectrical && UnitHandler.IsResistanceUnit(((IOBlockElectrical)x).Unit.ToString()) && ((IOBlockElectrical)x).ChannelNumber == 2) || (x is IOBlockTemperatureRTD && ((IOBlockTemperatureRTD)x).ChannelNumber == 2 && x.IOMethod == EIOMethod.Measurement)));
            // The resistance-unit electrical branch here takes any channel but 2 and has no method
            // condition. A resistance-unit electrical block on channel 1 therefore satisfies both
            // this key and "ResRTDCh1Meas".
            MeasureFunction.Add("ResRTDCh1Sim", x => ((x is IOBlockElectrical && UnitHandler.IsResistanceUnit(((IOBlockElectrical)x).Unit.ToString()) && ((IOBlockElectrical)x).ChannelNumber != 2) || (x is IOBlockTemperatureRTD && ((IOBlockTemperatureRTD)x).ChannelNumber == 1 && x.IOMethod == EIOMethod.SimulateOutput)));
            // The roles are reversed compared with the resistance entries. The thermocouple block
            // needs only the channel, and the electrical branch, here with a voltage unit, is the
            // one limited to Measurement.
            MeasureFunction.Add("TCCh1Meas", x => ((x is IOBlockTemperatureTC && ((IOBlockTemperatureTC)x).ChannelNumber == 1) || (x is IOBlockElectrical && UnitHandler.IsVoltageUnit(((IOBlockElectrical)x).Unit.ToString()) && ((IOBlockElectrical)x).ChannelNumber == 1 && x.IOMethod == EIOMethod.Measurement)));
            // Channel 2 twin of TCCh1Meas. A thermocouple block on channel 2 matches in any IO
            // method.
            MeasureFunction.Add("TCCh2Meas", x => ((x is IOBlockTemperatureTC && ((IOBlockTemperatureTC)x).ChannelNumber == 2) || (x is IOBlockElectrical && UnitHandler.IsVoltageUnit(((IOBlockElectrical)x).Unit.ToString()) && ((IOBlockElectrical)x).ChannelNumber == 2 && x.IOMethod == EIOMethod.Measurement)));
            // Only a thermocouple block on channel 1 in SimulateOutput mode matches. There is no
            // electrical alternative and no channel 2 counterpart.
            MeasureFunction.Add("TCCh1Gen", x => (x is IOBlockTemperatureTC && ((IOBlockTemperatureTC)x).ChannelNumber == 1 && x.IOMethod == EIOMethod.SimulateOutput));
            // A frequency block must be in Measurement mode with a frequency unit, whereas a
            // voltage electrical block matches on channel 0 in any mode. Channel 0 keeps this
            // apart from TCCh1Meas and TCCh2Meas, which take voltage blocks on channels 1 and 2.
            MeasureFunction.Add("VolFreqMeas", x => ((x.IOMethod == EIOMethod.Measurement && x is IOBlockFrequency && UnitHandler.IsFrequencyUnit(((IOBlockFrequency)x).Unit.ToString())) || (x is IOBlockElectrical && UnitHandler.IsVoltageUnit(((IOBlockElectrical)x).Unit.ToString()) && ((IOBlockElectrical)x).ChannelNumber == 0)));
            // Matches any channel and any loop supply. The three supply-specific keys below narrow
            // this one.
            MeasureFunction.Add("CurMeas", x => (x is IOBlockElectrical && UnitHandler.IsCurrentUnit(((IOBlockElectrical)x).Unit.ToString()) && x.IOMethod == EIOMethod.Measurement));
            // The lambda looks up MeasureFunction when it runs, not when it is created, so the
            // captured dictionary must still hold CurMeas at call time. CurMeas returning true
            // means x is an IOBlockElectrical before the cast that reads LoopSupply.
            MeasureFunction.Add("CurMeasSupplyOff", x => MeasureFunction["CurMeas"].Invoke(x) && ((IOBlockElectrical)x).LoopSupply == LoopSupplys.Off);
            // Same construction as CurMeasSupplyOff, requiring the Hart loop supply.
            MeasureFunction.Add("CurMeasSupplyHart", x => MeasureFunction["CurMeas"].Invoke(x) && ((IOBlockElectrical)x).LoopSupply == LoopSupplys.Hart);
            // Same construction, requiring the FFPA loop supply.
            MeasureFunction.Add("CurMeasSupplyFFPA", x => MeasureFunction["CurMeas"].Invoke(x) && ((IOBlockElectrical)x).LoopSupply == LoopSupplys.FFPA);
            // Accepts every IOBlockState, whatever its method, unit or channel.
            MeasureFunction.Add("Switch", x => (x is IOBlockState));
            // Digital blocks match by method alone. HartSupplyOff and HartSupplyHart add a
            // loop-supply test on top.
            MeasureFunction.Add("Hart", x => (x is IOBlockDigital && x.IOMethod == EIOMethod.CurrentMeasurementHart));
            // The Hart check runs first, so the cast to IOBlockDigital only happens on a digital
            // block.
            MeasureFunction.Add("HartSupplyOff", x => MeasureFunction["Hart"].Invoke(x) && ((IOBlockDigital)x).LoopSupply == LoopSupplys.Off);
            MeasureFunction.Add("HartSupplyHart", x => MeasureFunction["Hart"].Invoke(x) && ((IOBlockDigital)x).LoopSupply == LoopSupplys.Hart);
            // Either fieldbus measurement method qualifies, so one predicate covers both. The
            // supply variants below split it by LoopSupply.
            MeasureFunction.Add("FFProfibus", x => (x is IOBlockDigital && (x.IOMethod == EIOMethod.CurrentMeasurementFF || x.IOMethod == EIOMethod.CurrentMeasurementPA)));
            // Narrows FFProfibus to an Off loop supply, after FFProfibus has confirmed the digital
            // type.
            MeasureFunction.Add("FFProfibusSupplyOff", x => MeasureFunction["FFProfibus"].Invoke(x) && ((IOBlockDigital)x).LoopSupply == LoopSupplys.Off);
            // Narrows FFProfibus to the FFPA loop supply.
            MeasureFunction.Add("FFProfibusSupplyFFPA", x => MeasureFunction["FFProfibus"].Invoke(x) && ((IOBlockDigital)x).LoopSupply == LoopSupplys.FFPA);
            // The type and the Measurement method are both required. Channel and unit are not
            // checked.
            MeasureFunction.Add("PressureMeas", x => (x is IOBlockPressure && x.IOMethod == EIOMethod.Measurement));
            // Tests only the IO method, so a block of any type in KeyedInput mode matches. Rows
            // using Keyed therefore accept keyed blocks of every type on that side.
            MeasureFunction.Add("Keyed", x => (x.IOMethod == EIOMethod.KeyedInput));
            // The Controlled predicates appear only in the Input column of the table, so a block
            // in ControlledOutput mode can pass only as the input.
            MeasureFunction.Add("ControlledTCTempCh1", x => (x is IOBlockTemperatureTC && ((IOBlockTemperatureTC)x).ChannelNumber == 1 && x.IOMethod == EIOMethod.ControlledOutput));
            MeasureFunction.Add("ControlledTCTempCh2", x => (x is IOBlockTemperatureTC && ((IOBlockTemperatureTC)x).ChannelNumber == 2 && x.IOMethod == EIOMethod.ControlledOutput));
            MeasureFunction.Add("ControlledRTDTempCh1", x => (x is IOBlockTemperatureRTD && ((IOBlockTemperatureRTD)x).ChannelNumber == 1 && x.IOMethod == EIOMethod.ControlledOutput));
            MeasureFunction.Add("ControlledRTDTempCh2", x => (x is IOBlockTemperatureRTD && ((IOBlockTemperatureRTD)x).ChannelNumber == 2 && x.IOMethod == EIOMethod.ControlledOutput));
            // Uses the non-short-circuit &, so IOMethod is read for every block. Nothing is cast
            // here, so the result is the same as with &&.
            MeasureFunction.Add("ControlledPress", x => (x is IOBlockPressure & x.IOMethod == EIOMethod.ControlledOutput));
            // | and & evaluate every operand. A block that passes any one of the three type tests
            // matches when its method is MeasuredPressureTemp.
            MeasureFunction.Add("ControlledMeasuredTemp", x => ((x is IOBlockTemperatureTC | x is IOBlockTemperatureRTD | x is IOBlockTemperatureBase) & x.IOMethod == EIOMethod.MeasuredPressureTemp));
            // Counterpart of ControlledMeasuredTemp: the same method, applied to pressure blocks
            // instead of temperature blocks.
            MeasureFunction.Add("ControlledMeasuredPress", x => (x is IOBlockPressure & x.IOMethod == EIOMethod.MeasuredPressureTemp));
            // The is test before && makes sure the three IOBlockSpanBase casts run only on span
            // blocks. Voltage, current or frequency units all pass, but only in SimulateOutput
            // mode.
            MeasureFunction.Add("VolCurFreqGen", x => x is IOBlockSpanBase && (UnitHandler.IsVoltageUnit(((IOBlockSpanBase)x).Unit.ToString()) || UnitHandler.IsCurrentUnit(((IOBlockSpanBase)x).Unit.ToString()) || UnitHandler.IsFrequencyUnit(((IOBlockSpanBase)x).Unit.ToString())) && x.IOMethod == EIOMethod.SimulateOutput);

            //Table
            DataTable validInstrumentPairsTable = new DataTable();
            // Both columns hold delegates, not data values. Readers must cast a cell back to
            // Func<IOBlockBase, bool> before invoking it, as the verifier does.
            validInstrumentPairsTable.Columns.Add("Input", typeof(Func<IOBlockBase, bool>));
            validInstrumentPairsTable.Columns.Add("Output", typeof(Func<IOBlockBase, bool>));

            // Each row is one allowed pairing: the first element is tested against the
            // instrument's input block and the second against its output block. Rows reuse the
            // delegate instances from the dictionary. Only whether some row matches matters, so
            // row order never changes the outcome. VolCurFreqGen, ResRTDCh1Sim, TCCh1Gen and the
            // Controlled keys appear only as inputs.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["Switch"] });
            // Generic Hart and FFProfibus outputs are accepted here with no supply condition,
            // unlike the current-measurement inputs further down.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolCurFreqGen"], MeasureFunction["Keyed"] });

            // No row pairs ResRTDCh1Meas with itself. Its group starts with the other resistance
            // channel, and the TC groups below likewise omit their own channel.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Meas"], MeasureFunction["Keyed"] });

            // Mirror of the channel 1 group, with ResRTDCh1Meas as the other-channel output.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh2Meas"], MeasureFunction["Keyed"] });

            // A channel 1 resistance electrical block matches both this input predicate and
            // ResRTDCh1Meas, so for such a block the accepted outputs are the union of both
            // groups.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ResRTDCh1Sim"], MeasureFunction["Keyed"] });

            // The outputs listed for TCCh1Meas skip TCCh1Meas itself, mirroring the resistance
            // groups.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Meas"], MeasureFunction["Keyed"] });

            // Channel 2 mirror: TCCh1Meas is listed as an output, TCCh2Meas is not.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh2Meas"], MeasureFunction["Keyed"] });

            // No row in this group has TCCh1Meas as the output, so a channel 1 thermocouple output
            // finds no partner here.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["TCCh1Gen"], MeasureFunction["Keyed"] });

            // Voltage/frequency measurement inputs get fewer outputs: no current, switch, Hart or
            // fieldbus entries are listed for them.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolFreqMeas"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolFreqMeas"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolFreqMeas"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolFreqMeas"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolFreqMeas"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["VolFreqMeas"], MeasureFunction["Keyed"] });

            // A current measurement input takes any-supply outputs only for the resistance,
            // thermocouple, pressure and keyed predicates. For Hart and fieldbus outputs, the
            // supply-specific rows below apply instead.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeas"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeas"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeas"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeas"], MeasureFunction["TCCh2Meas"] });

            // These four rows require the input and output to agree on LoopSupply: both Hart, both
            // Off, or both FFPA. Example: a current-unit electrical input in Measurement mode with
            // LoopSupply Hart, paired with a digital output in CurrentMeasurementHart mode with
            // LoopSupply Hart, matches the first row. The same output with LoopSupply Off matches
            // none of the four.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeasSupplyHart"], MeasureFunction["HartSupplyHart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeasSupplyOff"], MeasureFunction["HartSupplyOff"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeasSupplyFFPA"], MeasureFunction["FFProfibusSupplyFFPA"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeasSupplyOff"], MeasureFunction["FFProfibusSupplyOff"] });
            // Back to the supply-independent CurMeas predicate for pressure and keyed outputs.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeas"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["CurMeas"], MeasureFunction["Keyed"] });

            // Hart inputs mirror the current rows: generic temperature, pressure and keyed
            // outputs, supply-matched current outputs, and Hart to Hart.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Hart"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Hart"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Hart"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Hart"], MeasureFunction["TCCh2Meas"] });
            // Reverse direction of the supply-matched current pairs. There is no FFPA variant for
            // Hart.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["HartSupplyOff"], MeasureFunction["CurMeasSupplyOff"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["HartSupplyHart"], MeasureFunction["CurMeasSupplyHart"] });
            // The same predicate is on both sides, so any two digital blocks in
            // CurrentMeasurementHart mode pair regardless of their supplies.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Hart"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Hart"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Hart"], MeasureFunction["Keyed"] });

            // Unlike Hart, this group has no fieldbus-to-fieldbus row.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibus"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibus"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibus"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibus"], MeasureFunction["TCCh2Meas"] });
            // Reverse direction of the fieldbus current pairs, again matching Off with Off and
            // FFPA with FFPA.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibusSupplyOff"], MeasureFunction["CurMeasSupplyOff"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibusSupplyFFPA"], MeasureFunction["CurMeasSupplyFFPA"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibus"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["FFProfibus"], MeasureFunction["Keyed"] });

            // Pressure measurement inputs accept every generic output predicate, including a
            // second pressure measurement.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["PressureMeas"], MeasureFunction["Keyed"] });

            // Keyed to Keyed is listed, so two blocks in KeyedInput mode pass whatever their
            // types.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["Keyed"], MeasureFunction["Keyed"] });

            // ControlledTCTempCh1 takes the TC channel 2 output but not TCCh1Meas, the channel it
            // controls.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh1"], MeasureFunction["Keyed"] });

            // Channel 2 counterpart: TCCh1Meas is listed as an output and TCCh2Meas is not.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledTCTempCh2"], MeasureFunction["Keyed"] });

            // Likewise, the RTD channel 1 controlled input omits ResRTDCh1Meas as an output.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh1"], MeasureFunction["Keyed"] });

            // Channel 2 counterpart: it omits ResRTDCh2Meas.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledRTDTempCh2"], MeasureFunction["Keyed"] });

            // Controlled pressure pairs with every generic output predicate, pressure measurement
            // included.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledPress"], MeasureFunction["Keyed"] });

            // A temperature block in MeasuredPressureTemp mode pairs with the same outputs as
            // controlled pressure.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredTemp"], MeasureFunction["Keyed"] });

            // The pressure side of the MeasuredPressureTemp method, with the same output list.
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["ResRTDCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["ResRTDCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["TCCh1Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["TCCh2Meas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["VolFreqMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["CurMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["Switch"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["Hart"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["FFProfibus"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["PressureMeas"] });
            validInstrumentPairsTable.Rows.Add(new object[] { MeasureFunction["ControlledMeasuredPress"], MeasureFunction["Keyed"] });

            // The table holds only delegates. It is built once and reused for every check.
            return validInstrumentPairsTable;
        }

        /// <summary>
        /// Returns true or throws; it never returns false. The checks run in this order: null
        /// instrument, both IDs missing, too many error limits, unsupported instrument type,
        /// missing blocks, then the pairing table.
        /// </summary>
        internal static bool VerifyThatInstrumentIsValid(Instrument instr)
        {
            if (instr == null) throw new ArgumentNullException(nameof(instr));
            // Either ID alone is enough. The configuration is rejected only when both are null.
            if (instr.PositionID == null && instr.DeviceID == null)
                throw new CommunicationException("Both Position and Device ID null.", ComStatus.InvalidConfiguration);
            // The ?. chain gives a null count when the procedure or the limit list is missing, and
            // null > 9 is false, so such instruments pass. With 10 limits the comparison is true,
            // and the exception message is the text 10.
            if (instr is InstrumentXmtr && ((InstrumentXmtr)instr).CalibrationProcedure?.ErrorLimits?.Count > 9)
                throw new CommunicationException(((InstrumentXmtr)instr).CalibrationProcedure?.ErrorLimits?.Count.ToString(), ComStatus.MaxLimitExceeded);
            IOBlockBase inputInstr, outputInstr;
            //Instrument handling
            if (instr is InstrumentXmtr)
            {
                // InstrumentXmtr is tested before InstrumentSwitch. An instrument of neither type
                // reaches the else branch and is rejected with InvalidArgument and an empty
                // message.
                inputInstr = ((InstrumentXmtr)instr).Input;
                outputInstr = ((InstrumentXmtr)instr).Output;
            }
            else if (instr is InstrumentSwitch)
            {
                inputInstr = ((InstrumentSwitch)instr).Input;
                outputInstr = ((InstrumentSwitch)instr).Output;
            }
            else
                throw new CommunicationException("", ComStatus.InvalidArgument);
            // The predicates dereference the block they are given, so both blocks must be present.
            // The single parameter name covers either side.
            if (inputInstr == null || outputInstr == null) throw new ArgumentNullException("Input/Output");
            //Checking of InputOutput combination
            foreach (DataRow row in _validInstruments.Rows)
            {
                // Because of &&, the output predicate runs only when the input predicate accepts.
                // Example: a voltage-unit span block in SimulateOutput mode as input and a channel
                // 1 thermocouple block as output match the VolCurFreqGen/TCCh1Meas row, and the
                // method returns true.
                if (((Func<IOBlockBase, bool>)row["Input"]).Invoke(inputInstr) &&
                    ((Func<IOBlockBase, bool>)row["Output"]).Invoke(outputInstr))
                {
                    return true;
                }
            }

            // Reached only when no row matched. The message is the two blocks' ToString results
            // joined with no separator.
            string printout = "";
            // The type was already narrowed to one of these two above, so printout is set before
            // the throw.
            if (instr is InstrumentXmtr)
            {
                printout = ((InstrumentXmtr)instr).Input.ToString();
                printout += ((InstrumentXmtr)instr).Output.ToString();
            }
            else if (instr is InstrumentSwitch)
            {
                printout = ((InstrumentSwitch)instr).Input.ToString();
                printout += ((InstrumentSwitch)instr).Output.ToString();
            }
            // InvalidParameterCombination separates a rejected pairing from the structural errors
            // raised earlier.
            throw new CommunicationException(printout, ComStatus.InvalidParameterCombination);
        }

        /// <summary>
        /// Only positivity is checked: every argument must be at least 1, with no upper bound. A
        /// month of 13 or a day of 40 still returns true, while 0 or a negative value in any
        /// argument returns false.
        /// </summary>
        internal static bool ValidDateTimeValues(int year, int month, int day)
        {
            return (year > 0 && month > 0 && day > 0);
        }
    }
}

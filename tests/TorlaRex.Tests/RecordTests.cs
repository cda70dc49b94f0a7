/*
 * Round-trip tests for instrument records. Each test builds a transmitter or a switch and turns it
 * into an MC6 record with InstrumentDataHandler over an open USB port. It reduces the record to
 * bytes, parses them into a new record and converts that back into an instrument. It then compares
 * fields with what was set. The port leads to a simulated unit that only answers unit conversion
 * messages by echoing their first four bytes, so converted values come back unchanged. Each test
 * opens the port through the helper and closes it in finally.
 */
using System;
using System.Collections.Generic;
using BxCommonInterface;
using MiraRen;
using TorlaRex;
using TorlaRex.MC6Data;
using Xunit;
using IOMethods = BxCommonInterface.IOBlockBase.IOMethods;
using MessageIds = PeltaTix.DataTransfer.Msgs.Id;
using Status = PeltaTix.DataTransfer.Msgs.Status;
using UsbPort = PeltaTix.DataTransfer.UsbPort;

namespace TorlaRex.Tests
{
    /// <summary>
    /// The calibrator's records as the driver writes and reads them.
    /// </summary>
    public class RecordTests
    {
        /// <summary>
        /// The transmitter written for the calibrator is read back from its record (download, then the
        /// instrument part of an upload). Only the unit conversions reach the calibrator; the unit here keeps
        /// values as they are.
        /// </summary>
        [Fact]
        public void TransmitterIsReadBackFromItsRecord()
        {
            InstrumentXmtr instrument = new InstrumentXmtr();
            // The non-ASCII letter checks that the position text survives the byte form.
            instrument.PositionID = "FT-1ä";
            instrument.DeviceID = "D-9";
            instrument.FunctionNumber = 2;
            instrument.TransferFunction = new TransferFunctionFixed { Function = TransferFunctions.Linear };
            instrument.Input = new IOBlockElectrical { IOMethod = IOMethods.SimulateOutput, Unit = new Unit("mA"), Low = new Value(4), High = new Value(20) };
            instrument.Output = new IOBlockElectrical { IOMethod = IOMethods.Measurement, Unit = new Unit("V"), Low = new Value(0), High = new Value(10), LoopSupply = LoopSupplys.Off };
            ProcedureXmtr procedure = instrument.CalibrationProcedure;
            procedure.ErrorType = ProcedureBase.ErrorTypes.Percentage;
            procedure.ErrorCalcSide = ProcedureBase.ErrorCalcSides.Output;
            procedure.ErrorResolution = ValueResolution.R0p01;
            procedure.RejectIfConstant = new Value(0.5);
            procedure.RejectIfRelative = new Value(0.25);
            procedure.AdjustIf = new Value(0.7);
            procedure.AdjustTo = new Value(0.3);
            procedure.DoNotAdjustIf = new Value(0.1);
            // A single error band; its relative limit, transition point and resolution are checked
            // after the round trip.
            procedure.ErrorLimits = new List<ErrorLimit> { new ErrorLimit { RejectIfConstant = new Value(1), RejectIfRelative = new Value(0.5), TransitionPoint = new Value(50), ErrorResolution = ValueResolution.R0p1 } };
            procedure.TransitionPointUnit = TransitionPointUnits.PercentOfSpan;
            procedure.CalibrationPeriodDisplayValue = 12;
            procedure.CalibrationPeriodUnit = "month";
            procedure.CalibrationMethod = ProcedureXmtr.CalibrationMethods.AutomaticSupervised;
            procedure.AsFoundRepeatCount = 1;
            procedure.AsLeftRepeatCount = 2;
            // Test points are written as fractions 0 to 1. They are read back as doubles in the
            // same order.
            foreach (double point in new[] { 0, 0.25, 0.5, 0.75, 1 })
                procedure.TestPoints.Add(new TestPoint(new Value(point)));

            UsbPort port = OpenPortToUnitKeepingValues();
            try
            {
                // The record is reduced to bytes and a new MC6Instrument is parsed from them. The
                // read side therefore sees only what the byte form carries, not the object that
                // was written.
                byte[] record = InstrumentDataHandler.CreateMC6InstrFromInstrument(port, instrument, ErrorGraphScalings.FullSpans, false, true, false, 1).ToBytes();
                InstrumentXmtr read = (InstrumentXmtr)InstrumentDataHandler.CreateInstrumentFromMC6Instr(port, new MC6Instrument(record));

                Assert.Equal("FT-1ä", read.PositionID);
                Assert.Equal(2, read.FunctionNumber);
                Assert.Equal(TransferFunctions.Linear, ((TransferFunctionFixed)read.TransferFunction).Function);
                IOBlockElectrical input = Assert.IsType<IOBlockElectrical>(read.Input);
                Assert.Equal(IOMethods.SimulateOutput, input.IOMethod);
                Assert.Equal("mA", input.Unit.Symbol);
                Assert.Equal(20.0, (double)input.High);
                Assert.Equal("V", read.Output.Unit.Symbol);
                Assert.Equal(ProcedureBase.ErrorTypes.Percentage, read.CalibrationProcedure.ErrorType);
                Assert.Equal(ProcedureBase.ErrorCalcSides.Output, read.CalibrationProcedure.ErrorCalcSide);
                // Values read from the record are compared to six decimal places, not exactly.
                Assert.Equal(0.25, (double)read.CalibrationProcedure.RejectIfRelative, 6);
                ErrorLimit band = Assert.Single(read.CalibrationProcedure.ErrorLimits);
                Assert.Equal(0.5, (double)band.RejectIfRelative, 6);
                Assert.Equal(50.0, (double)band.TransitionPoint, 6);
                Assert.Equal(ValueResolution.R0p1, band.ErrorResolution);
                Assert.Equal(ProcedureXmtr.CalibrationMethods.AutomaticSupervised, read.CalibrationProcedure.CalibrationMethod);
                Assert.Equal(2, read.CalibrationProcedure.AsLeftRepeatCount);
                // ConvertAll turns each TestPoint's Value into a double, so both order and count
                // must match the five points written.
                Assert.Equal(new[] { 0, 0.25, 0.5, 0.75, 1 }, read.CalibrationProcedure.TestPoints.ConvertAll(tp => (double)tp.Value));
            }
            finally
            {
                // The port counts its open connections; Close (not Dispose) releases one.
                port.Close();
            }
        }

        [Fact]
        public void SwitchIsReadBackFromItsRecord()
        {
            InstrumentSwitch instrument = new InstrumentSwitch();
            instrument.PositionID = "PS-2";
            instrument.Input = new IOBlockElectrical { IOMethod = IOMethods.SimulateOutput, Unit = new Unit("mA"), Low = new Value(4), High = new Value(20) };
            // Each switch output field set here is asserted after the round trip, including the
            // inverted contacts and trigger level.
            instrument.Output = new IOBlockState { SetPoint = new Value(12), ReSetPoint = new Value(10), SetState = IOBlockState.States.Closed, ContactType = ContactTypes.WetRelay, TriggerLevel = 2.5, InvertOpenClose = true };
            ProcedureSwitch procedure = instrument.CalibrationProcedure;
            procedure.ErrorType = ProcedureBase.ErrorTypes.Absolute;
            procedure.ErrorResolution = ValueResolution.R0p01;
            procedure.RejectIf = new Value(0.2);
            procedure.AdjustIf = new Value(0.7);
            procedure.AdjustTo = new Value(0.3);
            procedure.DoNotAdjustIf = new Value(0.1);
            procedure.CalibrationPeriodUnit = "year";
            procedure.TestRepeatCount = 3;
            procedure.ErrDirecnSet = ProcedureSwitch.ErrorDirections.UpOnly;
            procedure.ErrDirecnReset = ProcedureSwitch.ErrorDirections.Both;
            procedure.ResetErrMult = 2;
            procedure.ScanLowLimit = 8;
            procedure.ScanHighLimit = 16;
            procedure.AutoTest = true;

            UsbPort port = OpenPortToUnitKeepingValues();
            try
            {
                // Same route as the transmitter test, with different flag arguments and null as
                // the last one.
                byte[] record = InstrumentDataHandler.CreateMC6InstrFromInstrument(port, instrument, ErrorGraphScalings.FullSpans, false, false, true, null).ToBytes();
                InstrumentSwitch read = (InstrumentSwitch)InstrumentDataHandler.CreateInstrumentFromMC6Instr(port, new MC6Instrument(record));

                IOBlockState state = read.Output;
                Assert.Equal(12.0, (double)state.SetPoint);
                Assert.Equal(10.0, (double)state.ReSetPoint);
                Assert.Equal(IOBlockState.States.Closed, state.SetState);
                Assert.Equal(ContactTypes.WetRelay, state.ContactType);
                Assert.Equal(2.5, state.TriggerLevel, 6);
                Assert.True(state.InvertOpenClose);
                Assert.Equal(3, read.CalibrationProcedure.TestRepeatCount);
                Assert.Equal(ProcedureSwitch.ErrorDirections.UpOnly, read.CalibrationProcedure.ErrDirecnSet);
                Assert.Equal(2.0, read.CalibrationProcedure.ResetErrMult);
                // ScanHighLimit is compared to five decimal places.
                Assert.Equal(16.0, read.CalibrationProcedure.ScanHighLimit, 5);
                Assert.True(read.CalibrationProcedure.AutoTest);
                Assert.Equal(0.2, (double)read.CalibrationProcedure.RejectIf, 6);
            }
            finally
            {
                port.Close();
            }
        }

        /// <summary>
        /// Attaches a new UnitKeepingValues to the bus on each call and opens the port by that
        /// unit's Id. If the open does not return NO_ERROR, the assertion fails the test before a
        /// port is returned, so callers only get an opened port.
        /// </summary>
        private static UsbPort OpenPortToUnitKeepingValues()
        {
            SimulatedBus.Attach(new UnitKeepingValues());
            UsbPort port = new UsbPort();
            Assert.Equal(ErrorCodes.NO_ERROR, port.OpenPort(UnitKeepingValues.Id));
            return port;
        }

        /// <summary>
        /// Answers the unit conversion requests with the value it was sent (factor 1); nothing else.
        /// </summary>
        private class UnitKeepingValues : ISimulatedUnit
        {
            /// <summary>
            /// The same Id is the unit's CommunicationId and the argument to OpenPort, which ties
            /// the port to this unit.
            /// </summary>
            public const string Id = "record-tests";

            /// <summary>
            /// Reports the MC6 USB product ID.
            /// </summary>
            public VelleliaUsbPids Pid { get { return VelleliaUsbPids.DEVICE_USB_MC6; } }

            public string CommunicationId { get { return Id; } }

            /// <summary>
            /// Any other message ID gets ERR_NOT_IMPLEMENTED with a null reply. Both conversion
            /// directions get a four-byte reply copied from the start of the payload. For example,
            /// payload bytes 0x00 0x00 0x80 0x3F followed by unit data give a reply of 0x00 0x00
            /// 0x80 0x3F.
            /// </summary>
            public byte HandleRequest(byte msgId, byte[] payload, out byte[] reply)
            {
                reply = null;
                if (msgId != (byte)MessageIds.MSG_CONVERT_ANY_TO_BASE_UNIT && msgId != (byte)MessageIds.MSG_CONVERT_BASE_TO_ANY_UNIT)
                    return (byte)Status.ERR_NOT_IMPLEMENTED;
                reply = new byte[4];
                // A payload shorter than four bytes makes Array.Copy throw instead of replying.
                Array.Copy(payload, reply, 4);
                return (byte)Status.ERR_OK;
            }
        }
    }
}

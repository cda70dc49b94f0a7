/*
 * Runs the MC4 driver's listing and instrument conversions against simulated MC4 units attached to
 * `SimulatedBus`. Each instrument test builds a domain instrument with its IO blocks and
 * calibration procedure. It converts that to an `MC4Instrument` over an open port and serializes
 * the record with `ToBytes`. It then parses the bytes into a new record and converts back,
 * checking which settings survive. The parse from bytes mimics reading the record back from the
 * unit, so the assertions cover the byte format as well as the mapping.
 */
using System;
using System.Linq;
using BxCommonInterface;
using MiraRen;
using PeltaTix.DataTransfer;
using PeltaTix.MC4Data;
using SimulatedMC4;
using Xunit;

namespace PeltaTix.Tests
{
    /// <summary>
    /// The MC4's listing, its instrument and result records, written and read as the driver's jobs do. One class:
    /// its tests open ports one after another.
    /// </summary>
    public class MC4Tests
    {
        /// <summary>
        /// Common acceptance limits for every procedure here: reject at 1, adjust at 0.5 down to
        /// 0.2, and no adjustment below 0.1. Errors are relative, with 0.01 % resolution. Tests
        /// override single fields afterwards.
        /// </summary>
        private static void SetLimits(ProcedureBase p)
        {
            p.RejectIf = 1; p.AdjustIf = 0.5; p.AdjustTo = 0.2; p.DoNotAdjustIf = 0.1;
            p.ErrorType = ProcedureBase.ErrorTypes.Relative;
            p.ErrorResolution = ValueResolution.Percent_0p01;
        }

        /// <summary>
        /// Attaches a new simulated MC4 and opens a port to it; the caller closes the port.
        /// </summary>
        private static UsbPort Open(string id)
        {
            // Each unit gets its own new folder under the temp path, named by a fresh GUID, so
            // runs do not share files. The `id` is what the port opens by.
            SimulatedBus.Attach(new SimulatedMc4(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), id)));
            UsbPort port = new UsbPort();
            port.OpenPort(id);
            return port;
        }

        [Fact]
        public void ListedMC4ShowsManufacturerModelAndSerial()
        {
            var unit = new SimulatedMc4(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), "MC4-list")) { Serial = 123456 };
            SimulatedBus.Attach(unit);
            try
            {
                // The driver is created directly and its listing is filtered by `CommunicationID`,
                // so other attached units do not affect this test.
                CalibratorListItem item = new BxDriverPeltaTix.Driver().ListDevicesOnLine().Single(i => i.CommunicationID == "MC4-list");

                Assert.Equal("MC4", item.CalModel);
                Assert.Equal("123456", item.CalSerialNumber);
                // The listing reports the location of the `PeltaTix.Driver` assembly as its driver
                // path.
                Assert.Equal(typeof(PeltaTix.Driver).Assembly.Location, item.DriverPath);
            }
            finally { SimulatedBus.Detach(unit); }
        }

        [Fact]
        public void TransmitterWrittenAndReadBackKeepsItsSetupAndPoints()
        {
            // The non-ASCII character in the position id checks that the text encoding of the
            // record survives the byte round trip.
            var ix = new InstrumentXmtr { PositionID = "TT-Ä1", DeviceID = "dev 7", FunctionNumber = 2 };
            ix.Input = new IOBlockElectrical { IOMethod = IOBlockBase.IOMethods.Vgen, Unit = new Unit("mA"), Low = 4, High = 20, LoopSupply = LoopSupplys.TwoW };
            ix.Output = new IOBlockElectrical { IOMethod = IOBlockBase.IOMethods.Read, Unit = new Unit("V"), Low = 0, High = 10 };
            ix.TransferFunction = new TransferFunctionFixed { Function = TransferFunctions.Linear };
            ProcedureXmtr p = ix.CalibrationProcedure;
            SetLimits(p);
            // Overrides the shared reject limit with a constant part of 0.5 and no relative part,
            // and the readback checks that value.
            p.RejectIfConstant = 0.5; p.RejectIfRelative = 0;
            p.ErrorCalcSide = ProcedureBase.ErrorCalcSides.Output;
            p.CalibrationMethod = ProcedureXmtr.CalibrationMethods.AutomaticSupervised;
            // 0, 50, 100 % up and down: the fixed three-point set, repeated up-down.
            foreach (double v in new[] { 0, 0.5, 1, 0.5, 0 })
                p.TestPoints.Add(new TestPoint(new Value(v), v == 1 ? "top" : null));

            UsbPort port = Open("MC4-instr");
            try
            {
                MC4Instrument written = InstrumentDataHandler.CreateMC4InstrFromInstrument(port, ix, ErrorGraphScalings.E1PercentAscending, false);
                // Parsing `ToBytes` output into a fresh record is what exercises the stored
                // format.
                var read = (InstrumentXmtr)InstrumentDataHandler.CreateInstrumentFromMC4Instr(port, new MC4Instrument(written.ToBytes()));

                Assert.Equal("TT-Ä1", read.PositionID);
                Assert.Equal(2, read.FunctionNumber);
                var input = Assert.IsType<IOBlockElectrical>(read.Input);
                Assert.Equal(IOBlockBase.IOMethods.Vgen, input.IOMethod);
                Assert.Equal(LoopSupplys.TwoW, input.LoopSupply);
                Assert.Equal("mA", input.Unit.Symbol);
                // Compared to 4 decimal places because numeric values may lose precision in the
                // record.
                Assert.Equal(20.0, (double)input.High, 4);
                var output = Assert.IsType<IOBlockElectrical>(read.Output);
                Assert.Equal(IOBlockBase.IOMethods.Read, output.IOMethod);
                Assert.Equal("V", output.Unit.Symbol);
                // Exact equality also checks that point order and the repeated 50 % and 0 % points
                // are kept.
                Assert.Equal(new[] { 0, 0.5, 1, 0.5, 0 }, read.CalibrationProcedure.TestPoints.Select(tp => (double)tp.Value));
                Assert.Equal("top", read.CalibrationProcedure.TestPoints[2].Remark);
                Assert.Equal(ProcedureXmtr.CalibrationMethods.AutomaticSupervised, read.CalibrationProcedure.CalibrationMethod);
                Assert.Equal(0.5, (double)read.CalibrationProcedure.RejectIfConstant, 5);
            }
            finally { port.Close(); }
        }

        [Fact]
        public void SwitchWrittenAndReadBackKeepsRangeAndContact()
        {
            var sw = new InstrumentSwitch { PositionID = "PS-1", FunctionNumber = 1 };
            sw.Input = new IOBlockElectrical { IOMethod = IOBlockBase.IOMethods.Vgen, Unit = new Unit("V"), Low = 0, High = 10 };
            sw.Output = new IOBlockState { SetPoint = 6, ReSetPoint = 4, SetState = IOBlockState.States.Closed, ContactType = ContactTypes.TriggerLevel, TriggerLevel = 5, InvertOpenClose = true };
            ProcedureSwitch p = sw.CalibrationProcedure;
            SetLimits(p);
            // Switch limits are absolute, unlike the relative default set by `SetLimits`.
            p.ErrorType = ProcedureBase.ErrorTypes.Absolute;
            p.TestRepeatCount = 3; p.ResetErrMult = 1.0; p.ScanLowLimit = 2; p.ScanHighLimit = 8;
            p.ErrDirecnSet = ProcedureSwitch.ErrorDirections.BiDirectional; p.ErrDirecnReset = ProcedureSwitch.ErrorDirections.BiDirectional;

            UsbPort port = Open("MC4-switch");
            try
            {
                MC4Instrument written = InstrumentDataHandler.CreateMC4InstrFromInstrument(port, sw, ErrorGraphScalings.E1PercentAscending, false);
                MC4Instrument record = new MC4Instrument(written.ToBytes());
                // The parsed record must mark itself as a switch for the reverse conversion to
                // build an `InstrumentSwitch`.
                Assert.True(record.IsSwitch());
                var read = (InstrumentSwitch)InstrumentDataHandler.CreateInstrumentFromMC4Instr(port, record);

                Assert.Equal(IOBlockBase.IOMethods.Vgen, read.Input.IOMethod);
                Assert.Equal(10.0, (double)read.Input.High, 4);
                Assert.Equal(6.0, (double)read.Output.SetPoint, 4);
                Assert.Equal(ContactTypes.TriggerLevel, read.Output.ContactType);
                // Compared exactly, with no decimal tolerance.
                Assert.Equal(5.0, read.Output.TriggerLevel);
                Assert.True(read.Output.InvertOpenClose);
                Assert.Equal(3, read.CalibrationProcedure.TestRepeatCount);
                Assert.Equal(8.0, read.CalibrationProcedure.ScanHighLimit, 4);
            }
            finally { port.Close(); }
        }

        /// <summary>
        /// The input uses the `TwoWHART` loop supply and the output uses an `IOBlockAnalogReadout`
        /// instead of an electrical block. The readback must restore both that type and its
        /// readability.
        /// </summary>
        [Fact]
        public void KeyedBlockGetsBackItsOriginalType()
        {
            var ix = new InstrumentXmtr { PositionID = "K-1", FunctionNumber = 1 };
            ix.Input = new IOBlockElectrical { IOMethod = IOBlockBase.IOMethods.Vgen, Unit = new Unit("mA"), Low = 4, High = 20, LoopSupply = LoopSupplys.TwoWHART };
            ix.Output = new IOBlockAnalogReadout { IOMethod = IOBlockBase.IOMethods.Gen, Unit = new Unit("%"), Low = 0, High = 100, RequiredReadability = 0.1 };
            ix.TransferFunction = new TransferFunctionFixed { Function = TransferFunctions.Linear };
            SetLimits(ix.CalibrationProcedure);
            ix.CalibrationProcedure.RejectIfConstant = 0.5; ix.CalibrationProcedure.RejectIfRelative = 0;
            ix.CalibrationProcedure.ErrorCalcSide = ProcedureBase.ErrorCalcSides.Output;
            // Three ascending points with no remarks.
            foreach (double v in new[] { 0, 0.5, 1 })
                ix.CalibrationProcedure.TestPoints.Add(new TestPoint(new Value(v)));

            UsbPort port = Open("MC4-keyed");
            try
            {
                MC4Instrument written = InstrumentDataHandler.CreateMC4InstrFromInstrument(port, ix, ErrorGraphScalings.E1PercentAscending, false);
                var read = (InstrumentXmtr)InstrumentDataHandler.CreateInstrumentFromMC4Instr(port, new MC4Instrument(written.ToBytes()));

                // The HART loop supply must be restored as `TwoWHART`, not as plain two-wire.
                Assert.Equal(LoopSupplys.TwoWHART, ((IOBlockElectrical)read.Input).LoopSupply);
                var output = Assert.IsType<IOBlockAnalogReadout>(read.Output);
                Assert.Equal(IOBlockBase.IOMethods.Gen, output.IOMethod);
                Assert.Equal("%", output.Unit.Symbol);
                Assert.Equal(0.1, output.RequiredReadability);
            }
            finally { port.Close(); }
        }
    }
}

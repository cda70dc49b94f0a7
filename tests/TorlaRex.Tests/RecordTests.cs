using System;
using System.Collections.Generic;
using System.IO;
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
        [Fact]
        public void InstrumentRecordKeepsItsBlocksAndReportsAbsentLinksAsNull()
        {
            MC6Instrument written = new MC6Instrument();
            written.PositionID = "PT-101";
            written.LinkNewestResult = new byte[] { 0x80, 1, 2, 3 };
            IORange range = new IORange();
            range.input_range.range_0_value = 4;
            range.input_range.range_span_value = 16;
            range.test_point_set_code = 60;
            written.IORange = range;
            written.DatabaseFlags = new[] { new DatabaseFlags { mask = 0x87, settings = 0x81 }, new DatabaseFlags { mask = 0x18, settings = 0x10 } };

            MC6Instrument read = new MC6Instrument(written.ToBytes());

            Assert.Equal("PT-101", read.PositionID);
            Assert.Equal(new byte[] { 0x80, 1, 2, 3 }, read.LinkNewestResult);
            Assert.Null(read.LinkNewerInstrument);
            Assert.Equal(16f, read.IORange.input_range.range_span_value);
            Assert.Equal(60, read.IORange.test_point_set_code);
            Assert.Equal(0x10, read.DatabaseFlags[1].settings);
            // An absent fixed-size block reads as zeros.
            Assert.Equal(0u, read.ChannelIndex);
        }

        [Fact]
        public void RecordWithAnotherSignatureIsRejected()
        {
            byte[] result = new MC6Result().ToBytes();

            Assert.Throws<InvalidDataException>(() => new MC6Instrument(result));
        }

        [Fact]
        public void ResultRecordIsRead()
        {
            MC6Result written = new MC6Result();
            written.LinkNewestInstrument = new byte[] { 0x40, 9, 8, 7 };
            written.ResultGeneralInfo = new ResultGeneralInfo { calibration_date_time = 1600000000, person_id = 3, environment_temperature = new ResultTemperature(21.5f) };
            written.InputValues = new[] { new Reading { value = 4f, info = new ReadingInfo { resolution = 3, unstability = true }, status = 1 }, new Reading { value = 20f } };
            written.InputModules = new uint[] { 7, 0 };
            written.ResultPointNotes = new[] { "zero", "spän" };
            written.CalibrationRemark = "ok";

            MC6Result read = new MC6Result(written.ToBytes());

            Assert.Equal(new byte[] { 0x40, 9, 8, 7 }, read.LinkNewestInstrument);
            Assert.Null(read.LinkNewerResult);
            Assert.Equal(1600000000u, read.ResultGeneralInfo.calibration_date_time);
            Assert.Equal((ushort)3, read.ResultGeneralInfo.person_id);
            Assert.Equal(21.5f, read.ResultGeneralInfo.environment_temperature.ToFloat());
            Assert.Equal(2, read.InputValues.Length);
            Assert.True(read.InputValues[0].info.unstability);
            Assert.Equal(1, read.InputValues[0].ReadingStatus);
            Assert.Equal(20f, read.InputValues[1].value);
            Assert.Equal(new uint[] { 7, 0 }, read.InputModules);
            Assert.Empty(read.OutputModules);
            Assert.Equal(new[] { "zero", "spän" }, read.ResultPointNotes);
            Assert.Equal("ok", read.CalibrationRemark);
        }

        [Fact]
        public void UserAndDatabaseRecordsCarryTheirDatabase()
        {
            Database database = new Database { Name = "Plant A", DenyPointSkipping = true };
            MC6Database mc6Database = new MC6Database(UserDataHandler.ConvertCiDatabaseToMC6(database).ToBytes());
            MC6User mc6User = new MC6User(UserDataHandler.ConvertCiUserToMC6(new User { Id = "u7", Name = "Ann" }, database, 5).ToBytes());

            Assert.Equal(UserDataHandler.ConvertCiDatabaseToMC6(new Database { Name = "Plant A" }).DatabaseGuid, mc6Database.DatabaseGuid);
            Assert.NotEqual(UserDataHandler.ConvertCiDatabaseToMC6(new Database { Name = "Plant B" }).DatabaseGuid, mc6Database.DatabaseGuid);
            Assert.Equal(5, mc6User.UserManagementData.database_id);
            User user = UserDataHandler.ConvertMC6UserToCi(mc6User, "Ann\0");
            Assert.Equal("u7", user.Id);
            Assert.Equal("Ann", user.Name);
        }

        [Fact]
        public void CvDSensorOfTwoRangesIsReadBack()
        {
            CvDSensor sensor = new CvDSensor();
            sensor.subrange_count = (byte)MC6Data.Constants.sensor_subranges.ST_DOUBLE_RANGE_SENSOR;
            sensor.sensor_signal_range = new float[] { -50, 0, 200 };
            sensor.electrical_range = new float[] { 80, 100, 175 };
            sensor.to_electrical_calc_data_pointer_array = new ushort[] { 72, 40 };
            unsafe
            {
                sensor.poly_below_zero.calculation_poly_factor_array[4] = 100;
            }

            CvDSensor read = CvDSensor.FromBytes(sensor.ToBytes());

            Assert.Equal(new float[] { -50, 0, 200 }, read.sensor_signal_range);
            Assert.Equal(new ushort[] { 72, 40 }, read.to_electrical_calc_data_pointer_array);
            unsafe
            {
                Assert.Equal(100, read.poly_below_zero.calculation_poly_factor_array[4]);
            }
        }

        /// <summary>
        /// The transmitter written for the calibrator is read back from its record (download, then the
        /// instrument part of an upload). Only the unit conversions reach the calibrator; the unit here keeps
        /// values as they are.
        /// </summary>
        [Fact]
        public void TransmitterIsReadBackFromItsRecord()
        {
            InstrumentXmtr instrument = new InstrumentXmtr();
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
            procedure.ErrorLimits = new List<ErrorLimit> { new ErrorLimit { RejectIfConstant = new Value(1), RejectIfRelative = new Value(0.5), TransitionPoint = new Value(50), ErrorResolution = ValueResolution.R0p1 } };
            procedure.TransitionPointUnit = TransitionPointUnits.PercentOfSpan;
            procedure.CalibrationPeriodDisplayValue = 12;
            procedure.CalibrationPeriodUnit = "month";
            procedure.CalibrationMethod = ProcedureXmtr.CalibrationMethods.AutomaticSupervised;
            procedure.AsFoundRepeatCount = 1;
            procedure.AsLeftRepeatCount = 2;
            foreach (double point in new[] { 0, 0.25, 0.5, 0.75, 1 })
                procedure.TestPoints.Add(new TestPoint(new Value(point)));

            UsbPort port = OpenPortToUnitKeepingValues();
            try
            {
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
                Assert.Equal(0.25, (double)read.CalibrationProcedure.RejectIfRelative, 6);
                ErrorLimit band = Assert.Single(read.CalibrationProcedure.ErrorLimits);
                Assert.Equal(0.5, (double)band.RejectIfRelative, 6);
                Assert.Equal(50.0, (double)band.TransitionPoint, 6);
                Assert.Equal(ValueResolution.R0p1, band.ErrorResolution);
                Assert.Equal(ProcedureXmtr.CalibrationMethods.AutomaticSupervised, read.CalibrationProcedure.CalibrationMethod);
                Assert.Equal(2, read.CalibrationProcedure.AsLeftRepeatCount);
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
                Assert.Equal(16.0, read.CalibrationProcedure.ScanHighLimit, 5);
                Assert.True(read.CalibrationProcedure.AutoTest);
                Assert.Equal(0.2, (double)read.CalibrationProcedure.RejectIf, 6);
            }
            finally
            {
                port.Close();
            }
        }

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
            public const string Id = "record-tests";

            public VelleliaUsbPids Pid { get { return VelleliaUsbPids.DEVICE_USB_MC6; } }

            public string CommunicationId { get { return Id; } }

            public byte HandleRequest(byte msgId, byte[] payload, out byte[] reply)
            {
                reply = null;
                if (msgId != (byte)MessageIds.MSG_CONVERT_ANY_TO_BASE_UNIT && msgId != (byte)MessageIds.MSG_CONVERT_BASE_TO_ANY_UNIT)
                    return (byte)Status.ERR_NOT_IMPLEMENTED;
                reply = new byte[4];
                Array.Copy(payload, reply, 4);
                return (byte)Status.ERR_OK;
            }
        }
    }
}

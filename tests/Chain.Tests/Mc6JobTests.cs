/*
 * Tests the communication, settings, instrument, result and user requests of the chain against a
 * simulated device that is built anew for each test, because xUnit creates a fresh class instance
 * and calls the constructor once per test. Most tests open communication with Link, bind with
 * Bind, and add instruments built by Transmitter and Switch. They then list those instruments and
 * read them back with Read, comparing fields. Some tests reach into the device folder, deleting
 * files, recording a calibration or withdrawing the partner option, to check how the chain reports
 * conditions on the device. Dispose closes communication after every test, whatever state the test
 * left.
 */
using System;
using System.IO;
using System.Linq;
using MiraRen;
using SimulatedMC6;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Xunit;
using Ci = BxCommonInterface;

namespace Chain.Tests
{
    /// <summary>
    /// Calibrator, instrument, result and user requests through the chain to the MC6 driver and a
    /// simulated MC6 (a fresh one for each test), whose partner-communication option each test sets.
    /// </summary>
    [Collection("chain")]
    public class Mc6JobTests : IDisposable
    {
        private readonly Chain _chain;
        private readonly SimulatedMc6 _mc6;
        private readonly string _id;

        public Mc6JobTests(Chain chain)
        {
            _chain = chain;
            _mc6 = NewMc6(chain);
            // The id is looked up only after NewMc6 has attached the device to the bus.
            _id = _chain.CalibratorId("MC6");
        }

        /// <summary>
        /// A fresh simulated MC6 on the bus, with the partner-communication option set by the test.
        /// </summary>
        internal static SimulatedMc6 NewMc6(Chain chain)
        {
            // Each device gets its own folder under the chain root, named by a new GUID in
            // 32-digit form without hyphens, so files from earlier tests never appear in this one;
            // the option starts on, and tests that need it off turn it off.
            var mc6 = new SimulatedMc6(Path.Combine(chain.Root, Guid.NewGuid().ToString("N"), "MC6-1")) { PartnerCommunicationOption = true };
            SimulatedBus.Attach(mc6);
            return mc6;
        }

        public void Dispose()
        {
            // Send is used rather than Expect because it hands back the reply without asserting
            // its status, so the close is attempted even when the test never opened communication
            // or the open was refused.
            _chain.Send(ClientMethod.SetCalibratorCommunication, _id, new Communication { Active = false, PlantPathSeparator = "/" });
        }

        [Fact]
        public void Mc6IsListedWithItsSerialNumber()
        {
            // Single fails if the listing holds this id twice or not at all.
            var item = _chain.Get<CalibratorInfoCollection>(ClientMethod.GetCalibratorInfoList).Items.Single(i => i.CalibratorId == _id);

            Assert.Equal(_mc6.Serial.ToString(), item.SerialNumber);
            Assert.True(item.Interfaces.Instruments && item.Interfaces.Results && item.Interfaces.Users);
        }

        [Fact]
        public void CommunicationOpensAndCloses()
        {
            _chain.Link(_id, true);
            Assert.True(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, _id).Active);
            _chain.Link(_id, false);
            Assert.False(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, _id).Active);
        }

        /// <summary>
        /// Reading the info reads the modules too (the reply carries no module list).
        /// </summary>
        [Fact]
        public void CalibratorInfoIsRead()
        {
            _chain.Link(_id, true);

            var info = _chain.Get<CalibratorInfo>(ClientMethod.GetCalibratorInfo, _id);

            Assert.Equal("Vellelia", info.Manufacturer);
            Assert.Equal("1.71.4", info.SoftwareVersion);
        }

        [Fact]
        public void ClockIsSetAndRead()
        {
            _chain.Link(_id, true);
            var time = new DateTime(2026, 3, 4, 5, 6, 7);

            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorSettings, _id, new Settings { DateAndTime = new TimeStamp { Year = 2026, Month = 3, Day = 4, Hour = 5, Minute = 6, Second = 7 } });
            var read = _chain.Get<Settings>(ClientMethod.GetCalibratorSettings, _id).DateAndTime;

            // The device clock runs on after being set, so the read time may lie up to five
            // seconds after the set time but never before it.
            Assert.InRange(new DateTime(read.Year, read.Month, read.Day, read.Hour, read.Minute, read.Second), time, time.AddSeconds(5));
        }

        [Fact]
        public void DatabaseInfoIsStoredOnceOnTheDevice()
        {
            _chain.Link(_id, true);

            _chain.Bind(_id);
            _chain.Bind(_id);

            // Binding twice must not write a second database file, so the folder still holds
            // exactly one *.data file.
            Assert.Single(Directory.GetFiles(Path.Combine(_mc6.Folder, "databases"), "*.data"));
        }

        [Fact]
        public void InstrumentsAreAddedListedAndRead()
        {
            _chain.Link(_id, true);
            // Communication is opened and the database bound before any instrument is added, and
            // every instrument test here follows that order.
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            _chain.Add(_id, Switch());

            var items = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items;
            // Instruments are found by position id, so the order of the listing is not relied on.
            var transmitter = _chain.Read<Ci.InstrumentXmtr>(_id, items.Single(i => i.PositionId == "TT-1").InstrumentId);
            var sw = _chain.Read<Ci.InstrumentSwitch>(_id, items.Single(i => i.PositionId == "PS-2").InstrumentId);

            // The path sent with separator '/' must come back in the listing as the same string.
            Assert.Equal("Area/Line", items.Single(i => i.PositionId == "TT-1").PositionPath);
            Assert.Equal(20.0, (double)transmitter.Input.High);
            Assert.Equal(12.0, (double)sw.Output.SetPoint);
        }

        /// <summary>
        /// A point set on the device that is the up-down form of the wanted points is not taken
        /// for them.
        /// </summary>
        [Fact]
        public void PointsAreNotTakenFromASetThatIsTheirUpDownForm()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            var upDown = Transmitter();
            var half = Transmitter();
            half.PositionID = "TT-2";
            // The first instrument gets its points up and back down, and the second gets only the
            // rising half, added while the first set is already on the device.
            SetPoints(upDown, 0.0, 0.3, 1.0, 0.3, 0.0);
            SetPoints(half, 0.0, 0.3, 1.0);

            _chain.Add(_id, upDown);
            _chain.Add(_id, half);
            var items = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items;
            // TT-2 must keep its own three points, not the five stored for TT-1.
            var read = _chain.Read<Ci.InstrumentXmtr>(_id, items.Single(i => i.PositionId == "TT-2").InstrumentId);

            // Rounding to three decimals lets values such as 0.3 compare equal after any
            // conversion on the way.
            Assert.Equal(new[] { 0.0, 0.3, 1.0 }, read.CalibrationProcedure.TestPoints.Select(p => Math.Round((double)p.Value, 3)));
        }

        [Fact]
        public void InstrumentIsUpdated()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            // Single also checks that only this one instrument is on the fresh device.
            var id = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items.Single().InstrumentId;
            var changed = Transmitter();
            // Only the position name differs from the stored definition, so the name read back
            // shows whether the update reached the device.
            changed.PositionName = "Feed pump";

            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorInstrument, _id, Chain.Dto(changed), instrumentId: id);
            _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id);

            Assert.Equal("Feed pump", _chain.Read<Ci.InstrumentXmtr>(_id, id).PositionName);
        }

        /// <summary>
        /// The checks take the flat fields, whose path is split with the plant path separator that
        /// communication was opened with.
        /// </summary>
        [Fact]
        public void ExistenceIsCheckedWithAndWithoutResults()
        {
            // Communication is opened here with '.' as the separator instead of through Link, so
            // the flat path 'Mill.Boiler2' is split at the dot.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.SetCalibratorCommunication, _id, new Communication { Active = true, PlantPathSeparator = "." });
            _chain.Bind(_id);
            // The flat fields carry no instrument definition, and before any instrument is added
            // the check answers 404.
            var flat = new Instrument { PositionId = "TT-1", DeviceId = "D-1", PositionPath = "Mill.Boiler2" };
            _chain.Expect(HttpStatusCode.NotFound, ClientMethod.DoesCalibratorInstrumentExist, _id, flat);
            var transmitter = Transmitter();
            // The stored transmitter gets the same path so that the flat check can match it.
            transmitter.PositionPath = "Mill.Boiler2";
            _chain.Add(_id, transmitter);
            var id = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items.Single().InstrumentId;

            var found = _chain.Get<Instrument>(ClientMethod.DoesCalibratorInstrumentExist, _id, flat);
            // Before a calibration is recorded, the with-result check still answers 404 for the
            // same instrument.
            _chain.Expect(HttpStatusCode.NotFound, ClientMethod.DoesCalibratorInstrumentWithResultExist, _id, flat);
            _mc6.RecordCalibration("TT-1");
            // The result list is requested after the device records a calibration and before the
            // with-result check that expects 200.
            _chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id);

            Assert.Equal(id, found.InstrumentId);
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DoesCalibratorInstrumentWithResultExist, _id, flat);
        }

        [Fact]
        public void InstrumentIsDeletedAndThenAllAre()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            _chain.Add(_id, Switch());
            var items = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items;

            // Deleting one instrument by id leaves only the switch, and DeleteAll then empties the
            // list.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorInstrument, _id, instrumentId: items.Single(i => i.PositionId == "TT-1").InstrumentId);
            Assert.Equal(new[] { "PS-2" }, _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items.Select(i => i.PositionId));
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteAllCalibratorInstruments, _id);

            Assert.Empty(_chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items);
        }

        [Fact]
        public void ResultRecordedOnTheDeviceIsListedReadAndDeleted()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            _mc6.RecordCalibration("TT-1", 2);

            var item = Assert.Single(_chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id).Items);
            var result = Chain.FromXml<Ci.Result>(_chain.Get<Result>(ClientMethod.GetCalibratorResult, _id, resultId: item.ResultId).ResultXml);
            // The result has a single repeat; index 4 is the fifth of its five points, for test
            // point 1.0, whose input is asserted as 20.0, the High end of the 4–20 mA input.
            var point = (Ci.ResultPointXmtr)Assert.Single(result.Repeats).Points[4];
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorResult, _id, resultId: item.ResultId);

            // The third argument makes Assert.Equal round both values to three decimals before
            // comparing.
            Assert.Equal(20.0, (double)point.InputValue, 3);
            Assert.Equal(10.2, (double)point.OutputValue, 3);
            Assert.Empty(_chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id).Items);
        }

        [Fact]
        public void UsersAreAddedListedReadUpdatedAndDeleted()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorUser, _id, new User { UserId = "u1", Name = "Ann" });
            _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorUser, _id, new User { UserId = "u2", Name = "Bob" });

            // The list update holds both users, with u1 renamed and u2 unchanged, and u2 is then
            // deleted on its own.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorUserList, _id, new UserCollection { Items = { new User { UserId = "u1", Name = "Anna" }, new User { UserId = "u2", Name = "Bob" } } });
            Assert.Equal("Anna", _chain.Get<User>(ClientMethod.GetCalibratorUser, _id, userId: "u1").Name);
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorUser, _id, userId: "u2");

            Assert.Equal(new[] { "u1" }, _chain.Get<UserCollection>(ClientMethod.GetCalibratorUserList, _id).Items.Select(u => u.UserId));
        }

        /// <summary>
        /// Without the partner-communication option the device's contents are not read, so
        /// communication does not open, and the port is left closed.
        /// </summary>
        [Fact]
        public void CommunicationIsRefusedWithoutThePartnerOption()
        {
            // The option is withdrawn before communication is opened.
            _mc6.PartnerCommunicationOption = false;

            // Send is used because this open should fail, and its status code and message are
            // inspected.
            var reply = _chain.Send(ClientMethod.SetCalibratorCommunication, _id, new Communication { Active = true, PlantPathSeparator = "/" });

            Assert.NotEqual(HttpStatusCode.OK, reply.Item1.Status.Code);
            Assert.Contains("Partner Communication Option Missing", reply.Item1.Status.Message);
            // The failed open must leave communication inactive.
            Assert.False(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, _id).Active);
        }

        /// <summary>
        /// An option withdrawn after opening stops downloads before anything is written.
        /// </summary>
        [Fact]
        public void DownloadIsForbiddenWithoutThePartnerOption()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            // The option is withdrawn only after communication is open and the database bound, so
            // the refusal comes at the download.
            _mc6.PartnerCommunicationOption = false;

            _chain.Expect(HttpStatusCode.Forbidden, ClientMethod.AddCalibratorInstrument, _id, Chain.Dto(Transmitter()));

            // No file may exist at any depth under the device's fs folder, which shows the refused
            // add wrote nothing.
            Assert.Empty(Directory.GetFiles(Path.Combine(_mc6.Folder, "fs"), "*", SearchOption.AllDirectories));
        }

        /// <summary>
        /// An instrument whose file has gone from the device is not read: the device's error
        /// reaches the server as an error status.
        /// </summary>
        [Fact]
        public void InstrumentWhoseFileIsGoneIsAnError()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            var id = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items.Single().InstrumentId;
            // Every file under fs is removed while the instrument is still in the listing fetched
            // above.
            foreach (var file in Directory.GetFiles(Path.Combine(_mc6.Folder, "fs"), "*", SearchOption.AllDirectories))
                System.IO.File.Delete(file);

            // The update goes through Send so that the failed reply can be read instead of
            // asserted.
            var reply = _chain.Send(ClientMethod.UpdateCalibratorInstrument, _id, Chain.Dto(Transmitter()), instrumentId: id);

            Assert.NotEqual(HttpStatusCode.OK, reply.Item1.Status.Code);
            // The device's own error name must appear in the status message.
            Assert.Contains("ERR_NO_DATA_AVAILABLE", reply.Item1.Status.Message);
        }

        private static Ci.InstrumentXmtr Transmitter()
        {
            // A linear transmitter with a 4–20 mA electrical input and a 0–10 V electrical output;
            // the instrument tests check its input High of 20.
            var instrument = new Ci.InstrumentXmtr
            {
                PositionID = "TT-1",
                DeviceID = "D-1",
                PositionPath = "Area/Line",
                PositionPathSeparator = '/',
                TransferFunction = new Ci.TransferFunctionFixed { Function = Ci.TransferFunctions.Linear },
                Input = new Ci.IOBlockElectrical { IOMethod = Ci.IOBlockBase.IOMethods.SimulateOutput, Unit = new Ci.Unit("mA"), Low = new Ci.Value(4.0), High = new Ci.Value(20.0) },
                Output = new Ci.IOBlockElectrical { IOMethod = Ci.IOBlockBase.IOMethods.Measurement, Unit = new Ci.Unit("V"), Low = new Ci.Value(0.0), High = new Ci.Value(10.0) }
            };
            var procedure = instrument.CalibrationProcedure;
            procedure.ErrorType = Ci.ProcedureBase.ErrorTypes.Percentage;
            procedure.ErrorResolution = Ci.ValueResolution.R0p01;
            procedure.RejectIfConstant = new Ci.Value(1.0);
            procedure.RejectIfRelative = new Ci.Value(0.0);
            procedure.AdjustIf = new Ci.Value(0.7);
            procedure.AdjustTo = new Ci.Value(0.3);
            procedure.DoNotAdjustIf = new Ci.Value(0.1);
            procedure.CalibrationPeriodUnit = "month";
            // Five test points from 0 to 1 in quarters; the result test reads the last of them at
            // index 4.
            foreach (var point in new[] { 0.0, 0.25, 0.5, 0.75, 1.0 })
            {
                procedure.TestPoints.Add(new Ci.TestPoint(new Ci.Value(point)));
            }
            return instrument;
        }

        private static void SetPoints(Ci.InstrumentXmtr instrument, params double[] points)
        {
            // The list is cleared first, so only the given points remain, in the given order.
            instrument.CalibrationProcedure.TestPoints.Clear();
            foreach (var point in points)
            {
                instrument.CalibrationProcedure.TestPoints.Add(new Ci.TestPoint(new Ci.Value(point)));
            }
        }

        private static Ci.InstrumentSwitch Switch()
        {
            // A switch with a 4–20 mA input and a state output that sets at 12 and resets at 10;
            // the listing test checks the set point of 12.
            var instrument = new Ci.InstrumentSwitch
            {
                PositionID = "PS-2",
                DeviceID = "D-2",
                Input = new Ci.IOBlockElectrical { IOMethod = Ci.IOBlockBase.IOMethods.SimulateOutput, Unit = new Ci.Unit("mA"), Low = new Ci.Value(4.0), High = new Ci.Value(20.0) },
                Output = new Ci.IOBlockState { SetPoint = new Ci.Value(12.0), ReSetPoint = new Ci.Value(10.0), SetState = Ci.IOBlockState.States.Closed, ContactType = Ci.ContactTypes.WetRelay, TriggerLevel = 2.5 }
            };
            var procedure = instrument.CalibrationProcedure;
            procedure.ErrorResolution = Ci.ValueResolution.R0p01;
            procedure.RejectIf = new Ci.Value(0.2);
            procedure.AdjustIf = new Ci.Value(0.7);
            procedure.AdjustTo = new Ci.Value(0.3);
            procedure.DoNotAdjustIf = new Ci.Value(0.1);
            procedure.CalibrationPeriodUnit = "year";
            procedure.ErrDirecnSet = Ci.ProcedureSwitch.ErrorDirections.Both;
            procedure.ErrDirecnReset = Ci.ProcedureSwitch.ErrorDirections.Both;
            procedure.ResetErrMult = 1;
            procedure.TestRepeatCount = 1;
            return instrument;
        }
    }
}

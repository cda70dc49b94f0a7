/*
 * Drives a simulated MC4 through the shared Chain fixture: the server, the tray program's
 * connection and the MC4 driver reached over SimulatedBus. Each test builds a fresh SimulatedMc4
 * in its own folder, attaches it, and learns the id under which the chain lists it; Dispose closes
 * communication and detaches it again. Tests then follow the request order the driver needs: Link
 * opens communication, Bind gives the database info, and only then are instruments added. Results
 * are made on the device side with RecordCalibration, and some tests change the device's files
 * directly to check how the driver handles missing records.
 */
using System;
using System.IO;
using System.Linq;
using MiraRen;
using SimulatedMC4;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Xunit;
using Ci = BxCommonInterface;

namespace Chain.Tests
{
    /// <summary>
    /// Calibrator, instrument and result requests through the chain to the MC4 driver and a simulated MC4
    /// (a fresh one for each test), whose partner-communication option each test sets.
    /// </summary>
    [Collection("chain")]
    public class Mc4JobTests : IDisposable
    {
        /// <summary>
        /// Shared by every test in the "chain" collection, so server-side state such as known
        /// calibrator ids carries over from test to test.
        /// </summary>
        private readonly Chain _chain;
        private readonly SimulatedMc4 _mc4;
        private readonly string _id;

        public Mc4JobTests(Chain chain)
        {
            _chain = chain;
            // A random folder under the chain root keeps each test's device files apart from those
            // of earlier tests.
            _mc4 = new SimulatedMc4(Path.Combine(chain.Root, Guid.NewGuid().ToString("N"), "MC4-1")) { PartnerCommunicationOption = true };
            SimulatedBus.Attach(_mc4);
            // Single in CalibratorId needs exactly one MC4 in the list, which holds because every
            // test's Dispose detaches its unit.
            _id = _chain.CalibratorId("MC4");
        }

        public void Dispose()
        {
            // Send rather than Link, so the reply status is not checked: a test may leave
            // communication already closed or never opened.
            _chain.Send(ClientMethod.SetCalibratorCommunication, _id, new Communication { Active = false, PlantPathSeparator = "/" });
            SimulatedBus.Detach(_mc4);
        }

        [Fact]
        public void Mc4IsListedWithItsSerialNumber()
        {
            // Looked up by id, not by model, so the item checked is this test's unit.
            var item = _chain.Get<CalibratorInfoCollection>(ClientMethod.GetCalibratorInfoList).Items.Single(i => i.CalibratorId == _id);

            Assert.Equal(_mc4.Serial.ToString(), item.SerialNumber);
        }

        /// <summary>
        /// The driver builds the modules and their specs as it reads the info (the reply carries no module list).
        /// </summary>
        [Fact]
        public void CalibratorInfoIsRead()
        {
            _chain.Link(_id, true);

            // Link must come first; the info is read only over an open link.
            var info = _chain.Get<CalibratorInfo>(ClientMethod.GetCalibratorInfo, _id);

            Assert.Equal("Vellelia", info.Manufacturer);
            Assert.Equal("4.20.7", info.SoftwareVersion);
        }

        [Fact]
        public void ClockIsSetAndRead()
        {
            _chain.Link(_id, true);
            // Whole seconds only; the TimeStamp below carries the same fields.
            var time = new DateTime(2026, 3, 4, 5, 6, 7);

            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorSettings, _id, new Settings { DateAndTime = new TimeStamp { Year = 2026, Month = 3, Day = 4, Hour = 5, Minute = 6, Second = 7 } });
            var read = _chain.Get<Settings>(ClientMethod.GetCalibratorSettings, _id).DateAndTime;

            // The device clock keeps running between the set and the read, so a window of up to
            // five seconds past the set time is accepted.
            Assert.InRange(new DateTime(read.Year, read.Month, read.Day, read.Hour, read.Minute, read.Second), time, time.AddSeconds(5));
        }

        /// <summary>
        /// The driver writes an instrument with the database's settings, so a calibrator newly seen refuses an add
        /// until it is given the database info. The driver keeps that info for the run, so the device is unplugged
        /// and seen anew; the refusal closes the link.
        /// </summary>
        [Fact]
        public void InstrumentIsAddedOnlyAfterTheDatabaseInfo()
        {
            // Detaching and listing lets the chain see the unit gone, so reattaching makes it a
            // newly seen calibrator without the database info.
            SimulatedBus.Detach(_mc4);
            _chain.Send(ClientMethod.GetCalibratorInfoList);
            SimulatedBus.Attach(_mc4);
            string id = _chain.CalibratorId("MC4");
            _chain.Link(id, true);

            var refused = _chain.Send(ClientMethod.AddCalibratorInstrument, id, Chain.Dto(Transmitter()));
            // The refused add closed the link, so it has to be opened again before Bind.
            _chain.Link(id, true);
            _chain.Bind(id);
            var accepted = _chain.Send(ClientMethod.AddCalibratorInstrument, id, Chain.Dto(Transmitter()));
            _chain.Link(id, false);

            // A unit seen anew is listed under a different id from the one the constructor found.
            Assert.NotEqual(id, _id);
            Assert.Equal(HttpStatusCode.InternalServerError, refused.Item1.Status.Code);
            Assert.Contains("Database reference not set", refused.Item1.Status.Message);
            Assert.Equal(HttpStatusCode.OK, accepted.Item1.Status.Code);
        }

        [Fact]
        public void InstrumentsAreAddedListedReadUpdatedCheckedAndDeleted()
        {
            _chain.Link(_id, true);
            // Bind precedes the adds; without it the add is refused, as the test above shows.
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            _chain.Add(_id, Switch());
            var items = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items;
            // Ids are found through the position ids, since the tests never assume what form an id
            // takes.
            var transmitterId = items.Single(i => i.PositionId == "TT-1").InstrumentId;
            Assert.Equal(12.0, (double)_chain.Read<Ci.InstrumentSwitch>(_id, items.Single(i => i.PositionId == "PS-2").InstrumentId).Output.SetPoint);

            var changed = Transmitter();
            changed.PositionName = "Feed pump";
            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorInstrument, _id, Chain.Dto(changed), instrumentId: transmitterId);
            // The id is read again after the update instead of reusing the old one, so the test
            // holds whether or not the update keeps it.
            transmitterId = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items.Single(i => i.PositionId == "TT-1").InstrumentId;
            Assert.Equal("Feed pump", _chain.Read<Ci.InstrumentXmtr>(_id, transmitterId).PositionName);
            // The lookup uses an unchanged Transmitter, yet it finds the instrument whose name was
            // changed, and the reply is the stored instrument.
            Assert.Equal("TT-1", Chain.FromXml<Ci.Instrument>(_chain.Get<Instrument>(ClientMethod.DoesCalibratorInstrumentExist, _id, Chain.Dto(Transmitter())).InstrumentXml).PositionID);

            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorInstrument, _id, instrumentId: transmitterId);
            Assert.Equal(new[] { "PS-2" }, _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items.Select(i => i.PositionId));
            // Once the transmitter is deleted, the same lookup answers NotFound instead of an
            // instrument.
            _chain.Expect(HttpStatusCode.NotFound, ClientMethod.DoesCalibratorInstrumentExist, _id, Chain.Dto(Transmitter()));
        }

        /// <summary>
        /// Each added instrument is read by the id that its add returned, and the list shows those ids, also once one
        /// of them holds a result. Delete all then walks every entry kept for them (the adds, the results deleted
        /// before, the current result) and leaves no instrument file on the device.
        /// </summary>
        [Fact]
        public void AddedInstrumentsAreReadByTheIdsOfTheirAddsAndAllDeleted()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            string transmitterId = _chain.Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, _id, Chain.Dto(Transmitter())).InstrumentId;
            string switchId = _chain.Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, _id, Chain.Dto(Switch())).InstrumentId;
            // Sorted, like Listed, so the two are compared without depending on the order the
            // device lists them in.
            var added = new[] { switchId, transmitterId }.OrderBy(i => i);

            var transmitter = _chain.Read<Ci.InstrumentXmtr>(_id, transmitterId);
            var pressureSwitch = _chain.Read<Ci.InstrumentSwitch>(_id, switchId);
            Assert.Equal(new[] { "TT-1", "D-1", "Area/Line" }, new[] { transmitter.PositionID, transmitter.DeviceID, transmitter.PositionPath });
            Assert.Equal("PS-2", pressureSwitch.PositionID);
            Assert.Equal(12.0, (double)pressureSwitch.Output.SetPoint);
            Assert.Equal(added, Listed());

            // Results for both instruments are recorded and then deleted, leaving deleted-result
            // entries behind for the delete-all step.
            _mc4.RecordCalibration("TT-1");
            _mc4.RecordCalibration("PS-2");
            foreach (var result in _chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id).Items)
                _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorResult, _id, resultId: result.ResultId);
            // A current result for TT-1; the list must still show the ids given by the adds.
            _mc4.RecordCalibration("TT-1");
            Assert.Equal(added, Listed());

            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteAllCalibratorInstruments, _id);
            // The device's "fs" folder is searched recursively, so an instrument or result file
            // left anywhere beneath it fails this check.
            Assert.Empty(Directory.GetFiles(Path.Combine(_mc4.Folder, "fs"), "*", SearchOption.AllDirectories));
            Assert.Empty(Listed());
        }

        [Fact]
        public void ResultRecordedOnTheDeviceIsListedReadAndDeleted()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            // The reply at point 4 below is what this recording gives.
            _mc4.RecordCalibration("TT-1", 2);

            var item = Assert.Single(_chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id).Items);
            var result = Chain.FromXml<Ci.Result>(_chain.Get<Result>(ClientMethod.GetCalibratorResult, _id, resultId: item.ResultId).ResultXml);
            // Points[4] is the fifth test point, 1.0 of span, so the input is 4 + 1.0 × (20 − 4) =
            // 20 mA; the linear ideal output there is 10 V.
            var point = (Ci.ResultPointXmtr)Assert.Single(result.Repeats).Points[4];
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorResult, _id, resultId: item.ResultId);

            // Both values are compared to three decimal places.
            Assert.Equal(20.0, (double)point.InputValue, 3);
            Assert.Equal(10.2, (double)point.OutputValue, 3);
            // The list is read again to show that the delete reached the device.
            Assert.Empty(_chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id).Items);
        }

        /// <summary>
        /// Without the partner-communication option the device's contents are not read, so communication does
        /// not open, and the port is left closed.
        /// </summary>
        [Fact]
        public void CommunicationIsRefusedWithoutThePartnerOption()
        {
            // Turned off before Link, so the first attempt to open communication already meets a
            // device without the option.
            _mc4.PartnerCommunicationOption = false;

            var reply = _chain.Send(ClientMethod.SetCalibratorCommunication, _id, new Communication { Active = true, PlantPathSeparator = "/" });

            Assert.NotEqual(HttpStatusCode.OK, reply.Item1.Status.Code);
            Assert.Contains("Partner Communication Option Missing", reply.Item1.Status.Message);
            // The failed open must leave communication inactive, not half-open.
            Assert.False(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, _id).Active);
        }

        /// <summary>
        /// A module whose saved data the device no longer holds is left out; the result is still read.
        /// </summary>
        [Fact]
        public void ResultIsReadWhenItsSavedModuleIsMissing()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            _mc4.RecordCalibration("TT-1");
            // Every file in the device's "saved" folder is removed once the result exists.
            foreach (var file in Directory.GetFiles(Path.Combine(_mc4.Folder, "saved")))
                System.IO.File.Delete(file);

            var item = Assert.Single(_chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id).Items);
            var result = Chain.FromXml<Ci.Result>(_chain.Get<Result>(ClientMethod.GetCalibratorResult, _id, resultId: item.ResultId).ResultXml);

            // All five Transmitter test points are still there, though the saved module data is
            // gone.
            Assert.Equal(5, Assert.Single(result.Repeats).Points.Count);
        }

        /// <summary>
        /// Records gone from the device while a result still links to them (the newer result of a chain, the
        /// instrument of another result) leave those results out; the list and the check still answer.
        /// </summary>
        [Fact]
        public void ResultsWhoseLinkedRecordsAreGoneAreLeftOut()
        {
            _chain.Link(_id, true);
            _chain.Bind(_id);
            _chain.Add(_id, Transmitter());
            _chain.Add(_id, Switch());
            _mc4.RecordCalibration("TT-1");
            // The second TT-1 recording's file is deleted, so the first TT-1 result links to a
            // newer record that is gone.
            System.IO.File.Delete(DeviceFile(_mc4.RecordCalibration("TT-1")));
            // The PS-2 result file is parsed to find the key of the instrument record it links to,
            // and that record is then deleted.
            var switchResult = new PeltaTix.MC4Data.MC4Result(System.IO.File.ReadAllBytes(DeviceFile(_mc4.RecordCalibration("PS-2"))));
            System.IO.File.Delete(DeviceFile(switchResult.LinkNewestInstrument));

            // Both kinds of broken link leave their results out, and the list still answers OK
            // with no items.
            Assert.Empty(_chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, _id).Items);
            _chain.Expect(HttpStatusCode.NotFound, ClientMethod.DoesCalibratorInstrumentWithResultExist, _id, Chain.Dto(Switch()));
        }

        private string DeviceFile(byte[] key)
        {
            // The key becomes lowercase hex without separators; for example the bytes 0x0A 0xFF
            // give "0aff", which is the file name on the device.
            string name = BitConverter.ToString(key).Replace("-", "").ToLowerInvariant();
            // Single needs exactly one file with that name anywhere under "fs".
            return Directory.GetFiles(Path.Combine(_mc4.Folder, "fs"), name, SearchOption.AllDirectories).Single();
        }

        private IOrderedEnumerable<string> Listed()
        {
            // Sorted so it can be compared with the sorted ids that the adds returned.
            return _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, _id).Items.Select(i => i.InstrumentId).OrderBy(i => i);
        }

        private static void Limits(Ci.ProcedureBase procedure)
        {
            // Adjustment limits that the transmitter and the switch both use.
            procedure.ErrorResolution = Ci.ValueResolution.R0p01;
            procedure.AdjustIf = new Ci.Value(0.7);
            procedure.AdjustTo = new Ci.Value(0.3);
            procedure.DoNotAdjustIf = new Ci.Value(0.1);
        }

        private static Ci.InstrumentXmtr Transmitter()
        {
            // Generates a 4–20 mA two-wire input and reads a linear 0–10 V output.
            var instrument = new Ci.InstrumentXmtr
            {
                PositionID = "TT-1",
                DeviceID = "D-1",
                PositionPath = "Area/Line",
                PositionPathSeparator = '/',
                TransferFunction = new Ci.TransferFunctionFixed { Function = Ci.TransferFunctions.Linear },
                Input = new Ci.IOBlockElectrical { IOMethod = Ci.IOBlockBase.IOMethods.Vgen, Unit = new Ci.Unit("mA"), Low = new Ci.Value(4.0), High = new Ci.Value(20.0), LoopSupply = Ci.LoopSupplys.TwoW },
                Output = new Ci.IOBlockElectrical { IOMethod = Ci.IOBlockBase.IOMethods.Read, Unit = new Ci.Unit("V"), Low = new Ci.Value(0.0), High = new Ci.Value(10.0) }
            };
            Limits(instrument.CalibrationProcedure);
            instrument.CalibrationProcedure.ErrorType = Ci.ProcedureBase.ErrorTypes.Percentage;
            instrument.CalibrationProcedure.RejectIfConstant = new Ci.Value(1.0);
            instrument.CalibrationProcedure.RejectIfRelative = new Ci.Value(0.0);
            instrument.CalibrationProcedure.ErrorCalcSide = Ci.ProcedureBase.ErrorCalcSides.Output;
            // Fractions of span: 0, 0.25, 0.5, 0.75 and 1.0 give inputs of 4, 8, 12, 16 and 20 mA.
            foreach (var point in new[] { 0.0, 0.25, 0.5, 0.75, 1.0 })
                instrument.CalibrationProcedure.TestPoints.Add(new Ci.TestPoint(new Ci.Value(point)));
            return instrument;
        }

        private static Ci.InstrumentSwitch Switch()
        {
            // The switch sets at 12 mA and resets at 10 mA on the same 4–20 mA input; tests read
            // the set point back as 12.0.
            var instrument = new Ci.InstrumentSwitch
            {
                PositionID = "PS-2",
                DeviceID = "D-2",
                Input = new Ci.IOBlockElectrical { IOMethod = Ci.IOBlockBase.IOMethods.Vgen, Unit = new Ci.Unit("mA"), Low = new Ci.Value(4.0), High = new Ci.Value(20.0), LoopSupply = Ci.LoopSupplys.TwoW },
                Output = new Ci.IOBlockState { SetPoint = new Ci.Value(12.0), ReSetPoint = new Ci.Value(10.0), SetState = Ci.IOBlockState.States.Closed, ContactType = Ci.ContactTypes.WetRelay, TriggerLevel = 2.5 }
            };
            Limits(instrument.CalibrationProcedure);
            instrument.CalibrationProcedure.RejectIf = new Ci.Value(0.2);
            instrument.CalibrationProcedure.ErrorType = Ci.ProcedureBase.ErrorTypes.Absolute;
            // Three repeats, checked in both directions for set and reset.
            instrument.CalibrationProcedure.TestRepeatCount = 3;
            instrument.CalibrationProcedure.ErrDirecnSet = Ci.ProcedureSwitch.ErrorDirections.BiDirectional;
            instrument.CalibrationProcedure.ErrDirecnReset = Ci.ProcedureSwitch.ErrorDirections.BiDirectional;
            return instrument;
        }
    }
}

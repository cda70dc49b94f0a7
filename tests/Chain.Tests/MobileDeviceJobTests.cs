/*
 * Tests a mobile device driver whose data sit in JSON files in the inspections folder, by sending
 * client requests and then reading those files, or by writing them as the device would. Every test
 * starts with Open, which looks the device up by model, opens communication and returns the id
 * that the later requests use. Instruments go out as Bx.Instrument XML that the driver turns into
 * checklist entries, results and users come back from JSON files, and settings answer a server
 * error. The folder is not cleared between tests, so each test uses its own position ids and looks
 * entries up by them.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Xunit;
using Bx = BxCommonInterface;
using File = System.IO.File;

namespace Chain.Tests
{
    /// <summary>
    /// Instrument, result and user requests through the chain to the SelriVo driver and the
    /// mobile device folder (bmobile/inspections).
    /// </summary>
    [Collection("chain")]
    public class MobileDeviceJobTests
    {
        private const string Model = "SV 10";
        private readonly Chain _chain;

        public MobileDeviceJobTests(Chain chain)
        {
            _chain = chain;
        }

        /// <summary>
        /// Lists the device and opens communication to it, as the server does before its data requests.
        /// </summary>
        private string Open()
        {
            var id = _chain.CalibratorId(Model);
            // The open is expected to answer 200 before any data request is made.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.SetCalibratorCommunication, id, new Communication { Active = true, PlantPathSeparator = "/" });
            return id;
        }

        private string Read(string file)
        {
            // Returns the raw file text, so checks on it depend on how the driver writes JSON, for
            // example with no space after a colon.
            return File.ReadAllText(Path.Combine(_chain.Inspections, file));
        }

        /// <summary>
        /// Writes a file as the device's software does, with the driver's (empty) salt.
        /// </summary>
        private void WriteAsDevice(string file, string items)
        {
            CWSIServer.Program.WriteDeviceFile(Path.Combine(_chain.Inspections, file), string.Empty, items);
        }

        private static Instrument WorkOrder(string positionId)
        {
            // Only the work order definition goes into the XML, while the position path travels in
            // the flat field beside it.
            var definition = new Bx.Instrument { PositionID = positionId, DeviceID = "D-7", FunctionName = "Pressure", PositionName = "Feed pump", PositionWorkorder = "WO-55" };
            var xml = new StringWriter();
            // XmlSerializer names elements after the properties, so the read-back test can look
            // for <PositionWorkorder>.
            new XmlSerializer(typeof(Bx.Instrument)).Serialize(xml, definition);
            return new Instrument { PositionPath = "Plant/Area 1", InstrumentXml = xml.ToString() };
        }

        [Fact]
        public void MobileDeviceIsListedOpenedAndItsInfoRead()
        {
            var id = Open();

            var info = _chain.Get<CalibratorInfo>(ClientMethod.GetCalibratorInfo, id);

            Assert.True(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, id).Active);
            Assert.Equal(new[] { "1001", "2.1" }, new[] { info.SerialNumber, info.SoftwareVersion });
        }

        [Fact]
        public void InstrumentIsSentAsAWorkOrderChecklist()
        {
            var item = _chain.Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, Open(), WorkOrder("PT-101"));

            Assert.Equal("PT-101", item.PositionId);
            Assert.NotNull(item.InstrumentId);
            var json = Read("checklists.json");
            Assert.Contains("\"positionId\":\"PT-101\"", json);
            // The work order from the XML becomes the workOrder field of the checklist entry.
            Assert.Contains("\"workOrder\":\"WO-55\"", json);
        }

        [Fact]
        public void ListedInstrumentIsReadBackAndRemoved()
        {
            var id = Open();
            _chain.Get<InstrumentCollectionItem>(ClientMethod.AddCalibratorInstrument, id, WorkOrder("PT-202"));

            // The lookup filters by position id because other tests may have left entries in the
            // same file.
            var listed = _chain.Get<InstrumentCollection>(ClientMethod.GetCalibratorInstrumentList, id).Items.Single(i => i.PositionId == "PT-202");
            var instrument = _chain.Get<Instrument>(ClientMethod.GetCalibratorInstrument, id, instrumentId: listed.InstrumentId);
            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorInstrument, id, instrumentId: listed.InstrumentId);

            Assert.Equal(listed.InstrumentId, instrument.InstrumentId);
            // The instrument read back carries the work order again in its XML.
            Assert.Contains("<PositionWorkorder>WO-55</PositionWorkorder>", instrument.InstrumentXml);
            // The delete removes the entry from checklists.json itself, not only from the listing.
            Assert.DoesNotContain("PT-202", Read("checklists.json"));
        }

        [Fact]
        public void ResultsTheDeviceWroteAreListedAndRead()
        {
            // The checklist id is the path, position, device and function joined with '|', and the
            // result below points to it through checklistId.
            const string checklist = "Plant/Area 9|PT-909|D-9|Level";
            var id = Open();
            WriteAsDevice("checklists.json",
                "{ \"id\": \"" + checklist + "\", \"positionId\": \"PT-909\", \"deviceId\": \"D-9\", \"functionName\": \"Level\", \"positionPath\": \"Plant/Area 9\", \"status\": \"WO_DONE\" }");
            WriteAsDevice("results.json",
                "{ \"id\": \"R-1\", \"checklistId\": \"" + checklist + "\", \"testerId\": \"T-1\", \"status\": \"CHECK_FAILED\", \"note\": \"Leak\", \"date\": 1700000000 }");

            var listed = _chain.Get<ResultCollection>(ClientMethod.GetCalibratorResultList, id).Items.Single();
            var result = _chain.Get<Result>(ClientMethod.GetCalibratorResult, id, resultId: listed.ResultId);

            Assert.Equal(listed.ResultId, result.ResultId);
            // The result's instrument comes from the checklist that its checklistId names.
            Assert.Equal("PT-909", result.Instrument.PositionId);
            var data = (Bx.Result)new XmlSerializer(typeof(Bx.Result)).Deserialize(new StringReader(result.ResultXml));
            // The result XML holds one repeat of checklist type, in which CHECK_FAILED becomes
            // Failed and the note is kept.
            var repeat = Assert.IsType<Bx.CheckListRepeat>(Assert.Single(data.Repeats));
            Assert.Equal(Bx.CheckStatuses.Failed, repeat.Status);
            Assert.Equal("Leak", repeat.Note);
        }

        [Fact]
        public void AddedUsersAreListedAfterAReopenAndKeptByTheNextAdd()
        {
            var id = Open();
            _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorUser, id, new User { UserId = "T-7", Name = "Ann" });
            _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorUser, id, new User { UserId = "T-9", Name = "Cid" });
            // Closing and reopening between the adds and the listing shows that the users persist
            // past a reopen.
            _chain.Link(id, false);
            _chain.Link(id, true);

            // The list is read before the third add, and only the first two users are checked in
            // it.
            var listed = _chain.Get<UserCollection>(ClientMethod.GetCalibratorUserList, id).Items;
            _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorUser, id, new User { UserId = "T-10", Name = "Dan" });

            Assert.Contains(listed, u => u.UserId == "T-7" && u.Name == "Ann");
            Assert.Contains(listed, u => u.UserId == "T-9" && u.Name == "Cid");
            var json = Read("testers.json");
            // testers.json must hold all three names, which shows the third add kept the two
            // before it.
            Assert.All(new[] { "Ann", "Cid", "Dan" }, name => Assert.Contains("\"name\":\"" + name + "\"", json));
        }

        [Fact]
        public void SettingsAnswerAnErrorForTheDeviceClockIsOutOfReach()
        {
            var id = Open();

            // Both reading and setting the clock answer 500, because the device clock cannot be
            // reached.
            _chain.Expect(HttpStatusCode.InternalServerError, ClientMethod.GetCalibratorSettings, id);
            _chain.Expect(HttpStatusCode.InternalServerError, ClientMethod.UpdateCalibratorSettings, id, new Settings { DateAndTime = new TimeStamp { Year = 2026, Month = 3, Day = 4, Hour = 5, Minute = 6, Second = 7 } });
        }

        [Fact]
        public void UserListUpdateRenamesAndDeleteRemoves()
        {
            var id = Open();
            _chain.Expect(HttpStatusCode.OK, ClientMethod.AddCalibratorUser, id, new User { UserId = "T-8", Name = "Bob" });

            var users = new UserCollection();
            users.Items.Add(new User { UserId = "T-8", Name = "Robert" });
            // An update listing T-8 under a new name renames that user.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.UpdateCalibratorUserList, id, users);
            Assert.Equal("Robert", _chain.Get<User>(ClientMethod.GetCalibratorUser, id, userId: "T-8").Name);

            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorUser, id, userId: "T-8");
            // DoesNotContain leaves room for users that other tests added.
            Assert.DoesNotContain(_chain.Get<UserCollection>(ClientMethod.GetCalibratorUserList, id).Items, u => u.UserId == "T-8");
        }
    }
}

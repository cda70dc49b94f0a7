/*
 * Runs the driver's jobs against the temporary devices folder that `DeviceFolder` builds for each
 * test. The driver is loaded by assembly and class name, then opened on the single listed device
 * and cast to the job interface each test uses. Tests drive it through listing, connection,
 * checklist download and removal, result upload and removal, and the testers file. They inspect
 * the JSON files the driver writes. xUnit builds a new instance for each test, so every test gets
 * a fresh folder and `Dispose` deletes it.
 */
using BxCommonInterface;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SelriVo.Tests
{
    public class DriverJobTests : System.IDisposable
    {
        /// <summary>
        /// Checklist id the driver is expected to derive from `PumpInstrument`: the position path
        /// with "/" separators, then position, device and function, joined by "|".
        /// </summary>
        private const string ChecklistId = "Plant/Area 1|PT-101|D-7|Pressure";
        private readonly DeviceFolder _folder = new DeviceFolder();

        public void Dispose()
        {
            _folder.Dispose();
        }

        /// <summary>
        /// The path uses backslashes with a matching separator. Tests expect the checklist id to
        /// use "/" while the instrument handed back keeps "Plant\Area 1".
        /// </summary>
        private static Instrument PumpInstrument()
        {
            return new Instrument
            {
                PositionID = "PT-101", DeviceID = "D-7", FunctionName = "Pressure", PositionName = "Feed pump",
                PositionPath = @"Plant\Area 1", PositionPathSeparator = '\\', PositionWorkorder = "WO-55"
            };
        }

        [Fact]
        public void ListDevicesOnLine_lists_the_device_folder_with_its_identity()
        {
            var driver = DeviceFolder.CreateDriver();

            var item = Assert.Single(driver.ListDevicesOnLine());

            // The device's communication id is its folder path, and model and serial come from its
            // `device.txt`.
            Assert.Equal(_folder.Device, item.CommunicationID);
            Assert.Equal("SV 10", item.CalModel);
            Assert.Equal("1001", item.CalSerialNumber);
            Assert.Equal("BxDriverSelriVo.dll", Path.GetFileName(item.DriverPath));
        }

        [Fact]
        public void Open_connects_until_the_device_is_unplugged_or_closed()
        {
            var calibrator = (ICalibrator)_folder.OpenDriver();
            Assert.True(calibrator.IsConnected());

            var info = calibrator.GetCalibratorInfo();
            Assert.Equal(new[] { "SV 10", "1001", "2.1" }, new[] { info.Model, info.SerialNumber, info.SoftwareVersion });

            // Renaming the folder acts as unplugging: `IsConnected` must turn false without
            // `Close`.
            Directory.Move(_folder.Device, _folder.Device + "-unplugged");
            Assert.False(calibrator.IsConnected());

            calibrator.Close();
            // After `Close`, reads throw `CommunicationException`.
            Assert.Throws<CommunicationException>(() => calibrator.GetCalibratorInfo());
        }

        [Fact]
        public void DownloadInstrument_writes_a_work_order_that_a_later_session_finds_and_removes()
        {
            var download = (ICalibratorDownload)_folder.OpenDriver();

            download.DownloadInstrument(PumpInstrument(), out var sent);

            var json = _folder.Read("checklists.json");
            Assert.Contains("\"id\":\"" + ChecklistId + "\"", json);
            Assert.Contains("\"workOrder\":\"WO-55\"", json);
            // The driver writes compact JSON, which is the form `AssertChecksum`'s pattern
            // matches, and it keeps the salted checksum valid.
            DeviceFolder.AssertChecksum(json);
            // The temporary `tmp_checklists.json` used while writing must not be left behind.
            Assert.False(File.Exists(Path.Combine(_folder.Inspections, "tmp_checklists.json")));
            Assert.Equal(@"Plant\Area 1", sent.PositionPath);

            // A second opened driver has to find the checklist from the file alone, with the same
            // key as the download returned.
            var later = (ICalibratorDownload)_folder.OpenDriver();
            var found = later.IfInstrumentExistsInCalibrator(PumpInstrument(), out var listed);
            Assert.Equal("WO-55", found.PositionWorkorder);
            Assert.Equal(sent.Key, listed.Key);
            // No results exist yet for this checklist.
            Assert.False(later.InstrumentHasResults(PumpInstrument()));

            later.RemoveInstrument(listed);

            Assert.DoesNotContain("PT-101", _folder.Read("checklists.json"));
            Assert.Null(later.IfInstrumentExistsInCalibrator(PumpInstrument(), out _));
        }

        [Fact]
        public void Results_the_device_wrote_are_listed_uploaded_and_removed()
        {
            // The device writes the path with "/" and indented JSON. The checklist status is
            // `WO_DONE`.
            _folder.WriteAsDevice("checklists.json",
                "{ \"id\": \"" + ChecklistId + "\", \"positionId\": \"PT-101\", \"deviceId\": \"D-7\", \"functionName\": \"Pressure\", \"positionPath\": \"Plant/Area 1\", \"status\": \"WO_DONE\" }");
            // Two results point to the same checklist. The date is read as seconds since the Unix
            // epoch, and the second result has no date but carries a note.
            _folder.WriteAsDevice("results.json",
                "{ \"id\": \"R-1\", \"checklistId\": \"" + ChecklistId + "\", \"testerId\": \"T-1\", \"status\": \"CHECK_PASSED\", \"date\": 1700000000 },\n" +
                "    { \"id\": \"R-2\", \"checklistId\": \"" + ChecklistId + "\", \"testerId\": \"T-1\", \"status\": \"CHECK_FAILED\", \"note\": \"Leak\" }");
            var upload = (ICalibratorUpload)_folder.OpenDriver();

            // Both results collapse into one list item for the checklist. The path is converted to
            // the requested backslash separator, and the key is the checklist id in UTF-8.
            var item = Assert.Single(upload.GetResultsList('\\'));
            Assert.Equal(2, item.AsFoundCount);
            Assert.Equal(@"Plant\Area 1", item.PositionPath);
            Assert.Equal(ChecklistId, Encoding.UTF8.GetString(item.Key));

            var result = upload.UploadResult(item, '\\');
            Assert.Equal("PT-101", result.Instrument.PositionID);
            var repeats = result.Repeats.Cast<CheckListRepeat>().ToList();
            // `CHECK_PASSED` maps to `Passed` and `CHECK_FAILED` to `Failed`, in file order. The
            // tester id becomes `CalibratedBy`.
            Assert.Equal(new[] { CheckStatuses.Passed, CheckStatuses.Failed }, repeats.Select(r => r.Status).ToArray());
            Assert.Equal(new System.DateTime(2023, 11, 14, 22, 13, 20), repeats[0].CalibrationDate);
            Assert.Equal(new[] { "T-1", "Leak" }, new[] { repeats[0].CalibratedBy, repeats[1].Note });

            // Removing the result rewrites `results.json` without those entries and with a fresh
            // checksum. The checklist stays in `checklists.json`.
            upload.RemoveResult(item, false);

            var results = _folder.Read("results.json");
            Assert.DoesNotContain("R-1", results);
            DeviceFolder.AssertChecksum(results);
            Assert.Contains("PT-101", _folder.Read("checklists.json"));
        }

        [Fact]
        public void Users_are_written_to_the_testers_file()
        {
            var users = (IUsers)_folder.OpenDriver();

            // The update adds two testers and the removal matches by `Id` alone. Both the driver's
            // list and `testers.json` must then hold only "T-2".
            users.UpdateUserList(new[] { new User { Id = "T-1", Name = "Ann" }, new User { Id = "T-2", Name = "Bob" } });
            users.RemoveUser(new User { Id = "T-1" });

            Assert.Equal(new[] { "T-2" }, users.GetUserList().Select(u => u.Id));
            var json = _folder.Read("testers.json");
            Assert.Contains("\"name\":\"Bob\"", json);
            Assert.DoesNotContain("Ann", json);
            DeviceFolder.AssertChecksum(json);
        }
    }
}

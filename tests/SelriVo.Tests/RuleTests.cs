/*
 * Tests for checksum and encryption handling, run against a temporary device folder. One test
 * checks where a checksum is written into indented JSON. One edits a written file and expects the
 * driver to fail on the checksum until the check is turned off. One writes with encryption on and
 * reads the instrument back. Each test gets its own DeviceFolder, which Dispose releases
 * afterwards.
 */
using BxCommonInterface;
using SelriVo.Internal.Handlers;
using System.Linq;
using Xunit;
using Settings = SelriVo.Internal.Constants.Settings;

namespace SelriVo.Tests
{
    public class RuleTests : System.IDisposable
    {
        /// <summary>
        /// PT-9 is the position the tamper test later rewrites to PT-8.
        /// </summary>
        private const string Checklist = "{ \"id\": \"C-1\", \"positionId\": \"PT-9\" }";
        private readonly DeviceFolder _folder = new DeviceFolder();

        public void Dispose()
        {
            _folder.Dispose();
        }

        [Fact]
        public void Checksum_of_indented_json_keeps_the_space_after_the_colon()
        {
            var security = new SecurityHandler();
            const string indented = "{\n  \"items\": [],\n  \"checksum\": \"\"\n}";

            var withChecksum = security.GenerateAndAddChecksum(indented);

            // The expected text is the input with only the empty checksum value filled in, so the
            // key, colon and space stay exactly as indented.
            Assert.Equal(indented.Replace("\"checksum\": \"\"", "\"checksum\": \"" + DeviceFolder.Checksum(indented) + "\""), withChecksum);
            // The checksum is computed over the text with the empty value, and that is the value
            // VerifyChecksum accepts for the filled text.
            Assert.True(security.VerifyChecksum(withChecksum, DeviceFolder.Checksum(indented)));
        }

        [Fact]
        public void A_changed_device_file_fails_the_checksum_unless_the_check_is_off()
        {
            _folder.WriteAsDevice("checklists.json", Checklist);
            var path = System.IO.Path.Combine(_folder.Inspections, "checklists.json");
            // The file is changed after it was written, so its content no longer matches its
            // stored checksum.
            System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(path).Replace("PT-9", "PT-8"));

            var error = Assert.Throws<CommunicationException>(() => _folder.OpenDriver());
            Assert.Equal(ComStatus.ChecksumFail, error.Status);

            // With the check off, the same changed file opens and yields the edited position.
            Settings.Checksum = false;
            var instrument = ((ICalibratorDownload)_folder.OpenDriver()).GetInstrumentList().Single();
            Assert.Equal("PT-8", instrument.PositionID);
        }

        [Fact]
        public void With_encryption_on_the_device_file_holds_only_the_ciphertext()
        {
            Settings.Encryption = true;
            var instrument = new Instrument { PositionID = "PT-101", DeviceID = "D-7", PositionPath = "Plant", PositionPathSeparator = '/' };
            ((ICalibratorDownload)_folder.OpenDriver()).DownloadInstrument(instrument, out _);

            var json = _folder.Read("checklists.json");
            // The file starts with a "data" string field, and the plain position ID appears
            // nowhere in it.
            Assert.StartsWith("{\"data\":\"", json);
            Assert.DoesNotContain("PT-101", json);

            // A fresh driver reads the encrypted file and still finds the instrument by its
            // position.
            var found = ((ICalibratorDownload)_folder.OpenDriver()).IfInstrumentExistsInCalibrator(instrument, out _);
            Assert.Equal("PT-101", found.PositionID);
        }
    }
}

/*
 * Drives a handheld calibrator through the chain with client requests and checks the replies
 * against files the tests write into, or read from, the handheld's folder. Each test gets the
 * shared Chain through its constructor and looks the device up by model to get its calibrator id.
 * It then sends one request or a short sequence and checks status codes, reply fields or the
 * folder contents. There is no teardown, so files created here stay in the folder, and the
 * reservation test releases what it reserves.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Xunit;
using File = Vellelia.CWSI.Domain.ClientApi.Entities.File;

namespace Chain.Tests
{
    /// <summary>
    /// Client and calibrator requests through the chain to the PPC driver and the handheld folder.
    /// </summary>
    [Collection("chain")]
    public class HandheldJobTests
    {
        private const string Model = "Field PC";
        private readonly Chain _chain;

        public HandheldJobTests(Chain chain)
        {
            _chain = chain;
        }

        [Fact]
        public void ClientInfoNamesTheApiVersions()
        {
            var info = _chain.Get<ClientInfo>(ClientMethod.GetClientInfo);

            // Assert.Equal compares the arrays element by element, so each list must hold exactly
            // this one entry and an extra version fails the test.
            Assert.Equal(new[] { "1" }, info.Api);
            Assert.Equal(new[] { "2.0" }, info.Dto);
            Assert.Equal(new[] { "1.6.204.0" }, info.CommonInterface);
        }

        [Fact]
        public void HandheldIsListedUnderOneIdAcrossListings()
        {
            var first = _chain.Get<CalibratorInfoCollection>(ClientMethod.GetCalibratorInfoList);
            var item = first.Items.Find(i => i.Model == Model);

            Assert.Equal("CMXPPC", item.CalibratorFamily);
            Assert.Equal("PPC-0042", item.SerialNumber);
            Assert.True(item.Interfaces.Files);
            // The id from this listing must equal the one the helper returns for the same model,
            // so the handheld keeps one id across separate listings.
            Assert.Equal(item.CalibratorId, _chain.CalibratorId(Model));
        }

        [Fact]
        public void CalibratorInfoComesFromTheHandheld()
        {
            var info = _chain.Get<CalibratorInfo>(ClientMethod.GetCalibratorInfo, _chain.CalibratorId(Model));

            Assert.Equal("Acme", info.Manufacturer);
            Assert.Equal("5.2.21234", info.SoftwareVersion);
        }

        [Fact]
        public void UnknownCalibratorIsNotFound()
        {
            // An id that no listed device has must give 404 rather than a generic error.
            _chain.Expect(HttpStatusCode.NotFound, ClientMethod.GetCalibratorInfo, "no-such-calibrator");
        }

        [Fact]
        public void ReserveKeepsOtherConsumersOutUntilRelease()
        {
            var id = _chain.CalibratorId(Model);

            // Order matters: the default consumer reserves first, then the second consumer is
            // refused both a reserve and a file list, and the listing shows the device as
            // reserved.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.ReserveCalibrator, id);
            _chain.Expect(HttpStatusCode.BadRequest, ClientMethod.ReserveCalibrator, id, consumer: Chain.ConsumerB);
            _chain.Expect(HttpStatusCode.BadRequest, ClientMethod.GetCalibratorFileList, id, consumer: Chain.ConsumerB);
            Assert.True(_chain.Get<CalibratorInfoCollection>(ClientMethod.GetCalibratorInfoList).Items.Find(i => i.CalibratorId == id).Reserved);
            // After the release the second consumer can reserve, and it releases at the end so
            // later tests in the collection find the device unreserved.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.ReleaseCalibrator, id);
            _chain.Expect(HttpStatusCode.OK, ClientMethod.ReserveCalibrator, id, consumer: Chain.ConsumerB);
            _chain.Expect(HttpStatusCode.OK, ClientMethod.ReleaseCalibrator, id, consumer: Chain.ConsumerB);
        }

        [Fact]
        public void CommunicationOpensAndCloses()
        {
            var id = _chain.CalibratorId(Model);

            // Each change is checked by reading it back, and the last step leaves communication
            // closed for the other tests.
            _chain.Expect(HttpStatusCode.OK, ClientMethod.SetCalibratorCommunication, id, new Communication { Active = true, PlantPathSeparator = "/" });
            Assert.True(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, id).Active);
            _chain.Expect(HttpStatusCode.OK, ClientMethod.SetCalibratorCommunication, id, new Communication { Active = false, PlantPathSeparator = "/" });
            Assert.False(_chain.Get<Communication>(ClientMethod.GetCalibratorCommunication, id).Active);
        }

        [Fact]
        public void FileListNamesTheFilesOfTheDataFolder()
        {
            // The file is written straight into the folder the driver lists, and the listed file
            // id is the plain file name.
            System.IO.File.WriteAllText(Path.Combine(_chain.HandheldFiles, "listed.txt"), "x");

            var list = _chain.Get<FileCollection>(ClientMethod.GetCalibratorFileList, _chain.CalibratorId(Model));

            Assert.Contains(list.Items, f => f.FileId == "listed.txt");
        }

        [Fact]
        public void FileGetSendsGzippedBase64Content()
        {
            var content = Encoding.UTF8.GetBytes("route 7, tag PT-101");
            System.IO.File.WriteAllBytes(Path.Combine(_chain.HandheldFiles, "route.txt"), content);

            var file = _chain.Get<File>(ClientMethod.GetCalibratorFile, _chain.CalibratorId(Model), fileId: "route.txt");

            Assert.Equal("route.txt", file.FileId);
            // The reply carries the content gzip-compressed and then Base64-encoded, so it is
            // undone in reverse order: Base64 decode, then decompress.
            using (var input = new GZipStream(new MemoryStream(Convert.FromBase64String(file.Data)), CompressionMode.Decompress))
            {
                Assert.Equal("route 7, tag PT-101", new StreamReader(input).ReadToEnd());
            }
        }

        [Fact]
        public void FileAddStoresTheUnpackedContentOnTheHandheld()
        {
            var packed = new MemoryStream();
            // The using block must close the GZipStream before ToArray, or the gzip trailer is not
            // yet written; ToArray still works on the closed MemoryStream.
            using (var gzip = new GZipStream(packed, CompressionMode.Compress))
            {
                // 14 is the UTF-8 byte count of this ASCII text; changing the text without
                // changing the count truncates the content or throws.
                gzip.Write(Encoding.UTF8.GetBytes("new work order"), 0, 14);
            }

            var added = _chain.Get<FileCollectionItem>(ClientMethod.AddCalibratorFile, _chain.CalibratorId(Model),
                new File { FileId = "added.txt", Data = Convert.ToBase64String(packed.ToArray()) });

            Assert.Equal("added.txt", added.FileId);
            // The driver unpacks the request data, so the file on the handheld holds the plain
            // text.
            Assert.Equal("new work order", System.IO.File.ReadAllText(Path.Combine(_chain.HandheldFiles, "added.txt")));
        }

        [Fact]
        public void FileDeleteRemovesTheFileFromTheHandheld()
        {
            var path = Path.Combine(_chain.HandheldFiles, "old.txt");
            System.IO.File.WriteAllText(path, "x");

            _chain.Expect(HttpStatusCode.OK, ClientMethod.DeleteCalibratorFile, _chain.CalibratorId(Model), fileId: "old.txt");

            // The file must be gone from the folder itself, not merely from the listing.
            Assert.False(System.IO.File.Exists(path));
        }
    }
}

using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Vellelia.CWSI.Client.Common;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Xunit;
using File = Vellelia.CWSI.Domain.ClientApi.Entities.File;

namespace CommonInterface.Tests
{
    /// <summary>
    /// A folder plays the handheld (OpenNETCF stand-in); its files live in Application Data/CMX.
    /// </summary>
    public sealed class Handheld : IDisposable
    {
        public const string DeviceFolderVariable = "RAPI_DEVICE_FOLDER";

        public Handheld()
        {
            Folder = Path.Combine(Path.GetTempPath(), "handheld-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "HKLM"));
            Directory.CreateDirectory(FilesFolder);
            System.IO.File.WriteAllText(Path.Combine(Folder, "HKLM", "Ident.txt"), "Manufacturer=Acme\nModelName=Field PC\nName=PPC-0042\n");
            System.IO.File.WriteAllText(Path.Combine(Folder, "osversion.txt"), "5.2.21234");
            Environment.SetEnvironmentVariable(DeviceFolderVariable, Folder);
            Controller = new CWSIClientController(CommonInterfaceFactory.HandlerInstance);
        }

        public string Folder { get; }

        public string FilesFolder => Path.Combine(Folder, "Application Data", "CMX");

        public CWSIClientController Controller { get; }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    public class HandheldJobTests : IClassFixture<Handheld>
    {
        private static readonly Guid Consumer = Guid.NewGuid();
        private readonly Handheld _handheld;
        private readonly CWSIClientController _controller;

        public HandheldJobTests(Handheld handheld)
        {
            _handheld = handheld;
            _controller = handheld.Controller;
        }

        private string CalibratorId()
        {
            var list = _controller.GetCalibratorInfoList(Consumer);
            Assert.Equal(HttpStatusCode.OK, list.Status.Code);
            return list.DtoResult.Items.Single().CalibratorId;
        }

        private static byte[] Gzip(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        private static byte[] Gunzip(byte[] data)
        {
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        [Fact]
        public void ClientInfoNamesTheApiVersions()
        {
            var info = _controller.GetClientInfo(Consumer);

            Assert.Equal(HttpStatusCode.OK, info.Status.Code);
            Assert.Equal(new[] { "1" }, info.DtoResult.Api);
            Assert.Equal(new[] { "2.0" }, info.DtoResult.Dto);
            Assert.Equal(new[] { "1.6.204.0" }, info.DtoResult.CommonInterface);
            Assert.Empty(info.DtoResult.SerialDevices);
        }

        [Fact]
        public void CalibratorListShowsTheHandheldUnderOneIdAcrossListings()
        {
            var first = _controller.GetCalibratorInfoList(Consumer);
            var second = _controller.GetCalibratorInfoList(Consumer);

            Assert.Equal(HttpStatusCode.OK, first.Status.Code);
            var item = first.DtoResult.Items.Single();
            Assert.Equal("CMXPPC", item.CalibratorFamily);
            Assert.Equal("Acme", item.Manufacturer);
            Assert.Equal("Field PC", item.Model);
            Assert.Equal("PPC-0042", item.SerialNumber);
            Assert.True(item.Interfaces.Files);
            Assert.False(item.Interfaces.Instruments);
            Assert.Equal(item.CalibratorId, second.DtoResult.Items.Single().CalibratorId);
        }

        [Fact]
        public void ReserveKeepsOtherConsumersOutUntilRelease()
        {
            var id = CalibratorId();
            var other = Guid.NewGuid();

            Assert.Equal(HttpStatusCode.OK, _controller.ReserveCalibrator(id, Consumer).Status.Code);
            Assert.True(_controller.GetCalibratorInfoList(other).DtoResult.Items.Single().Reserved);
            Assert.Equal(HttpStatusCode.BadRequest, _controller.ReserveCalibrator(id, other).Status.Code);
            Assert.Equal(HttpStatusCode.BadRequest, _controller.GetCalibratorFileList(id, other).Status.Code);

            Assert.Equal(HttpStatusCode.OK, _controller.ReleaseCalibrator(id, Consumer).Status.Code);
            Assert.Equal(HttpStatusCode.OK, _controller.ReserveCalibrator(id, other).Status.Code);
            _controller.ReleaseCalibrator(id, other);
        }

        [Fact]
        public void CommunicationOpensAndCloses()
        {
            var id = CalibratorId();

            Assert.Equal(HttpStatusCode.OK, _controller.SetCalibratorCommunication(new Communication { Active = true, PlantPathSeparator = "/" }, id, Consumer).Status.Code);
            var state = _controller.GetCalibratorCommunication(id, Consumer).DtoResult;
            Assert.True(state.Active);
            Assert.Equal("/", state.PlantPathSeparator);

            Assert.Equal(HttpStatusCode.OK, _controller.SetCalibratorCommunication(new Communication { Active = false, PlantPathSeparator = "/" }, id, Consumer).Status.Code);
            Assert.False(_controller.GetCalibratorCommunication(id, Consumer).DtoResult.Active);
        }

        [Fact]
        public void CalibratorInfoComesFromTheHandheld()
        {
            var info = _controller.GetCalibratorInfo(CalibratorId(), Consumer);

            Assert.Equal(HttpStatusCode.OK, info.Status.Code);
            Assert.Equal("Acme", info.DtoResult.Manufacturer);
            Assert.Equal("Field PC", info.DtoResult.Model);
            Assert.Equal("PPC-0042", info.DtoResult.SerialNumber);
            Assert.Equal("5.2.21234", info.DtoResult.SoftwareVersion);
        }

        [Fact]
        public void FileListNamesTheFilesOfTheDataFolder()
        {
            System.IO.File.WriteAllText(Path.Combine(_handheld.FilesFolder, "listed.txt"), "x");

            var list = _controller.GetCalibratorFileList(CalibratorId(), Consumer);

            Assert.Equal(HttpStatusCode.OK, list.Status.Code);
            Assert.Contains(list.DtoResult.Items, f => f.FileId == "listed.txt");
        }

        [Fact]
        public void FileGetSendsGzippedBase64Content()
        {
            var content = Encoding.UTF8.GetBytes("route 7, tag PT-101");
            System.IO.File.WriteAllBytes(Path.Combine(_handheld.FilesFolder, "route.txt"), content);

            var file = _controller.GetCalibratorFile(CalibratorId(), "route.txt", Consumer);

            Assert.Equal(HttpStatusCode.OK, file.Status.Code);
            Assert.Equal("route.txt", file.DtoResult.FileId);
            Assert.Equal(content, Gunzip(Convert.FromBase64String(file.DtoResult.Data)));
        }

        [Fact]
        public void FileAddStoresTheUnpackedContentOnTheHandheld()
        {
            var content = Encoding.UTF8.GetBytes("new work order");

            var added = _controller.AddCalibratorFile(new File { FileId = "added.txt", Data = Convert.ToBase64String(Gzip(content)) }, CalibratorId(), Consumer);

            Assert.Equal(HttpStatusCode.OK, added.Status.Code);
            Assert.Equal("added.txt", added.DtoResult.FileId);
            Assert.Equal(content, System.IO.File.ReadAllBytes(Path.Combine(_handheld.FilesFolder, "added.txt")));
        }

        [Fact]
        public void FileDeleteRemovesTheFileFromTheHandheld()
        {
            var path = Path.Combine(_handheld.FilesFolder, "old.txt");
            System.IO.File.WriteAllText(path, "x");

            Assert.Equal(HttpStatusCode.OK, _controller.DeleteCalibratorFile(CalibratorId(), "old.txt", Consumer).Status.Code);
            Assert.False(System.IO.File.Exists(path));
        }

        [Fact]
        public void RequestsTheControllerRefuses()
        {
            var id = CalibratorId();

            Assert.Equal(HttpStatusCode.NotFound, _controller.GetCalibratorInfo("no-such-calibrator", Consumer).Status.Code);
            Assert.Equal(HttpStatusCode.MethodNotAllowed, _controller.GetCalibratorInstrumentList(id, Consumer).Status.Code);
            Assert.Equal(HttpStatusCode.BadRequest, _controller.AddCalibratorFile(null, id, Consumer).Status.Code);
            Assert.Equal(HttpStatusCode.NotImplemented, _controller.SetApiVersion(new ApiVersionInfo(), Consumer).Status.Code);
        }

        [Fact]
        public void DriverErrorsBecomeHttpStatuses()
        {
            var id = CalibratorId();

            // A missing file fails the transfer: a failure on this side.
            var missing = _controller.GetCalibratorFile(id, "missing.txt", Consumer);
            Assert.Equal(HttpStatusCode.InternalServerError, missing.Status.Code);

            // Handheld gone while connected: closing reports it as not found.
            _controller.SetCalibratorCommunication(new Communication { Active = true }, id, Consumer);
            Environment.SetEnvironmentVariable(Handheld.DeviceFolderVariable, _handheld.Folder + "-unplugged");
            try
            {
                Assert.Equal(HttpStatusCode.NotFound, _controller.SetCalibratorCommunication(new Communication { Active = false }, id, Consumer).Status.Code);
            }
            finally
            {
                Environment.SetEnvironmentVariable(Handheld.DeviceFolderVariable, _handheld.Folder);
            }
            Assert.Equal(HttpStatusCode.OK, _controller.SetCalibratorCommunication(new Communication { Active = false }, id, Consumer).Status.Code);
        }
    }
}

/*
 * A temporary folder stands in for a handheld device, found through an environment variable, and a
 * client controller is built over it; the tests check which HTTP status codes the controller
 * returns for refused requests and for failures in the device layer. xUnit builds one Handheld for
 * the whole test class, so every test shares the folder, the controller and one consumer id, and
 * Dispose removes the folder afterwards. Tests that break the device restore it in finally blocks
 * so that later tests still see a working device.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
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

        /// <summary>
        /// Lays out the device before the controller is created: identity and OS version files, an
        /// HKLM folder and the CMX data folder.
        /// </summary>
        public Handheld()
        {
            Folder = Path.Combine(Path.GetTempPath(), "handheld-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "HKLM"));
            Directory.CreateDirectory(FilesFolder);
            System.IO.File.WriteAllText(Path.Combine(Folder, "HKLM", "Ident.txt"), "Manufacturer=Acme\nModelName=Field PC\nName=PPC-0042\n");
            System.IO.File.WriteAllText(Path.Combine(Folder, "osversion.txt"), "5.2.21234");
            // The variable is process-wide, so every test in this class sees this folder until it
            // is changed.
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
        /// <summary>
        /// One id for all tests, so each request comes from the same consumer.
        /// </summary>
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
            // Single throws unless exactly one calibrator is listed, which is the one this folder
            // provides.
            return list.DtoResult.Items.Single().CalibratorId;
        }

        [Fact]
        public void RequestsTheControllerRefuses()
        {
            var id = CalibratorId();

            Assert.Equal(HttpStatusCode.MethodNotAllowed, _controller.GetCalibratorInstrumentList(id, Consumer).Status.Code);
            Assert.Equal(HttpStatusCode.BadRequest, _controller.AddCalibratorFile(null, id, Consumer).Status.Code);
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
            // Points at a folder that does not exist while communication is open.
            Environment.SetEnvironmentVariable(Handheld.DeviceFolderVariable, _handheld.Folder + "-unplugged");
            try
            {
                Assert.Equal(HttpStatusCode.NotFound, _controller.SetCalibratorCommunication(new Communication { Active = false }, id, Consumer).Status.Code);
            }
            finally
            {
                // Restored even when the assertion fails, so later tests still reach the real
                // folder.
                Environment.SetEnvironmentVariable(Handheld.DeviceFolderVariable, _handheld.Folder);
            }
            // With the folder back, the same close request returns OK.
            Assert.Equal(HttpStatusCode.OK, _controller.SetCalibratorCommunication(new Communication { Active = false }, id, Consumer).Status.Code);

            // A data folder that cannot be made fails an add, and communication still closes after it.
            string dataRoot = Path.GetDirectoryName(_handheld.FilesFolder);
            _controller.SetCalibratorCommunication(new Communication { Active = true }, id, Consumer);
            // Moves the Application Data folder aside and puts a plain file at its path, so the
            // CMX folder under it cannot be created.
            Directory.Move(dataRoot, dataRoot + "-moved");
            System.IO.File.WriteAllText(dataRoot, "");
            try
            {
                var packed = new MemoryStream();
                // Disposing the empty GZipStream writes a complete compressed stream of no data
                // into packed, so the payload decodes and the add fails only on the folder.
                new GZipStream(packed, CompressionMode.Compress).Dispose();
                var file = new File { FileId = "added.txt", Data = Convert.ToBase64String(packed.ToArray()) };
                Assert.Equal(HttpStatusCode.InternalServerError, _controller.AddCalibratorFile(file, id, Consumer).Status.Code);
                _controller.SetCalibratorCommunication(new Communication { Active = false }, id, Consumer);
                Assert.False(_controller.GetCalibratorCommunication(id, Consumer).DtoResult.Active);
            }
            finally
            {
                System.IO.File.Delete(dataRoot);
                // Deletes the blocking file first, because the folder cannot be moved back while a
                // file holds its name.
                Directory.Move(dataRoot + "-moved", dataRoot);
            }
        }
    }
}

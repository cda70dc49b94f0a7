/*
 * Connects the client API's file operations to the calibrator's file store. File content goes out
 * GZip-compressed and Base64-encoded, and comes in the same way, so the driver always handles raw
 * bytes. Every operation goes through TryExecute, which hands back the response through an out
 * parameter.
 */
using System;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using BxCommonInterface;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class FilesRepository : CalibratorConnection, IFilesRepository
    {
        private readonly IFiles _files;

        public FilesRepository(IFiles files, ICalibrator calibrator)
            : base(calibrator)
        {
            _files = Check.NotNull(files, "files");
        }

        public ICWSIResponse<FileCollection> GetFiles()
        {
            ICWSIResponse<FileCollection> response;
            // Each name from GetFileList becomes one item, and its FileId is the driver's file
            // name.
            TryExecute(() =>
                           {
                               var files = _files.GetFileList();
                               var fileCollection = new FileCollection();
                               foreach (var file in files)
                               {
                                   fileCollection.Items.Add(new FileCollectionItem { FileId = file });
                               }
                               return fileCollection;
                           }, out response);
            return response;
        }

        public ICWSIResponse<File> GetFileById(string fileId)
        {
            ICWSIResponse<File> response;
            TryExecute(() =>
                        {
                            var bytes = _files.GetFileData(fileId);
                            // Encodes in two steps: the bytes are compressed first, then
                            // Base64-encoded. For example, raw bytes become GZip bytes, which
                            // become an ASCII string in Data.
                            return new File { Data = Convert.ToBase64String(GZip.Compress(bytes)), FileId = fileId };
                        }, out response);
            return response;
        }

        public ICWSIResponse<FileCollectionItem> AddFile(File file)
        {
            ICWSIResponse<FileCollectionItem> response;
            TryExecute(() =>
                        {
                            // Decodes in the reverse order of GetFileById: Base64-decode first,
                            // then decompress. Data must therefore be Base64 of GZip content, or
                            // the conversion fails inside TryExecute.
                            _files.SetFileData(file.FileId, GZip.DeCompress(Convert.FromBase64String(file.Data)));
                            // The returned item only echoes the file ID that was sent. It is not
                            // read back from the driver.
                            return new FileCollectionItem { FileId = file.FileId };
                        }, out response);
            return response;
        }

        public ICWSIResponse RemoveFileById(string fileId)
        {
            ICWSIResponse response;
            TryExecute(() => _files.RemoveFile(fileId), out response);
            return response;
        }
    }
}

/*
 * Declares a connectable device whose file system is reached by path, with listing, existence
 * checks, upload, download, rename and delete, plus free space and identity properties.
 */
using System.Collections.Generic;

namespace SelriVo
{
    public interface IMobileDevice
    {
        string DeviceId { get; }
        bool Connected { get; }

        bool CheckCapabilities();

        void Connect();
        void DeleteFile(string file);
        void Disconnect();

        void DownloadFileFromDevice(string fileToDownload, string saveToPath);
        bool FileExists(string file);

        long FreeSpaceInStorage { get; }
        string FriendlyName { get; }

        List<string> GetFilesInDirectory(string path);

        bool Ping();

        /// <summary>
        /// AbstractBuffer passes a bare file name as newFilename and a device folder as uploadPath.
        /// </summary>
        void RenameFile(string sourceFile, string newFilename);
        void UploadFileToDevice(string sourceFile, string uploadPath);
    }
}

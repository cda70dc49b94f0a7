using System;
using System.IO;
using System.Text;
using BxCommonCode;
using PeltaTix.Helpers;
using PeltaTix.DataTransfer;

namespace PeltaTix
{
	/// <summary>
	/// This class handles instrument and result file handling towards the Calibrator.
	/// Including sending, removing, moving, updating, etc
	/// </summary>
	internal sealed class FileHandler : HandlerBase
    {
        /// <summary>
        /// Open flags sent with MSG_OPEN_FILE_ACCESSMODE; values follow the POSIX open() flag
        /// numbering, so O_RDONLY is zero and cannot be tested as a bit.
        /// </summary>
        [Flags]
        enum FlagModes
        {
            O_RDONLY = 0,
            O_WRONLY = 1,
            O_RDWR = 2,
            O_CREAT = 64,
            O_TRUNC = 512,
            O_APPEND = 1024
        }

        /// <summary>
        /// Permission and attribute bits sent as the mode word when opening a file; only the read
        /// and write bits are used here.
        /// </summary>
        [Flags]
        enum FileAttr
        {
            HiddenFile = 0x800, //	2048,
            Systemfile = 0x400, //	1024,
            ArchiveBit = 0x200, //	512,
            OwnerRead = 0x100, // 256,
            OwnerWrite = 0x80, //128,
            OwnerExecute = 0x40, //64,
            GroupRead = 0x20, //32,
            GroupWrite = 0x10, //16,
            GroupExecute = 0x08, //8,
            OtherRead = 0x04, // 4,
            OtherWrite = 0x02, //2,
            OtherExecute = 0x01, //1
        }

        /// <summary>
        /// Per-port cache of directory listings; it must be cleared or updated whenever device
        /// contents change, or listings go stale.
        /// </summary>
        private static readonly TShadowDirectory _shadowDirectory = 
            new TShadowDirectory();

        /// <summary>
        /// Hidden class constructor, it only has static properties/methods
        /// </summary>
        private FileHandler()
        {
        }

        /// <summary>
        /// If the device got turned off during the transfer, this method will allow to clear
        /// the internal data structure causing exceptions (outside of driver)
        /// </summary>
        public static void ClearShadowDirectory(UsbPort usbPort)
        {
            // Drops every cached listing for this port, so the next ListDirItems call asks the
            // device again.
            _shadowDirectory.Get(usbPort).Clear();
        }

        /// <summary>
        /// Sends a instrument file onto the Calibrator
        /// </summary>
        /// <param name="dataToSend">the gzip compressed instrument file data</param>
        /// <param name="sPath">example: "/mysite/soft/inst/aa.inst/ab.inst/ac.inst/av.inst/cd.inst"</param>
        /// <returns>returns a calibrator internal file key to this instrument file</returns>
        internal static byte[] SendInstrumentFile(UsbPort usbPort, byte[] dataToSend, string sPath)
        {
            //...Prepare calibrator for unknown transfer length
            // send 28 (0x1C) MSG_CREATE_NEW_INSTRUMENT_FILENAME...
            // sPath conversion to char[];
            Msgs.Status status;
            // The device expects a zero-terminated UTF-8 path, so a terminator is appended when
            // missing.
            byte[] data = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(sPath));
            var error = usbPort.WriteRead(Msgs.Id.MSG_CREATE_NEW_INSTRUMENT_FILENAME, out status, ref data, 3000);
            HandlerBase.CommErrorChecking(error, status, Msgs.Id.MSG_CREATE_NEW_INSTRUMENT_FILENAME);
            // The reply holds the new file handle in bytes 0..3 and the four-byte file key in
            // bytes 4..7.
            int _Handle = BitConverter.ToInt32(data, 0);

            byte[] fileKey = new byte[4];
            Array.Copy(data, 4, fileKey, 0, fileKey.Length);

            //...Now send the file
            // send 33 (0x21) MSG_WRITE_FILE_CONTENTS...
            byte[] tData = new byte[dataToSend.Length + 12];
            // Write request layout: handle, offset, length, then payload; a 100-byte file gives a
            // 112-byte message.
            Conv.SetInt(tData, 0, _Handle);
            Conv.SetInt(tData, 4, 0);              // offset = 0: start of file
            Conv.SetInt(tData, 8, dataToSend.Length);  // size of data
            Conv.SetData(tData, 12, dataToSend.Length, dataToSend);

            // This is a plain WriteRead without retry, so a failed write is cleaned up below
            // instead of repeated.
            error = usbPort.WriteRead(Msgs.Id.MSG_WRITE_FILE_CONTENTS, out status, ref tData, 5 * 1000);
            try
            {
                CommErrorChecking(error, status, Msgs.Id.MSG_WRITE_FILE_CONTENTS);
            }
            catch (Exception ex)
            {
                // The handle is closed before removal so the half-written file can be deleted; a
                // failed removal is ignored so the original error reaches the caller.
                CloseFile(usbPort, _Handle);
                try
                {
                    RemoveInstrumentFile(usbPort, sPath, fileKey);
                }
                catch
                {
                }
                throw ex;
            }

            // The file is cached as a regular file (0x8000) so a later listing of its path sees it
            // without another request.
            CloseFile(usbPort, _Handle);
            _shadowDirectory.Get(usbPort).AddFile(sPath, new DirItem(fileKey, 0x8000));

            return fileKey;
        }

        /// <summary>
        /// Sends request about a specific instrument or result file and gets back the content as a byte array
        /// You can only receive the first block (around 16KB) from the file at this point.
        /// </summary>
        /// <param name="sPath">example: "/mysite/soft/inst/aa.inst/ab.inst/ac.inst/av.inst/cd.inst"</param>
        /// <param name="fileKey">Internal calibrator file key</param>
        /// <returns>gzip compressed file content</returns>
        internal static byte[] ReceiveInstrOrResltFile(UsbPort usbPort, string sPath, byte[] fileKey)
        {
            //...Open the File
            Msgs.Status status;
            // The device addresses a file by its directory path followed by the file key, not by a
            // name.
            byte[] filePath = CreateFilePathData(sPath, fileKey);
            int _Handle = OpenFileForRead(usbPort, filePath);

            byte[] data = BitConverter.GetBytes(_Handle);
            try
            {
                // The reply replaces the handle bytes in data, so data holds the file content
                // after this call.
                RetryWriteRead(usbPort, Msgs.Id.MSG_READ_FILE_CONTENTS, out status, ref data, 5000);
            }
            finally
            {
                // The handle is closed even when the read fails, so handles are not left open on
                // the device.
                CloseFile(usbPort, _Handle);
            }

            return data;
        }

        /// <summary>
        /// Removes an instrument configuration file including the results connected
        /// </summary>
        internal static void RemoveInstrumentFile(UsbPort usbPort, string sPath, byte[] fileKey)
        {
            Msgs.Status status;
            byte[] data = CreateFilePathData(sPath, fileKey);
            var error = usbPort.WriteRead(Msgs.Id.MSG_REMOVE_INSTRUMENT_AND_RESULTS_ALL, out status, ref data, 10 * 1000);
            CommErrorChecking(error, status, Msgs.Id.MSG_REMOVE_INSTRUMENT_AND_RESULTS_ALL);
            // The cache entry for the path is dropped so the next listing reloads it from the
            // device.
            _shadowDirectory.Get(usbPort).Remove(sPath);
        }

        /// <summary>
        /// Removes all result connected to a instrument configuration file, but kees the config file
        /// </summary>
        internal static void RemoveInstrumentResultsFile(UsbPort usbPort, string sPath, byte[] fileKey)
        {
            Msgs.Status status;
            byte[] data = CreateFilePathData(sPath, fileKey);
            // Only results are removed here, so the cached listing is left unchanged.
            var error = usbPort.WriteRead(Msgs.Id.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP, out status, ref data, 10 * 1000);
            CommErrorChecking(error, status, Msgs.Id.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP);
        }

        /// <summary>
        /// Remotely update an instrument file from a higher layer 
        /// </summary>
        /// <param name="data">the gzip compressed instrument file data to update</param>
        /// <param name="sPath">example: "/mysite/soft/inst/aa.inst/ab.inst/ac.inst/av.inst/cd.inst"</param>
        /// <param name="fileKey">Internal calibrator file key</param>
        internal static void UpdateInstrumentFile(UsbPort usbPort, byte[] data, string sPath, byte[] fileKey)
        {
            //...Open the File
            byte[] filePath = CreateFilePathData(sPath, fileKey);
            // The file is opened write-only with truncation, so the new data fully replaces the
            // old content.
            int _Handle = OpenFileForWrite(usbPort, filePath);

            // Set up file transfer info
            // send 33 (0x21) MSG_WRITE_FILE_CONTENTS...
            byte[] tData = new byte[data.Length + 12];
            Conv.SetInt(tData, 0, _Handle);
            Conv.SetInt(tData, 4, 0);      // offset = 0: start of file
            Conv.SetInt(tData, 8, data.Length );   // size of data
            Conv.SetData(tData, 12, data.Length, data);

            try
            {
                Msgs.Status status;
                var error = usbPort.WriteRead(Msgs.Id.MSG_WRITE_FILE_CONTENTS, out status, ref tData, 5 * 1000);
                CommErrorChecking(error, status, Msgs.Id.MSG_WRITE_FILE_CONTENTS);
            }
            finally
            {
                CloseFile(usbPort, _Handle);
            }
        }

        /// <summary>
        /// Creates one directory level; parent directories must already exist.
        /// </summary>
        internal static void CreateDirectory(UsbPort usbPort, string sPath)
        {
            Msgs.Status status;
            byte[] data = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(sPath));
            var error = usbPort.WriteRead(Msgs.Id.MSG_CREATE_DIRECTORY, out status, ref data, 3000);
            CommErrorChecking(error, status, Msgs.Id.MSG_CREATE_DIRECTORY);
            // Cached listings no longer match the device, so they are dropped and reloaded on the next listing.
            _shadowDirectory.Get(usbPort).Clear();
        }

        /// <summary>
        /// Walks the path one level at a time from the root; the first level that cannot be listed
        /// gives false.
        /// </summary>
        public static bool DoesPathExists(UsbPort usbPort, string sPath)
        {
            if (usbPort == null)
            {
                throw new ArgumentNullException("usbPort");
            }
            if (sPath == null)
            {
                throw new ArgumentNullException("sPath");
            }

            var splittedPath = Util.SplitPlantPath(sPath);

            string pathToCheck = "/";
            foreach (var pathPart in splittedPath)
            {
                pathToCheck += pathPart + "/";

                try
                {
                    // Listing is used as the existence test; a missing level shows up as
                    // DirectoryNotFoundException.
                    ListDirItems(usbPort, pathToCheck);
                }
                catch (DirectoryNotFoundException)
                {
                    return false;
                }
            }
            return true;
        }

        public static void MakeSurePathExists(UsbPort usbPort, string sPath)
        {
            if (usbPort == null)
            {
                throw new ArgumentNullException("usbPort");
            }
            if (sPath == null)
            {
                throw new ArgumentNullException("sPath");
            }

            var splittedPath = Util.SplitPlantPath(sPath);

            string pathToCheck = "/";
            bool directoryCreatedAtLestOnce = false;
            foreach (var pathPart in splittedPath)
            {
                pathToCheck += pathPart + "/";

                try
                {
                    ListDirItems(usbPort, pathToCheck);
                }
                catch (DirectoryNotFoundException)
                {
                    // Each missing level is created in order, so every parent exists before its
                    // child.
                    CreateDirectory(usbPort, pathToCheck);
                    directoryCreatedAtLestOnce = true;
                }
            }

            //we don't want to create every listing a directory does optimize the path
            if (directoryCreatedAtLestOnce)
            {
                // After any creation, every level is listed again; a level that still fails throws
                // out of this method.
                pathToCheck = "/";
                
                //Full believe that we can't create the path, so check it
                foreach (var pathPart in splittedPath)
                {
                    pathToCheck += pathPart + "/";
                    
                    ListDirItems(usbPort, pathToCheck);
                }
            }
        }

        /// <summary>
        /// List all the items and returning it as array of DirItem
        /// </summary>
        /// <param name="usbPort">reference to the calibrator</param>
        /// <param name="_Path">example: "/mysite/soft/inst/aa.inst/ab.inst/ac.inst/av.inst/cd.inst"</param>
        /// <returns></returns>
        internal static DirItem[] ListDirItems(UsbPort usbPort, string _Path)
        {
            DirItem[] diritems;
            // Cached listings are returned without contacting the device.
            if (_shadowDirectory.Get(usbPort).TryGetValue(_Path, out diritems))
            {
                return diritems;
            }

            byte[] content = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(_Path));
            Msgs.Status status = Msgs.Status.ERR_OK;
            try
            {
                RetryWriteRead(usbPort, Msgs.Id.MSG_GET_DIR_STAT, out status, ref content, 5000);
            }
            catch (Exception ex)
            {
                // The device reports a missing directory as ERR_INTERNAL_ERROR, which is turned
                // into DirectoryNotFoundException for the path callers.
                if (status == Msgs.Status.ERR_INTERNAL_ERROR)
                {
                    throw new DirectoryNotFoundException(_Path);
                }
                throw ex;
            }
            var memoryStream = new MemoryStream(content);
            BinaryReader buffer = new BinaryReader(memoryStream);

            //Split the content into blocks while size is unknown (*cryz*)
            var output = new System.Collections.Generic.List<byte[]>();
            int offset = 0;
            // Each entry starts with its own total size as a 32-bit value, so entries are walked
            // by adding that size to the offset.
            while (offset < content.Length)
            {
                // A block size of zero would never move the offset forward, so the loop relies on
                // the device sending positive sizes.
                int blocksize = BitConverter.ToInt32(content, offset);
                output.Add(buffer.ReadBytes(blocksize));
                offset += blocksize;
            }

            //Create the DirItem list
            var ret = new System.Collections.Generic.List<DirItem>();
            foreach (var block in output)
            {
                //Read the file name size but the return value as the file name is multiple real files unpacked *cryz*
                memoryStream = new MemoryStream(block);
                buffer = new BinaryReader(memoryStream);
                // The first word is the whole entry size; the name takes what remains after the
                // fixed 103-byte header.
                uint namesize = buffer.ReadUInt32();

                //Skip uninteresting stuff
                buffer.ReadBytes(16);

                //Read interesting stuff
                int st_modes = buffer.ReadInt32();

                //Skip all remaining stuff
                buffer.ReadBytes(79);

                // With a 4-byte size, 16 skipped bytes, 4-byte mode and 79 skipped bytes, the
                // header is 103 bytes; a 120-byte entry leaves 17 name bytes, cut at the first
                // zero.
                DirItem diritem = new DirItem(Util.CutAtFirstZeroChar(buffer.ReadBytes((int)namesize - 103)), st_modes);
                ret.Add(diritem);
            }
            diritems = ret.ToArray();

            // The parsed listing is cached for this port under the requested path.
            _shadowDirectory.Get(usbPort).Add(_Path, diritems);
            return diritems;
        }

        /// <summary>
        /// Joins two path parts, dropping one trailing zero character from the first and making
        /// sure exactly one separator sits between them.
        /// </summary>
        public static string CreatePath(string sPath1, string sPath2)
        {
            if (sPath1.EndsWith("\0"))
            {
                sPath1 = sPath1.Remove(sPath1.Length - 1);
            }

            return IfNoSeparatorAtEndAddOne(sPath1) + sPath2;
        }

        /// <summary>
        /// Request for Calibrator to open a specific file. returns a file handle
        /// </summary>
        /// <param name="filePath">a byte array containing a path and filename</param>
        /// <returns>file handle (int)</returns>
        private static int OpenFileForRead(UsbPort usbPort, byte[] filePath)
        {
            Msgs.Status status;
            RetryWriteRead(usbPort, Msgs.Id.MSG_OPEN_FILE_NAME, out status, ref filePath, 5000);

            // Read access is requested with O_RDWR flags.
            int fd = (int)FlagModes.O_RDWR;
            int mode = (int)FileAttr.OwnerRead | (int)FileAttr.OwnerWrite | (int)FileAttr.GroupRead | (int)FileAttr.GroupWrite | (int)FileAttr.OtherRead | (int)FileAttr.OtherWrite;
            byte[] data = new byte[8];
            // Write the open flags into the first four bytes
            Conv.SetInt(data, 0, fd);
            // Write the mode into the following four bytes
            Conv.SetInt(data, 4, mode);

            RetryWriteRead(usbPort, Msgs.Id.MSG_OPEN_FILE_ACCESSMODE, out status, ref data, 5000);
            // An empty reply means the device returned no handle for the file.
            if (data.Length == 0)
            {
                throw new FileNotFoundException("File on MC4 cannot be opened.");
            }
            return BitConverter.ToInt32(data, 0); // byte[0] = file handle
        }

        /// <summary>
        /// Request for Calibrator to open a specific file. returns a file handle
        /// </summary>
        /// <param name="filePath">a byte array containing a path and filename</param>
        /// <returns>file handle (int)</returns>
        private static int OpenFileForWrite(UsbPort usbPort, byte[] filePath)
        {
            Msgs.Status status;
            RetryWriteRead(usbPort, Msgs.Id.MSG_OPEN_FILE_NAME, out status, ref filePath, 5000);

            // Write-only with truncate, so the existing file content is discarded on open.
            int fd = (int)FlagModes.O_WRONLY | (int)FlagModes.O_TRUNC;
            int mode = (int)FileAttr.OwnerRead | (int)FileAttr.OwnerWrite | (int)FileAttr.GroupRead | (int)FileAttr.GroupWrite | (int)FileAttr.OtherRead | (int)FileAttr.OtherWrite;
            byte[] data = new byte[8];
            // Write the open flags into the first four bytes
            Conv.SetInt(data, 0, fd);
            // Write the mode into the following four bytes
            Conv.SetInt(data, 4, mode);

            RetryWriteRead(usbPort, Msgs.Id.MSG_OPEN_FILE_ACCESSMODE, out status, ref data, 5000);
            if (data.Length == 0)
            {
                throw new FileNotFoundException("File on MC4 cannot be opened.");
            }
            return BitConverter.ToInt32(data, 0); // byte[0] = file handle
        }

        /// <summary>
        /// Request for Calibrator to close a specific file
        /// </summary>
        /// <param name="handle">file handle (int)</param>
        private static void CloseFile(UsbPort usbPort, int handle)
        {
            Msgs.Status status;
            byte[] data = BitConverter.GetBytes(handle);
            // Close errors are swallowed so cleanup never hides the error that led here.
            try
            {
                RetryWriteRead(usbPort, Msgs.Id.MSG_CLOSE_FILE, out status, ref data, 5000);
            }
            catch
            {
            }
        }

        private static string IfNoSeparatorAtEndAddOne(string sPath)
        {
            if (!sPath.EndsWith("/"))
            {
                return sPath + "/";
            }
            return sPath;
        }

        private static byte[] CreateFilePathData(string sPath, byte[] fileKey)
        {
            // Trailing and leading zero characters are removed before the separator is added, so
            // the key always follows a '/'.
            sPath = sPath.Trim('\0');

            return Util.IfNoNullAtEndAddOne(Util.AddByteArrays(Encoding.UTF8.GetBytes(IfNoSeparatorAtEndAddOne(sPath)), fileKey));
        }
    }
}

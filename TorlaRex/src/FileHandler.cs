using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BxCommonCode;
using TorlaRex.DataTransfer;
using TorlaRex.Helpers;

namespace TorlaRex
{
	/// <summary>
	/// Static helpers for file and directory messages to the calibrator. A cached listing is kept
	/// for each port so repeated directory checks skip the USB round trip.
	/// </summary>
	internal sealed class FileHandler : HandlerBase
	{
		private FileHandler()
		{
		}

		/// <summary>
		/// Shared by every caller and keyed by port. Entries are added only by ListDirItems and
		/// SendInstrumentFile and removed only by RemoveInstrumentFile, so changes made by other
		/// means leave it stale until ClearShadowDirectory is called.
		/// </summary>
		private static TShadowDirectory ShadowDirectory = new TShadowDirectory();

		/// <summary>
		/// Clear PC's internal shadow directory. MC6's directory is not cleared by this.
		/// </summary>
		public static void ClearShadowDirectory(UsbPort usbPort)
		{
			FileHandler.ShadowDirectory.Get(usbPort).Clear();
		}

		/// <summary>
		/// 	
		/// SendLogFile
		/// SendMeasureLogFile
		/// SendResultsLog
		/// </summary>
		/// <param name="dataToSend"></param>
        internal static byte[] SendInstrumentFile(UsbPort usbPort, byte[] dataToSend, string sPath)
		{
			Status status;
			// The device expects a NUL-terminated UTF-8 path.
			byte[] tempBuf = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(sPath));
			ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_CREATE_NEW_INSTRUMENT_FILENAME, out status, ref tempBuf, 3000);	// .1.63.1 >
			CommErrorChecking(code, status, MessageIds.MSG_CREATE_NEW_INSTRUMENT_FILENAME);

            // The reply holds a 4-byte handle at offset 0 followed by the 4-byte file key at
            // offset 4. It must be at least 8 bytes long or Array.Copy throws.
            Int32 handle = BitConverter.ToInt32(tempBuf, 0);
			byte[] fileKey = new byte[4];
			Array.Copy(tempBuf, 4, fileKey, 0, fileKey.Length);

			// The write request is a 12-byte header (handle, offset, length) followed by the
			// payload. Example: 100 data bytes give a 112-byte request.
			byte[] tempBuf2 = new byte[dataToSend.Length + 3 * 4];
            Conv.SetInt(tempBuf2, 0, handle);
            Conv.SetInt(tempBuf2, 4, 0);   // offset
            Conv.SetInt(tempBuf2, 8, dataToSend.Length);
            Conv.SetData(tempBuf2, 3*4, dataToSend.Length, dataToSend);
            code = usbPort.WriteRead(MessageIds.MSG_WRITE_FILE_CONTENTS, out status, ref tempBuf2, 5000);	// .1.63.1: Increased timeout to 5 sek from 3 sek
            try
            {
            	CommErrorChecking(code, status, MessageIds.MSG_WRITE_FILE_CONTENTS);
            }
            catch(Exception e)
            {
            	// Close the handle before removing the file so the removal does not run against a
            	// file that is still open. Any failure during removal is swallowed so that the
            	// original write error is the one rethrown.
            	CloseFile(usbPort, handle);
				try
				{
					// Try to remove failed instrument history file so user has a chance to try again without first removing it (.1.63.1).
					RemoveInstrumentFile(usbPort, sPath, fileKey);
				}
				catch{};
            	throw;
            }

            CloseFile(usbPort, handle);

			// Record the new file in the cached listing so later lookups need not query the
			// device.
			ShadowDirectory.Get(usbPort).AddFile<DirItem>(sPath, new DirItem(fileKey, 0x8000u));

            return fileKey;
		}

		/// <summary>
		/// GetLogFile
		/// GetMeasurementLogFile
		/// GetResultsLog
		/// 
		/// Returns a buffer containing a log file from flash
		/// 
		/// The flash file path is built as follows:
		/// "/USER_FLASH/" + InstrID + "/" + tank_type + "/" + flashFileName(date&time)		example: "/USER_FLASH/Tank_F" "/" "_TEST_Device_ID" "/" "250108110805.bxl"
		/// </summary>
		/// <param name="fileKey"></param>
        /// <param name="firmwareVersion">used for compare to separate functions for read file</param>
		/// <returns></returns>
        internal static byte[] ReceiveInstrOrResltFile(UsbPort usbPort, string sPath, byte[] fileKey, Version firmwareVersion)
		{
            // Firmware before 1.70 has no read-by-name message, so the file is opened, read
            // through its handle and closed. Newer firmware reads by path and key in one message.
            if (firmwareVersion < new Version(1, 70, 0))
            {
                Status status;
                int fileHandle = OpenFileForReadWrite(usbPort, CreateFilePathData(sPath, fileKey));
                byte[] buf = BitConverter.GetBytes(fileHandle);
                try
                {
                    // The reply replaces buf with the file contents. The finally block closes the
                    // handle even if the read throws.
                    RetryWriteRead(usbPort, MessageIds.MSG_READ_FILE_CONTENTS, out status, ref buf, 5000);
                }
                finally
                {
                    CloseFile(usbPort, fileHandle);
                }
                return buf;
            }
            else
            {
                Status status;
                byte[] tempBuf = CreateFilePathData(sPath, fileKey);

                RetryWriteRead(usbPort, MessageIds.MSG_READ_FILE_CONTENTS_BY_NAME, out status, ref tempBuf, 5000);
                return tempBuf;
            }
		}

        internal static void RemoveInstrumentFile(UsbPort usbPort, string sPath, byte[] fileKey)
		{
			Status status;

            byte[] buf = CreateFilePathData(sPath, fileKey);
			// This message removes the instrument file together with all of its results, then the
			// cached entry for sPath is dropped.
			ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_REMOVE_INSTRUMENT_AND_RESULTS_ALL, out status, ref buf, 10000);	// .1.63.1:	Increased timeout to 10 sek and changed back to old TMC_PW_REMOVE_LOGS_ALL
            CommErrorChecking(code, status, MessageIds.MSG_REMOVE_INSTRUMENT_AND_RESULTS_ALL);

			ShadowDirectory.Get(usbPort).Remove(sPath);
		}

        internal static void RemoveInstrumentResultsFile(UsbPort usbPort, string sPath, byte[] fileKey)
        {
            Status status;
            byte[] tempBuf = CreateFilePathData(sPath, fileKey);     // sPath + fileKey
            // Unlike RemoveInstrumentFile, this does not touch the cached listing.
            ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP, out status, ref tempBuf, 10000);		//Increased timeout to 10 sek
            CommErrorChecking(code, status, MessageIds.MSG_REMOVE_INSTRUMENT_AND_RESULTS_KEEP);
        }

		/// <summary>
		/// Update the log file on flash
		/// </summary>
		/// <param name="data"></param>
        internal static void UpdateInstrumentFile(UsbPort usbPort, byte[] data, string sPath, byte[] fileKey)
		{
			Status status;

            byte[] tempBuf = CreateFilePathData(sPath, fileKey);
            // Opened write-only with truncate, so the new data fully replaces the old contents.
            Int32 handle = OpenFileForWrite(usbPort, tempBuf);

            tempBuf = new byte[data.Length + 3 * 4];
            Conv.SetInt(tempBuf, 0, handle);
            Conv.SetInt(tempBuf, 4, 0); // Offset
            Conv.SetInt(tempBuf, 8, data.Length);
            Conv.SetData(tempBuf, 3 * 4, data.Length, data);

			ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_WRITE_FILE_CONTENTS, out status, ref tempBuf, 5000);
            try
            {
                CommErrorChecking(code, status, MessageIds.MSG_WRITE_FILE_CONTENTS);
            }
            finally
            {
                CloseFile(usbPort, handle);
            }
		}

        /// <summary>
        /// The caller opens the handle, but this method always closes it, including when the write
        /// fails.
        /// </summary>
        internal static void WriteGeneralFileContents(UsbPort usbPort, Int32 handle, byte[] dataToSend)
        {
            Status status;

            byte[] tempBuf2 = new byte[dataToSend.Length + 3 * 4];
            Conv.SetInt(tempBuf2, 0, handle);
            Conv.SetInt(tempBuf2, 4, 0);   // offset
            Conv.SetInt(tempBuf2, 8, dataToSend.Length);
            Conv.SetData(tempBuf2, 12, dataToSend.Length, dataToSend);

            ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_WRITE_FILE_CONTENTS, out status, ref tempBuf2, 5000);	// .1.63.1: Increased timeout to 5 sek from 3 sek
            try
            {
                CommErrorChecking(code, status, MessageIds.MSG_WRITE_FILE_CONTENTS);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                CloseFile(usbPort, handle);
            }

        }
        
        internal static void CreateDirectory(UsbPort usbPort, string sPath)
		{
			Status status;
			byte[] tempBytes = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(sPath));
			ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_CREATE_DIRECTORY, out status, ref tempBytes);
			CommErrorChecking(code, status, MessageIds.MSG_CREATE_DIRECTORY);
		}

		/// <summary>
		/// Gets flash file status. It's used to query the status of a file or a directory.
		/// </summary>
		/// <param name="sPath"></param>
		/// <returns></returns>
        internal static DirItem GetFileStatus(UsbPort usbPort, string sPath)
		{
			Status status;
			byte[] tempBytes = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(sPath));
			ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_GET_FILE_STATUS, out status, ref tempBytes);
			CommErrorChecking(code, status, MessageIds.MSG_GET_FILE_STATUS);

			// Reply layout: an 8-byte date, then 16-bit attribute flags. The returned item never
			// carries a name.
			BinaryReader tempReader = new BinaryReader(new MemoryStream(tempBytes));
			tempReader.ReadBytes(8);
			uint bitFlags = BitConverter.ToUInt16(tempReader.ReadBytes(2), 0);

			List<byte> fileName = new List<byte>();

			return new DirItem(fileName.ToArray(), bitFlags);
		}

        /// <summary>
        /// check for a given directory path if it exists. First check if it already exist in buffer, if not check against instrument.
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        internal static Boolean DirectoryExists(UsbPort usbPort, string sPath)
        {
            DirItem[] dirItems;
            // Any cached listing for this path counts as "exists", with no check against the
            // device.
            if (ShadowDirectory.Get(usbPort).TryGetValue<DirItem>(sPath, out dirItems))
            {
                return true;
            }
            else
            {
                Status status;
                byte[] tempBytes = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(sPath));
                ErrorCodes code = usbPort.WriteRead(MessageIds.MSG_GET_FILE_STATUS, out status, ref tempBytes);
                CommErrorChecking(code, status, MessageIds.MSG_GET_FILE_STATUS);
                // Some firmware returns no data for a missing directory, while older firmware
                // never returns null.
                if (tempBytes == null)
                {
                    // Directory doesn't exist, MC6 returned null (1.66.0) (MC6 doesn't check for directory case, etc. (some older version never returns null)).
                    return false;
                }

                BinaryReader tempReader = new BinaryReader(new MemoryStream(tempBytes));
                tempReader.ReadBytes(8);
                uint bitFlags = BitConverter.ToUInt16(tempReader.ReadBytes(2), 0);

                List<byte> fileName = new List<byte>();
                DirItem di = new DirItem(fileName.ToArray(), bitFlags);
                if (di.IsDirectory())
                {
                    // Add info to local list for faster performance for later checkups.
                    FileHandler.ListDirItems(usbPort, sPath);
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// check for the existence of any directory in a given path ( the path sould be given as for exemple: "levelOne/levelTwo/levelTree" )
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        internal static Boolean DoesPathExists(UsbPort usbPort, string sPath)
        {
            if (sPath == null)
                return false;
            // Each level of the path is checked in turn. An empty path returns true.
            string[] strings = Util.SplitPlantPath(sPath);
            string lookUpPath = "/";
            foreach (string _Path in strings)
            {
                lookUpPath += _Path + "/";
                try
                {
                    if (!DirectoryExists(usbPort, lookUpPath))
                        return false;
                }
                catch (DirectoryNotFoundException _Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the path from the root, creating each missing level in order, because a child
        /// directory cannot be created before its parent exists.
        /// </summary>
        internal static void MakeSurePathExists(UsbPort usbPort, string sPath)
        {
            if (usbPort == null)
                throw new ArgumentNullException("usbPort");
            if (sPath == null)
                throw new ArgumentNullException("sPath");

            string[] strings = Util.SplitPlantPath(sPath);
            string lookUpPath = "/";
            bool creationHappened = false;
            foreach (string _Path in strings)
            {
                lookUpPath += _Path + "/";
                try
                {
                    if (!DirectoryExists(usbPort, lookUpPath))
                    {
                        CreateDirectory(usbPort, lookUpPath);
                        creationHappened = true;
                    }
                }
                catch (DirectoryNotFoundException _Exception)
                {
                    CreateDirectory(usbPort, lookUpPath);
                    creationHappened = true;
                }
            }

            // When paths are created then we repeat the DoesPathExist function.
            // The reason is that the Filer is optimized around a detection like this and works faster after such a query.
            if (creationHappened)
            {
                lookUpPath = "/";
                foreach (string _Path in strings)
                {
                    lookUpPath += _Path + "/";
                    DirectoryExists(usbPort, lookUpPath);
                }
            }
        }

        /// <summary>
        /// Returns the cached listing if one exists; otherwise it asks the device and caches the
        /// result. An ERR_INTERNAL_ERROR status from the device is reported as
        /// DirectoryNotFoundException.
        /// </summary>
        internal static DirItem[] ListDirItems(UsbPort usbPort, string _Path)
        {
            DirItem[] dirItems;
            DirectoryBuffer dirBuffer = ShadowDirectory.Get(usbPort);
            if (dirBuffer.TryGetValue<DirItem>(_Path, out dirItems))
            {
                return dirItems;
            }
            else
            {
                byte[] tempBytes = Encoding.UTF8.GetBytes(Util.IfNoZeroCharAtEndAddOne(_Path));
                Status status = Status.ERR_OK;
                try
                {
                    RetryWriteRead(usbPort, MessageIds.MSG_GET_DIRECTORY_LISTING, out status, ref tempBytes, 10000);
                }
                catch (Exception _Exception)
                {
                    if (status == Status.ERR_INTERNAL_ERROR)
                        throw new DirectoryNotFoundException(_Path);
                    else
                        throw;
                }

                BinaryReader tempReader = new BinaryReader(new MemoryStream(tempBytes));

                List<DirItem> localDirItems = new List<DirItem>();
                // Each entry is an 8-byte date, a 2-byte attribute field and a NUL-terminated
                // name. Example: name "A" uses 8+2+1+1 = 12 bytes. A truncated final entry makes
                // ReadBytes or ReadByte throw.
                for (int i = 0; i < tempBytes.Length; )
                {
                    tempReader.ReadBytes(8);  // An 8 bytes date
                    i = i + 8;

                    uint attributes = BitConverter.ToUInt16(tempReader.ReadBytes(2), 0);
                    i = i + 2;

                    List<byte> fileName = new List<byte>();
                    byte b;
                    while ((b = tempReader.ReadByte()) != 0)
                    {
                        fileName.Add(b);
                    }

                    DirItem newItem = new DirItem(fileName.ToArray(), attributes);
                    localDirItems.Add(newItem);

                    i = i + fileName.ToArray().Length + 1; // Increment byte counter with file name list length plus ending null character.
                }
                dirItems = localDirItems.ToArray();
                dirBuffer.Add(_Path, dirItems);

                return dirItems;
            }
        }

        internal static String CreatePath(string sPath1, string sPath2)
        {
            // Drop one trailing NUL so the separator goes before the terminator rather than after
            // it.
            if (sPath1.EndsWith("\0"))
            {
                sPath1 = sPath1.Remove(sPath1.Length - 1);
            }
            return IfNoSeparatorAtEndAddOne(sPath1) + sPath2;
        }

        #region Help methods
        /// <summary>
        /// Sets the file name buffer and opens the file for reading and writing.
        /// The request holds the flags in the first 4 bytes and the mode (0666) in the next 4 bytes.
        /// Returns the file handle.
        /// </summary>
        /// <param name="usbPort"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static Int32 OpenFileForReadWrite(UsbPort usbPort, byte[] filePath)
        {
            Status status;
            HandlerBase.RetryWriteRead(usbPort,
                MessageIds.MSG_SET_FILENAME_BUFFER,
                out status,
                ref filePath,
                5000);

            byte[] flagsAndMode = new byte[8];
            Conv.SetInt(flagsAndMode, 0,  (int) FlagModes.O_RDWR);  // Flags.
            Conv.SetInt(flagsAndMode, 4,  (int) (FileAttr.OwnerRead | FileAttr.OwnerWrite | FileAttr.GroupRead | FileAttr.GroupWrite | FileAttr.OtherRead | FileAttr.OtherWrite)); // Mode, 0666.
            ErrorCodes errorCodes = HandlerBase.RetryWriteRead(usbPort,
                MessageIds.MSG_OPEN_FILE_HANDLE_FLAGS_MODE,
                out status,
                ref flagsAndMode,
                5000);
            // Handles are read from the first 4 bytes of the reply, so an empty reply is rejected
            // here.
            if (flagsAndMode.Length == 0 || (uint) errorCodes != 0)
                throw new FileNotFoundException("File on MC6 cannot be opened.");

            return BitConverter.ToInt32(flagsAndMode, 0);
        }

        private static Int32 OpenFileForWrite(UsbPort usbPort, byte[] filePath)
        {
            Status status;
            HandlerBase.RetryWriteRead(usbPort,
                MessageIds.MSG_SET_FILENAME_BUFFER,
                out status,
                ref filePath,
                5000);

            byte[] flagsAndMode = new byte[8];
            Conv.SetInt(flagsAndMode, 0, (int)(FlagModes.O_WRONLY | FlagModes.O_TRUNC)); // Flags.
            Conv.SetInt(flagsAndMode, 4, (int)(FileAttr.OwnerRead | FileAttr.OwnerWrite | FileAttr.GroupRead | FileAttr.GroupWrite | FileAttr.OtherRead | FileAttr.OtherWrite)); // Mode 0666
            ErrorCodes errorCodes = HandlerBase.RetryWriteRead(usbPort,
                MessageIds.MSG_OPEN_FILE_HANDLE_FLAGS_MODE,
                out status,
                ref flagsAndMode,
                5000);

            if (flagsAndMode.Length == 0 || (uint) errorCodes != 0)
                throw new FileNotFoundException("File on MC6 cannot be opened.");

            return BitConverter.ToInt32(flagsAndMode, 0);
        }

        /// <summary>
        /// Closes the given file handle on the calibrator. Errors are ignored.
        /// </summary>
        /// <param name="usbPort"></param>
        /// <param name="handle"></param>
        private static void CloseFile(UsbPort usbPort, Int32 handle)
        {
            Status status;
            byte[] openFileHandle = BitConverter.GetBytes(handle);
            try
            {
                HandlerBase.RetryWriteRead(usbPort,
                    MessageIds.MSG_CLOSE_FILE_HANDLE,
                    out status,
                    ref openFileHandle,
                    5000);
            }
            catch
            {
            }
        }

		/// <summary>
		/// Adds a trailing "/" if the path does not already end with one. Example: "/A" becomes
		/// "/A/".
		/// </summary>
		private static string IfNoSeparatorAtEndAddOne(string sPath)
		{
			if (!sPath.EndsWith("/"))
				return sPath + "/";
			else
				return sPath;
		}

		private static byte[] CreateFilePathData(string sPath, byte[] fileKey)
		{
            // Strips NUL characters from both ends; new char[1] holds only '\0'.
            sPath = sPath.Trim(new char[1]);
            // The request is the path with a trailing "/", then the raw key bytes, then a
            // terminating NUL. The key bytes are appended without any encoding.
            return Util.IfNoNullAtEndAddOne(Util.AddByteArrays(Encoding.UTF8.GetBytes(IfNoSeparatorAtEndAddOne(sPath)), fileKey));
		}
        #endregion

        /// <summary>
        /// Values match the usual POSIX open flags, sent to the device as a 32-bit integer.
        /// </summary>
        [Flags]
        private enum FlagModes
        {
            O_RDONLY = 0,
            O_WRONLY = 1,
            O_RDWR = 2,
            O_CREAT = 64,
            O_TRUNC = 512,
            O_APPEND = 1024
        }

        [Flags]
        private enum FileAttr
        {
            HiddenFile = 0x0800,            //Hidden file.
            Systemfile = 0x0400,            //System file.
            ArchiveBit = 0x0200,
            OwnerRead = 0x100,
            OwnerWrite = 0x080,
            OwnerExecute = 0x40,
            GroupRead = 0x20,
            GroupWrite = 0x10,
            GroupExecute = 0x08,
            OtherRead = 0x04,
            OtherWrite = 0x02,
            OtherExecute = 0x01
        }
	}
}

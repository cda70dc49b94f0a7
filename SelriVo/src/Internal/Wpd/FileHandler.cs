/*
 * Resolves backslash-separated paths on the device and reads, writes, renames and deletes the
 * objects they name. Each lookup rebuilds the whole object tree through ContentHelper.GetContents
 * and prefixes the path with s10001 before walking it segment by segment. A single operation can
 * therefore list the device several times: DeleteFile, for instance, rebuilds the tree once to
 * find the file and again to confirm it is gone. File data moves through COM IStream objects,
 * which each method releases in a finally block. The class holds no state, so callers pass the
 * PortableDeviceClass on every call.
 */
using BxCommonInterface;
using static SelriVo.Internal.Helpers;
using PortableDeviceApiLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SelriVo.Internal.Wpd
{
    internal class FileHandler
    {
        public bool FileExistsInDevice(PortableDeviceClass device, string filename)
        {
            // Uses the file lookup, so a folder with this path counts as not existing.
            return GetFileObjectByName(device, filename) != null;
        }

        /// <summary>
        /// Copies one device file into saveToPath under the file's device name. Any existing local
        /// file with that name is overwritten, because the FileStream uses FileMode.Create.
        /// </summary>
        public void DownloadFileFromDevice(PortableDeviceClass device, string fileToDownload, string saveToPath)
        {
            Check.NotEmpty(fileToDownload, "fileToDownload");
            Check.NotEmpty(saveToPath, "saveToPath");

            var file = GetFileObjectByName(device, fileToDownload);
            if (file == null)
            {
                // Thrown before any transfer interface is opened.
                throw new FileNotFoundException();
            }

            IPortableDeviceContent content;
            device.Content(out content);

            IPortableDeviceResources resources;
            content.Transfer(out resources);

            // Read-only access mode for GetStream.
            const uint stgmRead = 0x00000000;

            IStream wpdStream = null;
            // The device fills this through GetStream, and it sets the buffer size and the byte
            // count requested by each Read.
            uint optimalTransferSizeBytes = 0;
            var propertyKey = new _tagpropertykey
            {
                fmtid = new Guid(0xE81E79BE, 0x34F0, 0x41BF, 0xB5, 0x3F, 0xF1, 0xA0, 0x6A, 0xE8, 0x78, 0x42),
                pid = 0
            };

            //IStream defines that the stream should be culled if it is not properly released, 
            //thus causing IOExcepton if we try to retrieve the file
            System.Runtime.InteropServices.ComTypes.IStream sourceStream = null;
            try
            {
                // The key passed with the object id selects which resource of the object is opened
                // as a stream.
                resources.GetStream(file.Id, ref propertyKey, stgmRead, ref optimalTransferSizeBytes, out wpdStream);

                sourceStream = (System.Runtime.InteropServices.ComTypes.IStream) wpdStream;

                // GetFileName keeps only the part after the last separator, so a device name that
                // contains a separator is cut down to its last part.
                string sourceFileName = Path.GetFileName(file.Name);

                if (string.IsNullOrEmpty(sourceFileName))
                {
                    throw new CommunicationException("Can't resolve filename", ComStatus.READ_ERROR);
                }

                string destinationFileName = Path.Combine(saveToPath, sourceFileName);
                var localFileStream = new FileStream(destinationFileName, FileMode.Create, FileAccess.Write);

                unsafe
                {
                    var buffer = new byte[optimalTransferSizeBytes];
                    int bytesReadIntPtr;

                    // read from the stream and write to the local file
                    do
                    {
                        // The count actually read goes through the raw pointer to the local int;
                        // this is why the block is unsafe.
                        sourceStream.Read(buffer, (int)optimalTransferSizeBytes, new IntPtr(&bytesReadIntPtr));
                        // Both branches give the count the stream reported, so bytesRead is always
                        // bytesReadIntPtr.
                        var bytesRead = bytesReadIntPtr == optimalTransferSizeBytes
                            ? ((int) optimalTransferSizeBytes)
                            : bytesReadIntPtr;
                        // The final Read returns 0 bytes, so the loop ends after one empty write.
                        localFileStream.Write(buffer, 0, bytesRead);
                    } while (bytesReadIntPtr > 0);
                    localFileStream.Close();
                }
            }
            finally
            {
                // Releasing right away, instead of waiting for the finalizer, lets go of the
                // device stream even when the copy throws partway.
                if (sourceStream != null && Marshal.IsComObject(sourceStream))
                {
                    Marshal.ReleaseComObject(sourceStream);
                }

                if (wpdStream != null && Marshal.IsComObject(wpdStream))
                {
                    Marshal.ReleaseComObject(wpdStream);
                }
            }
        }

        /// <summary>
        /// Creates a new object under the device folder sPath from the local sourceFile, naming it
        /// after the file's name without its directory.
        /// </summary>
        public void UploadFileToDevice(PortableDeviceClass device, string sourceFile, string sPath)
        {
            Check.NotEmpty(sourceFile, "sourceFile");
            Check.NotEmpty(sPath, "sPath");

            var folder = GetFolderObjectByName(device, sPath);
            if (folder == null)
            {
                // Reached when any path segment is missing or the last one is not a folder.
                throw new CommunicationException("Path not found: " + sPath + " ", ComStatus.IO_ERROR);
            }

            IPortableDeviceContent content;
            device.Content(out content);

            // Throws if the local file is missing, before any object is created on the device.
            var properties = ContentHelper.GetRequiredPropertiesForContentType(sourceFile, folder.Id);

            //Get required properties to create file
            uint optimalTransferBufferSize = 0;
            IStream wpdStream;

            string cookie = null;
            // Returns a write stream for the new object and sets optimalTransferBufferSize. The
            // object is completed only by the Commit below.
            content.CreateObjectWithPropertiesAndData(properties, out wpdStream, ref optimalTransferBufferSize, ref cookie);
            var targetStream = (System.Runtime.InteropServices.ComTypes.IStream) wpdStream;

            try
            {
                using (var fileStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
                {
                    var buffer = new byte[optimalTransferBufferSize];
                    int bytesRead;

                    do
                    {
                        bytesRead = fileStream.Read(buffer, 0, (int)optimalTransferBufferSize);
                        IntPtr pcbWritten = IntPtr.Zero;
                        // Writes only the bytes just read. For example, with a 262144-byte buffer
                        // a 600000-byte file is written as 262144, 262144 and 75712 bytes,
                        // followed by one 0-byte write that ends the loop.
                        if (bytesRead < (int)optimalTransferBufferSize)
                        {
                            targetStream.Write(buffer, bytesRead, pcbWritten);
                        }
                        else
                        {
                            targetStream.Write(buffer, (int)optimalTransferBufferSize, pcbWritten);
                        }
                    } while (bytesRead > 0);
                }
                // Commit finalizes the new object; without it the data written is not kept as a
                // complete object.
                targetStream.Commit((int)0);
            }
            finally
            {
                if (Marshal.IsComObject(wpdStream))
                    Marshal.ReleaseComObject(wpdStream);
            }
        }

        /// <summary>
        /// Renames by sending a properties-set command that targets the file's object id. Only the
        /// original-file-name property is set. That is the property WrapObject reads as Name, so
        /// later lookups find the file under newFilename.
        /// </summary>
        public void RenameFile(PortableDeviceClass deviceClass, string sourceFile, string newFilename)
        {
            Check.NotEmpty(sourceFile, "sourceFile");
            Check.NotEmpty(newFilename, "newFilename");

            var commandArguments = new PortableDeviceTypesLib.PortableDeviceValuesClass() as IPortableDeviceValues;
            var properties = new PortableDeviceTypesLib.PortableDeviceValuesClass() as IPortableDeviceValues;

            var srcFile = GetFileObjectByName(deviceClass, sourceFile);
            if (srcFile != null && commandArguments != null && properties != null)
            {
                // The category and command id both come from the command key: the fmtid gives the
                // category and the pid gives the command id.
                var commandCategory = PropertyKeys.WPD_COMMAND_OBJECT_PROPERTIES_SET.fmtid;
                commandArguments.SetGuidValue(ref PropertyKeys.WPD_PROPERTY_COMMON_COMMAND_CATEGORY, ref commandCategory);
                commandArguments.SetUnsignedIntegerValue(ref PropertyKeys.WPD_PROPERTY_COMMON_COMMAND_ID, PropertyKeys.WPD_COMMAND_OBJECT_PROPERTIES_SET.pid);
                //Object ID identify the target that command will be applied to
                commandArguments.SetStringValue(ref PropertyKeys.WPD_PROPERTY_OBJECT_PROPERTIES_OBJECT_ID, srcFile.Id);

                properties.SetStringValue(ref PropertyKeys.WPD_OBJECT_ORIGINAL_FILE_NAME, newFilename);
                commandArguments.SetIPortableDeviceValuesValue(ref PropertyKeys.WPD_PROPERTY_OBJECT_PROPERTIES_PROPERTY_VALUES, properties);
                IPortableDeviceValues returnParameters;
                deviceClass.SendCommand(0, commandArguments, out returnParameters);
            }
            else
            {
                // Thrown when the file is not found on the device or either COM values object
                // could not be created.
                throw new CommunicationException(ComStatus.IO_ERROR);
            }
        }

        /// <summary>
        /// Deletes one file by object id, then rebuilds the tree to check the result. An
        /// IOException is raised if the file can still be found.
        /// </summary>
        public void DeleteFile(PortableDeviceClass deviceClass, PortableDevice device, string file)
        {
            Check.NotNull(deviceClass, "device");
            Check.NotNull(device, "device");
            Check.NotEmpty(file, "file");

            var selectedFiles = new PortableDeviceTypesLib.PortableDevicePropVariantCollectionClass() as IPortableDevicePropVariantCollection;
            tag_inner_PROPVARIANT strPropVariant;
            // Delete takes object ids as PROPVARIANTs in a collection, so the id string is
            // converted first.
            StringToPropVariant(GetFileObjectByName(deviceClass, file).Id, out strPropVariant);

            if (selectedFiles != null)
            {
                selectedFiles.Add(ref strPropVariant);

                IPortableDeviceContent content;
                deviceClass.Content(out content);
                if (content != null)
                {
                    IPortableDevicePropVariantCollection results = null;
                    // Option 0 is passed as the delete options; any per-object results are left in
                    // results and are not read.
                    content.Delete(0, selectedFiles, ref results);
                }
            }

            // This check rebuilds the whole tree again, so a delete that did not take effect is
            // detected here rather than from the Delete call.
            if (FileExistsInDevice(deviceClass, file))
            {
                throw new IOException("Removal of file " + file + " in device " + device.FriendlyName + " remove failed.");
            }
        }

        /// <summary>
        /// Searches all files in the specified folder
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="folder">Folder to search in</param>
        /// <returns></returns>
        public List<PortableDeviceObject> GetFilesInDirectory(PortableDeviceClass device, string folder)
        {
            Check.NotNull(device, "device");
            Check.NotEmpty(folder, "folder");

            // Returns the folder's direct children, both files and subfolders, as they were listed
            // when the tree was built.
            return GetFolderObjectByName(device, folder).Files ?? new List<PortableDeviceObject>();
        }

        /// <summary>
        /// Uses a temporary values collection as a converter: the string is stored under a key and
        /// read back as a PROPVARIANT. The key's fmtid is the same one ContentHelper uses for its
        /// object property keys.
        /// </summary>
        private static void StringToPropVariant(string value, out tag_inner_PROPVARIANT propvarValue)
        {
            Check.NotEmpty(value, "value");

            var properties = (IPortableDeviceValues)new PortableDeviceTypesLib.PortableDeviceValuesClass();
            var key = new _tagpropertykey
            {
                fmtid = new Guid(0xEF6B490D, 0x5CD8, 0x437A, 0xAF, 0xFC, 0xDA, 0x8B, 0x60, 0xEE, 0x4A, 0x3C),
                pid = 2
            };
            properties.SetStringValue(ref key, value);
            properties.GetValue(ref key, out propvarValue);
        }

        public PortableDeviceFile GetFileObjectByName(PortableDeviceClass device, string file)
        {
            Check.NotEmpty(file, "file");

            // For example, "bmobile\\data\\x.db" becomes the segments s10001, bmobile, data and
            // x.db. Only backslash splits the path; a forward slash stays part of a segment's
            // name.
            file = "s10001\\" + file;
            var path = file.Split('\\');
            return SearchFileObject(ContentHelper.GetContents(device), path, 0);
        }

        /// <summary>
        /// Get <see cref="PortableDeviceFolder"/> by path
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="folder">path</param>
        /// <returns>Portable device, null if not found</returns>
        public PortableDeviceFolder GetFolderObjectByName(PortableDeviceClass device, string folder)
        {
            Check.NotEmpty(folder, "folder");

            folder = "s10001\\" + folder;
            var path = folder.Split('\\');
            return SearchFolderObject(ContentHelper.GetContents(device), path, 0);
        }

        /// <summary>
        /// The pointer counts the levels already matched; after the increment, path[pointer - 1] is
        /// this level's segment. The first child whose name matches decides the outcome, and later
        /// children with the same name are never tried. The result is null when no child matches,
        /// when a middle segment names a file, or when the last segment names a folder.
        /// </summary>
        public static PortableDeviceFile SearchFileObject(PortableDeviceFolder folder, string[] path, int pointer)
        {
            pointer++; //Current deep in path-tree
            foreach (var wpdObject in folder.Files)
            {
                if (wpdObject.Name.Equals(path[pointer - 1]))
                {
                    if (pointer == path.Length)
                    {
                        //file is in object tree
                        return wpdObject as PortableDeviceFile;
                    }
                    var subFolder = wpdObject as PortableDeviceFolder;
                    return subFolder == null ? null : SearchFileObject(subFolder, path, pointer);
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors SearchFileObject, except that the last segment must name a PortableDeviceFolder.
        /// For "s10001\\bmobile" the walk matches s10001 at the root, then bmobile one level down,
        /// and returns that folder.
        /// </summary>
        public static PortableDeviceFolder SearchFolderObject(PortableDeviceFolder folder, string[] path, int pointer)
        {
            pointer++; //Current deep in path-tree
            foreach (var wpdObject in folder.Files)
            {
                if (wpdObject.Name.Equals(path[pointer - 1]))
                {
                    if (pointer == path.Length)
                    {
                        //folder is in object tree
                        return wpdObject as PortableDeviceFolder;
                    }
                    var subFolder = wpdObject as PortableDeviceFolder;
                    return subFolder == null ? null : SearchFolderObject(subFolder, path, pointer);
                }
            }
            return null;
        }
    }
}

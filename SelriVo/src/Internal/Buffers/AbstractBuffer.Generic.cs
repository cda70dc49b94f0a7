/*
 * Keeps an in-memory collection of entities and exchanges it with a mobile device as a JSON file
 * under bmobile\inspections. Receive finds the newest matching file on the device, downloads it to
 * the temp folder, optionally unwraps a Base64 envelope and decrypts it, checks the checksum and
 * then replaces Collection. Insert, Remove, Replace and RemoveAll change only Collection.Items in
 * memory and set Dirty; the device sees the changes only after Send. Send serializes Collection
 * with a blank checksum and the current version, optionally adds a checksum and encrypts, uploads
 * a tmp_ copy and then renames it over the target. Constants.Settings switches encryption,
 * checksums and debug output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BxCommonInterface;
using static SelriVo.Internal.Helpers;
using SelriVo.Json;

namespace SelriVo.Internal.Buffers
{
    internal abstract class AbstractBuffer<T, TCollection> : IDriverBuffer<T> where T : Entity where TCollection : AbstractCollection<T>
    {
        /// <summary>
        /// _readFilename is the base name that Receive looks up. _writeFilename is used by Send and
        /// as the name of the debug copy.
        /// </summary>
        private readonly string _readFilename;
        private readonly string _writeFilename;

        private readonly IJsonHandler _jsonHandler;

        private readonly ISecurityHandler _securityHandler;
        /// <summary>
        /// Not readonly because SetDevice swaps the target device.
        /// </summary>
        private IMobileDevice _device;

        protected AbstractBuffer(AbstractCollection<T> collection,
            IMobileDevice device,
            IJsonHandler jsonHandler,
            ISecurityHandler securityHandler,
            string writeFilename,
            string readFilename)
        {
            Collection = Check.NotNull(collection, nameof(collection));

            _readFilename = Check.NotEmpty(readFilename, nameof(readFilename));
            _writeFilename = Check.NotEmpty(writeFilename, nameof(writeFilename));

            _device = Check.NotNull(device, nameof(device));
            _jsonHandler = Check.NotNull(jsonHandler, nameof(jsonHandler));
            _securityHandler = Check.NotNull(securityHandler, nameof(securityHandler));
        }

        /// <summary>
        /// Receive replaces this object with the one it deserializes, so subclasses must not keep
        /// their own reference to it.
        /// </summary>
        protected AbstractCollection<T> Collection { get; private set; }

        /// <summary>
        /// Insert, Remove, Replace and RemoveAll set this to true; none of the code here sets it
        /// back to false.
        /// </summary>
        public bool Dirty { get; protected set; }


        public List<T> GetContent()
        {
            // ToList returns a new list, so adding to or removing from the result leaves
            // Collection.Items unchanged, but the entities themselves are shared.
            return Collection.Items.ToList();
        }

        public virtual T GetContentById(string id)
        {
            Check.NotEmpty(id, nameof(id));
            // Returns only the first item whose Id matches, or null when no Id matches.
            return Collection.Items.FirstOrDefault(item => item.Id.Equals(id));
        }

        public string GetLastVersionOfFile(string filename)
        {
            Check.NotEmpty(filename, nameof(filename));

            // The file name is matched against whatever this folder lists, so every buffer
            // searches the same folder.
            List<string> filesInFolder = _device.GetFilesInDirectory(@"bmobile\inspections");
            var filesToCheck = new List<string>();

            // The match is a prefix of the name without extension. For "checklists.json" the
            // prefix is "checklists", so "checklists2.json" matches but "tmp_checklists.json" does
            // not.
            foreach (var file in filesInFolder)
                if (file.StartsWith(Path.GetFileNameWithoutExtension(filename)))
                    filesToCheck.Add(file);

            // If nothing matches, the plain name comes back, so callers still build a valid path.
            if (filesToCheck.Count == 0)
                return filename;

            // Only digits form the sort key, with leading zeros dropped, so "checklists007.json"
            // and "checklists7.json" tie. A name with no digits gets an empty key and sorts before
            // any numbered name. OrderBy is stable, so tied names keep the listing order and
            // LastOrDefault takes the last of them.
            var removeNonDigits = new Regex("[^0-9]");

            // Digits are compared by numeric value: "checklists10.json" wins over "checklists9.json".
            var latest = filesToCheck
                .OrderBy(x => removeNonDigits.Replace(x, String.Empty).TrimStart('0').Length)
                .ThenBy(x => removeNonDigits.Replace(x, String.Empty).TrimStart('0'), StringComparer.Ordinal)
                .LastOrDefault();

            return latest;
        }

        public void Insert(T t)
        {
            Check.NotNull(t, "inserted item");

            // Add does not look at Ids, so repeated inserts can store duplicates; Replace is the
            // method that checks Ids.
            Collection.Items.Add(t);
            Dirty = true;
        }

        public virtual bool ItemExists(T t)
        {
            // Only Ids are compared, not the other fields.
            return Collection.Items.Any(item => item.Id.Equals(t.Id));
        }

        public void Receive()
        {
            // GetTempPath ends with a separator, so tempDir + readFile forms a path. That path
            // must match the file DownloadFileFromDevice writes.
            var tempDir = Path.GetTempPath(); 

            // readFile can differ from _readFilename, for example "results3.json" when the device
            // has numbered copies.
            var readFile = GetLastVersionOfFile(_readFilename);
            var filePath = @"bmobile\inspections\" + readFile;

            // When the file is missing, the else branch keeps the existing Collection object and
            // its Checksum and Version, but resets its items to an empty list.
            if (_device.FileExists(filePath))
            {
                _device.DownloadFileFromDevice(filePath, tempDir);
                string content;

                if (Constants.Settings.Encryption)
                {

                    // When encrypted, the file holds JSON whose Data property carries the Base64
                    // ciphertext, the same envelope that Send writes.
                    var deserializedBase64 = _jsonHandler.Deserialize<Base64Data>(_jsonHandler.ReadJsonFile(tempDir + readFile));

                    if (deserializedBase64.Data != null)
                    {
                        byte[] data = null;

                        try
                        {
                            // A malformed Base64 value becomes the same CommunicationException
                            // with Fail status as a missing Data value.
                            data = Convert.FromBase64String(deserializedBase64.Data);
                        }
                        catch (FormatException)
                        {
                            throw new CommunicationException("Invalid file content: " + readFile, ComStatus.Fail);
                        }
                        content = _securityHandler.DecryptContent(data);
                    }
                    else
                    {
                        throw new CommunicationException("Invalid file content: " + readFile, ComStatus.Fail);
                    }
                }
                else
                {
                    content = _jsonHandler.ReadJsonFile(tempDir + readFile);
                }

                if (Constants.Settings.Debug)
                {
                    // The debug copy holds the decrypted text and is named after _writeFilename.
                    _jsonHandler.CreateDebugJsonFile(content, _writeFilename, Constants.Settings.DebugFilePath);
                }

                // The received data replaces Collection only after the checksum check passes.
                var received = _jsonHandler.Deserialize<TCollection>(content);

                // The checksum is checked against the decrypted text and the checksum value read
                // from that same text. With the setting off, any parsed content is accepted.
                if (Constants.Settings.Checksum && !_securityHandler.VerifyChecksum(content, received.Checksum))
                {
                    throw new CommunicationException("Invalid checksum", ComStatus.ChecksumFail);
                }
                Collection = received;
                // Replacing a null list lets Insert, Remove and ItemExists work on Items without
                // null checks.
                if (Collection.Items == null)
                    Collection.Items = new List<T>();
            }
            else
                Collection.Items = new List<T>();
        }

        public virtual void Remove(T t)
        {
            Check.NotNull(t, t.GetType().ToString());

            // Only the first item with a matching Id is removed. If none matches, FirstOrDefault
            // gives null, List.Remove(null) removes nothing, and Dirty is still set.
            Collection.Items.Remove(Collection.Items.FirstOrDefault(item => item.Id.Equals(t.Id)));
            Dirty = true;
        }

        public void RemoveAll()
        {
            Collection.Items = new List<T>();
            Dirty = true;
        }

        public void Replace(T t)
        {
            Check.NotNull(t, t.GetType().ToString());

            // Because the old item is removed and the new one is appended, a replaced item moves
            // to the end of the list. ItemExists and Remove are virtual, so overrides change how
            // Replace works.
            if (ItemExists(t))
                Remove(t);

            Insert(t);
            Dirty = true;
        }

        public void Send()
        {
            // The checksum field is blanked before serializing so the JSON contains an empty
            // "checksum" value. ShaHandler.GetContentWithChecksum looks for exactly that empty
            // field.
            Collection.Checksum = "";
            Collection.Version = Json.Version.Number;
            

            var contentString = _jsonHandler.Serialize(Collection);
            _jsonHandler.Validate(contentString, "checklists_schema.json");

            // The checksum is added before encryption, so it covers the plaintext JSON.
            if(Constants.Settings.Checksum)
            {
                contentString = _securityHandler.GenerateAndAddChecksum(contentString);
            }

            // Send writes to the newest matching name, so if the device has "results2.json", that
            // file is overwritten instead of "results.json".
            var writeFile = GetLastVersionOfFile(_writeFilename);
            var filePath = @"bmobile\inspections\" + writeFile;
            // The local file is also named "tmp_" + writeFile, so an upload into the folder is
            // expected to appear at this path.
            var tempFilePath =  @"bmobile\inspections\tmp_" + writeFile;

            string localPath;

            if (Constants.Settings.Encryption)
            {
                // This produces the same Base64Data envelope that Receive unwraps.
                var base64Data = new Base64Data {Data = Convert.ToBase64String(_securityHandler.EncryptContent(contentString))};
                var serializedBase64 = _jsonHandler.Serialize(base64Data);

                localPath = _jsonHandler.FileFromByteArray(
                    Encoding.UTF8.GetBytes(serializedBase64),
                    "tmp_" + writeFile);
            }
            else
            {
                localPath = _jsonHandler.FileFromByteArray(
                    Encoding.UTF8.GetBytes(contentString), 
                    "tmp_" + writeFile);
            }

            // The free space on the device is compared with the size of the local file that will
            // be uploaded.
            if (_device.FreeSpaceInStorage >= _jsonHandler.GetSize(localPath))
            {
                // A stale tmp_ file is deleted first, so the existence check after the upload
                // reflects only this upload.
                if (_device.FileExists(tempFilePath))
                    _device.DeleteFile(tempFilePath);

                _device.UploadFileToDevice(localPath, @"bmobile\inspections");

                // If the tmp_ file is present, the upload counts as successful; if not, a Timeout
                // is raised and the old target file is left untouched.
                if (_device.FileExists(tempFilePath))
                {
                    // The old target is deleted first so that RenameFile can take its name.
                    if(_device.FileExists(filePath))
                        _device.DeleteFile(filePath);
                    
                     _device.RenameFile(tempFilePath, writeFile);
                }
                else
                {
                    throw new CommunicationException(ComStatus.Timeout);
                }
            }
            else
            {
                throw new CommunicationException(ComStatus.TransferQueueFull);
            }
            
            // The local temporary file is deleted only after a successful upload and rename.
            File.Delete(localPath);
        }

        public void SetDevice(IMobileDevice device)
        {
            // Only the device changes; Collection and Dirty keep their current values.
            Check.NotNull(device, nameof(device));
            _device = device;
        }
    }
}

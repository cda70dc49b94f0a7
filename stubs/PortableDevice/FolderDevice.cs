// Stand-in for a Windows Portable Devices mobile device (part of the PortableDeviceApiLib replacement): one folder
// is the device. "DEVICE" is the root object and "s10001" its only storage, the folder itself; objects below it
// are files and folders, their ids the paths relative to the folder. The optional file device.txt in the folder
// holds the identity as name=value lines (FriendlyName, Model, SerialNumber, Firmware) and is not storage content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PortableDeviceTypesLib;
using ComStream = System.Runtime.InteropServices.ComTypes.IStream;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace PortableDeviceApiLib
{
    internal class FolderDevice : IPortableDeviceContent, IPortableDeviceProperties, IPortableDeviceResources, IPortableDeviceCapabilities
    {
        internal const int E_NOT_FOUND = unchecked((int)0x80070490);
        internal const int E_WPD_DEVICE_ALREADY_OPENED = unchecked((int)0x802A0001);
        internal const int E_WPD_DEVICE_NOT_OPEN = unchecked((int)0x802A0002);
        private const int E_DEVICE_NOT_CONNECTED = unchecked((int)0x8007048F);
        private const int E_ALREADY_EXISTS = unchecked((int)0x800700B7);
        private const int E_NOTIMPL = unchecked((int)0x80004001);
        private const string DeviceId = "DEVICE";
        private const string StorageId = "s10001";
        private const string IdentityFile = "device.txt";

        private static readonly Guid ObjectProperties = new Guid("EF6B490D-5CD8-437A-AFFC-DA8B60EE4A3C");
        private static readonly Guid DeviceProperties = new Guid("26D4979A-E643-4626-9E2B-736DC0C92FDC");
        private static readonly Guid StorageProperties = new Guid("01A3057A-74D6-4E80-BEA7-DC4C212CE50A");
        private static readonly Guid CommonCommand = new Guid("F0422A9C-5DC8-4440-B5BD-5DF28835658A");
        private static readonly Guid ObjectPropertiesCommand = new Guid("9E5582E4-0814-44E6-981A-B2998D583804");
        private static readonly Guid ObjectManagementCommand = new Guid("EF1E43DD-A9ED-4341-8BCC-186192AEA089");
        private static readonly Guid ObjectResourcesCommand = new Guid("B3A2B22D-A595-4108-BE0A-FC3C965F3D4A");
        private static readonly Guid ObjectEnumerationCommand = new Guid("B7474E91-E7F8-4AD9-B400-AD1A4B58EEEC");
        private static readonly Guid DefaultResource = new Guid("E81E79BE-34F0-41BF-B53F-F1A06AE87842");
        private static readonly Guid FolderType = new Guid("27E2E392-A111-48E0-AB0C-E17705A05F85");
        private static readonly Guid FunctionalObjectType = new Guid("99ED0160-17FF-4C44-9D98-1D7A6F941921");
        private static readonly Guid GenericFileType = new Guid("0085E0A6-8D34-45D7-BC5C-447E59C73D48");

        private readonly string _folder;

        public FolderDevice(string folder)
        {
            _folder = Path.GetFullPath(folder);
        }

        private static _tagpropertykey Key(Guid fmtid, uint pid)
        {
            return new _tagpropertykey { fmtid = fmtid, pid = pid };
        }

        private string PathOf(string objectId)
        {
            var path = objectId == StorageId ? _folder : Path.Combine(_folder, objectId.Replace('/', Path.DirectorySeparatorChar));
            if (objectId == DeviceId || objectId == IdentityFile || (!File.Exists(path) && !Directory.Exists(path)))
                throw new COMException("No such object: " + objectId, E_NOT_FOUND);
            return path;
        }

        private PortableDeviceValuesClass ObjectValues(string objectId)
        {
            var values = new PortableDeviceValuesClass();
            var v = values.Values;
            v[Key(ObjectProperties, 2)] = objectId;
            if (objectId == DeviceId)
            {
                if (!Directory.Exists(_folder))
                    throw new COMException("The device is not connected.", E_DEVICE_NOT_CONNECTED);
                var identity = ReadIdentity();
                v[Key(ObjectProperties, 3)] = "";
                v[Key(ObjectProperties, 7)] = FunctionalObjectType;
                v[Key(ObjectProperties, 12)] = DeviceId;
                v[Key(DeviceProperties, 3)] = Identity(identity, "Firmware", "");
                v[Key(DeviceProperties, 8)] = Identity(identity, "Model", "");
                v[Key(DeviceProperties, 9)] = Identity(identity, "SerialNumber", Path.GetFileName(_folder));
                v[Key(DeviceProperties, 12)] = Identity(identity, "FriendlyName", Path.GetFileName(_folder));
                return values;
            }

            var path = PathOf(objectId);
            var name = Path.GetFileName(path);
            var slash = objectId.LastIndexOf('/');
            v[Key(ObjectProperties, 3)] = objectId == StorageId ? DeviceId : slash < 0 ? StorageId : objectId.Substring(0, slash);
            v[Key(ObjectProperties, 4)] = name;
            v[Key(ObjectProperties, 12)] = name;
            if (objectId == StorageId)
            {
                v[Key(ObjectProperties, 7)] = FunctionalObjectType;
                v[Key(StorageProperties, 2)] = 3u; // fixed RAM
                v[Key(StorageProperties, 5)] = (ulong)FreeSpace();
                v[Key(StorageProperties, 7)] = "Folder " + name;
            }
            else if (Directory.Exists(path))
            {
                v[Key(ObjectProperties, 7)] = FolderType;
            }
            else
            {
                v[Key(ObjectProperties, 7)] = GenericFileType;
                v[Key(ObjectProperties, 11)] = (ulong)new FileInfo(path).Length;
            }
            return values;
        }

        private Dictionary<string, string> ReadIdentity()
        {
            var file = Path.Combine(_folder, IdentityFile);
            var identity = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (var line in File.ReadAllLines(file))
                {
                    var at = line.IndexOf('=');
                    if (at > 0)
                        identity[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
                }
            }
            return identity;
        }

        private static string Identity(Dictionary<string, string> identity, string name, string fallback)
        {
            string value;
            return identity.TryGetValue(name, out value) ? value : fallback;
        }

        private long FreeSpace()
        {
            // The drive whose root is the longest prefix of the folder holds it.
            var drive = DriveInfo.GetDrives()
                .Where(d => d.IsReady && _folder.StartsWith(d.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .FirstOrDefault();
            return drive == null ? 0 : drive.AvailableFreeSpace;
        }

        public void EnumObjects(uint dwFlags, string pszParentObjectID, IPortableDeviceValues pFilter, out IEnumPortableDeviceObjectIDs ppEnum)
        {
            if (pszParentObjectID == DeviceId)
            {
                ppEnum = new ObjectIdEnumerator(new[] { StorageId });
                return;
            }

            var path = PathOf(pszParentObjectID);
            var prefix = pszParentObjectID == StorageId ? "" : pszParentObjectID + "/";
            var children = Directory.Exists(path)
                ? Directory.GetFileSystemEntries(path).Select(Path.GetFileName)
                    .Where(n => !(prefix.Length == 0 && n == IdentityFile))
                    .OrderBy(n => n, StringComparer.Ordinal).Select(n => prefix + n).ToArray()
                : new string[0];
            ppEnum = new ObjectIdEnumerator(children);
        }

        public void Properties(out IPortableDeviceProperties ppProperties)
        {
            ppProperties = this;
        }

        public void Transfer(out IPortableDeviceResources ppResources)
        {
            ppResources = this;
        }

        public void GetSupportedProperties(string pszObjectID, out IPortableDeviceKeyCollection ppKeys)
        {
            var keys = new PortableDeviceKeyCollectionClass();
            keys.Keys.AddRange(ObjectValues(pszObjectID).Values.Keys);
            ppKeys = keys;
        }

        public void GetValues(string pszObjectID, IPortableDeviceKeyCollection pKeys, out IPortableDeviceValues ppValues)
        {
            var all = ObjectValues(pszObjectID).Values;
            var values = new PortableDeviceValuesClass();
            foreach (var key in pKeys == null ? all.Keys.ToList() : ((PortableDeviceKeyCollectionClass)pKeys).Keys)
            {
                object value;
                if (all.TryGetValue(key, out value))
                    values.Values[key] = value;
            }
            ppValues = values;
        }

        public void GetStream(string pszObjectID, ref _tagpropertykey key, uint dwMode, ref uint pdwOptimalBufferSize, out IStream ppStream)
        {
            var path = PathOf(pszObjectID);
            if (key.fmtid != DefaultResource || key.pid != 0 || dwMode != 0 || !File.Exists(path))
                throw new COMException("Only the default resource of a file can be read.", E_NOTIMPL);
            pdwOptimalBufferSize = 4096;
            ppStream = new DeviceStream(new MemoryStream(File.ReadAllBytes(path)), null);
        }

        /// <summary>
        /// Of pValues only the parent id (pid 3) and the original file name (pid 12) are read, so
        /// any other properties given for the new object have no effect. ppszCookie, which WPD uses
        /// to identify the transfer, is ignored.
        /// </summary>
        public void CreateObjectWithPropertiesAndData(IPortableDeviceValues pValues, out IStream ppData, ref uint pdwOptimalWriteBufferSize, ref string ppszCookie)
        {
            var values = (PortableDeviceValuesClass)pValues;
            var parent = PathOf(values.Get<string>(Key(ObjectProperties, 3)));
            var name = values.Get<string>(Key(ObjectProperties, 12));
            if (!Directory.Exists(parent) || name.IndexOfAny(new[] { '/', '\\' }) >= 0)
                throw new COMException("Invalid parent or name.", E_NOT_FOUND);
            pdwOptimalWriteBufferSize = 4096;
            ppData = new DeviceStream(new MemoryStream(), Path.Combine(parent, name));
        }

        /// <summary>
        /// dwOptions is not read. A folder always goes through Directory.Delete without recursion,
        /// which throws IOException when the folder has entries, whereas WPD also removes the
        /// contents when PORTABLE_DEVICE_DELETE_WITH_RECURSION is passed. ppResults is left as
        /// passed instead of receiving one result per object. The first object that fails ends the
        /// call with an exception, and the objects before it stay deleted.
        /// </summary>
        public void Delete(uint dwOptions, IPortableDevicePropVariantCollection pObjectIDs, ref IPortableDevicePropVariantCollection ppResults)
        {
            foreach (string objectId in ((PortableDevicePropVariantCollectionClass)pObjectIDs).Values)
            {
                var path = PathOf(objectId);
                if (objectId == StorageId)
                    throw new COMException("The storage cannot be deleted.", E_NOTIMPL);
                if (Directory.Exists(path))
                    Directory.Delete(path);
                else
                    File.Delete(path);
            }
        }

        public void GetSupportedCommands(out IPortableDeviceKeyCollection ppCommands)
        {
            var commands = new PortableDeviceKeyCollectionClass();
            commands.Keys.AddRange(new[]
            {
                Key(ObjectEnumerationCommand, 2), Key(ObjectEnumerationCommand, 3), Key(ObjectEnumerationCommand, 4),
                Key(ObjectPropertiesCommand, 2), Key(ObjectPropertiesCommand, 4), Key(ObjectPropertiesCommand, 5),
                Key(ObjectManagementCommand, 3), Key(ObjectManagementCommand, 7),
                Key(ObjectResourcesCommand, 4), Key(ObjectResourcesCommand, 5), Key(ObjectResourcesCommand, 7)
            });
            ppCommands = commands;
        }

        /// <summary>
        /// Only the property-set command is served, and of its values only the original file name, which
        /// renames the object.
        /// </summary>
        public IPortableDeviceValues SendCommand(PortableDeviceValuesClass parameters)
        {
            if (parameters.Get<Guid>(Key(CommonCommand, 1001)) != ObjectPropertiesCommand || parameters.Get<uint>(Key(CommonCommand, 1002)) != 5)
                throw new COMException("Command not supported.", E_NOTIMPL);

            var path = PathOf(parameters.Get<string>(Key(ObjectPropertiesCommand, 1001)));
            var properties = parameters.Get<PortableDeviceValuesClass>(Key(ObjectPropertiesCommand, 1004));
            var target = Path.Combine(Path.GetDirectoryName(path), properties.Get<string>(Key(ObjectProperties, 12)));
            if (File.Exists(target) || Directory.Exists(target))
                throw new COMException("An object with that name exists.", E_ALREADY_EXISTS);
            if (Directory.Exists(path))
                Directory.Move(path, target);
            else
                File.Move(path, target);
            // The result bag stays empty. A WPD driver's results for a set-values command carry
            // WPD_PROPERTY_COMMON_HRESULT and per-property results, and none of these are given
            // here.
            return new PortableDeviceValuesClass();
        }

        private class ObjectIdEnumerator : IEnumPortableDeviceObjectIDs
        {
            private readonly string[] _ids;
            private int _next;

            public ObjectIdEnumerator(string[] ids)
            {
                _ids = ids;
            }

            /// <summary>
            /// cObjects is not read: each call fetches at most one id, where WPD's Next returns up
            /// to cObjects ids. pcFetched becomes 0 once the list is used up.
            /// </summary>
            public void Next(uint cObjects, out string pObjIDs, ref uint pcFetched)
            {
                pObjIDs = _next < _ids.Length ? _ids[_next++] : null;
                pcFetched = pObjIDs == null ? 0u : 1u;
            }
        }

        /// <summary>
        /// A read stream over a file's data, or a write stream whose data becomes the file at Commit.
        /// </summary>
        private class DeviceStream : IStream, ComStream
        {
            private readonly MemoryStream _data;
            private readonly string _target;

            public DeviceStream(MemoryStream data, string target)
            {
                _data = data;
                _target = target;
            }

            public void Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                var read = _data.Read(pv, 0, cb);
                if (pcbRead != IntPtr.Zero)
                    Marshal.WriteInt32(pcbRead, read);
            }

            public void Write(byte[] pv, int cb, IntPtr pcbWritten)
            {
                if (_target == null)
                    throw new COMException("The stream is read-only.", unchecked((int)0x80030005));
                _data.Write(pv, 0, cb);
                if (pcbWritten != IntPtr.Zero)
                    Marshal.WriteInt32(pcbWritten, cb);
            }

            public void Commit(int grfCommitFlags)
            {
                if (_target == null)
                    return;
                if (!Directory.Exists(Path.GetDirectoryName(_target)))
                    throw new COMException("The parent object is gone.", E_NOT_FOUND);
                File.WriteAllBytes(_target, _data.ToArray());
            }

            public void Clone(out ComStream ppstm) { throw new NotImplementedException(); }
            public void CopyTo(ComStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotImplementedException(); }
            public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotImplementedException(); }
            public void Revert() { throw new NotImplementedException(); }
            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { throw new NotImplementedException(); }
            public void SetSize(long libNewSize) { throw new NotImplementedException(); }
            public void Stat(out STATSTG pstatstg, int grfStatFlag) { throw new NotImplementedException(); }
            public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotImplementedException(); }
        }
    }
}

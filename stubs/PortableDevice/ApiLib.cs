// Stand-in for the PortableDeviceApiLib interop (Windows Portable Devices), with only the members that
// SelriVo/src/Internal/Wpd calls. Each subfolder of the folder named by the environment variable
// WPD_DEVICES_FOLDER is one device; its full path is the PnP id and the folder itself is the storage "s10001".
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace PortableDeviceApiLib
{
    public struct _tagpropertykey
    {
        public Guid fmtid;
        public uint pid;
    }

    /// <summary>
    /// Opaque to the caller: carries a value from IPortableDeviceValues.GetValue to a collection.
    /// </summary>
    public struct tag_inner_PROPVARIANT
    {
        internal object Value;
    }

    public interface IStream
    {
    }

    public interface IPortableDeviceValues
    {
        void GetStringValue(ref _tagpropertykey key, out string pValue);
        void GetGuidValue(ref _tagpropertykey key, out Guid pValue);
        void GetUnsignedLargeIntegerValue(ref _tagpropertykey key, out ulong pValue);
        void GetValue(ref _tagpropertykey key, out tag_inner_PROPVARIANT pValue);
        void SetStringValue(ref _tagpropertykey key, string value);
        void SetGuidValue(ref _tagpropertykey key, ref Guid value);
        void SetUnsignedIntegerValue(ref _tagpropertykey key, uint value);
        void SetUnsignedLargeIntegerValue(ref _tagpropertykey key, ulong value);
        void SetIPortableDeviceValuesValue(ref _tagpropertykey key, IPortableDeviceValues value);
    }

    public interface IPortableDeviceKeyCollection
    {
        void GetCount(ref uint pcElems);
        void GetAt(uint dwIndex, ref _tagpropertykey pKey);
        void Add(ref _tagpropertykey key);
    }

    public interface IPortableDevicePropVariantCollection
    {
        void Add(ref tag_inner_PROPVARIANT pValue);
    }

    public interface IEnumPortableDeviceObjectIDs
    {
        void Next(uint cObjects, out string pObjIDs, ref uint pcFetched);
    }

    public interface IPortableDeviceProperties
    {
        void GetSupportedProperties(string pszObjectID, out IPortableDeviceKeyCollection ppKeys);
        void GetValues(string pszObjectID, IPortableDeviceKeyCollection pKeys, out IPortableDeviceValues ppValues);
    }

    public interface IPortableDeviceResources
    {
        void GetStream(string pszObjectID, ref _tagpropertykey key, uint dwMode, ref uint pdwOptimalBufferSize, out IStream ppStream);
    }

    public interface IPortableDeviceCapabilities
    {
        void GetSupportedCommands(out IPortableDeviceKeyCollection ppCommands);
    }

    public interface IPortableDeviceContent
    {
        void EnumObjects(uint dwFlags, string pszParentObjectID, IPortableDeviceValues pFilter, out IEnumPortableDeviceObjectIDs ppEnum);
        void Properties(out IPortableDeviceProperties ppProperties);
        void Transfer(out IPortableDeviceResources ppResources);
        void CreateObjectWithPropertiesAndData(IPortableDeviceValues pValues, out IStream ppData, ref uint pdwOptimalWriteBufferSize, ref string ppszCookie);
        void Delete(uint dwOptions, IPortableDevicePropVariantCollection pObjectIDs, ref IPortableDevicePropVariantCollection ppResults);
    }

    public class PortableDeviceManager
    {
        public const string DevicesFolderVariable = "WPD_DEVICES_FOLDER";

        private string[] _devices = new string[0];

        public void RefreshDeviceList()
        {
            var folder = Environment.GetEnvironmentVariable(DevicesFolderVariable);
            _devices = string.IsNullOrEmpty(folder) || !Directory.Exists(folder)
                ? new string[0]
                : Directory.GetDirectories(folder).Select(Path.GetFullPath).OrderBy(d => d, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// With a null array only the count is returned; otherwise up to pcPnPDeviceIDs ids are copied.
        /// </summary>
        public void GetDevices(string[] pPnPDeviceIDs, ref uint pcPnPDeviceIDs)
        {
            if (pPnPDeviceIDs == null)
            {
                pcPnPDeviceIDs = (uint)_devices.Length;
                return;
            }

            var count = Math.Min(Math.Min(pcPnPDeviceIDs, (uint)pPnPDeviceIDs.Length), (uint)_devices.Length);
            Array.Copy(_devices, pPnPDeviceIDs, count);
            pcPnPDeviceIDs = count;
        }
    }

    public class PortableDeviceClass
    {
        private FolderDevice _device;

        /// <summary>
        /// pClientInfo is ignored in this stub, whereas Windows Portable Devices uses the client
        /// information to identify the calling application to the device driver.
        /// </summary>
        public void Open(string pszPnPDeviceID, IPortableDeviceValues pClientInfo)
        {
            if (_device != null)
                throw new COMException("The device is already open.", FolderDevice.E_WPD_DEVICE_ALREADY_OPENED);
            if (string.IsNullOrEmpty(pszPnPDeviceID) || !Directory.Exists(pszPnPDeviceID))
                throw new COMException("No such device: " + pszPnPDeviceID, FolderDevice.E_NOT_FOUND);
            _device = new FolderDevice(pszPnPDeviceID);
        }

        public void Close()
        {
            _device = null;
        }

        public void Content(out IPortableDeviceContent ppContent)
        {
            ppContent = OpenDevice();
        }

        public void Capabilities(out IPortableDeviceCapabilities ppCapabilities)
        {
            ppCapabilities = OpenDevice();
        }

        public void SendCommand(uint dwFlags, IPortableDeviceValues pParameters, out IPortableDeviceValues ppResults)
        {
            // The parameters are cast to the concrete PortableDeviceValuesClass, so any other
            // IPortableDeviceValues implementation fails here with an InvalidCastException, while
            // the real IPortableDevice.SendCommand accepts any implementation of the interface.
            ppResults = OpenDevice().SendCommand((PortableDeviceTypesLib.PortableDeviceValuesClass)pParameters);
        }

        private FolderDevice OpenDevice()
        {
            if (_device == null)
                throw new COMException("The device is not open.", FolderDevice.E_WPD_DEVICE_NOT_OPEN);
            return _device;
        }
    }
}

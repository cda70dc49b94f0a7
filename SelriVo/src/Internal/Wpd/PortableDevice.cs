using PortableDeviceApiLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SelriVo.Internal.Wpd
{
    /// <summary>
    /// IMobileDevice over one WPD device id; property reads require Connect first.
    /// </summary>
    internal class PortableDevice : IMobileDevice
    {
        private readonly PortableDeviceClass _device;
        private readonly FileHandler _fileHandler;
        private readonly PropertyHandler _propertyHandler;
        private readonly Capabilities _capabilities;
        private bool _isConnected;

        //Constructor
        public PortableDevice(string deviceId)
        {
            _device = new PortableDeviceClass();
            DeviceId = deviceId;
            _fileHandler = new FileHandler();
            _propertyHandler = new PropertyHandler(_device, this);
            _capabilities = new Capabilities();
            _isConnected = false;
        }

        /// <summary>
        /// Connected
        /// </summary>
        public bool Connected
        {
            get { return _isConnected; }
        }

        /// <summary>
        /// Device id
        /// </summary>
        public string DeviceId { get; }

        /// <summary>
        /// Connect device
        /// </summary>
        public void Connect()
        {
            if (_isConnected)
            {
                return;
            }

            IPortableDeviceValues clientInformation =
                new PortableDeviceTypesLib.PortableDeviceValuesClass() as IPortableDeviceValues;

            // Empty client information is passed, so the open uses default settings.
            _device.Open(DeviceId, clientInformation);
            _isConnected = true;
        }

        public bool CheckCapabilities()
        {
            _capabilities.ExtractCommands(_device);
            return _capabilities.Check();
        }

        /// <summary>
        /// Disconnect device
        /// </summary>
        public void Disconnect()
        {
            if (!_isConnected)
            {
                return;
            }

            _device.Close();
            _isConnected = false;
        }

        /// <summary>
        /// Ping device
        /// </summary>
        public bool Ping()
        {
            try
            {
                var serial = SerialNumber;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if file exists
        /// </summary>
        /// <param name="file">file</param>
        /// <returns>true if found</returns>
        public bool FileExists(string file)
        {
            return _fileHandler.FileExistsInDevice(_device, file);
        }

        /// <summary>
        /// Download file from device
        /// </summary>
        /// <param name="fileToDownload">Path to file on device</param>
        /// <param name="saveToPath">Path to file on local machine</param>
        public void DownloadFileFromDevice(string fileToDownload, string saveToPath)
        {
            _fileHandler.DownloadFileFromDevice(_device, fileToDownload, saveToPath);
        }

        /// <summary>
        /// Get files in device folder
        /// </summary>
        /// <param name="path">folder path</param>
        /// <returns>List of file names</returns>
        public List<string> GetFilesInDirectory(string path)
        {
            var files = _fileHandler.GetFilesInDirectory(_device, path);
            return files.Select(file => file.Name).ToList();
        }

        /// <summary>
        /// Upload file to device
        /// </summary>
        /// <param name="sourceFile">Source file on local machine</param>
        /// <param name="uploadPath">Upload folder path on device</param>
        public void UploadFileToDevice(string sourceFile, string uploadPath)
        {
            _fileHandler.UploadFileToDevice(_device, sourceFile, uploadPath);
        }

        /// <summary>
        /// Rename file
        /// </summary>
        /// <param name="sourceFile">file in device</param>
        /// <param name="newFilename">new file name</param>
        public void RenameFile(string sourceFile, string newFilename)
        {
            _fileHandler.RenameFile(_device, sourceFile, newFilename);
        }

        /// <summary>
        /// Delete file
        /// </summary>
        /// <param name="file">file</param>
        public void DeleteFile(string file)
        {
            _fileHandler.DeleteFile(_device, this, file);
        }

        /// <summary>
        /// Free space in storage
        /// </summary>
        public long FreeSpaceInStorage
        {
            get
            {
                // The property handler returns this VT_UI8 value as decimal text, which is parsed
                // back to bytes.
                return long.Parse(_propertyHandler.GetDeviceProperty("s10001",
                    PropertyKeys.WPD_STORAGE_FREE_SPACE_IN_BYTES));
            }
        }

        /// <summary>
        /// Friendly Name
        /// </summary>
        public string FriendlyName
        {
            get
            {
                return _propertyHandler.GetDeviceProperty("DEVICE",
                    PropertyKeys.WPD_DEVICE_FRIENDLY_NAME);
            }
        }

        /// <summary>
        /// Firmware version
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                return _propertyHandler.GetDeviceProperty("DEVICE",
                    PropertyKeys.WPD_DEVICE_FIRMWARE_VERSION);
            }
        }

        /// <summary>
        /// Model name
        /// </summary>
        public string ModelName
        {
            get
            {
                return _propertyHandler.GetDeviceProperty("DEVICE",
                    PropertyKeys.WPD_DEVICE_MODEL_NAME);
            }
        }

        /// <summary>
        /// Serial number
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _propertyHandler.GetDeviceProperty("DEVICE",
                    PropertyKeys.WPD_DEVICE_SERIAL_NUMBER);
            }
        }

        /// <summary>
        /// Storage type
        /// </summary>
        public string StorageType
        {
            get
            {
                return _propertyHandler.GetDeviceProperty("s10001",
                    PropertyKeys.WPD_STORAGE_TYPE);
            }
        }

        /// <summary>
        /// Storage description
        /// </summary>
        public string StorageDescription
        {
            get
            {
                return _propertyHandler.GetDeviceProperty("s10001",
                    PropertyKeys.WPD_STORAGE_DESCRIPTION);
            }
        }
    }
}

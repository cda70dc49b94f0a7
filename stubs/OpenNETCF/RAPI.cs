// Stand-in for OpenNETCF.Desktop.Communication.RAPI (ActiveSync remote API), with only the members that
// BxDriverPPC/src/CommHandler.cs calls. A local folder plays the handheld: its path is read from the
// environment variable RAPI_DEVICE_FOLDER; the device is present while that folder exists. Device paths
// such as \Application Data\CMX\a.dat map below the folder.
using System;
using System.Collections;
using System.IO;

namespace OpenNETCF.Desktop.Communication
{
    public class RAPI
    {
        public const string DeviceFolderVariable = "RAPI_DEVICE_FOLDER";

        internal static string DeviceFolder
        {
            get { return Environment.GetEnvironmentVariable(DeviceFolderVariable); }
        }

        public bool DevicePresent
        {
            get { return !string.IsNullOrEmpty(DeviceFolder) && Directory.Exists(DeviceFolder); }
        }

        public bool Connected { get; private set; }

        /// <summary>Set when a connect attempt fails.</summary>
        public Exception ThreadException { get; private set; }

        public void Connect(bool waitForInit, int timeoutSeconds)
        {
            ThreadException = null;
            if (DevicePresent)
            {
                Connected = true;
            }
            else
            {
                ThreadException = new RAPIException("No device connected.");
            }
        }

        public void Disconnect()
        {
            Connected = false;
        }

        /// <summary>Returns null when the folder of the pattern does not exist.</summary>
        public FileList EnumFiles(string fileName)
        {
            var path = ToLocalPath(fileName);
            var folder = Path.GetDirectoryName(path);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            var list = new FileList();
            foreach (var entry in Directory.GetFileSystemEntries(folder, Path.GetFileName(path)))
            {
                list.Add(new FileInformation { FileName = Path.GetFileName(entry) });
            }
            return list;
        }

        public void CopyFileFromDevice(string localFileName, string remoteFileName, bool overwrite)
        {
            var source = ToLocalPath(remoteFileName);
            Run(() => File.Copy(source, localFileName, overwrite));
        }

        public void CopyFileToDevice(string localFileName, string remoteFileName, bool overwrite)
        {
            var target = ToLocalPath(remoteFileName);
            Run(() => File.Copy(localFileName, target, overwrite));
        }

        public void DeleteDeviceFile(string fileName)
        {
            var path = ToLocalPath(fileName);
            if (!File.Exists(path))
            {
                throw new RAPIException("File not found: " + fileName);
            }
            Run(() => File.Delete(path));
        }

        public bool DeviceFileExists(string remoteFileName)
        {
            var path = ToLocalPath(remoteFileName);
            return File.Exists(path) || Directory.Exists(path);
        }

        public void CreateDeviceDirectory(string path)
        {
            var local = ToLocalPath(path);
            Run(() => Directory.CreateDirectory(local));
        }

        /// <summary>The OS version is read from the file osversion.txt ("major.minor.build") in the device folder.</summary>
        public void GetDeviceVersion(out OSVERSIONINFO versionInfo)
        {
            CheckConnected();
            string text = null;
            Run(() => text = File.ReadAllText(Path.Combine(DeviceFolder, "osversion.txt")).Trim());
            Version version;
            if (!Version.TryParse(text, out version))
            {
                throw new RAPIException("Invalid OS version: " + text);
            }
            versionInfo = new OSVERSIONINFO { dwMajorVersion = version.Major, dwMinorVersion = version.Minor, dwBuildNumber = Math.Max(version.Build, 0) };
        }

        internal static string ToLocalPath(string devicePath)
        {
            if (string.IsNullOrEmpty(DeviceFolder))
            {
                throw new RAPIException("No device connected.");
            }
            var relative = devicePath.TrimStart('\\').Replace('\\', Path.DirectorySeparatorChar);
            return Path.Combine(DeviceFolder, relative);
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (IOException e)
            {
                throw new RAPIException(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new RAPIException(e.Message);
            }
        }

        private void CheckConnected()
        {
            if (!Connected)
            {
                throw new RAPIException("Not connected.");
            }
        }
    }

    public struct OSVERSIONINFO
    {
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
    }

    public class RAPIException : Exception
    {
        public RAPIException(string message) : base(message)
        {
        }
    }

    public class FileInformation
    {
        /// <summary>
        /// Only the name is filled in here; the library's FileInformation also carries the file's
        /// attributes, size and times, which this stub does not have.
        /// </summary>
        public string FileName { get; set; }
    }

    public class FileList : CollectionBase
    {
        public FileInformation this[int index]
        {
            get { return (FileInformation)List[index]; }
        }

        internal void Add(FileInformation fileInformation)
        {
            List.Add(fileInformation);
        }
    }
}

/*
 * Manages a single shared RAPI connection to a Windows CE device and does the device-side work for
 * the driver: it reads identity registry values and the OS version, and it lists, copies and
 * deletes files under the data folder. Each remote operation first calls OpenAndCheckConnection,
 * which increments a static ongoing-operations counter and opens the link if needed, and the
 * operation's finally block decrements that counter again. Close takes the same lock and returns
 * without disconnecting while the counter is non-zero, so it never cuts off an operation in
 * progress. RAPI failures are rethrown as CommunicationException, with a status code chosen per
 * operation.
 */
using System;
using System.Collections.Generic;
using BxCommonInterface;
using OpenNETCF.Desktop.Communication;
using System.IO;
using System.Reflection;
using System.Threading;


namespace BxDriverPPC
{
    internal class CommHandler
    {
        #region Construction and Destruction

        /// <summary>
        /// Private so that instances come only from the lazy singleton, which means every caller
        /// shares one RAPI object.
        /// </summary>
        private CommHandler()
        {
            m_rapi = new RAPI();
        }

        #endregion


        #region Internal methods

        internal static CommHandler Instance
        {
            get { return m_instance.Value; }
        }

        /// <summary>
        /// Returns a list entry for the attached device, or null when no device is present or any
        /// step fails. The Ident registry Name value is used both as the entry's identifier and as
        /// its serial number, and the driver path is this assembly's location.
        /// </summary>
        internal CalibratorListItem GetDeviceOnLine()
        {
            if (!m_rapi.DevicePresent)
            {
                return null;
            }
            try
            {
                string manufacturer, model, serialNumber;

                string driverPath = Assembly.GetExecutingAssembly().Location;
                GetPPCInfo(out manufacturer, out model, out serialNumber);
                // Drops the connection that GetPPCInfo opened; if other operations are still
                // counted this returns without disconnecting, and any exception it throws also
                // makes the method return null.
                Close();

                return new CalibratorListItem(serialNumber, driverPath, manufacturer, model, serialNumber, "");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns at once if already connected. Otherwise it starts the RAPI connect and polls
        /// every 250 ms until the link reports connected or the RAPI background thread records an
        /// exception.
        /// </summary>
        internal void Open()
        {
            if (IsConnected())
            {
                return;
            }

            if (!m_rapi.DevicePresent)
            {
                throw new CommunicationException(ComStatus.ERR_NOT_FOUND);
            }

            try
            {
                m_rapi.Connect(false, 10);
                while (!m_rapi.Connected && m_rapi.ThreadException == null)
                {
                    Thread.Sleep(250);
                }
                if (m_rapi.ThreadException != null)
                {
                    throw new CommunicationException(ComStatus.ERR_UNABLE_TO_OPEN);
                }
            }
            catch (Exception)
            {
                // Every failure inside the try, including the ThreadException case just above,
                // ends up as ERR_UNABLE_TO_OPEN.
                throw new CommunicationException(ComStatus.ERR_UNABLE_TO_OPEN);
            }
        }

        // close the RAPI connection
        internal void Close()
        {
            // Holding the counter lock for the whole disconnect stops new operations from
            // incrementing the counter partway through, and any pending operation makes the call
            // return without disconnecting.
            lock (OngoingOperationsLock)
            {
                if (m_ongoingOperations != 0)
                {
                    return;
                }
                if (!m_rapi.DevicePresent)
                {
                    throw new CommunicationException(ComStatus.ERR_NOT_FOUND);
                }
                            
                try
                {
                    m_rapi.Disconnect();
                }
                catch (RAPIException)
                {
                    throw new CommunicationException(ComStatus.ERR_CLOSING_COMM);
                }
            }
        }

        // return whether RAPI connection is open or not
        internal bool IsConnected()
        {
            return m_rapi.Connected;
        }

        internal Calibrator GetCalibratorInfo()
        {
            string manufacturer, model, serialNumber;

            string softwareVersion = GetOsVersion();
            GetPPCInfo(out manufacturer, out model, out serialNumber);

            return new Calibrator()
            {
                Manufacturer = manufacturer,
                Model = model,
                SerialNumber = serialNumber,
                SoftwareVersion = softwareVersion
            };
        }

        /// <summary>
        /// Returns the names of the entries in the device data folder, or an empty array if
        /// enumeration returns null.
        /// </summary>
        internal string[] GetFileList()
        {
            OpenAndCheckConnection();

            List<string> fileNameList = new List<string>();
            try
            {
                FileList fileList = m_rapi.EnumFiles(Constants.DataFolder + @"\*");
                if (fileList != null)
                {
                    for (int i = 0; i < fileList.Count; ++i)
                    {
                        fileNameList.Add(fileList[i].FileName);
                    }
                } 
            }
            catch (RAPIException)
            {
                throw new CommunicationException(ComStatus.ERR_ACC_FILE_HB);
            }
            finally
            {
                // Undoes the increment from OpenAndCheckConnection whether the enumeration
                // succeeds or fails.
                DecrementOngoingOperations();
            }

            return fileNameList.ToArray();
        }

        internal byte[] GetFileData(string fileName)
        {
            // the file is first copied from the device to a local temp file and then read from the temp file
            string localFileName = System.IO.Path.GetTempFileName();
            OpenAndCheckConnection();

            try
            {
                // The final argument allows overwriting, which is needed because GetTempFileName
                // has already created the local file.
                m_rapi.CopyFileFromDevice(localFileName, GetFullPath(fileName), true);
            }
            catch (RAPIException)
            {
                throw new CommunicationException(fileName, ComStatus.ERR_UPLOAD);
            }
            finally
            {
                DecrementOngoingOperations();
            }

            return System.IO.File.ReadAllBytes(localFileName);
        }

        /// <summary>
        /// Makes sure the device folders exist, writes the bytes to a local temp file and copies it
        /// over any device file of the same name.
        /// </summary>
        internal void SetFileData(string fileName, byte[] data)
        {
            OpenAndCheckConnection();
            try
            {
                // This nested call increments the counter again, so here it is at least two, and
                // Close does nothing until both finally blocks have run.
                CreatePathsIfNotExists();

                string localFileName = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllBytes(localFileName, data);
                m_rapi.CopyFileToDevice(localFileName, GetFullPath(fileName), true);
            }
            catch (RAPIException)
            {
                throw new CommunicationException(fileName, ComStatus.ERR_DOWNLOAD);
            }
            finally
            {
                DecrementOngoingOperations();
            }
        }

        internal void RemoveFile(string fileName)
        {
            OpenAndCheckConnection();
            try
            {
                m_rapi.DeleteDeviceFile(GetFullPath(fileName));
            }
            catch (RAPIException)
            {
                throw new CommunicationException(fileName, ComStatus.ERR_DELETING_FILE_HB);
            }
            finally
            {
                DecrementOngoingOperations();
            }
        }

        #endregion


        #region Private members

        /// <summary>
        /// The counter is static and so shared across the process, matching the single RAPI
        /// connection.
        /// </summary>
        private static void IncrementOngoingOperations()
        {
            lock (OngoingOperationsLock)
            {
                m_ongoingOperations++;
            }
        }

        private static void DecrementOngoingOperations()
        {
            lock (OngoingOperationsLock)
            {
                m_ongoingOperations--;
            }
        }

        /// <summary>
        /// Increments first so that a concurrent Close cannot disconnect between opening and use.
        /// On failure the increment is undone here, because the caller never reaches its own
        /// finally block.
        /// </summary>
        private void OpenAndCheckConnection()
        {
            IncrementOngoingOperations();
            try
            {
                Open();
                CheckConnection();
            }
            catch
            {
                DecrementOngoingOperations();
                throw;
            }
        }

        private void CheckConnection()
        {
            if (!m_rapi.Connected)
            {
                throw new CommunicationException(ComStatus.ERR_NOT_ONLINE);
            }
        }

        /// <summary>
        /// Formats the device OS version as major.minor.build; for example, 5, 2 and 1235 give
        /// "5.2.1235".
        /// </summary>
        private string GetOsVersion()
        {
            OpenAndCheckConnection();

            OSVERSIONINFO OsInfo = new OSVERSIONINFO();
            try
            {
                m_rapi.GetDeviceVersion(out OsInfo);
            }
            catch (RAPIException)
            {
                throw new CommunicationException(ComStatus.ERR_OTHER_REQ);
            }
            finally
            {
                DecrementOngoingOperations();
            }

            return string.Format("{0}.{1}.{2}", OsInfo.dwMajorVersion, OsInfo.dwMinorVersion, OsInfo.dwBuildNumber);
        }

        /// <summary>
        /// Reads the Ident key under HKEY_LOCAL_MACHINE on the device. A missing Manufacturer
        /// becomes "N/A" and a missing ModelName becomes "Generic Pocket PC"; Name has no fallback
        /// and is null when it is absent or not a string.
        /// </summary>
        private void GetPPCInfo(out string manufacturer, out string modelName, out string name)
        {
            OpenAndCheckConnection();

            try
            {
                CERegistryKey key = CERegistry.LocalMachine.OpenSubKey("Ident", false);
                object manufacturerNameObj = key.GetValue("Manufacturer");
                manufacturer = manufacturerNameObj == null ? "N/A" : manufacturerNameObj as String;
                object modelNameObj = key.GetValue("ModelName");
                modelName = modelNameObj == null ? "Generic Pocket PC" : modelNameObj as String;
                name = key.GetValue("Name") as String;
            }
            catch (RAPIException)
            {
                throw new CommunicationException(ComStatus.ERR_OTHER_REQ);
            }
            finally
            {
                DecrementOngoingOperations();
            }
        }

        /// <summary>
        /// Prefixes the device data folder; for example, "log1.dat" becomes \Application
        /// Data\CMX\log1.dat.
        /// </summary>
        private string GetFullPath(string remoteFileName)
        {
            return Constants.DataFolder + @"\" + remoteFileName;
        }

        /// <summary>
        /// Creates the root before the data folder, because the data folder is nested inside it.
        /// </summary>
        private void CreatePathsIfNotExists()
        {
            OpenAndCheckConnection();

            try
            {
                if (!m_rapi.DeviceFileExists(Constants.ApplicationDataRoot))
                {
                    m_rapi.CreateDeviceDirectory(Constants.ApplicationDataRoot);
                }
                if (!m_rapi.DeviceFileExists(Constants.DataFolder))
                {
                    m_rapi.CreateDeviceDirectory(Constants.DataFolder);
                }
            }
            catch (RAPIException)
            {
                throw new CommunicationException(ComStatus.ERR_CLOSING_COMM);
            }
            finally
            {
                DecrementOngoingOperations();
            }
        }

        #endregion


        #region Field variables

        /// <summary>
        /// Lazy in its default thread-safe mode builds the handler once, on the first access to
        /// Instance.
        /// </summary>
        private static readonly Lazy<CommHandler> m_instance = new Lazy<CommHandler>(() => { return new CommHandler(); });

        private RAPI m_rapi;

        /// <summary>
        /// Counts the remote operations that have passed OpenAndCheckConnection and not yet reached
        /// their matching decrement; guarded by OngoingOperationsLock.
        /// </summary>
        private static int m_ongoingOperations = 0;
        private static readonly object OngoingOperationsLock = new object();

        #endregion
    }
}

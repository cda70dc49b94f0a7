/*
 * Exposes the shared CommHandler through the IDriver, ICalibrator and IFiles interfaces, so a host
 * can discover, open and close the device and move files through one object. Every Driver instance
 * takes the same singleton CommHandler, so all of them share one connection and one operation
 * counter. The file and info methods delegate directly, and CommHandler opens the connection for
 * them when needed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BxCommonInterface;


namespace BxDriverPPC
{
    public class Driver : IDriver, ICalibrator, IFiles
    {
        #region Field variables

        private CommHandler m_commHandler;

        #endregion


        #region Construction and Destruction

        public Driver()
        {
            m_commHandler = CommHandler.Instance;
        }

        #endregion


        #region IDriver

        /// <summary>
        /// Yields an empty array when no device is found and a single entry otherwise.
        /// </summary>
        public CalibratorListItem[] ListDevicesOnLine()
        {
            List<CalibratorListItem> calibratorList = new List<CalibratorListItem>();
            CalibratorListItem calibrator = m_commHandler.GetDeviceOnLine();
            if (calibrator != null)
            {
                calibratorList.Add(calibrator);
            }
            return calibratorList.ToArray();
        }

        public DriverInfo GetDriverInfo()
        {
            DriverInfo driverInfo = new DriverInfo();
            // Names the calibrator type this driver serves, alongside this assembly's version.
            driverInfo.SupportedCalibrator = "CMXPPC";
            driverInfo.AssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return driverInfo;
        }

        public IFcIntF GetIFcIntF()
        {
            return null;
        }

        public void Open(CalibratorListItem calItem, ICallback callbackInterface)
        {
            // ignore the calItem and callbackInterface since these are not meaningful
            m_commHandler.Open();
        }

        public void Open(CalibratorListItem calItem, ICallback callbackInterface, int comPort)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Has no effect while a file or info operation is still running, because CommHandler
        /// defers to its operation counter.
        /// </summary>
        public void Close()
        {
            m_commHandler.Close();
        }

        public bool IsConnected()
        {
            return m_commHandler.IsConnected();
        }

        public void SetDateAndTime()
        {
            throw new NotImplementedException();
        }

        public void SetDateTime(System.DateTime date_time)
        {
            throw new NotImplementedException();
        }

        public DateTime GetDatetime()
        {
            throw new NotImplementedException();
        }

        #endregion


        #region ICalibrator

        public Calibrator GetCalibratorInfo()
        {
            return m_commHandler.GetCalibratorInfo();
        }

        public void SetTemperatureScaling(TemperatureScales temperatureScale)
        {
            throw new NotImplementedException();
        }

        #endregion


        #region IFiles

        /// <summary>
        /// The other file methods prefix the device data folder to the name they are given, so
        /// names from this list can be passed back to them as they are.
        /// </summary>
        public string[] GetFileList()
        {
            return m_commHandler.GetFileList();
        }

        public byte[] GetFileData(string fileName)
        {
            return m_commHandler.GetFileData(fileName);
        }

        public void SetFileData(string fileName, byte[] data)
        {
            m_commHandler.SetFileData(fileName, data);
        }

        public void RemoveFile(string fileName)
        {
            m_commHandler.RemoveFile(fileName);
        }

        #endregion
    }
}

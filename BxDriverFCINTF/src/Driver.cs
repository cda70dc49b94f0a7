/*
 * Adapts a COM-registered calibrator driver, reached through the Fcintf_wrapper Interface object,
 * to the common calibrator interfaces. Open creates the wrapper from the selected item's class ID,
 * connects on a COM port, and reads the device's capabilities and identity. Close finishes any
 * session in progress, closes the link and disposes the wrapper. Downloads start a session on the
 * first instrument and record each instrument's storage location through Handler, keyed by
 * calibrator identity. Uploads read every tag back, map each location to its stored instrument
 * through that same record, and return list items whose keys index the cached results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BxCommonInterface;
using System.Reflection;
using Fcintf_wrapper;

namespace BxDriverFCINTF
{
    public class Driver : IDriver, ICalibrator, ICalibratorDownload, ICalibratorUpload, IFcIntF, IDisposable
    {
        public CalibratorListItem[] ListDevicesOnLine()
        {
            return FcintfHandler.ListCalibrators();
        }

        public DriverInfo GetDriverInfo()
        {
            return new DriverInfo { SupportedCalibrator = "FCINTF", AssemblyVersion = Assembly.GetExecutingAssembly().GetName(false).Version };
        }

        public IFcIntF GetIFcIntF()
        {
            return this;
        }


        /// <summary>
        /// Holds the results of the last GetResultsList call. UploadResult indexes into it using
        /// the position encoded in each list item's key.
        /// </summary>
        private List<Result> m_resultList = new List<Result>();
        private Interface m_fcintf_driver;
        private ICallback m_callbackInterface;
        /// <summary>
        /// Capability flags filled in by Open; SetTemperatureScaling tests the value 8 in it.
        /// </summary>
        private int m_plCapabilities = 0;
        /// <summary>
        /// Set by the first DownloadInstrument call and cleared only by Close. While true, further
        /// downloads skip memory clearing and temperature scaling is refused.
        /// </summary>
        private bool m_downloading = false;
        private bool m_uploading = false;
        /// <summary>
        /// Identity read during Open. Handler joins these three into the key that stores the
        /// location-to-instrument record, so they must be set before any download or upload.
        /// </summary>
        private string m_pszwCalManufacurer;
        private string m_pszwCalModel;
        private string m_pszwCalSerialNum;
        /// <summary>
        /// Passed to the wrapper constructor in Open.
        /// </summary>
        public object form = null;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the wrapper directly. Unlike Close, it does not finish a session or close the
        /// link first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(m_fcintf_driver != null) m_fcintf_driver.Dispose();
            }
        }
        #region ICalibrator Members

        public void Open(CalibratorListItem calItem, ICallback callbackInterface)
        {
            throw new NotImplementedException();
        }

        public void Open(CalibratorListItem calItem, ICallback callbackInterface, int comPortNumber)
        {
            m_callbackInterface = callbackInterface;
            // Any previous wrapper is closed first, so its session is finished and its link
            // released before a new wrapper replaces it.
            if(m_fcintf_driver != null) this.Close();

            // The class ID string comes from ListCalibrators, which cuts it from the registry key
            // path.
            Guid clsid = new Guid(calItem.driver_clsid);
            m_fcintf_driver = new Interface(ref clsid, form);

            STATUS status;
            // Connect and Identify the calibrator, get its capabilities
            RETVAL retVal = m_fcintf_driver.Open(comPortNumber, ref m_plCapabilities, out status);

            // Either a non-success return value or a status other than NO_ERROR counts as failure.
            // The status is mapped to a ComStatus for the exception.
            if (retVal != RETVAL.SUCCESS || status != STATUS.NO_ERROR)    
            {
                throw new CommunicationException("Could not open communication.", BxCommonInterface.Handler.FcintfToComStatus(status));
            }
            else
            {
                retVal = m_fcintf_driver.GetId(out m_pszwCalManufacurer, out m_pszwCalModel, out m_pszwCalSerialNum, out status);

                // One particular manufacturer and model pair reported by the device is replaced by
                // a different identity. GetCalibratorInfo applies the same substitution, and the
                // replaced values also form the Handler storage key.
                if (m_pszwCalModel == "7xx" && m_pszwCalManufacurer == "Fluke")
                {
                    m_pszwCalModel = "2020";
                    m_pszwCalManufacurer = "Honeywell Loveland";
                }

                // The substitution runs before this check, so it acts on whatever GetId wrote.
                Interface.ErrorHandler("GetId", retVal, status);
              
                // Clears the cached record so RetrieveInstrument rereads the data for the identity
                // just read, rather than any data cached for an earlier calibrator.
                Handler.ResetCache();
            }
        }

        public void Close()
        {
            if (m_fcintf_driver != null)
            {
                STATUS fcintfStatus;

                // A download or upload session is finished before the link is closed. At most one
                // of the two is finished, and downloading takes precedence.
                if (m_downloading)
                {
                    // Closing downloading session.
                    m_fcintf_driver.FinishDownloading(out fcintfStatus);
                }
                else if (m_uploading)
                    m_fcintf_driver.FinishUploading(out fcintfStatus);

                // Both flags are cleared so the next download starts a fresh session, including
                // memory clearing.
                m_downloading = false;
                m_uploading = false;

                // Close is sent to the link only while the wrapper still reports a connection; the
                // wrapper is disposed either way.
                if (m_fcintf_driver.Connected)
                {
                    // Closing communication
                    RETVAL retVal = m_fcintf_driver.Close(out fcintfStatus);
                    Interface.ErrorHandler("Close", retVal, fcintfStatus);
                }
                m_fcintf_driver.Dispose();
                m_fcintf_driver = null;    // Set to null after Dispose...
            }
        }

        /// <summary>
        /// Needs both a wrapper and a live connection. SetDateAndTime and GetCalibratorInfo leave
        /// the device untouched when this is false.
        /// </summary>
        public bool IsConnected()
        {
            return m_fcintf_driver != null && m_fcintf_driver.Connected;
        }


        #endregion
        #region ICalibratorDownload Members

        public void SetDateAndTime()
        {
            if (IsConnected())
            {
                STATUS fcintfStatus;
                RETVAL retVal = m_fcintf_driver.SetDateAndTime(out fcintfStatus);
                Interface.ErrorHandler("SetDateAndTime", retVal, fcintfStatus);
            }
        }


        public void SetDateTime(DateTime date_time)
        {
            throw new System.NotSupportedException("Not supported!");
        }

        public DateTime GetDatetime()
        {
            throw new System.NotSupportedException("Not supported!");
        }

        /// <summary>
        /// Reads the identity afresh from the device rather than using the fields saved in Open.
        /// When not connected, it returns a Calibrator with three empty strings.
        /// </summary>
        public Calibrator GetCalibratorInfo()
        {
            string manufacturer = "";
            string model = "";
            string serialNumber = "";
            if (this.IsConnected())
            {
                STATUS fcintfStatus;
                RETVAL retVal = m_fcintf_driver.GetId(out manufacturer, out model, out serialNumber, out fcintfStatus);
                Interface.ErrorHandler("GetId", retVal, fcintfStatus);

                if (model == "7xx" && manufacturer == "Fluke")
                {
                    model = "2020";
                    manufacturer = "Honeywell Loveland";
                }
            }
            return new Calibrator { Manufacturer = manufacturer, Model = model, SerialNumber = serialNumber };
        }

        public void SetTemperatureScaling(TemperatureScales temperatureScale)
        {
            RETVAL fcintfRetVal;
            STATUS fcintfStatus;
            ushort fcintfTemperatureScale = 0;

            // Refused while a download session is open, that is, while m_downloading is set.
            if(m_downloading)
            {
                throw new System.NotSupportedException("You cannot change temperature scaling during downloading instruments.");
            }
            else
            {
                // The scale is sent only when the capability value 8 is set; otherwise the call
                // returns without changing anything.
                if ((m_plCapabilities & 8) == 8)
                {
                    switch (temperatureScale)
                    {
                        // Reaumur has no wrapper equivalent and raises
                        // unsupported_temperature_scale.
                        case TemperatureScales.Reaumur: throw new BxCommonInterface.CommunicationException(ComStatus.unsupported_temperature_scale);
                        case TemperatureScales.Celsius: fcintfTemperatureScale = (ushort)TEMPERATURESTD.celsius; break;
                        case TemperatureScales.Fahrenheit: fcintfTemperatureScale = (ushort)TEMPERATURESTD.fahrenheit; break;
                        case TemperatureScales.Kelvin: fcintfTemperatureScale = (ushort)TEMPERATURESTD.kelvin; break;
                    }

                    fcintfRetVal = m_fcintf_driver.SetTempStandard((TEMPERATURESTD)fcintfTemperatureScale, out fcintfStatus);
                    Interface.ErrorHandler("SetTempStandard", fcintfRetVal, fcintfStatus);
                }
            }
        }

        /// <summary>
        /// Converts the instrument into the wrapper's tag structures and validates them. On the
        /// first call of a session, it clears device memory and the stored record, then starts a
        /// session named "Test Session"; later calls go straight to DownloadTag. The location the
        /// device returns is stored against the instrument so that uploaded results can be matched
        /// back. The method returns null.
        /// </summary>
        public byte[] DownloadInstrument(Instrument instr)
        {

            string positionID;
            string deviceID;
            COMMDEF commonDef;
            DEVIN deviceInput;
            DEVOUT deviceOutput;
            DEVRELATION deviceRelation;
            TEST test;
            string startingDate;
            string endingDate;

            InstrumentDataHandler.GetFCINTFDataFromInstrument(instr, out positionID, out deviceID, out commonDef, out deviceInput, out deviceOutput, out deviceRelation, out test, out startingDate, out endingDate);


            string locationInCalibrator;
            STATUS fcintfStatus;
            // Validation runs before the first-call branch, so it happens ahead of any memory
            // clearing.
            RETVAL fcintfRetVal = m_fcintf_driver.ValidateTag(commonDef, deviceInput, deviceOutput, deviceRelation, test, out fcintfStatus);
            Interface.ErrorHandler("ValidateTag", fcintfRetVal, fcintfStatus);
            
            if (!m_downloading)
            {
                //This is the first download. Clear calibrators memory and references for the previous downloadings
                fcintfRetVal = m_fcintf_driver.ClearMemory(out fcintfStatus);
                Interface.ErrorHandler("ClearMemory", fcintfRetVal, fcintfStatus);
                // The stored record is dropped together with the device memory, so no old location
                // stays paired with an instrument.
                Handler.RemoveAllInstruments(this.m_pszwCalManufacurer, this.m_pszwCalModel, this.m_pszwCalSerialNum, m_callbackInterface);

                fcintfRetVal = m_fcintf_driver.StartDownloading("Test Session", out fcintfStatus);
                Interface.ErrorHandler("StartDownloading", fcintfRetVal, fcintfStatus);
                m_downloading = true;
            }

            fcintfRetVal = m_fcintf_driver.DownloadTag(positionID, deviceID, commonDef, deviceInput, deviceOutput, deviceRelation, test, startingDate, endingDate, out locationInCalibrator, out fcintfStatus);
            Interface.ErrorHandler("DownloadTag", fcintfRetVal, fcintfStatus);

            // The locationInCalibrator returned by DownloadTag is the key that RetrieveInstrument
            // uses during upload.
            Handler.StoreInstrument(instr, this.m_pszwCalManufacurer, this.m_pszwCalModel, this.m_pszwCalSerialNum, locationInCalibrator, m_callbackInterface);

            return (null);
        }

        public byte[] DownloadInstrument(Instrument instr, out ResultListItem RLI)
        {
            throw new NotImplementedException();
        }

        public Instrument IfInstrumentExistsInCalibrator(Instrument instr)
        {
            throw new NotImplementedException();
        }

        public Instrument IfInstrumentExistsInCalibrator(Instrument instr, out ResultListItem RLI)
        {
            RLI = null;
            throw new NotImplementedException();
        }

        public bool InstrumentHasResults(Instrument instr)
        {
            throw new NotSupportedException();
        }

        public void RemoveInstrument(ResultListItem rli)
        {
            throw new NotImplementedException();
        }

        public void RemoveInstrument(Instrument instr)
        {
            throw new NotImplementedException();
        }

        public void UpdateInstrument(Instrument instr, ResultListItem rli)
        {
            throw new NotImplementedException();
        }

        public Instrument[] GetInstrumentList()
        {
            throw new NotImplementedException();
        }

        public bool CalibratorMemoryIsFull()
        {
            throw new NotImplementedException();
        }

        public void UpdateInstrumentListInCalibrator()
        {
            throw new NotImplementedException();
        }
        #endregion

        #region ICalibratorUpload Members

        public ResultListItem[] GetResultsList()
        {
            RETVAL retVal;
            STATUS fcintfStatus;

            // Cleared first, so keys from an earlier list no longer refer to the same results;
            // UploadResult works only with items from the latest call.
            m_resultList.Clear();

            retVal = m_fcintf_driver.StartUploading(out fcintfStatus);
            Interface.ErrorHandler("StartUploading", retVal, fcintfStatus);
            string positionID;
            string deviceID;
            string startingDate;
            string finishingDate;
            string locationInCalibrator;
            TEMPERATURESTD temperatureScale;
            COMMDEF commonDef;
            RESULT result1;
            RESULT result2;
            
            while (true)
            {
                retVal = m_fcintf_driver.UploadNextTag(out locationInCalibrator, out positionID,
                out startingDate, out finishingDate, out deviceID,
                out temperatureScale, out commonDef, out result1, out result2, out fcintfStatus);

                // A TAG_NOT_FOUND status ends the loop, and any other failure finishes the upload
                // session and throws. A result whose location has no stored instrument is dropped.
                if (fcintfStatus != STATUS.TAG_NOT_FOUND)
                {
                    if (retVal != RETVAL.SUCCESS || fcintfStatus != STATUS.NO_ERROR)
                    {
                        STATUS finishStatus;
                        m_fcintf_driver.FinishUploading(out finishStatus);
                        throw new CommunicationException("Could not upload results.", BxCommonInterface.Handler.FcintfToComStatus(fcintfStatus));
                    }
                    Result result = new Result();
                    
                    // Maps the device location back to the instrument stored by
                    // DownloadInstrument. The first lookup after a cache reset loads the stored
                    // record, and later iterations reuse it.
                    result.Instrument = Handler.RetrieveInstrument(this.m_pszwCalManufacurer, this.m_pszwCalModel, this.m_pszwCalSerialNum, locationInCalibrator, m_callbackInterface);

                    if (result.Instrument != null)
                    {                        
                        ResultDataHandler.CreateResultFromData(result, positionID, startingDate, finishingDate, deviceID, this.m_pszwCalManufacurer, this.m_pszwCalModel, this.m_pszwCalSerialNum, result1, result2);
                        m_resultList.Add(result);
                    }
                }
                else break;
            }

            // Reached only through the TAG_NOT_FOUND break, after every tag has been read.
            retVal = m_fcintf_driver.FinishUploading(out fcintfStatus);
            Interface.ErrorHandler("FinishUploading", retVal, fcintfStatus);


            List<ResultListItem> resultList = new List<ResultListItem>();
            foreach (Result r in m_resultList)
            {
                // Uses the date of the first repeat; with no repeats, the current time is used.
                DateTime dt = DateTime.Now;
                if (r.Repeats.Count > 0)
                {
                    dt = r.Repeats[0].CalibrationDate;
                }

                ResultListItem rli;
                // The key is the result's position in m_resultList as four bytes. For example, the
                // third result gives index 2, which UploadResult turns back into 2 with
                // BitConverter.ToInt32.
                byte[] key = BitConverter.GetBytes(m_resultList.IndexOf(r));

                if (r.Instrument != null)
                {
                    rli = new ResultListItem(r.Instrument.PositionID, r.Instrument.DeviceID, r.Instrument.FunctionName,
                       ResultDataHandler.GetPhaseCount(r.Repeats, false), ResultDataHandler.GetPhaseCount(r.Repeats, true), dt, "", key, key);
                }
                else
                {
                    rli = new ResultListItem("", "", "", ResultDataHandler.GetPhaseCount(r.Repeats, false), ResultDataHandler.GetPhaseCount(r.Repeats, true), dt, "", key, key);
                }

                resultList.Add(rli);
            }

            return (resultList.ToArray());

        }

        /// <summary>
        /// The separator is not used; the result is the same as the parameterless overload.
        /// </summary>
        public ResultListItem[] GetResultsList(char plantPathSeparator)
        {
            return GetResultsList();
        }


        /// <summary>
        /// Decodes the four-byte index from the key and returns the cached Result from the last
        /// GetResultsList call. An index beyond the list throws ArgumentOutOfRangeException.
        /// </summary>
        public Result UploadResult(ResultListItem rli)
        {
            int index = BitConverter.ToInt32(rli.Key, 0);
            Result result = m_resultList[index];
            return result;
        }

        /// <summary>
        /// Same lookup as the other overload; the separator is ignored.
        /// </summary>
        public Result UploadResult(ResultListItem rli, char plantPathSeparator)
        {
            int index = BitConverter.ToInt32(rli.Key, 0);
            Result result = m_resultList[index];
            return result;
        }

        public void RemoveResult(ResultListItem rli, bool removeAlsoInstrument)
        {
            throw new NotImplementedException();
        }


        #endregion

        /// <summary>
        /// Passes the request to the wrapper and checks its result. It has no connection check, so
        /// it needs the wrapper created by Open.
        /// </summary>
        public void DriverProperties()
        {
            RETVAL retVal;
            STATUS fcintfStatus;

            retVal = m_fcintf_driver.DriverProperties(out fcintfStatus);
            Interface.ErrorHandler("DriverProperties", retVal, fcintfStatus);

        }

        /// <summary>
        /// Same pattern as DriverProperties: it forwards the request to the wrapper and checks the
        /// returned value and status.
        /// </summary>
        public void Properties()
        {
            RETVAL retVal;
            STATUS fcintfStatus;

            retVal = m_fcintf_driver.Properties(out fcintfStatus);
            Interface.ErrorHandler("Properties", retVal, fcintfStatus);      
        }
    }
}

/*
 * Connects one Windows Portable Devices device and keeps its work orders, results, testers and
 * units in four buffers, converting between the host's instruments, results and users and the
 * device's JSON objects. Open finds the listed device, connects it, clears the buffers, attaches
 * them to the device and reads them. Only then does it store the device in _device, and every
 * other operation goes through CheckConnection. Changes go into a buffer, and the buffer is then
 * sent whole. A listed item's key is read back as a UTF-8 work-order id.
 */
using BxCommonInterface;
using SelriVo;
using SelriVo.Internal.Buffers;
using SelriVo.Internal.Handlers;
using SelriVo.Internal.Wpd;
using SelriVo.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BxDriverSelriVo
{
    /// <summary>
    /// Driver for mobile devices reached over Windows Portable Devices. Work orders (checklists), results
    /// and testers are JSON files in the device's bmobile\inspections folder; each change is sent at once.
    /// </summary>
    public class Driver : IDriver, ICalibrator, ICalibratorDownload, ICalibratorUpload, IUsers
    {
        /// <summary>
        /// Position paths on the device use '/'. The overloads without a plant separator pass this
        /// value, which leaves paths unchanged.
        /// </summary>
        private const char DevicePathSeparator = '/';

        private readonly PortableDeviceCollection _devices;
        private readonly BufferFacade _buffers;
        private readonly HandlerFacade _handlers;
        /// <summary>
        /// A null value means no device is open. Open sets it after the first reads succeed, and
        /// Close clears it.
        /// </summary>
        private IMobileDevice _device;

        public Driver()
        {
            _devices = new PortableDeviceCollection();
            // One buffer per kind of device content. They stay empty and detached until Open calls
            // SetDevice.
            _buffers = new BufferFacade(new ChecklistBuffer(), new ResultBuffer(), new TesterBuffer(), new UnitBuffer());
            _handlers = new HandlerFacade(new ConversionHandler(), new JsonHandler(), new SecurityHandler());
        }

        private IConversionHandler Conversion
        {
            get { return _handlers.Conversion; }
        }

        #region IDriver

        /// <summary>
        /// Lists the devices that offer the commands the file transfers need.
        /// </summary>
        public CalibratorListItem[] ListDevicesOnLine()
        {
            var list = new List<CalibratorListItem>();
            // Re-enumerates first, so devices plugged in or removed since the last call are seen.
            _devices.Refresh();
            foreach (var device in _devices.Devices)
            {
                // Each device is connected only for the capability check. The finally block
                // disconnects it even when the check throws, so listing leaves nothing connected.
                device.Connect();
                try
                {
                    if (device.CheckCapabilities())
                    {
                        var portableDevice = (PortableDevice)device;
                        // The device id goes in as the communication id, which Open matches
                        // against DeviceId. Model name and serial number come from the
                        // PortableDevice type, so the cast assumes the collection yields that
                        // type.
                        list.Add(new CalibratorListItem(device.DeviceId, Assembly.GetExecutingAssembly().Location, "",
                            portableDevice.ModelName, portableDevice.SerialNumber, ""));
                    }
                }
                finally
                {
                    device.Disconnect();
                }
            }
            return list.ToArray();
        }

        public DriverInfo GetDriverInfo()
        {
            return new DriverInfo { SupportedCalibrator = "SelriVo", AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version };
        }

        public IFcIntF GetIFcIntF()
        {
            return null;
        }

        #endregion

        #region ICalibrator

        /// <summary>
        /// Connects the listed device and reads its work orders, results and testers.
        /// </summary>
        public void Open(CalibratorListItem calItem, ICallback callbackInterface)
        {
            // Refreshes again because the device list may have changed since ListDevicesOnLine.
            _devices.Refresh();
            var device = _devices.Devices.FirstOrDefault(d => d.DeviceId == calItem.CommunicationID);
            if (device == null)
            {
                throw new CommunicationException("Device not found: " + calItem.CommunicationID, ComStatus.Fail);
            }

            device.Connect();
            // Clearing before SetDevice drops any content read from a previously opened device.
            _buffers.ClearAllBuffers();
            _buffers.SetDevice(device);
            _buffers.Receive();
            // Testers get their own read, and in this class it happens only here. GetResultsList
            // later refreshes work orders and results but not testers.
            _buffers.Tester.Receive();
            // Assigned last, so a read that throws leaves this call without setting _device.
            _device = device;
        }

        public void Open(CalibratorListItem calItem, ICallback callbackInterface, int comPort)
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            // Calling Close with nothing open only clears the buffers.
            if (_device != null)
            {
                _device.Disconnect();
                _device = null;
            }
            _buffers.ClearAllBuffers();
        }

        public bool IsConnected()
        {
            // Open alone is not enough: the device must also answer the ping.
            return _device != null && _device.Ping();
        }

        /// <summary>
        /// The device keeps its own clock: date and time are neither set nor read over WPD.
        /// </summary>
        public void SetDateAndTime()
        {
            throw new NotSupportedException("Not supported!");
        }

        public void SetDateTime(DateTime dateTime)
        {
            throw new NotSupportedException("Not supported!");
        }

        public DateTime GetDatetime()
        {
            throw new NotSupportedException("Not supported!");
        }

        public Calibrator GetCalibratorInfo()
        {
            // Throws NOT_CONNECTED when nothing is open, and the cast assumes the opened device is
            // a PortableDevice.
            var device = (PortableDevice)CheckConnection();
            return new Calibrator
            {
                Manufacturer = "",
                Model = device.ModelName,
                SerialNumber = device.SerialNumber,
                SoftwareVersion = device.FirmwareVersion
            };
        }

        public void SetTemperatureScaling(TemperatureScales temperatureScale)
        {
        }

        #endregion

        #region ICalibratorDownload

        public byte[] DownloadInstrument(Instrument instr)
        {
            ResultListItem rli;
            return DownloadInstrument(instr, out rli);
        }

        /// <summary>
        /// Sends the instrument as a work order; one with the same id on the device is replaced.
        /// </summary>
        public byte[] DownloadInstrument(Instrument instr, out ResultListItem rli)
        {
            CheckConnection();
            // The work order is rebuilt from the instrument. Send writes the whole checklist
            // buffer, not just this entry.
            var checklist = Conversion.CiInstrumentToDtoChecklist(instr);
            _buffers.Checklist.Replace(checklist);
            _buffers.Checklist.Send();

            // The list item is made with a result count of 0, and its path is given the
            // instrument's own separator.
            rli = WithSeparator(Conversion.GenerateResultListItem(checklist, 0), instr.PositionPathSeparator);
            return rli.Key;
        }

        public Instrument IfInstrumentExistsInCalibrator(Instrument instr)
        {
            ResultListItem rli;
            return IfInstrumentExistsInCalibrator(instr, out rli);
        }

        public Instrument IfInstrumentExistsInCalibrator(Instrument instr, out ResultListItem rli)
        {
            CheckConnection();
            rli = null;
            // Converts the instrument only to learn its work-order id, then looks that id up in
            // the buffer as last read. No Receive happens here.
            var checklist = _buffers.Checklist.GetContentById(Conversion.CiInstrumentToDtoChecklist(instr).Id);
            if (checklist == null)
            {
                return null;
            }

            // The result count covers results in the buffer whose ChecklistId equals this work
            // order's id.
            rli = WithSeparator(Conversion.GenerateResultListItem(checklist, ResultsOf(checklist.Id).Count), instr.PositionPathSeparator);
            return WithSeparator(Conversion.DtoChecklistToInstrument(checklist), instr.PositionPathSeparator);
        }

        public bool InstrumentHasResults(Instrument instr)
        {
            CheckConnection();
            return ResultsOf(Conversion.CiInstrumentToDtoChecklist(instr).Id).Any();
        }

        public void RemoveInstrument(ResultListItem rli)
        {
            CheckConnection();
            // Passing true removes the work order as well as its results.
            RemoveWorkOrder(IdOf(rli), true);
        }

        public void RemoveInstrument(Instrument instr)
        {
            CheckConnection();
            RemoveWorkOrder(Conversion.CiInstrumentToDtoChecklist(instr).Id, true);
        }

        /// <summary>
        /// The work order keeps the id of the listed one, so its results stay with it.
        /// </summary>
        public void UpdateInstrument(Instrument instr, ResultListItem rli)
        {
            CheckConnection();
            var checklist = Conversion.CiInstrumentToDtoChecklist(instr);
            // Overrides the id the conversion produced with the one decoded from the list item's
            // key.
            checklist.Id = IdOf(rli);
            _buffers.Checklist.Replace(checklist);
            _buffers.Checklist.Send();
        }

        public Instrument[] GetInstrumentList()
        {
            CheckConnection();
            // Reflects the last read plus the changes sent since, because nothing is re-read here.
            return _buffers.Checklist.GetContent().Select(Conversion.DtoChecklistToInstrument).ToArray();
        }

        public bool CalibratorMemoryIsFull()
        {
            // A free-space value of zero or below counts as full.
            return CheckConnection().FreeSpaceInStorage <= 0;
        }

        public void UpdateInstrumentListInCalibrator()
        {
            CheckConnection();
            // Resends the buffer as it stands, with no change applied.
            _buffers.Checklist.Send();
        }

        #endregion

        #region ICalibratorUpload

        public ResultListItem[] GetResultsList()
        {
            return GetResultsList(DevicePathSeparator);
        }

        /// <summary>
        /// Reads the device's work orders and results again, then lists each work order with its result count.
        /// </summary>
        public ResultListItem[] GetResultsList(char plantPathSeparator)
        {
            CheckConnection();
            _buffers.Receive();
            // Each work order is paired with its results, then each path's '/' is swapped for the
            // plant separator. For example, "Site/Hall/Pump" with '\\' becomes "Site\\Hall\\Pump".
            return Conversion.DtoResultsToCiResultListItems(_buffers.Checklist.GetContent(), _buffers.Result.GetContent())
                .Select(rli => WithSeparator(rli, plantPathSeparator))
                .ToArray();
        }

        public BxCommonInterface.Result UploadResult(ResultListItem rli)
        {
            return UploadResult(rli, DevicePathSeparator);
        }

        public BxCommonInterface.Result UploadResult(ResultListItem rli, char plantPathSeparator)
        {
            CheckConnection();
            // Uses the buffers as last read. Calling GetResultsList first refreshes them.
            var checklist = _buffers.Checklist.GetContentById(IdOf(rli));
            if (checklist == null)
            {
                throw new CommunicationException("Work order not found: " + IdOf(rli), ComStatus.Fail);
            }

            var result = Conversion.DtoResultToCiResult(checklist, ResultsOf(checklist.Id));
            // WithSeparator changes the instrument in place, so its return value is not needed.
            WithSeparator(result.Instrument, plantPathSeparator);
            return result;
        }

        public void RemoveResult(ResultListItem rli, bool removeAlsoInstrument)
        {
            CheckConnection();
            // With false, only the results are removed and the work order stays on the device.
            RemoveWorkOrder(IdOf(rli), removeAlsoInstrument);
        }

        #endregion

        #region IUsers

        /// <summary>
        /// The testers read from testers.json at open, with the changes this driver sent since.
        /// </summary>
        public IEnumerable<User> GetUserList()
        {
            CheckConnection();
            // ToArray hands the caller a snapshot that later buffer changes do not alter.
            return _buffers.Tester.GetContent().Select(Conversion.DtoTesterToCiUser).ToArray();
        }

        public void AddUser(User user)
        {
            // Adding and updating both go through Replace and are handled the same way.
            UpdateUser(user);
        }

        public void UpdateUser(User user)
        {
            CheckConnection();
            _buffers.Tester.Replace(Conversion.CiUserToDtoTester(user));
            _buffers.Tester.Send();
        }

        public void UpdateUserList(IEnumerable<User> users)
        {
            CheckConnection();
            // Emptying the buffer first leaves exactly the given users in it, and they are sent
            // once at the end. An empty sequence sends an empty tester list.
            _buffers.Tester.RemoveAll();
            foreach (var user in users)
            {
                _buffers.Tester.Replace(Conversion.CiUserToDtoTester(user));
            }
            _buffers.Tester.Send();
        }

        public void RemoveUser(User user)
        {
            CheckConnection();
            _buffers.Tester.Remove(Conversion.CiUserToDtoTester(user));
            _buffers.Tester.Send();
        }

        #endregion

        /// <summary>
        /// Checks only that a device was opened. Unlike IsConnected, it does not ping.
        /// </summary>
        private IMobileDevice CheckConnection()
        {
            if (_device == null)
            {
                throw new CommunicationException("Device is not open.", ComStatus.NOT_CONNECTED);
            }
            return _device;
        }

        private static string IdOf(ResultListItem rli)
        {
            // For example, a key holding the bytes of "wo-7" yields the id "wo-7".
            return Encoding.UTF8.GetString(rli.Key);
        }

        private List<SelriVo.Json.Result> ResultsOf(string checklistId)
        {
            // Scans every buffered result. ToList gives a separate list, so RemoveWorkOrder can
            // remove entries from the buffer while walking it.
            return _buffers.Result.GetContent().Where(r => r.ChecklistId == checklistId).ToList();
        }

        /// <summary>
        /// Removes the results of a work order and, with removeWorkOrder, the work order itself.
        /// </summary>
        private void RemoveWorkOrder(string id, bool removeWorkOrder)
        {
            var results = ResultsOf(id);
            // Results are sent only if some were removed, and the checklist only if a work order
            // was removed. An unknown id sends nothing.
            if (results.Any())
            {
                results.ForEach(_buffers.Result.Remove);
                _buffers.Result.Send();
            }

            var checklist = _buffers.Checklist.GetContentById(id);
            if (removeWorkOrder && checklist != null)
            {
                _buffers.Checklist.Remove(checklist);
                _buffers.Checklist.Send();
            }
        }

        /// <summary>
        /// Gives the path with the plant's separator; an unset separator keeps the device's.
        /// </summary>
        private static ResultListItem WithSeparator(ResultListItem rli, char separator)
        {
            // An unset separator is '\0'. For example, '\0' keeps "A/B" as it is, while '.' turns
            // it into "A.B". A null path stays null.
            separator = separator == default(char) ? DevicePathSeparator : separator;
            // The item is changed in place and the same object is returned.
            rli.PositionPath = rli.PositionPath?.Replace(DevicePathSeparator, separator);
            rli.PositionPathSeparator = separator;
            return rli;
        }

        private static Instrument WithSeparator(Instrument instrument, char separator)
        {
            // Same rule as the ResultListItem overload, applied to an instrument.
            separator = separator == default(char) ? DevicePathSeparator : separator;
            instrument.PositionPath = instrument.PositionPath?.Replace(DevicePathSeparator, separator);
            instrument.PositionPathSeparator = separator;
            return instrument;
        }
    }
}

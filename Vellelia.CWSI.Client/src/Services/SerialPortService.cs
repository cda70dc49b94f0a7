/*
 * Keeps a cached list of serial port names and raises PortsChanged when a WMI device arrival or
 * removal event turns out to change that list. The constructor takes the first snapshot and then
 * starts two watchers. Their callbacks re-read the port names under a lock and compare them with
 * the cache. Only when the two differ is the cache replaced and the event raised. Dispose stops
 * and releases both watchers.
 */
using System;
using System.Linq;
using System.Management;
using System.IO.Ports;

using Vellelia.CWSI.Domain.CommonApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Logging;

namespace Vellelia.CWSI.Client.Services
{
    internal class SerialPortService : ISerialPortService, IDisposable
    {
        #region Events
        public event EventHandler<PortsChangedArgs> PortsChanged;
        #endregion

        #region Private data
        private static readonly ICWSILogger Log = LoggerFactory.GetLogger(typeof(SerialPortService));

        private string[] _serialPorts = null;
        private ManagementEventWatcher _arrivalEventWatcher;
        private ManagementEventWatcher _removalEventWatcher;
        private readonly object _thisLock = new object();
        #endregion

        #region Public data

        public SerialPortService()
        {
            // The snapshot must exist before the watchers start, because the handler calls
            // SequenceEqual on _serialPorts, and a null cache would throw there.
            _serialPorts = GetAvailableSerialPorts();
            MonitorDeviceChanges();
        }

        #endregion

        #region Private methods

        private void MonitorDeviceChanges()
        {
            try
            {
                // In Win32_DeviceChangeEvent, EventType 2 is device arrival and 3 is removal.
                WqlEventQuery insertQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                WqlEventQuery removeQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");

                _arrivalEventWatcher = new ManagementEventWatcher(insertQuery);
                _removalEventWatcher = new ManagementEventWatcher(removeQuery);

                _arrivalEventWatcher.EventArrived += (o, args) =>
                {
                    RaisePortsChangedIfNecessary(PortsChangedEventType.Insertion);
                };
                _removalEventWatcher.EventArrived += (sender, eventArgs) =>
                {
                    RaisePortsChangedIfNecessary(PortsChangedEventType.Removal);
                };

                _arrivalEventWatcher.Start();
                _removalEventWatcher.Start();

            }
            catch (ManagementException managementException)
            {
                // If WMI setup fails, the service keeps working from the constructor snapshot, but
                // PortsChanged may never fire.
                Log.Error(managementException);
            }
        }

        private void RaisePortsChangedIfNecessary(PortsChangedEventType eventType)
        {
            // Watcher events can arrive on background threads, so the lock keeps the re-read,
            // compare and replace steps together.
            lock(_thisLock)
            {
                string[] currentPorts = GetAvailableSerialPorts();

                // Any device change triggers a re-read, not only serial ones. The comparison is
                // ordered, for example a cache of {COM1} against a current list of {COM1, COM3}
                // raises the event with both names.
                if (!_serialPorts.SequenceEqual(currentPorts))
                {
                    _serialPorts = currentPorts;
                    PortsChanged.Raise(null, new PortsChangedArgs(eventType, _serialPorts));
                }
            }
        }

        public string[] GetAvailableSerialPorts()
        {
            string[] ports = SerialPort.GetPortNames();
            return ports;
        }

        #endregion

        #region IDispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nulling each watcher after disposing it makes a repeated Dispose a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_arrivalEventWatcher != null)
                {
                    _arrivalEventWatcher.Stop();
                    _arrivalEventWatcher.Dispose();
                    _arrivalEventWatcher = null;
                }
                if (_removalEventWatcher != null)
                {
                    _removalEventWatcher.Stop();
                    _removalEventWatcher.Dispose();
                    _removalEventWatcher = null;
                }
            }
        }
        #endregion
    }
}

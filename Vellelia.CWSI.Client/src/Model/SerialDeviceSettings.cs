using System;
using System.Collections.Generic;
using System.Linq;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Domain.ClientApi.Entities;

namespace Vellelia.CWSI.Client.Model
{
    /// <summary>
    /// Lists the attached serial calibrators and ports, applies the saved per-device settings, and
    /// writes the merged result back to the settings file.
    /// </summary>
    internal class SerialDeviceSettings : ISerialDeviceSettings
    {
        #region fields

        private readonly ICommonInterfaceHandler _commonInterfaceHandler;
        private readonly List<ICalibrator> _serialDevices;
        private readonly List<string> _serialPorts;

        #endregion

        #region members

        /// <summary>
        /// Gets the serial devices.
        /// </summary>
        public IEnumerable<ICalibrator> SerialDevices
        {
            // Sorted on every read, so the order does not depend on the order in which the handler
            // reports devices.
            get { return _serialDevices.OrderBy(d => d.CalibratorListItem.CalModel); }
        }

        /// <summary>
        /// Gets the serial ports.
        /// </summary>
        public IEnumerable<string> SerialPorts
        {
            get { return _serialPorts.OrderBy(s => s); }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialDeviceSettings" /> class.
        /// </summary>
        /// <param name="commonInterfaceHandler">The common interface handler.</param>
        /// <param name="clientSettings">The client settings.</param>
        /// <exception cref="System.ArgumentNullException">
        /// commonInterfaceHandler - At this point we are unable to proceed without a valid common interface.
        /// or
        /// clientSettings
        /// </exception>
        /// <exception cref="System.ArgumentException">Unable to get client Info;commonInterfaceHandler</exception>
        public SerialDeviceSettings(ICommonInterfaceHandler commonInterfaceHandler, IClientSettings clientSettings)
        {
            if (commonInterfaceHandler == null) throw new ArgumentNullException("commonInterfaceHandler");
            if (clientSettings == null) throw new ArgumentNullException("clientSettings");

            _commonInterfaceHandler = commonInterfaceHandler;

            var clientInfo = _commonInterfaceHandler.GetClientInfo().DtoResult;

            // No devices or ports can be listed without the client info, so construction stops
            // here.
            if (clientInfo == null) throw new ArgumentException("Unable to get client Info", "commonInterfaceHandler");

            _serialDevices = new List<ICalibrator>(GetSerialDevices(clientInfo)); // cannot use ToList(), needs List<> due to consumers need IList<>
            _serialPorts = new List<string>(GetSerialPorts(clientInfo)); // cannot use ToList(), needs List<> due to consumers need IList<>

            // Populate settings if _clientSettings has that info, and if so save it to settings file.
            if (clientSettings.SerialDevices != null)
            {
                foreach (var device in clientSettings.SerialDevices)
                {
                    // Saved entries whose id matches no attached device are skipped and dropped
                    // when the list is saved below.
                    var calibrator = _serialDevices.FirstOrDefault(s => s.CalibratorListItem.driver_clsid == device.id);

                    if (calibrator != null)
                    {
                        calibrator.Serial.Enabled = device.enabled;
                        calibrator.Serial.SetPort(new Port {Serial = device.port});
                    }
                }
            }
            // Builds the list from the attached devices in sorted order, so newly attached devices
            // are added to the file too.
            var devicesToSave = new List<cwsiSerialDevice>();
            foreach (var x in SerialDevices)
            {
                Port port = x.Serial.GetPort().DtoResult;
                devicesToSave.Add(
                    new cwsiSerialDevice
                    {
                        id = x.CalibratorListItem.driver_clsid,
                        enabled = x.Serial.Enabled,
                        port = port != null ? port.Serial : string.Empty
                    }
                    );
            }
            clientSettings.SerialDevices = devicesToSave;
            clientSettings.Save();
        }

        /// <summary>
        /// Gets the serial devices.
        /// </summary>
        /// <param name="clientInfo">The client information.</param>
        /// <returns>Collection of serial devices.</returns>
        private IEnumerable<ICalibrator> GetSerialDevices(ClientInfo clientInfo)
        {
            foreach (var item in clientInfo.SerialDevices)
            {
                // An empty Guid is passed with every lookup.
                var calibrator = _commonInterfaceHandler.GetCalibratorById(item.CalibratorId, Guid.Empty).DtoResult;

                // Devices that are not found or have no serial interface are left out.
                if (calibrator != null && calibrator.Serial != null) yield return calibrator;
            }
        }

        /// <summary>
        /// Gets the serial ports.
        /// </summary>
        /// <param name="clientInfo">The client information.</param>
        /// <returns>Collection of serial ports.</returns>
        private static IEnumerable<string> GetSerialPorts(ClientInfo clientInfo)
        {
            return clientInfo.Ports.Select(x => x.Serial);
        }
    }
}

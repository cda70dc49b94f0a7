/*
 * Builds the list of serial calibrator rows and keeps them in step with the client settings. At
 * construction it pairs each serial calibrator from ISerialDeviceSettings with the client settings
 * entry whose id equals the calibrator's driver clsid, and creates one row per match. It then
 * subscribes to SettingsChanged. When the settings change, it gives each existing row its new
 * settings entry and pushes the stored port and enabled flag back through the row's setters.
 */
namespace Vellelia.CWSI.Client.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Vellelia.CWSI.Client.Model;
    using Vellelia.CWSI.Client.CommonInterface;

    using GalaSoft.MvvmLight;

    public class SerialCommunicationViewModel : ViewModelBase
    {
        /// <summary>
        /// Local instance of IClientSettings to access client settings.
        /// </summary>
        private readonly IClientSettings _clientSettings;
        private readonly ISerialDeviceSettings _serialDeviceSettings;
        private readonly ICommonInterfaceHandler _commonInterfaceHandler;
        private readonly ISerialPortService _serialPortService;

        public SerialCommunicationViewModel(ISerialDeviceSettings serialDeviceSettings, IClientSettings clientSettings, ICommonInterfaceHandler commonInterfaceHandler, ISerialPortService serialPortService)
        {
            if (serialDeviceSettings == null)
            {
                throw new ArgumentNullException("serialDeviceSettings");
            }

            if (clientSettings == null)
            {
                throw new ArgumentNullException("clientSettings");
            }

            if (commonInterfaceHandler == null)
            {
                throw new ArgumentNullException("commonInterfaceHandler");
            }

            if (serialPortService == null)
            {
                throw new ArgumentNullException("serialPortService");
            }

            this._serialDeviceSettings = serialDeviceSettings;
            this._clientSettings = clientSettings;
            this._commonInterfaceHandler = commonInterfaceHandler;
            this._serialPortService = serialPortService;
            this.SerialItems = new ObservableCollection<SerialCommunicationListItemViewModel>();

            PopulatItems();
            this._clientSettings.SettingsChanged += SettingsChanged;
        }
        
        /// <summary>
        /// Only rows created at construction are updated here; a settings entry with no matching
        /// row is skipped and no new row is added.
        /// </summary>
        private void SettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            if (this._clientSettings.SerialDevices == null)
            {
                return;
            }

            //update the port for all devices
            foreach (var serialDevice in this._clientSettings.SerialDevices)
            {
                // Rows are matched by ClsId, which is the calibrator's driver clsid. When several
                // rows share a clsid, only the first one is updated.
                var currentDevice =
                    this.SerialItems.FirstOrDefault(x => x.ClsId == serialDevice.id);
                if (currentDevice == null)
                {
                    continue;
                }
                
                // The row writes to the entry now held by the settings, which an undo replaces.
                currentDevice.DeviceSettings = serialDevice;
                // The entry is replaced before these assignments, so both setters write into the
                // new entry and not into the one the settings discarded.
                currentDevice.SelectedPort = serialDevice.port;
                // Unlike the SelectedPort setter, the IsEnabled setter raises change notifications
                // for both IsEnabled and SelectedPort. This assignment therefore also refreshes
                // the port binding.
                currentDevice.IsEnabled = serialDevice.enabled;
            }
        }

        public ObservableCollection<SerialCommunicationListItemViewModel> SerialItems { get; private set; }

        /// <summary>
        /// A calibrator with no settings entry whose id equals its driver clsid gets no row. Every
        /// row shares the same initial port list from ISerialDeviceSettings.
        /// </summary>
        private void PopulatItems()
        {
            foreach (
                var serialDevice in
                    this._serialDeviceSettings.SerialDevices )
            {
                //find the device that matches the calibrator.
                var device =
                                _clientSettings.SerialDevices.FirstOrDefault(
                                    s => s.id == serialDevice.CalibratorListItem.driver_clsid);

                if (device != null)
                {
                    this.SerialItems.Add(
                        new SerialCommunicationListItemViewModel(
                            serialDevice,
                            this._serialDeviceSettings.SerialPorts,
                            this._commonInterfaceHandler, 
                            device,
                            this._serialPortService));
                }
            }
        }
    }
}

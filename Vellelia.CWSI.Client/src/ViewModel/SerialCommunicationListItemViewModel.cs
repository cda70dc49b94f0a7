/*
 * View model for one serial calibrator row. It binds the device's enabled flag and COM port, keeps
 * the list of selectable ports in step with hardware changes, and opens the driver's property
 * dialogs. Changes to IsEnabled, and accepted changes to SelectedPort, are written both to the
 * calibrator's serial interface and to the cwsiSerialDevice settings entry, and then availability
 * of the selected port is checked again. Port-change events from ISerialPortService are validated
 * on the thread that raises them, while the list itself is refreshed later on the UI dispatcher.
 * Failures are shown by raising MessageBoxEvent rather than by throwing.
 */
namespace Vellelia.CWSI.Client.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Vellelia.CWSI.Client.CommonInterface;
    using Vellelia.CWSI.Client.Common;
    using Vellelia.CWSI.Client.Model;

    using GalaSoft.MvvmLight.Command;
    using Vellelia.CWSI.Domain.CommonApi.Interfaces;
    using Vellelia.CWSI.Infrastructure.Logging;

    public class SerialCommunicationListItemViewModel : LocalizedViewModel
    {
        /// <summary>
        /// Handler to the selected serial communication device
        /// </summary>
        private readonly ICalibrator _calibrator;
        private readonly ISerialPortService _serialPortService;
        private readonly ICommonInterfaceHandler _commonInterfaceHandler;
        private cwsiSerialDevice _deviceSettings;
        /// <summary>
        /// Set by ValidateSelectedSerialPort: false only when the device is enabled and its
        /// selected port is missing from the last port list checked. It is a plain field with no
        /// change notification of its own.
        /// </summary>
        public bool SelectedPortIsAvailable = true;
        /// <summary>
        /// Event delegate to indicate that a message box should be displayed
        /// </summary>
        /// <param name="sender">The caller of the event</param>
        /// <param name="e">Event arguments, i.e. the message data</param>
        public delegate void CWSIMessageBoxEventAction(object sender, DisplayCWSIEventArgs e);

        /// <summary>
        /// Event for displaying a message box
        /// </summary>
        public event CWSIMessageBoxEventAction MessageBoxEvent;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="calibrator">The calibrator for this view model instance.</param>
        /// <param name="availablePorts">The available serial ports to show.</param>
        /// <param name="commonInterfaceHandler">The common interface handler</param>
        /// <param name="deviceSettings">The settings for the device.</param>
        /// <param name="serialPortService">The service for asking serial port info.</param>
        public SerialCommunicationListItemViewModel(ICalibrator calibrator, IEnumerable<string> availablePorts, ICommonInterfaceHandler commonInterfaceHandler, cwsiSerialDevice deviceSettings, ISerialPortService serialPortService)
            : base(null)
        {
            if ( calibrator == null )
            {
                throw new ArgumentNullException("calibrator");
            }

            // Every binding goes through calibrator.Serial, so a calibrator without a serial
            // interface is rejected here.
            if (calibrator.Serial == null)
            {
                throw new ArgumentException("Not a serial device", "calibrator");
            }

            if (availablePorts == null)
            {
                throw new ArgumentNullException("availablePorts");
            }

            if (deviceSettings == null)
            {
                throw new ArgumentNullException("deviceSettings");
            }

            if (commonInterfaceHandler == null)
            {
                throw new ArgumentNullException("commonInterfaceHandler");
            }

            if (serialPortService == null)
            {
                throw new ArgumentNullException("serialPortService");
            }

            _calibrator = calibrator;
            _deviceSettings = deviceSettings;
            _commonInterfaceHandler = commonInterfaceHandler;
            _serialPortService = serialPortService;
            
            // The list starts from the given ports. The configured port is appended when missing,
            // so an unplugged port can still appear as selected. An empty entry is also added.
            // Because SingleOrDefault throws on duplicates, a list holding the configured port or
            // "" twice makes the constructor throw.
            this.AvailablePorts = new ObservableCollection<string>(availablePorts);
			
			if (this.AvailablePorts.SingleOrDefault(avp => avp == _deviceSettings.port) == null)
			{
                this.AvailablePorts.Add(_deviceSettings.port);
			}

            if (this.AvailablePorts.SingleOrDefault(avp => avp == "") == null)
            {
                this.AvailablePorts.Add("");
            }

            // Goes through the SelectedPort setter, so the configured port is pushed to the
            // calibrator and validated right away.
            this.SelectedPort = _deviceSettings.port;

            OnDisplayProperties = new RelayCommand(OnDisplayPropertiesExecute);
            OnDisplayDriverProperties = new RelayCommand(OnDisplayDriverPropertiesExecute);
            OnTest = new RelayCommand(OnTestExecute);

            _serialPortService.PortsChanged += this.SerialPortsChanged;
        }

        /// <summary>
        /// Called when the properties of the device are to be shown.
        /// </summary>
        public ICommand OnDisplayProperties { get; private set; }
        
        /// <summary>
        /// Called when the driver properties of the device are to be shown.
        /// </summary>
        public ICommand OnDisplayDriverProperties { get; private set; }

        public ICommand OnTest { get; private set; }

        /// <summary>
        /// Sets the settings entry of the device, when the settings have been read anew.
        /// </summary>
        public cwsiSerialDevice DeviceSettings
        {
            // Write-only. The parent view model replaces it after the settings are read again, so
            // that later writes from IsEnabled and SelectedPort land in the current entry.
            set { _deviceSettings = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports showing a properties dialog.
        /// </summary>
        public bool IsFcintf
        {
            get
            {
                return _calibrator.FcIntf != null;
            }
        }

        /// <summary>
        /// Gets the clsid of the item.
        /// </summary>
        public string ClsId
        {
            get { return _calibrator.CalibratorListItem.driver_clsid; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the device is enabled or not.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _calibrator.Serial.Enabled;
            }

            set
            {
                // The flag is written before validation because ValidateSelectedSerialPort reads
                // IsEnabled. Disabling a device therefore always marks its port as available.
                _calibrator.Serial.Enabled = value;
                _deviceSettings.enabled = value;
                ValidateSelectedSerialPort(_serialPortService.GetAvailableSerialPorts());
                RaisePropertyChanged("IsEnabled");
                // SelectedPort is raised as well, so that bindings re-evaluate the port after its
                // availability may have changed.
                RaisePropertyChanged("SelectedPort");
            }
        }

        /// <summary>
        /// Gets name of the device.
        /// </summary>
        public string Name
        {
            get
            {
                return _calibrator.CalibratorListItem.CalModel;
            }
        }

        /// <summary>
        /// Gets or sets the port of the device.
        /// </summary>
        public string SelectedPort
        {
            get
            {
                var result = this._calibrator.Serial.GetPort();
                // A null DtoResult means the calibrator reported no port, and the binding gets
                // null.
                if ( result.DtoResult == null )
                {
                    return null;
                }

                return result.DtoResult.Serial;
            }

            set
            {
                // The settings entry and validation are updated only if the calibrator accepts the
                // port. On any other status nothing changes, and the getter keeps returning the
                // calibrator's port. No change notification is raised here.
                var response = this._calibrator.Serial.SetPort(new Domain.ClientApi.Entities.Port() { Serial = value });
                if (response.Status.Code == Domain.CommonApi.Constants.StatusCode.OK)
                {
                    this._deviceSettings.port = value;
                    ValidateSelectedSerialPort(_serialPortService.GetAvailableSerialPorts());
                }
            }
        }

        /// <summary>
        /// Gets the available ports.
        /// </summary>
        public ObservableCollection<string> AvailablePorts { get; private set; }

        private void OnTestExecute()
        {
            var val = new DisplayCWSIEventArgs(tr("Error"), tr("Not Implemented!"), DisplayCWSIEventArgs.CWSIEventType.Error);
            if (MessageBoxEvent != null)
            {
                MessageBoxEvent(this, val);
            }
        }

        private void OnDisplayPropertiesExecute()
        {
            if (_calibrator.FcIntf != null)
            {
                // Communication is opened for the dialog and closed afterwards whether or not
                // opening succeeded. On failure, ComStatusParameter is shown when present and the
                // status message otherwise.
                var result = _calibrator.OpenCommunication();
                if (result.Status.Code == Domain.CommonApi.Constants.StatusCode.OK)
                {
                    _calibrator.FcIntf.OpenPropertiesDialog();
                }
                else if (MessageBoxEvent != null)
                {
                    if (result.Status.ComStatusParameter != null)
                    {
                        var val = new DisplayCWSIEventArgs(tr("Error"), result.Status.ComStatusParameter, DisplayCWSIEventArgs.CWSIEventType.Error);
                        MessageBoxEvent(this, val);
                    }
                    else
                    {
                        var val = new DisplayCWSIEventArgs(tr("Error"), result.Status.Message, DisplayCWSIEventArgs.CWSIEventType.Error);
                        MessageBoxEvent(this, val);
                    }
                }

                _calibrator.CloseCommunication();
            }
        }

        private void OnDisplayDriverPropertiesExecute()
        {
            if (_calibrator.FcIntf != null)
            {
                // Unlike OnDisplayPropertiesExecute, the result of opening communication is not
                // checked before the dialog is shown.
                _calibrator.OpenCommunication();
                _calibrator.FcIntf.OpenDriverPropertiesDialog();
                _calibrator.CloseCommunication();
            }
        }

        private void RefreshSerialPorts(PortsChangedEventType e)
        {
            // The service is queried again instead of using the list carried by the event, so the
            // refresh reflects the ports present when the dispatcher runs it.
            var serialPorts = _serialPortService.GetAvailableSerialPorts();
            if (e == PortsChangedEventType.Insertion)
            {
				// New ports are added in sorted order, but they are appended at the end, so the
				// list as a whole is not re-sorted.
				foreach (var serialPort in serialPorts.OrderBy(s => s))
                {
                    if (this.AvailablePorts.SingleOrDefault(avp => avp == serialPort) == null)
                    {
                        this.AvailablePorts.Add(serialPort);
                    }
                }
            }
            else
            {
                // The loop runs backwards so that RemoveAt does not shift entries not yet visited.
                // The selected port is kept even when it is gone. Example: list [COM1, COM3, COM4]
                // with COM3 selected and the service reporting [COM1] removes COM4, keeps COM3 and
                // keeps COM1.
                for (var i = this.AvailablePorts.Count - 1; i >= 0; --i)
                {
                    if ((serialPorts.SingleOrDefault(avp => avp == this.AvailablePorts[i]) == null) && (this.AvailablePorts[i] != this.SelectedPort))
                    {
						this.AvailablePorts.RemoveAt(i);
					}
                }
            }

            // Re-validate selected port.
			this.RaisePropertyChanged("SelectedPort");
        }

        private void SerialPortsChanged(object sender, PortsChangedArgs e)
        {
            var serialPorts = e.SerialPorts;

            // Validation runs right away on the event's thread, using the port list carried by the
            // event.
            ValidateSelectedSerialPort(serialPorts);

            (Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Background, new Action(() => RefreshSerialPorts(e.EventType)));
        }

        private void ValidateSelectedSerialPort(string[] serialPorts)
        {
            // Example: with ports [COM1] and COM5 selected, the port counts as unavailable when
            // the device is enabled and as available when it is disabled. A duplicate COM5 in the
            // list would make SingleOrDefault throw.
            if ((serialPorts.SingleOrDefault(s => s == this.SelectedPort) == null) && (this.IsEnabled))
            {
                this.SelectedPortIsAvailable = false;
            }
            else
            {
                this.SelectedPortIsAvailable = true;
            }
        }

        /// <summary>
        /// This only raises the SelectedPort change so that bindings re-check the port; it does not
        /// recompute SelectedPortIsAvailable.
        /// </summary>
        public void ValidateComPortSelection()
        {
            this.RaisePropertyChanged("SelectedPort");
        }
    }
}

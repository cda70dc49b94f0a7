using System;
using System.Linq;
using System.Windows.Forms;
using Vellelia.CWSI.Client.CommonInterface;

namespace Vellelia.CWSI.Client.Model
{
    /// <summary>
    /// Applies one main window form to every attached calibrator that has an FcIntf.
    /// </summary>
    internal class FcIntfDeviceSettings : IFcIntfDeviceSettings
    {
        #region fields

        private readonly ISerialDeviceSettings _serialDeviceSettings;

        #endregion

        #region members

        /// <summary>
        /// Gets or sets the form handle of the main window.
        /// </summary>
        public Form Form
        {
            get
            {
                // The getter reports the form from the first device in calibrator-model order;
                // returns null when no device has an FcIntf or its form is not a Form.
                var calibrator = _serialDeviceSettings.SerialDevices.FirstOrDefault(s => s.FcIntf != null);

                return calibrator == null ? null : calibrator.FcIntf.Form as Form;
            }
            set
            {
                foreach (var calibrator in _serialDeviceSettings.SerialDevices.Where(s => s.FcIntf != null))
                {
                    calibrator.FcIntf.Form = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FcIntfDeviceSettings" /> class.
        /// </summary>
        /// <param name="serialDeviceSettings">The serial device settings service.</param>
        public FcIntfDeviceSettings(ISerialDeviceSettings serialDeviceSettings)
        {
            if (serialDeviceSettings == null) throw new ArgumentNullException("serialDeviceSettings");

            _serialDeviceSettings = serialDeviceSettings;
        }
    }
}

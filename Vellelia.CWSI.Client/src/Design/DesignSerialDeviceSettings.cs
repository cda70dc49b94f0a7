/*
 * Gives the designer four calibrators and four port names; both lists are rebuilt on every read.
 */
using System.Collections.Generic;
using BxCommonInterface;

namespace Vellelia.CWSI.Client.Design
{
    class DesignSerialDeviceSettings : ISerialDeviceSettings
    {
        public IEnumerable<CommonInterface.ICalibrator> SerialDevices
        {
            get
            {
            
                // The four list items share every argument except the last, clsid1 to clsid4, so
                // entries differ only by that value.
                DesignSerialCalibrator[] serialDevices =
                {
                    new DesignSerialCalibrator(new CalibratorListItem("1", "", "M1", "M2", "SN1", "clsid1")),
                    new DesignSerialCalibrator(new CalibratorListItem("1", "", "M1", "M2", "SN1", "clsid2")),
                    new DesignSerialCalibrator(new CalibratorListItem("1", "", "M1", "M2", "SN1", "clsid3")),
                    new DesignSerialCalibrator(new CalibratorListItem("1", "", "M1", "M2", "SN1", "clsid4"))
                };
                return serialDevices;
            }
        }

        public IEnumerable<string> SerialPorts
        {
            get
            {
                // Four names, one more than DesignSerialPortService reports.
                return new[] {"COM1", "COM2", "COM3", "COM4" };
            }
        }
    }
}

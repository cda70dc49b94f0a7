/*
 * Exposes read-only lists of serial calibrators and serial port names.
 */
using System.Collections.Generic;
using Vellelia.CWSI.Client.CommonInterface;

namespace Vellelia.CWSI.Client
{
    public interface ISerialDeviceSettings
    {
        IEnumerable<ICalibrator> SerialDevices { get; }
        IEnumerable<string> SerialPorts { get; }
    }

}

using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    /// <summary>
    /// Serial port setting of a calibrator on a serial line; the host enables it and chooses the
    /// port ("COMn"), and opening communication uses the port number n.
    /// </summary>
    internal class SerialCalibrator : ISerialCalibrator
    {
        private string _port;

        public bool Enabled { get; set; }

        /// <summary>
        /// 0 while no port of the form "COMn" is set.
        /// </summary>
        public int PortNumber
        {
            get
            {
                int number;
                return _port != null && _port.StartsWith("COM", System.StringComparison.OrdinalIgnoreCase) && int.TryParse(_port.Substring(3), out number) ? number : 0;
            }
        }

        public ICWSIResponse<Port> GetPort()
        {
            return Response.New(new Port { Serial = _port });
        }

        public ICWSIResponse SetPort(Port port)
        {
            if (port == null)
            {
                return Response.New(HttpStatusCode.BadRequest, "port cannot be null.");
            }

            _port = port.Serial;
            return Response.New();
        }
    }
}

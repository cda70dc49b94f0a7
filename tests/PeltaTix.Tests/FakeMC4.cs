using System.Collections.Generic;
using MiraRen;
using PeltaTix.DataTransfer;
using PeltaTix.MC4Data;

namespace PeltaTix.Tests
{
    /// <summary>
    /// A unit on the MiraRen bus that answers the few requests the instrument conversions send: calibrator
    /// info, and unit conversions with base unit = unit (factor 1). A request it does not know gets
    /// ERR_NOT_IMPLEMENTED; Replies overrides the answer (status, payload) to one request id.
    /// </summary>
    internal class FakeMC4 : ISimulatedUnit
    {
        public readonly Dictionary<Msgs.Id, KeyValuePair<Msgs.Status, byte[]>> Replies = new Dictionary<Msgs.Id, KeyValuePair<Msgs.Status, byte[]>>();

        public FakeMC4(string id) { CommunicationId = id; }

        public VelleliaUsbPids Pid { get { return VelleliaUsbPids.DEVICE_USB_MC4_COMMUNICATOR; } }
        public string CommunicationId { get; private set; }

        public byte HandleRequest(byte msgId, byte[] payload, out byte[] reply)
        {
            KeyValuePair<Msgs.Status, byte[]> answer;
            reply = null;
            if (Replies.TryGetValue((Msgs.Id)msgId, out answer))
            {
                reply = answer.Value;
                return (byte)answer.Key;
            }
            switch ((Msgs.Id)msgId)
            {
                case Msgs.Id.MSG_GET_CALIBRATOR_INFO:
                    reply = new CalibratorInfo { communication_capabilities1 = 7, user_pressure_unit_factor_count = 16, manufacturer_name = new byte[32] }.ToBytes();
                    return 0;
                case Msgs.Id.MSG_CONV_ANY_UNIT_TO_BASE_UNIT:
                case Msgs.Id.MSG_CONV_BASE_UNIT_TO_ANY_UNIT:
                    reply = new byte[] { payload[0], payload[1], payload[2], payload[3] };
                    return 0;
            }
            return (byte)Msgs.Status.ERR_NOT_IMPLEMENTED;
        }

        /// <summary>
        /// Attaches a new unit and opens a port to it; the caller closes the port.
        /// </summary>
        public static UsbPort Open(string id, out FakeMC4 unit)
        {
            unit = new FakeMC4(id);
            SimulatedBus.Attach(unit);
            UsbPort port = new UsbPort();
            port.OpenPort(id);
            return port;
        }
    }
}

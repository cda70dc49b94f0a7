/*
 * Reply of GetClientInfo: three lists of version strings, the serial devices found, the ports, and
 * the client's name and version. All five lists start empty, so a reply that found nothing still
 * carries lists rather than null.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// What the client is: its versions, serial devices and ports.
    /// </summary>
    [ProtoContract]
    public class ClientInfo
    {
        [ProtoMember(1)]
        public List<string> Api { get; set; } = new List<string>();

        [ProtoMember(2)]
        public List<string> CommonInterface { get; set; } = new List<string>();

        [ProtoMember(3)]
        public List<string> Dto { get; set; } = new List<string>();

        /// <summary>
        /// Reuses the list row type, so a serial device carries the same id, flags and identity
        /// fields as an entry of GetCalibratorInfoList.
        /// </summary>
        [ProtoMember(4)]
        public List<CalibratorInfoCollectionItem> SerialDevices { get; set; } = new List<CalibratorInfoCollectionItem>();

        [ProtoMember(5)]
        public List<Port> Ports { get; set; } = new List<Port>();

        [ProtoMember(6)]
        public string Name { get; set; }

        [ProtoMember(7)]
        public string Version { get; set; }
    }
}

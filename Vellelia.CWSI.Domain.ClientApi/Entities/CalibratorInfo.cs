/*
 * Protobuf-net contract for one calibrator's identity, returned by GetCalibratorInfo. The
 * ProtoMember numbers are the wire field tags, so renumbering breaks peers that use the old
 * numbers.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// Identity of one calibrator.
    /// </summary>
    [ProtoContract]
    public class CalibratorInfo
    {
        [ProtoMember(1)]
        public string Manufacturer { get; set; }

        [ProtoMember(2)]
        public string Model { get; set; }

        [ProtoMember(3)]
        public string SerialNumber { get; set; }

        [ProtoMember(4)]
        public string SoftwareVersion { get; set; }
    }
}

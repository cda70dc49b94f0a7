/*
 * Nine independent bool flags, one per feature area, tagged 1 to 9, with no rule tying them
 * together; a default instance has every flag false. A new area needs a new, unused tag number.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// Feature areas a calibrator offers.
    /// </summary>
    [ProtoContract]
    public class CalibratorInterfaces
    {
        [ProtoMember(1)]
        public bool Instruments { get; set; }

        [ProtoMember(2)]
        public bool Data { get; set; }

        [ProtoMember(3)]
        public bool Fcintf { get; set; }

        [ProtoMember(4)]
        public bool Files { get; set; }

        [ProtoMember(5)]
        public bool Results { get; set; }

        [ProtoMember(6)]
        public bool Serial { get; set; }

        [ProtoMember(7)]
        public bool Users { get; set; }

        [ProtoMember(8)]
        public bool Database { get; set; }

        [ProtoMember(9)]
        public bool References { get; set; }
    }
}

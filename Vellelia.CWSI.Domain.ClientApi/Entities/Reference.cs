namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// A reference standard known to a calibrator.
    /// </summary>
    [ProtoContract]
    public class Reference
    {
        [ProtoMember(1)]
        public string ReferenceId { get; set; }

        [ProtoMember(2)]
        public string Manufacturer { get; set; }

        [ProtoMember(3)]
        public string Model { get; set; }

        [ProtoMember(4)]
        public string SerialNumber { get; set; }
    }
}

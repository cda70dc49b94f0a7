namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// Communication state of a calibrator.
    /// </summary>
    [ProtoContract]
    public class Communication
    {
        [ProtoMember(1)]
        public bool? Active { get; set; }

        [ProtoMember(2)]
        public string PlantPathSeparator { get; set; }
    }
}

namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// A calibration result.
    /// </summary>
    [ProtoContract]
    public class Result
    {
        [ProtoMember(1)]
        public string ResultId { get; set; }

        [ProtoMember(2)]
        public Instrument Instrument { get; set; }
    }
}

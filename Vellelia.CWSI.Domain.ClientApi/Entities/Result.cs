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

        /// <summary>
        /// The calibration data (instrument, repeats, points) as the XmlSerializer form of the
        /// BxCommonInterface result.
        /// </summary>
        [ProtoMember(3)]
        public string ResultXml { get; set; }
    }
}

namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// An instrument (position and device) on a calibrator.
    /// </summary>
    [ProtoContract]
    public class Instrument
    {
        [ProtoMember(1)]
        public string InstrumentId { get; set; }

        [ProtoMember(2)]
        public string PositionId { get; set; }

        [ProtoMember(3)]
        public string DeviceId { get; set; }

        [ProtoMember(4)]
        public string FunctionName { get; set; }

        [ProtoMember(5)]
        public string DeviceSerialNumber { get; set; }

        [ProtoMember(6)]
        public string PositionPath { get; set; }

        /// <summary>
        /// The whole instrument definition (IO blocks, ranges, procedure, test points, error
        /// limits) as the XmlSerializer form of the BxCommonInterface instrument; may be null.
        /// </summary>
        [ProtoMember(7)]
        public string InstrumentXml { get; set; }
    }
}

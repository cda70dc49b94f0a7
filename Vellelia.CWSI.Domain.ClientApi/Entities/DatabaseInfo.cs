namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// Database settings of a calibrator.
    /// </summary>
    [ProtoContract]
    public class DatabaseInfo
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public bool SaveAsBoth { get; set; }

        [ProtoMember(3)]
        public bool AdminMode { get; set; }

        [ProtoMember(4)]
        public bool DatabaseNameFirstInPlantPath { get; set; }

        [ProtoMember(5)]
        public bool DenyPointSkipping { get; set; }

        [ProtoMember(6)]
        public bool RequireAbnormalPointNote { get; set; }

        /// <summary>
        /// Scale of the instruments' error graphs, as the numbers of BxCommonInterface.ErrorGraphScalings.
        /// </summary>
        [ProtoMember(7)]
        public int ErrorGraphScaling { get; set; }
    }
}

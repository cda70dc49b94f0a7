/*
 * One row of GetCalibratorInfoList and of ClientInfo.SerialDevices. It joins the id and the
 * reservation flag with the family, the feature flags and the identity fields. Manufacturer, Model
 * and SerialNumber use tags 5 to 7 here but 1 to 3 in CalibratorInfo, so the two contracts are not
 * interchangeable on the wire.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// One calibrator in a list.
    /// </summary>
    [ProtoContract]
    public class CalibratorInfoCollectionItem
    {
        [ProtoMember(1)]
        public string CalibratorId { get; set; }

        [ProtoMember(2)]
        public bool Reserved { get; set; }

        [ProtoMember(3)]
        public string CalibratorFamily { get; set; }

        [ProtoMember(4)]
        public CalibratorInterfaces Interfaces { get; set; }

        [ProtoMember(5)]
        public string Manufacturer { get; set; }

        [ProtoMember(6)]
        public string Model { get; set; }

        [ProtoMember(7)]
        public string SerialNumber { get; set; }
    }
}

/*
 * A full reference standard, used by the single get, add and update calls and as the item type of
 * ReferenceCollection. Unlike the other lists, whose items are slim rows, the reference list holds
 * these whole objects.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;
    using Vellelia.CWSI.Domain.CommonApi.Entities;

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

        [ProtoMember(5)]
        public string CalibrationLaboratoryName { get; set; }

        /// <summary>
        /// Uses the shared TimeStamp contract, so the date travels as separate integer parts and is
        /// null unless set.
        /// </summary>
        [ProtoMember(6)]
        public TimeStamp CalibrationDate { get; set; }

        [ProtoMember(7)]
        public int CalibrationInterval { get; set; }

        [ProtoMember(8)]
        public bool External { get; set; }

        [ProtoMember(9)]
        public string ReferenceNotes { get; set; }
    }
}

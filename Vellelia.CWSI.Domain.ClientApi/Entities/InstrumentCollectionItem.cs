/*
 * One row of an instrument list or of an AddCalibratorInstrument reply, with the ids, path and
 * function name but without the instrument XML. It also carries the list of its results.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// One instrument in a list, with its results.
    /// </summary>
    [ProtoContract]
    public class InstrumentCollectionItem
    {
        [ProtoMember(1)]
        public string InstrumentId { get; set; }

        [ProtoMember(2)]
        public string DeviceId { get; set; }

        [ProtoMember(3)]
        public string PositionId { get; set; }

        [ProtoMember(4)]
        public string InstrumentKey { get; set; }

        [ProtoMember(5)]
        public string PositionPath { get; set; }

        [ProtoMember(6)]
        public string FunctionName { get; set; }

        /// <summary>
        /// Holds only result ids, starting empty; GetCalibratorResult returns each full Result.
        /// </summary>
        [ProtoMember(7)]
        public List<ResultCollectionItem> Results { get; set; } = new List<ResultCollectionItem>();
    }
}

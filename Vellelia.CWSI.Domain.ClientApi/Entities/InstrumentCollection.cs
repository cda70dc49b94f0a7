/*
 * Items holds list rows, not full Instrument objects, and starts empty rather than null.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// Instruments on a calibrator.
    /// </summary>
    [ProtoContract]
    public class InstrumentCollection
    {
        [ProtoMember(1)]
        public List<InstrumentCollectionItem> Items { get; set; } = new List<InstrumentCollectionItem>();
    }
}

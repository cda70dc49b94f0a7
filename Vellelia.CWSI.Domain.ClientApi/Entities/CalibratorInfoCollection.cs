/*
 * Items starts as an empty list rather than null, so a new collection can be filled or serialized
 * without a null check.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// Calibrators known to the client.
    /// </summary>
    [ProtoContract]
    public class CalibratorInfoCollection
    {
        [ProtoMember(1)]
        public List<CalibratorInfoCollectionItem> Items { get; set; } = new List<CalibratorInfoCollectionItem>();
    }
}

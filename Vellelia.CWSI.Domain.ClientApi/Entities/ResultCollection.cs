/*
 * Items holds only result-id rows and starts empty rather than null.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// Results on a calibrator.
    /// </summary>
    [ProtoContract]
    public class ResultCollection
    {
        [ProtoMember(1)]
        public List<ResultCollectionItem> Items { get; set; } = new List<ResultCollectionItem>();
    }
}

/*
 * Items holds id-only rows and starts empty, so a new collection is never null.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// Files on a calibrator.
    /// </summary>
    [ProtoContract]
    public class FileCollection
    {
        [ProtoMember(1)]
        public List<FileCollectionItem> Items { get; set; } = new List<FileCollectionItem>();
    }
}

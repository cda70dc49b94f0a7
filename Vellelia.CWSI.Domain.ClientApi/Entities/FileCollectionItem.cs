namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// One file in a list.
    /// </summary>
    [ProtoContract]
    public class FileCollectionItem
    {
        [ProtoMember(1)]
        public string FileId { get; set; }
    }
}

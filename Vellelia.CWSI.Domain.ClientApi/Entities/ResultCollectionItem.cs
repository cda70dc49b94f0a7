namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// One result in a list.
    /// </summary>
    [ProtoContract]
    public class ResultCollectionItem
    {
        [ProtoMember(1)]
        public string ResultId { get; set; }
    }
}

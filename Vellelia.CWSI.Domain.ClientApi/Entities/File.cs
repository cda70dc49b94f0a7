namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// A file on a calibrator; Data is Base64 of the GZip-compressed content.
    /// </summary>
    [ProtoContract]
    public class File
    {
        [ProtoMember(1)]
        public string FileId { get; set; }

        [ProtoMember(2)]
        public string Data { get; set; }
    }
}

namespace Vellelia.CWSI.Domain.CommonApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// Outcome of a request: a code and a readable message.
    /// </summary>
    [ProtoContract]
    public class Status
    {
        [ProtoMember(1)]
        public HttpStatusCode Code { get; set; }

        [ProtoMember(2)]
        public string Message { get; set; }

        [ProtoMember(3)]
        public string ComStatusParameter { get; set; }
    }
}

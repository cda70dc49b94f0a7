namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// API version a server asks the client to use.
    /// </summary>
    [ProtoContract]
    public class ApiVersionInfo
    {
        [ProtoMember(1)]
        public string Version { get; set; }
    }
}

namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// A serial port of the client machine.
    /// </summary>
    [ProtoContract]
    public class Port
    {
        [ProtoMember(1)]
        public string Serial { get; set; }
    }
}

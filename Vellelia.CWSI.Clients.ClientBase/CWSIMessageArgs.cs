namespace Vellelia.CWSI.Clients.ClientBase
{
    using Vellelia.CWSI.Domain.CommonApi;

    /// <summary>
    /// A received message: its header and the payload bytes after it.
    /// </summary>
    public class CWSIMessageArgs
    {
        public MessageMetadata MessageMetadata { get; set; }

        public byte[] Message { get; set; }
    }
}

namespace Vellelia.CWSI.Infrastructure.Serialization
{
    using Vellelia.CWSI.Domain.CommonApi;

    /// <summary>
    /// Packs and unpacks messages: a <see cref="MessageMetadata"/> header followed by an optional
    /// payload.
    /// </summary>
    public interface ICWSISerializer
    {
        /// <summary>Reads a payload from the bytes that follow a header.</summary>
        T GetPayload<T>(byte[] message);

        /// <summary>Splits a message into its header and the payload bytes after it.</summary>
        MessageMetadata GetMetadata(byte[] message, out byte[] payload);

        byte[] PackMessage<T>(MessageMetadata metadata, T payload);

        byte[] PackNoPayloadMessage(MessageMetadata metadata);
    }
}

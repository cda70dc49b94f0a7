/*
 * Frames messages with protobuf-net. Packing writes the prefixed MessageMetadata and then, if any,
 * the payload. GetMetadata reads the header back and hands out the remaining bytes, which
 * GetPayload then decodes. The prefix is the only thing marking where the header ends, since the
 * payload runs to the end of the buffer.
 */
namespace Vellelia.CWSI.Infrastructure.Serialization
{
    using System.IO;

    using ProtoBuf;

    using Vellelia.CWSI.Domain.CommonApi;

    /// <summary>
    /// Protocol Buffers form of a message: the header with a Base128 length prefix, then the
    /// payload as it is.
    /// </summary>
    public class ProtobufNetSerializer : ICWSISerializer
    {
        public ProtobufNetSerializer(byte serverApiVersion)
        {
            ServerApiVersion = serverApiVersion;
        }

        /// <summary>Server API version the messages follow.</summary>
        public byte ServerApiVersion { get; }

        public T GetPayload<T>(byte[] message)
        {
            // A null message is read as an empty stream. Empty bytes are a valid Protocol Buffers
            // message with every field at its default.
            using (var stream = new MemoryStream(message ?? new byte[0]))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }

        public MessageMetadata GetMetadata(byte[] message, out byte[] payload)
        {
            using (var stream = new MemoryStream(message))
            {
                MessageMetadata metadata = Serializer.DeserializeWithLengthPrefix<MessageMetadata>(stream, PrefixStyle.Base128);
                // Everything after the header becomes the payload. A header-only message gives a
                // zero-length array.
                payload = new byte[stream.Length - stream.Position];
                // A MemoryStream returns the full count asked for, so this single Read fills the
                // array.
                stream.Read(payload, 0, payload.Length);
                return metadata;
            }
        }

        public byte[] PackMessage<T>(MessageMetadata metadata, T payload)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.SerializeWithLengthPrefix(stream, metadata, PrefixStyle.Base128);
                // A null payload writes nothing after the header, giving the same bytes as
                // PackNoPayloadMessage.
                if (payload != null)
                {
                    Serializer.Serialize(stream, payload);
                }

                return stream.ToArray();
            }
        }

        public byte[] PackNoPayloadMessage(MessageMetadata metadata)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.SerializeWithLengthPrefix(stream, metadata, PrefixStyle.Base128);
                return stream.ToArray();
            }
        }
    }
}

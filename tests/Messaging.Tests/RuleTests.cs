/*
 * Round-trips messages through `ProtobufNetSerializer`. `PackMessage` or `PackNoPayloadMessage`
 * builds the bytes. `GetMetadata` reads the header and hands the remaining payload bytes to
 * `GetPayload<T>`. These tests check that header fields and payload values survive the round trip
 * and that a header-only message leaves nothing behind.
 */
namespace Messaging.Tests
{
    using System;

    using Vellelia.CWSI.Domain.ClientApi.Entities;
    using Vellelia.CWSI.Domain.CommonApi;
    using Vellelia.CWSI.Domain.CommonApi.Entities;
    using Vellelia.CWSI.Infrastructure.Serialization;

    using Xunit;

    public class RuleTests
    {
        private readonly ProtobufNetSerializer _serializer = new ProtobufNetSerializer(1);

        [Fact]
        public void MessageSplitsBackIntoMetadataAndPayload()
        {
            var metadata = new MessageMetadata
                               {
                                   SourceGuid = Guid.NewGuid(),
                                   ClientMethod = ClientMethod.GetCalibratorInstrument_cb,
                                   CalibratorId = "cal",
                                   InstrumentId = "ins",
                                   Status = new Status { Code = HttpStatusCode.NOT_FOUND, Message = "gone" }
                               };
            var payload = new Communication { Active = false, PlantPathSeparator = "/" };

            // `rest` receives the bytes after the metadata, which here are exactly the packed
            // `Communication`.
            MessageMetadata read = _serializer.GetMetadata(_serializer.PackMessage(metadata, payload), out byte[] rest);

            Assert.Equal(metadata.SourceGuid, read.SourceGuid);
            Assert.Equal(ClientMethod.GetCalibratorInstrument_cb, read.ClientMethod);
            Assert.Equal("ins", read.InstrumentId);
            // The status is written as `NOT_FOUND` and compared with `NotFound`, so both names
            // must map to the same status code for this to pass.
            Assert.Equal(HttpStatusCode.NotFound, read.Status.Code);
            Communication back = _serializer.GetPayload<Communication>(rest);
            // `Active` is nullable. An explicit false must come back as false, not as null.
            Assert.False(back.Active.Value);
            Assert.Equal("/", back.PlantPathSeparator);
        }

        [Fact]
        public void HeaderOnlyMessageHasEmptyPayload()
        {
            byte[] message = _serializer.PackNoPayloadMessage(new MessageMetadata { ClientMethod = ClientMethod.ReleaseCalibrator_cb });

            _serializer.GetMetadata(message, out byte[] rest);

            // `PackNoPayloadMessage` leaves zero payload bytes after the metadata.
            Assert.Empty(rest);
            // Decoding an empty payload still yields an object, with its fields left null.
            Assert.Null(_serializer.GetPayload<Settings>(rest).DateAndTime);
        }
    }
}

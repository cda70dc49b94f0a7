namespace Vellelia.CWSI.Domain.CommonApi
{
    using System;

    using ProtoBuf;

    using Vellelia.CWSI.Domain.CommonApi.Entities;

    /// <summary>
    /// Header of every message: who sent it, to whom it goes, what it asks or answers, the ids of
    /// the objects it is about and the outcome.
    /// </summary>
    [ProtoContract]
    public class MessageMetadata
    {
        [ProtoMember(1)]
        public string Source { get; set; }

        [ProtoMember(2)]
        public Guid SourceGuid { get; set; }

        [ProtoMember(3)]
        public string Destination { get; set; }

        [ProtoMember(4)]
        public Guid DestinationGuid { get; set; }

        [ProtoMember(5)]
        public ClientMethod ClientMethod { get; set; }

        [ProtoMember(6)]
        public ServerMethod ServerMethod { get; set; }

        [ProtoMember(7)]
        public int? ClientMethodId { get; set; }

        [ProtoMember(8)]
        public Status Status { get; set; }

        [ProtoMember(9)]
        public string CalibratorId { get; set; }

        [ProtoMember(10)]
        public string InstrumentId { get; set; }

        [ProtoMember(11)]
        public string ResultId { get; set; }

        [ProtoMember(12)]
        public string FileId { get; set; }

        [ProtoMember(13)]
        public string UserId { get; set; }

        [ProtoMember(14)]
        public string ReferenceId { get; set; }

        /// <summary>
        /// Turns the header around so that it goes back to the sender.
        /// </summary>
        public void BounceBack()
        {
            string source = Source;
            Guid sourceGuid = SourceGuid;
            Source = Destination;
            SourceGuid = DestinationGuid;
            Destination = source;
            DestinationGuid = sourceGuid;
        }

        /// <summary>
        /// Marks the header as the error reply to a request that names no client method.
        /// </summary>
        public void SetCallbackForClientErrorReturn()
        {
            ClientMethod = ClientMethod.ClientError;
            if (Status == null)
            {
                Status = new Status { Code = HttpStatusCode.BadRequest, Message = "Invalid ClientMethod." };
            }
        }
    }
}

/*
 * A date and time split into seven plain int fields, tagged 1 to 7 from year down to millisecond.
 * Nothing here checks ranges, so a value such as Month 0 is carried as is; a default instance has
 * every field zero.
 */
namespace Vellelia.CWSI.Domain.CommonApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// Transport form of a date and time.
    /// </summary>
    [ProtoContract]
    public class TimeStamp
    {
        [ProtoMember(1)]
        public int Year { get; set; }

        [ProtoMember(2)]
        public int Month { get; set; }

        [ProtoMember(3)]
        public int Day { get; set; }

        [ProtoMember(4)]
        public int Hour { get; set; }

        [ProtoMember(5)]
        public int Minute { get; set; }

        [ProtoMember(6)]
        public int Second { get; set; }

        [ProtoMember(7)]
        public int Millisecond { get; set; }
    }
}

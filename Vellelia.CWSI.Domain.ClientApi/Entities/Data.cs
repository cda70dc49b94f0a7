/*
 * Holds the content as an ordered list of Pair entries rather than a dictionary, so duplicate or
 * null keys are kept as sent and the order survives the round trip.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;

    using ProtoBuf;

    /// <summary>
    /// Key/value data kept for a calibrator.
    /// </summary>
    [ProtoContract]
    public class Data
    {
        [ProtoMember(1)]
        public List<Pair> Content { get; set; } = new List<Pair>();

        [ProtoContract]
        public class Pair
        {
            [ProtoMember(1)]
            public string Key { get; set; }

            [ProtoMember(2)]
            public string Value { get; set; }
        }
    }
}

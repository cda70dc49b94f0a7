/*
 * Items holds full Reference objects, not id rows, and starts empty, so a new collection is never
 * null.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// References of a calibrator.
    /// </summary>
    [ProtoContract]
    public class ReferenceCollection
    {
        [ProtoMember(1)]
        public List<Reference> Items { get; set; } = new List<Reference>();
    }
}

/*
 * Carries a calibrator's users as one repeated protobuf field.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using System.Collections.Generic;
    using ProtoBuf;

    /// <summary>
    /// Users of a calibrator.
    /// </summary>
    [ProtoContract]
    public class UserCollection
    {
        /// <summary>
        /// The initializer keeps Items non-null on a new object.
        /// </summary>
        [ProtoMember(1)]
        public List<User> Items { get; set; } = new List<User>();
    }
}

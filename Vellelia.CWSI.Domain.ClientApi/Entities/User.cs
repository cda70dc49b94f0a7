/*
 * A user with an id and a name; the id is what the userId parameter of GetCalibratorUser and
 * DeleteCalibratorUser names.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;

    /// <summary>
    /// A calibrator user.
    /// </summary>
    [ProtoContract]
    public class User
    {
        [ProtoMember(1)]
        public string UserId { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }
    }
}

/*
 * Settings carry only the calibrator's date and time, as a TimeStamp that is null in a new
 * instance.
 */
namespace Vellelia.CWSI.Domain.ClientApi.Entities
{
    using ProtoBuf;
    using Vellelia.CWSI.Domain.CommonApi.Entities;

    /// <summary>
    /// Calibrator settings.
    /// </summary>
    [ProtoContract]
    public class Settings
    {
        [ProtoMember(1)]
        public TimeStamp DateAndTime { get; set; }
    }
}

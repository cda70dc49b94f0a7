/*
 * Three string constants whose values match their names through nameof.
 */
namespace SelriVo.Json
{
    public static class WoEnum
    {
        public const string WO_OPEN = nameof(WO_OPEN);
        public const string WO_DONE = nameof(WO_DONE);
        public const string WO_CANCELED = nameof(WO_CANCELED);
    }
}

/*
 * Two string constants; each value equals its own name through nameof.
 */
namespace SelriVo.Json
{
    public static class WorkOrderLocation
    {
        public const string WO_POSITION = nameof(WO_POSITION);
        public const string WO_PROCEDURE = nameof(WO_PROCEDURE);
    }
}

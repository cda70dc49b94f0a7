/*
 * The version string that Send stamps on every collection before serializing.
 */
namespace SelriVo.Json
{
    public static class Version
    {
        public const string Number = "1.0";
    }
}

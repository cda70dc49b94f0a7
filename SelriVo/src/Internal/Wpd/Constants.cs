/*
 * Holds two string object ids, named for a device and for its storage.
 */
namespace SelriVo.Internal.Wpd
{
    internal static class Constants
    {
        public const string ObjectIdDevice = "DEVICE";
        public const string ObjectIdStorage = "s10001";
        
    }
}

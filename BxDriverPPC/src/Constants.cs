/*
 * Fixed device-side paths; DataFolder resolves to \Application Data\CMX.
 */
namespace BxDriverPPC
{
    internal static class Constants
    {
        internal static string ApplicationDataRoot
        {
            get { return @"\Application Data"; }
        }
        internal static string DataFolder
        {
            get { return ApplicationDataRoot + @"\CMX"; }
        }
    }
}

namespace Vellelia.CWSI.Client.CommonInterface.Internal.Helpers
{
    /// <summary>
    /// Argument checks; the checks themselves are SelriVo's (SelriVo/src/Internal/Helpers.cs,
    /// compiled into this assembly as well).
    /// </summary>
    internal static class Check
    {
        internal static T NotNull<T>(T value, string parameterName)
        {
            return SelriVo.Internal.Helpers.Check.NotNull(value, parameterName);
        }
    }
}

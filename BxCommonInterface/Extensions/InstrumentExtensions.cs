namespace BxCommonInterface.Extensions
{
    /// <summary>
    /// Extension methods for the data model. None is called yet.
    /// </summary>
    public static class InstrumentExtensions
    {
    }
}

namespace Vellelia.CWSI.Client
{
    /// <summary>
    /// Version values are plain strings, so no format is enforced.
    /// </summary>
    public interface IProductInformation
    {
        string Version { get; }
        string Build { get; }
        string ServerApiVersion { get; }
        string ClientApiVersion { get; }
        string CopyrightInformation { get; }
    }
}

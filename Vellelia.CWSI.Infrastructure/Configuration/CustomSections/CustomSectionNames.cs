namespace Vellelia.CWSI.Infrastructure.Configuration.CustomSections
{
    /// <summary>
    /// Names of the custom sections in the application configuration file.
    /// </summary>
    public static class CustomSectionNames
    {
        public const string VelleliaClient = "VelleliaClient";
    }
}

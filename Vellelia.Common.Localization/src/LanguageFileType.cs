namespace Vellelia.Common.Localization
{
    /// <summary>
    /// Selects the *.mo or *.po search pattern when LanguageFilesPath is set.
    /// </summary>
    public enum LanguageFileType
    {
        /// <summary>
        /// Indicates the localization manager to use Portable Object files for localization.
        /// </summary>
        PO,

        /// <summary>
        /// Indicates the localization manager to use Machine Object files for localization.
        /// </summary>
        MO
    }
}

namespace Vellelia.Common.Localization
{
    /// <summary>
    /// In LocalizationManager, C maps to SpecialFormatters.C and CSharp maps to string.Format.
    /// </summary>
    public enum StringFormatter
    {
        /// <summary>
        /// Define string formatting is done using syntax used in C-language.
        /// </summary>
        C,

        /// <summary>
        /// Define that string formatting is done using syntax used in C#.
        /// </summary>
        CSharp
    }
}

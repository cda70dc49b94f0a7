/*
 * Passes the code of the newly selected language to LanguageChanged handlers.
 */
namespace Vellelia.Common.Localization
{
    using System;

    public class LanguageChangedEventArgs : EventArgs
    {
        public string Language { get; private set; }

        public LanguageChangedEventArgs(string language)
        {
            this.Language = language;
        }
    }
}

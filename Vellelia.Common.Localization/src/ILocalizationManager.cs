/*
 * Contract for a localization service that lists the available languages, tracks the current one
 * and announces changes.
 */
namespace Vellelia.Common.Localization
{
    using System;
    using System.Collections.Generic;

    public interface ILocalizationManager
    {
        event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        string LanguageFilesPath { get; set; }

        LanguageFileType LanguageFileType { get; set; }

        IEnumerable<LanguageItem> Languages { get; }

        LanguageItem CurrentLanguage { get; set; }

        StringFormatter StringFormatter { get; set; }

        /// <summary>
        /// The args are formatted with the syntax that StringFormatter selects.
        /// </summary>
        string Translate(string key, params object[] args);
    }
}

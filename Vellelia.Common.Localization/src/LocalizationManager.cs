namespace Vellelia.Common.Localization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;

    using SecondLanguage;

    public class LocalizationManager : ILocalizationManager
    {
        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        /// <summary>
        /// Created once, on the first access to Default.
        /// </summary>
        private static readonly Lazy<LocalizationManager> DefaultInstance
          = new Lazy<LocalizationManager>(() => new LocalizationManager());

        private readonly List<GettextLanguageItem> _languageItems;
        private readonly Translator _translator;
        private GettextLanguageItem _selectedLanguage;
        private string _languageFilesPath;

        public LocalizationManager()
        {
            // New instances start with .NET-style formatting.
            this._translator = new Translator() { FormatCallback = string.Format };
            this._languageItems = new List<GettextLanguageItem>();
        }

        /// <summary>
        /// Exposes the default instance.
        /// </summary>
        public static ILocalizationManager Default
        {
            get { return DefaultInstance.Value; }
        }

        /// <summary>
        /// Language files path. Must either by full path, or relative path to the 
        /// directory where this assembly is. If file path is changed the list of 
        /// supported languages is also changed.
        /// 
        /// If new path is not valid (the path doesn't exist), then the path given is rejected
        /// and no language files are loaded. 
        /// 
        /// If new path is valid, then all localization files in this directory and all 
        /// child directories are located. These should be either *.po files, or *.mo files, 
        /// depending on what was specified in <see cref="LanguageFileType"/>-property. 
        /// 
        /// </summary>
        public string LanguageFilesPath
        {
            get
            {
                return _languageFilesPath;
            }
            set
            {
                // A missing folder keeps the old path and list. An existing folder with no files
                // still replaces Languages with the English entry, but the old path is kept.
                if (this.UpdateLanguages(value))
                {
                    _languageFilesPath = value;
                }
            }
        }

        public LanguageFileType LanguageFileType { get; set; }

        /// <summary>
        /// Contains all languages supported, based on existing language files.
        /// </summary>
        public IEnumerable<LanguageItem> Languages
        {
            get
            {
                return this._languageItems;
            }
        }

        /// <summary>
        /// Get or set the langauge currently used.
        /// </summary>
        public LanguageItem CurrentLanguage
        {
            get
            {
                // With no explicit selection, the first entry is reported here, but Translate
                // checks only _selectedLanguage.
                return _selectedLanguage ?? this._languageItems.FirstOrDefault();
            }
            set
            {
                // Matches by code, so any item with an equal code selects the loaded entry. A null
                // value looks up the empty code, which matches the English fallback or the
                // empty-key entry from languages.xml.
                var languageCode = value != null ? value.LanguageCode : string.Empty;
                _selectedLanguage = _languageItems.FirstOrDefault(x => x.LanguageCode == languageCode);
                // Clearing first keeps at most one translation registered.
                this._translator.ClearTranslationList();
                if (_selectedLanguage != null && _selectedLanguage.Translation != null)
                {
                    this._translator.RegisterTranslation(_selectedLanguage.Translation);
                }

                // Raised on every set, even when the language is unchanged or nothing matched.
                OnLanguageChanged(new LanguageChangedEventArgs(_selectedLanguage != null ? _selectedLanguage.LanguageCode : string.Empty));
            }
        }

        /// <summary>
        /// The syntax for string formatting.
        /// </summary>
        public StringFormatter StringFormatter
        {
            get
            {
                // Delegate equality compares target and method, so a newly built delegate for
                // SpecialFormatters.C equals the stored one.
                if (this._translator.FormatCallback == new TranslatorFormatCallback(SpecialFormatters.C))
                    return StringFormatter.C;
                else
                    return StringFormatter.CSharp;
            }
            set
            {
                // Values outside the enum leave the callback unchanged.
                switch (value)
                {
                    case StringFormatter.C:
                        this._translator.FormatCallback = SpecialFormatters.C;
                        break;
                    case StringFormatter.CSharp:
                        this._translator.FormatCallback = string.Format;
                        break;
                }
            }
        }

        public string Translate(string key, params object[] args)
        {
            // The key itself serves as the format string. For example, Translate("{0} files", 3)
            // with CSharp formatting gives "3 files".
            if (_selectedLanguage == null || _selectedLanguage.Translation == null)
                return this._translator.FormatCallback(key, args);

            var result = this._translator.Translate(key, args);
            // An empty or whitespace-only translation is treated as missing.
            if (string.IsNullOrWhiteSpace(result))
                return this._translator.FormatCallback(key, args);

            return result;
        }

        private void OnLanguageChanged(LanguageChangedEventArgs e)
        {
            var handler = LanguageChanged;
            if (handler != null)
                handler(this, e);
        }

        private bool UpdateLanguages(string filePath)
        {
            string realFilePath = filePath;
            if (!Path.IsPathRooted(realFilePath))
            {
                // The assembly's CodeBase is a URI, so it is unescaped to turn "%20" back into
                // spaces before the folder is taken.
                realFilePath = Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path)) + "\\" + realFilePath;
            }

            if (!Directory.Exists(realFilePath))
            {
                // Path doesn't exist, quit here.
                return false;
            }

            var isMo = (this.LanguageFileType == LanguageFileType.MO);
            var fileNames = Directory.EnumerateFiles(realFilePath, isMo ? "*.mo" : "*.po", SearchOption.AllDirectories).ToList();
            // The list is cleared only after the folder is known to exist.
            this._languageItems.Clear();
            if (!fileNames.Any())
            {
                // No language files found, at least add the english language.
                this._languageItems.Add(new GettextLanguageItem()
                {
                    Filename = null,
                    DisplayName = "English",
                    LanguageCode = string.Empty,
                    Translation = null
                });

                return false;
            }

            // Load languages.xml to customize the list of available languages.
            GettextLanguageItem customLangItem;
            List<GettextLanguageItem> customLanguagesDefined = new List<GettextLanguageItem>();
            // languages.xml is read only from the top folder, while language files are searched in
            // all subfolders.
            var languageCustomizationFile = realFilePath + "\\languages.xml";
            if (File.Exists(languageCustomizationFile))
            {
                using (var reader = new StreamReader(languageCustomizationFile))
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(LanguageItemCollection));
                    // Malformed XML throws out of the setter, after the list has already been
                    // cleared.
                    LanguageItemCollection collection = deserializer.Deserialize(reader) as LanguageItemCollection;
                    if (collection != null && collection.Items != null)
                        customLanguagesDefined.AddRange(collection.Items);
                }
            }

            // The empty-key entry goes first, ahead of all file-based languages.
            customLangItem = customLanguagesDefined.FirstOrDefault(x => string.IsNullOrEmpty(x.LanguageCode));
            if (customLangItem != null)
            {
                this._languageItems.Add(customLangItem);
            }

            // Add the given languages.
            foreach (var file in fileNames)
            {
                var path = Path.GetFullPath(file);
                GettextTranslation translation = !isMo ? (GettextTranslation)new GettextPOTranslation() : new GettextMOTranslation();
                translation.Load(path);

                // The Language header is matched against languages.xml keys. Without a match, the
                // code also serves as the display name.
                var languageCode = translation.GetHeader("Language");

                // Did we have the current language in the languages loaded from xml?
                GettextLanguageItem customLanguageItem = customLanguagesDefined.FirstOrDefault(x => x.LanguageCode == languageCode);
                if (customLanguageItem != null)
                {
                    customLanguageItem.Filename = path;
                    customLanguageItem.Translation = translation;
                    this._languageItems.Add(customLanguageItem);
                }
                else
                {
                    this._languageItems.Add(
                        new GettextLanguageItem()
                        {
                            LanguageCode = languageCode,
                            DisplayName = languageCode,
                            Translation = translation,
                            Filename = path
                        });
                }
            }

            return true;
        }
    }
}

/*
 * Tests LocalizationManager on language files in temporary folders. It covers finding languages
 * from files, sub-folders and languages.xml, and switching the current language with a
 * LanguageChanged event. It also covers translating with format arguments and falling back to the
 * formatted key when a translation is missing or blank. Each test instance creates its own folder
 * in the constructor and deletes it in Dispose.
 */
namespace Vellelia.Common.Localization.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Xunit;

    public class LocalizationManagerTests : IDisposable
    {
        /// <summary>
        /// The header entry, with an empty msgid, carries the language code fi. The one message has
        /// two format placeholders.
        /// </summary>
        private const string FinnishPo =
            "# Finnish\n" +
            "msgid \"\"\n" +
            "msgstr \"\"\n" +
            "\"Content-Type: text/plain; charset=UTF-8\\n\"\n" +
            "\"Language: fi\\n\"\n" +
            "\n" +
            "msgid \"Connected to {0} as {1}\"\n" +
            "msgstr \"Yhdistetty palvelimeen {0} käyttäjänä {1}\"\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "locale-" + Guid.NewGuid().ToString("N"));

        public LocalizationManagerTests()
        {
            Directory.CreateDirectory(this._folder);
        }

        public void Dispose()
        {
            Directory.Delete(this._folder, true);
        }

        [Fact]
        public void LanguagesInTheLocaleFolderAreFoundSwitchedToAndTranslate()
        {
            // As the program does: a folder relative to the assembly (not its shadow copy), with a sub-folder
            // and languages.xml.
            var relative = Path.GetFileName(this._folder);
            // The folder is built from the assembly's CodeBase, not its shadow-copy location,
            // because that is where a relative LanguageFilesPath is resolved.
            var folder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LocalizationManager).Assembly.CodeBase).LocalPath), relative);
            Directory.CreateDirectory(Path.Combine(folder, "sv"));
            try
            {
                File.WriteAllText(Path.Combine(folder, "fi.po"), FinnishPo);
                File.WriteAllText(Path.Combine(folder, "sv", "cwsi.po"), "msgid \"\"\nmsgstr \"Language: sv\\n\"\n\nmsgid \"Connect\"\nmsgstr \"Anslut\"\n");
                File.WriteAllText(Path.Combine(folder, "languages.xml"),
                    "<languages><language key=\"\" value=\"English\"/><language key=\"fi\" value=\"Suomi\"/></languages>");
                var manager = new LocalizationManager { LanguageFileType = LanguageFileType.PO };
                manager.LanguageFilesPath = @".\" + relative;
                var changes = new List<string>();
                manager.LanguageChanged += (sender, e) => changes.Add(e.Language);

                // languages.xml names English (empty key) and Suomi. The sv folder has no entry
                // there, so its code is shown as its name.
                Assert.Equal(new[] { "English", "Suomi", "sv" }, manager.Languages.Select(x => x.DisplayName).OrderBy(x => x));
                Assert.Equal(string.Empty, manager.Languages.First().LanguageCode);
                // Setting a language raises LanguageChanged with its code. Setting null goes back
                // to English and raises it with an empty string.
                manager.CurrentLanguage = manager.Languages.First(x => x.LanguageCode == "fi");

                Assert.Equal(new[] { "fi" }, changes);
                Assert.Equal("Suomi", manager.CurrentLanguage.DisplayName);
                Assert.Equal("Yhdistetty palvelimeen srv käyttäjänä anna", manager.Translate("Connected to {0} as {1}", "srv", "anna"));

                manager.CurrentLanguage = null;
                Assert.Equal(new[] { "fi", string.Empty }, changes);
                Assert.Equal("Connected to srv as anna", manager.Translate("Connected to {0} as {1}", "srv", "anna"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MissingOrBlankTranslationsFallBackToTheFormattedKey()
        {
            // Options has a blank translation and About an empty one. Both fall back to the key,
            // and format arguments are still applied.
            File.WriteAllText(Path.Combine(this._folder, "fi.po"),
                "msgid \"\"\nmsgstr \"Language: fi\\n\"\n\nmsgid \"Options\"\nmsgstr \" \"\n\nmsgid \"About\"\nmsgstr \"\"\n");
            var manager = Load(LanguageFileType.PO, "fi");

            Assert.Equal("Options", manager.Translate("Options"));
            Assert.Equal("About", manager.Translate("About"));
            Assert.Equal("Port 3 missing", manager.Translate("Port {0} missing", 3));
        }

        [Fact]
        public void AFolderWithoutFilesListsEnglishAndAMissingFolderChangesNothing()
        {
            // With MO as the file type, a folder holding only fi.po has no usable files. The path
            // is not taken, and only English is listed.
            var manager = new LocalizationManager { LanguageFileType = LanguageFileType.MO };
            File.WriteAllText(Path.Combine(this._folder, "fi.po"), FinnishPo);
            manager.LanguageFilesPath = this._folder;

            Assert.Null(manager.LanguageFilesPath);
            Assert.Equal(new[] { "English" }, manager.Languages.Select(x => x.DisplayName));

            manager.LanguageFileType = LanguageFileType.PO;
            manager.LanguageFilesPath = this._folder;
            // A folder that does not exist is ignored, and the previous path stays.
            manager.LanguageFilesPath = Path.Combine(this._folder, "missing");

            Assert.Equal(this._folder, manager.LanguageFilesPath);
            Assert.Equal(new[] { "fi" }, manager.Languages.Select(x => x.LanguageCode));
        }

        private LocalizationManager Load(LanguageFileType fileType, string language)
        {
            var manager = new LocalizationManager { LanguageFileType = fileType, LanguageFilesPath = this._folder };
            manager.CurrentLanguage = new LanguageItem { LanguageCode = language };
            // Fails the calling test if the requested language was not taken.
            Assert.Equal(language, manager.CurrentLanguage.LanguageCode);
            return manager;
        }
    }
}

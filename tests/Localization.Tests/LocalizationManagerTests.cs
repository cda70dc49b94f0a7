namespace Vellelia.Common.Localization.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Xunit;

    public class LocalizationManagerTests : IDisposable
    {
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

                Assert.Equal(new[] { "English", "Suomi", "sv" }, manager.Languages.Select(x => x.DisplayName).OrderBy(x => x));
                Assert.Equal(string.Empty, manager.Languages.First().LanguageCode);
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
        public void PoFilesKeepMultiLineStringsEscapesAndContextsApart()
        {
            File.WriteAllText(Path.Combine(this._folder, "de.po"),
                "msgid \"\"\nmsgstr \"\"\n\"Project-Id-Version: CWSI\\n\"\n\"language: de\\n\"\n\n" +
                "#, fuzzy\n#~ msgid \"Old\"\n#~ msgstr \"Alt\"\n" +
                "msgid \"Exit\"\nmsgstr \"\"\n\"Verlas\"\n\"sen\"\n\n" +
                "msgctxt \"menu\"\nmsgid \"Exit\"\nmsgstr \"Beenden\"\n\n" +
                "msgid \"Say \\\"{0}\\\"\\n\"\nmsgstr \"Sag \\\"{0}\\\"\\t\\101\\x42\\\\\\n\"\n\n" +
                "msgid \"{0} file\"\nmsgid_plural \"{0} files\"\nmsgstr[0] \"{0} Datei\"\nmsgstr[1] \"{0} Dateien\"\n",
                Encoding.UTF8);
            var manager = Load(LanguageFileType.PO, "de");

            Assert.Equal("Verlassen", manager.Translate("Exit"));
            Assert.Equal("Sag \"x\"\tAB\\\n", manager.Translate("Say \"{0}\"\n", "x"));
            Assert.Equal("1 Datei", manager.Translate("{0} file", 1));
            Assert.Equal("Old", manager.Translate("Old"));
        }

        [Fact]
        public void MoFilesAreReadWhenTheFileTypeIsMo()
        {
            File.WriteAllText(Path.Combine(this._folder, "fi.po"), FinnishPo);
            WriteMo(Path.Combine(this._folder, "sv.mo"), new Dictionary<string, string>
            {
                { string.Empty, "Content-Type: text/plain; charset=UTF-8\nLanguage: sv\n" },
                { "Connected to {0} as {1}", "Ansluten till {0} som {1}" },
                { "Disconnect", "Koppla från" },
            });
            var manager = Load(LanguageFileType.MO, "sv");

            Assert.Equal(new[] { "sv" }, manager.Languages.Select(x => x.LanguageCode));
            Assert.Equal("Ansluten till srv som anna", manager.Translate("Connected to {0} as {1}", "srv", "anna"));
            Assert.Equal("Koppla från", manager.Translate("Disconnect"));
        }

        [Fact]
        public void CFormattingUsesPrintfConversions()
        {
            File.WriteAllText(Path.Combine(this._folder, "fi.po"),
                "msgid \"\"\nmsgstr \"Language: fi\\n\"\n\n" +
                "msgid \"%s has %d calibrators (%.1f%%)\"\nmsgstr \"%3$5.1f%%: %2$03d kalibraattoria, %1$-4s|\"\n");
            var manager = Load(LanguageFileType.PO, "fi");
            manager.StringFormatter = StringFormatter.C;

            Assert.Equal(StringFormatter.C, manager.StringFormatter);
            Assert.Equal(" 12.5%: 007 kalibraattoria, pc1 |", manager.Translate("%s has %d calibrators (%.1f%%)", "pc1", 7, 12.5));
            Assert.Equal("0x1f -42 +3 1.500000e+03 A", manager.Translate("%#x %i %+d %e %c", 31, -42L, 3, 1500.0, 'A'));
            Assert.Throws<FormatException>(() => manager.Translate("%s and %s", "one"));

            manager.StringFormatter = StringFormatter.CSharp;
            Assert.Equal(StringFormatter.CSharp, manager.StringFormatter);
            Assert.Equal("%s 5", manager.Translate("%s {0}", 5));
        }

        [Fact]
        public void MissingOrBlankTranslationsFallBackToTheFormattedKey()
        {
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
            var manager = new LocalizationManager { LanguageFileType = LanguageFileType.MO };
            File.WriteAllText(Path.Combine(this._folder, "fi.po"), FinnishPo);
            manager.LanguageFilesPath = this._folder;

            Assert.Null(manager.LanguageFilesPath);
            Assert.Equal(new[] { "English" }, manager.Languages.Select(x => x.DisplayName));

            manager.LanguageFileType = LanguageFileType.PO;
            manager.LanguageFilesPath = this._folder;
            manager.LanguageFilesPath = Path.Combine(this._folder, "missing");

            Assert.Equal(this._folder, manager.LanguageFilesPath);
            Assert.Equal(new[] { "fi" }, manager.Languages.Select(x => x.LanguageCode));
        }

        private LocalizationManager Load(LanguageFileType fileType, string language)
        {
            var manager = new LocalizationManager { LanguageFileType = fileType, LanguageFilesPath = this._folder };
            manager.CurrentLanguage = new LanguageItem { LanguageCode = language };
            Assert.Equal(language, manager.CurrentLanguage.LanguageCode);
            return manager;
        }

        /// <summary>
        /// Writes a little-endian gettext MO file: header, the two string tables, then the strings.
        /// </summary>
        private static void WriteMo(string path, IDictionary<string, string> entries)
        {
            var keys = entries.Keys.OrderBy(x => x, StringComparer.Ordinal).ToList();
            var ids = keys.Select(Encoding.UTF8.GetBytes).ToList();
            var texts = keys.Select(x => Encoding.UTF8.GetBytes(entries[x])).ToList();
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                var offset = 28 + 16 * keys.Count;
                writer.Write(0x950412de);
                writer.Write(0);
                writer.Write(keys.Count);
                writer.Write(28);
                writer.Write(28 + 8 * keys.Count);
                writer.Write(0);
                writer.Write(offset);
                foreach (var bytes in ids.Concat(texts))
                {
                    writer.Write(bytes.Length);
                    writer.Write(offset);
                    offset += bytes.Length + 1;
                }

                foreach (var bytes in ids.Concat(texts))
                {
                    writer.Write(bytes);
                    writer.Write((byte)0);
                }
            }
        }
    }
}

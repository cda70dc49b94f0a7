// Stand-in for SecondLanguage's GettextMOTranslation: a compiled gettext catalog (*.mo), read with NGettext's
// MO parser; of a plural entry the singular form is kept.
namespace SecondLanguage
{
    using System.IO;
    using NGettext.Loaders;

    public class GettextMOTranslation : GettextTranslation
    {
        public override void Load(string path)
        {
            this.Strings.Clear();
            using (var stream = File.OpenRead(path))
            {
                foreach (var entry in new MoFileParser().Parse(stream).Translations)
                    this.Strings[entry.Key] = entry.Value.Length > 0 ? entry.Value[0] : string.Empty;
            }
        }
    }
}

/*
 * Extends a language entry with its gettext file path and loaded translation; XML serialization
 * skips both.
 */
namespace Vellelia.Common.Localization
{
    using System.Xml.Serialization;
    using SecondLanguage;

    public class GettextLanguageItem : LanguageItem
    {
        [XmlIgnore]
        public string Filename { get; set; }

        [XmlIgnore]
        public GettextTranslation Translation { get; set; }
    }
}

/*
 * Holds a language code and display name, read from the key and value attributes of XML entries.
 */
namespace Vellelia.Common.Localization
{
    using System.Xml.Serialization;

    [XmlType(AnonymousType = true)]
    public class LanguageItem
    {
        [XmlAttribute(AttributeName = "key")]
        public string LanguageCode { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string DisplayName { get; set; }
    }
}

/*
 * Maps an XML "languages" root, with no namespace, to a list of "language" elements, each read by
 * XmlSerializer as a GettextLanguageItem.
 */
namespace Vellelia.Common.Localization
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlType(AnonymousType = true)]
    [XmlRoot(ElementName = "languages", Namespace = "", IsNullable = false)]
    public class LanguageItemCollection
    {
        public LanguageItemCollection()
        {
            // Starts empty so Items is not null even when the document holds no "language"
            // elements.
            Items = new List<GettextLanguageItem>();
        }

        [XmlElement("language")]
        public List<GettextLanguageItem> Items { get; set; }
    }
}

using System;
using System.IO;
using System.Xml;

namespace TorlaRex
{
    /// <summary>
    /// Holds one block of device data that round-trips through a single XML element named after
    /// this class, with each member stored as an attribute.
    /// </summary>
    class DataBasket
    {
        #region Members
        public Byte Version;

        // stored as hex string
        public string OriginalInputBlock;

        // stored as hex string
        public string OriginalOutputBlock;

        // stored as enum byte
        public Byte OriginalAdvancementMethod;
        #endregion

        public DataBasket()
        {
        }


        #region Public
        /// <summary>
        /// Create new DataBasket from xml.
        /// </summary>
        /// <param name="xml"></param>
        public DataBasket(string xml)
        {
            // Every failure, including missing attributes and malformed XML, is rethrown as one
            // ApplicationException, so the original exception is not passed on.
            try
            {
                StringReader reader = new StringReader(xml);
                XmlTextReader xmlReader = new XmlTextReader(reader);
                // No DTD is allowed and no external resource is resolved, so a document that
                // declares a DTD fails here instead of being expanded.
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                xmlReader.XmlResolver = null;
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlReader.Name == GetType().Name)
                        {
                            // If Version is absent it keeps its default of 0.
                            if (xmlReader.GetAttribute("Version") != null)
                            {
                                Version = XmlConvert.ToByte(xmlReader.GetAttribute("Version"));
                            }
                            OriginalInputBlock = xmlReader.GetAttribute("OriginalInputBlock");
                            OriginalOutputBlock = xmlReader.GetAttribute("OriginalOutputBlock");
                            // This attribute is required: if it is missing, Byte.Parse gets null
                            // and throws.
                            OriginalAdvancementMethod = Byte.Parse(xmlReader.GetAttribute("OriginalAdvancementMethod"));
                        }
                    }
                    else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == GetType().Name)
                    {
                        // Stops at the matching end tag, so anything after the element is never
                        // read.
                        break;
                    }
                }
                xmlReader.Close();
                reader.Close();
            }
            catch (Exception)
            {
                throw new ApplicationException("Xml serialization failed.");
            }
        }

        public String ToXml()
        {
            // This code modeled after XmlTextWriter help
            try
            {
                StringWriter writer = new StringWriter();
                XmlTextWriter textWriter = new XmlTextWriter(writer);

                // No XML declaration is written, only the bare element.
                textWriter.WriteStartElement(GetType().Name);

                // Save version. Version is a required parameter and is written to file with saver
                // that knows its version. Version update has to be done from dbv1->dbv2 ... etc
                textWriter.WriteAttributeString("Version", XmlConvert.ToString(Version));

                // Save OriginalInputBlock; string; normally not set
                textWriter.WriteAttributeString("OriginalInputBlock", OriginalInputBlock);

                // Save OriginalOutputBlock; string; normally not set
                textWriter.WriteAttributeString("OriginalOutputBlock", OriginalOutputBlock);

                // Save OriginalAdvancementMethod; byte enum, normally not set
                textWriter.WriteAttributeString("OriginalAdvancementMethod", OriginalAdvancementMethod.ToString());

                textWriter.WriteEndElement();

                return writer.ToString();
            }
            catch (Exception)
            {
                throw new ApplicationException("Xml serialization failed.");
            }
        }
        #endregion

    }
}

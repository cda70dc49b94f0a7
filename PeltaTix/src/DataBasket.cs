/*
 * Converts a work-order record between its public fields and a single XML element named after the
 * runtime type. ToXml writes every field as an attribute of that element, and the string
 * constructor reads the same attributes back. Both directions turn any failure into an
 * ApplicationException with a fixed message.
 */
using System;
using System.Xml;
using System.IO;

namespace PeltaTix
{
	public class DataBasket
	{
		public Byte Version = 0;
		public String OriginalInputBlock;
		public String OriginalOutputBlock;
		public bool TestPointsOnOutput = false;
		public String WorkOrderNumber;
		public int WorkOrderStatusCode = 0;
		public DateTime WorkOrderStartDate = System.DateTime.MinValue;
		public DateTime WorkOrderEndDate = System.DateTime.MinValue;

		public DataBasket() { }
		
		/// <summary>
		/// Fields whose attributes are absent keep their defaults, so an empty or unrelated
		/// document yields a default-valued object.
		/// </summary>
		public DataBasket(string xml)
		{
			try 
			{
				StringReader sr = new StringReader(xml);
				XmlTextReader r = new XmlTextReader(sr);
				// A DTD in the input makes Read throw, which surfaces as the ApplicationException
				// below.
				r.DtdProcessing = DtdProcessing.Prohibit;
				r.XmlResolver = null;
				while(r.Read())
				{
					if(r.NodeType == XmlNodeType.Element)
					{
						// GetType().Name means a subclass only matches an element named after the
						// subclass.
						if(r.Name == this.GetType().Name)
						{
							if(r.GetAttribute("Version") != null)
								this.Version = System.Xml.XmlConvert.ToByte(r.GetAttribute("Version"));
							if(r.GetAttribute("TestPointsOnOutput") != null)
								this.TestPointsOnOutput = System.Xml.XmlConvert.ToBoolean(r.GetAttribute("TestPointsOnOutput"));
							if(r.GetAttribute("WorkOrderNumber") != null)
								this.WorkOrderNumber = r.GetAttribute("WorkOrderNumber");
							if(r.GetAttribute("WorkOrderStatusCode") != null)
								this.WorkOrderStatusCode = XmlConvert.ToInt32(r.GetAttribute("WorkOrderStatusCode"));
							if(r.GetAttribute("WorkOrderStartDate") != null)
								this.WorkOrderStartDate = XmlConvert.ToDateTime(r.GetAttribute("WorkOrderStartDate"), System.Xml.XmlDateTimeSerializationMode.Unspecified);
							if(r.GetAttribute("WorkOrderEndDate") != null)
								this.WorkOrderEndDate = XmlConvert.ToDateTime(r.GetAttribute("WorkOrderEndDate"), System.Xml.XmlDateTimeSerializationMode.Unspecified);
							// Unlike the fields above, these two are assigned even when the
							// attribute is absent, becoming null.
							this.OriginalInputBlock = r.GetAttribute("OriginalInputBlock");
							this.OriginalOutputBlock = r.GetAttribute("OriginalOutputBlock");
						}
					}
					else if(r.NodeType == XmlNodeType.EndElement && r.Name == this.GetType().Name)
					{
						// The self-closing element written by ToXml produces no end-element node,
						// so reading then continues to the end of input.
						break;
					}
				}

				r.Close();
				sr.Close();
			} 
			catch (Exception) 
			{ 
				// The original exception, such as a Version above 255, is discarded.
				throw new ApplicationException("Xml serialization failed."); 
			}
		}
		
		
		public string ToXml()
		{
			try 
			{
				StringWriter sw = new StringWriter();
				XmlTextWriter w = new XmlTextWriter(sw);

				w.WriteStartElement(this.GetType().Name);
				w.WriteAttributeString("Version", XmlConvert.ToString(this.Version));
				w.WriteAttributeString("OriginalInputBlock", this.OriginalInputBlock);
				w.WriteAttributeString("OriginalOutputBlock", this.OriginalOutputBlock);
				w.WriteAttributeString("TestPointsOnOutput", System.Xml.XmlConvert.ToString(this.TestPointsOnOutput));
				w.WriteAttributeString("WorkOrderNumber", this.WorkOrderNumber);
				w.WriteAttributeString("WorkOrderStatusCode", XmlConvert.ToString(this.WorkOrderStatusCode));
				// Unspecified mode writes the dates without a time-zone offset, matching how the
				// constructor parses them.
				w.WriteAttributeString("WorkOrderStartDate", XmlConvert.ToString(this.WorkOrderStartDate, System.Xml.XmlDateTimeSerializationMode.Unspecified));
				w.WriteAttributeString("WorkOrderEndDate", XmlConvert.ToString(this.WorkOrderEndDate, System.Xml.XmlDateTimeSerializationMode.Unspecified));
				w.WriteEndElement();

				return sw.ToString();
			} 
			catch (Exception) 
			{ 
				throw new ApplicationException("Xml serialization failed."); 
			}
		}
	}
}

/*
 * An XmlDocument with two hooks for subclasses. Deserialize runs right after LoadXml, and
 * Serialize runs before OuterXml is read and before Save to a file name, so a subclass can keep
 * its objects and its XML in step. The base hooks do nothing. A protected namespaces object holds
 * the xsi and xhtml prefixes for subclasses to use.
 */
using System.Xml;
using System.Xml.Serialization;

namespace AlleLio.Xml
{
	public class SerializedXmlDocument : System.Xml.XmlDocument
	{
		protected XmlSerializerNamespaces i_XmlSerializerNamespaces;
		protected XmlSerializer i_XmlSerializer;

		public SerializedXmlDocument()
		{
			i_XmlSerializerNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
			i_XmlSerializerNamespaces.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
			i_XmlSerializerNamespaces.Add("xhtml", "http://www.w3.org/1999/xhtml");
		}

		public virtual void Deserialize()
		{
		}

		public virtual void Serialize()
		{
		}
		
		public override void LoadXml(string xml)
		{
			base.LoadXml(xml);
			this.Deserialize();
		}

		public override string OuterXml
		{
			get
			{
				this.Serialize();
				return base.OuterXml;
			}
		}

		public override void Save(string filename)
		{
			this.Serialize();
			base.Save(filename);
		}
	}
}

/*
 * Turns an object into XML text with a given XmlSerializer. GetOuterXml writes UTF-8 with no XML
 * declaration into memory and returns the trimmed text. GetInnerXml parses that text again and
 * returns only the root element's contents.
 */
using AlleLio.Xml;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
namespace AlleLio.Xml
{
	public class Serializer
	{
		public static string GetOuterXml(object o, XmlSerializer serializer)
		{
			MemoryStream ms = new MemoryStream();
			try
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				// UTF8Encoding(false) writes no byte-order mark, which would otherwise become a
				// leading character in the decoded string.
				settings.Encoding = new System.Text.UTF8Encoding(false);
				settings.OmitXmlDeclaration = true;

				XmlWriter writer = XmlWriter.Create(ms, settings);
				serializer.Serialize(writer, o);
				

				Byte[] buf = ms.ToArray();

				return System.Text.Encoding.UTF8.GetString(buf).Trim();
			} 
			finally
			{
				ms.Close();
			}			
		}

		public static string GetInnerXml(object o, XmlSerializer serializer)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(Serializer.GetOuterXml(o, serializer));

			// The root element's own tag and attributes are dropped; only its children's markup is
			// returned.
			return xmlDoc.DocumentElement.InnerXml;
		}
	}
}

/*
 * A key/value setting that XML serialization writes with the key as an attribute and the value as
 * element text.
 */
using System.Xml.Serialization;

namespace AlleLio.Processing
{
	[XmlType(Namespace = "http://schemas.company.example/Processing")]
	[XmlRoot(Namespace = "http://schemas.company.example/Processing", IsNullable = false)]
	public class Configuration
	{
		[XmlAttribute]
		public string Key;
		[XmlText]
		public string Value;
	}
}

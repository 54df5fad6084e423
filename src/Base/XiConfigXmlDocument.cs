using System.Xml;

namespace AlleLio.Base
{
	/// <summary>
	/// Creates an XmlDocument based on standard configuration Format with all
	/// descending services.
	/// </summary>
	public class XiConfigXmlDocument : XmlDocument
	{
		/// <summary>
		/// Every new document starts with a configuration root element and an empty configSections
		/// child.
		/// </summary>
		private const string i_Xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections></configSections></configuration>";

		/// <summary>
		/// Initializes a new instance of the XiConfigXmlDocument class.
		/// Basically loads the standard configuration format.
		/// </summary>
		public XiConfigXmlDocument() : base()
		{
			this.Reset();
		}

		/// <summary>
		/// Reset the configurationDocument values.
		/// </summary>
		public void Reset()
		{
			// Reset throws away all content and reloads the standard skeleton.
			this.LoadXml(XiConfigXmlDocument.i_Xml);
		}
	}
}

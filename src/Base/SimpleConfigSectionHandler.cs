using System.Xml;
using System.Configuration;

namespace AlleLio.Base
{
	/// <summary>
	/// Handles the Xml-Items of the configfile and creates
	/// IConfigAlleLio items according to what he finds in the file.
	/// In this case it creates SimpleConfig objects.
	/// </summary>
	public class SimpleConfigSectionHandler : IConfigurationSectionHandler
	{
		/// <summary>
		/// Creates the corresponding ConfigObject by reading the XmlNode.
		/// </summary>
		/// <param name="parent">Not used.</param>
		/// <param name="configContext">Not used.</param>
		/// <param name="section">The node holding the configuration data.</param>
		/// <returns>The created SimpleConfig.</returns>
		public object Create(object parent, object configContext, XmlNode section)
		{
			// The section node is passed on to the SimpleConfig constructor; parent and
			// configContext are not used.
			return new SimpleConfig(section);
		}
	}
}

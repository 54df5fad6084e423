using System.Configuration;
using System.Xml;

namespace AlleLio
{
	/// <summary>
	/// Konfigurationsloader
	/// </summary>
	public class AppManagerConfigSectionHandler : IConfigurationSectionHandler
	{
		#region IConfigurationSectionHandler Members

		/// <summary>
		/// Erzeugt die Anwendungskonfiguration aus dem Konfigurationsabschnitt.
		/// </summary>
		public object Create(object parent, object configContext, XmlNode section)
		{
			// Called by System.Configuration for a section that names this handler; the XML node
			// becomes the config's data.
			return new AppManagerConfig(section);
		}

		#endregion
	}
}

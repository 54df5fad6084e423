using System.Xml;

namespace AlleLio.Base
{
	/// <summary>
	/// Describes an invalid configurtion, that could not be created by
	/// the configuration store. This is stored in the ConfigStore as OtherConfig
	/// that can be accesed by the properties of this class. The values are
	/// all the information which can be stored from the configSections of the
	/// ConfigStore.
	/// </summary>
	public class OtherConfigSetting
	{
		/// <summary>
		/// Stores the config information.
		/// </summary>
		public XmlNode ConfigNode;

		/// <summary>
		/// The section name indicates the name of the element in the configuration store.
		/// </summary>
		public string SectionName = "";

		/// <summary>
		/// Describes the type name.
		/// </summary>
		public string SectionHandlerType = "";

		/// <summary>
		/// Initializes a new instance of the OtherConfigSetting class with the specified
		/// settings.
		/// </summary>
		/// <param name="sectionName">The name of the section that contains the config.</param>
		/// <param name="sectionHandlerType">The typename of the corresponding section handler.</param>
		/// <param name="configNode">The node that contains the settings.</param>
		public OtherConfigSetting(string sectionName, string sectionHandlerType, XmlNode configNode)
		{
			this.SectionName = sectionName;
			this.SectionHandlerType = sectionHandlerType;
			// The node is kept by reference and may be null, in which case Write drops the
			// section's element.
			this.ConfigNode = configNode;
		}
	}
}

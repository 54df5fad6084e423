namespace AlleLio.Base
{
	using System;
	using System.Xml;

	/// <summary>
	/// Configs are here application dependent configurations.
	/// One can store a whole XML doc, or just plain config stuff.
	/// 
	/// Loading and storing a config is a must. 
	/// </summary>
	public interface IConfig
	{					
		/// <summary>
		/// Resets all values to their defaults before or instead of loading.
		/// </summary>
		void SetDefaults();

		/// <summary>
		/// Loads the config from a xml-node
		/// </summary>
		/// <param name="configNode">the xml-node</param>
		void Load(XmlNode configNode);

		/// <summary>
		/// Loads from a string holding a complete XML node including its outer element, as
		/// ConfigurationDataOuterXml returns.
		/// </summary>
		void LoadXml(string configNodeOuterXml);

		/// <summary>
		/// Writes the config to a xml-node
		/// </summary>
		/// <param name="configNode">the xml-node</param>
		void Write(XmlNode configNode);

		/// <summary>
		/// The current configuration serialised as XML, outer element included.
		/// </summary>
		string ConfigurationDataOuterXml{get;}

		XiConfigXmlNode ConfigurationData{get;}

		/// <summary>
		/// The type of the config section handler used to read this configuration.
		/// </summary>
		Type ConfigSectionHandlerType{get;}
	}

}

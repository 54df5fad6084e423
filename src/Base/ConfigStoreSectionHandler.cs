using System;
using System.Xml;
using System.Configuration;

namespace AlleLio.Base
{
	/// <summary>
	/// Handles the ConfigStore-XmlNodes and creates its representation
	/// a object of ConfigStore.
	/// </summary>
	public class ConfigStoreSectionHandler : IConfigurationSectionHandler, IConfigTypeConstraint
	{
		/// <summary>
		/// Creates the corresponding ConfigObject of type <see cref="AlleLio.Base.ConfigStore"/>.
		/// by reading the XmlNode.
		/// </summary>
		/// <param name="parent">Not used.</param>
		/// <param name="configContext">Not used.</param>
		/// <param name="section">The node holding the configuration data.</param>
		/// <returns>The created ConfigStore.</returns>
		public object Create(object parent, object configContext, XmlNode section)
		{
			ConfigStore res = new ConfigStore();
			// A null section gives a default store, because Load falls back to SetDefaults.
			res.Load(section);
			return res;
		}

		/// <summary>
		/// Getts the type the section handler will create by returning typeof(ConfigStore)
		/// </summary>
		public System.Type CreatedConfigType
		{
			get
			{
				// AddNewSubConfigs uses this type without creating a handler instance first.
				return typeof(AlleLio.Base.ConfigStore);
			}
		}
	}
}

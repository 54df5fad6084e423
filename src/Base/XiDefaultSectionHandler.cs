using System;
using System.Xml;
using System.Configuration;

namespace AlleLio.Base
{
	/// <summary>
	/// Creates XiDefaultConfig objects from their configuration sections.
	/// </summary>
	public class XiDefaultSectionHandler : IConfigurationSectionHandler, IConfigTypeConstraint
	{
		public object Create (object parent, object configContext, XmlNode section)
		{
			// A null section gives default values through Load.
			XiDefaultConfig config = new XiDefaultConfig();
			config.Load(section);
			return config;
		}
		/// <summary>
		/// Returns <see cref="AlleLio.Base.XiDefaultConfig"/> as the type this sectionhandler creates
		/// </summary>
		public System.Type CreatedConfigType
		{
			get
			{
				// Lets AddNewSubConfigs filter this handler without creating a config.
				return typeof(AlleLio.Base.XiDefaultConfig);
			}
		}
	}
}

using System;
using System.Xml;

namespace AlleLio.Base
{
	/// <summary>
	/// The SimpleConfig is the standard IConfigAlleLio implementation of AlleLio.
	/// </summary>
	public class SimpleConfig : AbstractConfig
	{
		/// <summary>
		/// Initializes a new instance of the SimpleConfig class.
		/// </summary>
		public SimpleConfig()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SimpleConfig class, loads the
		/// data from the given XmlNode.
		/// </summary>
		/// <param name="configNode">The given node.</param>
		public SimpleConfig(XmlNode configNode) : base(configNode)
		{
		}

		/// <summary>
		/// Gets the value of the element with the name \b element in the internal XmlNode.
		/// </summary>
		/// <param name="element">The name of the element/attribute to get.</param>
		/// <returns>The value of the element/attribute.</returns>
		public string GetValue(string element)
		{
			// Reads and writes go straight to the shared configuration node; SetValue does not
			// call SetChanged, so no ContentChanged event is raised.
			return this.ConfigurationData.GetValue(element);
		}

		/// <summary>
		/// Sets the value of an element/attribute with the name \b element in the underlying XmlNode.
		/// </summary>
		/// <param name="element">Name of the element/attribute to change.</param>
		/// <param name="nodeValue">New value of this element.</param>
		public void SetValue(string element, string nodeValue)
		{
			this.ConfigurationData.SetValue(element, nodeValue);
		}

		/// <summary>
		/// Returns the Type of the SectionHandler being able to create objects of <see cref="AlleLio.Base.SimpleConfig"/>.
		/// This is required by the Configstore to create the correct SectionHandler to restore this object.
		/// </summary>
		public override System.Type ConfigSectionHandlerType
		{
			get
			{
				// ConfigStore.AddSubConfig records this handler type so that SimpleConfig can be
				// recreated when the file is read again.
				return typeof(SimpleConfigSectionHandler);
			}
		}
	}
}

using System;

namespace AlleLio.Base
{
	/// <summary>
	/// Xi default configuration.
	/// </summary>
	public class XiDefaultConfig : AbstractConfig
	{
		/// <summary>
		/// Returns the type of the configuration section handler
		/// for this config.
		/// </summary>
		public override System.Type ConfigSectionHandlerType
		{
			get
			{
				// Used as the section handler type when this config is added to a store.
				return typeof(AlleLio.Base.XiDefaultSectionHandler);
			}
		}
	}
}

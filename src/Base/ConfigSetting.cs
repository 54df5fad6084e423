using System;

namespace AlleLio.Base
{
	/// <summary>
	/// This represents the entries of the configSections for each config stored.
	/// This class is intended to be used by a configuration store (e.g. AlleLioConfigStore)
	/// having multiple subconfigs to be stored in a rather complex file.
	/// </summary>
	public class ConfigSetting
	{
		/// <summary>
		/// instance of the configuration concerned herein.
		/// </summary>
		private IConfig i_Config;
		/// <summary>
		/// Empty strings, not null, are the initial values, so ToString never returns null before a
		/// name is set.
		/// </summary>
		private string i_SectionName = String.Empty;
		private string i_SectionHandlerType = String.Empty;

		/// <summary>
		/// Gets or sets the section name of the corresponding config in the configfile.
		/// </summary>
		public string SectionName
		{
			get
			{
				return this.i_SectionName;
			}

			set
			{
				this.i_SectionName = value;
			}
		}

		/// <summary>
		/// Gets or sets the section handler type to create the corresponding config.
		/// </summary>
		public string SectionHandlerType
		{
			get
			{
				return this.i_SectionHandlerType;
			}

			set
			{
				this.i_SectionHandlerType = value;
			}
		}

		/// <summary>
		/// Gets or sets the config.
		/// </summary>
		public IConfig Config
		{
			get
			{
				return this.i_Config;
			}

			set
			{
				this.i_Config = value;
			}
		}
		/// <summary>
		/// Uses internal config <see cref="AlleLio.Base.AbstractConfig.UserUnderstandableName"/> property
		/// together with the section name if the config is an AbstractConfig, otherwise the section name only.
		/// </summary>
		/// <returns>The string uniquely describing the config-object.</returns>
		/// <seealso cref="AlleLio.Base.AbstractConfig.UserUnderstandableName">UserUnderstandableName</seealso>
		public override string ToString()
		{
			if(this.i_Config is AbstractConfig)
			{
				// For example "SimpleConfig (ID: mySection)".
				return ((AbstractConfig)this.i_Config).UserUnderstandableName + " (ID: " + this.SectionName + ")";
			}
			return this.SectionName;
		}
	}
}

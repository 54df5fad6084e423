/*
 * Checks ConfigStore, a set of named configuration sections: adding sections by instance or by
 * handler type name, saving and reloading them with their handler types, keeping sections whose
 * handler cannot be loaded, adding config modules found in an assembly, the value encodings of
 * XiConfigXmlNode, and change events with Store and Restore. The assembly attribute runs all test
 * classes one at a time, since the AppManager tests change static state and program configuration.
 */
using System;
using System.IO;
using System.Xml;
using AlleLio.Base;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlleLio.Tests
{
	public class ConfigStoreTests
	{
		/// <summary>
		/// A new GUID-named folder per file keeps tests from reading each other's files.
		/// </summary>
		private static string NewFile(string name)
		{
			string l_Folder = Path.Combine(Path.GetTempPath(), "AlleLioTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(l_Folder);
			return Path.Combine(l_Folder, name);
		}

		[Fact]
		public void StoreSavesLoadsAndRemovesSections()
		{
			ConfigStore l_Store = new ConfigStore();
			SimpleConfig l_Paint = new SimpleConfig();
			l_Paint.SetValue("Colour", "blue");
			l_Paint.SetValue("Brush/Size", "3");
			l_Store.AddSubConfig("Paint", l_Paint);
			// AddNewSubConfig creates the section through the named handler type;
			// XiDefaultSectionHandler yields an XiDefaultConfig.
			IConfig l_Added = l_Store.AddNewSubConfig("Defaults", typeof(XiDefaultSectionHandler).AssemblyQualifiedName);

			Assert.IsType<XiDefaultConfig>(l_Added);
			Assert.Same(l_Paint, l_Store.GetConfig("Paint"));
			Assert.Equal("Defaults", l_Store.GetSectionName(l_Added));
			// A config that is not in the store gives an empty name, not null.
			Assert.Equal(string.Empty, l_Store.GetSectionName(new SimpleConfig()));
			Assert.Null(l_Store.GetConfig("Missing"));
			// A handler that cannot be created leaves the section as it was, or leaves none.
			Assert.ThrowsAny<Exception>(() => l_Store.AddNewSubConfig("Paint", "No.Such.Handler, Nowhere"));
			Assert.Same(l_Paint, l_Store.GetConfig("Paint"));
			Assert.ThrowsAny<Exception>(() => l_Store.AddNewSubConfig("Nothing", "No.Such.Handler, Nowhere"));
			Assert.False(l_Store.SubConfigs.ContainsKey("Nothing"));

			string l_File = NewFile("store.config");
			l_Store.Save(l_File);
			// Constructing from a file loads it and records the file; the loaded Paint section
			// keeps its nested "Brush/Size" value and the handler type name saved for it.
			ConfigStore l_Loaded = new ConfigStore(l_File);

			Assert.Equal(l_File, l_Loaded.ConfigFile);
			Assert.Equal(2, l_Loaded.SubConfigs.Count);
			SimpleConfig l_LoadedPaint = Assert.IsType<SimpleConfig>(l_Loaded.GetConfig("Paint"));
			Assert.Equal("blue", l_LoadedPaint.GetValue("Colour"));
			Assert.Equal("3", l_LoadedPaint.GetValue("Brush/Size"));
			Assert.IsType<XiDefaultConfig>(l_Loaded.GetConfig("Defaults"));
			Assert.Equal(typeof(SimpleConfigSectionHandler).AssemblyQualifiedName, ((ConfigSetting)l_Loaded.SubConfigs["Paint"]).SectionHandlerType);

			l_Loaded.RemoveSubConfig("Paint");
			l_Loaded.Save(l_File);
			ConfigStore l_Reloaded = new ConfigStore(l_File);
			Assert.Null(l_Reloaded.GetConfig("Paint"));
			Assert.NotNull(l_Reloaded.GetConfig("Defaults"));
			XmlDocument l_Saved = new XmlDocument();
			l_Saved.Load(l_File);
			// Removing a section drops its element from the saved XML.
			Assert.Null(l_Saved.DocumentElement["Paint"]);

			string l_Wrong = NewFile("wrong.config");
			// A root element other than configuration makes loading throw, with the file name in
			// the message.
			File.WriteAllText(l_Wrong, "<settings><configSections/></settings>");
			Exception l_Error = Assert.ThrowsAny<Exception>(() => new ConfigStore(l_Wrong));
			Assert.Contains(l_Wrong, l_Error.Message);
		}

		[Fact]
		public void UnloadableSectionIsKeptAndWrittenBack()
		{
			// An attribute on the root element does not stop loading or saving.
			string l_File = NewFile("other.config");
			File.WriteAllText(l_File,
				"<configuration version=\"1\"><configSections>" +
				"<section name=\"Lost\" type=\"No.Such.Handler, NoSuchAssembly\" />" +
				"</configSections><Lost><Keep>me</Keep></Lost></configuration>");

			// A section whose handler cannot be loaded is left out of SubConfigs but kept in
			// OtherConfigs with its type, and Save writes back both its inner XML and its
			// configSections entry.
			ConfigStore l_Store = new ConfigStore(l_File);
			Assert.Empty(l_Store.SubConfigs);
			OtherConfigSetting l_Other = Assert.IsType<OtherConfigSetting>(l_Store.OtherConfigs["Lost"]);
			Assert.Equal("No.Such.Handler, NoSuchAssembly", l_Other.SectionHandlerType);

			string l_Copy = NewFile("copy.config");
			l_Store.Save(l_Copy);
			XmlDocument l_Saved = new XmlDocument();
			l_Saved.Load(l_Copy);
			Assert.Equal("<Keep>me</Keep>", l_Saved.DocumentElement["Lost"].InnerXml);
			XmlElement l_Section = (XmlElement)l_Saved.DocumentElement["configSections"].FirstChild;
			Assert.Equal("Lost", l_Section.GetAttribute("name"));
			Assert.Equal("No.Such.Handler, NoSuchAssembly", l_Section.GetAttribute("type"));
		}

		[Fact]
		public void ModulesOfALibraryAreAddedOnceUnderNewNames()
		{
			ConfigStore l_Store = new ConfigStore();
			// "ConfigStore" is taken, so the ConfigStore module found in the library is added as
			// "ConfigStore0"; with AppManagerConfig that makes three sections.
			l_Store.AddSubConfig("ConfigStore", new SimpleConfig());
			string l_Library = typeof(ConfigStore).Assembly.Location;

			// IViewable admits the ConfigStore handler by its declared type and the AppManagerConfig
			// handler by the config it creates; SimpleConfig and XiDefaultConfig are not viewable.
			l_Store.AddNewSubConfigs(l_Library, new Type[] { typeof(IViewable) });
			Assert.Equal(3, l_Store.SubConfigs.Count);
			Assert.IsType<ConfigStore>(l_Store.GetConfig("ConfigStore0"));
			Assert.IsType<AppManagerConfig>(l_Store.GetConfig("AppManagerConfig"));

			// Repeating the call, or calling with a null filter, adds nothing: modules already in
			// the store are not added again.
			l_Store.AddNewSubConfigs(l_Library, new Type[] { typeof(IViewable) });
			Assert.Equal(3, l_Store.SubConfigs.Count);

			l_Store.AddNewSubConfigs(l_Library, null);
			Assert.Equal(3, l_Store.SubConfigs.Count);

			// A filter of the declared config type itself admits it.
			ConfigStore l_Typed = new ConfigStore();
			l_Typed.AddNewSubConfigs(l_Library, new Type[] { typeof(ConfigStore) });
			Assert.Single(l_Typed.SubConfigs);
			Assert.IsType<ConfigStore>(l_Typed.GetConfig("ConfigStore"));

			// A module comes in with the values of its SetDefaults, and they are saved.
			l_Store.AddNewSubConfigs(typeof(RadarConfig).Assembly.Location, new Type[] { typeof(RadarConfig) });
			Assert.Equal("Radar Feldberg", ((RadarConfig)l_Store.GetConfig("RadarConfig")).GetValue("Station"));
			string l_File = NewFile("modules.config");
			l_Store.Save(l_File);
			XmlDocument l_Saved = new XmlDocument();
			l_Saved.Load(l_File);
			Assert.Equal("Radar Feldberg", l_Saved.DocumentElement["RadarConfig"]["Station"].InnerText);
			Assert.Equal("Radar Feldberg", ((RadarConfig)new ConfigStore(l_File).GetConfig("RadarConfig")).GetValue("Station"));

			string l_NoAssembly = NewFile("readme.txt");
			File.WriteAllText(l_NoAssembly, "text");
			// A file that is not an assembly gives ArgumentException.
			Assert.Throws<ArgumentException>(() => l_Store.AddNewSubConfigs(l_NoAssembly, new Type[] { typeof(IConfig) }));
		}

		[Fact]
		public void ValuesAreKeptInXml()
		{
			XiConfigXmlNode l_Data = new SimpleConfig().ConfigurationData;

			l_Data.SetValue("Plain", "text");
			// Text with ">" is kept in a CDATA child; "]]>" cannot appear in CDATA, so that value
			// is stored base64 with an encoding attribute, and setting plain text again reads back
			// plain.
			l_Data.SetValue("Tag", "a > b");
			l_Data.SetValue("Ends", "x]]>y");
			l_Data.SetValue("Outer/Inner", "deep");
			Assert.Equal("text", l_Data.GetValue("Plain"));
			Assert.Equal("a > b", l_Data.GetValue("Tag"));
			Assert.Equal(XmlNodeType.CDATA, l_Data["Tag"].LastChild.NodeType);
			Assert.Equal("x]]>y", l_Data.GetValue("Ends"));
			Assert.Equal("base64", l_Data["Ends"].GetAttribute("encoding"));
			l_Data.SetValue("Ends", "plain");
			Assert.Equal("plain", l_Data.GetValue("Ends"));
			Assert.Equal("deep", l_Data["Outer"]["Inner"].InnerText);
			Assert.Null(l_Data.GetValue("Missing"));
			// A key with a slash makes nested elements; a missing key reads null and an empty key
			// throws ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => l_Data.SetValue("", "x"));

			// Array items survive ">" and "]]>"; a null array reads back empty, while a never-set
			// array reads null.
			l_Data.SetArray("List", new string[] { "one", "t>wo", "th]]>ree" });
			Assert.Equal(new string[] { "one", "t>wo", "th]]>ree" }, l_Data.GetArray("List"));
			l_Data.SetArray("List", null);
			Assert.Empty(l_Data.GetArray("List"));
			Assert.Null(l_Data.GetArray("NoList"));

			l_Data.SetBinary("Bytes", new byte[] { 0, 1, 255 });
			Assert.Equal(new byte[] { 0, 1, 255 }, l_Data.GetBinary("Bytes"));
			// Empty and null binary values both read back as an empty array; only a missing key
			// gives null.
			l_Data.SetBinary("Bytes", new byte[0]);
			Assert.Empty(l_Data.GetBinary("Bytes"));
			l_Data.SetBinary("Bytes", null);
			Assert.Empty(l_Data.GetBinary("Bytes"));
			Assert.Null(l_Data.GetBinary("NoBytes"));

			l_Data.SetIntValue("Count", -42);
			Assert.Equal(-42, l_Data.GetIntValue("Count"));
			// A missing key's error names the key; an unparseable value's error contains
			// "fehlerhaft".
			Assert.Contains("NoCount", Assert.ThrowsAny<Exception>(() => l_Data.GetIntValue("NoCount")).Message);
			Assert.Contains("fehlerhaft", Assert.ThrowsAny<Exception>(() => l_Data.GetIntValue("Plain")).Message);

			l_Data.SetBoolValue("Flag", true);
			Assert.True(l_Data.GetBoolValue("Flag"));
			l_Data.SetBoolValue("Flag", false);
			Assert.False(l_Data.GetBoolValue("Flag"));
			// Boolean reading trims the value and ignores letter case.
			l_Data.SetValue("Flag", " TRUE ");
			Assert.True(l_Data.GetBoolValue("Flag"));
			Assert.Contains("NoFlag", Assert.ThrowsAny<Exception>(() => l_Data.GetBoolValue("NoFlag")).Message);
			Assert.Contains("fehlerhaft", Assert.ThrowsAny<Exception>(() => l_Data.GetBoolValue("Plain")).Message);
		}

		[Fact]
		public void ChangesAreReportedAndRestored()
		{
			SimpleConfig l_Config = new SimpleConfig();
			int l_Fired = 0;
			l_Config.ContentChanged += delegate { l_Fired++; };

			l_Config.UserUnderstandableName = "First";
			Assert.Equal(1, l_Fired);

			// BeginUpdate nests: events are held until the outermost EndUpdate, which raises one
			// event for any number of changes.
			l_Config.BeginUpdate();
			l_Config.BeginUpdate();
			l_Config.UserUnderstandableName = "Second";
			l_Config.UserUnderstandableName = "Third";
			l_Config.EndUpdate();
			Assert.Equal(1, l_Fired);
			l_Config.EndUpdate();
			Assert.Equal(2, l_Fired);

			l_Config.SetValue("Size", "1");
			// Restore with nothing stored goes back to defaults, dropping the value and resetting
			// the name to "SimpleConfig"; after Store it returns the stored values.
			l_Config.Restore();
			Assert.Null(l_Config.GetValue("Size"));
			Assert.Equal("SimpleConfig", l_Config.UserUnderstandableName);

			l_Config.SetValue("Size", "1");
			l_Config.Store();
			l_Config.SetValue("Size", "2");
			l_Config.Restore();
			Assert.Equal("1", l_Config.GetValue("Size"));
		}
	}

	/// <summary>
	/// A module of an application's library, whose defaults set a value.
	/// </summary>
	public class RadarConfig : SimpleConfig
	{
		public RadarConfig(XmlNode configNode) : base(configNode)
		{
		}

		public override void SetDefaults()
		{
			// Base defaults are set first, then the value this module adds.
			base.SetDefaults();
			SetValue("Station", "Radar Feldberg");
		}

		/// <summary>
		/// The handler type is recorded for the section on save, so loading recreates a RadarConfig
		/// through RadarConfigSectionHandler.
		/// </summary>
		public override Type ConfigSectionHandlerType
		{
			get { return typeof(RadarConfigSectionHandler); }
		}
	}

	public class RadarConfigSectionHandler : System.Configuration.IConfigurationSectionHandler
	{
		public object Create(object parent, object configContext, XmlNode section)
		{
			return new RadarConfig(section);
		}
	}
}

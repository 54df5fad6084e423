using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;

using AlleLio.Base.Controls;

namespace AlleLio.Base
{
	/// <summary>
	/// This ConfigStore is a specialized <see cref="AlleLio.AlleLioAbstractConfig">AbstractConfig</see>
	/// that is able to contain other Configs and saves them in individual
	/// XmlNodes as child-Nodes of the xmlNode that is used as the content
	/// for this object.
	/// This conclude means that his XmlNode contains a Node with the name
	/// of the sectionhandler type that is required to create a suitable
	/// object of this config (for convenience documents can specifie
	/// ALL tey need to synchronize direct access to DLL-files, e.g. only
	/// if specified in the config-store-files they can be replaced by
	/// the command deamon without the need to restart the overall application).
	/// The gui representation of this config is the <see cref="ConfigStoreView"/>.<br/>
	/// <hr/>
	/// <h2>XiConfigStorage</h2>
	/// The Xml-file is structured as following:
	/// &lt;configuration&gt;<br/>
	/// &lt;configSections&gt;<br/>
	/// &lt;section name="TheNameOfTheChildNodeOfTheConcreteConfig" type="SectionHandlerType ; the namespace qualified typename of the section handler that is able to process the data of concrete config that must beneathe this node and that is the main part of this config" /&gt;<br/>
	/// &lt;section name="TheNameOfTheChildNodeOfTheConcreteConfig2" type="SectionHandlerType" /&gt;<br/>
	/// &lt;/configSections&gt;<br/>
	/// &lt;XiSection&gt;<br/>
	/// &lt;all-your-needed-information-at-this-level/&gt;<br/>
	/// &lt;element&gt;value&lt;/element&gt;<br/>
	/// &lt;...&gt;<br/>
	/// &lt;TheNameOfTheChildNodeOfTheConcreteConfig&gt; all-your-needed-information-of-the-concrete-config-at-this-level <br/>
	/// &lt;/TheNameOfTheChildNodeOfTheConcreteConfig&gt;<br/>
	/// &lt;TheNameOfTheChildNodeOfTheConcreteConfig2&gt;<br/>
	/// &lt;/TheNameOfTheChildNodeOfTheConcreteConfig2&gt;<br/>
	/// &lt;/XiSection&gt;<br/> 
	/// &lt;/configuration&gt;<br/>
	/// </summary>
	public class ConfigStore : AbstractConfig, IConfig, IViewable, System.IDisposable
	{
		private string i_FileName;
		/// <summary>
		/// Both tables are synchronized wrappers, and compound operations additionally lock
		/// SyncRoot of the sub-config table.
		/// </summary>
		private Hashtable i_SubConfigs = Hashtable.Synchronized(new Hashtable());
		/// <summary>
		/// Sections whose handler failed are kept here so that their XML can be written back
		/// unchanged.
		/// </summary>
		private Hashtable i_OtherConfigs = Hashtable.Synchronized(new Hashtable());
		
		/// <summary>
		/// Initializes a new instance of the ConfigStore class
		/// using the copy-constructor,
		/// the only parameter is an XmlNode.
		/// </summary>
		/// <param name="node">XmlNode used for config initialization</param>
		public ConfigStore(XmlNode node) : base(node)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ConfigStore class
		/// using the default constructor,
		/// no arguments are necessary!
		/// </summary>
		public ConfigStore()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ConfigStore class
		/// and loads the data from the given file.
		/// </summary>
		/// <param name="fileName">The filename to load the configuration data from.</param>
		public ConfigStore(string fileName)
		{
			// This constructor first runs the base default constructor, which calls SetDefaults,
			// and then loads the file.
			Load(fileName);
		}

		/// <summary>
		/// Gets the internal XiConfigXmlNode.
		/// </summary>
		public new XiConfigXmlNode ConfigurationData
		{
			get
			{
				return base.ConfigurationData;
			}
		}

		/// <summary>
		/// Gets the internal XiConfigXmlNode as string.
		/// </summary>
		public override string ConfigurationDataOuterXml
		{
			get
			{
				// Reading the outer XML first writes all sub-configs into the node, so a call has
				// side effects and refreshes the snapshot.
				this.Write(base.ConfigurationData);
				return base.ConfigurationDataOuterXml;
			}
		}

		/// <summary>
		/// Gets the Type of the ConfigurationSectionHandler being able to create objects of this type.
		/// This is required by the Configstore to create the correct SectionHandler to restore this object.
		/// </summary>
		public override System.Type ConfigSectionHandlerType
		{
			get
			{
				return typeof(ConfigStoreSectionHandler);
			}
		}

		/// <summary>
		/// Gets the Hashtable that holds all SubConfigs organized by their section names,
		/// contains type ConfigSettings.
		/// </summary>
		public Hashtable SubConfigs
		{
			get
			{
				return this.i_SubConfigs;
			}
		}

		/// <summary>
		/// Gets the Hashtable that holds all other Configs that could not be parsed, organized by there section names
		/// contains type OtherConfigSettings.
		/// </summary>
		public Hashtable OtherConfigs
		{
			get
			{
				return this.i_OtherConfigs;
			}
		}

		/// <summary>
		/// Get the section name under wich a subconfig is registered.
		/// </summary>
		/// <param name="subConfig">The Config to find.</param>
		/// <returns>The section name, an empty string if not found.</returns>
		public string GetSectionName(IConfig subConfig)
		{
			// The loop runs under the lock so the values cannot change while they are enumerated.
			lock(this.i_SubConfigs.SyncRoot)
			{
				foreach(ConfigSetting storedConfig in this.i_SubConfigs.Values)
				{
					if(storedConfig != null && storedConfig.Config == subConfig)
						return storedConfig.SectionName;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets and sets the configuration file that holds all the
		/// settings for the software bus.
		/// </summary>
		public string ConfigFile
		{
			get
			{
				return this.i_FileName;
			}
			set
			{
				this.i_FileName = value;
			}
		}

		/// <summary>
		/// Return true if the configuration store is the real configuration store of the application
		/// otherwise it is a special configuration store for some purpose.
		/// </summary>
		/// <returns>true if it is the default configuration store otherwise false</returns>
		public bool IsRootConfigStore()
		{
			// Compares references: only a store whose node is the document element of its own
			// document counts as the root.
			if(this.ConfigurationData.OwnerDocument.DocumentElement == this.ConfigurationData)
				return true;

			return false;
		}

		/// <summary>
		/// Sets the default of the configuration store, including removal of all subvonfigs.
		/// </summary>
		public override void SetDefaults()
		{
			// create an proper xml document structure
			XiConfigXmlDocument doc = new XiConfigXmlDocument();
			// Both tables are emptied after the node is replaced, so no sub-config refers to the
			// old data.
			this.SetConfigurationData(new XiConfigXmlNode(doc.DocumentElement, true));
			lock(this.i_SubConfigs.SyncRoot)
			{
				this.i_SubConfigs.Clear();
				this.i_OtherConfigs.Clear();
			}
			this.SetChanged();
		}

		/// <summary>
		/// Clears all entries from this configstore.
		/// </summary>
		public void Clear()
		{
			this.SetDefaults();
		}
		
		/// <summary>
		/// Load the configuration from a file.
		/// </summary>
		/// <param name="fileName">The file to load the configuration from.</param>
		public virtual void Load(string fileName)
		{
			try
			{
				this.i_FileName = fileName;
				XmlDocument xdoc = new XmlDocument();
				// An unreadable file or malformed XML is rethrown below, with the file name in the
				// message.
				xdoc.Load (fileName);
				//build the root element of the main config-store we will return at the end of this function
				lock(this.i_SubConfigs.SyncRoot)
				{
					// A document element other than "configuration" is rejected.
					if(xdoc.DocumentElement.Name.CompareTo("configuration") == 0)
					{
						this.SetConfigurationData(new XiConfigXmlNode(xdoc.DocumentElement, true));
					}
					else
						throw new System.Exception("The document element of the Xml file has to be \"configuration\"!");

					//parse the document element and start building the corresponding
					//objects from XmlNodes found in the ConfigSections
					this.Load(this.ConfigurationData);
				}
			}
			catch(System.Exception e)
			{
				throw new System.Exception("Die XML - Datei  "+fileName+" ist nicht vorhanden oder defekt.", e);
			}
		}

	
		/// <summary>
		/// Load the configuration from the given node.
		/// </summary>
		/// <param name="configNode">The source for this config object.</param>
		/// <remarks>This function searches for the ConfigSections-Node 
		/// and every section the has a xmlnode with the corresponding name
		/// then it tries to create the object by loading the ConfigurationHandler
		/// from the FQ-Name in the type-Attribute and passing the corresponding
		/// xmlnode to it.</remarks>
		public override void Load(XmlNode configNode)
		{
			base.Load (configNode);

			// Load(XmlNode) empties both tables without taking the lock; Load(string) calls it
			// while already holding the lock.
			this.i_SubConfigs.Clear();
			this.i_OtherConfigs.Clear();

			// Without a configSections element the store loads with no sub-configs.
			if (this.ConfigurationData["configSections"] != null)
			{
				//go throught all ConfigList-items
				foreach(XmlNode ni in this.ConfigurationData["configSections"].ChildNodes)
				{
					if(ni.Name == "section")
					{
						//add all configurations to the db 
						XmlAttribute sectionName = ni.Attributes ["name"];
						XmlAttribute handlerType = ni.Attributes ["type"];
						// Section entries that lack a name or a type are skipped silently.
						if(sectionName != null && handlerType != null)
						{
							ConfigSetting config = new ConfigSetting();
							config.SectionName = sectionName.Value;
							config.SectionHandlerType = handlerType.Value;

							// Only the first entry for a given name is used; later duplicates are
							// ignored.
							if(!this.i_SubConfigs.ContainsKey(sectionName.Value))
							{
								this.i_SubConfigs.Add (sectionName.Value, config);

								try
								{
									// The entry has to be in the table before CreateConfig runs,
									// because CreateConfig looks it up by its name.
									this.CreateConfig(sectionName.Value);
								}
								catch (System.Exception ex)
								{
									// A failed handler removes the entry, and the section's XML
									// moves to OtherConfigs so it is not lost when writing.
									this.i_SubConfigs.Remove(sectionName.Value);
									EventLogger.WriteError("Die Konfigurationssektion " + sectionName.Value +
										" wird ignoriert. Das Fehlen von benötigten DLLs kann diesen Fehler verursacht haben.",
										ex);
									// the config could not be created: store a reference to
									// its data so it is kept when writing.
									OtherConfigSetting oConfig = new OtherConfigSetting(sectionName.Value,
										handlerType.Value, this.ConfigurationData[sectionName.Value]);
									
									if (!this.i_OtherConfigs.ContainsKey(sectionName.Value))
									{
										this.i_OtherConfigs.Add(sectionName.Value, oConfig);
									}
								}
							}
						}
					}
				}
			}
			// The snapshot is taken again once all sub-configs have been created.
			this.Store();
		}


		/// <summary>
		/// Write this configstore and all its subconfigs to the xml node represenation.
		/// </summary>
		/// <param name="configNode">The Xml-node representation.</param>
		public override void Write(XmlNode configNode)
		{
			XiConfigXmlNode localConfigurationData = new XiConfigXmlNode(configNode, false);
			// configSections is rebuilt from the tables, so removed sub-configs drop out of the
			// written file.
			localConfigurationData.ClearConfigSections();
			lock(this.i_SubConfigs.SyncRoot)
			{
				//Only the config sections that have been added at least once during
				//execution of the configstores life time must be checked when writing.
				//The others do not change and are in original configuration when config was loaded
				foreach (ConfigSetting config in this.i_SubConfigs.Values)
				{
					//this adds the configsection node if it is not present already
					localConfigurationData.AddSection (config.SectionName,  config.SectionHandlerType);

					//this writes all subconfig-objects information to its corresponding child node
					//that already have created when the config-store has been loaded from the store-file.
					config.Config.Write(localConfigurationData.GetChildElement(config.SectionName));
				}

				// Placeholders get their saved XML back; one without a node has its child element
				// removed, while its section entry stays.
				foreach(OtherConfigSetting config in this.i_OtherConfigs.Values)
				{
					localConfigurationData.AddSection(config.SectionName, config.SectionHandlerType);
					if (config.ConfigNode != null)
						localConfigurationData[config.SectionName].InnerXml = config.ConfigNode.InnerXml;
					else
						localConfigurationData.RemoveChild(localConfigurationData[config.SectionName]);
				}

				//sets the new configurationdata to the internal XmlNode of this ConfigStore-Object
				this.SetConfigurationData(localConfigurationData);

				//Writes the new ConfigStoreObject (that contains a reference
				//to all written objects (not only the modified) by its internal methods.
				base.ConfigurationData.WriteToNode(configNode);

				// store the configStore so we can recreate it if needed.
				this.Store();
			}
		}

		/// <summary>
		/// Save the config to a new file or one that already exists.
		/// <param name="fileName">The file to save the configuration to.</param>
		/// </summary>
		public virtual void Save(string fileName)
		{
			//write or update this configstores xmldocument
			//with the configuration held in this class ready
			//to save it to the hard disk.
			this.Write(base.ConfigurationData);

			//create a new xmlDocument
			XmlDocument newDoc = new XmlDocument();
			// The saved file gets a new root element, so only the inner XML of the store is
			// copied.
			newDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration></configuration>");
			
			newDoc.DocumentElement.InnerXml = this.ConfigurationData.InnerXml;
			//save it to the hard-disk.
			this.i_FileName = fileName;
			
			try
			{
				FileInfo fileInfo = new FileInfo(fileName);
				DirectoryInfo dInfo = new DirectoryInfo(fileInfo.DirectoryName);
				if(!dInfo.Exists)
				{
					Directory.CreateDirectory(fileInfo.DirectoryName);
				}
				// The document is written to a temporary file first, so the existing file is
				// replaced only once the save has succeeded.
				newDoc.Save (fileName + ".tmp");
				if(fileInfo.Exists)
				{
					fileInfo.Delete();
				}
				System.IO.File.Move(fileName + ".tmp", fileName);
			}
			catch(Exception e)
			{
				// Rethrowing this way resets the stack trace of the original exception.
				throw e;
			}
		}

		/// <summary>
		/// Add a config to the configstore.
		/// </summary>
		/// <param name="configSection">Section id/name where the configuration will be stored.</param>
		/// <param name="config">Configobject to store.</param>
		public void AddSubConfig(string configSection, IConfig config)
		{
			ConfigSetting cfgSetting = new ConfigSetting();
			cfgSetting.SectionName = configSection;
			// The handler type is stored as an assembly-qualified name so UniversalFactory can
			// load it again.
			cfgSetting.SectionHandlerType = config.ConfigSectionHandlerType.AssemblyQualifiedName;
			cfgSetting.Config = config;
			
			//this hashtable looks up configurations by a config-id. 
			lock(this.i_SubConfigs.SyncRoot)
			{
				// A section that already exists is replaced, not duplicated.
				if(!this.i_SubConfigs.ContainsKey(configSection))
					this.i_SubConfigs.Add(configSection, cfgSetting);
				else
					this.i_SubConfigs[configSection] = cfgSetting;
			}
			this.SetChanged();
		}

		/// <summary>
		/// Handles the change-event of an adden and supporting this interface subconfig
		/// and fires the changed event of this configstore too.
		/// </summary>
		/// <param name="config">The changed subconfig.</param>
		private void SubConfigChanged(IConfig config)
		{
			this.SetChanged();
		}

		/// <summary>
		/// Allows to create and add a new config on the fly at runtime.
		/// </summary>
		/// <param name="configSection">The configuration will be added at this section.</param>
		/// <param name="sectionHandlerType">The type of the configuration that will be created.</param>
		/// <returns>The created configuration.</returns>
		public IConfig AddNewSubConfig(string configSection, string sectionHandlerType)
		{
			// An existing section is restored if the new config cannot be created.
			ConfigSetting oldSetting = this.i_SubConfigs[configSection] as ConfigSetting;
			IConfig oldConfig = oldSetting == null ? null : oldSetting.Config;
			string oldHandlerType = oldSetting == null ? null : oldSetting.SectionHandlerType;
			try
			{
				ConfigSetting cfgSetting;
				// An existing entry is reused, but its config is reset to null, and CreateConfig
				// builds a new one.
				if(this.i_SubConfigs.Contains(configSection))
					cfgSetting = (ConfigSetting)this.i_SubConfigs[configSection];
				else
					cfgSetting = new ConfigSetting();
				
				cfgSetting.SectionName = configSection;
				cfgSetting.SectionHandlerType = sectionHandlerType;
				//configuration is set to null, will be initialized in CreateConfig.
				cfgSetting.Config = null;
				// declare the new section in the xml data; CreateConfig adds its element with the defaults.
				this.ConfigurationData.AddSectionDeclaration(configSection, sectionHandlerType);

				// The indexer returns null for a missing key, so the entry is only added when it
				// is new.
				if(this.i_SubConfigs[configSection] == null)
					this.i_SubConfigs.Add(configSection, cfgSetting);

				// creates the configuration corresponding to the new
				// new section.
				IConfig config = this.CreateConfig(configSection);
				this.SetChanged();
				return config;
			}
			catch
			{
				if(oldConfig != null)
				{
					oldSetting.Config = oldConfig;
					oldSetting.SectionHandlerType = oldHandlerType;
				}
				else
					this.i_SubConfigs.Remove(configSection);
				// The original exception is not kept as the inner exception here.
				throw new System.Exception("Failed to add a config using the Type " + sectionHandlerType);
			}
		}
		/// <summary>
		/// Automatically adds new subconfigs upon the given assembly and matching the given types.
		/// Only Classes that describe <see cref="IConfig"/>'s are loaded.
		/// Usefull after adding new modules to xi-configstore.
		/// </summary>
		/// <param name="libName">Path to file or Name of Assembly, that is searched for possible IConfig-Classes.</param>
		/// <param name="typeFilter">The found config is added to the configstore only if its matched agaisnt this filter</param>
		/// <remarks>If the config that is about to be added implements the <see cref="IConfigTypeConstraint"/> then its corresponding type is matched against the filter instead of the configuration itself.</remarks>
		public void AddNewSubConfigs(string libName, Type[] typeFilter)
		{
			if(libName == null) throw new ArgumentNullException("libName");
			Assembly assembly = null;
			try
			{
				// An existing path is loaded as a file; otherwise the string is treated as an
				// assembly name.
				if(System.IO.File.Exists(libName))
					assembly = System.Reflection.Assembly.LoadFile(libName);
				else
					assembly = System.Reflection.Assembly.Load(libName);
			}
			catch
			{
				try 
				{
					assembly = System.Reflection.Assembly.Load(libName);
				}
				catch
				{
					throw new ArgumentException("Die angegebene Assembly konnte nicht geladen werden.(" + libName + ")", "libName");
				}
			}
			if(typeFilter == null)
				typeFilter = new System.Type[0];
			Type[] theTypes = assembly.GetTypes();
			for(int i = 0; i < theTypes.Length; i ++)
			{
				// Only public classes that implement IConfigurationSectionHandler are candidates.
				if(theTypes[i].IsClass && theTypes[i].IsPublic && theTypes[i].GetInterface("System.Configuration.IConfigurationSectionHandler", false) != null)
				{
					try
					{
						IConfigurationSectionHandler handler = UniversalFactory.CreateSectionHandler(theTypes[i].AssemblyQualifiedName);
						
						if(handler is IConfigTypeConstraint)
						{
							// Handlers with a type constraint are checked by their declared config
							// type and are never instantiated to do so.
							Type cfgType = ((IConfigTypeConstraint)handler).CreatedConfigType;
							if(InTypeFilter(cfgType, typeFilter) && !this.SubConfigsContain(cfgType))
							{
								string configSectionName = this.GetNewSectionName(cfgType.Name);
								this.AddNewSubConfig(configSectionName, theTypes[i].AssemblyQualifiedName);
							}
						}
						else
						{
							// Other handlers are asked to create a config from a null section, and
							// that config is then filtered.
							object cfg = handler.Create(null, null, null);
							if(InTypeFilter(cfg, typeFilter) && !this.SubConfigsContain(cfg))
							{
								string configSectionName = this.GetNewSectionName(cfg.GetType().Name);
								this.AddNewSubConfig(configSectionName, theTypes[i].AssemblyQualifiedName);
							}
						}
					}
					catch(System.Exception)
					{
						// A failure on one handler is ignored, so the remaining types are still
						// scanned.
					}
				}
			}
		}

		/// <summary>
		/// checks whether an object is of a given type or not.
		/// </summary>
		/// <param name="o">The object to check.</param>
		/// <param name="typeFilter">The types to test against.</param>
		/// <returns>bool</returns>
		private bool InTypeFilter(object o, Type[] typeFilter)
		{
			if(typeFilter == null)
				return false;
			
			// Non-config objects never match, even if the filter contains their type.
			if(o is IConfig)
				for(int i = 0; i < typeFilter.Length; i ++)
				{
					Type type = typeFilter[i];
					if (type != null && type.IsInstanceOfType(o))
					{
						return true;
					}
				}
			
			return false;
		}
		/// <summary>
		/// Checks whether a given type (used as a systemwide representation for the corresponding object)
		/// matches a list of types (or interfaces).
		/// </summary>
		/// <param name="type">Type to check, pass null to get the result false</param>
		/// <param name="typeFilter">Filters to test against, pass null to get the result false</param>
		/// <returns><pre>true</pre> if the type implements one of the given filter interfaces
		/// or is one of the filter-types or derived from one (given is not null),
		/// otherwise false</returns>
		private bool InTypeFilter(System.Type type, Type[] typeFilter)
		{
			if(typeFilter == null || type == null)
				return false;
			
			// Interfaces are matched by short name only, so two interfaces with the same name in
			// different namespaces look alike.
			if(type.GetInterface(typeof(IConfig).Name) != null)
				for(int i = 0; i < typeFilter.Length; i ++)
				{
					Type cfgType = typeFilter[i];
					if (cfgType != null)
					{
						if(cfgType.IsInterface && type.GetInterface(cfgType.Name) != null)
							return true;
						// True when the candidate type is the filter type or derives from it, as
						// for the object-based filter.
						if(cfgType.IsAssignableFrom(type))
							return true;
					}
				}
			
			return false;
		}

		/// <summary>
		/// Checks if a configobject of the gicen type subtype was already added (avoid multiple instances of a plugin)
		/// </summary>
		/// <param name="o">The config object to check.</param>
		/// <returns>true if a config of the same type is already added.</returns>
		private bool SubConfigsContain(object o)
		{
			foreach(ConfigSetting setting in this.SubConfigs.Values)
			{
				// Matches the exact runtime type only; a subclass counts as a different type.
				if(setting != null && setting.Config != null && setting.Config.GetType() == o.GetType())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if a configobject of the gicen type subtype was already added (avoid multiple instances of a plugin)
		/// </summary>
		/// <param name="type">The config type to check.</param>
		/// <returns>true if the type is the type of an already added config or derived from it.</returns>
		private bool SubConfigsContain(System.Type type)
		{
			foreach(ConfigSetting setting in this.SubConfigs.Values)
			{
				// A config of the same type or of a base of the candidate counts.
				if(setting != null && setting.Config != null && setting.Config.GetType().IsAssignableFrom(type))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a string describing a new unique sectionname based on the given name.
		/// </summary>
		/// <param name="requestedName">The preferred section name.</param>
		/// <returns>A section name not used yet.</returns>
		private string GetNewSectionName(string requestedName)
		{
			if(requestedName == null)
				requestedName = String.Empty;
			// generate an unique section name
			int nameCount = 0;
			string countString = String.Empty;
			// The first retry has no number; then "0", "1" follow, for example "SimpleConfig",
			// "SimpleConfig0", "SimpleConfig1".
			while(this.SubConfigs.ContainsKey(requestedName + countString))
			{
				countString = nameCount.ToString();
				nameCount ++;
			}
			
			return requestedName + countString;
		}

		/// <summary>
		/// Allows to get the config for at a given id.
		/// </summary>
		/// <param name="configSection">section-Id where the corresponding to the requested config lies</param>
		/// <returns>IConfig the requested config, null if not found.</returns>
		public IConfig GetConfig(string configSection)
		{
			lock(this.i_SubConfigs.SyncRoot)
			{
				ConfigSetting setting = this.i_SubConfigs[configSection] as ConfigSetting;
				if(setting == null)
					return null;

				return setting.Config;
			}
		}

		/// <summary>
		/// Creates the configuration for the given section using
		/// the configuration Type given in the entry for section in the
		/// loaded configuration.
		/// </summary>
		/// <param name="configSection">id of the subconfig to create.</param>
		/// <returns>The created configuration.</returns>
		/// <remarks>The created config is added to the configuration but not to
		/// the XML (will be done on export of the XML).</remarks>
		protected IConfig CreateConfig(string configSection)
		{
			lock(this.i_SubConfigs.SyncRoot)
			{
				// Checks if a configuration already existed, if its true
				// we dont have to create a new node.
				bool configElementExisted = false;
				// Any failure, including a missing entry, is wrapped in
				// ConfigSectionNotLoadedException.
				try
				{
					ConfigSetting setting = this.i_SubConfigs[configSection] as ConfigSetting;
					if(setting == null)
						throw new Exception("Die Sektion " + configSection + " des config - Files wurde nicht gefunden.");

					IConfigurationSectionHandler sectionHandler = UniversalFactory.CreateSectionHandler(setting.SectionHandlerType);
					
					XmlNode configElement = this.ConfigurationData[configSection];
					if(configElement == null)
					{
						//element does not exist, create a new one
						configElement = this.ConfigurationData.AppendElement(configSection);
					}
					else
						configElementExisted = true;

					// create the corresponding object.

					IConfig config;
					try
					{
						// The store passes itself as the parent argument to the handler.
						config = (IConfig)sectionHandler.Create (this, null, configElement);
					}
					catch(Exception cs)
					{
						throw new ConfigSectionHandlerCreateException("Der Sectionhandler '" +
							sectionHandler.GetType ().ToString () +
							"' hat in der Erstellung der Konfiguration einen Fehler festgestellt.",
							cs);
					}
					if(!configElementExisted)
					{
						//new subconfig was created, write default settings to node
						config.SetDefaults();
						config.Write(configElement);
					}

					setting.Config = config;
					// Each creation raises a change, including each section created during Load.
					SetChanged();
					return config;
				}
				catch(Exception e)
				{
					throw new ConfigSectionNotLoadedException("Erstellung des Konfigurationsobjektes der Sektion " +
						configSection + " fehlgeschlagen!", e);
				}
			}
		}

		/// <summary>
		/// Removes the SubConfig and the other config registered under the given section from store.
		/// Sections prefixed with "!ERROR! " are also removed under their name without the prefix.
		/// </summary>
		/// <param name="configSection">The config to remove from store.</param>
		public void RemoveSubConfig(string configSection)
		{
			if(configSection == null)
				return;
			// The prefix "!ERROR! " is 8 characters long, so Substring(8) gives the plain section
			// name.
			if (configSection.StartsWith("!ERROR! "))
			{
				this.RemoveOtherConfig(configSection.Substring(8));
				this.RemoveSubConfig(configSection.Substring(8));
			}

			//we can remove it from the collection, the removed section is not
			//written to the ConfigStore any more.
			lock(this.i_SubConfigs.SyncRoot)
			{
				if(this.i_SubConfigs.ContainsKey(configSection))
				{
					this.i_SubConfigs.Remove(configSection);
				}
				if (this.i_OtherConfigs.Contains(configSection))
				{
					this.i_OtherConfigs.Remove(configSection);
				}
			}
			this.SetChanged();
		}

		/// <summary>
		/// Remove a subconfg using the configsettingsobject that holds all informations about this config.
		/// May also be a Placeholder.
		/// </summary>
		/// <param name="setting">The setting with the respective config object.</param>
		public void RemoveSubConfig(ConfigSetting setting)
		{
			if(setting == null || setting.SectionName == null)
				return;
			// A prefixed setting is removed under its prefixed key through the string overload,
			// which also removes the name without the prefix.
			if (setting.SectionName.StartsWith("!ERROR! "))
			{
				this.RemoveOtherConfig(setting.SectionName.Substring(8));
				this.RemoveSubConfig(setting.SectionName);
				return;
			}

			string key = null;
			
			//we can remove it from the collection, the removed section is not
			//written to the ConfigStore any more.
			lock(this.i_SubConfigs.SyncRoot)
			{
				foreach(string k in this.SubConfigs.Keys)
				{
					// Compares by reference, so only this exact setting instance is removed.
					if((this.SubConfigs[k] as ConfigSetting) == setting)
					{
						key = k;
					}
				}

				if(key != null)
				{
					this.SubConfigs.Remove(key);
					this.SetChanged();
				}
			}
		}

		/// <summary>
		/// Removes the specified other config.
		/// </summary>
		/// <param name="configSection">The section of the other config to remove.</param>
		public void RemoveOtherConfig(string configSection)
		{
			lock(this.i_OtherConfigs.SyncRoot)
			{
				if(this.i_OtherConfigs.ContainsKey(configSection))
				{
					this.i_OtherConfigs.Remove(configSection);
				}
			}
			this.SetChanged();
		}
		
		#region IViewable

		/// <summary>
		/// Gets a viewable for this config.
		/// </summary>
		/// <returns>A configuration gui for this config store.</returns>
		public IView GetView()
		{
			return new ConfigStoreView(this);
		}
		#endregion
		
		/// <summary>
		/// Releases the configstore.
		/// </summary>
		public void Dispose()
		{
			// Only the tables are emptied; the config objects they held are not disposed.
			this.OtherConfigs.Clear();
			this.SubConfigs.Clear();
		}
	}
}

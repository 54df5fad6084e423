using System;
using System.Configuration;
using System.Xml;

namespace AlleLio.Base
{
	/// <summary>
	/// The AbstractConfig is the base for all Config-Storing classes of AlleLio.
	/// It's main memeber is an XmlNode that can store every other information that are
	/// required. Another neccessity to inherit this class is the constructor that will always
	/// be called by the configSectionHandlers that are used together with Env.Config and
	/// the &lt;ConfigSection&gt;&lt;/ConfigSection&gt;-section of the main configuration file.
	/// 
	/// Conseptionally implements everything that a class in AlleLio needs to be a AlleLio-Configuration
	/// class, one remains:
	/// 
	/// <b>Constructor with XmlNode as Constructor argument!</b>
	/// 
	/// Additional Information can be gathered from the XmlNode by the use of further function calls
	/// in this class.
	/// 
	/// The reason for this is the XmlNode that is used as a concrete
	/// place to store all important Informations of an object. The AlleLioConfigstore
	/// has methods to write these nodes and objects to files.
	/// 
	/// The AlleLioConfigstore-uses the configSections-Section to manage the objects information
	/// of all XmlNode that can be stored in a file. The configSections has a &lt;section&gt;&lt;/section&gt;-subsection
	/// for every IConfigAllelio-object stored in the file. This section is used to specify the ConfigurationSectionHandler 
	/// that will create the IConfigAllelio-object. The &lt;section&gt;&lt;/section&gt;-name-attribute is used to specify the xmlNode
	/// that stored all information of this specific config.<br/>
	/// IConfigAllelio returns a "suitable" ConfigurationSectionHandler for every object it is used to create one.
	/// e.g. The AbstractConfig will create an instance of the <see cref="AlleLio.AlleLioDefaultSectionHandler">AlleLioDefaultSectionHandler</see>
	/// inheriting from IConfigurationSectionHandler and IViewable. The only method this class has to provide is create(Object parent,
	/// Object configContext, XmlNode section) that is used to create an IConfigAllelio object with the as section parameter.
	/// 
	/// A minimum configuration could be:
	/// configfile
	/// &lt;configSections&gt;
	/// &lt;section name="mySection" type="myNamespace.mySectionHandler, myAssembly, Version=1.0.0.0, Culture=neutral, PublicKeyToken=9b35aa32c18d4fb1" /&gt;
	/// &lt;/configSections&gt;
	/// &lt;mySection&gt;
	/// this configstore handles the information stored in this section e.g.:
	/// &lt;id&gt;defaultID&lt;/id&gt;
	///	&lt;somethingelse&gt;blablabla&lt;/somethingelse&gt;
	/// &lt;...&gt;
	/// &lt;/mySection&gt;
	/// 
	/// To show what has to be done if module has his own IConfigAllelio and the Configfile always
	/// has to be loadad by the Environment.Configuration, here is a short example:
	/// ConfigfILE:
	/// &lt;configSections&gt;
	/// &lt;section name="AlleLioSyslog" type="AlleLioSyslog.AlleLioSyslogConfigSectionHandler, AlleLioSyslog, Version=2.5.5.7, Culture=neutral, PublicKeyToken=9b35aa32c18d4fb1" /&gt;
	/// &lt;/configSections&gt;
	/// &lt;AlleLioSyslog&gt;
	/// &lt;show&gt;True&lt;/show&gt;
	/// &lt;/AlleLioSyslog&gt;
	///
	/// An extra dll is used for this, in this example the AlleLio.Syslog-module. In this DLL we have
	/// To classes AlleLioSyslogConfig and AlleLioSyslogConfigSectionHandler, that both derive from the
	/// "main" classes, their names end with AlleLio, e.g. the abstract AlleLioModuleCreator provides the
	/// methods for registering and removing functions automatically performed in the Controll-Flow of AlleLio
	/// and implements IConfigStoreController that extends ViewController. Therefore it implements both,
	/// the getView()-method and everything necessary for his config-object. Because the object is not
	/// a configurationSectionHandler it needs one. This does not exist in this case, therefore
	/// the create-method (required method of configurationSectionHandler) is implemented in the module-class itself.
	/// 
	/// To simplify things abstractConfig provides another Constructor with the only parameter XmlNode that
	/// creates a childnode of the parameter element with the name attribute that holds the fully qualified
	/// name of the config, and loads it as the internal XmlNode of the Config-Objects.
	/// By default, the Constructor with parameter Xmlnode is called if the "create" method of the SectionHandler
	/// is called, so normally you won't need one from now if you can handle with getViewableConfigObject
	/// and everything else, that is provided by the AlleLioConfigStore.
	/// </summary>
	public abstract class AbstractConfig : IConfig, IVerboseConfig, IRestorableConfig, IUserUnderstandableName
	{
		/// <summary>
		/// Snapshot taken by Store, used by Restore; it is null until the first Store.
		/// </summary>
		private XiConfigXmlNode	i_RestoreNode = null;
		private XiConfigXmlNode	i_Node = null;
		/// <summary>
		/// Pending-change flag; Store clears it, and so does a fired ContentChanged event.
		/// </summary>
		private bool				i_Changed = false;
		
		/// <summary>
		/// Gets the Type of the ConfigurationSectionHandler being able to create objects of this type.
		/// This is required by the Configstore to create the correct SectionHandler to restore this object.
		/// </summary>
		public abstract System.Type ConfigSectionHandlerType
		{
			get;
		}

		#region Events
		
		/// <summary>
		/// The ContentChanged event is thrown when the config-object has been changed.
		/// </summary>
		public event ConfigChanged ContentChanged;
		#endregion

		/// <summary>
		/// Nesting counter that holds ContentChanged back while a BeginUpdate/EndUpdate bracket is
		/// open.
		/// </summary>
		UpdateController i_UpdateController = new UpdateController() ;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the AbstractConfig class with
		/// the XmlNode argument as the internal XmlNode to save ALL
		/// required data for initialization.
		/// </summary>
		/// <param name="node">The internal XmlNode of this object that
		/// stores all required information to initialize this object.</param>
		public AbstractConfig(XmlNode node)
		{
			if(node == null)
			{
				// default
				XiConfigXmlDocument doc = new XiConfigXmlDocument();
				// A null node produces an empty configuration document, and SetDefaults then
				// replaces it; overrides run here before the derived constructor body.
				this.i_Node = new XiConfigXmlNode(doc.DocumentElement, true);
				this.SetDefaults();
			}
			else
			{
				this.i_Node = new XiConfigXmlNode(node);
				// Load also calls Store, so a freshly built config starts with a snapshot and
				// without pending changes.
				this.Load(node);
			}
		}

		/// <summary>
		/// Initializes a new instance of the AbstractConfig class
		/// with the default constructor, with not input arguments. Default values
		/// are used, the SetDefault method can be overridden and implemented
		/// individually to set these defaults.
		/// </summary>
		public AbstractConfig() : this(null)
		{
		}

		/// <summary>
		/// Method is used to set all required data if the config has been created
		/// using the default constructor of a object created by the copy
		/// constructor.
		/// It can be overridden to suit someones individual needs.
		/// Notice: default-values are the earliest parts, that can (and SHOULD) be
		/// modified if you deviate from AlleLio and write your own configSectionHandler.
		/// </summary>
		public virtual void SetDefaults()
		{
			XiConfigXmlDocument doc = new XiConfigXmlDocument();
			this.i_Node = new XiConfigXmlNode(doc.DocumentElement, true);
			// SetChanged raises ContentChanged unless an update bracket is open.
			SetChanged();
		}

		/// <summary>
		/// Load the configuration from the given node.
		/// </summary>
		/// <param name="configNode">The source for this config object.</param>
		public virtual void Load(XmlNode configNode)
		{
			if(configNode == null)
			{
				// default
				XiConfigXmlDocument doc = new XiConfigXmlDocument();
				// Here the node is built without the second argument that the constructor passes;
				// SetDefaults then replaces it anyway.
				this.i_Node = new XiConfigXmlNode(doc.DocumentElement);
				this.SetDefaults();
			}
			else
			{
				this.i_Node = new XiConfigXmlNode(configNode);
			}
			// Every Load ends by taking a new restore snapshot, which also clears the changed
			// flag.
			this.Store();
		}

		/// <summary>
		/// Load the configuration from the given node.
		/// </summary>
		/// <param name="configNodeOuterXml">Outer Xml of the XmlNode containing the configuration.</param>
		public void LoadXml(string configNodeOuterXml)
		{
			// The outer XML is parsed into a node and sent through Load, so overrides of Load see
			// it too.
			XiConfigXmlNode node = new XiConfigXmlNode(configNodeOuterXml);
			this.Load(node);
		}

		/// <summary>
		/// Write the configurationdata of this object to the node/
		/// </summary>
		/// <param name="configNode">The node in the configfile corresponding to this node.</param>
		public virtual void Write(XmlNode configNode)
		{
			// The snapshot is taken after writing, so Restore returns to the state that was last
			// written.
			this.i_Node.WriteToNode(configNode);
			this.Store();
		}
		#endregion
		#region Updating

		/// <summary>
		/// This method starts the Updating process. All calls to BeginUpdate() will result in incrementing an
		/// internal counter. EndUpdate() will decrement this counter.
		/// </summary>
		public void BeginUpdate()
		{
			this.i_UpdateController.BeginUpdate();
		}

		/// <summary>
		/// This method is the counterpart of BeginUpdate
		/// Every EndUpdate will decrease the internal counter for the
		/// updat procedure by one.
		/// </summary>
		public void EndUpdate()
		{
			this.i_UpdateController.EndUpdate();
			// Pending changes are fired here; FireContentChanged only raises the event once the
			// counter is back to zero.
			if (this.i_Changed)
				this.FireContentChanged();
		}
		#endregion

		#region IVerboseConfig members

		/// <summary>
		/// Gets the content of the internal XmlNode.
		/// </summary>
		public XiConfigXmlNode ConfigurationData
		{
			get
			{
				return this.i_Node;
			}
		}

		/// <summary>
		/// Gets the content of the internal XmlNode as
		/// an XmlText.
		/// </summary>
		public virtual string ConfigurationDataOuterXml
		{
			get
			{
				if (this.i_Node == null)
					return null;

				return this.i_Node.OuterXml;
			}
		}

		#endregion
		#region IRestorableConfig members


		/// <summary>
		/// Gets the node that allows this.Restore() to restore this configuration.
		/// </summary>
		public XiConfigXmlNode RestoreData
		{
			get
			{
				return this.i_RestoreNode;
			}
		}

		/// <summary>
		/// Sets the Node which this config object uses as
		/// the internal ConfigurationData-Object.
		/// </summary>
		/// <param name="node">The node which this config object uses as
		/// the internal ConfigurationData-Object.</param>
		protected void SetConfigurationData(XiConfigXmlNode node)
		{
			this.i_Node = node;
		}

		/// <summary>
		/// Store the current configuration in memory so we can restore it when needed.
		/// </summary>
		public void Store()
		{
			// The snapshot is built from the current node with the second argument false, the same
			// form Write in ConfigStore uses for its working copy.
			this.i_RestoreNode = new XiConfigXmlNode(this.i_Node, false);
			this.i_Changed = false;
		}

		/// <summary>
		/// Restore the configuration to the last stored state.
		/// </summary>
		public void Restore()
		{
			// Without any snapshot, Restore falls back to the defaults.
			if (this.i_RestoreNode != null)
				this.Load(this.i_RestoreNode);
			else
				this.SetDefaults();
		}
		#endregion

		/// <summary>
		/// Implementation of the Changed-Interface.
		/// </summary>
		/// <remarks>
		/// All classes derived from abstract Config will
		/// support this behavior.
		/// </remarks>
		public bool Changed
		{
			get
			{
				return this.i_Changed;
			}

			set
			{
				this.i_Changed = value;
			}
		}

		/// <summary>
		/// Changes the internal status to changed and fires the event.
		/// </summary>
		protected void SetChanged()
		{
			this.i_Changed = true;
			this.FireContentChanged();
		}

		/// <summary>
		/// This method manages the fire /do not fire decision for the configchanged - Event.
		/// </summary>
		protected void FireContentChanged()
		{
			// Inside an update bracket the flag stays set, so the matching EndUpdate can fire the
			// event later.
			if(!this.i_UpdateController.Updating)
			{
				if(this.ContentChanged != null)
				{
					this.ContentChanged(this);
				}
				// The flag is cleared even when nobody is subscribed.
				this.i_Changed = false;
			}
		}

		/// <summary>
		/// Creates a systemwide defined defaultname by using the <see cref="System.Type.Name"/>-Property.
		/// </summary>
		public virtual string DefaultUserUnderstandableName
		{
			get
			{
				// The runtime type name of the derived class, for example "SimpleConfig".
				return GetType().Name;
			}
		}

		/// <summary>
		/// Accesses the xml-id of the configuration and returns this value. 
		/// This value is used to assure global usswearsahbility of different configurationsobjects.
		/// e.g. toString() of ConfigStoreObject can call this objects getUserUnderstandableName-method
		/// to assure a global name that does not have to be unique to identify the original Type that is associate
		/// to the Config-Object (e.g. Every LeafObject can theoretically use the SimpleConfig-Object that is useful in most cases)
		/// and thus use this string to identify the config supporting the getUserUnderstandableName and having a like this.uk_id
		/// = "AlleLio.LeafNode.SimpleConfig-ID" for this object and this identification
		/// is always unique, because it is based engirely on the copy-paste-unique-functionality
		/// of java's class-hierarchie.
		/// This value is intented to be used as an enumerator describing which plugin should be used if
		/// multiple plugins use the same configurationobject.<br/>e.g. If you implement two different ftp-data-source-plugin-modules,
		/// and install both in your Application.Software Bus, than it might occur that both may needs the same test-case,
		/// therefore this property should always used if you already have objects/plugins that are derived from the same Class.
		/// 
		/// Another proposal could be to create a key-set of these names and describing the different functionalities
		/// with their corresponding viewelements, but this would lead to a class-independent key-value-set too.
		/// Another amout that has to be build up by the users of your plugins and individually updated after every
		/// update of the application itself. The advantage would only be:
		/// having the Entries in a Language the User understands (not only English descriptions for the key).
		/// If no name is stored, <see cref="DefaultUserUnderstandableName"/> is returned.
		/// </summary>
		public string UserUnderstandableName
		{
			get
			{
				string name = this.ConfigurationData.GetValue("UserUnderstandableName");
				// A missing or empty stored name falls back to DefaultUserUnderstandableName.
				if(String.IsNullOrEmpty(name))
					return this.DefaultUserUnderstandableName;
				else
					return name;
				
			}
			set
			{
				// The comparison uses the effective name, so setting the default name while none
				// is stored changes nothing.
				if(value != this.UserUnderstandableName)
				{
					this.ConfigurationData.SetValue("UserUnderstandableName", value);
					this.SetChanged();
				}
			}
		}
	}
}

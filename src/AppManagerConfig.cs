/*
 * Holds the application settings as named values in the base class's ConfigurationData, exposed as
 * typed properties that parse on every read. When a value is missing or cannot be read, they fall
 * back to a default: empty string, ConnectionType.Unknown, false, null, the local user data path
 * or a new EventLoggerConfig. Connection strings are stored encoded through SimpleTripleDes and
 * decoded on each read. Several setters compare against the current getter result and call
 * SetChanged only on a real change. The section handler type lets the configuration system build
 * an instance from an XML section, and GetView hands out one cached editor control.
 */
using System;
using System.Xml;

using AlleLio.Base;
using AlleLio.Controls;
using AlleLio.Data;
using AlleLio.Security;

namespace AlleLio
{
	/// <summary>
	/// Konfiguration der Anwendung.
	/// </summary>
	public class AppManagerConfig : AbstractConfig, IViewable
	{
		#region Constructors
			/// <summary>
			/// Wird für die Datenspeicherung benötigt.
			/// </summary>
			public AppManagerConfig()
			{
			}
		
			/// <summary>
			/// Erzeugt eine Konfigurationsinformation.
			/// </summary>
			/// <param name="section">der Konfigurationszweig für diese Information.</param>
			public AppManagerConfig(XmlNode section) : base(section)
			{
			}
		#endregion

		#region App-Manager-Config 
		/// <summary>
		/// Liefert/Setzt den ConnectionString der Anwendung.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				try
				{
					// Any exception, from a missing key or a value that fails to decode, ends in
					// the catch, so callers get an empty string rather than an exception.
					return SimpleTripleDes.Decode(ConfigurationData.GetValue("ConnectionString"));
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// The comparison uses the decoded current value, so assigning the same plain
				// string again neither rewrites the stored value nor marks the config changed.
				if (ConnectionString != value)
				{
					ConfigurationData.SetValue("ConnectionString", SimpleTripleDes.Encode(value));
					SetChanged();
				}
			}
		}
		
		/// <summary>
		/// Liefert/Setzt den ConnectionType der Anwendung.
		/// </summary>
		public ConnectionType ConnectionType
		{
			get
			{
				string type = ConfigurationData.GetValue("ConnectionType");
				try
				{
					// Parsing ignores case, and a missing or unrecognised name falls through to
					// Unknown.
					return (ConnectionType)Enum.Parse(typeof(ConnectionType), type, true);
				}
				catch
				{
					return ConnectionType.Unknown;
				}
			}
			set
			{
				if (ConnectionType != value)
				{
					// The enum name is stored, not its number, so the case-insensitive parse in
					// the getter reads it back.
					ConfigurationData.SetValue("ConnectionType", Enum.GetName(typeof(ConnectionType), value));
					SetChanged();
				}
			}
		}

		/// <summary>
		/// Liefert/Setzt die gesammelten Info des Connect-Strings und des Verbindungstyps.
		/// </summary>
		public ConnectionInfo ConnectionInfo
		{
			get
			{
				string connStr = ConnectionString;
				// An empty string, including the one the getter returns after a decode failure,
				// means no connection is configured, so null is returned whatever the stored type.
				if (connStr == null || connStr == String.Empty)
					return null;
					
				return new ConnectionInfo(connStr, ConnectionType);
			}
			
			set
			{
				try
				{
					// Both setters run inside one BeginUpdate/EndUpdate pair; the finally also
					// closes the pair when the null branch returns early.
					BeginUpdate();
					if (value == null)
					{
						ConnectionString = null;
						ConnectionType = ConnectionType.Unknown;
						return;
					}
					
					ConnectionString = value.String;
					ConnectionType = value.Type;
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		
		
		/// <summary>
		/// Liefert/Setzt den DB-ConnectionString des separaten Authentifizierun-Servers.
		/// </summary>
		public string AuthenticationDbConnectionString
		{
			get
			{
				try
				{
					return  SimpleTripleDes.Decode(ConfigurationData.GetValue("AuthenticationDbConnectionString"));
				}
				catch
				{
					return "";
				}
			}
			set
			{
				if (AuthenticationDbConnectionString != value)
				{
					ConfigurationData.SetValue("AuthenticationDbConnectionString", SimpleTripleDes.Encode(value));
				}
			}
		}

		/// <summary>
		/// Liefert/Setzt den ConnectionType des separaten Authentifizierun-Servers.
		/// </summary>
		public ConnectionType AuthenticationDbConnectionType
		{
			get
			{
				string type = ConfigurationData.GetValue("AuthenticationDbConnectionType");
				try
				{
					return (ConnectionType)Enum.Parse(typeof(ConnectionType), type, true);
				}
				catch
				{
					return ConnectionType.Unknown;
				}
			}
			set
			{
				if (AuthenticationDbConnectionType != value)
				{
					ConfigurationData.SetValue("AuthenticationDbConnectionType", Enum.GetName(typeof(ConnectionType), value));
				}
			}
		}

		/// <summary>
		/// Liefert/Setzt die gesammelten Info des Connect-Strings und des Verbindungstyps.
		/// </summary>
		public ConnectionInfo AuthenticationDbConnectionInfo
		{
			get
			{
				string connStr = AuthenticationDbConnectionString;
				if (connStr == null || connStr == String.Empty)
					return null;
					
				return new ConnectionInfo(connStr, AuthenticationDbConnectionType);
			}
			
			set
			{
				if (value == null)
				{
					AuthenticationDbConnectionString = null;
					AuthenticationDbConnectionType = ConnectionType.Unknown;
					return;
				}
				
				AuthenticationDbConnectionString = value.String;
				AuthenticationDbConnectionType = value.Type;
			}
		}

		/// <summary>
		/// Gibt an, ob der Dienst zur Authentifizierung benutzt werden soll.
		/// </summary>
		public bool UseAuthenticationService
		{
			get
			{
				try
				{
					// A missing or unreadable flag reads as false.
					return ConfigurationData.GetBoolValue("UseAuthenticationService");
				}
				catch
				{
					return false;
				}
			}
			set
			{
				if (UseAuthenticationService != value)
				{
					ConfigurationData.SetBoolValue("UseAuthenticationService", value);
					SetChanged();
				}
			}
		}
		
		/// <summary>
		/// Liefert bzw. setzt die Url des Authentifizierun-Servers.
		/// </summary>
		public string AuthenticationServiceUrl
		{
			get
			{
				return ConfigurationData.GetValue("AuthenticationServiceUrl");
			}
			set
			{
				if (AuthenticationServiceUrl != value)
				{
					ConfigurationData.SetValue("AuthenticationServiceUrl", value);
					SetChanged();
				}
			}
		}
		
		/// <summary>
		/// Liefert bzw. setzt den Client-Zertifikat für die SSL-Verbindung der Authentifizierung.
		/// </summary>
		public byte[] AuthenticationServiceClientCertificate
		{
			get
			{
				return ConfigurationData.GetBinary("AuthenticationServiceClientCertificate");
			}
			set
			{
				ConfigurationData.SetBinary("AuthenticationServiceClientCertificate", value);
			}
		}

		/// <summary>
		/// Proxy-Informationen
		/// </summary>
		/// <example>hostname[:port][;username;password]</example>
		public string Proxy
		{
			get
			{
				try
				{
					string proxy = ConfigurationData.GetValue("Proxy");
					// An empty stored value counts as unset, so the getter returns null for it.
					if (proxy != null && proxy != String.Empty)
						return proxy;
				}
				catch
				{
				}
				return null;
			}
			set
			{
				if (value != Proxy)
				{
					// Null is stored as an empty string, which the getter turns back into null, so
					// null round-trips.
					if (value == null)
						ConfigurationData.SetValue("Proxy", String.Empty);
					else
						ConfigurationData.SetValue("Proxy", value);
					SetChanged();
				}
			}
		}

		/// <summary>
		/// Arbeitsverzeichnis der Anwendung.
		/// </summary>
		public string WorkingDirectory
		{
			get
			{
				try
				{
					string workDir = ConfigurationData.GetValue("WorkingDirectory");
					if (workDir != null && workDir != String.Empty)
						return workDir;
				}
				catch
				{
				}
				// With no stored directory, the per-user local application data path is returned
				// instead.
				return System.Windows.Forms.Application.LocalUserAppDataPath;
			}
			set
			{
				// The comparison includes the fallback, so on an unset entry, assigning the local
				// user data path itself stores nothing and does not mark a change.
				if (value != WorkingDirectory)
				{
					ConfigurationData.SetValue("WorkingDirectory", value);
					SetChanged();
				}
			}
		}

		/// <summary>
		/// Konfiguration des Eventloggers.
		/// </summary>
		public EventLoggerConfig EventLoggerConfig
		{
			get
			{
				string configString = ConfigurationData.GetValue("EventLoggerConfig");
				// An empty entry yields a default logger config; text that fails in
				// EventLoggerConfig.Create also yields one, through the catch.
				if (configString == null || configString == String.Empty)
					return new EventLoggerConfig();

				try
				{
					return EventLoggerConfig.Create(configString);
				}
				catch 
				{ 
					return new EventLoggerConfig(); 
				}
			}
			set
			{
				EventLoggerConfig config = value;
				if (value == null)
					config = new EventLoggerConfig();

				// A null value is serialised as a default config, and the resulting XML is
				// compared with the stored text so that an unchanged config is not rewritten.
				string newValue = config.GetOuterXml();
				if (ConfigurationData.GetValue("EventLoggerConfig") != newValue)
				{
					ConfigurationData.SetValue("EventLoggerConfig", newValue);
					SetChanged();
				}
			}
		}
		#endregion

		/// <summary>
		///	Liefert den Datentyp des SectionHander's
		/// </summary>
		public override Type ConfigSectionHandlerType
		{
			get
			{
				// The handler's Create builds an AppManagerConfig from the XML section through the
				// XmlNode constructor.
				return typeof (AppManagerConfigSectionHandler);
			}
		}
		
		
		//-------------------------------------------------------------
		// IViewable Member
		//-------------------------------------------------------------
		private AppManagerConfigView i_View;

		/// <summary>
		/// Liefert eine Userinterfacekomponente für dieses Objekt
		/// </summary>
		/// <returns>Die Usercontrol-Komponente</returns>
		public IView GetView()
		{
			// One view is kept per config object and rebuilt only after it has been disposed; Init
			// binds the new view to this instance.
			if (i_View == null || i_View.IsDisposed)
			{
				i_View = new AppManagerConfigView();
				i_View.Init(this);
			}
            
			return i_View;
		}
	}
}

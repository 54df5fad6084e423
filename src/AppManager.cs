using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Windows.Forms;

using AlleLio.Base;
using AlleLio.Data;
using AlleLio.Delegates;

namespace AlleLio
{
	/// <summary>
	/// Zentrale Anwendungsklasse
	/// </summary>
	public class AppManager
	{
		/// <summary>
		/// Ereignis, das beim Verlassen der Anwendung ausgelöst wird.
		/// </summary>
		public static event VoidEventHandler ApplicationExit;
				
		/// <summary>
		/// Statischer Konstruktor
		/// </summary>
		static AppManager()
		{
			// The store exists before any property runs, so MainConfig and Config need no load
			// first; a failed load in LoadMainConfig replaces it.
			s_MainConfig = new ConfigStore();

			s_AppName = Application.ProductName;
			s_AppCompany = Application.CompanyName;
			s_AppVersion = Application.ProductVersion;
			s_Copyright = "Copyright 2009   AlleLio Software GmbH";
			s_MessageCaption = Application.ProductName;
			
			// Closing through Application.Exit fires ApplicationExit via this hook; closing
			// through Exit() fires it here and again in FireApplicationExit, so handlers may run
			// twice.
			Application.ApplicationExit += new EventHandler(OnApplicationExit);
		}

		/// <summary>
		/// Beendet die Anwendung.
		/// </summary>
		public static void Exit()
		{
			FireApplicationExit();
			Application.Exit();
		}
		
#region Allgemeine Verzeichnisfunktionen

		/// <summary>
		/// Liefert das Anwendungsdatenverzeichnis für den aktuellen Benutzer.
		/// </summary>
		public static string UserAppDataPath
		{
			get
			{
				try
				{
					// The SYSTEM account gets the all-users folder instead of a per-user profile
					// path; any failure to read the user path falls back to that folder as well.
					if (Environment.UserName.CompareTo("SYSTEM") != 0)
						return Application.UserAppDataPath;
					else
						return Application.CommonAppDataPath;
				}
				catch(Exception)
				{
					return Application.CommonAppDataPath;
				}
			}
		}
		
		/// <summary>
		/// Ermittelt einen Pfad in das ApplicationData-Verzeichnis.
		/// </summary>
		/// <param name="company">Firmenname</param>
		/// <param name="product">Produktname</param>
		/// <param name="version">Versionsname</param>
		/// <returns>Den ermittelten vollständigen Pfad</returns>
		public static string GetCustomApplicationDataPath(string company, string product, string version)
		{
			// Parts are joined with a plain backslash and not validated, so null or empty company
			// or product give a path with an empty segment.
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			path += @"\" + company + @"\" + product + @"\" + version;
			 
			return path;
		}
		
		/// <summary>
		/// Ermittelt einen Pfad in das ApplicationData-Verzeichnis.
		/// </summary>
		/// <param name="company">Firmenname</param>
		/// <param name="product">Produktname</param>
		/// <returns>Den ermittelten vollständigen Pfad</returns>
		public static string GetCustomApplicationDataPath(string company, string product)
		{
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			path += @"\" + company + @"\" + product;
			 
			return path;
		}
		
		/// <summary>
		/// Ermittelt einen Pfad in das ApplicationData-Verzeichnis für alle Benutzer.
		/// </summary>
		/// <param name="company">Firmenname</param>
		/// <param name="product">Produktname</param>
		/// <param name="version">Versionsname</param>
		/// <returns>Den ermittelten vollständigen Pfad</returns>
		public static string GetCustomAllUsersApplicationDataPath(string company, string product, string version)
		{
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
			path = path + @"\" + company + @"\" + product + @"\" + version;
			 
			return path;
		}
		
		/// <summary>
		/// Ermittelt einen Pfad in das ApplicationData-Verzeichnis für alle Benutzer.
		/// </summary>
		/// <param name="company">Firmenname</param>
		/// <param name="product">Produktname</param>
		/// <returns>Den ermittelten vollständigen Pfad</returns>
		public static string GetCustomAllUsersApplicationDataPath(string company, string product)
		{
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
			path = path + @"\" + company + @"\" + product;
			 
			return path;
		}
#endregion
#region Konfiguration		

		/// <summary>
		/// Dateiname für die Hauptkonfigurationsdatei
		/// </summary>
		public static string MainConfigDefaultFilename
		{
			get
			{
				// Once a file has been loaded or assigned, the store's own file name wins over the
				// working-directory default.
				if (null == AppManager.MainConfig || null == AppManager.MainConfig.ConfigFile)
					return WorkingDirectory + @"\app.config";
				else
					return AppManager.MainConfig.ConfigFile;
			}
			set
			{
				try
				{
					// Setting this property loads an existing file or starts an empty store bound
					// to the new name; the file itself is not written until SaveMainConfig.
					FileInfo fi = new FileInfo(value);
					
					if (!fi.Directory.Exists)
						fi.Directory.Create();
						
					if (fi.Exists)
						MainConfig.Load(value);
					else
					{
						MainConfig.Clear();
						MainConfig.ConfigFile = value;
					}
				}
				catch (Exception ex)
				{
					// Errors are logged, not thrown, so the catch in LoadMainConfig is reached
					// only if the logger itself throws.
					EventLogger.WriteError("Fehler beim Laden der Konfiguration", ex);
				}				
			}
		}
		
		/// <summary>
		/// Sichert die aktuelle Parametereinstellungen in der Standardkonfigurationsdatei.
		/// </summary>
		public static void SaveMainConfig()
		{
			s_MainConfig.Save(MainConfigDefaultFilename);
		}
		
		/// <summary>
		/// Sichert die aktuelle Parametereinstellungen in der übergebenen Konfigurationsdatei.
		/// </summary>
		/// <param name="fileName">Name der Konfigurationsdatei</param>
		public static void SaveMainConfig(string fileName)
		{
			s_MainConfig.Save(fileName);
		}
		
		/// <summary>
		/// Lädt die Programmparameter aus der Standard-Konfigurationsdatei.
		/// </summary>
		public static void LoadMainConfig()
		{
			if (null == AppManager.MainConfig || null == AppManager.MainConfig.ConfigFile)			
				LoadMainConfig(MainConfigDefaultFilename);
			else
				LoadMainConfig(AppManager.MainConfig.ConfigFile);
		}
		
		/// <summary>
		/// Lädt die Programmparameter aus der angegebenen Konfigurationsdatei.
		/// </summary>
		/// <param name="fileName">der Dateiname der Konfigurationsdatei</param>
		public static void LoadMainConfig(string fileName)
		{
			try
			{
				// Loading goes through the property setter, so the directory is created and a
				// missing file yields an empty store instead of an error.
				MainConfigDefaultFilename = fileName;
			}
			catch
			{
				s_MainConfig = new ConfigStore();
				s_MainConfig.AddSubConfig("XiApplication", new AppManagerConfig());				
			}
		}
		
		/// <summary>
		/// Liefert die Konfiguration der Application
		/// </summary>
		public static AppManagerConfig Config
		{
			get
			{
				// A missing "XiApplication" section is added on demand and the getter re-reads it,
				// so callers always get a non-null config.
				AppManagerConfig cfg = MainConfig.GetConfig("XiApplication") as AppManagerConfig;

				if (null == cfg)
					MainConfig.AddSubConfig("XiApplication", new AppManagerConfig());
				else
					return cfg;

				// Recurses once after adding; if the store does not return the added section, this
				// would recurse without end.
				return Config;
			}
		}

		/// <summary>
		/// Zentrale Konfigurationsquelle für alle Objekte der Anwendung.
		/// </summary>
		public static ConfigStore MainConfig
		{
			get 
			{
				if (null == s_MainConfig)
					s_MainConfig = new ConfigStore();
					
				return s_MainConfig;
			}
		}
		

		/// <summary>
		/// Zentrales Fenster zur Anzeige von Dialogen.
		/// </summary>
		public static Form MainForm
		{
			get { return s_MainForm; }
			set { s_MainForm = value; }
		}

		/// <summary>
		/// Das globale Timeout.
		/// </summary>
		public static TimeSpan Timeout
		{
			get { return s_Timeout; }
			set { s_Timeout = value; }
		}
		
		/// <summary>
		/// Liefert die aktuellen Datenbank-Connect-Informationen der Anwendung, falls vorhanden.
		/// </summary>
		public static ConnectionInfo ConnectionInfo
		{
			get
			{
				// Both a string and a known type are required; an empty string still passes, since
				// AppManagerConfig returns "" on decode failure.
				if (ConnectionString != null && ConnectionType != ConnectionType.Unknown)
					return new ConnectionInfo(ConnectionString, ConnectionType);
				else
					return null;
			}
		}

		/// <summary>
		/// Liefert oder setzt den ConnectionString der Anwendung.
		/// </summary>
		public static string ConnectionString
		{
			get	
			{
				if (Config != null)
					return Config.ConnectionString;
				else
					return null;
			}
			set	
			{
				Config.ConnectionString = value;
			}
		}
		
		/// <summary>
		/// Liefert oder setzt den ConnectionType der Anwendung.
		/// </summary>
		public static ConnectionType ConnectionType
		{
			get	
			{
				if (Config != null)
					return Config.ConnectionType;
				else
					return ConnectionType.Unknown;
			}
			set	
			{
				Config.ConnectionType = value;
			}
		}
				
		/// <summary>
		/// Liefert ein neues <see cref="IDbConnection">IDbConnection</see>-Objekt auf Basis der aktuellen
		/// Anwendungseinstellungen.
		/// </summary>
		/// <returns>
		///		Ein IDbConnection-Objekt auf Basis der in der App-Konfigurationssektion hinterlegten Daten.
		/// </returns>
		public static IDbConnection CreateConnection()
		{
			return Connection.Create(Config.ConnectionString, Config.ConnectionType);
		}
#endregion

#region Umgebung und Verzeichnisse
		/// <summary>
		/// ließt das WorkingDirectory aus der App.config der Executable-Datei
		/// </summary>
		/// <returns>den Inhalt des WorkingDirectory-Eintrages</returns>
		private static string SetExeConfigWorkingDirectory()
		{
			try
			{
				// A missing "WorkingDirectory" key throws on Trim and falls through to the
				// per-user app data path.
				string value = ConfigurationManager.AppSettings["WorkingDirectory"].Trim();
				
				// The prefix lengths match the keywords: "CommonApplicationData" is 21 characters,
				// "ApplicationData" 15, "LocalApplicationData" 20. E.g. "ApplicationData\Foo"
				// becomes the roaming folder + "\Foo".
				if (value.StartsWith("CommonApplicationData", StringComparison.OrdinalIgnoreCase))
					s_WorkingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + (value.Length > 21 ? value.Substring(21) : String.Empty);

				else if (value.StartsWith("ApplicationData", StringComparison.OrdinalIgnoreCase))
					s_WorkingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + (value.Length > 15 ? value.Substring(15) : String.Empty);

				else if (value.StartsWith("LocalApplicationData", StringComparison.OrdinalIgnoreCase))
					s_WorkingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + (value.Length > 20 ? value.Substring(20) : String.Empty);

				else if (System.IO.Directory.Exists(value))
					s_WorkingDirectory = value;

				else
					s_WorkingDirectory = System.IO.Directory.CreateDirectory(value).FullName;

			}
			catch
			{
				try
				{
					s_WorkingDirectory = Application.LocalUserAppDataPath;
				}
				catch
				{
					s_WorkingDirectory = GetCustomApplicationDataPath("AlleLio", AppManager.ApplicationName);
				}				
			}
			
			// WriteInfo reads EventLogger.Config, which reads AppManager.Config; the working
			// directory is stored before this call.
			EventLogger.WriteInfo("Das Arbeitsverzeichnis ist: " + s_WorkingDirectory);
			return s_WorkingDirectory;
		}
		
		/// <summary>
		/// Liefert/Setzt die Arbeitsverzeichnis der Anwendung.
		/// </summary>
		public static string WorkingDirectory
		{
			get
			{
				if (null == s_WorkingDirectory)
					return SetExeConfigWorkingDirectory();

				else
					return s_WorkingDirectory;
			}
			set
			{
				if (null == value)
					value = Application.LocalUserAppDataPath;
				
				
				// The in-memory value keeps the full path; only the stored setting is rewritten to
				// the keyword form read back by SetExeConfigWorkingDirectory.
				s_WorkingDirectory = value;
				if (value.StartsWith(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), StringComparison.OrdinalIgnoreCase))
				{
					value = value.Substring(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData).Length);
					value = "CommonApplicationData" + value;
				}
				else if (value.StartsWith(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), StringComparison.OrdinalIgnoreCase))
				{
					value = value.Substring(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData).Length);
					value = "ApplicationData" + value;
				}
				else if (value.StartsWith(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), StringComparison.OrdinalIgnoreCase))
				{
					value = value.Substring(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData).Length);
					value = "LocalApplicationData" + value;
				}
				
				// ConfigurationManager.AppSettings is read-only, so the value is written to the
				// program's own configuration file and the cached section is dropped.
				Configuration exeConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
				exeConfig.AppSettings.Settings.Remove("WorkingDirectory");
				exeConfig.AppSettings.Settings.Add("WorkingDirectory", value);
				exeConfig.Save(ConfigurationSaveMode.Modified);
				ConfigurationManager.RefreshSection("appSettings");
			}
		}
		
				
		#endregion
		
		#region Allgemeine Informationen und Schnittstellen		
		/// <summary>
		/// Zaehlt die Anzahl der Instanzen dieser Anwendung.
		/// </summary>
		/// <returns>Anzahl der Instanzen</returns>
		public static int Instances
		{
			get
			{
				FileInfo fi_executableFile = new FileInfo(Application.ExecutablePath);
				// Processes are matched by the executable's name without extension, so this counts
				// every process of that name, including this one.
				Process[] allProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fi_executableFile.Name));
				
				if (allProcesses == null)
					return 0;
				else
					return allProcesses.Length;

			}
			
		}
		
		/// <summary>
		/// Liefert das <see cref="System.Windows.Forms.Application">Application</see>-Objekt; die Klasse
		/// hat nur statische Member und keine Instanz, daher null.
		/// </summary>
		public static System.Windows.Forms.Application Application
		{
			get { return null; }
		}

		/// <summary>
		/// Liefert oder setzt die übergreifende Bezeichnug der Anwendung 
		/// </summary>
		public static string ApplicationName
		{
			get{return s_AppName;}
			
			set{s_AppName = value;}
		}
		
		/// <summary>
		/// Liefert oder setzt die zentrale Copyright-Information der Anwendung 
		/// </summary>
		public static string Copyright
		{
			get{return s_Copyright;}
			
			set{s_Copyright = value;}
		}
		
		/// <summary>
		/// Liefert oder setzt die übergreifende Bezeichnug der Firma 
		/// </summary>
		public static string ApplicationCompany
		{
			get{return s_AppCompany;}
			
			set{s_AppCompany = value;}
		}
		
		/// <summary>
		/// Liefert oder setzt die übergreifende Bezeichnug der Release-Version 
		/// </summary>
		public static string ApplicationVersion
		{
			get{return s_AppVersion;}
			
			set{s_AppVersion = value;}
		}
		
		/// <summary>
		/// Liefert den Firmenpfad.
		/// </summary>
		public static string ApplicationPath
		{
			get
			{
				return GetCustomAllUsersApplicationDataPath(ApplicationCompany, ApplicationName);
			}
		}
		
		/// <summary>
		/// Liefert den Computernamen  
		/// </summary>
		public static string MachineName
		{
			get {return System.Environment.MachineName;}
		}
					
		/// <summary>
		/// Liefert eine Zeichenkette aus MACHINE-NAME und MAC-Adressen  
		/// </summary>
		public static string QualifiedMachineName
		{
			get
			{
				// The result is the machine name followed by each non-empty MAC address with a
				// leading space, e.g. "PC1 00:11:22:33:44:55".
				ManagementObjectSearcher query = new ManagementObjectSearcher("select * from win32_networkadapter");
        ManagementObjectCollection queryCollection = query.Get();
				string macs = String.Empty;
				foreach( ManagementObject mo in queryCollection ) 
				{
          // Adapters whose MACAddress cannot be read are skipped silently.
          try
					{
						if (!Convert.IsDBNull(mo["MACAddress"]) && mo["MACAddress"].ToString() != "")
						{
							macs += " " + mo["MACAddress"]; 
						}
          }
					catch 
					{ }
				}
			 
				queryCollection.Dispose();
				query.Dispose();
        return System.Environment.MachineName + macs;
			}
		}
		
		/// <summary>
		/// Liefert oder setzt der Titel eines von der Anwendung angezeigten Message-Box-Dialoges.
		/// </summary>
		public static string MessageCaption
		{
			get {return s_MessageCaption;}
			
			set {s_MessageCaption = value;}
		}
		
		
		private static bool s_UseInternalPdfViewer = false;
		/// <summary>
		/// Those property decides whether a PDF should be opened using the windows default PDF or use the
		/// internal PDF viewer of AlleLio projects
		/// </summary>
		public static bool UseInternalPdfViewer
		{
			get
			{
				return s_UseInternalPdfViewer;
			}
			set
			{
				s_UseInternalPdfViewer = value;
			}
		}
		
		/// <summary>
		/// Sucht nach einem Konfigurationsobjekt und liefert ein entsprechendes Objekt.
		/// </summary>
		/// <param name="sectionName">Eine titelartige Kennzeichnug eines Konfigurationsabschnittes
		///		weitere Hirachiefolgegleider sind durch Punkte zu trennen, z.B. 'Settings.Global'</param>
		/// <returns>
		/// Gibt das angeforderte Config-Objekt oder null zurück. Aufgrund der Indifferenz der Abschnitte
		///	liefert der Rückgabewert IConfig zurück, ein IsInstanceOfType ist zu prüfen oder die
		/// Instanz direkt nach einem cast zu prüfen.
		/// </returns>
		public static IConfig GetConfig(string sectionName)
		{
			return MainConfig.GetConfig(sectionName);
		}
		
#endregion

#region Event-Handling
		private static void OnApplicationExit(object sender, EventArgs e)
		{
			FireApplicationExit();
		}

		private static void FireApplicationExit()
		{
			// The event is read once for the null test and once for the call; a handler removed
			// between them on another thread could make it null.
			if(ApplicationExit != null)
			{
				ApplicationExit();
			}
		}
#endregion

		/// <summary>
		/// Ermittelt, ob das Assembly mit dem bekannten Public-Key-Token signiert ist.
		/// </summary>
		/// <param name="assembly">Das zu prüfende Assembly.</param>
		/// <returns>true, wenn der Public-Key vorhanden ist.</returns>
		public static bool IsAlleLio(System.Reflection.Assembly assembly)
		{
			if (assembly == null)
				return false;
			// Only the end of the full name is compared, so the token must be the last part of the
			// assembly name.
			return assembly.FullName.EndsWith("PublicKeyToken=" + s_AlleLioPKT);
		}
		
		
#region Interne Felder
		static string s_WorkingDirectory = null;
		private static ConfigStore s_MainConfig;
		private static Form s_MainForm;
		private static string s_AppName;
		private static string s_AppCompany;
		private static string s_AppVersion;
		private static string s_Copyright;
		private static string s_MessageCaption;
		private static string s_AlleLioPKT = "14826af1f210cf70";
		/// <summary>
		/// Default global timeout is 10 minutes.
		/// </summary>
		private static TimeSpan s_Timeout = new TimeSpan(0,10,0);
#endregion		
	}
}

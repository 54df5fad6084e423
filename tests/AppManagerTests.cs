/*
 * Checks AppManager's static state: loading and saving the main configuration, resolving the
 * working directory from the program's appSettings, application and machine facts, counting
 * running instances, the exit event and the per-processor load. AppManager keeps this state in
 * static members, so each test puts back what it changes (the config file, the WorkingDirectory
 * setting and its cached field, the "XiApplication" section). The working directory is read in a
 * separate application domain so that a configuration file is read as it is when the program
 * starts.
 */
using System;
using System.Configuration;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using AlleLio.Base;
using AlleLio.Data;
using Xunit;

namespace AlleLio.Tests
{
	public class AppManagerTests
	{
		/// <summary>
		/// Each call makes a new folder named by a GUID under the temp path, so no two tests share
		/// files.
		/// </summary>
		private static string NewFolder()
		{
			string l_Folder = Path.Combine(Path.GetTempPath(), "AlleLioTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(l_Folder);
			return l_Folder;
		}

		/// <summary>
		/// AppManager.WorkingDirectory as a new start of the program with this configuration file
		/// reads it: in an application domain of its own.
		/// </summary>
		private static string WorkingDirectoryAtStart(string configFile)
		{
			// The new domain shares this domain's base directory, so it can load AlleLio, but
			// reads configFile as its own configuration.
			AppDomainSetup l_Setup = new AppDomainSetup();
			l_Setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			l_Setup.ConfigurationFile = configFile;
			AppDomain l_Domain = AppDomain.CreateDomain("Start", null, l_Setup);
			try
			{
				// The callback runs inside the new domain and cannot return a value across the
				// boundary, so it leaves the result in the domain's data slot, read back before
				// the domain is unloaded.
				l_Domain.DoCallBack(ReadWorkingDirectory);
				return (string)l_Domain.GetData("WorkingDirectory");
			}
			finally
			{
				// Unloading in finally keeps a failing callback from leaving the domain alive.
				AppDomain.Unload(l_Domain);
			}
		}

		private static void ReadWorkingDirectory()
		{
			AppDomain.CurrentDomain.SetData("WorkingDirectory", AppManager.WorkingDirectory);
		}

		private static string WorkingDirectoryAtStartWith(string setting)
		{
			string l_File = Path.Combine(NewFolder(), "program.exe.config");
			// A null setting writes an empty appSettings section, which tests the default
			// directory.
			File.WriteAllText(l_File, "<configuration><appSettings>" +
				(setting == null ? "" : "<add key=\"WorkingDirectory\" value=\"" + setting + "\" />") +
				"</appSettings></configuration>");
			return WorkingDirectoryAtStart(l_File);
		}

		[Fact]
		public void MainConfigurationIsLoadedAndSaved()
		{
			// With no config file set, the default filename is the working directory followed by
			// "\app.config".
			AppManager.MainConfig.ConfigFile = null;
			Assert.Equal(AppManager.WorkingDirectory + @"\app.config", AppManager.MainConfigDefaultFilename);

			string l_File = Path.Combine(NewFolder(), "sub", "main.config");
			// Loading a file in a missing "sub" folder gives an empty configuration, makes that
			// file the default filename and creates the folder.
			AppManager.LoadMainConfig(l_File);
			Assert.Empty(AppManager.MainConfig.SubConfigs);
			Assert.Equal(l_File, AppManager.MainConfigDefaultFilename);
			Assert.True(Directory.Exists(Path.GetDirectoryName(l_File)));

			AppManagerConfig l_Config = AppManager.Config;
			Assert.Same(l_Config, AppManager.GetConfig("XiApplication"));
			Assert.Same(l_Config, AppManager.Config);
			string l_ConnectionString = "Driver={PostgreSQL Unicode};Server=localhost;Database=nowhere;";
			AppManager.ConnectionString = l_ConnectionString;
			AppManager.ConnectionType = ConnectionType.Odbc;
			AppManager.SaveMainConfig();
			// The saved file holds the connection string in a form without its text, yet loading
			// it back below returns the exact string and type.
			Assert.DoesNotContain("PostgreSQL", File.ReadAllText(l_File));

			AppManager.MainConfig.Clear();
			Assert.Null(AppManager.GetConfig("XiApplication"));
			AppManager.LoadMainConfig(l_File);
			Assert.Equal(l_ConnectionString, AppManager.ConnectionString);
			Assert.Equal(ConnectionType.Odbc, AppManager.ConnectionType);
			Assert.Equal(l_ConnectionString, AppManager.ConnectionInfo.String);
			Assert.Equal(ConnectionType.Odbc, AppManager.ConnectionInfo.Type);
			OdbcConnection l_Connection = Assert.IsType<OdbcConnection>(AppManager.CreateConnection());
			Assert.Equal(l_ConnectionString, l_Connection.ConnectionString);

			// An Unknown type makes ConnectionInfo null; removing the section keeps it from
			// reaching other tests.
			AppManager.ConnectionType = ConnectionType.Unknown;
			Assert.Null(AppManager.ConnectionInfo);
			AppManager.MainConfig.RemoveSubConfig("XiApplication");
		}

		[Fact]
		public void WorkingDirectoryAndPathsFollowTheSettings()
		{
			string l_Local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string l_Common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			// A leading segment naming a special folder, in any letter case, is replaced by that
			// folder's path and the rest appended: "localapplicationdata/Work" gives
			// LocalApplicationData + "/Work".
			Assert.Equal(l_Common + "/AlleLio", WorkingDirectoryAtStartWith("CommonApplicationData/AlleLio"));
			Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), WorkingDirectoryAtStartWith("ApplicationData"));
			Assert.Equal(l_Local + "/Work", WorkingDirectoryAtStartWith("localapplicationdata/Work"));
			// A plain path that does not yet exist is taken as it stands and created.
			string l_Missing = Path.Combine(NewFolder(), "work");
			Assert.Equal(l_Missing, WorkingDirectoryAtStartWith(l_Missing));
			Assert.True(Directory.Exists(l_Missing));
			Assert.Equal(System.Windows.Forms.Application.LocalUserAppDataPath, WorkingDirectoryAtStartWith(null));

			Configuration l_Program = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			try
			{
				// Setting the property writes it to the program's configuration in special-folder
				// form ("LocalApplicationData/Foo"), so a fresh start resolves the same directory.
				AppManager.WorkingDirectory = l_Local + "/Foo";
				Assert.Equal(l_Local + "/Foo", AppManager.WorkingDirectory);
				Assert.Equal(l_Local + "/Foo", WorkingDirectoryAtStart(l_Program.FilePath));
				Assert.Contains("LocalApplicationData/Foo", File.ReadAllText(l_Program.FilePath));
			}
			finally
			{
				// Reopened to get the file as last saved; clearing the private cached field makes
				// the next read resolve the directory again.
				l_Program = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
				l_Program.AppSettings.Settings.Remove("WorkingDirectory");
				l_Program.Save(ConfigurationSaveMode.Modified);
				typeof(AppManager).GetField("s_WorkingDirectory", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			}

			// Custom data paths join local or common application data, company, product and an
			// optional version with backslashes.
			Assert.Equal(l_Local + @"\Firma\Produkt\1.0", AppManager.GetCustomApplicationDataPath("Firma", "Produkt", "1.0"));
			Assert.Equal(l_Local + @"\Firma\Produkt", AppManager.GetCustomApplicationDataPath("Firma", "Produkt"));
			Assert.Equal(l_Common + @"\Firma\Produkt\1.0", AppManager.GetCustomAllUsersApplicationDataPath("Firma", "Produkt", "1.0"));
			Assert.Equal(l_Common + @"\Firma\Produkt", AppManager.GetCustomAllUsersApplicationDataPath("Firma", "Produkt"));
			AppManager.ApplicationCompany = "Firma";
			AppManager.ApplicationName = "Produkt";
			Assert.Equal(l_Common + @"\Firma\Produkt", AppManager.ApplicationPath);
			Assert.Equal(System.Windows.Forms.Application.UserAppDataPath, AppManager.UserAppDataPath);
		}

		[Fact]
		public void ApplicationFactsAreReported()
		{
			AppManager.ApplicationName = "Name";
			AppManager.ApplicationCompany = "Firma";
			AppManager.ApplicationVersion = "3.0";
			AppManager.Copyright = "Copyright";
			AppManager.MessageCaption = "Titel";
			Assert.Equal(new string[] { "Name", "Firma", "3.0", "Copyright", "Titel" },
				new string[] { AppManager.ApplicationName, AppManager.ApplicationCompany, AppManager.ApplicationVersion, AppManager.Copyright, AppManager.MessageCaption });
			Assert.Equal(Environment.MachineName, AppManager.MachineName);

			// Every interface with a non-zero hardware address must appear in QualifiedMachineName
			// after a space; all-zero addresses must not appear.
			foreach (string l_Interface in Directory.GetDirectories("/sys/class/net"))
			{
				string l_Address = File.ReadAllText(Path.Combine(l_Interface, "address")).Trim().ToUpperInvariant();
				if (l_Address != "00:00:00:00:00:00")
					Assert.Contains(" " + l_Address, AppManager.QualifiedMachineName);
			}
			Assert.StartsWith(Environment.MachineName + " ", AppManager.QualifiedMachineName);
			Assert.DoesNotContain("00:00:00:00:00:00", AppManager.QualifiedMachineName);

			// A process of the executable's name: a copy of sleep under that name.
			string l_Executable = Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath);
			// A copy of sleep under the executable's name, made runnable by chmod, must raise
			// Instances by one while it runs; the 300 ms pause lets the process appear.
			string l_Program = Path.Combine(NewFolder(), l_Executable);
			File.Copy("/bin/sleep", l_Program);
			Process.Start("chmod", "+x \"" + l_Program + "\"").WaitForExit();
			int l_Before = AppManager.Instances;
			using (Process l_Running = Process.Start(l_Program, "30"))
			{
				try
				{
					Thread.Sleep(300);
					Assert.Equal(l_Before + 1, AppManager.Instances);
				}
				finally
				{
					// Killing in finally keeps the 30-second process from outliving a failed
					// assertion.
					l_Running.Kill();
				}
			}

			// With no application set, Application is null, and IsAlleLio is false for null,
			// AlleLio's own assembly and the core library.
			Assert.Null(AppManager.Application);
			Assert.False(AppManager.IsAlleLio(null));
			Assert.False(AppManager.IsAlleLio(typeof(AppManager).Assembly));
			Assert.False(AppManager.IsAlleLio(typeof(object).Assembly));

			// Exit on a thread of its own, so that its quit message meets no other test's dialog.
			int l_Exits = 0;
			AlleLio.Delegates.VoidEventHandler l_Handler = delegate { l_Exits++; };
			AppManager.ApplicationExit += l_Handler;
			Thread l_Exit = new Thread(AppManager.Exit);
			l_Exit.Start();
			l_Exit.Join();
			// The handler is removed so later Exit calls do not count; at least one call is
			// required, more are allowed.
			AppManager.ApplicationExit -= l_Handler;
			Assert.True(l_Exits >= 1);
		}

		[Fact]
		public void ProcessorLoadIsReportedForEveryProcessor()
		{
			// One entry per logical processor, each in 0 to 100; every name starts with the first,
			// and with two or more processors the first name plus "1" must exist, as in "P", "P1",
			// "P2".
			var l_Load = Processors.LoadPercentage();
			Assert.Equal(Environment.ProcessorCount, l_Load.Count);
			foreach (int l_Percent in l_Load.Values)
				Assert.InRange(l_Percent, 0, 100);
			string l_First = null;
			foreach (string l_Name in l_Load.Keys)
			{
				if (l_First == null)
					l_First = l_Name;
				else
					Assert.StartsWith(l_First, l_Name);
			}
			if (l_Load.Count > 1)
				Assert.True(l_Load.ContainsKey(l_First + "1"));
		}
	}
}

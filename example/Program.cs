using System;
using AlleLio;
using AlleLio.Base;
using AlleLio.Controls;

namespace AlleLioExample
{
	/// <summary>
	/// An application's use of AlleLio: its settings screen over the application's settings, kept in
	/// the main configuration file named on the command line. Übernehmen saves the file.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			AppManager.ApplicationName = "AlleLio Example";
			// A missing file gives an empty configuration bound to that name.
			AppManager.LoadMainConfig(args.Length > 0 ? args[0] : AppManager.MainConfigDefaultFilename);

			OptionsForm l_Options = new OptionsForm(new string[] { "Anwendung" },
				new IConfig[] { AppManager.Config });
			l_Options.ShowDialog();
		}
	}
}

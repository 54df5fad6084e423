/*
 * Drives the configuration screens and custom controls inside real shown forms. Each test builds a
 * store or config, hosts its view, reaches controls by name or text, and then clicks, types or
 * invokes handler methods the way input would. A modal dialog blocks the call that opens it, so
 * AnswerDialog arms a timer beforehand that answers the dialog from inside its loop. Some tests
 * change process-wide state, such as AppManager settings, the XiApplication section or a registry
 * tree, and undo it at their end. The classes after the tests give the view factory XML types to
 * find and give the control list a row template to clone.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using AlleLio.Base;
using AlleLio.Base.Controls;
using AlleLio.Controls;
using AlleLio.Data;
using AlleLio.Security;
using Microsoft.Win32;
using Xunit;

namespace AlleLio.Tests
{
	/// <summary>
	/// The screens under Xvfb, worked as a user would: a control is found by its name, a modal
	/// dialog is answered by a timer that finds it once it is open.
	/// </summary>
	public class ScreenTests
	{
		/// <summary>
		/// Docks the control to fill a 700 by 600 client area and pumps pending messages once, so
		/// handles and layout exist before any assertion runs. The caller disposes the returned
		/// form.
		/// </summary>
		private static Form Show(Control control)
		{
			Form l_Host = new Form();
			l_Host.ClientSize = new Size(700, 600);
			control.Dock = DockStyle.Fill;
			l_Host.Controls.Add(control);
			l_Host.Show();
			Application.DoEvents();
			return l_Host;
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches all descendants by Name and takes the first match. With no match the index
			// throws, and with a wrong type the cast throws; either fails the test at that point.
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Searches depth-first: a control is tested before its own children, and the first control
		/// matching both type and Text wins. Returns null when none matches.
		/// </summary>
		private static T FindByText<T>(Control parent, string text) where T : Control
		{
			foreach (Control l_Child in parent.Controls)
			{
				if (l_Child is T && l_Child.Text == text)
					return (T)l_Child;
				T l_Found = FindByText<T>(l_Child, text);
				if (l_Found != null)
					return l_Found;
			}
			return null;
		}

		/// <summary>
		/// Hands the next modal dialog to answer once it is open.
		/// </summary>
		private static void AnswerDialog(Action<Form> answer)
		{
			// A Windows Forms timer ticks on the UI thread, including inside the nested message
			// loop of ShowDialog. It must therefore be armed before the call that opens the
			// dialog, since that call blocks until the dialog closes. Until a modal form appears,
			// the timer keeps polling every 200 ms, and it stops before answering so that a dialog
			// opened by the answer is not taken as well.
			Timer l_Timer = new Timer();
			l_Timer.Interval = 200;
			l_Timer.Tick += delegate
			{
				foreach (Form l_Form in Application.OpenForms)
				{
					if (l_Form.Modal)
					{
						l_Timer.Stop();
						answer(l_Form);
						return;
					}
				}
			};
			l_Timer.Start();
		}

		/// <summary>
		/// Raises the event that a key press or a click raises.
		/// </summary>
		private static void Raise(Control control, string onEvent, EventArgs args)
		{
			// Looks up the non-public instance handler whose single parameter is exactly the
			// runtime type of args, such as OnKeyDown with KeyEventArgs, and invokes it as input
			// would.
			control.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { args.GetType() }, null)
				.Invoke(control, new object[] { args });
		}

		[Fact]
		public void ConfigStoreViewShowsAndEditsTheStore()
		{
			ConfigStore l_Store = new ConfigStore();
			l_Store.AddSubConfig("Step", new SimpleConfig());
			l_Store.AddSubConfig("Application", new AppManagerConfig());
			// A handler type that cannot be resolved is listed with an "!ERROR! " prefix, and a
			// not-found text takes the place of its assembly location.
			l_Store.OtherConfigs.Add("Lost", new OtherConfigSetting("Lost", "No.Such.Handler, Nowhere", null));
			ConfigStoreView l_View = (ConfigStoreView)l_Store.GetView();
			Form l_Host = Show(l_View);
			ListView l_List = Find<ListView>(l_View, "i_ModulListView");
			RichTextBox l_Help = Find<RichTextBox>(l_View, "i_HelpRichTextBox");

			// There are three rows: the two sub configs and the unresolved entry.
			Assert.Equal(3, l_List.Items.Count);
			ListViewItem l_Step = FindByText(l_List, "Step");
			// The columns after the name hold the config's type name and the location of its
			// assembly.
			Assert.Equal("SimpleConfig", l_Step.SubItems[1].Text);
			Assert.Equal(typeof(ConfigStore).Assembly.Location, l_Step.SubItems[2].Text);
			ListViewItem l_Lost = FindByText(l_List, "!ERROR! Lost");
			Assert.Equal("No.Such.Handler, Nowhere", l_Lost.SubItems[1].Text);
			Assert.Equal("!! nicht gefunden !!", l_Lost.SubItems[2].Text);

			// Selecting a section that has a view places that view in the center panel. A section
			// without a view shows the help text instead, and the earlier view leaves the panel.
			l_View.SelectSection("Application");
			Assert.Equal("Application", l_List.SelectedItems[0].Text);
			Assert.Single(Find<Panel>(l_View, "i_CenterPanel").Controls.OfType<AppManagerConfigView>());
			l_View.SelectSection("Step");
			Assert.True(l_Help.Visible);
			Assert.Contains("nicht visuell konfiguriert", l_Help.Text);
			Assert.Empty(Find<Panel>(l_View, "i_CenterPanel").Controls.OfType<AppManagerConfigView>());

			// The first context-menu item duplicates the selected section under a numbered name.
			// Step gives Step2, and duplicating Step2 gives Step3.
			ToolStripItem l_Duplicate = l_List.ContextMenuStrip.Items[0];
			l_Duplicate.PerformClick();
			Assert.IsType<SimpleConfig>(l_Store.GetConfig("Step2"));
			l_View.SelectSection("Step2");
			l_Duplicate.PerformClick();
			Assert.IsType<SimpleConfig>(l_Store.GetConfig("Step3"));
			Assert.NotNull(FindByText(l_List, "Step3"));

			// A click on the first column sorts ascending, and the "!" of the error row puts it
			// first; a second click reverses the order.
			Raise(l_List, "OnColumnClick", new ColumnClickEventArgs(0));
			Assert.Equal(new string[] { "!ERROR! Lost", "Application", "Step", "Step2", "Step3" }, Texts(l_List));
			Raise(l_List, "OnColumnClick", new ColumnClickEventArgs(0));
			Assert.Equal(new string[] { "Step3", "Step2", "Step", "Application", "!ERROR! Lost" }, Texts(l_List));

			Button l_Remove = Find<Button>(l_View, "i_RemoveModuleButton");
			l_View.SelectSection("Step2");
			// Removing deletes the section from both the store and the list; for the error row, it
			// empties OtherConfigs.
			l_Remove.PerformClick();
			Assert.Null(l_Store.GetConfig("Step2"));
			Assert.Null(FindByText(l_List, "Step2"));
			l_View.SelectSection("!ERROR! Lost");
			l_Remove.PerformClick();
			Assert.Empty(l_Store.OtherConfigs);
			Assert.Null(FindByText(l_List, "!ERROR! Lost"));

			// With the filter set to IViewable, a config whose type does not match gets the error
			// prefix too, while Application stays plain.
			l_View.TypeFilter = new Type[] { typeof(IViewable) };
			Assert.NotNull(FindByText(l_List, "!ERROR! Step"));
			Assert.NotNull(FindByText(l_List, "Application"));
			l_Host.Dispose();
		}

		/// <summary>
		/// Overload for list items; returns null when no item has the text.
		/// </summary>
		private static ListViewItem FindByText(ListView list, string text)
		{
			foreach (ListViewItem l_Item in list.Items)
			{
				if (l_Item.Text == text)
					return l_Item;
			}
			return null;
		}

		/// <summary>
		/// Returns the item texts in their current display order, which the sorting checks compare.
		/// </summary>
		private static string[] Texts(ListView list)
		{
			string[] l_Texts = new string[list.Items.Count];
			for (int i = 0; i < l_Texts.Length; i++)
				l_Texts[i] = list.Items[i].Text;
			return l_Texts;
		}

		[Fact]
		public void AddButtonAddsTheModulesOfAChosenLibrary()
		{
			string l_Library = typeof(ConfigStore).Assembly.Location;
			ConfigStore l_FromFile = new ConfigStore();
			ConfigStoreView l_View = new ConfigStoreView(l_FromFile);
			Form l_Host = Show(l_View);
			// Answers the file dialog by putting the library path into its empty combo box and
			// clicking Open.
			AnswerDialog(delegate(Form dialog)
			{
				foreach (Control l_Control in dialog.Controls)
				{
					if (l_Control is ComboBox && l_Control.Text == string.Empty)
						l_Control.Text = l_Library;
				}
				FindByText<Button>(dialog, "Open").PerformClick();
			});
			Find<Button>(l_View, "i_AddModuleButton").PerformClick();
			// Adding a library creates one section for each config type found in it, named after
			// that type.
			Assert.IsType<AppManagerConfig>(l_FromFile.GetConfig("AppManagerConfig"));
			Assert.IsType<ConfigStore>(l_FromFile.GetConfig("ConfigStore"));
			Assert.IsType<SimpleConfig>(l_FromFile.GetConfig("SimpleConfig"));
			Assert.IsType<XiDefaultConfig>(l_FromFile.GetConfig("XiDefaultConfig"));
			Assert.Equal(4, Find<ListView>(l_View, "i_ModulListView").Items.Count);
			l_Host.Dispose();

			// The false argument lets the delete pass when the key is absent, so any leftover tree
			// is cleared before the entries are written.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\AlleLioTests", false);
			// Three module entries follow: one naming this library, one whose assembly cannot be
			// loaded, and one with neither Name nor Description.
			using (RegistryKey l_Module = Registry.CurrentUser.CreateSubKey(@"Software\AlleLioTests\Modules\Library"))
			{
				l_Module.SetValue("Name", "AlleLio");
				l_Module.SetValue("Description", "Konfigurationen der Bibliothek");
				l_Module.SetValue("AssemblyName", typeof(ConfigStore).Assembly.FullName);
			}
			using (RegistryKey l_Module = Registry.CurrentUser.CreateSubKey(@"Software\AlleLioTests\Modules\Broken"))
			{
				l_Module.SetValue("Name", "Kaputt");
				l_Module.SetValue("Description", "fehlt");
				l_Module.SetValue("AssemblyName", "No.Such.Library");
			}
			using (RegistryKey l_Module = Registry.CurrentUser.CreateSubKey(@"Software\AlleLioTests\Modules\Incomplete"))
			{
				l_Module.SetValue("AssemblyName", "AlleLio");
			}

			ConfigStore l_FromRegistry = new ConfigStore();
			l_View = new ConfigStoreView(l_FromRegistry);
			l_View.TypeFilter = new Type[] { typeof(IViewable) };
			// In registry mode, the add button lists the module entries under this key instead of
			// opening a file dialog.
			l_View.SetRegistryMode(@"HKEY_CURRENT_USER\Software\AlleLioTests\Modules");
			l_Host = Show(l_View);
			// The rows as the dialog showed them: the five values, then the first two back colours.
			System.Collections.Generic.List<object[]> l_Rows = new System.Collections.Generic.List<object[]>();
			// Starts at -1, so a dialog that never ran fails the zero check.
			int l_SelectedOnTwoMatches = -1;
			AnswerDialog(delegate(Form dialog)
			{
				// A filter text that matches two rows selects neither, one that matches one row
				// selects it, and OK adds its modules.
				DataGridView l_Grid = Find<DataGridView>(dialog, "dataGridView1");
				TextBox l_Goto = Find<TextBox>(dialog, "txtGoto");
				l_Grid.ClearSelection();
				l_Goto.Text = "e";
				l_SelectedOnTwoMatches = l_Grid.SelectedRows.Count;
				l_Goto.Text = "Bibliothek";
				foreach (DataGridViewRow l_Row in l_Grid.Rows)
					l_Rows.Add(new object[] { l_Row.Cells[0].Value, l_Row.Cells[1].Value, l_Row.Cells[2].Value, l_Row.Cells[3].Value,
						l_Row.Cells[4].Value, l_Row.Cells[0].Style.BackColor, l_Row.Cells[1].Style.BackColor });
				Find<Button>(dialog, "i_OkayButton").PerformClick();
				// If OK did not close the dialog, closing it here lets the blocked button click
				// return.
				if (dialog.DialogResult == DialogResult.None)
					dialog.Close();
			});
			Find<Button>(l_View, "i_AddModuleButton").PerformClick();

			Assert.Equal(0, l_SelectedOnTwoMatches);
			// Only two rows appear, because the entry without Name and Description is not listed.
			Assert.Equal(2, l_Rows.Count);
			// The row order is not fixed, so the rows are told apart by name.
			object[] l_Listed = l_Rows[0][0] as string == "AlleLio" ? l_Rows[0] : l_Rows[1];
			object[] l_Broken = l_Listed == l_Rows[0] ? l_Rows[1] : l_Rows[0];
			Assert.Equal("Konfigurationen der Bibliothek", l_Listed[1]);
			Assert.Equal(typeof(ConfigStore).Assembly.FullName, l_Listed[2]);
			// The version column shows the loaded assembly's version and the status column shows
			// OK. The broken entry's status names the assembly it could not load.
			Assert.Equal(typeof(ConfigStore).Assembly.GetName().Version.ToString(), l_Listed[3]);
			Assert.Equal("OK", l_Listed[4]);
			Assert.Contains("No.Such.Library", (string)l_Broken[4]);
			// Only the description cell of the row matching the filter text is highlighted in
			// light yellow.
			Assert.Equal(Color.LightYellow, l_Listed[6]);
			Assert.NotEqual(Color.LightYellow, l_Listed[5]);
			Assert.NotEqual(Color.LightYellow, l_Broken[6]);

			// With the IViewable filter, only two of the four configs in the library are added.
			Assert.Equal(2, l_FromRegistry.SubConfigs.Count);
			Assert.IsType<AppManagerConfig>(l_FromRegistry.GetConfig("AppManagerConfig"));
			Assert.IsType<ConfigStore>(l_FromRegistry.GetConfig("ConfigStore"));
			l_Host.Dispose();
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\AlleLioTests", false);
		}

		[Fact]
		public void ApplicationSettingsScreenEditsTheApplicationConfig()
		{
			// The options test reads the saved application config back from the XiApplication
			// section; this test clears that section before and after its edits.
			AppManager.MainConfig.RemoveSubConfig("XiApplication");
			AppManagerConfig l_Config = AppManager.Config;
			AppManagerConfigView l_View = (AppManagerConfigView)l_Config.GetView();
			// The options dialog as the example opens it shows every field of the logger settings
			// inside the visible area of its group box.
			Form l_Host = new OptionsForm(new string[] { "Anwendung" }, new IConfig[] { l_Config });
			l_Host.Show();
			Application.DoEvents();
			GroupBox l_Protocol = Find<GroupBox>(l_View, "i_ProtocolGroupBox");
			// The visible area is the group box's client rectangle in screen coordinates, clipped
			// by the client rectangle of each ancestor. A field cut off by any parent therefore
			// fails, and the field's name becomes the failure message.
			Rectangle l_Visible = l_Protocol.RectangleToScreen(l_Protocol.ClientRectangle);
			for (Control l_Parent = l_Protocol.Parent; l_Parent != null; l_Parent = l_Parent.Parent)
				l_Visible.Intersect(l_Parent.RectangleToScreen(l_Parent.ClientRectangle));
			foreach (Control l_Box in Find<EventLoggerConfigView>(l_View, "i_EventLoggerConfigView").Controls)
				foreach (Control l_Field in l_Box.Controls)
					Assert.True(l_Visible.Contains(l_Field.RectangleToScreen(l_Field.ClientRectangle)), l_Field.Name);
			RadioButton l_UseDatabase = Find<RadioButton>(l_View, "i_UseDbRadioButton");
			RadioButton l_UseFolder = Find<RadioButton>(l_View, "i_UseWorkingDirectoryRadioButton");
			DbConfigView l_Database = Find<DbConfigView>(l_View, "i_DbConfigView");
			TextBox l_Folder = Find<TextBox>(l_View, "i_WorkingFolderTextBox");
			TextBox l_ConnectionString = Find<TextBox>(l_Database, "i_DatabaseConnectionStringTextBox");

			// Folder mode is the default. Checking the database option enables the database view
			// and disables the folder box.
			Assert.True(l_UseFolder.Checked);
			Assert.False(l_Database.Enabled);
			l_UseDatabase.Checked = true;
			Assert.True(l_Database.Enabled);
			Assert.False(l_Folder.Enabled);

			string l_Odbc = Environment.GetEnvironmentVariable("ALLELIO_TEST_ODBC");
			Find<RadioButton>(l_Database, "i_OdbcRadioButton").Checked = true;
			l_ConnectionString.Text = l_Odbc;
			// Pressing Enter in the connection string box applies the text and the chosen
			// connection type to the config.
			Raise(l_ConnectionString, "OnKeyDown", new KeyEventArgs(Keys.Enter));
			Assert.Equal(l_Odbc, l_Config.ConnectionString);
			Assert.Equal(ConnectionType.Odbc, l_Config.ConnectionType);

			// A config with a working folder shown after the database one keeps its folder.
			AppManagerConfig l_Other = new AppManagerConfig();
			l_Other.WorkingDirectory = "/srv/other";
			l_View.Init(l_Other);
			// Init switches the radio buttons back to folder mode, although database mode was
			// chosen for the previous config.
			Assert.True(l_UseFolder.Checked);
			Assert.Equal("/srv/other", l_Other.WorkingDirectory);
			Assert.Equal("/srv/other", l_Folder.Text);
			l_View.Init(l_Config);

			bool l_Shown = false;
			// A driver that does not exist raises a message box, which is answered by closing it,
			// and the config keeps its last working string.
			AnswerDialog(delegate(Form message) { l_Shown = true; message.Close(); });
			l_ConnectionString.Text = "Driver={No Such Driver};";
			Raise(l_ConnectionString, "OnKeyDown", new KeyEventArgs(Keys.Enter));
			Assert.True(l_Shown);
			Assert.Equal(l_Odbc, l_Config.ConnectionString);
			// Escape puts the stored connection string back into the box.
			Raise(l_ConnectionString, "OnKeyDown", new KeyEventArgs(Keys.Escape));
			Assert.Equal(l_Odbc, l_ConnectionString.Text);

			// A connection that cannot even be created leaves no wait cursor behind.
			Find<RadioButton>(l_Database, "i_OracleRadioButton").Checked = true;
			AnswerDialog(delegate(Form message) { message.Close(); });
			Raise(l_ConnectionString, "OnKeyDown", new KeyEventArgs(Keys.Enter));
			Assert.NotEqual(Cursors.WaitCursor, l_Database.Cursor);
			Find<RadioButton>(l_Database, "i_OdbcRadioButton").Checked = true;

			Find<TextBox>(l_View, "i_PasswordTextBox").Text = "geheim";
			Find<TextBox>(l_View, "i_FromTextBox").Text = "app@example.com";
			// UpdateData copies the fields into the logger settings and encodes the password. The
			// stored value therefore differs from the typed one but decodes back to it.
			l_View.UpdateData();
			Assert.Equal("app@example.com", l_Config.EventLoggerConfig.FromAddress);
			Assert.NotEqual("geheim", l_Config.EventLoggerConfig.Password);
			Assert.Equal("geheim", SimpleTripleDes.Decode(l_Config.EventLoggerConfig.Password));

			l_UseFolder.Checked = true;
			l_Folder.Text = "/srv/allelio";
			l_View.UpdateData();
			// Switching to folder mode clears the connection info and stores the folder.
			Assert.Null(l_Config.ConnectionInfo);
			Assert.Equal("/srv/allelio", l_Config.WorkingDirectory);
			l_Host.Dispose();
			AppManager.MainConfig.RemoveSubConfig("XiApplication");
		}

		[Fact]
		public void OptionsDialogShowsViewableConfigsAndSavesTheMainConfig()
		{
			// A fresh GUID folder under the temp path keeps the saved file apart from other runs.
			string l_File = Path.Combine(Path.GetTempPath(), "AlleLioTests", Guid.NewGuid().ToString("N"), "main.config");
			AppManager.LoadMainConfig(l_File);
			AppManagerConfig l_Application = AppManager.Config;
			ConfigStore l_Modules = new ConfigStore();
			l_Modules.ConfigurationData.SetValue("ConfigName", "Module");
			// A null title lets a config name its own tab, and the ConfigStore takes its name from
			// ConfigName. The SimpleConfig gets no tab, which leaves two.
			OptionsForm l_Options = new OptionsForm(new string[] { "Anwendung", null, null },
				new IConfig[] { l_Application, new SimpleConfig(), l_Modules });
			l_Options.Show();

			TabControl l_Tabs = Find<TabControl>(l_Options, "i_MainTabControl");
			Assert.Equal(2, l_Tabs.TabPages.Count);
			Assert.Equal("Anwendung", l_Tabs.TabPages[0].Text);
			Assert.Equal("Module", l_Tabs.TabPages[1].Text);

			Find<TextBox>(l_Options, "i_WorkingFolderTextBox").Text = "/srv/options";
			// OK applies the edits to the config and writes the main config to its file, which a
			// new ConfigStore then reads back.
			Find<Button>(l_Options, "i_OkayButton").PerformClick();
			Assert.Equal("/srv/options", l_Application.WorkingDirectory);
			AppManagerConfig l_Saved = (AppManagerConfig)new ConfigStore(l_File).GetConfig("XiApplication");
			Assert.Equal("/srv/options", l_Saved.WorkingDirectory);
			l_Options.Dispose();
			AppManager.MainConfig.RemoveSubConfig("XiApplication");
		}

		[Fact]
		public void AboutBoxAndHostFormShowTheirContent()
		{
			// The about box shows these static values in its labels.
			AppManager.ApplicationName = "Beispiel";
			AppManager.ApplicationVersion = "2.1";
			AppManager.Copyright = "Copyright Beispiel";
			using (VersionForm l_About = new VersionForm())
			{
				Assert.Equal("Beispiel", Find<Label>(l_About, "i_ApplicationNameLabel").Text);
				Assert.Equal("2.1", Find<Label>(l_About, "i_ApplicationVersionLabel").Text);
				Assert.Equal("Copyright Beispiel", Find<Label>(l_About, "i_CopyrightLabel").Text);
			}

			using (SimpleForm l_Host = new SimpleForm())
			{
				Panel l_First = new Panel();
				l_First.Size = new Size(321, 123);
				// Setting MainControl sizes the client area to the control and replaces the
				// control set before, so only the second control remains.
				l_Host.MainControl = l_First;
				Assert.Equal(new Size(321, 123), l_Host.ClientSize);
				Label l_Second = new Label();
				l_Second.Size = new Size(200, 50);
				l_Host.MainControl = l_Second;
				Assert.Equal(new Size(200, 50), l_Host.ClientSize);
				Assert.False(l_Host.Controls.Contains(l_First));
				Assert.Same(l_Second, l_Host.Controls[0]);
			}
		}

		[Fact]
		public void XmlViewsAreFoundByTheirXmlType()
		{
			// Registers this assembly's views, keyed by the namespace and name of their XmlType.
			ViewFactory.AddAssembliesViews(typeof(NoteView).Assembly);
			XmlDocument l_Document = new XmlDocument();
			l_Document.LoadXml("<root><Note xmlns=\"urn:allelio-tests\">Hallo</Note><Other>raw</Other></root>");
			XmlElement l_Note = (XmlElement)l_Document.DocumentElement.FirstChild;
			XmlElement l_Other = (XmlElement)l_Document.DocumentElement.LastChild;

			// An element in urn:allelio-tests named Note gets a NoteView holding that element. An
			// element with no registered view gets a NotFoundView.
			NoteView l_NoteView = Assert.IsType<NoteView>(ViewFactory.CreateDefaultView(l_Note));
			Assert.Same(l_Note, l_NoteView.Viewable);
			Assert.IsType<NotFoundView>(ViewFactory.CreateDefaultView(l_Other));
			// Keys have the form namespace#name, and the ViewName attribute supplies the name. A
			// view without that attribute has an empty name, and an unknown key gives null rather
			// than an empty list.
			ViewInfo l_Info = Assert.Single(ViewFactory.GetViewInfos("urn:allelio-tests#Note"));
			Assert.Equal(typeof(NoteView), l_Info.ViewType);
			Assert.Equal("Notizansicht", l_Info.Name);
			Assert.Equal(string.Empty, Assert.Single(ViewFactory.GetViewInfos("urn:allelio-tests#Plain")).Name);
			Assert.Null(ViewFactory.GetViewInfos("urn:nothing#Else"));

			XmlView l_View = new XmlView();
			// Setting Data places the found view as the only child. For an element without a view,
			// the XmlView shows the element's outer XML in a RichTextBox.
			l_View.Data = l_Note;
			Assert.IsType<NoteView>(Assert.Single(l_View.Controls.Cast<Control>()));
			l_View.Viewable = l_Other;
			Assert.Equal("<Other>raw</Other>", Assert.IsType<RichTextBox>(l_View.Controls[0]).Text);
		}

		[Fact]
		public void ControlListsStackClonesAndCloseGaps()
		{
			AddControlList l_Adder = new AddControlList();
			Row l_Template = new Row();
			l_Adder.AddControl = l_Template;
			ControlList l_List = Find<ControlList>(l_Adder, "i_ControlList");

			// Each Add on the template adds a clone, not the template itself, stacked at 1 + 21 *
			// i. Rows are 20 high with one pixel between them, which gives tops of 1, 22 and 43.
			l_Template.Add();
			l_Template.Add();
			l_Template.Add();
			Control[] l_Rows = l_List.GetControls();
			Assert.Equal(3, l_Rows.Length);
			Assert.DoesNotContain(l_Template, l_Rows);
			Assert.Equal(new int[] { 1, 22, 43 }, new int[] { l_Rows[0].Top, l_Rows[1].Top, l_Rows[2].Top });

			((Row)l_Rows[0]).Remove();
			Assert.Equal(new Control[] { l_Rows[1], l_Rows[2] }, l_List.GetControls());
			Assert.Equal(1, l_Rows[1].Top);
			Assert.Equal(22, l_Rows[2].Top);

			// Once the template is detached, its Add reaches no list, so the count stays at two.
			l_Adder.AddControl = null;
			l_Template.Add();
			Assert.Equal(2, l_List.GetControls().Length);
		}

		[Fact]
		public void RowsAreColouredAndItemsCarryTheirObjects()
		{
			DataTable l_Table = new DataTable("Rows");
			l_Table.Columns.Add("Text");
			l_Table.Columns.Add("Colour", typeof(short));
			l_Table.Rows.Add("red", (short)0);
			l_Table.Rows.Add("green", (short)1);
			l_Table.Rows.Add("none", (short)5);
			XiDataGridTextBoxColumn l_Column = new XiDataGridTextBoxColumn();
			l_Column.MappingName = "Text";
			l_Column.Width = 100;
			// The Colour column holds an index into the colours: 0 gives red, 1 gives lime, and 5,
			// beyond the two colours given, gives the white default.
			l_Column.Init(new Color[] { Color.Red, Color.Lime }, "Colour");
			DataGridTableStyle l_Style = new DataGridTableStyle();
			l_Style.MappingName = "Rows";
			l_Style.GridColumnStyles.Add(l_Column);
			DataGrid l_Grid = new DataGrid();
			l_Grid.TableStyles.Add(l_Style);
			l_Grid.DataSource = l_Table;
			Form l_Host = Show(l_Grid);

			Bitmap l_Picture = new Bitmap(l_Grid.Width, l_Grid.Height);
			l_Grid.DrawToBitmap(l_Picture, new Rectangle(Point.Empty, l_Grid.Size));
			Color[] l_Expected = { Color.Red, Color.Lime, Color.White };
			for (int i = 0; i < l_Expected.Length; i++)
			{
				Rectangle l_Cell = l_Grid.GetCellBounds(i, 0);
				// The pixel is read three pixels in from the cell's right edge at half height,
				// clear of the short cell text.
				Assert.Equal(l_Expected[i].ToArgb(), l_Picture.GetPixel(l_Cell.Right - 3, l_Cell.Top + l_Cell.Height / 2).ToArgb());
			}
			l_Host.Dispose();

			Uri l_Data = new Uri("http://example.com/a");
			ListView l_List = new ListView();
			// The item's text is the object's ToString, here the Uri's, and the object itself is
			// kept as DataObject.
			l_List.Items.Add(new ObjectListViewItem(l_Data));
			Assert.Same(l_Data, ((ObjectListViewItem)l_List.Items[0]).DataObject);
			Assert.Equal("http://example.com/a", l_List.Items[0].Text);
			TreeView l_Tree = new TreeView();
			// The tree node keeps its given text and holds the object as Attachment.
			l_Tree.Nodes.Add(new ObjectTreeNode("Knoten", l_Data));
			Assert.Same(l_Data, ((ObjectTreeNode)l_Tree.Nodes[0]).Attachment);
			Assert.Equal("Knoten", l_Tree.Nodes[0].Text);
		}
	}

	/// <summary>
	/// A view for the XML type urn:allelio-tests#Note.
	/// </summary>
	[XmlType("Note", Namespace = "urn:allelio-tests")]
	[ViewName("Notizansicht")]
	public class NoteView : UserControl, IXmlView
	{
		public XmlElement Data { get; set; }

		public object Viewable
		{
			get { return Data; }
			// The as cast means that any value other than an element sets Data to null.
			set { Data = value as XmlElement; }
		}

		/// <summary>
		/// Both update methods are empty, since the view has no controls to keep in step with the
		/// data.
		/// </summary>
		public void UpdateData()
		{
		}

		public void UpdateView()
		{
		}
	}

	/// <summary>
	/// A view for the XML type urn:allelio-tests#Plain, without a view name.
	/// </summary>
	[XmlType("Plain", Namespace = "urn:allelio-tests")]
	public class PlainView : NoteView
	{
	}

	/// <summary>
	/// A row of a control list: the template adds its clones, a clone removes itself.
	/// </summary>
	public class Row : Panel, IAddable, IRemovable, ICloneable
	{
		public event AddMeDelegate AddMe;
		public event RemoveMeDelegate RemoveMe;

		public Row()
		{
			// A height of twenty pixels, plus the one-pixel gap, gives the 21-pixel pitch the
			// control list test expects.
			Height = 20;
		}

		public void Add()
		{
			// Without a subscriber, Add does nothing.
			if (AddMe != null)
				AddMe(this);
		}

		public void Remove()
		{
			if (RemoveMe != null)
				RemoveMe(this);
		}

		public object Clone()
		{
			// A clone is a fresh row; none of the template's state is copied.
			return new Row();
		}
	}
}

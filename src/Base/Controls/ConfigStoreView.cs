/*
 * Shows the sub-configurations of a ConfigStore as rows in a list view and lets the user add
 * modules from a library file or a registry-backed selection dialog, remove them or duplicate
 * them. Selecting a row places that entry's own editor view, obtained through IViewable.GetView,
 * in the lower panel, or shows a help text instead. Init attaches to the store's ContentChanged
 * event, and UpdateView rebuilds the whole list. Two UpdateControllers guard against re-entry. The
 * first makes the selection handler skip its work while the list is being rebuilt. The second
 * stops store-change notifications from rebuilding the list while this control is itself writing
 * to the store.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using System.Management;
using AlleLio.Base;
using Microsoft.Win32;
using System.IO; 
using System.Collections;

namespace AlleLio.Base.Controls
{
	/// <summary>
	/// Anzeigen, verändern und hinzufügen von ConfigStoreViews
	/// </summary>
	[ViewName("Konfigurationsordner - Ansicht")]	    
	public class ConfigStoreView : System.Windows.Forms.UserControl, IConfigurable, IView
	{
		#region Komponenten und Felder
		private System.Windows.Forms.Panel i_UpperPanel;
		private System.Windows.Forms.Label i_ModuleCategoryLabel;
		private System.Windows.Forms.Splitter i_UpperSplitter;
		private System.Windows.Forms.Panel i_CenterPanel;
		private System.Windows.Forms.RichTextBox i_HelpRichTextBox;
				
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ColumnHeader i_NameColumnHeader;
		private System.Windows.Forms.ColumnHeader i_LibraryColumnHeader;
		private System.Windows.Forms.ListView i_ModulListView;

		/// <summary>
		/// The editor currently docked in the center panel, or null. It is cast to Control when it
		/// is removed, so only an IView that is also a Control can be shown.
		/// </summary>
		private IView i_CurrentSubConfigView;
		private System.Windows.Forms.Button i_RemoveModuleButton;
		private System.Windows.Forms.Button i_AddModuleButton;
		private System.Windows.Forms.OpenFileDialog i_OpenLibraryDialog;
		private System.Windows.Forms.ColumnHeader i_IdColumnHeader;
		private System.Windows.Forms.ContextMenuStrip i_ListViewContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem i_DuplicateToolStripMenuItem;

		// der angezeigte Konfigurationsordner
		private ConfigStore i_Config;

		/// <summary>
		/// While this is Updating, i_ModulListView_SelectedIndexChanged only refreshes the remove
		/// button. UpdateView holds it, so clearing and refilling the list does not rebuild a sub
		/// view for every selection change.
		/// </summary>
		private UpdateController i_UpdateController = new UpdateController();

		// Controller für die Daten-Updates
		private UpdateController i_DataUpdateController = new UpdateController();
		#endregion

		#region Konstruktoren
		/// <summary>
		/// The delegate is created once, so Init detaches the same handler instance it attached
		/// earlier.
		/// </summary>
		public ConfigStoreView() 
		{
			InitializeComponent();

			// Die Delegaten initialisieren
			i_ConfigChangedDelegate = new ConfigChanged(i_Config_ContentChanged);
		}

		/// <summary>
		/// Chaining to this() runs InitializeComponent and creates the delegate before Init, which
		/// needs both the list view and the delegate.
		/// </summary>
		public ConfigStoreView(ConfigStore config) : this()
		{
			Init(config);
		}
		#endregion

		#region Destruktoren
		/// <summary>
		/// Benutzte Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Initialisierung des Designer-Untersttzung. Der Inhalt der Methode darf
		/// nicht mit dem Code-Editor verndert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.i_UpperPanel = new System.Windows.Forms.Panel();
			this.i_RemoveModuleButton = new System.Windows.Forms.Button();
			this.i_AddModuleButton = new System.Windows.Forms.Button();
			this.i_ModulListView = new System.Windows.Forms.ListView();
			this.i_IdColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.i_NameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.i_LibraryColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.i_ListViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.i_DuplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.i_ModuleCategoryLabel = new System.Windows.Forms.Label();
			this.i_UpperSplitter = new System.Windows.Forms.Splitter();
			this.i_CenterPanel = new System.Windows.Forms.Panel();
			this.i_HelpRichTextBox = new System.Windows.Forms.RichTextBox();
			this.i_OpenLibraryDialog = new System.Windows.Forms.OpenFileDialog();
			this.i_UpperPanel.SuspendLayout();
			this.i_ListViewContextMenuStrip.SuspendLayout();
			this.i_CenterPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// i_UpperPanel
			// 
			this.i_UpperPanel.Controls.Add(this.i_RemoveModuleButton);
			this.i_UpperPanel.Controls.Add(this.i_AddModuleButton);
			this.i_UpperPanel.Controls.Add(this.i_ModulListView);
			this.i_UpperPanel.Controls.Add(this.i_ModuleCategoryLabel);
			this.i_UpperPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.i_UpperPanel.Location = new System.Drawing.Point(0, 0);
			this.i_UpperPanel.Name = "i_UpperPanel";
			this.i_UpperPanel.Size = new System.Drawing.Size(456, 128);
			this.i_UpperPanel.TabIndex = 3;
			// 
			// i_RemoveModuleButton
			// 
			this.i_RemoveModuleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.i_RemoveModuleButton.Enabled = false;
			this.i_RemoveModuleButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_RemoveModuleButton.Location = new System.Drawing.Point(376, 4);
			this.i_RemoveModuleButton.Name = "i_RemoveModuleButton";
			this.i_RemoveModuleButton.Size = new System.Drawing.Size(75, 23);
			this.i_RemoveModuleButton.TabIndex = 3;
			this.i_RemoveModuleButton.Text = "Entfernen";
			this.i_RemoveModuleButton.Click += new System.EventHandler(this.i_RemoveModuleButton_Click);
			// 
			// i_AddModuleButton
			// 
			this.i_AddModuleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.i_AddModuleButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_AddModuleButton.Location = new System.Drawing.Point(300, 4);
			this.i_AddModuleButton.Name = "i_AddModuleButton";
			this.i_AddModuleButton.Size = new System.Drawing.Size(75, 23);
			this.i_AddModuleButton.TabIndex = 2;
			this.i_AddModuleButton.Text = "Hinzufügen";
			this.i_AddModuleButton.Click += new System.EventHandler(this.i_AddModuleButton_Click);
			// 
			// i_ModulListView
			// 
			this.i_ModulListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.i_ModulListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.i_IdColumnHeader,
																							   this.i_NameColumnHeader,
																							   this.i_LibraryColumnHeader});
			this.i_ModulListView.ContextMenuStrip = this.i_ListViewContextMenuStrip;
			this.i_ModulListView.FullRowSelect = true;
			this.i_ModulListView.HideSelection = false;
			this.i_ModulListView.Location = new System.Drawing.Point(5, 25);
			this.i_ModulListView.MultiSelect = false;
			this.i_ModulListView.Name = "i_ModulListView";
			this.i_ModulListView.Size = new System.Drawing.Size(448, 100);
			this.i_ModulListView.TabIndex = 0;
			this.i_ModulListView.UseCompatibleStateImageBehavior = false;
			this.i_ModulListView.View = System.Windows.Forms.View.Details;
			this.i_ModulListView.SelectedIndexChanged += new System.EventHandler(this.i_ModulListView_SelectedIndexChanged);
			this.i_ModulListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.i_ModulListView_ColumnClick);
			// 
			// i_IdColumnHeader
			// 
			this.i_IdColumnHeader.Text = "ID";
			this.i_IdColumnHeader.Width = 80;
			// 
			// i_NameColumnHeader
			// 
			this.i_NameColumnHeader.Text = "Modulbeschreibung";
			this.i_NameColumnHeader.Width = 250;
			// 
			// i_LibraryColumnHeader
			// 
			this.i_LibraryColumnHeader.Text = "Modulbibliothek";
			this.i_LibraryColumnHeader.Width = 650;
			// 
			// i_ListViewContextMenuStrip
			// 
			this.i_ListViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																									   this.i_DuplicateToolStripMenuItem});
			this.i_ListViewContextMenuStrip.Name = "i_ListViewContextMenuStrip";
			this.i_ListViewContextMenuStrip.Size = new System.Drawing.Size(437, 26);
			// 
			// i_DuplicateToolStripMenuItem
			// 
			this.i_DuplicateToolStripMenuItem.Name = "i_DuplicateToolStripMenuItem";
			this.i_DuplicateToolStripMenuItem.Size = new System.Drawing.Size(436, 22);
			this.i_DuplicateToolStripMenuItem.Text = "Diesen Arbeitsschritt mit einer zusätzlichen Konfiguration verwenden";
			this.i_DuplicateToolStripMenuItem.Click += new System.EventHandler(this.i_DuplicateToolStripMenuItem_Click);
			// 
			// i_ModuleCategoryLabel
			// 
			this.i_ModuleCategoryLabel.Location = new System.Drawing.Point(8, 8);
			this.i_ModuleCategoryLabel.Name = "i_ModuleCategoryLabel";
			this.i_ModuleCategoryLabel.Size = new System.Drawing.Size(288, 16);
			this.i_ModuleCategoryLabel.TabIndex = 1;
			this.i_ModuleCategoryLabel.Text = "Verfügbare Module";
			// 
			// i_UpperSplitter
			// 
			this.i_UpperSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.i_UpperSplitter.Location = new System.Drawing.Point(0, 128);
			this.i_UpperSplitter.Name = "i_UpperSplitter";
			this.i_UpperSplitter.Size = new System.Drawing.Size(456, 6);
			this.i_UpperSplitter.TabIndex = 4;
			this.i_UpperSplitter.TabStop = false;
			// 
			// i_CenterPanel
			// 
			this.i_CenterPanel.Controls.Add(this.i_HelpRichTextBox);
			this.i_CenterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.i_CenterPanel.Location = new System.Drawing.Point(0, 134);
			this.i_CenterPanel.Name = "i_CenterPanel";
			this.i_CenterPanel.Size = new System.Drawing.Size(456, 274);
			this.i_CenterPanel.TabIndex = 5;
			// 
			// i_HelpRichTextBox
			// 
			this.i_HelpRichTextBox.BackColor = System.Drawing.SystemColors.Info;
			this.i_HelpRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.i_HelpRichTextBox.Cursor = System.Windows.Forms.Cursors.No;
			this.i_HelpRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.i_HelpRichTextBox.Location = new System.Drawing.Point(0, 0);
			this.i_HelpRichTextBox.Name = "i_HelpRichTextBox";
			this.i_HelpRichTextBox.ReadOnly = true;
			this.i_HelpRichTextBox.Size = new System.Drawing.Size(456, 274);
			this.i_HelpRichTextBox.TabIndex = 0;
			this.i_HelpRichTextBox.Text = "Wählen Sie im oberen Bereich ein verfügbares Modul, um es dann im unteren Bereich" +
				" zu konfigurieren.";
			// 
			// i_OpenLibraryDialog
			// 
			this.i_OpenLibraryDialog.DefaultExt = "*.dll";
			this.i_OpenLibraryDialog.Filter = "Modulbibliothek (*.dll)|*.dll";
			this.i_OpenLibraryDialog.Title = "Modulbibliothek wählen";
			// 
			// ConfigStoreView
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.i_CenterPanel);
			this.Controls.Add(this.i_UpperSplitter);
			this.Controls.Add(this.i_UpperPanel);
			this.Name = "ConfigStoreView";
			this.Size = new System.Drawing.Size(456, 408);
			this.i_UpperPanel.ResumeLayout(false);
			this.i_ListViewContextMenuStrip.ResumeLayout(false);
			this.i_CenterPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region IConfigurable-Interface 
		/// <summary>
		/// Detaches from the previous store and ignores any failure while doing so, then replaces
		/// the store. Anything that is not a ConfigStore, including null, becomes an empty new
		/// ConfigStore, so i_Config is never null after Init. Finally it subscribes and rebuilds
		/// the list.
		/// </summary>
		public void Init( IConfig config )
		{
			// den Delegaten ausklinken
			try
			{
				if( i_Config != null )
					i_Config.ContentChanged -= i_ConfigChangedDelegate;
			}
			catch{}

			// ist config keine ConfigStore, dann wird sie verworfen
			// also ist i_Config auch im Fehlerfall != null
			i_Config = config as ConfigStore;
			if (i_Config == null)
				i_Config = new ConfigStore();

			// Ansicht aktualisieren
			i_Config.ContentChanged += i_ConfigChangedDelegate;

			UpdateView();
		}

		public IConfig Config
		{
			get { return i_Config; }
		}

		/// <summary>
		/// False only before the first Init, because Init always leaves i_Config set.
		/// </summary>
		public bool Initialized
		{
			get { return (i_Config != null); }
		}

		/// <summary>
		/// Datenänderungen speichern
		/// </summary>
		public void UpdateData()
		{
			// Holds the data controller while the sub view writes into the store. Otherwise
			// ContentChanged would call UpdateView, which disposes that same sub view in the
			// middle of the write. Exceptions are swallowed.
			try {
				i_DataUpdateController.BeginUpdate();
                // alles andere übernimmt der Konfigurationsordner selbst
				if (i_CurrentSubConfigView != null)
					i_CurrentSubConfigView.UpdateData();
			}
			catch{}
			finally {i_DataUpdateController.EndUpdate();}
		}
		#endregion

		#region implement TypeFilter
		// Without a filter set by the caller every config is admitted.
		private System.Type[] i_TypeFilter = new System.Type[] { typeof(IConfig) };

		/// <summary>
		/// Filter für die zulässigen Konfigurationstypen des enthaltenen ConfigStores
		/// </summary>
		public System.Type[] TypeFilter
		{
			get { return i_TypeFilter; }
			// Rebuilds at once, so entries that no longer match the filter show up as !ERROR!
			// rows. The filter is also passed to AddNewSubConfigs.
			set 
			{
				i_TypeFilter = value;
				UpdateView();
			}
		}
		#endregion

		#region implement ViewMode
		/// <summary>
		/// The prefix and its backslash are cut off before the path is opened. For example,
		/// "HKEY_LOCAL_MACHINE\Software\X" loses 18 characters plus the backslash (19) and becomes
		/// "Software\X"; "HKEY_CURRENT_USER" is 17 characters plus the backslash (18). A key that
		/// is missing is created. A null argument throws at StartsWith.
		/// </summary>
		public void SetRegistryMode(string registryKey)
		{
			if (registryKey.StartsWith("HKEY_LOCAL_MACHINE"))
			{
				i_ModuleLibraryKey = Registry.LocalMachine.OpenSubKey(registryKey.Substring(19));
				if (i_ModuleLibraryKey == null)
					i_ModuleLibraryKey = Registry.LocalMachine.CreateSubKey(registryKey.Substring(19));
			}
			else if (registryKey.StartsWith("HKEY_CURRENT_USER"))
			{
				i_ModuleLibraryKey = Registry.CurrentUser.OpenSubKey(registryKey.Substring(18));
				if (i_ModuleLibraryKey == null)
					i_ModuleLibraryKey = Registry.CurrentUser.CreateSubKey(registryKey.Substring(18));
			}
			else
				throw new System.ApplicationException("registryKey has to start with HKEY_LOCAL_MACHINE\\ or HKEY_CURRENT_USER\\");

			if (i_ModuleLibraryKey == null)
				throw new System.ApplicationException("Registry key not found");

			// Once this is set, the add button uses the registry selection dialog instead of the
			// file dialog.
			i_Mode = ConfigStoreViewMode.RegistryMode;
		}
		#endregion

		#region IView Implementierung

		/// <summary>
		/// Wenn man hier dem Control einen IConfig-Store zuweist, wird es angezeigt.
		/// Das ist wichtig, damit man diese Komponente mit einem TabularView verbinden kann.
		/// </summary>
		public object Viewable 
		{
			get {return this.Config;}
			// A value that is not an IConfig arrives as null, so Init substitutes an empty store.
			set {Init(value as IConfig);}
		}

		#endregion

		// ##########################################################

		#region ConfigStoreView Implementierung
		/// <summary>
		/// Aktualisiert alles
		/// </summary>
		public void UpdateView()
		{
			// Flushes and disposes the current sub view first, then clears and refills the list.
			// An exception is rethrown after the controller is released.
			try {
				i_UpdateController.BeginUpdate();
				RemoveCurrentSubConfigView();

				// Listen anzeigen
				i_ModulListView.Items.Clear();
				if (i_Config != null)
				{
					// zuerst alle ersten Ebenen
					foreach (ConfigSetting configEl in i_Config.SubConfigs.Values)
					{
						if (configEl != null)
						{
							// An entry whose Config fails the filter is shown as a placeholder
							// ConfigSetting that keeps only the handler type. For example,
							// "Reader" becomes "!ERROR! Reader".
							if (InTypes(configEl.Config))
								i_ModulListView.Items.Add(new ConfigSettingListViewItem(configEl));
							else
							{
								// Objekt enthält einen nicht zulässigen Typ - setzte es wieder 
								//davor
								ConfigSetting erroneous  = new ConfigSetting();
								erroneous.SectionName = "!ERROR! " + configEl.SectionName;
								erroneous.SectionHandlerType = configEl.SectionHandlerType;
								i_ModulListView.Items.Add(new ConfigSettingListViewItem(erroneous));
							}
						}
					}

					// Every entry in OtherConfigs is listed as an error row, whatever the filter.
					// Its handler type is taken from the OtherConfigSetting value.
					foreach (string key in i_Config.OtherConfigs.Keys)
					{
						ConfigSetting erroneous  = new ConfigSetting();
						erroneous.SectionName = "!ERROR! " + key;
                        OtherConfigSetting setting = i_Config.OtherConfigs[key] as OtherConfigSetting;
                        if (erroneous != null)
                        erroneous.SectionHandlerType = setting.SectionHandlerType;
						i_ModulListView.Items.Add(new ConfigSettingListViewItem(erroneous));
					}
				}
			}
			catch {throw;}
			finally{i_UpdateController.EndUpdate();}
		}
        
		/// <summary>
		/// Returns true on the first filter type that toCheck is an instance of. IsInstanceOfType
		/// returns false for null, so a null Config never passes. An empty filter admits nothing.
		/// </summary>
		private bool InTypes(object toCheck)
		{
			for (int i = 0; i < i_TypeFilter.Length; i++)
				if (i_TypeFilter[i].IsInstanceOfType(toCheck))
					return true;

			// nichts gefunden
			return false;
		}

		/// <summary>
		/// Eine aktuelle Konfigurationsoberfläche wird entfernt vor dem Verlassen und Löschen anderer
		/// </summary>
		private void RemoveCurrentSubConfigView()
		{
			// Alte ConfigView vor Löschen aktualisieren
			if (i_CurrentSubConfigView != null)
			{
				// Pending input is written into the store before the view goes away; otherwise
				// edits not yet saved would be lost.
				i_CurrentSubConfigView.UpdateData();
				
				// Aktuelle Konfigurationsoberflche entfernen
				((System.Windows.Forms.Control) i_CurrentSubConfigView).Dispose();
				i_CenterPanel.Controls.Remove((System.Windows.Forms.Control)i_CurrentSubConfigView);
				i_CurrentSubConfigView = null;
			}
		}

		/// <summary>
		/// Wenn in der ListView ein neues Item ausgewählt wird, dann wird die zugehörige Konfiguration
		/// in der darunter liegenden Konfig-View bzw. der Hilfebox angezeigt
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void i_ModulListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Update läuft bereits - die Konfigs müssen nicht erneut geladen werden
			i_RemoveModuleButton.Enabled = (i_ModulListView.SelectedItems.Count > 0); 
			// The button state is set before the early return, so it follows the selection even
			// while a rebuild is running.
			if (i_UpdateController.Updating)
				return;

			try {
				// Holding the controller makes any nested SelectedIndexChanged raised while the
				// panel changes skip its work.
				i_UpdateController.BeginUpdate();
				RemoveCurrentSubConfigView();

				if( i_ModulListView.SelectedItems.Count > 0)
				{
					// die zugehörige Konfig holen
					IViewable viewable = (i_ModulListView.SelectedItems[0] as ConfigSettingListViewItem).ConfigSetting.Config as IViewable;
					
					// Konfigurationsoberfläche für Konfiguration erzeugen - falls vorhanden.
					if (viewable == null)
					{
						i_HelpRichTextBox.Text = "Dieses Modul kann nicht visuell konfiguriert werden oder es benötigt keine Konfiguration.";
						i_HelpRichTextBox.Visible = true;
					}
					else
					{
						try {
							i_HelpRichTextBox.Visible = false;

							i_CurrentSubConfigView = viewable.GetView();

							// If GetView returns something that is not a Control, ctrl is null and
							// setting Dock throws. The catch below then shows the error text and
							// clears i_CurrentSubConfigView.
							Control ctrl = i_CurrentSubConfigView as Control;
							ctrl.Dock = DockStyle.Fill;
							i_CenterPanel.Controls.Add(ctrl);
						}
						catch (System.Exception f)
						{
							i_HelpRichTextBox.Visible = true;
							// f.ToString() puts the exception type, message and stack trace into
							// the help box.
							i_HelpRichTextBox.Text = "Das Modul kann nicht konfiguriert werden, da ein Fehler aufgetreten ist. " + f.ToString();
							i_CurrentSubConfigView = null;
						}
					}
				}
				else
				{
					i_HelpRichTextBox.Text = "Wählen Sie im oberen Bereich ein verfügbares Modul, um es dann im unteren Bereich zu konfigurieren.";
					i_HelpRichTextBox.Visible = true;
				}
			}
			catch {throw;}
			finally{i_UpdateController.EndUpdate();}
		}

		/// <summary>
		/// Konfigurationsordner zur Laufzeit verwalten
		/// </summary>
		private ConfigStoreViewMode i_Mode;
		/// <summary>
		/// Set only by SetRegistryMode and read by the registry branch of the add button.
		/// </summary>
		private Microsoft.Win32.RegistryKey i_ModuleLibraryKey;

		/// <summary>
		/// Knopf zum Hinzufügen weiterer Module aus einer Bibliothek durch Datei- oder Registry-Auswahl
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void i_AddModuleButton_Click(object sender, EventArgs e)
		{
			try {
				// Holding the data controller stops the store's ContentChanged from rebuilding
				// while modules are loaded. Each successful branch calls UpdateView itself
				// afterwards.
				i_DataUpdateController.BeginUpdate();
				switch (i_Mode)
				{
					case ConfigStoreViewMode.DefaultMode:
						// The file dialog opens in the folder that holds the assembly running this
						// code.
						FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
						i_OpenLibraryDialog.InitialDirectory = fi.DirectoryName; 
					
						// Dateiauswahlliste anzeigen
						if (i_OpenLibraryDialog.ShowDialog(this) == DialogResult.OK)
						{
							// Falls bereits Konfigurationswerte geändert wurden, die noch nicht in dem Store gesetzt sind
							if (i_CurrentSubConfigView != null)
								i_CurrentSubConfigView.UpdateData();

							// Module laden
							i_Config.AddNewSubConfigs(i_OpenLibraryDialog.FileName, TypeFilter);

							// Neuanzeige
							UpdateView();
						}
						break;

					// Every mode other than DefaultMode uses the registry-backed selection dialog.
					// Each assembly the user picks is loaded through the current TypeFilter.
					default:
						SelectRegisteredModulsForm dlg = new SelectRegisteredModulsForm();
						dlg.SetRegistryKey(i_ModuleLibraryKey);
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							foreach (string assemblyFile in dlg.SelectedAssemblies)
								i_Config.AddNewSubConfigs(assemblyFile, TypeFilter);

							// Neuanzeige
							UpdateView();
						}
						dlg.Dispose();
						break;
				}
			}
			catch (Exception ex)
			{
				// Failures are reported in a message box and are not rethrown.
				MessageBox.Show("Beim Hinzufügen ist ein Fehler aufgetreten. " + EventLogger.GetErrorMessage(ex));
			}
			finally{i_DataUpdateController.EndUpdate();}
		}

		/// <summary>
		/// Delegat auf die Methode, die aufgerufen wird, wenn sich die Daten im ConfigStore geändert haben
		/// </summary>
		private ConfigChanged i_ConfigChangedDelegate;

		/// <summary>
		/// Modul entfernen Knopf Click Event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void i_RemoveModuleButton_Click(object sender, EventArgs e)
		{
			try {
				i_DataUpdateController.BeginUpdate();
				// The row is removed directly instead of rebuilding the list. The held data
				// controller keeps the store's change event from triggering UpdateView.
				if( i_ModulListView.SelectedItems.Count > 0)
				{
					// zugehörige Daten aus dem Modularray entfernen
					ConfigSettingListViewItem item = (ConfigSettingListViewItem) i_ModulListView.SelectedItems[0];
					i_Config.RemoveSubConfig(item.ConfigSetting);
					
					// Auflistung entfernen
					i_ModulListView.Items.Remove(item);
				}
				else
					i_RemoveModuleButton.Enabled = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Beim Löschen ist ein Fehler aufgetreten. " + EventLogger.GetErrorMessage(ex));
			}
			finally{i_DataUpdateController.EndUpdate();}
		}

		/// <summary>
		/// Wird aufgerufen, wenn eine Konfiguration geändert wird. Alle Ansichten werden dann aktualisiert.
		/// </summary>
		/// <param name="config"></param>
		private void i_Config_ContentChanged(IConfig config)
		{
			// Rebuilds only for store changes that this control did not start itself.
			if (!i_DataUpdateController.Updating)
				UpdateView();
		}
		#endregion
		
		#region Zusatzfunktionen
		/// <summary>
		/// Wählt das speziefizierte ConfigSetting aus
		/// </summary>
		/// <param name="sectionName"></param>
		public void SelectSection(string sectionName)
		{
			// Looks for the first row whose section name matches exactly (ordinal,
			// case-sensitive). If nothing matches, the selection stays as it is. Otherwise setting
			// Selected raises SelectedIndexChanged, which shows that entry's editor.
			ListViewItem searchedItem = null; 
			foreach (ListViewItem item in i_ModulListView.Items)
			{
				ConfigSettingListViewItem configSLVItem = item as ConfigSettingListViewItem;
				if (configSLVItem != null && configSLVItem.ConfigSetting.SectionName == sectionName)
				{
					searchedItem = item;
					break;
				}
			}

			if (searchedItem != null)
			{
				i_ModulListView.SelectedItems.Clear();
				searchedItem.Selected = true;
			}
		}
		#endregion

		/// <summary>
		/// Dupliziert einen Schritt und fügt ihn in diesen Arbeitsablauf ein
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void i_DuplicateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try {
				i_DataUpdateController.BeginUpdate();
				// MultiSelect is off, so this means one row is selected; with nothing selected the
				// click does nothing.
				if (i_ModulListView.SelectedItems.Count == 1)
				{
					ConfigSetting setting = (i_ModulListView.SelectedItems[0] as ConfigSettingListViewItem).ConfigSetting;
					// Takes the text before the first digit. "Filter2" becomes "Filter", "Step3a"
					// becomes "Step", and "1Step" becomes an empty string.
					string digitlessName = setting.SectionName.Split('0', '1', '2', '3', '4', '5', '6', '7', '8', '9')[0];

					// Counts up from 2 until GetConfig returns null. If "Filter2" already exists,
					// the new section is "Filter3".
					int counter = 2;
					while (i_Config.GetConfig(digitlessName + counter.ToString()) != null)
						counter++;

					ConfigSetting newSetting = new ConfigSetting();
					newSetting.SectionName = digitlessName + counter.ToString();
					newSetting.SectionHandlerType = setting.SectionHandlerType;

					// jetzigen Stand speichern
					UpdateData();

					// Ziel: dupliziertes StepModul soll einem Arbeitsschritt als neuer Parameter übergeben
					// werden können

					i_Config.AddNewSubConfig(newSetting.SectionName, newSetting.SectionHandlerType);

					// Needed because the held data controller suppresses the rebuild that
					// ContentChanged would otherwise cause.
					UpdateView();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Beim Duplizieren ist ein Fehler aufgetreten. " + EventLogger.GetErrorMessage(ex));
			}
			finally{i_DataUpdateController.EndUpdate();}
		}

		/// <summary>
		/// Clicking the same column while it is ascending switches it to descending; any other
		/// click sorts ascending. For example, column 1 clicked three times gives ascending, then
		/// descending, then ascending, starting from current_colidx -1.
		/// </summary>
		private void i_ModulListView_ColumnClick(object sender, ColumnClickEventArgs e) 
		{
			// Figure out the new sorting order.
			if (e.Column == current_colidx && current_order == SortOrder.Ascending) {
				current_order = SortOrder.Descending;
			} else {
				current_order = SortOrder.Ascending;
			}
			
			// Sort.
			i_ModulListView.Sorting = current_order;
			// Assigning a new comparer makes the list view sort its rows again.
			i_ModulListView.ListViewItemSorter = 
				new ConfigStoreView.ListViewItemComparer(e.Column, current_order);
			current_colidx = e.Column;

		}

		/// <summary>
		/// Each view keeps its own sort state.
		/// </summary>
		private SortOrder current_order = SortOrder.None;
		/// <summary>
		/// -1 means no column has been sorted yet, so the first click on any column sorts
		/// ascending.
		/// </summary>
		private int current_colidx = -1;

		private class ListViewItemComparer : IComparer 
		{
			private int col;
			private SortOrder order;
			/// <summary>
			/// Leaves order at its default SortOrder.None, so Compare returns results without
			/// negating them.
			/// </summary>
			public ListViewItemComparer() 
			{
				col = 0;
			}
			public ListViewItemComparer(int column, SortOrder order) 
			{
				col = column;
				this.order = order;
			}
			public int Compare(object x, object y) 
			{
				// String.Compare compares the cell text case- and culture-sensitively. Numbers
				// sort as text, so "10" comes before "9". Descending reverses the result.
				int result = String.Compare(((ListViewItem)x).SubItems[col].Text, 
					((ListViewItem)y).SubItems[col].Text);
				// Any order other than Descending keeps the ascending result.
				return order == SortOrder.Descending ? -result : result;
			}
		}
	}

	/// <summary>
	/// ListViewItem, welches ein ConfigSetting-Objekt zur Verfügung stellt
	/// </summary>
	public class ConfigSettingListViewItem : ListViewItem 
	{
		#region Felder
		/// <summary>
		/// The setting this row stands for. Handlers read it back to reach the store entry.
		/// </summary>
		private ConfigSetting i_ConfigSetting;

		#endregion
		
		#region Konstruktoren
		/// <summary>
		/// The cell texts are computed before the field is assigned: one value each for the ID,
		/// description and library columns.
		/// </summary>
		public ConfigSettingListViewItem(ConfigSetting setting) : base(GetTabValues(setting))
		{
			this.i_ConfigSetting = setting;
		}
		#endregion
		
		#region Hilfsfunktionen
		private static string[] GetTabValues(ConfigSetting setting)
		{
			if(setting == null)
				throw new Exception("ConfigSetting fehlerhaft.");

			string section = setting.SectionName;
			// A missing or empty handler type becomes a placeholder text. It is replaced by
			// UserUnderstandableName when the Config implements IUserUnderstandableName.
			string desc = setting.SectionHandlerType == null || setting.SectionHandlerType == ""? "keine Beschreibung vorhanden" : setting.SectionHandlerType;
			string lib = "!! nicht gefunden !!";
			if (setting.Config != null)
			{
				// The library column shows the file path of the assembly that defines the config's
				// runtime type. It keeps the "not found" text when Config is null.
				lib = setting.Config.GetType().Assembly.Location;

				if (setting.Config is IUserUnderstandableName)
				{
					desc = (setting.Config as IUserUnderstandableName).UserUnderstandableName;
				}
			}
			
			return new string[]{section, desc, lib};
		}
		#endregion

		#region Eigenschaften
		public ConfigSetting ConfigSetting
		{	
			// Replacing the setting does not refresh the cell texts computed in the constructor.
			set {i_ConfigSetting = value;}
			get {return i_ConfigSetting;}
		}
		#endregion
	}
}

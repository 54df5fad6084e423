/*
 * Builds a tabbed options dialog that shows one tab for each config object whose view is a
 * UserControl. The constructors run InitializeComponent before AddConfigs, because AddTab adds
 * pages to the tab control that InitializeComponent creates. AddConfigs filters the configs and
 * calls AddTab for each one, and it records each config that got a tab in i_ConfigList. UpdateData
 * and UpdateView walk that list. The OK button first writes view edits back and then saves the
 * main configuration through AppManager.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using AlleLio.Base;

namespace AlleLio.Controls
{
	/// <summary>
	/// Summary description for OptionsForm.
	/// </summary>
	public class OptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel i_BottomPanel;
		private System.Windows.Forms.Button i_OkayButton;
		private System.Windows.Forms.Button i_CancelButton;
		private System.Windows.Forms.TabControl i_MainTabControl;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Holds only the configs that received a tab, in the order they were added; configs that
		/// were skipped are never updated or refreshed.
		/// </summary>
		private System.Collections.ArrayList i_ConfigList = new ArrayList();

		public OptionsForm( IConfig[] configs )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Passes no names, so each tab title comes from the config's ConfigName value.
			AddConfigs( configs );
		}

		public OptionsForm( string[] tabNames, IConfig[] configs )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			AddConfigs( tabNames, configs );
		}
		
		/// <summary>
		/// The chained constructor runs first, so these sizes replace the designer's ClientSize
		/// after the tabs exist.
		/// </summary>
		public OptionsForm( string[] tabNames, IConfig[] configs, int width, int height) : this( tabNames, configs )
		{
			Width = width;
			Height = height;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionsForm));
			this.i_BottomPanel = new System.Windows.Forms.Panel();
			this.i_CancelButton = new System.Windows.Forms.Button();
			this.i_OkayButton = new System.Windows.Forms.Button();
			this.i_MainTabControl = new System.Windows.Forms.TabControl();
			this.i_BottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// i_BottomPanel
			// 
			this.i_BottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.i_BottomPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.i_BottomPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.i_CancelButton,
																						 this.i_OkayButton});
			this.i_BottomPanel.Location = new System.Drawing.Point(0, 540);
			this.i_BottomPanel.Name = "i_BottomPanel";
			this.i_BottomPanel.Size = new System.Drawing.Size(632, 40);
			this.i_BottomPanel.TabIndex = 0;
			// 
			// i_CancelButton
			// 
			this.i_CancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.i_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.i_CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_CancelButton.Location = new System.Drawing.Point(552, 8);
			this.i_CancelButton.Name = "i_CancelButton";
			this.i_CancelButton.TabIndex = 1;
			this.i_CancelButton.Text = "Abbrechen";
			this.i_CancelButton.Click += new System.EventHandler(this.i_CancelButton_Click);
			// 
			// i_OkayButton
			// 
			this.i_OkayButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.i_OkayButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.i_OkayButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_OkayButton.Location = new System.Drawing.Point(472, 8);
			this.i_OkayButton.Name = "i_OkayButton";
			this.i_OkayButton.TabIndex = 0;
			this.i_OkayButton.Text = "Übernehmen";
			this.i_OkayButton.Click += new System.EventHandler(this.i_OkayButton_Click);
			// 
			// i_MainTabControl
			// 
			this.i_MainTabControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.i_MainTabControl.Location = new System.Drawing.Point(0, 0);
			this.i_MainTabControl.Name = "i_MainTabControl";
			this.i_MainTabControl.SelectedIndex = 0;
			this.i_MainTabControl.Size = new System.Drawing.Size(632, 540);
			this.i_MainTabControl.TabIndex = 1;
			// 
			// OptionsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(632, 574);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.i_MainTabControl,
																		  this.i_BottomPanel});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "OptionsForm";
			this.Text = "Optionen";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionsForm_Closing);
			this.i_BottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public void AddConfigs( IConfig[] configs )
		{
			if( configs != null )
			{
				// The array has the same length and holds only nulls, so the length check passes
				// and every tab falls back to ConfigName.
				string[] tabs = new string[configs.Length];
				AddConfigs( tabs, configs );
			}
			else
			{
				throw new ArgumentNullException("configs");
			}
				
		}

		public void AddConfigs( string[] tabNames, IConfig[] configs )
		{
			if( configs == null )
			{
				throw new ArgumentNullException("configs");
			}
			else if( tabNames == null )
			{
				throw new ArgumentNullException("tabNames");
			}
			else if( configs.Length != tabNames.Length )
			{
				throw new Exception("Length of configs and tabNames have to equal.");
			}
			else
			{
				for( int i = 0; i < configs.Length; i++ )
				{
					// Short-circuit order means AddTab runs only for non-null IViewable entries; a
					// config whose view is not a UserControl gets no tab and is not recorded.
					// Calling AddConfigs again appends more tabs and entries.
					if( ( configs[i] != null ) && ( configs[i] is IViewable ) && ( AddTab( tabNames[i], configs[i] as IViewable ) ) )
						i_ConfigList.Add( configs[i] );
				}
			}
		}

		private bool AddTab( string tabName, IViewable viewable )
		{
			UserControl uControl = viewable.GetView() as UserControl;
			if( uControl == null )
				return false;
			IConfig config = viewable as IConfig;
			
			string name = tabName;
			// A null or empty name falls back to ConfigName, or to an empty title when ConfigName
			// is absent; for example, tabName null with ConfigName "Database" gives a tab titled
			// "Database".
			if( name == null || name == string.Empty )
			{
				if( config.ConfigurationData.GetValue( "ConfigName" ) != null )
				{
					name = config.ConfigurationData.GetValue( "ConfigName" );
				}
				else
					name = "";
			}

			TabPage tabPage = new TabPage( name );

			// Fill docking makes the view resize with the tab page, which is anchored to the form.
			uControl.Dock = DockStyle.Fill;
			tabPage.Controls.Add( uControl );
			i_MainTabControl.TabPages.Add( tabPage );
			return true;
		}

		private void i_OkayButton_Click(object sender, System.EventArgs e)
		{
			// Views write back first so that the save includes the user's edits; the button's
			// DialogResult of OK then closes a modal dialog.
			UpdateData();
			AppManager.SaveMainConfig();
		}

		private void i_CancelButton_Click(object sender, System.EventArgs e)
		{
		}

		public void UpdateData()
		{
			foreach( object o in i_ConfigList )
				( o as IViewable ).GetView().UpdateData();
		}

		public void UpdateView()
		{
			foreach( object o in i_ConfigList )
				( o as IViewable ).GetView().UpdateView();
		}

		private void OptionsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}
	}
}

/*
 * Edits an AppManagerConfig: either a database connection or a working directory, plus the event
 * logger settings. Init or Viewable stores the config, and UpdateView copies it into the controls
 * inside a BeginUpdate/EndUpdate pair. User changes (radio toggle, folder choice, database view
 * edits) call UpdateData to write the controls back into the config and then raise ConfigChanged.
 * UpdateData throws until Init has received an AppManagerConfig.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using AlleLio.Base;
using AlleLio.Controls;
using AlleLio.Data;

namespace AlleLio.Controls
{
	public class AppManagerConfigView : System.Windows.Forms.UserControl, IView, IConfigurable
	{
        private System.Windows.Forms.RadioButton i_UseDbRadioButton;
        private System.Windows.Forms.RadioButton i_UseWorkingDirectoryRadioButton;
        private System.Windows.Forms.Button i_SelectWorkingDirectoryButton;
        private System.Windows.Forms.FolderBrowserDialog i_FolderBrowserDialog;
        private System.Windows.Forms.TextBox i_WorkingFolderTextBox;
        private System.ComponentModel.Container components = null;
        private AlleLio.Data.DbConfigView i_DbConfigView;
        private EventLoggerConfigView i_EventLoggerConfigView;
        private System.Windows.Forms.GroupBox i_ProtocolGroupBox;
        /// <summary>
        /// Null until Init receives an AppManagerConfig; any other type also leaves it null.
        /// </summary>
        private AppManagerConfig i_Config;

        /// <summary>
        /// Its Updating flag tells the CheckedChanged handler that UpdateView is loading the
        /// controls.
        /// </summary>
        private UpdateController i_UpdateController = new UpdateController();

        public event AlleLio.Base.ConfigChanged ConfigChanged;
        
        public AppManagerConfigView()
        {
            InitializeComponent();

            // Database edits are written into the config at once and reported through
            // ConfigChanged.
            i_DbConfigView.ConfigChanged += new AlleLio.Base.ConfigChanged(DbConfigChanged);
        }

        public IConfig Config
        {
            get
            {
                return i_Config;
            }
        }

        public void Init(IConfig config)
        {
            i_Config = config as AppManagerConfig;
            UpdateView();
        }

        public bool Initialized
        {
            get
            {
                return i_Config != null;
            }
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
            EventLoggerConfig l_EventLoggerConfig = new EventLoggerConfig();

            this.i_UseDbRadioButton = new System.Windows.Forms.RadioButton();
            this.i_UseWorkingDirectoryRadioButton = new System.Windows.Forms.RadioButton();
            this.i_WorkingFolderTextBox = new System.Windows.Forms.TextBox();
            this.i_SelectWorkingDirectoryButton = new System.Windows.Forms.Button();
            this.i_FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.i_DbConfigView = new AlleLio.Data.DbConfigView();
            this.i_EventLoggerConfigView = new AlleLio.Controls.EventLoggerConfigView();
            this.i_ProtocolGroupBox = new System.Windows.Forms.GroupBox();
            this.i_ProtocolGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // i_UseDbRadioButton
            // 
            this.i_UseDbRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.i_UseDbRadioButton.Location = new System.Drawing.Point(8, 8);
            this.i_UseDbRadioButton.Name = "i_UseDbRadioButton";
            this.i_UseDbRadioButton.Size = new System.Drawing.Size(144, 24);
            this.i_UseDbRadioButton.TabIndex = 1;
            this.i_UseDbRadioButton.Text = "Datenbank verwenden";
            // 
            // i_UseWorkingDirectoryRadioButton
            // 
            this.i_UseWorkingDirectoryRadioButton.Checked = true;
            this.i_UseWorkingDirectoryRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.i_UseWorkingDirectoryRadioButton.Location = new System.Drawing.Point(8, 90);
            this.i_UseWorkingDirectoryRadioButton.Name = "i_UseWorkingDirectoryRadioButton";
            this.i_UseWorkingDirectoryRadioButton.Size = new System.Drawing.Size(568, 24);
            this.i_UseWorkingDirectoryRadioButton.TabIndex = 10;
            this.i_UseWorkingDirectoryRadioButton.TabStop = true;
            this.i_UseWorkingDirectoryRadioButton.Text = "Arbeitsverzeichnis verwenden (eingeschränkte Funktionalität)";
            this.i_UseWorkingDirectoryRadioButton.CheckedChanged += new System.EventHandler(this.i_UseWorkingDirectoryRadioButton_CheckedChanged);
            // 
            // i_WorkingFolderTextBox
            // 
            this.i_WorkingFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.i_WorkingFolderTextBox.Location = new System.Drawing.Point(24, 114);
            this.i_WorkingFolderTextBox.Name = "i_WorkingFolderTextBox";
            this.i_WorkingFolderTextBox.ReadOnly = true;
            this.i_WorkingFolderTextBox.Size = new System.Drawing.Size(528, 20);
            this.i_WorkingFolderTextBox.TabIndex = 12;
            this.i_WorkingFolderTextBox.Visible = false;
            // 
            // i_SelectWorkingDirectoryButton
            // 
            this.i_SelectWorkingDirectoryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.i_SelectWorkingDirectoryButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.i_SelectWorkingDirectoryButton.Location = new System.Drawing.Point(552, 114);
            this.i_SelectWorkingDirectoryButton.Name = "i_SelectWorkingDirectoryButton";
            this.i_SelectWorkingDirectoryButton.Size = new System.Drawing.Size(24, 22);
            this.i_SelectWorkingDirectoryButton.TabIndex = 14;
            this.i_SelectWorkingDirectoryButton.Text = "...";
            this.i_SelectWorkingDirectoryButton.Visible = false;
            this.i_SelectWorkingDirectoryButton.Click += new System.EventHandler(this.i_SelectWorkingDirectoryButton_Click);
            // 
            // i_FolderBrowserDialog
            // 
            this.i_FolderBrowserDialog.Description = "Arbeitsverzeichnis wählen";
            this.i_FolderBrowserDialog.HelpRequest += new System.EventHandler(this.i_FolderBrowserDialog_HelpRequest);
            // 
            // i_DbConfigView
            // 
            this.i_DbConfigView.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.i_DbConfigView.Enabled = false;
            this.i_DbConfigView.Location = new System.Drawing.Point(24, 38);
            this.i_DbConfigView.Name = "i_DbConfigView";
            this.i_DbConfigView.Size = new System.Drawing.Size(552, 46);
            this.i_DbConfigView.TabIndex = 15;
            // 
            // i_EventLoggerConfigView
            // 
            this.i_EventLoggerConfigView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.i_EventLoggerConfigView.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.i_EventLoggerConfigView.Location = new System.Drawing.Point(6, 19);
            this.i_EventLoggerConfigView.Name = "i_EventLoggerConfigView";
            this.i_EventLoggerConfigView.Size = new System.Drawing.Size(556, 308);
            this.i_EventLoggerConfigView.TabIndex = 16;
            this.i_EventLoggerConfigView.Viewable = l_EventLoggerConfig;
            // 
            // i_ProtocolGroupBox
            // 
            this.i_ProtocolGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.i_ProtocolGroupBox.Controls.Add(this.i_EventLoggerConfigView);
            this.i_ProtocolGroupBox.Location = new System.Drawing.Point(8, 140);
            this.i_ProtocolGroupBox.Name = "i_ProtocolGroupBox";
            this.i_ProtocolGroupBox.Size = new System.Drawing.Size(568, 331);
            this.i_ProtocolGroupBox.TabIndex = 17;
            this.i_ProtocolGroupBox.TabStop = false;
            this.i_ProtocolGroupBox.Text = "Protokoll";
            // 
            // AppManagerConfigView
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.i_ProtocolGroupBox);
            this.Controls.Add(this.i_DbConfigView);
            this.Controls.Add(this.i_SelectWorkingDirectoryButton);
            this.Controls.Add(this.i_WorkingFolderTextBox);
            this.Controls.Add(this.i_UseWorkingDirectoryRadioButton);
            this.Controls.Add(this.i_UseDbRadioButton);
            this.Name = "AppManagerConfigView";
            this.Size = new System.Drawing.Size(584, 476);
            this.i_ProtocolGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private void i_FolderBrowserDialog_HelpRequest(object sender, System.EventArgs e)
        {
            // Only fills the text box; the config is not written and ConfigChanged is not raised.
            if (i_FolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                i_WorkingFolderTextBox.Text = i_FolderBrowserDialog.SelectedPath;
            }
        }

        public object Viewable
        {
            get
            {
                return i_Config;
            }
            set
            {
                Init(value as IConfig);
            }
        }

        /// <summary>
        /// The two radio buttons share a parent, so exactly one is checked, and the config gets
        /// either a connection or a directory, with the other cleared to null or an empty string.
        /// </summary>
        public void UpdateData()
        {
            if (i_Config == null)
            {
                throw new ApplicationException("AppManagerConfigView is not initialized.");
            }
            if (this.i_UseDbRadioButton.Checked)
            {
                i_Config.ConnectionInfo = i_DbConfigView.ConnectionInfo;
            }
            else
            {
                i_Config.ConnectionInfo = null;
            }
            
            if (this.i_UseWorkingDirectoryRadioButton.Checked)
            {
                i_Config.WorkingDirectory = i_WorkingFolderTextBox.Text;
            }
            else
            {
                i_Config.WorkingDirectory = string.Empty;
            }

            i_Config.EventLoggerConfig = i_EventLoggerConfigView.Viewable as EventLoggerConfig;
        }

        public void UpdateView()
        {
            if (i_Config == null)
            {
                return;
            }
            try
            {
                // Setting Checked below raises CheckedChanged; without this guard, switching to
                // directory mode would run UpdateData and store the text box's old text as
                // WorkingDirectory before the next lines load the real value.
                i_UpdateController.BeginUpdate();
                i_EventLoggerConfigView.Viewable = i_Config.EventLoggerConfig;
                ConnectionInfo l_Info = i_Config.ConnectionInfo;
                                
                i_DbConfigView.ConnectionInfo = l_Info;

                if (l_Info == null)
                {
                    i_UseWorkingDirectoryRadioButton.Checked = true;
                    i_WorkingFolderTextBox.Text = i_Config.WorkingDirectory;
                    // The return still passes through finally, so EndUpdate runs.
                    return;
                }

                i_UseDbRadioButton.Checked = true;
                i_WorkingFolderTextBox.Text = string.Empty;
            }
            finally
            {
                i_UpdateController.EndUpdate();
            }
             
        }

        private void DbConfigChanged(IConfig config)
        {
            UpdateData();
            SetChanged();
        }
        
        /// <summary>
        /// Raised for both checking and unchecking, and switches which editor is enabled.
        /// Writing back and notification are suppressed while UpdateView runs.
        /// </summary>
        private void i_UseWorkingDirectoryRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            this.i_WorkingFolderTextBox.Enabled = this.i_UseWorkingDirectoryRadioButton.Checked;
            i_DbConfigView.Enabled = !this.i_UseWorkingDirectoryRadioButton.Checked;

            if (!i_UpdateController.Updating)
            {
                UpdateData();
                SetChanged();
            }
        }

        private void i_SelectWorkingDirectoryButton_Click(object sender, System.EventArgs e)
        {
            if (i_FolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // With directory mode on, UpdateData puts the new path into the config, so
                // comparing it with the old text decides whether to notify; choosing the same
                // folder again raises nothing.
                string l_OldPath = i_WorkingFolderTextBox.Text;
                i_WorkingFolderTextBox.Text = i_FolderBrowserDialog.SelectedPath;
                UpdateData();
                if (l_OldPath != i_Config.WorkingDirectory)
                {
                    SetChanged();
                }
            }
        }

        private void SetChanged()
        {
            // With no subscribers nothing is raised.
            if (ConfigChanged != null)
            {
                ConfigChanged(i_Config);
            }
        }
	}
}

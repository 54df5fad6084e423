using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlleLio.Controls
{
	/// <summary>
	/// Summary description for VersionForm.
	/// </summary>
	public class VersionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label i_ApplicationNameLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button i_OkayButton;
		private System.Windows.Forms.Label i_ApplicationVersionLabel;
		private System.Windows.Forms.Label i_CopyrightLabel;
		private System.ComponentModel.Container components;

		public VersionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This must run after InitializeComponent creates the labels. These values replace the
			// label texts set in the designer, so editing those texts there has no visible effect.
			i_ApplicationNameLabel.Text = AppManager.ApplicationName;
			i_ApplicationVersionLabel.Text = AppManager.ApplicationVersion;
			i_CopyrightLabel.Text = AppManager.Copyright;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(VersionForm));
			this.i_ApplicationNameLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.i_ApplicationVersionLabel = new System.Windows.Forms.Label();
			this.i_CopyrightLabel = new System.Windows.Forms.Label();
			this.i_OkayButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// i_ApplicationNameLabel
			// 
			this.i_ApplicationNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.i_ApplicationNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_ApplicationNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.i_ApplicationNameLabel.Location = new System.Drawing.Point(8, 8);
			this.i_ApplicationNameLabel.Name = "i_ApplicationNameLabel";
			this.i_ApplicationNameLabel.Size = new System.Drawing.Size(280, 23);
			this.i_ApplicationNameLabel.TabIndex = 0;
			this.i_ApplicationNameLabel.Text = "AlleLio Default Application";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Version";
			// 
			// i_ApplicationVersionLabel
			// 
			this.i_ApplicationVersionLabel.Location = new System.Drawing.Point(64, 32);
			this.i_ApplicationVersionLabel.Name = "i_ApplicationVersionLabel";
			this.i_ApplicationVersionLabel.Size = new System.Drawing.Size(224, 23);
			this.i_ApplicationVersionLabel.TabIndex = 2;
			this.i_ApplicationVersionLabel.Text = "1.0";
			// 
			// i_CopyrightLabel
			// 
			this.i_CopyrightLabel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.i_CopyrightLabel.Location = new System.Drawing.Point(8, 80);
			this.i_CopyrightLabel.Name = "i_CopyrightLabel";
			this.i_CopyrightLabel.Size = new System.Drawing.Size(280, 40);
			this.i_CopyrightLabel.TabIndex = 3;
			this.i_CopyrightLabel.Text = "Copyright 2006    AlleLio GmbH";
			// 
			// i_OkayButton
			// 
			this.i_OkayButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.i_OkayButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.i_OkayButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_OkayButton.Location = new System.Drawing.Point(208, 120);
			this.i_OkayButton.Name = "i_OkayButton";
			this.i_OkayButton.TabIndex = 4;
			this.i_OkayButton.Text = "OK";
			// 
			// VersionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.ClientSize = new System.Drawing.Size(292, 150);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.i_OkayButton,
																		  this.i_CopyrightLabel,
																		  this.i_ApplicationVersionLabel,
																		  this.label1,
																		  this.i_ApplicationNameLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VersionForm";
			this.Text = "Info";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

namespace AlleLio.Controls
{
	partial class EventLoggerConfigView
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.i_InfoGroupBox = new System.Windows.Forms.GroupBox();
			this.i_InfoEmailTextBox = new System.Windows.Forms.TextBox();
			this.i_InfoToEmailCheckBox = new System.Windows.Forms.CheckBox();
			this.i_InfoToEventLogCheckBox = new System.Windows.Forms.CheckBox();
			this.i_WarningGroupBox = new System.Windows.Forms.GroupBox();
			this.i_WarningEmailTextBox = new System.Windows.Forms.TextBox();
			this.i_WarningToEmailCheckBox = new System.Windows.Forms.CheckBox();
			this.i_WarningToEventLogCheckBox = new System.Windows.Forms.CheckBox();
			this.i_ErrorGroupBox = new System.Windows.Forms.GroupBox();
			this.i_ErrorEmailTextBox = new System.Windows.Forms.TextBox();
			this.i_ErrorToEmailCheckBox = new System.Windows.Forms.CheckBox();
			this.i_ErrorToEventLogCheckBox = new System.Windows.Forms.CheckBox();
			this.i_CriticalErrorGroupBox = new System.Windows.Forms.GroupBox();
			this.i_CriticalErrorEmailTextBox = new System.Windows.Forms.TextBox();
			this.i_CriticalErrorToEmailCheckBox = new System.Windows.Forms.CheckBox();
			this.i_CriticalErrorToEventLogCheckBox = new System.Windows.Forms.CheckBox();
			this.i_EmailGroupBox = new System.Windows.Forms.GroupBox();
			this.i_PasswordTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.i_UserNameTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.i_FromTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.i_InternalMailCheckBox = new System.Windows.Forms.CheckBox();
			this.i_RelayServerTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.i_InfoGroupBox.SuspendLayout();
			this.i_WarningGroupBox.SuspendLayout();
			this.i_ErrorGroupBox.SuspendLayout();
			this.i_CriticalErrorGroupBox.SuspendLayout();
			this.i_EmailGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// i_InfoGroupBox
			// 
			this.i_InfoGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_InfoGroupBox.Controls.Add( this.i_InfoEmailTextBox );
			this.i_InfoGroupBox.Controls.Add( this.i_InfoToEmailCheckBox );
			this.i_InfoGroupBox.Controls.Add( this.i_InfoToEventLogCheckBox );
			this.i_InfoGroupBox.Location = new System.Drawing.Point( 3, 3 );
			this.i_InfoGroupBox.Name = "i_InfoGroupBox";
			this.i_InfoGroupBox.Size = new System.Drawing.Size( 677, 46 );
			this.i_InfoGroupBox.TabIndex = 0;
			this.i_InfoGroupBox.TabStop = false;
			this.i_InfoGroupBox.Text = "Informationen";
			// 
			// i_InfoEmailTextBox
			// 
			this.i_InfoEmailTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_InfoEmailTextBox.Enabled = false;
			this.i_InfoEmailTextBox.Location = new System.Drawing.Point( 169, 17 );
			this.i_InfoEmailTextBox.Name = "i_InfoEmailTextBox";
			this.i_InfoEmailTextBox.Size = new System.Drawing.Size( 501, 20 );
			this.i_InfoEmailTextBox.TabIndex = 4;
			// 
			// i_InfoToEmailCheckBox
			// 
			this.i_InfoToEmailCheckBox.AutoSize = true;
			this.i_InfoToEmailCheckBox.Location = new System.Drawing.Point( 112, 19 );
			this.i_InfoToEmailCheckBox.Name = "i_InfoToEmailCheckBox";
			this.i_InfoToEmailCheckBox.Size = new System.Drawing.Size( 51, 17 );
			this.i_InfoToEmailCheckBox.TabIndex = 2;
			this.i_InfoToEmailCheckBox.Text = "Email";
			this.i_InfoToEmailCheckBox.UseVisualStyleBackColor = true;
			this.i_InfoToEmailCheckBox.CheckedChanged += new System.EventHandler( this.i_InfoToEmailCheckBox_CheckedChanged );
			// 
			// i_InfoToEventLogCheckBox
			// 
			this.i_InfoToEventLogCheckBox.AutoSize = true;
			this.i_InfoToEventLogCheckBox.Checked = true;
			this.i_InfoToEventLogCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.i_InfoToEventLogCheckBox.Location = new System.Drawing.Point( 6, 19 );
			this.i_InfoToEventLogCheckBox.Name = "i_InfoToEventLogCheckBox";
			this.i_InfoToEventLogCheckBox.Size = new System.Drawing.Size( 100, 17 );
			this.i_InfoToEventLogCheckBox.TabIndex = 0;
			this.i_InfoToEventLogCheckBox.Text = "Ereignisanzeige";
			this.i_InfoToEventLogCheckBox.UseVisualStyleBackColor = true;
			// 
			// i_WarningGroupBox
			// 
			this.i_WarningGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_WarningGroupBox.Controls.Add( this.i_WarningEmailTextBox );
			this.i_WarningGroupBox.Controls.Add( this.i_WarningToEmailCheckBox );
			this.i_WarningGroupBox.Controls.Add( this.i_WarningToEventLogCheckBox );
			this.i_WarningGroupBox.Location = new System.Drawing.Point( 3, 55 );
			this.i_WarningGroupBox.Name = "i_WarningGroupBox";
			this.i_WarningGroupBox.Size = new System.Drawing.Size( 677, 46 );
			this.i_WarningGroupBox.TabIndex = 3;
			this.i_WarningGroupBox.TabStop = false;
			this.i_WarningGroupBox.Text = "Warnung";
			// 
			// i_WarningEmailTextBox
			// 
			this.i_WarningEmailTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_WarningEmailTextBox.Enabled = false;
			this.i_WarningEmailTextBox.Location = new System.Drawing.Point( 169, 17 );
			this.i_WarningEmailTextBox.Name = "i_WarningEmailTextBox";
			this.i_WarningEmailTextBox.Size = new System.Drawing.Size( 501, 20 );
			this.i_WarningEmailTextBox.TabIndex = 2;
			// 
			// i_WarningToEmailCheckBox
			// 
			this.i_WarningToEmailCheckBox.AutoSize = true;
			this.i_WarningToEmailCheckBox.Location = new System.Drawing.Point( 112, 19 );
			this.i_WarningToEmailCheckBox.Name = "i_WarningToEmailCheckBox";
			this.i_WarningToEmailCheckBox.Size = new System.Drawing.Size( 51, 17 );
			this.i_WarningToEmailCheckBox.TabIndex = 1;
			this.i_WarningToEmailCheckBox.Text = "Email";
			this.i_WarningToEmailCheckBox.UseVisualStyleBackColor = true;
			this.i_WarningToEmailCheckBox.CheckedChanged += new System.EventHandler( this.i_WarningToEmailCheckBox_CheckedChanged );
			// 
			// i_WarningToEventLogCheckBox
			// 
			this.i_WarningToEventLogCheckBox.AutoSize = true;
			this.i_WarningToEventLogCheckBox.Checked = true;
			this.i_WarningToEventLogCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.i_WarningToEventLogCheckBox.Location = new System.Drawing.Point( 6, 19 );
			this.i_WarningToEventLogCheckBox.Name = "i_WarningToEventLogCheckBox";
			this.i_WarningToEventLogCheckBox.Size = new System.Drawing.Size( 100, 17 );
			this.i_WarningToEventLogCheckBox.TabIndex = 0;
			this.i_WarningToEventLogCheckBox.Text = "Ereignisanzeige";
			this.i_WarningToEventLogCheckBox.UseVisualStyleBackColor = true;
			// 
			// i_ErrorGroupBox
			// 
			this.i_ErrorGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_ErrorGroupBox.Controls.Add( this.i_ErrorEmailTextBox );
			this.i_ErrorGroupBox.Controls.Add( this.i_ErrorToEmailCheckBox );
			this.i_ErrorGroupBox.Controls.Add( this.i_ErrorToEventLogCheckBox );
			this.i_ErrorGroupBox.Location = new System.Drawing.Point( 3, 107 );
			this.i_ErrorGroupBox.Name = "i_ErrorGroupBox";
			this.i_ErrorGroupBox.Size = new System.Drawing.Size( 677, 46 );
			this.i_ErrorGroupBox.TabIndex = 6;
			this.i_ErrorGroupBox.TabStop = false;
			this.i_ErrorGroupBox.Text = "Fehler";
			// 
			// i_ErrorEmailTextBox
			// 
			this.i_ErrorEmailTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_ErrorEmailTextBox.Enabled = false;
			this.i_ErrorEmailTextBox.Location = new System.Drawing.Point( 169, 17 );
			this.i_ErrorEmailTextBox.Name = "i_ErrorEmailTextBox";
			this.i_ErrorEmailTextBox.Size = new System.Drawing.Size( 501, 20 );
			this.i_ErrorEmailTextBox.TabIndex = 2;
			// 
			// i_ErrorToEmailCheckBox
			// 
			this.i_ErrorToEmailCheckBox.AutoSize = true;
			this.i_ErrorToEmailCheckBox.Location = new System.Drawing.Point( 112, 19 );
			this.i_ErrorToEmailCheckBox.Name = "i_ErrorToEmailCheckBox";
			this.i_ErrorToEmailCheckBox.Size = new System.Drawing.Size( 51, 17 );
			this.i_ErrorToEmailCheckBox.TabIndex = 1;
			this.i_ErrorToEmailCheckBox.Text = "Email";
			this.i_ErrorToEmailCheckBox.UseVisualStyleBackColor = true;
			this.i_ErrorToEmailCheckBox.CheckedChanged += new System.EventHandler( this.i_ErrorToEmailCheckBox_CheckedChanged );
			// 
			// i_ErrorToEventLogCheckBox
			// 
			this.i_ErrorToEventLogCheckBox.AutoSize = true;
			this.i_ErrorToEventLogCheckBox.Checked = true;
			this.i_ErrorToEventLogCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.i_ErrorToEventLogCheckBox.Location = new System.Drawing.Point( 6, 19 );
			this.i_ErrorToEventLogCheckBox.Name = "i_ErrorToEventLogCheckBox";
			this.i_ErrorToEventLogCheckBox.Size = new System.Drawing.Size( 100, 17 );
			this.i_ErrorToEventLogCheckBox.TabIndex = 0;
			this.i_ErrorToEventLogCheckBox.Text = "Ereignisanzeige";
			this.i_ErrorToEventLogCheckBox.UseVisualStyleBackColor = true;
			// 
			// i_CriticalErrorGroupBox
			// 
			this.i_CriticalErrorGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_CriticalErrorGroupBox.Controls.Add( this.i_CriticalErrorEmailTextBox );
			this.i_CriticalErrorGroupBox.Controls.Add( this.i_CriticalErrorToEmailCheckBox );
			this.i_CriticalErrorGroupBox.Controls.Add( this.i_CriticalErrorToEventLogCheckBox );
			this.i_CriticalErrorGroupBox.Location = new System.Drawing.Point( 3, 159 );
			this.i_CriticalErrorGroupBox.Name = "i_CriticalErrorGroupBox";
			this.i_CriticalErrorGroupBox.Size = new System.Drawing.Size( 677, 46 );
			this.i_CriticalErrorGroupBox.TabIndex = 9;
			this.i_CriticalErrorGroupBox.TabStop = false;
			this.i_CriticalErrorGroupBox.Text = "Kritischer Fehler";
			// 
			// i_CriticalErrorEmailTextBox
			// 
			this.i_CriticalErrorEmailTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_CriticalErrorEmailTextBox.Enabled = false;
			this.i_CriticalErrorEmailTextBox.Location = new System.Drawing.Point( 169, 17 );
			this.i_CriticalErrorEmailTextBox.Name = "i_CriticalErrorEmailTextBox";
			this.i_CriticalErrorEmailTextBox.Size = new System.Drawing.Size( 501, 20 );
			this.i_CriticalErrorEmailTextBox.TabIndex = 2;
			// 
			// i_CriticalErrorToEmailCheckBox
			// 
			this.i_CriticalErrorToEmailCheckBox.AutoSize = true;
			this.i_CriticalErrorToEmailCheckBox.Location = new System.Drawing.Point( 112, 19 );
			this.i_CriticalErrorToEmailCheckBox.Name = "i_CriticalErrorToEmailCheckBox";
			this.i_CriticalErrorToEmailCheckBox.Size = new System.Drawing.Size( 51, 17 );
			this.i_CriticalErrorToEmailCheckBox.TabIndex = 1;
			this.i_CriticalErrorToEmailCheckBox.Text = "Email";
			this.i_CriticalErrorToEmailCheckBox.UseVisualStyleBackColor = true;
			this.i_CriticalErrorToEmailCheckBox.CheckedChanged += new System.EventHandler( this.i_CriticalErrorToEmailCheckBox_CheckedChanged );
			// 
			// i_CriticalErrorToEventLogCheckBox
			// 
			this.i_CriticalErrorToEventLogCheckBox.AutoSize = true;
			this.i_CriticalErrorToEventLogCheckBox.Checked = true;
			this.i_CriticalErrorToEventLogCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.i_CriticalErrorToEventLogCheckBox.Location = new System.Drawing.Point( 6, 19 );
			this.i_CriticalErrorToEventLogCheckBox.Name = "i_CriticalErrorToEventLogCheckBox";
			this.i_CriticalErrorToEventLogCheckBox.Size = new System.Drawing.Size( 100, 17 );
			this.i_CriticalErrorToEventLogCheckBox.TabIndex = 0;
			this.i_CriticalErrorToEventLogCheckBox.Text = "Ereignisanzeige";
			this.i_CriticalErrorToEventLogCheckBox.UseVisualStyleBackColor = true;
			// 
			// i_EmailGroupBox
			// 
			this.i_EmailGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_EmailGroupBox.Controls.Add( this.i_PasswordTextBox );
			this.i_EmailGroupBox.Controls.Add( this.label3 );
			this.i_EmailGroupBox.Controls.Add( this.i_UserNameTextBox );
			this.i_EmailGroupBox.Controls.Add( this.label4 );
			this.i_EmailGroupBox.Controls.Add( this.i_FromTextBox );
			this.i_EmailGroupBox.Controls.Add( this.label2 );
			this.i_EmailGroupBox.Controls.Add( this.i_InternalMailCheckBox );
			this.i_EmailGroupBox.Controls.Add( this.i_RelayServerTextBox );
			this.i_EmailGroupBox.Controls.Add( this.label1 );
			this.i_EmailGroupBox.Location = new System.Drawing.Point( 3, 211 );
			this.i_EmailGroupBox.Name = "i_EmailGroupBox";
			this.i_EmailGroupBox.Size = new System.Drawing.Size( 677, 93 );
			this.i_EmailGroupBox.TabIndex = 12;
			this.i_EmailGroupBox.TabStop = false;
			this.i_EmailGroupBox.Text = "Emailversand";
			// 
			// i_PasswordTextBox
			// 
			this.i_PasswordTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_PasswordTextBox.Location = new System.Drawing.Point( 425, 68 );
			this.i_PasswordTextBox.Name = "i_PasswordTextBox";
			this.i_PasswordTextBox.PasswordChar = '*';
			this.i_PasswordTextBox.Size = new System.Drawing.Size( 245, 20 );
			this.i_PasswordTextBox.TabIndex = 10;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point( 356, 71 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 50, 13 );
			this.label3.TabIndex = 8;
			this.label3.Text = "Passwort";
			// 
			// i_UserNameTextBox
			// 
			this.i_UserNameTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.i_UserNameTextBox.Location = new System.Drawing.Point( 425, 42 );
			this.i_UserNameTextBox.Name = "i_UserNameTextBox";
			this.i_UserNameTextBox.Size = new System.Drawing.Size( 245, 20 );
			this.i_UserNameTextBox.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point( 356, 45 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 49, 13 );
			this.label4.TabIndex = 7;
			this.label4.Text = "Benutzer";
			// 
			// i_FromTextBox
			// 
			this.i_FromTextBox.Location = new System.Drawing.Point( 73, 68 );
			this.i_FromTextBox.Name = "i_FromTextBox";
			this.i_FromTextBox.Size = new System.Drawing.Size( 278, 20 );
			this.i_FromTextBox.TabIndex = 6;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 4, 71 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 52, 13 );
			this.label2.TabIndex = 3;
			this.label2.Text = "Absender";
			// 
			// i_InternalMailCheckBox
			// 
			this.i_InternalMailCheckBox.AutoSize = true;
			this.i_InternalMailCheckBox.Location = new System.Drawing.Point( 6, 19 );
			this.i_InternalMailCheckBox.Name = "i_InternalMailCheckBox";
			this.i_InternalMailCheckBox.Size = new System.Drawing.Size( 341, 17 );
			this.i_InternalMailCheckBox.TabIndex = 2;
			this.i_InternalMailCheckBox.Text = "Internen einfachen Versand (ohne Wiederholversuche) verwenden";
			this.i_InternalMailCheckBox.UseVisualStyleBackColor = true;
			// 
			// i_RelayServerTextBox
			// 
			this.i_RelayServerTextBox.Location = new System.Drawing.Point( 73, 42 );
			this.i_RelayServerTextBox.Name = "i_RelayServerTextBox";
			this.i_RelayServerTextBox.Size = new System.Drawing.Size( 278, 20 );
			this.i_RelayServerTextBox.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 4, 45 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 38, 13 );
			this.label1.TabIndex = 0;
			this.label1.Text = "Server";
			// 
			// EventLoggerConfigView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add( this.i_EmailGroupBox );
			this.Controls.Add( this.i_CriticalErrorGroupBox );
			this.Controls.Add( this.i_ErrorGroupBox );
			this.Controls.Add( this.i_WarningGroupBox );
			this.Controls.Add( this.i_InfoGroupBox );
			this.Name = "EventLoggerConfigView";
			this.Size = new System.Drawing.Size( 682, 308 );
			this.i_InfoGroupBox.ResumeLayout( false );
			this.i_InfoGroupBox.PerformLayout();
			this.i_WarningGroupBox.ResumeLayout( false );
			this.i_WarningGroupBox.PerformLayout();
			this.i_ErrorGroupBox.ResumeLayout( false );
			this.i_ErrorGroupBox.PerformLayout();
			this.i_CriticalErrorGroupBox.ResumeLayout( false );
			this.i_CriticalErrorGroupBox.PerformLayout();
			this.i_EmailGroupBox.ResumeLayout( false );
			this.i_EmailGroupBox.PerformLayout();
			this.ResumeLayout( false );
		}

		#endregion

		private System.Windows.Forms.GroupBox i_InfoGroupBox;
		private System.Windows.Forms.CheckBox i_InfoToEventLogCheckBox;
		private System.Windows.Forms.TextBox i_InfoEmailTextBox;
		private System.Windows.Forms.CheckBox i_InfoToEmailCheckBox;
		private System.Windows.Forms.GroupBox i_WarningGroupBox;
		private System.Windows.Forms.TextBox i_WarningEmailTextBox;
		private System.Windows.Forms.CheckBox i_WarningToEmailCheckBox;
		private System.Windows.Forms.CheckBox i_WarningToEventLogCheckBox;
		private System.Windows.Forms.GroupBox i_ErrorGroupBox;
		private System.Windows.Forms.TextBox i_ErrorEmailTextBox;
		private System.Windows.Forms.CheckBox i_ErrorToEmailCheckBox;
		private System.Windows.Forms.CheckBox i_ErrorToEventLogCheckBox;
		private System.Windows.Forms.GroupBox i_CriticalErrorGroupBox;
		private System.Windows.Forms.TextBox i_CriticalErrorEmailTextBox;
		private System.Windows.Forms.CheckBox i_CriticalErrorToEmailCheckBox;
		private System.Windows.Forms.CheckBox i_CriticalErrorToEventLogCheckBox;
		private System.Windows.Forms.GroupBox i_EmailGroupBox;
		private System.Windows.Forms.TextBox i_FromTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox i_InternalMailCheckBox;
		private System.Windows.Forms.TextBox i_RelayServerTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox i_PasswordTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox i_UserNameTextBox;
		private System.Windows.Forms.Label label4;

	}
}

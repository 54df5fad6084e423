/*
 * WinForms user control for editing a database connection string and choosing its provider with
 * four radio buttons, read and written through the ConnectionInfo property. Pressing Enter or
 * leaving the text box starts a test: a connection is built with Connection.Create, opened and
 * closed. Only when Open succeeds is the current ConnectionInfo stored in i_TestedConnection, and
 * ConfigChanged is raised if it differs from the previous one. i_TestedConnection is the shared
 * state behind the yellow background for untested text, the Escape undo and that change check.
 */
namespace AlleLio.Data
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using AlleLio.Base;

	/// <summary>
	/// Config-View für die Konfiguration der Datenbankverbindungen.
	/// </summary>
	public class DbConfigView : System.Windows.Forms.UserControl, IDbBased
	{
		#region Eventhandling

		/// <summary>
		/// Occurs when the config changed.
		/// </summary>
		public event ConfigChanged ConfigChanged;

		#endregion


		#region UI-Stuff

		/// <summary>
		/// TextBox für die Connect-String auf eine Datenbank.
		/// </summary>
		System.Windows.Forms.TextBox i_DatabaseConnectionStringTextBox;

		/// <summary>
		/// Dialog für das Festlegen des Wurzelverzeichnisses (Work path root).
		/// </summary>
		System.Windows.Forms.FolderBrowserDialog i_FolderBrowserDialog;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// These four buttons share one parent, so checking one unchecks the others; SqlNative
		/// starts checked in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.RadioButton i_OleDbRadioButton;
		private System.Windows.Forms.RadioButton i_SqlNativeRadioButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton i_OdbcRadioButton;
		private System.Windows.Forms.RadioButton i_OracleRadioButton;

		#endregion


		#region Constructor

		/// <summary>
		/// Konstruktor
		/// </summary>
		public DbConfigView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion


		#region VS-Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Child components are released only on an explicit Dispose, not on the finalizer
			// path.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		///<summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
			this.i_DatabaseConnectionStringTextBox = new System.Windows.Forms.TextBox();
			this.i_FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.i_OracleRadioButton = new System.Windows.Forms.RadioButton();
			this.i_OdbcRadioButton = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.i_SqlNativeRadioButton = new System.Windows.Forms.RadioButton();
			this.i_OleDbRadioButton = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// i_DatabaseConnectionStringTextBox
			// 
			this.i_DatabaseConnectionStringTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.i_DatabaseConnectionStringTextBox.Location = new System.Drawing.Point(3, 22);
			this.i_DatabaseConnectionStringTextBox.Name = "i_DatabaseConnectionStringTextBox";
			this.i_DatabaseConnectionStringTextBox.Size = new System.Drawing.Size(623, 20);
			this.i_DatabaseConnectionStringTextBox.TabIndex = 8;
			this.i_DatabaseConnectionStringTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.i_DatabaseConnectionStringTextBox_Validating);
			this.i_DatabaseConnectionStringTextBox.TextChanged += new System.EventHandler(this.i_DatabaseConnectionStringTextBox_TextChanged);
			this.i_DatabaseConnectionStringTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.i_DatabaseConnectionStringTextBox_KeyDown);
			// 
			// i_FolderBrowserDialog
			// 
			this.i_FolderBrowserDialog.Description = "Arbeitsverzeichnis wählen";
			// 
			// i_OracleRadioButton
			// 
			this.i_OracleRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_OracleRadioButton.Location = new System.Drawing.Point(351, -2);
			this.i_OracleRadioButton.Name = "i_OracleRadioButton";
			this.i_OracleRadioButton.Size = new System.Drawing.Size(64, 24);
			this.i_OracleRadioButton.TabIndex = 9;
			this.i_OracleRadioButton.Text = "Oracle";
			// 
			// i_OdbcRadioButton
			// 
			this.i_OdbcRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_OdbcRadioButton.Location = new System.Drawing.Point(281, -2);
			this.i_OdbcRadioButton.Name = "i_OdbcRadioButton";
			this.i_OdbcRadioButton.Size = new System.Drawing.Size(64, 24);
			this.i_OdbcRadioButton.TabIndex = 6;
			this.i_OdbcRadioButton.Text = "Odbc";
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Connection für";
			// 
			// i_SqlNativeRadioButton
			// 
			this.i_SqlNativeRadioButton.Checked = true;
			this.i_SqlNativeRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_SqlNativeRadioButton.Location = new System.Drawing.Point(107, -2);
			this.i_SqlNativeRadioButton.Name = "i_SqlNativeRadioButton";
			this.i_SqlNativeRadioButton.Size = new System.Drawing.Size(104, 24);
			this.i_SqlNativeRadioButton.TabIndex = 2;
			this.i_SqlNativeRadioButton.TabStop = true;
			this.i_SqlNativeRadioButton.Text = "SqlNativeClient";
			this.i_SqlNativeRadioButton.CheckedChanged += new System.EventHandler(this.i_SqlNativeRadioButton_CheckedChanged);
			// 
			// i_OleDbRadioButton
			// 
			this.i_OleDbRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.i_OleDbRadioButton.Location = new System.Drawing.Point(211, -2);
			this.i_OleDbRadioButton.Name = "i_OleDbRadioButton";
			this.i_OleDbRadioButton.Size = new System.Drawing.Size(64, 24);
			this.i_OleDbRadioButton.TabIndex = 4;
			this.i_OleDbRadioButton.Text = "OleDb";
			this.i_OleDbRadioButton.CheckedChanged += new System.EventHandler(this.i_OleDbRadioButton_CheckedChanged);
			// 
			// DbConfigView
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.i_OracleRadioButton);
			this.Controls.Add(this.i_OdbcRadioButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.i_DatabaseConnectionStringTextBox);
			this.Controls.Add(this.i_SqlNativeRadioButton);
			this.Controls.Add(this.i_OleDbRadioButton);
			this.Name = "DbConfigView";
			this.Size = new System.Drawing.Size(626, 46);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		#region UI-Events

		/// <summary>
		/// Enter commits and tests the typed string; Escape puts back the text of the last
		/// connection that passed a test, and does nothing if none has passed yet.
		/// </summary>
		private void i_DatabaseConnectionStringTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Keys.Enter and Keys.Return have the same value, so both checks match a single key.
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
			{
				UpdateDatabaseConnectionString();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				// Die letzte Connection wieder herstellen
				if (i_TestedConnection != null)
				{
					// Only the text is restored; the radio buttons keep their current selection.
					i_DatabaseConnectionStringTextBox.Text = i_TestedConnection.String;
				}
			}
		}

		private void i_DatabaseConnectionStringTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Every keystroke recolours the box against the last tested string.
			SetDatabaseConnectionStringTextBoxBackColor();
		}

		/// <summary>
		/// Runs the test whenever focus leaves the box; e.Cancel is never set, so focus moves on
		/// even when the test fails, and a string already committed with Enter is opened again on
		/// leaving.
		/// </summary>
		private void i_DatabaseConnectionStringTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			UpdateDatabaseConnectionString();
		}

		#endregion


		#region UI-Udaptes

		/// <summary>
		/// Returns true when the typed string opens with the selected provider. A failed Open and
		/// any exception thrown on the way, such as from Connection.Create, both end in a message
		/// box and false, leaving i_TestedConnection unchanged.
		/// </summary>
		private bool UpdateDatabaseConnectionString()
		{
			try
			{
				if (DatabaseConnectionStringValid(i_DatabaseConnectionStringTextBox.Text))
				{
					ConnectionInfo info = this.ConnectionInfo;
					// Example: retesting the same text with the same provider keeps
					// i_TestedConnection and raises nothing, while switching from OleDb to Odbc
					// with identical text counts as a change.
					if (i_TestedConnection == null || i_TestedConnection.String != info.String || i_TestedConnection.Type != info.Type)
					{
						i_TestedConnection = info;
						// Handlers receive null instead of a config, so they must read
						// ConnectionInfo themselves.
						if(ConfigChanged!=null)
							ConfigChanged(null);
					}
					
					SetDatabaseConnectionStringTextBoxBackColor();

					return true;
				}
				else
				{
					MessageBox.Show("Die Verbindung zur Datenbank ist fehlgeschlagen. Die Änderung wird nicht übernommen.");
					return false;
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show("Die Verbindung zur Datenbank ist fehlgeschlagen. Die Änderung wird nicht übernommen. " + exc.Message);
				return false;
			}
		}

		/// <summary>
		/// Chooses the provider from the radio buttons and reports whether a connection with the
		/// given string can be opened.
		/// </summary>
		private bool DatabaseConnectionStringValid(string	connectionString)
		{
			IDbConnection connection;
			
			int trials = 0;
			// Waits in 50 ms steps while the control still shows a wait cursor; after 101 sleeps,
			// about 5 seconds, it forces the default cursor and continues.
			while(this.Cursor == Cursors.WaitCursor)
			{
				System.Threading.Thread.Sleep(50);
				trials++;

				if(trials > 100)
				{
					this.Cursor = Cursors.Default;
					break;
				}
			}
			// Same button-to-type mapping as the ConnectionInfo getter; with no button checked it
			// falls back to SqlNative.
			ConnectionType type = ConnectionType.SqlNative;
			if(i_OleDbRadioButton.Checked)
			{
				type = ConnectionType.OleDb;
			}
			else if(i_OdbcRadioButton.Checked)
			{
				type = ConnectionType.Odbc;
			}
			else if (i_OracleRadioButton.Checked)
			{
				type = ConnectionType.Oracle;
			}

			// Created outside the try, so an exception from Create escapes to the caller's catch;
			// the wait cursor is set only after it.
			connection = Connection.Create(connectionString, type);

			// The previous cursor is saved so the finally block restores it whether Open succeeds
			// or throws.
			Cursor last = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Any exception from Open is caught and reported as false; Close runs in both
				// cases.
				connection.Open();
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				connection.Close();
                this.Cursor = last;
			}
		}

		/// <summary>
		/// Yellow marks text not yet confirmed by a passing test; only the string is compared, so
		/// changing just the provider keeps the window colour. Example: after "A" passes, typing
		/// "AB" turns yellow and deleting back to "A" restores the window colour.
		/// </summary>
		private void SetDatabaseConnectionStringTextBoxBackColor()
		{
			if (i_TestedConnection == null ||
				i_TestedConnection.String != i_DatabaseConnectionStringTextBox.Text)
			{
				i_DatabaseConnectionStringTextBox.BackColor = Color.LightYellow;
			}
			else
			{
				i_DatabaseConnectionStringTextBox.BackColor = Color.FromKnownColor(KnownColor.Window);
			}
		}

		private void i_OleDbRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			SetDatabaseConnectionStringTextBoxBackColor();
		}

		private void i_SqlNativeRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			SetDatabaseConnectionStringTextBoxBackColor();
		}
		#endregion


		#region Input & Output

        /// <summary>
        /// Getter for the ConnectionInfo
        /// </summary>
        public ConnectionInfo ConnectionInfo
        {
            // Builds a new ConnectionInfo from the current text and checked button, and as a side
            // effect refreshes the text box colour.
            get
            {
                string connectionString = i_DatabaseConnectionStringTextBox.Text;
                ConnectionType type = ConnectionType.Unknown;
                if (i_OleDbRadioButton.Checked)
                {
                    type = ConnectionType.OleDb;
                }
                else if (i_OdbcRadioButton.Checked)
                {
                    type = ConnectionType.Odbc;
                }
                else if (i_OracleRadioButton.Checked)
                {
                    type = ConnectionType.Oracle;
                }
                else
                {
                    type = ConnectionType.SqlNative;
                }
                SetDatabaseConnectionStringTextBoxBackColor();
                return new ConnectionInfo(connectionString, type);
            }
            set
            {
                // EndUpdate in the finally block runs even after the early returns for empty
                // input.
                try
                {
                    i_UpdateController.BeginUpdate();

                    // A null info, or one with a null or empty string, clears the box and selects
                    // SqlNative, ignoring the given type.
                    if (value == null)
                    {
                        i_DatabaseConnectionStringTextBox.Text = string.Empty;
                        i_SqlNativeRadioButton.Checked = true;
                        return;
                    }

                    string connectionString = value.String;
                    if (connectionString == null || connectionString == string.Empty)
                    {
                        i_DatabaseConnectionStringTextBox.Text = string.Empty;
                        i_SqlNativeRadioButton.Checked = true;
                        return;
                    }

                    // Setting the text fires TextChanged; because i_TestedConnection is not
                    // updated here, a loaded string shows yellow until it passes a test.
                    i_DatabaseConnectionStringTextBox.Text = connectionString;

                    switch (value.Type)
                    {
                        case ConnectionType.OleDb:
                            i_OleDbRadioButton.Checked = true;
                            break;
                        case ConnectionType.Odbc:
                            i_OdbcRadioButton.Checked = true;
                            break;
                        case ConnectionType.Oracle:
                            i_OracleRadioButton.Checked = true;
                            break;
                        // Unknown and SqlNative both select the SqlNative button.
                        default:
                            i_SqlNativeRadioButton.Checked = true;
                            break;
                    }
                }
                finally
                {
                    i_UpdateController.EndUpdate();
                }
            }
        }

		#endregion


        /// <summary>
        /// Used only to bracket the ConnectionInfo setter with BeginUpdate and EndUpdate.
        /// </summary>
        UpdateController i_UpdateController = new UpdateController();
        /// <summary>
        /// Last ConnectionInfo that opened successfully, null until the first passing test; Escape,
        /// recolouring and the change check all compare against it.
        /// </summary>
        ConnectionInfo i_TestedConnection;
	}
}

/*
 * Edits an EventLoggerConfig through one group of check boxes and text boxes per severity, plus
 * the mail sending settings. Setting Viewable stores the object and copies its values into the
 * controls through UpdateView. Reading Viewable first makes sure a config exists, then copies the
 * control values back through UpdateData before returning it. The password is kept in the config
 * through Security.SimpleTripleDes and shown decoded in its box.
 */
using System;
using System.Windows.Forms;

namespace AlleLio.Controls
{
	public partial class EventLoggerConfigView : UserControl, Base.IView
	{
		/// <summary>
		/// Shared by both sync methods; stays null until Viewable is set or read, and while null
		/// both methods do nothing.
		/// </summary>
		public EventLoggerConfig i_Config;

		public EventLoggerConfigView()
		{
			InitializeComponent();
		}

		#region IView Members

		public object Viewable
		{
			get
			{
				// Creating the config here means the getter never returns null. A new config is
				// filled from the current control state, not left with its own defaults.
				if (i_Config == null)
					i_Config = new EventLoggerConfig();
				UpdateData();
				return i_Config;
			}
			set
			{
				// Because of the as cast, a value of any other type leaves i_Config null, so
				// UpdateView returns early and the controls keep their previous values.
				i_Config = value as EventLoggerConfig;
				UpdateView();
			}
		}

		public void UpdateData()
		{
			if (i_Config == null)
				return;

			i_Config.InfoToEventLog = i_InfoToEventLogCheckBox.Checked;
			i_Config.InfoToMail = i_InfoToEmailCheckBox.Checked;
			i_Config.ToInfoAddress = i_InfoEmailTextBox.Text;
			i_Config.WarningToEventLog = i_WarningToEventLogCheckBox.Checked;
			i_Config.WarningToMail = i_WarningToEmailCheckBox.Checked;
			i_Config.ToWarningAddress = i_WarningEmailTextBox.Text;
			i_Config.ErrorToEventLog = i_ErrorToEventLogCheckBox.Checked;
			i_Config.ErrorToMail = i_ErrorToEmailCheckBox.Checked;
			i_Config.ToErrorAddress = i_ErrorEmailTextBox.Text;
			i_Config.CriticalErrorToEventLog = i_CriticalErrorToEventLogCheckBox.Checked;
			i_Config.CriticalErrorToMail = i_CriticalErrorToEmailCheckBox.Checked;
			i_Config.ToCriticalErrorAddress = i_CriticalErrorEmailTextBox.Text;

			i_Config.UseInternalMail = i_InternalMailCheckBox.Checked;
			i_Config.FromAddress = i_FromTextBox.Text;
			i_Config.RelayServer = i_RelayServerTextBox.Text;
			i_Config.UserName = i_UserNameTextBox.Text;
			// An empty box stores null instead of an encoded empty string.
			if (i_PasswordTextBox.Text != string.Empty)
				i_Config.Password = Security.SimpleTripleDes.Encode(i_PasswordTextBox.Text);
			else
				i_Config.Password = null;
		}

		public void UpdateView()
		{
			if (i_Config == null)
				return;
			
			i_InfoToEventLogCheckBox.Checked = i_Config.InfoToEventLog;
			// Assigning Checked raises CheckedChanged when the value changes, so the handlers
			// below keep each address box's Enabled state in step with the loaded flag.
			i_InfoToEmailCheckBox.Checked = i_Config.InfoToMail;
			i_InfoEmailTextBox.Text = i_Config.ToInfoAddress;
			i_WarningToEventLogCheckBox.Checked = i_Config.WarningToEventLog;
			i_WarningToEmailCheckBox.Checked = i_Config.WarningToMail;
			i_WarningEmailTextBox.Text =i_Config.ToWarningAddress;
			i_ErrorToEventLogCheckBox.Checked = i_Config.ErrorToEventLog;
			i_ErrorToEmailCheckBox.Checked = i_Config.ErrorToMail ;
			i_ErrorEmailTextBox.Text = i_Config.ToErrorAddress;
			i_CriticalErrorToEventLogCheckBox.Checked = i_Config.CriticalErrorToEventLog;
			i_CriticalErrorToEmailCheckBox.Checked = i_Config.CriticalErrorToMail;
			i_CriticalErrorEmailTextBox.Text = i_Config.ToCriticalErrorAddress;
			
			i_InternalMailCheckBox.Checked = i_Config.UseInternalMail;
			i_FromTextBox.Text = i_Config.FromAddress;
			i_RelayServerTextBox.Text = i_Config.RelayServer;
			i_UserNameTextBox.Text = i_Config.UserName;
			// Any exception from Decode, including one caused by a null Password, clears the box
			// instead of propagating.
			try
			{
				i_PasswordTextBox.Text = Security.SimpleTripleDes.Decode(i_Config.Password);
			}
			catch
			{
				i_PasswordTextBox.Text = null;
			}
		}
		#endregion

		/// <summary>
		/// Wired in the designer. The address box is editable only while Email is checked, but
		/// UpdateData still saves its text when it is disabled.
		/// </summary>
		private void i_InfoToEmailCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			i_InfoEmailTextBox.Enabled = i_InfoToEmailCheckBox.Checked;
		}

		private void i_WarningToEmailCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			i_WarningEmailTextBox.Enabled = i_WarningToEmailCheckBox.Checked;
		}

		private void i_ErrorToEmailCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			i_ErrorEmailTextBox.Enabled = i_ErrorToEmailCheckBox.Checked;
		}

		private void i_CriticalErrorToEmailCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			i_CriticalErrorEmailTextBox.Enabled = i_CriticalErrorToEmailCheckBox.Checked;
		}
	}
}

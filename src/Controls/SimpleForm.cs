using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlleLio.Controls
{
	/// <summary>
	/// Summary description for SimpleForm.
	/// </summary>
	public class SimpleForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;
		private Control i_MainControl;

		public SimpleForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SimpleForm));
			// 
			// SimpleForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(256, 102);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SimpleForm";

		}
		#endregion

		/// <summary>
		/// Setting this replaces the hosted control. The old one is removed but not disposed. A
		/// null value leaves the form empty.
		/// </summary>
		public Control MainControl
		{
			set
			{
				if( i_MainControl != null)
				{
					this.Controls.Remove( i_MainControl );
				}

				i_MainControl = value;

				if( i_MainControl != null)
				{
					// The client area is set to the control's own size before it is added, so the
					// form fits the control.
					ClientSize = new Size( i_MainControl.Width, i_MainControl.Height );
					i_MainControl.Dock = DockStyle.Fill;
					this.Controls.Add( i_MainControl );
				}
			}
			get{ return i_MainControl; }
		}
	}
}

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using AlleLio.Base;

namespace AlleLio.Controls
{
	/// <summary>
	/// Summary description for XmlView.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class XmlView : System.Windows.Forms.UserControl, IXmlView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Xml.XmlElement i_Data;
		private IView i_DefaultView;

		public XmlView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// XmlView
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Name = "XmlView";
			this.Size = new System.Drawing.Size(376, 224);

		}
		#endregion

		/// <summary>
		/// Setting Data rebuilds the displayed view at once.
		/// </summary>
		public System.Xml.XmlElement Data
		{
			get{ return i_Data; }
			set
			{
				i_Data = value;
				UpdateView();
			}
		}

		#region Implementation of IViewable
		public object Viewable
		{
			get{ return i_Data; }
			set
			{
				// A value that is not an XmlElement is stored as null, which leaves the control
				// empty.
				i_Data = value as XmlElement;
				UpdateView();
			}
		}
		#endregion

		#region Implementation of IView
		public void UpdateData()
		{
			// Only a view built by UpdateView from non-null data writes back.
			if (i_DefaultView != null)
				i_DefaultView.UpdateData();
		}

		public void UpdateView()
		{
			// Clearing first means null data leaves an empty control instead of a stale view. The
			// removed controls are disposed.
			Control[] oldControls = new Control[this.Controls.Count];
			this.Controls.CopyTo(oldControls, 0);
			this.Controls.Clear();
			foreach (Control oldControl in oldControls)
				oldControl.Dispose();
			i_DefaultView = null;
			
			if( i_Data == null )
				return;

			i_DefaultView = ViewFactory.CreateDefaultView( i_Data );
			Control uControl = i_DefaultView as Control;

			// If the factory yields no control or a NotFoundView, the raw XML is shown as text
			// instead.
			if( uControl is NotFoundView || uControl == null )
			{
				uControl = new RichTextBox();
				uControl.Text = i_Data.OuterXml;
			}
			uControl.Dock = DockStyle.Fill;
			this.Controls.Add( uControl );
		}
		#endregion
	}
}

/*
 * Stacks child controls vertically. Add places each new control one pixel below the lowest bottom
 * edge among the existing children, and Remove shifts the controls below a removed one up to close
 * the gap. Controls implementing IRemovable are subscribed so that raising RemoveMe removes them
 * from the list.
 */
#define TRACE

using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlleLio.Controls
{
	public class ControlList : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		private RemoveMeDelegate i_RemoveMeDelegate;

		public ControlList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// One delegate instance so that -= in Remove matches the += in Add.
			i_RemoveMeDelegate = new RemoveMeDelegate(this.Remove);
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
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Methods

		public void Add(Control control)
		{
			// A null control is not IRemovable, so nothing is subscribed for it.
			if (control is IRemovable)
			{
				((IRemovable)control).RemoveMe += i_RemoveMeDelegate;
			}
			if (control != null)
			{
				control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
				// Example: children at Top 0, Height 20 and Top 21, Height 30 give max 51, so the
				// new control goes to Top 52.
				int max = 0;
                foreach (Control l_Control in Controls)
				{
					if (l_Control.Height + l_Control.Top > max)
					{
						max = l_Control.Height + l_Control.Top;
					}
				}
				control.Top = max + 1;
				Controls.Add(control);
			}
		}

		public void Remove(object control)
		{
			if (control is Control && this.Controls.Contains((Control)control))
			{
				int l_Top = ((Control)control).Top;
				int l_Height = ((Control)control).Height;
				try
				{
					if (control is IRemovable)
					{
						((IRemovable)control).RemoveMe -= i_RemoveMeDelegate;
					}
				}
				catch
				{
				}
				Controls.Remove((Control)control);
				// Example: removing Top 21, Height 30 moves a control at Top 52 up to 21.
				foreach (Control l_Control in Controls)
				{
					if (l_Control.Top > l_Top)
					{
						l_Control.Top -= l_Height + 1;
					}
				}
			}
		}

		public Control[] GetControls()
		{
			ArrayList l_Controls = new ArrayList();
			foreach (Control l_Control in Controls)
			{
				l_Controls.Add(l_Control);
			}
			// A snapshot array; changing it does not change the Controls collection.
			return l_Controls.ToArray(typeof(Control)) as Control[];
		}
		#endregion
	}
}

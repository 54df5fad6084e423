/*
 * Hosts one "add" control in a top panel above a ControlList. When that control raises AddMe, a
 * clone of the object it passes is appended to the list. Setting AddControl unsubscribes and
 * removes the previous control before hosting and subscribing the new one, so only the current
 * control can add entries.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlleLio.Controls;

namespace AlleLio.Controls
{
	public class AddControlList : System.Windows.Forms.UserControl
	{
        private System.Windows.Forms.Panel i_AddPanel;
        private ControlList i_ControlList;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// One delegate instance is kept so that -= in the setter removes the same subscription
        /// that += made.
        /// </summary>
        private AddMeDelegate i_AddMe;

		public AddControlList()
		{
            InitializeComponent();

            i_AddMe = new AddMeDelegate(AddMe);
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
            this.i_AddPanel = new System.Windows.Forms.Panel();
            this.i_ControlList = new ControlList();
            this.SuspendLayout();
            // 
            // i_AddPanel
            // 
            this.i_AddPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.i_AddPanel.Location = new System.Drawing.Point(0, 0);
            this.i_AddPanel.Name = "i_AddPanel";
            this.i_AddPanel.Size = new System.Drawing.Size(504, 100);
            this.i_AddPanel.TabIndex = 0;
            // 
            // i_ControlList
            // 
            this.i_ControlList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.i_ControlList.Location = new System.Drawing.Point(0, 100);
            this.i_ControlList.Name = "i_ControlList";
            this.i_ControlList.Size = new System.Drawing.Size(504, 132);
            this.i_ControlList.TabIndex = 1;
            // 
            // AddControlList
            // 
            this.Controls.Add(this.i_ControlList);
            this.Controls.Add(this.i_AddPanel);
            this.Name = "AddControlList";
            this.Size = new System.Drawing.Size(504, 232);
            this.ResumeLayout(false);

		}
		#endregion

        public Control AddControl
        {
            get
            {
                // Returns the first panel control, or null when none has been set.
                if (i_AddPanel.Controls.Count > 0)
                {
                    return i_AddPanel.Controls[0];
                }
                return null;
            }
            set
            {
                // alte Control wieder austragen
                if (i_AddPanel.Controls.Count > 0)
                {
                    Control l_OldControl = i_AddPanel.Controls[0];
                    try
                    {
                        if (l_OldControl is IAddable)
                        {
                            ((IAddable)l_OldControl).AddMe -= i_AddMe;
                        }
                    }
                    catch
                    {
                    }
                    i_AddPanel.Controls.Clear();
                }
                // Assigning null only clears the panel.
                if (value != null)
                {
                    Control l_NewControl = value;
                    l_NewControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    i_AddPanel.Controls.Add(value);
                    if (l_NewControl is IAddable)
                    {
                        ((IAddable)l_NewControl).AddMe += i_AddMe;
                    }
                }
            }
        }

        /// <summary>
        /// Only objects that are both Control and ICloneable are used; the clone goes into the
        /// list, so the add control stays in the panel. A clone that is not a Control reaches Add
        /// as null, which ignores it.
        /// </summary>
        public void AddMe(object me)
        {
            if (me != null && me is Control && me is ICloneable)
            {
                i_ControlList.Add((((ICloneable)me).Clone()) as Control);
            }

        }
	}
}

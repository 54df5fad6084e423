/*
 * Placeholder view that shows only a fixed message filling the control, and meets IView by storing
 * whatever Viewable is assigned.
 */
using System.Windows.Forms;

namespace AlleLio.Controls
{
	public class NotFoundView : UserControl, Base.IView
	{
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
		public NotFoundView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Bereinigen der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 150);
			this.label1.TabIndex = 0;
			this.label1.Text = "Es steht keine Ansicht zur Verfügung.";
			// 
			// NotFoundView
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.label1);
			this.Name = "NotFoundView";
			this.Size = new System.Drawing.Size(392, 150);
			this.ResumeLayout(false);
		}
		#endregion
		#region IView Members
		/// <summary>
		/// Kept as given and returned unchanged; nothing here reads or displays it.
		/// </summary>
		private object i_Viewable;
		public object Viewable
		{
			get
			{
				return i_Viewable;
			}
			set
			{
				i_Viewable = value;
			}
		}
		/// <summary>
		/// No control holds editable data, so both sync methods are empty.
		/// </summary>
		public void UpdateData()
		{

		}
		public void UpdateView()
		{

		}
		#endregion
	}
}

/*
 * Shows the modules registered as subkeys of a registry key in a read-only grid and returns the
 * assembly names of the rows the user selects. SetRegistryKey rebuilds the binding source with one
 * RegisteredModuleItem per usable subkey and loads each assembly to fill in its version and
 * status. Typing in the search box highlights matching cells and selects a row when exactly one
 * row matches. The dialog closes with OK from the OK button, Enter or a double click, and the
 * caller then reads SelectedAssemblies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AlleLio.Base.Controls
{
	public class SelectRegisteredModulsForm : Form
	{
		/// <summary>
		/// One grid row; the grid columns bind to these properties by name, so renaming one empties
		/// its column.
		/// </summary>
		public class RegisteredModuleItem
		{
			private string i_Name;
			private string i_Description;
			private string i_AssemblyName;
			private string i_Version;
			private string i_Status;

			public string Name
			{
				get
				{
					return i_Name;
				}
				set
				{
					i_Name = value;
				}
			}

			public string Description
			{
				get
				{
					return i_Description;
				}
				set
				{
					i_Description = value;
				}
			}

			public string AssemblyName
			{
				get
				{
					return i_AssemblyName;
				}
				set
				{
					i_AssemblyName = value;
				}
			}

			public string Version
			{
				get
				{
					return i_Version;
				}
				set
				{
					i_Version = value;
				}
			}

			public string Status
			{
				get
				{
					return i_Status;
				}
				set
				{
					i_Status = value;
				}
			}
		}

		private IContainer components;

		private Panel panel1;

		private Button i_OkayButton;

		private Button i_AbortButton;

		private DataGridView dataGridView1;

		private BindingSource registeredModuleItemBindingSource;

		private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn assemblyNameDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn versionDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn statusDataGridViewTextBoxColumn;

		private TextBox txtGoto;

		private ToolTip toolTip1;

		private Label label1;

		/// <summary>
		/// Reads cell index 2, the third column added in InitializeComponent (the assembly column),
		/// so reordering the columns changes what is returned; a non-string value becomes a null
		/// entry.
		/// </summary>
		public string[] SelectedAssemblies
		{
			get
			{
				List<string> list = new List<string>();
				foreach (DataGridViewRow selectedRow in dataGridView1.SelectedRows)
				{
					try
					{
						list.Add(selectedRow.Cells[2].Value as string);
					}
					catch
					{
					}
				}
				return list.ToArray();
			}
		}

		public SelectRegisteredModulsForm()
		{
			InitializeComponent();
		}

		public void SetRegistryKey(RegistryKey key)
		{
			if (key == null)
			{
				return;
			}
			// Cleared first so a repeated call replaces the list instead of appending to it.
			registeredModuleItemBindingSource.Clear();
			string[] subKeyNames = key.GetSubKeyNames();
			foreach (string subKeyName in subKeyNames)
			{
				RegistryKey registryKey = key.OpenSubKey(subKeyName);
				// Subkeys with fewer than three values are skipped without being listed.
				if (registryKey.ValueCount < 3)
				{
					registryKey.Close();
					continue;
				}
				RegisteredModuleItem registeredModuleItem = new RegisteredModuleItem();
				registeredModuleItem.AssemblyName = registryKey.GetValue("AssemblyName", null) as string;
				if (registeredModuleItem.AssemblyName == null)
				{
					registryKey.Close();
					continue;
				}
				// Any failure here, most likely from Assembly.Load, puts the exception text into
				// Status; the finally block still adds the item, so a module that cannot be loaded
				// is listed with Version left unset.
				try
				{
					registeredModuleItem.Name = registryKey.GetValue("Name", "Name nicht angegeben") as string;
					registeredModuleItem.Description = registryKey.GetValue("Description", "Keine Beschreibung angegeben") as string;
					System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(registeredModuleItem.AssemblyName);
					registeredModuleItem.Status = "OK";
					registeredModuleItem.Version = assembly.FullName;
					if (!string.IsNullOrEmpty(registeredModuleItem.Version) && registeredModuleItem.Version.Contains("Version="))
					{
						try
						{
							registeredModuleItem.Version = Regex.Match(registeredModuleItem.Version, ".+Version\\=(?<V>.+?)(?:,|\\s|$)").Groups["V"].Value;
						}
						catch
						{
						}
					}
				}
				catch (Exception ex)
				{
					registeredModuleItem.Status = ex.ToString();
				}
				finally
				{
					registryKey.Close();
					registeredModuleItemBindingSource.Add(registeredModuleItem);
				}
			}
		}

		private void dataGridView1_DoubleClick(object sender, EventArgs e)
		{
			// Sets OK even when no row is selected, so the caller can get an empty
			// SelectedAssemblies.
			this.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Closing comes from the DialogResult assigned to this button in InitializeComponent, not
		/// from this handler.
		/// </summary>
		private void i_OkayButton_Click(object sender, EventArgs e)
		{
		}

		private void i_AbortButton_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A row matches when any cell contains the text (case-sensitive). Rows without a match are
		/// deselected, and only a single matching row is selected; with "Base" found in two rows
		/// both are highlighted but neither is selected here. Empty text resets every cell and
		/// deselects every row.
		/// </summary>
		private void txtGoto_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// The column's default back colour is used to undo earlier highlighting.
				Color backColor = dataGridView1.Columns[0].DefaultCellStyle.BackColor;
				int matchingRows = 0;
				DataGridViewRow lastMatchingRow = null;
				foreach (DataGridViewRow row in dataGridView1.Rows)
				{
					foreach (DataGridViewCell cell in row.Cells)
					{
						if (!string.IsNullOrEmpty(txtGoto.Text) && (cell.Value as string ?? string.Empty).Contains(txtGoto.Text))
						{
							lastMatchingRow = row;
							cell.Style.BackColor = Color.LightYellow;
						}
						else
						{
							cell.Style.BackColor = backColor;
						}
					}
					// lastMatchingRow equals this row only if one of its own cells matched.
					if (lastMatchingRow != row)
					{
						row.Selected = false;
					}
					else
					{
						matchingRows++;
					}
				}
				if (matchingRows == 1)
				{
					lastMatchingRow.Selected = true;
				}
			}
			catch
			{
			}
		}

		private void dataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			// OK stays disabled until a row is selected.
			i_OkayButton.Enabled = dataGridView1.SelectedRows != null && dataGridView1.SelectedRows.Count > 0;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(AlleLio.Base.Controls.SelectRegisteredModulsForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.i_OkayButton = new System.Windows.Forms.Button();
			this.i_AbortButton = new System.Windows.Forms.Button();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.assemblyNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.versionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.statusDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.registeredModuleItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.txtGoto = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.registeredModuleItemBindingSource).BeginInit();
			this.SuspendLayout();
			this.panel1.Controls.Add(this.txtGoto);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.i_OkayButton);
			this.panel1.Controls.Add(this.i_AbortButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 437);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(956, 30);
			this.panel1.TabIndex = 1;
			this.i_OkayButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.i_OkayButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.i_OkayButton.Location = new System.Drawing.Point(797, 4);
			this.i_OkayButton.Name = "i_OkayButton";
			this.i_OkayButton.Size = new System.Drawing.Size(75, 23);
			this.i_OkayButton.TabIndex = 1;
			this.i_OkayButton.Text = "OK";
			this.i_OkayButton.UseVisualStyleBackColor = true;
			this.i_OkayButton.Click += new System.EventHandler(i_OkayButton_Click);
			this.i_AbortButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.i_AbortButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.i_AbortButton.Location = new System.Drawing.Point(878, 4);
			this.i_AbortButton.Name = "i_AbortButton";
			this.i_AbortButton.Size = new System.Drawing.Size(75, 23);
			this.i_AbortButton.TabIndex = 2;
			this.i_AbortButton.Text = "Abbrechen";
			this.i_AbortButton.UseVisualStyleBackColor = true;
			this.i_AbortButton.Click += new System.EventHandler(i_AbortButton_Click);
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AutoGenerateColumns = false;
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(this.nameDataGridViewTextBoxColumn, this.descriptionDataGridViewTextBoxColumn, this.assemblyNameDataGridViewTextBoxColumn, this.versionDataGridViewTextBoxColumn, this.statusDataGridViewTextBoxColumn);
			this.dataGridView1.DataSource = this.registeredModuleItemBindingSource;
			dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle;
			this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView1.Location = new System.Drawing.Point(0, 0);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowTemplate.Height = 35;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new System.Drawing.Size(956, 437);
			this.dataGridView1.TabIndex = 2;
			this.dataGridView1.DoubleClick += new System.EventHandler(dataGridView1_DoubleClick);
			this.dataGridView1.SelectionChanged += new System.EventHandler(dataGridView1_SelectionChanged);
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			this.nameDataGridViewTextBoxColumn.ReadOnly = true;
			this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
			this.descriptionDataGridViewTextBoxColumn.HeaderText = "Beschreibung";
			this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
			this.descriptionDataGridViewTextBoxColumn.ReadOnly = true;
			this.assemblyNameDataGridViewTextBoxColumn.DataPropertyName = "AssemblyName";
			this.assemblyNameDataGridViewTextBoxColumn.HeaderText = "Assembly";
			this.assemblyNameDataGridViewTextBoxColumn.Name = "assemblyNameDataGridViewTextBoxColumn";
			this.assemblyNameDataGridViewTextBoxColumn.ReadOnly = true;
			this.versionDataGridViewTextBoxColumn.DataPropertyName = "Version";
			this.versionDataGridViewTextBoxColumn.FillWeight = 50f;
			this.versionDataGridViewTextBoxColumn.HeaderText = "Version";
			this.versionDataGridViewTextBoxColumn.Name = "versionDataGridViewTextBoxColumn";
			this.versionDataGridViewTextBoxColumn.ReadOnly = true;
			this.statusDataGridViewTextBoxColumn.DataPropertyName = "Status";
			this.statusDataGridViewTextBoxColumn.FillWeight = 50f;
			this.statusDataGridViewTextBoxColumn.HeaderText = "Status";
			this.statusDataGridViewTextBoxColumn.Name = "statusDataGridViewTextBoxColumn";
			this.statusDataGridViewTextBoxColumn.ReadOnly = true;
			this.registeredModuleItemBindingSource.DataSource = typeof(AlleLio.Base.Controls.SelectRegisteredModulsForm.RegisteredModuleItem);
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Suche in Liste ->";
			this.txtGoto.Location = new System.Drawing.Point(104, 5);
			this.txtGoto.Name = "txtGoto";
			this.txtGoto.Size = new System.Drawing.Size(342, 20);
			this.txtGoto.TabIndex = 4;
			this.toolTip1.SetToolTip(this.txtGoto, "Eintrag, der Volltext in obiger Liste gesucht werden soll.");
			this.txtGoto.TextChanged += new System.EventHandler(txtGoto_TextChanged);
			this.AcceptButton = this.i_OkayButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.i_AbortButton;
			this.ClientSize = new System.Drawing.Size(956, 467);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.panel1);
			this.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
			this.Name = "SelectRegisteredModulsForm";
			this.Text = "Modul wählen";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
			((System.ComponentModel.ISupportInitialize)this.registeredModuleItemBindingSource).EndInit();
			this.ResumeLayout(false);
		}
	}
}

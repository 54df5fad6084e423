using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace AlleLio.Base
{
	/// <summary>
	/// A XiDataGridTextBoxColumn allows to color the background of different cells
	/// of this column. 
	/// </summary>
	public class XiDataGridTextBoxColumn : DataGridTextBoxColumn
	{
		/// <summary>
		/// These colors are used for the background color of the row. There are tables with
		/// a related color by default.
		/// </summary>
		private Color[] i_RowColors = new Color[0];

		/// <summary>
		/// The column in the Datatable that contains the colors.
		/// </summary>
		private string i_ColorColumn = String.Empty;

		/// <summary>
		/// Initializes a new instance of the XiDataGridTextBoxColumn class.
		/// </summary>
		public XiDataGridTextBoxColumn() : base()
		{			
		}

		/// <summary>
		/// Initialize the colors of the rows of this column.
		/// </summary>
		/// <param name="colors">The colors of the individual rows are defined in this array.</param>
		/// <param name="colorColumnName">The column in the corresponding data table that contains the colors.</param>
		public void Init(Color[] colors, string colorColumnName)
		{
			// Colors and column name are stored as given; a null for either is rejected here
			// instead of failing later inside Paint.
			if (colors == null) throw new ArgumentNullException("colors");
			if (colorColumnName == null) throw new ArgumentNullException("colorColumnName");
			this.i_RowColors = colors;
			this.i_ColorColumn = colorColumnName;
		}

		/// <summary>
		/// Draws the elements in the specified Graphics object, using the specified parameters.
		/// </summary>
		/// <param name="graphics">Specifies the Graphics object.</param>
		/// <param name="bounds">Specifies a rectangle for the column information using coordinates relative to the object.</param>
		/// <param name="binding">Used to access the  DataGridTableStyle property.</param>
		/// <param name="rowNum">A zero-based Integer that specifies the row position of the data validating for this object.</param>
		/// <remarks>Mainly the same as original implementation but handle the colors different way.</remarks>
		protected override void Paint(Graphics graphics, Rectangle bounds, CurrencyManager binding, int rowNum)
		{
			// Routes the short overload through the right-to-left aware overload with left
			// alignment.
			this.Paint (graphics, bounds, binding, rowNum, false);
		}
		
		/// <summary>
		/// Draws the elements in the specified Graphics object, using the specified parameter.
		/// </summary>
		/// <param name="graphics">Specifies the Graphics object.</param>
		/// <param name="bounds">Specifies a rectangle for the column information using coordinates relative to the object.</param>
		/// <param name="binding">Used to access the  DataGridTableStyle property.</param>
		/// <param name="rowNum">A zero-based Integer that specifies the row position of the data validating for this object.</param>
		/// <param name="alignToRight">A Boolean that specifies that the column is displaying Arabic or Hebrew RTL languages.</param>
		/// <remarks>Mainly the same as original implementation but handle the colors different way.</remarks>
		protected override void Paint(Graphics graphics, Rectangle bounds, CurrencyManager binding, int rowNum, bool alignToRight)
		{
			// White is the fallback background whenever the color column cannot be read or its
			// index is past the end of the array.
			int colorIndex = 0;
			SolidBrush rowColor = new SolidBrush(Color.White);

			try
			{
				// The color index is read from the row that is current in the binding, not from
				// rowNum, and the column value must unbox as a 16-bit integer or the cast throws.
				colorIndex = (Int16)((binding.Current as DataRowView)[this.i_ColorColumn]);
				object value = this.GetColumnValueAtRow(binding, rowNum);
				string text = value.ToString();
				// An index at or beyond the array length keeps the white brush; a negative index
				// makes the indexer throw, and the catch below keeps white as well.
				if (this.i_RowColors.Length > colorIndex)
				{
					rowColor.Color = this.i_RowColors[colorIndex];
				}
			}
			catch(Exception)
			{
			}
			
			// The computed brush replaces any back brush, and the text is always drawn in black.
			this.Paint (graphics, bounds, binding, rowNum, rowColor, Brushes.Black, alignToRight);
			rowColor.Dispose();
		}

		/// <summary>
		/// Draws the elements in the specified Graphics object, using the specified parameters.
		/// </summary>
		/// <param name="g">Specifies the Graphics object.</param>
		/// <param name="bounds">Specifies a rectangle for the column information using coordinates relative to the object.</param>
		/// <param name="binding">Used to access the  DataGridTableStyle property.</param>
		/// <param name="rowNum">A zero-based Integer that specifies the row position of the data validating for this object.</param>
		/// <param name="backBrush">Not used; the background is taken from the color column.</param>
		/// <param name="foreBrush">Not used; the text is drawn in black.</param>
		/// <param name="alignToRight">A Boolean that specifies that the column is displaying Arabic or Hebrew RTL languages.</param>
		/// <remarks>Mainly the same as original implementation but handle the colors different way.
		/// Special handling of the ForeColor was removed for XP-Themes.
		/// </remarks>
		protected override void Paint(Graphics g,
			Rectangle bounds,
			CurrencyManager binding,
			int rowNum,
			Brush backBrush,
			Brush foreBrush,
			bool alignToRight)
		{
			int colorIndex = 0;
			SolidBrush rowColor = new SolidBrush(Color.White);
			
			try
			{
				// In this overload the color index comes from the row at rowNum in the bound
				// DataView, so binding.List must be a DataView; otherwise the cast throws and the
				// row stays white.
				colorIndex = (Int16)((DataView)binding.List)[rowNum][this.i_ColorColumn];
				object value = this.GetColumnValueAtRow(binding, rowNum);
				string text = value.ToString();
				if (this.i_RowColors.Length > colorIndex)
				{
					rowColor.Color = this.i_RowColors[colorIndex];
				}
			}
			catch(Exception)
			{
			}
			
			// The backBrush and foreBrush arguments are ignored, and the row brush and a black
			// fore brush go to the base painter.
			base.Paint (g, bounds, binding, rowNum, rowColor, Brushes.Black, alignToRight);
			rowColor.Dispose();
		}
	}
}

using System;
using System.Windows.Forms;

namespace AlleLio
{
	/// <summary>
	/// Ein <see cref="System.Windows.Forms.ListViewItem">ListViewItem</see>, das neben seiner Anzeigefähigkeit
	/// ein umliegendes Objekt implementiert.
	/// </summary>
	public class ObjectListViewItem : ListViewItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="dataObject">Das eingehende Objekt.</param>
		public ObjectListViewItem(Object dataObject) : base(dataObject.ToString()) 
		{
			// The constructor calls dataObject.ToString() for the item text, so null throws;
			// ToString below still guards null.
			i_DataObject = dataObject;
		}

		/// <summary>
		/// Liefert das umliegende Object.
		/// </summary>
		public Object DataObject 
		{
			get {return i_DataObject;}
		}
		
		/// <summary>
		/// Liefert den Anzeigetext des DataObjects  
		/// </summary>
		/// <returns>text des DataObjects</returns>
		public override string ToString()
		{
			if (i_DataObject != null)
				return i_DataObject.ToString();
				
			return String.Empty;
		}

		private Object i_DataObject;	// das Data-object
	}
}

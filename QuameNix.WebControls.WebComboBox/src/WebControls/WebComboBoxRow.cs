/*
 * Holds one result row of the combo box: a name, a string value, its cells, the data item it was
 * built from, that item's index in the data source, and a link back to the combo box. A typed row
 * list built on CollectionBase comes with it.
 */
using System.Collections;

namespace QuameNix.WebControls
{
	/// <summary>
	/// Represents a result item.
	/// </summary>
	public class WebComboBoxRow
	{
		private string name;
		private string _value;
		private WebComboBoxCellCollection cells;
		private object dataRow;
		private int dataSourceIndex;
		private WebComboBox combo;

		public WebComboBoxRow()
		{
			// The cell list is created here, so Cells is non-null until a caller assigns null.
			cells = new WebComboBoxCellCollection();
		}

		public string Name
		{
			get{ return name; }
			set{ name=value; }
		}

		public string Value
		{
			get{ return _value; }
			set{ _value=value; }
		}

		public WebComboBoxCellCollection Cells
		{
			get{ return cells; }
			set{ cells=value; }
		}

		public object DataRow
		{
			get{ return dataRow; }
			set{ dataRow=value; }
		}

		/// <summary>
		/// Set by whoever builds the row; nothing here checks it against the data source.
		/// </summary>
		public int DataSourceIndex
		{
			get{ return dataSourceIndex; }
			set{ dataSourceIndex=value; }
		}

		public WebComboBox Combo
		{
			get{ return combo; }
			set{ combo=value; }
		}
	}

	public class WebComboBoxRowCollection : System.Collections.CollectionBase
	{
		public WebComboBoxRowCollection(){}

		public int Add(WebComboBoxRow item)
		{
			// Returns the index the new row got; duplicates and null are accepted.
			return InnerList.Add(item);
		}

		public WebComboBoxRow this[int index]
		{
			get{ return (WebComboBoxRow)InnerList[index]; }
			set{ InnerList[index]=value; }
		}
	}
}

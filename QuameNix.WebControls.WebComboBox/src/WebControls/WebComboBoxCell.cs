/*
 * Holds the data for one cell of a result row: its value, display text, image, tooltip and an
 * optional style, plus a typed list of such cells built on CollectionBase. A cell's links to its
 * column and its row are plain settable properties, and nothing here keeps them consistent with
 * the collections that hold the cell.
 */
using System.Collections;
using System.Web.UI.WebControls;

namespace QuameNix.WebControls
{
	/// <summary>
	/// Represents a cell in a WebComboBoxRow.
	/// </summary>
	public class WebComboBoxCell
	{
		private string name;
		private object _value;
		private WebComboBoxColumn column;
		private WebComboBoxRow row;
		private Unit width;
		private string text;
		private string image;
		private string tooltipText;
		private WebStyle style;
		private object tag;


		public WebComboBoxCell()
		{
		}

		public string Name
		{
			get{ return name; }
			set{ name=value; }
		}

		public object Value
		{
			get{ return _value; }
			set{ _value=value; }
		}

		public WebComboBoxColumn Column
		{
			get{ return column; }
			set{ column=value; }
		}

		public WebComboBoxRow Row
		{
			get{ return row; }
			set{ row=value; }
		}

		public string Text
		{
			get{ return text; }
			set{ text=value; }
		}

		public Unit Width
		{
			get{ return width; }
			set{ width=value; }
		}

		public string Image
		{
			get{ return image; }
			set{ image=value; }
		}

		public string TooltipText
		{
			get{ return tooltipText; }
			set{ tooltipText=value; }
		}

		public WebStyle Style
		{
			// Creates an empty style on first read, so merely reading Style makes HasStyle true
			// from then on; code that only needs to know whether a style was ever assigned should
			// test HasStyle instead.
			get{ if(style==null) style=new WebStyle(); return style; }
			set{ style=value; }
		}

		public object Tag
		{
			get{ return tag; }
			set{ tag=value; }
		}

                public bool HasStyle
                {
                        // Reads the field directly, so it does not create a style as a side
                        // effect.
                        get { return (style != null); }
                }
 
	}

	public class WebComboBoxCellCollection : System.Collections.CollectionBase
	{
		public WebComboBoxCellCollection(){}

		public int Add(WebComboBoxCell item)
		{
			// Returns the index the new cell got; neither null nor an already added cell is
			// rejected.
			return InnerList.Add(item);
		}

		public WebComboBoxCell this[int index]
		{
			get{ return (WebComboBoxCell)InnerList[index]; }
			set{ InnerList[index]=value; }
		}
	}
}

/*
 * Describes one display column of the combo box (header, width, alignment, type, bound data field,
 * format string and style) and saves or restores those settings through the ASP.NET view state
 * contract. Each column writes its settings to a fixed-order object array, and the column
 * collection writes one such array per column, in list order. On load the collection hands each
 * saved entry back to the column at the same index, so the columns must be rebuilt in the same
 * order before view state is restored.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace QuameNix.WebControls
{    
    /// <summary>
    /// The Combo back-reference is kept out of view state and must be set again after each request.
    /// </summary>
    public class WebComboBoxColumn : IStateManager
    {
        private string name;
        private Unit width;
        private string headerText;
        private WebColumnType columnType;
        private WebColumnAlign headerAlign;
        private WebColumnAlign contentAlign;
        private string cellImage;
        private bool hidden;
        private string dataTextField;
        private string dataFormattingString;
        private WebStyle columnStyle;
        private WebComboBox combo;        

        /// <summary>
        /// HeaderAlign and ContentAlign are not set here and keep the enum's zero value, Left,
        /// which matches their DefaultValue attributes.
        /// </summary>
        public WebComboBoxColumn()
        {
            name=String.Empty;
            width=Unit.Empty;
            headerText=String.Empty;
            columnType=WebColumnType.Text;
            cellImage=String.Empty;
            hidden=false;
            dataTextField=String.Empty;
            // Null rather than empty, matching the DefaultValue(null) attribute on
            // DataFormattingString.
            dataFormattingString=null;
        }        

        [DefaultValue("")]
        public string Name
        {
            get{ return name; }
            set{ name=value; }
        }

        [DefaultValue(typeof(Unit), "")]
        public Unit Width
        {
            get{ return width; }
            set{ width=value; }
        }

        [DefaultValue("")]
        public string HeaderText
        {
            get{ return headerText; }
            set{ headerText=value; }
        }

        [DefaultValue(typeof(WebColumnType), "Text")]
        public WebColumnType ColumnType
        {
            get{ return columnType; }
            set{ columnType=value; }
        }

        [DefaultValue(typeof(WebColumnAlign), "Left")]
        public WebColumnAlign HeaderAlign
        {
            get{ return headerAlign; }
            set{ headerAlign=value; }
        }

        [DefaultValue(typeof(WebColumnAlign), "Left")]
        public WebColumnAlign ContentAlign
        {
            get{ return contentAlign; }
            set{ contentAlign=value; }
        }

        [DefaultValue("")]
        public string CellImage
        {
            get{ return cellImage; }
            set{ cellImage=value; }
        }

        [DefaultValue(false)]
        public bool Hidden
        {
            get{ return hidden; }
            set{ hidden=value; }
        }

        [DefaultValue("")]
        public string DataTextField
        {
            get{ return dataTextField; }
            set{ dataTextField=value; }
        }

        [DefaultValue(null)]
        public string DataFormattingString
        {
            get{ return dataFormattingString; }
            set{ dataFormattingString=value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty),Bindable(true)]
        public WebStyle ColumnStyle
        {
            get
            { 
                // The style is created on first read. Because IsTrackingViewState is always true,
                // a new style starts tracking its own changes at once, so changes made after
                // creation are included in SaveViewState.
                if(columnStyle==null)
                {
                    columnStyle=new WebStyle();
                    if (IsTrackingViewState)
                        ((IStateManager) columnStyle).TrackViewState();
                }
                return columnStyle; 
            }
        }        

        [Browsable(false)]
        public WebComboBox Combo
        {
            get{ return combo; }
            set{ combo=value; }
        }

        public override string ToString()
        {
            return this.Name;
        }        

        /// <summary>
        /// No-op; tracking is reported as always on through IsTrackingViewState.
        /// </summary>
        public void TrackViewState()
        {
        }

        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTrackingViewState
        {
            get{ return true; }
        }

        public object SaveViewState()
        {            
            // A column whose style was never read stores null here, and LoadViewState then leaves
            // the style uncreated.
            object wcbcstyle = (columnStyle != null) ? ((IStateManager) columnStyle).SaveViewState() : null;            
            // The positions in this array are the indexes LoadViewState reads, so adding or
            // reordering an entry means changing both methods together. Value-type fields such as
            // columnType, hidden and width are boxed and never null, so they are always restored.
            return new object[] {
                wcbcstyle,
                this.cellImage,                
                this.columnType,
                this.contentAlign,
                this.dataFormattingString,
                this.dataTextField,
                this.headerAlign,
                this.headerText,               
                this.hidden,
                this.name,                
                this.width
                    };
        }

        /// <summary>
        /// A saved null string, for example a DataFormattingString that was never set, leaves the
        /// current value in place instead of clearing it.
        /// </summary>
        public void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] state = (object[]) savedState;
                
                // Reading ColumnStyle creates the style, and starts its tracking, before the saved
                // style state is applied to it.
                if (state[0] != null)
                   ((IStateManager) this.ColumnStyle).LoadViewState(state[0]);
               
                if (state[1] != null)
                    this.CellImage = (string) state[1];                
                if (state[2] != null)
                    this.ColumnType = (WebColumnType) state[2];
                if (state[3] != null)
                    this.ContentAlign = (WebColumnAlign) state[3];
                if (state[4] != null)
                    this.DataFormattingString = (string) state[4];
                if (state[5] != null)
                    this.DataTextField = (string) state[5];
                if (state[6] != null)
                    this.HeaderAlign = (WebColumnAlign) state[6];
                if (state[7] != null)
                    this.HeaderText = (string) state[7];                
                if (state[8] != null)
                    this.Hidden = (bool) state[8];
                // For a column saved with Name "Code" and Hidden true, state[9] is "Code" and
                // state[8] is true, so both properties come back unchanged.
                if (state[9] != null)
                    this.Name = (string) state[9];                
                if (state[10] != null)
                    this.Width = (Unit) state[10];              
            }
        }
     }    

	/// <summary>
	/// Typed column list that also saves and restores the state of every column it holds.
	/// </summary>
	public class WebComboBoxColumnCollection : System.Collections.CollectionBase, IStateManager
	{
		public WebComboBoxColumnCollection()
		{
		}

		public int Add(WebComboBoxColumn item)
		{
			// Returns the index the new column got, which is also its slot in the saved state
			// array.
			return InnerList.Add(item);
		}

		public WebComboBoxColumn this[int index]
		{
			get{ return (WebComboBoxColumn)InnerList[index]; }
			set{ InnerList[index]=value; }
		}

        #region IStateManager Members
        public void TrackViewState()
        {
        }

        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTrackingViewState
        {
            get{ return true; }
        }

        public object SaveViewState()
        {
            // Produces one entry per list slot, in order; a null slot gives a null entry.
            System.Collections.ArrayList results = new System.Collections.ArrayList();
            
            foreach (WebComboBoxColumn web_combo_box_column in this.InnerList)
            {
                object saved_state = (web_combo_box_column != null) ? web_combo_box_column.SaveViewState() : null;
                results.Add(saved_state);
            }
            return results.ToArray(typeof(object));
        }

        /// <summary>
        /// Entry i goes to the column at index i, so the collection must already hold at least as
        /// many columns, in the same order, as when it was saved; null entries are skipped.
        /// </summary>
        public void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] state = (object[]) savedState;

                for (int i = 0; i < state.Length; i++)
                    if (state[i] != null)
                        ((IStateManager) this.InnerList[i]).LoadViewState(state[i]);
            }
        }
        #endregion
    }
}

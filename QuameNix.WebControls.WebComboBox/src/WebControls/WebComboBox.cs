namespace QuameNix.WebControls
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.Design;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Xml;
	using System.IO;
	using System.Drawing;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Text.RegularExpressions;
	using QuameNix.Licensing;
	using System.Data;
	using System.Xml.Serialization;
	

	/// <summary>
	/// 	<para>
	///         Represents an enhanced ASP.NET combobox.</para>
	/// </summary>
	[DesignerAttribute("QuameNix.WebControls.WebComboBoxDesigner")]
	[ParseChildren(true)]
	[PersistChildren(false)]
	[DefaultPropertyAttribute("Text")]
	[ToolboxData("<{0}:WebComboBox runat=server></{0}:WebComboBox>")]
	[LicenseProvider(typeof(QuameNix.Licensing.QuameNixLicenseProvider))]
	public class WebComboBox : WebControl, IPostBackDataHandler, IPostBackEventHandler
	{
		#region "Private Fields..."

		/// <summary>
		///		Current page number
		/// </summary>
		private int pageNo = 0;

		/// <summary>
		/// 	Number of the pages in the result
		/// </summary>
		private int pageCount;

		/// <summary>
		/// 	Number of the itens in the result
		/// </summary>
		private int itemCount;

		/// <summary>
		/// 	Current text in the textbox
		/// </summary>
		private string textToSearch;

		/// <summary>
		/// 	Stores the Text property
		/// </summary>
		private string text;

		/// <summary>
		/// 	Stores the path of the Search button image
		/// </summary>
		private string searchImage;

		/// <summary>
		/// 	Stores the path of the Search button image when the mouse is above the image
		/// </summary>
		private string searchImageOver;

		/// <summary>
		/// 	Stores the path of the image which shows the "more results" button
		/// </summary>
		private string moreImage;

		/// <summary>
		/// 	Stores the CSS layout base
		/// </summary>
		private string baseCssLayout;

		/// <summary>
		/// 	Defines if the status box is visible
		/// </summary>
		private bool statusBoxVisible;
		
		/// <summary>
		/// 	Defines if the columns headers are visible
		/// </summary>
		private bool columnHeadersVisible;

		/// <summary>
		/// 	Position of the status box
		/// </summary>
		private VerticalPosition statusBoxPosition;

		/// <summary>
		/// 	Amount of pixels to move on the the result box horizontal coordinate
		/// </summary>
		private int resultBoxOffsetX;
		
		/// <summary>
		/// 	Amount of pixels to move on the the result box vertical coordinate
		/// </summary>
		private int resultBoxOffsetY;

		/// <summary>
		/// 	Number of milliseconds to delay a request after change the combo's text.
		/// </summary>
		private int latency;

		/// <summary>
		/// 	Minimum number of characters to request when the combo's text is changed.
		/// </summary>
		private int minCharsToRequest;

		/// <summary>
		/// 	Stores the value of the AutoPostBack property
		/// </summary>
		private bool autoPostBack;

		/// <summary>
		/// 	Stores the DataSource property
		/// </summary>
		private object dataSource;

		/// <summary>
		/// 	Stores the DataMember property
		/// </summary>
		private string dataMember;

		/// <summary>
		/// 	Stores the DataTextField property
		/// </summary>
		private string dataTextField;

		/// <summary>
		/// 	Stores the DataValueField property
		/// </summary>
		private string dataValueField;

		/// <summary>
		/// 	Stores the FrameStyle property
		/// </summary>
		private WebStyle frameStyle;

		/// <summary>
		/// 	Stores the FrameOverStyle property
		/// </summary>
		private WebStyle frameOverStyle;

		/// <summary>
		/// 	Stores the HeaderStyle property
		/// </summary>
		private WebStyle headerStyle;

		/// <summary>
		/// 	Stores the TextBoxStyle property
		/// </summary>
		private WebStyle textBoxStyle;

		/// <summary>
		/// 	Stores the TextBoxOverStyle property
		/// </summary>
		private WebStyle textBoxOverStyle;

		/// <summary>
		/// 	Stores the ResultBoxStyle property
		/// </summary>
		private WebStyle resultBoxStyle;

		/// <summary>
		/// 	Stores the StatusBoxStyle property
		/// </summary>
		private WebStyle statusBoxStyle;

		/// <summary>
		/// 	Stores the MoreButtonStyle property
		/// </summary>
		private WebStyle moreButtonStyle;

		/// <summary>
		/// 	Stores the MoreButtonOverStyle property
		/// </summary>
		private WebStyle moreButtonOverStyle;

		/// <summary>
		/// 	Stores the RowStyle propery
		/// </summary>
		private WebStyle rowStyle;

		/// <summary>
		/// 	Stores the SelectedRowStyle property
		/// </summary>
		private WebStyle selectedRowStyle;

		/// <summary>
		/// 	Stores the WebComboBoxColumnCollection
		/// </summary>
		private WebComboBoxColumnCollection columns;

		/// <summary>
		/// 	Stores the WebComboBoxRowCollection
		/// </summary>
		private WebComboBoxRowCollection rows;

		/// <summary>
		/// 	Stores the WebComboBoxServiceButtonCollection
		/// </summary>
		private WebComboBoxServiceButtonCollection serviceButtons;

		/// <summary>
		/// 	Stores the Value property
		/// </summary>
		private string _value;

		/// <summary>
		/// 	Stores the text that appears when the combo is retrieving data
		/// </summary>
		private string loadingText;

		/// <summary>
		/// 	Stores the text that appears when the combo retrieve a search with no results
		/// </summary>
		private string noResultText;

		/// <summary>
		/// 	Stores the retrievedTextFormat
		/// </summary>
		private string retrievedTextFormat;

		/// <summary>
		/// 	Used to store the text SearchText property
		/// </summary>
		private string searchText;

		/// <summary>
		/// 	Size of the pages. When zero, the paging function is disabled
		/// </summary>
		private int pageSize;

		/// <summary>
		/// 	Number of items on the data source that will be used to compose pages
		/// </summary>
		private int virtualItemCount;

		/// <summary>
		/// 	Stores the OnItemSelected property
		/// </summary>
		private string onItemSelected;

		/// <summary>
		/// 	Stores the OnItemUnselected property
		/// </summary>
		private string onItemUnselected;

		/// <summary>
		/// 	Stores the OnItemClick property
		/// </summary>
		private string onItemClick;

		/// <summary>
		/// 	Stores the OnRequest property
		/// </summary>
		private string onRequest;

		/// <summary>
		/// 	Stores the OnInitialize property
		/// </summary>
		private string onInitialize;

		/// <summary>
		/// 	Stores the OnResponse property
		/// </summary>
		private string onResponse;

		/// <summary>
		/// 	Stores the OnResponseError property
		/// </summary>
		private string onResponseError;

		/// <summary>
		/// 	Stores the browser's type
		/// </summary>
		private UserAgentType userAgent;

		/// <summary>
		/// 	Stores the license of this component
		/// </summary>
		private QuameNixLicense license = null;

		#endregion
		#region "Events..."

		/// <summary>
		/// 	Raised when the SelectedItem property changes between posts to the server.
		/// </summary>
		public event SelectedItemChangedEventHandler SelectedItemChanged;

		/// <summary>
		///		Raised when the comboBox is going to retrieve more items
		/// </summary>
		public event InitializeDataSourceEventHandler InitializeDataSource;

		/// <summary>
		/// 	Raised when a row is bound
		/// </summary>
		public event BindRowEventHandler BindRowEvent;

		/// <summary>
		/// 	Raised when a service button is clicked
		/// </summary>
		public event ServiceButtonOnClickEventHandler ServiceButtonOnClick;

		#endregion
		#region "Constructors"

		/// <summary>
		/// LicenseManager.Validate throws when no valid license is found, so construction fails
		/// before any default is set.
		/// </summary>
		public WebComboBox()
		{
			// License checking

			this.license = (QuameNixLicense)LicenseManager.Validate(typeof(WebComboBox),this);

			// In trial mode, a shared Random is placed in the application cache for RenderContent.
			if ( license.LicenseDescription == "Trial" )
			{
				if ( HttpContext.Current != null )
				{
					System.Random aux = (System.Random)HttpContext.Current.Cache.Get("RandomNumber");

					if ( aux == null )
					{
						aux = new System.Random();
						// RenderContent reads this instance back under the same key and locks on
						// it.
						HttpContext.Current.Cache.Insert("RandomNumber",aux);
					}
				}
			}

			// Initializing the default values
			this.text								= "";
			this.searchImage						= "";
			this.moreImage							= "./img/wcb_more.gif"; 
			this.baseCssLayout						= "Default";
			this.statusBoxVisible					= true;
			this.columnHeadersVisible				= true;
			this.statusBoxPosition					= VerticalPosition.Top;
			this.resultBoxOffsetX					= 0;
			this.resultBoxOffsetY					= 0;
			this.latency							= 500;
			this.minCharsToRequest					= 0;
			this.AutoPostBack						= false;
			// View state is off by default, so none of the values saved in SaveViewState survive a
			// postback unless EnableViewState is turned on.
			base.EnableViewState					= false;
			this.dataSource							= "";
			this.dataMember							= "";
			this.dataTextField						= "";
			this.dataValueField						= "";
			this.frameStyle							= null;
			this.frameOverStyle						= null;
			this.headerStyle						= null;
			this.textBoxStyle						= null;
			this.textBoxOverStyle					= null;
			this.resultBoxStyle						= null;
			this.statusBoxStyle						= null;
			this.moreButtonStyle					= null;
			this.moreButtonOverStyle				= null;
			this.rowStyle							= null;
			this.selectedRowStyle					= null;
			this.columns							= new WebComboBoxColumnCollection();
			this.rows								= new WebComboBoxRowCollection();
			this.serviceButtons						= new  WebComboBoxServiceButtonCollection(); 
			this.loadingText						= "Loading...";
			this.noResultText						= "No result";
			this.retrievedTextFormat				= "{retrieved} of {total} items retrieved";
			this.searchText							= "Searching";
			this.pageSize							= 20;
			// -1 marks VirtualItemCount as unset, which lets DataBind page the source itself.
			this.virtualItemCount					= -1;
			this.pageNo								= 0;
			this.pageCount							= 0;
			this.itemCount							= 0;
			this.textToSearch						= "";
			this._value								= "";
			this.Width								= 200;
		}

		#endregion
		#region "Properties"

		/// <summary>
		/// 	<para>Gets a reference to the WebComboBoxColumnCollection, that represents
		///     the columns on WebComboBox.</para>
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WebComboBoxColumnCollection Columns
		{
			get
			{
				return this.columns;
			}
		}

		/// <summary>
		/// 	<para>Gets a reference to the WebComboBoxServiceButtonCollection, that represents
		///     the service buttons on WebComboBox.</para>
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WebComboBoxServiceButtonCollection ServiceButtons 
		{
			get
			{
				return this.serviceButtons;
			}
		}

		/// <summary>
		/// 	<para>This property is not used.</para>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor
		{
			// The getter is overridden alone, so reading always returns an empty value, whatever
			// was assigned. The same applies to the other unused appearance properties below.
			get
			{
				return Color.Empty;
			}
		}

		/// <summary>
		/// 	<para>This property is not used</para>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColor
		{
			get
			{
				return Color.Empty;
			}
		}

		/// <summary>
		/// 	<para>This property is not used</para>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderColor
		{
			get
			{
				return Color.Empty;
			}
		}

		/// <summary>
		/// 	<para>This property is not used</para>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BorderStyle BorderStyle
		{
			get
			{
				return BorderStyle.NotSet;
			}
		}

		/// <summary>
		/// 	<para>This property is not used</para>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Unit BorderWidth
		{
			get
			{
				return Unit.Empty;
			}
		}

		/// <summary>
		/// 	<para>This property is not used</para>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string CssClass
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// 	<para>This property is not used</para>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override FontInfo Font
		{
			get
			{
				// Reading Font always returns null, so code that reads its sub-properties must
				// check for null first.
				return null;
			}
		}

		/// <summary>
		/// 	<para>Gets the license for this component</para>
		/// </summary>
		/// <value>
		/// 	<para>The license for this component</para>
		/// </value>
		[Browsable(false)]
		public QuameNixLicense License
		{
			get
			{
				return this.license;
			}
		}

		/// <summary>
		///		<para>Gets or sets the Value</para>
		/// </summary>
		/// <value>
		///		<para>The Value</para>
		/// </value>
		[Browsable(false)]
		public string Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		/// <summary>
		/// 	<para>Gets a collection of WebComboBoxRow</para>
		/// </summary>
		/// <value>
		/// 	<para>A collection of WebComboBoxRow</para>
		/// </value>
		[Browsable(false)]
		public WebComboBoxRowCollection Rows
		{
			get
			{
				return this.rows;
			}
		}

		/// <summary>
		///		<para>Gets or sets the DataSource</para>
		/// </summary>
		/// <value>
		///		<para>The DataSource</para>
		/// </value>
		[DefaultValue("")]
		[Category("Data")]
		public object DataSource
		{
			get
			{
				return this.dataSource;
			}
			set
			{
				this.dataSource = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the DataTextField</para>
		/// </summary>
		/// <value>
		///		<para>The DataTextField</para>
		/// </value>
		[DefaultValue("")]
		[Category("Data")]
		public string DataTextField
		{
			get
			{
				return this.dataTextField;
			}
			set
			{
				this.dataTextField = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the DataValueField</para>
		/// </summary>
		/// <value>
		///		<para>The DataValueField</para>
		/// </value>
		[DefaultValue("")]
		[Category("Data")]
		public string DataValueField
		{
			get
			{
				return this.dataValueField;
			}
			set
			{
				this.dataValueField = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the DataMember</para>
		/// </summary>
		/// <value>
		///		<para>The DataMember</para>
		/// </value>
		[DefaultValue("")]
		[Category("Data")]
		public string DataMember
		{
			get
			{
				return this.dataMember;
			}
			set
			{
				this.dataMember = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the AutoPostBack</para>
		/// </summary>
		/// <value>
		///		<para>The AutoPostBack</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool AutoPostBack
		{
			get
			{
				return this.autoPostBack;
			}
			set
			{
				this.autoPostBack = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the EnableViewState</para>
		/// </summary>
		/// <value>
		///		<para>The EnableViewState</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(false)]
		[Category("Behavior")]
		public override bool EnableViewState
		{
			get
			{
				return base.EnableViewState;
			}
			set
			{
				base.EnableViewState = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the Latency</para>
		/// </summary>
		/// <value>
		///		<para>The Latency</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(500)]
		[Category("Behavior")]
		public int Latency
		{
			get
			{
				return this.latency;
			}
			set
			{
				this.latency = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the MinCharsToRequest</para>
		/// </summary>
		/// <value>
		///		<para>The MinCharsToRequest</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(0)]
		[Category("Behavior")]
		public int MinCharsToRequest
		{
			get
			{
				return this.minCharsToRequest;
			}
			set
			{
				this.minCharsToRequest = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the BaseCssLayout</para>
		/// </summary>
		/// <value>
		///		<para>The BaseCssLayout</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Appearance")]
		[TypeConverter(typeof(LayoutListConverter))]
		public string BaseCssLayout
		{
			get
			{
				// A null layout falls back to the first defined layout name, or to "" when none
				// are defined. Once chosen, the value is kept in the field.
				if ( this.baseCssLayout == null )
					if ( DefinedCssLayouts.LayoutList.Length > 0)
						this.baseCssLayout = DefinedCssLayouts.LayoutList[0];
					else
						this.baseCssLayout = "";

				return this.baseCssLayout;
			}
			set
			{
				this.baseCssLayout = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the SearchImage</para>
		/// </summary>
		/// <value>
		///		<para>The SearchImage</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Appearance")]
		public string SearchImage
		{
			get
			{
				return this.searchImage;
			}
			set
			{
				this.searchImage = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the SearchImageOver</para>
		/// </summary>
		/// <value>
		///		<para>The SearchImageOver</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Appearance")]
		public string SearchImageOver
		{
			get
			{
				return this.searchImageOver;
			}
			set
			{
				this.searchImageOver = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the MoreImage</para>
		/// </summary>
		/// <value>
		///		<para>The MoreImage</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("./img/wcb_more.gif")]
		[Category("Appearance")]
		public string MoreImage
		{
			get
			{
				return this.moreImage;
			}
			set
			{
				this.moreImage = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the LoadingText</para>
		/// </summary>
		/// <value>
		///		<para>The LoadingText</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("Loading...")]
		[Category("Appearance")]
		public string LoadingText
		{
			get
			{
				return this.loadingText;
			}
			set
			{
				this.loadingText = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the NoResultText</para>
		/// </summary>
		/// <value>
		///		<para>The NoResultText</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("No result")]
		[Category("Appearance")]
		public string NoResultText
		{
			get
			{
				return this.noResultText;
			}
			set
			{
				this.noResultText = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the RetrievedTextFormat</para>
		/// </summary>
		/// <value>
		///		<para>The RetrievedTextFormat</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("{retrieved} of {total} items retrieved")]
		[Category("Appearance")]
		public string RetrievedTextFormat
		{
			get
			{
				return this.retrievedTextFormat;
			}
			set
			{
				this.retrievedTextFormat = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the SearchText</para>
		/// </summary>
		/// <value>
		///		<para>The SearchText</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("Searching")]
		[Category("Appearance")]
		public string SearchText
		{
			get
			{
				return this.searchText;
			}
			set
			{
				this.searchText = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the StatusBoxVisible</para>
		/// </summary>
		/// <value>
		///		<para>The StatusBoxVisible</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(true)]
		[Category("Appearance")]
		public bool StatusBoxVisible
		{
			get
			{
				return this.statusBoxVisible;
			}
			set
			{
				this.statusBoxVisible = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the ColumnHeadersVisible</para>
		/// </summary>
		/// <value>
		///		<para>The ColumnHeadersVisible</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(true)]
		[Category("Appearance")]
		public bool ColumnHeadersVisible
		{
			get
			{
				return this.columnHeadersVisible;
			}
			set
			{
				this.columnHeadersVisible = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the StatusBoxPosition</para>
		/// </summary>
		/// <value>
		///		<para>The StatusBoxPosition</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(VerticalPosition.Top)]
		[Category("Appearance")]
		public VerticalPosition StatusBoxPosition
		{
			get
			{
				return this.statusBoxPosition;
			}
			set
			{
				this.statusBoxPosition = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the Text</para>
		/// </summary>
		/// <value>
		///		<para>The Text</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Appearance")]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the ResultBoxOffsetX</para>
		/// </summary>
		/// <value>
		///		<para>The ResultBoxOffsetX</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(0)]
		[Category("Appearance")]
		public int ResultBoxOffsetX
		{
			get
			{
				return this.resultBoxOffsetX;
			}
			set
			{
				this.resultBoxOffsetX = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the ResultBoxOffsetY</para>
		/// </summary>
		/// <value>
		///		<para>The ResultBoxOffsetY</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(0)]
		[Category("Appearance")]
		public int ResultBoxOffsetY
		{
			get
			{
				return this.resultBoxOffsetY;
			}
			set
			{
				this.resultBoxOffsetY = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the PageSize</para>
		/// </summary>
		/// <value>
		///		<para>The PageSize</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(20)]
		[Category("Paging")]
		public int PageSize
		{
			get
			{
				return this.pageSize;
			}
			set
			{
				this.pageSize = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the VirtualItemCount</para>
		/// </summary>
		/// <value>
		///		<para>The VirtualItemCount</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue(-1)]
		[Category("Paging")]
		public int VirtualItemCount
		{
			get
			{
				return this.virtualItemCount;
			}
			set
			{
				this.virtualItemCount = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the OnItemSelected</para>
		/// </summary>
		/// <value>
		///		<para>The OnItemSelected</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Client Events")]
		public string OnItemSelected
		{
			get
			{
				return this.onItemSelected;
			}
			set
			{
				this.onItemSelected = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the OnItemUnselected</para>
		/// </summary>
		/// <value>
		///		<para>The OnItemUnselected</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Client Events")]
		public string OnItemUnselected
		{
			get
			{
				return this.onItemUnselected;
			}
			set
			{
				this.onItemUnselected = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the OnItemClick</para>
		/// </summary>
		/// <value>
		///		<para>The OnItemClick</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Client Events")]
		public string OnItemClick
		{
			get
			{
				return this.onItemClick;
			}
			set
			{
				this.onItemClick = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the OnInitialize</para>
		/// </summary>
		/// <value>
		///		<para>The OnInitialize</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Client Events")]
		public string OnInitialize
		{
			get
			{
				return this.onInitialize;
			}
			set
			{
				this.onInitialize = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the OnRequest</para>
		/// </summary>
		/// <value>
		///		<para>The OnRequest</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Client Events")]
		public string OnRequest
		{
			get
			{
				return this.onRequest;
			}
			set
			{
				this.onRequest = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the OnResponse</para>
		/// </summary>
		/// <value>
		///		<para>The OnResponse</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Client Events")]
		public string OnResponse
		{
			get
			{
				return this.onResponse;
			}
			set
			{
				this.onResponse = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the OnResponseError</para>
		/// </summary>
		/// <value>
		///		<para>The OnResponseError</para>
		/// </value>
		[Bindable(true)]
		[DefaultValue("")]
		[Category("Client Events")]
		public string OnResponseError
		{
			get
			{
				return this.onResponseError;
			}
			set
			{
				this.onResponseError = value;
			}
		}

		/// <summary>
		///		<para>Gets or sets the FrameStyle</para>
		/// </summary>
		/// <value>
		///		<para>The FrameStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle FrameStyle
		{
			get
			{
				if ( this.frameStyle == null )
				{
					this.frameStyle = new WebStyle();
					// A style created after tracking has begun must start tracking at once.
					// Otherwise changes made to it on this request would not be saved by
					// SaveViewState.
					if ( this.IsTrackingViewState )
						((IStateManager)this.frameStyle).TrackViewState();
				}

				return this.frameStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the FrameOverStyle</para>
		/// </summary>
		/// <value>
		///		<para>The FrameOverStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle FrameOverStyle
		{
			get
			{
				if ( this.frameOverStyle == null )
				{
					this.frameOverStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.frameOverStyle).TrackViewState();
				}

				return this.frameOverStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the HeaderStyle</para>
		/// </summary>
		/// <value>
		///		<para>The HeaderStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle HeaderStyle
		{
			get
			{
				if ( this.headerStyle == null )
				{
					this.headerStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.headerStyle).TrackViewState();
				}

				return this.headerStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the TextBoxStyle</para>
		/// </summary>
		/// <value>
		///		<para>The TextBoxStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle TextBoxStyle
		{
			get
			{
				if ( this.textBoxStyle == null )
				{
					this.textBoxStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.textBoxStyle).TrackViewState();
				}

				return this.textBoxStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the TextBoxOverStyle</para>
		/// </summary>
		/// <value>
		///		<para>The TextBoxOverStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle TextBoxOverStyle
		{
			get
			{
				if ( this.textBoxOverStyle == null )
				{
					this.textBoxOverStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.textBoxOverStyle).TrackViewState();
				}

				return this.textBoxOverStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the ResultBoxStyle</para>
		/// </summary>
		/// <value>
		///		<para>The ResultBoxStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle ResultBoxStyle
		{
			get
			{
				if ( this.resultBoxStyle == null )
				{
					this.resultBoxStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.resultBoxStyle).TrackViewState();
				}

				return this.resultBoxStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the StatusBoxStyle</para>
		/// </summary>
		/// <value>
		///		<para>The StatusBoxStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle StatusBoxStyle
		{
			get
			{
				if ( this.statusBoxStyle == null )
				{
					this.statusBoxStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.statusBoxStyle).TrackViewState();
				}

				return this.statusBoxStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the MoreButtonStyle</para>
		/// </summary>
		/// <value>
		///		<para>The MoreButtonStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle  MoreButtonStyle
		{
			get
			{
				if ( this.moreButtonStyle == null )
				{
					this.moreButtonStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.moreButtonStyle).TrackViewState();
				}

				return this.moreButtonStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the MoreButtonOverStyle</para>
		/// </summary>
		/// <value>
		///		<para>The MoreButtonOverStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle MoreButtonOverStyle
		{
			get
			{
				if ( this.moreButtonOverStyle == null )
				{
					this.moreButtonOverStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.moreButtonOverStyle).TrackViewState();
				}

				return this.moreButtonOverStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the RowStyle</para>
		/// </summary>
		/// <value>
		///		<para>The RowStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle RowStyle
		{
			get
			{
				if ( this.rowStyle == null )
				{
					this.rowStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.rowStyle).TrackViewState();
				}

				return this.rowStyle;
			}
		}

		/// <summary>
		///		<para>Gets or sets the SelectedRowStyle</para>
		/// </summary>
		/// <value>
		///		<para>The SelectedRowStyle</para>
		/// </value>
		[Bindable(true)]
		[Category("Style")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public WebStyle SelectedRowStyle
		{
			get
			{
				if ( this.selectedRowStyle == null )
				{
					this.selectedRowStyle = new WebStyle();
					if ( this.IsTrackingViewState )
						((IStateManager)this.selectedRowStyle).TrackViewState();
				}

				return this.selectedRowStyle;
			}
		}

		#endregion
		#region "SaveViewState / TrackViewState / LoadViewState"

		protected override object SaveViewState()
		{
			// Saves all the control properties
			

			this.ViewState["baseCssLayout"] = BaseCssLayout;
			this.ViewState["columnHeadersVisible"] = ColumnHeadersVisible;
			this.ViewState["loadingText"] = LoadingText;
			this.ViewState["moreImage"] = MoreImage;
			this.ViewState["noResultText"] = NoResultText;
			this.ViewState["retrievedTextFormat"] = RetrievedTextFormat;
			this.ViewState["searchImage"] = SearchImage;
			this.ViewState["searchImageOver"] = SearchImageOver;
			this.ViewState["searchText"] = SearchText;
			this.ViewState["statusBoxPosition"] = StatusBoxPosition;
			this.ViewState["statusBoxVisible"] = StatusBoxVisible;
			this.ViewState["latency"] = Latency;
			this.ViewState["resultBoxOffsetX"] = ResultBoxOffsetX;
			this.ViewState["resultBoxOffsetY"] = ResultBoxOffsetY;
			this.ViewState["minCharsToRequest"] = MinCharsToRequest;
			this.ViewState["pageSize"] = PageSize;
			this.ViewState["onItemSelected"] = onItemSelected;
			this.ViewState["onItemUnselected"] = onItemUnselected;
			this.ViewState["onItemClick"] = onItemClick;
			this.ViewState["onInitialize"] = onInitialize;
			this.ViewState["onRequest"] = onRequest;
			this.ViewState["onResponse"] = onResponse;
			this.ViewState["onResponseError"] = onResponseError;

			// The property values are written into ViewState above, before base.SaveViewState
			// runs, so that they are included in baseState. Moving those writes below this line
			// would drop them from the saved state.
			object baseState				= base.SaveViewState();
			object frameStyleState			= ( this.frameStyle != null			? ((IStateManager)this.frameStyle).SaveViewState()			: null );
			object frameOverStyleState		= ( this.frameOverStyle != null		? ((IStateManager)this.frameOverStyle).SaveViewState()		: null );
			object headerStyleState			= ( this.headerStyle != null		? ((IStateManager)this.headerStyle).SaveViewState()			: null );
			object textBoxStyleState		= ( this.textBoxStyle != null		? ((IStateManager)this.textBoxStyle).SaveViewState()		: null );
			object textBoxOverStyleState	= ( this.textBoxOverStyle != null	? ((IStateManager)this.textBoxOverStyle).SaveViewState()	: null );
			object resultBoxStyleState		= ( this.resultBoxStyle != null		? ((IStateManager)this.resultBoxStyle).SaveViewState()		: null );
			object statusBoxStyleState		= ( this.statusBoxStyle != null		? ((IStateManager)this.statusBoxStyle).SaveViewState()		: null );
			object moreButtonStyleState		= ( this.moreButtonStyle != null	? ((IStateManager)this.moreButtonStyle).SaveViewState()		: null );
			object moreButtonOverStyleState = ( this.moreButtonOverStyle != null? ((IStateManager)this.moreButtonOverStyle).SaveViewState(): null );
			object rowStyleState			= ( this.rowStyle != null			? ((IStateManager)this.rowStyle).SaveViewState()			: null );
			object selectedRowStyleState	= ( this.selectedRowStyle != null	? ((IStateManager)this.selectedRowStyle).SaveViewState()	: null );
			object columnsState				= ( this.columns != null			? this.columns.SaveViewState()								: null );
			object serviceButtonsState		= ( this.serviceButtons != null     ? this.serviceButtons.SaveViewState()                       : null );
			// The slot order here is the contract with LoadViewState, which reads the same slots
			// by index 0 to 13. Adding or reordering a style means changing both methods together.
			object[] state = {baseState, frameStyleState, frameOverStyleState, headerStyleState, 
								 textBoxStyleState, textBoxOverStyleState, resultBoxStyleState, statusBoxStyleState,
								 moreButtonStyleState, moreButtonOverStyleState, rowStyleState, selectedRowStyleState,
								 columnsState, serviceButtonsState};
			return state;
		}

		/// <summary>
		/// Only styles that already exist are tracked here. Styles created later are tracked by
		/// their property getters, which check IsTrackingViewState.
		/// </summary>
		protected override void TrackViewState()
		{
			base.TrackViewState();

			if ( this.frameStyle != null )
				((IStateManager)this.frameStyle).TrackViewState();

			if ( this.frameOverStyle != null )
				((IStateManager)this.frameOverStyle).TrackViewState();

			if ( this.headerStyle != null )
				((IStateManager)this.headerStyle).TrackViewState();

			if ( this.textBoxStyle != null )
				((IStateManager)this.textBoxStyle).TrackViewState();

			if ( this.textBoxOverStyle != null )
				((IStateManager)this.textBoxOverStyle).TrackViewState();

			if ( this.resultBoxStyle != null )
				((IStateManager)this.resultBoxStyle).TrackViewState();

			if ( this.statusBoxStyle != null )
				((IStateManager)this.statusBoxStyle).TrackViewState();

			if ( this.moreButtonStyle != null )
				((IStateManager)this.moreButtonStyle).TrackViewState();

			if ( this.moreButtonOverStyle != null )
				((IStateManager)this.moreButtonOverStyle).TrackViewState();

			if ( this.rowStyle != null )
				((IStateManager)this.rowStyle).TrackViewState();

			if ( this.selectedRowStyle != null )
				((IStateManager)this.selectedRowStyle).TrackViewState();

			if ( this.columns != null )
				this.columns.TrackViewState();

			if ( this.serviceButtons != null )
				this.serviceButtons.TrackViewState();
		}

		protected override void LoadViewState(object savedState)
		{
			if (savedState != null)
			{
				// Each slot is applied through the public getter, not the field, so a style or
				// collection missing on this request is created lazily before it receives its
				// saved state.
				object[] myState = (object[])savedState;

				if (myState[0] != null)
					base.LoadViewState(myState[0]);

				if (myState[1] != null)
					((IStateManager)this.FrameStyle).LoadViewState(myState[1]);

				if (myState[2] != null)
					((IStateManager)this.FrameOverStyle).LoadViewState(myState[2]);

				if (myState[3] != null)
					((IStateManager)this.HeaderStyle).LoadViewState(myState[3]);

				if (myState[4] != null)
					((IStateManager)this.TextBoxStyle).LoadViewState(myState[4]);

				if (myState[5] != null)
					((IStateManager)this.TextBoxOverStyle).LoadViewState(myState[5]);

				if (myState[6] != null)
					((IStateManager)this.ResultBoxStyle).LoadViewState(myState[6]);

				if (myState[7] != null)
					((IStateManager)this.StatusBoxStyle).LoadViewState(myState[7]);

				if (myState[8] != null)
					((IStateManager)this.MoreButtonStyle).LoadViewState(myState[8]);

				if (myState[9] != null)
					((IStateManager)this.MoreButtonOverStyle).LoadViewState(myState[9]);

				if (myState[10] != null)
					((IStateManager)this.RowStyle).LoadViewState(myState[10]);

				if (myState[11] != null)
					((IStateManager)this.SelectedRowStyle).LoadViewState(myState[11]);

				if (myState[12] != null)
					this.Columns.LoadViewState(myState[12]);

				if (myState[13] != null)
					this.ServiceButtons.LoadViewState(myState[13]);

				// These casts assume SaveViewState wrote every key. Unboxing a missing bool, int
				// or enum entry would throw, whereas a missing string entry just becomes null.
				this.BaseCssLayout = (string)this.ViewState["baseCssLayout"];
				this.ColumnHeadersVisible = (bool)this.ViewState["columnHeadersVisible"];
				this.LoadingText = (string)this.ViewState["loadingText"];
				this.MoreImage = (string)this.ViewState["moreImage"];
				this.NoResultText = (string)this.ViewState["noResultText"];
				this.RetrievedTextFormat = (string)this.ViewState["retrievedTextFormat"];
				this.SearchImage = (string)this.ViewState["searchImage"];
				this.SearchImageOver = (string)this.ViewState["searchImageOver"]; 
				this.SearchText = (string)this.ViewState["searchText"];
				this.StatusBoxPosition = (VerticalPosition)this.ViewState["statusBoxPosition"];
				this.StatusBoxVisible = (bool)this.ViewState["statusBoxVisible"];
				this.Latency = (int)this.ViewState["latency"];
				this.MinCharsToRequest = (int)this.ViewState["minCharsToRequest"];
				this.ResultBoxOffsetX = (int)this.ViewState["resultBoxOffsetX"];
				this.ResultBoxOffsetY = (int)this.ViewState["resultBoxOffsetY"];
				this.PageSize = (int)this.ViewState["pageSize"];
				this.OnItemSelected = (string)this.ViewState["onItemSelected"];
				this.OnItemUnselected = (string)this.ViewState["onItemUnselected"];
				this.OnItemClick = (string)this.ViewState["onItemClick"];
				this.OnInitialize = (string)this.ViewState["onInitialize"];
				this.OnRequest = (string)this.ViewState["onRequest"];
				this.OnResponse = (string)this.ViewState["onResponse"];
				this.OnResponseError = (string)this.ViewState["onResponseError"];
			}
		}
		#endregion
		#region "Render"

		protected override void Render(HtmlTextWriter output)
		{
			// The style block comes first so that the per-control classes are defined before the
			// elements that use them.
			this.RenderStyles(output);
			this.RenderFrame(output);

			this.RenderResultBox(output);
			// The script is emitted after every element whose id it is built from.
			this.RenderInitializeScript(output);
		}

		private void RenderStyles(HtmlTextWriter output)
		{
			output.RenderBeginTag(HtmlTextWriterTag.Style);
			output.WriteLine("<!--");

			string styleString;
			if ( (styleString = this.HeaderStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-header {" + styleString + "}");

			if ( (styleString  = this.FrameStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-frame {" + styleString + "}");

			if ( (styleString  = this.FrameOverStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-frameOver {" + styleString + "}");

			if ( (styleString  = this.TextBoxStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-textBox {" + styleString + "}");

			if ( (styleString  = this.TextBoxOverStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-textBoxOver {" + styleString + "}");

			if ( (styleString  = this.ResultBoxStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-resultBox {" + styleString + "}");

			if ( (styleString  = this.StatusBoxStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-statusBox {" + styleString + "}");

			if ( (styleString  = this.MoreButtonStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-moreButton {" + styleString + "}");

			if ( (styleString  = this.MoreButtonOverStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-moreButtonOver {" + styleString + "}");

			if ( (styleString  = this.RowStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-row {" + styleString + "}");

			if ( (styleString  = this.SelectedRowStyle.GetStyleString()) != string.Empty )
				output.WriteLine("." + this.UniqueID + "-selectedRow {" + styleString + "}");

			// The class suffix uses the index in Columns, hidden columns included. It therefore
			// does not match the visible-cell numbering used for the c names in BindRow.
			for (int i=0; i < this.Columns.Count; i++)
			{
				WebComboBoxColumn col = this.Columns[i];

				if ( !col.Hidden )
				{
					styleString  = col.ColumnStyle.GetStyleString();

					if ( col.ContentAlign == WebColumnAlign.Center )
						styleString += "text-align:center";

					if ( col.ContentAlign == WebColumnAlign.Right )
						styleString += "text-align:right";

					if ( styleString != string.Empty )
						output.WriteLine("." + this.UniqueID + "-column" + i + " {" + styleString + "}");
				}
			}

			output.WriteLine("-->");
			output.RenderEndTag();
		}

		private void RenderFrame(HtmlTextWriter output)
		{
			string frameStyle = string.Empty;

			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_frame");
			output.AddAttribute(HtmlTextWriterAttribute.Class, this.ComposeClassName("frame"));
			output.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
			
			// When the control is not visible, it is still rendered and hidden with display:none,
			// so its elements remain in the page.
			if (!this.Visible)
			{
				output.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				frameStyle += "display:none;";
			}

			if (!this.Enabled)
			{
				output.AddAttribute(HtmlTextWriterAttribute.Disabled, "true");
				// A disabled control is drawn at 40 percent opacity in greyscale using IE filters,
				// in addition to the disabled attribute.
				output.AddStyleAttribute(HtmlTextWriterStyle.Filter, "progid:DXImageTransform.Microsoft.Alpha(Opacity=40), progid:DXImageTransform.Microsoft.BasicImage(grayscale=1)");
			}

			output.AddAttribute("loadingtext", (this.LoadingText != null ? this.LoadingText : ""));
			output.AddAttribute("noresulttext", (this.NoResultText != null ? this.NoResultText : ""));
			output.AddAttribute("retrievedtextformat", (this.RetrievedTextFormat != null ? this.RetrievedTextFormat : ""));
			output.AddAttribute("searchtext", (this.SearchText != null ? this.SearchText : ""));
			output.AddAttribute("autopostback", this.AutoPostBack.ToString());
			output.AddAttribute("basecsslayout", this.BaseCssLayout);

			// Client event attributes are written only when they are set, so an empty handler
			// leaves the attribute out entirely.
			if ( this.OnItemSelected != null && this.OnItemSelected != "" )
				output.AddAttribute("onitemselected", this.OnItemSelected);
			
			if ( this.OnItemUnselected != null && this.OnItemUnselected != "" )
				output.AddAttribute("onitemunselected", this.OnItemUnselected);

			if ( this.OnItemClick != null && this.OnItemClick != "" )
				output.AddAttribute("onitemclick", this.OnItemClick);

			if ( this.OnInitialize != null && this.OnInitialize != "" )
				output.AddAttribute("oninitialize", this.OnInitialize);

			if ( this.OnRequest != null && this.OnRequest != "" )
				output.AddAttribute("onrequest", this.OnRequest);

			if ( this.OnResponse != null && this.OnResponse != "" )
				output.AddAttribute("onresponse", this.OnResponse);

			if ( this.OnResponseError != null && this.OnResponseError != "" )
				output.AddAttribute("onresponseerror", this.OnResponseError);

			output.AddStyleAttribute(HtmlTextWriterStyle.ZIndex, this.Style["Z-INDEX"]);
			frameStyle += "Z-INDEX:" + this.Style["Z-INDEX"] + ";";

			output.AddStyleAttribute(HtmlTextWriterStyle.Top, this.Style["TOP"]);
			frameStyle += "TOP:" + this.Style["TOP"] + ";";

			output.AddStyleAttribute(HtmlTextWriterStyle.Left, this.Style["LEFT"]);
			frameStyle += "LEFT:" + this.Style["LEFT"] + ";";

			output.AddStyleAttribute(HtmlTextWriterStyle.Position, this.Style["POSITION"]);
			frameStyle += "POSITION:" + this.Style["POSITION"] + ";";

			output.AddStyleAttribute(HtmlTextWriterStyle.Width, this.Width.ToString());
			frameStyle += "WIDTH:" + this.Width.ToString() + ";";

			output.AddStyleAttribute("font-size", "0");
			frameStyle += "font-size:0;";

			// For an Html32TextWriter, the same declarations collected in frameStyle are written
			// as a literal style attribute. Each AddStyleAttribute above needs a matching addition
			// to the string.
			if ( output is Html32TextWriter ) 
				output.AddAttribute(HtmlTextWriterAttribute.Style, frameStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Div);

			this.RenderTextBox(output);
			this.RenderSearch(output);

			output.RenderEndTag();

			// The hidden value input sits outside the frame div but keeps the UniqueID_value name
			// read back in OnInit.
			this.RenderValue(output);
		}

		private void RenderTextBox(HtmlTextWriter output)
		{
			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_textBox");
			output.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_textBox");

			if (this.TabIndex != 0)
				output.AddAttribute(HtmlTextWriterAttribute.Tabindex, this.TabIndex.ToString());

			if (this.AccessKey != string.Empty)
				output.AddAttribute(HtmlTextWriterAttribute.Accesskey, this.AccessKey);

			if (!this.Enabled)
				output.AddAttribute(HtmlTextWriterAttribute.Disabled, "true");

			output.AddAttribute(HtmlTextWriterAttribute.Class, this.ComposeClassName("textBox"));
			output.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			output.AddAttribute(HtmlTextWriterAttribute.Value, this.Text);
			output.AddAttribute("latency", this.Latency.ToString());
			output.AddAttribute("mincharstorequest", this.MinCharsToRequest.ToString());

			output.AddAttribute(HtmlTextWriterAttribute.Value, (this.Text != null ? this.Text : ""));

			string positionExtraStyle = "";
			// The POSITION comparison is case-insensitive. Absolute positioning aligns the text
			// box to the top, and everything else aligns it to the middle.
			if ( this.Style["POSITION"] != null && this.Style["POSITION"].ToLower() == "absolute" )
			{
				output.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "top");
				positionExtraStyle += "vertical-align:top;";
			}
			else
			{
				output.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "middle");
				positionExtraStyle += "vertical-align:middle;";
			}
			
			if ( output is Html32TextWriter ) 
				output.AddAttribute(HtmlTextWriterAttribute.Style, positionExtraStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Input);
			output.RenderEndTag();
		}

		private void RenderValue(HtmlTextWriter output)
		{
			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_value");
			output.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + "_value");
			output.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");

			output.AddAttribute(HtmlTextWriterAttribute.Value, this.Value);

			output.RenderBeginTag(HtmlTextWriterTag.Input);
			output.RenderEndTag();
		}

		private void RenderSearch(HtmlTextWriter output)
		{
			string extraStyle = "";
			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_search");
			output.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
			extraStyle += "cursor:pointer;";
			output.AddStyleAttribute("font-size", "0px");
			extraStyle += "font-size:0px;";
			
			if ( output is Html32TextWriter ) 
				output.AddAttribute(HtmlTextWriterAttribute.Style, extraStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Span);

			// A blank or whitespace-only SearchImage counts as unset. In that case the image name
			// is built from the layout. For example, "Default" gives ./img/wcb_searchDefault.gif
			// and ./img/wcb_searchDefaultOver.gif, and an empty layout gives ./img/wcb_search.gif.
			if ( this.SearchImage != null && !this.SearchImage.Trim().Equals(string.Empty) )
				output.AddAttribute(HtmlTextWriterAttribute.Src, this.SearchImage);
			else
				output.AddAttribute(HtmlTextWriterAttribute.Src, "./img/wcb_search" + this.BaseCssLayout + ".gif");

			if ( this.SearchImageOver != null && !this.SearchImageOver.Trim().Equals(string.Empty) )
				output.AddAttribute("srcOver", this.SearchImageOver);
			else
				output.AddAttribute("srcOver", "./img/wcb_search" + this.BaseCssLayout + "Over.gif");

			output.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "top");
			extraStyle = "vertical-align:top;";
			
			if ( output is Html32TextWriter )
				output.AddAttribute(HtmlTextWriterAttribute.Style, extraStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Img);
			output.RenderEndTag();

			// For browsers with HTML 3.2 renderering, we will add a hidden image to
			// preload the 'mouse over' image
			if ( output is Html32TextWriter ) 
			{
				// The hidden copy uses the same fallback rule as the srcOver attribute above, so
				// both always point to the same file.
				if ( this.SearchImageOver != null && !this.SearchImageOver.Trim().Equals(string.Empty) )
					output.AddAttribute(HtmlTextWriterAttribute.Src, this.SearchImageOver);
				else
					output.AddAttribute(HtmlTextWriterAttribute.Src, "./img/wcb_search" + this.BaseCssLayout + "Over.gif");

				output.AddAttribute(HtmlTextWriterAttribute.Style, "display:none");

				output.RenderBeginTag(HtmlTextWriterTag.Img);
				output.RenderEndTag();
			}

			output.RenderEndTag();
		}


		private void RenderResultBox(HtmlTextWriter output)
		{
			string resultBoxStyle = "";

			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_resultBox");
			output.AddAttribute(HtmlTextWriterAttribute.Class, this.ComposeClassName("resultBox"));
			if ( this.ResultBoxOffsetX != 0 )
				output.AddAttribute("offsetX", this.ResultBoxOffsetX.ToString());

			if ( this.ResultBoxOffsetY != 0 )
				output.AddAttribute("offsetY", this.ResultBoxOffsetY.ToString());

			output.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			resultBoxStyle += "display:none;";
			
			if ( output is Html32TextWriter )
				output.AddAttribute(HtmlTextWriterAttribute.Style, resultBoxStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Div);

			if (this.StatusBoxPosition == VerticalPosition.Top)
				this.RenderStatusBox( output );

			this.RenderHeader(output);
			this.RenderContentBox(output);
			this.RenderMoreButton( output );

			if (this.StatusBoxPosition == VerticalPosition.Bottom)
				this.RenderStatusBox( output );

			output.RenderEndTag();
		}

		private void RenderStatusBox(HtmlTextWriter output)
		{
			string statusBoxStyle = "";
			
			if ( !this.StatusBoxVisible )
			{
				output.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				statusBoxStyle += "display:none;";
			}

			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_statusBox");
			output.AddAttribute(HtmlTextWriterAttribute.Class, this.ComposeClassName("statusBox"));
			output.AddAttribute("cellspacing", "0");
			output.AddAttribute("cellpadding", "0");
			output.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
			
			if ( output is Html32TextWriter && statusBoxStyle != "" )
				output.AddAttribute(HtmlTextWriterAttribute.Style, statusBoxStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Table);
			output.RenderBeginTag(HtmlTextWriterTag.Tr);
			
			output.RenderBeginTag(HtmlTextWriterTag.Td);
			output.RenderEndTag();

			// Service buttons
			output.AddAttribute(HtmlTextWriterAttribute.Align, "right");
			output.RenderBeginTag(HtmlTextWriterTag.Td);

			foreach(WebComboBoxServiceButton serviceButton in this.ServiceButtons)
			{
				output.AddAttribute(HtmlTextWriterAttribute.Src, serviceButton.Image);
				output.AddAttribute(HtmlTextWriterAttribute.Title, serviceButton.Tooltip);
				output.AddAttribute(HtmlTextWriterAttribute.Valign, "middle");

				output.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
				statusBoxStyle = "cursor:pointer;";

				if ( output is Html32TextWriter && statusBoxStyle != "" )
					output.AddAttribute(HtmlTextWriterAttribute.Style, statusBoxStyle);

				string onClickEvent = "";
				// OnClick must not be null, because Trim is called on it. An empty or blank value
				// simply adds no client code.
				if ( serviceButton.OnClick.Trim() != string.Empty )
					onClickEvent += serviceButton.OnClick + ";";

				// The posted argument must match the format that RaisePostBackEvent parses. The
				// client OnClick code runs first, then ResetOriginal on the combo's script object,
				// then the postback.
				if ( serviceButton.DoPostback )
					onClickEvent += this.UniqueID + ".ResetOriginal();__doPostBack('"+this.UniqueID+"','SERVICEBUTTON_"+serviceButton.Id+"');";

				output.AddAttribute(HtmlTextWriterAttribute.Onclick, onClickEvent);

				output.RenderBeginTag(HtmlTextWriterTag.Img);
				output.RenderEndTag();

				output.Write(" ");
			}

			output.RenderEndTag();

			output.RenderEndTag();
			output.RenderEndTag();
		}

		private void RenderHeader(HtmlTextWriter output)
		{
			string headerStyle = "";
			
			output.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			output.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			output.AddAttribute(HtmlTextWriterAttribute.Width, "100%");

			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_header");

			if (!this.ColumnHeadersVisible)
			{
				output.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				headerStyle += "display:none;";
			}

			if ( output is Html32TextWriter )
				output.AddAttribute(HtmlTextWriterAttribute.Style, headerStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Table);
			output.RenderBeginTag(HtmlTextWriterTag.Tr);

			foreach(WebComboBoxColumn col in this.Columns)
				if ( !col.Hidden )
				{
					output.AddAttribute(HtmlTextWriterAttribute.Class, this.ComposeClassName("header"));
					// The last entry in Columns gets no width, so it takes up the remaining space.
					// The same test is made in BindRow. If the last column is hidden, every
					// visible column keeps a fixed width.
					if ( col != this.Columns[this.Columns.Count -1] )
						output.AddAttribute(HtmlTextWriterAttribute.Width, col.Width.ToString());

					output.RenderBeginTag(HtmlTextWriterTag.Td);
					output.Write(col.HeaderText);
					output.RenderEndTag();
				}

			output.RenderEndTag();
			output.RenderEndTag();
		}

		private void RenderContentBox(HtmlTextWriter output)
		{
			if ( output is Html32TextWriter )
			{
				string htmlStyle = "";

				output.WriteBeginTag("div");
				output.WriteAttribute("id", this.UniqueID + "_contentBox");

				htmlStyle += "overflow: -moz-scrollbars-vertical;"; 
				output.WriteAttribute("style", htmlStyle);
				output.Write(HtmlTextWriter.TagRightChar);

				output.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
				output.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
				output.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
				output.RenderBeginTag(HtmlTextWriterTag.Table);
				output.RenderEndTag();
				output.WriteEndTag("div");
			}
			else 
			{
				// The table is rendered empty here. Its rows come from the callback XML written by
				// RenderContent.
				output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_contentBox");
				output.AddStyleAttribute(HtmlTextWriterStyle.OverflowX, "hidden");
				output.AddStyleAttribute(HtmlTextWriterStyle.OverflowY, "auto");
				output.RenderBeginTag(HtmlTextWriterTag.Div);

				output.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
				output.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
				output.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
				output.RenderBeginTag(HtmlTextWriterTag.Table);
				output.RenderEndTag();

				output.RenderEndTag();
			}
		}

		private void RenderMoreButton(HtmlTextWriter output)
		{
			string moreButtonStyle = "";

			output.AddAttribute(HtmlTextWriterAttribute.Id, this.UniqueID + "_moreButton");
			output.AddAttribute(HtmlTextWriterAttribute.Class, this.ComposeClassName("moreButton"));
			output.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
			output.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");			
			moreButtonStyle += "cursor:pointer;";
			output.AddStyleAttribute("font-size", "1");
			moreButtonStyle += "font-size:1";

			if ( output is Html32TextWriter)
				output.AddAttribute(HtmlTextWriterAttribute.Style, moreButtonStyle);

			output.AddAttribute(HtmlTextWriterAttribute.Align, "center");
			output.RenderBeginTag(HtmlTextWriterTag.Div);			

			output.AddAttribute(HtmlTextWriterAttribute.Src, this.MoreImage);
			
			output.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "middle");
			moreButtonStyle = "vertical-align:middle;";

			if ( output is Html32TextWriter )
				output.AddAttribute(HtmlTextWriterAttribute.Style, moreButtonStyle);

			output.RenderBeginTag(HtmlTextWriterTag.Img);
			output.RenderEndTag();

			output.RenderEndTag();
		}	
	
		private void RenderInitializeScript(HtmlTextWriter output)
		{
			output.AddAttribute("language","javascript");
			output.RenderBeginTag(HtmlTextWriterTag.Script);

			output.WriteLine("<!--");
			// The global script variable is named after UniqueID. The service-button onclick code
			// calls ResetOriginal on it by that name.
			output.WriteLine(UniqueID + " = new ComboBox('" + UniqueID + "');");
			output.WriteLine(UniqueID + ".Initialize();");
			output.WriteLine("-->");

			output.RenderEndTag();
		}

		#endregion
		#region "RenderContent"

		private void RenderContent(XmlTextWriter output)
		{
			// Response shape: response holds pageno, pagecount, itemcount and rows. Each tr
			// carries id and value. Each td carries id, an optional style, width, an optional
			// value, an img for image columns, and text.
			output.WriteStartDocument();
			output.WriteStartElement("response");

			output.WriteElementString("pageno", this.pageNo.ToString());
			output.WriteElementString("pagecount", this.pageCount.ToString());
			output.WriteElementString("itemcount", this.itemCount.ToString());

			output.WriteStartElement("rows");

			foreach( WebComboBoxRow row in this.Rows )
			{
				output.WriteStartElement("tr");
				output.WriteAttributeString("id", row.Name);
				output.WriteAttributeString("value", row.Value);

				foreach( WebComboBoxCell cell in row.Cells )
				{
					output.WriteStartElement("td");
					output.WriteAttributeString("id", cell.Name);
					if ( cell.HasStyle )
						output.WriteAttributeString("style", cell.Style.GetStyleString());

					output.WriteAttributeString("width", cell.Width.ToString());

					if ( cell.Value != null )
						output.WriteAttributeString("value", cell.Value.ToString());

					if ( cell.Column.ColumnType == WebColumnType.ImageAndText ||
						 cell.Column.ColumnType == WebColumnType.Image )
					{
						output.WriteStartElement("img");
						output.WriteAttributeString("src", cell.Image);
						output.WriteEndElement();
					}
					// Image-and-text cells put a single space between the img element and the
					// text.
					if ( cell.Column.ColumnType == WebColumnType.ImageAndText )
						output.WriteString(" ");

					if ( cell.Column.ColumnType == WebColumnType.ImageAndText ||
						 cell.Column.ColumnType == WebColumnType.Text )
					{
						// Trial mode
						if ( this.License.LicenseDescription == "Trial" && HttpContext.Current != null)
						{
							System.Random aux = (System.Random)HttpContext.Current.Cache.Get("RandomNumber");

							// The Random instance comes from the application cache and is shared
							// by concurrent requests. Random is not thread-safe, so every call to
							// Next is made under this lock.
							lock(aux)
							{
								// Next(100) returns 0 to 99, so about 5 in every 100 text cells in
								// trial mode have their text replaced. The replacement is also
								// stored on the cell itself.
								if ( aux.Next(100) < 5 )
									cell.Text = "TRIAL";
							}
						}

						output.WriteString(cell.Text);
					}

					output.WriteEndElement();
				}
				output.WriteEndElement();
			}

			output.WriteEndElement();
			output.WriteEndElement();
		}
		
		#endregion
		#region "Others Methods..."

		private string ComposeClassName( string suffix )
		{
			string className;

			// For example, with UniqueID "cb1", layout "Default" and suffix "frame", the result is
			// "cb1-frame Default-frame". The per-control class comes from RenderStyles and the
			// layout class from wcb_layouts.css.
			if ( this.BaseCssLayout != string.Empty )
				className = this.UniqueID + "-" + suffix + " " + this.BaseCssLayout + "-" + suffix;
			else
				className = this.UniqueID + "-" + suffix;
			
			return className;
		}

		/// <summary>
		/// 	<para>Binds an IEnumerable object to the WebComboBox, based on the specified properties, using
		///     columns provided by DataTextField, DataValueField and DataMember properties.</para>
		/// </summary>
		public override void DataBind()
		{
			// The constructor sets DataSource to "", and a string is neither an IList nor an
			// IListSource. Calling DataBind before assigning a source therefore throws.
			if (( !(this.DataSource is IList) ) && !(this.DataSource is IListSource))
				throw new Exception("Invalid datasource type");

			IList list;

			// For a DataSet, DataMember selects the table, the first one when it is empty. Rows are
			// taken from that table's DefaultView, so its sort and filter settings apply.
			if ( this.DataSource is DataView )
				list = (IList) this.DataSource;
			else if ( this.DataSource is DataTable )
				list = ((DataTable)this.DataSource).DefaultView;
			else if ( this.DataSource is DataSet )
				list = ( this.DataMember == string.Empty ? ((DataSet)this.DataSource).Tables[0]
					: ((DataSet)this.DataSource).Tables[this.DataMember] ).DefaultView;
			else
				list = (IList) this.DataSource;

			IEnumerator enumerator = list.GetEnumerator();

			int nRow=0, startRange=0, endRange=Int32.MaxValue;
			bool allowPaging;

			// Paging is done here only when PageSize is positive and VirtualItemCount is left at
			// -1. When VirtualItemCount is set, every item in the data source is bound, so the
			// source is expected to hold just the requested page.
			allowPaging = ( this.PageSize > 0 && this.VirtualItemCount == -1 );

			if ( allowPaging )
			{
				// The bound range is inclusive at both ends. For example, pageNo 2 with PageSize
				// 20 binds source rows 40 through 59. Rows outside the range are still enumerated
				// so that nRow ends up as the full item count.
				startRange	= this.pageNo*this.PageSize;
				endRange	= ((this.pageNo+1)*this.PageSize)-1;
			}

			while ( enumerator.MoveNext() )
			{
				if ( nRow >= startRange && nRow <= endRange )
					this.BindRow(enumerator.Current, nRow);
				nRow++;
			}

			// The page count is the ceiling of nRow / PageSize, computed with integer division.
			// For example, 45 items at 20 per page gives 44/20 = 2, plus 1, which is 3 pages. 40
			// items gives 39/20 = 1, plus 1, which is 2. With 0 items, -1/20 truncates to 0, so
			// the result is still 1 page.
			if ( this.PageSize > 0 )
				this.pageCount = ((nRow-1)/this.PageSize)+1;
			else
				this.pageCount = 1;

			// With VirtualItemCount set, the reported total is that value, not the number of items
			// enumerated.
			if ( this.virtualItemCount == -1 )
				this.itemCount = nRow;
			else
				this.itemCount = this.virtualItemCount;

			// The base call comes last, so the DataBinding event is raised after rows, pageCount
			// and itemCount are set.
			base.DataBind();
		}

		/// <summary>
		/// 	<para>Binds a row of a data source object to the WebComboBox</para>
		/// </summary>
		private void BindRow(object dataSourceRow, int nRow)
		{
			WebComboBoxRow row = new WebComboBoxRow();
			row.Combo = this;
			row.DataRow = dataSourceRow;
			row.DataSourceIndex = nRow;

			// Row names come from the data source index rather than the position within the page.
			// This keeps them unique across pages: page 1 at size 20 yields r20 to r39.
			row.Name = "r" + nRow.ToString(); 

			// Primitives and strings serve as both value and text for every text column.
			// DataTextField and DataValueField are ignored for them.
			int dataSourceType; // 0 - default type. 1 - DataRowView. 2 - Simple type (Int, String, Float...)
			if ( dataSourceRow is DataRowView )
				dataSourceType = 1;
			else if ( dataSourceRow.GetType().IsPrimitive || dataSourceRow is string )
				dataSourceType = 2;
			else
				dataSourceType = 0;

			if ( dataSourceType == 1 )
				row.Value = ((DataRowView)dataSourceRow)[this.DataValueField].ToString();
			else if ( dataSourceType == 2 )
				row.Value = dataSourceRow.ToString();
			else
			{
				Type t = dataSourceRow.GetType();
				// For other item types, DataValueField must name a public property of the item.
				// The same applies to each visible text column's DataTextField below.
				PropertyInfo pi = t.GetProperty(this.DataValueField);
				row.Value = pi.GetValue(dataSourceRow, null).ToString();
			}

			int nCell = 0;
			foreach(WebComboBoxColumn col in this.Columns)
				if ( !col.Hidden )
				{
					WebComboBoxCell cell = new WebComboBoxCell();
				
					cell.Column = col;
					cell.Row = row;
				
					// The last column gets no fixed width; all the others use the column's width.
					if ( col != this.Columns[this.Columns.Count-1] )
						cell.Width = col.Width;
					else
						cell.Width = Unit.Empty;

					cell.Image = col.CellImage;

					// Internal name for the column
					cell.Name = "c" + (nCell++).ToString(); 

					// Row text
					if ( col.ColumnType == WebColumnType.Text || col.ColumnType == WebColumnType.ImageAndText )
					{
						string	text;

						if ( dataSourceType == 1 )
							text = ((DataRowView)dataSourceRow)[col.DataTextField].ToString();
						else if ( dataSourceType == 2 )
							text = dataSourceRow.ToString();
						else
						{
							Type t = dataSourceRow.GetType();
							PropertyInfo pi = t.GetProperty(col.DataTextField);
							text = pi.GetValue(dataSourceRow, null).ToString();
						}

						// text is already a string when it is formatted, so only the composite
						// pattern applies. For example, "[{0}]" with "abc" gives "[abc]". A
						// numeric specifier such as "{0:N2}" has no effect, because string does
						// not support format specifiers.
						if ( col.DataFormattingString != null )
							cell.Text = String.Format(col.DataFormattingString, text);
						else
							cell.Text = text;
					}
					else
						cell.Text = "";

					row.Cells.Add(cell);
				}

			// The event is raised before the row is added, so handlers can change its value or
			// cells before it is stored and rendered.
			this.OnBindRow( new BindRowEventArgs(row) ); 

			this.Rows.Add(row);
		}

		#endregion
		#region "WebComponent base implementation"

		/// <summary>
		/// The CSS layout list is built only when there is no HttpContext, which is the designer
		/// case.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// We don't need all css layouts on the server side.
			if ( HttpContext.Current == null )
				FillLayoutList();

			base.OnInit(e);

			if ( this.Page != null )
			{
				this.userAgent = this.GetUserAgentType();

				// Let's see if there are events that does postback
				bool doPostBack = this.AutoPostBack;

				if ( !doPostBack )
					foreach(WebComboBoxServiceButton serviceButton in this.ServiceButtons )
						if ( doPostBack = serviceButton.DoPostback )
							break;

				// If there are events that does postback, we need to call the POST handlers
				if ( doPostBack )
				{
					// Registering this control makes the page call LoadPostData for it on
					// postback.
					this.Page.RegisterRequiresPostBack(this);

					// RegisterPostBackScript is a non-public Page method and is looked up by
					// reflection; Mono's Page names it RequiresPostBackScript. If neither is found,
					// the call is skipped and no error is raised.
					MethodInfo mi = typeof(Page).GetMethod("RegisterPostBackScript",BindingFlags.Instance | 
						BindingFlags.NonPublic);

					if ( mi == null )
						mi = typeof(Page).GetMethod("RequiresPostBackScript",BindingFlags.Instance | BindingFlags.NonPublic);

					if ( mi != null )
						mi.Invoke(this.Page, new Object[]{});
				}

				// This test reads the field, not BaseCssLayout, so the getter's fallback to the
				// first defined layout is not triggered. An explicit empty layout skips the
				// stylesheet link.
				if ( !this.Page.IsClientScriptBlockRegistered("wcb_layouts") &&
					(this.baseCssLayout != null) && (this.baseCssLayout != string.Empty))
					this.Page.RegisterClientScriptBlock ("wcb_layouts", "<link type=\"text/css\" rel=\"stylesheet\" href=\"./css/wcb_layouts.css\"></link>");

				if ( !this.Page.IsClientScriptBlockRegistered("callback") )
					this.Page.RegisterClientScriptBlock ("callback", "<script language=\"javascript\" src=\"./jscript/Callback.js\"></script>");

				if ( !this.Page.IsClientScriptBlockRegistered("wcb") )
					this.Page.RegisterClientScriptBlock ("wcb", "<script language=\"javascript\" src=\"./jscript/Wcb.js\"></script>");

				// On a callback the text box and value fields are not copied. The request is
				// answered with XML by RaisePostBackEvent instead.
				if ( this.Page.Request.Form["__CALLBACK"] != "true" )
				{
					// These keys must match the name attributes written by RenderTextBox and
					// RenderValue.
					if ( this.Page.Request.Form[this.UniqueID + "_textbox"] != null )
						this.Text = this.Page.Request.Form[this.UniqueID + "_textbox"];

					if ( this.Page.Request.Form[this.UniqueID + "_value"] != null )
						this.Value = this.Page.Request.Form[this.UniqueID + "_value"];
				}
			}
		}

		private void FillLayoutList()
		{
			ArrayList aList = new ArrayList();
			aList.Add("");

			// The regex captures the text between the dot and "-header". For example, the line
			// ".Default-header {" adds "Default". A class that appears on several lines is added
			// once for each occurrence.
			string	classPattern = @"\.(?<l>.*?)-header";
			Regex	classRegex = new Regex(classPattern,RegexOptions.IgnoreCase);
			string	layoutsCssPath;

			layoutsCssPath = LayoutsFilePath;

			if ( layoutsCssPath != "" )
			{
				// Opens the layouts css file.
				StreamReader sReader = new StreamReader(layoutsCssPath);
				string line;
				
				// Reading line by line searching for the class name
				while ((line = sReader.ReadLine()) != null)
				{
					MatchCollection mVals = classRegex.Matches(line); 

					foreach(Match match in mVals ) 
						aList.Add(match.Groups["l"].Value);

				}					
				// Closes the stream.
				sReader.Close();
			}
			else
				aList.Add("No layouts defined");

			// After sorting, the empty entry always comes first, because "" sorts before every
			// other string.
			DefinedCssLayouts.LayoutList = (string[])aList.ToArray(typeof(string));
			Array.Sort(DefinedCssLayouts.LayoutList);
		}

		private string LayoutsFilePath
		{
			get
			{
				string path = "";

				// Without an HttpContext, the code is running in the designer, and the file is
				// searched for in the helper's directories. Any failure during that search leaves
				// the path empty.
				if ( HttpContext.Current == null )
				{
					try
					{
						// The following code is rendered when the user adds the component in a regular control from an aspx page.
						DesignTimeHelper helper = new DesignTimeHelper();

						foreach( string dir in helper.FullPathList )
						{
							// dir is concatenated directly, so each entry must already end with a
							// directory separator.
							FileInfo flInfo = new FileInfo(dir + @"css\wcb_layouts.css");
							if ( flInfo.Exists )
							{
								path = dir + @"css\wcb_layouts.css";
								break; // first found value will be the most common choice..
							}
						}
					}
					catch
					{
					}
				}
				else
					path = this.Page.MapPath("./css/wcb_layouts.css");

				return path;
			}
		}

		/// <summary>
		/// 	<para>Gets the specified style for one css class on the Layouts.css file</para>
		/// </summary>
		public string GetLayoutStyle(string className)
		{
			// className is inserted into the pattern without escaping, so any regex characters in
			// it take effect. Without Singleline, a rule body that spans several lines does not
			// match. Only the first matching rule is returned.
			string	classStylePattern = @"\." + className + @"\s*{(?<l>.*?)}";
			Regex	classStyleRegex = new Regex(classStylePattern,RegexOptions.IgnoreCase);
			string	theStyle = "";
			string	layoutsCssPath;

			layoutsCssPath = LayoutsFilePath;

			if ( layoutsCssPath != "" )
			{
				// Opens the layouts css file.
				StreamReader sReader = new StreamReader(layoutsCssPath);

				string input = sReader.ReadToEnd();

				Match matchStyle = classStyleRegex.Match(input); 
				// Match never returns null. When nothing matches, the group value is empty, so the
				// method returns "".
				if ( matchStyle != null )
					theStyle = matchStyle.Groups["l"].Value;

				sReader.Close();
			}

			return theStyle;
		}

		private UserAgentType GetUserAgentType()
		{
			// The "IE" test runs first. Any agent string that contains "IE" anywhere is classed as
			// IE, even if it also contains "Firefox".
			if (this.Page.Request.UserAgent == null)
				return UserAgentType.Unknow;
			else if (this.Page.Request.UserAgent.IndexOf("IE") >= 0)
				return UserAgentType.IE;
			else if (this.Page.Request.UserAgent.IndexOf("Firefox") >= 0)
				return UserAgentType.Firefox;
			else
				return UserAgentType.Unknow;
		}

		#endregion
		#region "IPostBackDataHandler / IPostBackEventHandler implementation"

		public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// Returning false means the page never calls RaisePostDataChangedEvent for this
			// control. Text and Value are read in OnInit instead.
			return false;
		}

		public virtual void RaisePostDataChangedEvent()
		{
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if ( this.Page.Request.Form["__CALLBACK"] == "true" )
			{
				// Int32.Parse throws if __PAGENO is not a number. When the field is absent, the
				// page number is 0.
				if ( this.Page.Request.Form["__PAGENO"] != null )
					this.pageNo = Int32.Parse(this.Page.Request.Form["__PAGENO"]);
				else
					this.pageNo = 0;
				
				if ( this.Page.Request.Form["__SEARCHTEXT"] != null )
					this.textToSearch = this.Page.Request.Form["__SEARCHTEXT"];
				else
					this.textToSearch = "";

				// The XML written below contains only the rows bound to Rows while this event ran.
				// If no handler binds data, the response has zero rows.
				this.OnInitializeDataSource( new InitializeDataSourceEventArgs(this.pageNo, this.textToSearch ) );

				XmlTextWriter xtw = new XmlTextWriter(this.Page.Response.Output);
				this.Page.Response.ContentType="text/xml";
				this.RenderContent(xtw);
				xtw.Close();

				// It is better to end response here. Quick End is better ;)
				this.Page.Response.Flush();
				// Response.End stops the rest of the page lifecycle, so no page HTML is appended
				// after the XML document that was just written.
				this.Page.Response.End();
			}
			else
			{
				if ( eventArgument == "SELECTEDITEMCHANGED" )
				{
					this.OnSelectedItemChanged();
				}

				// Service-button arguments are checked even after SELECTEDITEMCHANGED, but the two
				// prefixes never overlap.
				if ( eventArgument.StartsWith("SERVICEBUTTON") )
				{
					string buttonId = "";
					WebComboBoxServiceButton serviceButton = null;
					// Service-button arguments have the form SERVICEBUTTON_<Id>, as built in
					// RenderStatusBox. Only the text between the first and second underscore is
					// used as the id, so an Id that contains an underscore is cut short at it.
					if ( eventArgument.Split('_').Length > 1 )
					{
						buttonId = eventArgument.Split('_')[1];
						serviceButton = this.ServiceButtons.GetServiceButtonById(buttonId);
					}

					// serviceButton stays null when the argument carries no id, and handlers
					// receive it that way.
					this.OnServiceButtonOnClick(new ServiceButtonOnClickEventArgs(serviceButton));
				}
			}
		}

		#endregion
		#region "Event invokers..."
		
		protected virtual void OnInitializeDataSource(InitializeDataSourceEventArgs e)
		{
			if ( InitializeDataSource != null )
				InitializeDataSource(this,e);
		}
		
		protected virtual void OnSelectedItemChanged()
		{
			if ( SelectedItemChanged != null )
				SelectedItemChanged(this,new EventArgs());
		}

		/// <summary>
		/// 	<para>Raises the BindRowEvent</para>
		/// </summary>
		protected virtual void OnBindRow(BindRowEventArgs e)
		{
			if ( BindRowEvent != null )
				BindRowEvent(this,e);
		}

		/// <summary>
		/// 	<para>Raises the ServiceButtonOnClick event.</para>
		/// </summary>
		protected virtual void OnServiceButtonOnClick(ServiceButtonOnClickEventArgs e)
		{
			if ( ServiceButtonOnClick != null )
				ServiceButtonOnClick(this,e);
		}

		#endregion
	}
}

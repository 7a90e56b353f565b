using System;
using System.Web;
using System.Web.Caching;

namespace QuameNix.WebControls
{
	/// <summary>
	/// Represents the method that will handle the InitializeDataSource event of a WebComboBox.
	/// </summary>
	public delegate void InitializeDataSourceEventHandler(object sender, InitializeDataSourceEventArgs e);	
	/// <summary>
	/// Represents the method that will handle the BindRow event of a WebComboBox.
	/// </summary>
	public delegate void BindRowEventHandler(object sender, BindRowEventArgs e);
	/// <summary>
	/// Represents the method that will handle the SelectedItemChanged event of a WebComboBox.
	/// </summary>
	public delegate void SelectedItemChangedEventHandler(object sender, EventArgs e);
	/// <summary>
	/// Represents the method that will handle the ServiceButtonOnClick event of a WebComboBox.
	/// </summary>
	public delegate void ServiceButtonOnClickEventHandler(object sender, ServiceButtonOnClickEventArgs e);
	/// <summary>
	/// Passed to InitializeDataSource with the requested page number and search text. Both values
	/// are read-only after construction.
	/// </summary>
	public class InitializeDataSourceEventArgs :EventArgs
	{
		private int pageNo;
		private string textToSearch;
		/// <summary>
		/// Provides data for the WebComboBox.InitializeDataSource;
		/// </summary>
		public InitializeDataSourceEventArgs(int pageNo, string textToSearch)
		{
			this.pageNo = pageNo;
			this.textToSearch = textToSearch;

		}

		public int PageNo
		{
			get
			{
				return pageNo;
			}
		}

		public string TextToSearch
		{
			get
			{
				return textToSearch;
			}
		}
	}

	/// <summary>
	/// Provides data for the WebComboBox.BindRow event.
	/// </summary>
	public class BindRowEventArgs : EventArgs
	{
		/// <summary>
		/// The row being bound; handlers change its cells through this reference, since no copy is
		/// made.
		/// </summary>
		private WebComboBoxRow row;

		public BindRowEventArgs(WebComboBoxRow row)
		{
			this.row=row;
		}

		public WebComboBoxRow Row
		{
			get{ return row; }
		}
	}

	/// <summary>
	/// Provides data for the WebComboBox.ServiceButtonOnClick event.
	/// </summary>
	public class ServiceButtonOnClickEventArgs : EventArgs
	{
		/// <summary>
		/// The clicked button from the combo's ServiceButtons. Compare its Id to tell buttons
		/// apart.
		/// </summary>
		private WebComboBoxServiceButton serviceButton;

		public ServiceButtonOnClickEventArgs(WebComboBoxServiceButton serviceButton)
		{
			this.serviceButton=serviceButton;
		}

		public WebComboBoxServiceButton ServiceButton
		{
			get{ return serviceButton; }
		}
	}
}

<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="qn" Namespace="QuameNix.WebControls" Assembly="QuameNix.WebControls.WebComboBox" %>
<script runat="server">
	static readonly string[] Countries = {
		"Argentina", "AR", "Australia", "AU", "Austria", "AT", "Belgium", "BE", "Brazil", "BR",
		"Canada", "CA", "Chile", "CL", "Denmark", "DK", "France", "FR", "Germany", "DE",
		"India", "IN", "Italy", "IT", "Japan", "JP", "Portugal", "PT", "Spain", "ES" };

	void Country_InitializeDataSource(object sender, InitializeDataSourceEventArgs e)
	{
		DataTable table = new DataTable();
		table.Columns.Add("Name");
		table.Columns.Add("Code");
		for (int i = 0; i < Countries.Length; i += 2)
			if (Countries[i].IndexOf(e.TextToSearch, StringComparison.OrdinalIgnoreCase) >= 0)
				table.Rows.Add(Countries[i], Countries[i + 1]);

		Country.DataSource = table;
		Country.DataBind();
	}

	void Country_SelectedItemChanged(object sender, EventArgs e)
	{
		Result.Text = "Selected: " + Country.Text + " (" + Country.Value + ")";
	}

	void Country_ServiceButtonOnClick(object sender, ServiceButtonOnClickEventArgs e)
	{
		Result.Text = "Service button: " + e.ServiceButton.Id;
	}
</script>
<html>
<head><title>WebComboBox example</title></head>
<body>
	<form id="Main" runat="server">
		<p>Country:</p>
		<qn:WebComboBox id="Country" runat="server" DataValueField="Code" PageSize="5" AutoPostBack="true"
			OnInitializeDataSource="Country_InitializeDataSource"
			OnSelectedItemChanged="Country_SelectedItemChanged"
			OnServiceButtonOnClick="Country_ServiceButtonOnClick">
			<Columns>
				<qn:WebComboBoxColumn HeaderText="Name" DataTextField="Name" Width="140px" />
				<qn:WebComboBoxColumn HeaderText="Code" DataTextField="Code" />
			</Columns>
			<ServiceButtons>
				<qn:WebComboBoxServiceButton Id="Clear" Image="./img/wcb_clear.gif" Tooltip="Clear" DoPostback="true" />
			</ServiceButtons>
		</qn:WebComboBox>
		<p><asp:Label id="Result" runat="server" /></p>
	</form>
</body>
</html>

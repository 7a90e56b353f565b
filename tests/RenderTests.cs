/*
 * Renders a bare, unbound combo through an Html32TextWriter and checks that the content box still
 * comes out as a div holding the table.
 */
using System.IO;
using System.Web.UI;
using QuameNix.WebControls;
using Xunit;

namespace QuameNix.Tests
{
	public class RenderTests : LicensedTests
	{
		[Fact]
		public void Html32WriterGetsAClosedContentBoxDiv()
		{
			WebComboBox combo = new WebComboBox();
			combo.ID = "cb";
			StringWriter html = new StringWriter();
			combo.RenderControl(new Html32TextWriter(html));

			Assert.Contains("<div id=\"cb_contentBox\" style=\"overflow: -moz-scrollbars-vertical;\"><table", html.ToString());
		}
	}
}

/*
 * Drives the example site's Default.aspx through a running ExampleHost and checks the rendered
 * HTML, the callback XML, the postback events and the shipped layout CSS. ExampleSite is an xUnit
 * class fixture, so one host is started for all the tests in the class and stopped once after they
 * finish. Each test sends its own request, with a null body when it reads the page as first
 * served.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace QuameNix.Tests
{
	public class ExampleSite : IDisposable
	{
		/// <summary>
		/// Started when xUnit builds the fixture, before the first test in the class runs.
		/// </summary>
		public readonly ExampleHost Host = ExampleHost.Start();

		public void Dispose()
		{
			ExampleHost.Stop(Host);
		}
	}

	public class ExamplePageTests : IClassFixture<ExampleSite>
	{
		readonly ExampleHost host;

		public ExamplePageTests(ExampleSite site)
		{
			host = site.Host;
		}

		[Fact]
		public void GetRendersTheCombo()
		{
			string html = host.Request("Default.aspx", null);

			// Each fragment is checked on its own, so attribute order matters only within a
			// fragment. Together they cover the boxes, the Clear button's postback, the headers,
			// the start-up script and the included CSS and scripts.
			foreach (string part in new[] {
				"<div id=\"Country_frame\" class=\"Country-frame Default-frame\"",
				"<input id=\"Country_textBox\" name=\"Country_textBox\"",
				"<input id=\"Country_value\" name=\"Country_value\" type=\"hidden\"",
				"<div id=\"Country_resultBox\"", "<table id=\"Country_statusBox\"",
				"onclick=\"Country.ResetOriginal();__doPostBack(&#39;Country&#39;,&#39;SERVICEBUTTON_Clear&#39;);\"",
				"<td class=\"Country-header Default-header\" width=\"140px\">Name</td><td class=\"Country-header Default-header\">Code</td>",
				"Country = new ComboBox('Country');", "Country.Initialize();",
				"href=\"./css/wcb_layouts.css\"", "src=\"./jscript/Callback.js\"", "src=\"./jscript/Wcb.js\"",
				"__doPostBack = function" })
				Assert.Contains(part, html);
		}

		[Fact]
		public void CallbackAnswersThePageOfMatchingRows()
		{
			XmlDocument xml = new XmlDocument();
			// The posted fields carry the callback flag, page number 1 and search text a, and the
			// answer is parsed as XML.
			xml.LoadXml(host.Request("Default.aspx",
				"__EVENTTARGET=Country&__EVENTARGUMENT=&__CALLBACK=true&__PAGENO=1&__SEARCHTEXT=a&Country_textBox=a&Country_value="));

			Assert.Equal("1", xml.SelectSingleNode("/response/pageno").InnerText);
			// Thirteen matching items at five rows a page give three pages, 13/5 rounded up.
			Assert.Equal("3", xml.SelectSingleNode("/response/pagecount").InnerText);
			Assert.Equal("13", xml.SelectSingleNode("/response/itemcount").InnerText);
			XmlNodeList rows = xml.SelectNodes("/response/rows/tr");
			Assert.Equal(5, rows.Count);
			// Row ids run on across pages, so page 1 starts at r5, after r0 to r4 on page 0.
			Assert.Equal("r5", rows[0].Attributes["id"].Value);
			Assert.Equal("DK", rows[0].Attributes["value"].Value);
			Assert.Equal("c0|140px|Denmark c1||DK", Cells(rows[0]));
			Assert.Equal("c0|140px|Italy c1||IT", Cells(rows[4]));
		}

		[Fact]
		public void LayoutStyleIsReadFromTheShippedCss()
		{
			string css = File.ReadAllText(Path.Combine(ExampleHost.Root(), "QuameNix.WebControls.WebComboBox", "web", "css", "wcb_layouts.css"));
			// Takes the text between the rule's opening brace and the next closing brace, which
			// LayoutStyle must return unchanged.
			int start = css.IndexOf(".Default-frame {") + ".Default-frame {".Length;
			string body = css.Substring(start, css.IndexOf('}', start) - start);

			Assert.Contains("position:absolute", css.Substring(css.IndexOf(".Default-resultBox {")));
			Assert.Equal(body, host.LayoutStyle("Default-frame"));
		}

		/// <summary>
		/// Every td needs id and width attributes; the last column's empty width shows as two bars
		/// together, as in c1||DK.
		/// </summary>
		static string Cells(XmlNode row)
		{
			string text = "";
			foreach (XmlNode td in row.SelectNodes("td"))
				text += (text == "" ? "" : " ") + td.Attributes["id"].Value + "|" + td.Attributes["width"].Value + "|" + td.InnerText;
			return text;
		}

		[Fact]
		public void PostbacksRaiseTheServerEvents()
		{
			// SERVICEBUTTON_Clear as the event argument raises the service button event, and the
			// page writes the result into the Result span.
			string html = host.Request("Default.aspx",
				"__EVENTTARGET=Country&__EVENTARGUMENT=SERVICEBUTTON_Clear&Country_textBox=&Country_value=");
			Assert.Contains("<span id=\"Result\">Service button: Clear</span>", html);

			html = host.Request("Default.aspx",
				"__EVENTTARGET=Country&__EVENTARGUMENT=SELECTEDITEMCHANGED&Country_textBox=Japan&Country_value=JP");
			Assert.Contains("<span id=\"Result\">Selected: Japan (JP)</span>", html);
			Assert.Contains("id=\"Country_textBox\" name=\"Country_textBox\" class=\"Country-textBox Default-textBox\" type=\"text\" value=\"Japan\"", html);
			Assert.Contains("<input id=\"Country_value\" name=\"Country_value\" type=\"hidden\" value=\"JP\" />", html);
		}
	}
}

/*
 * Checks how DataBind turns each kind of data source into rows and cells, and every test runs
 * behind a valid licence that the base class places. Combo builds a control that takes its value
 * from Code and has a Name column and a Code column. Table and Countries produce the same records,
 * as a DataTable or as a list. Bound binds the control and flattens its rows into one string, so
 * each test compares a single line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using QuameNix.WebControls;
using Xunit;

namespace QuameNix.Tests
{
	/// <summary>Runs each test behind a licence placed in the provider's cache, and removes it after.</summary>
	public abstract class LicensedTests : IDisposable
	{
		/// <summary>
		/// The base constructor runs before the derived class and the test body, so the licence is
		/// cached before any WebComboBox is built; building one without a licence throws a
		/// LicenseException.
		/// </summary>
		protected LicensedTests()
		{
			TestLicence.Place(TestLicence.Valid());
		}

		/// <summary>
		/// xUnit disposes each test class instance after its test, so a cached licence never
		/// outlasts the test that placed it. Parallel runs are off for the assembly, so no other
		/// test sees it meanwhile.
		/// </summary>
		public void Dispose()
		{
			TestLicence.Remove();
		}
	}

	public class DataBindTests : LicensedTests
	{
		public class Country
		{
			public string Name { get; set; }
			public string Code { get; set; }
		}

		/// <summary>
		/// The value comes from Code, and the columns give each row a Name cell and then a Code
		/// cell, which is where the name=ES:Spain|ES shape of the expected strings comes from.
		/// </summary>
		static WebComboBox Combo(object source)
		{
			WebComboBox combo = new WebComboBox();
			combo.DataValueField = "Code";
			combo.Columns.Add(new WebComboBoxColumn { DataTextField = "Name", Width = Unit.Pixel(120) });
			combo.Columns.Add(new WebComboBoxColumn { DataTextField = "Code" });
			combo.DataSource = source;
			return combo;
		}

		/// <summary>
		/// Writes each row as name=value:cells, with cells joined by a bar and rows by a space. Two
		/// countries give r0=ES:Spain|ES r1=JP:Japan|JP.
		/// </summary>
		static string Bound(WebComboBox combo)
		{
			combo.DataBind();
			return string.Join(" ", combo.Rows.Cast<WebComboBoxRow>().Select(row =>
				row.Name + "=" + row.Value + ":" + string.Join("|", row.Cells.Cast<WebComboBoxCell>().Select(cell => cell.Text))));
		}

		/// <summary>
		/// The column names match the Country property names, so the same field names bind from a
		/// table and from a list.
		/// </summary>
		static DataTable Table(string name, int count)
		{
			DataTable table = new DataTable(name);
			table.Columns.Add("Name");
			table.Columns.Add("Code");
			foreach (Country country in Countries(count))
				table.Rows.Add(country.Name, country.Code);
			return table;
		}

		/// <summary>
		/// count can be at most five; a larger count indexes past the array when ToList runs.
		/// </summary>
		static List<Country> Countries(int count)
		{
			string[] all = { "Spain", "ES", "Japan", "JP", "Chile", "CL", "India", "IN", "Italy", "IT" };
			return Enumerable.Range(0, count).Select(i => new Country { Name = all[2 * i], Code = all[2 * i + 1] }).ToList();
		}

		[Fact]
		public void SourcesOfEachKindBindTheirRows()
		{
			const string expected = "r0=ES:Spain|ES r1=JP:Japan|JP";
			Assert.Equal(expected, Bound(Combo(Table("Countries", 2))));
			Assert.Equal(expected, Bound(Combo(Countries(2))));

			DataSet set = new DataSet();
			set.Tables.Add(Table("Other", 1));
			// The wanted table is added second, so the test shows that DataMember picks a table by
			// name and not by position.
			set.Tables.Add(Table("Countries", 2));
			WebComboBox combo = Combo(set);
			combo.DataMember = "Countries";
			Assert.Equal(expected, Bound(combo));
			// With DataMember left empty, the first table.
			set.Tables.Remove("Other");
			Assert.Equal(expected, Bound(Combo(set)));

			// A string has no Name or Code member, yet each row takes the string itself as its
			// value and as the text of both cells.
			Assert.Equal("r0=a:a|a r1=b:b|b", Bound(Combo(new List<string> { "a", "b" })));
		}

		[Fact]
		public void PageSizeBindsTheFirstPageUnlessVirtualItemCountIsSet()
		{
			WebComboBox combo = Combo(Table("Countries", 5));
			combo.PageSize = 2;
			// Five records with PageSize 2 bind only the first page, r0 and r1.
			Assert.Equal("r0=ES:Spain|ES r1=JP:Japan|JP", Bound(combo));

			combo = Combo(Table("Countries", 5));
			combo.PageSize = 2;
			combo.VirtualItemCount = 40;
			// With VirtualItemCount set, all five records bind. They are counted by splitting on
			// spaces, which works because no country name contains one.
			Assert.Equal(5, Bound(combo).Split(' ').Length);
		}

		[Fact]
		public void ColumnsShapeTheCells()
		{
			WebComboBox combo = new WebComboBox();
			combo.DataValueField = "Code";
			combo.Columns.Add(new WebComboBoxColumn { DataTextField = "Code", Hidden = true });
			combo.Columns.Add(new WebComboBoxColumn { DataTextField = "Name", Width = Unit.Pixel(120), DataFormattingString = "[{0}]" });
			combo.Columns.Add(new WebComboBoxColumn { DataTextField = "Code", Width = Unit.Pixel(40) });
			combo.Columns.Add(new WebComboBoxColumn { ColumnType = WebColumnType.Image, CellImage = "flag.gif", Width = Unit.Pixel(30) });
			combo.DataSource = Countries(1);
			combo.DataBind();

			WebComboBoxCellCollection cells = combo.Rows[0].Cells;
			// Four columns give three cells. The hidden column gets none, and the rest are named
			// c0 to c2 by their position among the visible columns.
			Assert.Equal(3, cells.Count);
			// The hidden column gets no cell, the last one no width, an image column no text.
			Assert.Equal("c0 [Spain] 120px|c1 ES 40px|c2   flag.gif", string.Join("|",
				cells.Cast<WebComboBoxCell>().Select(cell => cell.Name + " " + cell.Text + " " + cell.Width + (cell.Image == "" ? "" : " " + cell.Image))));
		}

		[Fact]
		public void BindRowHandlerChangesTheStoredRow()
		{
			WebComboBox combo = Combo(Countries(2));
			// The handler runs for each row during DataBind and its edits stay in Rows, so ES
			// becomes ES! and Spain becomes SPAIN.
			combo.BindRowEvent += (sender, e) => { e.Row.Value += "!"; e.Row.Cells[0].Text = e.Row.Cells[0].Text.ToUpper(); };
			Assert.Equal("r0=ES!:SPAIN|ES r1=JP!:JAPAN|JP", Bound(combo));
		}

		[Fact]
		public void SourceOfAnotherTypeThrows()
		{
			// Assert.Throws accepts only the exact type, so the control must throw the base
			// Exception with this message.
			Assert.Equal("Invalid datasource type", Assert.Throws<Exception>(() => Combo(new object()).DataBind()).Message);
		}
	}
}

/*
 * Round-trips nearly every persisted setting of the combo through its view state. One combo is set
 * up, its saved state is serialized with LosFormatter as a page does, and the state is loaded into
 * a second combo declared the same way. Declared gives both combos the same two columns and one
 * service button before tracking starts, so the collections match on save and on load.
 */
using System.Drawing;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using QuameNix.WebControls;
using Xunit;

namespace QuameNix.Tests
{
	public class ViewStateTests : LicensedTests
	{
		/// <summary>Control keeps its view state methods protected; the page calls them as this does.</summary>
		class StateCombo : WebComboBox
		{
			public void Track() { TrackViewState(); }
			public object Save() { return SaveViewState(); }
			public void Load(object state) { LoadViewState(state); }
		}

		static StateCombo Declared()
		{
			StateCombo combo = new StateCombo();
			combo.EnableViewState = true;
			combo.Columns.Add(new WebComboBoxColumn());
			combo.Columns.Add(new WebComboBoxColumn());
			combo.ServiceButtons.Add(new WebComboBoxServiceButton { Id = "Add" });
			// Tracking starts after the declared items, so only changes made after this call count
			// as view state, as with controls built from markup.
			combo.Track();
			return combo;
		}

		[Fact]
		public void SavedStateLoadsIntoAFreshCombo()
		{
			StateCombo combo = Declared();
			// Each setting gets a distinct value, so the joined string shows which one failed to
			// come back.
			combo.BaseCssLayout = "1"; combo.ColumnHeadersVisible = false; combo.LoadingText = "L";
			combo.MoreImage = "m.gif"; combo.NoResultText = "N"; combo.RetrievedTextFormat = "{total}";
			combo.SearchImage = "s.gif"; combo.SearchImageOver = "so.gif"; combo.SearchText = "S";
			combo.StatusBoxPosition = VerticalPosition.Bottom; combo.StatusBoxVisible = false; combo.Latency = 9;
			combo.MinCharsToRequest = 2; combo.ResultBoxOffsetX = 3; combo.ResultBoxOffsetY = 4; combo.PageSize = 7;
			combo.OnItemSelected = "a()"; combo.OnItemUnselected = "b()"; combo.OnItemClick = "c()";
			combo.OnInitialize = "d()"; combo.OnRequest = "e()"; combo.OnResponse = "f()"; combo.OnResponseError = "g()";
			combo.FrameStyle.BackColor = Color.Red;
			combo.RowStyle.Font.Bold = true;
			combo.Columns[0].HeaderText = "Name"; combo.Columns[0].Width = Unit.Pixel(80);
			combo.Columns[0].ColumnType = WebColumnType.ImageAndText; combo.Columns[0].Hidden = true;
			combo.Columns[0].DataTextField = "N"; combo.Columns[0].DataFormattingString = "<{0}>";
			combo.Columns[1].ColumnStyle.ForeColor = Color.Blue;
			combo.ServiceButtons[0].Image = "add.gif"; combo.ServiceButtons[0].Tooltip = "Add one";
			combo.ServiceButtons[0].DoPostback = true; combo.ServiceButtons[0].OnClick = "h()";

			// Through the formatter that pages use, as on a postback.
			LosFormatter formatter = new LosFormatter();
			StringWriter saved = new StringWriter();
			// Writing the state to text and parsing it back catches state that survives in memory
			// but not as the string a page posts back.
			formatter.Serialize(saved, combo.Save());
			StateCombo loaded = Declared();
			// The state is loaded before any setting changes, as a page does after rebuilding its
			// declared controls.
			loaded.Load(formatter.Deserialize(saved.ToString()));

			// The expected values follow the order of the arguments to Join below.
			Assert.Equal("1|False|L|m.gif|N|{total}|s.gif|so.gif|S|Bottom|False|9|2|3|4|7|a()|b()|c()|d()|e()|f()|g()", string.Join("|",
				loaded.BaseCssLayout, loaded.ColumnHeadersVisible, loaded.LoadingText, loaded.MoreImage, loaded.NoResultText,
				loaded.RetrievedTextFormat, loaded.SearchImage, loaded.SearchImageOver, loaded.SearchText, loaded.StatusBoxPosition,
				loaded.StatusBoxVisible, loaded.Latency, loaded.MinCharsToRequest, loaded.ResultBoxOffsetX, loaded.ResultBoxOffsetY,
				loaded.PageSize, loaded.OnItemSelected, loaded.OnItemUnselected, loaded.OnItemClick, loaded.OnInitialize,
				loaded.OnRequest, loaded.OnResponse, loaded.OnResponseError));
			Assert.Equal(Color.Red, loaded.FrameStyle.BackColor);
			Assert.True(loaded.RowStyle.Font.Bold);
			WebComboBoxColumn column = loaded.Columns[0];
			Assert.Equal("Name|80px|ImageAndText|True|N|<{0}>", string.Join("|",
				column.HeaderText, column.Width, column.ColumnType, column.Hidden, column.DataTextField, column.DataFormattingString));
			// Column 1 checks that the style of a column other than the first also comes back.
			Assert.Equal(Color.Blue, loaded.Columns[1].ColumnStyle.ForeColor);
			WebComboBoxServiceButton button = loaded.ServiceButtons[0];
			Assert.Equal("Add|add.gif|Add one|True|h()", string.Join("|", button.Id, button.Image, button.Tooltip, button.DoPostback, button.OnClick));
		}
	}
}

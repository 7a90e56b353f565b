/*
 * Checks that WebStyle.GetStyleString writes one CSS declaration for each property that is set, in
 * a fixed order, and nothing at all for an empty style.
 */
using System.Drawing;
using System.Web.UI.WebControls;
using QuameNix.WebControls;
using Xunit;

namespace QuameNix.Tests
{
	public class WebStyleTests
	{
		[Fact]
		public void EachSettingGivesItsDeclarations()
		{
			// Every property is set, so the expected string fixes the full order: the padding and
			// margin sides, the four border sides, the plain style properties, and then the
			// gradient filter.
			WebStyle style = new WebStyle();
			style.Padding.Top = Unit.Pixel(1); style.Padding.Bottom = Unit.Pixel(2);
			style.Padding.Left = Unit.Pixel(3); style.Padding.Right = Unit.Pixel(4);
			style.Margin.Top = Unit.Pixel(5); style.Margin.Bottom = Unit.Pixel(6);
			style.Margin.Left = Unit.Pixel(7); style.Margin.Right = Unit.Pixel(8);
			foreach (BorderDetail border in new[] { style.BorderSettings.Top, style.BorderSettings.Bottom, style.BorderSettings.Left, style.BorderSettings.Right })
			{
				// A colour with no known name is written as #rrggbb hex, while a named colour
				// keeps its name, as in background-color:White.
				border.Color = Color.FromArgb(1, 2, 3);
				// Enum names are written as they stand, so Dashed keeps its capital letter.
				border.BorderStyle = BorderStyle.Dashed;
				border.Width = Unit.Pixel(9);
			}
			style.BackColor = Color.White;
			style.BorderColor = Color.Black;
			style.BorderStyle = BorderStyle.Solid;
			style.BorderWidth = Unit.Pixel(1);
			style.Font.Bold = true;
			style.Font.Italic = true;
			style.Font.Name = "Arial";
			style.Font.Size = FontUnit.Point(10);
			style.Font.Underline = true;
			style.ForeColor = Color.Red;
			style.Height = Unit.Pixel(20);
			style.Width = Unit.Percentage(50);
			// The filter runs from BackColor to this colour, so White and Blue both appear in it.
			style.BackColorGradient = Color.Blue;

			Assert.Equal(
				"padding-top:1px;padding-bottom:2px;padding-left:3px;padding-right:4px;" +
				"margin-top:5px;margin-bottom:6px;margin-left:7px;margin-right:8px;" +
				"border-top-color:#010203;border-top-style:Dashed;border-top-width:9px;" +
				"border-bottom-color:#010203;border-bottom-style:Dashed;border-bottom-width:9px;" +
				"border-left-color:#010203;border-left-style:Dashed;border-left-width:9px;" +
				"border-right-color:#010203;border-right-style:Dashed;border-right-width:9px;" +
				"background-color:White;border-color:Black;border-style:Solid;border-width:1px;" +
				"font-weight:bold;font-style:italic;font-family:Arial;font-size:10pt;text-decoration:underline;" +
				"color:Red;height:20px;width:50%;" +
				"filter:progid:DXImageTransform.Microsoft.Gradient(GradientType=0, StartColorStr='White', EndColorStr='Blue');",
				style.GetStyleString());
		}

		[Fact]
		public void EmptyStyleGivesEmptyString()
		{
			// With nothing set there are no declarations, so there is not even a semicolon.
			Assert.Equal("", new WebStyle().GetStyleString());
		}
	}
}

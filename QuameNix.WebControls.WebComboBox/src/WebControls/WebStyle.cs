/*
 * Extends the ASP.NET Style with padding, margin, per-side borders and a background gradient, and
 * turns all of it into one inline CSS string. WebStyle owns a Rectangle for padding, another for
 * margin, and a BorderSettings holding four BorderDetail sides; the constructors create every
 * part, so GetStyleString can read them without null checks unless a setter assigns null.
 * GetStyleString walks these parts in a fixed order and writes a declaration only for values that
 * were set. The helper classes are plain holders whose empty ToString and expandable converter
 * shape how they appear in a property grid.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace QuameNix.WebControls
{
	/// <summary>
	/// The expandable converter lets a property grid open the style and edit its sub-properties in
	/// place.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class WebStyle : System.Web.UI.WebControls.Style
	{
		private Rectangle padding;
		private Rectangle margin;
		private BorderSettings borderSettings;
		/// <summary>
		/// Color.Empty means no gradient; GetStyleString writes the filter only when this is set.
		/// </summary>
		private System.Drawing.Color backColorGradient;

		public WebStyle()
		{
			this.backColorGradient=Color.Empty;
			this.padding=new Rectangle();
			this.margin=new Rectangle();
			this.borderSettings=new BorderSettings();
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Drawing.Color),"")]
		public Color BackColorGradient
		{
			get{ return backColorGradient; }
			set{ backColorGradient=value; }
		}		

		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Rectangle Padding
		{
			get{ return padding; }
			set{ padding=value; }
		}

		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Rectangle Margin
		{
			get{ return margin; }
			set{ margin=value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty),NotifyParentProperty(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BorderSettings BorderSettings
		{
			get{ return borderSettings; }
			set{ borderSettings=value; }
		}
		/// <summary>
		/// Builds and returns the style attribute string.
		/// </summary>
		public string GetStyleString()
		{
			// Declarations come out in a fixed order: padding, margin, each border side, the base
			// border, background, font, color, size, then the gradient. For example, with
			// Padding.Top at 4px and BackColor set from RGB 255,0,0 the result is
			// "padding-top:4px;background-color:#FF0000;".
			StringBuilder output_sb = new StringBuilder();
			// Padding
			if (Padding.Top != Unit.Empty)
				output_sb.Append("padding-top:" + Padding.Top.ToString() + ";");
			if (Padding.Bottom != Unit.Empty)
				output_sb.Append("padding-bottom:" + Padding.Bottom.ToString() + ";");
			if (Padding.Left != Unit.Empty)
				output_sb.Append("padding-left:" + Padding.Left.ToString() + ";");
			if (Padding.Right != Unit.Empty)
				output_sb.Append("padding-right:" + Padding.Right.ToString() + ";");
			// Margin
			if (Margin.Top != Unit.Empty)
				output_sb.Append("margin-top:" + Margin.Top.ToString() + ";");
			if (Margin.Bottom != Unit.Empty)
				output_sb.Append("margin-bottom:" + Margin.Bottom.ToString() + ";");
			if (Margin.Left != Unit.Empty)
				output_sb.Append("margin-left:" + Margin.Left.ToString() + ";");
			if (Margin.Right != Unit.Empty)
				output_sb.Append("margin-right:" + Margin.Right.ToString() + ";");
			//Border - Top
			if(borderSettings.Top.Color != Color.Empty)
				output_sb.Append("border-top-color:" + ColorTranslator.ToHtml(borderSettings.Top.Color) + ";");
			// Enum names such as "Solid" are written as they are; CSS keywords are
			// case-insensitive.
			if(borderSettings.Top.BorderStyle != BorderStyle.NotSet)
				output_sb.Append("border-top-style:" + borderSettings.Top.BorderStyle.ToString() + ";");
			if(borderSettings.Top.Width != Unit.Empty)
				output_sb.Append("border-top-width:" + borderSettings.Top.Width.ToString() + ";");
			//Border - Bottom
			if(borderSettings.Bottom.Color != Color.Empty)
				output_sb.Append("border-bottom-color:" + ColorTranslator.ToHtml(borderSettings.Bottom.Color) + ";");
			if(borderSettings.Bottom.BorderStyle != BorderStyle.NotSet)
				output_sb.Append("border-bottom-style:" + borderSettings.Bottom.BorderStyle.ToString() + ";");
			if(borderSettings.Bottom.Width != Unit.Empty)
				output_sb.Append("border-bottom-width:" + borderSettings.Bottom.Width.ToString() + ";");
			//Border - Left
			if(borderSettings.Left.Color != Color.Empty)
				output_sb.Append("border-left-color:" + ColorTranslator.ToHtml(borderSettings.Left.Color) + ";");
			if(borderSettings.Left.BorderStyle != BorderStyle.NotSet)
				output_sb.Append("border-left-style:" + borderSettings.Left.BorderStyle.ToString() + ";");
			if(borderSettings.Left.Width != Unit.Empty)
				output_sb.Append("border-left-width:" + borderSettings.Left.Width.ToString() + ";");
			//Border - Right
			if(borderSettings.Right.Color != Color.Empty)
				output_sb.Append("border-right-color:" + ColorTranslator.ToHtml(borderSettings.Right.Color) + ";");
			if(borderSettings.Right.BorderStyle != BorderStyle.NotSet)
				output_sb.Append("border-right-style:" + borderSettings.Right.BorderStyle.ToString() + ";");
			if(borderSettings.Right.Width != Unit.Empty)
				output_sb.Append("border-right-width:" + borderSettings.Right.Width.ToString() + ";");
			// Border
			if (this.BackColor != Color.Empty)
				output_sb.Append("background-color:" + ColorTranslator.ToHtml(this.BackColor) + ";");
			// The general border color, style and width are written after the per-side ones, so
			// when both are set the later declaration wins in CSS and overrides the per-side
			// value.
			if (this.BorderColor != Color.Empty)
				output_sb.Append("border-color:" + ColorTranslator.ToHtml(this.BorderColor) + ";");
			if (this.BorderStyle != BorderStyle.NotSet)
				output_sb.Append("border-style:" + this.BorderStyle.ToString() + ";");
			if (this.BorderWidth != Unit.Empty)
				output_sb.Append("border-width:" + this.BorderWidth.ToString() + ";");
			// Font
			if (this.Font.Bold) output_sb.Append("font-weight:bold;");
			if (this.Font.Italic) output_sb.Append("font-style:italic;");
			// Font.Name is empty when no font name was given, so no font-family is written then.
			if (this.Font.Name != String.Empty) output_sb.Append("font-family:" + this.Font.Name + ";");
			// Font.Size is a FontUnit and uses IsEmpty rather than a comparison with an empty
			// value.
			if (!this.Font.Size.IsEmpty) output_sb.Append("font-size:" + this.Font.Size.ToString() + ";");
			if (this.Font.Underline) output_sb.Append("text-decoration:underline;");
			if (this.ForeColor != Color.Empty)
				output_sb.Append("color:" + ColorTranslator.ToHtml(this.ForeColor) + ";");
			if (this.Height != Unit.Empty)
				output_sb.Append("height:" + this.Height.ToString() + ";");
			if (this.Width != Unit.Empty)
				output_sb.Append("width:" + this.Width.ToString() + ";");
			// Gradient 
			if(this.BackColorGradient != Color.Empty)
				output_sb.Append("filter:progid:DXImageTransform.Microsoft.Gradient(GradientType=0, StartColorStr='" + 
					ColorTranslator.ToHtml(this.BackColor) + "', EndColorStr='" + 
					ColorTranslator.ToHtml(this.BackColorGradient) + "');");
			return output_sb.ToString();
		}	
	}

	/// <summary>
	/// Four units for the sides of a box, used here for both padding and margin; an empty unit
	/// means that side is left out of the style string.
	/// </summary>
	[ TypeConverter(typeof(ExpandableObjectConverter))]
	public class Rectangle
	{
		private Unit top;
		private Unit bottom;
		private Unit left;
		private Unit right;

		public Rectangle()
		{
			this.top=Unit.Empty;
			this.bottom=Unit.Empty;
			this.left=Unit.Empty;
			this.right=Unit.Empty;
		}

		public override string ToString()
		{
			// An empty string keeps the collapsed row of a property grid blank, while the sides
			// stay editable under it.
			return "";
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Web.UI.WebControls.Unit),"")]
		public Unit Top
		{
			get{ return top; }
			set{ top=value; }
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Web.UI.WebControls.Unit),"")]
		public Unit Bottom
		{
			get{ return bottom; }
			set{ bottom=value; }
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Web.UI.WebControls.Unit),"")]
		public Unit Left
		{
			get{ return left; }
			set{ left=value; }
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Web.UI.WebControls.Unit),"")]
		public Unit Right
		{
			get{ return right; }
			set{ right=value; }
		}
	}

	/// <summary>
	/// Groups one BorderDetail for each side of the element.
	/// </summary>
	[ TypeConverter(typeof(ExpandableObjectConverter))]
	public class BorderSettings
	{
		private BorderDetail top;
		private BorderDetail bottom;
		private BorderDetail left;
		private BorderDetail right;

		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Each side gets its own detail object, so changing one side never changes another.
		/// </summary>
		public BorderSettings()
		{
			this.top=new BorderDetail();
			this.bottom=new BorderDetail();
			this.left=new BorderDetail();
			this.right=new BorderDetail();
		}

		[PersistenceMode(PersistenceMode.InnerProperty),NotifyParentProperty(true)]
		public BorderDetail Top
		{
			get{ return top; }
			set{ top=value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty),NotifyParentProperty(true)]
		public BorderDetail Bottom
		{
			get{ return bottom; }
			set{ bottom=value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty),NotifyParentProperty(true)]
		public BorderDetail Left
		{
			get{ return left; }
			set{ left=value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty),NotifyParentProperty(true)]
		public BorderDetail Right
		{
			get{ return right; }
			set{ right=value; }
		}
	}

	/// <summary>
	/// Color, style and width for one border side; each starts unset, and only set values are
	/// written by GetStyleString.
	/// </summary>
	[ TypeConverter(typeof(ExpandableObjectConverter))]
	public class BorderDetail
	{
		private System.Drawing.Color color;
		private System.Web.UI.WebControls.BorderStyle borderStyle;
		private System.Web.UI.WebControls.Unit width;

		public override string ToString()
		{
			return "";
		}

		public BorderDetail()
		{
			this.color=System.Drawing.Color.Empty;
			// NotSet, not None, marks a style that was never chosen, and is the value
			// GetStyleString skips.
			this.borderStyle=BorderStyle.NotSet;
			this.width=Unit.Empty;
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Drawing.Color),"")]
		public Color Color
		{
			get{ return color; }
			set{ color=value; }
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Web.UI.WebControls.BorderStyle),"")]
		public BorderStyle BorderStyle
		{
			get{ return borderStyle; }
			set{ borderStyle=value; }
		}

		[NotifyParentProperty(true), DefaultValue(typeof(System.Web.UI.WebControls.Unit),"")]
		public Unit Width
		{
			get{ return width; }
			set{ width=value; }
		}
	}	
}

/*
 * Supplies the HTML a visual designer shows for a WebComboBox: a frame span around a one-row table
 * holding a text input and a search image. It reads layout, style, text, license and image
 * settings from the control it was initialized with, so Initialize must run before
 * GetDesignTimeHtml. Any exception raised while building the markup is turned into a placeholder
 * showing the exception message.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace QuameNix.WebControls
{
	/// <summary>
	/// Design-time support for the WebComboBox control.
	/// </summary>
	public class WebComboBoxDesigner : System.Web.UI.Design.ControlDesigner
	{
		private WebComboBox Combo;

		public WebComboBoxDesigner()
		{
		}

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			// The cast throws if the component is not a WebComboBox; the field is assigned before
			// the base initialization so it is ready for any rendering the base class triggers.
			Combo = (WebComboBox)component;
			base.Initialize(component);
		}

		public override string GetDesignTimeHtml()
		{

			string output;
			// Attributes added on the writer apply to the next RenderBeginTag call, so each tag's
			// attributes are queued just before that tag opens.
			try
			{	
				System.IO.StringWriter sw = new System.IO.StringWriter();
				System.Web.UI.HtmlTextWriter output_writer = new System.Web.UI.HtmlTextWriter(sw);
 

				output_writer.AddAttribute("style",
					Combo.GetLayoutStyle(Combo.BaseCssLayout + "-frame") + Combo.FrameStyle.GetStyleString());
				output_writer.AddStyleAttribute("width", Combo.Width.ToString());

				if(!Combo.Enabled)
				{
					output_writer.AddAttribute("disabled", "true");
					output_writer.AddStyleAttribute("filter", "progid:DXImageTransform.Microsoft.Alpha(Opacity=40), progid:DXImageTransform.Microsoft.BasicImage(grayscale=1)");
				}
 				
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Span);
				output_writer.AddAttribute("cellspacing", "0");
				output_writer.AddAttribute("cellpadding", "0");
				output_writer.AddStyleAttribute("font-size", "0");
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Table);

				//Text box tr & td
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Tr);
				output_writer.AddStyleAttribute("width", "100%");
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Td);
				output_writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Type, "text");


				// Without a license, or with one described as "Trial", the input shows a red trial
				// notice instead of the control's Text.
				if(Combo.License != null && Combo.License.LicenseDescription != "Trial")					
					output_writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Value, Combo.Text);
				else
				{
					output_writer.AddStyleAttribute("color", "red");
					output_writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Value, "*** Trial version ***");
				}

				output_writer.AddAttribute("style",
					Combo.GetLayoutStyle(Combo.BaseCssLayout + "-textBox") + Combo.TextBoxStyle.GetStyleString());
				output_writer.AddStyleAttribute("vertical-align", "top");
				output_writer.AddStyleAttribute("width", "100%");
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Input);
				output_writer.RenderEndTag();
				output_writer.RenderEndTag();
				//end Text box td

				//Search button td & span
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Td);
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Span);
				// A null or blank SearchImage falls back to a path built from BaseCssLayout; with
				// BaseCssLayout "3", for example, the source becomes "./img/wcb_search3.gif".
				if(Combo.SearchImage != null && Combo.SearchImage.Trim() != String.Empty)
					output_writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Src, Combo.SearchImage);
				else
					output_writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Src, "./img/wcb_search" + Combo.BaseCssLayout + ".gif");
				
				output_writer.AddStyleAttribute("vertical-align", "top");
				
				output_writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Img);
				output_writer.RenderEndTag();
				output_writer.RenderEndTag();
				//end Search button span

				//end td, tr, table and span
				output_writer.RenderEndTag();
				// The four end tags close, in order, the search cell, the row, the table and the
				// outer span.
				output_writer.RenderEndTag();
				output_writer.RenderEndTag();
				output_writer.RenderEndTag();
				output = sw.ToString();
				sw.Close();
			}
			catch(Exception e)
			{
				// The base placeholder shows the exception message in place of the control.
				output = GetErrorDesignTimeHtml(e);
			}
			return output;
		}

		protected override string GetErrorDesignTimeHtml(System.Exception e)
		{
			return base.CreatePlaceHolderDesignTimeHtml(e.Message);
		}

		protected override void OnControlResize()
		{
			base.OnControlResize ();
		}
	}
}

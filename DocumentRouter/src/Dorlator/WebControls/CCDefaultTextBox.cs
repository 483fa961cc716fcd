/*
 * A composite web control made of a text box, a non-breaking space and a clickable image. Clicking
 * the image calls the client-side SetDefaultValue to fill the box with DefaultValue. Most
 * appearance properties go straight to the inner TextBox. Width, alignment and read-only state are
 * kept in fields and applied to the box only during Render. Render also decides whether the image
 * shows and how the stored width is split between box and image.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace Dorlator.WebControls
{
    [DefaultProperty("Text"), ToolboxData("<{0}:CCDefaultTextBox runat=server></{0}:CCDefaultTextBox>")]
	public class CCDefaultTextBox : System.Web.UI.WebControls.WebControl, INamingContainer
	{
		/// <summary>
		/// The children are created with the control, so forwarded properties like Text and
		/// MaxLength work before CreateChildControls runs.
		/// </summary>
		private TextBox m_TextBox = new TextBox();
		private System.Web.UI.WebControls.Image m_Image = new System.Web.UI.WebControls.Image();
		/// <summary>
		/// This is the total width of box plus image; when the image shows, WidthPicture is taken
		/// out of it for the box.
		/// </summary>
		private Unit m_Width = new Unit(200);
		private Unit m_WidthPicture = new Unit(25);
		private Alignment m_TextAlignment = Alignment.Left;
		private string m_sTextBoxToUse = "";
		private string m_sImageDir = "";
		private string m_sDefaultValue = "";
        private bool m_ReadOnly = false;

        [Bindable(false), Category("Appearance"), DefaultValue(""), Description("Text of TextBox")]
        public string Text
        {
            get
            {
                if (m_TextBox != null)
                    return m_TextBox.Text;
                else
                    return "";
            }
            set
            {
                if (m_TextBox != null)
                    m_TextBox.Text = value;
            }
        }

        [Bindable(false), Category("Appearance"), DefaultValue(0), Description("Max number of characters that can be typed in TextBox")]
        public int MaxLength
        {
            get { return m_TextBox.MaxLength; }
            set { m_TextBox.MaxLength = value; }
        }

        [Bindable(false), Category("Appearance"), DefaultValue(0), Description("Location of images and stylesheet")]
        public string ImageDir
        {
            get { return m_sImageDir; }
            set
            {
                m_sImageDir = value;
                // A separator is appended unless the value already ends with '/' or '\'. So "img"
                // becomes "img/", and "" stays "" so the image URL is relative to the page.
                if (m_sImageDir != "" && m_sImageDir[m_sImageDir.Length - 1] != '\\' && m_sImageDir[m_sImageDir.Length - 1] != '/')
                {
                    m_sImageDir += "/";
                }
            }
        }

        [Bindable(false), Category("Appearance"), DefaultValue(""), Description("Default text to set in TextBox when clicked on image")]
        public string DefaultValue
        {
            get { return m_sDefaultValue; }
            set { m_sDefaultValue = value; }
        }

        [Bindable(false), Category("Appearance"), Description("Width of TextBox")]
        public override Unit Width
        {
            get { return m_Width; }
            // The setter also sizes the text box, but Render overwrites that width on every
            // render.
            set
            {
                m_Width = value;
                m_TextBox.Width = value;
            }
        }

        [Bindable(false), Category("Appearance"), Description("Alignment of the Text")]
        public Alignment TextAlignment
        {
            get { return m_TextAlignment; }
            set { m_TextAlignment = value; }
        }

        [Bindable(false), Category("Appearance"), Description("Width of picture button")]
        public Unit WidthPicture
        {
            get { return m_WidthPicture; }
            set { m_WidthPicture = value; }
        }

        [Bindable(false), Category("Appearance"), DefaultValue(false), Description("ReadOnly")]
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        [Bindable(false), Category("Appearance"), DefaultValue(true), Description("Enabled")]
        public override bool Enabled
        {
            get { return m_TextBox.Enabled; }
            set { m_TextBox.Enabled = value; }
        }

        [Bindable(false), Category("Appearance"), DefaultValue(true), Description("EnableViewState")]
        public override bool EnableViewState
        {
            get { return m_TextBox.EnableViewState; }
            set { m_TextBox.EnableViewState = value; }
        }

        [Bindable(false), Category("Appearance"), DefaultValue(""), Description("CssClass")]
        public override string CssClass
        {
            get { return m_TextBox.CssClass; }
            set { m_TextBox.CssClass = value; }
        }

        [Bindable(false), Category("Appearance"), Description("TextBox control")]
        public TextBox TextBox
        {
            get { return m_TextBox; }
        }


		/// <summary>
		/// These font settings belong to the outer control, not to the inner text box.
		/// </summary>
		public CCDefaultTextBox()
		{
			Font.Name = "Verdana";
			Font.Size = FontUnit.XXSmall;
		}

		protected override void CreateChildControls() 
		{
			
			// The child ID derives from this control's ID, for example "Amount" gives
			// "Amount_txt"; as a naming container, this control prefixes the client ID further.
			m_TextBox.ID = this.ID + "_txt";
			m_TextBox.Visible = (m_sTextBoxToUse.Length == 0);
			Controls.Add(m_TextBox);
			Controls.Add(new LiteralControl("&nbsp;"));
		  
			m_Image.ImageAlign = ImageAlign.AbsMiddle;
			// The image file is looked up under ImageDir, which is why that setter adds a trailing
			// separator.
			m_Image.ImageUrl = m_sImageDir + "suggestion.gif";
			m_Image.Style.Add("cursor", "hand");
			Controls.Add(m_Image);
		}

		protected override void Render(HtmlTextWriter output) 
		{
			// In the designer, only the control's name in brackets is written.
			if (Site != null && Site.DesignMode) 
			{
				output.Write("<b>[" + Site.Name + "] v1.0</b>");
				return;
			}
			switch (m_TextAlignment)
			{
				case Alignment.Left:
					m_TextBox.Style.Add("text-align", "left");
					break;
				case Alignment.Right:
					m_TextBox.Style.Add("text-align", "right");
					break;
				case Alignment.Center:
					m_TextBox.Style.Add("text-align", "center");
					break;
				default:
					break;
			}

            // The attribute makes the box read-only in the browser. Like the text-align style
            // above, it is added on each render.
            if (ReadOnly)
            {
                m_TextBox.Attributes.Add("readOnly", "readOnly");
            }

			// With no default value, or when read-only, the image is hidden and the box takes the
			// full width. Otherwise the image width is subtracted: 200 and 25 give a 175-pixel
			// box. Only the numeric values are subtracted, and the result is always in pixels.
			if (string.IsNullOrEmpty(m_sDefaultValue) || ReadOnly)
			{
				m_Image.Visible = false;
				m_TextBox.Width = m_Width;
			}
			else
			{
				m_Image.Visible = true;
				// The default value is JavaScript-string-encoded so quotes or backslashes in it
				// cannot end the quoted argument. The try/catch keeps a page lacking
				// SetDefaultValue from raising a script error.
				m_Image.Attributes.Add("onclick", "try { SetDefaultValue('" + m_TextBox.ClientID + "', '" + System.Web.HttpUtility.JavaScriptStringEncode(m_sDefaultValue) + "'); } catch(e){ }");
				m_Image.AlternateText = "Klik om te vullen met: " + m_sDefaultValue;
				// The server tooltip is cleared; on mouse enter the client SetDefaultTooltip gets
				// the image's client ID instead.
				m_Image.ToolTip = "";
				m_Image.Attributes.Add("onmouseenter", "try { SetDefaultTooltip('" + m_Image.ClientID + "'); } catch(e){ }");
				m_TextBox.Width = new Unit(m_Width.Value - m_WidthPicture.Value);
			}
			base.Render(output);
		}

		/// <summary>
		/// Gives the outer control, not the text box, a solid 1px red border.
		/// </summary>
		private void Set_Rood()
		{
			BorderColor = Color.Red;
			BorderWidth = new Unit("1px");
			BorderStyle = BorderStyle.Solid;
		}
	}
}

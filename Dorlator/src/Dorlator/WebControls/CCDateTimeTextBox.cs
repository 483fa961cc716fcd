/*
 * A TextBox that writes and reads its text as a date and time in the pattern held in
 * DateTimeFormat. SetDateTime formats with that pattern and both GetDateTime forms parse it back
 * with ParseExact, so text round-trips only while the pattern is unchanged.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;
using System.Security.Cryptography;



namespace Dorlator.WebControls
{
	[DefaultProperty("Text"), 
	ToolboxData("<{0}:CCDateTimeTextBox runat=server></{0}:CCDateTimeTextBox>")]
	public class CCDateTimeTextBox : TextBox
	{
		private string m_sFormat = "dd-MM-yyyy HH:mm:ss";
		[Bindable(true), Category("Appearance"), DefaultValue("dd-MM-yyyy HH:mm:ss")]
		public string DateTimeFormat
		{
			get 
			{
				return m_sFormat;
			}

			set 
			{
				m_sFormat = value;
			}
		}

		public bool SetDateTime(DateTime datetime)
		{
			try
			{
				this.Text = datetime.ToString(m_sFormat); 
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// On a parse failure it returns false and leaves datetime as passed in, since the
		/// assignment happens only after a successful parse.
		/// </summary>
		public bool GetDateTime(ref DateTime datetime)
		{
			try
			{
				datetime = DateTime.ParseExact(this.Text, m_sFormat, null);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public DateTime GetDateTime()
		{
			// Text that is empty or does not match the format throws FormatException to the
			// caller, so a bad entry is never taken for a date.
			return DateTime.ParseExact(this.Text, m_sFormat, null);
		}
		

		protected override void Render(HtmlTextWriter output)
		{
			// On a design surface a placeholder with the site name is drawn instead of an input
			// box.
			if(this.Site != null && this.Site.DesignMode)
			{
				output.Write("<b>[" + Site.Name + "] v1.0</b>");
				return;
			}

			base.Render(output);
		}
	}


}

/*
 * Renders the exception stored in session under "LastError" as an HTML list: its message, method,
 * stack trace and source, the server's machine name, and the client's user agent and host. Every
 * value is HTML-encoded before it is written.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EventViewer;
using System.Data.OleDb;

namespace DocumentRouter
{
	public class ErrorPage : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Only the first request builds the list, so a postback of this page adds nothing.
			if (!IsPostBack)
			{
				try
				{
					System.Exception lastError = (System.Exception)Session["LastError"];
					if (lastError == null)
					{
						// No stored exception gives a fixed message instead of the details.
						this.Page.Controls.Add(new LiteralControl("<UL><B>Error not defined</B><BR>Please contact your web administrator for help.</UL>"));
						return;
					}
					// The entry is removed before rendering, so reloading this page finds nothing
					// and shows the "Error not defined" text.
					Session.Remove("LastError");
					this.Page.Controls.Add(new LiteralControl("<UL>"));
					this.Page.Controls.Add(new LiteralControl("<B>Error description:</B><BR>" + Server.HtmlEncode(lastError.Message.ToString()) + "<P/>"));
					this.Page.Controls.Add(new LiteralControl("<B>Method:</B><BR>" + Server.HtmlEncode(lastError.TargetSite.Name.ToString()) + "<P/>"));
					// Encoding comes before the line breaks are swapped for <BR>, so the inserted
					// tags are the only markup in the stack text that reaches the page unencoded.
					this.Page.Controls.Add(new LiteralControl("<B>Stack:</B><BR>" + Server.HtmlEncode(lastError.StackTrace.ToString()).Replace("\r\n", "<BR>\r\n") + "<P/>"));
					this.Page.Controls.Add(new LiteralControl("<B>Source:</B><BR>" + Server.HtmlEncode(lastError.Source.ToString()) + "<P/>"));
					this.Page.Controls.Add(new LiteralControl("<B>Machine:</B><BR>" + Server.HtmlEncode(Server.MachineName.ToString()) + "<P/>"));
					this.Page.Controls.Add(new LiteralControl("<B>UserAgent:</B><BR>" + Server.HtmlEncode(Request.UserAgent.ToString()) + "<P/>"));
					this.Page.Controls.Add(new LiteralControl("<B>UserHost:</B><BR>" + Server.HtmlEncode(Request.UserHostName.ToString()) + " [" + Server.HtmlEncode(Request.UserHostAddress.ToString()) + "]<P/>"));
					this.Page.Controls.Add(new LiteralControl("</UL>"));
				}
				catch (Exception)
				{
				}
			}


		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{

		}
		#endregion
	}
}

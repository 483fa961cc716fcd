/*
 * Application event handlers that keep a count of live sessions in Application state under
 * CurrentSessions: reset at start, adjusted per session, removed at end. Unhandled errors are sent
 * to ErrorPage.aspx, with the exception left in session for it. Each new session also calls
 * SidLookup on the ~/Data folder and falls back to ~/Data/Logs.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Security.AccessControl;

namespace DocumentRouter
{
	public class Global : System.Web.HttpApplication
	{
		private System.ComponentModel.IContainer components = null;

        // One count for every instance of the application, each new session counted once.
        static int nCurrentSessions = 0;

		public Global()
		{
			InitializeComponent();
		}	
		
		protected void Application_Start(Object sender, EventArgs e)
		{
            Application.Lock();
            nCurrentSessions = 0;
            Application["CurrentSessions"] = nCurrentSessions.ToString();
            Application.UnLock();
		}
 
		protected void Session_Start(Object sender, EventArgs e)
		{
            // The increment and its copy into Application state happen under one lock, so
            // concurrent session starts do not lose a count.
            Application.Lock();
            nCurrentSessions++;
            Application["CurrentSessions"] = nCurrentSessions.ToString();
            Application.UnLock();
            // The Logs subfolder is tried only when the call on ~/Data returns false.
            if (!SidLookup.SetFolderModifyForEveryone(Server.MapPath("~/Data")))
            {
                SidLookup.SetFolderModifyForEveryone(Server.MapPath("~/Data/Logs"));
            }
		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{
			
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
		
		}

		protected void Application_Error(Object sender, EventArgs e)
		{
            try
            {
                Exception exc = Server.GetLastError();
                // The inner exception, when present, is stored so ErrorPage.aspx sees the
                // underlying cause rather than the wrapper. Server.Transfer ends the request by
                // throwing ThreadAbortException, which is caught below. Any other failure here is
                // swallowed and no transfer happens.
                Session.Add("LastError", exc.InnerException ?? exc);
                Server.ClearError();
                Server.Transfer("ErrorPage.aspx");
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception)
            {
            }
            
		}

		protected void Session_End(Object sender, EventArgs e)
		{
            Application.Lock();
            nCurrentSessions--;
            Application["CurrentSessions"] = nCurrentSessions.ToString();
            Application.UnLock();
		}

		protected void Application_End(Object sender, EventArgs e)
		{
            Application.Lock();
            Application.Remove("CurrentSessions");
            Application.UnLock();
		}
			
		#region Web Form Designer generated code
		private void InitializeComponent()
		{    
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}

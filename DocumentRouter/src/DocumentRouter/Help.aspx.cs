/*
 * Shows users with help permission a read-only grid of lookup values, filtered by a lookup chosen
 * in a dropdown, with help text read from Data/Help.xml above it. Page_Load first makes sure
 * Data/Lookup.xml exists and can be opened for writing, then tests permission, and only then
 * configures the grid through ShowControls; the refresh button runs ShowControls again. The chosen
 * tab is kept in session under "Help", and ChangeTab redirects so the next load picks it up. Any
 * text put in lblError is shown as a script alert and written to the event log in Render.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using EventViewer;
using System.Data.OleDb;
using BusinessLogicLibrary;

namespace DocumentRouter
{
	public class Help : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm HelpForm;
        protected System.Web.UI.HtmlControls.HtmlTable tblHelp;

        protected System.Web.UI.WebControls.Image Image1;
        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.Button btnLookupValues;
        protected System.Web.UI.WebControls.Label lblLookup;
        protected System.Web.UI.WebControls.DropDownList dpLookup;
        protected System.Web.UI.WebControls.ImageButton btnRefresh;
        protected System.Web.UI.WebControls.ImageButton btnDocRouter;
        protected System.Web.UI.WebControls.ImageButton btnLogOut;
        protected System.Web.UI.WebControls.Image waitImg;
        protected WebControls.CCDynamicGrid CCDynamicGrid1;
        protected System.Web.UI.WebControls.Label lblHelp;

        /// <summary>
        /// Set to the mapped path of Data/Lookup.xml at the start of every load.
        /// </summary>
        protected string sLookupFile = "";
        /// <summary>
        /// When non-empty, Render shows it as a second alert, without logging it.
        /// </summary>
        protected string m_sWarning = "";
        /// <summary>
        /// Set in Page_Load and read in RaisePostBackEvent, which runs after Load, so it holds the
        /// current user's permission by the time postback events are handed on.
        /// </summary>
        private bool m_bHelp = false;

        /// <summary>Hands on the postbacks of a user with help permission, and anyone's that leaves the page.</summary>
        protected override void RaisePostBackEvent(IPostBackEventHandler sourceControl, string eventArgument)
        {
            if (m_bHelp || sourceControl == btnDocRouter || sourceControl == btnLogOut)
            {
                base.RaisePostBackEvent(sourceControl, eventArgument);
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            sLookupFile = MapPath("~/Data/Lookup.xml");
            lblError.Visible = false;

            // Every form submit runs ShowWait() on the client before posting.
            ClientScript.RegisterOnSubmitStatement(this.GetType(), "mysubmit", "ShowWait();");

            // The check stops the block from being registered twice in one request. The block
            // defines sAlchemyLogout, the "AlchemyWeb" setting plus "LogOut.aspx", which the
            // script from btnLogOut_Click navigates to.
            if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "ClientScript"))
            {
                string url = BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
                url += "LogOut.aspx";
                ClientScript.RegisterClientScriptBlock(this.GetType(), "ClientScript",
                          "<script language=\"javascript\"><!--\n" +
                          "var sAlchemyLogout = '" + url + "';\n" +
                          "//-->\n</script>");
            }



            // When the lookup file can't be prepared, the error label is set and nothing else
            // runs, so neither the header nor the grid is set up.
            if (!ValidatePermisionsLookupFile(sLookupFile))
            {
                return;
            }

            if (!this.Page.IsPostBack)
            {
                // InitScreen runs before the permission test, so refused users still see the
                // header.
                InitScreen();
            }

            //***********************************************//
            string strUsername = BLSA_SessionManager.GetUsername(this);

            // Users without help permission get the error label and no grid, on postbacks too. The
            // return skips ShowControls at the end, so the grid stays hidden, and
            // RaisePostBackEvent hands on no other postback of theirs than the one that leaves the
            // page.
            m_bHelp = BLSA_SessionManager.HasHelpPermissions(this, strUsername);
            if (!m_bHelp) // Help permission test 
            {
                ShowControls(false);
                CCDynamicGrid1.Visible = false;
                HideControls();
                // The message names the user read from the session.
                string strError = string.Format("Gebruiker '{0}' is niet geauthoriseerd voor deze pagina", strUsername);
                SetError(strError);
                return;
            }

            // The dropdown is filled only on the first load; on postbacks it keeps the items it
            // already has.
            if (!this.Page.IsPostBack)
            {
                BuilddpLookup();
            }

            // Passing IsPostBack makes ShowControls bind the table only on the first load. On
            // postbacks the grid keeps its data, and only its filter, title and lookups are set
            // again.
            ShowControls(this.Page.IsPostBack);
        }

        private void BuilddpLookup()
        {
            dpLookup.Items.Clear();
            // Only lookups with ShowInHelp set are listed, sorted by name. The FindByValue check
            // drops rows with a duplicate LookupID, and the first one in name order is kept.
            DataRow[] rows = BLSA_SessionManager.GetTable(this, "Lookups").Select("ShowInHelp = true", "LookupName");
            foreach (DataRow row in rows)
            {
                string sValue = row["LookupName"].ToString();
                string sID = row["LookupID"].ToString();
                if (dpLookup.Items.FindByValue(sID) == null)
                {
                    dpLookup.Items.Add(new ListItem(sValue, sID));
                    
                }

            }

            // Selecting the first entry gives ShowControls a SelectedItem for its filter. With no
            // ShowInHelp lookups the list stays empty and ShowControls uses its fallback filter.
            if (dpLookup.Items.Count != 0)
            {
                dpLookup.SelectedIndex = 0;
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
            this.btnRefresh.Click += new System.Web.UI.ImageClickEventHandler(this.btnRefresh_Click);
            this.btnDocRouter.Click += new System.Web.UI.ImageClickEventHandler(this.btnDocRouter_Click);
            this.btnLogOut.Click += new System.Web.UI.ImageClickEventHandler(this.btnLogOut_Click);
        }
        #endregion

        private void InitScreen()
        {
            // Despite its name, this holds the value from GetVersion, so the header reads
            // "<Title>, <version>".
            string sSessionID = BLSA_SessionManager.GetVersion();
            lblHeader.Text = BLSA_SessionManager.GetAppSetting(this, "Title") + ", " + sSessionID;
        }

        /// <summary>
        /// Returns true when the file exists, or could be created by LookupManager.RefreshXML, and
        /// can be opened for writing. Any exception, from creating or from opening, becomes an
        /// error message with the user, the message and the inner exception, and the method returns
        /// false.
        /// </summary>
        private bool ValidatePermisionsLookupFile(string sFile)
        {
            try
            {
                if (!File.Exists(sFile))
                {
                    LookupManager.Filename = sLookupFile;
                    LookupManager.RefreshXML(this.Page);
                }

                // File.OpenWrite creates a missing file and otherwise opens it without truncating,
                // and the handle is closed at once, so this tests write access without changing
                // the contents.
                FileStream fs = File.OpenWrite(sFile);
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                string sError = string.Format("Fout, Kan lookup bestand niet openen door '{0}', reden '{1}' '{2}'", BLSA_SessionManager.GetUsername(this), ex.Message, ex.InnerException);
                SetError(sError);
                return false;
            }
        }

        private void SetError(string sError)
        {
            lblError.Text = sError;
            lblError.Visible = true;
        }



        //**************************************************//
        //whithin this region :
        //  all methods handle the  "integration" or the actual combining
        //	of user selected  "Settings Handled" with the LookupManagerLibrary dll 

        #region Handles Integration with DLL

        // Show dpLookup
        private void ShowDpLookup(bool bShow)
        {
            lblLookup.Visible = bShow;
            dpLookup.Visible = bShow;
        }

        //********************************************************//
        // Handles Formating of the Display which has been specifed in the xml file (TableFormats.xml)
        private void ShowControls(bool bPostBack)
        {

            lblHelp.Text = "";
            CCDynamicGrid1.CSSFile = "Data/DocumentRouter.css";
            CCDynamicGrid1.SetTableSettings(MapPath("~/Data/TableFormats.xml"));
            CCDynamicGrid1.AddEmptyElementToCombo = false;
            CCDynamicGrid1.ShowMessage = false;
            CCDynamicGrid1.AllowDelete = false;
            CCDynamicGrid1.AllowEdit = false;
            CCDynamicGrid1.AllowNew = false;
            CCDynamicGrid1.AllowOpen = false;

            string sTableName = BLSA_SessionManager.GetString(this, "Help");
            string sTableNameTitle = sTableName;
            if (sTableName == "")
            {
                sTableName = "LookupValues";
                sTableNameTitle = sTableName;
            }
            string sStaticFilter = "";

            HideControls();

            switch(sTableName)
            {
                case "LookupValues":
                    {
                        ShowDpLookup(true);
                        btnLookupValues.CssClass = "TabButtonActive";
                        sTableName = "LookupValues";
                        sTableNameTitle = "Lookup waarden";
                        if (dpLookup.Items.Count > 0)
                        {
                            // A selected item with value 7 gives the filter "LookupID = 7"; the
                            // value is inserted without quotes.
                            sStaticFilter = string.Format("LookupID = {0}", dpLookup.SelectedItem.Value);
                        }
                        else 
                        {
                            CCDynamicGrid1.AllowNew = false;
                            // With no lookup to choose, the filter names ID -1 instead of leaving
                            // the grid unfiltered.
                            sStaticFilter = "LookupID = -1";
                        }

                        break;
                    }
            }

            lblHelp.Text = GetHelp(sTableName);

            // Data and TableName change only when bPostBack is false, so btnRefresh passes false
            // to rebind the table from the session.
            if (!bPostBack)
            {
                DataTable table = BLSA_SessionManager.GetTable(this, sTableName);
                

                CCDynamicGrid1.Data = table;

                CCDynamicGrid1.TableName = table.TableName;
                
            }

            CCDynamicGrid1.Title = sTableNameTitle;
            
            // Combo lookups for the grid come from LookupManager for the lookup values table and
            // from the session settings for anything else.
            if(sTableName == "LookupValues")
            {
                CCDynamicGrid1.DataSetLookup = LookupManager.GetLookupLookups(this);
            }
            else
            {
                CCDynamicGrid1.DataSetLookup = BLSA_SessionManager.GetSettings(this);
            }
            CCDynamicGrid1.StaticFilter = sStaticFilter;

            CCDynamicGrid1.VisibleRows = 50;
			this.CCDynamicGrid1.Width = System.Web.UI.WebControls.Unit.Parse("100%");
        	CCDynamicGrid1.AllowOpen = false;
          
        }

        // get the Help text to display to the user
        // return : resulting help string
        private string GetHelp(string sTitle)
        {
            string sCur = "";

            try
            {
                sCur = "";


                string sFile = "~/Data/Help.xml";

                System.XMLSettings xmlSettings = new System.XMLSettings(MapPath(sFile));

               

                sCur = xmlSettings.ReadValue("Help", sTitle, null);

                
                if (sCur == null)
                {
                    sCur = "";
                    xmlSettings.WriteValue("Help", sTitle, sCur);
                }
                return sCur;

            }

            catch
            {
                return "";
            }
        }

        #endregion


        // Triggered by a click on a tab button
        private void ChangeTab(Object sender, string sValue)
        {
            // The tab choice is stored in session so ShowControls on the redirected request picks
            // it up. Redirect ends the response, so nothing after it runs.
            BLSA_SessionManager.SetString(this, "Help", sValue);
            Response.Redirect("Help.aspx");
        }
       
        protected void btnLookupValues_Click(object sender, System.EventArgs e)
        {
            ChangeTab(sender, "LookupValues");
        }



        private void CCDynamicGrid1_Unload(object sender, System.EventArgs e)
        {

        }



        protected void dpLookup_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }



        private void btnRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Page_Load has already run ShowControls with true on this postback; this second call
            // with false rebinds the grid to the session's table.
            ShowControls(false);

        }

        private void btnDocRouter_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Passing true ends the response here, so Render and any later handlers don't run.
            Response.Redirect("Default.aspx", true);
        }

        // Triggered by: OnRender
        // Will show errors and warnings to the user
        protected override void Render(HtmlTextWriter output)
        {
            base.Render(output);

            // The alert is written after the page's own markup, while the event log gets
            // lblError.Text unchanged, "\r" included.
            if (lblError.Visible == true)
            {
                TopMenu.JavaScripts alert = new TopMenu.JavaScripts();

                // The alert encodes the text for the script string, line breaks included.
                string sMessage = lblError.Text.Replace("\r", "");

                output.Write(alert.alert("Error", sMessage));
                EventViewer.EventLogger.LogEvent(lblError.Text, System.Diagnostics.EventLogEntryType.Error);
            }

            if (m_sWarning != "")
            {
                TopMenu.JavaScripts alert = new TopMenu.JavaScripts();

                string sMessage = m_sWarning.Replace("\r", "");

                output.Write(alert.alert("Error", sMessage));
            }

        }


        private void btnLogOut_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string str = "<script language=JavaScript>\n" +
                         "\tself.location.href = sAlchemyLogout;\n" +
                         " win=top;win.opener=top;win.close();</script>";

            string sUserAgent = Request.ServerVariables["HTTP_USER_AGENT"];
            if (sUserAgent.IndexOf("Windows CE", 0) == -1)
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "SubmitCloseWindow", str); // IE
            }

        }

		/// <summary>
		/// Hides only the dropdown and its label; the grid's visibility is set elsewhere.
		/// </summary>
		private void HideControls()
		{
			ShowDpLookup(false);
		}
    }
}

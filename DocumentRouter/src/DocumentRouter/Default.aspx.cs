/*
 * Runs the main screen of a document-routing web app. The user picks a source document from an
 * Alchemy archive through the report pane or the search pane, and the page shows that item in an
 * embedded AlchemyWeb frame. The right-hand panes then let the user copy it to another archive
 * (store or publish), edit its profile fields, or email recipients a notification. State moves
 * between requests through session strings such as AuDbSourcePath, AuDbSourceItem, AuDbDestPath,
 * TabMode, DocRef and SourceRef. Publishing writes DocRef, and the later send reads it to decide
 * which document the mail is about. Errors and warnings are gathered during the request and shown
 * as client pop-ups when the page renders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Alchemy;
using AltaLix;
using BusinessLogicLibrary;
using EventViewer;
using System.Data.SqlClient;
using GenericControls;


namespace DocumentRouter
{
    public partial class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// Warning text shown by Render as a radalert pop-up, but only when no error label is
        /// visible. It starts empty on every request because the page object is rebuilt each time,
        /// and SetWarning simply overwrites it.
        /// </summary>
        protected string sWarning = "";

        #region Web Form Designer generated code

        /// <summary>
        /// Handlers are attached before base.OnInit so they exist by the time postback events are
        /// raised. InitializeComponent wires the page's own buttons, and My_InitializeComponent
        /// wires controls that sit inside the pane user controls.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            My_InitializeComponent();
            base.OnInit(e);
        }

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnSettings.Click += new System.Web.UI.ImageClickEventHandler(this.btnSettings_Click);
            this.btnLogOut.Click += new System.Web.UI.ImageClickEventHandler(this.btnLogOut_Click);
            this.btnSend.Click += new System.Web.UI.ImageClickEventHandler(this.btnSend_Click);
            this.btnStore.Click += new System.Web.UI.ImageClickEventHandler(this.btnStore_Click);
            this.btnPublish.Click += new System.Web.UI.ImageClickEventHandler(this.btnPublish_Click);
            this.btnSave.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
            this.btnHelp.Click += new System.Web.UI.ImageClickEventHandler(this.btnHelp_Click);
            this.btnActionReport.Click += new System.Web.UI.ImageClickEventHandler(this.btnActionReport_Click);
        }
        /// <summary>
        /// Routes events from controls inside the panes to this page. Both the report grid and the
        /// search grid share the same selection, paging and binding handlers, which then look at
        /// pane visibility to decide which pane is the source. The delete button also gets a
        /// client-side onclick that calls DeleteDocumentQuestion.
        /// </summary>
        private void My_InitializeComponent()
        {
            ReportPane1.dpReport.SelectedIndexChanged += new System.EventHandler(this.listReport_SelectedIndexChanged);
            ReportPane1.btnRefresh.Click += new ImageClickEventHandler(this.BtnRefresh_Click);
            ReportPane1.btnHide.Click += new System.Web.UI.ImageClickEventHandler(this.btnHide_Click);
            ReportPane1.btnDelete.Click += new System.Web.UI.ImageClickEventHandler(this.btnDelete_Click);
            ReportPane1.btnDelete.Attributes.Add("onclick", "javascript:DeleteDocumentQuestion();");
            ReportPane1.Docs.SelectedIndexChanged += new EventHandler(this.dgDocs_SelectedIndexChanged);
            ReportPane1.Docs.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgDocs_PageIndexChanged);
            ReportPane1.Docs.ItemDataBound += new DataGridItemEventHandler(this.dgDocs_ItemDataBound);
            SearchPane1.btnSearch.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSearch_Click);
            SearchPane1.Docs.SelectedIndexChanged += new System.EventHandler(this.dgDocs_SelectedIndexChanged);
            SearchPane1.Docs.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgDocs_PageIndexChanged);
            SearchPane1.Docs.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgDocs_ItemDataBound);
            LocationPane1.dpDatabase.SelectedIndexChanged += new System.EventHandler(this.DatabaseChanged);
        }
		#endregion


        /// <summary>
        /// Deletes the selected source item with a "[Deleted by …]" suffix, then moves the
        /// selection on and reloads the list. The log entry is written first, while the item still
        /// exists.
        /// </summary>
        private void btnDelete_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                // Filled by DeleteDocumentItem. If the call returns false and leaves this empty,
                // the handler returns without showing anything.
                string sError = "";
                string deleteBy = BLSA_SessionManager.GetUserFullName(this.Page);
                // When no full name is known, the login name is used in the deletion suffix
                // instead.
                if (string.IsNullOrEmpty(deleteBy)) deleteBy = BLSA_SessionManager.GetUsername(this.Page);
                // Logged while the item still exists: the log line records its title and location.
                if (!LogManager.AddLogAction(this.Page, "Delete document", "", "", GetSrcItemDBPath(), GetSelectedItemID(), null))
                {
                    this.SetError("Fout met toevoegen log regel", LogManager.GetError());
                }
                // Converting the selected ID with Convert.ToInt32 throws on non-numeric text. That
                // exception reaches the catch below and shows the generic delete message.
                if (!BLDM_DocumentManager.DeleteDocumentItem(this, GetSrcItemDBPath(), Convert.ToInt32(GetSelectedItemID()), ref sError, " [Deleted by " + deleteBy+ "]"))
                {
                    if (sError != string.Empty)
                    {
                        this.SetError("Kan document niet verwijderen, probeer het later nogmaals.", sError);
                    }
                    return;
                }
                // SelectedNextItem(true) both advances the selection and rebuilds the list. The
                // document frame is redrawn only when it reports success.
                if (SelectedNextItem(true))
                {
                    RefreshDoc();
                }
            }
            catch (Exception ex)
            {
                this.SetError("Kan document niet verwijderen, probeer het later nogmaals.", ex.Message);
            }
        }

        /// <summary>
        /// Marks the selected document as handled, adds the current user to its send-to list, logs
        /// the action and moves to the next item. Each step runs only if the one before it
        /// succeeded, except the log step, whose failure is only reported.
        /// </summary>
        private void btnHide_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                string sError = "";
                // If marking fails, the handler returns before the send-to and log steps, so a
                // partly hidden item is never logged.
                if (!BLDM_DocumentManager.MarkDocumentAsHandled(this, GetSrcItemDBPath(), Convert.ToInt32(GetSelectedItemID()), ref sError))
                {
                    if (sError != string.Empty)
                    {
                        this.SetError("Kan document niet markeren als behandeld, probeer het later nogmaals.", sError);
                    }
                    return;
                }
                
                // The user is recorded by email address when one is known, otherwise by login
                // name.
                string sUser = BLSA_SessionManager.GetUserEmail(this);
                if (sUser == string.Empty)
                {
                    sUser = BLSA_SessionManager.GetUsername(this);
                }
                if (!BLDM_DocumentManager.AddToSendTo(this, GetSrcItemDBPath(), GetSelectedItemID(), sUser))
                {
                    // The send-to failure text comes from the shared static Error on
                    // BLAB_AbstractBusinessClass, not from a returned string.
                    if (BLAB_AbstractBusinessClass.Error != string.Empty)
                    {
                        this.SetError("Kan e-mail niet toevoegen aan document, probeer het later nogmaals.", BLAB_AbstractBusinessClass.Error);
                    }
                    return;
                }

                if (!LogManager.AddLogAction(this.Page, "Hide document", "", "", GetSrcItemDBPath(), GetSelectedItemID(),null))
                {
                    this.SetError("Fout met toevoegen log regel", LogManager.GetError());
                }

                if (SelectedNextItem(true))
                {
                    RefreshDoc();
                }
            }
            catch (Exception ex)
            {
                this.SetError("Fout met verbergen document", ex.Message);
            }
        }

        /// <summary>
        /// Checks the Alchemy connection, then selects every archive listed in the session
        /// "Archive" table. It stops at the first database that cannot be selected. Page_Load calls
        /// it once on the first GET, and a false result leaves the screen on the empty right pane.
        /// </summary>
        private bool tempAddDatabases()
        {
            AlchemyClient ac = BLSA_SessionManager.GetAlchemy(this);

            AltaLix.Database dbPath = null;
            string[] aCurrentDBs = null;
            // This call must succeed for the method to continue. The returned list itself is not
            // compared with the archive table.
            if (!ac.GetCurrentDatabases(ref aCurrentDBs))
            {
                this.SetError("Momenteel kan er geen verbinding worden gemaakt met de documenten database. Probeer het later nogmaals of neem contact op met uw beheerder.", ac.GetError());
                return false;
            }
            DataTable tab = BLSA_SessionManager.GetTable(this.Page, "Archive");

            // Each row's auDBPath column is opened in turn, so a single unreadable archive blocks
            // the whole start-up.
            foreach (DataRow row in tab.Rows)
            {
                string sName = row["auDBPath"].ToString();
                if (!ac.SelectDatabase(sName, ref dbPath, "", "", "", true, true))
                {
                    // The path is converted to Alchemy's own form only to build the logged error
                    // message.
                    ac.PathToAlchemyPath(ref sName);
                    string sError = string.Format(
                      "Error, kan database '{0}' niet lezen: '{1}'", sName, ac.GetError());
                    this.SetError("Momenteel kan er geen verbinding worden gemaakt met de documenten database. Probeer het later nogmaals of neem contact op met uw beheerder.", sError);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ensures the Alchemy layer is loaded and answering. If it is not loaded, or the
        /// write-capability query fails, it reloads once and writes an informational event.
        /// CheckAlchemy(true) then gives the final verdict.
        /// </summary>
        private bool CheckAlchemy()
        {
            AlchemyClient ac = BLSA_SessionManager.GetAlchemy(this);
            bool bCanWrite = false;
            // Thanks to short-circuiting, GetPutCanWrite is only asked when the layer is already
            // loaded. Its failure is used as a sign that the layer stopped responding.
            if (!ac.IsAlchemyLoaded() || !ac.GetPutCanWrite(ref bCanWrite))
            {
                EventLogger.LogEvent("Reloading Alchemy. Alchemy was not responding anymore", System.Diagnostics.EventLogEntryType.Information);
                if (!ac.LoadAlchemy())
                {
                    this.SetError("Fout met laden document database laag. Neem contact op met uw beheerder.", "Error loading alchemy " + ac.GetError());
                    return false;
                }
            }
            // This final check runs even right after a successful reload, so a reload that
            // produced a broken layer is still caught here.
            bool b = ac.CheckAlchemy(true);
            if (!b)
            {
                this.SetError("Fout met laden document database laag. Neem contact op met uw beheerder.", "Alchemy Error: " + ac.GetError());
            }
            return b;
        }

        /// <summary>
        /// Serves two kinds of requests. When RequestFolders, DocID and DBPath are all present, it
        /// answers with an XML list of child folders and renders nothing else. Otherwise it builds
        /// the normal page: setup on the first GET, combo refresh on postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string sReqFolder = Request["RequestFolders"];
            if (!string.IsNullOrEmpty(sReqFolder))
            {
                string sDocId = Request["DocID"];
                string sDBPath = Request["DBPath"];
                // Both DocID and DBPath are required. If either is missing, the request falls
                // through to normal page handling even though RequestFolders was given.
                bool bContinue = true;
                if (string.IsNullOrEmpty(sDocId))
                {
                    bContinue = false;
                }
                if (string.IsNullOrEmpty(sDBPath))
                {
                    bContinue = false;
                }
                if (bContinue)
                {
                    int nHitID = 0;
                    // RequestFolders "1" asks for the top level (hit ID 0); any other value lists
                    // the children of DocID. For example, RequestFolders=2&DocID=17 lists the
                    // children of item 17. A non-numeric DocID makes int.Parse throw, and nothing
                    // here catches it.
                    if (sReqFolder == "1")
                    {
                        nHitID = 0;
                    }
                    else
                    {
                        nHitID = int.Parse(sDocId);
                    }

                    // Removing all controls keeps the form markup out of the response, so only the
                    // XML written below is sent.
                    this.Controls.Clear();
                    Response.ContentType = "text/xml";
                    // The folder XML may be cached privately by the browser for 20 seconds.
                    Response.Cache.SetExpires(DateTime.Now.AddSeconds(20));
                    Response.Cache.SetCacheability(HttpCacheability.Private);
                    Response.Cache.SetValidUntilExpires(true);

                    ArrayList aChildren = new ArrayList();
                    AlchemyClient ac = BLSA_SessionManager.GetAlchemy(this.Page);
                    string sResult = "";
                    // Children are fetched only for paths listed in the archive table. Any other
                    // path gets an empty folders element rather than an error.
                    if (IsArchiveDatabase(sDBPath) && ac.GetChildFolders(sDBPath, nHitID, ref aChildren))
                    {
                        foreach (Object childItemObj in aChildren)
                        {
                            try
                            {
                                // An entry that is not an AuItem, or whose fields fail, is skipped
                                // by the empty catch, so one bad child does not stop the list.
                                Alchemy.AuItem childItem = (Alchemy.AuItem)childItemObj;
                                // Titles are HTML-encoded so characters such as & or < cannot
                                // break the XML.
                                sResult += " <folder><name>"+
                                    HttpUtility.HtmlEncode(childItem.Title)
                                    +"</name><docid>"+childItem.ItemId.ToString()+"</docid></folder>\n";
                            }
                            catch
                            {
                            }
                        }
                    }
                    // ComboName echoes the RequestFolders value, encoded, so the client can tell
                    // which combo the answer belongs to.
                    Response.Write("<?xml version=\"1.0\" ?><xml>\n <ComboName>"
                        + HttpUtility.HtmlEncode(sReqFolder) + "</ComboName>\n<folders>\n" + sResult + "</folders></xml>");
                    return;
                }
            }

            #region begin custom code
            // Hidden at the start of every request, so only errors raised during this request show
            // a pop-up.
            lblError.Visible = false;
            //Need to do this object first, because the overwrite the client script blocks completely...
            //On Submit Wait
            ClientScript.RegisterOnSubmitStatement(this.GetType(), "mysubmit", "ShowWait();");

            // Need to include a javascript variable with the path to alchemyweb, so you can logout of alchemy.
            string sPath = BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
            // The AlchemyWeb setting is used as a URL prefix, so it must end with a path separator
            // for LogOut.aspx to be appended correctly.
            sPath += "LogOut.aspx";

            // Defines the client variable sAlchemyLogout, which the script registered by
            // btnLogOut_Click reads.
            ClientScript.RegisterClientScriptBlock(this.GetType(), "ClientScript", "<script language=\"javascript\"><!--\n" +
            "var sAlchemyLogout = '" + sPath + "';\n" +
            "//-->\n" +
            "</script>");


            // First GET only: build the screen, validate the installation, open the archives, then
            // choose between the mail-link mode, the report tab and the search tab.
            if (!this.Page.IsPostBack)
            {
                // Child view state is cleared so the panes start clean for this first view.
                this.ClearChildViewState();

                // Permissions must be applied first, because visibility of the report and search
                // panes decides where the selection is read from later.
                InitScreen();
                btnSetTabBtnStyle(ref btnTabReport, btnTabReport.ID);

                // On a validation failure, btnTab_Click records the send-to tab in TabMode. If no
                // item is selected, it shows the empty right pane with its tabs disabled.
                if (!ValidateAll())
                {
                    btnTab_Click(btnTabSendTo, null);
                    return;
                }

                if (!tempAddDatabases())
                {
                    btnTab_Click(btnTabSendTo, null);
                    return;
                }

                // A Page query value means the page was opened from an email link. The encrypted
                // value is decrypted in place before being handed to the report pane.
                string sDBPath = this.Page.Request.QueryString.Get("Page");
                bool bIsMail = sDBPath != null;
                bool bResult = false;

                if (bIsMail)
                {
                    if (!BLMM_MailManager.DecryptUrl(this, ref sDBPath))
                    {
                        btnTab_Click(btnTabSendTo, null);
                        this.SetError("Fout met openen locatie vanuit e-mail. Neem contact op met uw beheerder.", BLAB_AbstractBusinessClass.Error);
                        return;
                    }

                    // A warning from the report pane takes precedence. The "already deleted"
                    // warning is used only when initialisation failed without one.
                    bResult = ReportPane1.InitUrlReport(sDBPath);
                    if (ReportPane1.GetWarning != "")
                        this.SetWarning(ReportPane1.GetWarning);
                    else if (!bResult)
                        this.SetWarning("Document is reeds gewist.");
                    // In mail mode no tab is chosen here, so RefreshDoc falls back to the tab
                    // stored in TabMode.
                    RefreshDoc();
                    return;
                }

                Session["Mijn Documenten"] = null;

                // The tab comes from the query string or, failing that, from the session
                // SelectedTab value. That session value is removed so it applies to one load only.
                string sTab = this.Page.Request.QueryString.Get("Tab");
                if (string.IsNullOrEmpty(sTab))
                {
                    if(Session["SelectedTab"]!=null)
                    sTab = Session["SelectedTab"].ToString();
                }
                Session.Remove("SelectedTab");

                // The report pane is initialised whatever tab is requested. Its result only
                // matters when the report tab is shown.
                bResult = ReportPane1.InitReportPane();

                // An empty tab value or "Report" opens the report. Any other value opens the
                // search tab through btnTabLeft_Click.
                if (String.IsNullOrEmpty(sTab) || sTab == "Report")
                {

                    if (!bResult)
                    {
                        btnTab_Click(btnTabSendTo, null);
                        this.SetError("Document niet gevonden.", ReportPane1.GetError);
                        return;
                    }

                    if(bIsMail)
                    btnTab_Click(btnTabLocation, null);
                    else
                    btnTab_Click(btnTabSendTo, null);
                    
                    RefreshDoc();
                    return;
                }

                btnTabLeft_Click(btnTabSearch, null);
                return;
            }
            // On postbacks the location pane's combos are rebuilt from the current request.
            LocationPane1.UpdateCombos(this.Page);
            #endregion end custom code
        }

        /// <summary>
        /// Checks whether a path is one of the configured archives. A missing table counts as "not
        /// an archive".
        /// </summary>
        private bool IsArchiveDatabase(string sDBPath)
        {
            DataTable tab = BLSA_SessionManager.GetTable(this.Page, "Archive");
            if (tab == null)
            {
                return false;
            }
            // Single quotes are doubled to fit the DataTable.Select string literal. For example,
            // O'Reilly becomes 'O''Reilly', so the expression does not break.
            DataRow[] rows = tab.Select("auDbPath = '" + sDBPath.Replace("'", "''") + "'");
            return rows != null && rows.Length > 0;
        }

        /// <summary>
        /// Validates installation settings first, then the Alchemy layer. A settings failure
        /// returns before Alchemy is touched.
        /// </summary>
        private bool ValidateAll()
        {
            if (!BLVA_ValidateSettingsMgr.ValidateAll(this))
            {
                this.SetError("Applicatie is niet goed geinstalleerd, neem contact op met uw beheerder.", BLAB_AbstractBusinessClass.Error);
                return false;
            }
            if (!CheckAlchemy())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reloads settings, sets the header title from the Title app setting, and turns the user's
        /// permission flags into button visibility.
        /// </summary>
        private void InitScreen()
        {
            BLSA_SessionManager.RefreshXML(this);
            lblHeader.Text = BLSA_SessionManager.GetAppSetting(this, "Title");

            //Asign Permissions
            string sUserName = BLSA_SessionManager.GetUsername(this);

            //Permissions
            bool bSettings = false, bAdd = false, bLocation = false, bSendTo = false, bDocumentTab = false, bSearchTab = false, bProfileTab = false, bHelpTab = false, bActionReport = false;
            // The flags are filled through ref parameters. Each one stays false unless
            // HasPermissions sets it.
            BLSA_SessionManager.HasPermissions(this, 
                sUserName, ref bSettings, ref bAdd, ref bLocation,
                ref bSendTo, ref bDocumentTab, ref bSearchTab, ref bProfileTab, ref bHelpTab, ref bActionReport);

            btnSettings.Visible = bSettings;
            btnHelp.Visible = bHelpTab;
            btnActionReport.Visible = bActionReport;
            btnTabReport.Visible = bDocumentTab;
            btnTabSearch.Visible = bSearchTab;
            btnTabAdd.Visible = bAdd;
            btnTabSendTo.Visible = bSendTo;
            btnTabLocation.Visible = bLocation;
            btnTabProfile.Visible = bProfileTab;

            // A hidden tab also hides its pane. GetSrcItemDBPath and GetSelectedItemID pick the
            // source by pane visibility, so a pane without permission can never act as the source.
            if (!btnTabReport.Visible)
            {
                this.ReportPane1.Visible = false;
            }
            if (!btnTabSearch.Visible)
            {
                this.SearchPane1.Visible = false;
            }
        }

        /// <summary>
        /// Shows the selected item in the content frame and syncs the session keys AuDbSourcePath
        /// and AuDbSourceItem. When no path or item is selected, it shows Navigation.aspx, an empty
        /// right pane with tabs disabled, and clears the stored item.
        /// </summary>
        private void RefreshDoc()
        {
            string sDBPath = GetSrcItemDBPath();
            BLSA_SessionManager.SetString(this.Page, "AuDbSourcePath", sDBPath);
            if (sDBPath == "")
            {
                subFrame.InnerHtml = "<iframe id=\"ContentFrame\" src=\"Navigation.aspx\" frameBorder=\"no\" width=\"100%\" height=\"100%\" runat=\"server\" tabIndex=\"0\"></iframe>";
                EnableRightPane("");
                BLSA_SessionManager.SetString(this.Page, "AuDbSourceItem", "");
                return;
            }

            string sItem = GetSelectedItemID();
            BLSA_SessionManager.SetString(this.Page, "AuDbSourceItem", sItem);
            if (sItem == "")
            {
                subFrame.InnerHtml = "<iframe id=\"ContentFrame\" src=\"Navigation.aspx\" frameBorder=\"no\" width=\"100%\" height=\"100%\" runat=\"server\" tabIndex=\"0\"></iframe>";
                EnableRightPane("");
                BLSA_SessionManager.SetString(this.Page, "AuDbSourceItem", "");
                return;
            }


            string sTitle = "";
            AlchemyClient ac = BLSA_SessionManager.GetAlchemy(this);
            // The database title, not its path, is what the AlchemyWeb viewer URL expects.
            ac.GetDatabaseTitle(sDBPath, ref sTitle);

            string sPath = BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
            // '&' in the title is replaced so it cannot split the query string. For example, title
            // "A&B" with item 42 gives ViewItemPage.aspx?Database=A_B&ItemID=42.
            sPath += "ViewItemPage.aspx?Database="
                + sTitle.Replace("&", "_") +
                "&ItemID=" + sItem;


            //Try to display the file in the frame, show relative url AlchemyWeb
            string sFrame = "<iframe id=\"ContentFrame\" src=\"" + sPath + "\" frameBorder=\"no\" width=\"100%\" height=\"100%\" runat=\"server\" tabIndex=\"0\"></iframe>";
            subFrame.InnerHtml = sFrame;

            // The parameterless overload restores the tab last chosen by the user, kept in
            // TabMode.
            EnableRightPane();

            //Do the profile stuff
            int nItem = Convert.ToInt32(sItem);
            // The profile pane shows the values of the same item that is shown in the frame.
            ProfilePane1.DisplayData(sDBPath, nItem);
        }


        /// <summary>
        /// Source database of the current selection. The search pane is asked first when visible,
        /// then the report pane. With neither visible the result is "".
        /// </summary>
        private string GetSrcItemDBPath()
        {
            if (this.SearchPane1.Visible)
            {
                return this.SearchPane1.GetSrcItemDBPath();
            }
            if (this.ReportPane1.Visible)
            {
                return this.ReportPane1.GetSrcItemDBPath();
            }
            return "";
        }

        /// <summary>
        /// Marks a tab button active when its ID equals sId, otherwise inactive. Passing "" or " "
        /// therefore makes every tab inactive.
        /// </summary>
        private void btnSetTabBtnStyle(ref System.Web.UI.WebControls.Button btn, string sId)
        {
            if (btn.ID == sId)
            {
                btn.CssClass = "TabButtonActive";
            }
            else
            {
                btn.CssClass = "TabButton";
            }
        }

        /// <summary>
        /// Errors and warnings are turned into client pop-ups before the page is rendered. An error
        /// hides any warning. Backslashes are doubled and the text is HTML-encoded so it fits inside the
        /// quoted script string.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            // Newlines become <br /> and carriage returns are dropped after encoding, so the
            // message text holds no raw line breaks inside the script string.
            if (this.lblError.Visible)
            {
                TopMenu.JavaScripts jv = new TopMenu.JavaScripts();
                string sErrorText = this.Page.Server.HtmlEncode(this.lblError.Text).Replace("\n", "<br />").Replace("\r", "");
                // Errors use the browser's alert. Warnings below use radalert from the Telerik
                // window manager on the page.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "ErrorPopup", "alert('" + sErrorText.Replace("\\", "\\\\") + "');", true);
            }
            else if (sWarning != "")
            {
                TopMenu.JavaScripts jv = new TopMenu.JavaScripts();
                string sWarningText = this.Page.Server.HtmlEncode(this.sWarning).Replace("\n", "<br />").Replace("\r", "");
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "WarningPopup", "radalert('" + sWarningText.Replace("\\", "\\\\") + "');", true);
            }
            // The script blocks are registered before base.Render so they are included in this
            // response's output.
            base.Render(output);
        }

        /// <summary>
        /// An empty sText logs without showing anything, as btnSettings_Click does. An empty
        /// sLogError shows without logging. When several errors occur in one request, the last
        /// shown text wins. Any exception here is swallowed, so reporting an error never raises
        /// one.
        /// </summary>
        public void SetError(string sText, string sLogError)
        {
            try
            {
                if (!string.IsNullOrEmpty(sText))
                {
                    this.lblError.Text = sText;
                    this.lblError.Visible = true;
                }

                if (!string.IsNullOrEmpty(sLogError))
                {
                    EventLogger.LogEvent(sLogError, System.Diagnostics.EventLogEntryType.Error);
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Overwrites any earlier warning from the same request.
        /// </summary>
        public void SetWarning(string sText)
        {
            this.sWarning = sText;
        }
        
        /// <summary>
        /// Emails the currently selected source document to the recipients chosen in the send-to
        /// pane. It then marks the document as sent and moves to the next item. btnSend_Click uses
        /// this path when DocRef is empty, meaning no published copy is waiting.
        /// </summary>
        public void SendNotificationMoveDoc()
        {
            string sError = "";

            // A recipient name is required first, then an address. Either missing stops the method
            // before anything is written.
            if (SendToPane1.GetCurrentName() == "")
            {
                this.SetError("Er moet een geadresseerde geselecteerd worden", "");
                return;
            }

            string sTo = SendToPane1.GetCurrentEmail();
            if (sTo == "")
            {
                this.SetError("Voor geadresseerde is geen email adres gespecificeerd", "");
                return;
            }

            string sDocTitle = "";
            // Title fallback: first the stored document title, then the grid's full title, then
            // "<id>, (Empty)". For example, item 17 with a blank title becomes "17, (Empty)".
            if (!BLDM_DocumentManager.GetDocumentTitle(this, GetSrcItemDBPath(), GetSelectedItemID(), ref sDocTitle))
            {
                sDocTitle = this.GetSelectedFullTitle();
            }
            if (sDocTitle.Trim() == "")
            {
                sDocTitle = GetSelectedItemID() + ", (Empty)";
            }

            // DocTitle, DBTitle, DocPath and the From* values are parked in session for the
            // notification mail. ClearMailSessionVariables removes them once sending ends.
            BLSA_SessionManager.SetString(this, "DocTitle", sDocTitle);

            string sDBTitle = "";
            if (!BLDM_DocumentManager.GetDBTitle(this, GetSrcItemDBPath(), ref sDBTitle))
            {
                sDBTitle = "Unknown DB title";
            }
            BLSA_SessionManager.SetString(this, "DBTitle", sDBTitle);

            string[] aProfileValues = new string[] { };
            // Each entry comes back as "field=value". If reading fails, the array stays empty and
            // an error is shown, but sending continues.
            this.GetProfileValues(GetSrcItemDBPath(), GetSelectedItemID(), ref aProfileValues);

            this.SetFromUserMail();
            
            string sDocPath = "";
            // document path 
            BLDM_DocumentManager.GetDocumentPath(this, GetSrcItemDBPath(), GetSelectedItemID(), ref sDocPath);
            BLSA_SessionManager.SetString(this, "DocPath", sDocPath);

            bool bUseAlchemyWeb = false;
            try
            {
                // If the setting is missing or not a boolean, false is used and written back as
                // the setting.
                bUseAlchemyWeb = bool.Parse(BLSA_SessionManager.GetAppSetting(this, "UseAlchemyWebInMail"));
            }
            catch
            {
                BLSA_SessionManager.SetAppSetting(this, "UseAlchemyWebInMail", bUseAlchemyWeb.ToString());
            }

            // The address field may hold several addresses separated by ';'. They are trimmed and
            // blank ones skipped, so "a@x; ;b@x" sends two mails.
            string[] aEmailTo = sTo.Split(';');

            // The send-to list is cleared before the loop, so afterwards it holds only the
            // recipients that were mailed successfully.
            BLDM_DocumentManager.ClearSendTo(this.Page, GetSrcItemDBPath(), GetSelectedItemID());
            foreach (string emailTo in aEmailTo)
            {
                string emailaddress = emailTo.Trim();
                if (emailaddress != "")
                {
                    // The AlchemyWeb URL does not depend on the recipient, while the normal URL is
                    // set per address before each mail.
                    if (bUseAlchemyWeb)
                        BLDM_DocumentManager.SetDocumentUrlAuWeb(this, GetSrcItemDBPath(), GetSelectedItemID());
                    else
                        BLDM_DocumentManager.SetDocumentUrl(this, GetSrcItemDBPath(), GetSelectedItemID(), emailaddress);

                    // The first failed mail stops the loop and clears the mail session data.
                    // Recipients already mailed stay on the send-to list, and the document is not
                    // marked as sent.
                    if (!BLMM_MailManager.SendNotificationEmail(this, emailaddress, "Nieuw document: " + sDocTitle, aProfileValues))
                    {
                        this.SetError("Fout met versturen notificatie e-mail. Probeer het later nogmaals of neem contact op met uw beheerder.", BLAB_AbstractBusinessClass.Error);
                        ClearMailSessionVariables();
                        return;
                    }
                    BLDM_DocumentManager.AddToSendTo(this.Page, GetSrcItemDBPath(), GetSelectedItemID(), emailaddress);
                }
            }
            // The error is shown only when the call returned text. A false result with an empty
            // error is ignored.
            if (!BLDM_DocumentManager.MarkDocumentAsSend(this, GetSrcItemDBPath(), Convert.ToInt32(GetSelectedItemID()), ref sError) && sError != "")
            {
                this.SetError("Kan document niet markeren als verzonden, probeer het later nogmaals.", sError);
            }
            // The selection moves on and the list reloads before the mail data and the send-to
            // pane are reset.
            if (SelectedNextItem(true))
            {
                this.RefreshDoc();
            }
            this.ClearMailSessionVariables();
            SendToPane1.ResetMail();
        }

        /// <summary>
        /// Full title of the selected row. The report pane is asked before the search pane, the
        /// reverse of GetSrcItemDBPath.
        /// </summary>
        public string GetSelectedFullTitle()
        {
            if (ReportPane1.Visible)
            {
                return ReportPane1.GetSelectedFullTitle();
            }
            else if (SearchPane1.Visible)
            {
                return SearchPane1.GetSelectedFullTitle();
            }
            return "";
        }

        /// <summary>
        /// Moves the selection to the next row of the visible list. With bRefreshList it also
        /// reloads that list and returns whether a refresh took place. A visible report pane with
        /// bRefreshList false falls through to the search check. The result is false when neither
        /// pane refreshed.
        /// </summary>
        public bool SelectedNextItem(bool bRefreshList)
        {
            if (ReportPane1.Visible)
            {
                this.ReportPane1.SelectedNextItem();
                if (bRefreshList)
                {
                    // reset selected item
                    string sItem = ReportPane1.GetSelectedItemID();
                    ReportPane1.ShowReport();
                    ReportPane1.SetSelectedItemID(sItem);
                    return true;
                }
            }
            if (SearchPane1.Visible)
            {
                this.SearchPane1.SelectedNextItem();
                if (bRefreshList)
                {
                    // The search is run again, so a handled or moved document leaves the list.
                    return SearchPane1.ShowResults();
                }
            }
            return false;
        }


        /// <summary>
        /// Emails recipients about a published copy whose "id;database" reference was stored in
        /// DocRef by StoreDocument. Each recipient is also added to the send-to list of the
        /// original source named in SourceRef, when one is present.
        /// </summary>
        public void SendNotificationReadDoc()
        {
            string sDocRef = BLSA_SessionManager.GetString(this, "DocRef");

            string[] aDestRef = sDocRef.Split(';');
            // DocRef must split into exactly two parts, for example "42;ArchiveB". Anything else
            // clears both references and stops.
            if (aDestRef.Length != 2)
            {
                BLSA_SessionManager.SetString(this, "DocRef", "");
                BLSA_SessionManager.SetString(this, "SourceRef", "");
                this.SetError("Er is geen geldige url om document te versturen", "SendNotificationReadDoc: Invalid DocRef");
                return;
            }
            string sDestID = aDestRef[0];
            string sDestDB = aDestRef[1];

            string sSrcID = "";
            string sSrcDB = "";
            string sSourceRef = BLSA_SessionManager.GetString(this, "SourceRef");
            string[] aSrcRef = sSourceRef.Split(';');
            // SourceRef is optional. When it is malformed or empty, only the copy's send-to list
            // is updated.
            if (aSrcRef.Length == 2)
            {
                sSrcID = aSrcRef[0];
                sSrcDB = aSrcRef[1];
            }

            string sPath = SendToPane1.GetCurrentName();
            if (sPath == "")
            {
                this.SetError("Er moet een geadresseerde geselecteerd worden", "");
                return;
            }

            string sEmail = SendToPane1.GetCurrentEmail();
            if (sEmail == "")
            {
                this.SetError("Voor geadreseerde is geen email adres gespecificeerd", "");
                return;
            }

            string sDocTitle = "";
            // Title fallback is the same as in SendNotificationMoveDoc, but based on the copy
            // (sDestID) rather than the grid selection.
            if (!BLDM_DocumentManager.GetDocumentTitle(this, sDestDB, sDestID, ref sDocTitle))
            {
                sDocTitle = this.GetSelectedFullTitle();
            }
            if (sDocTitle.Trim() == "")
            {
                sDocTitle = sDestID + ", (Empty)";
            }
            BLSA_SessionManager.SetString(this, "DocTitle", sDocTitle);

            string sDBTitle = "";
            if (!BLDM_DocumentManager.GetDBTitle(this, sDestDB, ref sDBTitle))
            {
                sDBTitle = "Unknown DB title";
            }
            BLSA_SessionManager.SetString(this, "DBTitle", sDBTitle);

            string[] aProfileValues = new string[] { };
            GetProfileValues(sDestDB, sDestID, ref aProfileValues);

            this.SetFromUserMail();
            string sDocPath = "";
            // document path 
            BLDM_DocumentManager.GetDocumentPath(this, sDestDB, sDestID, ref sDocPath);
            BLSA_SessionManager.SetString(this, "DocPath", sDocPath);

            bool bUseAlchemyWeb = false;
            try
            {
                bUseAlchemyWeb = bool.Parse(BLSA_SessionManager.GetAppSetting(this, "UseAlchemyWebInMail"));
            }
            catch
            {
                BLSA_SessionManager.SetAppSetting(this, "UseAlchemyWebInMail", bUseAlchemyWeb.ToString());
            }

            string[] aEmailTo = sEmail.Split(';');

            BLDM_DocumentManager.ClearSendTo(this.Page, sDestDB, sDestID);
            foreach (string emailTo in aEmailTo)
            {
                string emailaddress = emailTo.Trim();
                if (emailaddress != "")
                {
                    if (bUseAlchemyWeb)
                        BLDM_DocumentManager.SetDocumentUrlAuWeb(this, sDestDB, sDestID);
                    else
                        BLDM_DocumentManager.SetDocumentUrl(this, sDestDB, sDestID, emailaddress);

                    if (!BLMM_MailManager.SendNotificationEmail(this, emailaddress, "Nieuw document: " + sDocTitle, aProfileValues))
                    {
                        this.SetError("Fout met versturen notificatie e-mail. Probeer het later nogmaals of neem contact op met uw beheerder.", "BLMM_MailManager.SendNotificationEmail: " + BLAB_AbstractBusinessClass.Error);
                        ClearMailSessionVariables();
                        return;
                    }

                    // The recipient is added to the copy's list. Only when a source reference
                    // exists is the same address also added to the source item.
                    BLDM_DocumentManager.AddToSendTo(this.Page, sDestDB, sDestID, emailaddress);
                    if (sSrcDB != "")
                    {
                        BLDM_DocumentManager.AddToSendTo(this.Page, sSrcDB, sSrcID, emailaddress);
                    }
                }
                // This runs on every pass, blank entries included, so once any address is
                // processed both references are cleared. A send failure on the first address
                // returns before this point and leaves them set.
                BLSA_SessionManager.SetString(this, "DocRef", "");
                BLSA_SessionManager.SetString(this, "SourceRef", "");
            }

            string sError = "";
            // Only the copy is marked as sent. The source was already marked handled by
            // StoreDocument.
            if (!BLDM_DocumentManager.MarkDocumentAsSend(this, sDestDB, Convert.ToInt32(sDestID), ref sError) && sError != "")
            {
                this.SetError("Kan document niet markeren als verzonden, probeer het later nogmaals.", sError);
            }
            // After sending, the right pane switches to the location tab, ready for the next store
            // or publish.
            btnTab_Click(btnTabLocation, null);

            if (this.SelectedNextItem(true))
            {
                this.RefreshDoc();
            }
            ClearMailSessionVariables();
            SendToPane1.ResetMail();
        }



        /// <summary>
        /// Copies the selected document into the archive item chosen in the location pane and saves
        /// the profile values onto the copy. bOnlyMove true is "Store", false is "Publish".
        /// Depending on the source archive's DeleteSourceItem setting, the source is either marked
        /// handled or deleted. A failure after the copy returns false but leaves the copy and its
        /// stored profile in place.
        /// </summary>
        public bool StoreDocument(bool bOnlyMove)
        {
            string sError = "";

            if (GetSrcItemDBPath() == "" || GetSelectedItemID() == "")
            {
                this.SetError("Er moet een document geselecteerd worden", "");
                return false;
            }

            if (LocationPane1.GetSelectedDatabase() == "")
            {
                this.SetError("Er moet een archief geselecteerd worden", "");
                return false;
            }

            //Get Profile Data
            if (!ProfilePane1.ValidateData(ref sError))
            {
                this.SetError(sError, "");
                return false;
            }

            // The location pane reports -1 when no destination item is chosen.
            int nDestItemID = Convert.ToInt32(LocationPane1.GetSelectedItemID());

            if (nDestItemID == -1)
            {
                this.SetError("Er moet een archief geselecteerd worden", "");
                return false;
            }

            bool bMakeDestCompound = true;
            try
            {
                // If the setting is missing or invalid, true is used and written back.
                bMakeDestCompound = bool.Parse(BLSA_SessionManager.GetAppSetting(this, "MakeDestinationCompound"));
            }
            catch
            {
                BLSA_SessionManager.SetAppSetting(this, "MakeDestinationCompound", bMakeDestCompound.ToString());
            }
            AlchemyClient ac = BLSA_SessionManager.GetAlchemy(this);
            // nDestItemID goes in as the chosen destination. After the call it is used as the
            // copied item's ID for profile storage, logging and DocRef.
            if (!ac.CopyItem(GetSrcItemDBPath(), Convert.ToInt32(GetSelectedItemID()), LocationPane1.GetSelectedDatabase(), ref nDestItemID, bMakeDestCompound))
            {
                this.SetError("Fout met kopieren document. Probeer het later nogmaals of neem contact op met uw beheerder.", "Error copy document:" + ac.GetError());
                return false;
            }

            IList<LogField> fields;
            // The profile values are written to the copy, not the source. The returned fields feed
            // the log entry.
            if (!ProfilePane1.StoreData(LocationPane1.GetSelectedDatabase(), nDestItemID, out fields, ref sError))
            {
                this.SetError("Fout met bewaren document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.", sError);
                return false;
            }

            if (!LogManager.AddLogAction(this.Page, (bOnlyMove) ? "Store document" : "Publish document", GetSrcItemDBPath(), GetSelectedItemID(), LocationPane1.GetSelectedDatabase(), nDestItemID.ToString(), fields))
            {
                this.SetError("Fout met toevoegen log regel", LogManager.GetError());
            }

            // Publish records the copy in DocRef so the next send goes through
            // SendNotificationReadDoc. Store clears DocRef here and sets it again near the end.
            if (!bOnlyMove)
            {
                BLSA_SessionManager.SetString(this, "DocRef", nDestItemID.ToString() + ";" + LocationPane1.GetSelectedDatabase());
            }
            else
            {
                BLSA_SessionManager.SetString(this, "DocRef", "");
            }

            // Do the automatic export
            if (GetSrcItemDBPath() != LocationPane1.GetSelectedDatabase())
            {
                CtrlBuilder c = this.ProfilePane1.GetControl("ExportDocument");
                if (c != null)
                {
                    bool bDoExport = c.IsChecked();
                    if (bDoExport)
                    {
                        if (!ExportManager.ExportDocumentWithMetadata(this.Page, LocationPane1.GetSelectedDatabase(), nDestItemID, ref sError))
                        {
                            this.SetError(sError, sError);
                        }
                    }
                }
            }


            //get archive settings for the source to see whether it must be removed
            DataTable pTable = BLSA_SessionManager.GetTable(this, "Archive");
            // If the source is not in the archive table, or its DeleteSourceItem value does not
            // parse as a boolean, the source is kept and marked handled.
            DataRow[] rows = pTable.Select("auDbPath = '" + GetSrcItemDBPath().Replace("'", "''") + "'");
            bool bRemoveOnMove = false;
            if (rows != null)
            {
                if (rows.Length > 0)
                {
                    bool.TryParse(rows[0]["DeleteSourceItem"].ToString(), out bRemoveOnMove);
                }
            }

            if (!bRemoveOnMove)
            {
                if (!bOnlyMove)
                {
                    // Only publish keeps a SourceRef, so the later send can also add recipients to
                    // the source item.
                    BLSA_SessionManager.SetString(this, "SourceRef", GetSelectedItemID() + ";" + GetSrcItemDBPath());
                }
                else
                {
                    BLSA_SessionManager.SetString(this, "SourceRef", "");
                }
                // mark as done
                if (!BLDM_DocumentManager.MarkDocumentAsHandled(this, GetSrcItemDBPath(), Convert.ToInt32(GetSelectedItemID()), ref sError))
                {
                    this.SetError("Kan document niet markeren als behandeld. Probeer het later nogmaals.", sError);
                    return false;
                }
                // When storing, the user is put on the source's send-to list. The copy gets the
                // same treatment below.
                if (bOnlyMove)
                {
                    string sUser = BLSA_SessionManager.GetUserEmail(this.Page);
                    if (sUser == "")
                    {
                        sUser = BLSA_SessionManager.GetUsername(this.Page);
                    }
                    if (!BLDM_DocumentManager.AddToSendTo(this, GetSrcItemDBPath(), GetSelectedItemID(), sUser))
                    {
                        this.SetError("Kan e-mail niet toevoegen aan document, probeer het later nogmaals.", BLAB_AbstractBusinessClass.Error);
                        return false;
                    }
                }
            }
            else
            {
                // remove source
                string movedBy = BLSA_SessionManager.GetUserFullName(this.Page);
                if (string.IsNullOrEmpty(movedBy)) movedBy = BLSA_SessionManager.GetUsername(this.Page);
                // The source is deleted with a "[Moved by …]" suffix. The full database and item
                // are logged because the copy already exists at this point.
                if (!BLDM_DocumentManager.DeleteDocumentItem(this, GetSrcItemDBPath(), Convert.ToInt32(GetSelectedItemID()), ref sError, " [Moved by " + movedBy + "]"))
                {
                    this.SetError("Fout met verwijderen bron document. Neem contact op met uw beheerder.",
                        "Fout met verwijderen bron document. StoreDocument:BLDM_DocumentManager.DeleteDocumentItem [" +
                        sError + "] DB:" + GetSrcItemDBPath() + " Item:" + GetSelectedItemID());
                    return false;
                }
            }

            // After a store, the copy itself is marked handled and gets the current user on its
            // send-to list.
            if (bOnlyMove)
            {
                // add the moved document to the doc ref so that it can be published to the next group
                BLSA_SessionManager.SetString(this, "DocRef", nDestItemID.ToString() + ";" + LocationPane1.GetSelectedDatabase());
                if (!BLDM_DocumentManager.MarkDocumentAsHandled(this, LocationPane1.GetSelectedDatabase(), nDestItemID, ref sError))
                {
                    this.SetError("Kan document niet markeren als behandeld, probeer het later nogmaals.", sError);
                    return false;
                }

                string sUser = BLSA_SessionManager.GetUserEmail(this.Page);
                if (sUser == "")
                {
                    sUser = BLSA_SessionManager.GetUsername(this.Page);
                }

                if (!BLDM_DocumentManager.AddToSendTo(this, LocationPane1.GetSelectedDatabase(), nDestItemID.ToString(), sUser))
                {
                    this.SetError("Kan e-mail niet toevoegen aan document, probeer het later nogmaals.", BLAB_AbstractBusinessClass.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A non-empty DocRef means a published copy is waiting, so the mail goes out about that
        /// copy. Otherwise it goes out about the current selection.
        /// </summary>
        private void btnSend_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string sDestRef = BLSA_SessionManager.GetString(this, "DocRef");
            if (sDestRef == "")
            {
                SendNotificationMoveDoc();
                return;
            }
            SendNotificationReadDoc();
        }

        private void btnStore_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Store advances to the next item only after a successful store.
            if (this.StoreDocument(true))
                if (this.SelectedNextItem(true))
                {
                    RefreshDoc();
                }
        }

        private void btnPublish_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // After a publish, the send-to tab opens so recipients can be chosen for the copy
            // recorded in DocRef.
            if (this.StoreDocument(false))
            {
                btnTab_Click(btnTabSendTo, null);
            }
        }

        /// <summary>
        /// Shared by the report and search grids. It records the newly selected item before
        /// redrawing the frame.
        /// </summary>
        private void dgDocs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string sItem = GetSelectedItemID();
            
            BLSA_SessionManager.SetString(this, "AuDbSourceItem", sItem);

            RefreshDoc();
        }

        /// <summary>
        /// Selected item ID, read from the report pane first and then the search pane. With neither
        /// visible the result is "".
        /// </summary>
        private string GetSelectedItemID()
        {
            if (ReportPane1.Visible)
            {
                return this.ReportPane1.GetSelectedItemID();
            }
            else if (SearchPane1.Visible)
            {
                return this.SearchPane1.GetSelectedItemID();
            }

            return "";
        }

        /// <summary>
        /// When another report is chosen, the grid goes back to page 0 before the report is
        /// reloaded. The profile pane is then rebuilt through DatabaseChanged, and the frame is
        /// redrawn.
        /// </summary>
        private void listReport_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ReportPane1.Docs.CurrentPageIndex = 0;
            this.ReportPane1.ShowReport();
            string sSelectedItemID = ReportPane1.GetSelectedItemID();

            BLSA_SessionManager.SetString(this, "AuDbSourceItem", sSelectedItemID);
            DatabaseChanged(this, null);
            RefreshDoc();
        }

        /// <summary>
        /// Shared by both grids. It records the visible pane's current selection in the session and
        /// redraws the frame.
        /// </summary>
        private void dgDocs_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            string sSelectedItemID = "";
            if (this.ReportPane1.Visible)
            {
                sSelectedItemID = this.ReportPane1.GetSelectedItemID();
            }
            else if (SearchPane1.Visible)
            {
                sSelectedItemID = this.SearchPane1.GetSelectedItemID();
            }
            BLSA_SessionManager.SetString(this, "AuDbSourceItem", sSelectedItemID);
            RefreshDoc();
        }

        /// <summary>
        /// Also called directly by listReport_SelectedIndexChanged. It stores the destination and
        /// source paths in the session, then refreshes the profile pane. The profile is rebuilt and
        /// filled only when both an item and a source path are selected.
        /// </summary>
        private void DatabaseChanged(object sender, System.EventArgs e)
        {
            string sItem = GetSelectedItemID();

            string sDest = LocationPane1.dpDatabase.SelectedValue;
            BLSA_SessionManager.SetString(this.Page, "AuDbDestPath", sDest);
            string sPath = GetSrcItemDBPath();
            BLSA_SessionManager.SetString(this.Page, "AuDbSourcePath", sPath);

            ProfilePane1.Refresh();
            if (sItem == "") return;
            if (sPath == "") return;

            // The profile controls are built for the path the profile pane reports. The values are
            // then read from the source item.
            String sProfileSelPath = ProfilePane1.GetDatabasePath(this);

            RefreshProfile(sProfileSelPath);
            ProfilePane1.DisplayData(sPath, Convert.ToInt32(sItem));
        }

        /// <summary>
        /// TabMode is remembered even when nothing is selected. The parameterless EnableRightPane
        /// applies it once an item is chosen.
        /// </summary>
        protected void btnTab_Click(object sender, System.EventArgs e)
        {
            string id = ((System.Web.UI.WebControls.Button)sender).ID;
            BLSA_SessionManager.SetString(this.Page, "TabMode", id);

            string sItem = GetSelectedItemID();
            if (sItem != "")
            {
                EnableRightPane(id);
                return;
            }

            EnableRightPane("");
        }
        /// <summary>
        /// Shows the right-hand panes and buttons that belong to sBtnID. Location shows the profile
        /// pane in Move mode; the profile tab shows it in Profile mode; any other ID leaves Mode
        /// unchanged. "" disables the three right tabs, while any other value, even one matching no
        /// tab, keeps them enabled.
        /// </summary>
        private void EnableRightPane(string sBtnID)
        {
            //Location
            LocationPane1.Visible = sBtnID == this.btnTabLocation.ID;
            btnSetTabBtnStyle(ref this.btnTabLocation, sBtnID);
            btnStore.Visible = sBtnID == this.btnTabLocation.ID;
            btnPublish.Visible = sBtnID == this.btnTabLocation.ID;

            //Profile
            ProfilePane1.Visible = sBtnID == this.btnTabProfile.ID || sBtnID == this.btnTabLocation.ID;
            btnSetTabBtnStyle(ref this.btnTabProfile, sBtnID);
            btnSave.Visible = sBtnID == this.btnTabProfile.ID;

            //Location DB
            string sDest = LocationPane1.dpDatabase.SelectedValue;
            BLSA_SessionManager.SetString(this.Page, "AuDbDestPath", sDest);

            //Profile
            if (sBtnID == btnTabProfile.ID)
            {
                ProfilePane1.Mode = ProfilePane.eMode.Profile;
            }
            else if (sBtnID == btnTabLocation.ID)
            {
                ProfilePane1.Mode = ProfilePane.eMode.Move;
            }

            //SendTo
            SendToPane1.Visible = sBtnID == this.btnTabSendTo.ID;
            btnSetTabBtnStyle(ref this.btnTabSendTo, sBtnID);
            btnSend.Visible = sBtnID == this.btnTabSendTo.ID;

            // Permissions override the tab choice. If the send-to tab is hidden, its pane and
            // button stay hidden.
            if (!btnTabSendTo.Visible)
            {
                btnSend.Visible = false;
                SendToPane1.Visible = false;
            }
            
            btnTabLocation.Enabled = sBtnID != "";
            btnTabProfile.Enabled = sBtnID != "";
            btnTabSendTo.Enabled = sBtnID != "";
        }
        /// <summary>
        /// Re-applies the remembered tab. An empty TabMode becomes " ", which matches no button ID,
        /// so no pane opens but the tabs stay enabled. With "" they would be disabled.
        /// </summary>
        private void EnableRightPane()
        {
            string sBtnID = BLSA_SessionManager.GetString(this.Page, "TabMode");
            if (sBtnID == "")
            {
                sBtnID = " ";
            }
            EnableRightPane(sBtnID);
        }

        /// <summary>
        /// Switches the left side between the report and search panes. The Add tab leaves the page
        /// for UploadPage.aspx instead.
        /// </summary>
        protected void btnTabLeft_Click(object sender, System.EventArgs e)
        {
            string id = ((System.Web.UI.WebControls.Button)sender).ID;
            if (id == "btnTabAdd")
            {
                Response.Redirect("UploadPage.aspx", true);
                return;
            }

            //btnReport
            ReportPane1.Visible = id == this.btnTabReport.ID;
            // A pane stays hidden when its tab button is hidden by permissions, even if that tab
            // was clicked.
            if (!btnTabReport.Visible)
            {
                ReportPane1.Visible = false;
            }
            btnSetTabBtnStyle(ref this.btnTabReport, id);

            //btnSearch
            SearchPane1.Visible = id == this.btnTabSearch.ID;
            if (!btnTabSearch.Visible)
            {
                SearchPane1.Visible = false;
            }
            btnSetTabBtnStyle(ref this.btnTabSearch, id);

            // The frame is redrawn before the profile, because the switch can change which pane
            // supplies the selection.
            RefreshDoc();

            string sSelectedItemID = GetSelectedItemID();
            if (sSelectedItemID != "")
            {
                // The profile's controls come from its archive, the values from the selected document's.
                this.RefreshProfile(this.ProfilePane1.GetDatabasePath(this));
                this.ProfilePane1.DisplayData(GetSrcItemDBPath(), Convert.ToInt32(sSelectedItemID));
            }
        }

        /// <summary>
        /// Rebuilds the selected source database and reloads the report, then redraws the frame.
        /// Nothing happens when no source path is selected. Errors are shown only when they carry
        /// text.
        /// </summary>
        private void BtnRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string sError = "";
            string sSelDBPath = GetSrcItemDBPath();
            if (sSelDBPath == "") return;
            if (!BLDM_DocumentManager.BuildDatabase(this, sSelDBPath, ref sError) && sError != "")
            {
                this.SetError("Fout met verversen database. Probeer het later nogmaals of neem contact op met uw beheerder.", "Error in refresh button: BuildDatabase(): " + sError);
            }
            if (!ReportPane1.ShowReport())
            {
                sError = ReportPane1.GetError;
                if (sError != "")
                    this.SetError("Fout met tonen rapport. Probeer het later nogmaals of neem contact op met uw beheerder.", "Error in refresh button: ReportPane1.ShowReport(): " + sError);
            }

            RefreshDoc();
        }

        private void BtnSearch_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                // A failed search is reported, but the frame and profile are still refreshed.
                if (!SearchPane1.ShowResults())
                {
                    this.SetError("Fout met tonen zoekresultaten. Probeer het later nogmaals of neem contact op met uw beheerder.",
                        "Error in Search button: SearchPane1.ShowResults(): " + SearchPane1.GetError);
                }
                // These keys are read before RefreshDoc rewrites them, so the profile is filled
                // from the values stored up to this point.
                string sSrcDB = BLSA_SessionManager.GetString(this.Page, "AuDbSourcePath");
                string sSrcItem = BLSA_SessionManager.GetString(this.Page, "AuDbSourceItem");
                RefreshDoc();
                RefreshProfile(sSrcDB, sSrcItem);
            }
            catch (Exception ex)
            {
                this.SetError("Fout met tonen zoekresultaten. Probeer het later nogmaals of neem contact op met uw beheerder.",
                    "Search button exception: " + ex.Message);
            }

        }

        private void btnSettings_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The log failure goes to the event log only, because the display text is empty.
            if (!LogManager.AddLogAction(this.Page, "Settings clicked", "", "", "", "", null))
            {
                this.SetError("", LogManager.GetError());
            }

            //Go to Settings page
            this.Page.Response.Redirect("Settings.aspx");
        }

        private void btnHelp_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            this.Page.Response.Redirect("Help.aspx");
        }

        private void btnActionReport_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            this.Page.Response.Redirect("ActionReport.aspx");
        }

        /// <summary>
        /// Loads the AlchemyWeb logout page into the frame. It then registers a script that
        /// navigates to sAlchemyLogout, the variable from Page_Load, and closes the top window.
        /// Clients whose user agent contains "Windows CE" do not get that script.
        /// </summary>
        private void btnLogOut_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string sPath = BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
            sPath += "LogOut.aspx";

            string sFrame = "<iframe id=\"ContentFrame\" src=\"" + sPath + "\" frameBorder=\"no\" width=\"100%\" height=\"100%\" runat=\"server\" tabIndex=\"0\"></iframe>";
            subFrame.InnerHtml = sFrame;
            

            string myscript = "<script language=JavaScript>\n\tself.location.href = sAlchemyLogout;\n win=top;win.opener=top;win.close();</script>";

            string strUserAgent = Request.ServerVariables["HTTP_USER_AGENT"];

            if (strUserAgent.IndexOf("Windows CE", 0) == -1)
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "SubmitCloseWindow", myscript);
            }
        }


        /// <summary>
        /// Styles the ID and title links in each data row and copies the full-title text from
        /// column 3 into the title's tooltip. Rows with DataSetIndex -1, such as header and footer,
        /// are skipped. Any cast or index error from a different column layout is swallowed.
        /// </summary>
        private void dgDocs_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            try
            {
                if (e.Item.DataSetIndex == -1)
                {
                    return;
                }
                LinkButton lnkDocID = (LinkButton)e.Item.Cells[1].Controls[0];
                lnkDocID.CssClass = "TableItemLink";

                //MouseOver for Title
                LinkButton lnkFullTitle = (LinkButton)e.Item.Cells[3].Controls[0];
                String strTooltip = lnkFullTitle.Text;

                LinkButton lnkTitle = (LinkButton)e.Item.Cells[2].Controls[0];
                lnkTitle.CssClass = "TableItemLink";
                lnkTitle.ToolTip = strTooltip;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Validates the profile pane and stores its values onto the selected source item itself,
        /// then logs the saved fields.
        /// </summary>
        private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                if (GetSrcItemDBPath() == "" || GetSelectedItemID() == "")
                {
                    this.SetError("Er moet een document geselecteerd worden", "");
                    return;
                }

                //Get Profile Data
                string sError = "";
                if (!ProfilePane1.ValidateData(ref sError))
                {
                    this.SetError(sError, "");
                    return;
                }

                IList<LogField> fields;
                if (!ProfilePane1.StoreData(GetSrcItemDBPath(), Convert.ToInt32(GetSelectedItemID()), out fields, ref sError))
                {
                    this.SetError("Fout met bewaren document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.", "Error in Save: " + sError);
                    return;
                }

                if (!LogManager.AddLogAction(this.Page, "Profile saved", "", "", GetSrcItemDBPath(), GetSelectedItemID(), fields))
                {
                    this.SetError("Fout met toevoegen log regel", LogManager.GetError());
                }
            }
            catch (Exception ex)
            {
                this.SetError("Fout met bewaren document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.", "Exception in Save: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the profile controls for sPath and, when an item ID is given, fills them from
        /// that item. An empty sItemID leaves the controls without values.
        /// </summary>
        private bool RefreshProfile(String sPath, String sItemID)
        {
            try
            {
                if (!RefreshProfile(sPath))
                {
                    return false;
                }
                if (sItemID != "")
                {
                    ProfilePane1.DisplayData(sPath, Convert.ToInt32(sItemID));
                }
                return true;

            }
            catch (Exception ex)
            {
                this.SetError("Fout met ophalen document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.",
                    "Error in RefreshProfile: [" + ex.Message + "] DB:" + sPath + " Item:" + sItemID);
                return false;
            }
        }

        /// <summary>
        /// Resets the profile pane. With a path it fills the profile combo, applies the selected
        /// profile and loads lookup tables, in that order. With an empty path it hides the
        /// controls. Exceptions become a shown error and a false result.
        /// </summary>
        private bool RefreshProfile(String sPath)
        {
            try
            {
                ProfilePane1.Refresh();
                if (sPath != "")
                {
                    ProfilePane1.FillProfileCombo(sPath);
                    ProfilePane1.ProfileChanged();

                    ProfilePane1.FillLookUpTables(sPath);
                }
                else
                {
                    ProfilePane1.HideControls();
                }
                return true;
            }
            catch (Exception ex)
            {
                this.SetError("Fout met ophalen document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.",
                    "Error in RefreshProfile: [" + ex.Message + "] DB:" + sPath);
                return false;
            }

        }

        /// <summary>
        /// Builds the mail's profile list from the item's fields. Each field name is paired with
        /// its value as "name=value", for example "Subject=Invoice". The names and types arrays are
        /// read in parallel by index.
        /// </summary>
        private bool GetProfileValues(String sDBPath, String sItemID, ref String[] aProfileValues)
        {
            try
            {
                int nItemID = Int32.Parse(sItemID);
                AlchemyClient ac = BLSA_SessionManager.GetAlchemy(this);

                Item item = ac.GetItemByDatabaseAndID(sDBPath, nItemID);
                if (item == null)
                {
                    this.SetError("Fout met ophalen document. Probeer het later nogmaals of neem contact op met uw beheerder.",
                        "Error getting item for profile values [" + sDBPath + "] ["+sItemID +"]: " + ac.GetError());
                    return false;
                }

                string[] aFields = null;
                string[] aFieldsType = null;
                if (!ac.GetFieldNames(sDBPath, ref aFields, ref aFieldsType))
                {
                    this.SetError("Fout met ophalen document velden. Probeer het later nogmaals of neem contact op met uw beheerder.",
                        "Error getting profile names from item [" + sItemID + "]: " + ac.GetError());
                    return false;
                }

                // The result replaces whatever array was passed in, with one entry per field name.
                aProfileValues = new string[aFields.Length];

                for (int i = 0; i < aFields.Length; i++)
                {
                    string sField = aFields[i];
                    string sValue = "";
                    switch (aFieldsType[i].ToString().ToLower())
                    {
                        case "aufieldfulltext":
                            break;

                        case "aufielddirectory":
                            break;

                        case "aufieldfiled":
                            break;

                        case "aufieldfiledate":
                            break;

                        case "aufieldfilename":
                            break;

                        case "aufieldfilesize":
                            break;

                        case "aufieldfolder":
                            break;

                        case "aufieldformat":
                            break;

                        case "aufieldid":
                            break;

                        case "aufieldtitle":
                            break;

                        case "aufielduserdefined":
                            break;

                        default:
                            break;
                    }
                    // Every field is read the same way, whatever its type, and an empty value
                    // still yields "name=".
                    sValue = ac.GetFieldValue(ref item, sField);
                    
                    aProfileValues[i] = sField + "=" + sValue;

                }
                return true;

            }
            catch (Exception ex)
            {
                this.SetError("Fout met ophalen document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.",
                    "Error getting profile values: [" + sDBPath + "] [" + sItemID + "]: " + ex.Message);
                return false;
            }

        }

        private bool SetFromUserMail()
        {
            string sEmail = BLSA_SessionManager.GetUserEmail(this.Page);
            BLSA_SessionManager.SetString(this, "FromEmail", sEmail);

            string sUser = BLSA_SessionManager.GetUserFullName(this.Page);
            BLSA_SessionManager.SetString(this, "FromUserFullName", sUser);

            sUser = BLSA_SessionManager.GetUsername(this.Page);
            BLSA_SessionManager.SetString(this, "FromUserFull", sUser);

            if (sUser.LastIndexOf(@"\") != -1)
                sUser = sUser.Substring(sUser.LastIndexOf(@"\") + 1);

            BLSA_SessionManager.SetString(this, "FromUser", sUser);

            return true;
        }


        /// <summary>
        /// Removes the seven mail values stored during sending. DocRef and SourceRef are not
        /// touched here.
        /// </summary>
        private bool ClearMailSessionVariables()
        {
            BLSA_SessionManager.SetString(this, "DocTitle", null);
            BLSA_SessionManager.SetString(this, "DocPath", null);
            BLSA_SessionManager.SetString(this, "DBTitle", null);

            BLSA_SessionManager.SetString(this, "FromEmail", null);
            BLSA_SessionManager.SetString(this, "FromUserFullName", null);
            BLSA_SessionManager.SetString(this, "FromUser", null);
            BLSA_SessionManager.SetString(this, "FromUserFull", null);

            return true;
        }

    }
}

/*
 * Serves a page that lists logged document actions in a paged grid and exports them as an HTML
 * table that the browser offers as an Excel download. On the first request it loads the user's
 * permissions, checks the settings and shows results. The search button, paging and export each
 * rebuild the filters from the form through GetSearchValues. They then fetch the action log for
 * the date range and filter its LogActions rows in memory, narrowed by LogChangedFields when a
 * field name or value is given. Errors and warnings set during a request are stored in page state
 * and shown as a client-side alert when the page renders.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using BusinessLogicLibrary;

using System.Text;
using TopMenu;
using System.Diagnostics;
using Telerik.Web.UI;

namespace DocumentRouter
{
	public class ActionReport : System.Web.UI.Page
	{
        /// <summary>
        /// Opening markup for the Excel export; GetExcelExport appends the header row and data
        /// rows, then closes the table, body and html elements.
        /// </summary>
        public const string sExcelHeader = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\"><html " +
         "xmlns=\"http://www.w3.org/1999/xhtml\"><head>" +
         "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head>" +
         "<body>\r\n<table>\r\n";

        protected System.Web.UI.HtmlControls.HtmlForm ActionReportForm;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Telerik.Web.UI.RadWindowManager RadWindowManager1;
        protected Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;
        protected System.Web.UI.WebControls.Image Image1;
        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.ImageButton btnSettings;
        protected System.Web.UI.WebControls.ImageButton btnDocRouter;
        protected System.Web.UI.WebControls.ImageButton btnLogOut;
        protected System.Web.UI.WebControls.ImageButton btnHelp;
        protected System.Web.UI.WebControls.Image waitImg;
        protected System.Web.UI.WebControls.ImageButton btnSearch;
        protected System.Web.UI.WebControls.ImageButton btnExportExcel;
        protected System.Web.UI.WebControls.Table tbHeader;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DropDownList dpActions;
        protected System.Web.UI.WebControls.Label lblPhrase;
        protected Telerik.Web.UI.RadDateTimePicker txtDateFrom;
        protected System.Web.UI.WebControls.Label Label1;
        protected Telerik.Web.UI.RadDateTimePicker txtDateEnd;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox txtDocumentTitle;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox txtItemID;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox txtDatabaseTitle;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.TextBox txtFieldName;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.TextBox txtFieldValue;
        protected System.Web.UI.WebControls.Label lblDocuments;
        protected System.Web.UI.WebControls.DataGrid dgDocs;

		#region Web Form Designer generated code
		/// <summary>
		/// The header table is built before the event handlers are attached, and all of this runs
		/// before base.OnInit.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            _InitHeader();

            InitializeComponent();
            My_InitializeComponent();
			base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnSettings.Click += new System.Web.UI.ImageClickEventHandler(this.btnSettings_Click);
            this.btnDocRouter.Click += new System.Web.UI.ImageClickEventHandler(this.btnDocRouter_Click);
            this.btnLogOut.Click += new System.Web.UI.ImageClickEventHandler(this.btnLogOut_Click);
            this.btnHelp.Click += new System.Web.UI.ImageClickEventHandler(this.btnHelp_Click);
            this.btnSearch.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSearch_Click);
        }

        /// <summary>
        /// Runs on every request during Init, so on a postback the dates posted by the user, loaded
        /// later in the page lifecycle, replace the defaults set here.
        /// </summary>
        private void My_InitializeComponent()
        {
            this.dgDocs.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgDocs_PageIndexChanged);
            dgDocs.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgDocs_ItemDataBound);

            RadCalendarDay RadCalendarDay1 = new RadCalendarDay();
            RadCalendarDay1.Repeatable = Telerik.Web.UI.Calendar.RecurringEvents.Today;
            RadCalendarDay1.ItemStyle.CssClass = "rcToday";
            this.txtDateFrom.Calendar.SpecialDays.Add(RadCalendarDay1);
            this.txtDateEnd.Calendar.SpecialDays.Add(RadCalendarDay1);

            this.txtDateFrom.SelectedDate = DateTime.Now.AddMinutes(30);
            this.txtDateEnd.SelectedDate = DateTime.Now.AddDays(-7);

        }

        /// <summary>
        /// Fills tbHeader with one row: a label in the left cell and an empty right-aligned cell.
        /// </summary>
        private void _InitHeader()
        {
            System.Web.UI.WebControls.Label Header = new System.Web.UI.WebControls.Label();
            Header.ID = "Header";
            Header.Text = "Zoeken op trefwoord";

            TableRow tr = new TableRow();
            TableCell tc = new TableCell();
            tc.Controls.Add(Header);
            tr.Cells.Add(tc);

            tc = new TableCell();
            tc.HorizontalAlign = HorizontalAlign.Right;
            tr.Cells.Add(tc);

            tbHeader.Rows.Add(tr);

            tbHeader.CssClass = "PaneHeader";
            tbHeader.Width = Unit.Percentage(100);
        }
        #endregion

        /// <summary>
        /// Turns the first three cells of each data row into links that open the detail popup on
        /// the client, and styles the remaining cells.
        /// </summary>
        void dgDocs_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            try
            {
                // Header, footer and pager items have no data row and are left untouched.
                if (e.Item.DataSetIndex == -1)
                {
                    return;
                }

                string itemID = "";
                // Cell 1 is handled first because its link text is the item ID that the onclick
                // handlers of cells 0 and 2 also use.
                LinkButton lb = (LinkButton)e.Item.Cells[1].Controls[0];
                lb.CssClass = "TableItemLink";
                itemID = lb.Text;
                // The onclick returns the value of ShowPopupActionReport, so that client function
                // decides whether the link's own postback still happens.
                lb.Attributes.Add("onclick", "return ShowPopupActionReport(" + itemID + ");");
                lb.ToolTip = "Toon details...";

                lb = (LinkButton)e.Item.Cells[0].Controls[0];
                lb.CssClass = "TableItemLink";
                lb.Attributes.Add("onclick", "return ShowPopupActionReport(" + itemID + ");");
                lb.ToolTip = "Toon details...";

                lb = (LinkButton)e.Item.Cells[2].Controls[0];
                lb.CssClass = "TableItemLink";
                lb.Attributes.Add("onclick", "return ShowPopupActionReport(" + itemID + ");");
                lb.ToolTip = "Toon details...";

                for (int i = 3; i < e.Item.Cells.Count; i++)
                {
                    e.Item.Cells[i].CssClass = "TableItemLink";
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Warning text shown by Render through radalert. It is set by SetWarning, and an empty
        /// string means there is no warning.
        /// </summary>
        protected string sWarning = "";

        /// <summary>
        /// Laad de pagina
        /// Alle availability checks staan in default.aspx
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
		{
            // Reset on every request, so an error popup appears only on the request in which
            // SetError was called.
            lblError.Visible = false;
            // Runs the client ShowWait function before every form submit.
            ClientScript.RegisterOnSubmitStatement(this.GetType(), "mysubmit", "ShowWait();");

            string AlchemyWeb = BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
            AlchemyWeb += "LogOut.aspx";
            // Exposes the logout URL (the AlchemyWeb setting plus LogOut.aspx) as the client
            // variable sAlchemyLogout, which the script from btnLogOut_Click navigates to.
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "ClientScript", "<script language=\"javascript\"><!--\nvar sAlchemyLogout = '" + AlchemyWeb + "';\n//-->\n</script>");

            // On postbacks the grid is rebound only by the search, paging and export handlers.
            if (!Page.IsPostBack)
		    {
                ClearChildViewState();// Performance
                InitScreen();
                if (!ValidateAll())
                    return;
                ShowResults();
            }

		}

        /// <summary>
        /// Returns false after reporting an installation error to the user and logging
        /// BLAB_AbstractBusinessClass.Error when the settings check fails.
        /// </summary>
        private bool ValidateAll()
        {
            //Verify all
            if (!BLVA_ValidateSettingsMgr.ValidateAll(this))
            {
                SetError("Applicatie is niet goed geinstalleerd, neem contact op met uw beheerder.", BLAB_AbstractBusinessClass.Error);
                return false;
            }
            return true;

        }

        private void InitScreen()
        {
            // Settings are reloaded before the title and permissions are read.
            BLSA_SessionManager.RefreshXML(this); // maybe changed settings, refresh
            lblHeader.Text = BLSA_SessionManager.GetAppSetting(this, "Title");

            string username = BLSA_SessionManager.GetUsername(this);
            bool bIsAdmin = false,
                    bAllowAdd = false,
                    bAllowMove = false,
                    bAllowSendTo = false,
                    bAllowReport = false,
                    bAllowSearch = false,
                    bAllowProfile = false,
                    bAllowHelp = false,
                    bAllowActionReport = false;

            // Each flag starts false and is set by HasPermissions through its ref argument. Only
            // bIsAdmin, bAllowHelp and bAllowActionReport affect this page.
            BLSA_SessionManager.HasPermissions(this, username, ref bIsAdmin,
                                                                ref bAllowAdd,
                                                                ref bAllowMove,
                                                                ref bAllowSendTo,
                                                                ref bAllowReport,
                                                                ref bAllowSearch,
                                                                ref bAllowProfile,
                                                                ref bAllowHelp,
                                                                ref bAllowActionReport);

            btnSettings.Visible = bIsAdmin;
            btnHelp.Visible = bAllowHelp;
            // Without the action report permission the search button is disabled and the grid
            // hidden. This is set only on the first load.
            if (!bAllowActionReport)
            {
                btnSearch.Enabled = bAllowActionReport;
                dgDocs.Visible = false;
            }

        }

        /// <summary>
        /// Turns a pending error or warning into a client script just before rendering. An error
        /// takes precedence and uses alert; a warning uses radalert.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            //Check for error from previous page
            if (lblError.Visible)
            {
                JavaScripts js = new JavaScripts();
                // The text is HTML-encoded, line breaks become <br /> and backslashes are doubled
                // before it is placed inside a single-quoted script string. For example, "a\nb"
                // becomes a<br />b.
                string sText = Page.Server.HtmlEncode(lblError.Text).Replace("\n", "<br />").Replace("\r", "");
                ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "ErrorPopup", "alert('" + sText.Replace("\\", "\\\\") + "');", true);
            }
            else if (sWarning != "")
            {
                JavaScripts js = new JavaScripts();
                string sText = Page.Server.HtmlEncode(sWarning).Replace("\n", "<br />").Replace("\r", "");
                ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "WarningPopup", "radalert('" + sText.Replace("\\", "\\\\") + "');", true);
            }
            base.Render(output);
        }

        #region Errorhandling
        /// <summary>
        /// Set error
        /// </summary>
        public void SetError(string sText, string sLogError)
        {
            try
            {
                if (!string.IsNullOrEmpty(sText))
                {
                    lblError.Text = sText;
                    lblError.Visible = true;
                }

                if (!string.IsNullOrEmpty(sLogError))
                {
                    EventViewer.EventLogger.LogEvent(sLogError, EventLogEntryType.Error);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set warning
        /// </summary>
        public void SetWarning(string sText)
        {
            sWarning = sText;
        }

        #endregion

        /// <summary>
        /// Sla de tabmode op, dit is LocaleID (NL,EN, enz)
        /// Dit word gebruikt voor fouten in het categorienode (er staan dropdowns in) 
        /// Omdat postback doorgevoerd word als de taal van de applicatie wordt gewijzigd moeten deze weere eengezet worden
        /// </summary>
        protected void btnTab_Click(object sender, EventArgs e)
        {
            // Stores the ID of the clicked Button in the session under "TabMode"; the sender must
            // be a Button.
            string sTab = ((Button)sender).ID.ToString();
            BLSA_SessionManager.SetString(this.Page, "TabMode", sTab);
        }



        #region Search
        private void BtnSearch_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                ShowResults();

            }
            catch (Exception Ex)
            {
                // The user sees a generic message, and the exception text goes to the event log.
                SetError("Fout met tonen zoekresultaten. Probeer het later nogmaals of neem contact op met uw beheerder.", "Search button exception: " + Ex.Message);
            }
        }


        private void btnSettings_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // A failure to log the click is written to the event log, and the redirect to
            // Settings.aspx happens either way.
            if (!LogManager.AddLogAction(this.Page, "Settings clicked", "", "", "", "", null))
            {
                SetError("", LogManager.GetError());
            }
            this.Page.Response.Redirect("Settings.aspx");
        }

        private void btnDocRouter_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            this.Page.Response.Redirect("Default.aspx");
        }

        private void btnHelp_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            this.Page.Response.Redirect("Help.aspx");

        }
        #endregion

        #region Uitloggen
        private void btnLogOut_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The script sends the browser to sAlchemyLogout, registered in Page_Load, and then
            // closes the top window.
            string script = "<script language=JavaScript>\n" + "	self.location.href = sAlchemyLogout;\n" +
                    " win=top;win.opener=top;win.close();" +
                    "</script>";
            string browsertype = Request.ServerVariables["HTTP_USER_AGENT"];
            // The logout script is registered only when the user agent does not contain "Windows
            // CE".
            if (browsertype.IndexOf("Windows CE", 0) == -1)
                ClientScript.RegisterClientScriptBlock(this.GetType(), "SubmitCloseWindow", script); //Activate Alchemy logout
        }
        #endregion

        #region Search Results Datagrid

        private void dgDocs_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Rebinds with the current form values, so paging applies the filters shown on screen.
            dgDocs.CurrentPageIndex = e.NewPageIndex;
            ShowResults();
        }



        /// <summary>
        /// Geef zoekresultaten terug
        /// </summary>
        /// <returns></returns>
        public bool ShowResults()
        {
            // Flow: build filters, fetch the action log for the date range, narrow it by changed
            // fields if needed, filter and sort in memory, then bind the grid. Returns false after
            // reporting an error through SetError.
            try
            {
                // Hidden until the bind below finds rows on the current page.
                btnExportExcel.Visible = false;

                DateTime dateFrom, dateEnd;
                string sWhere, sWhereFileds;
                GetSearchValues(out dateFrom, out dateEnd, out sWhere, out sWhereFileds);

                lblDocuments.Text = "Gevonden acties";
                // Only the date range goes to the data layer. The other criteria are applied below
                // as DataTable filter expressions.
                DataSet dsDocs = LogManager.GetActionLogReport(this.Page, dateFrom, dateEnd);
                if (dsDocs == null)
                {
                    SetError("Error, Reportpane, Kan query niet uitvoeren" + LogManager.GetError(), "");
                    return false;
                }

                if (!string.IsNullOrEmpty(sWhereFileds))
                {
                    sWhere = AppendActionIDs(sWhere, sWhereFileds, dsDocs);
                }
                
                // Clone copies only the schema, and the matching rows are imported in order,
                // newest action first, with ties broken by LogID descending.
                DataTable dtTemp = dsDocs.Tables["LogActions"].Clone();
                DataRow[] resultLogActions = dsDocs.Tables["LogActions"].Select(sWhere, "ActionDate desc, LogID desc");
                foreach (DataRow drTemp in resultLogActions)
                {
                    dtTemp.ImportRow(drTemp);
                }
                dgDocs.DataSource = dtTemp;

                // Page count is the ceiling of rows divided by PageSize, with a minimum of 1. For
                // example, 25 rows with PageSize 10 gives modulo 5, then (25-5)/10 = 2, then 3.
                // With 0 rows it gives 1.
                int modulo = dtTemp.Rows.Count % dgDocs.PageSize;
                int pagecount = (dtTemp.Rows.Count - modulo) / dgDocs.PageSize;
                if (modulo > 0 || pagecount == 0)
                    pagecount += 1;

                // Clamps the page index when a narrower search leaves fewer pages, so DataBind is
                // not given a page index past the last page. With no rows the index becomes 0.
                if (dgDocs.CurrentPageIndex > pagecount - 1)
                    dgDocs.CurrentPageIndex = pagecount - 1;

                dgDocs.DataBind();

                if (dgDocs.Items.Count > 0)
                {
                    // The count shows all matching rows, not just the rows on the current page.
                    lblDocuments.Text += " (" + (dtTemp.Rows.Count).ToString() + ")";
                    btnExportExcel.Visible = true;
                }
                
                dgDocs.PagerStyle.Visible = (dgDocs.PageCount > 1);
                return true;


            }
            catch (Exception Ex)
            {
                SetError("Error showing results: " + Ex.Message, "Error showing results: " + Ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds a LogID condition so only actions that have a matching changed field remain. For
        /// example, matching fields with LogIDs 4, 7 and 7 add " AND [LogID] in (4,7,7)".
        /// </summary>
        private static string AppendActionIDs(string sWhereActions, string sWhereFields, DataSet dsDocs)
        {
            DataRow[] resultChangedFields = dsDocs.Tables["LogChangedFields"].Select(sWhereFields, "LogID asc");
            if (resultChangedFields.Length > 0)
            {
                StringBuilder sbSqlIn = new StringBuilder();
                foreach (DataRow drChangedField in resultChangedFields)
                {
                    sbSqlIn.Append(drChangedField["LogID"].ToString());
                    sbSqlIn.Append(",");
                }
                // Drops the trailing comma; at least one ID was appended because the array is
                // non-empty.
                sbSqlIn = sbSqlIn.Remove(sbSqlIn.Length - 1, 1);
                sWhereActions += " AND [LogID] in (" + sbSqlIn.ToString() + ")";
            }
            else
            {
                // With no matching field, this condition leaves only actions whose LogID is -1.
                sWhereActions += " AND [LogID] = -1";
            }

            return sWhereActions;
        }

        /// <summary>
        /// Builds two DataTable filter expressions: sWhereActions for LogActions and sWhereFields
        /// for LogChangedFields. sWhereFields stays empty when neither field box is filled.
        /// </summary>
        private void GetSearchValues(out DateTime dateFrom, out DateTime dateEnd, out string sWhereActions, out string sWhereFields)
        {
            // An empty upper bound defaults to today at midnight, and an empty lower bound to
            // seven days before the upper bound.
            if (txtDateFrom.IsEmpty)
                txtDateFrom.SelectedDate = DateTime.Now.Date;

            if (txtDateEnd.IsEmpty)
                txtDateEnd.SelectedDate = txtDateFrom.SelectedDate.Value.AddDays(-7);

            //Gebruiker heeft min en max om gedraait..
            if (txtDateFrom.SelectedDate < txtDateEnd.SelectedDate)
            {
                DateTime tijd = txtDateFrom.SelectedDate.Value;
                txtDateFrom.SelectedDate = txtDateEnd.SelectedDate;
                txtDateEnd.SelectedDate = tijd;
            }
            dateFrom = txtDateFrom.SelectedDate.Value;
            dateEnd = txtDateEnd.SelectedDate.Value;

            string sAction = dpActions.SelectedValue;

            sWhereFields = "";
            // The range is inclusive at both ends, and dateEnd is the lower bound.
            sWhereActions = "[ActionDate] >= '" + dateEnd.ToString("yyyy-MM-dd HH:mm:ss") + "' AND [ActionDate] <= '" + dateFrom.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            // An empty dropdown value applies no action filter.
            if (!string.IsNullOrEmpty(sAction))
            {
                // Single quotes are doubled so the typed text stays inside the quoted literal of
                // the filter expression. The same is done for every text criterion below.
                sWhereActions += " AND [Action] = '" + sAction.Replace("'", "''") + "'";
            }

            if (!string.IsNullOrEmpty(txtUserName.Text))
            {
                sWhereActions += " AND [UserName] like '%" + txtUserName.Text.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(txtDocumentTitle.Text))
            {
                sWhereActions += " AND [Title] like '%" + txtDocumentTitle.Text.Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(txtItemID.Text))
            {
                try
                {
                    // A non-numeric item ID clears the box, and no ID filter is applied.
                    int iItemID = int.Parse(txtItemID.Text);
                    
                    // An action matches when the number is either its ItemID or its SourceItemID.
                    sWhereActions += " AND ([ItemID] = '" + iItemID.ToString() + "' OR [SourceItemID] = '" + iItemID.ToString() + "')";
                }
                catch
                {
                    txtItemID.Text = "";
                }
            }
            if (!string.IsNullOrEmpty(txtDatabaseTitle.Text))
            {
                sWhereActions += " AND ([DatabaseTitle] like '%" + txtDatabaseTitle.Text.Replace("'", "''") + "%' OR [SourceDatabaseTitle] like '%" + txtDatabaseTitle.Text.Replace("'", "''") + "%')";
            }
            if (!string.IsNullOrEmpty(txtFieldName.Text))
            {
                // Field name and field value are combined with AND, so a changed field must match
                // both when both are given.
                sWhereFields = "[FieldName] like '%" + txtFieldName.Text.Replace("'", "''") + "%'";
            }
             if (!string.IsNullOrEmpty(txtFieldValue.Text))
             {
                 if (!string.IsNullOrEmpty(sWhereFields))
                 {
                     sWhereFields += " AND ";
                 }

                 sWhereFields += "([OldValue] like '%" + txtFieldValue.Text.Replace("'", "''") + "%' OR [NewValue] like '%" + txtFieldValue.Text.Replace("'", "''") + "%')";
             } 
        }
        #endregion

        #region Export action report to excel
        /// <summary>
        /// Repeats the filtering in ShowResults but exports all matching rows without paging,
        /// sorted by ActionDate descending.
        /// </summary>
        protected void btnExportExcel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                DateTime dateFrom, dateEnd;
                string sWhere, sWhereFileds;
                GetSearchValues(out dateFrom, out dateEnd, out sWhere, out sWhereFileds);

                DataSet dsDocs = LogManager.GetActionLogReport(this.Page, dateFrom, dateEnd);
                if (dsDocs == null)
                {
                    SetError("Error, Reportpane, Kan query niet uitvoeren" + LogManager.GetError(), "");
                    return;
                }

                if (!string.IsNullOrEmpty(sWhereFileds))
                {
                    sWhere = AppendActionIDs(sWhere, sWhereFileds, dsDocs);
                }

                StringBuilder sContent = new StringBuilder(sExcelHeader);
                // When the export fails, GetExcelExport has already reported the error, and
                // nothing is written to the response.
                if (GetExcelExport(dsDocs, ref sContent, sWhere, "ActionDate desc"))
                {
                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Disposition", "attachment; filename=\"DocumentRouterReport.xls\"");
                    Response.Write(sContent);
                    // The spreadsheet is sent and the page's own markup is suppressed. The request
                    // completes without the abort of Response.End, which the catch below would log.
                    Response.Flush();
                    Response.SuppressContent = true;
                    Context.ApplicationInstance.CompleteRequest();
                }


            }
            catch (Exception Ex)
            {
                SetError("Error showing results: " + Ex.Message, "Error showing results: " + Ex.Message);
            }
        }

        /// <summary>
        /// Writes one table row per filtered action: its own columns first, then a FieldName,
        /// OldValue and NewValue cell triple for each of its changed fields. Returns false after
        /// reporting an error.
        /// </summary>
        private bool GetExcelExport(DataSet dsDocs, ref StringBuilder sContent, string sWhere, string orderBy)
        {
            try
            {
                DataTable dtTemp = dsDocs.Tables["LogActions"].Clone();
                // Complex: based on search results hits, initiate changed fieldtemp table
                DataRow[] drSearch = dsDocs.Tables["LogActions"].Select(sWhere, orderBy);
                foreach (DataRow drTemp in drSearch)
                {
                    dtTemp.ImportRow(drTemp);
                }
                
                // With no rows, Compute returns DBNull, its string is empty, TryParse fails and
                // iMaxFieldCount stays 0.
                object maxFieldCount = dtTemp.Compute("Max(FieldCount)", "");

                int iMaxFieldCount = 0;
                int.TryParse(maxFieldCount.ToString(), out iMaxFieldCount);

                using (IDataReader rdr = dtTemp.CreateDataReader())
                {
                    bool bFirst = true;
                    while (rdr.Read())
                    {
                        // The header is written when the first row is read, so an export with no
                        // matching rows has no header row.
                        if (bFirst)
                        {
                            bFirst = false;
                            //Write header info
                            sContent.Append("<thead><tr>");
                            for (int i = 0; i < rdr.FieldCount; i++)
                            {
                                sContent.Append("<th>" + HttpUtility.HtmlEncode(rdr.GetName(i)) + "</th>");
                            }
                            // One header triple per changed-field slot, sized by the largest
                            // FieldCount among the exported actions.
                            for (int i = 0; i < iMaxFieldCount; i++)
                            {
                                sContent.Append("<th>FieldName</th>");
                                sContent.Append("<th>OldValue</th>");
                                sContent.Append("<th>NewValue</th>");
                            }
                            sContent.Append("\r\n</tr></thead>\r\n");
                        }

                        sContent.Append("<tr>");
                        for (int i = 0; i < rdr.FieldCount; i++)
                        {
                            if (rdr.IsDBNull(i))
                            {
                                sContent.Append("<td></td>");
                            }
                            else
                            {
                                sContent.Append("<td>" + HttpUtility.HtmlEncode(rdr.GetValue(i).ToString()) + "</td>");
                            }
                        }

                        // Fill changedfields
                        DataRow[] drFields = dsDocs.Tables["LogChangedFields"].Select("LogID=" + rdr.GetValue(rdr.GetOrdinal("LogID")).ToString());
                        for (int i = 0; i < drFields.Length; i++)
                        {
                            sContent.Append("<td>" + HttpUtility.HtmlEncode(drFields[i]["FieldName"].ToString()) + "</td>");
                            sContent.Append("<td>" + HttpUtility.HtmlEncode(drFields[i]["OldValue"].ToString()) + "</td>");
                            sContent.Append("<td>" + HttpUtility.HtmlEncode(drFields[i]["NewValue"].ToString()) + "</td>");
                        }

                        // Pads rows with fewer changed fields. For example, with a maximum of 3
                        // and one changed field, one triple is written and then six empty cells.
                        for (int i = drFields.Length; i < iMaxFieldCount; i++)
                        {
                            sContent.Append("<td></td><td></td><td></td>");
                        }

                        sContent.Append("</tr>\r\n");

                        // Gives up the rest of the thread's time slice after each row.
                        System.Threading.Thread.Sleep(0);
                    }
                }
                // Closes the elements opened by sExcelHeader.
                sContent.Append("</table></body></html>");

                return true;
            }
            catch (Exception Ex)
            {
                SetError("Error showing results: " + Ex.Message, "Error showing results: " + Ex.Message);
                return false;
            }
        }
        #endregion
    }
}

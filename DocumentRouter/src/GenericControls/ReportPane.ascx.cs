namespace GenericControls
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using BusinessLogicLibrary;

	/// <summary>
	/// User control that lists the reports the user may open, runs the selected report's query
	/// against the document archive and shows the hits in a paged, selectable grid. Callers read
	/// GetError and GetWarning after a method returns false.
	/// </summary>
	public class ReportPane : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.ImageButton m_btnRefresh;
		protected System.Web.UI.WebControls.Table tbHeader;
		protected System.Web.UI.WebControls.Table tbContent;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList listReport;
		protected System.Web.UI.WebControls.Label lblDocuments;
		protected System.Web.UI.WebControls.ImageButton m_btnHide;
		protected System.Web.UI.WebControls.ImageButton m_btnDelete;
		protected System.Web.UI.WebControls.DataGrid dgDocs;

		//member variables
		protected string sError		= "";
		protected string sWarning = "";

#region Web Form Designer generated code
		// Overriden methods
		protected override void OnInit(EventArgs e)
		{
			// init header - before InitializeComponent!!
			_InitHeader();

			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The page-change handler is wired here, outside the designer method. The report
			// dropdown's SelectedIndexChanged handler is not wired in this class.
			My_InitializeComponent();

			// The header table is filled before base.OnInit, so its label exists before child
			// controls initialise and load view state.
			base.OnInit(e);
		}
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		private void My_InitializeComponent()
		{
			this.dgDocs.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgDocs_PageIndexChanged);
		}
		// init header
		private void _InitHeader()
		{
			Label lblHeader = new Label();
			lblHeader.ID		= "Header";
			// The underlined letter marks the Alt+O shortcut that the tooltip shows.
			lblHeader.Text  = "<u>O</u>verzicht";		// underscores for keyboard accellerator
			lblHeader.ToolTip = "Alt+O";

			TableRow trRow;
			TableCell tcMarrow;
			trRow		 = new TableRow();
			tcMarrow = new TableCell();
			tcMarrow.Controls.Add(lblHeader);
			trRow.Cells.Add(tcMarrow);

			// The second header cell is right-aligned and left empty here.
			tcMarrow = new TableCell();
			tcMarrow.HorizontalAlign = HorizontalAlign.Right;
			trRow.Cells.Add(tcMarrow);
	
			tbHeader.Rows.Add(trRow);
			tbHeader.CssClass = "PaneHeader";
			tbHeader.Width		= new Unit("100%");
		}
	#endregion
		#region Public properties
		public DropDownList dpReport
		{
			get
			{
				return listReport;
			}
		}
		public DataGrid Docs
		{
			get
			{
				return dgDocs;
			}
		}
		public ImageButton btnRefresh
		{
			get
			{
				return m_btnRefresh;
			}
		}
		public ImageButton btnHide
		{
			get
			{
				return m_btnHide;
			}
		}
		public ImageButton btnDelete
		{
			get
			{
				return m_btnDelete;
			}
		}
		public string GetError
		{
			get
			{
				return sError;
			}
		}
		public string GetWarning
		{
			get
			{
				return sWarning;
			}
		}
		#endregion
		// initialize reports for this user
		public bool InitReportPane()
		{
			// init the dropdown control with all accessible reports
			if (false==InitCbReport())
				return false;
			// select first report
			return ShowReport();
		}
		/// <summary>
		/// Builds a one-off "Mijn Documenten" report from a send-to string of the form
		/// "dbpath@id@title". It lists the unread documents whose send-to field contains the title.
		/// The hide and delete buttons stay hidden until the grid holds rows.
		/// </summary>
		public bool InitUrlReport(string sUrl)
		{
			//----------------------------------------
			// init reportpane for sendTo-string
			//----------------------------------------
			string sDbPath = "";
			string sID     = "";
			string sTitle  = "";
			m_btnHide.Visible   = false;
			m_btnDelete.Visible = false;

			listReport.Items.Add("Mijn Documenten");
      
			Alchemy.AlchemyClient oAlchemy = BLSA_SessionManager.GetAlchemy(Page);
			// uitsplitsen string
			string [] sArray;
			try
			{
				// A string with fewer than three '@' parts throws IndexOutOfRange here and is
				// reported as an unidentifiable url. Titles carry '#' in place of '@', because '@'
				// is the separator.
				sArray = sUrl.Split('@');
				// string opdelen
				sDbPath = sArray[0];
				sID     = sArray[1];
				sTitle  = sArray[2].Replace("#", "@");		// remove '#' to get back the '@'
			}
			catch (Exception e)
			{
				// ongeldig SendToField 
				sError = "Error, Reportpane, cannot identify url: " + sUrl + ", " + e.Message;
				return false;
			}
			//--------------------------------------------------
			// get settings
			//--------------------------------------------------
			string sSendToField = BLSA_SessionManager.GetAppSetting(Page, "SendToField");
			// The result of this call is not used.
			BLSA_SessionManager.GetAppSetting(Page, "SendDateField");
			string sReadDateField = BLSA_SessionManager.GetAppSetting(Page, "ReadDateField");

			//--------------------------------------------------
			// Mijn documenten rapport opbouwen
			//--------------------------------------------------
			Hashtable ht = new Hashtable();
			ht.Add(sSendToField, "*" + sTitle + "*");
			// A read date before 1900 selects documents that were never read.
			ht.Add(sReadDateField, "< 1/1/1900");

			bool bHideDoc   = false;
			bool bDeleteDoc = false;
			// A missing or unparsable setting leaves the button hidden.
			try{bHideDoc 	 = bool.Parse(BLSA_SessionManager.GetAppSetting(Page, "ShowHideButton").ToString());}catch{}
			try{bDeleteDoc = bool.Parse(BLSA_SessionManager.GetAppSetting(Page, "ShowDeleteButton").ToString());}catch{}
			// The synthetic report row is built on the reports table's schema but never added to
			// it. It is only kept in session, where ShowReport and other pages fall back on it
			// when no listed report matches. If this fails, no fallback is stored.
			try
			{
				DataTable dt = BLSA_SessionManager.GetReports(Page);
				DataRow dr = dt.NewRow();
				dr["Title"]				= "Mijn Documenten";
				dr["auDBPath"]		= sDbPath;
				dr["auQryField_1"]	= sSendToField;
				dr["auQryValue_1"]	= "*" + sTitle + "*";
				dr["auQryField_2"]	= sReadDateField;
				dr["auQryValue_2"]	= "< 1/1/1900";
				dr["ShowHideButton"]	= bHideDoc;
				dr["ShowDeleteButton"]	= bDeleteDoc;
				Page.Session["Mijn Documenten"] = dr;		// save for use in ModuleLogic page
			}
			catch (Exception e) 
			{
				string tmp = e.Message;
			}

			DataTable dtSrc = oAlchemy.GetDocuments(sDbPath, ref ht);
			if (dtSrc == null)
			{
				sError = "Error, Reportpane, Kan query niet uitvoeren" + oAlchemy.GetError();
				return false;
			}

			// check sID in Src-list
			bool bFound					  = false;
			// Searches column 0 (the document ID) for sID. When found, nRow is its row index and
			// is used later as the grid selection.
			int  nCount						= dtSrc.Rows.Count;
			int  nRow							= 0;
			while (false==bFound && nRow<nCount)
			{
				if (dtSrc.Rows[nRow][0].ToString()==sID)
				{
					bFound = true;
				}
				else
				{
					nRow++;
				}
			}
			// A document that is not in the unread list is still appended, so the requested
			// document can always be shown and selected. A non-numeric sID finds no document.
			if (false==bFound)
			{
				// still add the current ID with title in the datatable
				// check if sID is correct
				int nID;
				AltaLix.Item item = int.TryParse(sID, out nID) ? oAlchemy.GetItemByDatabaseAndID(sDbPath, nID) : null;
				if (item==null)
				{
					sError = string.Format("Error, Reportpane: Document '{0}' niet aanwezig in database '{1}',  Error: '{2}'",sID, sDbPath, oAlchemy.GetError());
					return false;
				}

				// add sID with Title
				if (BLDM_DocumentManager.IsItemAlreadyRead(Page, ref item))
				{
					sWarning = "Document is reeds behandeld";
				}
				else
				{
					sWarning = "";
				}
				DataRow drRow = dtSrc.NewRow();
				drRow["_ID"] = sID;
				string sFullTitle = item.Title;
				drRow["_FullTitle"] = sFullTitle;
				// Display titles are cut to 30 characters plus "..". For example, a 45-character
				// title shows its first 30 characters followed by "..". The full title is kept in
				// _FullTitle.
				if (sFullTitle.Length > 30)
					drRow["_Title"] = sFullTitle.Substring(0, 30) + "..";
				else
					drRow["_Title"] = sFullTitle;
				drRow["_DBPath"] = sDbPath;

				dtSrc.Rows.Add(drRow);
			}
			
			try
			{
				// Paging is turned off so that every row is on one page and nRow, or the last row
				// for an appended document, is a valid grid index.
				dgDocs.AllowPaging = false;
				dgDocs.DataSource = dtSrc;
				dgDocs.DataBind();

				// search current item and highlight in grid
				if (dgDocs.Items.Count>0)
				{
					if (true==bFound)
						dgDocs.SelectedIndex = nRow;
					else
						dgDocs.SelectedIndex = dgDocs.Items.Count-1;
					// set visibility of buttons
					m_btnHide.Visible   = bHideDoc;
					m_btnDelete.Visible = bDeleteDoc;
				}
				else
				{
					m_btnHide.Visible   = false;
					m_btnDelete.Visible = false;
				}
				// The pager is shown only when more than one page exists.
				dgDocs.PagerStyle.Visible = dgDocs.PageCount > 1;
			}
			catch (Exception e)
			{
				sError = "Error, Reportpane, cannot select document" + e.Message;
				return false;
			}
			return true;
		}
		// 
		// Fills the cbReport with all reports;
		// raises no events
		public bool InitCbReport()
		{
			DataTable oReports = BLSA_SessionManager.GetReports(Page);
			DataRow [] oRows = oReports.Select("Title is not null", "Order");
			string sEmail = BLSA_SessionManager.GetUserEmail(Page);

			// check permission
			foreach (DataRow oRow in oRows) 
			{
				string sDbPath = oRow["auDBPath"].ToString();
				if (BLDM_DocumentManager.HasUserDatabasePermissionPath(Page, sDbPath))
				{
					// if email is empty and they're are 'email' values  then in report, do not show these reports
					if (sEmail=="")
					{
						try
						{
							if (oRow["auQryField_1"].ToString()!="" && (oRow["auQryValue_1"].ToString().ToLower().IndexOf("#email")!=-1)) continue;
							if (oRow["auQryField_2"].ToString()!="" && (oRow["auQryValue_2"].ToString().ToLower().IndexOf("#email")!=-1)) continue;
							if (oRow["auQryField_3"].ToString()!="" && (oRow["auQryValue_3"].ToString().ToLower().IndexOf("#email")!=-1)) continue;
							if (oRow["auQryField_4"].ToString()!="" && (oRow["auQryValue_4"].ToString().ToLower().IndexOf("#email")!=-1)) continue;
							if (oRow["auQryField_5"].ToString()!="" && (oRow["auQryValue_5"].ToString().ToLower().IndexOf("#email")!=-1)) continue;
						}
						catch {}
					}

					listReport.Items.Add(oRow["Title"].ToString());			
				}
			}

			// default selection
			if (listReport.Items.Count > 0) listReport.SelectedIndex = 0;

			return true;
		}
		/// <summary>
		/// Runs the selected report, falling back to the session "Mijn Documenten" report when no
		/// listed report matches. It rebinds the grid, keeps the current page within range and
		/// selects the first row. Returns false only when no report exists, the query cannot be
		/// built, or the query fails.
		/// </summary>
		public bool ShowReport()
		{
			DataRow dr = GetCurrentReport();
			if (dr==null)
			{
				// get general report, can be possible the user does not have access right
				// Mijn Documenten always apply, therefore user can always work with its documents
				try
				{
					if (Page.Session["Mijn Documenten"]!=null)	// report always is set
					{
						dr = (DataRow) Page.Session["Mijn Documenten"];
					}
				}
				catch 
				{
				}
				if (dr==null)
					return false;
			}

			Alchemy.AlchemyClient oAlchemy = BLSA_SessionManager.GetAlchemy(Page);
			// querys to select documents
			Hashtable ht = new Hashtable();
			// First query is a drop down listbox, refreshes focus
			string sDbPath = "";
			try
			{
				sDbPath = dr["auDBPath"].ToString();
				// Query field 1 is always added, even when empty. Fields 2 to 5 are added only
				// when named. Two slots naming the same field make Hashtable.Add throw, which is
				// reported as a bad report.
				ht.Add(dr["auQryField_1"].ToString(), ConvertSearchValue(dr["auQryValue_1"].ToString()));
				if (dr["auQryField_2"].ToString() != "")
						ht.Add(dr["auQryField_2"].ToString(), ConvertSearchValue(dr["auQryValue_2"].ToString()));
				if (dr["auQryField_3"].ToString() != "")
						ht.Add(dr["auQryField_3"].ToString(), ConvertSearchValue(dr["auQryValue_3"].ToString()));
				if (dr["auQryField_4"].ToString() != "")
						ht.Add(dr["auQryField_4"].ToString(), ConvertSearchValue(dr["auQryValue_4"].ToString()));
				if (dr["auQryField_5"].ToString() != "")
						ht.Add(dr["auQryField_5"].ToString(), ConvertSearchValue(dr["auQryValue_5"].ToString()));
				
				// checkbox for button visibility
				try
				{
					m_btnHide.Visible = bool.Parse(dr["ShowHideButton"].ToString());
				}
				catch 
				{
					m_btnHide.Visible = false;
				}
				try
				{
					m_btnDelete.Visible = bool.Parse(dr["ShowDeleteButton"].ToString());
				}
				catch 
				{
					m_btnDelete.Visible = false;
				}
			}
			catch 
			{
				// bad report
				sError = "Error, Reportpane, Kan query niet lezen";
				return false;
			}
			// get a datatable with documents, data read is: Alchemy.DocumentDataReader.RecID
			DataTable dt = oAlchemy.GetDocuments(sDbPath, ref ht);
			if (dt==null)
			{
				sError = "Error, Reportpane, Kan query niet uitvoeren" + oAlchemy.GetError();

				m_btnHide.Visible = false;
				m_btnDelete.Visible = false;
				return false;
			}

			// only display all items from the last built Id
			try
			{
				// For a report whose only query is "field 1 = not *", unbuilt documents are also
				// appended. These are IDs from LastBuiltID+1 to LastUnbuiltID that are not roots
				// or folders, have a title, and have an empty field 1. They may not be in the
				// archive query's results yet.
				if (dr["auQryValue_1"].ToString().ToLower().Trim()=="not *" &&
						dr["auQryField_1"].ToString()!="" && dr["auQryField_2"].ToString()=="" && dr["auQryField_3"].ToString()=="" )
				{
					AltaLix.Database db = null;
					if (oAlchemy.SelectDatabase(sDbPath, ref db) && db.UnbuiltDocCount!=0)
					{
						int nRootID = db.LastBuiltID+1;
						int nLastID = db.LastUnbuiltID;
						// fill datatable
						AltaLix.Item item = null;

						// accept only IDs with empty 'Sent To' field: dr["auQryField_1"].ToString()
						string sField = dr["auQryField_1"].ToString();

						// Failures on single IDs are swallowed, so gaps in the ID range do not
						// stop the scan.
						for (int i=nRootID; i<=nLastID; i++)
						{
							try
							{
								item = db.GetItemByID(i);
								if (item!=null && item.IsRoot==false && item.IsFolder==false && item.Title!="")
								{
									// filter on empty 'Sent To'
									object oVal = item.get_Field(sField);
									if (oVal==null || oVal.ToString()=="")
									{
										DataRow drRow = dt.NewRow();
										drRow["_ID"] = item.ID.ToString();
										string sFullTitle = item.Title;
										drRow["_FullTitle"] = sFullTitle;
										if (sFullTitle.Length > 30)
											drRow["_Title"] = sFullTitle.Substring(0, 30) + "..";
										else
											drRow["_Title"] = sFullTitle;
										drRow["_DBPath"] = sDbPath;

										dt.Rows.Add(drRow);
									}
								}
							}
							catch (Exception e)
							{
								string tmp = e.Message;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				string tmp = e.Message;
			}

			//----------------------------------------------------------
			// fill the datagrid with documents from current report
			//----------------------------------------------------------
			dgDocs.AllowPaging = true;
			dgDocs.DataSource = dt;

			// current page setting
			int nRem = dt.Rows.Count % dgDocs.PageSize;
			int nDiv = (dt.Rows.Count - nRem) / dgDocs.PageSize;
			if (nRem>0 || nDiv==0) nDiv++;	// minimal 1 pagina's
			if (dgDocs.CurrentPageIndex > (nDiv-1))
				dgDocs.CurrentPageIndex = (nDiv-1);

			dgDocs.DataBind();

			// number of items retrieved from query
			lblDocuments.Text = "Documenten";
			if (dgDocs.Items.Count>0)
			{
				// SelectedIndex is relative to the current page, so the first row of that page is
				// selected.
				dgDocs.SelectedIndex=0;
				dgDocs.Visible = true;
				lblDocuments.Text += " (" +dt.Rows.Count.ToString() +")";
			}
			else
			{
				m_btnHide.Visible = false;
				m_btnDelete.Visible = false;
				dgDocs.Visible = false;
			}
			dgDocs.PagerStyle.Visible = dgDocs.PageCount > 1;

			return true;
		}
		/// <summary>
		/// Expands placeholders in a report query value. #user becomes the login name without its
		/// domain, #fulluser the full login name, #email the user's email, and #now(n) today plus n
		/// days as a short date. The whole value is lowercased first, so the returned query value
		/// is always lowercase.
		/// </summary>
		private string ConvertSearchValue(string sStr)
		{
			// convert current logged on user to email-address
			// replace #user with email address
			string sOrg = sStr.ToLower();
			if (sOrg.IndexOf("#user")!=-1)
			{
				string sTmp = this.Page.User.Identity.Name.ToString();
				if (sTmp.IndexOf(@"\")!=-1)
					sTmp= sTmp.Substring(sTmp.IndexOf(@"\")+1);
				sOrg = sOrg.Replace("#user", sTmp);
			}
			// Full user with domain
			if (sOrg.IndexOf("#fulluser")!=-1)
			{
				string sTmp = this.Page.User.Identity.Name.ToString();
				sOrg = sOrg.Replace("#fulluser", sTmp);
			}
			// email
			if (sOrg.IndexOf("#email")!=-1)
			{
				try
				{
					string sTmp = BLSA_SessionManager.GetUserEmail(Page);
					sOrg  = sOrg.Replace("#email", sTmp.Trim());
				}
				catch {}
			}
			// this day past x days
			if (sOrg.IndexOf("#now(")!=-1)
			{
				try
				{
					DateTime dtCnvDate = DateTime.Now;
					int nDays = 0;
					// Only the first #now( is expanded. For example, with "< #now(-31)" the text
					// "#now(" is removed, which leaves "-31)" at nStart. The "-31" is parsed, and
					// "-31)" is replaced by the date 31 days ago. A non-numeric count throws and
					// is swallowed, leaving the value partly rewritten.
					int nStart = sOrg.IndexOf("#now(");

					int nEnd = sOrg.IndexOf(")", nStart);
					if (nEnd!=-1)
					{
						sOrg = sOrg.Replace("#now(", "");
						nEnd = sOrg.IndexOf(")", nStart);
						string sNbrDays = sOrg.Substring(nStart, (nEnd-nStart)); 
						if (sNbrDays!=null && sNbrDays!="")
							nDays = int.Parse(sNbrDays);
						dtCnvDate = dtCnvDate.AddDays(nDays);

						sOrg = sOrg.Remove(nStart, (nEnd-nStart)+1);
						sOrg = sOrg.Insert(nStart, dtCnvDate.ToShortDateString());
					}
					else
					{
						sError = "Formaat van selectie is fout, gebruikt #now(-31)";
					}
				}
				catch {}
			}
			return sOrg;
		}
		// get selected item ID
		public string GetSelectedItemID()
		{
			try
			{
				if (dgDocs.Items.Count==0)
				{
					return "";
				}
				// if the selected index has never been updated, then return ""
				if (dgDocs.SelectedIndex==-1)
				{
					return "";
				}

				// datagrid has following templated columns: _ID, _Title, _FullTitle
				LinkButton lnkDocID    = (LinkButton) dgDocs.Items[dgDocs.SelectedIndex].Cells[1].Controls[0];
				return lnkDocID.Text;
			}
			catch {}
			return "";
		}
		// make active item - given via sID
		public bool SetSelectedItemID(string sID)
		{
			try
			{
				if (dgDocs.Items.Count==0)
				{
					// An empty grid counts as success. A missing ID returns false and leaves the
					// selection unchanged.
					return true;	// no items to select
				}

				// datagrid has following templated columns: _ID, _Title, _FullTitle
				LinkButton lnkDocID;
				// find item and select
				foreach (DataGridItem item in dgDocs.Items)
				{
					lnkDocID    = (LinkButton) item.Cells[1].Controls[0];
					if (lnkDocID!=null && lnkDocID.Text==sID)
					{
						// 's found select this one
						dgDocs.SelectedIndex = item.ItemIndex;
						return true;
					}
				}
			}
			catch {}
			return false;
		}
		// get selected item Title
		public string GetSelectedFullTitle()
		{
			try
			{
				if (dgDocs.SelectedIndex==-1) 
					return "";
				// datagrid has following templated columns: _ID, _Title, _FullTitle
				LinkButton lnkDocID     = (LinkButton) dgDocs.Items[dgDocs.SelectedIndex].Cells[1].Controls[0];
				LinkButton lnkFullTitle = (LinkButton) dgDocs.Items[dgDocs.SelectedIndex].Cells[3].Controls[0];
				string     sFullTitle   = lnkFullTitle.Text;

				return sFullTitle;
			}
			catch {}
			return "";
		}
		// get current report definition
		public DataRow GetCurrentReport()
		{
			DataRow dr = null;

			// Check reports existing
			DataTable dt = BLSA_SessionManager.GetReports(Page);
			if (dt==null)
			{
				sError = "Error, Reportpane, kan geen reports laden";
				return null;
			}
			if (dt.Rows.Count==0)
			{
				sError = "Error, Reportpane, er zijn geen reports";
				return null;
			}
			if (listReport.Items.Count==0)
			{
				sError = "Error, Reportpane, er zijn geen reports voor deze gebruiker";
				return null;
			}
			// get current report
			DataRow [] rows=null;
			try 
			{
				// Quotes are doubled so that titles containing an apostrophe still form a valid
				// filter. When titles repeat, the first matching row wins. No match returns null
				// without setting sError.
				string sSelect = string.Format("Title = '{0}'", listReport.SelectedItem.ToString().Replace("'", "''") ) ;
				rows = dt.Select(sSelect);
				if (rows.Length>0)
				{
					dr = rows[0];	 // always the first
				}
			}
			catch (Exception e) 
			{
				sError = "Error, Reportpane, fout bij het inlezen van report: " + e.Message;
				return null;
			}
			return dr;
		}
		// select next item
		public bool SelectedNextItem()
		{
			try
			{
				int nIdx = dgDocs.SelectedIndex;
				if (nIdx==-1) 
					return false;
				// already at end
				if (dgDocs.Items.Count-1 == nIdx)
					return false;
				dgDocs.SelectedIndex += 1;
				return true;
			}
			catch (Exception ) 
			{
			}
			return false;
		}
		public string GetSrcItemDBPath()
		{
			try
			{
				if (dgDocs.Items.Count==0)
				{
					// With an empty grid, the path comes from the report definition. DataRow
					// column lookup is case-insensitive, so "AuDbPath" matches "auDBPath".
					DataRow drRep = GetCurrentReport();
					if(drRep==null)
						return "";
					else
						return drRep["AuDbPath"].ToString();
				}
				int nIdx = dgDocs.SelectedIndex;
				if (nIdx==-1) return "";
				// fifth column in datagrid contains the database path
				return dgDocs.Items[dgDocs.SelectedIndex].Cells[4].Text;
			}
			catch (Exception ) 
			{
			}
			return "";
		}
		#region Eventhandlers
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Shows the client-side wait indicator before the report change posts back.
			listReport.Attributes.Add("onchange", "javascript:ShowWait();");
		}
		// user has changed report in dropdown list
		private void listReport_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A new report starts on its first page.
			dgDocs.CurrentPageIndex = 0;
			ShowReport();
		}
		private void dgDocs_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgDocs.CurrentPageIndex = e.NewPageIndex;
			ShowReport();
		}
		#endregion
	}
}

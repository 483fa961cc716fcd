/*
 * Serves the administrators' settings page, where the tables of the settings XML file and the
 * lookup XML file are edited through two dynamic grids. The active tab is a session string named
 * "Settings". Each tab button stores a value there and redirects, so the next request is a fresh
 * load. Page_Load checks that both files are writable and that the user is an administrator, fills
 * the drop-downs, and then calls ShowControls, which sets up the grids, filter and visible
 * controls for that tab. The grid and button handlers change the session tables and then call
 * StoreData or StoreLookupData, which write the whole data set back to its file. The Archive and
 * ProfileField tabs add buttons that query the archive server or client to sync databases, fields
 * and profiles.
 */
namespace DocumentRouter {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;
	using AltaLix;
	using Alchemy;
	public class Settings : System.Web.UI.Page {
		protected System.Web.UI.HtmlControls.HtmlForm SettingsForm;
		protected System.Web.UI.HtmlControls.HtmlTable tblSettings;
		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.Label lblHeader;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Button btnGeneral;
		protected System.Web.UI.WebControls.Button btnMail;
		protected System.Web.UI.WebControls.Button btnArchive;
		protected System.Web.UI.WebControls.Button btnTabReport;
		protected System.Web.UI.WebControls.Button btnTabProfile;
		protected System.Web.UI.WebControls.Button btnField;
		protected System.Web.UI.WebControls.Button btnAdmin;
		protected System.Web.UI.WebControls.Button btnSkins;
		protected System.Web.UI.WebControls.Button btnRoles;
		protected System.Web.UI.WebControls.Button btnLookup;
		protected System.Web.UI.WebControls.Button btnLookupValues;
		protected System.Web.UI.WebControls.Label lblArchive;
		protected System.Web.UI.WebControls.DropDownList dpArchive;
		protected System.Web.UI.WebControls.Button btnInitDB;
		protected System.Web.UI.WebControls.Label lblProfile;
		protected System.Web.UI.WebControls.DropDownList dpProfile;
		protected System.Web.UI.WebControls.Label lblAlachemyFields;
		protected System.Web.UI.WebControls.DropDownList dpAlchemyFields;
		protected System.Web.UI.WebControls.Button btnAddAlchemyField;
		protected System.Web.UI.WebControls.Label lblSkins;
		protected System.Web.UI.WebControls.DropDownList dpSkins;
		protected System.Web.UI.WebControls.Label lblLookup;
		protected System.Web.UI.WebControls.DropDownList dpLookup;
		protected System.Web.UI.WebControls.ImageButton btnRefresh;
		protected System.Web.UI.WebControls.ImageButton btnDocRouter;
		protected System.Web.UI.WebControls.ImageButton btnLogOut;
		protected System.Web.UI.WebControls.Image waitImg;
		/// <summary>
		/// CCDynamicGrid1 edits the table of the active tab. CCDynamicGrid2 is made visible only on
		/// the Profile tab, where it edits the ProfileOrder table with the same filter.
		/// </summary>
		protected WebControls.CCDynamicGrid CCDynamicGrid1;
		protected WebControls.CCDynamicGrid CCDynamicGrid2;
		protected System.Web.UI.WebControls.Button btnAddDatabases;
		protected System.Web.UI.WebControls.Button btnReloadAlchemy;
		protected System.Web.UI.WebControls.Button btnShowLicenses;
		protected System.Web.UI.WebControls.Button btnPurgeProfiles;
		protected System.Web.UI.WebControls.Label lblHelp;
  
		/// <summary>
		/// Set in Page_Load to the mapped path of ~/Data/auSettings.xml, and empty before that.
		/// StoreData and btnPurgeProfiles_Click overwrite this file with the whole settings data
		/// set, schema included.
		/// </summary>
		protected string sSettingsFile = "";
		/// <summary>
		/// The file StoreLookupData writes. ValidatePermisionsLookupFile also hands it to
		/// LookupManager when the file does not exist yet.
		/// </summary>
		protected string sLookupFile = "";
		/// <summary>
		/// Stays false until Page_Load reaches the permission check. If a file check returns early,
		/// it is still false when RaisePostBackEvent runs.
		/// </summary>
		private bool m_bAdmin = false;

		/// <summary>Hands on an administrator's postbacks, and anyone's that leaves the page.</summary>
		protected override void RaisePostBackEvent(IPostBackEventHandler sourceControl, string eventArgument) {
			// ASP.NET raises this after Page_Load, so m_bAdmin already reflects the current user.
			// For anyone else, every other control's postback is silently dropped here.
			if (m_bAdmin || sourceControl == btnDocRouter || sourceControl == btnLogOut) {
				base.RaisePostBackEvent(sourceControl, eventArgument);
			}
		}

		protected void Page_Load(object sender, System.EventArgs e) {

			// Both paths must be set before the validation calls below, and before any save
			// handler that runs later in the same request.
			sSettingsFile = MapPath("~/Data/auSettings.xml");
			sLookupFile = MapPath("~/Data/Lookup.xml");

			lblError.Visible = false;
            // Adds a call to ShowWait() to the form's client-side submit, so it runs on every
            // postback from this page.
            ClientScript.RegisterOnSubmitStatement(this.GetType(), "mysubmit", "ShowWait();");

            // Registered once per page type and key. The script defines the client variable
            // sAlchemyLogout, which the script of btnLogOut_Click navigates to. The app setting is
            // joined to "LogOut.aspx" with no separator, so the setting needs its own trailing
            // one.
            if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "ClientScript"))
            {
				string sAlchemyLogout = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
				sAlchemyLogout += "LogOut.aspx";
                ClientScript.RegisterClientScriptBlock(this.GetType(), "ClientScript", 
					"<script language=\"javascript\"><!--\n" +
					"var sAlchemyLogout = '" + sAlchemyLogout + "';\n" +
					"//-->\n" +
					"</script>");
			}

			// The write checks run before the admin check. If either fails, the error label stays
			// visible and the rest of the page, including the admin flag, is never set up.
			if (!ValidatePermisionsSettingsFile(sSettingsFile)) {
				return;
			}

			if (!ValidatePermisionsLookupFile(sLookupFile)) {
				return;
			}

			// The header label keeps its text in view state, so it is built only on the first
			// request.
			if (!this.Page.IsPostBack) {
				InitScreen();
			}

			// Checked on every load, postbacks included; RaisePostBackEvent hands on no other
			// user's postback than the one that leaves the page.
			String sUser = BusinessLogicLibrary.BLSA_SessionManager.GetUsername(this);
			m_bAdmin = BusinessLogicLibrary.BLSA_SessionManager.HasAdminPermissions(this, sUser);
			// ShowControls still runs here, so the grids are configured and bound. The grid and
			// every tab-specific control are then hidden, and only the error names the user.
			if (!m_bAdmin) {
				ShowControls(false);
				CCDynamicGrid1.Visible = false;
				HideControls();
				String sMessage = String.Format("Gebruiker '{0}' is niet geauthoriseerd voor deze pagina", sUser);
				SetError(sMessage);
				return;
			}

			// Runs only on the first request, because the list items survive in view state.
			// BuilddpArchive must come first: both BuildDpProfile and BuilddpFields read
			// dpArchive's selected item.
			if (!this.Page.IsPostBack) {
				BuilddpArchive();
				if (dpProfile.Items.Count == 0) {
					BuildDpProfile();
					BuilddpFields();
				}
				BuilddpLookup();

			}

			// Disable new button if no profiles are defined
			btnAddAlchemyField.Enabled = (dpAlchemyFields.Items.Count > 0) && (dpProfile.Items.Count > 0);

			// On the first request this also binds the grids to the session tables. On postbacks
			// the grids keep their own data, and only title, filter and options are applied again.
			ShowControls(this.Page.IsPostBack);
		}
		/// <summary>
		/// Sorts the Lookups rows by name and adds one item per LookupID. When two rows share an
		/// ID, the first in name order wins. An empty table leaves the list empty with no
		/// selection, which makes the LookupValues tab use its fallback filter.
		/// </summary>
		private void BuilddpLookup() {
			dpLookup.Items.Clear();

			DataTable dataTable = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "Lookups");
			DataRow[] dataRows = dataTable.Select("", "LookupName");

			foreach (DataRow dataRow in dataRows) {
				String sLookupName = dataRow["LookupName"].ToString();
				String sLookupID = dataRow["LookupID"].ToString();
				if (dpLookup.Items.FindByValue(sLookupID) == null) {
					dpLookup.Items.Add(new ListItem(sLookupName, sLookupID));
				}
			}
			if (dpLookup.Items.Count != 0) {
				dpLookup.SelectedIndex = 0;
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// The three image-button handlers are private, so they are attached here, before
		/// base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {
			btnRefresh.Click += new System.Web.UI.ImageClickEventHandler(this.btnRefresh_Click);
			btnDocRouter.Click += new System.Web.UI.ImageClickEventHandler(this.btnDocRouter_Click);
			btnLogOut.Click += new System.Web.UI.ImageClickEventHandler(this.btnLogOut_Click);
		}
		#endregion

		/// <summary>
		/// The header reads as the "Title" app setting, a comma and a space, then the version
		/// string.
		/// </summary>
		void InitScreen() {
			String sVersion = BusinessLogicLibrary.BLSA_SessionManager.GetVersion();

			lblHeader.Text = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "Title") + ", " + sVersion;
		}

		/// <summary>
		/// Fills the archive list from the Archive table sorted by path. The item text is the base
		/// name of the path, which the other tables store as auDBFile, and the value is the full
		/// path.
		/// </summary>
		void BuilddpArchive() {
			dpArchive.Items.Clear();

			DataTable dataTable = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "Archive");
			DataRow[] dataRows = dataTable.Select("", "auDBPath");

			foreach (DataRow dataRow in dataRows) {
				String sValue = dataRow["auDBPath"].ToString();
				// With no backslash, LastIndexOf returns -1, so Substring(0) keeps the whole
				// string. The equal lengths then trigger the forward-slash retry. For example,
				// "/srv/arch/sales" has no backslash, so the retry gives "sales", just as
				// "C:\arch\sales" does through the backslash.
				String sText = sValue.Substring(sValue.LastIndexOf("\\")+1);
				if (sText.Length == sValue.Length) {
					// might have been a unix var...
					sText = sValue.Substring(sValue.LastIndexOf("/")+1);
				}
				// Duplicates are matched on the base name. If two paths end in the same name, only
				// the first in sort order appears, and the archive tab shows that path's rows.
				if (dpArchive.Items.FindByText(sText) == null) {
					dpArchive.Items.Add(new ListItem(sText, sValue));
				}
			}
			if (dpArchive.Items.Count != 0) {
				dpArchive.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Lists the fields of the selected archive as reported by the AlchemyClient, for adding to
		/// a profile. The field controls are hidden when no archive is selected or when the field
		/// fetch fails.
		/// </summary>
		void BuilddpFields() 
		{
			dpAlchemyFields.Items.Clear();

			// While the profile list is hidden, the field list stays empty, which also keeps
			// btnAddAlchemyField disabled in Page_Load.
			if (!dpProfile.Visible) {
				return;
			}

			btnInitDB.Enabled = dpArchive.Items.Count > 0;

			String sDatabasePath = dpArchive.SelectedValue;
			// Get the fields from Alchemy
			AlchemyClient alchclient = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this.Page);
			System.Data.DataTable dtFields =  null;
			// The || short-circuits, so GetFieldNames is not called with an empty path.
			if ((sDatabasePath == "") || (!alchclient.GetFieldNames(sDatabasePath, ref dtFields))) {
				lblAlachemyFields.Visible = false;
				dpAlchemyFields.Visible = false;
				btnAddAlchemyField.Visible = false;
				return;
			}
			lblAlachemyFields.Visible = true;
			dpAlchemyFields.Visible = true;
			btnAddAlchemyField.Visible = true;
			//first put the values in the listbox
			foreach (DataRow drow in dtFields.Select("", "FieldName")) 
			{
				String sFieldType = drow["FieldType"].ToString();
				String sFieldDataType = drow["DataType"].ToString();
				String sFieldIndexingMethod = drow["IndexingMethod"].ToString();
				String sFieldName = drow["FieldName"].ToString();
				String sLookupTable = drow["LookupTable"].ToString();
				String sLookupTableStrict = drow["LookupTableStrict"].ToString();

				// Full-text and filed fields are never offered for profiles.
				switch (sFieldType) 
				{
					case "auFieldFullText" :
					case "auFieldFiled" :
						continue;
				}

				// Duplicate field names keep their first row. For example, field "Customer" with
				// an indexing method, DataType "auDataText", LookupTable "Cust" and strict "true"
				// shows as "Customer [Index] (Text) {lookup:Cust!}". The value stays the plain
				// field name, which btnAddAlchemyField_Click stores.
				if (dpAlchemyFields.Items.FindByValue(sFieldName) == null) {
					String sDisplayName = sFieldName;
					if (sFieldIndexingMethod != "") {
						sDisplayName += " [Index]";
					}
					sDisplayName += " (" + sFieldDataType.Replace("auData", "") + ")";
					if (!String.IsNullOrEmpty(sLookupTable)) {
						sDisplayName += " {lookup:" + sLookupTable;
						if (sLookupTableStrict.ToLower() == "true") {
							sDisplayName += "!";
						}
						sDisplayName += "}";
					}
					dpAlchemyFields.Items.Add(new ListItem(sDisplayName, sFieldName));
				}
			}
			if (dpAlchemyFields.Items.Count != 0) {
				dpAlchemyFields.SelectedIndex = 0;
			}
			// Repeats the rule from Page_Load. This method also runs from
			// dpArchive_SelectedIndexChanged, which fires after Page_Load has already set the
			// button.
			btnAddAlchemyField.Enabled = (dpAlchemyFields.Items.Count > 0) && (dpProfile.Items.Count > 0);
		}

		/// <summary>
		/// File.OpenWrite opens the file without truncating it, or creates it if it is missing.
		/// Closing it at once turns the call into a probe of write access only.
		/// </summary>
		private bool ValidatePermisionsSettingsFile(String sFile) {
			try {
				FileStream fs = File.OpenWrite(sFile);
				fs.Close();
				return true;
			} catch (Exception e) {
				// The message carries the user name, the exception message and the inner
				// exception. A null inner exception formats as an empty string.
				String sError = String.Format("Fout, Kan settings bestand niet openen door '{0}', reden '{1}' '{2}'", 
						BusinessLogicLibrary.BLSA_SessionManager.GetUsername(this), 
						e.Message,
						e.InnerException);
				SetError(sError);
			}
			return false;
		}
		/// <summary>
		/// Works the same way for the lookup file, except that a missing file first makes
		/// LookupManager run RefreshXML with this path before the write probe.
		/// </summary>
		private bool ValidatePermisionsLookupFile(String sFile) {
			try {
				if (!File.Exists(sFile)) {
					// first time after upgrade
					BusinessLogicLibrary.LookupManager.Filename = sLookupFile;
					BusinessLogicLibrary.LookupManager.RefreshXML(this.Page);
				}
				FileStream fs = File.OpenWrite(sFile);
				fs.Close();
				return true;
			} catch (Exception e) {
				String sError = String.Format("Fout, Kan lookup bestand niet openen door '{0}', reden '{1}' '{2}'", 
						BusinessLogicLibrary.BLSA_SessionManager.GetUsername(this), 
						e.Message,
						e.InnerException);
				SetError(sError);
			}
			return false;
		}
		/// <summary>
		/// Each call replaces the previous text, so only the last error of a request is shown.
		/// Render later turns the visible label into a script alert and an event-log entry.
		/// </summary>
		void SetError(String sError) {
			lblError.Text = sError;
			lblError.Visible = true;
		}

		/// <summary>
		/// These four helpers always toggle a label and its list together.
		/// </summary>
		void ShowDpArchive(bool bShow) {
			lblArchive.Visible = bShow;
			dpArchive.Visible = bShow;
		}
		void ShowDpProfile(bool bShow) {
			lblProfile.Visible = bShow;
			dpProfile.Visible = bShow;
		}
		void ShowDpSkins(bool bShow) {
			lblSkins.Visible = bShow;
			dpSkins.Visible = bShow;
		}
		void ShowDpLookup(bool bShow) {
			lblLookup.Visible = bShow;
			dpLookup.Visible = bShow;
		}

		/// <summary>
		/// Sets up both grids for the tab named in the session. When bPostBack is false, it also
		/// loads the grids' data from the session tables.
		/// </summary>
		void ShowControls(bool bPostBack) {
			lblHelp.Text = "";

			CCDynamicGrid1.CSSFile = "Data/DocumentRouter.css";
			CCDynamicGrid1.SetTableSettings(MapPath("~/Data/TableFormats.xml"));

			CCDynamicGrid1.AddEmptyElementToCombo = false;

			// Hide default message 'Last save succesful'
			CCDynamicGrid1.ShowMessage = false;


			CCDynamicGrid2.CSSFile = "Data/DocumentRouter.css";
			CCDynamicGrid2.SetTableSettings(MapPath("~/Data/TableFormats.xml"));

			CCDynamicGrid2.AddEmptyElementToCombo = false;

			// Hide default message 'Last save succesful'
			CCDynamicGrid2.ShowMessage = false;


			// An empty session value, as on a first visit, falls back to the Settings tab.
			String sTableName = BusinessLogicLibrary.BLSA_SessionManager.GetString(this, "Settings");
			String sTitle = sTableName;
			if (sTableName == "") {
				sTableName = "Settings";
				sTitle = sTableName;
			}

			String sFilter = "";

			// Hide all
			HideControls();

			// For most tabs the session value is also the table name. Skins is mapped to another
			// table, and an unknown value marks no tab button and is used as the table name as it
			// stands.
			switch(sTableName) {
				case "Settings" :
					btnGeneral.CssClass = "TabButtonActive";
					sTitle = "Instellingen";
					break;
				case "SendTo" :
					btnMail.CssClass = "TabButtonActive";
					sTitle = "E-mail groepen";
					break;
				case "Archive" :
					btnArchive.CssClass = "TabButtonActive";
					CCDynamicGrid1.AddEmptyElementToCombo = true;

					// Show extra controls for Archive panel
					btnAddDatabases.Visible = true;
					btnReloadAlchemy.Visible = true;
					btnShowLicenses.Visible = true;
					btnPurgeProfiles.Visible = true;

					sTitle = "Archieven";
					break;
				case "Report" :
					btnTabReport.CssClass = "TabButtonActive";
					sTitle = "Overzichten";
					break;
				// Profiles are filtered on the selected archive's base name. With no archives, the
				// filter "auDBFile = ''" only matches rows with an empty file name.
				case "Profile" : {
						ShowDpArchive(true);
						btnTabProfile.CssClass = "TabButtonActive";
						if (dpArchive.Items.Count > 0) {
							sFilter = String.Format("auDBFile = '{0}'", dpArchive.SelectedItem.Text);
						} else {
							sFilter = "auDBFile = ''";
						}
						sTitle = "Profielen";
						CCDynamicGrid2.Visible = true;
					}
					break;
				case "ProfileField" : {
						ShowDpArchive(true);
						ShowDpProfile(true);
						btnField.CssClass = "TabButtonActive";
						// build profile filter
						if (dpArchive.Items.Count > 0) {
							sFilter = String.Format("auDBFile = '{0}'", dpArchive.SelectedItem.Text);
						} else {
							sFilter = "auDBFile = ''";
						}
						// The filter narrows to the selected profile only when both lists have
						// items. Otherwise adding is switched off, so no field row can be created
						// without a profile.
						if (dpProfile.Items.Count > 0
							&& dpArchive.Items.Count > 0) {
							sFilter = String.Format("auDBFile = '{0}' and Profile = '{1}'", dpArchive.SelectedItem.Text, dpProfile.SelectedValue);
						} else {
							CCDynamicGrid1.AllowNew = false;
						}
						sTitle = "Profielvelden"; 

						lblAlachemyFields.Visible = true;
						dpAlchemyFields.Visible = true;
						btnAddAlchemyField.Visible = true;
						btnInitDB.Visible = true;
					}
					break;
				case "Authorization" :
					btnAdmin.CssClass = "TabButtonActive";
					sTitle = "Beheerders";
					break;
				case "Skins" :
					ShowDpSkins(true);
					// BuildDpSkins returns at once when the list already has items, so calling it
					// on every request costs nothing after the first fill.
					BuildDpSkins();
					btnSkins.CssClass = "TabButtonActive";
					CCDynamicGrid1.Visible = false;
					// Changed this table name because of private table with no roles
					sTableName = "Settings";
					sTitle = "Skins";
					break;
				case "Roles" :
					btnRoles.CssClass = "TabButtonActive";
					sTableName = "Roles";
					sTitle = "Rollen";
					break;
				case "Lookups" :
					btnLookup.CssClass = "TabButtonActive";
					sTableName = "Lookups";
					sTitle = "Lookup definities";
					break;
				case "LookupValues" :
					ShowDpLookup(true);
					btnLookupValues.CssClass = "TabButtonActive";
					sTableName = "LookupValues";
					sTitle = "Lookup waarden";
					// LookupID is compared as a number, without quotes. The -1 fallback, together
					// with AllowNew off, shows no rows and blocks new ones when no lookups exist.
					if (dpLookup.Items.Count > 0) {
						sFilter = String.Format("LookupID = {0}", dpLookup.SelectedItem.Value);
					} else {
						CCDynamicGrid1.AllowNew = false;
						sFilter = "LookupID = -1";
					}
					break;
			}

			// Uses the table name after the remaps, so the Skins tab reads the help stored under
			// "Settings".
			lblHelp.Text = GetHelp(sTableName);
			// Data is only rebound outside postbacks. btnRefresh_Click passes false to force a
			// reload from the session tables.
			if (!bPostBack) {
                DataTable dataTable = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, sTableName);
				CCDynamicGrid1.Data = dataTable;

				CCDynamicGrid1.TableName = dataTable.TableName;


                // CCDynamicGrid2.Visible was reset by HideControls and set again only in the
                // Profile case, so ProfileOrder is loaded and synced only on that tab.
                if (CCDynamicGrid2.Visible) {
                    DataTable dataTable2 = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "ProfileOrder");
					CCDynamicGrid2.Data = dataTable2;

					CCDynamicGrid2.TableName = dataTable2.TableName;

                    CheckProfileSettings();
				}
			}

			// Set title
			CCDynamicGrid1.Title = sTitle;

			// Required for populating the combo boxes
			if ((sTableName == "ProfileField")
				|| (sTableName == "Lookups")
				|| (sTableName == "LookupValues")) {
				// These three tabs take their combo-box values from the lookup definitions, and
				// all other tabs from the settings data set.
				CCDynamicGrid1.DataSetLookup = BusinessLogicLibrary.LookupManager.GetLookupLookups(this);
			} else {
				CCDynamicGrid1.DataSetLookup = BusinessLogicLibrary.BLSA_SessionManager.GetSettings(this);
			}

			// Set the filter used
			CCDynamicGrid1.StaticFilter = sFilter;

			// Set default parameters
			CCDynamicGrid1.VisibleRows = 50;
			CCDynamicGrid1.Width = new Unit("100%");
			CCDynamicGrid1.AllowOpen = false;


            // Build the control
			if (CCDynamicGrid2.Visible) {
				CCDynamicGrid2.Title = "Profielveld volgorde";
				CCDynamicGrid2.DataSetLookup = BusinessLogicLibrary.LookupManager.GetLookupLookups(this);
				CCDynamicGrid2.AddEmptyElementToCombo = true;

				// Set the filter used
				CCDynamicGrid2.StaticFilter = sFilter;

				// Set default parameters
				CCDynamicGrid2.VisibleRows = 50;
				CCDynamicGrid2.Width = new Unit("100%");
				CCDynamicGrid2.AllowOpen = false;
				CCDynamicGrid2.AllowNew = false;
			}
		}

		/// <summary>
		/// Reads the help text for a table from section "Settings" of Help.xml. A missing key is
		/// written back as empty text, so the file gains an entry for each table that is visited.
		/// Any exception returns "".
		/// </summary>
		private String GetHelp(String sTitle) {
			try {
				String sHelp = "";
				XMLSettings xs = new XMLSettings(MapPath("~/Data/Help.xml"));
				sHelp = xs.ReadValue("Settings", sTitle, null);
				if (sHelp == null) {
					// No help is available yet
					sHelp = "";
					xs.WriteValue("Settings", sTitle, sHelp);
				}
				return sHelp;
			} catch {
				return "";
			}
		}
		/// <summary>
		/// Brings ProfileOrder in line with the live field list of every archive in dpArchive. Rows
		/// for fields that no longer exist are removed, and rows are added for new fields. An
		/// archive whose GetFieldNames call fails is left untouched.
		/// </summary>
		private void CheckProfileSettings() {
			try {
				DataTable dtProfileFields = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "ProfileOrder");
				DataTable dtAlchemyFields =  null;
				Alchemy.AlchemyClient alchclient = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this.Page);
				bool bChanged = false;
				// Control all available archives for settings
				foreach (ListItem liArchive in dpArchive.Items) {
					if (alchclient.GetFieldNames(liArchive.Value, ref dtAlchemyFields)) {
						// Select returns an array, so rows can be removed from dtProfileFields
						// inside the loop below.
						DataRow[] drProfileFields = dtProfileFields.Select("auDBFile = '" + liArchive.Text + "'");
						// Delete non-existing fields
						foreach (DataRow drProfileField in drProfileFields) {
							DataRow[] drAlchemyFields = dtAlchemyFields.Select("FieldName = '" + drProfileField["FieldName"].ToString() + "'");
							if (drAlchemyFields.Length == 0) {
								// Field doesnt exist anymore, delete
								dtProfileFields.Rows.Remove(drProfileField);
								bChanged = true;
							} else {
								// Field exists, delete current row, but keep setting
								dtAlchemyFields.Rows.Remove(drAlchemyFields[0]);
							}
						}
						// Add missing fields
						foreach (DataRow drAlchemyField in dtAlchemyFields.Rows) {
							bool bAdd = true;
							String sValue = drAlchemyField["FieldType"].ToString();
							// Only full-text fields are skipped here. Filed fields, which
							// BuilddpFields hides, do get a ProfileOrder row.
							switch(sValue) {
								case "auFieldFullText" :
									bAdd = false;
									break;
							}
							if (bAdd) {
								DataRow drProfileField = dtProfileFields.NewRow();
								drProfileField["auDBFile"] = liArchive.Text.ToString();
								drProfileField["FieldName"] = drAlchemyField["FieldName"].ToString();
								dtProfileFields.Rows.Add(drProfileField);
								bChanged = true;
							}
						}
					}
				}
				if (bChanged) {
					// StoreData writes the data set behind CCDynamicGrid1, which ShowControls has
					// just bound.
					StoreData();
				}
			} catch (Exception e) {
				SetError("Error configuring Profile order: " + e.Message);
			}
		}
  
    	/// <summary>
    	/// Saves the tab in the session and redirects, so the next request is not a postback and
    	/// ShowControls reloads all data. The sender is not used.
    	/// </summary>
    	private void ChangeTab(Object sender, String sValue) {

			BusinessLogicLibrary.BLSA_SessionManager.SetString(this, "Settings", sValue);
            Response.Redirect("Settings.aspx");
		}
        protected void btnGeneral_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Settings");
        }
        protected void btnMail_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "SendTo");
        }
        protected void btnArchive_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Archive");
        }
        protected void btnTabProfile_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Profile");
        }
        protected void btnField_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "ProfileField");
        }
        protected void btnTabReport_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Report");
        }
        protected void btnSkins_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Skins");
        }
        protected void btnAdmin_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Authorization");
        }
        protected void btnRoles_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Roles");
        }
        protected void btnLookups_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "Lookups");
        }

        protected void btnLookupValues_Click(object sender, System.EventArgs e) {
			ChangeTab(sender, "LookupValues");
        }
		private void CCDynamicGrid1_Unload(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Commits pending changes on the grid tables and their data set, then overwrites the
		/// settings file with schema. A failure is shown both in the grid and in the page error.
		/// </summary>
		void StoreData() {
			try {
				DataTable dataTable = CCDynamicGrid1.Data;
				dataTable.AcceptChanges();
                if (CCDynamicGrid2.Visible) {
                    CCDynamicGrid2.Data.AcceptChanges();
				}
				DataSet dataSet = dataTable.DataSet;
				dataSet.AcceptChanges();
				dataSet.WriteXml(sSettingsFile, System.Data.XmlWriteMode.WriteSchema);
				// Like RefreshXML's own write, this one causes no reload: the session keeps the
				// copy that the grids edit.
				Session["auXmlChanged"] = DateTime.Now;
			} catch(Exception err) {
				CCDynamicGrid1.SetError(err.Message);
				SetError("Error writing settings: " + err.Message);
			}
		}
		/// <summary>
		/// Works like StoreData, but for the lookup file. It does not touch CCDynamicGrid2 and sets
		/// no session timestamp.
		/// </summary>
		void StoreLookupData() {
			try {
				DataTable dataTable = CCDynamicGrid1.Data;
				dataTable.AcceptChanges();
				DataSet dataSet = dataTable.DataSet;
				dataSet.AcceptChanges();
				dataSet.WriteXml(sLookupFile, System.Data.XmlWriteMode.WriteSchema);
			} catch(Exception err) {
				CCDynamicGrid1.SetError(err.Message);
				SetError("Error writing lookups: " + err.Message);
			}
		}

        protected void CCDynamicGrid1_ClickSaveEdit(object sender, System.EventArgs e) {
			String sTableName = CCDynamicGrid1.TableName;
			switch (sTableName) {
                case "Profile" : {
						// The old value is read from the grid data before OnClickSaveEdit applies
						// the edit, so a rename can be carried over to dependent rows.
						DataRow rowEdited = CCDynamicGrid1.GetEditRow();
						String sNewProfile = rowEdited["ProfileName"].ToString();
						String sId = rowEdited["ID"].ToString();
						DataRow[] drRowsBefore = CCDynamicGrid1.Data.Select("ID = " + sId);
						String sOldProfile = sNewProfile;
						if (drRowsBefore != null && drRowsBefore.Length > 0) {
							sOldProfile = drRowsBefore[0]["ProfileName"].ToString();
						}
						// standard event handler
						CCDynamicGrid1.OnClickSaveEdit(null,e);

						// Added profile update for profilefields
						if (sOldProfile != sNewProfile) {
							String sFilter = "Profile = '" + 
								sOldProfile +
								"' AND auDBFile = '" + 
								dpArchive.SelectedItem.Text +
								"'";
							DataRow[] drProfileFields = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "ProfileField").Select(sFilter);
							foreach (DataRow row in drProfileFields) {
								row["Profile"] = sNewProfile;
							}
						}
					}
					break;
                case "Archive" : {
						DataRow rowEdited = CCDynamicGrid1.GetEditRow();
						String sNewDBPath = rowEdited["auDBPath"].ToString();
						String sId = rowEdited["ID"].ToString();
						DataRow[] drRowsBefore = CCDynamicGrid1.Data.Select("ID = " + sId);
						String sOldDBPath = sNewDBPath;
						if (drRowsBefore != null && drRowsBefore.Length > 0) {
							sOldDBPath = drRowsBefore[0]["auDBPath"].ToString();
						}
						// standard event handler
						CCDynamicGrid1.OnClickSaveEdit(null,e);

						// Added profile update for profilefields
						if (sOldDBPath != sNewDBPath) {
							String sFilter = "auDBPath = '" + 
								sOldDBPath +
								"'";
							DataRow[] drReports = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "Report").Select(sFilter);
							foreach (DataRow row in drReports) {
								row["auDBPath"] = sNewDBPath;
							}
						}
					}
					break;
				// Lookup tables belong to the other file, so they are written with
				// StoreLookupData, and the return skips StoreData.
				case "Lookups" :
				case "LookupValues" :
					CCDynamicGrid1.OnClickSaveEdit(null,e);
					StoreLookupData();
					return;
				default :
					CCDynamicGrid1.OnClickSaveEdit(null,e);
					break;
			}
			StoreData();
		}

		protected void CCDynamicGrid1_ClickSaveNew(object sender, System.EventArgs e) {
			String sTableName = CCDynamicGrid1.TableName;
			switch (sTableName) {
                case "ProfileField" : {
						CCDynamicGrid1.OnClickSaveNew(null,e);
						// New rows are found by their empty auDBFile after the standard save. Any
						// older row that also lacks an archive gets stamped with the current
						// archive and profile too.
						DataRow[] rowsNewProfileField = CCDynamicGrid1.Data.Select("(auDBFile is null) or (auDBFile = '')");
						for (int i=0; i<rowsNewProfileField.Length; i++) {
							DataRow row = rowsNewProfileField[i];
							row["auDBFile"] = dpArchive.SelectedItem.Text;
							row["Profile"] = dpProfile.SelectedValue;
						}
					}
					break;
                case "Profile" : {
						CCDynamicGrid1.OnClickSaveNew(null,e);
						DataRow[] rowsNewProfile = CCDynamicGrid1.Data.Select("(auDBFile is null) or (auDBFile = '')");
						for (int i=0; i<rowsNewProfile.Length; i++) {
							DataRow row = rowsNewProfile[i];
							row["auDBFile"] = dpArchive.SelectedItem.Text;
						}
					}
					break;
				case "Lookups" :
					CCDynamicGrid1.OnClickSaveNew(null,e);
					StoreLookupData();
					return;
				case "LookupValues" :
					// DefaultValues is set before the save, so the new row gets the LookupID of
					// the lookup selected in dpLookup.
					CCDynamicGrid1.DefaultValues = "LookupID=" + dpLookup.SelectedItem.Value.ToString();
					CCDynamicGrid1.OnClickSaveNew(null,e);
					StoreLookupData();
					return;
                default :
					CCDynamicGrid1.OnClickSaveNew(null,e);
					break;
			}
			StoreData();
		}
		protected void CCDynamicGrid1_ClickNew(object sender, System.EventArgs e) {
			CCDynamicGrid1.OnClickNew(null,e);
		}
		protected void CCDynamicGrid1_ClickEdit(object sender, System.EventArgs e) {
			CCDynamicGrid1.OnClickEdit(null,e);
		}
		protected void CCDynamicGrid1_ClickDelete(object sender, System.EventArgs e) {
			// Deletes through the grid first, then writes whichever file holds the current table.
			CCDynamicGrid1.OnClickDelete(null,e);
			String sTableName = CCDynamicGrid1.TableName;
			switch (sTableName) {
				case "Lookups" :
				case "LookupValues" :
					StoreLookupData();
					return;
                default :
					break;
			}
			StoreData();
		}

        protected void dpProfile_SelectedIndexChanged(object sender, System.EventArgs e) {
        }

        protected void dpLookup_SelectedIndexChanged(object sender, System.EventArgs e) {
        }

		/// <summary>
		/// On the Skins tab, refresh applies the selected stylesheet. On every other tab, it
		/// reloads the grids from the session tables.
		/// </summary>
		private void btnRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
			if (BusinessLogicLibrary.BLSA_SessionManager.GetString(this, "Settings") == "Skins") {
				ChangeStyleSheet();
			} else {
				ShowControls(false);
			}
		}

		/// <summary>
		/// Lists the profile names of the selected archive. When the list is visible and not empty,
		/// the grid filter is narrowed to the first, selected profile. A failed read is reported,
		/// and the archive-only filter is kept.
		/// </summary>
		private void BuildDpProfile() {
			dpProfile.Items.Clear();

			if (dpArchive.Items.Count == 0) {
				return;
			}

			String sProfileFilter = String.Format("auDBFile = '{0}'", dpArchive.SelectedItem.Text);
			try {
				DataRow[] dataRows = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "Profile").Select(sProfileFilter);
				foreach (DataRow dataRow in dataRows) {
					dpProfile.Items.Add(dataRow["ProfileName"].ToString());
				}
			} catch (Exception e) {
				SetError("Error reading profiles: " + e.Message);
			}
			if (dpProfile.Visible && (dpProfile.Items.Count > 0)) {
				sProfileFilter = String.Format("auDBFile = '{0}' and Profile = '{1}'", dpArchive.SelectedItem.Text, dpProfile.SelectedValue);
			}
			CCDynamicGrid1.StaticFilter = sProfileFilter;

		}

		/// <summary>
		/// Fills the list once with the *.css files under ~/Skins. The text is the file name and
		/// the value the full path, which ChangeStyleSheet copies from.
		/// </summary>
		void BuildDpSkins() {
			// If already filled, do nothing
			if (dpSkins.Items.Count > 0) {
				return;
			}

			// Get the skindirectory path
			string sSkinDir = Server.MapPath("~/Skins");

			// Check if the skindir excists
			if (!Directory.Exists(sSkinDir)) {
				// If not, do nothing
				return;
			}

			// Get all stylesheet files
			string[] saFileNames = Directory.GetFiles(sSkinDir, "*.css");

			// Build list
			foreach (string sFileName in saFileNames) {
				FileInfo fiCurrent = new FileInfo(sFileName);
				dpSkins.Items.Add(new ListItem(fiCurrent.Name, sFileName));
			}
		}

		/// <summary>
		/// Replaces Data/DocumentRouter.css with the selected skin. The current file is copied to a
		/// .bak file first, so a failed copy of the skin still leaves the backup.
		/// </summary>
		void ChangeStyleSheet() {
			try {
				// Retrieve selected file from skindropdownbox
				String file = dpSkins.SelectedValue;

				// Check if selection isn't empty
				if (file == "") {
					return;
				}

				// Get the paths
				String curfile = MapPath("~/Data/DocumentRouter.css");
				String backup = MapPath("~/Data/DocumentRouter.css") + ".bak";

				// Make a backup copy and delete the current stylesheet
				File.Copy(curfile, backup, true);
				File.Delete(curfile);

				// Copy the selected file to the Data directory
				File.Copy(file, curfile, true);
			} catch (Exception e) {
				String sError = "Geen permissie om stylesheet aan te passen:" + e.Message;
				SetError(sError);
			}
		}

		/// <summary>
		/// Runs after Page_Load, where ShowControls used the old profile list. Rebuilding the
		/// profiles resets the grid filter, and then the field list is rebuilt for the new archive.
		/// </summary>
		protected void dpArchive_SelectedIndexChanged(object sender, System.EventArgs e) {
			BuildDpProfile();
			BuilddpFields();
		}

		protected void dpSkins_SelectedIndexChanged(object sender, System.EventArgs e) {

		}

		private void btnDocRouter_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
			Response.Redirect("Default.aspx", true);
		}
		/// <summary>
		/// Set by btnShowLicenses_Click and btnInitDB_Click. Render shows it as an alert after the
		/// page markup.
		/// </summary>
		protected string m_sWarning = "";
		/// <summary>
		/// Alerts are written after the page markup. Carriage returns are stripped from the text
		/// first, and only errors go to the event log, not warnings.
		/// </summary>
		protected override void Render(HtmlTextWriter output) {
			base.Render(output);


			if (lblError.Visible) {
				TopMenu.JavaScripts js = new TopMenu.JavaScripts();

				String sError = lblError.Text.Replace("\r", "");
				output.Write(js.alert("Error", sError));
				EventViewer.EventLogger.LogEvent(lblError.Text, System.Diagnostics.EventLogEntryType.Error);
			}

			if (m_sWarning != "") {
				TopMenu.JavaScripts js = new TopMenu.JavaScripts();

				String sWarning = m_sWarning.Replace("\r", "");
				output.Write(js.alert("Error", sWarning));
			}
		}

		/// <summary>
		/// The script goes to the logout URL registered in Page_Load and closes the top window. It
		/// is not registered when the user agent contains "Windows CE".
		/// </summary>
		private void btnLogOut_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
			String sScript = "<script language=JavaScript>\n" +
				"	self.location.href = sAlchemyLogout;\n" +
				 " win=top;win.opener=top;win.close();" + 
				"</script>";

			// PM cannot access clientscript, so exception
			String sUserAgent = Request.ServerVariables["HTTP_USER_AGENT"];
			if (sUserAgent.IndexOf("Windows CE", 0) == -1) {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "SubmitCloseWindow", sScript);
			}
		}

		/// <summary>
		/// Adds archive rows for databases not yet listed. The list comes from the archive server
		/// and falls back to the client's current databases. Each path is converted with
		/// PathToAlchemyPath and compared case-insensitively with the existing auDBPath values.
		/// </summary>
		protected void btnAddDatabases_Click(object sender, System.EventArgs e) {
			try {
				DataTable dtUnfilteredView = CCDynamicGrid1.Data;

				// Added button above archive panel, but should be based on datatable
				// Different code for the Archive panel
				if (dtUnfilteredView.TableName != "Archive") {
					return;
				}

				// First try to retrieve Alchemy path from Alchemy server (it may have changed after
				//  the last usage of DocumentRouter; the paths are not always the same as are available
				//  on the current PC
				AlchemyServer server = new AlchemyServer();
				String[] sArchivePaths = new String[0];
				bool bRetrievedFromServer = false;
				if (server.Connect(BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this.Page, "AlchemyServer"))) {
					if (server.GetDatabasePaths(ref sArchivePaths)) {
						// Counts as success only if at least one path comes back. Otherwise the
						// client list is used.
						if ((sArchivePaths != null) && (sArchivePaths.Length > 0)) {
							bRetrievedFromServer = true;
						}
					}
				}
				AlchemyClient li = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this.Page);
				if (!bRetrievedFromServer) {
					// Not succesful, use the old-fashioned way
					sArchivePaths = new String[0];
					li.GetCurrentDatabases(ref sArchivePaths);
				}
				server = null;

				// Save new additions
				String[] dbs = new String[sArchivePaths.Length];
				int added = 0;
				int maxnr = 0;
				foreach (String s in sArchivePaths) {

					String db = s;
					li.PathToAlchemyPath(ref db);

					// Check if path is already in the settings file
					bool duplicate = false;
					foreach (DataRow dr in dtUnfilteredView.Rows) {
						String alchemyarchive = dr["auDBPath"].ToString();

						// Also save maximum id number
						if (int.Parse(dr["id"].ToString()) > maxnr) {
							maxnr = int.Parse(dr["id"].ToString());
						}

						// Compare
						if (db.ToLower() == alchemyarchive.ToLower()) {
							duplicate = true;
							break;
						}
					}
					if (!duplicate) {
						dbs[added] = db;
						added++;
					}
				}

				// Write changes to settings file
				bool changed = false;
				// New rows are numbered on from the highest id seen. For example, with ids 3 and 7
				// and two new paths matching none, the new rows get 8 and 9.
				foreach (String s in dbs) {
					if (s != null) {
						DataRow newRow = dtUnfilteredView.NewRow();
						newRow["auDBPath"] = s;
						maxnr++;
						newRow["id"] = maxnr;
						dtUnfilteredView.Rows.Add(newRow);
						changed = true;
					}
				}

				if (changed) {
					dtUnfilteredView.AcceptChanges();
					StoreData();
				}
			} catch(Exception err) {
				SetError("Error adding databases: " + err.Message);
			}
		}

		protected void btnReloadAlchemy_Click(object sender, System.EventArgs e) {
			// Removes the shared "ALCHEMY" entry from application state and asks the garbage
			// collector to run. Nothing happens when the entry is missing.
			if (this.Page.Application["ALCHEMY"] != null) {
				// Retrieve Driver
				Alchemy.AlchemyClient li = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this.Page);

				this.Page.Application.Remove("ALCHEMY");
				GC.Collect();
			}
		}

		/// <summary>
		/// Works only on the Archive table. The server's license text is shown through m_sWarning,
		/// and a failed connection or count shows the server's error instead.
		/// </summary>
		protected void btnShowLicenses_Click(object sender, System.EventArgs e) {
			DataTable dtUnfilteredView = CCDynamicGrid1.Data;

			// Added button above archive panel, but should be based on datatable
			// Different code for the Archive panel
			if (dtUnfilteredView.TableName != "Archive") {
				return;
			}

			AlchemyServer server = new AlchemyServer();
			if (server.Connect(BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this.Page, "AlchemyServer"))) {
				String sLicensesUsed = "";
				if (server.GetLicenseCounts(ref sLicensesUsed)) {
					m_sWarning = sLicensesUsed;
					return;
				} else {
					SetError(server.GetError());
				}
			} else {
				SetError(server.GetError());
			}
		}

		/// <summary>
		/// Removes profile data for archives that are no longer in the Archive table. Fields of
		/// unknown archives go first, then profiles of unknown archives, then fields whose profile
		/// is gone. The settings file is written after the first and the last step.
		/// </summary>
		protected void btnPurgeProfiles_Click(object sender, System.EventArgs e) {
			DataTable dtUnfilteredView = CCDynamicGrid1.Data;

			// Added button above archive panel, but should be based on datatable
			// Different code for the Archive panel
			if (dtUnfilteredView.TableName != "Archive") {
				return;
			}

			try {
				// First get all database names from source
				DataTable tArchives = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "Archive");
				// Sized to the row count. Base names that come out empty, as with a path ending in
				// a separator, are not added, so trailing slots stay null.
				String[] sValidDatabases = new String[tArchives.Rows.Count];
				int iArrayIndex = 0;
				foreach (DataRow drArchive in tArchives.Rows) {
					String sPath = drArchive["auDBPath"].ToString();
					// Get the linux & win basename
					String sBaseName = sPath.Substring(sPath.LastIndexOf("\\")+1);
					if (sBaseName.Length == sPath.Length) {
						// might have been a unix var...
						sBaseName = sPath.Substring(sPath.LastIndexOf("/")+1);
					}
					if (sBaseName != "") {
						sValidDatabases[iArrayIndex] = sBaseName;
						iArrayIndex++;
					}
				}

				// Now remove duplicates and empty entries from the list
				for (int i=0; i<sValidDatabases.Length; i++) {
					if (sValidDatabases[i] != null) {
						if (sValidDatabases[i].Trim() == "") {
							sValidDatabases[i] = null;
						} else {
							for (int j=i+1; j<sValidDatabases.Length; j++) {
								if ((sValidDatabases[j] != null)
									&& (sValidDatabases[j].Trim().ToLower() == sValidDatabases[i].Trim().ToLower())) {
									sValidDatabases[j] = null;
								}
							}
						}
					}
				}

				// Now loop through our local set of profiles and fields
				//		and purge all rows without a corresponding arvchive path
				//		If a profile is purged as well, also purge it's fields...
				DataTable tProfileFields = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "ProfileField");
				DataSet auSettings = BusinessLogicLibrary.BLSA_SessionManager.GetSettings(this);
				// Select() gives an array, so deleting rows inside the loop is allowed. Delete
				// followed by AcceptChanges removes them from the table.
				foreach (DataRow drProfileField in tProfileFields.Select()) {
					String sDatabase = drProfileField["auDBFile"].ToString();
					bool found = false;
					for (int i=0; i<sValidDatabases.Length; i++) {
						String sDatabaseLocal = sValidDatabases[i];
						if ((sDatabaseLocal != null) &&
							(sDatabaseLocal.Trim().ToLower() == sDatabase.Trim().ToLower())) {
							found = true;
							break;
						}
					}
					if (!found) {
						// No longer valid, purge!
						drProfileField.Delete();
					}
				}
				tProfileFields.AcceptChanges();
				auSettings.AcceptChanges();

				// Save
				auSettings.WriteXml(sSettingsFile, System.Data.XmlWriteMode.WriteSchema);
				Session["auXmlChanged"] = DateTime.Now;

				// Now the same for the profiles
				DataTable tProfiles = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "Profile");
				auSettings = BusinessLogicLibrary.BLSA_SessionManager.GetSettings(this);
				foreach (DataRow drProfile in tProfiles.Select()) {
					String sDatabase = drProfile["auDBFile"].ToString();
					bool found = false;
					for (int i=0; i<sValidDatabases.Length; i++) {
						String sDatabaseLocal = sValidDatabases[i];
						if ((sDatabaseLocal != null) &&
							(sDatabaseLocal.Trim().ToLower() == sDatabase.Trim().ToLower())) {
							found = true;
							break;
						}
					}
					if (!found) {
						// No longer valid, purge!
						drProfile.Delete();
					}
				}
				tProfiles.AcceptChanges();
				auSettings.AcceptChanges();

				// Now all valid fields should have a profile; check!
				tProfileFields = BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "ProfileField");
				foreach (DataRow drProfileField in tProfileFields.Select()) {
					// A field is kept only if a profile exists with the same archive base name and
					// ProfileName as its Profile value.
					String sFilter = "auDBFile = '" +
						drProfileField["auDBFile"].ToString() +
						"' and ProfileName = '" +
						drProfileField["Profile"].ToString() +
						"'";
					if (BusinessLogicLibrary.BLSA_SessionManager.GetTable(this, "Profile").Select(sFilter).Length == 0) {
						drProfileField.Delete();
					}
				}
				tProfileFields.AcceptChanges();
				auSettings.AcceptChanges();

				// Save
				auSettings.WriteXml(sSettingsFile, System.Data.XmlWriteMode.WriteSchema);
				Session["auXmlChanged"] = DateTime.Now;

			} catch (Exception err) {
				// Failures here are shown only in the grid, not in the page error label.
				CCDynamicGrid1.SetError(err.Message);
			}
		}

		/// <summary>
		/// Adds a ProfileField row for the selected field, profile and archive with empty defaults
		/// and saves it. It returns quietly when no field or archive is chosen, and reports an
		/// error when no profile exists.
		/// </summary>
		protected void btnAddAlchemyField_Click(object sender, System.EventArgs e) {

			try {
				DataTable dtUnfilteredView = CCDynamicGrid1.Data;

				// Already handled via button, but implemented in table, which is easier
				// Disable adding of new values for anything but the profile fields
				if (dtUnfilteredView.TableName != "ProfileField") {
					// Button should be disabled anyway...
					return;
				}

				String sFieldName = dpAlchemyFields.SelectedValue;
				// Check if field exist in either of both lists
				if (sFieldName == string.Empty) {
					// User should select a field to be added
					return;
				}
				if (dpProfile.SelectedValue == string.Empty) {
					// Give warning
					SetError("No Profile selected. Please create a profile for this database first");
					return;
				}
				if (dpArchive.SelectedItem.Text == string.Empty) {
					// User should select a database
					return;
				}

				// Retrieve highest primary key
				int prikey = 0;
				// IDs are sorted in descending order and the first is taken, so the new key is the
				// highest plus one. For example, IDs 4, 9 and 2 give 10, and an empty table gives
				// 1.
				DataRow[] dr = dtUnfilteredView.Select("ID = ID", "ID desc");
				if (dr != null && dr.Length > 0) {
					prikey = int.Parse(dr[0]["ID"].ToString());
				}
				prikey++;

				// Add Field with some default attributes
				DataRow newRow = dtUnfilteredView.NewRow();
				newRow["FieldName"] = sFieldName;
				newRow["Profile"] = dpProfile.SelectedValue;
				newRow["auDBFile"] = dpArchive.SelectedItem.Text;
				newRow["Mandatory"] = false;
				newRow["RegEx"] = "";
				newRow["RegExMessage"] = "";
				newRow["DefaultValue"] = "";
				newRow["Id"] = prikey;
				dtUnfilteredView.Rows.Add(newRow);
				
				dtUnfilteredView.AcceptChanges();
				StoreData();
			} catch (Exception err) {
				SetError(err.Message);
			}
		}
		/// <summary>
		/// Hides every tab-specific control. ShowControls calls this before its switch shows the
		/// ones the current tab needs.
		/// </summary>
		private void HideControls() {
			// Hide all controls
			ShowDpArchive(false);
			ShowDpProfile(false);
			ShowDpSkins(false);
			ShowDpLookup(false);
			btnAddDatabases.Visible = false;
			btnReloadAlchemy.Visible = false;
			btnShowLicenses.Visible = false;
			btnPurgeProfiles.Visible = false;
			lblAlachemyFields.Visible = false;
			dpAlchemyFields.Visible = false;
			btnAddAlchemyField.Visible = false;
			btnInitDB.Visible = false;
			CCDynamicGrid2.Visible = false;
		}

		/// <summary>
		/// Makes sure the three system fields named in the app settings exist in the selected
		/// archive, and are indexed with the first indexing method whose name contains
		/// "datagrabber". A blank setting is skipped. The first failure stops the method, and
		/// changes made before it remain in place.
		/// </summary>
		protected void btnInitDB_Click(object sender, System.EventArgs e) {
			String sDatabasePath = dpArchive.SelectedValue.ToString();
			AlchemyClient alchclient = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this.Page);
			DataTable tblFields = null;
			if (sDatabasePath == "") {
				SetError("No database selected");
				return;
			}
			if (!alchclient.GetFieldNames(sDatabasePath, ref tblFields)) {
				SetError("Error getting Fieldnames: " + alchclient.GetError());
				return;
			}

			//Now retrieve the supported indexing fields
			string[] indexingMethods = null;
			if (!alchclient.GetDatabaseIndexingMethods( sDatabasePath, ref indexingMethods)) {
				SetError("Error getting indexing fields: " + alchclient.GetError());
				return;
			}
			//Loop through the indexing fields and get the first DataGrabberFilter one
			string indexingMethod = "";
			// The match ignores case, and the first match wins. If none is found, nothing in the
			// archive is changed.
			foreach (string IndexingMethod in indexingMethods) {
				if(IndexingMethod.ToLower().IndexOf("datagrabber") != -1) {
					//this one is good, save it
					indexingMethod = IndexingMethod;
					break;
				}
			}
			if(indexingMethod == "") {
				SetError("Unable to find indexing method");
				return;
			}

			//Check for the presence of the first system field 
			string sendToField = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this.Page, "SendToField");
			if (sendToField.ToString().Trim() != "") {
				DataRow[] drrows = tblFields.Select("FieldName = '" + sendToField + "'");

				if(drrows.Length == 0) {
					//Field not there, set it
					if (!alchclient.AddDatabaseField(sDatabasePath, sendToField, AuDataTypeEnum.auDataText )) {
						SetError("Error adding field: " + alchclient.GetError());
						return;
					}
				}

				//Make sure its indexed
				if (!alchclient.SetDatabaseFieldIndexingMethod( sDatabasePath, sendToField, indexingMethod)) {
					SetError("Error setting indexing method: " + alchclient.GetError());
					return;
				}

			}

			//Check for the presence of the second system field 
			string sendDateField = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this.Page, "SendDateField");
			if (sendDateField.ToString().Trim() != "") {
				DataRow[] drrows = tblFields.Select("FieldName = '" + sendDateField + "'");

				if(drrows.Length == 0)
				{
					//Field not there, set it
					if (!alchclient.AddDatabaseField( sDatabasePath, sendDateField, AuDataTypeEnum.auDataDate )) {
						SetError("Error adding field: " + alchclient.GetError());
						return;
					}
				}

				//Make sure its indexed
				if (!alchclient.SetDatabaseFieldIndexingMethod( sDatabasePath, sendDateField, indexingMethod)) {
					SetError("Error setting indexing method: " + alchclient.GetError());
					return;
				}
			}

			string readDateField = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this.Page, "ReadDateField");
			if (readDateField.ToString().Trim() != "") {
				DataRow[] drrows = tblFields.Select("FieldName = '" + readDateField + "'");

				if(drrows.Length == 0) {
					//Field not there, set it
					if (!alchclient.AddDatabaseField( sDatabasePath, readDateField, AuDataTypeEnum.auDataDate )) {
						SetError("Error adding field: " + alchclient.GetError());
						return;
					}
				}
				//Make sure its indexed
				if (!alchclient.SetDatabaseFieldIndexingMethod( sDatabasePath, readDateField, indexingMethod)) {
					SetError("Error setting indexing method: " + alchclient.GetError());
					return;
				}
			}

			// All three names are listed even when a setting was blank and skipped, so a skipped
			// one shows as an empty entry.
			m_sWarning = "System fields added [" + sendToField + ", " + sendDateField + ", " + readDateField + "]";
		}

		protected void CCDynamicGrid2_ClickEdit(object sender, EventArgs e) {
			CCDynamicGrid2.OnClickEdit(null, e);
		}

		protected void CCDynamicGrid2_ClickSaveEdit(object sender, EventArgs e) {
			String sTableName = CCDynamicGrid2.TableName;
			switch (sTableName) {
				// A ProfileOrder row marked as checkbox may not also name a lookup, and its true
				// and false values must differ. On either fault, the method returns before the
				// standard save, so nothing is stored.
				case "ProfileOrder": {
						// Add extra check to avoid lookup and checkbox at the same time
						DataRow drNew = CCDynamicGrid2.GetEditRow();
						String sIsCheckbox = drNew["IsCheckBox"].ToString();
						if (sIsCheckbox.ToLower() == "true") {
							String sLookup = drNew["Lookup"].ToString();
							String sCheckBoxTrue = drNew["CheckBoxTrue"].ToString();
							String sCheckBoxFalse = drNew["CheckBoxFalse"].ToString();
							if (!String.IsNullOrEmpty(sLookup)) {
								SetError("Selecteer of Lookup of CheckBox aub.");
								return;
							}
							if (sCheckBoxTrue == sCheckBoxFalse) {
								SetError("CheckBox True en CheckBox False mogen niet gelijk zijn.");
								return;
							}
						}
					}
					break;
				default:
					break;
			}
			CCDynamicGrid2.OnClickSaveEdit(null, e);
			StoreData();
		}

		protected void CCDynamicGrid2_ClickDelete(object sender, EventArgs e) {
			// Deletes the row through the grid, then writes the settings file.
			CCDynamicGrid2.OnClickDelete(null, e);
			StoreData();
		}
    }
}

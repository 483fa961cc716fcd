/*
 * Builds a diagnostics page on every request: a two-column table listing the session user and
 * their own, group and combined authorisations, the web databases, the Alchemy client and server
 * state with roles, the application session count, process and runtime details, environment
 * variables and license status. Page_Load appends each row through AddLine and adds the table to
 * PlaceHolder1 only at the end. An exception escaping the outer try therefore leaves the page
 * showing only the error label. Several sections have their own try blocks, so one failing source
 * adds an error row while the rest still render. The logout button's script reads the
 * sAlchemyLogout variable that Page_Load registers.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections;
using System.IO;
using System.Xml.XPath;
using System.ComponentModel;


using BusinessLogicLibrary;
using AuServerApi;
using System.Threading;
using System.Security.Principal;

namespace DocumentRouter
{
	public class Info : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm			Form1;
		protected System.Web.UI.HtmlControls.HtmlTable			tblSettings;
		protected System.Web.UI.WebControls.Image				Image1;
		protected System.Web.UI.WebControls.Label				lblHeader;
		protected System.Web.UI.WebControls.Label				lblError;
		protected System.Web.UI.WebControls.ImageButton			btnRefresh;
		protected System.Web.UI.WebControls.ImageButton			btnDocRouter;
		protected System.Web.UI.WebControls.ImageButton			btnLogOut;
		protected System.Web.UI.WebControls.Image				waitImg;
		protected System.Web.UI.WebControls.PlaceHolder			PlaceHolder1;

		/// <summary>
		/// There is no IsPostBack check, so the whole table is rebuilt on every load, including
		/// after any button postback.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Cleared first because label text and visibility set on an earlier request can
				// persist through view state.
				lblError.Visible = false;
				lblError.Text = "";
	
				// Show the wait image on submit
				ClientScript.RegisterOnSubmitStatement(this.GetType(), "mysubmit", "ShowWait();");
	
				// LogOut.aspx is appended directly, so the setting must end with a slash; for
				// example, '/web/' gives '/web/LogOut.aspx'.
				string sLogoutUrl = BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
				sLogoutUrl += "LogOut.aspx";
				// Exposes the URL as the script variable sAlchemyLogout, which the logout script
				// uses. The value sits between single quotes as is, so it must not contain a
				// quote.
				ClientScript.RegisterClientScriptBlock(this.GetType(), "ClientScript","<script language=\"javascript\"><!--\nvar sAlchemyLogout = '" + sLogoutUrl + "';\n//-->\n</script>");
	
				// The lookups below overwrite these flags through ref, and the same variables are
				// reused for the personal, group and combined sections.
				bool bGroup, bAdmin, bAdd, bMove, bSendTo, bReport, bSearch, bProfile, bHelp, bActionReport;

				System.Web.UI.WebControls.Table outputTable = new System.Web.UI.WebControls.Table();
				outputTable.CssClass			= "PaneContent";
				outputTable.Font.Size			= System.Web.UI.WebControls.FontUnit.XXSmall;
				outputTable.Attributes.Add("cellSpacing", "0");
				outputTable.Attributes.Add("align", "center");
				// Align TOP
				outputTable.Style.Add("vertical-align", "top");
				outputTable.Width = new Unit("100%");

				// Values from the session and other sources are HTML-encoded because AddLine
				// writes its strings as raw markup. Fixed labels pass through unencoded, so they
				// may contain markup such as &nbsp;.
				AddLine(ref outputTable, "User", Server.HtmlEncode(BLSA_SessionManager.GetUsername(Page)));
				if (User.Identity.IsAuthenticated)
					AddLine(ref outputTable, "User Authenticated", "Yes");
				else
					AddLine(ref outputTable, "User Authenticated", "No");
				AddLine(ref outputTable, "User email", Server.HtmlEncode(BLSA_SessionManager.GetUserEmail(Page)));
				AddLine(ref outputTable, "User Fullname", Server.HtmlEncode(BLSA_SessionManager.GetUserFullName(Page)));
				if (BLSA_SessionManager.HasAdminPermissions(this, BLSA_SessionManager.GetUsername(Page)))
					AddLine(ref outputTable, "Admin permissions", "True");
				else
					AddLine(ref outputTable, "Admin permissions", "False");

				// Cleared so that each flag starts false before the first lookup.
				bGroup = false;
				bAdmin = false;
				bAdd = false;
				bMove = false;
				bSendTo = false;
				bReport = false;
				bSearch = false;
				bProfile = false;
				bHelp = false;
				bActionReport = false;
				AddLine(ref outputTable, "", "");
				// Header row giving the order in which permission names are appended in the rows
				// below.
				AddLine(ref outputTable, "", "Group|User, Admin, Add, Move, SendTo, Report, Search, Profile, Help, ActionReport");
				string perms = "";
				// On success, builds a comma list starting with Group or User; for example, bGroup
				// false with bAdd and bSearch true gives 'User, Add, Search'.
				if (BLSA_SessionManager.GetAuthoristations(this, BLSA_SessionManager.GetUsername(Page), ref bGroup, ref bAdmin
					, ref bAdd, ref bMove, ref bSendTo, ref bReport, ref bSearch, ref bProfile, ref bHelp, ref bActionReport))
				{
					perms = (bGroup) ? "Group" : "User";
					if (bAdmin)
						perms += ", Admin";
					if (bAdd)
						perms += ", Add";
					if (bMove)
						perms += ", Move";
					if (bSendTo)
						perms += ", SendTo";
					if (bReport)
						perms += ", Report";
					if (bSearch)
						perms += ", Search";
					if (bProfile)
						perms += ", Profile";
					if (bHelp)
						perms += ", Help";
					if (bActionReport)
						perms += ", ActionReport";
					AddLine(ref outputTable, "User Authorisations", perms);
				}
				else
				{
					AddLine(ref outputTable, "User Authorisations", "Not listed");
				}

				// string.Format with an empty argument array returns the text unchanged, so the
				// filter selects Authorization rows whose Group column is true.
				string sFilter = string.Format("Group = true", new object[0]);

				// Each group that contains the user gets its own row with that group's
				// permissions. A failed lookup shows 'Not listed' rather than stale flags.
				DataRow[] rows = BLSA_SessionManager.GetTable(this, "Authorization").Select(sFilter);
				if (rows.Length > 0)
				{
					foreach (DataRow row in rows)
					{
						if (BLSA_SessionManager.IsUserInGroup(this, row["Name"].ToString()))
						{
							if (BLSA_SessionManager.GetAuthoristations(this, row["Name"].ToString(), ref bGroup, ref bAdmin
								, ref bAdd, ref bMove, ref bSendTo, ref bReport, ref bSearch, ref bProfile, ref bHelp, ref bActionReport))
							{
								perms = (bGroup) ? "Group" : "User";
								if (bAdmin)
									perms += ", Admin";
								if (bAdd)
									perms += ", Add";
								if (bMove)
									perms += ", Move";
								if (bSendTo)
									perms += ", SendTo";
								if (bReport)
									perms += ", Report";
								if (bSearch)
									perms += ", Search";
								if (bProfile)
									perms += ", Profile";
								if (bHelp)
									perms += ", Help";
								if (bActionReport)
									perms += ", ActionReport";
							}
							else
							{
								perms = "Not listed";
							}
							AddLine(ref outputTable, "&nbsp;User is member of", Server.HtmlEncode(row["Name"].ToString()) + " (" + perms + ")");
						}
					}
				}
				// Combined authorisations come from a separate call and appear after the user's
				// own row and the group rows.
				if (BLSA_SessionManager.GetUserAuthoristations(this, BLSA_SessionManager.GetUsername(Page), ref bGroup, ref bAdmin
					, ref bAdd, ref bMove, ref bSendTo, ref bReport, ref bSearch, ref bProfile, ref bHelp, ref bActionReport))
				{
					perms = (bGroup) ? "Group" : "User";
					if (bAdmin)
						perms += ", Admin";
					if (bAdd)
						perms += ", Add";
					if (bMove)
						perms += ", Move";
					if (bSendTo)
						perms += ", SendTo";
					if (bReport)
						perms += ", Report";
					if (bSearch)
						perms += ", Search";
					if (bProfile)
						perms += ", Profile";
					if (bHelp)
						perms += ", Help";
					if (bActionReport)
						perms += ", ActionReport";
					AddLine(ref outputTable, "User Authorisations combined", perms);
				}
				else
				{
					AddLine(ref outputTable, "User Authorisations combined", "Not listed");
				}
				// Alchemy info
				AddLine(ref outputTable, "", "");
				AddLine(ref outputTable, "MachineName", Page.Server.MachineName.ToString());
				DataTable myWebDatabases = null;
				string s = "";
				AddLine(ref outputTable, "", "");
				// On failure s holds the error text. Each else binds to the nearest if, giving
				// three cases: error, no rows, or one row per RepositoryTitle.
				if (!BLDM_DocumentManager.GetUserDatabases(Page, ref myWebDatabases, false, ref s))
					AddLine(ref outputTable, "Web Databases error: ", Server.HtmlEncode(s));
				else
					if (myWebDatabases.Rows.Count == 0)
					AddLine(ref outputTable, "Web Database", "No Databases returned");
				else
					foreach (DataRow dbrow in myWebDatabases.Rows)
					AddLine(ref outputTable, "Web Database", Server.HtmlEncode(dbrow["RepositoryTitle"].ToString()));

				// These defaults are used for the server connection when the client is null;
				// otherwise GetHomeServer may replace them.
				Alchemy.AlchemyClient myalc = BLSA_SessionManager.GetAlchemy(this);
				string szHomeServer = "localhost";
				int iPortNumber = 3234;
				AddLine(ref outputTable, "", "");
				if (myalc == null)
					AddLine(ref outputTable, "Alchemy Client", "Error loading Alchemy");
				else
				{
					if (myalc.GetProductVersion(ref s))
						AddLine(ref outputTable, "Alchemy Version", Server.HtmlEncode(s));
					else
						AddLine(ref outputTable, "Alchemy Version", "Error: " + Server.HtmlEncode(myalc.GetError()));
					// GetHomeServer takes the port as a long, so the port is copied in and, on
					// success, narrowed back to the int used by Connect.
					long lPortNumber;
					lPortNumber = iPortNumber;
					if (myalc.GetHomeServer(ref szHomeServer, ref lPortNumber))
					{
						iPortNumber = (int)lPortNumber;
						AddLine(ref outputTable, "Alchemy HomeServer", Server.HtmlEncode(szHomeServer + ":" + lPortNumber));
					}
					else
						AddLine(ref outputTable, "Alchemy HomeServer", "Error: " + Server.HtmlEncode(myalc.GetError()));

						// Get License
						switch (myalc.GetCurrentLicense())
						{
						// Licenses other than these four cases add no row.
						case Alchemy.auLicense.Build:
							AddLine(ref outputTable, "Alchemy License", "Administrator / Build");
							break;
						case Alchemy.auLicense.IndexStation:
							AddLine(ref outputTable, "Alchemy License", "Indexing Station");
							break;
						case Alchemy.auLicense.MailStore:
							AddLine(ref outputTable, "Alchemy License", "MailStore");
							break;
						case Alchemy.auLicense.Search:
							AddLine(ref outputTable, "Alchemy License", "Search");
							break;
					}

					// If GetAlchemyAppPtr returns null, reading CanWrite throws into the outer
					// catch, and the page then shows only the error label.
					AltaLix.AdvApplicationClass myAlchemyApplication = myalc.GetAlchemyAppPtr();
					if (myAlchemyApplication.CanWrite)
						AddLine(ref outputTable, "Alchemy Can write", "True");
					else
						AddLine(ref outputTable, "Alchemy Can write", "False");
				}
				AddLine(ref outputTable, "", "");

				// Get alchemy dbs
				Alchemy.AlchemyServer myAlchemyServer = new Alchemy.AlchemyServer();
				// iPortNumber stays 3234 unless GetHomeServer succeeded, and szHomeServer stays
				// "localhost" when the client is null.
				if (myAlchemyServer.Connect(szHomeServer, iPortNumber))
				{
					AddLine(ref outputTable, "Alchemy Server", "Connected: " + Server.HtmlEncode(szHomeServer.ToString() + ":" + iPortNumber.ToString()));

					string[] dbNames = new string[0], dbPaths = new string[0];
					if (myAlchemyServer.GetDatabasePaths(ref dbNames, ref dbPaths))
					{
						if (dbNames.Length == 0)
							AddLine(ref outputTable, "Alchemy Server DB", "No databases found");
						else
						{
							// Show the results
							int i = 0;
							foreach (string dbName in dbNames)
							{
								AddLine(ref outputTable, "Alchemy Server DB", Server.HtmlEncode(dbName + " [" + dbPaths[i].ToString() + "]"));
								i++;
							}
						}
					}
					else
						AddLine(ref outputTable, "Alchemy Server DB", "Error getting databases: " + Server.HtmlEncode(myAlchemyServer.GetError()));
					// The same null rule applies here: a null application object throws when
					// Security is read and aborts the whole table.
					AuServerApi.ApplicationClass myAlchemyServerApplication = myAlchemyServer.GetAlchemyServerAppPtr();
					if (myAlchemyServerApplication.Security)
						AddLine(ref outputTable, "Alchemy Server Security", "Enabled");
					else
						AddLine(ref outputTable, "Alchemy Server Security", "Disabled");
					string[] roleNames = new string[0];

					if (myAlchemyServer.GetSecurityRoles(ref roleNames))
					{
						if (roleNames.Length == 0)
							AddLine(ref outputTable, "Alchemy Server Roles", "No Roles found");
						else
						{
							// See what roles are returned
							foreach (string roleName in roleNames)
							{
								AddLine(ref outputTable, "Alchemy Server Role", Server.HtmlEncode(roleName));
								// Each role has its own try, so a failure for one role adds an
								// error row and the loop continues with the next role.
								try
								{
									// The indenting &nbsp; labels pass through unencoded so that
									// the indent renders, while role, database and user names are
									// encoded.
									string[] dbNames2 = new string[0];
									// Get all the dbs this role has access to
									if (myAlchemyServer.GetSecurityRoleDBs(roleName, ref dbNames2))
									{
										// See what dbs are returned
										foreach (string dbName in dbNames2)
											AddLine(ref outputTable, "&nbsp; Role DB", "&nbsp; " + Server.HtmlEncode(dbName));
									}
									else
										AddLine(ref outputTable, "&nbsp; Role DB", "Error getting Role DBs: " + Server.HtmlEncode(myAlchemyServer.GetError()));

									string[] roleUsers = new string[0];
									// Get all the users in this role
									if (myAlchemyServer.GetSecurityRoleUsers(roleName, ref roleUsers))
									{
										// See what users are returned
										foreach (string roleUser in roleUsers)
											AddLine(ref outputTable, "&nbsp;&nbsp; Role user", "&nbsp;&nbsp; " + Server.HtmlEncode(roleUser));
									}
									else
										AddLine(ref outputTable, "&nbsp; Role user", "Error getting Role users: " + Server.HtmlEncode(myAlchemyServer.GetError()));
								}
								catch (Exception error)
								{
									// The row shows the role name with the exception message so
									// the failing role can be identified.
									AddLine(ref outputTable, " Alchemy Server Role", "Error in Security role users from: " + Server.HtmlEncode(roleName + ": " + error.Message));
								}
							}
						}
					}
					else
						AddLine(ref outputTable, "Alchemy Server Roles", "Error getting Roles: " + Server.HtmlEncode(myAlchemyServer.GetError()));
				}
				else
					AddLine(ref outputTable, "Alchemy Server", "Error connecting: " + Server.HtmlEncode(myAlchemyServer.GetError()));

				// The application state is locked while CurrentSessions is read. If the key is
				// absent, ToString throws and the catch adds an error row instead.
				try
				{
					AddLine(ref outputTable, "", "");
					Application.Lock();
					s = Application["CurrentSessions"].ToString();
					Application.UnLock();

					AddLine(ref outputTable, "Current sessions", s);
				}
				catch (Exception error)
				{
					AddLine(ref outputTable, "CurrentSessions Error", error.Message);
				}

				// .NET stuff
				try
				{
					// The process, identity and version rows share one try, so a failure skips the
					// rest of this group only.
					System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
					AddLine(ref outputTable, "", "");
					AddLine(ref outputTable, "Process Name", proc.ProcessName.ToString());
					AddLine(ref outputTable, "Process Machine Name", proc.MachineName.ToString());
					// PrivateMemorySize64 is in bytes, so dividing by 1024 twice gives megabytes;
					// for example, 52428800 bytes shows as 50.00 MB under the N format, with
					// culture-dependent separators.
					double threadMemoryUsage = proc.PrivateMemorySize64 / 1024.0 / 1024.0;
					AddLine(ref outputTable, "Memory Usage", threadMemoryUsage.ToString("N") + " MB");
					AddLine(ref outputTable, "Thread Domain", System.Environment.UserDomainName.ToString());
					AddLine(ref outputTable, "Thread User", System.Environment.UserName.ToString());
					// The Windows identity of the running thread is shown next to the thread
					// principal so that impersonation differences are visible.
					AddLine(ref outputTable, "Windows Identity", Server.HtmlEncode(System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToString()));
					AddLine(ref outputTable, "Principal Identity User", Server.HtmlEncode(Thread.CurrentPrincipal.Identity.Name.ToString()));
					AddLine(ref outputTable, "DocumentRouter Version", BLSA_SessionManager.GetVersion());
				}
				catch (Exception error)
				{
					AddLine(ref outputTable, "Process Error", error.Message);
				}
				try
				{
					AddLine(ref outputTable, "", "");
					// These rows report where the runtime and application live on the server. They
					// are grouped so that any HttpRuntime failure adds one error row.
					AddLine(ref outputTable, "AppDomainAppId", HttpRuntime.AppDomainAppId);
					AddLine(ref outputTable, "AppDomainAppPath", HttpRuntime.AppDomainAppPath);
					AddLine(ref outputTable, "AppDomainAppVirtualPath", HttpRuntime.AppDomainAppVirtualPath);
					AddLine(ref outputTable, "AppDomainId", HttpRuntime.AppDomainId);
					AddLine(ref outputTable, "AspInstallDirectory", HttpRuntime.AspInstallDirectory);
					AddLine(ref outputTable, "BinDirectory", HttpRuntime.BinDirectory);
					AddLine(ref outputTable, "ClrInstallDirectory", HttpRuntime.ClrInstallDirectory);
					AddLine(ref outputTable, "CodegenDir", HttpRuntime.CodegenDir);
					AddLine(ref outputTable, "IsOnUNCShare", HttpRuntime.IsOnUNCShare.ToString());
					AddLine(ref outputTable, "MachineConfigurationDirectory", HttpRuntime.MachineConfigurationDirectory);
				}
				catch (Exception error)
				{
					AddLine(ref outputTable, "HttpRuntime Error", error.Message);
				}
				try
				{
					AddLine(ref outputTable, "", "");
					// Each name is looked up again with GetEnvironmentVariable, and both the name
					// and the value are encoded before display.
					System.Collections.IDictionary environmentVariables = Environment.GetEnvironmentVariables();
					string line = "";
					foreach (System.Collections.DictionaryEntry de in environmentVariables)
					{
						line = de.Key.ToString();
						AddLine(ref outputTable, Server.HtmlEncode(line.ToString()), Server.HtmlEncode(Environment.GetEnvironmentVariable(line)));
					}
				}
				catch (Exception error)
				{
					AddLine(ref outputTable, "EnvironmentVariables Error", error.Message);
				}

				AddLine(ref outputTable, "", "");
				// On failure the row shows the license error text; on success it shows the license
				// XML path and its date as a long date.
				if (!BLVA_ValidateSettingsMgr.ValidateLicense(this))
					AddLine(ref outputTable, "License File", "Error: " + BelsaFen.TalmenexLicense.GetError());
				else
				{
					AddLine(ref outputTable, "License File", BelsaFen.TalmenexLicense.XMLPath);
					AddLine(ref outputTable, "License Date", BelsaFen.TalmenexLicense.LicenseDate.ToLongDateString());
				}

				AddLine(ref outputTable, "", "");

				// Attached only after every section has run, so a partial table is never shown.
				PlaceHolder1.Controls.Add(outputTable);						
			}
			catch (Exception error)
			{
				// The message is placed in the label unencoded.
				lblError.Text = "Error: " + error.Message;
				lblError.Visible = true;
			}
		}

		/// <summary>
		/// Appends one row of two bordered cells, 25% and 75% wide, and copies the table width to
		/// the row. Both strings become LiteralControl text, which renders as raw HTML, so callers
		/// encode untrusted values. An empty string becomes &amp;nbsp; so the cell keeps its
		/// border, while a null string throws on Length. The method always returns true.
		/// </summary>
		public bool AddLine(ref System.Web.UI.WebControls.Table tbl, string sText1, string sText2)
		{
			System.Web.UI.WebControls.TableRow				tblLine = new System.Web.UI.WebControls.TableRow();
			tblLine.Width = tbl.Width;
			tblLine.CssClass = "TableItemRow";

			System.Web.UI.WebControls.TableCell				tblCellName = new System.Web.UI.WebControls.TableCell();
			tblCellName.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			tblCellName.BorderWidth = new System.Web.UI.WebControls.Unit("1px");
			tblCellName.Width = new Unit("25%");
			string str = sText1;
			if (str.Length == 0)
				str = "&nbsp;";
			tblCellName.Controls.Add(new LiteralControl(str));
			tblLine.Cells.Add(tblCellName);						

			tblCellName = new System.Web.UI.WebControls.TableCell();
			tblCellName.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			tblCellName.BorderWidth = new System.Web.UI.WebControls.Unit("1px");
			tblCellName.Width = new Unit("75%");
			str = sText2;
			if (str.Length == 0)
				str = "&nbsp;";
			tblCellName.Controls.Add(new LiteralControl(str));
			tblLine.Cells.Add(tblCellName);						

			tbl.Rows.Add(tblLine);

			return true;
		}		

		/// <summary>
		/// InitializeComponent attaches the three button handlers before the base Init runs.
		/// </summary>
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

		/// <summary>
		/// Registers a script that sends the browser to sAlchemyLogout and then closes the top
		/// window. The script is not registered when the user agent contains 'Windows CE', so on
		/// those devices the click does nothing. A missing user agent still gets the script.
		/// </summary>
		private void btnLogOut_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			string str="<script language=JavaScript>\n" +
				"\tself.location.href = sAlchemyLogout;\n win=top;win.opener=top;win.close();</script>";
			// The closewindow script must NOT be generated for handheld device!
			string strUserAgent = Request.ServerVariables["HTTP_USER_AGENT"];
			if ( strUserAgent == null || strUserAgent.IndexOf("Windows CE", 0) == -1 )
			{
				ClientScript.RegisterClientScriptBlock(this.GetType(), "SubmitCloseWindow", str);
			}
		}

		/// <summary>
		/// Passing true ends the response right after the redirect, so nothing more is rendered.
		/// </summary>
		private void btnDocRouter_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect("Default.aspx", true);
		}

		/// <summary>
		/// The postback alone reruns Page_Load, which rebuilds the whole table.
		/// </summary>
		private void btnRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
		}
	}
}

/*
 * Handles the document upload tab: it builds the screen from application settings, checks that
 * adding is allowed and that every archive database opens, and then saves a posted file into a
 * document database. On the first request Page_Load runs InitScreen, ValidateAll, the AllowAdd
 * check, tempAddDatabases and InitUpload in that order, and stops at the first failure. A postback
 * that carries values in any of the three hidden fields goes to SaveUpload. SaveUpload writes the
 * file to a temporary folder, adds it through the Alchemy client, fills its profile from base64
 * XML, logs the change and can export it. SetError is the shared path that shows a message and
 * writes it to the event log.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace DocumentRouter
{
	public class UploadPage : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.ScriptManager ScriptManager1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.Label lblHeader;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Button btnTabReport;
		protected System.Web.UI.WebControls.Button btnTabSearch;
		protected System.Web.UI.WebControls.Button btnTabAdd;
		protected System.Web.UI.WebControls.ImageButton btnSettings;
		protected System.Web.UI.WebControls.ImageButton btnLogOut;
		protected System.Web.UI.WebControls.Image waitImg;
		protected System.Web.UI.HtmlControls.HtmlGenericControl subFrame;
		protected Telerik.Web.UI.RadProgressManager RadProgressManager1;
		protected System.Web.UI.WebControls.FileUpload FileUpload1;
		protected Telerik.Web.UI.RadProgressArea RadProgressArea1;
		/// <summary>
		/// The client posts the target database, its path id and the base64 profile XML in these
		/// three hidden fields; a postback counts as an upload whenever any of them is non-empty.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField DatabaseHidden;
		protected System.Web.UI.WebControls.HiddenField DBPathIDHidden;
		protected System.Web.UI.WebControls.HiddenField ProfilesHidden;
		protected System.Web.UI.WebControls.Label lblUploadedFiles;
		/// <summary>
		/// Holds the names of files saved so far, one per line; SaveUpload appends each new name
		/// after a CRLF.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtUploadedFiles;
		protected System.Web.UI.HtmlControls.HtmlGenericControl UploadProfile;
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent wires the Settings and LogOut click handlers before base.OnInit, so
		/// they exist before postback events are raised.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			My_InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSettings.Click += new System.Web.UI.ImageClickEventHandler(this.btnSettings_Click);
			this.btnLogOut.Click += new System.Web.UI.ImageClickEventHandler(this.btnLogOut_Click);


		}
		private void My_InitializeComponent()
		{    
		}

		/// <summary>
		/// Either argument may be null or empty, and then that part is skipped. Any exception from
		/// the label or the event logger is swallowed, so callers can report errors from inside
		/// their own catch blocks.
		/// </summary>
		public void SetError(string sText, string sLogError)
		{
			try
			{
				if (!String.IsNullOrEmpty(sText))
				{
					lblError.Text = sText;
					lblError.Visible = true;
				}

				if (!String.IsNullOrEmpty(sLogError))
				{
					EventViewer.EventLogger.LogEvent(sLogError, EventLogEntryType.Error);
				}
			}
			catch (Exception)
			{

			}
		}

		private void btnSettings_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.Page.Response.Redirect("Settings.aspx");
		}
		private void btnLogOut_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			string sAlchemyWebPath = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
			// The AlchemyWeb setting is joined directly with the page name, so it must end with a
			// path separator.
			sAlchemyWebPath += "LogOut.aspx";

			//voeg iframe toe op de pagina die de alchemy session uitlogt en waarna het window weer gesloten wordt
			string html  = "<iframe id=\"ContentFrame\" src=\"" + sAlchemyWebPath + "\" frameBorder=\"no\" width=\"100%\" height=\"100%\" runat=\"server\" tabIndex=\"0\"></iframe>";      
			// The iframe loads the remote logout page, which ends that session while this page
			// stays open.
			subFrame.InnerHtml = html;

			String csname = "SubmitCloseWindow";
			// The script reads sAlchemyLogout, the global that Page_Load registers on every
			// request, then closes the top window.
			string script="<script language=JavaScript>\n"+
				"\tself.location.href = sAlchemyLogout;\n"+
				" win=top;win.opener=top;win.close();</script>";

			//MobileCheck
			string UserAgent = Request.ServerVariables["HTTP_USER_AGENT"];
			// The close script is registered only when the user agent does not contain "Windows
			// CE"; for those devices only the iframe logout happens.
			if (UserAgent.IndexOf("Windows CE", 0) == -1)
			{
				//is windowsce, dan doen we niets
				ClientScript.RegisterClientScriptBlock(this.GetType(), csname, script);
			}
		}

		#endregion

		# region Event Handlers
		protected void Page_Load(object sender, System.EventArgs e)
		{		
			// Hidden on every request, so an error is shown only for the request that called
			// SetError.
			lblError.Visible = false;
			//Register the script; otherwise the control will not operate properly in IE
			ClientScript.RegisterOnSubmitStatement(this.GetType(), "mysubmit", "ShowWait();");

			//Mylogout script toevoegen
			string sAlchemyWebPath = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AlchemyWeb");
			sAlchemyWebPath += "LogOut.aspx";
			// Defines the global sAlchemyLogout on every request, including postbacks, because the
			// logout script depends on it.
			ClientScript.RegisterClientScriptBlock(this.GetType(), "ClientScript",
				"<script language=\"javascript\"><!--\n" + "var sAlchemyLogout = '" + sAlchemyWebPath + "';\n" + "//-->\n</script>");				
			
			if (!Page.IsPostBack)
			{
				InitScreen();

				btnTabAdd.CssClass = "TabButtonActive";

				if (!ValidateAll())
				{
					return;
				}

				// Adding must be exactly TRUE after trimming and upper-casing; any other value,
				// empty included, redirects. Redirect without a second argument ends the response,
				// so the later steps do not run.
				string s = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AllowAdd").Trim().ToUpper();
				if (s != "TRUE")
				{
					Response.Redirect("Default.aspx");
				}
				
				if (!tempAddDatabases())
				{
					return;
				}
				
				EnableRightPane();

				InitUpload();
			}
			else
			{
				//postback vanuit upload component
				if (!string.IsNullOrEmpty(this.DatabaseHidden.Value) || !string.IsNullOrEmpty(this.DBPathIDHidden.Value) || 
					!string.IsNullOrEmpty(this.ProfilesHidden.Value))
				{
					// Adding must be allowed, as on the first load.
					if (BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AllowAdd").Trim().ToUpper() != "TRUE")
					{
						// Same gate as on first load, checked again before anything is saved from
						// a postback.
						Response.Redirect("Default.aspx");
					}
					this.SaveUpload();
				}
			}
		}

		private void InitUpload()
		{
			try
			{
				// Clearing the SelectedFilesCount flag with AND NOT removes only that indicator
				// and keeps the other flags as they are.
				RadProgressArea1.ProgressIndicators &=~Telerik.Web.UI.Upload.ProgressIndicators.SelectedFilesCount;  //remove
				RadProgressArea1.Localization.UploadedFiles = "Verwerkt ";
				RadProgressArea1.Localization.TotalFiles = "";
				RadProgressArea1.Localization.CurrentFileName = "Bestand: ";
				
				Telerik.Web.UI.RadProgressContext progress = Telerik.Web.UI.RadProgressContext.Current;
				// Resets the secondary progress values to zero before the next upload;
				// ProgressUpdateContext advances them later.
				progress["SecondaryTotal"] = "0";
				progress["SecondaryValue"] = "0";
				progress["SecondaryPercent"] = "0";				
			}
			catch (Exception ex)
			{
				//neergooinen, sowieso niet belangrijk genoeg
				SetError("Fout met initialiseren upload component", "Error in InitUpload(): " + ex.Message);
			}			
		}

		# endregion
		# region Private methods
		/// <summary>
		/// Wraps the settings validator and, on failure, shows a fixed message while logging the
		/// validator's error.
		/// </summary>
		private bool ValidateAll()
		{
			if (!BusinessLogicLibrary.BLVA_ValidateSettingsMgr.ValidateAll(this))
			{
				SetError("Applicatie is niet goed geinstalleerd, neem contact op met uw beheerder.", BusinessLogicLibrary.BLAB_AbstractBusinessClass.Error);
				return false;
			}

			return true;
		}
		/// <summary>
		/// RefreshXML runs before any GetAppSetting call in this method, so the title and the tab
		/// flags read the refreshed settings.
		/// </summary>
		private void InitScreen()
		{
			BusinessLogicLibrary.BLSA_SessionManager.RefreshXML(this);
			lblHeader.Text = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "Title");	
			
			//permission settings anhaalen
			string s = BusinessLogicLibrary.BLSA_SessionManager.GetUsername(this);
			btnSettings.Visible = BusinessLogicLibrary.BLSA_SessionManager.HasAdminPermissions(this, s);

			s = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AllowReport").Trim().ToUpper();
			// The defaults differ between tabs. Report stays visible unless the setting is FALSE,
			// so an empty value shows it, while Search and Add need TRUE, so an empty value hides
			// them.
			btnTabReport.Visible = s != "FALSE";				
			
			s = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AllowSearch").Trim().ToUpper();
			btnTabSearch.Visible = s == "TRUE";				
			
			s = BusinessLogicLibrary.BLSA_SessionManager.GetAppSetting(this, "AllowAdd").Trim().ToUpper();
			btnTabAdd.Visible = s == "TRUE";

			lblUploadedFiles.Visible = false;
			txtUploadedFiles.Visible = false;
			txtUploadedFiles.Text = "";
		}
	
		
		/// <summary>
		/// First checks that the Alchemy client can list its current databases, then selects every
		/// auDBPath from the session's Archive table. It returns false at the first database that
		/// cannot be selected.
		/// </summary>
		private bool tempAddDatabases()
		{
			AltaLix.Database dbMovements = null;
			Alchemy.AlchemyClient alch = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this);
	
			string[] sDatabases = null;
			if (!alch.GetCurrentDatabases(ref sDatabases))
			{
				SetError("Momenteel kan er geen verbinding worden gemaakt met de documenten database. Probeer het later nogmaals of neem contact op met uw beheerder.", alch.GetError());
				return false;
			}

			//get de archive lijst uit de sessie variabele			
			DataTable dt = BusinessLogicLibrary.BLSA_SessionManager.GetTable(Page, "Archive");
			
			//toevoegen databases aan alchemy
			foreach (DataRow auRow in dt.Rows)
			{
				string sPath = auRow["auDBPath"].ToString();
				if (!alch.SelectDatabase(sPath, ref dbMovements, "", "", "", true, true))
				{
					//log en error gooien
					alch.PathToAlchemyPath(ref sPath);
					string sError = string.Format("Error, kan database '{0}' niet lezen: '{1}'", sPath, alch.GetError());
					SetError("Momenteel kan er geen verbinding worden gemaakt met de documenten database. Probeer het later nogmaals of neem contact op met uw beheerder.", sError);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Report and Search store the chosen tab in Session and redirect to Default.aspx with
		/// endResponse true. Any other button only restyles the Add tab.
		/// </summary>
		protected void btnTabLeft_Click(object sender, EventArgs e)
		{
			string id = ((Button)sender).ID.ToString();
			if (id == this.btnTabReport.ID.ToString())
			{
				Session["SelectedTab"] = "Report";
				Response.Redirect("Default.aspx", true);
			}
			else if (id == this.btnTabSearch.ID.ToString())
			{
				//zoeken is active
				Session["SelectedTab"] = "Search";
				Response.Redirect("Default.aspx", true);
			}
			else
			{
				btnSetTabBtnStyle(ref btnTabAdd, id);
			}
		}       

		/// <summary>
		/// Marks btn active when its ID equals sId and inactive otherwise. For example, sId
		/// "btnTabAdd" against btnTabAdd gives TabButtonActive.
		/// </summary>
		private void btnSetTabBtnStyle(ref Button btn, string sId)
		{
			if (btn.ID.ToString() == sId)
			{
				btn.CssClass = "TabButtonActive";
			}
			else
			{
				btn.CssClass = "TabButton";
			}
		}

		private void EnableRightPane()
		{

		}

		/// <summary>
		/// Both the database and the path id must be present, and so must the profile data. If no
		/// file was posted under FileUpload1's UniqueID, or the progress step failed, nothing is
		/// saved and true is returned.
		/// </summary>
		private bool SaveUpload()
		{
			try
			{
				//check of we nog geen lege velden hebben											
				string sDatabase = this.DatabaseHidden.Value;
				string sDBPathID = this.DBPathIDHidden.Value;
				string sProfiles = this.ProfilesHidden.Value;

				if (string.IsNullOrEmpty(sDatabase) || string.IsNullOrEmpty(sDBPathID))
				{
					SetError("Er moet een database locatie geselecteerd worden", "");
					return false;
				}

				if (string.IsNullOrEmpty(sProfiles))
				{
					SetError("Er zijn geen profiel velden gegeven", "");
					return false;
				}

				//profiel velden parsen
				string sProfileXml = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(sProfiles));
				System.Xml.XmlDocument profileDoc = new System.Xml.XmlDocument();
				// With no resolver, external DTDs or entities named in the posted XML are not
				// fetched.
				profileDoc.XmlResolver = null;
				try
				{
					profileDoc.LoadXml(sProfileXml);
				}
				catch (Exception ex)
				{
					SetError("Fout met inlezen profiel velden", "Error when loading profiles xml: " + ex.Message);
					return false;
				}

				// The path is relative to the document, so the root element must be Fields with
				// Field children. For example, <Fields><Field
				// FieldName="Subject">x</Field></Fields> yields one node.
				System.Xml.XmlNodeList nodeList = profileDoc.SelectNodes("Fields/Field");

				if (nodeList == null || nodeList.Count == 0)
				{
					SetError("Er zijn geen profiel velden gegeven", "");
					return false;
				}
				
				//get uploaded file uit de fileupload control
				Telerik.Web.UI.UploadedFile file = Telerik.Web.UI.RadUploadContext.Current.UploadedFiles[this.FileUpload1.UniqueID];
				string s = "";				
				if (file != null && this.ProgressUpdateContext(file))
				{
					//saven naar een temp folder
					string tempPath = System.IO.Path.GetTempFileName();

					//^unieke maken door een milliseconde te wachten
					System.Threading.Thread.Sleep(10);
					
					//remove temp file
					try
					{
						System.IO.File.Delete(tempPath);
					}
					catch
					{
						tempPath += "1";
					}

					//create real temp path
					if (!System.IO.Directory.Exists(tempPath))
					{
						try
						{
							System.IO.Directory.CreateDirectory(tempPath);
						}
						catch
						{
							s = string.Format("Failed to create Path, {0}", tempPath);
							this.SetError(s, s);
							return false;
						}		
					}

					//create full path
					string fileName = System.IO.Path.GetFileName(file.GetName());
					// GetFileName drops any client-side folder, so "C:\docs\a.pdf" is saved as
					// "a.pdf" inside the temp directory.
					string filepath = string.Format("{0}\\{1}", tempPath, fileName);			
					
					//controle of we een unieke bestandsnaam hebben
					bool b = true;
					// A clash is possible only when the directory already existed. The whole
					// temp-name step is then repeated, and any exception there fails the save.
					if (System.IO.File.Exists(filepath))
					{
						try
						{
							string tp = System.IO.Path.GetTempFileName();

							//^unieke maken door een milliseconde te wachten
							System.Threading.Thread.Sleep(10);

							//create real temp path
							tempPath = tp;

							//remove temp file
							try
							{
								System.IO.File.Delete(tempPath);
							}
							catch
							{
								tempPath += "1";
							}
							
							System.IO.Directory.CreateDirectory(tempPath);
							
							//create full path
							filepath = string.Format("{0}\\{1}", tempPath, fileName);
						}
						catch
						{
							b = false;
						}
					}

					if (!b)
					{
						this.SetError("Kan bestand niet opslaan op Server", "Failed to create Unique Filename");
						return false;
					}

					//maak de bestandsnaam echt uniek
					System.Threading.Thread.Sleep(10);
					// Appends "(1)" until the name is free, so a.pdf becomes a.pdf(1), then
					// a.pdf(1)(1).
					while (System.IO.File.Exists(filepath))
					{
						filepath += "(1)";
					}

					file.SaveAs(filepath);

					//^unieke maken door een milliseconde te wachten
					System.Threading.Thread.Sleep(10);

					//file is saved to temp folder, nu kan het in de database gestopt worden
					int id = int.Parse(sDBPathID);

					//hulp functies
					Alchemy.AlchemyClient alch = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this);

					if (!alch.AddItem(sDatabase, "", "", "", filepath, file.GetName(), file.GetName(), ref id, null))
					{
						this.SetError("Fout met toevoegen document aan database", "Error adding file to database: " + alch.GetError());
						return false;
					}
					
					//document pointer ophalen, het document is toegevoegd aan de database
					AltaLix.Item oItem = alch.GetItemByDatabaseAndID(sDatabase, id);
					if (oItem == null)
					{
						this.SetError("Fout met ophalen nieuw document van database", "Error getting Item: " + alch.GetError());
						return false;
					}
					this.lblUploadedFiles.Visible = true;
					if (!string.IsNullOrEmpty(this.txtUploadedFiles.Text))
					{
						this.txtUploadedFiles.Text += "\r\n";
					}
					this.txtUploadedFiles.Text += file.GetName();
					this.txtUploadedFiles.Visible = true;

					//our work buffer file opruimen
					try
					{
						// The file is removed before its directory, because Directory.Delete
						// without recursion needs an empty folder; failures are ignored.
						System.IO.File.Delete(filepath);
						System.IO.Directory.Delete(tempPath);
					}
					catch
					{
						//niet belangrijk
					}
					
					//eerst profiel gegevens zetten
					s = "";
					
					//andere velden vullen						
					bool bExportDocument = false;
					
					//logvelden voor changelog
					System.Collections.Generic.IList<BusinessLogicLibrary.LogField> logfields = new System.Collections.Generic.List<BusinessLogicLibrary.LogField>();

					//document profiel toevoegen
					for (int i = 0; i < nodeList.Count; i++)
					{
						System.Xml.XmlNode element = nodeList[i];		
						// Values arrive HTML-encoded inside each Field and are decoded before
						// storing. A field that cannot be set is added to s and the loop goes on
						// with the next one.
						string sProfileValue = System.Web.HttpUtility.HtmlDecode(element.InnerXml);

						if (!alch.PutFieldValue(ref oItem, element.Attributes["FieldName"].Value, sProfileValue))
						{
							s += "Fout met vullen document profiel: [" + element.Attributes["FieldName"].InnerXml + "] " + element.InnerXml + "\n";
						}
						//controle of dit de export profiel naam is
						if (!bExportDocument)
						{
							// The name match ignores case, but the value must equal CheckTrue
							// exactly. For example, FieldName="ExportDocument" CheckTrue="1" with
							// content 1 turns export on, and once set the flag stays on.
							if (element.Attributes["FieldName"].Value.Equals("ExportDocument", StringComparison.CurrentCultureIgnoreCase))
							{
								if (element.Attributes["CheckTrue"] != null)
								{
									if (element.Attributes["CheckTrue"].Value == System.Web.HttpUtility.HtmlDecode(element.InnerXml))
									{
										bExportDocument = true;
									}
								}
							}
						}

						//field toevoegen aan changelog
						logfields.Add(new BusinessLogicLibrary.LogField(element.Attributes["FieldName"].Value, "", sProfileValue));	
					}
					
					//Title van document moet een unieke filename zijn 31-03-2011
					if (string.IsNullOrEmpty(((AltaLix.IItem)oItem).Title))
					{
						((AltaLix.IItem)oItem).Title = file.GetName();
					}
					
					// log add document to changelog
					if (!BusinessLogicLibrary.LogManager.AddLogAction(Page, "Document uploaded", "", "", sDatabase, id.ToString(), logfields))
					{
						string sLogError = BusinessLogicLibrary.LogManager.GetError();
						SetError(sLogError, sLogError);
						// Log and export failures are shown at once, but are added to s only when
						// a field error is already there. On their own, the method still returns
						// true.
						if (!string.IsNullOrEmpty(s))
						{
							s += "Fout met toevoegen log regel: " + sLogError + "\n";
						}
					}

					//Export document
					if (bExportDocument)
					{
						string sExportError = "";
						if (!BusinessLogicLibrary.ExportManager.ExportDocumentWithMetadata(Page, sDatabase, id, ref sExportError))
						{
							SetError(sExportError, sExportError);
							if (!string.IsNullOrEmpty(s))
							{
								s += "Fout met exporteren document: " + sExportError + "\n";
							}
						}
					}

					// By this point the document is already in the database, so returning false
					// reports the field errors but does not remove the item.
					if (!string.IsNullOrEmpty(s))
					{
						SetError(s, s);
						return false;
					}
					return true;
				}
				else
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				//logging
				SetError("Fout met bewaren document en gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.", "Exception in SaveUpload: " + ex.Message);
				return false;
			}
		}

		//uploaded file
		private bool ProgressUpdateContext(Telerik.Web.UI.UploadedFile file)
		{
			try
			{
				//step 1, nu nog progress updaten
				int sec = 100;
				Telerik.Web.UI.RadProgressContext progress = Telerik.Web.UI.RadProgressContext.Current;
								
				//the secondary progress indicator is used
				for (int i = 0; i < sec - 1; i++)
				{
					progress["SecondaryTotal"] = sec.ToString();
					progress["SecondaryValue"] = i.ToString();
					progress["SecondaryPercent"] = i.ToString();
					progress["CurrentOperationText"] = file.GetName() + " wordt verwerkt...";
					// When the client disconnects, the loop stops early, but the method still
					// returns true, so the save goes ahead.
					if (!Response.IsClientConnected)
					{
						//cancel button was clicked or the browser was closed, so stop processing
						break;
					}

					//heavier processing with more sleep is required to show the progress inidicator properly when using localhost
					System.Threading.Thread.Sleep(10);
				}

				return true;
			}
			catch (Exception ex)
			{
				SetError("Fout met verwerken document. Probeer het later nogmaals of neem contact op met uw beheerder.", "Error in ProgressUpdateContext: [" + ex.Message + "]");
				return false;
			}
		}

		#endregion
	}
}

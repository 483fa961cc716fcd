/*
 * Lets a user pick a destination database in LocationPane1 and fill in profile values in
 * ProfilePane1. On save, the chosen database, its item ID and the profile values as Base64-encoded
 * XML go to the client through hidden fields. The first load checks the installation settings and
 * that each database in the session's "Archive" table can be selected through the Alchemy client,
 * then clears the source path and item in session and shows the panes. Changing the database combo
 * stores the new path in session under "AuDbDestPath" and reloads the profile pane. Errors reach
 * the client through HiddenError and, when a log text is given, the event log.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Diagnostics;
using System.Threading;
using EventViewer;
using Telerik.Web.UI;
using Telerik.Web.UI.Upload;
using BusinessLogicLibrary;

namespace DocumentRouter
{
    public class UploadProfile : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;
        protected System.Web.UI.WebControls.ImageButton btnSave;
        protected GenericControls.LocationPane LocationPane1;
        protected GenericControls.ProfilePane ProfilePane1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.HiddenField HiddenError;
        protected System.Web.UI.WebControls.HiddenField HiddenDatabase;
        protected System.Web.UI.WebControls.HiddenField HiddenDBPath;
        protected System.Web.UI.WebControls.HiddenField HiddenProfiles;
        protected Telerik.Web.UI.RadFormDecorator RadFormDecorator1;

        #region Web Form Designer generated code

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The database combo of LocationPane1 is hooked during OnInit, so the handler is in
            // place when the change event is raised after Load.
            My_InitializeComponent();

            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
           
            this.btnSave.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
        }

        private void My_InitializeComponent()
        {
            LocationPane1.dpDatabase.SelectedIndexChanged += new System.EventHandler(DatabaseChanged);
        }
        #endregion

        /// <summary>
        /// Either argument may be null or empty and is then skipped. sText is the message for the
        /// client and sLogError the event log entry. Each call overwrites HiddenError, so only the
        /// last sText of a request reaches the client.
        /// </summary>
        public void SetError(string sText, string sLogError)
        {
            try
            {
                if (!string.IsNullOrEmpty(sText))
                {
                    HiddenError.Value = sText;
                }
                if (!string.IsNullOrEmpty(sLogError))
                {
                    EventLogger.LogEvent(sLogError, EventLogEntryType.Error);

                }
            }
            catch (Exception)
            {
            }
        }


        #region browser events

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The four hidden fields are cleared on every request, so a value set by btnSave_Click
            // or SetError reaches the client only once.
            HiddenError.Value = "";
            HiddenDatabase.Value = "";
            HiddenDBPath.Value = "";
            HiddenProfiles.Value = "";


            ClientScript.RegisterOnSubmitStatement(this.GetType(), "mysubmit", "ShowWait();");

            if (!this.Page.IsPostBack)
            {
                InitScreen();

                // Each failed check returns after SetError, so EnableRightPane is never called and
                // the panes are not shown by this code.
                if (!ValidateAll())
                {
                    return;
                }

                if (!tempAddDatabases())
                {
                    return;
                }

                // The source path and item in session are reset on every first load.
                BLSA_SessionManager.SetString(this.Page, "AuDbSourcePath", "");
                BLSA_SessionManager.SetString(this.Page, "AuDbSourceItem", "");
                EnableRightPane();

                // With no database selected yet, the profile controls stay hidden until
                // DatabaseChanged fills them.
                if (string.IsNullOrEmpty(LocationPane1.GetSelectedDatabase()))
                {
                    ProfilePane1.HideControls();
                    return;
                }


            }
            else
            {
                // On postbacks the combos are updated from the page before the change and save
                // handlers run.
                LocationPane1.UpdateCombos(this.Page);
            }
        }


        #endregion


        #region Upload Controls

        private bool ValidateAll()
        {
            if (!BLVA_ValidateSettingsMgr.ValidateAll(this))
            {
                SetError("Applicatie is niet goed geinstalleerd, neem contact op met uw beheerder.", BLAB_AbstractBusinessClass.Error);
                return false;
            }

            return true;
        }

        private void InitScreen()
        {
        }

        #endregion

        // Checks that every archive database can be selected
        private bool tempAddDatabases()
        {
            Alchemy.AlchemyClient oAlchemy = BLSA_SessionManager.GetAlchemy(this);
            AltaLix.Database database = null;
            string[] sDatabases = null;

            if (!oAlchemy.GetCurrentDatabases(ref sDatabases))
            {
                SetError("Momenteel kan er geen verbinding worden gemaakt met de documenten database. Probeer het later nogmaals of neem contact op met uw beheerder.", oAlchemy.GetError());
                return false;
            }

            DataTable table = BLSA_SessionManager.GetTable(this.Page, "Archive");

            foreach (DataRow row in table.Rows)
            {
                string sDBSource = row["auDBPath"].ToString();
                if (!oAlchemy.SelectDatabase(sDBSource, ref database, "", "", "", true, true))
                {
                    oAlchemy.PathToAlchemyPath(ref sDBSource);
                    string sError = string.Format("Error, kan database '{0}' niet lezen: '{1}'", sDBSource, oAlchemy.GetError());
                    SetError("Momenteel kan er geen verbinding worden gemaakt met de documenten database. Probeer het later nogmaals of neem contact op met uw beheerder.", sError);
                    return false;
                }
            }
            
            return true;
        }

        // Show the panes to the user
        private void EnableRightPane()
        {
            LocationPane1.Visible = true;
            ProfilePane1.Visible = true;
            btnSave.Visible = true;
            // The profile pane is put in Move mode each time the panes are shown.
            ProfilePane1.Mode = GenericControls.ProfilePane.eMode.Move;
        }

        //Triggered by: SelectedIndexChanged (Combobox dpDatabase)
        // Refresh all profile info (profile Fields and Locations)
        // Destination db has been changed!!
        private void DatabaseChanged(object Sender, EventArgs e)
        {
            // The combo's value is stored in session under AuDbDestPath, then the profile pane is
            // refreshed and refilled for the path it reports.
            string sPath = LocationPane1.dpDatabase.SelectedValue;
            BusinessLogicLibrary.BLSA_SessionManager.SetString(this.Page, "AuDbDestPath", sPath);
            ProfilePane1.Refresh();
            string sDbPath = ProfilePane1.GetDatabasePath(this);
            RefreshProfile(sDbPath);
        }

        private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
          
            try
            {
                string sDatabase = LocationPane1.GetSelectedDatabase();
                string sDbPath = LocationPane1.GetSelectedItemID().ToString();
                string sProfiles = "";

                // An empty database or an item ID of -1 counts as no selection.
                if ((string.IsNullOrEmpty(sDatabase)) || (sDbPath == "-1"))
                {
                    SetError("Er moet een database geselecteerd worden", "");
                    return;
                }

                string sError = "";

                // first validate the profiles
                if (!ProfilePane1.ValidateData(ref sError))
                {
                    // Validation and XML building each report their own message through sError and
                    // stop the save, with nothing logged.
                    SetError(sError, "");
                    return;
                }

                if (!ProfilePane1.GetProfileValuesXML(ref sProfiles, ref sError))
                {
                    SetError(sError, "");
                    return;
                }
                HiddenDatabase.Value = sDatabase;
                HiddenDBPath.Value = sDbPath;
                // Encoding the UTF-8 bytes as Base64 lets the XML sit in a hidden field without
                // its markup; for example, "<a/>" becomes "PGEvPg==".
                HiddenProfiles.Value = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(sProfiles));
            }
            catch (Exception ex)
            {
                // The user gets a generic message, and the event log gets the exception text.
                SetError("Fout met bewaren document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.", "Exception in Save: " + ex.Message);
            }
            
        }


        /// <summary>
        /// Runs nine steps, i from 0 to 8 because the loop stops at total - 1, about 100 ms apart,
        /// writing step counts and the file name into the Telerik progress context. The loop stops
        /// early when the client disconnects. The method returns false only when an exception is
        /// caught.
        /// </summary>
        private bool ProgressUpdateContext(UploadedFile file)
        {
            

            try
            {
                int total = 10;
                RadProgressContext progress = RadProgressContext.Current;

                for (int i = 0; i < total - 1; i++)
                {
                    progress["SecondaryTotal"] = total.ToString();
                    progress["SecondaryValue"] = i.ToString();
                    progress["SecondaryPercent"] = i.ToString();
                    progress["CurrentOperationText"] = file.GetName() + " wordt verwerkt...";

                    if (!Response.IsClientConnected)
                    {
                        //Cancel button was clicked.
                        break;
                    }
                    Thread.Sleep(100);
                }
                return true;
            }
            catch (Exception ex)
            {
                SetError("Fout met verwerken document. Probeer het later nogmaals of neem contact op met uw beheerder.", "Error in ProgressUpdateContext: [" + ex.Message +"]") ;
                
                return false;
            }
        }

        /// <summary>
        /// An empty path hides the profile controls. Otherwise the pane fills its profile combo,
        /// applies the selected profile and fills the lookup tables for that path, in that order.
        /// On exception it reports the error with the path and returns false; DatabaseChanged does
        /// not read the result.
        /// </summary>
        private bool RefreshProfile(string sPath)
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
                SetError("Fout met ophalen document gegevens. Probeer het later nogmaals of neem contact op met uw beheerder.", "Error in RefreshProfile: [" + ex.Message + "] DB:" + sPath);
                return false;
            }


        }


    }

}

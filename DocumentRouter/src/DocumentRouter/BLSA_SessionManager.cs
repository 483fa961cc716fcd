/*
 * Provides a static helper layer for ASP.NET pages, plus a small builder that appends image-button
 * rows to a table. The settings store is a DataSet read from ~/Data/auSettings.xml. Each session
 * caches it together with a timestamp, so reads go GetSettings, then RefreshXML, then Session, and
 * the set is reloaded whenever the file on disk is newer than that stamp. Every load passes
 * through CheckSettingsColumns, which adds missing tables and columns and then writes the upgraded
 * file back. Permissions come from the Authorization table, matched by user name or by group
 * membership, and HasPermissions narrows them further with switches in the Settings table. One
 * AlchemyClient is kept in application state and shared by all sessions.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web;
using System.Diagnostics;
using System.Reflection;
using System.Web.UI.WebControls;
using System.Drawing;
using Alchemy;
using EventViewer;
using DocumentRouter;
using System.IO;

namespace DocumentRouter
{
    /// <summary>
    /// Builds one image button and adds it to a caller's table as a single-cell row of its own.
    /// </summary>
    public class BtnBuilder
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; only the four-argument
        /// constructor creates the button.
        /// </summary>
        public System.Web.UI.WebControls.ImageButton imgbtn;

        public BtnBuilder()
        {
        }
        /// <summary>
        /// Creates the button, wraps it in a cell 50 units high, puts the cell in a new row, and
        /// appends that row to tbContent. Each call adds exactly one row, so calling it repeatedly
        /// stacks buttons vertically in call order.
        /// </summary>
        public BtnBuilder(string sBtnID, string sToolTip, string sUrl, ref System.Web.UI.WebControls.Table tbContent)
        {
            imgbtn = new System.Web.UI.WebControls.ImageButton();
            imgbtn.ID = sBtnID;
            imgbtn.ToolTip = sToolTip;
            // Clicking the button does not trigger page validation, and with view state off the
            // button's properties are rebuilt on every request rather than restored.
            imgbtn.CausesValidation = false;
            imgbtn.EnableViewState = false;
            imgbtn.ForeColor = System.Drawing.Color.FromArgb(156, 0, 89);
            imgbtn.ImageUrl = sUrl;
            imgbtn.AlternateText = "V";
            imgbtn.CssClass = "ImgButton";

            // The cell is aligned middle-left so the button sits at the left edge, centred
            // vertically within the fixed height.
            System.Web.UI.WebControls.TableCell tcell = new System.Web.UI.WebControls.TableCell();
            tcell.Controls.Add(imgbtn);
            tcell.Height = 50;

            tcell.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
            tcell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
            System.Web.UI.WebControls.TableRow trow = new System.Web.UI.WebControls.TableRow();
            trow.Cells.Add(tcell);
            tbContent.Rows.Add(trow);
        }
    }
}

namespace BusinessLogicLibrary
{
    /// <summary>
    /// A stateless collection of static helpers. All shared state lives in the page's Session and
    /// Application objects, so every method takes the current Page.
    /// </summary>
    public class BLSA_SessionManager
    {
        #region -- Constructors --
        // ****************************************************************
        // Constructors
        // ****************************************************************
        public BLSA_SessionManager()
        {
        }

        #endregion
        #region -- Methods --
        // ****************************************************************
        // Methods
        // ****************************************************************
        private static String EscapeFilterValue(String sValue)
        {
            // Doubles each single quote so the value can sit inside a quoted literal in a
            // DataTable.Select filter. For example, O'Brien becomes O''Brien and the filter stays
            // Key = 'O''Brien'. A null input gives null, which concatenates as an empty literal.
            return sValue == null ? null : sValue.Replace("'", "''");
        }
        /// <summary>
        /// Returns an empty string when the session key is absent, because calling ToString on the
        /// null entry throws and the catch keeps the empty default.
        /// </summary>
        public static String GetString(Page page, String sKey)
        {
            String result = "";
            try
            {
                result = page.Session[sKey].ToString();
            }
            catch {}
            return result;
        }
        /// <summary>
        /// The value goes into the session unchanged. Storing null makes GetString return an empty
        /// string afterwards.
        /// </summary>
        public static void SetString(Page page, String sKey, String sValue)
        {
            page.Session[sKey] = sValue;
        }
        /// <summary>
        /// Reads the Value column of the first row in the Settings table whose Key column equals
        /// sKey. A missing table, missing key, or failed load all give an empty string.
        /// </summary>
        public static String GetAppSetting(Page page, String sKey)
        {
            String result = "";

            try
            {
                // GetSettings may reload the file here if another request has rewritten it since
                // this session last cached it.
                DataRow[] rows = GetSettings(page).Tables["Settings"].Select("Key = '" + EscapeFilterValue(sKey) + "'");
                if (rows.Length > 0)
                { 
                    result = rows[0]["Value"].ToString();
                }
            }
            catch {}
            return result;
        }
        /// <summary>
        /// Updates the matching Settings row, or appends a new one, and then writes the whole
        /// DataSet to disk. It returns false if anything throws, including a missing Settings
        /// table.
        /// </summary>
        public static bool SetAppSetting(Page page, String sKey, String sValue)
        {
            try
            {
                // Only the first matching row is updated. Any later duplicates with the same key
                // keep their old values.
                DataRow[] row = GetSettings(page).Tables["Settings"].Select("Key = '" + EscapeFilterValue(sKey) + "'");
                if (row.Length > 0)
                { 
                    row[0]["Value"] = sValue;
                }
                else
                { 
                    // A new row gets one more than the highest existing Id. For example, with Ids
                    // 1, 2 and 5 the descending select puts 5 first, so the new row gets Id 6.
                    // With no row above zero it starts at 1.
                    int nId = 1;
                    DataRow[] rows = GetSettings(page).Tables["Settings"].Select("Id > 0", "Id desc");
                    if (rows.Length > 0)
                    { 
                        // Goes through ToString and int.Parse, so an Id that does not parse as an
                        // integer makes the whole call return false.
                        nId = int.Parse(rows[0]["Id"].ToString()) + 1;
                    }
                    // Each GetSettings call here returns the same cached DataSet, because the file
                    // has not been written yet and RefreshXML sees no newer timestamp.
                    DataRow newRow = GetSettings(page).Tables["Settings"].NewRow();
                    newRow["Id"] = nId;
                    newRow["Key"] = sKey;
                    newRow["Value"] = sValue;
                    GetSettings(page).Tables["Settings"].Rows.Add(newRow);
                }

                // Every successful change is saved straight to the file. That makes the file newer
                // than the stamp in this session, so the next GetSettings call reloads it. A failed
                // save returns false.
                return SaveAppSettingsXML(page);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Shorthand for reading a column from the first row of the table named Setting, which is a
        /// different table from Settings used by GetAppSetting.
        /// </summary>
        public static String GetSetting(Page page, String sKey)
        {
            return GetSetting(page, "Setting", sKey);
        }
        /// <summary>
        /// Reads column sKey from the first row of table sParagraph. An empty table, a missing
        /// table or column, or a null cell all come back as an empty string.
        /// </summary>
        public static String GetSetting(Page page, String sParagraph, String sKey)
        {
            String result = "";
            try
            {
                result = GetSettings(page).Tables[sParagraph].Rows[0][sKey].ToString();
            }
            catch
            {}
            return result;
        }
        /// <summary>
        /// Returns column sKey of the first row that matches sCondition, ordered by sSort. Both are
        /// used as DataTable.Select expressions exactly as given, so any literal values inside
        /// sCondition must already be quoted by the caller.
        /// </summary>
        public static String GetSetting(Page page, String sParagraph, String sCondition, String sSort, String sKey)
        {
            String result = "";
            try
            {
                DataRow[] rows = GetSettings(page).Tables[sParagraph].Select(sCondition, sSort);
                if (rows.Length > 0)
                { 
                    result = rows[0][sKey].ToString();
                }
            }
            catch
            {}
            return result;
        }
        /// <summary>
        /// Returns the Report table, which CheckSettingsColumns creates on load when the file lacks
        /// it.
        /// </summary>
        public static System.Data.DataTable GetReports(Page page)
        {
            return GetTable(page,"Report");
        }

        /// <summary>
        /// Returns null when the named table does not exist, since the DataSet table indexer
        /// returns null for unknown names.
        /// </summary>
        public static DataTable GetTable(Page page, string sParagraph)
        {
            // These two names are served from LookupManager's DataSet instead of the settings
            // file.
            if (sParagraph == "Lookups" || sParagraph == "LookupValues")
                return LookupManager.GetLookups(page).Tables[sParagraph];
            else
                return GetSettings(page).Tables[sParagraph];
        }
        /// <summary>
        /// Decides whether this session's cached settings are stale and, if so, reloads, upgrades
        /// and re-caches them. It reloads when nothing is cached, when the stored stamp is older
        /// than the file's last write time, or when the stamp is missing or not a DateTime. For
        /// example, with a stamp of 10:00 and a file written at 10:05, the file is reloaded.
        /// </summary>
        public static void RefreshXML(Page page)
        {
            bool bReloadXMLFile = false;
            // Both the read path and SaveAppSettingsXML use this same application-relative file.
            String sXMLFilename = page.Server.MapPath("~/Data/auSettings.xml");
            FileInfo fi = new FileInfo(sXMLFilename);
            DateTime dtFile = fi.LastWriteTime;

            if (page.Session["auSettings"] == null)
            { 
                bReloadXMLFile = true;
            }
            else
            {
                try
                { 
                    // A missing stamp makes this unboxing cast throw, and the catch below then
                    // forces a reload.
                    DateTime dtXml = (DateTime)page.Session["auXmlChanged"];
                    if (dtXml < dtFile)
                    { 
                        bReloadXMLFile = true;
                    }
                }
                catch
                {
                    bReloadXMLFile = true;
                }
            }

            if (bReloadXMLFile)
            { 
                DataSet dsSettings = new DataSet();

                // A missing or malformed file throws here, and the exception is not caught in this
                // method, so it reaches the caller.
                dsSettings.ReadXml(sXMLFilename);
                bool bNeedsSave = false;

                // Adds any missing tables, columns and the default Authorization row before the
                // set is cached. bNeedsSave reports whether anything was added.
                CheckSettingsColumns(dsSettings, ref bNeedsSave);

                try
                {
                    // The upgraded set is written back with its schema, so column types such as
                    // Boolean and Int32 survive the next ReadXml.
                    if (bNeedsSave)
                    { 
                        dsSettings.AcceptChanges();
                        dsSettings.WriteXml(sXMLFilename, System.Data.XmlWriteMode.WriteSchema);
                        // The stamp is taken after the write, so it is not older than the file's
                        // new write time and the next call does not reload again. If the write
                        // fails, the original file time is kept and the upgraded set is cached
                        // anyway.
                        dtFile = DateTime.Now;
                    }
                }
                catch {}
                // The DataSet and its stamp are stored together. GetSettings relies on the set
                // being present after this method runs.
                page.Session["auSettings"] = dsSettings;
                page.Session["auXmlChanged"] = dtFile;
            }
        }
        /// <summary>
        /// Brings a freshly read settings DataSet up to the shape the rest of this class expects.
        /// Any exception stops the remaining checks silently, leaving bNeedsSave set for whatever
        /// was already added. Each addition is guarded by a Contains check, so running it again on
        /// an already upgraded set changes nothing and leaves bNeedsSave false.
        /// </summary>
        static void CheckSettingsColumns( DataSet dsSettings, ref bool bNeedsSave)
        {
            try
            {
                // ProfileField, SendTo and Archive are only upgraded when the file already has
                // them. Report, ProfileOrder and Authorization are created when absent.
                if (dsSettings.Tables.Contains("ProfileField"))
                { 
                    DataTable dt = dsSettings.Tables["ProfileField"];
                    if (! dt.Columns.Contains("DisplayText"))
                    {
                        // Passing a Type built from its full name keeps the column typed as String
                        // in the schema written back to the file.
                        dt.Columns.Add("DisplayText", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("ReadOnly"))
                    {
                        // The boolean columns carry a default value, so rows added later without
                        // setting them hold a parseable value rather than a null cell.
                        DataColumn dco = new DataColumn("ReadOnly",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("RegEx"))
                    {
                        dt.Columns.Add("RegEx", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("RegExMessage"))
                    {
                        dt.Columns.Add("RegExMessage", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("DefaultValue"))
                    {
                        dt.Columns.Add("DefaultValue", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("TriggerClientUpdate"))
                    {
                        DataColumn dco = new DataColumn("TriggerClientUpdate",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                }
                // A table added here starts with no columns. The block that follows then adds all
                // of them, beginning with Id.
                if (! dsSettings.Tables.Contains("Report") )
                {
                    dsSettings.Tables.Add("Report");
                    bNeedsSave = true;
                }
                if (dsSettings.Tables.Contains("Report"))
                {
                    DataTable dt = dsSettings.Tables["Report"];
                    if (! dt.Columns.Contains("Id"))
                    {
                        // Id is auto-incrementing, unique and non-null, so rows added through
                        // NewRow get their key without the caller assigning one.
                        DataColumn dco = dt.Columns.Add("Id", System.Type.GetType("System.Int32"));
                        dco.AllowDBNull = false;
                        dco.AutoIncrement = true;
                        dco.Unique = true;
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("Title"))
                    {
                        dt.Columns.Add("Title", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auDBPath"))
                    {
                        dt.Columns.Add("auDBPath", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryField_1"))
                    {
                        dt.Columns.Add("auQryField_1", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryValue_1"))
                    {
                        dt.Columns.Add("auQryValue_1", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryField_2"))
                    {
                        dt.Columns.Add("auQryField_2", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryValue_2"))
                    {
                        dt.Columns.Add("auQryValue_2", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryField_3"))
                    {
                        dt.Columns.Add("auQryField_3", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryValue_3"))
                    {
                        dt.Columns.Add("auQryValue_3", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryField_4"))
                    {
                        dt.Columns.Add("auQryField_4", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryValue_4"))
                    {
                        dt.Columns.Add("auQryValue_4", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryField_5"))
                    {
                        dt.Columns.Add("auQryField_5", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auQryValue_5"))
                    {
                        dt.Columns.Add("auQryValue_5", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("Order"))
                    { 
                        dt.Columns.Add("Order", System.Type.GetType("System.Int32"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("ShowHideButton"))
                    {
                        DataColumn dco = new DataColumn("ShowHideButton",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("ShowDeleteButton"))
                    {
                        DataColumn dco = new DataColumn("ShowDeleteButton",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                }
                // The User column is what GetUserEmail and GetUserFullName match the signed-in
                // name against.
                if (dsSettings.Tables.Contains("SendTo"))
                {
                    DataTable dt = dsSettings.Tables["SendTo"];
                    if (! dt.Columns.Contains("User"))
                    {
                        dt.Columns.Add("User", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                }
                // Existing Archive tables gain ProfileNameField and DeleteSourceItem.
                if (dsSettings.Tables.Contains("Archive"))
                {
                    DataTable dt = dsSettings.Tables["Archive"];
                    if (! dt.Columns.Contains("ProfileNameField"))
                    {
                        dt.Columns.Add("ProfileNameField", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("DeleteSourceItem"))
                    {
                        DataColumn dco = new DataColumn("DeleteSourceItem",  System.Type.GetType("System.Boolean"));
                        // Unlike most flags here, DeleteSourceItem defaults to true.
                        dco.DefaultValue = true;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                }
                // ProfileOrder is created with an auto-incrementing Id followed by field, order,
                // lookup and checkbox columns.
                if (! dsSettings.Tables.Contains("ProfileOrder") )
                {
                    dsSettings.Tables.Add("ProfileOrder");
                    bNeedsSave = true;
                }
                if (dsSettings.Tables.Contains("ProfileOrder"))
                {
                    DataTable dt = dsSettings.Tables["ProfileOrder"];
                    if (! dt.Columns.Contains("Id"))
                    {
                        DataColumn dco = dt.Columns.Add("Id", System.Type.GetType("System.Int32"));
                        dco.AllowDBNull = false;
                        dco.AutoIncrement = true;
                        dco.Unique = true;
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("auDBFile"))
                    {
                        dt.Columns.Add("auDBFile", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("FieldName"))
                    {
                        dt.Columns.Add("FieldName", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("Order"))
                    { 
                        dt.Columns.Add("Order", System.Type.GetType("System.Int32"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("Lookup"))
                    { 
                        dt.Columns.Add("Lookup", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("IsCheckBox"))
                    {
                        DataColumn dco = new DataColumn("IsCheckBox",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("CheckBoxTrue"))
                    { 
                        dt.Columns.Add("CheckBoxTrue", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("CheckBoxFalse"))
                    { 
                        dt.Columns.Add("CheckBoxFalse", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                }
                // Authorization must exist with every flag column, because GetAuthoristations and
                // GetUserAuthoristations parse each flag as a bool.
                if (! dsSettings.Tables.Contains("Authorization") )
                {
                    dsSettings.Tables.Add("Authorization");
                    bNeedsSave = true;
                }
                if (dsSettings.Tables.Contains("Authorization"))
                {
                    DataTable dt = dsSettings.Tables["Authorization"];
                    if (! dt.Columns.Contains("Id"))
                    {
                        DataColumn dco = dt.Columns.Add("Id", System.Type.GetType("System.Int32"));
                        dco.AllowDBNull = false;
                        dco.AutoIncrement = true;
                        dco.Unique = true;
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("Name"))
                    {
                        dt.Columns.Add("Name", System.Type.GetType("System.String"));
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("Group"))
                    {
                        DataColumn dco = new DataColumn("Group",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("IsAdmin"))
                    {
                        DataColumn dco = new DataColumn("IsAdmin",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("AllowAdd"))
                    {
                        DataColumn dco = new DataColumn("AllowAdd",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("AllowSendTo"))
                    {
                        DataColumn dco = new DataColumn("AllowSendTo",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("AllowReport"))
                    {
                        DataColumn dco = new DataColumn("AllowReport",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("AllowSearch"))
                    {
                        DataColumn dco = new DataColumn("AllowSearch",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("AllowProfile"))
                    {
                        DataColumn dco = new DataColumn("AllowProfile",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    // AllowHelp is the one permission that defaults to true.
                    if (! dt.Columns.Contains("AllowHelp"))
                    {
                        DataColumn dco = new DataColumn("AllowHelp",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = true;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    if (! dt.Columns.Contains("AllowActionReport"))
                    {
                        DataColumn dco = new DataColumn("AllowActionReport",  System.Type.GetType("System.Boolean"));
                        dco.DefaultValue = false;
                        dt.Columns.Add(dco);
                        bNeedsSave = true;
                    }
                    // An empty Authorization table is seeded with a group row named Administrators
                    // that has every right. Membership of that role therefore grants full access
                    // until other rows are added.
                    if (dt.Rows.Count == 0)
                    {
                        DataRow dr = dt.NewRow();
                        dr["Name"] = "Administrators";
                        dr["Group"] = true;
                        dr["IsAdmin"] = true;
                        dr["AllowAdd"] = true;
                        dr["AllowSendTo"] = true;
                        dr["AllowReport"] = true;
                        dr["AllowSearch"] = true;
                        dr["AllowProfile"] = true;
                        dr["AllowHelp"] = true;
                        dr["AllowActionReport"] = true;
                        dt.Rows.Add(dr);
                        bNeedsSave = true;
                    }
              }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns this session's settings DataSet, calling RefreshXML first so a newer file on
        /// disk replaces the cached copy. Every settings and permission lookup in this class goes
        /// through here.
        /// </summary>
        public static System.Data.DataSet GetSettings(Page page)
        {
            // When RefreshXML reloads, it stores the set in Session, so this call then takes the
            // cached branch below. The first branch repeats the same load, upgrade and stamp steps
            // if the session entry is still empty.
            RefreshXML(page);
            System.Data.DataSet result = null;

            if (page.Session["auSettings"] == null)
            { 
                String sXMLFilename = page.Server.MapPath("~/Data/auSettings.xml");
                FileInfo fi = new FileInfo(sXMLFilename);
                DateTime dtFile = fi.LastWriteTime;

                result = new DataSet();
                result.ReadXml(sXMLFilename);
                bool bNeedsSave = false;

                CheckSettingsColumns(result, ref bNeedsSave);

                try
                {
                    if (bNeedsSave)
                    { 
                        result.AcceptChanges();
                        result.WriteXml(sXMLFilename, System.Data.XmlWriteMode.WriteSchema);
                        dtFile = DateTime.Now;
                    }
                }
                catch {}
                page.Session["auSettings"] = result;
                page.Session["auXmlChanged"] = dtFile;
            }
            else
            { 
                // The cached DataSet is the same object on every call, so edits made through it,
                // as in SetAppSetting, are visible to later reads in this session before any save.
                result = (System.Data.DataSet)page.Session["auSettings"];
            }
            return result;
        }
        /// <summary>
        /// Writes the session's settings DataSet over the file and returns false on any failure.
        /// </summary>
        static private bool SaveAppSettingsXML(Page page)
        {
            try
            {
                String sXMLFilename = page.MapPath("~/Data/auSettings.xml");
                System.Data.DataSet dsSettings = GetSettings(page);
                // Committing the changes first means the file holds the current values without
                // pending-change state.
                dsSettings.AcceptChanges();
                // Including the schema keeps typed columns and the Id auto-increment settings on
                // reload. The new write time also makes other sessions' cached copies stale.
                dsSettings.WriteXml(sXMLFilename, System.Data.XmlWriteMode.WriteSchema);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the authenticated identity's name, which may include a backslash-separated
        /// prefix that the SendTo lookups strip when needed.
        /// </summary>
        public static String GetUsername(Page page)
        {
            return page.User.Identity.Name;
        }
        /// <summary>
        /// Wraps the role check so that any exception counts as not in the group.
        /// </summary>
        static public Boolean IsUserInGroup(Page page, String sGroup)
        {
            try
            {
                return page.User.IsInRole(sGroup);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the IsAdmin flag resolved by GetUserAuthoristations, either from the user's own
        /// row or from any group the user belongs to. If no rule applies or a lookup fails, it
        /// returns false.
        /// </summary>
        public static bool HasAdminPermissions(Page page, string sUser)
        {
            try
            {
                bool bIsGROUP = false;
                bool bIsAdmin = false;
                bool bAllowAdd = false;
                bool bAllowMove = false;
                bool bAllowSendTo = false;
                bool bAllowReport = false;
                bool bAllowSearch = false;
                bool bAllowProfile = false;
                bool bAllowHelp = false;
                bool bAllowActionReport = false;

                if (GetUserAuthoristations(page, sUser,
                    ref bIsGROUP,
                    ref bIsAdmin,
                    ref bAllowAdd,
                    ref bAllowMove,
                    ref bAllowSendTo,
                    ref bAllowReport,
                    ref bAllowSearch,
                    ref bAllowProfile,
                    ref bAllowHelp,
                    ref bAllowActionReport))
                { 
                    // Only IsAdmin matters here, and the other resolved flags are discarded.
                    return bIsAdmin;
                }
                else
                { 
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the flags from the first Authorization row whose Name equals sName. It returns
        /// true only when such a row exists and every flag parses.
        /// </summary>
        public static bool GetAuthoristations(Page page, string sName,
            ref bool bIsGroup,
            ref bool bIsAdmin,
            ref bool bAllowAdd,
            ref bool bAllowMove,
            ref bool bAllowSendTo,
            ref bool bAllowReport,
            ref bool bAllowSearch,
            ref bool bAllowProfile,
            ref bool bAllowHelp,
            ref bool bAllowActionReport)
        {
            try
            {
                // The name is quote-escaped, so names containing apostrophes still form a valid
                // filter.
                string sCond = string.Format("Name = '{0}'", EscapeFilterValue(sName));

                // All outputs are cleared first, so a false return never leaves values from a
                // previous caller's variables.
                bIsGroup = false;
                bIsAdmin = false;
                bAllowAdd = false;
                bAllowMove = false;
                bAllowSendTo = false;
                bAllowReport = false;
                bAllowSearch = false;
                bAllowProfile = false;
                bAllowHelp = false;
                bAllowActionReport = false;

                // GetTable routes Authorization to GetSettings, so this may reload the file.
                System.Data.DataRow[] rows = GetTable(page, "Authorization").Select(sCond);
                if (rows.Length > 0)
                {
                    // bool.Parse accepts only True or False, ignoring case. An empty or null cell
                    // throws, so the method returns false with the flags parsed so far kept and
                    // the rest still false.
                    bIsGroup = bool.Parse(rows[0]["Group"].ToString());
                    bIsAdmin = bool.Parse(rows[0]["IsAdmin"].ToString());
                    bAllowAdd = bool.Parse(rows[0]["AllowAdd"].ToString());
                    // bAllowMove is read from the AllowAdd column, so here the two always match.
                    bAllowMove = bool.Parse(rows[0]["AllowAdd"].ToString());
                    bAllowSendTo = bool.Parse(rows[0]["AllowSendTo"].ToString());
                    bAllowReport = bool.Parse(rows[0]["AllowReport"].ToString());
                    bAllowSearch = bool.Parse(rows[0]["AllowSearch"].ToString());
                    bAllowProfile = bool.Parse(rows[0]["AllowProfile"].ToString());
                    bAllowHelp = bool.Parse(rows[0]["AllowHelp"].ToString());
                    bAllowActionReport = bool.Parse(rows[0]["AllowActionReport"].ToString());
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Reached on a parse failure or a missing Authorization table. In both cases some
                // outputs may already have been set.
                return false;
            }
        }
        /// <summary>
        /// Resolves a user's rights. An Authorization row named exactly after the user wins.
        /// Otherwise the result is the union of all group rows whose Name is a role the user is in.
        /// For example, membership of one group with AllowAdd and another with AllowReport yields
        /// both true.
        /// </summary>
        public static bool GetUserAuthoristations(Page page, string sUser,
            ref bool bIsGroup,
            ref bool bIsAdmin,
            ref bool bAllowAdd,
            ref bool bAllowMove,
            ref bool bAllowSendTo,
            ref bool bAllowReport,
            ref bool bAllowSearch,
            ref bool bAllowProfile,
            ref bool bAllowHelp,
            ref bool bAllowActionReport)
        {
            try
            {
                // When a direct row exists and parses, group memberships are not consulted at all.
                if (GetAuthoristations(page, sUser,
                    ref bIsGroup,
                    ref bIsAdmin,
                    ref bAllowAdd,
                    ref bAllowMove,
                    ref bAllowSendTo,
                    ref bAllowReport,
                    ref bAllowSearch,
                    ref bAllowProfile,
                    ref bAllowHelp,
                    ref bAllowActionReport))
                { 
                    return true;
                }
                else
                { 
                    // The fallback marks the result as group-derived and starts every right at
                    // false, so rights can only be switched on by a matching group.
                    bIsGroup = true;
                    bIsAdmin = false;
                    bAllowAdd = false;
                    bAllowMove = false;
                    bAllowSendTo = false;
                    bAllowReport = false;
                    bAllowSearch = false;
                    bAllowProfile = false;
                    bAllowHelp = false;
                    bAllowActionReport = false;

                    // Only rows flagged as groups are considered for role matching.
                    string sCond = string.Format("Group = true");
                    System.Data.DataRow[] rows = GetTable(page, "Authorization").Select(sCond);
                    if (rows.Length > 0)
                    { 
                        foreach (System.Data.DataRow dr in rows)
                        { 
                            // Rows for roles the user is not in are skipped. Each matching row can
                            // only turn a flag on, never off.
                            if (IsUserInGroup(page, dr["Name"].ToString()))
                            { 
                                // An unparseable flag in any group row, even one the user is not
                                // in, throws only if that row is reached through a matching role.
                                // The catch then returns false.
                                if (bool.Parse(dr["IsAdmin"].ToString()))
                                {
                                    bIsAdmin = true;
                                }
                                if (bool.Parse(dr["AllowAdd"].ToString()))
                                {
                                    bAllowAdd = true;
                                }
                                if (bool.Parse(dr["AllowAdd"].ToString()))
                                {
                                    bAllowMove = true;
                                }
                                if (bool.Parse(dr["AllowSendTo"].ToString()))
                                {
                                    bAllowSendTo = true;
                                }
                                if (bool.Parse(dr["AllowReport"].ToString()))
                                {
                                    bAllowReport = true;
                                }
                                if (bool.Parse(dr["AllowSearch"].ToString()))
                                {
                                    bAllowSearch = true;
                                }
                                if (bool.Parse(dr["AllowProfile"].ToString()))
                                {
                                    bAllowProfile = true;
                                }
                                if (bool.Parse(dr["AllowHelp"].ToString()))
                                {
                                    bAllowHelp = true;
                                }
                                if (bool.Parse(dr["AllowActionReport"].ToString()))
                                {
                                    bAllowActionReport = true;
                                }
                            }
                        }
                        // True means group rows exist, not that the user matched one. A user in no
                        // group gets true with all rights false and bIsGroup true.
                        return true;
                    }
                    else
                    {
                        // There is neither a user row nor any group row, so no rule applies.
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the resolved AllowHelp flag, and false when no rule applies or resolution fails.
        /// </summary>
        public static bool HasHelpPermissions(Page page, string sUser)
        {
            try
            {
                bool bIsGROUP = false;
                bool bIsAdmin = false;
                bool bAllowAdd = false;
                bool bAllowMove = false;
                bool bAllowSendTo = false;
                bool bAllowReport = false;
                bool bAllowSearch = false;
                bool bAllowProfile = false;
                bool bAllowHelp = false;
                bool bAllowActionReport = false;

                if (GetUserAuthoristations(page, sUser,
                    ref bIsGROUP,
                    ref bIsAdmin,
                    ref bAllowAdd,
                    ref bAllowMove,
                    ref bAllowSendTo,
                    ref bAllowReport,
                    ref bAllowSearch,
                    ref bAllowProfile,
                    ref bAllowHelp,
                    ref bAllowActionReport))
                { 
                    return bAllowHelp;
                }
                else
                { 
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Resolves the user's rights and then lets application-wide switches in the Settings table
        /// withdraw them. A switch can turn a right off but never grant one the user lacks.
        /// </summary>
        public static bool HasPermissions(Page page, string sUser,
            ref bool bIsAdmin,
            ref bool bAllowAdd,
            ref bool bAllowMove,
            ref bool bAllowSendTo,
            ref bool bAllowReport,
            ref bool bAllowSearch,
            ref bool bAllowProfile,
            ref bool bAllowHelp,
            ref bool bAllowActionReport)
        {
            try
            {
                // The group marker is needed only as an argument and is not returned to the
                // caller.
                bool bIsGroup = false;
                bIsAdmin = false;
                bAllowAdd = false;
                bAllowMove = false;
                bAllowSendTo = false;
                bAllowReport = false;
                bAllowSearch = false;
                bAllowProfile = false;
                bAllowHelp = false;
                bAllowActionReport = false;

                if (GetUserAuthoristations(page, sUser,
                    ref bIsGroup,
                    ref bIsAdmin,
                    ref bAllowAdd,
                    ref bAllowMove,
                    ref bAllowSendTo,
                    ref bAllowReport,
                    ref bAllowSearch,
                    ref bAllowProfile,
                    ref bAllowHelp,
                    ref bAllowActionReport))
                { 
                    // Add, Search and Profile need their setting to read TRUE, ignoring case and
                    // spaces, so a missing setting (an empty string) disables them. For example, a
                    // user with AllowSearch and no AllowSearch setting ends with false.
                    if (bAllowAdd)
                        bAllowAdd       = GetAppSetting(page, "AllowAdd").Trim().ToUpper() == "TRUE";
                    // Move, SendTo, Report, Help and ActionReport stay on unless their setting
                    // reads FALSE. For example, a missing AllowReport setting gives an empty
                    // string, which is not FALSE, so the right is kept.
                    if (bAllowMove)
                        bAllowMove       = GetAppSetting(page, "AllowMove").Trim().ToUpper() != "FALSE";
                    if (bAllowSendTo)
                        bAllowSendTo    = GetAppSetting(page, "AllowSendTo").Trim().ToUpper() != "FALSE";
                     if (bAllowReport)
                        bAllowReport    = GetAppSetting(page, "AllowReport").Trim().ToUpper() != "FALSE";
                    if (bAllowSearch)
                        bAllowSearch    = GetAppSetting(page, "AllowSearch").Trim().ToUpper() == "TRUE";
                    if (bAllowProfile)
                        bAllowProfile   = GetAppSetting(page, "AllowProfile").Trim().ToUpper() == "TRUE";
                    if (bAllowHelp)
                        bAllowHelp      = GetAppSetting(page, "AllowHelp").Trim().ToUpper() != "FALSE"  ;
                    if (bAllowActionReport)
                        bAllowActionReport = GetAppSetting(page, "AllowActionReport").Trim().ToUpper() != "FALSE";

                    // True means a rule was found. The individual flags still carry the outcome.
                    return true;
                }
                else
                { 
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
		/// <summary>
		/// Finds the signed-in user's row in the SendTo table and returns its E-mail column. The
		/// name is tried first as given, then without any prefix up to the last backslash. No match
		/// or any failure gives an empty string.
		/// </summary>
		public static string GetUserEmail(Page page)
		{
			String sUser;
			
			try
			{	
				sUser = GetUsername(page);
				DataTable dtUser = GetTable(page, "SendTo");
				DataRow[] rows;
                // The full identity name is tried first, so a SendTo entry stored with its prefix
                // matches directly.
                rows = dtUser.Select("User = '" + EscapeFilterValue(sUser) + "'");
                // The retry happens only when the first lookup found nothing and the name contains
                // a backslash. For example, DOMAIN\name is retried as name.
                if (rows.Length == 0 && sUser.LastIndexOf("\\") != -1)
                {
                    sUser = sUser.Substring(sUser.LastIndexOf("\\") + 1);
                    rows = dtUser.Select("User = '" + EscapeFilterValue(sUser) + "'");
                }

                // When several rows match, the first one's address is used.
                if (rows.Length > 0)
					return rows[0]["E-mail"].ToString();
                else
                    return "";
			}
			catch (Exception)
			{
				return "";
			}
		}
        /// <summary>
        /// Uses the same two-step SendTo lookup as GetUserEmail but returns the Name column.
        /// </summary>
        public static string GetUserFullName(Page page)
        {
            String sUser;

            try
            {	
                sUser = GetUsername(page);
				DataTable dtUser = GetTable(page, "SendTo");
				DataRow[] rows;
                rows = dtUser.Select("User = '" + EscapeFilterValue(sUser) + "'");
                if (rows.Length == 0 && sUser.LastIndexOf("\\") != -1)
                {
                    sUser = sUser.Substring(sUser.LastIndexOf("\\") + 1);
                    rows = dtUser.Select("User = '" + EscapeFilterValue(sUser) + "'");
                 }
                // An empty string is returned both for an unknown user and for a blank Name cell.
                if (rows.Length > 0)
                    return rows[0]["Name"].ToString();
                else
                    return "";
            }
            catch (Exception)
            {
                return "";
            }
        }
        public static AlchemyClient GetAlchemy(Page page)
        {
            // The client is built once per application and shared by every session. The null check
            // runs outside the lock, so two requests arriving together can both build a client;
            // under the lock only the first one is kept.
            if (page.Application["ALCHEMY"] == null)
            { 
                // Missing settings come back as empty strings, so an absent license setting falls
                // through to the default case below.
                String sLicense = GetAppSetting(page, "AlchemyLicense");
                auLicense auLicenseToUse;
                // Matching ignores case and surrounding spaces. For example, " Administrator "
                // selects the same license as build.
                switch (sLicense.ToLower().Trim())
                {
                    case "search":
                        auLicenseToUse = auLicense.Search;
                        break;

                    case "build":
                    case "administrator":
                        auLicenseToUse = auLicense.Build;
                        break;

                    case "mailstore":
                        auLicenseToUse = auLicense.MailStore;
                        break;

                    case "indexstation":
                    case "indexingstation":
                    case "indexing station":
                    // Any unrecognised or empty value selects IndexStation.
                    default:
                        auLicenseToUse = auLicense.IndexStation;
                        break;
                }


                AlchemyClient auClientIndexStation = new AlchemyClient(auLicenseToUse);
                // A failed load is only reported through EventLogger. The client is still
                // configured, stored and returned.
                if(!auClientIndexStation.IsAlchemyLoaded())
                    EventLogger.LogEvent("Error loading Alchemy: " + auClientIndexStation.GetError(),
                        EventLogEntryType.Error);
                String sServer = GetAppSetting(page, "AlchemyServer");
                String sPort = GetAppSetting(page, "AlchemyPort");
                // With no port setting the single-argument overload is used. Otherwise the port
                // must be numeric, or Convert.ToInt32 throws and nothing is stored in application
                // state.
                if (sPort == "")
                { 
                    auClientIndexStation.SetHomeServer(sServer);
                }
                else
                { 
                    auClientIndexStation.SetHomeServer(sServer, System.Convert.ToInt32(sPort));
                }
                // This option is set before the client is published, so every session sees a
                // client that is already configured.
                auClientIndexStation.PutOptionString("Search", "SearchUnbuilt", "1");
                page.Application.Lock();
                if (page.Application["ALCHEMY"] == null)
                    page.Application.Add("ALCHEMY", auClientIndexStation);
                page.Application.UnLock();
            }
            // Whichever client was stored first is returned to every caller, including a request
            // whose own newly built client was not kept.
            return (AlchemyClient)page.Application["ALCHEMY"];
        }
        /// <summary>
        /// Reads the file version resource of the assembly containing this class, from the file at
        /// its load location, and returns it as a string.
        /// </summary>
        public static String GetVersion()
        {
            Assembly myAssembly;

            myAssembly = Assembly.GetExecutingAssembly();
            // This reports the FileVersion attribute compiled into the file, which can differ from
            // the assembly version used for binding.
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(myAssembly.Location);
            return myFileVersionInfo.FileVersion;
        }
        

        #endregion


    }
}

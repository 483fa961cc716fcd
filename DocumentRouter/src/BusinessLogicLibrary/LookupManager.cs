/*
 * Keeps a per-session DataSet of lookup lists read from an XML file, and reloads it when the file
 * was written later than the time stored with the session copy. GetLookups calls RefreshXML before
 * returning the session copy. RefreshXML reads the file, lets CheckColumns add any missing tables
 * or columns, and writes the file back when something was added. The query methods turn a lookup
 * name into its ID, edit flag and sort order, then select its value rows. The file path and last
 * error are static and shared by every session, while the data lives under the session keys
 * "auLookups" and "auLookupChanged".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace BusinessLogicLibrary
{
  public class LookupManager
  {
    //--------------------------------
    // Class members
    //--------------------------------
    static string sLookupFile = "~/Data/Lookup.xml";
    /// <summary>
    /// Static, so it holds the last message set by CheckColumns or AddLookup in any session, and it
    /// is never reset.
    /// </summary>
    static string sError = "";

    #region Public access
    /// <summary>
    /// The path is shared by all sessions. A session that already holds lookups reloads from a new
    /// path only when that file's last write time is later than the stored time.
    /// </summary>
    public static string Filename
    {
      get { return LookupManager.sLookupFile; }
      set { LookupManager.sLookupFile = value; }
    }
    // Global Application Error, function fills ''
    public string Error
    {
      get
      {
        // Instance property over the static field, so it shows the last error from any caller.
        return sError;
      }
    }
    #endregion
    #region Public methodes
    // get lookups
    public static DataSet GetLookups(Page page)
    {
      // check if in system, then filename changed
      RefreshXML(page);
      // return dataset
      DataSet dsLookup = null;
      if (page.Session["auLookups"] != null)
      {
        dsLookup = (DataSet)page.Session["auLookups"];
      }
      return dsLookup;
    }
    // Refresh XML - check if changed, get from session or reload file
    public static void RefreshXML(Page page)
    {
      // get file and check if is newer
      bool bLoad = false;
      // A path starting with "~" is application-relative and is mapped to a physical path; any
      // other path is used as it stands.
      string sName = LookupManager.sLookupFile;
      // mapped relativ path indien nodig
      if (sName.StartsWith("~"))
      {
        sName = page.Server.MapPath(sName);
      }
      FileInfo oFile = new FileInfo(sName);
      // A missing file gets the current time, so a stored session copy counts as stale. The reload
      // below then builds the tables and tries to write the file.
      DateTime dtNewChange;
      // indien file niet bestaat, is geen wijziging
      if (oFile.Exists)
        dtNewChange = oFile.LastWriteTime;
      else
        dtNewChange = DateTime.Now;

      // huidige file is aangepast ?
      if (page.Session["auLookups"] == null)
      {
        // aangepast of nieuw
        bLoad = true;
      }
      else
      {
        try
        {
          // A missing or non-DateTime value makes the cast throw and forces a reload. Example:
          // stored 10:00 and file written 10:05 gives a reload; file written 09:55 gives none.
          DateTime dtLastChange = (DateTime)page.Session["auLookupChanged"];
          if (dtLastChange < dtNewChange)
          {
            bLoad = true;
          }
        }
        catch
        {
          bLoad = true;
        }
      }
      if (bLoad)
      {
        DataSet dsLookup = new DataSet();
        if (oFile.Exists)
          dsLookup.ReadXml(sName);

        bool bNeedsSave = false;
        // A failed check is only logged, and the partly checked set is still stored in the
        // session.
        if (!CheckColumns(dsLookup, ref bNeedsSave))
        {
          EventViewer.EventLogger.LogEvent("Error checking layout lookups [" + sName + "]: " + LookupManager.sError, System.Diagnostics.EventLogEntryType.Error);
        }
        try
        {
          // indien er colums zijn aangepast ivm nieuwste wijziging, file opnieuw opslaan
          if (bNeedsSave == true)
          {
            // Marks every row unchanged, then writes the whole set with its schema so the added
            // columns and constraint are kept in the file.
            dsLookup.AcceptChanges();
            dsLookup.WriteXml(sName, XmlWriteMode.WriteSchema);

            // Now is taken after the write, so it is not earlier than the file's new write time.
            // The session's own save therefore does not trigger another reload.
            dtNewChange = System.DateTime.Now;
          }
        }
        catch (Exception e)
        {
          // On a failed save the stored time stays the file's old write time. The next call sees
          // no newer file and keeps this in-memory set.
          EventViewer.EventLogger.LogEvent("Error saving Lookups file [" + sName + "]: " + e.Message, System.Diagnostics.EventLogEntryType.Error);
        }

        // update session
        page.Session["auLookups"] = dsLookup;
        // Later calls to RefreshXML compare the file's write time against this value.
        page.Session["auLookupChanged"] = dtNewChange;
      }
    }
    /// <summary>
    /// Adds each missing table and column with its type and defaults, and sets bNeedsSave whenever
    /// it adds anything; it never clears the flag. On an exception it stores the message in sError
    /// and returns false, keeping any changes made before the failure.
    /// </summary>
    private static bool CheckColumns(DataSet dsLookup, ref bool bNeedsSave)
    {
      try
      {
        // LOOKUPS
        if (!dsLookup.Tables.Contains("Lookups"))
        {
          dsLookup.Tables.Add("Lookups");
          bNeedsSave = true;
        }
        if (dsLookup.Tables.Contains("Lookups"))
        {
          DataTable dtLookup = dsLookup.Tables["Lookups"];

          if (!dtLookup.Columns.Contains("LookupID"))
          {
            // LookupID is required, unique and auto-incremented, so rows added without an ID, as
            // in AddLookup, get one.
            DataColumn colNg = dtLookup.Columns.Add("LookupID", Type.GetType("System.Int32"));
            colNg.AllowDBNull = false;
            colNg.AutoIncrement = true;
            colNg.Unique = true;
            bNeedsSave = true;
          }
          if (!dtLookup.Columns.Contains("LookupName"))
          {
            dtLookup.Columns.Add("LookupName", Type.GetType("System.String"));
            bNeedsSave = true;
          }
          // controle op toevoeging van command definities aan de reportrij
          if (!dtLookup.Columns.Contains("CanEdit"))
          {
            DataColumn col1 = new DataColumn("CanEdit", Type.GetType("System.Boolean"));
            col1.DefaultValue = false;
            col1.ExtendedProperties.Add("Description", "Can add values that are not in this lookup list");

            dtLookup.Columns.Add(col1);
            // Changed......
            bNeedsSave = true;
          }
          if (!dtLookup.Columns.Contains("SortType"))
          {
            // "Text", "Value", "TextDesc", "ValueDesc"
            DataColumn col = new DataColumn("SortType", Type.GetType("System.String"));
            // GetLookupInfoFromName reads this value without regard to case.
            col.DefaultValue = "Text";
            col.ExtendedProperties.Add("Description", "SortType: None, Text, Value, TextDesc, ValueDesc");

            dtLookup.Columns.Add(col);
            // Changed......
            bNeedsSave = true;
          }
          if (!dtLookup.Columns.Contains("ShowInHelp"))
          {
            DataColumn col1 = new DataColumn("ShowInHelp", Type.GetType("System.Boolean"));
            // Defaulting to true puts new lookups in the help-only list of GetLookupNames.
            col1.DefaultValue = true;

            dtLookup.Columns.Add(col1);
            // Changed......
            bNeedsSave = true;
          }
        }

        //  LOOKUP-VALUES
        if (!dsLookup.Tables.Contains("LookupValues"))
        {
          dsLookup.Tables.Add("LookupValues");
          bNeedsSave = true;
        }
        if (dsLookup.Tables.Contains("LookupValues"))
        {
          DataTable dtLookupValues = dsLookup.Tables["LookupValues"];
          if (!dtLookupValues.Columns.Contains("ID"))
          {
            DataColumn col = dtLookupValues.Columns.Add("ID", Type.GetType("System.Int32"));
            col.AllowDBNull = false;
            col.AutoIncrement = true;
            col.Unique = true;
            bNeedsSave = true;
          }
          if (!dtLookupValues.Columns.Contains("LookupID"))
          {
            DataColumn colNg = dtLookupValues.Columns.Add("LookupID", Type.GetType("System.Int32"));
            colNg.AllowDBNull = false;
            colNg.Unique = false;
            // The foreign key is created only together with this column, and it relies on
            // Lookups.LookupID from the steps above. Deleting a lookup deletes its values, an ID
            // change is not passed on, and accepting or rejecting a parent change is applied to
            // its values too.
            ForeignKeyConstraint oFKC = new ForeignKeyConstraint(
              dsLookup.Tables["Lookups"].Columns["LookupID"],
              dsLookup.Tables["LookupValues"].Columns["LookupID"]);
            oFKC.DeleteRule = Rule.Cascade;
            oFKC.UpdateRule = Rule.None;
            oFKC.AcceptRejectRule = AcceptRejectRule.Cascade;
            oFKC.ConstraintName = "FC_LookupsLookupID_LookupValuesLookupID";
            dsLookup.Tables["LookupValues"].Constraints.Add(oFKC);
            dsLookup.EnforceConstraints = true;

            bNeedsSave = true;
          }
          if (!dtLookupValues.Columns.Contains("Text"))
          {
            DataColumn col = dtLookupValues.Columns.Add("Text", Type.GetType("System.String"));
            // Every value row needs a Text and a Value; only Description may be null.
            col.AllowDBNull = false;
            bNeedsSave = true;
          }
          if (!dtLookupValues.Columns.Contains("Value"))
          {
            DataColumn col = dtLookupValues.Columns.Add("Value", Type.GetType("System.String"));
            col.AllowDBNull = false;
            bNeedsSave = true;
          }
          if (!dtLookupValues.Columns.Contains("Description"))
          {
            DataColumn col = dtLookupValues.Columns.Add("Description", Type.GetType("System.String"));
            col.AllowDBNull = true;
            bNeedsSave = true;
          }
        }
        return true;
      }
      catch (Exception e)
      {
        sError = e.Message;
        return false;
      }
    }
    // return a list of lookup names
    public static string[] GetLookupNames(Page page, bool bOnlyHelp)
    {
      // An empty array is returned when no DataSet is available.
      string[] sNames = new string[0];
      DataSet dsLookup = GetLookups(page);
      if (dsLookup != null)
      {
        // select only those that have the "HelpOnly == true"
        DataRow[] rows = dsLookup.Tables["Lookups"].Select((bOnlyHelp ? "ShowInHelp = true" : ""));
        sNames = new string[rows.Length];
        for (int i = 0; i < sNames.Length; i++)
        {
          sNames[i] = rows[i]["LookupName"].ToString();
        }
      }
      return sNames;
    }
    private static int GetLookupIDFromName(DataSet dsLookup, string LookupName)
    {
      DataRow[] rowLookups = null;
      // -1 means not found; with duplicate names the first row wins. Quotes are doubled for the
      // filter syntax, so O'Hara becomes 'O''Hara'.
      int nLookupID = -1;
      if (dsLookup != null)
      {
        rowLookups = dsLookup.Tables["Lookups"].Select("LookupName = '" + (LookupName ?? "").Replace("'", "''") + "'");
        if (rowLookups.Length > 0)
        {
          nLookupID = (int)rowLookups[0]["LookupID"];
        }
      }
      return nLookupID;
    }
    /// <summary>
    /// Returns false with -1, false and "" when the name is not found. Otherwise SortType becomes a
    /// Select sort expression, for example "TextDesc" gives "Text desc". "None" or an unknown value
    /// leaves "", so no order is requested.
    /// </summary>
    private static bool GetLookupInfoFromName(DataSet dsLookup, string LookupName, out int nLookupID, out bool bCanEdit, out string sSortOrder)
    {
      nLookupID = -1;
      bCanEdit = false;
      sSortOrder = "";
      DataRow[] rowLookups = null;

      if (dsLookup != null)
      {
        rowLookups = dsLookup.Tables["Lookups"].Select("LookupName = '" + (LookupName ?? "").Replace("'", "''") + "'");
        if (rowLookups.Length > 0)
        {
          nLookupID = (int)rowLookups[0]["LookupID"];
          // Requires a non-null CanEdit; the direct cast throws on DBNull.
          bCanEdit = (bool)rowLookups[0]["CanEdit"];

          // How to sort (Text, Value, TextDesc, ValueDesc)
          switch (rowLookups[0]["SortType"].ToString().ToLower())
          {
            case "none": break;
            case "text": sSortOrder = "Text"; break;
            case "value": sSortOrder = "Value"; break;
            case "textdesc": sSortOrder = "Text desc"; break;
            case "valuedesc": sSortOrder = "Value desc"; break;
          }

          return true;
        }
      }
      return false;
    }
    // Return all lookup values with given SearchName
    public static DataRow[] GetLookupValues(Page page, string LookupName, out bool bCanEdit)
    {
      bCanEdit = false;
      DataRow[] rowLookupsValues = null;
      DataSet dsLookup = GetLookups(page);
      if (dsLookup != null)
      {
        int nLookupID;
        string sSortOrder;
        // The result is ignored, so an unknown name filters on LookupID -1 and matches only rows
        // stored with that ID.
        GetLookupInfoFromName(dsLookup, LookupName, out nLookupID, out bCanEdit, out sSortOrder);
        // sort final table in given order
        rowLookupsValues = dsLookup.Tables["LookupValues"].Select("LookupID = " + nLookupID, sSortOrder);
      }
      // Null only when GetLookups returns null.
      return rowLookupsValues;
    }
    public static bool AddLookup(Page page, string LookupName)
    {
      DataSet dsLookup = GetLookups(page);
      if (dsLookup == null)
      {
        return false;
      }
      int nLookupID = LookupManager.GetLookupIDFromName(dsLookup, LookupName);
      if (nLookupID != -1)
      {
        // A duplicate name sets the shared error and adds nothing.
        sError = "Lookup naam bestaat al! [" + LookupName + "]";
        return false;
      }
      DataRow drNew = dsLookup.Tables["Lookups"].NewRow();
      drNew["LookupName"] = LookupName;
      // LookupID is filled by auto-increment. CanEdit, SortType and ShowInHelp take their column
      // defaults.
      dsLookup.Tables["Lookups"].Rows.Add(drNew);
      // with index file
      string sName = LookupManager.sLookupFile;
      // mapped relativ path indien nodig
      if (sName.StartsWith("~"))
      {
        sName = page.Server.MapPath(sName);
      }
      dsLookup.AcceptChanges();
      // An unwritable file throws to the caller, and the row leaves the session copy again.
      try
      {
        // The session's stored time is not updated here. The file's new write time is later than
        // it, so the next RefreshXML reloads from the file.
        dsLookup.WriteXml(sName, XmlWriteMode.WriteSchema);
      }
      catch
      {
        dsLookup.Tables["Lookups"].Rows.Remove(drNew);
        throw;
      }
      return true;
    }
    #endregion
    //-------------------------------------------
    // Lookup button on help page
    //-------------------------------------------
    #region Manage lookup values
    public static DataSet GetLookupLookups(Page page)
    {
      // Builds a separate set for editing: a merged copy of the Lookups table, plus a SortTypes
      // table listing the five values GetLookupInfoFromName understands.
      DataSet dsLookup = new DataSet();
      // lookup table
      DataTable dtLookup = new DataTable("Lookups");
      DataSet dsAllLookups = LookupManager.GetLookups(page);
      // The new table has no columns yet, so MissingSchemaAction.Add takes the columns from the
      // source table.
      dtLookup.Merge(dsAllLookups.Tables["Lookups"], false, MissingSchemaAction.Add);
      dsLookup.Tables.Add(dtLookup);

      // sorttype
      dtLookup = dsLookup.Tables.Add("SortTypes");
      dtLookup.Columns.Add("SortType");

      DataRow drSort = dtLookup.NewRow();
      drSort["SortType"] = "Text";
      dtLookup.Rows.Add(drSort);
      drSort = dtLookup.NewRow();
      drSort["SortType"] = "Value";
      dtLookup.Rows.Add(drSort);
      drSort = dtLookup.NewRow();
      drSort["SortType"] = "TextDesc";
      dtLookup.Rows.Add(drSort);
      drSort = dtLookup.NewRow();
      drSort["SortType"] = "ValueDesc";
      dtLookup.Rows.Add(drSort);
      drSort = dtLookup.NewRow();
      drSort["SortType"] = "None";
      dtLookup.Rows.Add(drSort);

      // Marks all rows unchanged, so later edits on this set are tracked against this state.
      dsLookup.AcceptChanges();
      return dsLookup;
    }
    #endregion
  }
}

/*
 * Keeps an audit log of user actions in an XML DataSet file, cached in ASP.NET Application state
 * under "auLogs", with the time of its last known write under "auLogChanged". RefreshXML reloads
 * that cache whenever the file is newer than the recorded time. CheckColumns brings any loaded
 * DataSet up to a two-table layout: action rows, and changed-field rows that point to them by
 * LogID. AddLogAction appends one action with its fields and rewrites the whole file. Once the
 * file holds 1000 actions, ArchieveLog moves it to a numbered file and starts an empty one that
 * continues the LogID sequence. The report methods scan the current file and every archived file
 * that shares its base name.
 */
using System;
using System.Web.UI;
using System.Collections.Generic;
using System.Data;
using System.IO;

using AltaLix;
using AuServerApi;

using AlchemyClient = Alchemy.AlchemyClient;
using System.Diagnostics;

namespace BusinessLogicLibrary
{
    public class LogManager
    {
        /// <summary>
        /// Name of the parent table, one row per logged action; also the key used to check and
        /// index the DataSet.
        /// </summary>
        public const string logActions = "LogActions";
        /// <summary>
        /// Name of the child table, one row per changed field, linked to its action by LogID.
        /// </summary>
        public const string logChangedFields = "LogChangedFields";
        /// <summary>
        /// A leading "~" is resolved through Server.MapPath on every call, so the path is relative
        /// to the web application root.
        /// </summary>
        static string sLogFile = "~/Data/Logs/LogActions.xml";
        /// <summary>
        /// Static, so one message is shared by every caller and request; each failure overwrites
        /// the previous text, and both Error and GetError read it.
        /// </summary>
        static string sError = "";
        /// <summary>
        /// Taken by AddLogAction: one action at a time changes the cached log and writes its file.
        /// </summary>
        static readonly object logLock = new object();
        /// <summary>
        /// Static and process-wide; every method reads it again on each call rather than keeping a
        /// resolved path.
        /// </summary>
        public static string Filename
        {
            get
            {
                return sLogFile;
            }
            set
            {
                sLogFile = value; 
            }
        }
        public string Error
        {
            get
            {
                return sError;
            }
        }
        public LogManager()
        {
        }
        /// <summary>
        /// Returns the cached DataSet instance itself, not a copy, so rows a caller adds or removes
        /// change the cache that AddLogAction later writes to disk.
        /// </summary>
        public static DataSet GetActionLog(Page page)
        {
            RefreshXML(page);

            DataSet dsLog = null;
            if (page.Application["auLogs"] != null)
            {
                dsLog = (DataSet)page.Application["auLogs"];
            }

            return dsLog;
        }

        /// <summary>
        /// dateFrom is the later and dateEnd the earlier end of the range (ActionReport passes them
        /// so). Files whose first row is on or before dateFrom and whose last row is on or after
        /// dateEnd overlap the range and are merged. Rows are assumed to be stored in date order.
        /// </summary>
        static DataSet GetActionLog(Page page, DateTime dateFrom, DateTime dateEnd)
        {
            RefreshXML(page);

            // Building both tables on an empty DataSet gives the merges below targets with the
            // expected columns; the save flag is not used here.
            DataSet dsLog = new DataSet();
            bool bNeedsSave = false;
            CheckColumns(ref dsLog, ref bNeedsSave);

            string[] files = GetLogFiles(page);

            DataSet tmpDs;
            DataTable tmpTbl;
            DateTime rowDate, rowDateEnd;

            foreach (string file in files)
            {
                tmpDs = new DataSet();
                try
                {
                    // An unreadable file leaves tmpDs without tables, so the check below skips it
                    // instead of failing the whole report.
                    tmpDs.ReadXml(file);
                }
                catch
                {
                }

                if ((tmpDs.Tables.Contains(logActions)) && CheckColumns(ref tmpDs, ref bNeedsSave))
                {
                    tmpTbl = tmpDs.Tables[logActions];
                    if (tmpTbl.Rows.Count > 0)
                    {
                        // The first and last rows serve as the file's date bounds. Example:
                        // dateFrom 31 Mar and dateEnd 1 Mar; a file spanning 10 Feb to 20 Mar
                        // passes both tests and is merged, while one spanning 1 Jan to 15 Feb
                        // fails 15 Feb >= 1 Mar and is skipped.
                        rowDate = (DateTime)tmpTbl.Rows[0]["ActionDate"];
                        rowDateEnd = (DateTime)tmpTbl.Rows[tmpTbl.Rows.Count - 1]["ActionDate"];
                        if ((rowDate <= dateFrom) && (rowDateEnd >= dateEnd))
                        {
                            // MissingSchemaAction.Ignore drops columns the target lacks, so files
                            // with extra columns still merge into the fixed layout.
                            dsLog.Tables[logActions].Merge(tmpTbl, false, System.Data.MissingSchemaAction.Ignore);
                            dsLog.Tables[logChangedFields].Merge(tmpDs.Tables[logChangedFields], false, System.Data.MissingSchemaAction.Ignore);
                        }
                    }
                }
            }

            return dsLog;
        }

        /// <summary>
        /// Reloads when the cache is empty, when the stored time is missing or not a DateTime, or
        /// when the file was written after that time; otherwise it leaves the cache untouched.
        /// </summary>
        public static void RefreshXML(Page page)
        {         
            bool bNeedsReload = false;

            string sFile = Filename;
            if (sFile.StartsWith("~"))
            {
                sFile = page.Server.MapPath(sFile);
            }
                        
            FileInfo fileInfo = new FileInfo(sFile);
            DateTime lastWriteTime;
            if (fileInfo.Exists)
            {
                lastWriteTime = fileInfo.LastWriteTime;
            }
            else
            {
                // With no file, the current time is used, so an existing cache counts as stale and
                // the reload below recreates the file with empty tables.
                lastWriteTime = DateTime.Now;
            }

            if (page.Application["auLogs"] == null)
            {
                bNeedsReload = true;
            }
            else
            {
                try
                {
                    // The cast throws when the entry is absent or of another type; the catch
                    // treats that as stale.
                    DateTime dtLogChanged = (DateTime)page.Application["auLogChanged"];
                    if (dtLogChanged < lastWriteTime)
                    {
                        bNeedsReload = true;
                    }
                }
                catch
                {
                    bNeedsReload = true;
                }
            }

            if (bNeedsReload)
            { 
                DataSet dsLog = new DataSet();
                if (fileInfo.Exists)
                {
                    // The file is written with its schema, so reading it restores column types,
                    // auto-increment settings and the foreign key.
                    dsLog.ReadXml(sFile);
                }

                bool bNeedsSave = false;
                // A failed layout check is only logged; the DataSet is still cached as read.
                if (!CheckColumns(ref dsLog, ref bNeedsSave))
                {
                    EventViewer.EventLogger.LogEvent("Error checking layout log [" + sFile + "]: " + sError, System.Diagnostics.EventLogEntryType.Error);
                }
                try
                {
                    if (bNeedsSave)
                    {
						dsLog.AcceptChanges();
						// Folder errors are swallowed here; if the folder still cannot be used,
						// WriteXml below throws and the outer catch records it.
						try { string folder = System.IO.Path.GetDirectoryName(sFile); if (!System.IO.Directory.Exists(folder)) { System.IO.Directory.CreateDirectory(folder); System.SidLookup.SetFolderModifyForEveryone(folder); } } catch { }
						dsLog.WriteXml(sFile, System.Data.XmlWriteMode.WriteSchema);
						// The time of this write is recorded, so the next call does not treat the
						// file it just wrote as newer than the cache.
						lastWriteTime = DateTime.Now;
                    }
                }
                catch (System.Exception ex)
                {
                    sError = ex.Message;
                    EventViewer.EventLogger.LogEvent("Error saving logActions file [" + sFile + "]: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                }
                // The DataSet and its time are stored together; RefreshXML compares that time with
                // the file's next time it runs.
                page.Application["auLogs"] = dsLog;
                page.Application["auLogChanged"] = lastWriteTime;
            }
        }

        /// <summary>
        /// Adds any missing table or column and sets bNeedsSave only when it adds something; it
        /// never clears the flag. Returns false, with the message in sError, if any step throws.
        /// </summary>
        static bool CheckColumns(ref DataSet dsLog, ref bool bNeedsSave)
        {
            try
            {
                // START: [SYNC NOTE] LogActions - LogChangedFields
                if (!dsLog.Tables.Contains(logActions))
                {
                    dsLog.Tables.Add(logActions);
                    bNeedsSave = true;
                }

                if (dsLog.Tables.Contains(logActions))
                {
                    DataTable dtLogActions = dsLog.Tables[logActions];
                    if (!dtLogActions.Columns.Contains("LogID"))
                    {
                        // Auto-increment from 1 gives every new action row the next number;
                        // ArchieveLog later moves the seed so numbers keep rising across files.
                        System.Data.DataColumn column = dtLogActions.Columns.Add("LogID", System.Type.GetType("System.Int64"));
                        column.AllowDBNull = false;
                        column.AutoIncrement = true;
                        column.AutoIncrementSeed = 1;
                        column.Unique = true;

                        bNeedsSave = true;
                    }

                    if (!dtLogActions.Columns.Contains("Action"))
                    {
                        dtLogActions.Columns.Add("Action", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }

                    if (!dtLogActions.Columns.Contains("ActionDate"))
                    {
                        System.Data.DataColumn column = new System.Data.DataColumn("ActionDate", System.Type.GetType("System.DateTime"));
                        dtLogActions.Columns.Add(column);

                        bNeedsSave = true;
                    }

                    if (!dtLogActions.Columns.Contains("UserName"))
                    {
                        dtLogActions.Columns.Add("UserName", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }

                    if (!dtLogActions.Columns.Contains("SourceDatabase"))
                    {
                        dtLogActions.Columns.Add("SourceDatabase", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                    if (!dtLogActions.Columns.Contains("SourceDatabaseTitle"))
                    {
                        dtLogActions.Columns.Add("SourceDatabaseTitle", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                    if (!dtLogActions.Columns.Contains("SourceItemID"))
                    {
                        dtLogActions.Columns.Add("SourceItemID", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                    if (!dtLogActions.Columns.Contains("SourceItemPath"))
                    {
                        dtLogActions.Columns.Add("SourceItemPath", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }

                    if (!dtLogActions.Columns.Contains("Database"))
                    {
                        dtLogActions.Columns.Add("Database", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                    if (!dtLogActions.Columns.Contains("DatabaseTitle"))
                    {
                        dtLogActions.Columns.Add("DatabaseTitle", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                    if (!dtLogActions.Columns.Contains("ItemID"))
                    {
                        dtLogActions.Columns.Add("ItemID", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                    if (!dtLogActions.Columns.Contains("Title"))
                    {
                        dtLogActions.Columns.Add("Title", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                    if (!dtLogActions.Columns.Contains("ItemPath"))
                    {
                        dtLogActions.Columns.Add("ItemPath", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }

                    if (!dtLogActions.Columns.Contains("FieldCount"))
                    {
                        dtLogActions.Columns.Add("FieldCount", System.Type.GetType("System.Int32"));

                        bNeedsSave = true;
                    }
                }

                if (!dsLog.Tables.Contains(logChangedFields))
                {
                    dsLog.Tables.Add(logChangedFields);

                    bNeedsSave = true;
                }

                if (dsLog.Tables.Contains(logChangedFields))
                { 
                    DataTable dtLogChangedFields = dsLog.Tables[logChangedFields];
                    // The parent LogID block above must run first, because the foreign key needs
                    // that column. The constraint is only added together with this column, so
                    // files that already have the column rely on the schema stored in them.
                    if (!dtLogChangedFields.Columns.Contains("LogID"))
                    {
                        System.Data.DataColumn column = dtLogChangedFields.Columns.Add("LogID", System.Type.GetType("System.Int64"));
                        column.AllowDBNull = false;
                        column.Unique = false;

                        System.Data.ForeignKeyConstraint fc = new System.Data.ForeignKeyConstraint(dsLog.Tables[logActions].Columns["LogID"], dsLog.Tables[logChangedFields].Columns["LogID"]);
                        // Cascade delete removes an action's field rows along with it;
                        // AcceptRejectRule.Cascade carries accept and reject calls down to the
                        // children.
                        fc.DeleteRule = System.Data.Rule.Cascade;
                        fc.UpdateRule = System.Data.Rule.None;
                        fc.AcceptRejectRule = System.Data.AcceptRejectRule.Cascade;
                        fc.ConstraintName = "FC_LogActionsLogID_LogChangedFieldsLogID";
                        dsLog.Tables[logChangedFields].Constraints.Add(fc);

                        // With constraints on, adding a field row whose LogID has no matching
                        // action row throws.
                        dsLog.EnforceConstraints = true;

                        bNeedsSave = true;
                    }

                    if (!dtLogChangedFields.Columns.Contains("FieldName"))
                    {
                        System.Data.DataColumn column = dtLogChangedFields.Columns.Add("FieldName", System.Type.GetType("System.String"));
                        column.AllowDBNull = false;

                        bNeedsSave = true;
                    }

                    if (!dtLogChangedFields.Columns.Contains("OldValue"))
                    {
                        dtLogChangedFields.Columns.Add("OldValue", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }

                    if (!dtLogChangedFields.Columns.Contains("NewValue"))
                    {
                        dtLogChangedFields.Columns.Add("NewValue", System.Type.GetType("System.String"));

                        bNeedsSave = true;
                    }
                }
                // END: [SYNC NOTE] LogActions - LogChangedFields

                return true;
            }
            catch (System.Exception ex)
            {
                sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs under logLock. It takes the cached log, archives it when full, resolves item titles
        /// and paths through the Alchemy client, adds the action and field rows, rewrites the file
        /// and refreshes the cache. It returns false with the message in sError on any failure,
        /// including bad IDs or missing items.
        /// </summary>
        public static bool AddLogAction(Page page, string sAction
                                                 , string sSourceDatabase, string sSourceItemID
                                                 , string sDatabase, string sItemID
                                                 , IList<LogField> fields)
        {
            lock (logLock)
            try
            {
                DataSet dsLog = GetActionLog(page);

                if (dsLog == null)
                {
                    return false;
                }

                AlchemyClient alchemy = null;
                Item item = null;

                // At 1000 rows the current file is archived and this action becomes the first row
                // of a fresh file.
                if (dsLog.Tables[logActions].Rows.Count >= 1000)
                {
                    dsLog = ArchieveLog(page);
                }

                DataRow drActionLog = dsLog.Tables[logActions].NewRow();

                drActionLog["Action"] = sAction;
                drActionLog["ActionDate"] = DateTime.Now;
                drActionLog["UserName"] = BLSA_SessionManager.GetUsername(page);

                if (!string.IsNullOrEmpty(sSourceDatabase) && !string.IsNullOrEmpty(sSourceItemID))
                {
                    drActionLog["SourceDatabase"] = sSourceDatabase;
                    drActionLog["SourceItemID"] = sSourceItemID;

                    // The client is fetched at most once and reused when both a source item and a
                    // target item are given.
                    if (alchemy == null)
                    {
                        alchemy = BLSA_SessionManager.GetAlchemy(page);
                    }

                    // int.Parse throws on a non-numeric ID; the outer catch turns that into false.
                    item = alchemy.GetItemByDatabaseAndID(sSourceDatabase, int.Parse(sSourceItemID));
                    // Returning here happens before the row is added, so nothing is written for
                    // this action.
                    if (item == null)
                    {
                        sError = alchemy.GetError();
                        return false;
                    }

                    drActionLog["SourceDatabaseTitle"] = item.Database.Title;

                    string sItemPath = "";
                    alchemy.GetItemLocation(ref item, ref sItemPath);
                    drActionLog["SourceItemPath"] = sItemPath;
                }

                if (!string.IsNullOrEmpty(sDatabase) && !string.IsNullOrEmpty(sItemID))
                {
                    drActionLog["Database"] = sDatabase;
                    drActionLog["ItemID"] = sItemID;

                    if (alchemy == null)
                    {
                        alchemy = BLSA_SessionManager.GetAlchemy(page);
                    }

                    item = alchemy.GetItemByDatabaseAndID(sDatabase, int.Parse(sItemID));
                    if (item == null)
                    {
                        sError = alchemy.GetError();
                        return false;
                    }

                    drActionLog["DatabaseTitle"] = item.Database.Title;

                    string sItemPath = "";
                    alchemy.GetItemLocation(ref item, ref sItemPath);
                    drActionLog["Title"] = item.Title;
                    drActionLog["ItemPath"] = sItemPath;
                }

                if (fields != null)
                {
                    // fields.Count includes null entries, which the loop below skips, so
                    // FieldCount can exceed the number of field rows written.
                    drActionLog["FieldCount"] = fields.Count;
                }

                // Adding the row assigns its auto-increment LogID, which the child rows below
                // read, so this must come first.
                dsLog.Tables[logActions].Rows.Add(drActionLog);

                if (fields != null)
                { 
                    long logID = long.Parse(drActionLog["LogID"].ToString());

                    foreach (LogField field in fields)
                    {
                        if (field == null)
                            continue;

                        // The same variable now holds each child row; with constraints enforced,
                        // Add throws unless logID matches an action row.
                        drActionLog = dsLog.Tables[logChangedFields].NewRow();
                        {
                            drActionLog["LogID"] = logID;
                            drActionLog["FieldName"] = field.FieldName;
                            drActionLog["OldValue"] = field.OldValue;
                            drActionLog["NewValue"] = field.NewValue;
                        }
                        dsLog.Tables[logChangedFields].Rows.Add(drActionLog);
                    }
                }
                string sFile = Filename;
                if (sFile.StartsWith("~"))
                {
                    sFile = page.Server.MapPath(sFile);
                }
                // The whole DataSet, with its schema, replaces the file on every call, so the time
                // taken grows with the row count up to the archive limit.
                dsLog.AcceptChanges();
                try { string folder = System.IO.Path.GetDirectoryName(sFile); if (!System.IO.Directory.Exists(folder)) { System.IO.Directory.CreateDirectory(folder); System.SidLookup.SetFolderModifyForEveryone(folder); } } catch { }
                dsLog.WriteXml(sFile, System.Data.XmlWriteMode.WriteSchema);
                page.Application["auLogs"] = dsLog;
                // Stamped after the write, so the next RefreshXML keeps this DataSet instead of
                // reading back the file.
                page.Application["auLogChanged"] = DateTime.Now;

                return true;
            }
            catch (System.Exception ex)
            {
                sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Picks the first unused name of the form base_NNNN.xml with four digits. Example:
        /// LogActions.xml and LogActions_0001.xml exist; the loop tests the base file, then _0001,
        /// then stops at _0002, which becomes the archive name.
        /// </summary>
        static DataSet ArchieveLog(Page page)
        {
            string sFile = Filename;
            if (sFile.StartsWith("~"))
            {
                sFile = page.Server.MapPath(sFile);
            }

            string folderName = Path.GetDirectoryName(sFile);
            string fileNameWithoutExtenstion = Path.GetFileNameWithoutExtension(sFile);
            string archiveFileName = sFile; int startCnt = 0;
            while (System.IO.File.Exists(archiveFileName))
            {
                startCnt += 1;
                archiveFileName = Path.Combine(folderName, fileNameWithoutExtenstion + "_" + startCnt.ToString("D4") + ".xml");
            }
            // If the current file does not exist, the loop never runs and the name is still the
            // current file, so _0001 is forced.
            if (archiveFileName.ToLower() == sFile.ToLower())
            {
                startCnt = 1;
                archiveFileName = Path.Combine(folderName, fileNameWithoutExtenstion + "_" + startCnt.ToString("D4") + ".xml");
            }

            // The cached DataSet is the same instance that AddLogAction holds, so clearing it
            // below also empties the caller's copy and the cache.
            DataSet dsLog = GetActionLog(page);
            if (dsLog == null)
                return dsLog;
                        
            try
            {
                System.IO.File.Move(sFile, archiveFileName);

                // The last row's LogID is taken as the highest, since rows are only appended.
                // Example: with 1000 rows ending at LogID 1000, the new seed is 1001.
                long lastLogID = long.Parse(dsLog.Tables[logActions].Rows[dsLog.Tables[logActions].Rows.Count - 1]["LogID"].ToString());

                // Field rows are cleared before action rows, so no child row still points at a
                // removed action.
                dsLog.Tables[logChangedFields].Rows.Clear();
                dsLog.Tables[logActions].Rows.Clear();

                try
                {
                    dsLog.Tables[logActions].Columns["LogID"].AutoIncrementSeed = lastLogID + 1;
                }
                catch
                {
                    dsLog.Tables[logActions].Columns["LogID"].AutoIncrementSeed = 1;
                }

                // Writes the empty tables with their schema, leaving a fresh current file; the
                // Application time stamp is left for the caller to update after its own write.
                dsLog.WriteXml(sFile, System.Data.XmlWriteMode.WriteSchema);

                return dsLog;
            }
            catch (System.Exception ex)
            {
                sError = ex.Message;
                // Rethrown after recording the message; AddLogAction catches it and returns false.
                throw ex;
            }
        }
        internal static string GetError()
        {
            return sError;
        }

        /// <summary>
        /// Passes the range straight to the private overload, whose result is never null.
        /// </summary>
        internal static DataSet GetActionLogReport(Page page, DateTime dateFrom, DateTime dateEnd)
        {
            DataSet dsLog = GetActionLog(page, dateFrom, dateEnd); 

            if (dsLog == null)
            {
                return null;
            }

            return dsLog;
        }

        /// <summary>
        /// Returns the whole DataSet of the first file whose action table has this LogID, or null
        /// when none does. Because LogIDs continue across archives, normally only one file matches.
        /// </summary>
        internal static DataSet GetActionLogReportDetail(Page page, long logID)
        {
            RefreshXML(page);
           
            string[] files = GetLogFiles(page);

            DataSet tmpDs;
            foreach (string file in files)
            {
                tmpDs = new DataSet();
                try
                {
                    tmpDs.ReadXml(file);
                }
                catch
                {
                }

                if (tmpDs.Tables.Contains(logActions))
                {
                    bool bNeedsSave = false;
                    if (CheckColumns(ref tmpDs, ref bNeedsSave))
                    {
                        // The filter is built from a long, so it is always a plain numeric
                        // comparison.
                        if (tmpDs.Tables[logActions].Select("LogID = " + logID.ToString()).Length > 0)
                        {
                            return tmpDs;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches base*.xml in the log folder only, which takes in the current file, every
        /// archive, and any other file whose name starts with the same base.
        /// </summary>
        private static string[] GetLogFiles(Page page)
        {
            string sFile = Filename;
            if (sFile.StartsWith("~"))
            {
                sFile = page.Server.MapPath(sFile);
            }

            string folderName = Path.GetDirectoryName(sFile);
            string fileNameWithoutExtenstion = Path.GetFileNameWithoutExtension(sFile);
            string[] files = Directory.GetFiles(folderName, fileNameWithoutExtenstion + "*.xml", SearchOption.TopDirectoryOnly);

            return files;
        }
    }
}

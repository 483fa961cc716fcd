using System;
using System.Data;
using System.Web.UI;
using Alchemy;
using AltaLix;



namespace BusinessLogicLibrary
{
    /// <summary>
    /// BL for DocumentManager specific methods
    /// </summary>
    public class BLDM_DocumentManager : BLAB_AbstractBusinessClass
	{
		///<summary>
		///Constructor
		///</summary>
        public BLDM_DocumentManager()
		{

		}

        /// <summary>
        /// Set the url to view the document for the CreateSendToMail.aspx page
        /// </summary>
        public static bool SetDocumentUrl(Page page, string sAuPath, string sAuItem, string sUser)
        {
            // The link always points at Default.aspx of the DocumentRouterWeb setting, so that
            // setting must end with a path separator.
            string sBaseURL = BLSA_SessionManager.GetAppSetting(page, "DocumentRouterWeb") + "Default.aspx";
            string sPageInfo = String.Format("{0}@{1}@{2}", sAuPath, sAuItem, sUser.Replace("@", "#"));
            // The whole path@item@user string is encrypted into the single Page query value, so
            // none of its parts appear readable in the link.
            string sGoToURL = String.Format("{0}?Page={1}", sBaseURL, BLMM_MailManager.EncryptUrl(page, sPageInfo));

            // Both URL builders write the same "docUrl" session key, so the one that runs last
            // wins.
            page.Session["docUrl"] = sGoToURL;

            return true;
        }

        /// <summary>
        /// Set the url to view the document for the CreateSendToMail.aspx page
        /// </summary>
        public static bool SetDocumentUrlAuWeb(Page page, string sAuPath, string sAuItem)
        {
            string sBaseURL = BLSA_SessionManager.GetAppSetting(page, "AlchemyWeb");
            string sDBName = "";

            AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);

            // Get db title to build final url
            alch.GetDatabaseTitle(sAuPath, ref sDBName);

            // '&' in the database title becomes '_' because a raw '&' would start a new query
            // parameter. The same substitution is used when checking permissions.
            sBaseURL += "ViewItemPage.aspx?Database=" + sDBName.Replace("&", "_") + "&ItemID=" + sAuItem;

            // Unlike SetDocumentUrl, this link carries the database title and item ID in clear
            // text.
            page.Session["docUrl"] = sBaseURL;

            return true;
        }

        /// <summary>
        /// Set the SendDate fields to the current date
        /// </summary>
        public static bool MarkDocumentAsSend(Page page, string auDbPath, int iItemID, ref string sError)
        {
            // Both date fields must be configured. If either setting is empty, the method returns
            // false without setting sError and without touching the item.
            string sendDateField = BLSA_SessionManager.GetAppSetting(page, "SendDateField");
            if (sendDateField == "")
            {
                return false;
            }

            string readDateField = BLSA_SessionManager.GetAppSetting(page, "ReadDateField");
            if (readDateField == "")
            {
                return false;
            }

            // Get the item
            AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);
            // A null item means the lookup failed, and the client's last error is passed back to
            // the caller.
            Item pItem = alch.GetItemByDatabaseAndID(auDbPath, iItemID);
            if (pItem == null)
            {
                sError = alch.GetError();
                return false;
            }

            // Write the SendDate as today
            if (!alch.PutFieldValue(ref pItem, sendDateField, DateTime.Today.ToString()))
            {
                sError = String.Format("Error Store Field '{0}', {1}", sendDateField, alch.GetError());
                return false;
            }

            // Write the ReadDate as an empty field
            if (!alch.PutFieldValue(ref pItem, readDateField, new DateTime(1899,1,1).ToString()))
            {
                sError = String.Format("Error Store Field '{0}', {1}", readDateField, alch.GetError());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set the ReadDate field to the curretn date
        /// </summary>
        public static bool MarkDocumentAsHandled(Page page, string auDbPath, int iItemID, ref string sError)
        {
            // Only the read date field is required here. An empty SendDateField setting just skips
            // the second write.
            string readDateField = BLSA_SessionManager.GetAppSetting(page, "ReadDateField");
            if (readDateField == "")
            {
                return false;
            }
            // When configured, the send date is also set to today, so a handled item always shows
            // a send date.
            string sendDateField = BLSA_SessionManager.GetAppSetting(page, "SendDateField");

            // Get the item
            AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);
            Item pItem = alch.GetItemByDatabaseAndID(auDbPath, iItemID);
            if (pItem == null)
            {
                sError = alch.GetError();
                return false;
            }

            // Write the ReadDate as today
            if (!alch.PutFieldValue(ref pItem, readDateField, DateTime.Today.ToString()))
            {
                sError = String.Format("Error Store Field '{0}', {1}", readDateField, alch.GetError());
                return false;
            }

            // Write the SendDate as today when send date field exists
            if (sendDateField != "")
            {
                if (!alch.PutFieldValue(ref pItem, sendDateField, DateTime.Today.ToString()))
                {
                    sError = String.Format("Error Store Field '{0}', {1}", sendDateField, alch.GetError());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Set the build database
        /// </summary>
        public static bool BuildDatabase(Page page, string auDbPath, ref string sError)
        {
            // Force normal (incremental build)
            bool bForceNormal = false;
            // An empty AllowBuild setting or "false" (any case, trimmed) gives a refresh. Any
            // other non-empty value gives a full build.
            string sForceNormal = BLSA_SessionManager.GetAppSetting(page, "AllowBuild");
            if (sForceNormal != "")
            {
                if (sForceNormal.ToLower().Trim() == "false")
                {
                    bForceNormal = false;
                }
                else
                {
                    bForceNormal = true;
                }
            }

            // Set build route
            bool bResult = false;
            AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);
            // Without a loaded license, nothing is built and bResult stays false.
            if (alch.LoadAlchemy())
            {
                // Perform a (incremental) build
                if (bForceNormal)
                {
                    bResult = alch.Build(auDbPath, "", "", "", 0, true);
                }
                else  // Perform a simple refresh by adding items (default settings)
                {
                    bResult = alch.RefreshDatabase(auDbPath);
                }

                // Log build error
                if (!bResult)
                {
                    // Only Build and IndexStation licenses report a build error text. For Search,
                    // MailStore and other licenses the method returns false and leaves sError
                    // unchanged.
                    switch (alch.GetCurrentLicense())
                    {
                        case auLicense.Search:
                        case auLicense.MailStore:
                            break;
                        case auLicense.Build:
                        case auLicense.IndexStation:
                            sError = "Build error: " + alch.GetError();
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                sError = "Build license niet present" + alch.GetError();
            }

            // Force GC
            GC.Collect();

            return bResult;
        }

        /// <summary>
        /// Check if the user has permission to validate/sendto to this Document Database
        /// </summary>
        public static bool HasUserDatabasePermissionPath(Page page, string auDbPath)
        {
            AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);
            string dbTitle = "";

            // Get db title to be conform with the user title list
            if (!alch.GetDatabaseTitle(auDbPath, ref dbTitle))
            {
                return false;
            }

            // '&' is mapped to '_' so the title matches the form used in the repository list.
            return HasUserDatabasePermission(page, dbTitle.Replace("&", "_"));
        }

        /// <summary>
        /// Check if the user has permission to validate/sendto to this Document Database
        /// </summary>
        public static bool HasUserDatabasePermission(Page page, string auDbTitle)
        {
            DataTable dtAuDatabases = null;
            string sError = "";

            // Get the user DB databases
            if (!GetUserDatabases(page, ref dtAuDatabases, false, ref sError))
            {
                return false;
            }

            // Single quotes are doubled because DataTable.Select filter syntax requires it.
            // Example: "O'Neil & Co" becomes "O''Neil _ Co". Matching is on RepositoryTitle only.
            string sFilterExpersion = String.Format("RepositoryTitle = '{0}'", auDbTitle.Replace("&", "_").Replace("'", "''"));
            return dtAuDatabases.Select(sFilterExpersion).Length > 0;
        }

        /// <summary>
        /// Returns the databases of the DocumentManager, using Session variable
        /// </summary>
        public static bool GetUserDatabases(Page page, ref System.Data.DataTable dtAuDatabases, bool bReset, ref string sError)
        {
            // bReset drops the cached list so the repository list is fetched again for this
            // session.
            if (bReset)
            {
                page.Session["ARCHIVES"] = null;
            }

            // The list is cached per session under "ARCHIVES". A failed fetch leaves the cache
            // empty, so the next call tries again.
            if (page.Session["ARCHIVES"] == null)
            {
                string sConfigRemotingPath = page.Server.MapPath("~/Data/RemotingClient.exe.Config");
                AlchemyWebClient auClient = new AlchemyWebClient(BLSA_SessionManager.GetUsername(page), sConfigRemotingPath);

                DataTable auResult = null;
                if (!auClient.GetRepositoryList(ref auResult))
                {
                    sError = auClient.Error;
                    return false;
                }

                page.Session["ARCHIVES"] = auResult;
            }

            // All callers share this cached table, so changes they make to it persist for the
            // session.
            dtAuDatabases = (DataTable)page.Session["ARCHIVES"];
            return true;
        }

        /// <summary>
        /// Delete the document
        /// </summary>
        public static bool DeleteDocumentItem(Page page, string auDbPath, int nItemID, ref string sError, string sAppendToTitle)
        {
            try
            {
                // Connect to AlchemyClient
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);

                // Update the title, when required
                if (!String.IsNullOrEmpty(sAppendToTitle))
                {
                    // The item is loaded only when a suffix must be added to its title. Otherwise
                    // the delete uses the ID directly.
                    Item pItem = alch.GetItemByDatabaseAndID(auDbPath, nItemID);
                    if (pItem == null)
                    {
                        sError = alch.GetError();
                        return false;
                    }

                    // The title change is saved with Refresh before the item is deleted.
                    pItem.Title += sAppendToTitle;
                    pItem.Refresh();
                }

                // Delete the document
                if (!alch.DeleteItemByID(auDbPath, "", "", "", nItemID))
                {
                    sError = alch.GetError();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get the title of requested item
        /// </summary>
        public static bool GetDocumentTitle(Page page, string sAuPath, string sAuItem, ref string sTitle)
        {
            try
            {
                // Connect to AlchemyClient
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);

                // Open the requested item
                int nItem = int.Parse(sAuItem);
                Item pItem = alch.GetItemByDatabaseAndID(sAuPath, nItem);
                if (pItem == null)
                {
                    sError = alch.GetError();
                    return false;
                }

                // Get the items title
                sTitle = pItem.Title;

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get the first path of requested item
        /// </summary>
        public static bool GetDocumentPath(Page page, string sAuPath, string sAuItem, ref string sPath)
        {
            try
            {
                // Connect to AlchemyClient
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);

                // Open the requested item
                int nItem = int.Parse(sAuItem);
                Item pItem = alch.GetItemByDatabaseAndID(sAuPath, nItem);
                if (pItem == null)
                {
                    sError = alch.GetError();
                    return false;
                }

                // Get first item path
                if (!alch.GetItemLocation(ref pItem, ref sPath, false))
                {
                    sError = alch.GetError();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get the database title of the current document
        /// </summary>
        public static bool GetDBTitle(Page page, string sAuPath, ref string sTitle)
        {
            try
            {
                // Connect to AlchemyClient
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);
                return alch.GetDatabaseTitle(sAuPath, ref sTitle);
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Update the send to emails
        /// </summary>
        public static bool AddToSendTo(Page page, string sAuPath, string sAuItem, string sEmails)
        {
            try
            {
                // Get sendto field
                string sendToField = BLSA_SessionManager.GetAppSetting(page, "SendToField");
                // Without a configured SendTo field there is nowhere to store recipients, so
                // nothing is changed.
                if (sendToField == "")
                {
                    sError = "Empty SendTo field";
                    return false;
                }

                // Connect to AlchemyClient
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);

                // Open the item
                int item = int.Parse(sAuItem);
                Item pItem = alch.GetItemByDatabaseAndID(sAuPath, item);
                if (pItem == null)
                {
                    sError = "Error: Alchemy Item is null: " + sAuPath + " " + item;
                    return false;
                }

                // Add the emailaddresses to the string, when they are not available
                string sCurrentSendTo = alch.GetFieldValue(ref pItem, sendToField);
                bool bStringChanged = false;

                // Build a default value
                string sValidSendTo = System.Text.RegularExpressions.Regex.Replace(sCurrentSendTo, @"[^\w\.@_; -]", "");
                if (sValidSendTo != sCurrentSendTo.ToString())
                {
                    sCurrentSendTo = sValidSendTo;
                    bStringChanged = true;
                }

                // Remove first ';'
                if (!String.IsNullOrEmpty(sCurrentSendTo) && sCurrentSendTo[0] == ';')
                {
                    sCurrentSendTo = sCurrentSendTo.Substring(1);
                }

                // Get a own list
                string[] arrExistingSendTo = sCurrentSendTo.Trim().Split(';');
                // Addresses are ';'-separated. An empty existing value splits into a single empty
                // entry.
                string[] arrNewSendTo = sEmails.Trim().Split(';');

                // Loop through all new emailadresses
                foreach (string sNewSendTo in arrNewSendTo)
                {
                    bool bAlreadyExists = false;
                    foreach (string sExistingSendTo in arrExistingSendTo)
                    {
                        // Check if the emailaddress already is send, if so break
                        if (sExistingSendTo.ToLower().Trim() == sNewSendTo.ToLower().Trim())
                        {
                            bAlreadyExists = true;
                            break;
                        }
                    }

                    if (!bAlreadyExists)
                    {
                        // Check for blank item
                        if (sCurrentSendTo.Length > 0)
                        {
                            sCurrentSendTo += ";";
                        }

                        // Append the emailaddress
                        sCurrentSendTo += sNewSendTo.Trim();
                        arrExistingSendTo = sCurrentSendTo.Split(';');
                        bStringChanged = true;
                    }
                }

                // Check if a update is required
                if (bStringChanged)
                {
                    if (!alch.PutFieldValue(ref pItem, sendToField, sCurrentSendTo))
                    {
                        sError = string.Format("Error Store Field '{0}', {1}", sendToField, alch.GetError());
                        return false;
                    }

                    // Update the SendDate field
                    string sendDateField = BLSA_SessionManager.GetAppSetting(page, "SendDateField");
                    if (sendDateField != "")
                    {
                        // The send date is refreshed to today whenever addresses are added, if the
                        // setting is configured.
                        if (!alch.PutFieldValue(ref pItem, sendDateField, DateTime.Today.ToString()))
                        {
                            sError = string.Format("Error Store Field '{0}', {1}", sendDateField, alch.GetError());
                            return false;
                        }
                    }
                }

                // Nothing to process
                return true;
            }
            catch (Exception ex)
            {
                sError = "Error: AddToSendTo(): " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Clear the SendTo field, used when destination email address is incorrect
        /// </summary>
        public static bool ClearSendTo(Page page, string sAuPath, string sAuItem)
        {
            try
            {
                // Get sendto field
                string sendToField = BLSA_SessionManager.GetAppSetting(page, "SendToField");
                if (sendToField == "")
                {
                    sError = "Empty SendTo field";
                    return false;
                }

                // Connect to AlchemyClient
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);

                // Open the item
                int item = int.Parse(sAuItem);
                Item pItem = alch.GetItemByDatabaseAndID(sAuPath, item);
                if (pItem == null)
                {
                    sError = "Error: Alchemy Item is null: " + sAuPath + " " + item;
                    return false;
                }

                // Clear the string
                if (!alch.PutFieldValue(ref pItem, sendToField, ""))
                {
                    sError = string.Format("Error Store Field '{0}', {1}", sendToField, alch.GetError());
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = "Error: ClearToSendTo(): " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Check if the item is already read
        /// </summary>
        public static bool IsItemAlreadyRead(Page page, ref Item pItem)
        {
            try
            {
                // Get read date field, leave if none is found
                string readDateField = BLSA_SessionManager.GetAppSetting(page, "ReadDateField");
                if (readDateField == "")
                {
                    return false;
                }

                // Connect to AlchemyClient
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);

                // Get the field
                string sValue = alch.GetFieldValue(ref pItem, readDateField);
                // An empty read date counts as unread.
                if (sValue == "")
                {
                    return false;
                }

                // Convert to a datetime
                DateTime dtDate = DateTime.Parse(sValue);
                // The 1899-01-01 placeholder written by MarkDocumentAsSend also means unread.
                if (dtDate.Year == 1899 && dtDate.Day == 1 && dtDate.Month == 1) 
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Check if the item is already read
        /// </summary>
        public static bool IsItemAlreadyRead(Page page, string auDbPath, string sItem)
        {
            try
            {
                // Connect to AlchemyClient
                int nItem = int.Parse(sItem);
                AlchemyClient alch = BLSA_SessionManager.GetAlchemy(page);
                Item pItem = alch.GetItemByDatabaseAndID(auDbPath, nItem);
                if (pItem == null)
                {
                    sError = alch.GetError();
                    return false;
                }

                // Pass it on
                return BLDM_DocumentManager.IsItemAlreadyRead(page, ref pItem);
            }
            catch (Exception)
            {
                return false;
            }
        }


    }
}

using System;
using System.Data;
using System.Collections;
using Microsoft.Win32;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using AltaLix;
using Alchemy;

namespace Alchemy
{
    /// <summary>
    /// Alchemy Enterprise component warper class.
    /// All public function try to clean up on all
    /// error so no DeselectDatabase is necessary
    /// when error occours.
    /// </summary>
    public class AlchemyClient
    {
        /// <summary>
        /// Last error message. Every SetError call overwrites it, so it only describes the most
        /// recent failure. No method clears it on success, so a message can still be here after a
        /// later call returns true.
        /// </summary>
        private string m_Error = "";
        /// <summary>
        /// The component's application object. It is null until LoadAlchemy or
        /// SetAlchemyApplication runs. UnloadAlchemy sets it back to null, and so does GetAlchemy
        /// when its probe call throws. Most methods check it for null before doing any work.
        /// </summary>
        private AdvApplicationClass pAlchemy;
        /// <summary>
        /// True when the application object came from SetAlchemyApplication instead of LoadAlchemy.
        /// In that case the finalizer only drops the reference and leaves the databases selected.
        /// LoadAlchemy sets it back to false because the new object then belongs to this client.
        /// </summary>
        private bool m_bApplicationPointerSet;
        /// <summary>
        /// License mode used when the component is created or recreated. LoadAlchemy stores every
        /// mode it is given. GetAlchemy and the parameterless LoadAlchemy reuse it, so a reload
        /// after a failure keeps the same write access.
        /// </summary>
        private auLicense m_CurLicense;

        /// <summary>
        /// Number of the last error. This is the code passed to SetError, except when the message
        /// was built with the Windows error text appended; then it is the last Win32 error that
        /// GetLastErrorText read.
        /// </summary>
        private int m_nError;

        /// <summary>
        /// Item ID of the last built item that PurgeAlchemyBuildDocuments matched to a file on
        /// disk. Later scans start from this ID and wrap round to the low IDs, and the value is
        /// kept across calls and across databases.
        /// </summary>
        private int m_lLastPurgedID = -1;

        /// <summary>
        /// Name of the item field that AddItem, AddFolder and CopyItem write a document GUID into.
        /// Each of those writes sits inside an empty catch block, so a database without this field
        /// still accepts the item; only the GUID is lost.
        /// </summary>
        public const string DOCGUID_COLUMN_NAME
            = "_DocGUID";

            /*System Error Codes*/

        public const int ERROR_FILE_NOT_FOUND   = 2;
        /// <summary>
        /// These constants are Win32 system error codes that are passed to SetError as the error
        /// number. GetErrorNr can therefore return one of these, an HRESULT taken from
        /// COMException.ErrorCode, a Win32 code read by GetLastErrorText, or -1 for failures that
        /// have no code.
        /// </summary>
        public const int ERROR_PATH_NOT_FOUND   = 3;
        public const int ERROR_ACCESS_DENIED    = 5;
        public const int ERROR_INVALID_ACCESS   = 12;
        public const int ERROR_FILE_EXISTS      = 80;
        public const int ERROR_INVALID_PARAMETER= 87;


        /// <summary>
        /// Reported when a named field, an item looked up by ID, or a compound parent cannot be
        /// found.
        /// </summary>
        public const int ERROR_ITEM_NOT_FOUND   = 1168;  //Element not found
  


        private string m_sHomeServer= "";

        /// <summary>
        /// Constructor
        ///
        /// </summary>
        public AlchemyClient( auLicense eLicense )
        {
            // The license is stored before loading, so GetAlchemy can reload later with the same
            // mode even if this first load fails. A failed load does not throw out of the
            // constructor: the object is still created, pAlchemy may be null, and the cause is in
            // GetError.
            try
            {
                m_CurLicense = eLicense;
                LoadAlchemy(eLicense);
                
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
            }

        }
        /// <summary>
        /// Constructor
        ///
        /// </summary>
        public AlchemyClient()
        {
            // Loads with m_CurLicense, which for a new object holds the default value of the
            // license enum. As with the other constructor, a failed load stores the error for
            // GetError instead of throwing.
            try
            {
                LoadAlchemy();
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
            }
        }

        /// <summary>
        /// Destructor that deselects database and unloads Alchemy
        ///
        /// </summary>
        ~AlchemyClient()
        {
            try
            {
                // A finalizer runs on the runtime's finalizer thread at some time after the object
                // becomes unreachable, and an exception that escapes a finalizer ends the process;
                // both try blocks catch everything for that reason. When this client created the
                // component, every database is logged out and removed from the collection before
                // the reference is dropped. When the component came from SetAlchemyApplication,
                // its databases are left alone.
                if( !m_bApplicationPointerSet )
                    DeselectDatabases();

                if (!m_bApplicationPointerSet)
                    UnloadAlchemy();
                else
                    pAlchemy = null;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
            }
        }

        /// <summary>
        /// Returns error string
        ///
        /// </summary>
        public string GetError()
        {
            return m_Error;
        }

        /// <summary>
        /// Internal function that sets error string
        ///
        /// </summary>
        /// <param name="szError">Errorstring</param>
        /// <param name="bAddLastWindowsError">true if last windows error should be appended</param>
        private bool SetError(string szError, bool bAddLastWindowsError, int nError)
        {
            try
            {
                // When bAddLastWindowsError is true, nError is ignored. GetLastErrorText sets
                // m_nError to the last Win32 error while it builds the suffix, so a message "X"
                // becomes "X (<system text>)" and GetErrorNr returns that Win32 code instead of
                // the code passed in.
                m_Error = szError;
                if (bAddLastWindowsError)
                { 
                    m_Error = m_Error + " (" + GetLastErrorText() + ")";
                }
                else
                {
                	m_nError = nError;
                }
                // Returns false only if building the message throws. Every caller shown calls this
                // as a statement and ignores the result.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converts windows error code to error string
        ///
        /// </summary>
        public string GetLastErrorText()
        {
            // Marshal.GetLastWin32Error only holds the code left by the last platform call marked
            // SetLastError. After a managed or COM exception it can therefore be zero or belong to
            // an unrelated earlier call.
            int nLastError = Marshal.GetLastWin32Error();
            
            m_nError = nLastError;
            
            try
            {
                // Turns the Win32 code into an HRESULT in the Win32 facility (5 becomes
                // 0x80070005) and lets the framework throw the matching exception. The exception's
                // Message carries the system text for that code, and the catch returns it.
                Marshal.ThrowExceptionForHR(unchecked((int)0x80070000 | nLastError));
            }
            catch (Exception e)
            {
                string sError = e.Message;
                // System messages end in a line break. The newline is removed first and then a
                // carriage return, so a message ending in "\r\n", "\n" or "\r" comes out with no
                // line break at the end.
                if (sError[sError.Length - 1] == '\n')
                    sError = sError.Remove(sError.Length - 1, 1);
                if (sError.Length > 0 && sError[sError.Length - 1] == '\r')
                    sError = sError.Remove(sError.Length - 1, 1);
                return sError;
            }

            // This line is only reached if nothing was thrown. The OR with 0x80070000 always sets
            // the high bit, so the HRESULT is always a failure code and ThrowExceptionForHR throws
            // for it.
            return null;
        }
        
        /// <summary>
        /// Converts windows error code to error string
        ///
        /// </summary>
        public int GetErrorNr()
        {
            return m_nError;
        }

        /// <summary>
        /// Sets Alchemy application object
        ///
        /// </summary>
        public bool SetAlchemyApplication( AdvApplicationClass pAlchemyPointer )
        {
            try
            {
                // Shares an application object that was created elsewhere. The flag keeps the
                // finalizer from deselecting that object's databases. A later LoadAlchemy replaces
                // the object with a new one and clears the flag.
                pAlchemy = pAlchemyPointer;
                m_bApplicationPointerSet = true;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks that Alchemy is loaded and, if asked for, writable
        ///
        /// </summary>
        public bool CheckAlchemy(bool bWrite)
        {
            // GetAlchemy may recreate the component, so this check can pass after an earlier load
            // failed. Both failure messages append the Windows error text, which also sets the
            // error number to the last Win32 code.
            if( GetAlchemy() == null )
            {
                SetError("Unable to load Alchemy", true, -1);
                return false;
            }

            if( !bWrite )
                return true;

            // CanWrite is read from the application object, so it reflects the license mode set at
            // load time (Build sets it true, Search sets it false) or a later SetPutCanWrite call.
            if( !GetAlchemy().CanWrite )
            {
                SetError("Unable to write in Alchemy", true, -1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the Alchemy application object, reloads it if it is gone
        ///
        /// </summary>
        public AdvApplicationClass GetAlchemy()
        {
            try
            {
                // A call on the object detects a wrapper whose COM object no longer works: if the
                // call throws, the reference is dropped and the component is loaded again with the
                // stored license. The method returns null only when that reload fails.
                if( pAlchemy != null )
                    pAlchemy.ToString();
            }
            catch
            {
                pAlchemy = null;
            }

            if( pAlchemy == null && !LoadAlchemy(m_CurLicense) )
                return null;

            return pAlchemy;
        }

        /// <summary>
        /// Loads Alchemy component
        ///
        /// </summary>
        public bool LoadAlchemy()
        {
            // Reloads with the last license mode. LoadAlchemy(auLicense) always drops the current
            // object first, so this creates a new application object even when one is already
            // loaded.
            return LoadAlchemy(m_CurLicense);
        }

        /// <summary>
        /// Loads Alchemy component
        ///
        /// </summary>
        public bool LoadAlchemy(bool bBuild)
        {
        	auLicense eLicense;
        	// false selects the Search license, which LoadAlchemy loads read-only; true selects
        	// Build, which it loads writable.
        	eLicense = auLicense.Search;
        	if(bBuild)
        		eLicense = auLicense.Build;
            return LoadAlchemy( eLicense );
        }

        /// <summary>
        /// Loads Alchemy component
        ///
        /// </summary>
        public bool LoadAlchemy(auLicense eLicense)
        {

            try
            {
                int nTryed;
                bool bTimeout;
                
                // Drops any existing object first, so every call creates a new application object.
                // Databases that were selected on the old object are not logged out here.
                UnloadAlchemy();

                pAlchemy = new AdvApplicationClass();

                // The mode is stored before the setup steps, so GetAlchemy reloads with this mode
                // even if the load below fails.
                m_CurLicense = eLicense;
                switch (eLicense)
                {
                    case auLicense.Search:
                    // For Search, a failure to clear CanWrite is only recorded and loading
                    // continues. For Build, a failure goes to the outer catch and the load fails.
                    try
                    {
                        pAlchemy.CanWrite = false;
                    }
                    catch
                    {
                        SetError("Alchemy LoadAlchemy Setting searchmode failed!", false, -1);
                    }
                    break;
                    case auLicense.Build:
                        pAlchemy.CanWrite = true;
                        break;
                    // These two modes leave CanWrite as it is and set the client license entry in
                    // the component's options instead. Any other license value skips the switch
                    // entirely.
                    case auLicense.IndexStation:
                        pAlchemy.PutOptionsString("License", "Client", "IdxStation");
                        break;
                    case auLicense.MailStore:
                        pAlchemy.PutOptionsString("License", "Client", "Mail");
                        break;
                }

                pAlchemy.Silent = true;
                
                // This client now owns the object, so the finalizer will deselect its databases
                // and drop it.
                m_bApplicationPointerSet = false;

                // Up to five attempts to load the options file. After each failure the wait grows
                // with the attempt count: 0, 100, 200, 300 and 400 ms. bTimeout becomes true once
                // a load succeeds and is returned as the result, so five failures return false and
                // leave the last exception message in GetError.
                nTryed = 0;
                bTimeout = false;
                while( !bTimeout && nTryed < 5 )
                {
                    try
                    {
                        pAlchemy.LoadOptionsFile("");

                        bTimeout = true;
                    }
                    catch (Exception e)
                    {
                        SetError(e.Message, false, -1);

                        System.Threading.Thread.Sleep(100 * nTryed);
                        nTryed++;

                        bTimeout = false;
                    }
                }

                return bTimeout;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
                return false;
            }
        }

        /// <summary>
        /// Releases Alchemy component
        ///
        /// </summary>
        private bool UnloadAlchemy()
        {
            try
            {
                // Only drops the reference. The COM object itself is released when the runtime
                // releases its wrapper, which happens later.
                pAlchemy = null;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
                return false;
            }
        }

        /// <summary>
        /// Check if Alchemy component is loaded
        ///
        /// </summary>
        public bool IsAlchemyLoaded()
        {
            // Checks the reference only. Unlike GetAlchemy, it does not test whether the object
            // still answers calls.
            return pAlchemy != null;
        }

        /// <summary>
        /// SelectDatabase aquires a Alchemy database handle, so Alchemy operations
        /// can take place.
        ///
        /// </summary>
        public bool SelectDatabase(string szDatabasePath, ref Database pAuDB, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, bool bUseHomeServer, bool bAddIfNotExists)
        {
            // Returns the handle to the caller through pAuDB. The method does not throw for
            // component failures; it returns false and leaves the cause in GetError. The caller
            // owns the session and should call Logout when finished, which the other methods in
            // this class do.
            Database pAlchemyDatabase = null;
            Databases pAlchemyDatabases = null;

            // If this load fails, pAlchemy stays null, the Databases reads below fail three times,
            // and the method returns false.
            if( !IsAlchemyLoaded() ) LoadAlchemy();

            // szDatabasePath must not be null. An empty path is rejected before the component is
            // touched.
            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            try
            {
                // Reads the component's database collection up to three times, waiting 0, 50 and
                // 100 ms before the three attempts. Errors from these attempts are only recorded;
                // a null collection after the third attempt returns false.
                int nCounter = 0;
                while (nCounter < 3 && pAlchemyDatabases == null)
                {
                    try
                    {
                        System.Threading.Thread.Sleep(nCounter * 50);
                        nCounter++;
                        pAlchemyDatabases = pAlchemy.Databases;
                    }
                    catch (COMException e)
                    {
                        SetError(e.Message, false, e.ErrorCode);
                    }
                    catch (Exception e)
                    {
                        SetError(e.Message, false, -1);
                    }
                }

                if( pAlchemyDatabases == null ) return false;

                string szDatabasePathAlchemy = szDatabasePath;

                if( bUseHomeServer && m_sHomeServer.Length > 0 )
                    PathToAlchemyPath(ref szDatabasePathAlchemy, m_sHomeServer);

                pAlchemyDatabase = null;
                try
                {
                    // Indexing the collection by path finds a database that was added earlier.
                    // Both an exception and a null result count as not found and lead to the add
                    // branch.
                    pAlchemyDatabase = pAlchemyDatabases[szDatabasePathAlchemy];
                }
                catch (COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                }
                catch (Exception e)
                {
                    SetError(e.Message, false, -1);
                }
                if (pAlchemyDatabase == null)
                {
                    // With bAddIfNotExists false, a missing database returns false at once.
                    // GetError then holds the lookup's exception message, if there was one.
                    if (!bAddIfNotExists)
                    {
                        return false;
                    }
                    try
                    {
                        // Removes any stale entry under the same key before adding. A failure here
                        // is only recorded.
                        pAlchemyDatabases.Remove(szDatabasePathAlchemy);
                    }
                    catch (COMException e)
                    {
                        SetError(e.Message, false, e.ErrorCode);
                    }
                    catch (Exception e)
                    {
                        SetError(e.Message, false, -1);
                    }

                    // Add-and-lookup loop. It ends as soon as Add succeeds, when the lookup finds
                    // the database, or after three rounds (the counter reaches 2 in the third
                    // round). When a lookup returns null the loop waits 50 ms. After a successful
                    // Add the loop ends even if the lookup still returned null.
                    bool bTimeOut = false;
                    int nCounter2 = 0;
                    while (!bTimeOut)
                    {
                        try
                        {
                            pAlchemyDatabases.Add(szDatabasePathAlchemy);
                            bTimeOut = true;
                        }
                        catch (COMException e)
                        {
                            SetError(e.Message, false, e.ErrorCode);
                        }
                        catch (Exception e)
                        {
                            SetError(e.Message, false, -1);
                        }
						// Dirty!!!! File sometime become access denied due to Zone alarm
						// locking system
						if (!bTimeOut)
						{
							// When Add fails, a companion file of the database is deleted and Add
							// is tried once more. The file path comes from the plain path: the URL
							// prefix is stripped, the text lowercased, ".ald" removed, and the
							// last segment appended with ".aus". C:\Data\Archive.ald gives
							// c:\data\archive\archive.aus. A delete failure is ignored.
							string szAUSPath = szDatabasePathAlchemy;
							AlchemyPathToPath(ref szAUSPath);
							szAUSPath = szAUSPath.ToLower();
							szAUSPath = szAUSPath.Replace(".ald", "");
							string szError2=szAUSPath;
							string[] pFoldername = szError2.Split(new char[2]{'\\','/'});
							szAUSPath+="\\";
							szAUSPath+=pFoldername[pFoldername.Length-1].ToString();
							szAUSPath+=".aus";
							try { System.IO.File.Delete(szAUSPath); }
							catch {}
							try
							{
								pAlchemyDatabases.Add(szDatabasePathAlchemy);
							}
							catch (COMException e)
							{
								SetError(e.Message, false, e.ErrorCode);
							}
							catch (Exception e)
							{
								SetError(e.Message, false, -1);
							}
						}
                        // The handle is looked up again after every round, whether or not the
                        // retry Add above ran.
                        try
                        {
                            pAlchemyDatabase = pAlchemyDatabases[szDatabasePathAlchemy];
                        }
                        catch (COMException e)
                        {
                            SetError(e.Message, false, e.ErrorCode);
                        }
                        catch (Exception e)
                        {
                            SetError(e.Message, false, -1);
                        }
                        if (pAlchemyDatabase == null)
                        {
                            System.Threading.Thread.Sleep(50);
                        }
                        else
                        {
                            bTimeOut = true;
                        }

                        if (!bTimeOut && nCounter2 >= 2)
                        {
                            break;
                        }
                        nCounter2++;
                    }
                }
                // When nothing was found under the home-server URL, the whole selection is run
                // once more with the plain path as key (bUseHomeServer false, so this retry cannot
                // recurse again). Without a home-server key there is no second attempt.
                if (pAlchemyDatabase == null)
                {
                    if (bUseHomeServer && m_sHomeServer.Length > 0)
                    {
                        if (!SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword, false, bAddIfNotExists))
                        {
                            pAlchemyDatabases = null;
                            SetError("SelectDatabase() Unable to Select database", false, -1);
                            return false;
                        }
                    }
                    else
                    {
                        pAlchemyDatabases = null;
                        SetError("SelectDatabase() Unable to Select database", false, -1);
                        return false;
                    }
                }

                // The handle is given to the caller before login, so pAuDB is already set when the
                // login below fails and false is returned.
                pAuDB = pAlchemyDatabase;
                pAlchemyDatabase = null;

                // Login runs when a database password is given, or when both a group name and a
                // group password are given. A group name without a password, or a password without
                // a group name, does not trigger login on its own. All three strings must be
                // non-null. Any existing session on the handle is logged out first.
                if( (szSecurityGroup.Length != 0 &&
                    szGroupPassword.Length != 0) ||
                    szDatabasePassword.Length != 0
                    )
                {
                    bool bLogin;

                    bLogin = false;
                    pAuDB.Logout();
                    try
                    {
                        // Login takes the group, the group password and the database password in
                        // that order. Any failure is reported as a wrong password, with the
                        // component's message appended.
                        pAuDB.Login(szSecurityGroup, szGroupPassword, szDatabasePassword);
                        bLogin = true;
                    }
                    catch (COMException e)
                    {
                        SetError("Wrong password given " + e.Message, false, e.ErrorCode);
                    }
                    catch (Exception e)
                    {
                        SetError("Wrong password given " + e.Message, false, -1);
                    };

                    if( !bLogin )
                    {
                        pAlchemyDatabase = null;
                        pAlchemyDatabases = null;
                        return false;
                    }

                    pAuDB.Refresh();

                }
                pAlchemyDatabase = null;
                pAlchemyDatabases = null;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
            }
            finally
            {
                // Clears only the local references. The handle already given to the caller through
                // pAuDB is not affected.
                pAlchemyDatabase = null;
                pAlchemyDatabases = null;
            }
            return false;
        }

        /// <summary>
        /// SelectDatabase aquires a Alchemy database handle, so Alchemy operations
        /// can take place.
        ///
        /// </summary>
        public bool SelectDatabase(string szDatabasePath, ref Database pAuDB, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, bool bUseHomeServer)
        {
			// Same as the full form with bAddIfNotExists true, so a database that is not in the
			// collection yet is added.
			return SelectDatabase(szDatabasePath, ref pAuDB, szDatabasePassword, szSecurityGroup, szGroupPassword, bUseHomeServer, true);
        }

        /// <summary>
        /// SelectDatabase aquires a Alchemy database handle, so Alchemy operations
        /// can take place.
        ///
        /// </summary>
        public bool SelectDatabase(string szDatabasePath, ref Database pAuDB, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
			// Uses the home server whenever one is set, and adds the database if it is not in the
			// collection.
			return SelectDatabase(szDatabasePath, ref pAuDB, szDatabasePassword, szSecurityGroup, szGroupPassword, (m_sHomeServer.Length > 0), true);
        }
        public bool SelectDatabase(string szDatabasePath, ref Database pAuDB)
        {
			// With empty credentials, neither Logout nor Login runs, so a login left on that
			// collection entry by an earlier call stays active.
			return SelectDatabase(szDatabasePath, ref pAuDB, "", "", "", (m_sHomeServer.Length > 0), true);
        }

        /// <summary>
        /// DeselectDatabases logouts from and sets database pointer to null - forcing the
        /// all databases to save there structure to disc before this client loads them.
        /// this can be done by calling RefreshDatabase.
        ///
        /// </summary>

        public bool DeselectDatabases()
        {
            Database pAlchemyDatabase = null;
            Databases pAlchemyDatabases = null;

            try
            {
                // Clears the current database first. Entries are then removed one at a time,
                // always at index 1, and Count is read again each round, so no entry is skipped as
                // the indexes shift. Each database is logged out before its entry is removed by
                // path. Any failure stops the loop and leaves the remaining entries in place.
                pAlchemy.CurrentDatabase = null;
                pAlchemyDatabases = pAlchemy.Databases;

				//Going forward seems to let att the DBs reman open
				while(1 <= pAlchemyDatabases.Count)
                {
					pAlchemyDatabase = pAlchemyDatabases[1];
                    string szPath = pAlchemyDatabase.Path;
                    pAlchemyDatabase.Logout();
					pAlchemyDatabases.Remove(szPath);

                    pAlchemyDatabase = null;
                }
                pAlchemyDatabase = null;
                pAlchemyDatabases = null;
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                pAlchemyDatabase = null;
                pAlchemyDatabases = null;

                return false;
            }
            catch
            {
                SetError("DeselectDatabases() Unknown Exception", false, -1);

                pAlchemyDatabase = null;
                pAlchemyDatabases = null;

                return false;
            }
        }

        /// <summary>
        /// RefreshDatabase logouts from and forces the all databases to save there 
        /// structure to disc before this client loads them, so we don't have to
        /// call DeselectDatabases, but that could be necessary, some operationaar
        /// rquires the database to be unselected.
        ///
        /// </summary>
        public bool RefreshDatabase(string szDatabasePath)
        {
            // Requires the component to be loaded already; unlike SelectDatabase, this method does
            // not load it.
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;

            try
            {
                // Selection adds the database if needed. Refresh is called and the session is then
                // logged out, but the collection entry stays, unlike DeselectDatabases.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                pAlchemyDatabase.Refresh();
                
                pAlchemyDatabase.Logout();
                
                pAlchemyDatabase = null;
                
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                SetError("RefreshDatabase() Unknown Exception", false, -1);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;
                
                return false;
            }
        }

        /// <summary>
        /// GetDatabaseInfo gets static database information.
        ///
        /// </summary>
        public bool GetDatabaseInfo(string szDatabasePath, ref string sDatabaseTitle, ref bool bHasPassword, ref bool bHasSecurityGroups, ref bool bEncrypted, ref bool bCanWrite, ref string sDatabasePath)
        {
            // Same check as the other database methods: nothing is loaded on demand here.
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;

            try
            {
                // The database is selected without credentials. The outputs are assigned one at a
                // time after Refresh, so a failure part way leaves the earlier outputs changed and
                // the rest as the caller passed them.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                pAlchemyDatabase.Refresh();
                
				sDatabaseTitle = pAlchemyDatabase.Title;
				bHasPassword = pAlchemyDatabase.HasPassword;
				bHasSecurityGroups = pAlchemyDatabase.HasSecurityGroups;
				bEncrypted = pAlchemyDatabase.Encrypted;
				bCanWrite = pAlchemyDatabase.CanWrite;
				sDatabasePath = pAlchemyDatabase.Path;

                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                SetError("GetDatabaseInfo() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
        }

        /// <summary>
        /// Gets the database title
        ///
        /// </summary>
        public bool GetDatabaseTitle(string szDatabasePath, ref string sDatabaseTitle)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            bool bRet = false;
            Database pAlchemyDatabase = null;

            try
            {
                // The finally block logs out whenever a handle was obtained, including when
                // selection failed after the handle was handed over. A COMException is recorded
                // and returns bRet, which is still false at that point. Other exceptions return
                // false directly.
                try
                {
                    if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                        return false;

                    sDatabaseTitle = pAlchemyDatabase.Title;
                    bRet = true;
                }
                catch (COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                }
                catch (Exception e)
                {
                    SetError(e.Message, false, -1);
                    return false;
                }
            }
            finally
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;
            }

            return bRet;
        }

        /// <summary>
        /// GetDatabaseInfo gets dynamic database information.
        ///
        /// </summary>
        public bool GetDatabaseInfoEx(string szDatabasePath, ref long lBufferSize, ref bool bCopyToContainers, ref bool bCompressData, ref bool bDisableRetrieve, ref bool bDisablePrint, ref bool bForceAnnotation, ref long lLastBuiltID, ref long lBuiltDocCount, ref double dBuiltDocSize, ref long lLastUnbuiltID, ref long lUnbuiltDocCount, ref double dUnbuiltDocSize, ref long lTracksWritten, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
			if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
           
                Database pAlchemyDatabase = null;

                try
                {
                    // Selection uses the caller's credentials. The values read below come straight
                    // from database properties after a probe.
                    if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                        return false;

                    // Probe: Refresh followed by a BufferSize read. If the probe throws on a
                    // database that has a password or security groups, the call fails with
                    // ERROR_ACCESS_DENIED. On an unprotected database the probe failure is ignored
                    // and the reads below are tried anyway; a second failure goes to the outer
                    // catch.
                    try
                    {
                        pAlchemyDatabase.Refresh();

                        long dummy = pAlchemyDatabase.BufferSize;
                    }
                    catch
                    {
                        if (pAlchemyDatabase.HasPassword || pAlchemyDatabase.HasSecurityGroups)
                        {
                            SetError("Database is protected", false, Alchemy.AlchemyClient.ERROR_ACCESS_DENIED);
                            
                            if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                            pAlchemyDatabase = null;

                            return false;
                        }
                    }

                    // The outputs are assigned one at a time, so an exception part way leaves the
                    // earlier outputs changed.
                    lBufferSize = pAlchemyDatabase.BufferSize;
                    bCopyToContainers = pAlchemyDatabase.CopyToContainers;
                    bCompressData = pAlchemyDatabase.CompressData;
                    bDisableRetrieve = pAlchemyDatabase.DisableRetrieve;
                    bDisablePrint = pAlchemyDatabase.DisablePrint;
                    bForceAnnotation = pAlchemyDatabase.ForceAnnotation;

                    lLastBuiltID = pAlchemyDatabase.LastBuiltID;

                    lBuiltDocCount = pAlchemyDatabase.BuiltDocCount;

                    dBuiltDocSize = pAlchemyDatabase.BuiltDocSize;

                    lLastUnbuiltID = pAlchemyDatabase.LastUnbuiltID;

                    lUnbuiltDocCount = pAlchemyDatabase.UnbuiltDocCount;

                    dUnbuiltDocSize = pAlchemyDatabase.UnbuiltDocSize;

                    lTracksWritten = pAlchemyDatabase.TracksWritten;
                    
					if( pAlchemyDatabase != null )
						pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    return true;
                }
                catch (COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                    
                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    return false;
                }
                catch
                {
                    SetError("GetDatabaseInfoEx() Unknown Exception", false, -1);

                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    return false;
                }
        }

        /// <summary>
        /// Sets new password
        ///
        /// </summary>
        public bool SetDatabasePassword(string szDatabasePath, string szOldPassword, string szNewPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // The path must be non-null; an empty one is rejected before the database is opened.
            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;

            try
            {
                // No group and no group password: the database is opened with the old password alone.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szOldPassword, "", "") )
                    return false;

                // Selection has already logged in with the old password. The session is dropped
                // and opened again with only that password, and a failure there is reported as a
                // wrong old password.
                string szRight = szOldPassword;

                pAlchemyDatabase.Logout();

                //Login with oldpassword
                try
                {
                    pAlchemyDatabase.Login("", "", szRight);
                }
                catch
                {
                    SetError("Wrong old password given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);

                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    return false;
                }

                pAlchemyDatabase.Refresh();
                
                //Set the new password
                szRight = szNewPassword;
                // The new password is written and then checked by logging in with it. If that
                // login fails the method returns false, but the Password property has already been
                // written at that point.
                pAlchemyDatabase.Password = szRight;
                
                pAlchemyDatabase.Refresh();
                
                //Test the new password
                try
                {
                    pAlchemyDatabase.Login("", "", szRight);
                    pAlchemyDatabase.Refresh();
                }
                catch
                {
                    SetError("Error login in with new password, probably password not set!", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    
                    pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;
                    return false;
                }

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                SetError("SetDatabasePassword() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }

        }

        /// <summary>
        /// Gets Alchemy product version
        ///
        /// </summary>
        public bool GetProductVersion(ref string sVersion)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // sVersion is an in/out argument: a null value on entry is rejected, so callers must
            // pass some non-null string. It is replaced only on success.
            if( sVersion == null )
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            try
            {
                string szVersion = pAlchemy.ProductVersion;
                
                sVersion = szVersion;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                // Failures other than COM errors append the Windows error text, so the error
                // number becomes the last Win32 code.
                SetError("GetProductVersion failed!", true, -1);
                return false;
            }

        }

        /// <summary>
        /// Sets database title
        ///
        /// </summary>
        public bool SetDatabaseTitle(string szDatabasePath, string szTitle, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
 
            Database pAlchemyDatabase = null;

            try
            {

                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                string newTitle = szTitle;

                // The Title write sits between two Refresh calls. The other SetDatabase* setters
                // below use the same order: select, Refresh, write, Refresh, Logout.
                pAlchemyDatabase.Refresh();
                pAlchemyDatabase.Title = newTitle;
                pAlchemyDatabase.Refresh();
                
                pAlchemyDatabase.Logout();
                
                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
				SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                // The session is logged out before SetError runs. SetError appends the Windows
                // error text, so GetErrorNr returns that Win32 code and not -1.
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("SetDatabaseTitle failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Sets database buffer size
        ///
        /// </summary>
        public bool SetDatabaseBufferSize(string szDatabasePath, int nBufferSize, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            
            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            
            Database pAlchemyDatabase = null;
            
            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                pAlchemyDatabase.Refresh();
                
                // Zero selects the fixed value 550. Any other value, including a negative one, is
                // written as given and left for the component to accept or reject.
                if( nBufferSize != 0 )
                    pAlchemyDatabase.BufferSize = nBufferSize;
                else
                    pAlchemyDatabase.BufferSize = 550;
                
                pAlchemyDatabase.Refresh();
                
                pAlchemyDatabase.Logout();
                
                pAlchemyDatabase = null;
                
                return true;
            }
            catch(COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("SetDatabaseBufferSize failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Sets database copy to container
        ///
        /// </summary>
        public bool SetDatabaseCopyToContainers(string szDatabasePath, bool bCopyToContainers, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                pAlchemyDatabase.Refresh();
                
                // The flag is written as given, even when it already has that value. Failures are
                // reported the same way as in SetDatabaseBufferSize.
                pAlchemyDatabase.CopyToContainers = bCopyToContainers;
                pAlchemyDatabase.Refresh();
                
				pAlchemyDatabase.Logout();
                
                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("SetDatabaseCopyToContainers failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Sets database compress data
        ///
        /// </summary>
        public bool SetDatabaseCompressData(string szDatabasePath, bool bCompressData, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                pAlchemyDatabase.Refresh();
                
                // Written between Refresh calls like the other setters. The database is selected
                // with the caller's credentials, so a read-only session fails here with a COM
                // error.
                pAlchemyDatabase.CompressData = bCompressData;
                pAlchemyDatabase.Refresh();
                
				pAlchemyDatabase.Logout();
                
                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("SetDatabaseCompressData failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Sets database DisableRetrieve
        ///
        /// </summary>
        public bool SetDatabaseDisableRetrieve(string szDatabasePath, bool bDisableRetrieve, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                pAlchemyDatabase.Refresh();
                
                // The value goes straight to the database property; there is no check of the
                // current license mode before the write.
                pAlchemyDatabase.DisableRetrieve = bDisableRetrieve;
                pAlchemyDatabase.Refresh();
                
                pAlchemyDatabase.Logout();
                
                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("SetDatabaseDisableRetrieve failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Sets database DisablePrint
        ///
        /// </summary>
        public bool SetDatabaseDisablePrint(string szDatabasePath, bool bDisablePrint, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                pAlchemyDatabase.Refresh();
                
                // Same select, Refresh, write, Refresh, Logout order as the other setters; only
                // the property differs.
                pAlchemyDatabase.DisablePrint = bDisablePrint;
                pAlchemyDatabase.Refresh();
                
				pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("SetDatabaseDisablePrint failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Sets database ForceAnnotation
        ///
        /// </summary>
        public bool SetDatabaseForceAnnotation(string szDatabasePath, bool bForceAnnotation, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                pAlchemyDatabase.Refresh();
                
                // Like the other setters, this one leaves the collection entry in place after
                // Logout, so a later SelectDatabase finds the database without adding it again.
                pAlchemyDatabase.ForceAnnotation = bForceAnnotation;
                pAlchemyDatabase.Refresh();
                
                pAlchemyDatabase.Logout();
                
                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);
                
			    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("SetDatabaseForceAnnotation failed!", true, -1);
                
                return false;
            }
        }


        /// <summary>
        /// Database clear the index
        ///
        /// </summary>
        public bool DatabaseClearIndex(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                // ClearIndex runs directly after selection, with no Refresh before it. The session
                // is logged out only after the call returns.
                pAlchemyDatabase.ClearIndex();
                
                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabaseClearIndex failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database clear the build
        ///
        /// </summary>
        public bool DatabaseClearBuild(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                // Same sequence as DatabaseClearIndex, calling ClearBuild instead. A failure part
                // way is reported through the catch blocks with the component's message.
                pAlchemyDatabase.ClearBuild();
                
                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabaseClearBuild failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database clear documents
        ///
        /// </summary>
        public bool DatabaseClearDocuments(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                // ClearDocuments runs on the session opened with the caller's credentials; the
                // component decides whether that session may clear documents.
                pAlchemyDatabase.ClearDocuments();
                
                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabaseClearDocuments failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database clear folders
        ///
        /// </summary>
        public bool DatabaseClearFolders(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                // Same shape as the other clear methods, calling ClearFolders.
                pAlchemyDatabase.ClearFolders();
                
                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabaseClearFolders failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database delete database (database file not client object)
        ///
        /// </summary>
        public bool DatabaseDeleteDatabase(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                // DeleteDatabase is called on a handle that is still in the component's
                // collection. The entry is only logged out here; it is not removed from the
                // collection.
                pAlchemyDatabase.DeleteDatabase();
                
                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabaseDeleteDatabase failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database purge built images
        ///
        /// </summary>
        public bool DatabasePurgeBuiltImages(string szDatabasePath, ref int nFilesPurged, ref double dBytesFreed, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                int nFilesPurge;
                double dBytesFree;

                // The COM method's out values go into locals first and are copied to the caller's
                // arguments only after it returns, so on failure the caller's values are left as
                // they were.
                pAlchemyDatabase.PurgeBuiltImages(out nFilesPurge, out dBytesFree);

                nFilesPurged = nFilesPurge;
                dBytesFreed = dBytesFree;

                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabasePurgeBuiltImages failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database purge built files
        ///
        /// </summary>
        public bool DatabasePurgeBuiltFiles(string szDatabasePath, ref int nFilesPurged, ref double dBytesFreed, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                int nFilesPurge;
                double dBytesFree;

                // Same copy-after-success rule as DatabasePurgeBuiltImages, for the component's
                // built-files purge.
                pAlchemyDatabase.PurgeBuiltFiles(out nFilesPurge, out dBytesFree);

                nFilesPurged = nFilesPurge;
                dBytesFreed = dBytesFree;

                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabasePurgeBuiltFiles failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database purge built files by scaning server folder: /files
        ///
        /// </summary>
        public bool DatabasePurgeBuiltFilesServerFolder(string szDatabasePath, ref int nFilesPurged, ref double dBytesFreed, bool bPrintPurgedFiles, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                int nFilesPurge=0;
                double dBytesFree=0.0;
                string sSearch = szDatabasePath;

                sSearch = sSearch.ToLower();
                sSearch = sSearch.Replace(".ald", "\\Files");


                // A missing folder is not an error: the counts stay 0 and the method returns true.
                if( System.IO.Directory.Exists( sSearch ) )
                {
                    pAlchemyDatabase.Refresh();
                    // The totals start at zero and are copied to the caller only after the whole
                    // tree has been walked. The database handle is refreshed before the walk so
                    // that LastBuiltID and LastUnbuiltID are read after the Refresh.
                    PurgeAlchemyBuildDocuments(ref pAlchemyDatabase, sSearch, "", ref nFilesPurge, ref dBytesFree, bPrintPurgedFiles);
                }

                nFilesPurged = nFilesPurge;
                dBytesFreed = dBytesFree;

                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabasePurgeBuiltFilesServerFolder failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database purge built files by scaning server folder: /files
        ///
        /// </summary>
        public bool DatabasePurgeBuiltMailStoreServerFolder(string szDatabasePath, ref int nFilesPurged, ref double dBytesFreed, bool bPrintPurgedFiles, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                int nFilesPurge=0;
                double dBytesFree=0.0;
                string sSearch = szDatabasePath;

                sSearch = sSearch.ToLower();
                // Same as the Files variant, but ".ald" becomes "\MailStore", so D:\DB\Main.ald
                // gives d:\db\main\MailStore.
                sSearch = sSearch.Replace(".ald", "\\MailStore");


                if( System.IO.Directory.Exists( sSearch ) )
                {
                    pAlchemyDatabase.Refresh();
                    PurgeAlchemyBuildDocuments(ref pAlchemyDatabase, sSearch, "", ref nFilesPurge, ref dBytesFree, bPrintPurgedFiles);
                }

                nFilesPurged = nFilesPurge;
                dBytesFreed = dBytesFree;

                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabasePurgeBuiltMailStoreServerFolder failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database purge built files by scaning server folder: /files
        ///
        /// </summary>
        public bool PurgeAlchemyBuildDocuments(ref Database pAuDB, string szRootFolder, string szFolder, ref int nFilesPurged, ref double dBytesFreed, bool bPrintPurgedFiles)
        {
            // pAuDB must be a selected, logged-in handle. On a COM failure it is logged out and
            // the caller's reference is set to null.
            if( pAuDB == null )
            {
                SetError("null database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szFolder == null )
            {
                SetError("null szFolder given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // Builds the folder to scan as root plus relative folder, each followed by one
            // backslash. Root d:\db\main\Files with folder sub gives d:\db\main\Files\sub\, and an
            // empty folder leaves just the root. The root must not be empty, because its last
            // character is read.
            string szGlobalSearch = szRootFolder;
            if( szGlobalSearch[szGlobalSearch.Length-1] != '\\' ) szGlobalSearch+="\\";

            szGlobalSearch+= szFolder;
            if( szGlobalSearch[szGlobalSearch.Length-1] != '\\' ) szGlobalSearch+="\\";

            

            // Only the files directly in this folder are handled here; sub folders are walked at
            // the end.
            string[] szFiles = System.IO.Directory.GetFiles(szGlobalSearch, "*.*");
            foreach( string szFilePath in szFiles )
            {
                // The listing gives full paths; the name is put after the folder below.
                string szFile = System.IO.Path.GetFileName(szFilePath);
                if( szFile != "." && szFile != ".." )
                {

                    string sSearch;

                    // sSearch and szPath below both end up as the folder plus the file name.
                    // szPath is the string compared with each item's Path.
                    sSearch = szGlobalSearch;
                    if( sSearch.Length > 0 && sSearch[sSearch.Length-1] != '\\' ) sSearch += "\\";
                    sSearch += szFile;

                    if( System.IO.File.Exists(sSearch) )
                    {

                        bool bPurge;
                        bPurge = false;

                        string szName = szFile;

                        string szPath = szGlobalSearch;
                        szPath += szName;


                        try
                        {

                            //try fast best first
                            if( m_lLastPurgedID == 0 )
                            {
                                // When m_lLastPurgedID is 0, the scan covers built IDs 1 to
                                // LastBuiltID-1. Otherwise it runs from the last matched ID upward
                                // and then, if nothing matched, wraps round over the IDs below it.
                                // With m_lLastPurgedID 40 and LastBuiltID 100, it checks 40 to 99
                                // and then 1 to 39.
                                for( int i = 1; i < pAuDB.LastBuiltID; i++ )
                                {
                                    Item pItem = pAuDB.GetItemByID(i);
                                    // An item matches when it is not a folder, has a non-empty
                                    // title, and its Path equals the file path ignoring case. The
                                    // first match stores its ID as the new resume point and ends
                                    // the scan.
                                    if( pItem != null && !pItem.IsFolder )
                                    {
                                        szName = pItem.Title;
                                        
                                        if( szName.Length > 0 )
                                        {
                                            szName = pItem.Path;

                                            if( CompareNoCase(szName, szPath) == 0 )
                                            {
                                                m_lLastPurgedID = i;
                                                bPurge = true;
                                                break;
                                            }
                                        }

                                        // The scan pauses 10 ms at every ID that is a multiple of
                                        // 100. Folder items skip this pause.
                                        if( i%100==0 ) System.Threading.Thread.Sleep(10);
                                    }
                                }
                            }
                            else
                            {
                                for( int i = m_lLastPurgedID; i < pAuDB.LastBuiltID; i++ )
                                {
                                    Item pItem = pAuDB.GetItemByID(i);
                                    if( pItem != null && !pItem.IsFolder )
                                    {
                                        szName = pItem.Title;
                                        
                                        if( szName.Length > 0 )
                                        {
                                            szName = pItem.Path;

                                            if( CompareNoCase(szName, szPath) == 0 )
                                            {
                                                m_lLastPurgedID = i;
                                                bPurge = true;
                                                break;
                                            }
                                        }

                                        if( i%100==0 ) System.Threading.Thread.Sleep(10);
                                    }
                                }
                                
                                //Not there forward, but restart from the beginning
                                if( !bPurge )
                                {
                                    // If the resume point is beyond LastBuiltID, it is cut to
                                    // LastBuiltID before the wrap-round scan, so the second loop
                                    // never reads IDs above the built range.
                                    if( m_lLastPurgedID > pAuDB.LastBuiltID )
                                        m_lLastPurgedID = pAuDB.LastBuiltID;

                                    for( int i = 1; i < m_lLastPurgedID; i++ )
                                    {
                                        Item pItem = pAuDB.GetItemByID(i);
                                        if( pItem != null && !pItem.IsFolder )
                                        {
                                            szName = pItem.Title;
                                        
                                            if( szName.Length > 0 )
                                            {
                                                szName = pItem.Path;

                                                if( CompareNoCase(szName, szPath) == 0 )
                                                {
                                                    m_lLastPurgedID = i;
                                                    bPurge = true;
                                                    break;
                                                }
                                            }

                                            if( i%100==0 ) System.Threading.Thread.Sleep(10);
                                        }
                                    }
                                }


                            }
                            

                            //But not if its a reserved unbuild file
                            for( int i = pAuDB.LastBuiltID + 1; i < pAuDB.LastUnbuiltID; i++ )
                            {
                                // A file that is also referenced by an item in the unbuilt range
                                // (IDs LastBuiltID+1 to LastUnbuiltID-1) is kept, even when a
                                // built item matched it. This check runs for every file and does
                                // not change m_lLastPurgedID.
                                Item pItem = pAuDB.GetItemByID(i);
                                if( pItem != null )
                                {
                                    if( !pItem.IsFolder )
                                    {

                                        szName = pItem.Title;
                                        
                                        if( szName.Length > 0 )
                                        {
                                            szName = pItem.Path;

                                            if( CompareNoCase(szName, szPath) == 0 )
                                            {
                                                bPurge = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Only files referenced by a built item and by no unbuilt item are
                            // deleted. The size is read before the delete and added to
                            // dBytesFreed. A file that cannot be read or deleted is skipped
                            // silently and not counted.
                            if( bPurge )
                            {
                                szName = szFile;

                                szPath = szGlobalSearch;
                                szPath += szName;

                                try
                                {
                                    System.IO.FileInfo pFileInfo = new FileInfo(szPath);
                                    long nFileLength = pFileInfo.Length;
                                    System.IO.File.Delete(szPath);

                                    // With bPrintPurgedFiles, each deleted path is written to the
                                    // console.
                                    if( bPrintPurgedFiles ) System.Console.WriteLine("Purge: {0}", szPath);

                                    nFilesPurged++;
                                    dBytesFreed+= nFileLength;
                                }
                                catch
                                {
                                }
                            }


                        }
                        catch( COMException e )
                        {
                            SetError(e.Message, false, e.ErrorCode);
                            // A COM failure ends this walk: the handle is logged out and the
                            // caller's reference is set to null.
                            pAuDB.Logout();
                            pAuDB = null;

                            return false;
                        }
                        catch
                        {
                            if( pAuDB != null ) pAuDB.Logout();

                            pAuDB = null;

                            SetError("DatabasePurgeBuiltFiles failed!", true, -1);
                            
                            return false;
                        }

                    }
                }
            }

            //Do the same for sub folders
            string[] szFolders = System.IO.Directory.GetDirectories(szGlobalSearch, "*.*");
            // Sub folders are walked after the files of this folder, with the same root and the
            // same running totals. The listing gives full paths; the sub folder goes on below this
            // folder, relative to the root.
            foreach( string szSubFolder in szFolders )
            {
                // The child's return value is not used, so the loop moves on to the next sub
                // folder. If the child set pAuDB to null, the next call returns false at its null
                // check.
                PurgeAlchemyBuildDocuments(ref pAuDB, szRootFolder, System.IO.Path.Combine(szFolder, System.IO.Path.GetFileName(szSubFolder)), ref nFilesPurged, ref dBytesFreed, bPrintPurgedFiles);
            }


            // True means the walk finished. Files that could not be deleted do not change the
            // result.
            return true;
        }

        /// <summary>
        /// Database get security groups
        ///
        /// </summary>
        public bool DatabaseGetSecurityGroups(string szDatabasePath, ref string[] aGroups, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;
            SecurityGroups pAlchemySecurityGroups;

            try
            {
                // aGroups is set to null first. A database without security groups therefore
                // returns true with aGroups null, and most failures also leave it null.
                aGroups = null;

                // Selection uses no database password, only the group credentials.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, "", szSecurityGroup, szGroupPassword) )
                    return false;

                if( pAlchemyDatabase.HasSecurityGroups )
                {
                    pAlchemySecurityGroups = pAlchemyDatabase.SecurityGroups;
                    if( pAlchemySecurityGroups == null )
                    {
                        SetError("GetSecurityGroups failed!", false, ERROR_INVALID_PARAMETER);
                        return false;
                    }

                    // The array is sized from the collection's Count. Null entries are skipped
                    // without moving the index, which leaves null slots at the end.
                    aGroups = new string[pAlchemySecurityGroups.Count];

                    int i =0;
                    foreach( SecurityGroup pAlchemySecurityGroup in pAlchemySecurityGroups )
                    {
                        if( pAlchemySecurityGroup != null )
                        {
                            aGroups[i] = pAlchemySecurityGroup.Name;
                            i++;
                        }
                    }
                }

                pAlchemySecurityGroups = null;

                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                pAlchemySecurityGroups = null;

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {

                pAlchemySecurityGroups = null;

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabaseGetSecurityGroups failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Database remove security groups
        ///
        /// </summary>
        public bool DatabaseRemoveSecurityGroup(string szDatabasePath, string szGroup, string szSecurityGroup, string szGroupPassword)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;
            SecurityGroups pAlchemySecurityGroups;

            try
            {
                // Selection uses the group credentials only, so the removal runs on that group's
                // session.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, "", szSecurityGroup, szGroupPassword) )
                    return false;

                pAlchemySecurityGroups = pAlchemyDatabase.SecurityGroups;
                if( pAlchemySecurityGroups == null )
                {
                    SetError("GetSecurityGroups failed!", false, ERROR_INVALID_PARAMETER);
                    return false;
                }


                // Removal is by the name as passed in. Unlike AddDatabaseSecurityGroup, there is
                // no case-insensitive lookup first.
                pAlchemySecurityGroups.Remove(szGroup);

                pAlchemySecurityGroups = null;

                pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return true;
            }
            catch( COMException e )
            {
                SetError(e.Message, false, e.ErrorCode);

                pAlchemySecurityGroups = null;

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                pAlchemySecurityGroups = null;

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                SetError("DatabaseRemoveSecurityGroup failed!", true, -1);
                
                return false;
            }
        }

        /// <summary>
        /// Creates a new database
        ///
        /// </summary>
        public bool CreateDatabase(string szDatabasePath, string szDatabaseTitle)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;

            int nTimes;		

            // Up to six attempts. Before each retry the method waits nTimes*100 ms (100 to 500 ms)
            // and returns true if the database file now exists on disk, even though the earlier
            // attempt reported a failure.
            for( nTimes = 0; nTimes < 6; nTimes++ )
            {
                if( nTimes > 0 ) 
                {
                    System.Threading.Thread.Sleep( nTimes*100 );
                    if( System.IO.File.Exists( szDatabasePath ) )
                    {
                        return true;
                    }
                }
                
                try
                {
                    string sPath;
                    string sDatabaseTitle;
                
                    sPath = szDatabasePath;
                    sDatabaseTitle = szDatabaseTitle;              

                    // The new database is created with the given title and no password. On success
                    // it is logged out at once and is not kept selected in this client.
                    pAlchemyDatabase = pAlchemy.CreateDatabase(sPath, sDatabaseTitle, "", false, "", "", "", false);

                    if( pAlchemyDatabase != null ) 
                    {
                        pAlchemyDatabase.Logout();
                        pAlchemyDatabase = null;
                        return true;
                    }

                }
                catch(COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                    
                    if (pAlchemyDatabase != null)
                    {
                        pAlchemyDatabase.Logout();
                        pAlchemyDatabase = null;
                    }
                    continue;
                }
                catch
                {
                    if (pAlchemyDatabase != null)
                    {
                        pAlchemyDatabase.Logout();
                        pAlchemyDatabase = null;
                    }

                    SetError("CreateDatabase failed!", true, -1);
                    
                    continue;
                }

            }
            
            // After six failed attempts, one last 100 ms wait and a file check decide the result.
            // File.Exists is given szDatabasePath exactly as passed in.
            System.Threading.Thread.Sleep(100); //final chance to check if database is created

            if( System.IO.File.Exists( szDatabasePath ) )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Builds if some documents are not built
        ///
        /// </summary>
        public bool Build(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, int hParentWnd, bool bForceBuild)
        {
            Database pAlchemyDatabase = null;

            try
            {
                // Unlike the setters above, this method does not check for a loaded component
                // itself; SelectDatabase loads it on demand.
                if (!SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword))
                    return false;

                // Without bForceBuild, a database with no unbuilt documents returns true at once
                // and no build runs.
                if (!bForceBuild)
                {
                    try
                    {
                        if (pAlchemyDatabase.UnbuiltDocCount == 0)
                        {
                            return true;
                        }
                    }
                    catch (COMException e)
                    {
                        SetError(e.Message, false, e.ErrorCode);
                        
                        if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                        pAlchemyDatabase = null;

                        return false;
                    }
                    catch
                    {
                        SetError("Build() Unknown Exception", false, -1);
                        
                        if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                        pAlchemyDatabase = null;
                        
                        return false;
                    }
                }



                try
                {
                    Builder pAuBuilder = pAlchemy.NewBuilder(pAlchemyDatabase);

                    Progress pProgress;

                    // A window handle of 0 builds with no progress object. Any other value is
                    // passed to NewProgress to create one.
                    if (hParentWnd == 0)
                    {
                        pProgress = null;
                    }
                    else
                    {
                        pProgress = pAlchemy.NewProgress(hParentWnd);
                    }

                    bool bBuilt = pAuBuilder.Build(pProgress);

                    pAlchemyDatabase.Refresh();

                    // When Build returns false, the message is recorded but the method still
                    // returns true, so GetError can hold this message after a true result.
                    if (!bBuilt)
                    {
                        SetError("No documents in database to build", false, -1);
                    }

                    // On success the database session is left open; only the failure paths log
                    // out.
                    return true;
                }
                catch (COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                    
                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    return false;
                }
                catch
                {
                    SetError("Build() Unknown Exception", false, -1);
                    
                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    return false;
                }

            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                SetError("Build() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
        }

        /// <summary>
        /// Adds a document to Alchemy database.
        ///
        /// </summary>
        public bool AddFolder(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, string szFilename, string szFilenameDB, string szTitle, ref int iItem, string szDocGUID)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // szFilename is the source given to CreateItem. szFilenameDB is the path inside the
            // database: its last segment is treated as a file name and dropped when the folders
            // are located.
            if( szFilename.Length == 0 )
            {
                SetError("Empty filename given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szFilenameDB.Length == 0 )
            {
                SetError("Empty filename for database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;
            Item pItemRoot = null, pItemNew = null;



            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;


                // iItem is in/out. With -1, the new item is placed by szFilenameDB, and missing
                // folders are created under the root. Any other value is the ID of the parent
                // item; szFilenameDB is then only checked for being non-empty.
                if( iItem != -1 )
                {
                    int i;
                    i = iItem;

                    pItemNew = pAlchemyDatabase.GetItemByID(i);
                }
                else
                {
                    pItemRoot = pAlchemyDatabase.Root;
                    pItemNew = pItemRoot.Navigate(AuPosEnum.auPosSelf); 
                
                    if( !NavigateToFolder( ref pItemNew, szFilenameDB, true, true ) )
                        return false;
                }


                string sPath;
                sPath = szFilename;
                // CreateItem adds szFilename as the last child of the folder. From here on
                // pItemNew refers to the new item, not to the folder.
                pItemNew = pItemNew.CreateItem(AuPosEnum.auPosLastChild, sPath);

                // With no title given, the default title is kept when it appears in the item's
                // path; otherwise the title becomes the file name of that path. A path
                // C:\in\scan01.tif with default title scan01.tif is left as it is.
                if( szTitle != null && szTitle.Length > 0 )
                    pItemNew.Title = szTitle;
                else
                {
                    string szTmpTitle;
                    string szTmpPath;
                    int p;

                    szTmpTitle = pItemNew.Title;
                    szTmpPath = pItemNew.Path;

                    p = szTmpPath.IndexOf(szTmpTitle);

                    if( p == -1 )
                    {
                        FileInfo pFileInfo = new FileInfo(szTmpPath);
                        pItemNew.Title = pFileInfo.Name;
                    }
                }

                try
                {
                    // A null szDocGUID stores the string form of the empty GUID. A failure to
                    // write the field is ignored.
                    if( szDocGUID == null ) pItemNew.set_Field(DOCGUID_COLUMN_NAME, Guid.Empty.ToString());
                    else pItemNew.set_Field(DOCGUID_COLUMN_NAME, szDocGUID);
                }
                catch{}

                // The new item's ID is returned through iItem. The database session stays open on
                // success.
                iItem = pItemNew.ID;
                
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;
                
                return false;
            }
            catch
            {
                SetError("AddItem() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;
                
                return false;
            }
        }

        /// <summary>
        /// Adds a document to Alchemy database.
        ///
        /// </summary>
        public bool AddItem(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, string szFilename, string szFilenameDB, string szTitle, ref int iItem, string szDocGUID)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // Both file name arguments must be non-null. Empty ones are rejected before the
            // database is opened.
            if( szFilename.Length == 0 )
            {
                SetError("Empty filename given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szFilenameDB.Length == 0 )
            {
                SetError("Empty filename for database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;
            Item pItemRoot = null, pItemNew = null;



            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;


                // A parent ID other than -1 is used directly; GetItemByID returning null makes
                // CreateItem below throw, which is reported through the catch blocks.
                if( iItem != -1 )
                {
                    int i;
                    i = iItem;

                    pItemNew = pAlchemyDatabase.GetItemByID(i);
                }
                else
                {
                    pItemRoot = pAlchemyDatabase.Root;
                    pItemNew = pItemRoot.Navigate(AuPosEnum.auPosSelf); 
                
                    // With creation on, every folder segment that is missing is created.
                    // \Invoices\North\scan.tif finds or creates Invoices and then North, and drops
                    // scan.tif.
                    if( !NavigateToFolder( ref pItemNew, szFilenameDB, true, true ) )
                        return false;
                }


                string sPath;
                sPath = szFilename;
                // The new document becomes the last child of the folder. Its ID is only known
                // after this call and is returned through iItem.
                pItemNew = pItemNew.CreateItem(AuPosEnum.auPosLastChild, sPath);

                if( szTitle != null && szTitle.Length > 0 )
                    pItemNew.Title = szTitle;
                else
                {
                    string szTmpTitle;
                    string szTmpPath;
                    int p;

                    szTmpTitle = pItemNew.Title;
                    szTmpPath = pItemNew.Path;

                    // IndexOf with an empty default title returns 0, so an item whose title is
                    // empty keeps it.
                    p = szTmpPath.IndexOf(szTmpTitle);

                    if( p == -1 )
                    {
                        FileInfo pFileInfo = new FileInfo(szTmpPath);
                        pItemNew.Title = pFileInfo.Name;
                    }
                }

                try
                {
                    // Same GUID handling as AddFolder; the item is kept even when the field write
                    // fails.
                    if( szDocGUID == null ) pItemNew.set_Field(DOCGUID_COLUMN_NAME, Guid.Empty.ToString());
                    else pItemNew.set_Field(DOCGUID_COLUMN_NAME, szDocGUID);
                }
                catch{}

                // Like AddFolder, this returns without logging out, so the selected session stays
                // open for the caller's next call.
                iItem = pItemNew.ID;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;
                
                return false;
            }
            catch
            {
                SetError("AddItem() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;
                
                return false;
            }
        }

        /// <summary>
        /// Copy document, make new one from src to dest database
        ///
        /// </summary>
        public bool CopyItem(string szSrcDBPath, int iSrcItemID, string szDestDBPath, ref int iDestItemID, bool bMakeCompount)
        {
			string szError = "Unknown error copying document";

            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szSrcDBPath.Length == 0 )
            {
                SetError("Empty Src Database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDestDBPath.Length == 0 )
            {
                SetError("Empty Destination Database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

			// Requires a writable component. If reading CanWrite fails, it is read again up to
			// five more times with no wait. A false or unreadable value fails the copy before any
			// database is opened.
			bool bCanWrite = false;
			if(!GetPutCanWrite(ref bCanWrite) )
			{
				for(int i=4;!GetPutCanWrite(ref bCanWrite) && i > 0; i--)
				{
				}
			}
			if( !bCanWrite )
			{
				SetError("CopyItem Error: Build license needed for this function", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
				return false;
			}


            Database pAlchemyDatabase = null;
            Database pAlchemyDatabaseDest = null;
            Item pAlchemyItemSrc = null;
            Item pAlchemyItemDest = null;

            string szRetrievePath;

            try
            {
                // Both databases are selected with the short overload: no credentials, and the
                // home server if one is set. GetItemByDatabaseAndID selects the source again
                // internally and retries the item lookup.
                if( !SelectDatabase(szSrcDBPath, ref pAlchemyDatabase ) )
                {
                    szError = string.Format("Failed to open database, {0}", szSrcDBPath);
                    SetError(szError, false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    return false;
                }
                
                pAlchemyItemSrc = GetItemByDatabaseAndID(szSrcDBPath, iSrcItemID);

                if( pAlchemyItemSrc == null )
                {
                    szError = string.Format("Failed to find Source Document, '{0}', '{1}'", szSrcDBPath, Convert.ToString(iSrcItemID));
                    SetError(szError, false, Alchemy.AlchemyClient.ERROR_FILE_NOT_FOUND);
                    return false;
                }
                
                if( !SelectDatabase(szDestDBPath, ref pAlchemyDatabaseDest) )
                {
                    szError = string.Format("Failed to open database, {0}", szDestDBPath);
                    SetError(szError, false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    return false;
                }

                //Write permission check
                try
                {
                   // A read-only or unreadable destination is only recorded with SetError; the
                   // copy carries on.
                   if( !pAlchemyDatabaseDest.CanWrite )
                   {
                        szError = string.Format("Error: Database [{0}] is read only", szDestDBPath);
                        SetError(szError, false, Alchemy.AlchemyClient.ERROR_ACCESS_DENIED);
                   }
                }
                catch
                {
                    szError = string.Format("Error: Unable to detemine if database is writable [{0}]", szDestDBPath);
                    SetError(szError, false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                }


                int iNewDestItemID;
                iNewDestItemID = iDestItemID;
                // On entry iDestItemID names the destination parent item. On success it is
                // replaced with the ID of the new copy.
                pAlchemyItemDest = GetItemByDatabaseAndID(szDestDBPath, iNewDestItemID);
                if( pAlchemyItemDest == null )
                {
                    szError = string.Format("Failed to find Destination Document, '{0}', '{1}'", szDestDBPath, Convert.ToString(iNewDestItemID));
                    SetError(szError, false, Alchemy.AlchemyClient.ERROR_FILE_NOT_FOUND);
                    return false;
                }


                string szPath;
                string szTemp;
                

                szPath = pAlchemyDatabaseDest.Path;
                szPath = StripAlchemyURL(szPath);

                // GetTempFileName creates an empty file with a unique name. That file is deleted
                // so the name can be used for a folder; if the delete fails, "1" is appended to
                // get a different name.
                szTemp = Path.GetTempFileName();
                //Dirty, give windows tiem to create file, because we wnat a directory not file
				System.Threading.Thread.Sleep(10);
                try{System.IO.File.Delete(szTemp);}catch{szTemp+="1";}
                szPath = szTemp;

                if( !System.IO.Directory.Exists(szPath) )
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(szPath);
                    }
                    catch
                    {
                        szError = string.Format("Failed to create Path, {0}", szPath);
                        SetError(szError, false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                        return false;
                    }
                }

                string szDocTitle;
                string szDocFilename;
                FileInfo pFileInfo;

                szDocTitle = pAlchemyItemSrc.Title;
                szDocFilename = pAlchemyItemSrc.Path;
                szDocFilename = StripAlchemyURL(szDocFilename);

                pFileInfo = new FileInfo(szDocFilename);

                szDocFilename = pFileInfo.Name;

                szRetrievePath = string.Format("{0}\\{1}", szPath, szDocFilename);
                

                bool bSucceded;
                bSucceded = true;
                // If that name already exists in the temp folder, a second temp folder is made the
                // same way. A failure to create it aborts the copy.
                if( System.IO.File.Exists( szRetrievePath ) )
                {
                    try
                    {
                        szTemp = Path.GetTempFileName();
                        System.Threading.Thread.Sleep(10);
                        try{System.IO.File.Delete(szTemp);}catch{szTemp+="1";}
                        System.IO.Directory.CreateDirectory(szTemp);

                        szRetrievePath = string.Format("{0}\\{1}", szTemp, szDocFilename);
                    }
                    catch
                    {
                        bSucceded = false;
                    }

                }
                
                if( !bSucceded )
                {
                    SetError("Failed to create Unique Filename", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    return false;
                }

                System.Threading.Thread.Sleep(10);
                int nTryed;
                bool bFileExists;
                
                nTryed = 0;
                bFileExists = false;
                
                // Retrieve is called up to 15 times until the file exists. The wait is 200 ms
                // after each of the first three tries and then 300 ms times the try number (900,
                // 1200 and so on up to 4200 ms), about 31 s in all at worst. Exceptions from
                // Retrieve only update the message used if the file never appears.
                while( nTryed < 15 && !bFileExists )
                {
                    try
                    {
                        pAlchemyItemSrc.Retrieve(szRetrievePath, false);
                    }
                    catch(Exception eTst)
                    {
                        szError = string.Format("ComException retrieve file, {0}, : {1}", szRetrievePath, eTst.Message);
                    }
                    
                    if( nTryed < 3 )
                        System.Threading.Thread.Sleep(200);
                    else
                        System.Threading.Thread.Sleep(300*nTryed);
                    
                    bFileExists  = System.IO.File.Exists( szRetrievePath );
                    nTryed++;
                }

                if( !System.IO.File.Exists( szRetrievePath ) )
                {
                    SetError(szError, false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    return false;
                }
                
                Item pAlchemyItemtmp = null;
                int i;
                // CreateItem is tried up to five times while it returns null, waiting 0, 20, 40,
                // 60 and 80 ms after the tries. An exception here goes to the outer catch instead
                // of being retried.
                for( i = 0; pAlchemyItemtmp == null && i < 5; i++ )
                {
                    pAlchemyItemtmp = pAlchemyItemDest.CreateItem(AuPosEnum.auPosLastChild, szRetrievePath );
                    System.Threading.Thread.Sleep(20*i);
                }

                if( pAlchemyItemtmp == null )
                {
                    szError = string.Format("Failed to add document: {0}", szRetrievePath );
                    SetError(szError, false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    return false;
                }

                // Only the title is copied from the source item by this method.
                pAlchemyItemtmp.Title = szDocTitle;

                Guid pGuid = new Guid();
                try
                {
                    pAlchemyItemtmp.set_Field(DOCGUID_COLUMN_NAME, pGuid.ToString()); //Why does Alchemy not generete Guid by default??????
                }
                catch{}
                // With bMakeCompount, MakeVersion moves the copy next to a matching sibling. Its
                // result does not change the return value.
                if( bMakeCompount )
                {
                    MakeVersion(pAlchemyItemtmp);
                }

                iDestItemID = pAlchemyItemtmp.ID;
            }
            catch( COMException ce)
            {
                szError = string.Format("EndCopyItem ComException: {0}", ce.Message );
                SetError(szError, false, ce.ErrorCode);
                return false;
            }
            catch
            {
                SetError("CopyItem Unkown Exception", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            
            // Neither database is logged out on any path, and the retrieved file and its temp
            // folder stay on disk.
            return true;
        }

        /// <summary>
        /// Deletes a document from Alchemy database.
        ///
        /// </summary>
        public bool DeleteItem(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, string szFilenameDB)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szFilenameDB.Length == 0 )
            {
                SetError("Empty filename for database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }


            Database pAlchemyDatabase = null;
            Item pAlchemyItemRoot;
            Item pAlchemyItem;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword ) )
                    return false;

                int nCountDeleted;

                try
                {
                    nCountDeleted = 0;

                    pAlchemyItemRoot = pAlchemyDatabase.Root;
                    // Each round starts a new navigation from the root and passes the number of
                    // items already deleted as the count of matches to skip. The loop ends when no
                    // match is found. The not-found error is recorded at that point even after
                    // deletions, so GetError can hold it when true is returned.
                    while( true )
                    { 
                        pAlchemyItem = pAlchemyItemRoot.Navigate(AuPosEnum.auPosSelf); 
                        if( !NavigateToItem(ref pAlchemyItem, szFilenameDB, nCountDeleted) )
                        {
                            SetError("DeleteItem: Item not found", false, Alchemy.AlchemyClient.ERROR_FILE_NOT_FOUND);

                            break;
                        }

                        pAlchemyItem.Delete();
                        nCountDeleted++;
                    }
                
                    pAlchemyDatabase = null;

                    pAlchemyItemRoot = null;
                    pAlchemyItem = null;

                    // Returns true when at least one item was deleted. This path does not log out.
                    return (nCountDeleted>0);
                }
                catch (COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                    
                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    pAlchemyItemRoot = null;
                    pAlchemyItem = null;
                    
                    return false;
                }
                catch
                {
                    SetError("DeleteItem() Unknown Exception", false, -1);

                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    pAlchemyItemRoot = null;
                    pAlchemyItem = null;

                    return false;
                }

            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                pAlchemyItemRoot = null;
                pAlchemyItem = null;

                return false;
            }
            catch
            {
                SetError("DeleteItem() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                pAlchemyItemRoot = null;
                pAlchemyItem = null;
                
                return false;
            }
            
        }

        /// <summary>
        /// Deletes document by ID
        ///
        /// </summary>
        public bool DeleteItemByID(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, int nItemID)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // Only 0 is rejected as an ID; other values go straight to GetItemByID. A null item
            // makes Delete throw, and that is reported through the catch blocks.
            if( nItemID == 0 )
            {
                SetError("Invalid ItemID given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;
            Item pAlchemyItem;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                try
                {
                    pAlchemyItem = pAlchemyDatabase.GetItemByID(nItemID);
                    pAlchemyItem.Delete();

                    pAlchemyItem = null;
                    pAlchemyDatabase = null;
                    
                    return true;
                }
                catch (COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                    
                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    pAlchemyItem = null;
                    
                    return false;
                }
                catch
                {
                    SetError("DeleteItemByID() Unknown Exception", false, -1);

                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    pAlchemyItem = null;
                    
                    return false;
                }

            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                pAlchemyItem = null;

                return false;
            }
            catch
            {
                SetError("DeleteItemByID() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                pAlchemyItem = null;
                
                return false;
            }
            
        }

        /// <summary>
        /// DeleteFolder a document from Alchemy database.
        /// All items and subfolder contained in this folder are deleted
        /// </summary>
        public bool DeleteFolder(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword, string szFilenameDB, bool bFilenameGiven)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szFilenameDB.Length == 0 )
            {
                SetError("Empty filename for database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;
            Item pAlchemyItemRoot;
            Item pAlchemyItem;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase, szDatabasePassword, szSecurityGroup, szGroupPassword) )
                    return false;

                try
                {
                    int nCountDeleted = 0;

                    pAlchemyItemRoot = pAlchemyDatabase.Root;
                    
                    { 
                        pAlchemyItem = pAlchemyItemRoot.Navigate(AuPosEnum.auPosSelf); 
                        // With bFilenameGiven true, the last segment of szFilenameDB is dropped,
                        // so the folder that holds that file is deleted. With false, the whole
                        // path names the folder. No folders are created here.
                        if( !NavigateToFolder(ref pAlchemyItem, szFilenameDB, bFilenameGiven, false ) )
                        {
                            SetError("DeleteFolder: Item not found", false, Alchemy.AlchemyClient.ERROR_PATH_NOT_FOUND);
                        }
                        else
                        {
                            pAlchemyItem.Delete();
                            nCountDeleted++;
                        }
                    }
                
                    pAlchemyItemRoot = null;
                    pAlchemyItem = null;
                    pAlchemyDatabase = null;

                    // Returns false when the folder was not found; the not-found message is then
                    // in GetError.
                    return (nCountDeleted>0);


                }
                catch (COMException e)
                {
                    SetError(e.Message, false, e.ErrorCode);
                    
                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    pAlchemyItemRoot = null;
                    pAlchemyItem = null;


                    return false;
                }
                catch
                {
                    SetError("DeleteFolder() Unknown Exception", false, -1);

                    if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

                    pAlchemyItemRoot = null;
                    pAlchemyItem = null;
                    
                    return false;
                }

            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                pAlchemyItemRoot = null;
                pAlchemyItem = null;

                return false;
            }
            catch
            {
                SetError("DeleteFolder() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                pAlchemyItemRoot = null;
                pAlchemyItem = null;
                
                return false;
            }
            
        }

        /// <summary>
        /// Navigates to item filename in AlchemyDatabase
        ///
        /// </summary>
        public bool NavigateToFolder(ref Item pItem, string szFolder, bool bFilenameGiven, bool bCreateFolder)
        {
            try
            {
                // pItem is moved in place. On success it ends on the last folder of the path, or
                // stays where it was if the path has no non-empty segments. On failure it may be
                // left on another item or be null.
                if( pItem == null )
                {
                    SetError("NavigateToFolder: null parameter given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    return false;
                }

                Item pAlchemyItemTmp;

                ArrayList pFolderList;
                // The path is split on backslashes only; forward slashes are kept inside segment
                // names. Empty segments, such as the one before a leading backslash, are skipped.
                // With bFilenameGiven the last segment is removed first, so
                // \Invoices\North\scan.tif gives "", Invoices and North. A null path is reported
                // as an unknown exception.
                pFolderList = new ArrayList(szFolder.Split('\\'));
                if( bFilenameGiven )
                    pFolderList.RemoveAt( pFolderList.Count-1 );
                

                bool bFolderFound;

                foreach( string szFolderFind in pFolderList )
                {
                    if( !string.IsNullOrEmpty(szFolderFind) )
                    {
                        bFolderFound = false;


                        // The parent is saved before the scan moves pItem through its children,
                        // because a scan that finds nothing leaves pItem null.
                        pAlchemyItemTmp = pItem;
                        if( pItem.HasChildren )
                        {
                            pItem = pItem.Navigate(AuPosEnum.auPosFirstChild); //Navigate movefirst
                            while( !bFolderFound && pItem != null )
                            {
                                // Only folders are compared, so a document with the same title is
                                // passed over. Titles match ignoring case, and the first match
                                // wins.
                                if( !pItem.IsFolder )
                                {
                                    pItem = pItem.Navigate(AuPosEnum.auPosNextSibling); //Navigate movenext
                                }
                                else
                                {
                                    string szTitle = pItem.Title;
                                
                                    if( CompareNoCase(szFolderFind, szTitle) == 0 )
                                    {
                                        bFolderFound = true;
                                    }
                                    else
                                        pItem = pItem.Navigate(AuPosEnum.auPosNextSibling); //Navigate movenext
                                }
                            }
                        }

                        if( !bFolderFound )
                        {
                            if( bCreateFolder )
                            {
                                pItem =  pAlchemyItemTmp; //Dont know why, but this is requered wih SEC3228.
                                //Everythin is done in the new folder for some unknown reason
                                pItem = pItem.CreateFolder(AuPosEnum.auPosLastChild);
                                // A missing folder is created as the last child of the saved
                                // parent and given the segment as its title. The walk then
                                // continues inside it, so every deeper segment is created new as
                                // well.
                                pItem.Title = szFolderFind;
                                
                                bFolderFound = true;
                            }
                            else
                            {
                                SetError("Folder not found", false, Alchemy.AlchemyClient.ERROR_PATH_NOT_FOUND);
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("NavigateToFolder() Unknown Exception", false, -1);
                return false;
            }
        }

        /// <summary>
        /// Navigates to item filename in AlchemyDatabase
        ///
        /// </summary>
        public bool NavigateToItem(ref Item pItem, string szFilename, int nSkipItems)
        {
            string szItemFilename;
            int nSkipCounter;

            try
            {
                if( pItem == null )
                {
                    SetError("NavigateToItem: null parameter given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                    return false;
                }

                // nSkipItems matches are passed over before one is returned: with 1, the second
                // document with that title in the folder is returned. A value of 0 or less returns
                // the first.
                nSkipCounter = nSkipItems;

                pItem = pItem.Navigate(AuPosEnum.auPosSelf);

                // The folder part is walked without creating anything. The last segment is the
                // document title to look for.
                if( NavigateToFolder( ref pItem, szFilename, true, false) )
                {

                    // Taken from the last backslash segment, for example scan.tif from
                    // \Invoices\North\scan.tif.
                    szItemFilename = szFilename.Split('\\')[szFilename.Split('\\').Length-1];

                    if( pItem.HasChildren )
                    {
                        pItem = pItem.Navigate(AuPosEnum.auPosFirstChild); //Navigate movefirst

                        while( pItem != null )
                        {
                            if( pItem.IsFolder )
                            {
                                pItem = pItem.Navigate(AuPosEnum.auPosNextSibling); //Navigate movenext
                            }
                            else
                            {
                                string szTitle;
                                szTitle = pItem.Title;
                                // Documents are matched by title, ignoring case; folders in the
                                // same folder are skipped. No match, or a folder with no children,
                                // returns false without an error message.
                                if( CompareNoCase(szItemFilename, szTitle) == 0 )
                                {
                                    if( nSkipCounter <= 0 ) return true;
                                    nSkipCounter--;
                                }

                                pItem = pItem.Navigate(AuPosEnum.auPosNextSibling); //Navigate movenext
                            }
                        }
                    }
                    return false;
                }
                else
                    return false;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("NavigateToItem() Unknown Exception", false, -1);
                return false;
            }
        }

        /// <summary>
        /// Gets the child folders of an item as AuItem entries
        ///
        /// </summary>
        public bool GetChildFolders(string szDatabase, int nItemID, ref ArrayList saChildren)
        {
            // The parent is looked up through GetItemByDatabaseAndID, so the database is selected
            // without credentials and with the home server if one is set. Direct child folders are
            // appended to saChildren as AuItem(ID, Title). The list is not cleared first, and
            // documents are skipped. A parent with no children returns true and adds nothing.
            Item pItem = GetItemByDatabaseAndID(szDatabase, nItemID);

            if( pItem == null ) return false;

            if( !pItem.HasChildren ) return true;

            for( pItem = pItem.Navigate(AuPosEnum.auPosFirstChild); pItem != null; pItem = pItem.Navigate(AuPosEnum.auPosNextSibling) )
            {
                if( pItem.IsFolder )
                    saChildren.Add(new AuItem(pItem.ID, pItem.Title));
            }

            return true;
        }

        /// <summary>
        /// Get put build access
        ///
        /// </summary>
        public bool SetPutCanWrite( bool bBuild )
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            try
            {
                // Switches the loaded component between read-only and writable without reloading
                // it. m_CurLicense is not changed, so a later reload through GetAlchemy uses the
                // old mode.
                pAlchemy.CanWrite = bBuild;
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("Error setting PutCanWrite", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

        }

        /// <summary>
        /// Get current can write access
        ///
        /// </summary>
        public bool GetPutCanWrite(ref bool bBuild)
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            try
            {
                // bBuild changes only on success. CopyItem relies on this when it reads the value
                // again after a failure.
                bBuild = pAlchemy.CanWrite;
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("Error getting GetCanWrite", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

        }

        /// <summary>
        /// Gets a little item info
        ///
        /// </summary>
        public bool GetAlchemyItemInfo(Item pItem, ref bool bBuild, ref int lFilesize)
        {

            try
            {
                // pItem must not be null; a null item is reported through the second catch. bBuild
                // can already be set when the Size read fails.
                bBuild = pItem.IsBuilt;
                lFilesize = pItem.Size;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("Error GetAlchemyItemInfo()", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

        }


        /// <summary>
        /// Gets the name of the title index field name in database
        ///
        /// </summary>
        public bool GetDatabaseFieldName(string szDatabasePath, AuFieldTypeEnum AlchFieldType, ref string sFieldname )
        {
            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // sFieldname must be non-null on entry. It is changed only when a field of the
            // requested type exists.
            if( sFieldname == null )
            {
                SetError("null parameter given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                bool bRet;
                bRet = false;
                
                // A false result here, meaning no field of that type exists, returns false without
                // setting an error message.
                bRet = GetDatabaseFieldName(ref pAlchemyDatabase, AlchFieldType, ref sFieldname);

                pAlchemyDatabase.Logout();
                pAlchemyDatabase = null;
                
                return bRet;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
            catch
            {
                SetError("GetDatabaseFieldName() Unknown Exception", false, -1);

                if( pAlchemyDatabase != null ) pAlchemyDatabase.Logout();

                pAlchemyDatabase = null;

                return false;
            }
        }

        /// <summary>
        /// Gets the name of the title index field name in database
        ///
        /// </summary>
        public bool GetDatabaseFieldName(ref Database pAuDB, AuFieldTypeEnum AlchFieldType, ref string sFieldname )
        {
            if( pAuDB == null )
            {
                SetError("null parameter given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( sFieldname == null )
            {
                SetError("null parameter given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            
            try
            {
                bool bFound;
                bFound = false;
                
                // Returns the first field of the requested type in the collection's order; later
                // fields of the same type are ignored.
                foreach( Field pField in pAuDB.Fields )
                {
                    if( pField.FieldType == AlchFieldType )
                    {
                        sFieldname = pField.Name;
                        bFound = true;
                        break;
                    }
                }
                
                return bFound;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                return false;
            }
            catch
            {
                SetError("GetDatabaseFieldName() Unknown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Delete empty folders by scanning server folder:
        ///
        /// </summary>
        public bool DeleteEmptyFolders(string szFolder, bool bDeleteRoot)
        {

            string szSearchFolder = szFolder;

            // szFolder must be non-empty. A trailing backslash is added so child names can be
            // appended directly.
            if( szSearchFolder[szSearchFolder.Length-1] != '\\' ) szSearchFolder+="\\";

            int nFilesFound;
            nFilesFound = 0;

            // Sub folders are cleaned first, depth first. A sub folder that could not be removed,
            // because it still holds files or folders or its deletion failed, counts as content
            // and keeps this folder too.
            string[] szFolders = System.IO.Directory.GetDirectories(szSearchFolder, "*.*");
            if( szFolders != null )
            {

                foreach( string szFolder2 in szFolders )
                {
                    if( szFolder2 != "." && szFolder2 != ".." )
                    {
                        string sSearch;
                    
                        // The listing gives full paths; the name is put after the folder.
                        sSearch = szSearchFolder;
                        sSearch += System.IO.Path.GetFileName(szFolder2);
                    
                        if( !DeleteEmptyFolders(sSearch, true) ) nFilesFound++;
                    }
                }

                // Any file directly in the folder also counts as content.
                string[] szFiles = System.IO.Directory.GetFiles(szSearchFolder, "*.*");
                if( szFiles != null && szFiles.Length>0 )
                {
                    nFilesFound++;
                }
            }
            else
                nFilesFound++;

            // With bDeleteRoot false, the starting folder itself is kept, and true is returned
            // after its sub folders are cleaned, whatever they contained.
            if( !bDeleteRoot ) return true;

            if( nFilesFound == 0 )
            {
                try
                {
                    string szTmp;
                    // Appending "*.*" and then removing "\*.*" strips the trailing backslash:
                    // C:\tmp\a\ becomes C:\tmp\a. Directory.Delete without the recursive flag
                    // removes only an empty folder, so a folder that is not empty makes it throw,
                    // and false is returned.
                    szTmp = szSearchFolder + "*.*";
                    szTmp = szTmp.Replace("\\*.*","");

                    System.IO.Directory.Delete(szTmp);
                    return true;
                }
                catch
                {
                    return false;
                }
                
            }

            // False means the folder still exists.
            return false;
        }


        /// <summary>
        /// DeselectDatabase logout from and sets database pointer to null - forcing the
        /// database to save their structures to disc before this client load then.
        /// this is done by calling RefreshDatabase.
        /// this is normally done if getting the database handle fails.
        ///
        /// </summary>
        public bool DeselectDatabase(string szDatabasePath, bool bUseHomeServer)
        {
            if( szDatabasePath.Length == 0 )
            {
                SetError("Empty databasepath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;
            Databases pAlchemyDatabases = null;

            try
            {
                // Unlike SelectDatabase, this method does not load the component; with none
                // loaded, reading Databases fails and false is returned.
                pAlchemyDatabases = pAlchemy.Databases;

                string szDBPath;
                string szDBtmp = szDatabasePath;

                // The key is built the same way as in SelectDatabase, so pass the same
                // bUseHomeServer value to find the entry that call created.
                if( bUseHomeServer && m_sHomeServer.Length > 0 )
                    PathToAlchemyPath(ref szDBtmp, m_sHomeServer);

                szDBPath = szDBtmp;

                pAlchemyDatabase = null;
				pAlchemyDatabase = pAlchemyDatabases[szDBPath];
                // When the lookup returns null, the method returns true without changing anything.
                if( pAlchemyDatabase != null )
                {
                    pAlchemyDatabase.Logout();

                    pAlchemyDatabase = null;

					int i;
					bool bRet;

					bRet = false;
					// The database is logged out, then Remove is tried up to five times, with
					// waits of 0, 50, 100, 150 and 200 ms after the tries. Only COM errors are
					// retried; any other exception goes to the outer catch.
					for( i = 0; !bRet && i < 5; i++ )
					{
						try
						{
							pAlchemyDatabases.Remove(szDBPath);
							bRet = true;
						}
						catch (COMException e)
						{
							SetError(e.Message, false, e.ErrorCode);
						}
						System.Threading.Thread.Sleep(50*i);
					}

					pAlchemyDatabase = null;
					pAlchemyDatabases = null;
                	return bRet;
                }

                pAlchemyDatabase = null;
                pAlchemyDatabases = null;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                pAlchemyDatabase = null;
                pAlchemyDatabases = null;

                return false;
            }
            catch
            {
                SetError("DeselectDatabase() Unknown Exception", false, -1);

                pAlchemyDatabase = null;
                pAlchemyDatabases = null;

                return false;
            }
        }

        /// <summary>
        /// Retrieves an item in alchemy database.
        ///
        /// </summary>
        public bool RetrieveItem(string szDatabase, int nItemID, string szRetrievePath, bool bFilenameGiven, bool bOverwrite)
        {
            string szError = "Unknown error retrieving item from database";

            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szDatabase.Length == 0 )
            {
                SetError("Empty Src Database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            if( szRetrievePath.Length == 0 )
            {
                SetError("Empty RetrievePath given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            Database pAlchemyDatabase = null;
            Item pAlchemyItem = null;

            try
            {
                // The database is selected with the short overload, so no credentials are used.
                if( !SelectDatabase(szDatabase, ref pAlchemyDatabase) )
                    return false;
                
                // A missing item gets one Refresh of the database and a second lookup before the
                // call fails with ERROR_FILE_NOT_FOUND.
                pAlchemyItem = pAlchemyDatabase.GetItemByID(nItemID);

                if( pAlchemyItem == null )
                {
                    pAlchemyDatabase.Refresh();
                    pAlchemyItem = pAlchemyDatabase.GetItemByID(nItemID);
                }
                
                if( pAlchemyItem == null )
                {
                    SetError("Item not found in database", false, Alchemy.AlchemyClient.ERROR_FILE_NOT_FOUND);
                    return false;
                }

                string szPath;
                szPath = szRetrievePath;

                // With bFilenameGiven true, szRetrievePath is the full target file and its
                // directory is created if needed. With false, szRetrievePath is the folder and the
                // item's title becomes the file name: C:\out with title scan01.tif gives
                // C:\out\scan01.tif.
                if( bFilenameGiven )
                {
                    FileInfo pFileInfo = new FileInfo(szPath);
                    szPath = pFileInfo.DirectoryName;
                }


                if( !System.IO.Directory.Exists(szPath) )
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(szPath);
                    }
                    catch
                    {
                        SetError("Unable to create retrieve path", true, -1);
                        return false;
                    }
                }

                string szRetrievePathTmp;

                if( bFilenameGiven )
                    szRetrievePathTmp = szRetrievePath;
                else
                {
                    string szPathName = pAlchemyItem.Title;
                    szRetrievePathTmp = string.Format("{0}\\{1}", szPath, szPathName);
                }
                
                // An existing target fails with ERROR_FILE_EXISTS unless bOverwrite deletes it
                // first. A delete that throws goes to the outer catch.
                if( System.IO.File.Exists( szRetrievePathTmp ) )
                {
                    if( bOverwrite ) System.IO.File.Delete( szRetrievePathTmp );

                    if( System.IO.File.Exists( szRetrievePathTmp ) )
                    {
                        SetError("File exists", false, Alchemy.AlchemyClient.ERROR_FILE_EXISTS);
                        return false;
                    }
                }

                System.Threading.Thread.Sleep(10);
                int nTryed;
                
                nTryed = 0;
                bool bFileExists;
                bFileExists = false;
                // Success is judged by the file appearing, not by Retrieve returning. There are up
                // to 15 tries, with a 50 ms wait after each of the first three and then 200 ms
                // times the try number (600, 800 and so on up to 2800 ms), about 20.5 s in all at
                // worst.
                while( nTryed < 15 && !bFileExists )
                {
                    try
                    {
                        //This alwasy throws exception, but it works as he want it to.
                        //If not, we need to delete previous version of file, ok ...
                        pAlchemyItem.Retrieve(szRetrievePathTmp, false);
                    }
                    catch(Exception eTst)
                    {
                        szError = string.Format("RetrieveItem ComException retrieve file, {0}, : {1}", szRetrievePathTmp, eTst.Message);
                    }

                    if( nTryed < 3 )
                        System.Threading.Thread.Sleep(50);
                    else
                        System.Threading.Thread.Sleep(200*nTryed);
                    
                    bFileExists  = System.IO.File.Exists( szRetrievePathTmp );
                    nTryed++;
                }

                if( !System.IO.File.Exists( szRetrievePathTmp ) )
                {
                    // If the file never appears, the last Retrieve message is reported. The
                    // Windows error text is appended, which also replaces the error number.
                    SetError(szError, true, -1);
                    return false;
                }

                pAlchemyItem = null;
                pAlchemyDatabase = null;

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                return false;
            }
            catch
            {
                SetError("Alchemy::RetrieveItem Unkown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Searches the database by the given query and returns the found documents.
        ///
        /// </summary>
        public DataTable GetDocuments(string sAuDbPath, ref Hashtable htQuery)
        {
            // The table and its four string columns are created before anything can fail, so the
            // caller always gets a table: empty, or partly filled when an error occurs.
            DataTable dtDocuments = new DataTable();
            dtDocuments.Columns.Add("_ID");
            dtDocuments.Columns.Add("_Title");
            dtDocuments.Columns.Add("_FullTitle");
            dtDocuments.Columns.Add("_DBPath");

            try
            {
                // GetAlchemy may reload the component. If it returns null, the next line throws
                // and the empty table is returned with the error recorded.
                AdvApplicationClass pApplication = GetAlchemy();
                // Writes Search/SearchUnbuilt = "1" into the component's options before every
                // search.
                pApplication.PutOptionsString("Search", "SearchUnbuilt", "1");

                Query pAuQuery = pApplication.NewQuery();

                // Each query key decides the kind of clause. "FULLTEXT" adds a full-text query
                // with the value. "FULLPROFILE" adds the value as a profile query on every field
                // that is neither full-text nor filed and has an indexing method. Any other key is
                // used as a field name for its value. Values must be strings, or the cast throws.
                foreach( DictionaryEntry pEntry in htQuery )
                {
                    if( pEntry.Key.ToString() == "FULLTEXT" )
                    {
                        pAuQuery.AddFullTextQuery((string)pEntry.Value);
                    }
                    else if( pEntry.Key.ToString() == "FULLPROFILE" )
                    {
                        DataTable dtFields = null;
                        // GetFieldNames selects the database again and returns its fields as a
                        // table. Rows are visited in FieldName order, and a field whose query
                        // cannot be added is skipped.
                        if( GetFieldNames(sAuDbPath, ref dtFields) )
                        {
                            foreach( DataRow dwField in dtFields.Select("", "FieldName") )
                            {
                                string sFieldType = dwField["FieldType"].ToString();
                                string sIndexingMethod = dwField["IndexingMethod"].ToString();
                                string sFieldName = dwField["FieldName"].ToString();

                                if( sFieldType != "auFieldFullText" && sFieldType != "auFieldFiled" )
                                {
                                    try
                                    {
                                        if( !string.IsNullOrEmpty(sIndexingMethod) )
                                            pAuQuery.AddProfileQuery(sFieldName, (string)pEntry.Value, true);
                                    }
                                    catch{}
                                }
                            }
                        }
                    }
                    else
                    {
                        pAuQuery.AddProfileQuery((string)pEntry.Key, (string)pEntry.Value, false);
                    }
                }

                // Databases.Add is called with the plain path on every search, without the home
                // server and without SelectDatabase's retries or login.
                Database pAuDB = pApplication.Databases.Add(sAuDbPath);
                pAuQuery.Search(pAuDB);

                Results pAuResults = pAuQuery.Results;
                // No result sets means no rows. Otherwise only the first result set is read, at
                // index 1 because the COM collection is 1-based.
                if( pAuResults.Count == 0 )
                    return dtDocuments;

                Items pAuItems = pAuQuery.Results[1].Items;
                foreach( Item pItem in pAuItems )
                {
                    // Folders among the hits are skipped. _Title is cut to 30 characters plus
                    // "..", so a 45-character title keeps its first 30; _FullTitle keeps the whole
                    // title. _ID holds the item ID as a decimal string.
                    if( !pItem.IsFolder )
                    {
                        DataRow dw = dtDocuments.NewRow();
                        dw["_ID"] = pItem.ID.ToString();

                        string sTitle = pItem.Title;
                        dw["_FullTitle"] = sTitle;
                        if( sTitle.Length > 30 )
                            dw["_Title"] = sTitle.Substring(0, 30) + "..";
                        else
                            dw["_Title"] = sTitle;

                        dw["_DBPath"] = sAuDbPath;
                        dtDocuments.Rows.Add(dw);
                    }
                }

                pApplication = null;
            }
            catch (COMException e)
            {
                // Errors append the Windows error text, so the error number becomes the last Win32
                // code instead of the COM error code.
                SetError(e.Message, true, e.ErrorCode);
            }
            catch (Exception e)
            {
                SetError(e.Message, true, -1);
            }

            return dtDocuments;
        }

        /// <summary>
        /// Retrieves Indexed Fields (with datatype & fieldtype).
        ///
        /// </summary>
        public bool GetFieldNames(string szDatabasePath, ref DataTable dtFields)
        {
            string[] saFieldNames = null;
            string[] saFieldTypes = null;
            string[] saDataTypes = null;
            string[] saIndexingMethods = null;
            string[] saLookupTables = null;
            string[] saLookupTablesStrict = null;
            string[] saPrecisions = null;
            string[] saThousandSeparators = null;

            // Gets eight parallel arrays and turns them into a table with one string column per
            // array and one row per field. On false, dtFields is left unchanged.
            bool bRet = GetFieldNames(szDatabasePath, ref saFieldNames, ref saFieldTypes, ref saDataTypes, ref saIndexingMethods, ref saLookupTables, ref saPrecisions, ref saThousandSeparators, ref saLookupTablesStrict);

            if (bRet)
            {
                dtFields = new DataTable();
                dtFields.Columns.Add("FieldName");
                dtFields.Columns.Add("FieldType");
                dtFields.Columns.Add("DataType");
                dtFields.Columns.Add("IndexingMethod");
                dtFields.Columns.Add("LookupTable");
                dtFields.Columns.Add("LookupTableStrict");
                dtFields.Columns.Add("Precision");
                dtFields.Columns.Add("ThousandSeparator");

                // A row is added for every slot of the arrays, so a slot left empty for a null
                // field becomes a row of nulls.
                for (int i = 0; i < saFieldNames.Length; i++)
                {
                    DataRow dw = dtFields.NewRow();
                    dw["FieldName"] = saFieldNames[i];
                    dw["FieldType"] = saFieldTypes[i];
                    dw["DataType"] = saDataTypes[i];
                    dw["IndexingMethod"] = saIndexingMethods[i];
                    dw["LookupTable"] = saLookupTables[i]; 
                    dw["LookupTableStrict"] = saLookupTablesStrict[i];
                    dw["Precision"] = saPrecisions[i];
                    dw["ThousandSeparator"] = saThousandSeparators[i];
                    dtFields.Rows.Add(dw);
                }
            }
            return bRet;
        }


        /// <summary>
        /// Retrieves Indexed Fields (with datatype & fieldtype).
        ///
        /// </summary>
        public bool GetFieldNames(string szDatabasePath, ref string[] aFieldNames, ref string[] aFieldTypes, ref string[] aDataTypes, ref string[] aIndexingMethods, ref string[] aLookupTables, ref string[] aPrecisions, ref string[] aThousandSeparators, ref string[] aLookupTablesStrict)
        {
            Database pAlchemyDatabase = null;

            try
            {

                // The database is selected without credentials and is not logged out afterwards.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                return GetFieldNames( ref pAlchemyDatabase, ref aFieldNames, ref aFieldTypes, ref aDataTypes, ref aIndexingMethods, ref aLookupTables, ref aPrecisions, ref aThousandSeparators, ref aLookupTablesStrict );
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("Alchemy::GetFieldNames Unkown Exception", false, -1);
                return false;
            }
        }

        /// <summary>
        /// Retrieves Indexed Fields (with datatype).
        ///
        /// </summary>
        public bool GetFieldNames(string szDatabasePath, ref string[] aFieldNames, ref string[] aFieldTypes, ref string[] aDataTypes)
        {
            // The five unwanted outputs all go into the same local, so the last write wins and
            // none of them reaches the caller.
            string[] null_string = null;
            return GetFieldNames(szDatabasePath, ref aFieldNames, ref aFieldTypes, ref aDataTypes, ref null_string, ref null_string, ref null_string, ref null_string, ref null_string);
        }

        /// <summary>
        /// Retrieves Indexed Fields.
        ///
        /// </summary>
        public bool GetFieldNames(string szDatabasePath, ref string[] aFieldNames, ref string[] aFieldTypes)
        {
            // Only names and types reach the caller; the other six outputs share one local that is
            // thrown away.
            string[] null_string = null;
            return GetFieldNames(szDatabasePath, ref aFieldNames, ref aFieldTypes, ref null_string, ref null_string, ref null_string, ref null_string, ref null_string, ref null_string);
        }

        /// <summary>
        /// Retrieves Indexed Fields (with datatype).
        ///
        /// </summary>
        public bool GetFieldNames(ref Database pAuDB, ref string[] aFieldNames, ref string[] aFieldTypes, ref string[] aDataTypes, ref string[] aIndexingMethods, ref string[] aLookupTables, ref string[] aPrecisions, ref string[] aThousandSeparators, ref string[] aLookupTablesStrict)
        {
            Fields pFields = null;

            if (pAuDB == null)
            {
                SetError("GetFieldNames: null Database given", false, -1);
                return false;
            }

            try
            {

                pFields = pAuDB.Fields;
                if( pFields == null )
                {
                    SetError("Alchemy::GetFieldNames null pointer", false, -1);
                    return false;
                }

                // All eight arrays are sized by Fields.Count and replaced even if filling fails
                // later. The index only moves on for non-null fields, so a null field leaves a
                // null slot at the end of each array.
                aFieldNames = new string[pFields.Count];
                aFieldTypes = new string[pFields.Count];
                aDataTypes = new string[pFields.Count];
                aIndexingMethods = new string[pFields.Count];
                aLookupTables = new string[pFields.Count];
                aLookupTablesStrict = new string[pFields.Count];
                aPrecisions = new string[pFields.Count];
                aThousandSeparators = new string[pFields.Count];

                int i;
                i = 0;
                foreach( Field pField in pFields )
                {
                    if( pField != null )
                    {
						aFieldNames[i] = pField.Name;
                        // Types are stored as enum member names, such as auFieldFullText, and
                        // GetDocuments compares against these names.
                        aFieldTypes[i] = (pField.FieldType).ToString();
                        aDataTypes[i] = (pField.DataType).ToString();

                        aIndexingMethods[i] = "";
                        try
                        {
                            // IndexingMethod holds the method name. A full-text field without one
                            // is reported as "Yes". Otherwise, or when reading it throws, the
                            // value stays empty.
                            if (pField.IndexingMethod != null)
                            {
                                aIndexingMethods[i] = pField.IndexingMethod.ToString();
                            }
                            else if (pField.FieldType == AuFieldTypeEnum.auFieldFullText)
                            {
                                aIndexingMethods[i] = "Yes";
                            }
                        }
                        catch{}

                        aLookupTables[i] = "";
                        aLookupTablesStrict[i] = "";
                        
                        try
                        {
                            // A field with a lookup table also gets that table's Strict flag, read
                            // through GetLookupTableValues and stored as "True" or "False". When
                            // that lookup fails, bStrict keeps its starting value true.
                            if( pField.LookupTable != null )
                            {
                                aLookupTables[i] = pField.LookupTable.ToString();

                                if (!string.IsNullOrEmpty(aLookupTables[i]))
                                {
                                    string[] saValues = null;
                                    bool bStrict = true;

                                    GetLookupTableValues(ref pAuDB, aLookupTables[i], ref saValues, ref bStrict);

                                    aLookupTablesStrict[i] = bStrict.ToString();
                                }
                            }
                        }
                        catch{}

                        try
                        {
                            // Precision and thousand separator are always the fixed values "-1"
                            // and "0"; they are not read from the field.
                            aPrecisions[i] = "-1";
                        }
                        catch
                        {
                            aPrecisions[i] = "-1";
                        }

                        try
                        {
                            aThousandSeparators[i] = "0";
                        }
                        catch
                        {
                            aThousandSeparators[i] = "0";
                        }
                        i++;
                    }
                }

                pFields = null;
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                pFields = null;

                return false;
            }
            catch
            {
                SetError("Alchemy:: GetFieldNames Unkown Exception", false, -1);

                pFields = null;

                return false;
            }
        }

        /// <summary>
        /// Gets the values and strict flag of a lookup table.
        ///
        /// </summary>
        public bool GetLookupTableValues(string szDatabasePath, string sLookup, ref string[] saValues, ref bool bStrict)
        {
            Database pAlchemyDatabase = null;

            try
            {
                // Selects without credentials and hands over to the handle-based overload; the
                // database is not logged out.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                return GetLookupTableValues( ref pAlchemyDatabase, sLookup, ref saValues, ref bStrict );
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
                return false;
            }
        }

        /// <summary>
        /// Gets the values and strict flag of a lookup table.
        ///
        /// </summary>
        public bool GetLookupTableValues(ref Database pAuDB, string sLookup, ref string[] saValues, ref bool bStrict)
        {
            try
            {
                LookupTable pLookupTable = null;
                // Creates a lookup table object for the named table on the given database. Its
                // Table property is treated as an array whose elements are cast to string, so a
                // non-string element throws and the method returns false.
                pLookupTable = pAlchemy.NewLookupTable(pAuDB, sLookup, false);

                System.Array pTable = (System.Array)pLookupTable.Table;

                saValues = new string[pTable.Length];
                // saValues is replaced before Strict is read, so a later failure can leave it
                // partly filled.
                bStrict = pLookupTable.Strict;

                int i = 0;
                foreach( object pValue in pTable )
                {
                    saValues[i] = (string)pValue;
                    i++;
                }

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch (Exception e)
            {
                SetError(e.Message, false, -1);
                return false;
            }
        }

        /// <summary>
        /// Add a new databasefield.
        ///
        /// </summary>
        public bool AddDatabaseField(string szDatabasePath, string szFieldName, AuDataTypeEnum nType)
        {
            Database pAlchemyDatabase = null;

            try
            {

                // Selects without credentials, adds the field, and leaves the session open.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                return AddDatabaseField( ref pAlchemyDatabase, szFieldName, nType );
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("Alchemy:: AddDatabaseField Unkown Exception", false, -1);
                return false;
            }
        }

        /// <summary>
        /// Add a new databasefield.
        ///
        /// </summary>
        public bool AddDatabaseField(ref Database pAuDB, string szFieldName, AuDataTypeEnum nType)
        {
            Fields pFields = null;

            // The name is checked before the handle, so an empty name is reported even when the
            // handle is null as well.
            if( szFieldName == null || szFieldName.Length == 0 )
            {
                SetError("AddDatabaseField: No FieldName given", false, -1);
                return false;
            }

            if (pAuDB == null)
            {
                SetError("AddDatabaseField: null Database given", false, -1);
                return false;
            }

            try
            {

                pFields = pAuDB.Fields;
                if( pFields == null )
                {
                    SetError("Alchemy::AddDatabaseField null pointer", false, -1);
                    return false;
                }

                // The name is not checked against existing fields first; any failure from Add is
                // reported through the catch blocks.
                pFields.Add(szFieldName, nType);

                pFields = null;
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                pFields = null;

                return false;
            }
            catch
            {
                SetError("Alchemy:: AddDatabaseField Unkown Exception", false, -1);

                pFields = null;

                return false;
            }
        }


        /// <summary>
        /// Delete a databasefield.
        ///
        /// </summary>
        public bool DeleteDatabaseField(string szDatabasePath, string szFieldName)
        {
            Database pAlchemyDatabase = null;

            try
            {

                // Same wrapper pattern as AddDatabaseField: select without credentials, hand over
                // the handle, leave the session open.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                return DeleteDatabaseField( ref pAlchemyDatabase, szFieldName );
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("Alchemy:: DeleteDatabaseField Unkown Exception", false, -1);
                return false;
            }
        }

        /// <summary>
        /// Delete a databasefield.
        ///
        /// </summary>
        public bool DeleteDatabaseField(ref Database pAuDB, string szFieldName)
        {
            Fields pFields = null;

            if( szFieldName == null || szFieldName.Length == 0 )
            {
                SetError("DeleteDatabaseField: No FieldName given", false, -1);
                return false;
            }

            if (pAuDB == null)
            {
                SetError("DeleteDatabaseField: null Database given", false, -1);
                return false;
            }

            try
            {

                pFields = pAuDB.Fields;
                if( pFields == null )
                {
                    SetError("Alchemy::DeleteDatabaseField null pointer", false, -1);
                    return false;
                }

                // Remove uses the name as passed in. Unlike ChangeDatabaseFieldName, no
                // case-insensitive search is done first.
                pFields.Remove(szFieldName);

                pFields = null;
                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                pFields = null;

                return false;
            }
            catch
            {
                SetError("Alchemy:: DeleteDatabaseField Unkown Exception", false, -1);

                pFields = null;

                return false;
            }
        }
        
        /// <summary>
        /// Changes the name of a databasefield.
        ///
        /// </summary>
        public bool ChangeDatabaseFieldName(string szDatabasePath, string szOldFieldName, string szNewFieldName)
        {
            Database pAlchemyDatabase = null;

            try
            {

                // Selects without credentials and renames through the handle-based overload; the
                // session stays open.
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                return ChangeDatabaseFieldName( ref pAlchemyDatabase, szOldFieldName, szNewFieldName );
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                return false;
            }
            catch
            {
                SetError("Alchemy:: ChangeDatabaseFieldName Unkown Exception", false, -1);
                return false;
            }
        }
        
        /// <summary>
        /// Changes the name of a databasefield.
        ///
        /// </summary>
        public bool ChangeDatabaseFieldName(ref Database pAuDB, string szOldFieldName, string szNewFieldName)
        {
            Fields pFields = null;

            if( szOldFieldName == null || szOldFieldName.Length == 0 )
            {
                SetError("ChangeDatabaseFieldName: No FieldName given", false, -1);
                return false;
            }

            if( szNewFieldName == null || szNewFieldName.Length == 0 )
            {
                SetError("ChangeDatabaseFieldName: No FieldName given", false, -1);
                return false;
            }

            if (pAuDB == null)
            {
                SetError("ChangeDatabaseFieldName: null Database given", false, -1);
                return false;
            }

            try
            {

                pFields = pAuDB.Fields;
                if( pFields == null )
                {
                    SetError("Alchemy::ChangeDatabaseFieldName null pointer", false, -1);
                    return false;
                }

                bool bOk;
                bOk = false;
                
                // The first field whose name equals szOldFieldName, ignoring case, is renamed.
                // There is no check that szNewFieldName is unused. If no field matches,
                // ERROR_ITEM_NOT_FOUND is set and false is returned.
                foreach( Field pField in pFields )
                {
                    if( pField != null )
                    {
                        if( CompareNoCase(pField.Name, szOldFieldName) == 0 )
                        {
                            pField.Name = szNewFieldName;
                            bOk = true;
                            break;
                        }
                    }
                }
                
                if( !bOk )
                {
                    SetError("FieldName not found", false, Alchemy.AlchemyClient.ERROR_ITEM_NOT_FOUND);
                }

                pFields = null;
                return bOk;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                pFields = null;

                return false;
            }
            catch
            {
                SetError("Alchemy:: ChangeDatabaseFieldName Unkown Exception", false, -1);

                pFields = null;

                return false;
            }
        }

        /// <summary>
        /// Gets IndexingMethods in current database
        ///
        /// </summary>
        public bool GetDatabaseIndexingMethods(string szDatabasePath, ref string[] aIndexingMethods)
        {
            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                return GetDatabaseIndexingMethods( ref pAlchemyDatabase, ref aIndexingMethods );
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                return false;
            }
            catch
            {
                SetError("Alchemy:: GetDatabaseIndexingMethods Unkown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Gets IndexingMethods in current database
        ///
        /// </summary>
        public bool GetDatabaseIndexingMethods(ref Database pAuDB, ref string[] aIndexingMethods)
        {
            if (pAuDB == null)
            {
                SetError("GetDatabaseIndexingMethods: null Database given", false, -1);
                return false;
            }

            try
            {
                System.Array pIndexingMethods;
                // IndexingMethods is returned as a COM array. Each element is cast to string while
                // it is copied, so a non-string element throws and the method returns false, with
                // the output already replaced by a new array.
                pIndexingMethods = (System.Array)pAuDB.IndexingMethods;

                aIndexingMethods = new string[pIndexingMethods.Length];

                int i;
                i = 0;
                foreach( string szStr in pIndexingMethods )
                {
                    aIndexingMethods[i] = szStr;
                    i++;
                }

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                return false;
            }
            catch
            {
                SetError("Alchemy:: GetDatabaseIndexingMethods Unkown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Gets LookupTables in current database
        ///
        /// </summary>
        public bool GetDatabaseLookupTables(string szDatabasePath, ref string[] aLookupTables)
        {
            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                return GetDatabaseLookupTables( ref pAlchemyDatabase, ref aLookupTables );
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                return false;
            }
            catch
            {
                SetError("Alchemy:: GetDatabaseLookupTables Unkown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Gets LookupTables in current database
        ///
        /// </summary>
        public bool GetDatabaseLookupTables(ref Database pAuDB, ref string[] aLookupTables)
        {
            if (pAuDB == null)
            {
                SetError("GetDatabaseLookupTables: null Database given", false, -1);
                return false;
            }

            try
            {

                System.Array pLookupTables;
                // Same copy pattern as GetDatabaseIndexingMethods; here the output is the
                // database's lookup table names.
                pLookupTables = (System.Array)pAuDB.LookupTables;

                aLookupTables = new string[pLookupTables.Length];

                int i;
                i = 0;
                foreach( string szStr in pLookupTables )
                {
                    aLookupTables[i] = szStr;
                    i++;
                }

                return true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                return false;
            }
            catch
            {
                SetError("Alchemy:: GetDatabaseLookupTables Unkown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Sets an field IndexingMethod in current database
        ///
        /// </summary>
        public bool SetDatabaseFieldIndexingMethod(string szDatabasePath, string szFieldName, string szIndexingMethod)
        {
            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                // Selects without credentials; the session stays open afterwards.
                return SetDatabaseFieldIndexingMethod( ref pAlchemyDatabase, szFieldName, szIndexingMethod);
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                return false;
            }
            catch
            {
                SetError("Alchemy::SetDatabaseFieldIndexingMethod Unkown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Sets an field IndexingMethod in current database
        ///
        /// </summary>
        public bool SetDatabaseFieldIndexingMethod(ref Database pAuDB, string szFieldName, string szIndexingMethod)
        {
            Fields pFields = null;

            if( szFieldName == null || szFieldName.Length == 0 )
            {
                SetError("SetDatabaseFieldIndexingMethod: No FieldName given", false, -1);
                return false;
            }

            if (pAuDB == null)
            {
                SetError("SetDatabaseFieldIndexingMethod: null Database given", false, -1);
                return false;
            }

            try
            {

                pFields = pAuDB.Fields;
                if( pFields == null )
                {
                    SetError("Alchemy::SetDatabaseFieldIndexingMethod null pointer", false, -1);
                    return false;
                }



                bool bOk;
                bOk = false;
                
                // The first field that matches, ignoring case, gets the method name as given. The
                // string is not checked against the list from GetDatabaseIndexingMethods.
                foreach( Field pField in pFields )
                {
                    if( pField != null )
                    {
                        if( CompareNoCase(pField.Name, szFieldName) == 0 )
                        {
                            pField.IndexingMethod = szIndexingMethod;
                            bOk = true;
                            break;
                        }
                    }
                }

                pFields = null;

                if( !bOk )
                {
                    SetError("Field not found", false, Alchemy.AlchemyClient.ERROR_ITEM_NOT_FOUND);
                }
                
                return bOk;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                pFields = null;

                return false;
            }
            catch
            {
                SetError("Alchemy:: SetDatabaseFieldIndexingMethod Unkown Exception", false, -1);

                pFields = null;

                return false;
            }
        }

        /// <summary>
        /// Sets a field LookupTable in current database
        ///
        /// </summary>
        public bool SetDatabaseFieldLookupTable(string szDatabasePath, string szFieldName, string szIndexingMethod)
        {
            Database pAlchemyDatabase = null;

            try
            {
                if( !SelectDatabase(szDatabasePath, ref pAlchemyDatabase) )
                    return false;

                // The third parameter is named szIndexingMethod, but it is passed on as the lookup
                // table name.
                return SetDatabaseFieldLookupTable( ref pAlchemyDatabase, szFieldName, szIndexingMethod);
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                return false;
            }
            catch
            {
                SetError("Alchemy::SetDatabaseFieldLookupTable Unkown Exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Sets a field LookupTable in current database
        ///
        /// </summary>
        public bool SetDatabaseFieldLookupTable(ref Database pAuDB, string szFieldName, string szLookupTable)
        {
            Fields pFields = null;

            if( szFieldName == null || szFieldName.Length == 0 )
            {
                SetError("SetDatabaseFieldLookupTable: No FieldName given", false, -1);
                return false;
            }

            if (pAuDB == null)
            {
                SetError("SetDatabaseFieldLookupTable: null Database given", false, -1);
                return false;
            }

            try
            {

                pFields = pAuDB.Fields;
                if( pFields == null )
                {
                    SetError("Alchemy::SetDatabaseFieldLookupTable null pointer", false, -1);
                    return false;
                }



                bool bOk;
                bOk = false;
                
                foreach( Field pField in pFields )
                {
                    if( pField != null )
                    {
                        if( CompareNoCase(pField.Name, szFieldName) == 0 )
                        {
                            // Sets the lookup table name as given on the first field that matches,
                            // ignoring case. A missing field gives ERROR_ITEM_NOT_FOUND.
                            pField.LookupTable = szLookupTable;
                            bOk = true;
                            break;
                        }
                    }
                }

                pFields = null;

                if( !bOk )
                {
                    SetError("Field not found", false, Alchemy.AlchemyClient.ERROR_ITEM_NOT_FOUND);
                }
                
                return bOk;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);

                pFields = null;

                return false;
            }
            catch
            {
                SetError("Alchemy::SetDatabaseFieldLookupTable Unkown Exception", false, -1);

                pFields = null;

                return false;
            }
        }

        /// <summary>
        /// Gets Alchemy COM ptr
        ///
        /// </summary>
        public Databases GetDatabasesPtr()
        {
            if( pAlchemy == null )
            {
                return null;
            }

            try
            {
                Databases pAlchemyDatabases = null;
                // Returns the live collection, so adds and removes made through it change the
                // entries that SelectDatabase and DeselectDatabases work on.
                pAlchemyDatabases = pAlchemy.Databases;
            
                return pAlchemyDatabases;
            }
            catch
            {
                SetError("GetDatabasePtr() Unknown Exception", false, -1);

                return null;
            }
        }

        /// <summary>
        /// Gets Alchemy COM ptr
        ///
        /// </summary>
        public AdvApplicationClass GetAlchemyAppPtr()
        {
            // Returns the field as it is, possibly null, without GetAlchemy's probe and reload.
            return pAlchemy;
        }

        /// <summary>
        /// Gets an item by specifyed database path and ID.
        ///
        /// </summary>
        public Item GetItemByDatabaseAndID(string szDatabase, int nItemID)
        {
			// Loads the component on demand like SelectDatabase, then checks the reference, so a
			// failed load returns null here.
			if( !IsAlchemyLoaded() ) LoadAlchemy();

            if( pAlchemy == null )
            {
                SetError("Alchemy component not loaded", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return null;
            }

            if( szDatabase.Length == 0 )
            {
                SetError("Empty Src Database given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return null;
            }

   

            Database pAlchemyDatabase = null;
            Item pAlchemyItem = null;

            try
            {
                // The database is selected without credentials and is not logged out before the
                // item is returned.
                if( !SelectDatabase(szDatabase, ref pAlchemyDatabase) )
                    return null;

                int nTryed;

                // Up to four lookups. After each null result the database is refreshed, and the
                // wait grows as 20, 70, 120 and 170 ms.
                for( nTryed = 0; pAlchemyItem == null && nTryed < 4; nTryed++ )
                {
                    pAlchemyItem = pAlchemyDatabase.GetItemByID(nItemID);

                    if( pAlchemyItem == null ) 
                    {
                        pAlchemyDatabase.Refresh();
                        System.Threading.Thread.Sleep(20 + 50*nTryed);
                    }
                }

                //SEC3228 returns null sometimes, we we try a couple of times
                //Strange, but it helps
                if( pAlchemyItem == null )
                {
                    // Only a null item after all tries gives ERROR_ITEM_NOT_FOUND. An exception
                    // from GetItemByID ends the tries at once and goes to the catch blocks.
                    SetError("Item not found in database", false, Alchemy.AlchemyClient.ERROR_ITEM_NOT_FOUND);
                    return null;
                }

                return pAlchemyItem;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                pAlchemyItem = null;

                return null;
            }
            catch
            {
                SetError("Alchemy:: RetrieveItem Unkown Exception", false, -1);

                pAlchemyItem = null;

                return null;
            }
            
        }

        /// <summary>
        /// Gets an item ralative path to database folder by specifyed database path and ID.
        ///
        /// </summary>
        public bool GetItemPath(ref string sPath, string szDatabase, int nItemID)
        {
            Item pAlchemyItem = GetItemByDatabaseAndID(szDatabase, nItemID);

            if( pAlchemyItem == null ) return false;

            try
            {
                // Returns the item's stored Path as it is; it is not passed through
                // StripAlchemyURL.
                sPath = pAlchemyItem.Path;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
                
                return false;
            }
            catch
            {
                SetError("Alchemy:: RetrieveItem Unkown Exception", false, -1);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets added part of alchemy path, so its possible to use local paths everywhere
        ///
        /// </summary>
        public bool PathToAlchemyPath(ref string sPath, string sServer, long lPort)
        {
            if( sPath == null ) 
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            if( sServer == null ) 
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            if( sServer.Length == 0 ) 
            {
                SetError("Empty Server given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            
            // CompareCountNoCase returns 0 only when the path starts with the prefix, so paths
            // already in URL form are left alone. Paths shorter than 10 characters are never
            // treated as URLs.
            if( CompareCountNoCase(sPath, "alchemy://", 10) == 0 ) return true;
            
            string sNewPath = string.Format("alchemy://{0}:{1}/{2}", sServer, lPort.ToString(), sPath);
            
            sPath = sNewPath;
            
            return true;
        }

        /// <summary>
        /// Sets added part of alchemy path, so its possible to use local paths everywhere
        ///
        /// </summary>
        public bool PathToAlchemyPath(ref string sPath, string sHomeServer)
        {
            if( sPath == null ) 
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            if( sHomeServer == null ) 
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            if( sHomeServer.Length == 0 ) 
            {
                SetError("Empty HomeServer given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            
            if( CompareCountNoCase(sPath, "alchemy://", 10) == 0 ) return true;

            string sNewPath = string.Format("alchemy://{0}/{1}", sHomeServer, sPath);
            
            sPath = sNewPath;
            
            return true;
        }

        /// <summary>
        /// Sets added part of alchemy path, so its possible to use local paths everywhere
        ///
        /// </summary>
        public bool PathToAlchemyPath(ref string sPath)
        {
            string sHomeServer="";
            // GetHomeServer only fails on a null argument, so this reads m_sHomeServer. An empty
            // home server leaves the path unchanged and still returns true.
            if( !GetHomeServer(ref sHomeServer) )
                return false;
            
            if( sHomeServer.Length==0 )
                return true;

            return PathToAlchemyPath(ref sPath, sHomeServer);
        }

        /// <summary>
        /// Strips added part of alchemy path, so its possible to use local paths everywhere
        ///
        /// </summary>
        public bool AlchemyPathToPath(ref string sPath)
        {
            if( sPath == null ) 
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            
            // Plain paths pass through unchanged.
            sPath = StripAlchemyURL( sPath );

            return true;
        }

        /// <summary>
        /// Strips added part of alchemy path, so its possible to use local paths everywhere
        ///
        /// </summary>
        public string StripAlchemyURL( string sDatabasePath )
        {
            string sRet;

            string szDatabasePath;

            szDatabasePath = sDatabasePath;

            if( CompareCountNoCase(szDatabasePath, "alchemy://", 10) != 0 )
                return sDatabasePath;

            string sServerinfo;
            string sTemp;

            sTemp = szDatabasePath.Substring(10, szDatabasePath.Length-10);

            int nFirstFound;

            nFirstFound = sTemp.IndexOf("/");
            if( nFirstFound == -1 )
                return sDatabasePath;

            sServerinfo = sTemp.Substring(nFirstFound+1, sTemp.Length-nFirstFound-1 );

            szDatabasePath = sServerinfo;
            
            sRet = szDatabasePath;
            return sRet;
        }

        /// <summary>
        /// Sets the default Alchemy HomeServer is registered on client machine.
        ///
        /// </summary>
        public bool SetDefaultHomeServer()
        {
            // Reads the HomeServer value under HKEY_LOCAL_MACHINE from the first of three product
            // version subkeys that opens, newest version first. A missing key returns false. A
            // missing value gives null, which SetHomeServer rejects.
            RegistryKey rk = Registry.LocalMachine;

            RegistryKey sk = null;

            try
            {
                try
                {
                    sk = rk.OpenSubKey(@"SOFTWARE\Information Management Research, Inc.\Alchemy\8.0", false);
                }
                catch
                {
                    sk = null;
                }

                if( sk == null )
                    try
                    {
                        sk = rk.OpenSubKey(@"SOFTWARE\Information Management Research, Inc.\Alchemy\7.6", false);
                    }
                    catch
                    {
                        sk = null;
                    }

                if( sk == null )
                    try
                    {
                        sk = rk.OpenSubKey(@"SOFTWARE\Information Management Research, Inc.\Alchemy\7.3", false);
                    }
                    catch
                    {
                        sk = null;
                    }
            }
            catch
            {
                sk = null;
            }

            if( sk == null ) return false;
                                                                                                                
            try
            {
                string szHomeServer = (string)sk.GetValue("HomeServer");

                return SetHomeServer(szHomeServer);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the Alchemy HomeServer, so database paths dont need to be full alchemy paths.
        ///
        /// </summary>
        public bool SetHomeServer(string sServer, long lPort)
        {
            if( sServer == null ) return false;

            // Stored as "server:port": srv and 4000 give srv:4000, the same form that
            // GetHomeServer(ref, ref) splits again.
            m_sHomeServer = string.Format("{0}:{1}", sServer, lPort.ToString());

            return true;
        }

        /// <summary>
        /// Sets the Alchemy default alchemy path.
        ///
        /// </summary>
        public bool SetHomeServer(string sHomeServer)
        {
            if( sHomeServer == null ) return false;
                        
            // Stored as given. A zero-length value makes the home-server length checks fail, so
            // SelectDatabase and DeselectDatabase then use plain paths.
            m_sHomeServer = string.Format("{0}", sHomeServer);
            
            return true;
        }

        /// <summary>
        /// Get the Alchemy HomeServer, in ip and port format.
        ///
        /// </summary>
        public bool GetHomeServer(ref string sServer, ref long lPort)
        {
            if( sServer == null ) 
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }

            // The defaults are an empty server and port 3234. If there is a colon, the text before
            // the first colon is the server and the rest is parsed as the port: srv:4000 gives srv
            // and 4000. Without a colon, the server stays empty even when a name is stored. A port
            // that is not a number makes Int64.Parse throw out of this method.
            sServer = "";
            lPort = 3234;
            string szHomeServer;
            
            szHomeServer = m_sHomeServer;
            
            int nFound;
            nFound = szHomeServer.IndexOf(":", 0);
            
            if( nFound != -1 )
            {
                sServer = szHomeServer.Substring(0,nFound);
                szHomeServer = szHomeServer.Substring(nFound+1);
                
                lPort = Int64.Parse(szHomeServer);
            }

            return true;
        }

        /// <summary>
        /// Get the Alchemy HomeServer, in ip and port format.
        ///
        /// </summary>
        public bool GetHomeServer(ref string sHomeServer)
        {
            if( sHomeServer == null ) 
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            // sHomeServer must be non-null on entry. It receives m_sHomeServer unchanged, port
            // included.
            sHomeServer = m_sHomeServer;

            return true;
        }

        /// <summary>
        /// Get current Alchemy database.
        ///
        /// </summary>
        public string GetCurrentDatabase()
        {
            string szRet = "";

            if( !IsAlchemyLoaded() )
            {
                SetError("Error, Alchemy, Alchemy not Loaded", false, -1);
                return szRet;
            }
        	try
    	   	{
        		Database pCurrentDatabase;
		        // Returns the current database's path without the URL prefix. When no database is
		        // current, reading its Path throws, and an empty string is returned with
		        // ERROR_INVALID_ACCESS.
		        pCurrentDatabase = pAlchemy.CurrentDatabase;
        	    szRet = StripAlchemyURL(pCurrentDatabase.Path);
    	   	}
        	catch
        	{
                SetError("Error, Alchemy, Can't get Current database", false, ERROR_INVALID_ACCESS);
        	}

        	return szRet;
        }

        /// <summary>
        /// Gets a field value for a specific item.
        ///
        /// </summary>
        public string GetFieldValue( ref Item pItem, string szFieldName )
        {
            string szRet = "";
			try
			{
				string szTmp = szFieldName;
				// The item is refreshed before the read. A missing field, or a field whose value
				// is null, makes the call fail and return an empty string, just as an empty field
				// would.
				pItem.Refresh();
                szRet = pItem.get_Field(szTmp).ToString();
			}
			catch
			{
                SetError("Error, Alchemy, Can't get Field Value", false, ERROR_INVALID_ACCESS);
			}

			return szRet;
        }

        /// <summary>
        /// Puts a field value for a specific item.
        ///
        /// </summary>
        public bool PutFieldValue( ref Item pItem, string szFieldName, string szFieldValue )
        {
        	AuDataTypeEnum nType = AuDataTypeEnum.auDataText;

            try
            {
				// The field's data type decides the conversion. If the type cannot be read, the
				// value is written as text.
				nType = pItem.Database.Fields[szFieldName].DataType;
			}
			catch{}
            
        	return PutFieldValue(ref pItem, szFieldName, szFieldValue, nType);
        }

        /// <summary>
        /// Puts a field value for a specific item.
        ///
        /// </summary>
        public bool PutFieldValue( ref Item pItem, string szFieldName, string szFieldValue, AuDataTypeEnum pDataType )
        {
        	string szTmpFieldValue = szFieldValue;

        	string szError = "";
			try
			{
				// A null or empty value clears the field. Text fields get a string of two NUL
				// characters, and other types get null. For a text field with a lookup table, a
				// failed write is ignored; for one without a lookup table, a failure goes to the
				// catch. An unknown field name fails the LookupTable read and returns false.
				if (szTmpFieldValue == null || szTmpFieldValue == "")
				{
					if (pDataType == AuDataTypeEnum.auDataText)
					{
						// Unable to remove an indexed value correctly, a dummy zero-char \0 is used
		                string value = pItem.Database.Fields[szFieldName].LookupTable;
		                if (value == null || value == "")
		                {
		                   pItem.set_Field(szFieldName, "\0\0");		// index (needs lookuptable and doesnt work with older dll's)
		                }            
		                else
		                {
            				try
            				{
                               pItem.set_Field(szFieldName, "\0\0");	// lookup (returns errors with older dll's)
			                }
			                catch (Exception)
			                {
			                }
			            }
					}
					else
					{
						pItem.set_Field(szFieldName, null);
					}
                	pItem.Refresh();

                    return true;
				}
				// Values are parsed with the current culture. Integer uses int.Parse and Float
				// uses float.Parse, so "2.5" needs a culture with a dot as decimal separator. Date
				// keeps only the date part of DateTime.Parse, and Timestamp keeps the time as
				// well. A parse error returns false with the field name and value in the message.
				// Any other data type writes nothing but still refreshes and returns true.
				switch(pDataType)
				{
					case AuDataTypeEnum.auDataText:
						pItem.set_Field(szFieldName, szFieldValue.ToString());
						break;
					case AuDataTypeEnum.auDataInteger:
						pItem.set_Field(szFieldName, int.Parse(szFieldValue.ToString()));
						break;
					case AuDataTypeEnum.auDataFloat:
						pItem.set_Field(szFieldName, float.Parse(szFieldValue.ToString()));
						break;
					case AuDataTypeEnum.auDataDate:
						pItem.set_Field(szFieldName, DateTime.Parse(szFieldValue).Date);
						break;
					case AuDataTypeEnum.auDataTimestamp:
						pItem.set_Field(szFieldName, DateTime.Parse(szFieldValue));
						break;
				}
                pItem.Refresh();

                return true;
			}
			catch(Exception e)
			{
				szError = string.Format("Error, Alchemy, Can't Set Field Value:{0}: {1}, ComError: {2}", szFieldName, szFieldValue, e.Message);
                SetError(szError, false, ERROR_INVALID_ACCESS);
                return false;
			}
        }

        /// <summary>
        /// Gets an item location in the database. Location is a physical folder structure.
        ///
        /// </summary>
        public bool GetItemLocation(ref Item pItem, ref string sPath)
        {
            // Includes the item's own title as the last segment.
            return GetItemLocation(ref pItem, ref sPath, true);
        }

        /// <summary>
        /// Gets an item location in the database. Location is a physical folder structure.
        ///
        /// </summary>
        public bool GetItemLocation(ref Item pItem, ref string sPath, bool bIncludeItemTitle)
        {
            // sPath must be non-null on entry; it is reset to empty before the walk.
            if( sPath == null )
            {
                SetError("null given", false, Alchemy.AlchemyClient.ERROR_INVALID_PARAMETER);
                return false;
            }
            sPath = "";

			try
			{
	            ArrayList szFolders;
	            szFolders = new ArrayList();

	            Item pParent;
				pParent = pItem;

				// Walks up through the parents until the root, putting each non-empty title at the
				// front, so the list reads from the top folder down.
				while( pParent != null && !pParent.IsRoot )
				{
		            try
		            {
						string sTitle;
						
						sTitle = pParent.Title;
						if( sTitle.Length != 0 )
							szFolders.Insert(0, sTitle );

			            pParent = pParent.Navigate(AuPosEnum.auPosParent);
					}
					catch
					{
	            		SetError("Error, Alchemy, Can't get Item location in database", false, ERROR_INVALID_ACCESS);
	            		return false;
					}
				}
				// Segments are joined, each with a backslash in front: scan.tif in folder Invoices
				// under the root gives \Invoices\scan.tif, or \Invoices without the title. If
				// removing the title leaves nothing, the result is a single backslash. If no
				// titles were found at all, the result stays empty.
				if( szFolders.Count > 0 )
				{
		            if( !bIncludeItemTitle )
						szFolders.RemoveAt(szFolders.Count-1);	//remove title, last in string

					if( szFolders.Count > 0 )
					{
						foreach( string sStr in szFolders)
						{
							if( sStr != null )
							{
								sPath+="\\";
								sPath+=sStr;
							}
						}
					}
					else
					{
						sPath="\\";
					}
				}
				pParent = null;
                return true;
			}
			catch
			{
           		SetError("Error, Alchemy, Can't get Item location in database", false, ERROR_INVALID_ACCESS);
			}
            
            return false;
        }

        /// <summary>
        /// Moves new item next to duplate item - making a new version for a specific document
        ///
        /// </summary>
        public bool MakeVersion(Item pDestItem)
        {
            try
            {
                string szDestTitle;
                DateTime tDestDate;
                int nDestSize;

                // The new item's title, date and size are what identify the document it is a
                // version of.
                szDestTitle = pDestItem.Title;
                tDestDate = pDestItem.Date;
                nDestSize = pDestItem.Size;

                Item pItemSrc;
                // The search starts at the first child of the item's parent and takes the first
                // sibling that is equal in all three values. CopyItem creates the copy as the last
                // child, so an older match comes before the copy itself.
                pItemSrc = pDestItem.Navigate(AuPosEnum.auPosParent).Navigate(AuPosEnum.auPosFirstChild);

                bool bMoveToNextPeer;
                bMoveToNextPeer = false;

                while( !bMoveToNextPeer && pItemSrc != null )
                {

                    if( szDestTitle == pItemSrc.Title && 
                        tDestDate == pItemSrc.Date && 
                        nDestSize == pItemSrc.Size )
                    {

                        bMoveToNextPeer = true;
                    }
                    else
                    {
                        pItemSrc = pItemSrc.Navigate(AuPosEnum.auPosNextSibling);
                    }
                }

                // When the first match is the new item itself, nothing moves and true is returned.
                // Otherwise the new item goes directly after the old one, the old one becomes its
                // first child, and the old item's own children are moved under the new item as
                // last children, one at a time until none remain.
                if( bMoveToNextPeer && pItemSrc != pDestItem )
                {
                    pDestItem.Move(pItemSrc, AuPosEnum.auPosNextSibling);
                    
                    //Move childs from old doc to new doc
                    pItemSrc.Move(pDestItem, AuPosEnum.auPosFirstChild);
                    while( pItemSrc.HasChildren )
                    {
                        Item pItemChild = pItemSrc.Navigate(AuPosEnum.auPosFirstChild);
                        pItemChild.Move(pDestItem, AuPosEnum.auPosLastChild);
                    }

                }

            }
            catch
            {
                SetError("Error, Alchemy, Can't make Document version", false, ERROR_INVALID_ACCESS);
                return false;
            }


            return true;
        }


        /// <summary>
        /// Moves item under parent item to new parent
        ///
        /// </summary>
        public bool MoveVersion(Item pItem, bool bSameDate, bool bDeleteEmptyParentFolder)
        {
            try
            {
                string szDestTitle;

                //Get the item title
                szDestTitle = pItem.Navigate(AuPosEnum.auPosParent).Title;

                // pItem is treated as a child of a compound document: the parent's title is the
                // name searched for, and pItem's date is compared as well when bSameDate is true.
                DateTime tDestDate = pItem.Date;

                //Get the compounditem and create clone item
                Item pItemParent;

                pItemParent = pItem.Navigate(AuPosEnum.auPosParent);
                
                Item pItemSrc;
                // First pass: the parent's siblings (the children of the grandparent) are searched
                // for a document, not a folder, with the parent's title, and with pItem's date too
                // when bSameDate is set.
                pItemSrc = pItem.Navigate(AuPosEnum.auPosParent).Navigate(AuPosEnum.auPosParent).Navigate(AuPosEnum.auPosFirstChild);

                bool bMoveToNextPeer;
                bMoveToNextPeer = false;

                bool bTitleSuceeded;
                bTitleSuceeded = false;

                while( !bMoveToNextPeer && pItemSrc != null )
                {

                    if( !pItemSrc.IsFolder )
                    {
                        if( szDestTitle == pItemSrc.Title )
                        {
                            if( !bSameDate || tDestDate == pItemSrc.Date )
                                bMoveToNextPeer = true;
                        }
                    }

                    if( !bMoveToNextPeer )
                        pItemSrc = pItemSrc.Navigate(AuPosEnum.auPosNextSibling);

                }


                //not found
                if( !bMoveToNextPeer )
                {
                    try
                    {
                        string szTitleParent;
                        szTitleParent = pItem.Navigate(AuPosEnum.auPosParent).Navigate(AuPosEnum.auPosParent).Title;

                        // Second pass, run when the first finds nothing. Among the
                        // great-grandparent's children, the first document titled like the
                        // grandparent is found, and its children are searched the same way. If
                        // that document is missing, "Compound parent not found" is recorded. Any
                        // exception in this pass returns false at once.
                        pItemSrc = pItem.Navigate( AuPosEnum.auPosParent).Navigate(AuPosEnum.auPosParent).Navigate(AuPosEnum.auPosParent).Navigate(AuPosEnum.auPosFirstChild);

                        while( !bTitleSuceeded && pItemSrc != null )
                        {

                            if( !pItemSrc.IsFolder )
                            {
                                if( szTitleParent == pItemSrc.Title )
                                {
                                    bTitleSuceeded = true;
                                    break;
                                }
                            }

                            pItemSrc = pItemSrc.Navigate(AuPosEnum.auPosNextSibling);
                        }


                        if( bTitleSuceeded )
                        {
                            //Search super parent doc
                            pItemSrc = pItemSrc.Navigate(AuPosEnum.auPosFirstChild);

                            //Search the actual document
                            while( !bMoveToNextPeer && pItemSrc != null )
                            {

                                if( !pItemSrc.IsFolder )
                                {
                                    if( szDestTitle == pItemSrc.Title )
                                    {
                                        if( !bSameDate || tDestDate == pItemSrc.Date )
                                            bMoveToNextPeer = true;
                                    }
                                }

                                if( !bMoveToNextPeer )
                                    pItemSrc = pItemSrc.Navigate(AuPosEnum.auPosNextSibling);

                            }
                        }
                        else
                            SetError("Error, Compound parent not found" , false, Alchemy.AlchemyClient.ERROR_ITEM_NOT_FOUND);
                    }
                    catch( Exception e)
                    {
                         SetError("Error, Alchemy, Can't move Document version (deeper): " + e.Message , false, ERROR_INVALID_ACCESS);
                        
                        return false;
                    }
                }

                if( bMoveToNextPeer && pItem != pItemSrc )
                {
                    // The found document receives pItem as its last child.
                    pItem.Move(pItemSrc, AuPosEnum.auPosLastChild);

                    // With bDeleteEmptyParentFolder, the clean-up only removes folders left with
                    // no children: the old parent, and after a second-pass match also the
                    // grandparent. The grandparent is looked up before the parent may be deleted.
                    if( bDeleteEmptyParentFolder )
                    {
                        if( bTitleSuceeded )
                        {
                            //Remove the parent if parent doc is a folder containing no children
                            Item pItemMoreParent;
                            pItemMoreParent = pItemParent.Navigate(AuPosEnum.auPosParent);
                            
                            //Only delete parent if parent doc is a folder containing no children
                            if( pItemParent.IsFolder && !pItemParent.HasChildren )
                                pItemParent.Delete();

                            //Only delete more parent if parent doc is a folder containing no children
                            if( pItemMoreParent != null && pItemMoreParent.IsFolder && !pItemMoreParent.HasChildren )
                                pItemMoreParent.Delete();
                            
                        }
                        else
                        {
                            //Only delete old parent if parent doc is a folder containing no children
                            if( pItemParent.IsFolder && !pItemParent.HasChildren )
                                pItemParent.Delete();
                        }
                    }

                }

                // No match in either pass returns false with ERROR_ITEM_NOT_FOUND.
                if( !bMoveToNextPeer )
                {
                    SetError("Error, Compound parent not found", false, ERROR_ITEM_NOT_FOUND);
                    return false;
                }

            }
            catch (Exception e)
            {
                SetError("Error, Alchemy, Can't move Document version: " + e.Message, false, ERROR_INVALID_ACCESS);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Gets current databases defined in ref string[] as alchemy paths
        ///
        /// </summary>
        public bool GetCurrentDatabases(ref string[] saValues)
        {
            bool bRet = false;            

            try
            {
                Databases pDatabases;
                pDatabases = pAlchemy.Databases;

                saValues = new string[pDatabases.Count];

                int nCounter;
                nCounter = 0;
                
                foreach( Database pDatabase in pDatabases )
                {
                    saValues[nCounter] = StripAlchemyURL( pDatabase.Path );
                    nCounter++;
                }
                
                bRet = true;
            }
            catch (COMException e)
            {
                SetError(e.Message, false, e.ErrorCode);
            }
            catch
            {
                SetError("Error, Alchemy, GetCurrentDatabases ,Unknown exception", false, ERROR_INVALID_ACCESS);
            }

            return bRet;
        }

        /// <summary>
        /// Gets the last document ID from database.
        ///
        /// </summary>
        public long GetMaxItemIDFromDatabase(string szDatabasePath, string szDatabasePassword, string szSecurityGroup, string szGroupPassword)
        {
            long lLastID = -1;
            long lLastUnbuiltID = -1;
            long lInt64 = 0;
            bool bBool =false;
            double dDouble = 0;

            // Only LastBuiltID and LastUnbuiltID are used; the other outputs of GetDatabaseInfoEx
            // go into shared locals that are thrown away. The larger ID wins, so built 120 and
            // unbuilt 135 give 135. -1 means the info call failed.
            if( !GetDatabaseInfoEx(szDatabasePath, ref lInt64, ref bBool, ref bBool, ref bBool,
                ref bBool, ref bBool, ref lLastID, ref lInt64, ref dDouble, ref lLastUnbuiltID,
                ref lInt64, ref dDouble, ref lInt64, szDatabasePassword, szSecurityGroup, szGroupPassword) )
            {
                return -1;
            }

            if( lLastID > lLastUnbuiltID )
                return lLastID;
            else
                return lLastUnbuiltID;
        }

        /// <summary>
        /// Search for alchemy folders by title, to get Ids
        ///
        /// </summary>
        public bool SearchFolderIDs(ref Database pAuDB, string szFolderTitle, ref string[] pIDs)
        {
            // pIDs is cleared first, so any failure leaves it null.
            pIDs = null;
            
            try
            {
                Query pAuQuery;
                AuFieldTypeEnum nAuFieldTypeEnum;
                string szTitleField;
                
                pAuQuery = null;

                //Get the title index field name
                nAuFieldTypeEnum = AuFieldTypeEnum.auFieldFileTitle;
                szTitleField = "";
				// The folder query needs the name of the field of type auFieldFileTitle. The first
				// such field is used, and if there is none the method returns false.
				foreach( Field pAchemyField in pAuDB.Fields )
				{
					if( nAuFieldTypeEnum == pAchemyField.FieldType )
					{
						szTitleField = pAchemyField.Name;
						break;
					}
				}
				if( szTitleField.Length == 0 )
				{						
					SetError("SearchFolderIDs: Error finding Folder title field name", false, -1);
					return false;
				}

                //Set query conditions
                try
                {
					// A new boolean query with one folder clause on that field is run against the
					// given handle. Any failure while building or running it returns false with
					// the exception message.
					pAuQuery  = pAlchemy.NewQuery();
					pAuQuery.ClearResults();
					pAuQuery.ClearQuery();
					pAuQuery.SearchType = AuSearchTypeEnum.auSearchBoolean;
					pAuQuery.AddFolderQuery(szTitleField, szFolderTitle, false);
					pAuQuery.Search(pAuDB);
				}
				catch(Exception e)
				{
					string szError;
					szError = string.Format("SearchFolderIDs: Exception [{0}] Error getting search", e.Message);
					SetError(szError, false, -1);
					return false;
				}



                Results pAuResults;
                Result pAuResult;
				Items pAuItems;
				
                pAuResults = pAuQuery.Results;
                // Only the first result set is read. The ID array is sized by the result's Count.
                // Null items are skipped, which leaves null slots at the end, and IDs are stored
                // as decimal strings.
                pAuResult = pAuResults[1];
				pAuItems = pAuResult.Items;

				int nItemCount;
				nItemCount = pAuResult.Count;

				pIDs = new string[nItemCount];
				int nItemIndex;
				nItemIndex=0;
				foreach( Item pItem in pAuItems )
				{
					if( pItem != null )
					{
						pIDs[nItemIndex] = pItem.ID.ToString();
						nItemIndex++;
					}
				}
				
                pAuQuery = null;
                pAuResults = null;
                pAuResult = null;

                return true;
            }
            catch
            {
                SetError("SearchFolderIDs: Unhandled exception", false, -1);

                return false;
            }
        }

        /// <summary>
        /// Sets an Alchemy option string in Alchemy Registry
        ///
        /// </summary>
        public bool PutOptionString(string sSection, string sKey, string sValue)
        {
            try
            {
                // Writes straight through to the component's options. With no component loaded,
                // the null reference is caught and false is returned.
                pAlchemy.PutOptionsString(sSection, sKey, sValue);

                return true;
            }
            catch (Exception e)
            {
                SetError("PutOptionString: " + e.Message, false, -1);

                return false;
            }
        }

        /// <summary>
        /// Gets an Alchemy option string in Alchemy Registry
        ///
        /// </summary>
        public bool GetOptionString(string sSection, string sKey, ref string sValue, string sDefault)
        {
            try
            {
                // sDefault is passed to the component together with the section and key. sValue
                // changes only on success.
                sValue = pAlchemy.GetOptionsString(sSection, sKey, sDefault);

                return true;
            }
            catch (Exception e)
            {
                SetError("GetOptionString: " + e.Message, false, -1);

                return false;
            }
        }

        /// <summary>
        /// Gets current license
        ///
        /// </summary>
        public auLicense GetCurrentLicense()
        {
            // The mode last given to LoadAlchemy or to the constructor. SetPutCanWrite does not
            // change it.
            return m_CurLicense;
        }

        /// <summary>
        /// Gets database security groups
        ///
        /// </summary>
        public bool GetDatabaseSecurityGroups(string szDatabasePath, string sAdminGroup, string sAdminPassword, ref string[] aSecurityGroups)
        {
            try
            {
                Database pAuDB = null;

                // Logs in with the admin group credentials only, without a database password, and
                // leaves the session open. Names are returned in collection order.
                if( !SelectDatabase(szDatabasePath, ref pAuDB, "", sAdminGroup, sAdminPassword) )
                    return false;
                
                aSecurityGroups = new string[pAuDB.SecurityGroups.Count];

                int nCounter;
                nCounter = 0;

                foreach( SecurityGroup pSecGroups in pAuDB.SecurityGroups )
                {
                    aSecurityGroups[nCounter] = pSecGroups.Name.ToString();
                    nCounter++;
                }

                return true;
            }
            catch (Exception e)
            {
                SetError("GetDatabaseSecurityGroups: " + e.Message, false, -1);

                return false;
            }
        }

        /// <summary>
        /// Add a database security groups, wihout login in (login is needed on the object)
        ///
        /// </summary>
        public bool AddDatabaseSecurityGroup(string szDatabasePath, string sAdminGroup, string sAdminPassword, string sSecurityGroup, string sGroupPassword)
        {
            try
            {
                Database pAuDB = null;

                if( !SelectDatabase(szDatabasePath, ref pAuDB, "", sAdminGroup, sAdminPassword) )
                    return false;
                
                bool bExists;
                bExists = false;

                // Existing groups are matched ignoring case and surrounding spaces. A match gets
                // its password replaced, looked up again by sSecurityGroup exactly as passed.
                // Otherwise a new group is added with that password.
                foreach( SecurityGroup pSecGroups in pAuDB.SecurityGroups )
                {
                    if( sSecurityGroup.ToLower().Trim() == pSecGroups.Name.ToString().ToLower().Trim() )
                    {
                        bExists = true;
                        break;
                    }
                }

                if( bExists )
                {
                    pAuDB.SecurityGroups[sSecurityGroup].Password = sGroupPassword;
                }
                else
                {
                    pAuDB.SecurityGroups.Add(sSecurityGroup, sGroupPassword);
                }

                return true;
            }
            catch (Exception e)
            {
                SetError("AddDatabaseSecurityGroup: " + e.Message, false, -1);

                return false;
            }
        }

        /// <summary>
        /// Add a database security groups to a folder, wihout login in (login is needed on the object)
        ///
        /// </summary>
        public bool AddDatabaseSecurityGroupToFolder(ref Item pFolder, string sSecurityGroup, string sGroupPassword)
        {
            try
            {
                // Works on a folder item the caller already holds; no database is selected and no
                // login happens here.
                if( pFolder == null || !pFolder.IsFolder )
                {
                    SetError("Item is not a folder", false, -1);
                    return false;
                }

                bool bExists;
                bExists = false;

                // Same match rule as AddDatabaseSecurityGroup, applied to the folder's own groups.
                foreach( SecurityGroup pSecGroups in pFolder.SecurityGroups )
                {
                    if( sSecurityGroup.ToLower().Trim() == pSecGroups.Name.ToString().ToLower().Trim() )
                    {
                        bExists = true;
                        break;
                    }
                }

                if( bExists )
                {
                    pFolder.SecurityGroups[sSecurityGroup].Password = sGroupPassword;
                }
                else
                {
                    pFolder.SecurityGroups.Add(sSecurityGroup, sGroupPassword);
                }

                return true;
            }
            catch (Exception e)
            {
                SetError("AddDatabaseSecurityGroupToFolder: " + e.Message, false, -1);

                return false;
            }
        }

        /// <summary>
        /// Purges image and build folder in specifyed database
        ///
        /// </summary>
        public bool PurgeDatabase(string sDatabase, bool bPurgeBuild, bool bPurgeImages, ref int nBuildFiles, ref double dBuildSize, ref int nImageFiles, ref double dImageSize)
        {
            string sGroup = "";
            string sGroupPassword = "";
            string sDBPassword = "";

            // Runs with no database password and no group.
            return PurgeDatabase(sDatabase, bPurgeBuild, bPurgeImages, ref nBuildFiles, ref dBuildSize, ref nImageFiles, ref dImageSize, sDBPassword, sGroup, sGroupPassword);
        }

        /// <summary>
        /// Purges image and build folder in specifyed database
        ///
        /// </summary>
        public bool PurgeDatabase(string sDatabase, bool bPurgeBuild, bool bPurgeImages, ref int nBuildFiles, ref double dBuildSize, ref int nImageFiles, ref double dImageSize, string sDBPassword, string sGroup, string sGroupPassword)
        {
            try
            {
                Database pAuDB = null;

                if( !SelectDatabase(sDatabase, ref pAuDB, sDBPassword, sGroup, sGroupPassword) )
                    return false;

                // Each purge runs only when its flag is set, and the counts of a skipped purge
                // keep the caller's values. Built files are purged before images. The session is
                // left open.
                if( bPurgeBuild ) pAuDB.PurgeBuiltFiles(out nBuildFiles, out dBuildSize);

                if( bPurgeImages ) pAuDB.PurgeBuiltImages(out nImageFiles, out dImageSize);

                return true;
            }
            catch (Exception e)
            {
                SetError("PurgeDatabase: " + e.Message, false, -1);

                return false;
            }
        }

        /// <summary>
        /// CompareNoCase
        ///
        /// </summary>
        public static int CompareNoCase(string str1, string str2)
        {
            try
            {
                // Lowercases both strings with the current culture and compares them, so 0 means
                // equal ignoring case. A null on either side throws inside and gives -1, so null
                // never counts as a match.
                return str1.ToLower().CompareTo(str2.ToLower());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// CompareCountNoCase
        ///
        /// </summary>
        public static int CompareCountNoCase(string str1, string str2, int nLen)
        {
            try
            {
                return str1.ToLower().IndexOf(str2.ToLower(), 0, nLen );
            }
            catch
            {
                return -1;
            }
        }

    }
}

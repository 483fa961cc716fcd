/*
 * Wraps one server API application object: the constructor creates it, Connect opens a session in
 * two steps, and the inquiry and security methods read databases, licenses and role membership
 * through it. Each method that calls the server catches any exception and stores its message in a
 * single error string, and most of them then return false, so callers check the bool and then read
 * GetError. The error string is overwritten by each failure and never cleared on success, so it
 * may describe an earlier call. Connect is expected before the other calls, and m_Connected
 * reflects only what Connect, Disconnect and IsConnected last saw.
 */
using System;
using System.Runtime.InteropServices;

namespace Alchemy {
// --------------------------------------------------------------
public class AlchemyServer
{                       
    /// <summary>
    /// Stays null when the constructor cannot create the object. Only the connection methods check
    /// for that; elsewhere the resulting NullReferenceException is caught and its message stored.
    /// </summary>
    AuServerApi.ApplicationClass pAuServer;
	string m_sError = "";

    public AlchemyServer() 
    {
        try 
        {
            // A creation failure is recorded rather than thrown, so construction itself succeeds
            // and Connect later reports the missing object.
            pAuServer = new AuServerApi.ApplicationClass();
        }
        catch (Exception E)
        {
            SetError(E.Message);
        }
    }           

    /// <summary>
    /// Finalizer: runs Disconnect and discards any exception it raises.
    /// </summary>
    ~AlchemyServer()
    {
        try
        {
            Disconnect();
            pAuServer = null;
        }
        catch
        {}
    }
// ------------------------------------------
// Server informations
// ------------------------------------------
	private int		m_lPort;
	/// <summary>
	/// Set true only after both Connect calls succeed. It is cleared by Disconnect, by a null
	/// server object, and by IsConnected when reading CanConnect throws.
	/// </summary>
	private bool	m_Connected; 
    private bool SetError(string sError) 
    {
        try 
        {
            m_sError = sError;
            return true; 
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Same as the one-argument form, but when bAddLastError is true it appends the system text of
    /// the last Win32 error in brackets, giving "message [system text]".
    /// </summary>
    private bool SetError(string sError, bool bAddLastError)
    {
        try
        {
            m_sError = sError;
            if (bAddLastError == true)
            {
                m_sError = m_sError + " [" + GetLastErrorText() + "]";
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    public string GetError()
    {
        return m_sError;
    }

    /// <summary>
    /// Turns the calling thread's last Win32 error code into its system message. ORing the code
    /// into 0x80070000 gives an HRESULT (code 5 becomes 0x80070005), and ThrowExceptionForHR throws
    /// an exception whose Message carries the text.
    /// </summary>
    public string GetLastErrorText()
    {
        int iError = Marshal.GetLastWin32Error();
        try
        {
            Marshal.ThrowExceptionForHR(unchecked((int)0x80070000 | iError));
        }
        catch(Exception E)
        {
            string sMessage = E.Message;
			// A trailing newline and then a carriage return are trimmed, so "text\r\n" becomes
			// "text".
			if (sMessage[sMessage.Length - 1] == '\n')
			{
				sMessage = sMessage.Remove(sMessage.Length - 1, 1);
			}
			if (sMessage.Length > 0 && sMessage[sMessage.Length - 1] == '\r')
			{
				sMessage = sMessage.Remove(sMessage.Length - 1, 1);
			}
            return sMessage;
        }
        return null;
    }
// ------------------------------------------
//  server connection
// ------------------------------------------

    public bool Connect(string sServer, int lPort)
    {
        try 
        {
			// Stored before anything else so that Disconnect later reuses the port given here, not
			// the service port.
			m_lPort = lPort;
			if(pAuServer == null)
			{
	            m_Connected = false; 
				SetError("Unable to construct Alchemy application pointer (Alchemy Server version 7.4 is needed)", false);
				return false;
			}
            // The first connection to the given port only serves to read ServicePort, and the
            // session is then reopened on that port. If either call throws, m_Connected keeps its
            // old value and false is returned.
            pAuServer.Connect(sServer, lPort, 0, 0);
            int lServicePort = pAuServer.ServicePort;
            pAuServer.Connect(sServer, lServicePort, 0, 0);
            m_Connected = true;
            return true; 
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    public bool Connect(string sServer)
    {
        // Default port used when the caller gives none.
        return Connect(sServer, 3234);
    }

	public bool Disconnect()
	{
		try
		{
			if(pAuServer == null)
			{
				m_Connected = false;
				SetError("Unable to construct Alchemy application pointer (Alchemy Server version 7.4 is needed)", false);
				return false;
			}
			m_Connected = false; 
			pAuServer.Connect("0.0.0.0", m_lPort, 0, 0);
			return true; 
		}
		catch (Exception E)
		{
			m_Connected = false; 
			SetError(E.Message, false);
			// A failed disconnect still returns true, with the exception message stored and the
			// flag cleared.
			return true; 
		}
	}

    /// <summary>
    /// This never sets the flag to true. It only clears it when the object is missing or reading
    /// CanConnect throws; otherwise it returns whatever Connect or Disconnect last set.
    /// </summary>
    public bool IsConnected() 
    { 
        try 
        {
            if(pAuServer == null)
			{
	            m_Connected = false; 
				SetError("Unable to construct Alchemy application pointer (Alchemy Server version 7.4 is needed)");
			}
			else
			{
				// The value read is unused; only whether the read throws matters here.
				bool bCanConnect = pAuServer.CanConnect;
			}                    
           
        }
        catch
        {
            m_Connected = false; 
            SetError("AlchemyServer not connected!"); 
        }
        return m_Connected;
    }
//--------------------------------------------
//  Access/inquiry methods
//--------------------------------------------
    
    public bool GetProductVersion(ref string sVersion)
    {
        // Reports "Unknown" and succeeds without asking the server.
        sVersion = "Unknown";
        return true;
    }

    public bool GetDatabasePaths(ref string[] aPaths) 
    {
        // The titles array is replaced by the overload that is called, and then dropped.
        string[] aTitles = new string[0];
        return GetDatabasePaths(ref aPaths, ref aTitles);
    }

    public bool GetDatabasePaths(ref string[] aPaths, ref string[] aTitles)
    {
        try 
        {
            // DatabaseList holds database ids, and each id is resolved to a name and a title,
            // keeping both arrays in the same order and length. A failure midway returns false
            // with both arrays already replaced and only partly filled.
            System.Array aDbList = (System.Array)pAuServer.DatabaseList;
            aPaths  = new string[aDbList.Length];
            aTitles = new string[aDbList.Length];
            int i = 0;
            foreach (int lDbId in aDbList) 
            {
                aPaths[i] = pAuServer.get_DatabaseName(lDbId);
                aTitles[i] = pAuServer.get_DatabaseTitle(lDbId);
                i++;
            }
            return true;
        }
        catch (Exception E) 
        {
            SetError(E.Message);
            return false;
        }
    }

    public bool GetLicenseCount(AuServerApi.AuAlchemyProduct type, ref int nCountLeft)
    {
        try
        {
            nCountLeft = pAuServer.get_LicenseCount(type, 0, 0);
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    public bool GetLicenseCounts(ref string sCountsLeft)
    {
        try
        {
            sCountsLeft = "";
            // Queries every value of the product enum, building one "Name = count" line per value,
            // each ending in "\n". On a failure partway, the string keeps the lines built so far.
            foreach (AuServerApi.AuAlchemyProduct eType in Enum.GetValues(typeof(AuServerApi.AuAlchemyProduct)))
            {
                int nCountLeft = pAuServer.get_LicenseCount(eType, 0, 0);
                sCountsLeft += eType.ToString() + " = " + nCountLeft.ToString() + "\n";
            }
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

// --------------------------------------------
//  Security maintenance
// --------------------------------------------
    public bool GetSecurityRoles(ref string[] aRoles)
    {
        try
        {
            System.Array aSecArray = (System.Array)pAuServer.Roles;
            aRoles = new string [aSecArray.Length];
            int i = 0;
            foreach (string sRole in aSecArray)
            {
                aRoles[i] = sRole;
                i++;
            }
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    public bool GetSecurityRoleUsers(string sRole, ref string[] aUsers)
    {
        try
        {
            System.Array aUserArray = (System.Array)pAuServer.get_RoleUsers(sRole);
            aUsers = new string [aUserArray.Length];
            int i = 0;
            foreach (string sUser in aUserArray)
            {
                aUsers[i] = sUser;
                i++;
            }
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    public bool AddSecurityRoleUsers(string sRole, string[] aUsers)
    {
        try
        {
            // The role's current members are read once, and each requested user is added only if
            // no member matches it ignoring case. Duplicates within aUsers, such as "Bob" and
            // "bob" for a new user, both reach AddRoleUser because the snapshot is not refreshed.
            System.Array aUserArray = (System.Array)pAuServer.get_RoleUsers(sRole);
            foreach (string sAdd in aUsers)
            {
                bool bSkip = false;
                foreach (string sUser in aUserArray)
                {
                    if (sUser.ToLower() == sAdd.ToLower())
                    {
                        bSkip = true;
                        break;
                    }
                }
                if (bSkip == false)
                {
                    pAuServer.AddRoleUser(sRole, sAdd);
                }
            }
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    public bool DelSecurityRoleUsers(string sRole, string[] aUsers)
    {
        try
        {
            // Only users found in the current membership, matched ignoring case, are deleted, and
            // the caller's spelling of the name is what goes to DeleteRoleUser.
            System.Array aUserArray = (System.Array)pAuServer.get_RoleUsers(sRole);
            foreach (string sDel in aUsers)
            {
                bool bDelete = false;
                foreach (string sUser in aUserArray)
                {
                    if (sUser.ToLower() == sDel.ToLower())
                    {
                        bDelete = true;
                        break;
                    }
                }
                if (bDelete == true)
                {
                    pAuServer.DeleteRoleUser(sRole, sDel);
                }
            }
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    /// <summary>
    /// Makes the role's membership equal the given list, comparing names ignoring case, in two
    /// passes over one snapshot: it adds the missing users, then deletes members absent from the
    /// list. Example: members {A, B} with list {b, C} adds C, deletes A and keeps B.
    /// </summary>
    public bool SetSecurityRoleUsers(string sRole, string[] aUsers)
    {
        try
        {
            System.Array aUserArray = (System.Array)pAuServer.get_RoleUsers(sRole);
            foreach (string sAdd in aUsers)
            {
                bool bSkip = false;
                foreach (string sUser in aUserArray)
                {
                    if (sUser.ToLower() == sAdd.ToLower())
                    {
                        bSkip = true;
                        break;
                    }
                }
                if (bSkip == false)
                {
                    pAuServer.AddRoleUser(sRole, sAdd);
                }
            }       
            // Users just added are not in the snapshot, so this pass cannot delete them.
            foreach (string sUser in aUserArray)
            {
                bool bSkip = false;
                foreach (string sAdd in aUsers)
                {
                    if (sAdd.ToLower() == sUser.ToLower())
                    {
                        bSkip = true;
                        break;
                    }
                }
                if (bSkip == false)
                {
                    pAuServer.DeleteRoleUser(sRole, sUser);
                }
            }
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    public bool GetSecurityRoleDBs(string sRole, ref string[] aDBs)
    {
        try
        {
            // The role's ACL entries are database ids, translated to names in the same order.
            System.Array aDbArray = (System.Array)pAuServer.get_RoleDbAcls(sRole);
            aDBs = new string[aDbArray.Length];
            int i = 0;
            foreach (int lDbId in aDbArray)
            {
                aDBs[i] = pAuServer.get_DatabaseName(lDbId);
                i++;
            }
            return true;
        }
        catch (Exception E)
        {
            SetError(E.Message);
            return false;
        }
    }

    /// <summary>
    /// Gives callers the raw API object for operations not wrapped here; it is null if construction
    /// failed.
    /// </summary>
    public AuServerApi.ApplicationClass GetAlchemyServerAppPtr()
    {
        return pAuServer;
    }

}
}

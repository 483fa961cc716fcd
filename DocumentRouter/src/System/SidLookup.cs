/*
 * Converts between Windows account names and SID strings through advapi32 calls, and grants the
 * Everyone group Modify rights on a folder. GetSid and GetName each make a sizing call, then the
 * real lookup into buffers of the reported size. Both free the native SID memory on every path
 * after obtaining it and wrap any Win32 failure in a plain Exception carrying the system message.
 * SetFolderModifyForEveryone uses GetName to get this machine's name for the Everyone SID before
 * building its access rule.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.AccessControl;
using System.Security.Principal;


namespace System
{
public class SidLookup {

    [DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
    private static extern bool LookupAccountSid(
        [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
        IntPtr sid,
        [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder name,
        ref int cbName,
        StringBuilder referencedDomainName,
        ref int cbReferencedDomainName,
        out int use
        );

    [DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
    public static extern bool LookupAccountName(
        [In,MarshalAs(UnmanagedType.LPTStr)] string systemName, 
        [In,MarshalAs(UnmanagedType.LPTStr)] string accountName, 
        IntPtr sid,
        ref int cbSid, 
        StringBuilder referencedDomainName, 
        ref int cbReferencedDomainName, 
        out int use
        );

        [DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        internal static extern bool ConvertSidToStringSid(
            IntPtr sid,
            [In,Out,MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid
            );

        [DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        internal static extern bool ConvertStringSidToSid(
            [In,MarshalAs(UnmanagedType.LPTStr)] string pStringSid, 
            ref IntPtr sid
            );

    /// <summary>
    /// Returns the SID string for an account name on the local system, throwing on any lookup or
    /// conversion failure.
    /// </summary>
    public static string GetSid(string name) {

        // lookup the SID for the account
        int cbSid = 0;
        int cbDomainName = 0, peUse;
        StringBuilder DomainName = new StringBuilder();           
        IntPtr psid = IntPtr.Zero;
        int Error=0;
        string StringSid="";

        // first call is just for the buffer size...
        LookupAccountName(null, name, psid, ref cbSid, DomainName, ref cbDomainName, out peUse);

        Error=Marshal.GetLastWin32Error();
        // With zero sizes, the first call is expected to fail with error 122 and report the sizes
        // it needs. Any other error means the name cannot be resolved and is thrown.
        if (Error!=122)
        {
            throw new Exception(new Win32Exception(Error).Message);
        }

        DomainName = new StringBuilder(cbDomainName);
        // Native memory sized by the first call, freed before every return and throw below.
        psid = Marshal.AllocHGlobal(cbSid);

        // second call does the actual lookup
        bool Success=LookupAccountName(null, name, psid, ref cbSid, DomainName, ref cbDomainName, out peUse);
        if (!Success)
        {
            Error=Marshal.GetLastWin32Error();
            Marshal.FreeHGlobal(psid);
            throw new Exception(new Win32Exception(Error).Message);
        }
            
        // convert the returned sid to a more tractable form
        Success=ConvertSidToStringSid(psid,ref StringSid);
        if (!Success)
        {
            Error=Marshal.GetLastWin32Error();
            Marshal.FreeHGlobal(psid);
            throw new Exception(new Win32Exception(Error).Message);

        }
        Marshal.FreeHGlobal(psid);
        return StringSid;
    }


    public static string GetName(string sid) 
{
    IntPtr psid = IntPtr.Zero;
    int cchName = 0, cchReferencedDomainName = 0, peUse;
    StringBuilder DomainName=new StringBuilder(); 
    int Error=0;
    StringBuilder pszName=new StringBuilder();


    //convert string Sid to Sid struct
    bool Success=ConvertStringSidToSid(sid,ref psid);
    if (!Success)
    {
        Error=Marshal.GetLastWin32Error();
        Marshal.FreeHGlobal(psid);
        throw new Exception(new Win32Exception(Error).Message);

    }

    // first call is just for the buffer size...
    bool result = LookupAccountSid(null,psid,pszName,ref cchName,DomainName,ref cchReferencedDomainName,out peUse);

    DomainName=new StringBuilder(cchReferencedDomainName);
    pszName=new StringBuilder(cchName);

    // second call does the actual lookup
    result=LookupAccountSid(null, psid, pszName,ref cchName, DomainName, ref cchReferencedDomainName,out peUse);

    if (result==false) 
    {
        Error=Marshal.GetLastWin32Error();
        Marshal.FreeHGlobal(psid);
        throw new Exception(new Win32Exception(Error).Message);
    }

    Marshal.FreeHGlobal(psid);
    // Returned as DOMAIN\name. For a built-in group such as Everyone the domain part is empty, and
    // the name alone is returned.
    if (DomainName.Length == 0)
        return pszName.ToString();
    return DomainName.ToString()+"\\"+pszName.ToString();
}



public static bool SetFolderModifyForEveryone(string sPath)
{

    try{

        // The well-known Everyone SID is resolved to this machine's account name because the rule
        // below is built from a name.
        string name= GetName("S-1-1-0");

	    DirectorySecurity directorySecurity = Directory.GetAccessControl(sPath);
	

	    // Allow Modify, applied to the folder itself and inherited by its subfolders and files.
	    // The rule is added to the existing ACL rather than replacing it.
	    directorySecurity.AddAccessRule(new FileSystemAccessRule(
			                                    name, 
                                                FileSystemRights.Modify,
			                                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, 
			                                    PropagationFlags.None, 
			                                    AccessControlType.Allow)
	                                    );
	    Directory.SetAccessControl(sPath, directorySecurity);
        return true;
    }

    catch(Exception ex){
        // Any failure, including a failed name lookup, is reported only as false; the message is
        // kept in a local and discarded.
        string msg=ex.Message;
        return false;
    }

}
} // class
} // namespace

/*
 * Locates a license XML file, decrypts the text of its License element with TripleDES, and checks
 * that license against the current date, a server name and a requested ApplicationID. LoadFile
 * looks for the file in a fixed order of places and records which one matched, and the LicenseXML
 * getter calls it on demand through XMLPath. DecriptLicense drops the cached document, reloads it,
 * decrypts it and splits it into date, server, application list and client, which it keeps in
 * static fields. HasExpired runs DecriptLicense and then tests those fields in turn. All state is
 * static and shared by every caller, and most failures are reported through GetError instead of
 * exceptions.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;


namespace BelsaFen
{
    #region  type definitions
    /// <summary>
    /// IsApplicationSelected compares these numeric values as decimal strings against the licensed
    /// application list, so renumbering a member changes which license entry enables it; for
    /// example, TalmenexLogServer matches the entry "11".
    /// </summary>
    public enum ApplicationID 
    {
        TalmenexTaskServer = 0,
        TalmenexDataBaseViewer = 1,
        TalmenexDocumentRouter = 2,
        TalmenexDocumentProcessor = 3,
        TalmenexRemoteControl = 4,
        TalmenexInvoiceManagment = 5,
        TalmenexFolderWizard = 6,
        TalmenexImportServer = 7,
        TalmenexBarcodePrinter = 8,
        TalmenexWorkflowServer = 9,
        TalmenexDocumentWorkflow = 10,
        TalmenexLogServer = 11,
        
        /// <summary>
        /// One past the last real application; GetAppName maps it to its own literal name.
        /// </summary>
        LAST_ITEM = 12,
    }; // ID of the applications that can be licensed, in the current order, this order must be conserved
    #endregion //type definitions
    public class TalmenexLicense
    {
        /// <summary>
        /// LoadFile sets this to the path it found, or to an empty string when nothing was found.
        /// LicenseXML passes it back to LoadFile, so after a failed search the next load searches
        /// again.
        /// </summary>
        protected static string _XmlPath;
        private static HashAlgorithm mHASH;
        private static SymmetricAlgorithm mCSP;

        public static string XMLPath
        {
            get { return _XmlPath; }
            set { _XmlPath = value; }
        }
        
        /// <summary>
        /// Loads the file on first use. If loading fails the getter returns null, and callers then
        /// hit a null reference, which DecriptLicense catches in its own try.
        /// </summary>
        protected static XmlDocument LicenseXML
        {
            get
            {
                if (_LicenseXML == null)
                {
                    LoadFile(TalmenexLicense.XMLPath);
                }
                return TalmenexLicense._LicenseXML;
            }
        
        }

        protected TalmenexLicense()        { }

        /// <summary>
        /// Sets the path that every caller shares, because the path is static.
        /// </summary>
        protected TalmenexLicense(string sFilename)
        {
            TalmenexLicense.XMLPath = sFilename;
        }

        /// <summary>
        /// Holds the last failure message. It is never cleared on success, so GetError can return a
        /// message from an earlier failure.
        /// </summary>
        private static string m_sError = "";
        public static string GetError()         {   return m_sError;        }

        /// <summary>
        /// Records the source of the file: 0 for an explicit path, 1 for the assembly folder, 2 for
        /// the registry, 3 for Program Files. If a search finds nothing, the earlier value stays.
        /// </summary>
        private static int nLicenseLocation = 0;
        public static bool LoadFile(string sFilename)
        {
            //try to use the folder used for Document Router- look also in the registry
            try
            {
                // An empty name starts the search; the sources are tried in order until one names
                // an existing file.
                if (string.IsNullOrEmpty(sFilename))
                {
                    //try to look in the program path ( the same folder as the license manager )
                    try
                    {
                        // CodeBase is a file URI. GetDirectoryName leaves a file:\ prefix on the
                        // folder, and the Replace below strips it.
                        string sPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                        sFilename = Path.Combine(Path.GetDirectoryName(sPath), "License.xml");
                        //remove the file://
                        sFilename = sFilename.Replace(@"file:\", "");
                        // A missing file resets the name to empty, so the next source gets tried.
                        if (!File.Exists(sFilename))
                            sFilename = "";
                        else
                            nLicenseLocation = 1;
                    }
                    catch
                    {
                    }

                }
                else
                    nLicenseLocation = 0;
            
                
                if (String.IsNullOrEmpty(sFilename))
                {
                    try
                    {
                        // OpenSubKey returns null when the key is absent. The exception that
                        // follows, or the one from a missing value, is swallowed, and the name
                        // stays empty.
                        RegistryKey oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Talmenex");
                        sFilename = oKey.GetValue("LicenseFile").ToString();
                        if (!File.Exists(sFilename))
                            sFilename = "";
                        else
                            nLicenseLocation = 2;
                    }
                    catch
                    {
                    }

                }

                //try to look in the default path if necessary
                if (String.IsNullOrEmpty(sFilename))
                {
                    try
                    {
                        sFilename = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Talmenex\Talmenex Licenses\License.xml");
                        if (!File.Exists(sFilename))
                            sFilename = "";
                        else
                            nLicenseLocation = 3;
                    }
                    catch
                    {
                    }

                }

                // Stored even when empty, so XMLPath shows that the search failed.
                XMLPath = sFilename;

                if (String.IsNullOrEmpty(sFilename))
                {
                    m_sError = "License location not found!";
                    return false;
                }

                // A missing or malformed file throws here; the catch below clears the document.
                _LicenseXML = new XmlDocument();
                _LicenseXML.Load( XMLPath) ; 
                return true;                
            }
            catch(Exception e)
            {
                m_sError = "Error loading license file: " + e.Message;
                _LicenseXML = null;
                return false;
            }          
        }


        protected static string _ServerName = "";
        public static string ServerName        {            get        {     return _ServerName;              } }

        protected static string _LicensedApp = "";
        public static string LicensedApp        {            get        {     return _LicensedApp;              } }

        protected static string _LicensedClient = "";
        public static string LicensedClient        {            get        {     return _LicensedClient;              } }

        /// <summary>
        /// Year 200 lies in the past, so until a license is decrypted this date counts as expired.
        /// </summary>
        protected static DateTime _LicenseDate = new DateTime(200,1,1);
        public static DateTime LicenseDate        {            get        {     return _LicenseDate;              } }

        public static int LicensedLocationType { get { return nLicenseLocation; } }
        protected static XmlDocument _LicenseXML = null;
        
        /// <summary>
        /// Rereads and decrypts the file on every call and fills the static license fields. It
        /// returns false and sets the error on any failure.
        /// </summary>
        public static bool DecriptLicense()
        {
            try
            {
                // Clearing the cache makes the LicenseXML getter reload the file from XMLPath.
                _LicenseXML = null;
                XmlElement xmlRoot = LicenseXML.DocumentElement;
                // An absolute path, so the root element must be named License. Otherwise the node
                // is null and the resulting exception is caught below.
                XmlNode xmlLicense = xmlRoot.SelectSingleNode("/License");
                string sSeparator = ";";
                // The decrypted text holds the fields date;server[:port];applications;client.
                // DecryptString returns exception text rather than throwing, and fewer than four
                // fields makes the indexing throw, which the catch handles.
                String[] aValues = DecryptString(xmlLicense.InnerText).Split(sSeparator.ToCharArray());
                string sDate = aValues[0];
                // Any port is stripped below, so "SRV01:8080" becomes "SRV01".
                _ServerName = aValues[1];
                //remove port
                if (_ServerName.IndexOf(":") != -1)
                    _ServerName = _ServerName.Substring(0, _ServerName.IndexOf(":"));
                _LicensedApp = aValues[2];

                //this is needed when changing the license format
                if (_LicensedApp.IndexOf(",") == -1)
                {
                    int nLength = _LicensedApp.Trim().Length;
                    string sTemp = "";
                    for (int nCounter = 0; nCounter < nLength; nCounter++)
                    {
                        sTemp += _LicensedApp[nCounter].ToString();
                        sTemp += ",";
                    }
                    _LicensedApp = sTemp;
                }
                _LicensedClient = aValues[3];

                // The Dutch culture puts the day before the month when parsing.
                _LicenseDate = Convert.ToDateTime(sDate, new System.Globalization.CultureInfo("nl-NL"));

                return true;
            }
            catch(Exception oExp)
            {
                m_sError = "Error reading license file: " + oExp.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Reloads the file and returns the raw Base64 ciphertext. There is no try here, so a
        /// missing file or element throws to the caller.
        /// </summary>
        public static string LicenseEncripted
        {
            get
            {
                _LicenseXML = null;
                XmlElement xmlRoot = LicenseXML.DocumentElement;
                XmlNode xmlLicense = xmlRoot.SelectSingleNode("/License");
                return (xmlLicense.InnerText);
            }
        }

        /// <summary>
        /// Returns false only when the file loads and decrypts, the date has not passed, the server
        /// matches and the application is listed. Any other case returns true and sets the error.
        /// </summary>
        public static bool HasExpired(ApplicationID type)
        {
            // This access loads the file if needed, but DecriptLicense clears and reloads it
            // anyway.
            if (LicenseXML == null) return true;

            if ( !DecriptLicense())
                return true;

            // A date with no time part parses as midnight, so the license counts as expired from
            // the start of that day.
            if( LicenseDate < DateTime.Now)
            {
                m_sError = "License date is expired";
                return true;
            }

            // Defaults to the local machine name. A readable HomeServer registry value replaces
            // it, with any port stripped the same way as for the license server.
            string sName = System.Environment.MachineName.ToUpper();
            //try to read the home server from the registry if they are not the same return true
            try
            {
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Information Management Research, Inc.\Alchemy\8.0");
                sName = oKey.GetValue("HomeServer").ToString();
                if (sName.IndexOf(":") != -1)
                    sName = sName.Substring(0, sName.IndexOf(":"));
            }
            catch
            {
            }

            // The comparison ignores case, because both sides are upper-cased.
            if (sName.ToUpper() != ServerName.ToUpper())
            {
                
                m_sError = "This computer is not licensed";
                return true;
            }
            if (IsApplicationSelected(type, LicensedApp))
                return false;
            
            m_sError = "This application is not licensed";
            return true;
        }

        public static bool IsApplicationSelected(ApplicationID type)
        {
            return IsApplicationSelected(type, LicensedApp);
        }

        /// <summary>
        /// Each entry must equal the ID exactly, so "1" does not match "11". Empty entries, such as
        /// the one after a trailing comma, are skipped.
        /// </summary>
        private static bool IsApplicationSelected(ApplicationID type,string LicensedAppString)
        {
            String[] aValues = LicensedAppString.Split(",".ToCharArray());
            foreach( string sValue in aValues)
            {
                if (!String.IsNullOrEmpty(sValue))
                {
                    if (sValue == ((int)type).ToString())
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// This function is used to translate application Id in the application name - needed when displaying
        /// the application name
        /// </summary>
        public static String GetAppName(ApplicationID AppId)
        {
            
            // An undefined value reaches the default branch, and its ToString gives the number, so
            // (ApplicationID)20 yields "20".
            string sAppName;
      
            try
            {
                
                switch (AppId)
                {
                    case ApplicationID.TalmenexTaskServer:
                        sAppName = "Talmenex Task Server";
                        break;
                    case ApplicationID.TalmenexDataBaseViewer:
                        sAppName = "Talmenex Database Viewer";
                        break;
                    case ApplicationID.TalmenexDocumentRouter:
                        sAppName = "Talmenex DocumentRouter";
                        break;
                    case ApplicationID.TalmenexDocumentProcessor:
                        sAppName = "Talmenex Document Processor";
                        break;
                    case ApplicationID.TalmenexRemoteControl:
                        sAppName = "Talmenex Remote Control";
                        break;
                    case ApplicationID.TalmenexInvoiceManagment:
                        sAppName = "Talmenex Invoice Management";
                        break;
                    case ApplicationID.TalmenexFolderWizard:
                        sAppName = "Talmenex Folder Wizard";
                        break;
                    case ApplicationID.TalmenexImportServer:
                        sAppName = "Talmenex Import Server";
                        break;
                    case ApplicationID.TalmenexBarcodePrinter:
                        sAppName = "Talmenex Barcode Printer";
                        break;
                    case ApplicationID.TalmenexWorkflowServer:
                        sAppName = "Talmenex Document Workflow Server";
                        break;
                    case ApplicationID.TalmenexDocumentWorkflow:
                        sAppName = "Talmenex Document Workflow";
                        break;
                    case ApplicationID.TalmenexLogServer:
                        sAppName = "Talmenex Log Server";
                        break;                                                                        
                    case ApplicationID.LAST_ITEM:
                        sAppName = "LAST_ITEM";
                        break;  
                    default:
                        sAppName = AppId.ToString();
                        break;
                }
                
                return sAppName;
            }
            catch
            {
                sAppName = "Unknown";
                return sAppName;
            }
        }




        /// <summary>
        /// Creates a new TripleDES instance on each call, so the two cipher methods share no cipher
        /// state.
        /// </summary>
        private static SymmetricAlgorithm SetEnc()
        {
            SymmetricAlgorithm mCSP;
            mCSP = new TripleDESCryptoServiceProvider();
            return mCSP;
        }

        private static HashAlgorithm SetHash()
        {
            HashAlgorithm mHASH;
            mHASH = new SHA1CryptoServiceProvider();
            return mHASH;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-1 and returns the 20-byte digest as 28 Base64
        /// characters.
        /// </summary>
        public static string HashPassword(string Password)
        {
            Byte[] bPassword;
            Byte[] bHashedPassword;
            string sHashedPassword;

            mHASH = SetHash();
            bPassword = System.Text.Encoding.UTF8.GetBytes(Password);
            bHashedPassword = mHASH.ComputeHash(bPassword);
            sHashedPassword = Convert.ToBase64String(bHashedPassword);

            return sHashedPassword;
        }

        /// <summary>
        /// Uses the same key and IV as DecryptString, so DecryptString reverses its output. The
        /// plaintext is padded to 8-byte blocks and returned as Base64.
        /// </summary>
        public static string EncryptString(string Value)
        {
        
            mCSP = SetEnc();
            mCSP.Key = Convert.FromBase64String("KeyPlaceholderKeyPlaceholderKeyA");
            mCSP.IV = Convert.FromBase64String("IvPlaceholA=");
            ICryptoTransform ct = mCSP.CreateEncryptor(mCSP.Key, mCSP.IV);
            byte[] byt = Encoding.UTF8.GetBytes(Value);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            // FlushFinalBlock writes the padded last block. MemoryStream.ToArray still works after
            // the CryptoStream closes the stream.
            cs.FlushFinalBlock();
            cs.Close();

            return Convert.ToBase64String(ms.ToArray());
        }




        /// <summary>
        /// Reverses EncryptString. On failure it returns the exception text instead of throwing, so
        /// callers only notice the error when they parse the result.
        /// </summary>
        public static string DecryptString(string Value)
        {
            try
            {
                SymmetricAlgorithm mCSP;
                mCSP = SetEnc();
                mCSP.Key = Convert.FromBase64String("KeyPlaceholderKeyPlaceholderKeyA");
                mCSP.IV = Convert.FromBase64String("IvPlaceholA=");

                ICryptoTransform ct = mCSP.CreateDecryptor(mCSP.Key, mCSP.IV);
                byte[] byt = Convert.FromBase64String(Value);

                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
                cs.Write(byt, 0, byt.Length);
                cs.FlushFinalBlock();
                cs.Close();

                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            catch(CryptographicException oCrypt)
            {
                return oCrypt.ToString();
            }
            catch(Exception oExp)
            {
                return oExp.ToString();
            }
        }
    }


}

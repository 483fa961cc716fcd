/*
 * Runs start-up checks for a web page: required files, mandatory app settings, the Windows
 * identity the code runs under and a licence file. Each check returns false at its first failing
 * step and leaves a Dutch message in sError. Because sError is assigned from static methods, it is
 * one static value, so a caller should read it right after a false. ValidateAll runs the settings,
 * licence and user checks in that order and stops at the first failure. File paths are mapped
 * through the page's Server. Settings come from BLSA_SessionManager.GetAppSetting.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebControls;
using System.Security.Principal;
using System.IO;
using System.Security.Cryptography;

using AuServerApi;

using AlchemyClient = Alchemy.AlchemyClient;

namespace BusinessLogicLibrary
{
    #region class BLVA_ValidateSettingsMgr
    /// <summary>
    /// Checks files, settings, the Windows identity and the licence. Each check returns false on
    /// the first failure and leaves a message in sError.
    /// </summary>
    public class BLVA_ValidateSettingsMgr : BLAB_AbstractBusinessClass
    {
        /// <summary>
        /// Every method shown is static, so an instance is not needed to run any check.
        /// </summary>
        public BLVA_ValidateSettingsMgr()
        { 
        }

        public static bool ValidateSettings(Page page)
        {
            // The three fixed data files are checked before any setting, so a missing file is
            // reported ahead of an empty setting.
            if (!ExistFile(page, "~/Data/auSettings.xml"))
            {
                return false;
            }

            if (!ExistFile(page, "~/Data/DocumentRouter.css"))
            {
                return false;
            }

            if (!ExistFile(page, "~/Data/RemotingClient.exe.Config"))
            {
                return false;
            }

            // Alchemy
            if (!ExistMandatorySetting(page, "AlchemyWeb"))
            {
                return false;
            }

            // DocumentRouterWeb
            if (!ExistMandatorySetting(page, "DocumentRouterWeb"))
            {
                return false;
            }
            
            // MailAccount
            if (!ExistMandatorySetting(page, "MailAccount"))
            {
                return false;
            }
            // SMTPServer
            if (!ExistMandatorySetting(page, "SMTPServer"))
            {
                return false;
            }
            // MailTemplate
            if (!ExistMandatorySetting(page, "MailTemplate"))
            {
                return false;
            }
            // MailTemplateFile
            if (!ExistFile(page, BLSA_SessionManager.GetAppSetting(page, "MailTemplate")))
            {
                return false;
            }
            
            return true;
        }

        public static bool ValidateUser(Page page)
        {
            try
            {
                // Checks the identity the process or thread runs under, which is the request user
                // only when impersonation is on.
                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                string sType = wi.AuthenticationType;

                // Only an empty string fails here; a null AuthenticationType goes on to the later
                // checks.
                if (sType == "")
                {
                    sError = "Error, er is geen Authenticatie geconfigureerd";
                    return false;
                }
                if (wi.IsAnonymous == true)
                {
                    sError = "Error, de gebruiker kan niet anoniem gebruikmaken van deze applicatie";
                    return false;
                }
                if (wi.IsAuthenticated == false)
                {
                    sError = "Error, de gebruiker kan niet worden geauthenticeerd";
                    return false;
                }
                if (wi.Name == "")
                {
                    sError = "Error, de gebruiker heeft geen geldige naam";
                    return false;
                }
                return true;              
            }
            catch (Exception ex)
            {
                // Any exception, for example from GetCurrent or from reading the identity's
                // properties, becomes false, with its message kept in sError.
                sError = "Error, onbekende fout in ValidateUser(): " + ex.Message;
                return false;
            }
        }

        public static bool ValidateLicense(Page page)
        {
            string sLicenseFile = BLSA_SessionManager.GetAppSetting(page, "TalmenexLicense");
            string sLicenseFullPath = "";
            // With no licence setting, the path stays empty and the licence manager is still asked
            // to check it.
            if (!string.IsNullOrEmpty(sLicenseFile))
            {
                // The setting is mapped as an app-relative path, so a value like "~/Data/x.lic" is
                // checked at the physical path under the app root.
                sLicenseFullPath = page.Server.MapPath(sLicenseFile);
                if (!File.Exists(sLicenseFullPath))
                {
                    sError = string.Format("Error: Kan Talmenex licentiebestand '{0}' niet vinden", sLicenseFile);
                    return false;
                }
            }
            // XMLPath has to be set before HasExpired, which is asked about this application's ID.
            // With no licence setting, the path stays empty.
            BelsaFen.TalmenexLicense.XMLPath = sLicenseFullPath;
            if (BelsaFen.TalmenexLicense.HasExpired(BelsaFen.ApplicationID.TalmenexDocumentRouter))
            {
                sError = "Ongeldige licentie. Neem contact op met uw leverancier.\r\n" + BelsaFen.TalmenexLicense.GetError();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Names are compared without regard to case. An empty Authorization table denies every
        /// user.
        /// </summary>
        public static bool ValidateIsUserAuthorized(Page page)
        {
            string sUser = BLSA_SessionManager.GetUsername(page);
            if (sUser == "")
            {
                sError = "Error, de gebruiker heeft geen geldige naam";
                return false;
            }

            DataTable dtAuthorized = BLSA_SessionManager.GetTable(page, "Authorization");
            // The loop returns on the first matching row, so duplicate names in the table change
            // nothing.
            foreach (DataRow drAuthorized in dtAuthorized.Rows)
            {
                if (drAuthorized["Name"].ToString().ToLower() == sUser.ToLower())
                {
                    return true;
                }
            }

            // This message is reached only when no row matched, including when the table has no
            // rows.
            sError = string.Format("Error, gebruiker '{0}' heeft geen toegang tot deze applicatie", sUser);
            return false;
        }

        /// <summary>
        /// ValidateIsUserAuthorized is not part of this chain and has to be called on its own.
        /// </summary>
        public static bool ValidateAll(Page page)
        {
            // Only the first failing step's message is left in sError, because each later check is
            // skipped once one fails.
            if (!ValidateSettings(page))
            {
                return false;
            }

            if (!ValidateLicense(page))
            {
                return false;
            }

            if (!ValidateUser(page))
            {
                return false;
            }

            return true;
        }

        #region Private Methods

        private static bool ExistMandatorySetting(Page page, string sKey)
        {
            // Only an empty string fails; what a missing key returns depends on GetAppSetting.
            if (BLSA_SessionManager.GetAppSetting(page, sKey) == "")
            {
                // The key is named in the message. For example, an empty "SMTPServer" gives
                // "Configuratie Error, Veld 'SMTPServer' is niet ingevuld".
                sError = string.Format("Configuratie Error, Veld '{0}' is niet ingevuld", sKey);
                return false;
            }

            return true;
        }

        private static bool ExistFile(Page page, string szFile)
        {
            // A path like "~/Data/DocumentRouter.css" is mapped to its physical file. The error
            // message shows the path as it was passed in, not the mapped one.
            string sFilePath = page.Server.MapPath(szFile);
            if (!File.Exists(sFilePath))
            {
                sError = string.Format("Configuratie Error, File '{0}' is niet aanwezig", szFile);
                return false;
            }

            return true;
        }
        #endregion Private Methods
    }
    #endregion class BLVA_ValidateSettingsMgr
}

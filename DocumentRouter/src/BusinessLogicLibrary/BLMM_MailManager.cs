/*
 * Builds and sends notification e-mails from a template file. SendNotificationEmail reads the
 * sender, template path and SMTP host from application settings and passes them to SendEmail.
 * SendEmail loads the template, fills its #...# placeholders through ExpandVarCode, may swap the
 * subject for the MailHeader setting, and hands the result to send. Placeholders are filled from
 * key=value pairs or from the page's session values. Failures give a false return and put a
 * message in sError, while the URL helpers wrap a tamper-proof encoding of a string in URL
 * encoding.
 */
namespace BusinessLogicLibrary {
    using System;
    using System.Linq;
    using System.Web;
    using System.Data;
    using System.Data.OleDb;
    using System.Net.Mail;
    using System.IO;

    public class BLMM_MailManager : BLAB_AbstractBusinessClass {
        public BLMM_MailManager() {}

        public static bool SendContactPersonEmail(System.Web.UI.Page page, System.Data.DataRow row, string EmailFile, bool HTML)
        {
            return true;
        }

        public static bool SendNotificationEmail(System.Web.UI.Page page,  string to, string title, string[] aKeyValues)
        {
            return BLMM_MailManager.SendEmail(page, BLSA_SessionManager.GetAppSetting(page, "MailAccount"), to, title, BLSA_SessionManager.GetAppSetting(page, "MailTemplate"), true, BLSA_SessionManager.GetAppSetting(page, "SMTPServer"), aKeyValues);
        }

        /// <summary>
        /// Replaces each #name# token in body. A #profile_x# token takes the value paired with key
        /// x, compared case-insensitively, in aKeyValues, or empty text if there is none. Any other
        /// token takes the session value of that name. Scanning runs over the unchanged body while
        /// replacements collect in a copy, so the positions found stay valid. A closing # is
        /// consumed, so the next search starts after it.
        /// </summary>
        public static void ExpandVarCode(System.Web.UI.Page page, ref string body, string[] aKeyValues)
            {
            int iEnd = -1;

            int iStart = body.IndexOf("#", iEnd + 1);
            string s1 = body;
            
            string[] aTempK = new string[aKeyValues.Length];
            string[] aTempV = new string[aKeyValues.Length];
            int iIdx = 0;
            // Only entries with exactly one '=' are kept: "Name=Ann" gives key "name" and value
            // "Ann", while "a=b=c" is skipped. Slots left unfilled stay null and never match a
            // key.
            foreach(string sAll in aKeyValues)
            {
                string[] saTemp = sAll.Split('=');
                if (saTemp.Length == 2)
                {
                    aTempK[iIdx] = saTemp[0].ToString().ToLower();
                    aTempV[iIdx] = saTemp[1].ToString();
                    iIdx++;
                }
            }

            while (iStart >= 0)
            {
                iEnd = body.IndexOf("#", iStart + 1);
                if (iEnd >= 0)
                {
                    string sKey = body.Substring(iStart, (iEnd - iStart) + 1);
                    try 
                    {
                        string sName = sKey.Substring(1, sKey.Length - 2);
                        if (sName.ToLower().StartsWith("profile_"))
                        {

                            // For #Profile_Name# this yields "name", which is matched against the
                            // lowercased keys.
                            string sKeyV = sName.ToLower().Replace("profile_", "");
                            string sProfileValue = "";
                            int iT = 0;
                            foreach (string sTmK in aTempK)
                            {
                                if (sTmK == sKeyV)
                                {
                                    sProfileValue = aTempV[iT].ToString();
                                    break;
                                }
                                iT++;
                            }
                            // Replace changes every occurrence of the token in the copy, so a
                            // repeated token is filled the first time it is found.
                            s1 = s1.Replace(sKey, sProfileValue);
                        }
                        else
                        {
                            // A missing session entry throws here, and the empty catch leaves that
                            // token as it is while scanning goes on.
                            string sValue = page.Session[sName].ToString();
                            s1 = s1.Replace(sKey, sValue);
                        }
                    }
                    catch { }
                    iStart = body.IndexOf("#", iEnd + 1);
                }
                else
                {
                    // An unpaired # ends the scan.
                    iStart = -1;
                }
            }
     
            body = s1;
            }

        public static bool SendEmail(System.Web.UI.Page page, string from, string to, string title, string EmailFile, bool HTML, string SMTPServer, string[] aKeyValues)
        {
            string body = "";
            string fullpath = page.MapPath(EmailFile);
            try
            {
                // Lines are rejoined with CRLF, so line ends are normalized and the body always
                // ends with a line break.
                using (StreamReader Emailfile = new StreamReader(fullpath))
                {
                    string str;
                    while ((str = Emailfile.ReadLine()) != null)
                    {
                        body = body + str + "\r\n" ;
                    }
                }
           
            }
            catch (Exception e)
            {
                sError = "Error bij lezen mail template: " + e.Message;
                return false;
            }

            ExpandVarCode(page, ref body, aKeyValues);

            // A non-empty MailHeader setting overrides the title argument and is expanded with the
            // same values as the body.
            if (BLSA_SessionManager.GetAppSetting(page, "MailHeader").ToString() != "")
            {
                title = BLSA_SessionManager.GetAppSetting(page, "MailHeader").ToString();
                ExpandVarCode(page, ref title, aKeyValues);
            }
            return send(to, from, title, body, true, SMTPServer);
        }


        public static bool send(string to, string from, string subject, string body, bool html, string SMTPServer)
        {
            try
            {
                MailMessage mail = new MailMessage(from, to);
                mail.Subject = subject;
                if (html)
                {
                    mail.IsBodyHtml = true;
                    // HTML bodies are wrapped in a full page with a fixed small Verdana style, so
                    // the template supplies only the inner markup.
                    mail.Body = "<HTML><HEAD></HEAD><BODY STYLE='FONT-FAMILY: verdana;FONT-SIZE: xx-small; '>" + body + "</BODY></HTML>";
                }
                else
                {
                    mail.IsBodyHtml = false;
                    mail.Body = body;
                }
                SmtpClient smptClient = new SmtpClient();
                smptClient.Host = SMTPServer;
                using (mail)
                using (smptClient)
                    smptClient.Send(mail);
                return true;
            }
            catch (Exception e)
            {
                try
                {
                    // Reports the innermost exception's message; if unwrapping throws, the outer
                    // exception is kept.
                    e = e.GetBaseException();
                }
                catch { }
                sError = String.Format("Error bij versturen mail naar '{0}' Reden: {1}", to, e.Message);
                return false;
            }
        }

        public static string EncryptUrl(System.Web.UI.Page page, string sValue)
        {
            return page.Server.UrlEncode(TamperProofStringEncode(sValue, "<URL_TAMPERPROOF_KEY>"));
        }

        public static bool DecryptUrl(System.Web.UI.Page page, ref string sValue)
        {
            sValue = page.Server.UrlDecode(sValue);
            // URL decoding turns '+' into spaces, so putting them back restores the encoded text
            // before it is checked.
            sValue = sValue.Replace(" ", "+");
            return TamperProofStringDecode(ref sValue, "<URL_TAMPERPROOF_KEY>");
        }

    }
}

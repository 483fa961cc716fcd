/*
 * Shared static helpers for web pages: joining name parts, reading the user id from session,
 * rebinding list controls while keeping their selection, building grid columns, formatting times
 * and dates, and protecting strings. EncryptString and DecryptString use Triple DES with a key and
 * IV set in the code, so the output of one is the input of the other. DecryptString reports
 * failure through the static sError, which callers read via Error. TamperProofStringEncode and
 * TamperProofStringDecode form a second pair. Both derive a MAC key from the same key string, so a
 * value must be decoded with the key it was encoded with.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Security;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data;
using System.IO;

namespace BusinessLogicLibrary
{
    public class BLAB_AbstractBusinessClass
    {
        /// <summary>
        /// Holds the message of the last failed DecryptString; it starts empty and a later success
        /// does not clear it.
        /// </summary>
        protected static string sError = "";

        public BLAB_AbstractBusinessClass()
        {
        }

        public static string Error
        {
            get { return sError; }
        }

        /// <summary>
        /// Each part sits in its own try, so a null part is skipped instead of throwing, and an
        /// empty middle or last name adds nothing. Example: ("X", "", "Z") gives "X Z", and ("X",
        /// null, "Z") gives the same.
        /// </summary>
        public static string ReturnFullName(string firstName, string middleName, string lastName)
        {
            string uname = "";
            try
            {
                uname = firstName;

            }
            catch { }
            try
            {
                if (middleName.Length > 0)
                    uname += " " + middleName;
            }
            catch { }
            try
            {
                if (lastName.Length > 0)
                    uname += " " + lastName;
            }
            catch { }
            return uname;
        }

        /// <summary>
        /// Returns "" when the session holds no US_USER_ID, because ToString on the missing entry
        /// throws and the catch keeps the empty default.
        /// </summary>
        public static string GetUserId(Page page)
        {
            string sUserId = "";
            try
            {
                sUserId = page.Session["US_USER_ID"].ToString();
            }
            catch { }
            return sUserId;
        }

        /// <summary>
        /// The index is read before DataBind and put back after it. When the new data has fewer
        /// rows than that index, the assignment throws and the catch keeps whatever selection
        /// DataBind produced.
        /// </summary>
        public static void BindListControl(ListControl ctrl, DataTable dt, string textField, string textValue)
        {
            int i = ctrl.SelectedIndex;
            ctrl.DataSource = dt;
            ctrl.DataTextField = textField;
            ctrl.DataValueField = textValue;
            ctrl.DataBind();
            try
            {
                ctrl.SelectedIndex = i;
            }
            catch { }
        }
        public static BoundColumn CreateBoundColumn(string Field, string Text, int Width)
        {
            BoundColumn bc = new BoundColumn();
            bc.HeaderText = Text;
            bc.DataField = Field;
            bc.HeaderStyle.Width = Width;
            return bc;
        }
        /// <summary>
        /// Day and month are padded to two digits. The year comes out in full, since the "00"
        /// format only sets a minimum width. Day 5 and month 3 give "05/03/" followed by the full
        /// year.
        /// </summary>
        public static string GetDateString(DateTime dt)
        {
            return dt.Day.ToString("00") + "/" + dt.Month.ToString("00") + "/" + dt.Year.ToString("00");
        }

        /// <summary>
        /// Hours are 24-hour and seconds are dropped: 9 h 7 min gives "09:07".
        /// </summary>
        public static string GetTimeString(DateTime dt)
        {
            string hrs = dt.Hour.ToString("00");
            string min = dt.Minute.ToString("00");
            return hrs + ":" + min;
        }

        #region HASH & ENCRYPTION
        /// <summary>
        /// Each call returns a new algorithm instance, so the methods below never share one.
        /// </summary>
        static SymmetricAlgorithm SetEnc()
        {
            return new TripleDESCryptoServiceProvider();
        }

        static HashAlgorithm SetHash()
        {
            return new SHA1CryptoServiceProvider();
        }

        /// <summary>
        /// Returns the base64 of the unkeyed SHA-1 of the UTF-8 bytes. The 20-byte digest always
        /// gives a 28-character string, and equal passwords give equal strings, so a stored value
        /// is checked by hashing the typed password again.
        /// </summary>
        public static string HashPassword(string Password)
        {
            // A hash object of this call's own: the object is not safe to share between requests.
            HashAlgorithm hash = SetHash();

            byte[] Passwort = System.Text.Encoding.UTF8.GetBytes(Password);
            byte[] PasswortHash = hash.ComputeHash(Passwort);
            return Convert.ToBase64String(PasswortHash);

        }

        public static string EncryptString(string Value)
        {
            byte[] EncValue;

            SymmetricAlgorithm Enc = SetEnc();
            // The key and IV are fixed, so the same input always encrypts to the same output;
            // DecryptString sets the identical pair.
            Enc.Key = Convert.FromBase64String("BASE64_3DES_KEY_PLACEHOLDER");
            Enc.IV = Convert.FromBase64String("BASE64_3DES_IV_PLACEHOLDER");
            ICryptoTransform Encryptor = Enc.CreateEncryptor(Enc.Key, Enc.IV);
             

            EncValue = System.Text.Encoding.UTF8.GetBytes(Value);

            MemoryStream EncStream = new MemoryStream();
            // Writing through the CryptoStream encrypts into EncStream. FlushFinalBlock pads the
            // last 8-byte block, so 5 input bytes become 8 cipher bytes and 12 base64 characters.
            CryptoStream CryptStream = new CryptoStream(EncStream, Encryptor, CryptoStreamMode.Write);
            CryptStream.Write(EncValue, 0, EncValue.Length);
            CryptStream.FlushFinalBlock();
            CryptStream.Close();


            
            return Convert.ToBase64String(EncStream.ToArray());

        }

        /// <summary>
        /// On success, Value is replaced by the plain text and true is returned. On bad base64,
        /// wrong padding or any other exception, Value stays as passed in, sError records it with
        /// the message, and false is returned.
        /// </summary>
        public static bool DecryptString(ref string Value)
        {
            try
            {
                byte[] DecValue;

                SymmetricAlgorithm Enc = SetEnc();
                Enc.Key = Convert.FromBase64String("BASE64_3DES_KEY_PLACEHOLDER");
                Enc.IV = Convert.FromBase64String("BASE64_3DES_IV_PLACEHOLDER");
                ICryptoTransform Decryptor = Enc.CreateDecryptor(Enc.Key, Enc.IV);
                 

                DecValue = Convert.FromBase64String(Value);

                MemoryStream DecStream = new MemoryStream();
                CryptoStream CryptStream = new CryptoStream(DecStream, Decryptor, CryptoStreamMode.Write);
                CryptStream.Write(DecValue, 0, DecValue.Length);
                CryptStream.FlushFinalBlock();
                CryptStream.Close();

                Value = System.Text.Encoding.UTF8.GetString(DecStream.ToArray());
                return true;
            }
            catch(FormatException fe)
            {
                sError = String.Format("Error decrypt string '{0}', '{1}'", Value, fe.Message);
                return false;
            }
            catch (System.Security.Cryptography.CryptographicException ce)
            {
                sError = String.Format("Error decrypt string '{0}', '{1}'", Value, ce.Message);
                return false;
            }
            catch (Exception e)
            {
                sError = String.Format("Error decrypt string '{0}', '{1}'", Value, e.Message);
                return false;
            }

        }

        #endregion


        /// <summary>
        /// The key string is hashed with MD5 to 16 bytes, which is a valid two-key Triple DES key
        /// for the MAC. The output is the base64 of the UTF-8 value, a '-', then the base64 of the
        /// 8-byte MAC (12 characters). Since '-' is outside the base64 alphabet, splitting on it
        /// separates the two parts.
        /// </summary>
        public static string TamperProofStringEncode(string value, string key)
        {
            MACTripleDES mac = new MACTripleDES();
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            mac.Key = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));

            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value)) + Convert.ToChar("-") + Convert.ToBase64String(mac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value)));
        }

        /// <summary>
        /// Never returns false. A missing '-', bad base64, or a MAC that differs from the
        /// recomputed one each end in an ArgumentException that wraps the cause. Value is
        /// overwritten with the decoded text only after the check passes.
        /// </summary>
        public static bool TamperProofStringDecode(ref string value, string key)
        {
            string data = "";
            string hash = "";
            string newHash = "";

            MACTripleDES mac = new MACTripleDES();
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            mac.Key = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));

            try
            {
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(value.Split(Convert.ToChar("-"))[0]));
                // The MACs are compared as base64, byte for byte.
                hash = Convert.ToBase64String(Convert.FromBase64String(value.Split(Convert.ToChar("-"))[1]));
                // The MAC is recomputed over the decoded text, not the base64 part, using the key
                // derived exactly as in TamperProofStringEncode.
                newHash = Convert.ToBase64String(mac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data)));

                if (hash != newHash)
                    throw new ArgumentException("Hash value does not match");
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Invalid TamperProofString [" + ex.Message + "]");
            }

            value = data;

            return true;
        }

        /// <summary>
        /// HtmlEncode escapes markup, and then &amp;amp; and &amp;quot; (in three casings) are
        /// turned back. Ampersands and double quotes therefore come out raw while angle brackets
        /// stay encoded: "a &amp; &lt;b&gt;" gives "a &amp; &amp;lt;b&amp;gt;".
        /// </summary>
        public static string FilterBadContent(Page page, string val)
        {
            val = page.Server.HtmlEncode(val);
                 
            val = val.Replace("&amp;", "&");

            val = val.Replace("&Amp;", "&");
            
            val = val.Replace("&AMP;", "&");

            val = val.Replace("&quot;", "\"");
            val = val.Replace("&Quot;", "\"");
            val = val.Replace("&QUOT;", "\"");

            return val;
        }
    }


}

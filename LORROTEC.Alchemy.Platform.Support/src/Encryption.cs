using System;
using System.Resources;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace LORROTEC.Alchemy.Platform.Support
{
    /// <summary>    
    ///  This class defines a gateway to the client-side cryptographic library.
    ///  </summary>
    public class Encryption
    {
        // A key is a secret code (typically 64 bits or more) that, if properly used with a cryptographic
        // algorithm, creates unique encryption.  An algorithm initialization value (AIV) is another random number
        // used with encryption solutions that use feedback modes.  Symmetric algorithms, such as RC2, combine
        // a key, and sometimes an AIV, along with clear text to produce cypher text.
        //
        // A secret key is like a difficult-to-guess password.
        //
        // For both machines involved in this communication, both must know the same key initialization data.
        // After calculation, this is equivalent to the key and AIV values used for both encryption and decryption.

        // The name of the key file with initialization data.
        private const string DEFAULT_KEYINITIALIZER_FILENAME = "AuWSes.blb";

        // The number of bytes of the key file scanned for the effective key.
        private const int SCHEME_EFFECTIVELENGTH = 16;

        // The amount to skip for every byte taken from the encryption initialization file.
        private const int SCHEME_EFFECTIVESKIP = 2;

        /// <summary>
        ///  Name of the encryption algorithm.
        ///  </summary>
        private const string ALGORITHM_NAME = "RC2";
       
        /// <summary>
        ///  Name of the hashing algroithm.
        ///  </summary>
        private const string ALGORITHM_HASHNAME = "MD5";

        ///<summary>
        /// Size of the effective encryption key in bits.
        ///</summary>
        private const int EFFECTIVE_KEY_SIZE = 40;

        /// <summary>
        ///  The default array of bytes to use as the AIV.
        ///  </summary>
        private byte[] EFFECTIVE_IV = new byte[8];

        ///<summary>
        /// The array of bytes to use as a default salt.
        ///</summary>
        private byte[] EFFECTIVE_SALT = new byte[0]; // Empty array

        // For conversion
        private ASCIIEncoding Encoder = new ASCIIEncoding();

        // Helper Object to wrap the underlying cryptographic system
        private RC2CryptoServiceProvider _rc2 = new RC2CryptoServiceProvider();

        /// <summary>
        ///  This constructor uses the default path and encryption initialization file.
        ///  </summary>
        public Encryption()
        {
            // I define this file as the main file for the client.  The server will need this file as well.
            LoadKeyInformation(Environment.SystemDirectory + "/" + DEFAULT_KEYINITIALIZER_FILENAME);
        }

        /// <summary>
        ///  This constructor uses the specified path and encryption initialization
        ///  file for the client.
        ///</summary>
        /// <param name="KeyFileName">
        ///  This value can be any path mapped for every machine using this solution.
        ///  </param>
        public Encryption(string KeyFileName)
        {
            // The key is loaded in the constructor, so a bad file fails construction, not the
            // first encrypt or decrypt call.
            LoadKeyInformation(KeyFileName);
        }

        /// <summary>
        ///  This method initializes the keys from the encryption initialization
        ///  file.
        ///  </summary>
        private void LoadKeyInformation(string KeyFileName)
        {
            try
            {
                int dataLen = 0;
                byte[] data;
                byte[] effectiveData;
                string effectiveKey;

                // FileShare.Read lets other processes read the key file while it is open.
                using (FileStream Keystream = File.Open(KeyFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                using (BinaryReader reader = new BinaryReader(Keystream))
                {
                    // Garbage 1 byte.
                    dataLen = (int)reader.BaseStream.Length - 1;
                    // The first byte is read and thrown away before ReadBytes. An empty file
                    // throws here, so the negative dataLen is never used.
                    reader.ReadByte();
                    data = reader.ReadBytes(dataLen);
                }

                // After we have the data, convert it to a smaller key.  Hash functions work better
                // on longer keys than smaller ones.
                effectiveData = new byte[SCHEME_EFFECTIVELENGTH / SCHEME_EFFECTIVESKIP];

                // Select the most important data.
                int j = 0;
                int i = 0;
                // Takes data[0], [2], … [14] into eight bytes. Those are file bytes 1, 3, … 15
                // because the first byte was skipped. A file shorter than 17 bytes fails here and
                // is wrapped as a CryptographicException.
                while (j <= SCHEME_EFFECTIVELENGTH-1 /*16-1*/)
                {
                    effectiveData[i] = data[j];
                    j = j + SCHEME_EFFECTIVESKIP;
                    i = i + 1;
                }

                // Convert the effective key to a string.
                effectiveKey = Encoder.GetString(effectiveData);

                // Create a key to encrypt both the key and the message, both
                // derived from the key initialization file: as CryptDeriveKey derives it for RC2, MD5,
                // 40 bits and no salt (which Mono cannot call), the leading bytes of the MD5 hash of the key text.
                byte[] key = new byte[EFFECTIVE_KEY_SIZE / 8];
                // ASCII decoding turns every byte above 0x7F into '?', so key files differing only
                // in such bytes give the same key. Only the first 5 of the 16 MD5 bytes are kept
                // (40 / 8).
                Array.Copy(HashAlgorithm.Create(ALGORITHM_HASHNAME).ComputeHash(Encoding.UTF8.GetBytes(effectiveKey)), key, key.Length);
                _rc2.Key = key;
                // The IV length must equal RC2's 8-byte block size, and both sides must use the
                // same value.
                _rc2.IV = EFFECTIVE_IV;
            }
            catch (Exception ex)
            {
                // Any load failure, such as a missing file, short data or a hashing error, leaves
                // the object unusable and surfaces as a CryptographicException.
                throw new System.Security.Cryptography.CryptographicException(BuildErrorMsg(ex), ex);
            }
        }

        /// <summary>
        ///  This method decrypts a base64-encoded string to it's original character encoding.
        ///  </summary>
        /// <param name="stringToDecrypt">
        ///  This value is a base64 encoded string.
        ///  </param>
        /// <returns>
        ///  The return value is the input string unencrypted into the original character set.
        ///  </returns>
        public string DecryptFromBase64String(string stringToDecrypt)
        {
            // A null argument throws here, outside the try, so it is not wrapped as a
            // CryptographicException.
            byte[] InputBytes = new byte[stringToDecrypt.Length];

            try
            {
                InputBytes = Convert.FromBase64String(stringToDecrypt);
                MemoryStream MSDecrypt = new MemoryStream();
                CryptoStream CSDecrypt = new CryptoStream(MSDecrypt, _rc2.CreateDecryptor(), CryptoStreamMode.Write);
                CSDecrypt.Write(InputBytes, 0, InputBytes.Length);
                // Wrong key, IV or corrupted input usually fails on the final padding check here.
                // The failure is rethrown below as a CryptographicException.
                CSDecrypt.FlushFinalBlock();
                // Must stay UTF-8 to match EncryptToBase64String.
                return Encoding.UTF8.GetString(MSDecrypt.ToArray());
            }
            catch (Exception ex)
            {
                throw new System.Security.Cryptography.CryptographicException(BuildErrorMsg(ex), ex);
            }
        }

        /// <summary>
        ///  This method encrypts a set of characters to a base64-encoded string.
        ///  </summary>
        /// <param name="stringToEncrypt">
        ///  This value is a set of unencryted characters in a string.
        ///  </param>
        /// <returns>
        ///  The return value is the encrypted string.
        ///  </returns>
        public string EncryptToBase64String(string stringToEncrypt)
        {
            try
            {
                byte[] ConvertedData = Encoding.UTF8.GetBytes(stringToEncrypt);
                MemoryStream MSEncrypt = new MemoryStream();
                CryptoStream CSEncrypt = new CryptoStream(MSEncrypt, _rc2.CreateEncryptor(), CryptoStreamMode.Write);
                CSEncrypt.Write(ConvertedData, 0, ConvertedData.Length);
                CSEncrypt.FlushFinalBlock();
                // With the provider's default PKCS7 padding, n input bytes become (n / 8 + 1) * 8
                // output bytes. For example, 10 bytes give 16, which is 24 base64 characters, and
                // an empty string still gives one 8-byte block.
                return Convert.ToBase64String(MSEncrypt.ToArray());
            }
            catch (Exception ex)
            {
                throw new System.Security.Cryptography.CryptographicException(BuildErrorMsg(ex), ex);
            }
        }

        /// <summary>
        ///  This method builds the error message adding a headder to the original exception message.
        ///  </summary>
        /// <param name="ex">
        ///  This exception message is the original exception.
        ///  </param>
        /// <returns>
        ///  The return value is the error string.
        ///  </returns>
        private string BuildErrorMsg(Exception ex)
        {
            string errorMsg;
            ResourceManager rm = new ResourceManager("LORROTEC.Alchemy.Platform.Support.Strings", typeof(Encryption).Assembly);
            errorMsg = rm.GetString("CRYPTOGRAPHIC_ADMIN_Exception");
            // Plain Replace rather than string.Format, so other braces in the resource text need
            // no escaping. An exception raised here replaces the one being wrapped.
            errorMsg = errorMsg.Replace("{0}", ex.Message);
            return errorMsg;
        }
    }
}

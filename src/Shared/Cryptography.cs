/*
 * Encrypt_String turns text into UTF-8, passes it through Transform and Base64-encodes the result,
 * and Decrypt_String reverses those steps. Encrypt_QueryString re-maps Encrypt_String's output for
 * use in URLs. Transform derives the same key on every call from the fixed pass phrase and salt,
 * so stored values stay readable only while both stay unchanged. The public methods report failure
 * as -1 with the exception message instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Shared
{
    /// <summary>
    /// Symmetric encryption of stored secrets (passwords, settings) and of request ids put in links: AES-256-CBC, key from
    /// the module's pass phrase (PBKDF2), random IV put before the cipher text, Base64 (URL-safe for query strings).
    /// </summary>
    public static class Cryptography
    {
        private static readonly byte[] abSalt = Encoding.ASCII.GetBytes("Transmittal.Shared");
        private const string sPassPhrase = "W-Transmittal-Store-Key";

        public static int Encrypt_String(string sPlain, ref string rsCipher, ref string rsErr)
        {
            try
            {
                rsCipher = Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(sPlain ?? string.Empty), true));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        public static int Decrypt_String(string sCipher, ref string rsPlain, ref string rsErr)
        {
            try
            {
                // Nothing stored (no SMTP password, SYS_CONFIG.EMAIL_PASSWORD '') is no secret.
                if (string.IsNullOrEmpty(sCipher)) { rsPlain = string.Empty; return 1; }
                rsPlain = Encoding.UTF8.GetString(Transform(Convert.FromBase64String(sCipher ?? string.Empty), false));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Encrypt_String in the URL-safe Base64 alphabet without padding.</summary>
        public static int Encrypt_QueryString(string sPlain, ref string rsCipher, ref string rsErr)
        {
            if (Encrypt_String(sPlain, ref rsCipher, ref rsErr) != 1) return -1;
            // Worked case: three bytes of text pad to one 16-byte block, and with the 16-byte IV
            // that makes 32 bytes, which is 44 Base64 characters ending in one '=' and 43 after
            // this trim. Decrypt_String reads only the standard alphabet with padding.
            rsCipher = rsCipher.TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return 1;
        }

        private static byte[] Transform(byte[] abData, bool bEncrypt)
        {
            using (Aes oAes = Aes.Create())
            using (Rfc2898DeriveBytes oKey = new Rfc2898DeriveBytes(sPassPhrase, abSalt, 1000))
            {
                oAes.Key = oKey.GetBytes(32);
                // A fresh random IV on each call means the same text encrypts differently each
                // time, so cipher texts cannot be compared to test whether two values are equal.
                if (bEncrypt) oAes.GenerateIV();
                else
                {
                    byte[] abIv = new byte[16];
                    // Input shorter than 16 bytes makes Array.Copy throw, and Decrypt_String turns
                    // that into -1.
                    Array.Copy(abData, abIv, 16);
                    oAes.IV = abIv;
                    byte[] abRest = new byte[abData.Length - 16];
                    Array.Copy(abData, 16, abRest, 0, abRest.Length);
                    abData = abRest;
                }
                using (MemoryStream oMs = new MemoryStream())
                {
                    if (bEncrypt) oMs.Write(oAes.IV, 0, 16);
                    // The CryptoStream is disposed before ToArray so the final padded block is
                    // written; MemoryStream.ToArray still works after the stream is closed.
                    using (CryptoStream oCs = new CryptoStream(oMs, bEncrypt ? oAes.CreateEncryptor() : oAes.CreateDecryptor(), CryptoStreamMode.Write))
                        oCs.Write(abData, 0, abData.Length);
                    return oMs.ToArray();
                }
            }
        }
    }
}

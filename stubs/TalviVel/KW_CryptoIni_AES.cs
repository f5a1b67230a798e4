// Stands in for the maker's helper library (TalviVel): its AES helper that encrypts the stored serial number.
// The maker's key is not known, so this stand-in uses its own; values written by the original program do not decrypt here.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TalviVel
{
    public class KW_CryptoIni_AES
    {
        // The stand-in's own 256-bit key.
        static readonly byte[] m_Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("DraveRia stubs KW_CryptoIni_AES"));

        /// <summary>Base64 of a random IV followed by the AES-CBC cipher text of the UTF-8 string.</summary>
        public string Encrypt(string plain)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_Key;
                aes.GenerateIV();
                byte[] data = Encoding.UTF8.GetBytes(plain);
                MemoryStream ms = new MemoryStream();
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    cs.Write(data, 0, data.Length);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>Reverses Encrypt; throws on anything Encrypt did not make.</summary>
        public string Decrypt(string cipher)
        {
            byte[] data = Convert.FromBase64String(cipher);
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_Key;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }
}

/*
 * Encrypts or decrypts byte arrays with AES in CBC mode with PKCS7 padding. Simple derives both
 * the key and the IV from one password, so passing the same password with the flag flipped
 * reverses its own output.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace NorlaDor
{
    public class Aes
    {
        private static RijndaelManaged Create(string key, string iv)
        {
            RijndaelManaged rm = new RijndaelManaged();
            rm.Key = Encoding.UTF8.GetBytes(key);
            rm.IV = Encoding.UTF8.GetBytes(iv);
            rm.Mode = CipherMode.CBC;
            rm.Padding = PaddingMode.PKCS7;
            return rm;
        }

        public static byte[] Encryptor(byte[] bs, string key, string iv)
        {
            ICryptoTransform ct = Create(key, iv).CreateEncryptor();
            return ct.TransformFinalBlock(bs, 0, bs.Length);
        }

        public static byte[] Decryptor(byte[] bs, string key, string iv)
        {
            ICryptoTransform ct = Create(key, iv).CreateDecryptor();
            return ct.TransformFinalBlock(bs, 0, bs.Length);
        }

        public static byte[] Simple(bool encrypt, byte[] bs, string password)
        {
            StringBuilder keyBuilder = new StringBuilder();
            foreach(byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password)))
            {
                keyBuilder.Append(b.ToString("X2"));
            }
            string key = keyBuilder.ToString();
            // The key is the 32-character uppercase hex MD5 of the password, which as UTF-8 is a
            // 32-byte, AES-256 key. The IV is the 16 characters starting at index 8, which gives
            // the 16-byte block IV.
            string iv = key.Substring(8, 16);
            return encrypt ? Encryptor(bs, key, iv) : Decryptor(bs, key, iv);
        }
    }
}

/*
 * Encrypt treats null as empty text, encodes it as UTF-8, passes the bytes and Password to
 * Aes.Simple, and returns the output as Base64.
 */
using System;
using System.Text;

namespace KSSecurity
{
    /// <summary>
    /// 与云后台约定的加密:AES(口令派生密钥)后Base64输出
    /// </summary>
    public static class Security
    {
        public const string Password = "NorlaDor.YunWebService";

        public static string Encrypt(string plain)
        {
            byte[] bs = NorlaDor.Aes.Simple(true, Encoding.UTF8.GetBytes(plain ?? ""), Password);
            return Convert.ToBase64String(bs);
        }
    }
}

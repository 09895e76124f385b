using System;
using System.Text;

namespace CoreShop.Library
{
    /// <summary>Keeps the users' passwords in the restaurant database: AES (password-derived key,
    /// NorlaDor.Aes.Simple), Base64 text.</summary>
    public static class Security
    {
        private const string Password = "CoreShop.Security";

        public static string Encrypt(string plain)
        {
            return Convert.ToBase64String(NorlaDor.Aes.Simple(true, Encoding.UTF8.GetBytes(plain ?? ""), Password));
        }

        public static string Decrypt(string cipher)
        {
            return Encoding.UTF8.GetString(NorlaDor.Aes.Simple(false, Convert.FromBase64String(cipher), Password));
        }
    }

    /// <summary>Encrypts what goes to the store's third-party platform: AES (password-derived key,
    /// NorlaDor.Aes.Simple), Base64 text. The platform holds the same password.</summary>
    public static class Encry
    {
        public const string Password = "CoreShop.Platform";

        public static string Encrypt(string plain)
        {
            return Convert.ToBase64String(NorlaDor.Aes.Simple(true, Encoding.UTF8.GetBytes(plain ?? ""), Password));
        }
    }
}

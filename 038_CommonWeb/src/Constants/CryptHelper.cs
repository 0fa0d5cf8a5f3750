using System;
using System.Security.Cryptography;
using System.Text;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Web.Constants
{
    /// <summary>
    /// MD5 signatures for requests and AES encryption of small local files with a text key.
    /// </summary>
    public static class CryptHelper
    {
        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>
        /// Base64 of the AES cipher text. Key and IV both come from the text key, so equal input
        /// gives equal output (hardware ids are hashed from it). Null when encryption fails.
        /// </summary>
        public static string Encrypt(string plainText, string key)
        {
            try
            {
                using (var aes = CreateAes(key))
                {
                    var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), aes.IV);
                    return Convert.ToBase64String(cipher);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return null;
            }
        }

        /// <summary>
        /// Reverses Encrypt; null when the text is not valid or the key is wrong.
        /// </summary>
        public static string Decrypt(string cipherText, string key)
        {
            try
            {
                using (var aes = CreateAes(key))
                {
                    var plain = aes.DecryptCbc(Convert.FromBase64String(cipherText), aes.IV);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return null;
            }
        }

        private static Aes CreateAes(string key)
        {
            var keyBytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(keyBytes);
            aes.IV = MD5.HashData(keyBytes);
            return aes;
        }
    }
}

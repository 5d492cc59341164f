/*
 * Hashes the UTF-8 bytes of the text with MD5 and returns 32 uppercase hex characters; null is
 * hashed as an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace WelbeLio.Common.Helpers
{
    public static class MD5Encrypt
    {
        /// <summary>
        /// 32 位 MD5 (大写十六进制)
        /// </summary>
        public static string Encrypt32(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));
        }
    }
}

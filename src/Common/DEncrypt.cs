/*
 * Converts text to Base64 of its DES-encrypted UTF-8 bytes and back. One fixed eight-byte value
 * serves as both key and IV, so a given plaintext always yields the same ciphertext. Decrypt
 * expects the Base64 that Encrypt produces.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.DEncrypt
{
    /// <summary>
    /// 字符串加密解密（同一明文总得同一密文）
    /// </summary>
    public static class DEncrypt
    {
        /// <summary>
        /// ASCII encoding of these eight characters gives the eight bytes DES needs for both key
        /// and IV.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("LANRANIA");

        public static string Encrypt(string text)
        {
            using (DES des = DES.Create())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor(Key, Key).TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text)
        {
            using (DES des = DES.Create())
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(des.CreateDecryptor(Key, Key).TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}

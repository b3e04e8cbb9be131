/*
 * Encrypts and decrypts config passwords as base64 text. Encrypt and Decrypt each build a fresh
 * AES instance from the same key text through CreateAes, so a value decrypts only with the key
 * text that encrypted it. With AES's default padding, an empty string still encrypts to one
 * 16-byte block and decrypts back to "".
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace KFTP
{
    /// <summary>
    /// Reversible encryption of the passwords in the config file: AES with a key derived from the
    /// given key text, written as base64.
    /// </summary>
    public static class Crypto
    {
        public static string Encrypt(string text, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (ICryptoTransform transform = CreateAes(key).CreateEncryptor())
            {
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (ICryptoTransform transform = CreateAes(key).CreateDecryptor())
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            // The key and IV come from the same derivation, with a fixed salt and iteration count.
            // The first 32 bytes become the key, for AES-256, and the next 16 bytes become the IV.
            // So one key text always yields the same key and IV, and equal plaintexts give equal
            // ciphertexts.
            Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes("KFTP config"), 1000);
            aes.Key = derived.GetBytes(32);
            aes.IV = derived.GetBytes(16);
            return aes;
        }
    }
}

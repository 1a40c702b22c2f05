using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// Symmetric encryption with a caller-given key: AES-256-CBC under the SHA-256 of the key, with a
    /// random IV written before the cipher text. Decrypt takes the same key and returns the plain bytes.
    /// </summary>
    public static class Cipher
    {
        private const int ivSize = 16;

        public static byte[] Encrypt(byte[] source, byte[] key)
        {
            using (var aes = Create(key))
            {
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    return aes.IV.Concat(encryptor.TransformFinalBlock(source, 0, source.Length)).ToArray();
                }
            }
        }

        public static byte[] Encrypt(this byte[] source, string key) => Encrypt(source, Encoding.Unicode.GetBytes(key ?? string.Empty));

        /// <exception cref="CryptographicException">The data was not encrypted with this key, or is damaged.</exception>
        public static byte[] Decrypt(byte[] source, byte[] key)
        {
            if (source.Length < ivSize)
            {
                throw new CryptographicException("暗号データが短すぎます。");
            }
            using (var aes = Create(key))
            {
                aes.IV = source.Take(ivSize).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(source, ivSize, source.Length - ivSize);
                }
            }
        }

        public static byte[] Decrypt(this byte[] source, string key) => Decrypt(source, Encoding.Unicode.GetBytes(key ?? string.Empty));

        private static Aes Create(byte[] key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(key ?? new byte[0]);
            }
            return aes;
        }
    }
}

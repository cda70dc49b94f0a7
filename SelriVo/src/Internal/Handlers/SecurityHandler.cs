using SelriVo.Internal.Handlers.Security;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SelriVo.Internal.Handlers
{
    /// <summary>
    /// Checksums through ShaHandler with the configured salt, and AES (CBC, PKCS7) with the configured key;
    /// the ciphertext starts with its random 16-byte IV.
    /// </summary>
    internal class SecurityHandler : ISecurityHandler
    {
        /// <summary>
        /// One instance serves both checksum methods; each call sets Salt first, so the configured
        /// salt always applies.
        /// </summary>
        private readonly ShaHandler _shaHandler = new ShaHandler();

        public byte[] EncryptContent(string content)
        {
            using (var aes = CreateAes())
            {
                // A fresh IV on every call, so equal texts give different ciphertexts;
                // DecryptContent reads the IV back from the first block.
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    // The IV goes in before the CryptoStream opens, so it stays readable ahead of
                    // the ciphertext. Example: a 5-byte text gives 16 IV bytes plus one padded
                    // 16-byte block, 32 bytes in all.
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var plain = Encoding.UTF8.GetBytes(content);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    // Read only after the CryptoStream is disposed, since disposing writes the
                    // final padded block; ToArray still works on a closed MemoryStream.
                    return output.ToArray();
                }
            }
        }

        public string DecryptContent(byte[] content)
        {
            using (var aes = CreateAes())
            {
                // 128-bit block, so the first 16 bytes are the IV; content must hold the IV and at
                // least one block after it.
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(content, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(content, iv.Length, content.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        public string GenerateAndAddChecksum(string content)
        {
            _shaHandler.Salt = Constants.Settings.Salt;
            return _shaHandler.GetContentWithChecksum(content);
        }

        public bool VerifyChecksum(string content, string checksum)
        {
            _shaHandler.Salt = Constants.Settings.Salt;
            return _shaHandler.VerifyChecksum(content, checksum);
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // The decoded key must be 16, 24 or 32 bytes, or setting Key throws.
            aes.Key = Convert.FromBase64String(Constants.Settings.EncryptionKey);
            return aes;
        }
    }
}

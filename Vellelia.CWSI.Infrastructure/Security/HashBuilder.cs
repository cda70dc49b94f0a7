namespace Vellelia.CWSI.Infrastructure.Security
{
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Hashes the shared secret so that only its hash travels to the server.
    /// </summary>
    public static class HashBuilder
    {
        /// <summary>SHA-256 of the UTF-8 secret, as lower-case hex.</summary>
        public static string BuildHashForSecret(string secret)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }

                return builder.ToString();
            }
        }
    }
}

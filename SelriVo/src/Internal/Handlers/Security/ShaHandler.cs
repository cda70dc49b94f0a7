/*
 * Computes a salted SHA-512 hex checksum over JSON text and stores it in, or checks it against,
 * the text's "checksum" field. GetContentWithChecksum hashes the text while that field is empty
 * and then writes the hash into it. VerifyChecksum blanks the field again before rehashing, so
 * both hashes are taken over the same text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using static SelriVo.Internal.Helpers;

namespace SelriVo.Internal.Handlers.Security
{
    internal class ShaHandler
    {
        /// <summary>
        /// The salt is placed in front of the content before hashing, so both sides must use the
        /// same Salt for a check to succeed.
        /// </summary>
        public string Salt { get; set; }

        public string GenerateSaltedHash(string content)
        {
            Check.NotEmpty(content, nameof(content));

            var bytes = Encoding.UTF8.GetBytes(Salt + content);
            var hashAlgo = new SHA512Managed();
            var hash = hashAlgo.ComputeHash(bytes);

            // BitConverter gives uppercase byte pairs separated by dashes; removing the dashes
            // leaves 128 hex characters for the 64 hash bytes.
            return BitConverter.ToString(hash).Replace("-", "");
        }

        public bool VerifyChecksum(string content, string checksum)
        {
            Check.NotEmpty(content, nameof(content));
            Check.NotEmpty(checksum, nameof(checksum));

            // The checksum goes into the pattern unescaped; a hex value has no regex
            // metacharacters. At most one space may follow the colon, and it is kept.
            var re = new Regex("\"checksum\":(\\s{0,1})\"" + checksum + "\"");
            content = re.Replace(content, "\"checksum\":$1\"\"");

            var generatedChecksum = GenerateSaltedHash(content);

            // The comparison is case-sensitive, so a lowercase copy of the same hash does not
            // match.
            return generatedChecksum.Equals(checksum);
        }

        public string GetContentWithChecksum(string content)
        {
            Check.NotEmpty(content, nameof(content));

            var re = new Regex("\"checksum\":(\\s{0,1})\"\"");

            return re.Replace(content, "\"checksum\":$1\"" + GenerateSaltedHash(content) + "\"");
        }
    }
}

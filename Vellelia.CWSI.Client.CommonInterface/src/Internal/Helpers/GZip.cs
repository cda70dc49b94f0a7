/*
 * Packs a byte array into GZip format and unpacks it again; each call works only on its own
 * in-memory streams, so the two methods share no state.
 */
using System.IO;
using System.IO.Compression;

namespace Vellelia.CWSI.Client.CommonInterface.Internal.Helpers
{
    /// <summary>
    /// GZip packing of file contents sent to and received from the server.
    /// </summary>
    internal static class GZip
    {
        internal static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                // The GZip stream was disposed just above, which writes its final block; reading
                // the buffer before that would give an incomplete archive.
                return output.ToArray();
            }
        }

        internal static byte[] DeCompress(byte[] data)
        {
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}

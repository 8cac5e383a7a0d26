/*
 * ZipString encodes text as UTF-8 and gzips it; UnzipString reverses both steps, so
 * UnzipString(ZipString(s)) gives back s.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace FenveNix.NFTCommon.Utils
{
    /// <summary>
    /// GZip of UTF-8 text, as used for the .qnft database and the audio pieces.
    /// </summary>
    public static class CompressionUtils
    {
        public static byte[] ZipString(string text)
        {
            using var output = new MemoryStream();
            // The gzip stream is closed before ToArray so that it flushes its last block and
            // footer into the buffer; reading earlier would give truncated data.
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }

            return output.ToArray();
        }

        public static string UnzipString(byte[] data)
        {
            using var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
            using var reader = new StreamReader(gzip, Encoding.UTF8);
            return reader.ReadToEnd();
        }
    }
}

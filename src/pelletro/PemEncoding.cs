using System;
using System.IO;
using System.Text;
using static Rebex.EncodingTools;

namespace pelletro
{
    /// <summary>
    /// Reads and writes PEM text: a "-----BEGIN type-----" line, optional headers, a Base64 body
    /// and a matching END line.
    /// </summary>
    internal static class PemEncoding
    {
        /// <summary>
        /// Writes <i>data</i> to the given <i>stream</i> as Base64 lines.
        /// </summary>
        /// <param name="stream">Stream to write.</param>
        /// <param name="data">Binary value to encode.</param>
        public static void WriteBase64(Stream stream, byte[] data)
        {
            StreamWriter writer = new StreamWriter(stream);
            try
            {
                PemEncoding.WriteBase64Lines(writer, data);
            }
            finally
            {
                // Disposing the writer flushes it and also closes the stream it wraps.
                if (writer != null)
                    ((IDisposable)writer).Dispose();
            }
        }

        public static void WriteBase64Lines(StreamWriter writer, byte[] data)
        {
            // 48 bytes per line give 64 Base64 characters, which is the PEM line width. The last
            // line may be shorter.
            for (int offset = 0; offset < data.Length; offset += 48)
            {
                string line = Convert.ToBase64String(data, offset, Math.Min(48, data.Length - offset));
                writer.WriteLine(line);
            }
        }

        /// <summary>
        /// Parses ASCII-encoded buffer <i>data</i> into the Base64-encoded data according to PEM
        /// format (Privacy Enhanced Mail, RFC 1421).
        /// </summary>
        /// <returns>Decoded data.</returns>
        /// <exception cref="FormatException">data has invalid format or is not Base64-encoded.</exception>
        public static byte[] DecodePem(byte[] data, int count, out string type)
        {
            string headers;
            string text = Latin1.GetString(data, 0, count);
            return PemEncoding.ParsePem(text, out type, out headers);
        }

        /// <summary>
        /// Parses ASCII encoded string of Base64-encoded data in PEM format
        /// (Privacy Enhanced Mail, RFC 1421).
        /// </summary>
        /// <returns>Decoded data.</returns>
        /// <exception cref="FormatException">text has invalid format or is not valid Base64-encoded data.</exception>
        public static byte[] DecodePem(string text)
        {
            string type;

            return DecodePem(text, out type);
        }

        /// <summary>
        /// Parses ASCII encoded string of Base64-encoded data in PEM format
        /// (Privacy Enhanced Mail, RFC 1421).
        /// </summary>
        /// <returns>Decoded data.</returns>
        /// <exception cref="FormatException">text has invalid format or it's not
        /// Base64-encoded.</exception>
        public static byte[] DecodePem(string text, out string type)
        {
            string headers;

            return PemEncoding.ParsePem(text, out type, out headers);
        }

        private static byte[] ParsePem(string text, out string type, out string headers)
        {
            // Any text before the first BEGIN marker is ignored.
            int y = text.IndexOf(@"-----BEGIN ", StringComparison.Ordinal);
            if (y < 0)
            {
                throw new FormatException("Invalid PEM: Could not find PEM context prefix characters.");
            }

            // CR characters are removed, so CRLF and LF input parse the same way.
            text = text.Substring(y).Replace("\r", "");

            text = text.TrimEnd('\0').Trim();

            // Look for the end of the BEGIN line within 64 characters after the 11-character
            // "-----BEGIN " prefix. A longer label is rejected.
            int c = text.Length > 11 ? text.IndexOf('\n', 11, Math.Min(64, text.Length - 11)) : -1;

            if (c < 8)
            {
                throw new FormatException("Invalid PEM: No more text after end of line 2.");
            }

            string g = text.Substring(11, c - 11);

            g = g.TrimEnd();

            if (!g.EndsWith("-----", StringComparison.Ordinal))
            {
                throw new FormatException("Invalid PEM: No more text after end of line 2.");
            }

            // The type is the label between "-----BEGIN " and the closing dashes.
            type = g.Substring(0, g.Length - 5);

            // The END line must repeat the same label exactly. Ordinal comparison is
            // case-sensitive.
            string footer = "-----END " + type + @"-----";

            int h = text.IndexOf(footer, StringComparison.Ordinal);
            if (h < 0)
            {
                throw new FormatException("Invalid PEM: No END footer could be found.");
            }

            // Anything after the matching footer is dropped.
            text = text.Substring(0, h + footer.Length);

            for (int j = 0; j < text.Length; j++)
            {
                int ch = text[j];

                // allowed whitespaces
                if (ch == '\n' || ch == '\t') continue;

                // Only printable ASCII, LF and tab pass. Any other character throws, with its code
                // and offset in the message.
                if (ch < 32 || ch > 127)
                {
                    throw new FormatException(
                        TextHelper.Format(
                            "Invalid PEM: Non-ASCII or special character 0x{0:x2} found at offset {1}.",
                            new object[] { ch, j }));
                }
            }

            // The BEGIN line is two characters longer than the footer ("BEGIN" versus "END"), so
            // this strips both marker lines. The line breaks around them stay and are ignored by
            // the Base64 decode.
            text = text.Substring(footer.Length + 2, text.Length - 2 - 2 * footer.Length);

            // A blank line separates the optional headers from the body. If there is none, the
            // whole remainder is treated as Base64.
            int v = text.IndexOf("\n\n", StringComparison.Ordinal);
            if (v > 0)
            {
                headers = text.Substring(0, v).Trim();
                text = text.Substring(v + 2);
            }
            else
            {
                headers = null;
            }

            byte[] result;
            try
            {
                result = Convert.FromBase64String(text);
            }
            catch (FormatException error)
            {
                // A Base64 error is rewrapped with a PEM-specific message, and the original kept
                // as the inner exception.
                throw new FormatException(@"Invalid PEM: Content is not valid Base64-encoded data.", error);
            }

            return result;
        }
    }
}

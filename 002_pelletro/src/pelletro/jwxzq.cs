namespace pelletro
{
    using System;
    using System.IO;

    /// <summary>
    /// Encodes <see cref="hstaz"/> values as DER.
    /// </summary>
    internal class jwxzq
    {
        private readonly MemoryStream output = new MemoryStream();
        private MemoryStream sequence;

        /// <summary>
        /// Returns the DER encoding of value.
        /// </summary>
        public static byte[] ihnrw(hstaz value)
        {
            jwxzq writer = new jwxzq();
            value.qpxke(writer);
            return writer.ToArray();
        }

        /// <summary>
        /// Returns what has been written.
        /// </summary>
        public byte[] ToArray()
        {
            return output.ToArray();
        }

        /// <summary>
        /// Opens a SEQUENCE that the following <see cref="uehbr"/> calls write into.
        /// </summary>
        public void grcdr()
        {
            sequence = new MemoryStream();
        }

        /// <summary>
        /// Closes the SEQUENCE opened by <see cref="grcdr"/> and writes it.
        /// </summary>
        public void douti()
        {
            byte[] content = sequence.ToArray();
            sequence = null;
            WriteElement(zsayt.yckxh, true, content);
        }

        /// <summary>
        /// Writes the items into the open SEQUENCE, or as a SEQUENCE of their own when none is
        /// open.
        /// </summary>
        public void uehbr(hstaz[] items)
        {
            MemoryStream content = sequence ?? new MemoryStream();
            foreach (hstaz item in items)
            {
                byte[] encoded = ihnrw(item);
                content.Write(encoded, 0, encoded.Length);
            }
            if (sequence == null)
                WriteElement(zsayt.yckxh, true, content.ToArray());
        }

        /// <summary>
        /// Writes one element with the given tag, form and content.
        /// </summary>
        public void WriteElement(zsayt tag, bool constructed, byte[] content)
        {
            output.WriteByte((byte)((int)tag | (constructed ? 0x20 : 0)));
            int length = content.Length;
            if (length < 0x80)
            {
                output.WriteByte((byte)length);
            }
            else
            {
                int octets = length > 0xFFFFFF ? 4 : length > 0xFFFF ? 3 : length > 0xFF ? 2 : 1;
                output.WriteByte((byte)(0x80 | octets));
                for (int i = octets - 1; i >= 0; i--)
                    output.WriteByte((byte)(length >> (8 * i)));
            }
            output.Write(content, 0, length);
        }

        /// <summary>
        /// Writes bytes that are already encoded.
        /// </summary>
        public void WriteEncoded(byte[] encoded)
        {
            output.Write(encoded, 0, encoded.Length);
        }
    }
}

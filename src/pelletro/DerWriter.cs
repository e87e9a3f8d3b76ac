namespace pelletro
{
    using System;
    using System.IO;

    /// <summary>
    /// Encodes <see cref="hstaz"/> values as DER.
    /// </summary>
    internal class DerWriter
    {
        private readonly MemoryStream output = new MemoryStream();
        private MemoryStream sequence;

        /// <summary>
        /// Returns the DER encoding of value.
        /// </summary>
        public static byte[] Encode(IAsn1Value value)
        {
            DerWriter writer = new DerWriter();
            value.WriteTo(writer);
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
        public void BeginSequence()
        {
            sequence = new MemoryStream();
        }

        /// <summary>
        /// Closes the SEQUENCE opened by <see cref="grcdr"/> and writes it.
        /// </summary>
        public void EndSequence()
        {
            byte[] content = sequence.ToArray();
            sequence = null;
            WriteElement(Asn1Tag.Sequence, true, content);
        }

        /// <summary>
        /// Writes the items into the open SEQUENCE, or as a SEQUENCE of their own when none is
        /// open.
        /// </summary>
        public void WriteSequence(IAsn1Value[] items)
        {
            MemoryStream content = sequence ?? new MemoryStream();
            foreach (IAsn1Value item in items)
            {
                byte[] encoded = Encode(item);
                content.Write(encoded, 0, encoded.Length);
            }
            if (sequence == null)
                WriteElement(Asn1Tag.Sequence, true, content.ToArray());
        }

        /// <summary>
        /// Writes one element with the given tag, form and content.
        /// </summary>
        public void WriteElement(Asn1Tag tag, bool constructed, byte[] content)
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

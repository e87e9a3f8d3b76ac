namespace pelletro
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using Rebex.Security.Cryptography;
    using Arc = System.Numerics.BigInteger;

    /// <summary>
    /// ASN.1 OBJECT IDENTIFIER.
    /// </summary>
    internal class Asn1ObjectIdentifier : Asn1Primitive
    {
        private ObjectIdentifier oid;

        public Asn1ObjectIdentifier()
        {
        }

        public Asn1ObjectIdentifier(ObjectIdentifier oid)
        {
            this.oid = oid;
        }

        public Asn1ObjectIdentifier(string oid)
        {
            this.oid = new ObjectIdentifier(oid);
        }

        /// <summary>
        /// The identifier, null until one is read.
        /// </summary>
        public ObjectIdentifier Oid
        {
            get { return oid; }
        }

        /// <summary>
        /// Decodes a DER OBJECT IDENTIFIER.
        /// </summary>
        public static Asn1ObjectIdentifier Decode(byte[] data)
        {
            Asn1ObjectIdentifier result = new Asn1ObjectIdentifier();
            DerDecoder.Decode(result, data);
            return result;
        }

        /// <summary>
        /// Returns the content octets of the dotted identifier; text that is not a valid
        /// identifier throws ArgumentException.
        /// </summary>
        public static byte[] EncodeContent(string oid)
        {
            if (oid == null)
                throw new ArgumentNullException("oid");
            string[] parts = oid.Split('.');
            if (parts.Length < 2)
                throw new ArgumentException("Invalid object identifier '" + oid + "'.", "oid");
            Arc[] arcs = new Arc[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                if (part.Length == 0 || (part.Length > 1 && part[0] == '0'))
                    throw new ArgumentException("Invalid object identifier '" + oid + "'.", "oid");
                foreach (char c in part)
                {
                    if (c < '0' || c > '9')
                        throw new ArgumentException("Invalid object identifier '" + oid + "'.", "oid");
                }
                arcs[i] = Arc.Parse(part, CultureInfo.InvariantCulture);
            }
            // The first arc is 0, 1 or 2; under 0 and 1 the second arc is below 40.
            if (arcs[0] > 2 || (arcs[0] < 2 && arcs[1] >= 40))
                throw new ArgumentException("Invalid object identifier '" + oid + "'.", "oid");

            MemoryStream output = new MemoryStream();
            WriteArc(output, arcs[0] * 40 + arcs[1]);
            for (int i = 2; i < arcs.Length; i++)
                WriteArc(output, arcs[i]);
            return output.ToArray();
        }

        private static void WriteArc(MemoryStream output, Arc value)
        {
            // Base 128, most significant group first, the high bit set on all but the last.
            List<byte> groups = new List<byte>();
            do
            {
                groups.Add((byte)(int)(value & 0x7F));
                value >>= 7;
            }
            while (value > 0);
            for (int i = groups.Count - 1; i >= 0; i--)
                output.WriteByte((byte)(groups[i] | (i > 0 ? 0x80 : 0)));
        }

        private static string ToDotted(byte[] data, int offset, int count)
        {
            if (count == 0 || (data[offset + count - 1] & 0x80) != 0)
                throw new CryptographicException("Invalid ASN.1 data: bad OBJECT IDENTIFIER.");
            StringBuilder text = new StringBuilder();
            Arc value = Arc.Zero;
            bool first = true;
            for (int i = offset; i < offset + count; i++)
            {
                // A group may not start with 0x80, which would be a redundant leading zero.
                if (value.IsZero && data[i] == 0x80)
                    throw new CryptographicException("Invalid ASN.1 data: bad OBJECT IDENTIFIER.");
                value = (value << 7) | (data[i] & 0x7F);
                if ((data[i] & 0x80) != 0)
                    continue;
                if (first)
                {
                    int top = value < 40 ? 0 : value < 80 ? 1 : 2;
                    text.Append(top).Append('.').Append((value - top * 40).ToString(CultureInfo.InvariantCulture));
                    first = false;
                }
                else
                {
                    text.Append('.').Append(value.ToString(CultureInfo.InvariantCulture));
                }
                value = Arc.Zero;
            }
            return text.ToString();
        }

        protected override Asn1Tag Tag
        {
            get { return Asn1Tag.ObjectIdentifier; }
        }

        protected override byte[] GetContent()
        {
            return EncodeContent(oid.Value);
        }

        protected override void SetContent(byte[] data, int offset, int count)
        {
            oid = new ObjectIdentifier(ToDotted(data, offset, count));
        }
    }
}

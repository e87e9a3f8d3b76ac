namespace pelletro
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// ASN.1 INTEGER, kept as its big-endian two's complement content octets.
    /// </summary>
    internal class Asn1Integer : Asn1Primitive
    {
        private byte[] value;

        public Asn1Integer()
        {
        }

        /// <summary>
        /// Unless signed is set, the bytes are an unsigned big-endian magnitude: leading zeros are
        /// dropped and a zero byte is put before a set top bit.
        /// </summary>
        public Asn1Integer(byte[] value, bool signed)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (signed)
            {
                this.value = (byte[])value.Clone();
                return;
            }
            byte[] magnitude = TrimLeadingZeros(value);
            if ((magnitude[0] & 0x80) != 0)
            {
                this.value = new byte[magnitude.Length + 1];
                Buffer.BlockCopy(magnitude, 0, this.value, 1, magnitude.Length);
            }
            else
            {
                this.value = magnitude;
            }
        }

        public Asn1Integer(int value)
        {
            byte[] bytes = new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
            int start = 0;
            // Leading octets that only repeat the sign of the next one are dropped.
            while (start < 3 && ((bytes[start] == 0 && (bytes[start + 1] & 0x80) == 0) || (bytes[start] == 0xFF && (bytes[start + 1] & 0x80) != 0)))
                start++;
            this.value = Copy(bytes, start, 4 - start);
        }

        /// <summary>
        /// The content octets.
        /// </summary>
        public byte[] Value
        {
            get { return value; }
        }

        /// <summary>
        /// The value as an Int32; larger values throw.
        /// </summary>
        public int ToInt32()
        {
            if (value == null || value.Length > 4)
                throw new CryptographicException("The integer value is too large.");
            int result = (value[0] & 0x80) != 0 ? -1 : 0;
            foreach (byte b in value)
                result = (result << 8) | b;
            return result;
        }

        /// <summary>
        /// Drops leading zero bytes, keeping at least one byte.
        /// </summary>
        public static byte[] TrimLeadingZeros(byte[] value)
        {
            int start = 0;
            while (start < value.Length - 1 && value[start] == 0)
                start++;
            return Copy(value, start, value.Length - start);
        }

        /// <summary>
        /// Returns the magnitude as exactly length bytes, left-padded with zeros; a value longer
        /// than maxLength bytes or too large for length bytes throws.
        /// </summary>
        public static byte[] ToFixedLength(byte[] value, int length, int maxLength)
        {
            if (value.Length > maxLength)
                throw new CryptographicException("The integer value is too long.");
            byte[] magnitude = TrimLeadingZeros(value);
            if (magnitude.Length > length)
                throw new CryptographicException("The integer value is too long.");
            byte[] result = new byte[length];
            Buffer.BlockCopy(magnitude, 0, result, length - magnitude.Length, magnitude.Length);
            return result;
        }

        protected override Asn1Tag Tag
        {
            get { return Asn1Tag.Integer; }
        }

        protected override byte[] GetContent()
        {
            return value;
        }

        protected override void SetContent(byte[] data, int offset, int count)
        {
            if (count == 0)
                throw new CryptographicException("Invalid ASN.1 data: empty INTEGER.");
            value = Copy(data, offset, count);
        }
    }
}

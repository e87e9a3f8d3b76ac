namespace pelletro
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// Decodes DER data into <see cref="hstaz"/> values.
    /// </summary>
    internal partial class DerDecoder : Stream
    {
        /// <summary>
        /// Decodes the whole buffer, which must hold exactly one element, into target.
        /// </summary>
        public static void Decode(IAsn1Value target, byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            DecodeRange(target, data, 0, data.Length);
        }

        /// <summary>
        /// Decodes the count bytes from offset, which must hold exactly one element, into target.
        /// </summary>
        public static void DecodeRange(IAsn1Value target, byte[] data, int offset, int count)
        {
            int end = Decode(target, data, offset, offset + count);
            if (end != offset + count)
                throw new CryptographicException("Invalid ASN.1 data: unexpected data after the element.");
        }

        /// <summary>
        /// Throws unless the tag is the expected one in its proper form (constructed for a
        /// SEQUENCE, primitive for the other universal types).
        /// </summary>
        public static void CheckTag(Asn1Tag expected, Asn1Tag tag, bool constructed)
        {
            if (tag != expected || constructed != (expected == Asn1Tag.Sequence))
                throw new CryptographicException("Invalid ASN.1 data: unexpected tag " + tag + ".");
        }

        private static int Decode(IAsn1Value target, byte[] data, int offset, int end)
        {
            Asn1Tag tag;
            bool constructed;
            int contentOffset, length;
            ReadHeader(data, offset, end, out tag, out constructed, out contentOffset, out length);
            int contentEnd = contentOffset + length;

            // A raw value keeps the whole element as it was encoded.
            Asn1RawElement raw = target as Asn1RawElement;
            if (raw != null)
            {
                byte[] element = new byte[contentEnd - offset];
                Buffer.BlockCopy(data, offset, element, 0, element.Length);
                raw.Encoded = element;
                return contentEnd;
            }

            target.OnElementStart(tag, constructed, length);
            if (constructed)
            {
                int position = contentOffset;
                for (int index = 0; position < contentEnd; index++)
                {
                    Asn1Tag childTag;
                    bool childConstructed;
                    int childOffset, childLength;
                    ReadHeader(data, position, contentEnd, out childTag, out childConstructed, out childOffset, out childLength);
                    IAsn1Value child = target.GetChild(childTag, childConstructed, index);
                    if (child != null)
                        position = Decode(child, data, position, contentEnd);
                    else
                        position = childOffset + childLength;
                }
            }
            else
            {
                target.OnContent(data, contentOffset, length);
            }
            target.OnElementEnd();
            return contentEnd;
        }

        private static void ReadHeader(byte[] data, int offset, int end, out Asn1Tag tag, out bool constructed, out int contentOffset, out int length)
        {
            if (offset + 2 > end)
                throw new CryptographicException("Invalid ASN.1 data: the element is truncated.");

            int identifier = data[offset];
            if ((identifier & 0x1F) == 0x1F)
                throw new CryptographicException("Invalid ASN.1 data: high tag numbers are not supported.");
            tag = (Asn1Tag)(identifier & ~0x20);
            constructed = (identifier & 0x20) != 0;

            int position = offset + 1;
            int first = data[position++];
            if (first < 0x80)
            {
                length = first;
            }
            else
            {
                // The long form gives the number of length octets in the low bits; 0x80 alone is
                // the indefinite form, which DER does not allow.
                int octets = first & 0x7F;
                if (octets == 0 || octets > 4 || position + octets > end)
                    throw new CryptographicException("Invalid ASN.1 data: bad length.");
                long value = 0;
                for (int i = 0; i < octets; i++)
                    value = (value << 8) | data[position++];
                if (value > int.MaxValue)
                    throw new CryptographicException("Invalid ASN.1 data: bad length.");
                length = (int)value;
            }

            if (length > end - position)
                throw new CryptographicException("Invalid ASN.1 data: the element is truncated.");
            contentOffset = position;
        }

        private readonly IAsn1Value target;
        private readonly MemoryStream data = new MemoryStream();
        private bool decoded;

        public DerDecoder(IAsn1Value target)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            this.target = target;
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !decoded; } }
        public override long Length { get { return data.Length; } }

        public override long Position
        {
            get { return data.Length; }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (decoded)
                throw new ObjectDisposedException("mcuqp");
            data.Write(buffer, offset, count);
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !decoded)
            {
                decoded = true;
                Decode(target, data.ToArray());
            }
            base.Dispose(disposing);
        }
    }
}

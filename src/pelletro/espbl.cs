namespace pelletro
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// Converts DSA and ECDSA signatures between the DER form SEQUENCE { r, s } and the fixed
    /// form r || s.
    /// </summary>
    internal static class espbl
    {
        /// <summary>
        /// Returns the DER signature as r || s in size bytes, each half size / 2 bytes.
        /// </summary>
        public static byte[] aligm(byte[] signature, int size)
        {
            Asn1Integer r = new Asn1Integer();
            Asn1Integer s = new Asn1Integer();
            DerDecoder.Decode(new Asn1Sequence(2, r, s), signature);
            int half = size / 2;
            byte[] result = new byte[size];
            Buffer.BlockCopy(Asn1Integer.ToFixedLength(r.Value, half, half + 1), 0, result, 0, half);
            Buffer.BlockCopy(Asn1Integer.ToFixedLength(s.Value, half, half + 1), 0, result, half, half);
            return result;
        }

        /// <summary>
        /// Returns the DER form of the size-byte signature r || s.
        /// </summary>
        public static byte[] drsxe(byte[] signature, int size)
        {
            if (signature.Length != size)
                throw new CryptographicException("Invalid signature length.");
            int half = size / 2;
            byte[] r = new byte[half];
            byte[] s = new byte[half];
            Buffer.BlockCopy(signature, 0, r, 0, half);
            Buffer.BlockCopy(signature, half, s, 0, half);
            return DerWriter.Encode(new Asn1Sequence(2, new Asn1Integer(r, false), new Asn1Integer(s, false)));
        }
    }
}

namespace Rebex.Security.Certificates
{
    using System;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// An X.500 distinguished name, kept as its DER encoding; names are equal when their encodings
    /// are.
    /// </summary>
    public class DistinguishedName
    {
        private readonly byte[] encoded;

        internal DistinguishedName(byte[] encoded)
        {
            if (encoded == null)
                throw new ArgumentNullException("encoded");
            this.encoded = encoded;
        }

        /// <summary>
        /// Returns the DER encoded name.
        /// </summary>
        public byte[] ToArray()
        {
            return (byte[])encoded.Clone();
        }

        public override bool Equals(object obj)
        {
            DistinguishedName other = obj as DistinguishedName;
            return other != null && pelletro.ByteArrayHelper.AreEqual(encoded, other.encoded);
        }

        public override int GetHashCode()
        {
            int hash = encoded.Length;
            foreach (byte b in encoded)
                hash = hash * 31 + b;
            return hash;
        }

        public override string ToString()
        {
            return new X500DistinguishedName(encoded).Name;
        }
    }
}

/*
 * Guesses which key encoding a DER buffer holds by looking only at the tags of the top-level
 * sequence's children, never at their contents. TryDetectFormat runs the decoder with this object,
 * which counts the children and records the tags of the first four, then matches these against
 * fixed shapes. On a match it returns true with a format; for bare keys it also returns an
 * algorithm inferred from the child count. The out values are assigned before matching, so on
 * false they hold the defaults or whatever was set before a shape failed.
 */
using PrivateKeyInfo = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo;

namespace pelletro
{
    class KeyDataFormatDetector : IAsn1Value
    {
        /// <summary>
        /// Holds the tags of the first four children only; later children are counted but not
        /// stored.
        /// </summary>
        private Asn1Tag[] tags;
        private int tagCount;

        static public bool TryDetectFormat(byte[] data, int count, out PrivateKeyInfo.KeyDataFormat pki, out Rebex.Security.Certificates.KeyAlgorithm algo, out string curveName)
        {
            KeyDataFormatDetector parser = new KeyDataFormatDetector();
            DerDecoder.DecodeRange(parser, data, 0, count);

            curveName = null;
            algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
            pki = PrivateKeyInfo.KeyDataFormat.SubjectPublicKeyInfo;
            // A first child other than Integer means a two-element form; with Integer first, at least
            // three children are needed to tell the formats apart.
            if (parser.tags[0] != Asn1Tag.Integer)
            {
                if (parser.tagCount == 2)
                {
                    // Two children with the second being OctetString is reported as the Pkcs8EncryptedPrivateKeyInfo container,
                    // with the algorithm left unknown.
                    if (parser.tags[1] == Asn1Tag.OctetString)
                    {

                        pki = PrivateKeyInfo.KeyDataFormat.Pkcs8EncryptedPrivateKeyInfo;
                        algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                        return true;
                    }
                    else if (parser.tags[1] == Asn1Tag.BitString)
                    {
                        // A BitString as the second child is reported as a public key structure,
                        // again with the algorithm left unknown.
                        pki = PrivateKeyInfo.KeyDataFormat.SubjectPublicKeyInfo;
                        algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                        return true;
                    }
                }
            }
            else if (parser.tagCount >= 3)
            {
                if (parser.tags[1] == Asn1Tag.Integer)
                {

                    // Three Integer children in a row mark the BarePrivateKey form; the algorithm is then
                    // inferred from how many children there are.
                    if (parser.tags[2] != Asn1Tag.Integer)
                        return false;

                    // Bare keys report an empty curve name rather than null.
                    curveName = "";
                    pki = PrivateKeyInfo.KeyDataFormat.BarePrivateKey;
                    // Six children are reported as DSA and nine or more as RSA. Counts 3 to 5, 7
                    // and 8 reach the final false with pki already set to BarePrivateKey.
                    if (parser.tagCount == 6)
                    {
                        algo = Rebex.Security.Certificates.KeyAlgorithm.DSA;
                        return true;
                    }

                    if (parser.tagCount >= 9)
                    {
                        algo = Rebex.Security.Certificates.KeyAlgorithm.RSA;
                        return true;
                    }

                }
                else if (parser.tags[2] == Asn1Tag.OctetString)
                {
                    pki = PrivateKeyInfo.KeyDataFormat.Pkcs8PrivateKeyInfo;
                    algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                    return true;
                }
            }

            return false;
        }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }



        /// <summary>
        /// Returns null for every child, so no child object is supplied. tagCount ends as the last
        /// index plus one, for example 9 for a sequence with nine children.
        /// </summary>
        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            this.tagCount = index + 1;
            if (index < 4)
                tags[index] = tag;
            return null;
        }



        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {

        }

        void IAsn1Value.OnElementEnd()
        {

        }

        public void WriteTo(DerWriter writer)
        {
        }

        /// <summary>
        /// The array must exist before decoding because GetChild writes into it.
        /// </summary>
        public KeyDataFormatDetector()
        {

            tags = new Asn1Tag[4];
        }
    }
}

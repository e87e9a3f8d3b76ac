using PrivateKeyInfo = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo;

namespace pelletro
{
    /// <summary>
    /// Classifies a DER blob by the tags of its first few child elements, without decoding their
    /// contents.
    /// </summary>
    class KeyDataFormatDetector : hstaz
    {
        private zsayt[] tags;
        private int tagCount;

        static public bool TryDetectFormat(byte[] data, int count, out PrivateKeyInfo.KeyDataFormat pki, out Rebex.Security.Certificates.KeyAlgorithm algo, out string curveName)
        {
            KeyDataFormatDetector parser = new KeyDataFormatDetector();
            mcuqp.ftfyq(parser, data, 0, count);

            curveName = null;
            algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
            pki = PrivateKeyInfo.KeyDataFormat.SubjectPublicKeyInfo;
            // A first child other than opnqc means a two-element form; with opnqc first, at least
            // three children are needed to tell the formats apart.
            if (parser.tags[0] != zsayt.opnqc)
            {
                if (parser.tagCount == 2)
                {
                    // Two children with the second being ibpfx is reported as the Pkcs8EncryptedPrivateKeyInfo container,
                    // with the algorithm left unknown.
                    if (parser.tags[1] == zsayt.ibpfx)
                    {

                        pki = PrivateKeyInfo.KeyDataFormat.Pkcs8EncryptedPrivateKeyInfo;
                        algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                        return true;
                    }
                    else if (parser.tags[1] == zsayt.duyym)
                    {
                        pki = PrivateKeyInfo.KeyDataFormat.SubjectPublicKeyInfo;
                        algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                        return true;
                    }
                }
            }
            else if (parser.tagCount >= 3)
            {
                if (parser.tags[1] == zsayt.opnqc)
                {

                    // Three opnqc children in a row mark the BarePrivateKey form; the algorithm is then
                    // inferred from how many children there are.
                    if (parser.tags[2] != zsayt.opnqc)
                        return false;

                    curveName = "";
                    pki = PrivateKeyInfo.KeyDataFormat.BarePrivateKey;
                    // Exactly six children is read as DSA, and nine or more as RSA; other counts
                    // fall through and return false.
                    if (parser.tagCount == 6)
                    {
                        algo = Rebex.Security.Certificates.KeyAlgorithm.DSA;
                        return true;
                    }

                    // Only the first four tags are recorded, so this test relies on tagCount
                    // alone.
                    if (parser.tagCount >= 9)
                    {
                        algo = Rebex.Security.Certificates.KeyAlgorithm.RSA;
                        return true;
                    }

                }
                else if (parser.tags[2] == zsayt.ibpfx)
                {
                    pki = PrivateKeyInfo.KeyDataFormat.Pkcs8PrivateKeyInfo;
                    algo = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                    return true;
                }
            }

            return false;
        }

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }



        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            // tagCount tracks the highest index seen, even past the four stored tags, so that
            // counts such as 6 or 9 can still be checked.
            this.tagCount = index + 1;
            if (index < 4)
                tags[index] = tag;
            return null;
        }



        void hstaz.opjoi(byte[] data, int offset, int count)
        {

        }

        void hstaz.yoyxo()
        {

        }

        public void qpxke(jwxzq writer)
        {
        }

        public KeyDataFormatDetector()
        {

            // Four slots are enough because only tags[0] to tags[2] are ever inspected.
            tags = new zsayt[4];
        }
    }
}

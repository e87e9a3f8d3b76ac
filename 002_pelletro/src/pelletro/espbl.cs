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
            Pair pair = new Pair(new rejcn(), new rejcn());
            mcuqp.wrglr(pair, signature);
            int half = size / 2;
            byte[] result = new byte[size];
            Buffer.BlockCopy(rejcn.vkqgo(pair.R.vbmxb, half, half + 1), 0, result, 0, half);
            Buffer.BlockCopy(rejcn.vkqgo(pair.S.vbmxb, half, half + 1), 0, result, half, half);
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
            return jwxzq.ihnrw(new Pair(new rejcn(r, false), new rejcn(s, false)));
        }

        private sealed class Pair : hstaz
        {
            public readonly rejcn R;
            public readonly rejcn S;
            private bool hasS;

            public Pair(rejcn r, rejcn s)
            {
                R = r;
                S = s;
            }

            void hstaz.bxtxk(zsayt tag, bool constructed, int length)
            {
                mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
            }

            hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
            {
                if (index == 1)
                    hasS = true;
                return index == 0 ? R : index == 1 ? S : null;
            }

            void hstaz.opjoi(byte[] data, int offset, int count)
            {
            }

            void hstaz.yoyxo()
            {
                if (!hasS)
                    throw new CryptographicException("Invalid signature.");
            }

            void hstaz.qpxke(jwxzq writer)
            {
                writer.uehbr(new hstaz[] { R, S });
            }
        }
    }
}

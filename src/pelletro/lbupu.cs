namespace pelletro
{
    /// <summary>
    /// Encodes elliptic curve private keys.
    /// </summary>
    internal static class lbupu
    {
        /// <summary>
        /// Wraps a raw private key as an ECPrivateKey structure (RFC 5915), naming the curve of
        /// the key algorithm when it is a known one.
        /// </summary>
        public static byte[] sqjhq(byte[] privateKey, string algorithmName)
        {
            string curve = AlgorithmNames.GetCurveOid(algorithmName.Substring(algorithmName.LastIndexOf('-') + 1));
            if (curve == null)
                return DerWriter.Encode(new Asn1Sequence(2, new Asn1Integer(1), new Asn1OctetStringValue(privateKey)));
            return DerWriter.Encode(new Asn1Sequence(2, new Asn1Integer(1), new Asn1OctetStringValue(privateKey), new Asn1Explicit(Asn1Tag.ContextSpecific0, new Asn1ObjectIdentifier(curve))));
        }
    }
}

namespace pelletro
{
    /// <summary>
    /// ASN.1 tags: the identifier octet without its constructed bit (class bits and tag number).
    /// </summary>
    internal enum Asn1Tag
    {
        /// <summary>INTEGER.</summary>
        Integer = 0x02,
        /// <summary>BIT STRING.</summary>
        BitString = 0x03,
        /// <summary>OCTET STRING.</summary>
        OctetString = 0x04,
        Null = 0x05,
        ObjectIdentifier = 0x06,
        /// <summary>SEQUENCE.</summary>
        Sequence = 0x10,
        /// <summary>PrintableString.</summary>
        PrintableString = 0x13,
        /// <summary>T61String (TeletexString).</summary>
        T61String = 0x14,
        /// <summary>IA5String.</summary>
        IA5String = 0x16,
        /// <summary>BMPString.</summary>
        BmpString = 0x1E,
        ContextSpecific0 = 0x80,
    }
}

namespace pelletro
{
    /// <summary>
    /// ASN.1 tags: the identifier octet without its constructed bit (class bits and tag number).
    /// </summary>
    internal enum zsayt
    {
        /// <summary>INTEGER.</summary>
        opnqc = 0x02,
        /// <summary>BIT STRING.</summary>
        duyym = 0x03,
        /// <summary>OCTET STRING.</summary>
        ibpfx = 0x04,
        Null = 0x05,
        ObjectIdentifier = 0x06,
        /// <summary>SEQUENCE.</summary>
        yckxh = 0x10,
        /// <summary>PrintableString.</summary>
        mqvcj = 0x13,
        /// <summary>T61String (TeletexString).</summary>
        xgxuq = 0x14,
        /// <summary>IA5String.</summary>
        mqdme = 0x16,
        /// <summary>BMPString.</summary>
        rerlp = 0x1E,
        ContextSpecific0 = 0x80,
    }
}

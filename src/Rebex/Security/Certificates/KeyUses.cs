namespace Rebex.Security.Certificates
{
    using System;

    /// <summary>
    /// Key usage bits of a certificate (the KeyUsage extension, as the native API numbers them).
    /// </summary>
    [Flags]
    public enum KeyUses
    {
        CrlSign = 0x2,
        KeyCertSign = 0x4,
    }
}

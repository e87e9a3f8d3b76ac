namespace Rebex.Security.Certificates
{
    using System;

    /// <summary>
    /// Certificate validation status flags; Ok is none. The low bits are the native chain status
    /// bits; CryptoApi.MapFlags moves the native weak-signature, distrust and critical-extension
    /// bits up to the ones here, and the rest lie above 32 bits.
    /// </summary>
    [Flags]
    public enum ValidationStatus : long
    {
        Ok = 0,
        TimeNotValid = 0x1,
        Revoked = 0x4,
        SignatureNotValid = 0x8,
        WrongUsage = 0x10,
        RootNotTrusted = 0x20,
        UnknownRev = 0x40,
        InvalidExtension = 0x100,
        InvalidBasicConstraints = 0x400,
        IncompleteChain = 0x10000,
        OfflineRev = 0x1000000,
        NotTrusted = 0x100000000,
        InvalidChain = 0x200000000,
        UnknownCriticalExtension = 0x400000000,
        Malformed = 0x800000000,
        PathTooLong = 0x1000000000,
        UnsupportedSignatureAlgorithm = 0x2000000000,
        ExplicitDistrust = 0x8000000000,
        WeakAlgorithm = 0x40000000000,
    }
}

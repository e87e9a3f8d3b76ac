namespace Rebex.Security.Certificates
{
    using System;

    /// <summary>
    /// Options of certificate chain validation. The low bits follow the native chain policy
    /// flags (0x100, 0x400 and 0x800 tolerate unknown revocation of the end entity, the
    /// intermediates and the root).
    /// </summary>
    [Flags]
    public enum ValidationOptions
    {
        None = 0,
        IgnoreTimeNotValid = 0x1,
        IgnoreInvalidBasicConstraints = 0x8,
        AllowUnknownCa = 0x10,
        IgnoreWrongUsage = 0x20,
        IgnoreInvalidChain = 0x1000,
        UseCacheOnly = 0x10000000,
        SkipRevocationCheck = 0x20000000,
    }
}

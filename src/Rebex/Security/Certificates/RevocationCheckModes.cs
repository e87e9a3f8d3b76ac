/*
 * Flags enum of revocation checks; Ocsp | Crl gives 3, which selects both.
 */
namespace Rebex.Security.Certificates
{
    using System;

    [Flags]
    public enum RevocationCheckModes
    {
        Ocsp = 1,
        Crl = 2,
    }
}

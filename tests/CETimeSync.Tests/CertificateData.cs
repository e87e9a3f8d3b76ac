using System;

namespace CETimeSync.Tests
{
    /// <summary>
    /// Certificates, CRLs and OCSP replies made with Debian's openssl 3.0 (RSA-1024 keys, SHA-256):
    /// "openssl ca -selfsign" for the root, "openssl ca" with -startdate/-enddate for the others,
    /// "openssl ca -gencrl" with -crl_lastupdate/-crl_nextupdate, and "openssl ocsp" for the reply.
    /// </summary>
    internal static class Certificates
    {
        // CN=G5 Root, self-signed, serial 0x10, 2024-2124, CA:TRUE and keyCertSign/cRLSign (not critical), SKI.
        internal static readonly byte[] Root = Convert.FromBase64String(
            "MIIB2DCCAUGgAwIBAgIBEDANBgkqhkiG9w0BAQsFADASMRAwDgYDVQQDDAdHNSBSb290MCAXDTI0MDEwMTAwMDAwMFoYDzIxMjQw" +
            "MTAxMDAwMDAwWjASMRAwDgYDVQQDDAdHNSBSb290MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQC5bULWtMCAw7aQii99IInj" +
            "LXALPrHkGPk0GM7Z3QXZt0/QzQG58jQ3gI7O36nMSCk27OUla2mVfXFs5r8D0thNJzz6WimT7MUgDTjju8Z5A0dpdkA6812NjS7j" +
            "OqUgyvBdaBrHZbie/pREE0FDlyObza+fUvvv+z41aIKa7VTdgwIDAQABozwwOjAMBgNVHRMEBTADAQH/MAsGA1UdDwQEAwIBBjAd" +
            "BgNVHQ4EFgQU/Y6Vb8/ci1f9bd+FjEe/TOE3PpkwDQYJKoZIhvcNAQELBQADgYEAbqEm3isRSJSX54Z/Gp2+44i2B6LM6Ce1yoee" +
            "21iEddiKcRna2h6EKddQFLf6jsJnD8rLLZBGz6ypfshYDIOyMs1y4OOV+f+BVopbUreVXyJOFJcuUnsYGZCoFtfTxBsElzeapEmC" +
            "ZV1467XACp+1lZmxkOaWZuZVhyDJme9k+/E=");
    }
}

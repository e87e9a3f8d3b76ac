using System;

namespace CETimeSync.Tests
{
    /// <summary>
    /// Certificates, CRLs and OCSP messages made with Debian's openssl 3.0 (RSA-1024 keys, SHA-256
    /// signatures; the machine's clock read 2026-12-14): "openssl ca -selfsign" and "openssl ca"
    /// with -startdate/-enddate and an extension section each, "openssl ca -revoke" and
    /// "-gencrl" with -crl_lastupdate/-crl_nextupdate, and "openssl ocsp" for the request and the
    /// reply (the responder reading the CA's index file).
    /// </summary>
    internal static class Certificates
    {
        // Root: self-signed, serial 0x10, 2024-2124, basicConstraints CA:TRUE, keyUsage keyCertSign and cRLSign, subject key id.
        internal static readonly byte[] Root = Convert.FromBase64String(
            "MIIB2DCCAUGgAwIBAgIBEDANBgkqhkiG9w0BAQsFADASMRAwDgYDVQQDDAdHNSBSb290MCAXDTI0MDEwMTAwMDAwMFoYDzIxMjQw" +
            "MTAxMDAwMDAwWjASMRAwDgYDVQQDDAdHNSBSb290MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQC5bULWtMCAw7aQii99IInj" +
            "LXALPrHkGPk0GM7Z3QXZt0/QzQG58jQ3gI7O36nMSCk27OUla2mVfXFs5r8D0thNJzz6WimT7MUgDTjju8Z5A0dpdkA6812NjS7j" +
            "OqUgyvBdaBrHZbie/pREE0FDlyObza+fUvvv+z41aIKa7VTdgwIDAQABozwwOjAMBgNVHRMEBTADAQH/MAsGA1UdDwQEAwIBBjAd" +
            "BgNVHQ4EFgQU/Y6Vb8/ci1f9bd+FjEe/TOE3PpkwDQYJKoZIhvcNAQELBQADgYEAbqEm3isRSJSX54Z/Gp2+44i2B6LM6Ce1yoee" +
            "21iEddiKcRna2h6EKddQFLf6jsJnD8rLLZBGz6ypfshYDIOyMs1y4OOV+f+BVopbUreVXyJOFJcuUnsYGZCoFtfTxBsElzeapEmC" +
            "ZV1467XACp+1lZmxkOaWZuZVhyDJme9k+/E=");

        // Leaf: issued by Root, serial 0x11, 2024-2124, CA:FALSE, key ids, extended key usage OCSPSigning.
        internal static readonly byte[] Leaf = Convert.FromBase64String(
            "MIIB/jCCAWegAwIBAgIBETANBgkqhkiG9w0BAQsFADASMRAwDgYDVQQDDAdHNSBSb290MCAXDTI0MDEwMTAwMDAwMFoYDzIxMjQw" +
            "MTAxMDAwMDAwWjASMRAwDgYDVQQDDAdHNSBMZWFmMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCrtFDONHURWO9NZUBD3tMd" +
            "t1ybEsexJeVvOi+nH9yM7Ms0s1TStONlX6RiAQ6pxCfZWZH87Nlwzad0WPFgTm/ffRAmmkD25wK/WqIbl14N27x62kwLq4O98W4V" +
            "0YxVlTDoSiba/PQmYpuc8R0f+pcAoEKVb4yP3HJYfhiSlVwE4wIDAQABo2IwYDAJBgNVHRMEAjAAMB0GA1UdDgQWBBTz4kq+L+Vv" +
            "fQ9zy5Do2aaOs9x5JzAfBgNVHSMEGDAWgBT9jpVvz9yLV/1t34WMR79M4Tc+mTATBgNVHSUEDDAKBggrBgEFBQcDCTANBgkqhkiG" +
            "9w0BAQsFAAOBgQA6I48XSf6A8OMGzLQpSz49BP3KgOmc7p2XBjfd+VzFwKZ/s3zTK2g2TMEo4Qu//lEtd7mZbEEKhagiAMsPUfz8" +
            "ugQiIxen5uAnVjtu9H7q2RdrNNmX6g6skuIA2+aVZJ8gltUUtlmEQTKrwyn6H3i9EzEPsKPgmVZY7CvjtyxqGA==");

        // Expired: self-signed (leaf key), serial 0x13, 2020-2021, extensions as Root.
        internal static readonly byte[] Expired = Convert.FromBase64String(
            "MIIB3DCCAUWgAwIBAgIBEzANBgkqhkiG9w0BAQsFADAVMRMwEQYDVQQDDApHNSBFeHBpcmVkMB4XDTIwMDEwMTAwMDAwMFoXDTIx" +
            "MDEwMTAwMDAwMFowFTETMBEGA1UEAwwKRzUgRXhwaXJlZDCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEAq7RQzjR1EVjvTWVA" +
            "Q97THbdcmxLHsSXlbzovpx/cjOzLNLNU0rTjZV+kYgEOqcQn2VmR/OzZcM2ndFjxYE5v330QJppA9ucCv1qiG5deDdu8etpMC6uD" +
            "vfFuFdGMVZUw6Eom2vz0JmKbnPEdH/qXAKBClW+Mj9xyWH4YkpVcBOMCAwEAAaM8MDowDAYDVR0TBAUwAwEB/zALBgNVHQ8EBAMC" +
            "AQYwHQYDVR0OBBYEFPPiSr4v5W99D3PLkOjZpo6z3HknMA0GCSqGSIb3DQEBCwUAA4GBADUNsBLRg58AI29WkJgVGBUwKJInvDWX" +
            "rkjhgvcS6HG5UpWpfkcshTGI/0ykcmcMtNTWdbbUcU7mdg/dMp96cZ/kdvCWwr3Av3jeTHMOmXXKZ9X0qXGCyJ876eUIk1Oy+/aX" +
            "kWJ0MbmLQjnMinzmQtnz9bZiAXhNkHEQtvB1mDgr");

        // Odd: self-signed (leaf key), serial 0x14, 2024-2124, only keyUsage digitalSignature, critical.
        internal static readonly byte[] Odd = Convert.FromBase64String(
            "MIIByzCCATSgAwIBAgIBFDANBgkqhkiG9w0BAQsFADARMQ8wDQYDVQQDDAZHNSBPZGQwIBcNMjQwMTAxMDAwMDAwWhgPMjEyNDAx" +
            "MDEwMDAwMDBaMBExDzANBgNVBAMMBkc1IE9kZDCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEAq7RQzjR1EVjvTWVAQ97THbdc" +
            "mxLHsSXlbzovpx/cjOzLNLNU0rTjZV+kYgEOqcQn2VmR/OzZcM2ndFjxYE5v330QJppA9ucCv1qiG5deDdu8etpMC6uDvfFuFdGM" +
            "VZUw6Eom2vz0JmKbnPEdH/qXAKBClW+Mj9xyWH4YkpVcBOMCAwEAAaMxMC8wDgYDVR0PAQH/BAQDAgeAMB0GA1UdDgQWBBTz4kq+" +
            "L+VvfQ9zy5Do2aaOs9x5JzANBgkqhkiG9w0BAQsFAAOBgQBVXUgxEabn5yXmOfbrc0ZpRTPYvUHTuf0CILWCOxs6u58uzhm/Xybd" +
            "ixko3ncLJ26rLEmFlbVfeYNX/sYbEQG2o2tq0gPAM7I45XUNx602Sv+oANgPYHWPGp21rCda30zr0MV+XcCiCTTUqVDuRusxx89O" +
            "3RpfFKWDxc/AwIW3Nw==");

        // Mismatch: Root's subject again, issued by Root to the leaf key, serial 0x12, CA:TRUE, no key usage; its authority key id is Root's.
        internal static readonly byte[] Mismatch = Convert.FromBase64String(
            "MIIB7DCCAVWgAwIBAgIBEjANBgkqhkiG9w0BAQsFADASMRAwDgYDVQQDDAdHNSBSb290MCAXDTI0MDEwMTAwMDAwMFoYDzIxMjQw" +
            "MTAxMDAwMDAwWjASMRAwDgYDVQQDDAdHNSBSb290MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCrtFDONHURWO9NZUBD3tMd" +
            "t1ybEsexJeVvOi+nH9yM7Ms0s1TStONlX6RiAQ6pxCfZWZH87Nlwzad0WPFgTm/ffRAmmkD25wK/WqIbl14N27x62kwLq4O98W4V" +
            "0YxVlTDoSiba/PQmYpuc8R0f+pcAoEKVb4yP3HJYfhiSlVwE4wIDAQABo1AwTjAMBgNVHRMEBTADAQH/MB0GA1UdDgQWBBTz4kq+" +
            "L+VvfQ9zy5Do2aaOs9x5JzAfBgNVHSMEGDAWgBT9jpVvz9yLV/1t34WMR79M4Tc+mTANBgkqhkiG9w0BAQsFAAOBgQBfibZcl8wg" +
            "8ORaya/EMUf6SBTDwBa/R7ymlEMo6jjVeff6qnT1p5Ts/yJXBRgG5AQmGDlmetyJ+L7hEhg7wk1xYU0bRA/Vts7mbpQYg/IIm8aS" +
            "Ie8yeq+Ozey/E4ANrxl/v5NpJ5GBke5NDuHuB7BFk/ELxG/m9b9tYvsD41NYIQ==");

        // CRL of Root, 2024-2124, serial 0x12 revoked (keyCompromise).
        internal static readonly byte[] Crl = Convert.FromBase64String(
            "MIIBMTCBmwIBATANBgkqhkiG9w0BAQsFADASMRAwDgYDVQQDDAdHNSBSb290Fw0yNDAxMDEwMDAwMDBaGA8yMTI0MDEwMTAwMDAw" +
            "MFowIjAgAgESFw0yNjEyMTQwMDM1MzhaMAwwCgYDVR0VBAMKAQGgLzAtMB8GA1UdIwQYMBaAFP2OlW/P3ItX/W3fhYxHv0zhNz6Z" +
            "MAoGA1UdFAQDAgEBMA0GCSqGSIb3DQEBCwUAA4GBADdYJWrprp48DfRLfoBNEqAEbK6fMie8C5CKLBWnvOvVxgI4wLua4nQ72QIh" +
            "fCYpuazsf9JT51Os6lhUBUqsj2fir6nvljgltzkHRtePVBzVg9JAy9D7OSIxc5rJPgx77jSTq2aKhFogwNFogiCZ4c1f785Uf1vF" +
            "1z1/hY5E2zdU");

        // The same CRL issued for 2020-2021.
        internal static readonly byte[] OldCrl = Convert.FromBase64String(
            "MIIBLzCBmQIBATANBgkqhkiG9w0BAQsFADASMRAwDgYDVQQDDAdHNSBSb290Fw0yMDAxMDEwMDAwMDBaFw0yMTAxMDEwMDAwMDBa" +
            "MCIwIAIBEhcNMjYxMjE0MDAzNTM4WjAMMAoGA1UdFQQDCgEBoC8wLTAfBgNVHSMEGDAWgBT9jpVvz9yLV/1t34WMR79M4Tc+mTAK" +
            "BgNVHRQEAwIBAjANBgkqhkiG9w0BAQsFAAOBgQB428zh0fAtugaH9iyQwWmSAMaBthaPdsAGBedNT6HXcT2Uc78tp1gqUd9wL3AN" +
            "gRabdl4o2hK2LoGUEY05J/0xxtRxpJyXrvrHbG2zOroiWzdc4e3DnlhU0vD0g4WE3d+UNlYQ7YNjHBAgCHW0J9uRsyCAnxRGKp7n" +
            "GreQK6Y+9g==");

        // "openssl ocsp -issuer root.pem -serial 0x11 -no_nonce -reqout": SHA-1 CertID of 0x11 under Root.
        internal static readonly byte[] OcspRequest = Convert.FromBase64String(
            "MEIwQDA+MDwwOjAJBgUrDgMCGgUABBTU5axUhZoLIAxc6Fj7QhO7l8MN4AQU/Y6Vb8/ci1f9bd+FjEe/TOE3PpkCARE=");

        // "openssl ocsp -index ... -rsigner root.pem -ndays 36500" to a request with a nonce: 0x11 good, signed by Root (sent along).
        internal static readonly byte[] OcspResponse = Convert.FromBase64String(
            "MIIDSgoBAKCCA0MwggM/BgkrBgEFBQcwAQEEggMwMIIDLDCBsqEUMBIxEDAOBgNVBAMMB0c1IFJvb3QYDzIwMjYxMjE0MDAzNTM4" +
            "WjBkMGIwOjAJBgUrDgMCGgUABBTU5axUhZoLIAxc6Fj7QhO7l8MN4AQU/Y6Vb8/ci1f9bd+FjEe/TOE3PpkCARGAABgPMjAyNjEy" +
            "MTQwMDM1MzhaoBEYDzIxMjYxMTIwMDAzNTM4WqEjMCEwHwYJKwYBBQUHMAECBBIEEMTUGk7X8JegIxXxhuW9yhowDQYJKoZIhvcN" +
            "AQELBQADgYEAZSa9P+XR70Dy633CatIKyAlCrSLk1IWpBvevK0n5CNGKsIzEWK5ltZdYvcuQVKBiOh9aGZKTU8aHYWticsBgm1nE" +
            "uOwlqG+GX75fdh7rMrGLZ43tXAgWeZ/r+4j/4BocKj83kfHmQo+UK6cIIQorjZgBqBd7AwLQZRriab3Wmc+gggHgMIIB3DCCAdgw" +
            "ggFBoAMCAQICARAwDQYJKoZIhvcNAQELBQAwEjEQMA4GA1UEAwwHRzUgUm9vdDAgFw0yNDAxMDEwMDAwMDBaGA8yMTI0MDEwMTAw" +
            "MDAwMFowEjEQMA4GA1UEAwwHRzUgUm9vdDCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEAuW1C1rTAgMO2kIovfSCJ4y1wCz6x" +
            "5Bj5NBjO2d0F2bdP0M0BufI0N4COzt+pzEgpNuzlJWtplX1xbOa/A9LYTSc8+lopk+zFIA0447vGeQNHaXZAOvNdjY0u4zqlIMrw" +
            "XWgax2W4nv6URBNBQ5cjm82vn1L77/s+NWiCmu1U3YMCAwEAAaM8MDowDAYDVR0TBAUwAwEB/zALBgNVHQ8EBAMCAQYwHQYDVR0O" +
            "BBYEFP2OlW/P3ItX/W3fhYxHv0zhNz6ZMA0GCSqGSIb3DQEBCwUAA4GBAG6hJt4rEUiUl+eGfxqdvuOItgeizOgntcqHnttYhHXY" +
            "inEZ2toehCnXUBS3+o7CZw/Kyy2QRs+sqX7IWAyDsjLNcuDjlfn/gVaKW1K3lV8iThSXLlJ7GBmQqBbX08QbBJc3mqRJgmVdeOu1" +
            "wAqftZWZsZDmlmbmVYcgyZnvZPvx");
    }
}

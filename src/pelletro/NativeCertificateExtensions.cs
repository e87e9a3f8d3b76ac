/*
 * Adds an extension method that returns a NativeCertificate's native context handle, read from its
 * Handle property.
 */
using System;
using System.Security.Cryptography;
using Rebex;
using Rebex.Security.Certificates;

namespace pelletro
{
    static class NativeCertificateExtensions
    {
        public static IntPtr GetHandle(this NativeCertificate value)
        {
            return value.Handle;
        }
    }
}

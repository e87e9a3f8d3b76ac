namespace pelletro
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Windows CryptoAPI calls (crypt32.dll, advapi32.dll) on certificate keys.
    /// </summary>
    internal static partial class CertificateNativeMethods
    {
        /// <summary>
        /// CRYPT_KEY_PROV_INFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct CryptKeyProvInfo
        {
            /// <summary>pwszContainerName.</summary>
            public IntPtr ContainerName;
            /// <summary>pwszProvName.</summary>
            public IntPtr ProviderName;
            /// <summary>dwProvType.</summary>
            public int ProviderType;
            /// <summary>dwFlags.</summary>
            public uint Flags;
            public uint cProvParam;
            public IntPtr rgProvParam;
            /// <summary>dwKeySpec.</summary>
            public int KeySpec;
        }

        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CertGetCertificateContextProperty(IntPtr pCertContext, uint dwPropId, IntPtr pvData, out int pcbData);

        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CertSetCertificateContextProperty(IntPtr pCertContext, uint dwPropId, uint dwFlags, ref CryptKeyProvInfo pvData);

        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CryptAcquireCertificatePrivateKey(IntPtr pCert, uint dwFlags, IntPtr pvReserved, out IntPtr phCryptProv, out int pdwKeySpec, out int pfCallerFreeProv);

        /// <summary>CryptAcquireContext.</summary>
        [DllImport("advapi32.dll", EntryPoint = "CryptAcquireContextW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CryptAcquireContext(out IntPtr phProv, string pszContainer, string pszProvider, int dwProvType, uint dwFlags);

        /// <summary>
        /// Frees a certificate context (crypt32.dll).
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CertFreeCertificateContext(IntPtr pCertContext);
    }
}

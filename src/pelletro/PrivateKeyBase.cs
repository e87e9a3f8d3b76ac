/*
 * Wraps a certificate's private key behind an abstract disposable base, with a Windows-specific
 * subclass that uses the native certificate-store functions. PrivateKeyBase sends both Dispose and
 * the finalizer through one guarded path to the subclass's ReleaseKey. CspPrivateKey translates a
 * certificate's key-provider property to and from CspParameters. AcquirePrivateKey opens the key
 * as a CryptoApiPrivateKey, which fetches its CSP details later through a delegate bound to a
 * holder object. Failures raise CryptographicException carrying the Win32 error code, or return
 * null when throwOnError is false.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Certificates;
namespace pelletro
{
    internal abstract class PrivateKeyBase : IDisposable
    {
        /// <summary>
        /// Set only after ReleaseKey returns, so a ReleaseKey that throws leaves the object
        /// undisposed, and a later Dispose or the finalizer calls it again.
        /// </summary>
        private bool disposed;

        protected PrivateKeyBase()
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
        }

        public abstract PrivateKeyInfo GetPrivateKeyInfo(bool silent);
        public abstract CspParameters GetCspParameters();
        public abstract bool SupportsSignature(sdpbi algorithm);
        public abstract byte[] Sign(byte[] data, sdpbi algorithm);
        public abstract bool SupportsDecryption(ltnpf padding);
        public abstract byte[] Decrypt(byte[] data, ltnpf padding);
        protected abstract void ReleaseKey();

        protected void CheckNotDisposed()
        {
            if (disposed) { throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75236)); }
        }
        /// <summary>
        /// Runs only if Dispose was never called, so ReleaseKey may execute on the finalizer
        /// thread.
        /// </summary>
        ~PrivateKeyBase()
        {
            DisposeCore();
        }
        public void Dispose()
        {
            DisposeCore();
            GC.SuppressFinalize(this);
        }
        private void DisposeCore()
        {
            // Repeated Dispose calls become harmless no-ops.
            if (!disposed)
            {
                ReleaseKey();
                disposed = true;
            }
        }
    }
    [tihti("windows")]
    internal abstract class CspPrivateKey : PrivateKeyBase
    {
        /// <summary>
        /// AcquirePrivateKey binds this to CertificateHolder.GetCspParameters, which rereads the
        /// certificate's property on every call.
        /// </summary>
        private readonly Func<CspParameters> getParameters;

        protected CspPrivateKey(Func<CspParameters> getInfo)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            getParameters = getInfo;
        }
        public override CspParameters GetCspParameters()
        {
            CspParameters cspParameters = getParameters();
            // A property with no container name yields null rather than parameters that name no
            // key.
            if (cspParameters.KeyContainerName == null) return null;
            // A fresh copy lets callers change the result without affecting the object the
            // delegate returned.
            CspParameters cspParameters2 = new CspParameters(cspParameters.ProviderType, cspParameters.ProviderName, cspParameters.KeyContainerName);
            cspParameters2.KeyNumber = cspParameters.KeyNumber;
            cspParameters2.Flags = cspParameters.Flags;
            return cspParameters2;
        }
        public static CspParameters GetKeyProvInfo(Certificate certificate, bool throwOnError)
        {
            IntPtr handle = certificate.Handle;
            int pcbData = 0;
            // The first call passes no buffer and only learns the required size in pcbData; the
            // second call fills a buffer of that size.
            if (CertificateNativeMethods.CertGetCertificateContextProperty(handle, 2u, IntPtr.Zero, out pcbData) == false)
            {
                // With throwOnError false, any failure to read the property returns null.
                if (!throwOnError) return null;
                throw new CryptographicException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75284), Marshal.GetLastWin32Error()));
            }
            using (MemoryBlock buffer = new MemoryBlock(pcbData))
            {
                if (CertificateNativeMethods.CertGetCertificateContextProperty(handle, 2u, buffer.GetPointer(), out pcbData) == false)
                {
                    if (!throwOnError) return null;
                    throw new CryptographicException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75284), Marshal.GetLastWin32Error()));
                }
                // The names are copied out inside the using block because the struct's pointers
                // refer to memory that is freed when the MemoryBlock is disposed.
                CertificateNativeMethods.CryptKeyProvInfo keyProvInfo = (CertificateNativeMethods.CryptKeyProvInfo)Marshal.PtrToStructure(buffer.GetPointer(), typeof(CertificateNativeMethods.CryptKeyProvInfo));
                CspParameters cspParameters = new CspParameters();
                cspParameters.ProviderName = Marshal.PtrToStringUni(keyProvInfo.ProviderName);
                cspParameters.KeyContainerName = Marshal.PtrToStringUni(keyProvInfo.ContainerName);
                cspParameters.ProviderType = keyProvInfo.ProviderType;
                cspParameters.KeyNumber = keyProvInfo.KeySpec;
                cspParameters.Flags = CspProviderFlags.UseExistingKey;
                // SetKeyProvInfo writes the same 0x20 bit back, so the machine-store setting
                // survives a round trip.
                if ((keyProvInfo.Flags & 0x20) != 0) cspParameters.Flags |= CspProviderFlags.UseMachineKeyStore;
                return cspParameters;
            }
        }
        public static void DeleteKeyContainer(CspParameters parameters, bool throwOnError)
        {
            // The native call runs only when this check returns true; otherwise the method does
            // nothing.
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(1624))
            {
                uint num = 80u;
                if ((parameters.Flags & CspProviderFlags.UseMachineKeyStore) != 0) { num |= 0x20u; }
                if (CertificateNativeMethods.CryptAcquireContext(out IntPtr phProv, parameters.KeyContainerName, parameters.ProviderName, parameters.ProviderType, num) == false)
                {
                    int lastWin32Error = Marshal.GetLastWin32Error();
                    // This one error code returns quietly even when throwOnError is true.
                    if (lastWin32Error == -2146893802) return;
                    if (!throwOnError) return;
                    throw new CryptographicException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75376), lastWin32Error));
                }
            }
        }
        public static CspPrivateKey AcquirePrivateKey(Certificate certificate, bool silent, bool throwOnError, out int errorCode)
        {
            // The holder keeps the certificate so the returned key can reread its provider
            // settings later.
            CertificateHolder holder = new CertificateHolder();
            holder.Certificate = certificate;
            // It stays 0 when the native call is skipped, so with throwOnError true that path
            // throws the formatted message with 0.
            errorCode = 0;
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(1628) == false)
            {
                uint num = 0u;
                if (silent) { num |= 0x40; }
                if (CertificateNativeMethods.CryptAcquireCertificatePrivateKey(holder.Certificate.Handle, num, IntPtr.Zero, out IntPtr phCryptProv, out int pdwKeySpec, out int pfCallerFreeProvOrNCryptKey))
                {
                    Func<CspParameters> getInfo = new Func<CspParameters>(holder.GetCspParameters);
                    bool callerFree = pfCallerFreeProvOrNCryptKey != 0;
                    return new CryptoApiPrivateKey(phCryptProv, getInfo, holder.Certificate.KeyAlgorithm, pdwKeySpec, callerFree);
                }
                errorCode = Marshal.GetLastWin32Error();
            }
            // With throwOnError false the caller gets null and can inspect errorCode.
            if (throwOnError == false) return null;
            // -2146893790 throws the last message, -2146885621 throws the fixed one at the inner
            // throw, and any other code, such as 5, gets the formatted message that includes the
            // code.
            if (errorCode != -2146893790)
            {
                if (errorCode != -2146885621) throw new CryptographicException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75618), errorCode));
                throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75534));
            }
            throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75460));
        }
        public static void SetKeyProvInfo(Certificate certificate, CspParameters parameters)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(1632) == false)
            {
                CertificateNativeMethods.CryptKeyProvInfo pData = default(CertificateNativeMethods.CryptKeyProvInfo);
                // Copying the names into native memory lets the struct point at them during the
                // call.
                MemoryBlock providerNameBuffer = MemoryBlock.FromString(parameters.ProviderName);
                MemoryBlock containerNameBuffer = MemoryBlock.FromString(parameters.KeyContainerName);
                pData.ProviderName = providerNameBuffer.GetPointer();
                pData.ContainerName = containerNameBuffer.GetPointer();
                pData.ProviderType = parameters.ProviderType;
                pData.KeySpec = parameters.KeyNumber;
                // Only the machine-store flag is carried over, as 32, the bit GetKeyProvInfo
                // tests.
                pData.Flags = (((parameters.Flags & CspProviderFlags.UseMachineKeyStore) != 0) ? 32u : 0u);
                // Unlike the other helpers, this one takes no throwOnError and throws on any
                // failure.
                if (CertificateNativeMethods.CertSetCertificateContextProperty(certificate.Handle, 2u, 0u, ref pData) == false)
                {
                    throw new CryptographicException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(75756), Marshal.GetLastWin32Error()));
                }
            }
        }

        private sealed class CertificateHolder
        {
            public Certificate Certificate;

            public CertificateHolder()
            {
                eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            }

            public CspParameters GetCspParameters()
            {
                // Because throwOnError is true here, an unreadable property throws, so
                // CspPrivateKey.GetCspParameters never receives null from this delegate.
                return CspPrivateKey.GetKeyProvInfo(Certificate, true);
            }
        }
    }
}

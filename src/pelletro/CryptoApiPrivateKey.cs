namespace pelletro
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;
    using KeyAlgorithm = Rebex.Security.Certificates.KeyAlgorithm;

    /// <summary>
    /// A certificate's private key in a CryptoAPI provider: signs hashes and decrypts with the
    /// key the provider holds; the key cannot be exported.
    /// </summary>
    internal sealed class CryptoApiPrivateKey : CspPrivateKey
    {
        private const int HP_HASHVAL = 2;

        private readonly IntPtr provider;
        private readonly KeyAlgorithm keyAlgorithm;
        private readonly int keySpec;
        private readonly bool callerFree;

        public CryptoApiPrivateKey(IntPtr provider, Func<CspParameters> getInfo, KeyAlgorithm keyAlgorithm, int keySpec, bool callerFree)
            : base(getInfo)
        {
            this.provider = provider;
            this.keyAlgorithm = keyAlgorithm;
            this.keySpec = keySpec;
            this.callerFree = callerFree;
        }

        public override PrivateKeyInfo GetPrivateKeyInfo(bool silent)
        {
            CheckNotDisposed();
            throw new CryptographicException("The private key of the certificate cannot be exported.");
        }

        public override bool SupportsSignature(sdpbi algorithm)
        {
            return (keyAlgorithm == KeyAlgorithm.RSA && algorithm.yzbhn == kuaix.xxxwd) || keyAlgorithm == KeyAlgorithm.DSA;
        }

        /// <summary>
        /// Signs the hash; CryptoAPI gives the signature little-endian, so it is reversed.
        /// </summary>
        public override byte[] Sign(byte[] data, sdpbi algorithm)
        {
            CheckNotDisposed();
            IntPtr hash;
            if (CryptoApi.CreateHash(provider, GetAlgId(algorithm.tbklz), IntPtr.Zero, 0, out hash) == 0)
                throw new CryptographicException(Marshal.GetLastWin32Error());
            try
            {
                if (CryptoApi.SetHashParam(hash, HP_HASHVAL, data, 0) == 0)
                    throw new CryptographicException(Marshal.GetLastWin32Error());
                int length = 0;
                if (CryptoApi.SignHash(hash, keySpec, IntPtr.Zero, 0, null, ref length) == 0)
                    throw new CryptographicException(Marshal.GetLastWin32Error());
                byte[] signature = new byte[length];
                if (CryptoApi.SignHash(hash, keySpec, IntPtr.Zero, 0, signature, ref length) == 0)
                    throw new CryptographicException(Marshal.GetLastWin32Error());
                Array.Reverse(signature, 0, length);
                return signature;
            }
            finally
            {
                CryptoApi.DestroyHash(hash);
            }
        }

        public override bool SupportsDecryption(ltnpf padding)
        {
            return keyAlgorithm == KeyAlgorithm.RSA;
        }

        /// <summary>
        /// Decrypts PKCS #1 v1.5 encrypted data; CryptoAPI takes it little-endian.
        /// </summary>
        public override byte[] Decrypt(byte[] data, ltnpf padding)
        {
            CheckNotDisposed();
            IntPtr key;
            if (CryptoApi.GetUserKey(provider, (uint)keySpec, out key) == 0)
                throw new CryptographicException(Marshal.GetLastWin32Error());
            try
            {
                byte[] buffer = (byte[])data.Clone();
                Array.Reverse(buffer);
                int length = buffer.Length;
                if (CryptoApi.Decrypt(key, IntPtr.Zero, 1, 0, buffer, ref length) == 0)
                    throw new CryptographicException(Marshal.GetLastWin32Error());
                byte[] result = new byte[length];
                Buffer.BlockCopy(buffer, 0, result, 0, length);
                return result;
            }
            finally
            {
                CryptoApi.DestroyKey(key);
            }
        }

        protected override void ReleaseKey()
        {
            if (callerFree)
                CryptoApi.ReleaseContext(provider, 0);
        }

        /// <summary>
        /// The CryptoAPI ALG_ID of a hash.
        /// </summary>
        private static int GetAlgId(SignatureHashAlgorithm hashAlgorithm)
        {
            switch (hashAlgorithm)
            {
                case SignatureHashAlgorithm.MD5:
                    return CryptoApi.CalgMd5;
                case SignatureHashAlgorithm.SHA1:
                    return CryptoApi.CalgSha1;
                case SignatureHashAlgorithm.SHA256:
                    return CryptoApi.CalgSha256;
                case SignatureHashAlgorithm.SHA384:
                    return CryptoApi.CalgSha384;
                case SignatureHashAlgorithm.SHA512:
                    return CryptoApi.CalgSha512;
                default:
                    throw new CryptographicException("Unsupported hash algorithm.");
            }
        }
    }
}

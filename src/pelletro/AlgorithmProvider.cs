/*
 * Resolves asymmetric key factories for algorithm keys and wraps pluggable handler objects as
 * keys. Handlers registered through AddCustomHandler sit in one shared, locked list.
 * FindKeyFactory asks them first, unless FIPS-only mode is on, then tries gskdg.upoyp, Ed25519Key,
 * RSAManaged and DSAManaged in that order, and GetKeyFactory turns a miss into an exception chosen
 * from the key text. SignatureFormatConverter reshapes DSA and ECDsa signatures between raw and
 * SSH form, with widths taken from the key. CustomProviderKey passes key loading, export, signing
 * and verification to a provider's methods, resizing hashes to the provider's own hash algorithm.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pelletro
{
    /// <summary>
    /// Rebex algorithm provider.
    /// </summary>
    internal static class AlgorithmProvider
    {
        #region Custom algorithm handlers

        /// <summary>
        /// Shared by every caller and locked on itself. Handlers are asked in the order they were
        /// registered.
        /// </summary>
        private static readonly IList<Func<string, object>> customHandlers = new List<Func<string, object>>();
        /// <summary>
        /// Adds a custom algorithm handler.
        /// </summary>
        public static void AddCustomHandler(Func<string, object> handler)
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            // A handler that compares equal to one already in the list is ignored, so registering
            // it twice does not make it run twice per lookup.
            lock (customHandlers)
            {
                foreach (var item in customHandlers)
                {
                    if (item == handler) return;
                }
                customHandlers.Add(handler);
            }
        }

        /// <summary>
        /// Returns the first non-null object any handler gives for the key, or null when all
        /// decline. Handlers run while the lock is held, so registrations from other threads wait
        /// until the search ends.
        /// </summary>
        private static object FindCustom(string key)
        {
            lock (customHandlers)
            {
                foreach (var item in customHandlers)
                {
                    // Only the exact, case-sensitive key "PrivateKey" is passed to handlers as
                    // "private"; every other key passes unchanged.
                    var k = key.Equals("PrivateKey", StringComparison.Ordinal) ? "private" : key;
                    var instance = item(k);
                    if (instance != null) return instance;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Determines how the specified algorithm is handled.
        /// </summary>
        public static cofia vggbq(string key)
        {
            // Classifies a key. Null gives fdnuh. Keys starting with "hmac(" or "umac(" in any
            // case give ifshm, so "HMAC(SHA256)" gives ifshm. Outside FIPS-only mode, a key some
            // custom handler accepts, or "zlib", also gives ifshm. Everything else falls through
            // to fdnuh.
            object custom;
            if (key == null)
                return cofia.fdnuh;
            else if (key.StartsWith("hmac(", StringComparison.OrdinalIgnoreCase))
                return cofia.ifshm;
            else if (key.StartsWith("umac(", StringComparison.OrdinalIgnoreCase))
                return cofia.ifshm;
            else if (!CryptoHelper.UseFipsAlgorithmsOnly)
            {
                // The handler's object is used only as a yes/no test here and is then dropped;
                // handlers still run, so they should have no side effects.
                custom = FindCustom(key);
                if (custom != null)
                    return cofia.ifshm;
                else if (key.Equals("zlib", StringComparison.OrdinalIgnoreCase)) return cofia.ifshm;
            }

            return cofia.fdnuh;
        }

        private static Exception CreateNotAvailableException(string key)
        {
            string contains;

            if (CryptoHelper.UseFipsAlgorithmsOnly)
            {
                if (key.IndexOf("ed25519", StringComparison.OrdinalIgnoreCase) >= 0)
                    return new CryptographicException("Ed25519 is not supported by the FIPS version.");
                contains = "in the FIPS version of Rebex cryptography algorithms.";
            }
            else
            {
                contains = "in the currently loaded configuration of Rebex cryptography algorithms.";
            }

            if (key.IndexOf("*", StringComparison.OrdinalIgnoreCase) >= 0)
                return new InvalidOperationException("Wildcard " + contains);
            if (key.IndexOf("1.3.101.91", StringComparison.OrdinalIgnoreCase) >= 0)
                return new InvalidOperationException("Ed448 " + contains);
            if (key.IndexOf("1.3.101.112", StringComparison.OrdinalIgnoreCase) >= 0)
                return new InvalidOperationException("Ed25519 " + contains);
            if (key.IndexOf("1.2.840.113549.3.7", StringComparison.OrdinalIgnoreCase) >= 0)
                return new InvalidOperationException("TripleDES (DES-EDE3-CBC) " + contains);

            return new NotSupportedException("Rebex is not able to find any providers for the specified keys. The requested transform is not available in the current Rebex product version.");
        }

        /// <summary>
        /// Returns an algorithm implementation for the specified key or throws if none is available.
        /// </summary>
        public static IKeyFactory GetKeyFactory(string key)
        {
            var result = FindKeyFactory(key);
            // FindKeyFactory has already thrown ArgumentNullException for a null key, so the key
            // is non-null when the exception is built.
            if (result == null) throw CreateNotAvailableException(key);
            return result;
        }

        /// <summary>
        /// For naqnt, the full lookup runs, and a miss raises the key-specific exception from
        /// GetKeyFactory. For kcjru, only RSAManaged and then DSAManaged are tried. Any other mode
        /// leaves the result null and raises the generic NotSupportedException.
        /// </summary>
        public static IKeyFactory GetKeyFactoryForMode(string algorithm, wozaq mode)
        {
            IKeyFactory result = null;
            switch (mode)
            {
                case wozaq.naqnt:
                    result = GetKeyFactory(algorithm);
                    break;
                case wozaq.kcjru:
                    result = RSAManaged.FindKeyFactory(algorithm) ?? (IKeyFactory)DSAManaged.FindKeyFactory(algorithm);
                    break;
            }
            if (result == null) throw new NotSupportedException("Rebex is not able to find any providers for the specified keys. The requested transform is not available in the current Rebex product version.");
            return result;
        }

        /// <summary>
        /// Returns an RSA algorithm implementation for the specified key.
        /// </summary>
        public static IKeyFactory FindRsaKeyFactory(string key)
        {
            // Consults RSAManaged alone; returns null rather than throwing when the key is not an
            // RSA key.
            if (key == null) throw new ArgumentNullException(nameof(key));

            IKeyFactory result = null;

            if (result == null)
                result = RSAManaged.FindKeyFactory(key);

            return result;
        }

        /// <summary>
        /// Returns a public key algorithm implementation for the specified key.
        /// </summary>
        public static IKeyFactory FindPublicKeyFactory(string key)
        {
            // Tries RSAManaged, then gskdg.upoyp. Custom handlers, Ed25519Key and DSAManaged are
            // not asked here.
            if (key == null) throw new ArgumentNullException(nameof(key));

            IKeyFactory result = null;

            if (result == null)
                result = RSAManaged.FindKeyFactory(key);

            if (result == null)
                result = gskdg.upoyp(key);

            return result;
        }

        /// <summary>
        /// Returns an algorithm implementation for the specified key, trying custom handlers first.
        /// </summary>
        public static IKeyFactory FindKeyFactory(string key)
        {
            // The first source that returns non-null wins. A custom handler that accepts a key
            // therefore overrides any built-in implementation of it, except in FIPS-only mode,
            // where handlers are never asked.
            if (key == null) throw new ArgumentNullException(nameof(key));

            IKeyFactory result = null;

            if (!CryptoHelper.UseFipsAlgorithmsOnly)
            {
                var custom = FindCustom(key);
                if (custom != null)
                    result = CustomProviderKey.CreateCustomKeyFactory(key, custom);
            }

            if (result == null)
                result = gskdg.upoyp(key);

            if (result == null)
                result = Ed25519Key.FindKeyFactory(key);

            if (result == null)
                result = RSAManaged.FindKeyFactory(key);

            if (result == null)
                result = DSAManaged.FindKeyFactory(key);

            // Null when no source recognises the key; GetKeyFactory turns that into an exception.
            return result;
        }

        public static DiffieHellman CreateDiffieHellman()
        {
            // Returns a new managed instance on every call; nothing is cached.
            return new DiffieHellmanManaged();
        }
    }

    /// <summary>
    /// Only the Ssh format changes any bytes; every other format returns the array it was given.
    /// </summary>
    internal static class SignatureFormatConverter
    {
        /// <summary>
        /// Converts raw signature to other format if needed.
        /// </summary>
        public static byte[] ConvertFromRaw(
            IAsymmetricKey key,
            byte[] signature,
            SignatureFormat format)
        {
            // For non-Ssh formats the key is never read, so its algorithm does not matter there.
            switch (format)
            {
                case SignatureFormat.Ssh:
                    switch (key.Algorithm)
                    {
                        case AsymmetricKeyAlgorithmId.DSA:
                            // DSA always uses the fixed width 40, whatever the key size.
                            signature = espbl.aligm(signature, 40);
                            break;
                        case AsymmetricKeyAlgorithmId.ECDsa:
                            // The width is two halves of the key size rounded up to whole bytes. A
                            // 521-bit key gives (521+7)/8 = 66 and a buffer of 132; a 256-bit key
                            // gives 32 and 64.
                            var bits = key.KeySize;
                            var numBytes = (bits + 7) / 8;
                            var bufferSize = numBytes * 2;
                            signature = espbl.aligm(signature, bufferSize);
                            break;
                        case AsymmetricKeyAlgorithmId.RSA:
                        // RSA and EdDsa signatures pass through unchanged. Any other algorithm
                        // throws, even though the bytes would not have changed.
                        case AsymmetricKeyAlgorithmId.EdDsa:
                            break;
                        default:
                            throw new CryptographicException("Unsupported key type.");
                    }
                    break;
            }

            return signature;
        }

        /// <summary>
        /// Restores raw signature from other format if needed.
        /// </summary>
        public static byte[] ConvertToRaw(
            IAsymmetricKey key,
            byte[] signature,
            SignatureFormat format)
        {
            switch (format)
            {
                case SignatureFormat.Ssh:
                    switch (key.Algorithm)
                    {
                        case AsymmetricKeyAlgorithmId.DSA:
                            // Reverses the DSA conversion done in ConvertFromRaw; both widths must stay in
                            // step with it.
                            signature = espbl.drsxe(signature, 40);
                            break;
                        case AsymmetricKeyAlgorithmId.ECDsa:
                            // Must use the same width formula as ConvertFromRaw, or a converted
                            // signature will not convert back.
                            var bits = key.KeySize;
                            var numBytes = (bits + 7) / 8;
                            var bufferSize = numBytes * 2;
                            signature = espbl.drsxe(signature, bufferSize);
                            break;
                        case AsymmetricKeyAlgorithmId.RSA:
                        case AsymmetricKeyAlgorithmId.EdDsa:
                            break;
                        default:
                            throw new CryptographicException("Unsupported key type.");
                    }
                    break;
            }

            return signature;
        }
    }

    internal partial class CustomProviderKey
        : IAsymmetricKey, jjlva, ktvqo, eaizg, prcau, acorm, IDisposable
    {
        /// <summary>
        /// Fixed per key. hashAlgorithm is the hash the provider expects, and AdjustHash resizes
        /// every incoming digest to its size.
        /// </summary>
        private readonly string algorithmName;
        private readonly HashingAlgorithmId hashAlgorithm;
        private readonly int keySize;
        private readonly AsymmetricKeyAlgorithmId algorithmId;
        private readonly pkwdg provider;
        private readonly object instance;

        /// <summary>
        /// Once set, every Call throws ObjectDisposedException. Dispose checks it first, so a
        /// second Dispose does nothing.
        /// </summary>
        private bool disposed;

        public string AlgorithmName => algorithmName;

        public int KeySize => keySize;

        public AsymmetricKeyAlgorithmId Algorithm => algorithmId;

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            // The provider's dispose method is optional; when it is absent, disposal only marks
            // the key. When present, it is invoked with no arguments.
            provider.fvrrx?.Invoke(instance, new object[0]);
        }

        /// <summary>
        /// The disposed check comes before the method check, so a disposed key reports disposal
        /// even for methods the provider lacks. A missing method gives a NotSupportedException
        /// naming it, which hpkdn relies on.
        /// </summary>
        private object Call(MethodBase method, string methodName, params object[] args)
        {
            if (disposed) throw new ObjectDisposedException("The specified key is no longer valid.");

            if (method == null)
                throw new NotSupportedException(TextHelper.Format("CustomKeyProvider: method '{0}' is not available.", methodName));

            return provider.zvxya(instance, method, args);
        }

        private void LoadKey(byte[] publicKey)
        {
            // Used for private-key bytes: the unwrapped Ed25519 value and the default case in
            // FromPrivateKey.
            Call(provider.fbpgj, nameof(pkwdg.fbpgj), publicKey);
        }

        private void LoadEcKey(byte[] privateKey)
        {
            // Receives the raw EC private key from PrivateKeyInfo.GetRawPrivateKey.
            Call(provider.xxyto, nameof(pkwdg.xxyto), privateKey);
        }

        private void LoadPublicKey(byte[] b)
        {
            // Receives the encoded PublicKeyInfo bytes, not just the key bits.
            Call(provider.ihuyx, nameof(pkwdg.ihuyx), b);
        }

        /// <summary>
        /// Public key bytes as the provider returns them; Generate also calls this once.
        /// </summary>
        public byte[] iqint()
        {
            return (byte[])Call(provider.hywft, nameof(pkwdg.hywft));
        }

        public byte[] fvoso()
        {
            return (byte[])Call(provider.jrtkn, nameof(pkwdg.jrtkn));
        }

        /// <summary>
        /// Pairs the algorithm identifier looked up by the key's name with the provider's public
        /// key bytes.
        /// </summary>
        public PublicKeyInfo vhrka()
        {
            AlgorithmIdentifier algID = AlgorithmNames.GetAlgorithmIdentifier(AlgorithmName);
            byte[] publicKey = iqint();
            return new PublicKeyInfo(algID, publicKey);
        }

        /// <summary>
        /// Mirrors FromPrivateKey. EC keys keep the provider bytes as they are. Ed25519 bytes are
        /// wrapped in an ASN.1 OCTET STRING, and the public key is added. Other algorithms are
        /// passed through lbupu.sqjhq only when the key is ECDsa or ECDH.
        /// </summary>
        public PrivateKeyInfo kdsmw(bool _includePublicKey)
        {
            AlgorithmIdentifier algID = AlgorithmNames.GetAlgorithmIdentifier(algorithmName);
            byte[] privateKey = fvoso();

            byte[] publicKey = null;
            switch (algID.Oid.Value)
            {
                case Oid.EC:
                    break;
                case Oid.Ed25519:
                    privateKey = new Asn1OctetStringValue(privateKey).Encode();
                    publicKey = iqint();
                    break;
                default:
                    if (algorithmId == AsymmetricKeyAlgorithmId.ECDsa || algorithmId == AsymmetricKeyAlgorithmId.ECDH)
                        privateKey = lbupu.sqjhq(privateKey, AlgorithmName);
                    break;
            }

            return new PrivateKeyInfo(algID, privateKey, publicKey, algorithmId);
        }

        public CspParameters xsqba()
        {
            // A provider-backed key has no CSP parameters, so callers receive null.
            return null;
        }

        public bool wkmzs(sdpbi h)
        {
            // Support depends only on h.yzbhn being kuaix.xxxwd; caaso and ehbrn enforce the same
            // check.
            return h.yzbhn == kuaix.xxxwd;
        }

        public byte[] caaso(byte[] r, sdpbi h)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            // Checks for the provider method before checking the padding, so a provider without
            // raw signing fails the same way for every padding.
            if (provider.juqjk == null) throw new CryptographicException("CustomKeyProvider: missing raw sign meth0d.");
#pragma warning restore CS0618 // Type or member is obsolete
            if (h.yzbhn != kuaix.xxxwd) throw new CryptographicException("CustomKeyProvider: unsupported padding.");
            // The incoming digest is resized to the provider's hash length before signing; see
            // AdjustHash for the rules.
            r = AdjustHash(r, AlgorithmNames.ToHashingAlgorithmId(h.tbklz));
#pragma warning disable CS0618 // Type or member is obsolete
            return (byte[])Call(provider.juqjk, nameof(pkwdg.juqjk), r);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public bool ehbrn(byte[] b, byte[] u, sdpbi g)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            // Same order of checks as caaso: provider method first, then padding. b is the digest
            // and u the signature.
            if (provider.rsyxw == null) throw new CryptographicException("CustomKeyProvider: missing raw verify meth0d.");
#pragma warning restore CS0618 // Type or member is obsolete
            if (g.yzbhn != kuaix.xxxwd) throw new CryptographicException("CustomKeyProvider: unsupported padding.");
            b = AdjustHash(b, AlgorithmNames.ToHashingAlgorithmId(g.tbklz));
            return (bool)Call(provider.rsyxw, nameof(pkwdg.rsyxw), b, u);
        }

        public byte[] myzpf(byte[] w, HashingAlgorithmId h)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            // The provider's message-signing method is used only when it exists and the requested
            // hash is the provider's own. Otherwise the message is hashed here and signed through
            // the raw method, which throws NotSupportedException if the provider lacks that too.
            if (provider.lndsc == null || h != hashAlgorithm)
#pragma warning restore CS0618 // Type or member is obsolete
            {
                var c = HashMessage(w, h);
#pragma warning disable CS0618 // Type or member is obsolete
                return (byte[])Call(provider.juqjk, nameof(pkwdg.juqjk), c);
#pragma warning restore CS0618 // Type or member is obsolete
            }
#pragma warning disable CS0618 // Type or member is obsolete
            return (byte[])Call(provider.lndsc, nameof(pkwdg.lndsc), w);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public bool ilcar(byte[] b, HashingAlgorithmId f, byte[] s)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            // Same choice as myzpf: verify the whole message when the provider can and the hash
            // matches, otherwise hash locally and verify the digest.
            if (provider.ikujn == null || f != hashAlgorithm)
#pragma warning restore CS0618 // Type or member is obsolete
            {
                var c = HashMessage(b, f);
#pragma warning disable CS0618 // Type or member is obsolete
                return (bool)Call(provider.rsyxw, nameof(pkwdg.rsyxw), c, s);
#pragma warning restore CS0618 // Type or member is obsolete
            }
#pragma warning disable CS0618 // Type or member is obsolete
            return (bool)Call(provider.ikujn, nameof(pkwdg.ikujn), b, s);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public byte[] hpkdn(byte[] m)
        {
            byte[] result;
            try
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // A provider without this method gives null instead of an exception. An
                // ObjectDisposedException still propagates, since it is not a
                // NotSupportedException.
                result = (byte[])Call(provider.sjabz, nameof(pkwdg.sjabz), m);
            }
            catch (NotSupportedException)
            {
                result = null;
            }
            return result;
#pragma warning restore CS0618 // Type or member is obsolete
        }

        /// <summary>
        /// The computed digest always has f's length, so AdjustHash's length check passes, and only
        /// the size rules remain.
        /// </summary>
        private byte[] HashMessage(byte[] msg, HashingAlgorithmId f)
        {
            HashingAlgorithmId hashAlgorithmId = f;
            byte[] hash = HashingAlgorithm.ComputeHash(hashAlgorithmId, msg);
            return AdjustHash(hash, f);
        }

        /// <summary>
        /// The destination size comes from the provider's hash. The source size comes from f, or
        /// equals the destination when f is the default value. An unknown size becomes 0 through
        /// GetValueOrDefault and is rejected. A longer destination left-pads with zeros: a 20-byte
        /// digest for a 32-byte hash is copied to offset 12. A shorter one keeps the leading bytes:
        /// 64 becomes the first 32.
        /// </summary>
        private byte[] AdjustHash(byte[] hash, HashingAlgorithmId f)
        {
            var dstDigestSize = HashingAlgorithm.GetDigestSize(hashAlgorithm).GetValueOrDefault();
            // A default hash id means the caller named no hash, so the digest must already have
            // the provider's length.
            var srcDigestSize = f == default(HashingAlgorithmId) ? dstDigestSize : HashingAlgorithm.GetDigestSize(f).GetValueOrDefault();

            if (dstDigestSize == 0 || srcDigestSize == 0)
                throw new CryptographicException(AlgorithmNames.GetHashAlgorithmDisplayName(f) + " is not supported by CustomKeyProvider.");

            if (hash.Length != srcDigestSize)
                throw new CryptographicException("Unexpected " + AlgorithmNames.GetHashAlgorithmDisplayName(f) + " hash length.");

            // Digests shorter than 20 bytes are refused even when both sizes match.
            if (srcDigestSize < 20)
                throw new CryptographicException(AlgorithmNames.GetHashAlgorithmDisplayName(f) + " is not supported by CustomKeyProvider.");

            if (dstDigestSize != srcDigestSize)
            {
                if (dstDigestSize > srcDigestSize)
                {
                    var dstHash = new byte[dstDigestSize];
                    hash.CopyTo(dstHash, dstDigestSize - srcDigestSize);
                    return dstHash;
                }
                if (dstDigestSize < srcDigestSize)
                {
                    var dstHash = new byte[dstDigestSize];
                    Array.Copy(hash, 0, dstHash, 0, dstDigestSize);
                    return dstHash;
                }
            }

            return hash;
        }

        //
        // Support infrastructure
        //

        internal static IKeyFactory CreateCustomKeyFactory(string key, object custom)
        {
            // Creates a new factory each call, holding the key string and the object the custom
            // handler returned.
            return new CustomAlgorithm(key, custom);
        }

        /// <summary>
        /// Each factory method builds a fresh CustomProviderKey from the same key string and
        /// handler object, then loads it, so keys share no state.
        /// </summary>
        private class CustomAlgorithm : IKeyFactory
        {
            private readonly string algorithmKey;
            private readonly object customHandler;

            public CustomAlgorithm(string key, object custom)
            {
                // Only the handler object is checked here; the key string is stored even when
                // null.
                if (custom == null)
                    throw new ArgumentNullException(nameof(custom));

                this.algorithmKey = key;
                this.customHandler = custom;
            }

            IAsymmetricKey IKeyFactory.FromPrivateKey(PrivateKeyInfo pki)
            {
                var key = new CustomProviderKey(algorithmKey, customHandler);
                var algID = pki.KeyAlgorithm.Oid.Value;
                // Picks the loading method by the OID in the PrivateKeyInfo, not by the factory's
                // key string.
                switch (algID)
                {
                    case Oid.Ed25519:
                        var args = pki.GetPrivateKey();
                        // The Ed25519 private key is stored as an OCTET STRING, so it is unwrapped
                        // before loading, the reverse of the wrapping in kdsmw.
                        var privateKey = Asn1OctetStringValue.Decode(args).Value;

                        key.LoadKey(privateKey);
                        break;
                    case Oid.EC:
                        {
                            var b = pki.GetRawPrivateKey();
                            key.LoadEcKey(b);
                            break;
                        }
                    default:
                        // Other algorithms pass GetPrivateKey's bytes to LoadKey unchanged.
                        var f = pki.GetPrivateKey();
                        key.LoadKey(f);
                        break;
                }
                return key;
            }

            IAsymmetricKey IKeyFactory.FromPublicKey(PublicKeyInfo pki)
            {
                var f = pki.ToBytes();
                var key = new CustomProviderKey(algorithmKey, customHandler);
                key.LoadPublicKey(f);
                return key;
            }

            IAsymmetricKey IKeyFactory.Generate()
            {
                var key = new CustomProviderKey(algorithmKey, customHandler);
                // Asks the provider for the public key once and discards the bytes. A failure
                // there, such as a missing method, surfaces from Generate itself.
                key.iqint();
                return key;
            }
        }
    }
}

/*
 * Signs and verifies messages with Ed25519 (EdDSA over the twisted Edwards curve modulo 2^255 -
 * 19) using hand-written big-integer field and point arithmetic, and exposes the key through the
 * library's asymmetric-key interfaces. A key holds a 32-byte seed, an encoded public key, or both.
 * The seed is expanded on first need into a clamped scalar, a 64-byte hash and a public point, all
 * cached in expandedKey. An externally supplied public key is decoded into publicKeyData, and
 * CheckKeyConsistency compares the two derived points whenever both exist. Signing requires the
 * seed, while verification needs only the public key, and both accept SHA-512 alone.
 */
using ydeon = pelletro.BigInteger;
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pelletro
{
    internal partial class Ed25519Key : IAsymmetricKey, prcau, ktvqo
    {
        private const int KeySizeBits = 256;

        /// <summary>
        /// The 32-byte secret seed. It is null for keys built from public key data only, and then
        /// signing and private-key export throw.
        /// </summary>
        private byte[] privateSeed;
        private byte[] encodedPublicKey;
        /// <summary>
        /// Cache filled by EnsurePrivateKey. The PublicKey getter reaches it through
        /// ComputePublicKey and then reuses its point.
        /// </summary>
        private ExpandedKey expandedKey;
        /// <summary>
        /// Decoded public point. It is set either from expandedKey when the public key is computed,
        /// or by decoding encodedPublicKey in EnsurePublicKey.
        /// </summary>
        private PublicKeyData publicKeyData;

        private static readonly ydeon FieldPrime;
        private static readonly ydeon CurveD;
        private static readonly ydeon GroupOrder;
        private static readonly ydeon SqrtMinusOne;
        private static readonly ydeon BaseY;
        private static readonly ydeon BaseX;
        private static readonly Point BasePoint;

        /// <summary>
        /// Returns the stored encoding when one exists. Otherwise it derives the encoding from the
        /// seed, which throws if there is no seed, and caches the matching point so EnsurePublicKey
        /// need not decode it again.
        /// </summary>
        internal byte[] PublicKey
        {
            get
            {
                if (encodedPublicKey == null)
                {
                    encodedPublicKey = ComputePublicKey();
                    publicKeyData = new PublicKeyData(expandedKey.PublicPoint);
                }

                return encodedPublicKey;
            }
        }

        string IAsymmetricKey.AlgorithmName
        {
            get { return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(67874); }
        }

        AsymmetricKeyAlgorithmId IAsymmetricKey.Algorithm
        {
            get { return AsymmetricKeyAlgorithmId.EdDsa; }
        }

        int IAsymmetricKey.KeySize
        {
            get { return KeySizeBits; }
        }

        /// <summary>
        /// EdDSA keys carry no CSP parameters, so null is returned.
        /// </summary>
        CspParameters prcau.xsqba()
        {
            return null;
        }

        PublicKeyInfo prcau.vhrka()
        {
            return new PublicKeyInfo(AlgorithmIdentifier.ForPublicKey((ObjectIdentifier)eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718), (ObjectIdentifier)eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718)), PublicKey);
        }

        /// <summary>
        /// The private key info packs the 32-byte seed followed by the 32-byte public key, and also
        /// passes the public key separately. Without a seed it throws.
        /// </summary>
        PrivateKeyInfo prcau.kdsmw(bool exportable)
        {
            if (privateSeed == null)
                throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80260));

            return new PrivateKeyInfo(AlgorithmIdentifier.ForPublicKey((ObjectIdentifier)eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718), (ObjectIdentifier)eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718)), ByteArrayHelper.Concat(privateSeed, PublicKey), PublicKey, AsymmetricKeyAlgorithmId.EdDsa);
        }

        /// <summary>
        /// Produces the 64-byte signature R || s. The nonce r is the SHA-512 of the second half of
        /// the seed hash followed by the message, taken modulo GroupOrder. R = r·B is encoded, and
        /// k = SHA-512(R || A || M) mod GroupOrder. Then s = (r + k·a) mod GroupOrder, where a is
        /// the clamped scalar and A the public key.
        /// </summary>
        byte[] ktvqo.myzpf(byte[] data, HashingAlgorithmId hashAlgorithm)
        {
            switch (hashAlgorithm)
            {
                case HashingAlgorithmId.SHA512:
                    break;

                default:
                    throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80322));
            }

            EnsurePrivateKey();
            byte[] hash = expandedKey.Hash;
            ydeon scalar = expandedKey.Scalar;
            byte[] publicKey = expandedKey.PublicKeyBytes;
            // The first 32 bytes of the buffer receive bytes 32..63 of the 64-byte seed hash, and
            // the message follows them.
            byte[] buffer = new byte[32 + data.Length];
            Buffer.BlockCopy(hash, 32, buffer, 0, 32);
            Buffer.BlockCopy(data, 0, buffer, 32, data.Length);
            ydeon r = HashToScalar(buffer);
            Point rPoint = ScalarMultiply(r, BasePoint);
            byte[] rBytes = EncodePoint(rPoint);

            // Laid out as R (32 bytes) || A (32 bytes) || message. The fixed offsets 32 and 64
            // rely on both encodings being exactly 32 bytes, which EncodePoint guarantees.
            buffer = new byte[rBytes.Length + publicKey.Length + data.Length];
            rBytes.CopyTo(buffer, 0);
            publicKey.CopyTo(buffer, 32);
            Buffer.BlockCopy(data, 0, buffer, 64, data.Length);
            ydeon k = HashToScalar(buffer);
            ydeon s = (r + k * scalar).Mod(GroupOrder);

            // The array starts zeroed, so any high bytes of s that WriteLittleEndian does not write stay zero.
            byte[] signature = new byte[64];
            rBytes.CopyTo(signature, 0);
            s.WriteLittleEndian(signature, 32);
            return signature;
        }

        /// <summary>
        /// Checks s·B == R + k·A, where R and s come from the signature, A is this key's public
        /// point, and k is recomputed exactly as in signing. A signature of the wrong length, an R
        /// that does not decode, or an s outside [0, GroupOrder) yields false rather than an
        /// exception.
        /// </summary>
        bool ktvqo.ilcar(byte[] data, HashingAlgorithmId hashAlgorithm, byte[] signature)
        {
            switch (hashAlgorithm)
            {
                case HashingAlgorithmId.SHA512:
                    break;

                default:
                    throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80322));
            }

            if (signature.Length != 64)
                return false;

            // Reading PublicKey first means a seed-only key derives its public key here, and a key
            // with neither seed nor public key throws.
            byte[] publicKey = PublicKey;
            Point publicPoint = GetPublicPoint();
            Point rPoint;
            bool decoded = TryDecodePoint(signature, 0, out rPoint);
            ydeon s = ToInteger(signature, 32, 32);
            if (!decoded || s < (ydeon)0 || s >= GroupOrder)
                return false;

            byte[] buffer = new byte[64 + data.Length];
            Buffer.BlockCopy(signature, 0, buffer, 0, 32);
            Buffer.BlockCopy(publicKey, 0, buffer, 32, 32);
            Buffer.BlockCopy(data, 0, buffer, 64, data.Length);
            ydeon k = HashToScalar(buffer);
            Point left = ScalarMultiply(s, BasePoint);
            Point kA = ScalarMultiply(k, publicPoint);
            Point right = AddPoints(rPoint, kA);
            // Point.Equals compares projective coordinates, so the two sides match even when their
            // Z values differ.
            return left.Equals(right);
        }

        private Point GetPublicPoint()
        {
            EnsurePublicKey();
            return publicKeyData.PublicPoint;
        }

        /// <summary>
        /// Decodes the stored public key only once. A public key whose bytes do not decode to a
        /// curve point throws here, and so does one that contradicts a present seed.
        /// </summary>
        private void EnsurePublicKey()
        {
            byte[] publicKey = PublicKey;
            if (publicKeyData != null)
                return;

            Point point;
            if (TryDecodePoint(publicKey, 0, out point))
                publicKeyData = new PublicKeyData(point);
            else
                throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80378));

            CheckKeyConsistency();
        }

        private byte[] ComputePublicKey()
        {
            EnsurePrivateKey();
            return expandedKey.PublicKeyBytes;
        }

        /// <summary>
        /// Expands the seed: SHA-512 of the seed, a clamped scalar from the first half of that
        /// hash, and the public point scalar·B with its 32-byte encoding. All of these are cached
        /// so later signatures skip the scalar multiplication.
        /// </summary>
        private void EnsurePrivateKey()
        {
            if (expandedKey != null)
                return;

            if (privateSeed == null)
                throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80426));

            SeedData seed = new SeedData(privateSeed);
            ydeon scalar = GetClampedScalar(seed);
            Point publicPoint = ScalarMultiply(scalar, BasePoint);
            byte[] publicKey = EncodePoint(publicPoint);

            expandedKey = new ExpandedKey(scalar, seed.Hash, publicPoint, publicKey);
            // If a public key was supplied and already decoded, it must match the point derived
            // from the seed, or this throws.
            CheckKeyConsistency();
        }

        /// <summary>
        /// Does nothing until both the seed-derived point and the decoded public point exist, so it
        /// can safely be called from either side.
        /// </summary>
        private void CheckKeyConsistency()
        {
            if (expandedKey == null || publicKeyData == null)
                return;
            if (!publicKeyData.PublicPoint.Equals(expandedKey.PublicPoint))
                throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80478));
        }

        private static ydeon Mod(ydeon value)
        {
            return value.Mod(FieldPrime);
        }

        /// <summary>
        /// Uses Fermat's little theorem: value^(p-2) mod p is the inverse modulo the prime p. A
        /// zero input gives zero.
        /// </summary>
        private static ydeon Inverse(ydeon value)
        {
            return value.ModPow(FieldPrime - (ydeon)2, FieldPrime);
        }

        private static byte[] Sha512(byte[] data)
        {
            return Sha512(data, 0, data.Length);
        }

        private static byte[] Sha512(byte[] data, int offset, int count)
        {
            return HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA512, data, offset, count);
        }

        private static ydeon ToInteger(byte[] data)
        {
            return ToInteger(data, 0, data.Length, null);
        }

        private static ydeon ToInteger(byte[] data, int offset, int count)
        {
            return ToInteger(data, offset, count, null);
        }

        /// <summary>
        /// When adjust is given, the bytes are first copied into a fresh array so the caller's
        /// buffer is never modified. Examples are clearing the sign bit or clamping.
        /// </summary>
        private static ydeon ToInteger(byte[] data, int offset, int count, Action<byte[]> adjust)
        {
            byte[] bytes = data;
            if (adjust != null)
            {
                bytes = new byte[count];
                Buffer.BlockCopy(data, offset, bytes, 0, count);
                offset = 0;
                adjust(bytes);
            }

            return ydeon.FromByteArray(bytes, offset, count, 1);
        }

        /// <summary>
        /// Reduces the 64-byte SHA-512 digest modulo GroupOrder to get a scalar in [0, GroupOrder).
        /// </summary>
        private static ydeon HashToScalar(byte[] data)
        {
            return ToInteger(Sha512(data)).Mod(GroupOrder);
        }

        /// <summary>
        /// Adds points in extended coordinates (X:Y:Z:T), where x = X/Z, y = Y/Z and T = XY/Z, for
        /// the curve -x² + y² = 1 + d·x²·y². With r = (Y1-X1)(Y2-X2), s = (Y1+X1)(Y2+X2), t =
        /// 2d·T1·T2 and v = 2·Z1·Z2, the result is (E·F, G·H, F·G, E·H) for E = s-r, F = v-t, G =
        /// v+t and H = s+r.
        /// </summary>
        private static Point AddPoints(Point a, Point b)
        {
            ydeon x1 = a.X;
            ydeon y1 = a.Y;
            ydeon z1 = a.Z;
            ydeon t1 = a.T;
            ydeon x2 = b.X;
            ydeon y2 = b.Y;
            ydeon z2 = b.Z;
            ydeon t2 = b.T;
            ydeon r = Mod((y1 - x1) * (y2 - x2));
            ydeon s = Mod((y1 + x1) * (y2 + x2));
            ydeon t = Mod(t1 * (ydeon)2 * CurveD * t2);
            ydeon v = Mod(z1 * (ydeon)2 * z2);
            ydeon x = s - r;
            ydeon y = v - t;
            ydeon @as = v + t;
            ydeon by = s + r;
            return new Point(x * y, @as * by, y * @as, x * by);
        }

        /// <summary>
        /// Doubles a point without using T. A = X², B = Y², C = 2Z², H = A+B, E = H-(X+Y)², G = A-B
        /// and F = C+G give (E·F, G·H, F·G, E·H), each reduced modulo p.
        /// </summary>
        private static Point DoublePoint(Point a)
        {
            ydeon xx = Mod(a.X * a.X);
            ydeon yy = Mod(a.Y * a.Y);
            ydeon zz2 = Mod((ydeon)2 * a.Z * a.Z);
            ydeon sum = Mod(a.X + a.Y);
            ydeon h = xx + yy;
            ydeon e = h - Mod(sum * sum);
            ydeon g = xx - yy;
            ydeon f = zz2 + g;
            return new Point(Mod(e * f), Mod(g * h), Mod(f * g), Mod(e * h));
        }

        /// <summary>
        /// Right-to-left double-and-add. For scalar 5 (binary 101), the first bit adds P, then P is
        /// doubled to 2P, the zero bit skips, P is doubled again to 4P, and the last bit adds it,
        /// giving 5P. A scalar of zero or below returns the identity.
        /// </summary>
        private static Point ScalarMultiply(ydeon scalar, Point point)
        {
            Point result = Point.Identity;
            while (scalar > (ydeon)0)
            {
                if (scalar.IsOdd())
                    result = AddPoints(result, point);
                point = DoublePoint(point);
                scalar >>= 1;
            }

            return result;
        }

        private static ydeon RecoverX(ydeon y, bool sign)
        {
            ydeon x;
            if (!TryRecoverX(y, sign, out x))
                throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80582));
            return x;
        }

        /// <summary>
        /// Solves x² = (y² - 1) / (d·y² + 1) for x. A y that is p or larger is rejected, so
        /// encodings must be canonical.
        /// </summary>
        private static bool TryRecoverX(ydeon y, bool sign, out ydeon x)
        {
            x = (ydeon)0;
            if (y >= FieldPrime)
                return false;

            ydeon xx = (y * y - (ydeon)1) * Inverse(CurveD * y * y + (ydeon)1);
            // Here x must be 0, as for the identity with y = 1. Zero has no odd square root, so a
            // set sign bit is invalid.
            if (xx == 0)
            {
                if (sign)
                    return false;

                return true;
            }

            // Because p ≡ 5 (mod 8), xx^((p+3)/8) is a square root of either xx or -xx. In the
            // second case, multiplying by √-1 corrects it. If the square still does not match, xx
            // is not a square and no point exists.
            ydeon candidate = xx.ModPow((FieldPrime + (ydeon)3) / (ydeon)8, FieldPrime);
            if (Mod(candidate * candidate - xx) != 0)
            {
                candidate = Mod(candidate * SqrtMinusOne);
            }

            if (Mod(candidate * candidate - xx) != 0)
            {
                return false;
            }

            // The sign bit selects between x and p - x, which have opposite parity, by requiring
            // that x is odd exactly when the sign is set.
            if (candidate.IsOdd() != sign)
            {
                candidate = FieldPrime - candidate;
            }

            x = candidate;
            return true;
        }

        /// <summary>
        /// Converts to affine coordinates with one inversion of Z. It writes y into 32 bytes and
        /// stores the low bit of x in the top bit of byte 31, which is free because y &lt; 2^255.
        /// </summary>
        private static byte[] EncodePoint(Point point)
        {
            ydeon zInverse = Inverse(point.Z);
            ydeon x = Mod(point.X * zInverse);
            ydeon y = Mod(point.Y * zInverse);
            byte[] result = new byte[32];
            y.WriteLittleEndian(result);
            if (x.IsOdd())
            {
                result[31] |= 128;
            }
            return result;
        }

        /// <summary>
        /// Reverses EncodePoint. It fails, rather than throwing, when y is out of range or has no
        /// matching x. It throws only when fewer than 32 bytes remain after offset.
        /// </summary>
        private static bool TryDecodePoint(byte[] data, int offset, out Point point)
        {
            if (offset + 32 > data.Length)
                throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80640));

            bool signBit = false;
            // The adjust callback works on a copy, so the sign bit is read and cleared without
            // touching the caller's signature or key bytes.
            ydeon y = ToInteger(data, offset, 32, delegate (byte[] bytes)
            {
                signBit = (bytes[31] & 128) == 128;
                bytes[31] &= 127;
            });
            ydeon x;
            if (TryRecoverX(y, signBit, out x) && IsOnCurve(x, y))
            {
                // A decoded point starts with Z = 1, so T is simply x·y.
                point = new Point(x, y, (ydeon)1, Mod(x * y));
                return true;
            }

            point = Point.Identity;
            return false;
        }

        /// <summary>
        /// Checks the curve equation -x² + y² = 1 + d·x²·y² modulo p.
        /// </summary>
        private static bool IsOnCurve(ydeon x, ydeon y)
        {
            ydeon xx = x * x;
            ydeon yy = y * y;
            return Mod(yy - xx - (ydeon)1 - CurveD * xx * yy) == 0;
        }

        /// <summary>
        /// Clamps the first 32 bytes of the seed hash. It clears the low three bits of byte 0 so
        /// the scalar is a multiple of 8, clears bit 255, and sets bit 254. For example, byte 0 of
        /// 0xFF becomes 0xF8, and byte 31 of 0x00 becomes 0x40.
        /// </summary>
        private static ydeon GetClampedScalar(SeedData seed)
        {
            byte[] hash = seed.Hash;
            return ToInteger(hash, 0, 32, delegate (byte[] bytes)
            {
                bytes[31] &= 127;
                bytes[31] |= 64;
                bytes[0] &= 248;
            });
        }

        /// <summary>
        /// The order of these steps matters. Mod and Inverse need FieldPrime, and BaseX needs
        /// CurveD and SqrtMinusOne through RecoverX.
        /// </summary>
        static Ed25519Key()
        {
            FieldPrime = ydeon.Two.Pow((ydeon)255) - (ydeon)19;
            CurveD = Mod((ydeon)(-121665) * Inverse((ydeon)121666));
            GroupOrder = ydeon.Two.Pow((ydeon)252) + BigIntegerExtensions.ParseDecimal(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80670));
            // 2 is a non-residue modulo p, so 2^((p-1)/4) squared is 2^((p-1)/2) = -1. This makes
            // the value a square root of -1.
            SqrtMinusOne = ydeon.Two.ModPow((FieldPrime - (ydeon)1) / (ydeon)4, FieldPrime);
            BaseY = Mod((ydeon)4 * Inverse((ydeon)5));
            // The base point is the point with y = 4/5 and even x, which is why sign is false
            // here.
            BaseX = RecoverX(BaseY, false);
            BasePoint = new Point(BaseX, BaseY, (ydeon)1, Mod(BaseX * BaseY));
        }

        /// <summary>
        /// Returns null when only FIPS algorithms are allowed, when the name cannot be parsed, or
        /// when it names anything other than 256-bit EdDSA.
        /// </summary>
        internal static IKeyFactory FindKeyFactory(string algorithmName)
        {
            if (CryptoHelper.UseFipsAlgorithmsOnly)
                return null;

            AsymmetricKeyAlgorithmId algorithm;
            int keySize;
            if (!AlgorithmNames.TryParseKeyAlgorithmName(algorithmName, out algorithm, out keySize))
                return null;

            if (algorithm == AsymmetricKeyAlgorithmId.EdDsa && keySize == KeySizeBits)
                return new KeyFactory();

            return null;
        }

        /// <summary>
        /// Holds the clamped scalar, the full 64-byte seed hash (its upper half feeds signing
        /// nonces), and the public point together with its encoding.
        /// </summary>
        private class ExpandedKey
        {
            public ydeon Scalar { get; private set; }

            public byte[] Hash { get; private set; }

            public Point PublicPoint { get; private set; }

            public byte[] PublicKeyBytes { get; private set; }

            public ExpandedKey(ydeon scalar, byte[] hash, Point publicPoint, byte[] publicKeyBytes)
            {
                Scalar = scalar;
                Hash = hash;
                PublicPoint = publicPoint;
                PublicKeyBytes = publicKeyBytes;
            }
        }

        private class PublicKeyData
        {
            public Point PublicPoint { get; private set; }

            public PublicKeyData(Point publicPoint)
            {
                PublicPoint = publicPoint;
            }
        }

        /// <summary>
        /// Only the first 32 bytes of the seed are hashed, even if the array is longer.
        /// </summary>
        private class SeedData
        {
            public byte[] Seed { get; private set; }

            public byte[] Hash { get; private set; }

            public SeedData(byte[] seed)
            {
                Seed = seed;
                Hash = Sha512(seed, 0, 32);
            }
        }

        private struct Point
        {
            public ydeon X;
            public ydeon Y;
            public ydeon Z;
            public ydeon T;
            /// <summary>
            /// The neutral element (x = 0, y = 1). Adding it to P returns a point equal to P.
            /// </summary>
            public static readonly Point Identity = new Point((ydeon)0, (ydeon)1, (ydeon)1, (ydeon)0);

            public Point(ydeon x, ydeon y, ydeon z, ydeon t)
            {
                X = x;
                Y = y;
                Z = z;
                T = t;
            }

            /// <summary>
            /// Two points are equal when X1·Z2 ≡ X2·Z1 and Y1·Z2 ≡ Y2·Z1 modulo p. This compares
            /// the affine x and y without any inversion. T is not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                Point self = this;
                Point other = (Point)obj;
                if (Mod(self.X * other.Z - other.X * self.Z) != 0 ||
                    Mod(self.Y * other.Z - other.Y * self.Z) != 0)
                    return false;

                return true;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Passes the same format string that ToFormattedString maps to upper-case output.
            /// </summary>
            public override string ToString()
            {
                return ToString(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(664));
            }

            public string ToString(string format)
            {
                return string.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80750), X.ToFormattedString(format), Y.ToFormattedString(format), Z.ToFormattedString(format), T.ToFormattedString(format));
            }
        }

        private class KeyFactory : IKeyFactory
        {
            public IAsymmetricKey FromPrivateKey(PrivateKeyInfo privateKey)
            {
                return new Ed25519Key(privateKey.GetRawPrivateKey(), privateKey.GetPublicKey());
            }

            public IAsymmetricKey FromPublicKey(PublicKeyInfo publicKey)
            {
                return new Ed25519Key(null, publicKey.ToBytes());
            }

            /// <summary>
            /// A 32-byte array from CryptoHelper.ayxfh becomes the seed, and no public key is
            /// supplied. The public key is derived later through the PublicKey getter.
            /// </summary>
            public IAsymmetricKey Generate()
            {
                byte[] seed = CryptoHelper.ayxfh(32);
                return new Ed25519Key(seed, null);
            }
        }
    }

    internal static class BigIntegerExtensions
    {
        /// <summary>
        /// Multiplies repeatedly, exponent times, so the cost grows linearly with the exponent. For
        /// 2^3 the result goes 2, 4, 8. A zero base returns 0 before the exponent is checked.
        /// </summary>
        public static ydeon Pow(this ydeon value, ydeon exponent)
        {
            if (value == 0)
                return (ydeon)0;
            if (exponent == 0)
                return (ydeon)1;

            ydeon result = (ydeon)1;

            while (true)
            {
                result *= value;
                if (exponent == 1)
                    return result;
                exponent -= (ydeon)1;
            }
        }

        public static bool IsOdd(this ydeon value)
        {
            return !value.IsEven;
        }

        public static void WriteLittleEndian(this ydeon value, byte[] buffer)
        {
            WriteLittleEndian(value, buffer, 0);
        }

        /// <summary>
        /// Writes the bytes of ToByteArray in reverse order starting at offset. The caller must leave
        /// room for all of them.
        /// </summary>
        public static void WriteLittleEndian(this ydeon value, byte[] buffer, int offset)
        {
            byte[] bytes = value.ToByteArray(false);
            int source = bytes.Length - 1;
            int target = offset;
            while (source >= 0)
                buffer[target++] = bytes[source--];
        }

        /// <summary>
        /// Accepts ASCII digits only and throws FormatException on any other character. For "123"
        /// the result steps through 1, 12, 123.
        /// </summary>
        public static ydeon ParseDecimal(string text)
        {
            ydeon result = (ydeon)0;

            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                    throw new FormatException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80814));
                result = result * (ydeon)10 + (ydeon)(c - '0');
            }
            return result;
        }

        /// <summary>
        /// Two format strings select lower- or upper-cased ToString output, and two others select
        /// ToDecimalString. Null or any other format falls back to plain ToString.
        /// </summary>
        public static string ToFormattedString(this ydeon value, string format)
        {
            if (format != null)
            {
                if (format == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80858))
                    return value.ToString().ToLower();

                if (format == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(664))
                    return value.ToString().ToUpper();

                if (format == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80864) ||
                    format == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80870))
                    return ToDecimalString(value);
            }

            return value.ToString();
        }

        /// <summary>
        /// Repeatedly divides by 10 and prepends each remainder. For 305 that gives "5", then "05",
        /// then "305". A negative value is negated first and gets a fixed prefix at the end, and
        /// zero returns a fixed string immediately.
        /// </summary>
        private static string ToDecimalString(this ydeon value)
        {
            if (value == 0)
                return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(80876);

            var builder = new System.Text.StringBuilder();
            bool negative = value < (ydeon)0;
            if (negative)
                value = value.Negate();
            while (value > (ydeon)0)
            {
                ydeon digit;
                ydeon.DivideWithRemainder(value, (ydeon)10, out value, out digit);
                builder.Insert(0, digit.ToString());
            }

            if (negative)
                builder.Insert(0, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(946));

            return builder.ToString();
        }
    }
}

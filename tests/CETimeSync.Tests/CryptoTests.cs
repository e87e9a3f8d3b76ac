using System;
using System.Linq;
using System.Text;
using Xunit;
using R = Rebex.Security.Cryptography;
using S = System.Security.Cryptography;

namespace CETimeSync.Tests
{
    /// <summary>
    /// Hashes, MACs, ciphers and key derivation against published values. Where no
    /// published value fits, the expected value was computed with Python's hashlib / hmac /
    /// cryptography packages, as each row says.
    /// </summary>
    public class CryptoTests
    {
        private const string L56 = "abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq";
        private const string L112 = "abcdefghbcdefghicdefghijdefghijkefghijklfghijklmghijklmnhijklmnoijklmnopjklmnopqklmnopqrlmnopqrsmnopqrstnopqrstu";
        private const string L80 = "12345678901234567890123456789012345678901234567890123456789012345678901234567890";

        private static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        private static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }

        private static byte[] Ascii(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        // RFC 1320 (MD4), RFC 1321 (MD5) and FIPS 180-2 (SHA-2) examples; MD5SHA1 is the MD5
        // digest followed by the SHA-1 digest. Each is computed in one call, then again fed in
        // pieces of 1, 2, 3, ... bytes.
        [Theory]
        [InlineData("MD4", "", "31d6cfe0d16ae931b73c59d7e0c089c0")]
        [InlineData("MD4", "abc", "a448017aaf21d8525fc10ae87aa6729d")]
        [InlineData("MD4", L80, "e33b4ddc9c38f2199c3e7b164fcc0536")]
        [InlineData("MD5", "", "d41d8cd98f00b204e9800998ecf8427e")]
        [InlineData("MD5", "abc", "900150983cd24fb0d6963f7d28e17f72")]
        [InlineData("MD5", L56, "8215ef0796a20bcaaae116d3876c664a")]
        [InlineData("SHA256", "", "e3b0c44298fc1c149afbf4c8996fb92427ae41e4649b934ca495991b7852b855")]
        [InlineData("SHA256", "abc", "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad")]
        [InlineData("SHA256", L56, "248d6a61d20638b8e5c026930c3e6039a33ce45964ff2167f6ecedd419db06c1")]
        [InlineData("SHA384", "", "38b060a751ac96384cd9327eb1b1e36a21fdb71114be07434c0cc7bf63f6e1da274edebfe76f65fbd51ad2f14898b95b")]
        [InlineData("SHA384", "abc", "cb00753f45a35e8bb5a03d699ac65007272c32ab0eded1631a8b605a43ff5bed8086072ba1e7cc2358baeca134c825a7")]
        [InlineData("SHA384", L112, "09330c33f71147e83d192fc782cd1b4753111b173b3b05d22fa08086e3b0f712fcc7c71a557e2db966c3e9fa91746039")]
        [InlineData("SHA512", "", "cf83e1357eefb8bdf1542850d66d8007d620e4050b5715dc83f4a921d36ce9ce47d0d13c5d85f2b0ff8318d2877eec2f63b931bd47417a81a538327af927da3e")]
        [InlineData("SHA512", "abc", "ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f")]
        [InlineData("SHA512", L112, "8e959b75dae313da8cf4f72814fc143f8f7779c6eb9f7fa17299aeadb6889018501d289e4900f7e4331b99dec4b5433ac7d329eeb6dd26545e96e55b874be909")]
        [InlineData("MD5SHA1", "", "d41d8cd98f00b204e9800998ecf8427eda39a3ee5e6b4b0d3255bfef95601890afd80709")]
        [InlineData("MD5SHA1", "abc", "900150983cd24fb0d6963f7d28e17f72a9993e364706816aba3e25717850c26c9cd0d89d")]
        public void HashGivesPublishedDigest(string algorithm, string input, string expected)
        {
            byte[] data = Ascii(input);
            using (S.HashAlgorithm hash = algorithm == "MD4" ? new R.MD4Managed() : algorithm == "MD5" ? new R.MD5Managed()
                : algorithm == "SHA256" ? new R.SHA256Managed() : algorithm == "SHA384" ? new R.SHA384Managed()
                : algorithm == "SHA512" ? new R.SHA512Managed() : (S.HashAlgorithm)new R.MD5SHA1())
            {
                Assert.Equal(expected, ToHex(hash.ComputeHash(data)));
                for (int at = 0, n = 1; at < data.Length; at += n++)
                    hash.TransformBlock(data, at, Math.Min(n, data.Length - at), null, 0);
                hash.TransformFinalBlock(data, 0, 0);
                Assert.Equal(expected, ToHex(hash.Hash));
            }
        }

        [Fact]
        public void HashingAlgorithmRejectsUnknownIdAndCryptoApiHashStops()
        {
            Assert.Null(R.HashingAlgorithm.GetDigestSize(0));
            Assert.Throws<S.CryptographicException>(() => new R.HashingAlgorithm(0).CreateTransform());
            // There is no Windows crypto API here: the native hash stops before its first native
            // call.
            Assert.False(pelletro.FastHashingUsingCryptoApi.IsSupported);
            Assert.Throws<S.CryptographicException>(() => new pelletro.FastHashingUsingCryptoApi(R.HashingAlgorithmId.MD5));
            Assert.Throws<S.CryptographicException>(() => new pelletro.FastHashingUsingCryptoApi(R.HashingAlgorithmId.SHA256));
        }

        // RFC 4231 test cases 1 and 6 (a 131-byte key, hashed first) and the empty key (value
        // from Python's hmac module).
        [Theory]
        [InlineData(256, "0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b", "Hi There", "b0344c61d8db38535ca8afceaf0bf12b881dc200c9833da726e9376c2e32cff7")]
        [InlineData(384, "0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b", "Hi There", "afd03944d84895626b0825f4ab46907f15f9dadbe4101ec682aa034c7cebc59cfaea9ea9076ede7f4af152e8b2fa9cb6")]
        [InlineData(512, "0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b", "Hi There", "87aa7cdea5ef619d4ff0b4241a1d6cb02379f4e2ce4ec2787ad0b30545e17cdedaa833b7d6b8a702038b274eaea3f4e4be9d914eeb61f1702e696c203a126854")]
        [InlineData(256, "aa*131", "Test Using Larger Than Block-Size Key - Hash Key First", "60e431591ee0b67f0d8a26aacbf5b77f8e0bc6213728c5140546040f0ee37f54")]
        [InlineData(384, "aa*131", "Test Using Larger Than Block-Size Key - Hash Key First", "4ece084485813e9088d2c63a041bc5b44f9ef1012a2b588f3cd11f05033ac4c60c2ef6ab4030fe8296248df163f44952")]
        [InlineData(256, "", "abc", "fd7adb152c05ef80dccf50a1fa4c05d5a3ec6da95575fc312ae7c5d091836351")]
        public void HmacSha2GivesRfc4231Value(int bits, string keySpec, string data, string expected)
        {
            byte[] key = keySpec == "aa*131" ? Enumerable.Repeat((byte)0xaa, 131).ToArray() : Hex(keySpec);
            R.KeyedHashAlgorithm mac = bits == 256 ? new pelletro.HMACSHA256(key)
                : bits == 384 ? (R.KeyedHashAlgorithm)new pelletro.HMACSHA384(key) : new pelletro.HMACSHA512(key);
            Assert.Equal(expected, ToHex(mac.ComputeHash(Ascii(data))));
            // Initialize keys it again, so a second message gets the same MAC.
            Assert.Equal(expected, ToHex(mac.ComputeHash(Ascii(data))));
            mac.TransformBlock(new byte[1], 0, 1, null, 0);
            Assert.Throws<S.CryptographicException>(() => mac.Key = new byte[4]);
        }

        // Blowfish from Eric Young's ECB set, Twofish from the Twofish ECB_TBL set (I=1 for
        // each key size, I=3 for 128 bits); each encrypted and decrypted.
        [Theory]
        [InlineData("Blowfish", "0000000000000000", "0000000000000000", "4ef997456198dd78")]
        [InlineData("Blowfish", "3000000000000000", "1000000000000001", "7d856f9a613063f2")]
        [InlineData("Blowfish", "f0e1d2c3b4a5968778695a4b3c2d1e0f0011223344556677", "fedcba9876543210", "05044b62fa52d080")]
        [InlineData("Twofish", "00000000000000000000000000000000", "00000000000000000000000000000000", "9f589f5cf6122c32b6bfec2f2ae8c35a")]
        [InlineData("Twofish", "9f589f5cf6122c32b6bfec2f2ae8c35a", "d491db16e7b1c39e86cb086b789f5419", "019f9809de1711858faac3a3ba20fbc3")]
        [InlineData("Twofish", "000000000000000000000000000000000000000000000000", "00000000000000000000000000000000", "efa71f788965bd4453f860178fc19101")]
        [InlineData("Twofish", "0000000000000000000000000000000000000000000000000000000000000000", "00000000000000000000000000000000", "57ff739d4dc92c1bd7fc01700cc8216f")]
        public void BlockCipherGivesPublishedVector(string cipher, string key, string plain, string expected)
        {
            using (S.SymmetricAlgorithm algorithm = cipher == "Blowfish" ? (S.SymmetricAlgorithm)new R.BlowfishManaged() : new R.TwofishManaged())
            {
                algorithm.Mode = S.CipherMode.ECB;
                algorithm.Padding = S.PaddingMode.None;
                Assert.Equal(expected, ToHex(algorithm.CreateEncryptor(Hex(key), null).TransformFinalBlock(Hex(plain), 0, plain.Length / 2)));
                Assert.Equal(plain, ToHex(algorithm.CreateDecryptor(Hex(key), null).TransformFinalBlock(Hex(expected), 0, plain.Length / 2)));
            }
        }

        [Fact]
        public void BlowfishCbcFedInPieces()
        {
            // Eric Young's CBC vector (zero padding); its PKCS7 form is from openssl bf-cbc.
            byte[] key = Hex("0123456789abcdeff0e1d2c3b4a59687"), iv = Hex("fedcba9876543210");
            byte[] plain = Ascii("7654321 Now is the time for \0");
            var blowfish = new R.BlowfishManaged { Padding = S.PaddingMode.Zeros };
            var encryptor = blowfish.CreateEncryptor(key, iv);
            byte[] cipher = new byte[32];
            Assert.Equal(16, encryptor.TransformBlock(plain, 0, 16, cipher, 0));
            encryptor.TransformFinalBlock(plain, 16, 13).CopyTo(cipher, 16);
            Assert.Equal("6b77b4d63006dee605b156e27403979358deb9e7154616d959f1652bd5ff92cc", ToHex(cipher));

            blowfish.Padding = S.PaddingMode.PKCS7;
            cipher = blowfish.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length);
            Assert.Equal("6b77b4d63006dee605b156e27403979358deb9e7154616d9749decbec05d264b", ToHex(cipher));
            // The decryptor holds back the last block of each piece until it sees the padding.
            var decryptor = blowfish.CreateDecryptor(key, iv);
            byte[] output = new byte[29];
            Assert.Equal(8, decryptor.TransformBlock(cipher, 0, 16, output, 0));
            Assert.Equal(16, decryptor.TransformBlock(cipher, 16, 16, output, 8));
            decryptor.TransformFinalBlock(cipher, 32, 0).CopyTo(output, 24);
            Assert.Equal(plain, output);

            // A decryptor is used again after its final block (ECB: no chaining carries over).
            blowfish.Mode = S.CipherMode.ECB;
            cipher = blowfish.CreateEncryptor(key, null).TransformFinalBlock(plain, 0, plain.Length);
            decryptor = blowfish.CreateDecryptor(key, null);
            for (int round = 0; round < 2; round++)
            {
                output = new byte[32];
                Assert.Equal(24, decryptor.TransformBlock(cipher, 0, 32, output, 0));
                Assert.Equal(plain, output.Take(24).Concat(decryptor.TransformFinalBlock(cipher, 32, 0)));
            }
        }

        [Fact]
        public void CiphersRejectWrongInput()
        {
            var blowfish = new R.BlowfishManaged();
            Assert.Throws<S.CryptographicException>(() => blowfish.CreateEncryptor(new byte[3], new byte[8]));
            Assert.Throws<S.CryptographicException>(() => new R.TwofishManaged().CreateDecryptor(new byte[20], new byte[16]));
            Assert.Throws<ArgumentNullException>(() => blowfish.CreateEncryptor(null, new byte[8]));
            Assert.Throws<ArgumentNullException>(() => blowfish.CreateEncryptor(new byte[16], null));
            Assert.Throws<S.CryptographicException>(() => blowfish.CreateEncryptor(new byte[16], new byte[16]));
            Assert.Throws<S.CryptographicException>(() => blowfish.Mode = S.CipherMode.CFB);
            Assert.Throws<S.CryptographicException>(() => blowfish.Padding = S.PaddingMode.ANSIX923);
            var encryptor = blowfish.CreateEncryptor(new byte[16], new byte[8]);
            Assert.Throws<ArgumentNullException>(() => encryptor.TransformBlock(null, 0, 8, new byte[8], 0));
            Assert.Throws<S.CryptographicException>(() => encryptor.TransformBlock(new byte[12], 0, 12, new byte[12], 0));
            // A zero last byte is no PKCS7 padding.
            blowfish.Padding = S.PaddingMode.None;
            byte[] zeros = blowfish.CreateEncryptor(new byte[16], new byte[8]).TransformFinalBlock(new byte[8], 0, 8);
            blowfish.Padding = S.PaddingMode.PKCS7;
            Assert.Throws<S.CryptographicException>(() => blowfish.CreateDecryptor(new byte[16], new byte[8]).TransformFinalBlock(zeros, 0, 8));
        }

        [Fact]
        public void ChaCha20GivesRfc8439Keystream()
        {
            byte[] key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
            // RFC 8439 2.3.2 (the block function's output) and 2.4.2 (114 bytes: whole words and a
            // two-byte tail).
            Assert.Equal("10f1e7e4d13b5915500fdd1fa32071c4c7d1f4c733c068030422aa9ac3d46c4ed2826446079faa0914c2d705d98b02a2b5129cd1de164eb9cbd083e8a2503c4e",
                ToHex(R.ChaCha20Cipher.TransformBlock(key, 1, Hex("000000090000004a00000000"), new byte[64])));
            byte[] plain = Ascii("Ladies and Gentlemen of the class of '99: If I could offer you only one tip for the future, sunscreen would be it.");
            Assert.Equal("6e2e359a2568f98041ba0728dd0d6981e97e7aec1d4360c20a27afccfd9fae0bf91b65c5524733ab8f593dabcd62b3571639d624e65152ab8f530c359f0861d807ca0dbf500d6a6156a38e088a22b65e52bc514d16ccf806818ce91ab77937365af90bbf74a35be6b40b8eedf2785e42874d",
                ToHex(R.ChaCha20Cipher.TransformBlock(key, 1, Hex("000000000000004a00000000"), plain)));
            // RFC 8439 2.6.2: the first 32 keystream bytes at counter 0 (the Poly1305 key).
            Assert.Equal("8ad5a08b905f81cc815040274ab29471a833b637e3fd0da508dbb8e2fdd1a646",
                ToHex(R.ChaCha20Cipher.ComputeHash(Hex("808182838485868788898a8b8c8d8e8f909192939495969798999a9b9c9d9e9f"), Hex("000000000001020304050607"))));

            Assert.Throws<ArgumentException>(() => R.ChaCha20Cipher.TransformBlock(new byte[31], 0, new byte[12], new byte[1]));
            Assert.Throws<ArgumentNullException>(() => R.ChaCha20Cipher.TransformBlock(key, 0, null, new byte[1]));
            Assert.Throws<S.CryptographicException>(() => R.ChaCha20Cipher.CreateChaCha20Cipher(key, new byte[12], 0, R.ChaChaAlgorithm.ChaChaIntel));
            using (var cipher = R.ChaCha20Cipher.CreateChaCha20Cipher(key, new byte[12], 0))
                Assert.Throws<ArgumentException>(() => cipher.SetNonce(new byte[8], 0));
        }

        [Fact]
        public void ChaCha20Poly1305GivesRfc8439Tag()
        {
            // RFC 8439 2.8.2: the AEAD the ChaCha20 cipher and Poly1305 build.
            byte[] key = Enumerable.Range(0x80, 32).Select(i => (byte)i).ToArray();
            byte[] iv = Hex("070000004041424344454647"), aad = Hex("50515253c0c1c2c3c4c5c6c7");
            byte[] plain = Ascii("Ladies and Gentlemen of the class of '99: If I could offer you only one tip for the future, sunscreen would be it.");
            var encryptor = new pelletro.ChaCha20Poly1305Encryptor(key);
            encryptor.SetIV(iv);
            encryptor.SetAdditionalData(aad);
            byte[] cipher = encryptor.rpaxe(plain, 0, plain.Length), tag = new byte[16];
            encryptor.WriteTag(tag, 0);
            Assert.Equal("d31a8d34648e60db7b86afbc53ef7ec2", ToHex(cipher).Substring(0, 32));
            Assert.Equal("1ae10b594f09e26a7e902ecbd0600691", ToHex(tag));

            var decryptor = new pelletro.ChaCha20Poly1305Decryptor(key);
            decryptor.SetIV(iv);
            decryptor.SetAdditionalData(aad);
            decryptor.SetExpectedTag(tag, 0, 16);
            Assert.Equal(plain, decryptor.rpaxe(cipher, 0, cipher.Length));
            // A second, changed message on the same decryptor is checked against the tag too.
            cipher[0] ^= 1;
            Assert.Throws<S.CryptographicException>(() => decryptor.rpaxe(cipher, 0, cipher.Length));
            cipher[0] ^= 1;
            tag[0] ^= 1;
            decryptor.SetIV(iv);
            decryptor.SetExpectedTag(tag, 0, 16);
            Assert.Throws<S.CryptographicException>(() => decryptor.rpaxe(cipher, 0, cipher.Length));
            Assert.Throws<ArgumentException>(() => decryptor.SetExpectedTag(tag, 0, 15));

            // Bytes held back by an earlier call stay in front of a short final call.
            var split = new pelletro.Poly1305Managed((pelletro.ArrayView<byte>)key);
            var whole = new pelletro.Poly1305Managed((pelletro.ArrayView<byte>)key);
            split.Process(plain, 0, 5);
            split.Process(plain, 5, 3, true);
            whole.Process(plain, 0, 8, true);
            Assert.Equal(ToHex(whole.GetHash()), ToHex(split.GetHash()));
            // A segment's offset counts ulongs.
            var lent = pelletro.PooledWordArrays.LendSegmentBytes(pelletro.ArrayViewFactory.FromRange<ulong>(new ulong[] { 1, 2 }, 1, 1), true);
            Assert.Equal(2, lent.Values[0]);
        }

        [Fact]
        public void BigIntegerDivisionThatAddsBackGivesRightRemainder()
        {
            // 2^96 / (2^65 + 1): the first quotient word's estimate is one too large, so the
            // divisor is added back.
            pelletro.BigInteger quotient, remainder;
            pelletro.BigInteger.DivideWithRemainder(pelletro.BigInteger.PowerOfTwo(96), pelletro.BigInteger.FromDWords(new uint[] { 1, 0, 2 }), out quotient, out remainder);
            Assert.Equal("7FFFFFFF", quotient.ToHexString());
            Assert.Equal("01FFFFFFFF80000001", remainder.ToHexString());
        }

        [Fact]
        public void BigIntegerModPowPrimalityAndSignedBytes()
        {
            // 0x1C20CB978C91 cubed is 5 modulo the prime 0x100000000003D; before the last
            // reduction the product has the modulus's top dword and larger low dwords.
            Assert.Equal(5, pelletro.BigInteger.FromUInt64(0x1C20CB978C91).ModPow(pelletro.BigInteger.FromInt32(3), pelletro.BigInteger.FromUInt64(0x100000000003D)).ToInt32());
            // Values whose low dword is 1 or 2 are tested in full when they are longer.
            Assert.True(pelletro.BigInteger.FromUInt64(0x1200000001).IsProbablePrime(8));
            Assert.False(pelletro.BigInteger.FromUInt64(0x100000002).IsProbablePrime(8));
            Assert.Equal(new byte[] { 0xFF }, pelletro.BigInteger.FromInt32(-1).ToByteArray(true));
        }

        [Fact]
        public void Rc4GivesRfc6229Keystream()
        {
            Assert.Equal("b2396305f03dc027ccc3524a0a1118a8", ToHex(new pelletro.Rc4Transform(Hex("0102030405")).TransformFinalBlock(new byte[16], 0, 16)));
        }

        [Fact]
        public void Rc4DecryptsPkcs8Key()
        {
            // An Ed25519 key from openssl genpkey, encrypted with openssl pkcs8 -topk8
            // -v1 PBE-SHA1-RC4-128 -passout pass:password (2048 iterations).
            var key = new pelletro.EncryptedPrivateKeyInfo();
            pelletro.DerDecoder.Decode(key, Convert.FromBase64String("MFAwHAYKKoZIhvcNAQwBATAOBAggvsS1vqtldwICCAAEMOe0feop0B2xOalmyX2qZilwrQxl4BZHbJUX/AaObrUNgAwmaVoUJ25R6zSIQ7Yknw=="));
            Assert.Equal("MC4CAQAwBQYDK2VwBCIEIACZcWKUBl35L7aluK4cv45fzgvloxhL6E6gwNWtwFbv", Convert.ToBase64String(key.Decrypt("password")));
        }

        // RFC 6070 (SHA-1, 25 bytes); SHA-256 and SHA-512 values from Python's
        // hashlib.pbkdf2_hmac.
        [Theory]
        [InlineData(R.HashingAlgorithmId.SHA1, "passwordPASSWORDpassword", "saltSALTsaltSALTsaltSALTsaltSALTsalt", 4096, "3d2eec4fe41c849b80c8d83662c0e44a8b291a964cf2f07038")]
        [InlineData(R.HashingAlgorithmId.SHA256, "password", "saltsalt", 1000, "135f7a66144fcf0fb003ce048f31f024ed5cbff30525d3ba0bfb3199479362a6d4cd1327ec07a5bc")]
        [InlineData(R.HashingAlgorithmId.SHA512, "password", "saltsalt", 1000, "43abf8c7027c6bd9d63e9d81784a006188474a8db14663d60114f5eef4e94b1b76aba88da7b04ea335b9e7baaa6bde5e36350ee202acd02caf25b6061a4bb5b47aab0aa1d61b")]
        public void Rfc2898GivesPbkdf2Value(R.HashingAlgorithmId algorithm, string password, string salt, int iterations, string expected)
        {
            Assert.Equal(expected, ToHex(new R.Rfc2898DeriveBytes(algorithm, password, Ascii(salt), iterations).GetBytes(expected.Length / 2)));
        }

        [Fact]
        public void Rfc2898MatchesFrameworkForSha1InPieces()
        {
            var ours = new R.Rfc2898DeriveBytes("pässword", 16, 10);
            var theirs = new S.Rfc2898DeriveBytes("pässword", ours.Salt, 10);
            foreach (int count in new[] { 7, 13, 20, 33, 1 })
                Assert.Equal(theirs.GetBytes(count), ours.GetBytes(count));
            ours.Reset();
            theirs.Reset();
            Assert.Equal(theirs.GetBytes(45), ours.GetBytes(45));
            theirs.Reset();
            Assert.Equal(theirs.GetBytes(20), new R.Rfc2898DeriveBytes(Encoding.UTF8.GetBytes("pässword"), ours.Salt, 10).GetBytes(20));
        }

        [Fact]
        public void Rfc2898RejectsWrongInput()
        {
            Assert.Throws<ArgumentException>(() => new R.Rfc2898DeriveBytes("pw", new byte[7]));
            Assert.Throws<ArgumentNullException>(() => new R.Rfc2898DeriveBytes("pw", null));
            Assert.Throws<ArgumentNullException>(() => new R.Rfc2898DeriveBytes((byte[])null, new byte[8], 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new R.Rfc2898DeriveBytes("pw", new byte[8], 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new R.Rfc2898DeriveBytes("pw", -1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new R.Rfc2898DeriveBytes("pw", new byte[8]).GetBytes(0));
        }

        // RFC 7292 appendix B with SHA-1; expected values from a short Python script of
        // appendix B.2 using hashlib (the first row is also BouncyCastle's PKCS#12 test vector).
        [Theory]
        [InlineData("smeg", "0a58cf64530d823f", 1, "8aaae6297b6cb04642ab5b077851284eb7128f1a2a7fbca3", "79993dfe048d3b76", "9ba6ef317b8cb9f4760ab2fa2e51c066f0dce645")]
        [InlineData("password", "a8ac2ba4c3f6b9e1", 2048, "67d33f634bc74ad1b04ffbbeac00873da1516833f140005f", "888325887e1d65e0", "3989146c65c18d8cabaae239ae5d4ed5ea59eae6")]
        public void Pkcs12GivesKeyIvAndMacKey(string password, string salt, int iterations, string key, string iv, string macKey)
        {
            var keys = new R.Pkcs12KeyGenerator(R.HashingAlgorithmId.SHA1, password, Hex(salt), iterations, R.Pkcs12KeyGenerator.KeyMaterial);
            Assert.Equal(key, ToHex(keys.GetBytes(10)) + ToHex(keys.GetBytes(14)));
            keys.Reset();
            Assert.Equal(key, ToHex(keys.GetBytes(24)));
            Assert.Equal(iv, ToHex(new R.Pkcs12KeyGenerator(R.HashingAlgorithmId.SHA1, password, Hex(salt), iterations, R.Pkcs12KeyGenerator.IVMaterial).GetBytes(8)));
            Assert.Equal(macKey, ToHex(new R.Pkcs12KeyGenerator(R.HashingAlgorithmId.SHA1, password, Hex(salt), iterations, R.Pkcs12KeyGenerator.MacMaterial).GetBytes(20)));
        }

        [Fact]
        public void Pkcs12RejectsWrongInput()
        {
            Assert.Throws<ArgumentNullException>(() => new R.Pkcs12KeyGenerator(R.HashingAlgorithmId.SHA1, null, new byte[8], 1, 1));
            Assert.Throws<ArgumentNullException>(() => new R.Pkcs12KeyGenerator(R.HashingAlgorithmId.SHA1, "pw", null, 1, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new R.Pkcs12KeyGenerator(R.HashingAlgorithmId.SHA1, "pw", new byte[8], 1, 1).GetBytes(0));
        }
    }
}

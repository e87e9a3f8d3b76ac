using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using pelletro;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;

namespace CETimeSync.Tests
{
    /// <summary>
    /// ObjectIdentifier, AlgorithmIdentifier and PublicKeyInfo on DER made by
    /// Debian's openssl 3.0:
    ///   openssl genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:1024 -out rsa.pem
    ///   openssl genpkey -algorithm EC -pkeyopt ec_paramgen_curve:P-256 -out ec.pem
    ///   openssl pkey -in rsa.pem -pubout -outform DER   (RsaKey; likewise EcKey)
    ///   openssl asn1parse -inform DER -in rsapub.der -strparse 3 -out rsaalg.der   (RsaAlg;
    ///     EcAlg with -strparse 2 on the EC key)
    ///   openssl asn1parse -genconf h.cnf with "asn1=SEQUENCE:alg [alg] oid=OID:sha256
    ///     params=NULL"   (Sha256Alg)
    /// The PEM forms are the same DER in 64-character Base64 lines, as openssl writes them.
    /// </summary>
    public class AsnTests
    {
        private const string RsaKey = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQD15wQyB+SL3eSc9e2Aq42hd4xCz71fcThxbCcbom6565X8dTKZP9YxGDApyqHs6ySauF7qTPqi3GUUig1wZdkvmUC8WcoJcDcZgwD0gGIsBtnlO+GFRESo0UkAbEyuBDpxkhI2GY8DtfrRbKggKmCiYr2wO4XfXJUuTXVprpR0+QIDAQAB";
        private const string EcKey = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEwVdK0e3tKyhsPhrDfwfp8Q2uSKH3yEdCFYmgcNUQRhklKLc6tRBruLo8IHEc9jeDoT7s677KvLwx3j04tnmpig==";
        private const string RsaAlg = "300d06092a864886f70d0101010500";
        private const string EcAlg = "301306072a8648ce3d020106082a8648ce3d030107";
        private const string Sha256Alg = "300d06096086480165030402010500";

        private static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        private static string Pem(string label, string base64)
        {
            StringBuilder text = new StringBuilder("-----BEGIN " + label + "-----\n");
            for (int i = 0; i < base64.Length; i += 64)
                text.Append(base64.Substring(i, Math.Min(64, base64.Length - i))).Append('\n');
            return text.Append("-----END " + label + "-----\n").ToString();
        }

        private static PublicKeyInfo Load(byte[] data)
        {
            PublicKeyInfo key = new PublicKeyInfo();
            key.Load(new MemoryStream(data));
            return key;
        }

        private static void Throws<T>(string message, Action action) where T : Exception
        {
            T error = Assert.Throws<T>(action);
            if (message != null)
                Assert.Equal(message, error.Message);
        }

        [Fact]
        public void ObjectIdentifier_ParsesDottedTextAndDer_WritesBothBack()
        {
            ObjectIdentifier oid = new ObjectIdentifier("1.2.840.113549.1.1.1");
            Assert.Equal(Hex("06092a864886f70d010101"), oid.ToArray(true));
            Assert.Equal(Hex("2a864886f70d010101"), oid.ToArray());
            Assert.Equal("1.2.840.113549.1.1.1", ObjectIdentifier.Parse(oid.ToArray(true)).Value);

            // Under arc 2 the second arc may pass 39; arcs are not limited to 64 bits.
            string big = "2.999.340282366920938463463374607431768211457";
            Assert.Equal(big, ObjectIdentifier.Parse(new ObjectIdentifier(big).ToArray(true)).ToString());
            Assert.Equal(Hex("0603883703"), new ObjectIdentifier("2.999.3").ToArray(true));

            Assert.Equal("", new ObjectIdentifier((string)null).Value);
        }

        [Fact]
        public void ObjectIdentifier_RejectsBadTextAndDer()
        {
            foreach (string text in new[] { "1", "3.1", "1.40", "1.2.a", "1..2", "1.02", "-1.2" })
                Assert.Throws<ArgumentException>(() => new ObjectIdentifier(text));
            Assert.Throws<ArgumentNullException>(() => { ObjectIdentifier oid = (string)null; });
            Assert.Throws<ArgumentNullException>(() => new ObjectIdentifier((ObjectIdentifier)null));

            // Wrong tag, truncated, a last group with its high bit set, a redundant 0x80 group,
            // no content, a long form without length octets, and data after the element.
            foreach (string der in new[] { "04022a03", "06032a86", "06022a86", "0603802a03", "0600", "0680", "06022a0300" })
                Assert.Throws<CryptographicException>(() => ObjectIdentifier.Parse(Hex(der)));
        }

        [Fact]
        public void AlgorithmIdentifier_ReadsAndWritesOpensslDer()
        {
            foreach (string der in new[] { RsaAlg, EcAlg, Sha256Alg })
            {
                AlgorithmIdentifier alg = new AlgorithmIdentifier();
                DerDecoder.Decode(alg, Hex(der));
                Assert.Equal(Hex(der), DerWriter.Encode(alg));
                Assert.Equal(Hex(der), DerWriter.Encode(alg.Duplicate()));
            }

            AlgorithmIdentifier ec = new AlgorithmIdentifier(new ObjectIdentifier("1.2.840.10045.2.1"), new ObjectIdentifier("1.2.840.10045.3.1.7").ToArray(true));
            Assert.Equal(Hex(EcAlg), DerWriter.Encode(ec));
            Assert.Equal("1.2.840.10045.3.1.7", ObjectIdentifier.Parse(ec.Parameters).Value);
            Assert.Equal(Hex("0500"), new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Hex("0500")).Parameters);

            // Without parameters, Parameters is empty and the encoding leaves them out.
            AlgorithmIdentifier bare = new AlgorithmIdentifier("1.3.101.112");
            Assert.Empty(bare.Parameters);
            Assert.Equal(Hex("300506032b6570"), DerWriter.Encode(bare));

            // A duplicate has its own copy of the parameters.
            AlgorithmIdentifier copy = ec.Duplicate();
            copy.Parameters[2] = 0;
            Assert.Equal(Hex(EcAlg), DerWriter.Encode(ec));
        }

        [Fact]
        public void AlgorithmIdentifier_RejectsBadInput()
        {
            Assert.Throws<ArgumentNullException>(() => new AlgorithmIdentifier((ObjectIdentifier)null, null));
            ArgumentException error = Assert.Throws<ArgumentException>(() => new AlgorithmIdentifier("1.2.3", Hex("0502")));
            Assert.IsType<CryptographicException>(error.InnerException);

            // An empty sequence has no identifier; a non-sequence is refused before that.
            Throws<CryptographicException>("s100118", () => DerDecoder.Decode(new AlgorithmIdentifier(), Hex("3000")));
            Assert.Throws<CryptographicException>(() => DerDecoder.Decode(new AlgorithmIdentifier(), Hex("3103060100")));
            Assert.Throws<CryptographicException>(() => DerDecoder.Decode(new AlgorithmIdentifier(), Hex("300d06092a864886f70d01010105")));
        }

        [Fact]
        public void PublicKeyInfo_LoadsRsaKey_DerAndPem()
        {
            byte[] der = Convert.FromBase64String(RsaKey);
            foreach (byte[] data in new[] { der, Encoding.ASCII.GetBytes(Pem("PUBLIC KEY", RsaKey)) })
            {
                PublicKeyInfo key = Load(data);
                RSAParameters parameters = key.GetRSAParameters();
                Assert.Equal(128, parameters.Modulus.Length);
                Assert.Equal(0xf5, parameters.Modulus[0]);
                Assert.Equal(Hex("010001"), parameters.Exponent);
                Assert.Equal(1024, key.GetKeySize());
                Assert.Equal("1.2.840.113549.1.1.1", key.KeyAlgorithm.Oid.Value);
                Assert.Equal(der, key.Encode());
                Assert.Equal(der, new PublicKeyInfo(parameters).Encode());
            }

            // A PKCS #1 RSA PUBLIC KEY loads as the same key.
            byte[] pkcs1 = der.Skip(22).ToArray();
            Assert.Equal(der, Load(Encoding.ASCII.GetBytes(Pem("RSA PUBLIC KEY", Convert.ToBase64String(pkcs1)))).Encode());
            Assert.Equal(pkcs1, Load(der).ToBytes());

            // The deprecated SubjectPublicKeyInfo loads like its base.
            PublicKeyInfo old = new SubjectPublicKeyInfo(true);
            old.Load(new MemoryStream(der));
            Assert.Equal(der, old.Encode());

            // Save writes PEM that Load reads back.
            MemoryStream saved = new MemoryStream();
            Load(der).Save(saved);
            Assert.StartsWith("-----BEGIN PUBLIC KEY-----\r\n", Encoding.ASCII.GetString(saved.ToArray()));
            Assert.Equal(der, Load(saved.ToArray()).Encode());
            // PEM shorter than one full line decodes too.
            Assert.Equal(Hex("000102"), PemEncoding.DecodePem("-----BEGIN X-----\nAAEC\n-----END X-----\n"));
        }

        [Fact]
        public void PublicKeyInfo_LoadsEcKey_DerAndPem()
        {
            byte[] der = Convert.FromBase64String(EcKey);
            foreach (byte[] data in new[] { der, Encoding.ASCII.GetBytes(Pem("PUBLIC KEY", EcKey)) })
            {
                PublicKeyInfo key = Load(data);
                Assert.Equal("1.2.840.10045.2.1", key.KeyAlgorithm.Oid.Value);
                Assert.Equal("1.2.840.10045.3.1.7", ObjectIdentifier.Parse(key.KeyAlgorithm.Parameters).Value);
                Assert.Equal(256, key.GetKeySize());
                // The public point, uncompressed: 04 || X || Y.
                Assert.Equal(Hex("04c1574ad1eded2b286c3e1ac37f07e9f10dae48a1f7c847421589a070d5104619" + "2528b73ab5106bb8ba3c20711cf63783a13eecebbecabcbc31de3d38b679a98a"), key.ToBytes());
                Assert.Equal(der, key.Encode());
                Throws<CryptographicException>("Public key is not of RSA type.", () => key.GetRSAParameters());
            }
        }

        [Fact]
        public void PublicKeyInfo_RejectsDamagedInput()
        {
            byte[] der = Convert.FromBase64String(RsaKey);
            Assert.Throws<ArgumentNullException>(() => new PublicKeyInfo().Load((Stream)null));
            Throws<CryptographicException>("s15602", () => new PublicKeyInfo().Encode());
            Throws<CryptographicException>("s15456", () => Load(new byte[0]));

            // Cut short, a PKCS #1 key without a label, and a key with bits but no algorithm.
            Assert.Throws<CryptographicException>(() => Load(der.Take(100).ToArray()));
            Throws<CryptographicException>("s7880", () => Load(der.Skip(22).ToArray()));
            Throws<CryptographicException>("s100118", () => Load(Hex("30053000030100")));

            // PEM that is not ASCII, not Base64, or has no END line.
            string pem = Pem("PUBLIC KEY", RsaKey);
            byte[] latin = Encoding.ASCII.GetBytes(pem);
            latin[40] = 0xE9;
            Assert.StartsWith("Invalid PEM: Non-ASCII", Assert.Throws<FormatException>(() => Load(latin)).Message);
            Assert.Throws<FormatException>(() => Load(Encoding.ASCII.GetBytes(pem.Replace("MIGf", "M*Gf"))));
            Assert.Throws<FormatException>(() => Load(Encoding.ASCII.GetBytes(pem.Replace("END", "FIN"))));

            PublicKeyInfo frozen = Load(der);
            frozen.Freeze();
            Throws<CryptographicException>("s15548", () => frozen.Load(new MemoryStream(der)));
            Assert.Equal(der, frozen.Encode());
        }
    }
}

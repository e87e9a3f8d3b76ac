using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using pelletro;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Xunit;
using V = Rebex.Security.Certificates.ValidationStatus;
using O = Rebex.Security.Certificates.ValidationOptions;

namespace CETimeSync.Tests
{
    /// <summary>
    /// ValidationResult and the certificate code under it: chain validation (zzuyh) on
    /// the openssl-made certificates of CertificateData.cs, CRL and OCSP fetching and parsing
    /// (kchad, TimestampUtil) against a local HTTP server, the CRL/OCSP caches and the SSPI
    /// memory blocks (up to their native calls).
    /// The hidden strings shape the statuses: the OID lookups find no algorithm, so every
    /// certificate gets UnsupportedSignatureAlgorithm and the walk stops after the first one, and
    /// every critical extension is unknown.
    /// </summary>
    public class CertificateTests : IDisposable
    {
        private readonly string dir;

        public CertificateTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "g5-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            ctwsy.csciq = false;
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private static string Read(Stream stream)
        {
            using (stream)
                return new StreamReader(stream).ReadToEnd();
        }

        private static Stream Text(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void ValidationResultIsValidOnlyForOk()
        {
            Assert.True(new ValidationResult(ValidationStatus.Ok).Valid);
            ValidationResult result = new ValidationResult(ValidationStatus.TimeNotValid);
            Assert.False(result.Valid);
            Assert.Equal(ValidationStatus.TimeNotValid, result.Status);
            Assert.Equal(0, result.NativeErrorCode);
        }

        [Fact]
        public void UpdateStatusKeepsUnionOfFlagsAndConjunctionOfValidity()
        {
            ValidationResult result = new ValidationResult(ValidationStatus.Ok);
            result.UpdateStatus(true, (long)ValidationStatus.UnknownRev);
            Assert.True(result.Valid);
            result.UpdateStatus(false, (long)ValidationStatus.WeakAlgorithm);
            result.UpdateStatus(true, (long)ValidationStatus.OfflineRev);
            Assert.False(result.Valid);
            Assert.Equal(ValidationStatus.UnknownRev | ValidationStatus.WeakAlgorithm | ValidationStatus.OfflineRev, result.Status);
        }

        [Fact]
        public void CacheSavesUnderKeyAndReadsItBack()
        {
            vhhqd crls = new vhhqd(dir);
            lfiko ocsp = new lfiko(dir);
            Assert.True(Directory.Exists(Path.Combine(dir, "Cache", "Crl")) && Directory.Exists(Path.Combine(dir, "Cache", "Ocsp")));
            Assert.Null(crls.xdtkd("http://127.0.0.1/a.crl", sjfcc.tadxb));
            // A key with spaces is kept whole; a second save replaces the content under one id.
            crls.hngzo("key with spaces", Text("first"), sjfcc.tadxb);
            crls.hngzo("key with spaces", Text("second"), sjfcc.tadxb);
            crls.hngzo("other", Text("third"), sjfcc.tadxb);
            Assert.Equal("second", Read(crls.xdtkd("key with spaces", sjfcc.tadxb)));
            Assert.Equal("third", Read(new vhhqd(dir).xdtkd("other", sjfcc.tadxb)));
            Assert.Null(ocsp.xdtkd("other", sjfcc.tadxb));
            // One index file per key and one content file per id.
            Assert.Equal(4, Directory.GetFiles(Path.Combine(dir, "Cache", "Crl")).Length);
            Assert.Throws<ArgumentException>(() => crls.xdtkd("", sjfcc.tadxb));
            Assert.Throws<ArgumentNullException>(() => crls.hngzo("k", null, sjfcc.tadxb));
        }

        [Fact]
        public void ReadOnlyCacheSavesNothing()
        {
            vhhqd crls = new vhhqd(dir);
            ctwsy.csciq = true;
            crls.hngzo(null, null, sjfcc.tadxb);
            crls.hngzo("k", Text("data"), sjfcc.tadxb);
            ctwsy.csciq = false;
            Assert.Null(crls.xdtkd("k", sjfcc.tadxb));
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "Cache", "Crl")));
        }

        [Fact]
        public void CacheWithoutRootKeepsMappingInRegistry()
        {
            string key = "http://127.0.0.1/" + Guid.NewGuid().ToString("N");
            Assert.Null(vhhqd.zvnts.xdtkd(key, sjfcc.tadxb));
            vhhqd.zvnts.hngzo(key, Text("listed"), sjfcc.tadxb);
            Assert.Equal("listed", Read(vhhqd.zvnts.xdtkd(key, sjfcc.tadxb)));
            using (Microsoft.Win32.RegistryKey mapping = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Rebex\Cache\Crl", true))
            {
                Assert.NotNull(mapping.GetValue(key));
                mapping.DeleteValue(key);
            }
        }

        [Fact]
        public void SspiHandleIsFreedOnlyWhenSet()
        {
            vcywu credentials = new vcywu();
            Assert.True(credentials.gifiu);
            credentials.Dispose();
            Assert.Equal(IntPtr.Zero, credentials.lbbqb());

            xzbip context = new xzbip();
            context.aozug(IntPtr.Size, new IntPtr(1));
            Assert.False(context.gifiu);
            // A set handle goes to secur32's DeleteSecurityContext.
            Assert.Throws<DllNotFoundException>(() => context.Dispose());
            context.yxmkc();
            context.Dispose();
        }

        [Fact]
        public void MemoryBlockReadsAndWritesNativeLayouts()
        {
            using (ckpub text = ckpub.xbujd("ab"))
            {
                Assert.Equal(6, text.slfmv);
                Assert.Equal(new byte[] { 97, 0, 98, 0, 0, 0 }, text.jtqam());
                Assert.Equal(new byte[] { 98, 0 }, text.omrgr(2, 2));
                Assert.Throws<ArgumentOutOfRangeException>(() => text.omrgr(6, 0));
                Assert.Throws<ArgumentOutOfRangeException>(() => text.omrgr(4, 3));
            }
            using (ckpub bytes = ckpub.vzoes(Encoding.ASCII.GetBytes("abc\0")))
            using (ckpub block = new ckpub(2 * IntPtr.Size))
            {
                Assert.Equal("abc", ckpub.nabhs(bytes.lbbqb()));
                // Count then pointer, as in a CRYPT_DATA_BLOB.
                block.ymymi(0, 0);
                Assert.Empty(block.eqaur(0));
                block.ymymi(0, 2);
                block.aozug(IntPtr.Size, bytes.lbbqb());
                Assert.Equal(new byte[] { 97, 98 }, block.eqaur(0));
                block.nbgge(0, -2L);
                Assert.Equal(-2L, block.zyzlw(0));
                Assert.Equal(-2, block.nwlfe(0));
            }
            Assert.Equal(IntPtr.Zero, bssqi.xxadn.izvns());
            Assert.Throws<ArgumentOutOfRangeException>(() => bssqi.xxadn.wmuiz(0, 1, new byte[1]));
        }
        private static Certificate Cert(string name)
        {
            return new Certificate((byte[])typeof(Certificates).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
        }

        private const O Lenient = O.AllowUnknownCa | O.SkipRevocationCheck;

        // Each row is one rule of zzuyh on the first certificate the walk visits (the root side).
        [Theory]
        [InlineData("Root", O.None, V.RootNotTrusted | V.UnsupportedSignatureAlgorithm | V.UnknownRev | V.OfflineRev)]
        [InlineData("Leaf,Root", O.None, V.RootNotTrusted | V.UnsupportedSignatureAlgorithm | V.UnknownRev | V.OfflineRev)]
        [InlineData("Root", Lenient, V.UnsupportedSignatureAlgorithm)]
        [InlineData("Leaf", Lenient, V.IncompleteChain | V.UnsupportedSignatureAlgorithm)]
        [InlineData("Expired", Lenient, V.TimeNotValid | V.UnsupportedSignatureAlgorithm)]
        [InlineData("Expired", Lenient | O.IgnoreTimeNotValid, V.UnsupportedSignatureAlgorithm)]
        [InlineData("Odd", Lenient, V.UnknownCriticalExtension | V.WrongUsage | V.UnsupportedSignatureAlgorithm)]
        [InlineData("Odd", Lenient | O.IgnoreWrongUsage, V.UnknownCriticalExtension | V.UnsupportedSignatureAlgorithm)]
        [InlineData("Mismatch", Lenient, V.InvalidChain | V.WrongUsage | V.UnsupportedSignatureAlgorithm)]
        [InlineData("Mismatch", Lenient | O.IgnoreInvalidChain | O.IgnoreWrongUsage, V.UnsupportedSignatureAlgorithm)]
        [InlineData("", O.None, V.UnknownRev | V.OfflineRev)]
        public void ChainValidationGivesTheStatusOfEachRule(string chain, O options, V expected)
        {
            Certificate[] certificates = chain.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Cert).ToArray();
            ValidationResult result = new CertificateChain(certificates).Validate(options);
            Assert.Equal(expected, result.Status);
            Assert.False(result.Valid);
        }

        [Fact]
        public void RootInSystemStoreIsTrustedUnlessDisallowed()
        {
            X509Certificate2 root = new X509Certificate2(Certificates.Root);
            foreach (StoreName name in new[] { StoreName.Root, StoreName.Disallowed })
            {
                X509Store store = new X509Store(name, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Add(root);
                try
                {
                    V status = new CertificateChain(Cert("Root")).Validate(O.SkipRevocationCheck).Status;
                    if (name == StoreName.Root)
                        Assert.Equal(V.UnsupportedSignatureAlgorithm, status);
                    else
                        Assert.Equal(V.RootNotTrusted | V.ExplicitDistrust | V.NotTrusted | V.UnsupportedSignatureAlgorithm, status);
                }
                finally
                {
                    store.Remove(root);
                    store.Close();
                }
            }
        }

        [Fact]
        public void CertificateSignatureIsCheckedWithIssuerKey()
        {
            Assert.True(Cert("Leaf").txude(Cert("Root")));
            Assert.False(Cert("Leaf").txude(Cert("Leaf")));
            Assert.False(Cert("Mismatch").txude(Cert("Mismatch")));
        }

        /// <summary>
        /// A local HTTP server answering every request with one reply.
        /// </summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
            public int Requests;

            public Server(byte[] reply)
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                Accept(reply);
            }

            public static int FreePort()
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            private void Accept(byte[] reply)
            {
                listener.BeginGetContext(ar =>
                {
                    try
                    {
                        HttpListenerContext context = listener.EndGetContext(ar);
                        Accept(reply);
                        Requests++;
                        context.Request.InputStream.CopyTo(Stream.Null);
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    catch (HttpListenerException)
                    {
                    }
                }, null);
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        [Fact]
        public void CrlIsTakenFromCacheOrDownloaded()
        {
            vhhqd cache = new vhhqd(dir);
            using (Server server = new Server(Certificates.Crl))
            {
                string url = server.Url + "root.crl";
                Assert.Null(kchad.mjixa(cache, url, true, sjfcc.tadxb));
                CertificateRevocationList crl = kchad.mjixa(cache, url, false, sjfcc.tadxb);
                Assert.Equal(new DateTime(2124, 1, 1, 0, 0, 0, DateTimeKind.Utc), crl.NextUpdate);
                Assert.Equal(Certificates.Crl, File.ReadAllBytes(Path.Combine(dir, "Cache", "Crl", Directory.GetFiles(Path.Combine(dir, "Cache", "Crl")).Select(Path.GetFileName).Single(f => f.Contains("-")))));
                Assert.NotNull(kchad.mjixa(cache, url, false, sjfcc.tadxb));
                Assert.Equal(1, server.Requests);
            }
            // An expired list in the cache is not used; a reply that is no CRL is not saved.
            cache.hngzo("old", new MemoryStream(Certificates.OldCrl), sjfcc.tadxb);
            Assert.Null(kchad.mjixa(cache, "old", true, sjfcc.tadxb));
            using (Server server = new Server(Encoding.ASCII.GetBytes("no list")))
            {
                Assert.Null(kchad.mjixa(cache, server.Url, false, sjfcc.tadxb));
                Assert.Null(cache.xdtkd(server.Url, sjfcc.tadxb));
            }
            Assert.Null(kchad.mjixa(cache, "http://127.0.0.1:" + Server.FreePort() + "/", false, sjfcc.tadxb));
        }

        [Fact]
        public void CrlIsCheckedAgainstIssuerTimeAndEntries()
        {
            CertificateRevocationList crl = kchad.injoh(new MemoryStream(Certificates.Crl), sjfcc.tadxb);
            Certificate root = Cert("Root"), leaf = Cert("Leaf");
            DateTime now = DateTime.UtcNow;
            Assert.Equal(CertificateRevocationListStatus.Valid, crl.CheckValidity(root, now, false, sjfcc.tadxb));
            Assert.Equal(CertificateRevocationListStatus.IssuerMismatch | CertificateRevocationListStatus.SignatureNotValid, crl.CheckValidity(leaf, now, false, sjfcc.tadxb));
            CertificateRevocationList old = kchad.injoh(new MemoryStream(Certificates.OldCrl), sjfcc.tadxb);
            Assert.Equal(CertificateRevocationListStatus.TimeNotValid, old.CheckValidity(root, now, false, sjfcc.tadxb));
            Assert.Equal(CertificateRevocationListStatus.Valid, old.CheckValidity(root, new DateTime(2020, 6, 1), false, sjfcc.tadxb));
            // Serial 0x12 (Mismatch) is revoked for key compromise (1); the leaf is not listed.
            RevokedCertificate entry = crl.FindRevokedCertificate(Cert("Mismatch"));
            Assert.Equal((RevocationReason)1, entry.GetRevocationReason());
            Assert.True(entry.RevocationDate > crl.ThisUpdate && entry.RevocationDate <= now);
            Assert.Null(crl.FindRevokedCertificate(leaf));
            Assert.True(crl.CoversCertificateKind(leaf));
            Assert.Null(crl.GetIssuingDistributionPoint());
            Assert.Equal(root.GetSubjectKeyIdentifier(), crl.GetAuthorityKeyIdentifier());
            Assert.Null(kchad.injoh(new MemoryStream(Certificates.Root), sjfcc.tadxb));
        }

        [Fact]
        public void OcspRequestIsEncodedAsOpensslEncodesIt()
        {
            yohjd request = TimestampUtil.CreateRequestInfo(new byte[] { 0x11 }, Cert("Root"), HashingAlgorithmId.SHA1, null);
            Assert.Equal(Certificates.OcspRequest, jwxzq.ihnrw(request));
            byte[] nonce = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] withNonce = jwxzq.ihnrw(TimestampUtil.CreateRequestInfo(new byte[] { 0x11 }, Cert("Root"), HashingAlgorithmId.SHA1, nonce));
            // The nonce extension (an OCTET STRING in its value) ends the request.
            Assert.Equal(new byte[] { 4, 16 }.Concat(nonce), withNonce.Skip(withNonce.Length - 18));
        }

        [Fact]
        public void OcspReplyIsParsedAndCheckedAgainstItsSigner()
        {
            xlfht reply = TimestampUtil.ParseResponse(new MemoryStream(Certificates.OcspResponse), sjfcc.tadxb);
            Assert.Equal(issbq.gqwlb, reply.xbyzk);
            pbasm answer = reply.FindSignerInfo(new byte[] { 0x11 });
            Assert.Equal(ewcrs.mxnhg, answer.leuxi.wgxlf);
            Assert.True(answer.iznxl.Value > answer.iudql.AddYears(99));
            Assert.Null(reply.FindSignerInfo(new byte[] { 0x12 }));
            // The nonce is looked up under a hidden OID, so any session id passes.
            Assert.True(reply.CheckSessionId(new byte[] { 1 }));
            Assert.Equal(V.Ok, TimestampUtil.ValidateTimestamper(reply, Cert("Root"), sjfcc.tadxb));
            Assert.Equal(V.SignatureNotValid, TimestampUtil.ValidateTimestamper(reply, Cert("Leaf"), sjfcc.tadxb));
            Assert.Null(TimestampUtil.ParseResponse(new MemoryStream(Certificates.OcspRequest.Take(30).ToArray()), sjfcc.tadxb));
            Assert.Equal(issbq.knihm, TimestampUtil.ParseResponse(new MemoryStream(new byte[] { 0x30, 3, 0x0A, 1, 3 }), sjfcc.tadxb).xbyzk);
        }

        [Fact]
        public void OcspReplyIsTakenFromCacheOrServer()
        {
            yohjd request = TimestampUtil.CreateRequestInfo(new byte[] { 0x11 }, Cert("Root"), HashingAlgorithmId.SHA1, null);
            bool cached;
            lfiko cache = new lfiko(dir);
            using (Server server = new Server(Certificates.OcspResponse))
            {
                Assert.Null(TimestampUtil.RequestTimestamp(cache, server.Url, request, true, sjfcc.tadxb, out cached));
                Assert.Equal(issbq.gqwlb, TimestampUtil.RequestTimestamp(cache, server.Url, request, false, sjfcc.tadxb, out cached).xbyzk);
                Assert.False(cached);
                Assert.NotNull(TimestampUtil.RequestTimestamp(cache, server.Url, request, false, sjfcc.tadxb, out cached));
                Assert.True(cached);
                Assert.Equal(1, server.Requests);
            }
            // A reply that is not successful is neither returned nor saved; no server gives null.
            lfiko other = new lfiko(Path.Combine(dir, "other"));
            using (Server server = new Server(new byte[] { 0x30, 3, 0x0A, 1, 3 }))
                Assert.Null(TimestampUtil.RequestTimestamp(other, server.Url, request, false, sjfcc.tadxb, out cached));
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "other", "Cache", "Ocsp")));
            Assert.Null(TimestampUtil.RequestTimestamp(other, "http://127.0.0.1:" + Server.FreePort() + "/", request, false, sjfcc.tadxb, out cached));
        }
    }
}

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
    /// ValidationResult and the certificate code under it: chain validation (CertificateChainValidator) on
    /// the openssl-made certificates of CertificateData.cs, CRL and OCSP fetching and parsing
    /// (CrlHelper, TimestampUtil) against a local HTTP server, the CRL/OCSP caches and the SSPI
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
            CrlCertificateFileRepository crls = new CrlCertificateFileRepository(dir);
            OcspCertificateFileRepository ocsp = new OcspCertificateFileRepository(dir);
            Assert.True(Directory.Exists(Path.Combine(dir, "Cache", "Crl")) && Directory.Exists(Path.Combine(dir, "Cache", "Ocsp")));
            Assert.Null(crls.LoadContent("http://127.0.0.1/a.crl", LibraryLog.Null));
            // A key with spaces is kept whole; a second save replaces the content under one id.
            crls.SaveContent("key with spaces", Text("first"), LibraryLog.Null);
            crls.SaveContent("key with spaces", Text("second"), LibraryLog.Null);
            crls.SaveContent("other", Text("third"), LibraryLog.Null);
            Assert.Equal("second", Read(crls.LoadContent("key with spaces", LibraryLog.Null)));
            Assert.Equal("third", Read(new CrlCertificateFileRepository(dir).LoadContent("other", LibraryLog.Null)));
            Assert.Null(ocsp.LoadContent("other", LibraryLog.Null));
            // One index file per key and one content file per id.
            Assert.Equal(4, Directory.GetFiles(Path.Combine(dir, "Cache", "Crl")).Length);
            Assert.Throws<ArgumentException>(() => crls.LoadContent("", LibraryLog.Null));
            Assert.Throws<ArgumentNullException>(() => crls.SaveContent("k", null, LibraryLog.Null));
        }

        [Fact]
        public void ReadOnlyCacheSavesNothing()
        {
            CrlCertificateFileRepository crls = new CrlCertificateFileRepository(dir);
            ctwsy.csciq = true;
            crls.SaveContent(null, null, LibraryLog.Null);
            crls.SaveContent("k", Text("data"), LibraryLog.Null);
            ctwsy.csciq = false;
            Assert.Null(crls.LoadContent("k", LibraryLog.Null));
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "Cache", "Crl")));
        }

        [Fact]
        public void CacheWithoutRootKeepsMappingInRegistry()
        {
            string key = "http://127.0.0.1/" + Guid.NewGuid().ToString("N");
            Assert.Null(CrlCertificateFileRepository.Instance.LoadContent(key, LibraryLog.Null));
            CrlCertificateFileRepository.Instance.SaveContent(key, Text("listed"), LibraryLog.Null);
            Assert.Equal("listed", Read(CrlCertificateFileRepository.Instance.LoadContent(key, LibraryLog.Null)));
            using (Microsoft.Win32.RegistryKey mapping = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Rebex\Cache\Crl", true))
            {
                Assert.NotNull(mapping.GetValue(key));
                mapping.DeleteValue(key);
            }
        }

        [Fact]
        public void SspiHandleIsFreedOnlyWhenSet()
        {
            CredentialsHandle credentials = new CredentialsHandle();
            Assert.True(credentials.IsEmpty);
            credentials.Dispose();
            Assert.Equal(IntPtr.Zero, credentials.GetPointer());

            SecurityContextHandle context = new SecurityContextHandle();
            context.WriteIntPtr(IntPtr.Size, new IntPtr(1));
            Assert.False(context.IsEmpty);
            // A set handle goes to secur32's DeleteSecurityContext.
            Assert.Throws<DllNotFoundException>(() => context.Dispose());
            context.Clear();
            context.Dispose();
        }

        [Fact]
        public void MemoryBlockReadsAndWritesNativeLayouts()
        {
            using (MemoryBlock text = MemoryBlock.FromString("ab"))
            {
                Assert.Equal(6, text.Length);
                Assert.Equal(new byte[] { 97, 0, 98, 0, 0, 0 }, text.ToArray());
                Assert.Equal(new byte[] { 98, 0 }, text.ToArray(2, 2));
                Assert.Throws<ArgumentOutOfRangeException>(() => text.ToArray(6, 0));
                Assert.Throws<ArgumentOutOfRangeException>(() => text.ToArray(4, 3));
            }
            using (MemoryBlock bytes = MemoryBlock.FromBytes(Encoding.ASCII.GetBytes("abc\0")))
            using (MemoryBlock block = new MemoryBlock(2 * IntPtr.Size))
            {
                Assert.Equal("abc", MemoryBlock.ReadNullTerminatedString(bytes.GetPointer()));
                // Count then pointer, as in a CRYPT_DATA_BLOB.
                block.WriteInt32(0, 0);
                Assert.Empty(block.ReadCountedBytes(0));
                block.WriteInt32(0, 2);
                block.WriteIntPtr(IntPtr.Size, bytes.GetPointer());
                Assert.Equal(new byte[] { 97, 98 }, block.ReadCountedBytes(0));
                block.WriteInt64(0, -2L);
                Assert.Equal(-2L, block.ReadInt64(0));
                Assert.Equal(-2, block.ReadInt32(0));
            }
            Assert.Equal(IntPtr.Zero, ContextAttributeList.Empty.GetPointer());
            Assert.Throws<ArgumentOutOfRangeException>(() => ContextAttributeList.Empty.SetAttribute(0, 1, new byte[1]));
        }
        private static Certificate Cert(string name)
        {
            return new Certificate((byte[])typeof(Certificates).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
        }

        private const O Lenient = O.AllowUnknownCa | O.SkipRevocationCheck;

        // Each row is one rule of CertificateChainValidator on the first certificate the walk visits (the root side).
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
            Assert.True(Cert("Leaf").IsSignedBy(Cert("Root")));
            Assert.False(Cert("Leaf").IsSignedBy(Cert("Leaf")));
            Assert.False(Cert("Mismatch").IsSignedBy(Cert("Mismatch")));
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
            CrlCertificateFileRepository cache = new CrlCertificateFileRepository(dir);
            using (Server server = new Server(Certificates.Crl))
            {
                string url = server.Url + "root.crl";
                Assert.Null(CrlHelper.GetCrl(cache, url, true, LibraryLog.Null));
                CertificateRevocationList crl = CrlHelper.GetCrl(cache, url, false, LibraryLog.Null);
                Assert.Equal(new DateTime(2124, 1, 1, 0, 0, 0, DateTimeKind.Utc), crl.NextUpdate);
                Assert.Equal(Certificates.Crl, File.ReadAllBytes(Path.Combine(dir, "Cache", "Crl", Directory.GetFiles(Path.Combine(dir, "Cache", "Crl")).Select(Path.GetFileName).Single(f => f.Contains("-")))));
                Assert.NotNull(CrlHelper.GetCrl(cache, url, false, LibraryLog.Null));
                Assert.Equal(1, server.Requests);
            }
            // An expired list in the cache is not used; a reply that is no CRL is not saved.
            cache.SaveContent("old", new MemoryStream(Certificates.OldCrl), LibraryLog.Null);
            Assert.Null(CrlHelper.GetCrl(cache, "old", true, LibraryLog.Null));
            using (Server server = new Server(Encoding.ASCII.GetBytes("no list")))
            {
                Assert.Null(CrlHelper.GetCrl(cache, server.Url, false, LibraryLog.Null));
                Assert.Null(cache.LoadContent(server.Url, LibraryLog.Null));
            }
            Assert.Null(CrlHelper.GetCrl(cache, "http://127.0.0.1:" + Server.FreePort() + "/", false, LibraryLog.Null));
        }

        [Fact]
        public void CrlIsCheckedAgainstIssuerTimeAndEntries()
        {
            CertificateRevocationList crl = CrlHelper.LoadCrl(new MemoryStream(Certificates.Crl), LibraryLog.Null);
            Certificate root = Cert("Root"), leaf = Cert("Leaf");
            DateTime now = DateTime.UtcNow;
            Assert.Equal(CertificateRevocationListStatus.Valid, crl.CheckValidity(root, now, false, LibraryLog.Null));
            Assert.Equal(CertificateRevocationListStatus.IssuerMismatch | CertificateRevocationListStatus.SignatureNotValid, crl.CheckValidity(leaf, now, false, LibraryLog.Null));
            CertificateRevocationList old = CrlHelper.LoadCrl(new MemoryStream(Certificates.OldCrl), LibraryLog.Null);
            Assert.Equal(CertificateRevocationListStatus.TimeNotValid, old.CheckValidity(root, now, false, LibraryLog.Null));
            Assert.Equal(CertificateRevocationListStatus.Valid, old.CheckValidity(root, new DateTime(2020, 6, 1), false, LibraryLog.Null));
            // Serial 0x12 (Mismatch) is revoked for key compromise (1); the leaf is not listed.
            RevokedCertificate entry = crl.FindRevokedCertificate(Cert("Mismatch"));
            Assert.Equal((RevocationReason)1, entry.GetRevocationReason());
            Assert.True(entry.RevocationDate > crl.ThisUpdate && entry.RevocationDate <= now);
            Assert.Null(crl.FindRevokedCertificate(leaf));
            Assert.True(crl.CoversCertificateKind(leaf));
            Assert.Null(crl.GetIssuingDistributionPoint());
            Assert.Equal(root.GetSubjectKeyIdentifier(), crl.GetAuthorityKeyIdentifier());
            Assert.Null(CrlHelper.LoadCrl(new MemoryStream(Certificates.Root), LibraryLog.Null));
        }

        [Fact]
        public void OcspRequestIsEncodedAsOpensslEncodesIt()
        {
            OcspRequestMessage request = TimestampUtil.CreateRequestInfo(new byte[] { 0x11 }, Cert("Root"), HashingAlgorithmId.SHA1, null);
            Assert.Equal(Certificates.OcspRequest, DerWriter.Encode(request));
            byte[] nonce = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] withNonce = DerWriter.Encode(TimestampUtil.CreateRequestInfo(new byte[] { 0x11 }, Cert("Root"), HashingAlgorithmId.SHA1, nonce));
            // The nonce extension (an OCTET STRING in its value) ends the request.
            Assert.Equal(new byte[] { 4, 16 }.Concat(nonce), withNonce.Skip(withNonce.Length - 18));
        }

        [Fact]
        public void OcspReplyIsParsedAndCheckedAgainstItsSigner()
        {
            OcspReply reply = TimestampUtil.ParseResponse(new MemoryStream(Certificates.OcspResponse), LibraryLog.Null);
            Assert.Equal(OcspReplyStatus.Successful, reply.Status);
            OcspSingleResponse answer = reply.FindSignerInfo(new byte[] { 0x11 });
            Assert.Equal(OcspCertStatusCode.Good, answer.Status.Code);
            Assert.True(answer.NextUpdate.Value > answer.ThisUpdate.AddYears(99));
            Assert.Null(reply.FindSignerInfo(new byte[] { 0x12 }));
            // The nonce is looked up under a hidden OID, so any session id passes.
            Assert.True(reply.CheckSessionId(new byte[] { 1 }));
            Assert.Equal(V.Ok, TimestampUtil.ValidateTimestamper(reply, Cert("Root"), LibraryLog.Null));
            Assert.Equal(V.SignatureNotValid, TimestampUtil.ValidateTimestamper(reply, Cert("Leaf"), LibraryLog.Null));
            Assert.Null(TimestampUtil.ParseResponse(new MemoryStream(Certificates.OcspRequest.Take(30).ToArray()), LibraryLog.Null));
            Assert.Equal(OcspReplyStatus.TryLater, TimestampUtil.ParseResponse(new MemoryStream(new byte[] { 0x30, 3, 0x0A, 1, 3 }), LibraryLog.Null).Status);
        }

        [Fact]
        public void OcspReplyIsTakenFromCacheOrServer()
        {
            OcspRequestMessage request = TimestampUtil.CreateRequestInfo(new byte[] { 0x11 }, Cert("Root"), HashingAlgorithmId.SHA1, null);
            bool cached;
            OcspCertificateFileRepository cache = new OcspCertificateFileRepository(dir);
            using (Server server = new Server(Certificates.OcspResponse))
            {
                Assert.Null(TimestampUtil.RequestTimestamp(cache, server.Url, request, true, LibraryLog.Null, out cached));
                Assert.Equal(OcspReplyStatus.Successful, TimestampUtil.RequestTimestamp(cache, server.Url, request, false, LibraryLog.Null, out cached).Status);
                Assert.False(cached);
                Assert.NotNull(TimestampUtil.RequestTimestamp(cache, server.Url, request, false, LibraryLog.Null, out cached));
                Assert.True(cached);
                Assert.Equal(1, server.Requests);
            }
            // A reply that is not successful is neither returned nor saved; no server gives null.
            OcspCertificateFileRepository other = new OcspCertificateFileRepository(Path.Combine(dir, "other"));
            using (Server server = new Server(new byte[] { 0x30, 3, 0x0A, 1, 3 }))
                Assert.Null(TimestampUtil.RequestTimestamp(other, server.Url, request, false, LibraryLog.Null, out cached));
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "other", "Cache", "Ocsp")));
            Assert.Null(TimestampUtil.RequestTimestamp(other, "http://127.0.0.1:" + Server.FreePort() + "/", request, false, LibraryLog.Null, out cached));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using pelletro;
using Rebex.Security.Certificates;
using Xunit;

namespace CETimeSync.Tests
{
    /// <summary>
    /// Job L10 (ValidationResult) and the certificate code under it: the CRL/OCSP caches, the
    /// native certificate context and the SSPI memory blocks (up to their native calls).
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

        // L10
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
        public void NativeCertificateCopiesEncodedDataFromContext()
        {
            Assert.Throws<ArgumentException>(() => new NativeCertificate(IntPtr.Zero));
            using (ckpub data = ckpub.vzoes(Certificates.Root))
            using (ckpub context = new ckpub(5 * IntPtr.Size))
            {
                // CERT_CONTEXT: encoding type, pointer to the encoded certificate, its length.
                context.ymymi(0, 1);
                context.aozug(IntPtr.Size, data.lbbqb());
                context.ymymi(2 * IntPtr.Size, Certificates.Root.Length);
                NativeCertificate certificate = new NativeCertificate(context.lbbqb());
                byte[] raw = certificate.GetRawCertData();
                Assert.Equal(Certificates.Root, raw);
                raw[0] = 0;
                Assert.Equal(Certificates.Root, certificate.GetRawCertData());
                Assert.Equal(2, certificate.PublicKey.tmwfe());
                Assert.Equal(context.lbbqb(), certificate.GetHandle());
                // Freeing the context is the crypt32 call; the handle is dropped all the same.
                Assert.Throws<DllNotFoundException>(() => certificate.Dispose());
                Assert.Equal(IntPtr.Zero, certificate.GetHandle());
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
    }
}

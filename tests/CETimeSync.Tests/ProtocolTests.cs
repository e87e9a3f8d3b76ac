using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using DigestAuthentication;
using pelletro;
using Rebex;
using Xunit;

namespace CETimeSync.Tests
{
    /// <summary>
    /// The log writers, and the protocol code under the library: Deflate (DeflateCompressor, DeflateDecompressor), the
    /// GZip coders (GZipCompressor, GZipDecompressor), the encodings and Digest-MD5.
    /// </summary>
    public class ProtocolTests
    {
        private sealed class Recorder : LogWriterBase
        {
            public readonly List<string> Lines = new List<string>();
            public bool Disposed;

            public Recorder(LogLevel level) { Level = level; }

            protected override void WriteMessage(string message) { Lines.Add(message); }

            protected override void Dispose(bool disposing) { Disposed = true; }
        }

        private sealed class Listener : TraceListener
        {
            public readonly StringBuilder Text = new StringBuilder();
            public override void Write(string message) { Text.Append(message); }
            public override void WriteLine(string message) { Text.AppendLine(message); }
        }

        [Fact]
        public void TeeLogWriterPassesEntriesToEveryWriterAtOrAboveItsLevel()
        {
            var debug = new Recorder(LogLevel.Debug);
            var error = new Recorder(LogLevel.Error);
            var tee = new TeeLogWriter(debug, error);
            Assert.Equal(LogLevel.Debug, tee.Level);

            tee.Write(LogLevel.Info, typeof(ProtocolTests), 7, "Area", "hello");
            tee.Write(LogLevel.Error, typeof(ProtocolTests), 7, "Area", "data", new byte[] { 0, 1, 0xAB, 2 }, 1, 2);
            tee.Write(LogLevel.Verbose, typeof(ProtocolTests), 7, "Area", "noise");

            Assert.Equal(2, debug.Lines.Count);
            Assert.Contains("Info ProtocolTests(7) Area: hello", debug.Lines[0]);
            Assert.EndsWith("Area: data 01-AB", debug.Lines[1]);
            Assert.EndsWith("Area: data 01-AB", Assert.Single(error.Lines));

            tee.Level = LogLevel.Error;
            tee.Write(LogLevel.Info, null, 0, "Area", "dropped");
            Assert.Equal(2, debug.Lines.Count);

            tee.Dispose();
            Assert.True(debug.Disposed && error.Disposed);
        }

        [Fact]
        public void TraceLogWriterWritesToTraceUntilDisposed()
        {
            var listener = new Listener();
            Trace.Listeners.Add(listener);
            try
            {
                var writer = new TraceLogWriter();
                writer.Write(LogLevel.Info, typeof(ProtocolTests), 3, "Ntp", "sent");
                writer.Write(LogLevel.Debug, typeof(ProtocolTests), 3, "Ntp", "below its level");
                Assert.Contains("Info ProtocolTests(3) Ntp: sent", listener.Text.ToString());
                Assert.DoesNotContain("below its level", listener.Text.ToString());

                writer.Dispose();
                writer.Dispose();
                Assert.Throws<ObjectDisposedException>(() => writer.Write(LogLevel.Error, null, 0, "Ntp", "late"));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void ExceptionLoggerPassesOnOnlyTheTextBetweenItsTags()
        {
            var inner = new MemoryStream();
            var wrapper = new ExceptionLoggerStreamWrapper(inner, "T");
            foreach (string part in new[] { "ab<excep", "tioT>hello</exceptioT>zz", "more" })
                wrapper.Write(Encoding.ASCII.GetBytes(part), 0, part.Length);
            Assert.Equal("hello", Encoding.ASCII.GetString(inner.ToArray()));
            wrapper.Close();
            Assert.False(inner.CanWrite);
        }

        /// <summary>
        /// Runs a coder: input goes in by chunks (the last with last, the others with mode) while
        /// it needs input, output comes out in outSize pieces while it has some, until the stream
        /// ends or the input is used up.
        /// </summary>
        private static byte[] Pump(IStepwiseCoder coder, byte[] input, int chunk, FlushMode mode, FlushMode last, int outSize, List<CoderState> states = null)
        {
            var output = new MemoryStream();
            var buffer = new byte[outSize];
            int offset = 0;
            bool fed = false;
            while (coder.State != CoderState.Finished)
            {
                if (states != null && (states.Count == 0 || states[states.Count - 1] != coder.State))
                    states.Add(coder.State);
                if (coder.State == CoderState.OutputReady)
                {
                    int n = coder.ReadOutput(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, n);
                    continue;
                }
                if (fed && offset == input.Length)
                    break;
                fed = true;
                int count = Math.Min(chunk, input.Length - offset);
                coder.SetInput(input, offset, count, offset + count == input.Length ? last : mode);
                offset += count;
            }
            states?.Add(coder.State);
            return output.ToArray();
        }

        private static byte[] Inflate(byte[] data)
        {
            var output = new MemoryStream();
            using (var inflater = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
                inflater.CopyTo(output);
            return output.ToArray();
        }

        private static byte[] Deflate(byte[] data)
        {
            var output = new MemoryStream();
            using (var deflater = new DeflateStream(output, CompressionMode.Compress))
                deflater.Write(data, 0, data.Length);
            return output.ToArray();
        }

        // Text with repeats (dynamic blocks), random bytes (stored blocks) and a long run of one
        // byte, over several 48 KB blocks.
        private static byte[] Sample()
        {
            var random = new Random(5);
            var data = new MemoryStream();
            for (int i = 0; i < 3000; i++)
            {
                byte[] line = Encoding.ASCII.GetBytes("line " + random.Next(100) + ": the quick brown fox\n");
                data.Write(line, 0, line.Length);
            }
            byte[] noise = new byte[70000];
            random.NextBytes(noise);
            data.Write(noise, 0, noise.Length);
            data.Write(new byte[40000], 0, 40000);
            return data.ToArray();
        }

        [Fact]
        public void DeflateOutputInflatesWithDeflateStream()
        {
            byte[] sample = Sample();
            foreach (int level in new[] { 0, 1, 6, 9 })
            {
                byte[] packed = Pump(new DeflateCompressor(level), sample, 30000, 0, FlushMode.Finish, 777);
                Assert.Equal(sample, Inflate(packed));
                if (level == 6)
                    Assert.True(packed.Length < sample.Length / 2);
            }
            // A block of 64 bytes or less takes fixed codes; empty input still ends the stream.
            byte[] small = Encoding.ASCII.GetBytes("abcabcabcabc hello hello");
            Assert.Equal(small, Inflate(Pump(new DeflateCompressor(), small, 100, 0, FlushMode.Finish, 3)));
            Assert.Empty(Inflate(Pump(new DeflateCompressor(), new byte[0], 1, 0, FlushMode.Finish, 16)));
        }

        [Fact]
        public void DeflateSyncFlushEndsOnAByteBoundaryReadableSoFar()
        {
            var deflater = new DeflateCompressor();
            byte[] part = Encoding.ASCII.GetBytes("first part, first part");
            byte[] flushed = Pump(deflater, part, 100, 0, FlushMode.SyncFlush, 5);
            Assert.Equal(CoderState.NeedsInput, deflater.State);
            var inflater = new DeflateDecompressor();
            inflater.SetInput(flushed, 0, flushed.Length, FlushMode.uaoxb);
            byte[] output = new byte[100];
            Assert.Equal(part.Length, inflater.ReadOutput(output, 0, output.Length));
            Assert.Equal(CoderState.NeedsInput, inflater.State);

            byte[] rest = Pump(deflater, part, 100, 0, FlushMode.Finish, 5);
            Assert.Equal(part.Concat(part).ToArray(), Inflate(flushed.Concat(rest).ToArray()));
        }

        [Fact]
        public void InflaterReadsDeflateStreamOutputAndGivesBackWhatFollows()
        {
            byte[] sample = Sample();
            byte[] packed = Deflate(sample).Concat(new byte[] { 1, 2, 3 }).ToArray();
            var inflater = new DeflateDecompressor();
            Assert.Equal(sample, Pump(inflater, packed, 4096, FlushMode.uaoxb, FlushMode.uaoxb, 1000));
            Assert.Equal(3, inflater.EndStream());
            Assert.Equal(CoderState.NeedsInput, inflater.State);

            Assert.Throws<ArgumentException>(() => inflater.SetInput(packed, 0, 1, FlushMode.Finish));
            // Block type 3 does not exist.
            inflater.SetInput(new byte[] { 0x07, 0 }, 0, 2, FlushMode.uaoxb);
            Assert.Throws<InvalidCompressedDataException>(() => inflater.ReadOutput(new byte[10], 0, 10));
        }

        [Fact]
        public void EnhancedDeflateRoundTripsLongMatches()
        {
            byte[] sample = Sample();
            byte[] packed = Pump(new DeflateCompressor(true, 9, DeflateCompressor.DefaultBlockSize, DeflateCompressor.MaxCompressionLevel), sample, 50000, 0, FlushMode.Finish, 4096);
            Assert.Equal(sample, Pump(new DeflateDecompressor(true), packed, 999, FlushMode.uaoxb, FlushMode.uaoxb, 1234));
        }

        [Fact]
        public void GZipWorkerWritesHeaderDataAndTrailer()
        {
            byte[] sample = Sample();
            var time = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            var gzip = new GZipCompressor { FileName = "name.txt", Comment = "note", ModificationTime = time, IncludeHeaderCrc = true };
            var states = new List<CoderState>();
            byte[] packed = Pump(gzip, sample, sample.Length, 0, FlushMode.Finish, 5, states);
            Assert.Equal(new[] { CoderState.NeedsInput, CoderState.OutputReady, CoderState.Finished }, states.ToArray());
            Assert.Throws<InvalidOperationException>(() => gzip.FileName = "late");

            // Header: magic, method, flags FHCRC|FNAME|FCOMMENT, time, XFL 3 for level 6, OS.
            Assert.Equal(new byte[] { 31, 139, 8, 26, 0xA5, 0x5D, 0x0D, 0x5E, 3, 255 }, packed.Take(10).ToArray());
            var output = new MemoryStream();
            using (var reader = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress))
                reader.CopyTo(output);
            Assert.Equal(sample, output.ToArray());

            var gunzip = new GZipDecompressor();
            Assert.Equal(sample, Pump(gunzip, packed, 7000, FlushMode.wficm, FlushMode.wficm, 3000));
            Assert.Equal("name.txt", gunzip.FileName);
            Assert.Equal("note", gunzip.Comment);
            Assert.Equal(time, gunzip.ModificationTime.Value.ToUniversalTime());

            // The next member starts after EndStream, with a fresh header.
            Assert.Equal(0, gzip.EndStream());
            Assert.Equal(CoderState.NeedsInput, gzip.State);
            byte[] second = Pump(gzip, new byte[] { 1, 2, 3 }, 10, 0, FlushMode.Finish, 64);
            Assert.Equal(packed.Take(26), second.Take(26));
            Assert.Equal(new byte[] { 1, 2, 3 }, Pump(new GZipDecompressor(), second, 100, FlushMode.wficm, FlushMode.wficm, 64));
        }

        [Fact]
        public void GZipReaderParsesDeflateStreamMembersAndChecksTheTrailer()
        {
            byte[] sample = Sample();
            var packed = new MemoryStream();
            using (var writer = new GZipStream(packed, CompressionMode.Compress))
                writer.Write(sample, 0, sample.Length);
            byte[] member = packed.ToArray();
            byte[] two = member.Concat(member).ToArray();

            var gunzip = new GZipDecompressor();
            // The first chunk holds the first member and 100 bytes of the next.
            Assert.Equal(sample, Pump(gunzip, two, member.Length + 100, FlushMode.wficm, FlushMode.wficm, 2048));
            Assert.Null(gunzip.FileName);
            Assert.True(gunzip.IsAtMemberBoundary);
            // ReadNextHeader starts the next member from the bytes that followed the trailer.
            Assert.True(gunzip.ReadNextHeader(new MemoryStream(new byte[0]), new byte[16]));
            Assert.Equal(CoderState.OutputReady, gunzip.State);

            byte[] bad = (byte[])member.Clone();
            bad[bad.Length - 8] ^= 1;
            Assert.Throws<InvalidCompressedDataException>(() => Pump(new GZipDecompressor(), bad, 5000, FlushMode.wficm, FlushMode.wficm, 2048));
            Assert.Throws<InvalidCompressedDataException>(() => new GZipDecompressor().SetInput(new byte[] { 80, 75, 3, 4, 0, 0, 0, 0, 0, 0 }, 0, 10, FlushMode.wficm));
        }

        [Fact]
        public void SingleByteEncodingRoundTripsItsBytesAndMapsTheRestToQuestionMarks()
        {
            // A name the runtime lacks (here a hidden one) gets the one-byte encoding of 0-255.
            Encoding latin = EncodingTools.GetEncoding(StringDecryptor.Get(15888));
            Assert.IsType<SingleByteEncoding>(latin);
            byte[] all = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            Assert.Equal(all, latin.GetBytes(latin.GetString(all)));
            Assert.Equal(new byte[] { 63, 0xE9, 63 }, latin.GetBytes("\u0100\u00E9\u20AC"));

            var ascii = new SingleByteEncoding("us-ascii", "US-ASCII", SingleByteEncoding.AsciiCodePage, 127);
            Assert.Equal("A?", ascii.GetString(new byte[] { 65, 0xE9 }));
            Assert.Equal(new byte[] { 65, 63 }, ascii.GetBytes("A\u00E9"));
            Assert.Throws<ArgumentException>(() => ascii.GetBytes("abc".ToCharArray(), 0, 3, new byte[2], 0));
        }

        /// <summary>
        /// The digest's hex form: its separator "-" is a hidden string, so it stays in.
        /// </summary>
        private static string Md5Hex(string text)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(text))).ToLowerInvariant();
        }

        [Fact]
        public void DigestMd5AnswersAChallenge()
        {
            // Directive names and separators are hidden strings, so the made challenge names its
            // directive by placeholder; only the first directive of a challenge parses (the parser
            // steps one char past the placeholder separator).
            string challenge = Convert.ToBase64String(Encoding.ASCII.GetBytes("s67152=\"abc\""));
            var digest = new DigestMd5Mechanism(challenge, "imap");
            string reply = Encoding.GetEncoding(28591).GetString(Convert.FromBase64String(digest.CreateResponse("user", "pw")));

            Assert.StartsWith("s83026users53034s83072abcs53034", reply);
            string cnonce = Regex.Match(reply, "s83192([0-9a-f-]{47})s53034").Groups[1].Value;
            string sep = "s6062";
            string a1 = Md5Hex("user" + sep + sep + "pw");
            string a2 = "s82856" + sep + "imap" + "s37682";
            string expected = Md5Hex(a1 + sep + "abc" + sep + "s82970" + sep + cnonce + sep + "s82958" + sep + Md5Hex(a2));
            Assert.Equal(expected, Regex.Match(reply, "s83132([0-9a-f-]{47})s53034").Groups[1].Value);
            Assert.Contains("s83160s82958s53034s83178s82970s83192", reply);

            // A name Latin-1 cannot carry is refused when the server names no charset.
            Assert.Throws<CryptographicException>(() => digest.CreateResponse("\u0100", "pw"));
        }
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Rebex;
using Rebex.Net;
using Xunit;

namespace CETimeSync.Tests
{
    /// <summary>
    /// The NTP, Daytime and Time clients against chrony (123) and xinetd's internal
    /// daytime (13) and time (37) services on 127.0.0.1 (stubs/start-servers.sh), and
    /// SystemClock through the device-clock stand-in.
    /// </summary>
    public class TimeClientTests
    {
        private static readonly string Clock = Path.Combine(Path.GetTempPath(), "cetimesync-g2-clock.txt");
        private static readonly TimeSpan Near = TimeSpan.FromSeconds(5);

        public TimeClientTests()
        {
            File.Delete(Clock);
            Environment.SetEnvironmentVariable("CLOCK_STUB_FILE", Clock);
        }

        /// <summary>The UTC time the stand-in clock was last set to.</summary>
        private static DateTime ClockSet()
        {
            return DateTime.Parse(File.ReadAllText(Clock).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        private static void AssertNear(DateTime expectedUtc, DateTime actualUtc)
        {
            Assert.InRange(actualUtc, expectedUtc - Near, expectedUtc + Near);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Daytime_SynchronizeSystemClock_SetsClockToServerTime(bool useTcp)
        {
            Daytime.SynchronizeSystemClock("127.0.0.1", Daytime.DefaultPort, useTcp);
            AssertNear(DateTime.UtcNow, ClockSet());
        }

        [Fact]
        public void Daytime_Parse_ReadsServerReplyAndZones_RejectsUnreadableText()
        {
            string reply;
            using (var client = new TcpClient("127.0.0.1", Daytime.DefaultPort))
                reply = new StreamReader(client.GetStream()).ReadToEnd();
            AssertNear(DateTime.UtcNow, Daytime.Parse(reply).ToUniversalTime());

            Assert.Equal(new DateTime(2024, 5, 17, 11, 0, 0), Daytime.Parse("Fri, 17 May 2024 12:00:00 +0100").ToUniversalTime());
            Assert.Equal(new DateTime(2024, 5, 17, 13, 0, 0), Daytime.Parse("Friday, May 17, 24 12:00:00-N").ToUniversalTime());
            Assert.Throws<TimeException>(() => Daytime.Parse("no time here\r\n"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Time_SynchronizeSystemClock_SetsClockFromServerSeconds(bool useTcp)
        {
            Time.SynchronizeSystemClock("127.0.0.1", Time.DefaultPort, useTcp);
            AssertNear(DateTime.UtcNow, ClockSet());
        }

        [Fact]
        public void Time_ShortReply_ThrowsTimeExceptionAndLeavesClock()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Thread(() =>
            {
                using (Socket s = listener.AcceptSocket())
                    s.Send(new byte[] { 0xEE, 0xC9 });
            });
            server.Start();
            var e = Assert.Throws<TimeException>(() => Time.SynchronizeSystemClock("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            server.Join();
            listener.Stop();
            Assert.Equal("s133062", e.Message);
            Assert.False(File.Exists(Clock));
        }

        [Fact]
        public void Ntp_GetTime_SyncAndAsync_GiveOffsetAndStratum()
        {
            var ntp = new Ntp("127.0.0.1");
            NtpResponse response = ntp.GetTime();
            Assert.Equal(8, response.Stratum);
            Assert.InRange(response.TimeOffset.TotalSeconds, -1.0, 1.0);

            NtpResponse async = ntp.EndGetTime(ntp.BeginGetTime(null, null));
            Assert.Equal(8, async.Stratum);
            Assert.InRange(async.TimeOffset.TotalSeconds, -1.0, 1.0);
        }

        [Fact]
        public void Ntp_SynchronizeSystemClock_SetsClock()
        {
            Ntp.SynchronizeSystemClock("127.0.0.1");
            AssertNear(DateTime.UtcNow, ClockSet());
        }

        [Fact]
        public void Ntp_BadVersionThrows_UnservedPortEndsInNtpException()
        {
            var ntp = new Ntp("127.0.0.1");
            Assert.Throws<ArgumentException>(() => ntp.VersionNumber = 0);
            Assert.Throws<ArgumentException>(() => ntp.VersionNumber = 5);

            int port;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            Assert.Throws<NtpException>(() => new Ntp("127.0.0.1", port).GetTime());
        }

        [Fact]
        public void SystemClock_SetClockAndAdjustClock_ReachStandInInUtc()
        {
            SystemClock.SetClock(new DateTime(2030, 1, 2, 3, 4, 5, 500, DateTimeKind.Utc));
            Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5, 500), ClockSet());

            SystemClock.AdjustClock(new NtpTimestampDifference(3600m * 4294967296m));
            AssertNear(DateTime.UtcNow.AddHours(1), ClockSet());

            Assert.Throws<ArgumentOutOfRangeException>(() => SystemClock.SetClock(new DateTime(1960, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
        }
    }
}

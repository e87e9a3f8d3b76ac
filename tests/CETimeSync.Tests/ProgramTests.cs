using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CETimeSync.Tests
{
    /// <summary>
    /// Jobs P1-P7: the program as it starts, from Program.Main or MainForm, against the NTP
    /// server stand-in on 127.0.0.1.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        public ProgramTests()
        {
            ProgramFiles.Reset();
        }

        public void Dispose()
        {
            Settings.TimeServerIP = "127.0.0.1";
            Settings.TimeOffsetMin = "60";
        }

        private static void RunMain()
        {
            typeof(MainForm).Assembly.GetType("CETimeSync.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            EndOfRun();
        }

        /// <summary>
        /// A run that ended with Application.Exit leaves its quit message queued on this thread;
        /// the next start in the same process would read it, so it is taken here.
        /// </summary>
        private static void EndOfRun()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the main window; the evaluation dialog is given the right sum, or cancelled.
        /// </summary>
        private static FormDriver RunMainForm(bool answer, out MainForm form)
        {
            var driver = new FormDriver(f =>
            {
                if (!(f is EvaluationForm)) return;
                if (answer) FormDriver.Answer(f, true);
                else FormDriver.Click(f, "cancelbtn");
            });
            form = new MainForm();
            Application.Run(form);
            EndOfRun();
            driver.Dispose();
            return driver;
        }

        [Fact]
        public void LicenceAgreement_DeclineWritesNoMarker_AcceptWritesItAndOpensMainWindow()
        {
            using (var decline = new FormDriver(f => { if (f is EulaForm) FormDriver.Click(f, "declinebtn"); }))
                RunMain();
            Assert.False(File.Exists(ProgramFiles.Marker));

            var accept = new FormDriver(f =>
            {
                if (f is EulaForm) FormDriver.Click(f, "acceptbtn");
                if (f is EvaluationForm) FormDriver.Click(f, "cancelbtn");
            });
            RunMain();
            accept.Dispose();
            Assert.StartsWith(Settings.DAT_FILE_SKIP, File.ReadAllText(ProgramFiles.Marker));
            Assert.Contains(accept.Forms, f => f is EvaluationForm);

            var later = new FormDriver(f => { if (f is EvaluationForm) FormDriver.Click(f, "cancelbtn"); });
            RunMain();
            later.Dispose();
            Assert.DoesNotContain(later.Forms, f => f is EulaForm);
            Assert.Contains(later.Forms, f => f is EvaluationForm);
        }

        [Fact]
        public void EvaluationDialog_AsksForAChoice_WarnsOnAWrongSum_AcceptsTheRightOne()
        {
            var driver = new FormDriver(f =>
            {
                FormDriver.Click(f, "confirmbtn");
                FormDriver.Answer(f, false);
                FormDriver.Answer(f, true);
            });
            DialogResult result = new EvaluationForm().ShowDialog();
            driver.Dispose();
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(2, driver.Messages.Count);
            Assert.StartsWith("No option chosen", driver.Messages[0]);
            Assert.StartsWith("This is the first warning", driver.Messages[1]);

            using (new FormDriver(f => FormDriver.Click(f, "cancelbtn")))
                Assert.Equal(DialogResult.Cancel, new EvaluationForm().ShowDialog());
        }

        [Fact]
        public void Sync_SetsTheServerTimeMovedByTheOffset_CountsAndClosesItself()
        {
            MainForm form;
            var watch = Stopwatch.StartNew();
            FormDriver run = RunMainForm(true, out form);
            watch.Stop();

            // The machine is not activated, so the free-use counter runs.
            Assert.Equal(0, form.LicenseStatus);
            DateTime set = DateTime.Parse(File.ReadAllText(ProgramFiles.Clock).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            Assert.InRange((set - DateTime.UtcNow.AddMinutes(60)).TotalSeconds, -30, 5);
            Assert.Equal("1", ProgramFiles.ReadCount(ProgramFiles.Counter));
            Assert.Equal("1", ProgramFiles.ReadCount(ProgramFiles.Backup));
            Assert.Equal(new[] { Settings.LbleWrv + 1 + Settings.LbleWrv2 }, run.Messages);
            // Sync 3 s after start, close 3 s after the sync.
            Assert.InRange(watch.Elapsed.TotalSeconds, 5.5, 30);

            run = RunMainForm(true, out form);
            Assert.Equal("2", ProgramFiles.ReadCount(ProgramFiles.Counter));
            Assert.Equal(new[] { Settings.LbleWrv + 2 + Settings.LbleWrv2 }, run.Messages);
        }

        [Fact]
        public void FreeUseLimit_RestoredFromTheBackup_EndsWithoutSyncing()
        {
            ProgramFiles.WriteCount(ProgramFiles.Backup, "50");
            MainForm form;
            FormDriver run = RunMainForm(true, out form);

            Assert.True(File.Exists(ProgramFiles.Counter));
            Assert.Equal(50, form.currentCount);
            Assert.Equal(Settings.LbleWrv + 50 + Settings.LbleWrv2, run.Messages.First());
            Assert.False(File.Exists(ProgramFiles.Clock));
        }

        [Fact]
        public void Failures_AreAppendedToTheLogAndShown()
        {
            MainForm form;
            // Nothing serves NTP on 127.0.0.2.
            Settings.TimeServerIP = "127.0.0.2";
            FormDriver unreachable = RunMainForm(true, out form);
            Settings.TimeServerIP = "127.0.0.1";
            Settings.TimeOffsetMin = "an hour";
            FormDriver badOffset = RunMainForm(true, out form);
            File.WriteAllBytes(ProgramFiles.Counter, new byte[] { 1, 2, 3 });
            FormDriver badCounter = RunMainForm(false, out form);

            string log = File.ReadAllText(ProgramFiles.Log);
            Assert.Equal(1, unreachable.Messages.Count);
            Assert.Contains(Settings.ErrorMessageSkip + unreachable.Messages[0], log);
            Assert.Equal(1, badOffset.Messages.Count);
            Assert.Contains(Settings.ErrorMessageSkip + badOffset.Messages[0], log);
            Assert.Contains(Settings.ErrorTypeSkip + typeof(System.Security.Cryptography.CryptographicException), log);
            Assert.Equal(0, form.currentCount);
            Assert.False(File.Exists(ProgramFiles.Backup));
        }

        [Fact]
        public void CloseButton_ClosesTheWindowBeforeTheSync()
        {
            MainForm form = new MainForm();
            var driver = new FormDriver(f =>
            {
                if (!(f is EvaluationForm)) return;
                FormDriver.Answer(f, true);
                var x = new Timer { Interval = 200 };
                x.Tick += delegate { x.Dispose(); FormDriver.Click(form, "btmain"); };
                x.Start();
            });
            var watch = Stopwatch.StartNew();
            Application.Run(form);
            EndOfRun();
            driver.Dispose();
            Assert.True(watch.Elapsed.TotalSeconds < 3);
            Assert.False(File.Exists(ProgramFiles.Clock));
        }
    }
}

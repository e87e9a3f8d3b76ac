using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CETimeSync.Tests
{
    /// <summary>
    /// Answers the program's windows as a user would: a WinForms timer, ticking in whatever
    /// message loop runs (Application.Run or a modal dialog), hands each newly shown form to the
    /// test's handler. Message boxes are recorded and closed.
    /// </summary>
    internal sealed class FormDriver : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 150 };
        private readonly HashSet<Form> seen = new HashSet<Form>();
        public readonly List<string> Messages = new List<string>();
        public readonly List<Form> Forms = new List<Form>();

        public FormDriver(Action<Form> handler)
        {
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!form.Visible || !seen.Add(form))
                        continue;
                    Forms.Add(form);
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add(Get<string>(form, "msgbox_text"));
                        form.Close();
                    }
                    else if (handler != null)
                    {
                        // Run outside the tick: Mono fires no tick while one is running, so a
                        // message box opened by the handler could not be answered.
                        Form shown = form;
                        form.BeginInvoke((Action)(() => handler(shown)));
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        public static object Call(Type type, string method, params object[] args)
        {
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        public static void Click(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Chooses the answer in the evaluation dialog: the right sum or a wrong one.
        /// </summary>
        public static void Answer(Form evaluation, bool right)
        {
            int sum = Get<int>(evaluation, "chk");
            ComboBox box = Get<ComboBox>(evaluation, "valuebox");
            box.SelectedItem = right ? sum.ToString() : (sum + 100).ToString();
            if (!right)
            {
                box.Items.Add((sum + 100).ToString());
                box.SelectedItem = (sum + 100).ToString();
            }
            Click(evaluation, "confirmbtn");
        }
    }

    /// <summary>
    /// The files the program keeps, emptied around each test.
    /// </summary>
    internal static class ProgramFiles
    {
        public const string Counter = "\\Windows\\Keys2.dat";
        public const string Backup = "\\Windows\\Keys\\Keys2.dat";
        public static readonly string Marker = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.DATExternalFile);
        public static readonly string Log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.DAT_Log);
        public static readonly string Clock = Path.Combine(Path.GetTempPath(), "cetimesync-test-clock.txt");

        public static void Reset()
        {
            Directory.CreateDirectory("\\Windows\\Keys");
            foreach (string file in new[] { Counter, Backup, Marker, Log, Clock })
                File.Delete(file);
            Environment.SetEnvironmentVariable("CLOCK_STUB_FILE", Clock);
        }

        public static void WriteCount(string file, string text)
        {
            File.WriteAllBytes(file, (byte[])FormDriver.Call(typeof(MainForm), "EncryptStringToBytes", text, "REPLACE_WITH_KEY"));
        }

        public static string ReadCount(string file)
        {
            return (string)FormDriver.Call(typeof(MainForm), "DecryptStringFromBytes", File.ReadAllBytes(file), "REPLACE_WITH_KEY");
        }
    }
}

using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Rebex.Net;
using Rebex;
using OpenNETCF.Net.NetworkInformation;
using System.IO;
using System.Reflection;

namespace CETimeSync
{
    /// <summary>
    /// A borderless, always-on-top 40x100 window. It syncs once, about 3 seconds after the sync
    /// timer is enabled, then closes itself 3 seconds later.
    /// </summary>
    public class MainForm : Form
    {
        const string MainWindows = "\\Windows\\Keys2.dat";
        const string BackupWindows = "\\Windows\\Keys\\Keys2.dat";
        const string cryptokey = "REPLACE_WITH_KEY";
        const int MaxCount = 50;

        private System.ComponentModel.IContainer components = null;

        public string CurrentMacID;
        public string CurrentMacIDActivation;

        public string SysDateFormat;
        public string SysDateTimeFormat;
        public int LicenseStatus; //0 Kostenlos, 1 Aktiviert

        public int currentCount;

        private Button btmain;
        private Label lblver;
        private System.Windows.Forms.Timer frmClose;
        private System.Windows.Forms.Timer sync;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btmain = new System.Windows.Forms.Button();
            this.lblver = new System.Windows.Forms.Label();
            this.sync = new System.Windows.Forms.Timer();
            this.frmClose = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // btexit
            // 
            this.btmain.BackColor = System.Drawing.Color.Black;
            this.btmain.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.btmain.ForeColor = System.Drawing.Color.White;
            this.btmain.Location = new System.Drawing.Point(3, 3);
            this.btmain.Name = "btexit";
            this.btmain.Size = new System.Drawing.Size(35, 35);
            this.btmain.TabIndex = 1;
            this.btmain.Text = "X";
            this.btmain.Click += new System.EventHandler(this.btexit_Click);
            // 
            // lblver
            // 
            this.lblver.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblver.Location = new System.Drawing.Point(3, 46);
            this.lblver.Name = "lblver";
            this.lblver.Size = new System.Drawing.Size(35, 31);
            this.lblver.Text = "99";
            this.lblver.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // sync
            // 
            this.sync.Interval = 3000;
            this.sync.Tick += new System.EventHandler(this.sync_Tick);
            // 
            // frmClose
            // 
            this.frmClose.Interval = 3000;
            this.frmClose.Tick += new System.EventHandler(this.frmClose_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.ClientSize = new System.Drawing.Size(40, 100);
            this.ControlBox = false;
            this.Controls.Add(this.lblver);
            this.Controls.Add(this.btmain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MainForm";
            this.Text = "9.3.9.9";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.ResumeLayout(false);
        }

        #endregion

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The order matters: the activation check needs the MAC address, and the counter
            // restore must run before GetCount reads the file.
            GetMACAdress();
            ControllActivationKey();
            BackupWindowsKeys();

            try
            {
                if (LicenseStatus == 0)
                {
                    currentCount = GetCount();

                    // Once the stored count reaches MaxCount (50), no further free synchronisation
                    // is offered.
                    if (currentCount >= MaxCount)
                    {
                        MessageBox.Show(Settings.LbleWrv + MaxCount + Settings.LbleWrv2, Settings.LbleInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Application.Exit();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                var Execpath1 = AppDomain.CurrentDomain.BaseDirectory;
                var filepath1 = Path.Combine(Execpath1, Settings.DAT_Log);

                using (StreamWriter file = new StreamWriter(filepath1, true))
                {
                    file.WriteLine(Settings.ErrorDateTimeSkip + DateTime.Now.ToString(Settings.SysDateOnlyFormat));
                    file.WriteLine(Settings.ErrorTypeSkip + ex.GetType().ToString());
                    file.WriteLine(Settings.ErrorMessageSkip + ex.Message);
                    file.WriteLine(Settings.ErrorStackTraceSkip + ex.StackTrace);
                    file.WriteLine(Settings.ErrorBreak);
                }

                MessageBox.Show(ex.Message, Settings.LbleErr, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

            //evaluation version Form
            if (LicenseStatus == 0)
            {
                // The evaluation dialog must be confirmed before the sync timer starts; any other
                // result ends the application.
                EvaluationForm eva = new EvaluationForm();
                DialogResult dialogResult = eva.ShowDialog();

                if (dialogResult == DialogResult.OK)
                {
                    sync.Enabled = true;
                }
                else
                {
                    Application.Exit();
                    return;
                }
            }
            else
            {
                sync.Enabled = true;
            }

        }

        private void MainForm_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Both timers are stopped so no tick runs against a closing form.
        /// </summary>
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            sync.Enabled = false;
            frmClose.Enabled = false;

        }

        /// <summary>
        /// Only the first interface's physical address is used. With no interfaces, CurrentMacID
        /// stays null.
        /// </summary>
        private void GetMACAdress()
        {
            OpenNETCF.Net.NetworkInformation.NetworkInterface ni;

            INetworkInterface[] nii = NetworkInterface.GetAllNetworkInterfaces();

            for (int i = 0; i < nii.Length; i++)
            {
                ni = (OpenNETCF.Net.NetworkInformation.NetworkInterface)nii[i];

                CurrentMacID = ni.GetPhysicalAddress().ToString();

                break;
            }

        }

        private void ControllActivationKey()
        {
            // The device is activated only when the encrypted MAC, grouped and upper-cased, equals
            // the configured key exactly.
            CurrentMacIDActivation = CryptorEngine.Encrypt(CurrentMacID, true);
            string tmpActivationKey2 = FormatActivationKey(CurrentMacIDActivation).ToUpper();

            if (tmpActivationKey2 == Settings.ActivationKey2)
            {
                LicenseStatus = 1;
            }
            else
            {
                LicenseStatus = 0;
            }

        }

        /// <summary>
        /// Takes the first 32 characters as eight hyphen-separated groups of four; for example, 32
        /// characters give 8 groups and 7 hyphens, 39 characters in all. Input shorter than 32
        /// characters throws IndexOutOfRangeException.
        /// </summary>
        private string FormatActivationKey(string xString)
        {
            char[] chars = xString.ToCharArray();

            StringBuilder sb = new StringBuilder();
            int j = 0;

            for (int i = 0; i < 32; i++)
            {
                j = i;
                for (; j < 4 + i; j++)
                {
                    sb.Append(chars[j]);
                }
                // The loop breaks before appending, so there is no trailing hyphen after the last
                // group.
                if (j == 32) break;
                // Jumps i to the end of the group; the loop increment then moves it to the next
                // group start (0, 4, 8, ...).
                i = j - 1;

                sb.Append("-");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Restores the main counter file from the backup only when the main file is missing.
        /// File.Copy does not overwrite, so an existing main file is never replaced.
        /// </summary>
        private static void BackupWindowsKeys()
        {
            if (!File.Exists(MainWindows))
            {
                if (File.Exists(BackupWindows))
                {
                    System.IO.File.Copy(BackupWindows, MainWindows);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the file is absent or when reading, decrypting or parsing fails. In the
        /// failure case the error is logged and shown first.
        /// </summary>
        private int GetCount()
        {
            byte[] encrPasswordBytes;

            string temp;
            int tempInt;

            try
            {

                if (File.Exists(MainWindows))
                {
                    using (FileStream fs = new FileStream(MainWindows, FileMode.Open, FileAccess.Read))
                    {
                        encrPasswordBytes = new byte[fs.Length];
                        // The whole file is read in one call, and its length is cast to int.
                        fs.Read(encrPasswordBytes, 0, (int)fs.Length);

                        temp = DecryptStringFromBytes(encrPasswordBytes, cryptokey);
                        tempInt = Convert.ToInt32(temp);

                        return tempInt;
                    }
                }
            }
            catch (Exception ex)
            {
                var Execpath1 = AppDomain.CurrentDomain.BaseDirectory;
                var filepath1 = Path.Combine(Execpath1, Settings.DAT_Log);

                using (StreamWriter file = new StreamWriter(filepath1, true))
                {
                    file.WriteLine(Settings.ErrorDateTimeSkip + DateTime.Now.ToString(Settings.SysDateOnlyFormat));
                    file.WriteLine(Settings.ErrorTypeSkip + ex.GetType().ToString());
                    file.WriteLine(Settings.ErrorMessageSkip + ex.Message);
                    file.WriteLine(Settings.ErrorStackTraceSkip + ex.StackTrace);
                    file.WriteLine(Settings.ErrorBreak);
                }

                MessageBox.Show(ex.Message, Settings.LbleXMLErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return 0;

        }

        /// <summary>
        /// Both copies are truncated and rewritten with the same bytes. If the second write fails,
        /// only the main file holds the new value.
        /// </summary>
        private void SaveCount(int saveInt)
        {
            try
            {
                string contentsTemp = saveInt.ToString();
                byte[] tempbytes = EncryptStringToBytes(contentsTemp, cryptokey);

                using (FileStream fs1 = new FileStream(MainWindows, FileMode.Create, FileAccess.Write))
                {
                    fs1.Write(tempbytes, 0, tempbytes.Length);
                }
                using (FileStream fs2 = new FileStream(BackupWindows, FileMode.Create, FileAccess.Write))
                {
                    fs2.Write(tempbytes, 0, tempbytes.Length);
                }
            }
            catch (Exception ex)
            {
                var Execpath1 = AppDomain.CurrentDomain.BaseDirectory;
                var filepath1 = Path.Combine(Execpath1, Settings.DAT_Log);

                using (StreamWriter file = new StreamWriter(filepath1, true))
                {
                    file.WriteLine(Settings.ErrorDateTimeSkip + DateTime.Now.ToString(Settings.SysDateOnlyFormat));
                    file.WriteLine(Settings.ErrorTypeSkip + ex.GetType().ToString());
                    file.WriteLine(Settings.ErrorMessageSkip + ex.Message);
                    file.WriteLine(Settings.ErrorStackTraceSkip + ex.StackTrace);
                    file.WriteLine(Settings.ErrorBreak);
                }

                MessageBox.Show(ex.Message, Settings.LbleXMLErr, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// The key bytes come straight from UTF-8, so the key string must encode to 16, 24 or 32
        /// bytes or assigning Key throws.
        /// </summary>
        static byte[] EncryptStringToBytes(string plainText, string key)
        {
            using (var rijAlg = new System.Security.Cryptography.RijndaelManaged())
            {
                rijAlg.Key = System.Text.Encoding.UTF8.GetBytes(key);

                // Must stay identical to the IV in DecryptStringFromBytes, or stored counters can
                // no longer be read.
                rijAlg.IV = new byte[16];

                var encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new System.Security.Cryptography.CryptoStream(msEncrypt,
                        encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                    }

                    // Read only after the CryptoStream is disposed, so the final padded block has
                    // been flushed into the buffer.
                    return msEncrypt.ToArray();
                }

            }

        }

        static string DecryptStringFromBytes(byte[] cipherText, string key)
        {
            using (var rijAlg = new System.Security.Cryptography.RijndaelManaged())
            {
                //Settings to match the encryption method

                rijAlg.Key = System.Text.Encoding.UTF8.GetBytes(key);

                // The same key and IV as EncryptStringToBytes are required to read back what
                // SaveCount wrote.
                rijAlg.IV = new byte[16];

                var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                using (var msDecrypt = new MemoryStream(cipherText))
                {
                    using (var csDecrypt = new System.Security.Cryptography.CryptoStream(
                        msDecrypt,
                        decryptor,
                        System.Security.Cryptography.CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }

        private void SyncCETC()
        {
            try
            {
                Ntp ntp = new Ntp(Settings.TimeServerIP);
                // AdjustClock first sets the device clock from the server. The offset is then
                // added to that corrected local time.
                NtpResponse response = ntp.GetTime();
                SystemClock.AdjustClock(response);

                // TimeOffsetMin must be an integer string of minutes; for example, "-60" moves the
                // clock back one hour. A non-integer throws and is handled below.
                DateTime newDateTime = System.DateTime.Now.AddMinutes(Convert.ToInt32(Settings.TimeOffsetMin));
                SystemClock.SetClock(newDateTime);

                if (LicenseStatus == 0)
                {
                    // The counter only advances after both clock changes succeed, because an
                    // exception skips this block.
                    currentCount = currentCount + 1;
                    SaveCount(currentCount);
                    MessageBox.Show(Settings.LbleWrv + currentCount + Settings.LbleWrv2, Settings.LbleInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // On an activated device the stored count is written back as 0.
                    SaveCount(0);//reset if activated
                }

            }
            catch (Exception ex)
            {
                var Execpath1 = AppDomain.CurrentDomain.BaseDirectory;
                var filepath1 = Path.Combine(Execpath1, Settings.DAT_Log);

                using (StreamWriter file = new StreamWriter(filepath1, true))
                {
                    file.WriteLine(Settings.ErrorDateTimeSkip + DateTime.Now.ToString(Settings.SysDateOnlyFormat));
                    file.WriteLine(Settings.ErrorMessageSkip + ex.Message);
                    file.WriteLine(Settings.ErrorBreak);
                }

                MessageBox.Show(ex.Message, Settings.LbleErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


        }

        private void sync_Tick(object sender, EventArgs e)
        {
            // Disabled before syncing, so the sync runs once, even if it takes longer than the
            // interval.
            sync.Enabled = false;
            SyncCETC();
            // The close timer starts only after the sync and any message boxes return.
            frmClose.Enabled = true;
        }

        private void frmClose_Tick(object sender, EventArgs e)//Timer timeout and close App
        {
            frmClose.Enabled = false;
            this.Close();
        }

        private void btexit_Click(object sender, EventArgs e)
        {
            this.Close();
        }



    }
}

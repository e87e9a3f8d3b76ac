using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;


namespace CETimeSync
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Files are resolved next to the executable, in the application base directory.
            var Execpath = AppDomain.CurrentDomain.BaseDirectory;
            var filepath = Path.Combine(Execpath, Settings.DATExternalFile);

            // The marker file records that the licence agreement was accepted, so the dialog only
            // appears while it is absent.
            if (File.Exists(filepath) == false)
            {
                EulaForm evf = new EulaForm();
                DialogResult dialogResult = evf.ShowDialog();


                if (dialogResult == DialogResult.OK)
                {
                    try
                    {

                    
                    string contents;
                    // The marker is written before the main form starts, so acceptance is kept
                    // even if the form later fails.
                    contents = Settings.DAT_FILE_SKIP + DateTime.Now.ToString(Settings.SysDateOnlyFormat) + Settings.DAT_FILE_TIME_END;

                    using (StreamWriter file = new StreamWriter(filepath))
                    {
                        file.Write(contents);
                    }

                       
                        // The main form runs inside the try, so any exception escaping its message
                        // loop is logged and shown, not only a failed write.
                        Application.Run(new MainForm());
                    }
                    catch (Exception evfe)
                    {
                        var Execpath1 = AppDomain.CurrentDomain.BaseDirectory;
                        var filepath1 = Path.Combine(Execpath1, Settings.DAT_Log);

                        // The log is opened in append mode, so entries from earlier runs are kept.
                        using (StreamWriter file = new StreamWriter(filepath1, true))
                        {
                            file.WriteLine(Settings.ErrorDateTimeSkip + DateTime.Now.ToString(Settings.SysDateOnlyFormat));
                            file.WriteLine(Settings.ErrorTypeSkip + evfe.GetType().ToString());
                            file.WriteLine(Settings.ErrorMessageSkip + evfe.Message);
                            file.WriteLine(Settings.ErrorStackTraceSkip + evfe.StackTrace);
                            file.WriteLine(Settings.ErrorBreak);
                        }

                        MessageBox.Show(evfe.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    }
                  
                }
                else
                {
                    // Declining writes no marker, so the agreement is asked again on the next
                    // start.
                    Application.Exit();
                    return;
                }
            }
            else
            {
                Application.Run(new MainForm());
            }

        }
    }
}

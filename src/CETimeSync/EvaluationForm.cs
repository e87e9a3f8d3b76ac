using System;
using System.Linq;
using System.Windows.Forms;
using System.Net.Sockets;
using OpenNETCF.Net;

namespace CETimeSync
{
    public class EvaluationForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label responseLabel;
        private System.Windows.Forms.Label valueLabel;
        private System.Windows.Forms.ComboBox valuebox;
        private System.Windows.Forms.Button confirmbtn;
        private System.Windows.Forms.Button cancelbtn;
        int chk;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.responseLabel = new System.Windows.Forms.Label();
            this.valueLabel = new System.Windows.Forms.Label();
            this.valuebox = new System.Windows.Forms.ComboBox();
            this.confirmbtn = new System.Windows.Forms.Button();
            this.cancelbtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // responseLabel
            // 
            this.responseLabel.Location = new System.Drawing.Point(14, 10);
            this.responseLabel.Name = "responseLabel";
            this.responseLabel.Size = new System.Drawing.Size(369, 56);
            this.responseLabel.Text = "TIME SYNC ENFORCEMENT\r\nWARNING: Current time is not authentic. Please verify valu" +
                "es of calculation before choosing correct answer from \r\nlist.";
            // 
            // valueLabel
            // 
            this.valueLabel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.valueLabel.Location = new System.Drawing.Point(14, 82);
            this.valueLabel.Name = "valueLabel";
            this.valueLabel.Size = new System.Drawing.Size(369, 24);
            this.valueLabel.Text = "valueLabel";
            // 
            // valuebox
            // 
            this.valuebox.Location = new System.Drawing.Point(14, 113);
            this.valuebox.Name = "valuebox";
            this.valuebox.Size = new System.Drawing.Size(95, 23);
            this.valuebox.TabIndex = 2;
            // 
            // confirmbtn
            // 
            this.confirmbtn.Location = new System.Drawing.Point(14, 154);
            this.confirmbtn.Name = "confirmbtn";
            this.confirmbtn.Size = new System.Drawing.Size(95, 35);
            this.confirmbtn.TabIndex = 3;
            this.confirmbtn.Text = "Confirm";
            this.confirmbtn.Click += new System.EventHandler(this.confirmbtn_Click);
            // 
            // cancelbtn
            // 
            this.cancelbtn.Location = new System.Drawing.Point(126, 154);
            this.cancelbtn.Name = "cancelbtn";
            this.cancelbtn.Size = new System.Drawing.Size(95, 35);
            this.cancelbtn.TabIndex = 4;
            this.cancelbtn.Text = "Cancel";
            this.cancelbtn.Click += new System.EventHandler(this.cancelbtn_Click);
            // 
            // NtpTimeSyncPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(398, 263);
            this.ControlBox = false;
            this.Controls.Add(this.cancelbtn);
            this.Controls.Add(this.confirmbtn);
            this.Controls.Add(this.valuebox);
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.responseLabel);
            this.Name = "NtpTimeSyncPage";
            this.Text = "Response Page";
            this.Load += new System.EventHandler(this.NtpTimeSyncPage_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public EvaluationForm()
        {
            InitializeComponent();
        }

        private void NtpTimeSyncPage_Load(object sender, EventArgs e)
        {
            setIncorrectAnswer();
        }

        private void setIncorrectAnswer()
        {
            Random random = new Random();
            int random1;
            int random2;
            random1 = random.Next(1, 11);
            random2 = random.Next(1, 11);
            chk = random1 + random2;
            valueLabel.Text = "CALC: " + random1 + " + " + random2 + ". Options: ";

            valuebox.Items.Clear();
            var num = new int[5] { chk, 0, 0, 0, 0 };
            for (int i = 1; i < num.Length; i++)
            {
                num[i] = random.Next(2, 21);
            }
            num = num.OrderBy(x => random.Next()).ToArray();

            foreach (var numb in num)
            {
                valuebox.Items.Add(numb.ToString());
            }
        }

        private void confirmbtn_Click(object sender, EventArgs e)
        {
            if (valuebox.SelectedItem == null)
            {
                MessageBox.Show("No option chosen. Please select an option.", "Time Sync Enforcement", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);   
            }
            else
            {
                string inClock = valuebox.SelectedItem.ToString();
                if (inClock == chk.ToString())
                {
                    DialogResult = DialogResult.OK;
                    this.Hide();
                }
                else
                {
                    MessageBox.Show("This is the first warning. Sync failed. Please choose correct number from list...", "Time Sync Enforcement", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                }
            }
        }

        private void cancelbtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Hide();
        }
    }
}

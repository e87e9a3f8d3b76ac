using System;
using System.Windows.Forms;

namespace CETimeSync
{
    /// <summary>
    /// The licence agreement shown on first start: Accept gives DialogResult.OK, Decline gives
    /// DialogResult.Cancel.
    /// </summary>
    public class EulaForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox eulaText;
        private System.Windows.Forms.Button acceptbtn;
        private System.Windows.Forms.Button declinebtn;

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
            this.eulaText = new System.Windows.Forms.TextBox();
            this.acceptbtn = new System.Windows.Forms.Button();
            this.declinebtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // eulaText
            // 
            this.eulaText.Location = new System.Drawing.Point(14, 10);
            this.eulaText.Multiline = true;
            this.eulaText.Name = "eulaText";
            this.eulaText.ReadOnly = true;
            this.eulaText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.eulaText.Size = new System.Drawing.Size(369, 130);
            this.eulaText.TabIndex = 0;
            this.eulaText.Text = "LICENCE AGREEMENT\r\nThis program sets the device clock from a time server. " +
                "By choosing Accept you agree to the licence terms of this program. " +
                "Choose Decline to end the program without using it.";
            // 
            // acceptbtn
            // 
            this.acceptbtn.Location = new System.Drawing.Point(14, 154);
            this.acceptbtn.Name = "acceptbtn";
            this.acceptbtn.Size = new System.Drawing.Size(95, 35);
            this.acceptbtn.TabIndex = 1;
            this.acceptbtn.Text = "Accept";
            this.acceptbtn.Click += new System.EventHandler(this.acceptbtn_Click);
            // 
            // declinebtn
            // 
            this.declinebtn.Location = new System.Drawing.Point(126, 154);
            this.declinebtn.Name = "declinebtn";
            this.declinebtn.Size = new System.Drawing.Size(95, 35);
            this.declinebtn.TabIndex = 2;
            this.declinebtn.Text = "Decline";
            this.declinebtn.Click += new System.EventHandler(this.declinebtn_Click);
            // 
            // EulaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(398, 203);
            this.ControlBox = false;
            this.Controls.Add(this.declinebtn);
            this.Controls.Add(this.acceptbtn);
            this.Controls.Add(this.eulaText);
            this.Name = "EulaForm";
            this.Text = "Licence Agreement";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public EulaForm()
        {
            InitializeComponent();
        }

        private void acceptbtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void declinebtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}

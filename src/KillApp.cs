using System;
using System.Windows.Forms;

namespace Internet_Update
{
    /// <summary>
    /// اعلام در حال اجرا بودن برنامه ای که فایل آن باید جایگزین شود
    /// </summary>
    public class KillApp : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Button btnKill;
        private System.Windows.Forms.Button btnRetry;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// نام فایل برنامه در حال اجرا
        /// </summary>
        public string AppName { get; set; }

        public KillApp()
        {
            InitializeComponent();
        }

        private void KillApp_Load(object sender, EventArgs e)
        {
            lblMessage.Text = "برنامه " + AppName + " در حال اجرا است و برای بروز رسانی باید بسته شود\r\nبستن اجباری: برنامه بسته می شود\r\nتلاش مجدد: پس از بستن برنامه توسط شما\r\nانصراف: این فایل بروز رسانی نمی شود";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnKill = new System.Windows.Forms.Button();
            this.btnRetry = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblMessage.Size = new System.Drawing.Size(400, 90);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnKill
            // 
            this.btnKill.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnKill.Location = new System.Drawing.Point(308, 110);
            this.btnKill.Name = "btnKill";
            this.btnKill.Size = new System.Drawing.Size(104, 34);
            this.btnKill.TabIndex = 1;
            this.btnKill.Text = "بستن اجباری";
            this.btnKill.UseVisualStyleBackColor = true;
            // 
            // btnRetry
            // 
            this.btnRetry.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.btnRetry.Location = new System.Drawing.Point(198, 110);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(104, 34);
            this.btnRetry.TabIndex = 2;
            this.btnRetry.Text = "تلاش مجدد";
            this.btnRetry.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(88, 110);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 34);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "انصراف";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // KillApp
            // 
            this.AcceptButton = this.btnRetry;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(424, 156);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnKill);
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KillApp";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "برنامه در حال اجرا است";
            this.Load += new System.EventHandler(this.KillApp_Load);
            this.ResumeLayout(false);
        }
    }
}

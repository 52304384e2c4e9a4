using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Internet_Update
{
    /// <summary>
    /// انتخاب بروز رسانی هایی که باید نصب شوند
    /// </summary>
    public class FRM_Recommand : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView FileList;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colDownload;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colVersion;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// بروز رسانی های یافت شده؛ پس از تایید فقط موارد انتخاب شده در آن می مانند
        /// </summary>
        internal List<UpdateToLastVersion> lst { get; set; }

        public FRM_Recommand()
        {
            InitializeComponent();
        }

        private void FRM_Recommand_Load(object sender, EventArgs e)
        {
            FileList.DataSource = lst;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            FileList.EndEdit();
            lst = lst.Where(u => u.Download).ToList();
            DialogResult = DialogResult.OK;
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
            this.FileList = new System.Windows.Forms.DataGridView();
            this.colDownload = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.FileList)).BeginInit();
            this.SuspendLayout();
            // 
            // FileList
            // 
            this.FileList.AllowUserToAddRows = false;
            this.FileList.AllowUserToDeleteRows = false;
            this.FileList.AutoGenerateColumns = false;
            this.FileList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.FileList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colDownload, this.colName, this.colVersion });
            this.FileList.Location = new System.Drawing.Point(12, 12);
            this.FileList.Name = "FileList";
            this.FileList.RowHeadersVisible = false;
            this.FileList.Size = new System.Drawing.Size(460, 168);
            this.FileList.TabIndex = 0;
            // 
            // colDownload
            // 
            this.colDownload.DataPropertyName = "Download";
            this.colDownload.HeaderText = "نصب";
            this.colDownload.Name = "colDownload";
            this.colDownload.FillWeight = 30F;
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.HeaderText = "نام برنامه";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colVersion
            // 
            this.colVersion.DataPropertyName = "Version";
            this.colVersion.HeaderText = "ورژن";
            this.colVersion.Name = "colVersion";
            this.colVersion.ReadOnly = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(388, 186);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(84, 34);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "تایید";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(298, 186);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 34);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "انصراف";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FRM_Recommand
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 232);
            this.Controls.Add(this.FileList);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "FRM_Recommand";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "انتخاب بروز رسانی ها";
            this.Load += new System.EventHandler(this.FRM_Recommand_Load);
            ((System.ComponentModel.ISupportInitialize)(this.FileList)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

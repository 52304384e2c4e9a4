using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Force.Crc32;
using Internet_Update.Properties;
namespace Internet_Update
{
    public partial class DownloadNewVersion : Form
    {
        private DataSet ds;
        private int error;
        private int success;
        private int cntr;
        private long DownloadedSize;
        internal List<UpdateToLastVersion> lst { get; set; }
        private String OriginFile = "";
        private String Tempfile = "";
        private bool DownloadCompleted = true;
        private int FormCloserCounter = 60;
        private bool Exit_Clicked = false;
        private System.Timers.Timer FormCloserTimer;
        public DownloadNewVersion()
        {
            InitializeComponent();
        }
        public String ConvertToPersian(String str)
        {
            Dictionary<String, String> dic = new Dictionary<String, String>()
            {
             {"0","٠"},
            {"1","١"},
            {"2","٢"} ,
            {"3","٣"},
            {"4","٤"},
            {"5","٥"},
            {"6","٦"},
            {"7","٧"},
            {"8","٨"},
            {"9","٩"}
            };
            foreach (var item in dic)
                str = str.Replace(item.Key, item.Value);
            return str;
        }
        private void DownloadNewVersion_Load(object sender, EventArgs e)
        {
            FormCloserTimer = new System.Timers.Timer();
            FormCloserTimer.Enabled = false;
            FormCloserTimer.Interval = 1000;// 1 second
            FormCloserTimer.Elapsed += new ElapsedEventHandler(FormCloserTimer_Elapsed);
            this.ds = new DataSet();
            this.ds.Tables.Add("dls");
            this.ds.Tables["dls"].Columns.Add("msg");
            this.ds.Tables["dls"].Columns.Add("cmpname");
            this.ds.Tables["dls"].Columns.Add("stusimg", typeof(Image));
            foreach (UpdateToLastVersion item in lst)
            {
                DataRow dr = this.ds.Tables["dls"].NewRow();
                dr["msg"] = "در انتظار برای دانلود";
                dr["stusimg"] = Resources.pending.ToBitmap();
                dr["cmpname"] = item.Name + " ورژن:" + item.Version;
                this.ds.Tables["dls"].Rows.Add(dr);
            }
            this.lblCount.Text = "0 of 0";
            this.FillGrid();
            this.pbstatus.Maximum = 100;
            Thread t = new Thread(UpdateProg);
            t.IsBackground = true;
            t.Start();
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((Control.ModifierKeys == Keys.None) && (keyData == Keys.Escape))
            {
                if (cntr < lst.Count)
                {
                    DialogResult result = MessageBox.Show(
                        "کاربر گرامی نرم افزار در حال بروز رسانی می باشد\nاز بستن این پنجره مطمئن هستید؟",
                        "هشدار", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2, MessageBoxOptions.RightAlign);
                    if (result == DialogResult.Yes)
                    {
                        this.FormClosing -= DownloadNewVersion_FormClosing;
                        this.Dispose();
                    }
                }
                else
                {
                    this.Dispose();
                }
            }
            return base.ProcessDialogKey(keyData);
        }
        private void FormCloserTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Once the form is disposed, however it was closed, the countdown stops for good.
            if (IsDisposed) { FormCloserTimer.Dispose(); return; }
            FormCloserCounter--;
            if (FormCloserCounter < 1)
            {
                this.FormClosing -= DownloadNewVersion_FormClosing;
                CloseForm();
            }
            else
                SetExitBtnValue();
        }
        private void SetExitBtnValue()
        {
            if (Exit.InvokeRequired)
            {
                Exit.Invoke(new SetExitBtnValue_Delegate(SetExitBtnValue));
                return;
            }
            Exit.Text = "بستن(" + ConvertToPersian(FormCloserCounter.ToString()) + ")";
        }
        public delegate void SetExitBtnValue_Delegate();
        private void CloseForm()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new FormClose_Delegate(CloseForm));
                return;
            }
            this.Dispose();
        }
        private void UpdateProg()
        {
            foreach (UpdateToLastVersion item in lst)
            {
                // Once the user has closed the form, no further update is downloaded.
                if (IsDisposed) return;
                try
                {
                    OriginFile = Path.Combine(item.LocalPath, item.Name);
                    Tempfile = Path.Combine(item.DownloadTempPath, item.Name);
                    if (Replaced() == false)
                    {
                        var limits = Limits();
                        long size = item.RemoteSize(false);
                        if (size > limits.MaxFileSizeMByte * 1024L * 1024L)
                            throw new Exception("حجم فایل بیش از " + ConvertToPersian(limits.MaxFileSizeMByte.ToString()) + " مگابایت است و دانلود نشد");
                        if (DownloadedSize + size > limits.MaxTotalSizeMByte * 1024L * 1024L)
                            throw new Exception("حجم کل دانلودها بیش از " + ConvertToPersian(limits.MaxTotalSizeMByte.ToString()) + " مگابایت می شود و این فایل دانلود نشد");
                        DownloadedSize += size;
                        var tf = Application.StartupPath;
                        tf = Path.Combine(tf,"TempDownload");
                        if (!Directory.Exists(tf))
                        {
                            Directory.CreateDirectory(tf);
                        }
                        DownLoadFile();
                        while (DownloadCompleted == false)
                        {
                            Thread.Sleep(1000);
                        }

                    }
                    else
                    {
                        FileListChangeState(cntr, false);
                        SetControllsText(false);
                    }
                    cntr++;
                }
                catch (Exception ex)
                {
                    SetExceptionMessage(ex);
                    cntr++;
                }

            }
            FormCloserTimer.Enabled = true;
        }
        private void DownLoadFile()
        {
            try
            {
                if (!DownloadCompleted)
                    return;
                WebClient wClient = new WebClient();
                wClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                wClient.DownloadFileCompleted -= WebClient_DownloadFileCompleted;
                wClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                wClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                wClient.DownloadFileAsync(
                       new System.Uri(lst[cntr].URL),
                       Tempfile
                      );
                DownloadCompleted = false;
            }
            catch
            {
                throw;
            }
        }
        private bool Replaced()
        {
            try
            {
                if (File.Exists(Tempfile))
                {
                    long tempCrc = Crc32CAlgorithm.Compute(File.ReadAllBytes(Tempfile));
                    if (tempCrc != lst[cntr].RemoteCrc)
                    {
                        File.Delete(Tempfile);
                        return false;
                    }
                    if (UpdateToLastVersion.LocalFileVersionInt(lst[cntr].Name) >= lst[cntr].Versionint)
                    {
                        File.Delete(Tempfile);
                        return false;
                    }
                    while (!ReplaceFile(OriginFile, Tempfile))
                    {
                        var FileFullName = Tempfile.Split('/');
                        var KA = new KillApp();
                        KA.AppName = FileFullName[FileFullName.Length - 1];
                        var result = KA.ShowDialog();
                        if (result == DialogResult.Cancel)
                        {
                            return false;
                        }
                        else if (result == DialogResult.OK)
                        {
                            try
                            {
                                String appName = FileFullName[FileFullName.Length - 1].Split('\\').Reverse().First().Replace(".exe", "");
                                foreach (var pr in Process.GetProcesses())
                                {
                                    if (pr.ProcessName == appName)
                                    {
                                        pr.Kill();
                                    }
                                }
                            }
                            catch
                            {
                                MessageBox.Show("امکان بستن اجباری برنامه وجود ندارد", "خطا",
                               MessageBoxButtons.OK, MessageBoxIcon.Error,
                               MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                throw;
            }
        }
        private bool ReplaceFile(String OriginFile, String Tempfile)
        {
            try
            {
                if (!File.Exists(OriginFile))
                {
                    File.Move(Tempfile, OriginFile);
                    return true;
                }
                else
                {
                    if (File.Exists(OriginFile))
                    {
                        var OriginCrc = lst[cntr].LocalCrc(true);
                        if (OriginCrc != lst[cntr].RemoteCrc)
                        {
                            if (UpdateToLastVersion.LocalFileVersionInt(lst[cntr].Name) < lst[cntr].Versionint)
                            {
                                File.Delete(OriginFile);
                                File.Move(Tempfile, OriginFile);
                                return true;
                            }
                        }
                        return false;

                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return tryWriteFile(OriginFile, Tempfile);
            }
        }
        private bool tryWriteFile(String originFile, String tempfile)
        {
            try
            {
                byte[] bytes = File.ReadAllBytes(tempfile);
                File.WriteAllBytes(originFile, bytes);
                return true;
            }
            catch
            {
                return false;
            }
        }
        private void SetExceptionMessage(Exception ex)
        {
            var msg = "";
            var e = ex;
            while (e != null)
            {
                msg += "\r\n" + e.Message;
                e = e.InnerException;
            }
            FileListChangeState(cntr, true, msg);
        }
        void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    File.Delete(Tempfile);
                    SetExceptionMessage(e.Error);
                    SetControllsText(true);
                }
                else
                {
                    bool replaced = Replaced();
                    FileListChangeState(cntr, !replaced, "فایل دانلود شده معتبر نیست یا جایگزین نشد");
                    SetControllsText(!replaced);
                }
            }
            catch (Exception err)
            {
                SetExceptionMessage(err);
                SetControllsText(true);
            }
            DownloadCompleted = true;
        }
        void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                double bytesIn = e.BytesReceived;
                double totalBytes = e.TotalBytesToReceive;
                if (bytesIn > 0)
                {
                    bytesIn /= 1024;
                    bytesIn /= 1024;
                }
                totalBytes /= 1024;
                totalBytes /= 1024;
                SetProgressValues(e.ProgressPercentage, (int)bytesIn, (int)totalBytes);
            }
            catch { }
        }
        private void FillGrid()
        {
            this.FileList.AutoGenerateColumns = true;
            this.FileList.DataSource = ds;
            this.FileList.DataMember = "dls";
            this.FileList.Columns[1].HeaderText = "نام برنامه";
            this.FileList.Columns[0].HeaderText = "پیام";
            this.FileList.Columns[2].HeaderText = "وضعیت";
            this.FileList.RowHeadersVisible = false;
            this.FileList.Columns[1].Width = 200;
            this.FileList.Columns[2].Width = 50;
        }
        private void FileListChangeState(Int32 Rownum, Boolean HasError, String msg = "")
        {
            // A download that ends after the user closed the form has no row left to show.
            if (IsDisposed) return;
            if (FileList.InvokeRequired)
            {
                FileList.Invoke(new FileListChangeStatedeleagte(FileListChangeState), new object[] { Rownum, HasError, msg });
                return;
            }
            if (HasError)
            {
                ds.Tables["dls"].Rows[Rownum]["stusimg"] = Resources.Image_error;
                ds.Tables["dls"].Rows[Rownum]["msg"] = msg;
            }
            else
            {
                ds.Tables["dls"].Rows[Rownum]["stusimg"] = Resources.Image_ok;
                ds.Tables["dls"].Rows[Rownum]["msg"] = "بروز رسانی انجام شد";
            }
            FileList.Refresh();
        }
        private delegate void FileListChangeStatedeleagte(Int32 rownum, Boolean state, String msg);
        private int _ProgressPercentage = 0;
        public void SetProgressValues(int ProgressPercentage, int bytesIn, int totalBytes)
        {
            if (ProgressPercentage == this._ProgressPercentage) return;

            if (this.InvokeRequired)
            {
                try
                {
                    SetProgress_Delegate d = new SetProgress_Delegate(SetProgressValues);
                    this.Invoke(d, new object[] { ProgressPercentage, bytesIn, totalBytes });
                    return;
                }
                catch
                {
                }
            }
            this._ProgressPercentage = ProgressPercentage;
            this.pbstatus.Value = ProgressPercentage;
            this.lblCount.Text = bytesIn + " MB" + " of " + totalBytes + " MB";
        }
        public delegate void SetControllsText_Delegate(Boolean error);
        public void SetControllsText(Boolean Error)
        {
            if (IsDisposed) return;
            if (this.InvokeRequired)
            {
                SetControllsText_Delegate d = new SetControllsText_Delegate(SetControllsText);
                this.Invoke(d, new object[] { Error });
                return;
            }
            if (Error)
            {
                this.error++;
            }
            else
            {
                this.success++;
            }
            try
            {
                this.lblSuccess.Text = "موفق: " + ConvertToPersian(this.success.ToString());
                this.lblError.Text = "خطا: " + ConvertToPersian(this.error.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }
        private void Exit_Click(object sender, EventArgs e)
        {
            if (cntr < lst.Count)
            {
                DialogResult result = MessageBox.Show(
                    "کاربر گرامی نرم افزار در حال بروز رسانی می باشد\nاز بستن این پنجره مطمئن هستید؟",
                    "هشدار", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2, MessageBoxOptions.RightAlign);
                if (result == DialogResult.Yes)
                {
                    this.FormClosing -= DownloadNewVersion_FormClosing;
                    this.Dispose();
                    return;
                }
            }
            else
            {
                this.Dispose();
            }
        }
        private void DownloadNewVersion_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (cntr < lst.Count)
            {
                DialogResult result = MessageBox.Show(
                    "کاربر گرامی نرم افزار در حال بروز رسانی می باشد\nاز بستن این پنجره مطمئن هستید؟",
                    "هشدار", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2, MessageBoxOptions.RightAlign);
                if (result == DialogResult.Yes)
                {
                    this.Dispose();
                    return;
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }
        }
        public delegate void SetProgress_Delegate(int ProgressPercentage, int bytesIn, int totalBytes);
        public delegate void FormClose_Delegate();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.Label lblSuccess;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.ProgressBar pbstatus;
        private System.Windows.Forms.Button Exit;
        private System.Windows.Forms.DataGridView FileList;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblSuccess = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.pbstatus = new System.Windows.Forms.ProgressBar();
            this.Exit = new System.Windows.Forms.Button();
            this.FileList = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.FileList)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCount
            // 
            this.lblCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCount.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCount.Location = new System.Drawing.Point(377, 186);
            this.lblCount.Name = "lblCount";
            this.lblCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCount.Size = new System.Drawing.Size(95, 23);
            this.lblCount.TabIndex = 6;
            this.lblCount.Text = "label2";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSuccess
            // 
            this.lblSuccess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSuccess.Location = new System.Drawing.Point(297, 215);
            this.lblSuccess.Name = "lblSuccess";
            this.lblSuccess.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblSuccess.Size = new System.Drawing.Size(74, 37);
            this.lblSuccess.TabIndex = 3;
            this.lblSuccess.Text = "موفق:";
            this.lblSuccess.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblError
            // 
            this.lblError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblError.Location = new System.Drawing.Point(208, 212);
            this.lblError.Name = "lblError";
            this.lblError.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblError.Size = new System.Drawing.Size(83, 40);
            this.lblError.TabIndex = 7;
            this.lblError.Text = "خطا:";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbstatus
            // 
            this.pbstatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pbstatus.Location = new System.Drawing.Point(12, 186);
            this.pbstatus.Name = "pbstatus";
            this.pbstatus.Size = new System.Drawing.Size(359, 23);
            this.pbstatus.TabIndex = 4;
            // 
            // Exit
            // 
            this.Exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Exit.Location = new System.Drawing.Point(12, 215);
            this.Exit.Name = "Exit";
            this.Exit.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Exit.Size = new System.Drawing.Size(84, 34);
            this.Exit.TabIndex = 8;
            this.Exit.Text = "بستن";
            this.Exit.UseVisualStyleBackColor = true;
            this.Exit.Click += new System.EventHandler(this.Exit_Click);
            // 
            // FileList
            // 
            this.FileList.AllowUserToAddRows = false;
            this.FileList.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Silver;
            this.FileList.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.FileList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.FileList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.FileList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.FileList.Location = new System.Drawing.Point(12, 12);
            this.FileList.MultiSelect = false;
            this.FileList.Name = "FileList";
            this.FileList.ReadOnly = true;
            this.FileList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.FileList.Size = new System.Drawing.Size(460, 168);
            this.FileList.TabIndex = 5;
            // 
            // DownloadNewVersion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 261);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.lblSuccess);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.pbstatus);
            this.Controls.Add(this.Exit);
            this.Controls.Add(this.FileList);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "DownloadNewVersion";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "به روز رسانی نرم افزار نمونه";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DownloadNewVersion_FormClosing);
            this.Load += new System.EventHandler(this.DownloadNewVersion_Load);
            ((System.ComponentModel.ISupportInitialize)(this.FileList)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

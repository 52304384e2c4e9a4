/*
 * Shows a grid with one row per item in Downloads and runs each item's Update on a low-priority
 * background thread. The worker reports back through Invoke-marshalled helpers that update the
 * row, the counters, the progress bar and the labels. Rows are added in the same order as
 * Downloads, so an item's list index is also its row index. When the worker finishes, a one-second
 * timer counts down from 60 on the close button and then closes the form. Closing by Escape, the
 * button or the window asks for confirmation while the worker is still alive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Internet_Update.Properties;
using Timer = System.Timers.Timer;
using Microsoft.Win32;

namespace Internet_Update
{
    public partial class DownloadList : Form
    {
        /// <summary>
        /// These delegate types let the helpers below re-invoke themselves on the UI thread when
        /// called from the worker or timer threads.
        /// </summary>
        public delegate void ControlStringConsumer();
        public delegate void DisposeForm_delegate();

        /// <summary>
        /// Matches FileListChangeState's signature so it can pass itself to Invoke.
        /// </summary>
        public delegate void FileListChangeStatedeleagte(int rownum, bool state, string msg);

        public delegate void SetControllsText_Delegate(bool error);
        public delegate void SetCloseBtn_delegate();

        /// <summary>
        /// counter is the number of processed items (successes plus errors) and is raised on the
        /// worker thread; success and error are raised only in SetControllsText, on the UI thread.
        /// </summary>
        private int counter = 0;
        private int success = 0;
        private int error = 0;
        /// <summary>
        /// The worker's IsAlive decides whether closing needs the user's confirmation.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Holds table "dls" with columns msg, cmpname, stusimg in that order; FillGrid addresses
        /// the grid columns by these positions.
        /// </summary>
        private DataSet ds;
        /// <summary>
        /// Seconds left before this form closes itself.
        /// </summary>
        private int FormCloserCounter = 60;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why CloseForm and
        /// SetCloseBtn marshal to the UI thread.
        /// </summary>
        private Timer FormCloser = new Timer();

        public DownloadList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be assigned before the form loads; Load enumerates it, and a null list throws
        /// there.
        /// </summary>
        public List<Download> Downloads { get; set; }

        private void DownloadList_Load(object sender, EventArgs e)
        {
            TopMost = false;
            //1 min timer
            FormCloser.Enabled = false;
            // A 1000 ms interval makes FormCloserCounter a count of seconds; the timer stays
            // disabled until the worker ends.
            FormCloser.Interval = 1000;
            FormCloser.Elapsed += FormCloser_Elapsed;
            ds = new DataSet();
            ds.Tables.Add("dls");
            ds.Tables["dls"].Columns.Add("msg");
            ds.Tables["dls"].Columns.Add("cmpname");
            ds.Tables["dls"].Columns.Add("stusimg", typeof(Image));
            // One row per Download in list order, whatever its Message, keeping row index equal to
            // list index for FileListChangeState.
            foreach (var Download in Downloads)
            {
                var NewRow = ds.Tables["dls"].NewRow();
                NewRow["msg"] = "در انتظار برای دانلود";
                NewRow["stusimg"] = Resources.pending.ToBitmap();
                NewRow["cmpname"] = Download.Name;
                ds.Tables["dls"].Rows.Add(NewRow);
            }

            lblCount.Text = @" از " + Downloads.Count;

            FillGrid();
            // Each SetControllsText call advances the bar by one, so a full bar means every item
            // was processed.
            pbstatus.Maximum = Downloads.Count;
            // As a background thread it does not keep the process alive once the foreground
            // threads exit.
            thread = new Thread(startUpdateProccess) { IsBackground = true, Priority = ThreadPriority.Lowest };
            thread.Start();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Only a bare Escape is handled, with the same logic as Exit_Click; other keys go
            // straight to the base handling.
            if (ModifierKeys == Keys.None)
                switch (keyData)
                {
                    case Keys.Escape:
                        if (!thread.IsAlive)
                        {
                            Dispose();
                        }
                        else
                        {
                            if (MessageBox.Show(
                                @"کاربر گرامی نرم افزار در حال دانلود فایل های مورد نیاز می باشد با بستن این پنجره ممکن است نرم افزار شما به درستی اجرا نشود
از بستن این پنجره مطمئن هستید؟",
                                "هشدار", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, MessageBoxOptions.RightAlign) == DialogResult.Yes)
                            {
                                // The handler is removed first so DownloadList_FormClosing cannot
                                // ask the same question again during this Dispose.
                                FormClosing -= DownloadList_FormClosing;
                                Dispose();
                            }
                        }
                        break;
                }
            return base.ProcessDialogKey(keyData);
        }

        void FormCloser_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Once the form is disposed, however it was closed, the countdown stops for good.
            if (IsDisposed) { FormCloser.Dispose(); return; }
            // Starting from 60, the first tick shows "بستن(٥٩)", and the sixtieth tick brings the
            // counter to 0, which closes the form.
            FormCloserCounter--;
            if (FormCloserCounter < 1)
            {
                CloseForm();
            }
            else
            {
                SetCloseBtn();
            }
        }

        public void CloseForm()
        {
            // Called from the timer thread and from the worker's Abort path, so it re-runs itself
            // on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new DisposeForm_delegate(CloseForm));
                return;
            }
            // Unhooked so an automatic or aborted close never shows the confirmation prompt.
            FormClosing -= DownloadList_FormClosing;
            Dispose();
        }

        private void SetCloseBtn()
        {
            if (Exit.InvokeRequired)
            {
                Exit.Invoke(new SetCloseBtn_delegate(SetCloseBtn));
                return;
            }
            Exit.Text = "بستن(" + ConvertToPersian(FormCloserCounter.ToString()) + ")";
        }


        public void startUpdateProccess()
        {
            // Only downloads whose Message is non-null are run. counter advances once per
            // processed item; an item's row in the grid table is its index in Downloads.
            foreach (var dl in Downloads.Where(w => w.Message != null))
            {
                // Each item loops until it succeeds, is ignored or is aborted; Retry repeats
                // Update on the same item.
                while (true)
                {
                    // Once the user has closed the form, no further file is downloaded.
                    if (IsDisposed) return;
                    try
                    {
                        dl.Update();
                        // SetControllsText runs after counter++ so the label shows a 1-based
                        // count, e.g. the first of 3 done gives "١ از ٣".
                        FileListChangeState(Downloads.IndexOf(dl), true, "دانلود کامل شد");
                        counter++;
                        SetControllsText(false);
                        break;
                    }
                    catch (Exception Ex)
                    {
                        // After the close, neither this error nor the closed form's controls are
                        // to be shown: the worker ends here.
                        if (IsDisposed) return;
                        string errOutput = "";
                        // Joins the messages of the whole InnerException chain, each preceded by a
                        // line break; an exception with one inner one gives "\r\nouter\r\ninner".
                        for (Exception innerException = Ex; innerException != null; innerException = innerException.InnerException)
                            errOutput += "\r\n" + innerException.Message;
                        // Shown from the worker thread, so the prompt blocks only the worker, not
                        // the grid.
                        DialogResult result = MessageBox.Show(errOutput, "خطا", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand);
                        if (result == DialogResult.Retry)
                            continue;

                        if (result == DialogResult.Abort)
                        {
                            CloseForm();
                            return;
                        }
                        // Ignore keeps the error text on the item and in its row, and the item
                        // still counts as processed.
                        dl.Message = errOutput;
                        FileListChangeState(Downloads.IndexOf(dl), false, errOutput);
                        counter++;
                        SetControllsText(true);
                        break;
                    }
                }
            }
            // Reached only after the loop completes, so Abort or an early return after disposal
            // never starts the countdown.
            FormCloser.Enabled = true;
        }


        /// <summary>
        /// Runs on the UI thread and counts one more success or error depending on Error. Any
        /// exception from updating the controls is written to the console and swallowed, so it does
        /// not travel back through the worker's Invoke.
        /// </summary>
        public void SetControllsText(bool Error)
        {
            if (InvokeRequired)
            {
                Invoke(new SetControllsText_Delegate(SetControllsText), Error);
                return;
            }
            if (Error)
                error++;
            else
                success++;

            try
            {
                pbstatus.Value++;
                lblCount.Text = ConvertToPersian(counter.ToString()) + " از " + ConvertToPersian(Downloads.Count.ToString());
                lblSuccess.Text = "موفق: " + ConvertToPersian(success.ToString());
                lblError.Text = "خطا: " + ConvertToPersian(error.ToString());
                FileList.Update();
                FileList.Refresh();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Replaces each ASCII digit with its Arabic-Indic form and leaves other characters as they
        /// are, e.g. "12" becomes "١٢". No replacement yields an ASCII digit, so the order of the
        /// pairs does not matter.
        /// </summary>
        public String ConvertToPersian(string str)
        {
            var Dic = new Dictionary<string, string>
                      {
                          {"0", "٠"},
                          {"1", "١"},
                          {"2", "٢"},
                          {"3", "٣"},
                          {"4", "٤"},
                          {"5", "٥"},
                          {"6", "٦"},
                          {"7", "٧"},
                          {"8", "٨"},
                          {"9", "٩"},
                      };
            foreach (var akey in Dic)
            {
                str = str.Replace(akey.Key, akey.Value);
            }
            return str;
        }

        /// <summary>
        /// Sets the same status image and message on both the Download object and its grid row,
        /// marking the item as succeeded or failed.
        /// </summary>
        private void FileListChangeState(int Rownum, bool state, string msg)
        {
            if (FileList.InvokeRequired)
            {
                FileList.Invoke(new FileListChangeStatedeleagte(FileListChangeState), new object[] { Rownum, state, msg });
                return;
            }
            if (state == false)
            {
                Downloads[Rownum].StatusImage = Resources.Image_error;
                Downloads[Rownum].Message = msg;
                // Rownum must be a valid index in both Downloads and the table; this holds because
                // Load added one row per item.
                ds.Tables["dls"].Rows[Rownum]["stusimg"] = Resources.Image_error;
                ds.Tables["dls"].Rows[Rownum]["msg"] = msg;
            }
            else
            {
                Downloads[Rownum].StatusImage = Resources.Image_ok;
                Downloads[Rownum].Message = msg;
                ds.Tables["dls"].Rows[Rownum]["stusimg"] = Resources.Image_ok;
                ds.Tables["dls"].Rows[Rownum]["msg"] = msg;
            }


            FileList.Refresh();
        }


        /// <summary>
        /// Rebinds the grid on the UI thread for callers on other threads.
        /// </summary>
        public void UpdateDataGriList()
        {
            if (FileList.InvokeRequired)
            {
                FileList.Invoke(new ControlStringConsumer(UpdateDataGriList));
                return;
            }
            FillGrid();
        }

        public void FillGrid()
        {
            FileList.AutoGenerateColumns = true;
            FileList.DataSource = ds;
            FileList.DataMember = "dls";
            FileList.Columns[1].HeaderText = "نام کامپوننت";
            FileList.Columns[0].HeaderText = "پیام";
            FileList.Columns[2].HeaderText = "وضعیت";
            FileList.RowHeadersVisible = false;
            FileList.Columns[1].Width = 200;
            FileList.Columns[2].Width = 50;
        }

        /// <summary>
        /// Gets if .Net Framework "4.5" or greater is installed
        /// </summary>
        /// <returns>Bool if .Net Framework "4.5" or greater is installed</returns>
        public static bool GetVersionFromRegistry()
        {
            // Opens HKLM through OpenRemoteBaseKey with an empty machine name, which targets the
            // local registry. Only NDP subkeys whose names start with "v" are searched, through
            // each of their subkeys' Version values. Any exception is rethrown to the caller.
            try
            {
                const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";
                RegistryKey ndpKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey(subkey);
                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);
                    string Buildstr = (string)versionKey.GetValue("Version", "");

                    if (versionKeyName.ToLower().StartsWith("v"))
                    {
                        foreach (string miniVerKeyName in (versionKey.GetSubKeyNames()))
                        {
                            Buildstr = (string)(versionKey.OpenSubKey(miniVerKeyName).GetValue("Version", ""));
                            // A length of at least 3 keeps Substring(0, 3) in range.
                            if (Buildstr != "" && Buildstr.Length > 2)
                            {
                                // Compares the first three characters as text: "4.8.03761" gives
                                // "4.8", which is at least "4.5" and returns true, while
                                // "3.5.30729" gives "3.5" and does not.
                                if (Buildstr.Substring(0, 3).CompareTo("4.5") >= 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Closes at once when the worker has finished; otherwise it asks first, with No as the
        /// default button.
        /// </summary>
        private void Exit_Click(object sender, EventArgs e)
        {
            if (!thread.IsAlive)
            {
                Dispose();
            }
            else
            {
                if (MessageBox.Show(
                    @"کاربر گرامی نرم افزار در حال دانلود فایل های مورد نیاز می باشد با بستن این پنجره ممکن است نرم افزار شما به درستی اجرا نشود
از بستن این پنجره مطمئن هستید؟",
                    "هشدار", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, MessageBoxOptions.RightAlign) == DialogResult.Yes)
                {
                    FormClosing -= DownloadList_FormClosing;
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Prompts only while the worker is alive; No sets Cancel and keeps the form open, and Yes
        /// disposes it.
        /// </summary>
        private void DownloadList_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (thread.IsAlive)
            {
                if (MessageBox.Show(
                    @"کاربر گرامی نرم افزار در حال دانلود فایل های مورد نیاز می باشد با بستن این پنجره ممکن است نرم افزار شما به درستی اجرا نشود
از بستن این پنجره مطمئن هستید؟",
                    "هشدار", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, MessageBoxOptions.RightAlign) == DialogResult.Yes)
                {
                    Dispose();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }
    }
}

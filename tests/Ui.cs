using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Internet_Update.Tests
{
    /// <summary>
    /// Drives the library's modal dialogs from a second thread, as a user would.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Runs show, which opens dialogs on this thread, while drive works them from another; if drive fails, every open form is closed so that show returns.
        /// </summary>
        public static void Drive(Action show, Action drive)
        {
            Exception failure = null;
            var driver = new Thread(() =>
            {
                try { drive(); }
                catch (Exception ex)
                {
                    failure = ex;
                    CloseAll();
                }
            }) { IsBackground = true };
            driver.Start();
            show();
            driver.Join();
            if (failure != null) throw new Exception("Driving the dialog failed", failure);
        }

        /// <summary>
        /// Closes every open form and returns them.
        /// </summary>
        public static List<Form> CloseAll()
        {
            var forms = Application.OpenForms.Cast<Form>().ToList();
            forms.ForEach(form => On(form, form.Dispose));
            return forms;
        }

        public static T WaitForm<T>(Func<T, bool> match = null) where T : Form
        {
            T found = null;
            Until(() => (found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)))) != null);
            return found;
        }

        public static void Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(60)) throw new TimeoutException();
                Thread.Sleep(100);
            }
        }

        public static void On(Control control, Action action)
        {
            control.Invoke(action);
        }

        public static T On<T>(Control control, Func<T> read)
        {
            return (T)control.Invoke(read);
        }

        public static void Click(Form form, string button)
        {
            On(form, ((Button)form.Controls[button]).PerformClick);
        }

        /// <summary>
        /// Waits until a download dialog has handled every row (its closing countdown has begun) and returns each row's message.
        /// </summary>
        public static string[] Rows(Form dialog)
        {
            var exit = dialog.Controls["Exit"];
            Until(() => On(exit, () => exit.Text).StartsWith("بستن("));
            var grid = (DataGridView)dialog.Controls["FileList"];
            return On(grid, () => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray());
        }
    }
}

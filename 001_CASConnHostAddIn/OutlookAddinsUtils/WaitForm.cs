/*
 * A small dialog that shows a text while a piece of work runs on a thread of its own, and closes when the
 * work ends. Work that fails is traced and its error shown; Execute itself does not throw, so callers tell
 * success by what the work did. The work runs in the culture the add-in sets (Culture), so what it shows
 * is in the add-in's language.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using EvroTro.OutlookAddins.Utils.Properties;
using EvroTro.Tracing;

namespace EvroTro.OutlookUIControls
{
    public class WaitForm : Form
    {
        private readonly Label m_label = new Label();

        /// <summary>
        /// The UI culture of the dialog and of the work it runs; null: the calling thread's.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        private WaitForm(string sText)
        {
            Text = LocalizableStrings.WaitTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 80);
            m_label.Text = sText;
            m_label.Dock = DockStyle.Fill;
            m_label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(m_label);
        }

        public static void Execute(string sText, Action action)
        {
            CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
            CultureInfo culture = Culture ?? previous;
            Exception failure = null;
            Thread.CurrentThread.CurrentUICulture = culture;
            try
            {
                using (WaitForm form = new WaitForm(sText))
                {
                    Thread worker = new Thread(() =>
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception x)
                        {
                            failure = x;
                        }
                        form.BeginInvoke(new MethodInvoker(form.Close));
                    });
                    worker.Name = "WaitForm";
                    worker.IsBackground = true;
                    worker.CurrentUICulture = culture;
                    form.Shown += (sender, e) => worker.Start();
                    form.ShowDialog();
                }

                if (failure != null)
                {
                    ShoreTrace.TraceLn("[WaitForm] " + sText + " failed: " + failure);
                    MessageBox.Show(failure.Message, LocalizableStrings.WaitErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }
    }
}

/*
 * The tray that the add-ins of an Outlook process share. The host add-in publishes it over IPC, beside
 * the shared CAS connection, as the well-known singleton "AddinSharedSysTray", and starts and stops it;
 * every add-in, the host included, reaches that one through Instance. Its notifiers show at the bottom
 * right of the screen, one at a time for each NotifierID (showing one again replaces it), each above the
 * ones already showing, until it is removed or clicked. They live on a UI thread of the tray's own, whose
 * message loop has a window that never shows as its main form: ending the loop posts its end to that
 * window, so it ends this thread's loop and no other UI thread's of the add-in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EvroTro.Tracing;
using EvroTro.UI;

namespace EvroTro.OutlookAddins.Utils
{
    public class AddinSharedSysTray : MarshalByRefObject
    {
        private static readonly object ms_sync = new object();
        private static AddinSharedSysTray ms_instance;

        private readonly Dictionary<NotifierID, NotifierPopup> m_notifiers = new Dictionary<NotifierID, NotifierPopup>();
        private Thread m_thread;
        private TrayWindow m_window;

        private class TrayWindow : Form
        {
            protected override void SetVisibleCore(bool value)
            {
                base.SetVisibleCore(false);
            }
        }

        /// <summary>
        /// The tray that the host add-in of this process publishes.
        /// </summary>
        public static AddinSharedSysTray Instance
        {
            get
            {
                lock (ms_sync)
                {
                    if (ms_instance == null)
                    {
                        ms_instance = (AddinSharedSysTray)Activator.GetObject(typeof(AddinSharedSysTray),
                            string.Format("ipc://{0}/AddinSharedSysTray", Process.GetCurrentProcess().Id));
                    }
                    return ms_instance;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            // The tray lives as long as its host publishes it.
            return null;
        }

        public void Start()
        {
            using (ManualResetEvent started = new ManualResetEvent(false))
            {
                m_thread = new Thread(() =>
                {
                    m_window = new TrayWindow();
                    IntPtr handle = m_window.Handle;
                    started.Set();
                    Application.Run(new ApplicationContext(m_window));
                    m_window.Dispose();
                });
                m_thread.Name = "AddinSharedSysTray";
                m_thread.IsBackground = true;
                m_thread.SetApartmentState(ApartmentState.STA);
                m_thread.Start();
                started.WaitOne();
            }
        }

        public void Stop()
        {
            if (m_thread == null)
            {
                return;
            }
            m_window.Invoke(new MethodInvoker(() =>
            {
                foreach (NotifierPopup popup in new List<NotifierPopup>(m_notifiers.Values))
                {
                    popup.Close();
                }
                Application.ExitThread();
            }));
            m_thread.Join();
            m_thread = null;
        }

        public void ShowNotifier(NotifierID id, string sTitle, string sText)
        {
            ShoreTrace.TraceLn("[AddinSharedSysTray] ShowNotifier " + id + ": " + sTitle + ": " + sText);
            m_window.Invoke(new MethodInvoker(() =>
            {
                Close(id);

                NotifierPopup popup = new NotifierPopup();
                ToolStripLabel title = new ToolStripLabel(sTitle);
                title.Font = new Font(title.Font, FontStyle.Bold);
                popup.Items.Add(title);
                popup.Items.Add(new ToolStripLabel(sText));
                popup.ItemClicked += (sender, e) => popup.Close();
                popup.Closed += (sender, e) =>
                {
                    NotifierPopup shown;
                    if (m_notifiers.TryGetValue(id, out shown) && shown == popup)
                    {
                        m_notifiers.Remove(id);
                    }
                };

                Rectangle rcWork = Screen.PrimaryScreen.WorkingArea;
                int nBottom = rcWork.Bottom - 8;
                foreach (NotifierPopup shown in m_notifiers.Values)
                {
                    nBottom = Math.Min(nBottom, shown.Top - 8);
                }
                m_notifiers[id] = popup;
                popup.Show(new Point(rcWork.Right - 8, nBottom), ToolStripDropDownDirection.AboveLeft);
            }));
        }

        public void RemoveNotifier(NotifierID id)
        {
            m_window.Invoke(new MethodInvoker(() => Close(id)));
        }

        private void Close(NotifierID id)
        {
            NotifierPopup popup;
            if (m_notifiers.TryGetValue(id, out popup))
            {
                m_notifiers.Remove(id);
                popup.Close();
            }
        }
    }
}

// Example of the UI library (015): opens the dialog named on its command line, and prints what
// the user chose in it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvroTro.Tracing;
using EvroTro.UI;

namespace UIExample
{
    public static class Program
    {
        /// <summary>
        /// The dialogs: each takes the arguments after its name, shows the dialog and prints the outcome.
        /// </summary>
        public static readonly Dictionary<string, Action<string[]>> Dialogs = new Dictionary<string, Action<string[]>>
        {
            { "about", args => ShowDialog(CreateAbout(args)) },
            { "progress", args =>
                {
                    ProgressDialog dialog = CreateProgress(args);
                    ShowDialog(dialog);
                    Console.WriteLine(dialog.Finished ? "finished" : "not finished");
                }
            },
            { "property", args => ShowDialog(CreatePropertyForm()) },
            { "shutdown", args => ShowDialog(CreateShutdownApps(args)) },
            { "wizard", args => Application.Run(new WizardForm()) },
            { "notifier", args =>
                {
                    NotifierPopup popup = CreateNotifier(args);
                    popup.Closed += (sender, e) => Application.ExitThread();
                    ShowNotifier(popup);
                    Application.Run();
                    Console.WriteLine("closed");
                }
            },
            { "pump", args => RunOnPumpThread(() => new ThreadForm()).Join() },
            { "prompt", args => Application.Run(new PromptForm(args.Length > 0 ? args[0] : "Type a name")) },
            { "appbar", args => Application.Run(new ExampleAppBar()) },
        };

        /// <summary>
        /// UIExample.exe dialog [arguments]
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !Dialogs.ContainsKey(args[0]))
            {
                Console.WriteLine("usage: UIExample.exe dialog [arguments]");
                Console.WriteLine("dialogs: " + string.Join(", ", Dialogs.Keys.OrderBy(k => k)));
                return 1;
            }

            ShoreTrace.StartLogging("UIExample");
            try
            {
                Dialogs[args[0]](args.Skip(1).ToArray());
                return 0;
            }
            finally
            {
                ShoreTrace.StopLogging();
            }
        }

        private static void ShowDialog(Form dialog)
        {
            using (dialog)
            {
                Console.WriteLine(dialog.ShowDialog());
            }
        }

        /// <summary>about [product [build [license]]]</summary>
        public static AboutForm CreateAbout(string[] args)
        {
            AboutForm about = new AboutForm();
            about.AboutProductName = args.Length > 0 ? args[0] : "EvroTro Communicator";
            about.AboutBuildNumber = args.Length > 1 ? args[1] : "15.0.0.1";
            about.AboutAccessLicense = args.Length > 2 ? args[2] : "Professional";
            return about;
        }

        /// <summary>progress [steps]: takes one step every 200 ms until the bar is full.</summary>
        public static ProgressDialog CreateProgress(string[] args)
        {
            int nSteps = args.Length > 0 ? int.Parse(args[0]) : 10;
            ProgressDialog dialog = new ProgressDialog("Working", 0, nSteps);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += (sender, e) =>
            {
                if (dialog.Finished)
                    timer.Stop();
                else
                    dialog.StepCompleted();
            };
            dialog.Shown += (sender, e) => timer.Start();
            dialog.FormClosed += (sender, e) => timer.Dispose();
            return dialog;
        }

        /// <summary>property: two pages of settings; saving prints what the changes require.</summary>
        public static PropertyForm CreatePropertyForm()
        {
            PropertyForm form = new PropertyForm();
            form.Text = "Options";
            GeneralPage general = new GeneralPage();
            form.AddPage(general);
            form.AddPage(new ServerPage());
            form.SwitchToPage(general, false);
            form.ChangesSaved += (sender, e) =>
                Console.WriteLine("saved: " + e.ActionsRequired + (e.SavedSuccessfully ? "" : " (failed)"));
            return form;
        }

        /// <summary>shutdown [process names]: the programs named (this one if none) block an update.</summary>
        public static ShutdownAppsDialog CreateShutdownApps(string[] args)
        {
            ShutdownAppsDialog dialog = new ShutdownAppsDialog();
            Process[] processes = args.Length > 0
                ? args.SelectMany(name => Process.GetProcessesByName(name)).ToArray()
                : new Process[] { Process.GetCurrentProcess() };
            dialog.UpdateProcessList(processes);
            return dialog;
        }

        /// <summary>notifier [text]: a popup that starts fading two seconds after it shows.</summary>
        public static NotifierPopup CreateNotifier(string[] args)
        {
            NotifierPopup popup = new NotifierPopup();
            popup.Items.Add(new ToolStripLabel(args.Length > 0 ? args[0] : "You have a new voice message"));
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 2000;
            timer.Tick += (sender, e) =>
            {
                timer.Dispose();
                popup.FadeToClose();
            };
            popup.Opened += (sender, e) => timer.Start();
            return popup;
        }

        /// <summary>Shows the popup in the bottom right corner of the work area.</summary>
        public static void ShowNotifier(NotifierPopup popup)
        {
            Rectangle rcWork = Screen.PrimaryScreen.WorkingArea;
            popup.Show(new Point(rcWork.Right - 8, rcWork.Bottom - 8), ToolStripDropDownDirection.AboveLeft);
        }

        /// <summary>
        /// pump: starts a thread whose message loop a MessagePumpThread runs, with the form (made
        /// on that thread) as its main form; the loop, and the thread, end when the form closes.
        /// </summary>
        public static Thread RunOnPumpThread(Func<Form> createForm)
        {
            Thread thread = new Thread(() =>
            {
                using (MessagePumpThread pump = new MessagePumpThread())
                {
                    pump.MainForm = createForm();
                    Application.Run(pump);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }
    }

    /// <summary>The form the pump example runs: it shows the thread it runs on.</summary>
    public class ThreadForm : Form
    {
        public ThreadForm()
        {
            Text = "Message pump";
            Controls.Add(new Label
            {
                Text = "This form runs on thread " + Thread.CurrentThread.ManagedThreadId,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
            });
        }
    }
}

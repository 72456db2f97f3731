using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AddInHost;
using SharingServer;

namespace EvroTro.Tests
{
    /// <summary>
    /// The presenter, started (Start) from its entry point as "mono ScreenshotCaptureWithMouse.exe
    /// launch-string" starts it, in an application domain of its own (its statics and Mono's
    /// WinForms state start afresh, as in a new process), with a sharing stand-in of its own.
    /// </summary>
    public sealed class PresenterRun : IDisposable
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        public readonly StandInServer Server;
        public readonly string FrameFile;
        public readonly PresenterUser User;
        private readonly AppDomain domain;
        private readonly string launchString;
        private AppDomain otherDomain;
        private PresenterUser otherUser;

        /// <summary>
        /// The stand-in's users are alice and bob; it offers an upgrade from 1.0.0.0 (the
        /// presenter's version) when "version" is newer and asks for one when "minVersion" is.
        /// </summary>
        public PresenterRun(string launchQuery, string version = "1.0.0.0", string minVersion = "1.0.0.0")
        {
            int port = FreePort();
            FrameFile = Path.Combine(Path.GetTempPath(), "presenter-test-frame-" + port + ".jpg");
            Server = new StandInServer(
                "users=alice,bob\ninterval=200\nmnhVersion=" + version + "\nmnhMinVersion=" + minVersion +
                "\nwinPresenterInstallerURL=http://localhost:" + port + "/presenter/PresenterSetup.msi\n",
                port, FrameFile);
            Server.Start();

            domain = NewDomain("Presenter " + port, out User);
            launchString = "stpresent2://localhost:" + port + "/?" + launchQuery;
        }

        /// <summary>
        /// Opens the window of another application (in a domain of its own) and gives its screen rectangle.
        /// </summary>
        public Rectangle OpenOtherWindow(string title, Rectangle bounds)
        {
            otherDomain = NewDomain("Other application", out otherUser);
            return otherUser.OpenWindow(title, bounds);
        }

        public PresenterRun Start()
        {
            User.Start(launchString);
            return this;
        }

        /// <summary>
        /// Waits until the stand-in has more than the number of frames given, and gives their number.
        /// </summary>
        public int WaitForFramesAbove(int count)
        {
            DateTime end = DateTime.Now + Wait;
            while (Server.FrameCount <= count && DateTime.Now < end)
            {
                Thread.Sleep(100);
            }
            return Server.FrameCount;
        }

        public void Dispose()
        {
            if (User.Started && !User.Exited(TimeSpan.Zero))
            {
                User.CloseAll();
                User.Exited(Wait);
            }
            HostedAddIn.UnloadWindowsFormsDomain(domain);
            if (otherDomain != null)
            {
                otherUser.CloseAll();
                otherUser.Exited(Wait);
                HostedAddIn.UnloadWindowsFormsDomain(otherDomain);
            }
            Server.Dispose();
            File.Delete(FrameFile);
        }

        private static AppDomain NewDomain(string name, out PresenterUser user)
        {
            AppDomainSetup setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
            };
            AppDomain newDomain = AppDomain.CreateDomain(name, null, setup);
            user = (PresenterUser)newDomain.CreateInstanceAndUnwrap(typeof(PresenterUser).Assembly.FullName, typeof(PresenterUser).FullName);
            return newDomain;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// Inside the presenter's domain: starts it and uses its forms as a user does, finding them by
    /// type name and their controls by name. (In a domain of its own, it opens another
    /// application's window: Mono hands the completion of a BackgroundWorker to the domain's
    /// first WinForms thread, so the presenter's must be that.)
    /// </summary>
    public class PresenterUser : MarshalByRefObject
    {
        private Thread thread;

        public bool Started => thread != null;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start(string launchString)
        {
            thread = new Thread(() => typeof(ScreenshotCaptureWithMouse.sswithMouseForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { launchString } }));
            thread.SetApartmentState(ApartmentState.STA);
            // The presenter takes its language from the culture; Mono's is the invariant one without LANG.
            thread.CurrentCulture = new CultureInfo("en-US");
            thread.Start();
        }

        /// <summary>
        /// Whether the presenter's Main has returned; what its windows still had to tell X is sent.
        /// </summary>
        public bool Exited(TimeSpan timeout)
        {
            bool exited = thread.Join(timeout);
            Application.DoEvents();
            return exited;
        }

        /// <summary>
        /// Whether a form of the type is shown within the wait.
        /// </summary>
        public bool WaitForForm(string typeName)
        {
            DateTime end = DateTime.Now + PresenterRun.Wait;
            while (DateTime.Now < end)
            {
                if (FindForm(typeName) != null)
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        public void Click(string formType, string buttonName)
        {
            Form form = FindForm(formType);
            form.Invoke(new Action(() => ((Button)form.Controls.Find(buttonName, true)[0]).PerformClick()));
        }

        public string Text(string formType, string controlName)
        {
            Form form = FindForm(formType);
            return (string)form.Invoke(new Func<string>(() => form.Controls.Find(controlName, true)[0].Text));
        }

        public bool Visible(string formType, string controlName)
        {
            Form form = FindForm(formType);
            return (bool)form.Invoke(new Func<bool>(() => form.Controls.Find(controlName, true)[0].Visible));
        }

        public void Select(string formType, string listName, string itemText)
        {
            Form form = FindForm(formType);
            form.Invoke(new Action(() =>
            {
                ListBox list = (ListBox)form.Controls.Find(listName, true)[0];
                list.SelectedItem = list.Items.Cast<object>().First(item => item.ToString() == itemText);
            }));
        }

        /// <summary>
        /// Sizes the form, as the user does by dragging its border.
        /// </summary>
        public void Resize(string formType, Size size)
        {
            Form form = FindForm(formType);
            form.Invoke(new Action(() =>
            {
                form.Size = size;
                form.Refresh();
            }));
        }

        /// <summary>
        /// The screen rectangle inside the form's frame.
        /// </summary>
        public Rectangle ClientScreenRectangle(string formType)
        {
            Form form = FindForm(formType);
            return (Rectangle)form.Invoke(new Func<Rectangle>(() => form.RectangleToScreen(form.ClientRectangle)));
        }

        /// <summary>
        /// Opens a window, on a thread of its own (Exited tells when it is closed), and gives its
        /// screen rectangle once shown.
        /// </summary>
        public Rectangle OpenWindow(string title, Rectangle bounds)
        {
            Form window = new Form { Text = title, StartPosition = FormStartPosition.Manual, Bounds = bounds };
            ManualResetEvent shown = new ManualResetEvent(false);
            window.Shown += (sender, e) => shown.Set();
            thread = new Thread(() => Application.Run(window));
            thread.Start();
            shown.WaitOne(PresenterRun.Wait);
            // Without a window manager, the form's X window is its client area at its location.
            return (Rectangle)window.Invoke(new Func<Rectangle>(() => new Rectangle(window.Location, window.ClientSize)));
        }

        /// <summary>
        /// The text of the message box shown (Mono's MessageBoxForm keeps it in msgbox_text), once
        /// shown; it is closed then.
        /// </summary>
        public string CloseMessageBox()
        {
            DateTime end = DateTime.Now + PresenterRun.Wait;
            while (DateTime.Now < end)
            {
                Form box = FindForm("MessageBoxForm");
                if (box != null)
                {
                    string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.BeginInvoke(new Action(box.Close));
                    return text;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        public void CloseAll()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.BeginInvoke(new Action(form.Close));
            }
        }

        private static Form FindForm(string typeName)
        {
            try
            {
                return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == typeName && Forms.Shown(form));
            }
            catch (InvalidOperationException)
            {
                // The forms changed while looking.
                return null;
            }
        }
    }
}

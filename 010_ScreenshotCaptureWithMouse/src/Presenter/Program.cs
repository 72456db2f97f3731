/*
 * Starts the presenter. It logs the arguments, accepts an HTTPS server certificate only when it
 * has no policy errors, and sends unhandled exceptions to handlers that show them and exit. With
 * no arguments nothing is run. If a window titled "STPresenter" already exists, this launch acts
 * only as a controller and closes it when the first argument contains "stop". Otherwise an
 * argument containing "userid" is handed to UCBCommands, sets the UI culture, shows the splash and
 * runs the capture form. Startup exceptions are logged and shown, and the log is closed at the
 * end.
 */
using ScreenshotCaptureWithMouse;
using ScreenshotCaptureWithMouse.UCB;
using ScreenshotCaptureWithMouse.utils;
using ST.PInvoke;
using System;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using ScreenshotCaptureWithMouse.Properties;
using CalleLioPresenter.UCB;
namespace Presenter
{
    static class Program
    {
        private static RemoteCertificateValidationCallback CertificateValidationCallBack;

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                 foreach (var arg in args)
                {
                                       ScreenshotCaptureWithMouse.Log.WriteLine("**************** Presenter is started ****************");

                    ScreenshotCaptureWithMouse.Log.WriteLine("args: " + arg);
                }
                // The lambda returns true only when SslPolicyErrors is None, so any certificate
                // error rejects the connection.
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) =>
                {
                    return sslPolicyErrors == SslPolicyErrors.None;
                };

                // Application.ThreadException only fires for UI-thread exceptions because the mode
                // is set to CatchException. SetUnhandledExceptionMode must run before any window
                // is created, or it throws. Exceptions on other threads reach the AppDomain
                // handler.
                Application.ThreadException += new ThreadExceptionEventHandler(FormExeptionHandler);
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MainExeptionHandler);

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                
                if (args.Length > 0)
                {
                    // The exact window title is matched. A second launch therefore finds a running
                    // instance and does not start another capture form.
                    IntPtr hWnd = USER32.FindWindow(null, "STPresenter");
                    if (hWnd != IntPtr.Zero)
                    {
                        uint WM_SYSCOMMAND = 0x0112;
                        int SC_CLOSE = 0xF060;
                        StringBuilder text = new StringBuilder(256);
                        USER32.GetWindowText(hWnd, text, text.Capacity);
                        Console.WriteLine(text.ToString());
                        if (args[0].Contains("stop"))
                        {
                            // PostMessage queues WM_SYSCOMMAND with SC_CLOSE, which asks the
                            // window to close as if its close box was clicked. It returns without
                            // waiting for the window to finish closing.
                            USER32.PostMessage(hWnd, WM_SYSCOMMAND, SC_CLOSE, 0);
                        }
                    }
                    else
                    {
                        if (args[0].Contains("userid"))
                        {

                            // UCBCommands receives the raw, still escaped argument. Only the local
                            // copy is unescaped for the language lookup.
                            UCBCommands.HandleLanchString(args[0]);
                            args[0] = Uri.UnescapeDataString(args[0]);
                            string lang;
                            if (args[0].IndexOf("--client=endo&")!=-1)
                            {
                                string[] arr = args[0].Split('=');
                                lang = arr[arr.Length - 1];
                                lang = string.IsNullOrEmpty(lang) ? "en" : lang;
                            }
                            else
                            {
                                lang = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
                            }
                            lang = lang.Replace("/", "");
                            // CultureInfo throws on an unknown culture name. That exception
                            // reaches the outer catch, so the app shows the message and never
                            // opens a form.
                            Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
                            // The splash returns true when it asks the application to quit, and
                            // Main then returns before any capture form is created.
                            if (RunSplash())
                                return;

                            // For window sharing, the user picks an application first, and
                            // cancelling the picker ends the program. Every other sharing type
                            // runs the capture form with null.
                            if (UCBCommands.sharingType == UCBCommands.SharingType.window)
                            {
                            ScreenshotCaptureWithMouse.Forms.SelectApplication selectForm = new ScreenshotCaptureWithMouse.Forms.SelectApplication();
                            if (selectForm.ShowDialog() == DialogResult.OK)
                            {
                                Application.Run(new ScreenshotCaptureWithMouse.sswithMouseForm(selectForm.SelectedApp));
                            }
                            }
                            else
                            {
                                Application.Run(new ScreenshotCaptureWithMouse.sswithMouseForm(null));
                            }
                        }
                    }
                }
                
            }
            catch (Exception exception)
            {
                ScreenshotCaptureWithMouse.Log.WriteLine(exception.ToString()); 
                MessageBox.Show(exception.Message);
            }

            ScreenshotCaptureWithMouse.Log.Close();
            
        }

        /// <summary>
        /// ShowDialog blocks until the splash closes. CloseApp is read afterwards, so its value
        /// reflects what the splash decided while it was open.
        /// </summary>
        private static bool RunSplash()
        {
            ScreenshotCaptureWithMouse.Forms.Splash splash = new ScreenshotCaptureWithMouse.Forms.Splash();
            splash.ShowDialog();
            return splash.CloseApp;
        }

        /// <summary>
        /// Both event handlers report the exception through GenericExeptionHandler and then call
        /// Application.Exit, so any unhandled exception ends the message loop.
        /// </summary>
        static void MainExeptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            GenericExeptionHandler(args.ExceptionObject);
            Application.Exit();
        }

        static void FormExeptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            GenericExeptionHandler(e.Exception);
            Application.Exit();
        }

        /// <summary>
        /// A WebException is turned into a message by HTTPRequestManager and shown without being
        /// logged. Any other exception is logged in full and its Message is shown. The log is
        /// closed in both cases.
        /// </summary>
        static void GenericExeptionHandler(object e)
        {
            if (e is WebException)
            {
                string strErrorMessage = NetworkInterface.HTTPRequestManager.HandleWebException((WebException)e);
                MessageBox.Show(strErrorMessage);
            }
            else
            {
                 ScreenshotCaptureWithMouse.Log.WriteLine(e.ToString());
                MessageBox.Show(((Exception)e).Message);
            }
           
            ScreenshotCaptureWithMouse.Log.Close();
           
        }
    }
}

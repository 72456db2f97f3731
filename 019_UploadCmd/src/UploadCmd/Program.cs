/*
 * Starts the Windows Forms application. It takes the UI culture from the CLIENTLANGUAGE process
 * environment variable, hooks exit tracing, and runs MainForm with the command-line arguments. Any
 * exception that escapes the message loop is traced.
 */
using System;
using System.Windows.Forms;
using EvroTro.Tracing;

namespace UploadCmd
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string sClientLang = Environment.GetEnvironmentVariable("CLIENTLANGUAGE",
                EnvironmentVariableTarget.Process);
            // An unset or empty variable falls back to "en". Any other value goes straight to
            // CultureInfo, so an unknown name throws here, outside the try block.
            sClientLang = !string.IsNullOrEmpty(sClientLang) ? sClientLang : "en";
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sClientLang);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ApplicationExit += OnApplicationExit;
            // The same handler serves both events, so one shutdown can trace the exit message
            // twice.
            Application.ThreadExit += OnApplicationExit;
            try
            {
                Application.Run(new MainForm(args));
            }
            catch (Exception e)
            {
               ShoreTrace.TraceLn("Program.Main exception=" + e.ToString());
            }
        }

        private static void OnApplicationExit(object sender, EventArgs e)
        {
            // Trace failures during shutdown are swallowed so exit cannot throw.
            try
            {
                ShoreTrace.TraceLn("Program.OnApplicationExit called");
            }
            catch
            {
            }
        }
    }
}

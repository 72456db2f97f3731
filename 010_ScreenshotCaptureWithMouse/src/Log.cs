using System;
using System.IO;

namespace ScreenshotCaptureWithMouse
{
    /// <summary>
    /// The presenter's log: STPresent-dd.Log in the temp folder, one file for each day of the
    /// month; a file last written on another day is started afresh. Lines carry the time and
    /// may come from any thread, and other instances may write the same file.
    /// </summary>
    public static class Log
    {
        private static readonly object sync = new object();
        private static StreamWriter writer;

        public static void WriteLine(string text)
        {
            lock (sync)
            {
                if (writer == null)
                {
                    string path = Path.Combine(Path.GetTempPath(), "STPresent-" + DateTime.Now.ToString("dd") + ".Log");
                    bool append = File.Exists(path) && File.GetLastWriteTime(path).Date == DateTime.Today;
                    writer = new StreamWriter(new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                    writer.AutoFlush = true;
                }
                writer.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
            }
        }

        public static void Close()
        {
            lock (sync)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }
    }
}

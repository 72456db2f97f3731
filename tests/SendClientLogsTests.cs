using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvroTro.PCM.Utils;
using Ionic.Zip;
using Microsoft.SystemCenter.Zeus.CustomUI.Wizards;
using Microsoft.Win32;
using SendClientLogs;
using Xunit;

namespace EvroTro.Tests
{
    /// <summary>
    /// SendClientLogs from its start: the wizard that Main runs (on a thread of its own, driven
    /// through its controls) and the console form (the program run with a start day). The logs
    /// are made for days long past, and each test's UserDN names its zip file.
    /// </summary>
    public class SendClientLogsTests : IDisposable
    {
        private const string ClientKey = @"Software\EvroTro\Client";
        private static readonly string LogFolder = RegistryData.ClientOutputDirectory + "\\Logs";
        private readonly object m_savedUserDN = Registry.GetValue(@"HKEY_CURRENT_USER\" + ClientKey, "UserDN", null);
        private readonly string m_userDN = "LogsTest" + Guid.NewGuid().ToString("N");
        private readonly string m_outbox = Path.Combine(Path.GetTempPath(), "LogsTestOutbox" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_made = new List<string>();

        public SendClientLogsTests()
        {
            SetUserDN(m_userDN);
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", m_outbox);
        }

        public void Dispose()
        {
            foreach (string file in m_made.Where(File.Exists))
            {
                File.Delete(file);
            }
            string roaming = RegistryData.ClientOutputRoamingDirectory + "\\" + m_userDN;
            if (Directory.Exists(roaming))
            {
                Directory.Delete(roaming, true);
            }
            if (Directory.Exists(m_outbox))
            {
                Directory.Delete(m_outbox, true);
            }
            SetUserDN(m_savedUserDN);
        }

        /// <summary>
        /// Sets (or, with null, removes) the client's UserDN, written through at once for the
        /// programs the tests start.
        /// </summary>
        private static void SetUserDN(object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ClientKey))
            {
                if (value == null)
                    key.DeleteValue("UserDN", false);
                else
                    key.SetValue("UserDN", value);
                key.Flush();
            }
        }

        private string Make(string path, DateTime? written = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path.Replace('\\', '/')));
            File.WriteAllText(path, "made by " + m_userDN);
            if (written.HasValue)
            {
                File.SetLastWriteTime(path, written.Value);
            }
            m_made.Add(path);
            return path;
        }

        private string ZipOf(string folder, string dates)
        {
            string zip = folder + "\\" + m_userDN + "_Logs_" + dates + ".zip";
            m_made.Add(zip);
            return zip;
        }

        private static List<string> Entries(string zip)
        {
            using (ZipFile file = ZipFile.Read(zip))
            {
                return file.Entries.Select(e => e.FileName).ToList();
            }
        }

        private static string EntryText(string zip, string name)
        {
            using (ZipFile file = ZipFile.Read(zip))
            using (var reader = new StreamReader(file[name].OpenReader()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Main's wizard on a thread of its own; Run calls an action on the wizard's thread.
        /// </summary>
        private sealed class Wizard : IDisposable
        {
            private readonly Thread m_thread;
            private readonly SetupWizard m_form;

            public Wizard()
            {
                m_thread = new Thread(() => SendClientLogs.Program.Main(new string[0]));
                m_thread.SetApartmentState(ApartmentState.STA);
                m_thread.Start();
                for (int i = 0; i < 200 && m_form == null; i++)
                {
                    Thread.Sleep(50);
                    m_form = Application.OpenForms.OfType<SetupWizard>().FirstOrDefault(Forms.Shown);
                }
                Assert.NotNull(m_form);
            }

            public T Run<T>(Func<SetupWizard, T> action)
            {
                return (T)m_form.Invoke(action, m_form);
            }

            public void Run(Action<SetupWizard> action)
            {
                m_form.Invoke(action, m_form);
            }

            public static T Find<T>(Control form, string name) where T : Control
            {
                return form.Controls.Find(name, true).OfType<T>().Single();
            }

            public void Press(string button)
            {
                Run(f => Find<Button>(f, button).PerformClick());
            }

            /// <summary>
            /// Whether the wizard has closed and Main has returned.
            /// </summary>
            public bool Ended
            {
                get { return m_thread.Join(10000); }
            }

            public void Dispose()
            {
                if (m_thread.IsAlive)
                {
                    m_form.BeginInvoke(new Action(m_form.Close));
                    m_thread.Join(10000);
                }
            }
        }

        [Fact]
        public void WizardZipsTheChosenDaysLogsAndShowsTheZipPath()
        {
            string roaming = RegistryData.ClientOutputRoamingDirectory + "\\" + m_userDN + "\\outlookFolders";
            Make(LogFolder + "\\PresenceBubbleApp-110315.log");
            Make(LogFolder + "\\PresenceBubbleApp-110317.log");
            Make(LogFolder + "\\Connect_2011_03_14.log");
            Make(LogFolder + "\\Connect_2011_03_20.log");
            Make(RegistryData.ClientOutputDirectory + "\\" + m_userDN + ".xml");
            Make(roaming + "\\Contacts.sq3");
            Make(roaming + "\\outlookFolders.json");
            Make(Path.GetTempPath() + "STPresent-42.Log", new DateTime(2011, 3, 15, 10, 0, 0));
            Make(Path.GetTempPath() + m_userDN + ".dmp", new DateTime(2011, 3, 16, 10, 0, 0));
            string zip = ZipOf(LogFolder, "2011_03_16_2011_03_14");

            string shown;
            using (var wizard = new Wizard())
            {
                wizard.Run(f => Wizard.Find<MonthCalendar>(f, "dateNavigator").SelectionRange = new SelectionRange(new DateTime(2011, 3, 14), new DateTime(2011, 3, 16)));
                wizard.Press("m_btnNext");
                Assert.Equal("110314 110315 110316 ", SendClientLogsDatePage.Dates);

                wizard.Run(f => Wizard.Find<RadioButton>(f, "radioButton1").Checked = true);
                wizard.Press("m_btnNext");
                shown = wizard.Run(f => Wizard.Find<Label>(f, "m_lblIntroMsg").Text);
                wizard.Press("m_btnNext");
                Assert.True(wizard.Ended);
            }

            Assert.EndsWith(" : " + zip, shown);
            Assert.Equal(zip, SendClientLogsMailPage.ZipPath);
            List<string> entries = Entries(zip);
            Assert.Equal(new[] { "Activity.log", "Connect_2011_03_14.log", "Contacts.sq3", "CurrentRunningProcesses.log",
                "EnvironmentInfo.log", m_userDN + ".dmp", m_userDN + ".xml", "outlookFolders.json", "PresenceBubbleApp-110315.log",
                "RegistryDump.txt", "STPresent-42.Log" }.OrderBy(n => n, StringComparer.Ordinal),
                entries.OrderBy(n => n, StringComparer.Ordinal));
            Assert.Contains(@"\Client UserDN " + m_userDN, EntryText(zip, "RegistryDump.txt"), StringComparison.OrdinalIgnoreCase);
            Assert.Contains("#########Processor Information################\nDeviceID:  CPU", EntryText(zip, "EnvironmentInfo.log").Replace("\r", ""));
            Assert.False(Directory.Exists(m_outbox));
        }

        [Fact]
        public void WizardMailsTheZipThroughMapi()
        {
            Make(LogFolder + "\\ContactUploadCmd-110402.log");
            string zip = ZipOf(LogFolder, "2011_04_02");

            using (var wizard = new Wizard())
            {
                wizard.Run(f => Wizard.Find<MonthCalendar>(f, "dateNavigator").SelectionRange = new SelectionRange(new DateTime(2011, 4, 2), new DateTime(2011, 4, 2)));
                wizard.Press("m_btnNext");
                wizard.Run(f => Wizard.Find<RadioButton>(f, "radioButton2").Checked = true);
                wizard.Press("m_btnNext");
                wizard.Press("m_btnNext");
                Assert.True(wizard.Ended);
            }

            string message = null;
            for (int i = 0; i < 100 && message == null; i++)
            {
                Thread.Sleep(100);
                message = Directory.Exists(m_outbox) ? Directory.GetFiles(m_outbox, "message.txt", SearchOption.AllDirectories).SingleOrDefault() : null;
            }
            Assert.NotNull(message);
            string text = File.ReadAllText(message);
            Assert.StartsWith("To: clientlogs@support.example <SMTP:clientlogs@support.example>\nSubject: Client logs\nAttachment: " + Path.GetFileName(zip.Replace('\\', '/')), text);
            string attached = Path.Combine(Path.GetDirectoryName(message), Path.GetFileName(zip.Replace('\\', '/')));
            Assert.Equal(File.ReadAllBytes(zip), File.ReadAllBytes(attached));
            Assert.Contains("ContactUploadCmd-110402.log", Entries(attached));
        }

        [Fact]
        public void NoChosenDayIsRefusedByTheDatePage()
        {
            using (var wizard = new Wizard())
            {
                wizard.Run(f => Wizard.Find<MonthCalendar>(f, "dateNavigator").SelectionRange = new SelectionRange(new DateTime(2011, 5, 1), new DateTime(2011, 5, 2)));
                wizard.Press("m_btnNext");
                Assert.Equal("110501 110502 ", SendClientLogsDatePage.Dates);

                wizard.Press("m_btnBack");
                // A selection whose start lies after its end holds no day.
                wizard.Run(f => Wizard.Find<MonthCalendar>(f, "dateNavigator").SelectionRange.Start = new DateTime(2011, 5, 9));
                wizard.Press("m_btnNext");
                wizard.Press("m_btnCancel");
                Assert.True(wizard.Ended);
            }

            Assert.Equal("", SendClientLogsDatePage.Dates);
            Assert.Null(SendClientLogsDatePage.SelectedDates);
        }

        private static void RunConsole(params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SendClientLogs.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
            };
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void ConsoleFormZipsTheDaysWithoutTheWizard()
        {
            string location = Path.Combine(Path.GetTempPath(), m_userDN);
            Directory.CreateDirectory(location);
            Make(LogFolder + "\\CyleVia-110607.log");
            Make(LogFolder + "\\CyleVia-110608.log");
            Make(LogFolder + "\\CyleVia-110609.log");
            Make(LogFolder + "\\Connect_2011_06_07.log");
            string zip = ZipOf(location, "2011_06_08_2011_06_07");
            try
            {
                RunConsole("110607", "110608", location);

                List<string> entries = Entries(zip);
                Assert.Contains("CyleVia-110607.log", entries);
                Assert.Contains("CyleVia-110608.log", entries);
                Assert.DoesNotContain("CyleVia-110609.log", entries);
                Assert.Contains("RegistryDump.txt", entries);
                Assert.Contains("EnvironmentInfo.log", entries);
                Assert.Contains("Selected Dates:(MM-dd-yyyy) 06-08-2011 06-07-2011", EntryText(zip, "Activity.log"));
                Assert.Contains("Connect_2011_06_07.log found for date: 06-07-2011", EntryText(zip, "Activity.log"));
                Assert.False(Directory.Exists(m_outbox));
            }
            finally
            {
                Directory.Delete(location, true);
            }
        }

        [Fact]
        public void WithoutTheClientsRegistryKeyTheConsoleFormStillZips()
        {
            string home = Path.Combine(Path.GetTempPath(), m_userDN);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SendClientLogs.exe") + "\" 110607") { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            try
            {
                using (Process process = Process.Start(start))
                {
                    Assert.True(process.WaitForExit(60000));
                    Assert.Equal(0, process.ExitCode);
                }
                Assert.True(File.Exists(Path.Combine(home, ".config", "ShoreWare Client", "Logs", "_Logs_2011_06_07.zip")));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void RegistryDumpHoldsThisRunsValuesOnly()
        {
            m_made.Add(LogFolder + "\\" + m_userDN + "_Logs_2011_07_01.zip");
            m_made.Add(LogFolder + "\\" + m_userDN + "b_Logs_2011_07_01.zip");
            RunConsole("110701");
            SetUserDN(m_userDN + "b");
            RunConsole("110701");

            string dump = File.ReadAllText(LogFolder + "\\RegistryDump.txt").Replace("\r", "");
            Assert.Contains("UserDN " + m_userDN + "b\n", dump);
            Assert.DoesNotContain("UserDN " + m_userDN + "\n", dump);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AddInHost;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvroTro.Tests
{
    /// <summary>
    /// Drives the dialogs an add-in shows in its application domain.
    /// </summary>
    public class FormDriver : MarshalByRefObject
    {
        private static Form Find(string sForm)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == sForm);
        }

        /// <summary>
        /// Whether a form of that type shows whole within the time given (see Forms.Shown).
        /// </summary>
        public bool WaitFor(string sForm, int nSeconds = 20)
        {
            for (int i = 0; i < nSeconds * 10 && !Forms.Shown(Find(sForm)); i++)
            {
                Thread.Sleep(100);
            }
            return Forms.Shown(Find(sForm));
        }

        public string Text(string sForm, string sControl)
        {
            Form form = Find(sForm);
            return (string)form.Invoke(new Func<string>(() => form.Controls.Find(sControl, true).Single().Text));
        }

        public void Enter(string sForm, string sControl, string sText)
        {
            Form form = Find(sForm);
            form.Invoke(new MethodInvoker(() => form.Controls.Find(sControl, true).Single().Text = sText));
        }

        public void Press(string sForm, string sButton)
        {
            Form form = Find(sForm);
            // As a click does, the button takes the focus first.
            form.BeginInvoke(new MethodInvoker(() =>
            {
                Button button = (Button)form.Controls.Find(sButton, true).Single();
                button.Focus();
                button.PerformClick();
            }));
        }
    }

    /// <summary>
    /// The connection host add-in (001) run by the add-in host example, over a store file and a credential store
    /// of the test's own, as alice against the CAS stand-in; a second add-in, in a domain of its own, uses the
    /// connection the host add-in shares.
    /// </summary>
    [Collection("CAS")]
    public class AddInHostTests : IDisposable
    {
        private const string CredentialFile = "1-EvroTro%2Flocalhost%2Falice";
        private const string Form = "IPM.Microsoft.FolderDesign.FormsDescription";

        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "AddInHostTests-" + Guid.NewGuid().ToString("N"));
        private readonly string m_sStore;
        private HostedAddIn m_host;
        private AppDomain m_second;

        public AddInHostTests()
        {
            Directory.CreateDirectory(m_sFolder);
            m_sStore = Path.Combine(m_sFolder, "store.json");
            File.WriteAllText(m_sStore, "{ \"name\": \"Mailbox - Alice\", \"folders\": [ "
                + "{ \"name\": \"Contacts\", \"default\": \"olFolderContacts\", \"itemType\": \"olContactItem\" }, "
                + "{ \"name\": \"Common Views\", \"hiddenItems\": [ "
                + "{ \"EntryID\": \"h-vm\", \"MessageClass\": \"" + Form + "\", \"fields\": { \"0x6800001E\": \"IPM.Note.Voicemail\" } }, "
                + "{ \"EntryID\": \"h-chm\", \"MessageClass\": \"" + Form + "\", \"fields\": { \"0x6800001E\": \"IPM.Appointment.CallHandle\" } }, "
                + "{ \"EntryID\": \"h-form\", \"MessageClass\": \"" + Form + "\", \"fields\": { \"0x6800001E\": \"IPM.Contact.Card\" } }, "
                + "{ \"EntryID\": \"h-view\", \"MessageClass\": \"IPM.Microsoft.FolderDesign.NamedView\" } ] } ] }");
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", m_sStore);
            Environment.SetEnvironmentVariable("WIN32_CREDENTIALS", m_sFolder);
            SetSettings(false);
        }

        public void Dispose()
        {
            if (m_second != null)
            {
                AppDomain.Unload(m_second);
            }
            if (m_host != null)
            {
                m_host.Shutdown();
                m_host.Unload();
            }
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", null);
            Environment.SetEnvironmentVariable("WIN32_CREDENTIALS", null);
            Directory.Delete(m_sFolder, true);
        }

        /// <summary>
        /// The folder the suite's add-ins are installed in side by side, from which the README's start loads them.
        /// </summary>
        internal static readonly string AddIns = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../AddIns/bin/Debug/net48"));

        /// <summary>
        /// A copy of the tests' assemblies that the add-ins' folder has not. Mono resolves an assembly's references once
        /// for the whole process: in an add-in's domain, the tests' own assembly would bring in this folder's copies of
        /// the add-in's assemblies beside those the add-in loaded from its folder; a copy of it finds the add-in's.
        /// </summary>
        private static readonly Lazy<string> ms_drivers = new Lazy<string>(() =>
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "AddInDrivers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            foreach (string sFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.*")
                .Where(f => (f.EndsWith(".dll") || f.EndsWith(".exe")) && !File.Exists(Path.Combine(AddIns, Path.GetFileName(f)))))
            {
                File.Copy(sFile, Path.Combine(sFolder, Path.GetFileName(sFile)));
            }
            EventHandler remove = (sender, e) => Directory.Delete(sFolder, true);
            AppDomain.CurrentDomain.DomainUnload += remove;
            AppDomain.CurrentDomain.ProcessExit += remove;
            return sFolder;
        });

        /// <summary>
        /// A driver of the tests', made in an add-in's domain (whose base is the add-ins' folder).
        /// </summary>
        internal static T Driver<T>(HostedAddIn addIn)
        {
            return (T)addIn.Domain.CreateInstanceFromAndUnwrap(Path.Combine(ms_drivers.Value, Path.GetFileName(typeof(T).Assembly.Location)), typeof(T).FullName);
        }

        /// <summary>
        /// The client's settings that the add-ins read: alice on the CAS stand-in.
        /// </summary>
        internal static void SetSettings(bool bRemoveObsoleteForms)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\EvroTro\Client"))
            {
                key.SetValue("ServerName", CASServerFixture.Host);
                key.SetValue("ServerPort", 5447, RegistryValueKind.DWord);
                key.SetValue("UserName", "alice");
                key.SetValue("IsSSO", 0, RegistryValueKind.DWord);
                key.SetValue("AllowUninstallObsoleteOutlookForms", bRemoveObsoleteForms ? 1 : 0, RegistryValueKind.DWord);
                key.DeleteValue("DomainName", false);
                key.DeleteValue("LDAPEnabled", false);
                key.Flush();
            }
        }

        /// <summary>
        /// Saves alice's password in the credential store of the folder given, as the credential manager does.
        /// </summary>
        internal static void SaveCredential(string sFolder, string sPassword)
        {
            File.WriteAllBytes(Path.Combine(sFolder, CredentialFile),
                Encoding.UTF8.GetBytes("alice\n").Concat(Encoding.Unicode.GetBytes(sPassword)).ToArray());
        }

        /// <summary>
        /// The password saved for alice, once it is the one expected (or after 10 seconds).
        /// </summary>
        private string SavedPassword(string sExpected)
        {
            string sPath = Path.Combine(m_sFolder, CredentialFile);
            string sSaved = null;
            for (int i = 0; i < 100 && sSaved != sExpected; i++)
            {
                if (File.Exists(sPath))
                {
                    byte[] ab = File.ReadAllBytes(sPath);
                    int nBlob = Array.IndexOf(ab, (byte)'\n') + 1;
                    sSaved = Encoding.Unicode.GetString(ab, nBlob, ab.Length - nBlob);
                }
                Thread.Sleep(100);
            }
            return sSaved;
        }

        private string[] HiddenItems()
        {
            return JObject.Parse(File.ReadAllText(m_sStore))["folders"][1]["hiddenItems"].Select(item => (string)item["EntryID"]).ToArray();
        }

        private FormDriver StartHost()
        {
            m_host = HostedAddIn.Start(Path.Combine(AddIns, "CASConnHostAddIn.dll"), new ExitRequest());
            return Driver<FormDriver>(m_host);
        }

        /// <summary>
        /// Another add-in of the process, using the shared connection.
        /// </summary>
        private SharedConnectionUser StartSecond()
        {
            m_second = AppDomain.CreateDomain("second add-in", null, AppDomain.CurrentDomain.SetupInformation);
            SharedConnectionUser user = (SharedConnectionUser)m_second.CreateInstanceAndUnwrap(typeof(SharedConnectionUser).Assembly.FullName, typeof(SharedConnectionUser).FullName);
            Assert.True(user.Connect());
            return user;
        }

        [Fact]
        public void TheHostAddInLogsInWithSavedCredentialsAndSharesItsConnection()
        {
            SaveCredential(m_sFolder, "alice-secret");
            FormDriver driver = StartHost();

            SharedConnectionUser second = StartSecond();
            Assert.True(second.WaitForLogin());
            Assert.Contains("\"status\":\"available\"", second.SendRequest(EvroTro.CAS.Api.IM.CASIM.GetIMStatusJson()));
            Assert.False(driver.WaitFor("LoginForm", 1));
            // Forms are removed only where the settings allow it.
            Assert.Equal(new[] { "h-vm", "h-chm", "h-form", "h-view" }, HiddenItems());
        }

        [Fact]
        public void WithoutSavedCredentialsItAsksForThemAndSavesThem()
        {
            FormDriver driver = StartHost();

            Assert.True(driver.WaitFor("LoginForm"));
            Assert.Equal("alice", driver.Text("LoginForm", "m_textUserName"));
            Assert.Equal(CASServerFixture.Host, driver.Text("LoginForm", "m_textServer"));
            driver.Enter("LoginForm", "m_textPassword", "alice-secret");
            driver.Press("LoginForm", "m_buttonOK");

            Assert.True(StartSecond().WaitForLogin());
            Assert.Equal("alice-secret", SavedPassword("alice-secret"));
        }

        [Fact]
        public void ACertificateWithErrorsIsTrustedOnlyWhenTheUserSaysSo()
        {
            // An impostor answers on the authenticator's HTTPS port with a certificate that no authority issued.
            X509Certificate2 certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "impostor.pfx"), "");
            TcpListener listener = new TcpListener(IPAddress.Loopback, 5472);
            listener.Start();
            int nRead = 0;
            Thread impostor = new Thread(() =>
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (SslStream ssl = new SslStream(client.GetStream()))
                    {
                        ssl.AuthenticateAsServer(certificate);
                        nRead = ssl.Read(new byte[1024], 0, 1024);
                    }
                }
                catch (Exception)
                {
                    // The listener stopped, or the add-in dropped the connection: nothing was read.
                }
            });
            impostor.Start();
            try
            {
                SaveCredential(m_sFolder, "alice-secret");
                FormDriver driver = StartHost();

                Assert.True(driver.WaitFor("SecurityAlertForm"));
                Assert.Equal(0, nRead);
                driver.Press("SecurityAlertForm", "m_buttonYes");
                Assert.True(impostor.Join(10000));
                Assert.NotEqual(0, nRead);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ARefusedLoginAsksAgainWithItsNotice()
        {
            SaveCredential(m_sFolder, "not-alice-secret");
            FormDriver driver = StartHost();

            Assert.True(driver.WaitFor("LoginForm"));
            Assert.Equal("Please enter a valid user name and password.", driver.Text("LoginForm", "m_labelMessage"));
            driver.Enter("LoginForm", "m_textPassword", "alice-secret");
            driver.Press("LoginForm", "m_buttonOK");

            Assert.True(StartSecond().WaitForLogin());
            Assert.Equal("alice-secret", SavedPassword("alice-secret"));
        }

        [Fact]
        public void ObsoleteFormsAreRemovedFromTheStore()
        {
            SetSettings(true);
            SaveCredential(m_sFolder, "alice-secret");
            StartHost();

            Assert.True(StartSecond().WaitForLogin());
            Assert.Equal(new[] { "h-form", "h-view" }, HiddenItems());
        }

        [Fact]
        public void ShutdownLogsOut()
        {
            SaveCredential(m_sFolder, "alice-secret");
            StartHost();
            SharedConnectionUser second = StartSecond();
            Assert.True(second.WaitForLogin());

            m_host.Shutdown();
            Assert.True(second.WaitForLogout());
            m_host.Unload();
            m_host = null;
        }
    }
}

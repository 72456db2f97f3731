/*
 * Runs as a hidden form that reads a login token from the first command-line argument as JSON,
 * logs in to CAS on a separate thread, and on login success checks the client version, registers
 * the event sinks, bulk-initializes and starts STCommunicator. Each step is chained through a CAS
 * callback: CAS_CASConnectionEvent posts the version request, UpgradeSoftwareCheck starts
 * DoCASBulkInitialize, and OnCASBulkInitialize starts the communicator. A BackgroundWorker reads
 * standard input for an "exit" line and closes the form on the UI thread. The IM provider
 * UpAndRunning registry value is set to 0 at start and on every exit path, and closing the form
 * ends the process with code 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using EvroTro.PCM.Interop.Tapi;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Utils;
using Jayrock.Json;
using EvroTro.CAS.Connection;
using EvroTro.Tracing;
using EvroTro.ABCConnect.Utils;
using EvroTro.CAS.Api.Config;
using EvroTro.CAS.Api;

using PresenceBubbleApp;
using EvroTro.App.MicrosoftOfficeAppsPresenceProvider;



namespace PresenceBubbleApp
{
    /// <summary>
    /// Owns the CAS client, the cached credentials and the sink list for the life of the process,
    /// and every CAS callback returns into its methods.
    /// </summary>
    public class MainForm : Form
    {
        // CAS
        private CASClient m_oClient;
        /// <summary>
        /// Gates the version request on LoginSuccess; UpgradeSoftwareCheck clears it while it runs
        /// and its finally block sets it back, so each later LoginSuccess posts the request again.
        /// </summary>
        private bool m_bRunUpgradeCheck=true;
        /// <summary>
        /// Makes AddEventSinks run only once, even when login succeeds several times.
        /// </summary>
        private bool m_bCASSinksAdded;         
        /// <summary>
        /// Built once by ManageCASConnection and reused for every later login, including the one
        /// after ClientLoggedOut.
        /// </summary>
        private CASUserConnectionParams _credentials;
        /// <summary>
        /// Client type sent with the client version in the server version request.
        /// </summary>
        private readonly int CMWin = 1;
        /// <summary>
        /// Filled in MainForm_Load and handed to the client only after the first version response,
        /// so sinks see no events before that.
        /// </summary>
        private List<ICASEventSink> m_listSinks = new List<ICASEventSink>();
        /// <summary>
        /// Token taken from a "login" action; without it a non-SSO login has no credentials.
        /// </summary>
        private string m_loginPassword = String.Empty;
        /// <summary>
        /// Replaced by one built from the server's version response in UpgradeSoftwareCheck.
        /// </summary>
        private ClientUpgrade m_oClientUpgrade = new ClientUpgrade();

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label lb_log;
        private BackgroundWorker backgroundWorker1;
               
        /// <summary>
        /// Logging starts before anything traces, and the registry value is reset before parsing
        /// because ParseConnectData can end the process; InitializeComponent runs last, and it is
        /// what wires up the Load and FormClosed handlers.
        /// </summary>
        public MainForm(string[] args)
        {
            // Together with ShowInTaskbar being false, a minimized start keeps the window out of
            // sight until Load hides it.
            WindowState = FormWindowState.Minimized;
            ShoreTrace.StartLogging("PresenceBubbleApp");
            UnRegisterIMProviderUpAndRunningKey();

            // Only the first argument is read, and it must be a JSON object with an "action"
            // field.
            if (args.Length > 0)
            {
                ParseConnectData(args[0]);
            }
            else
            {
                ShoreTrace.TraceLn("MainForm: no arguments");
                // An empty string is passed so that the same action check in ParseConnectData
                // decides whether the process continues.
                ParseConnectData("");
            }
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Hide is queued with BeginInvoke because a form hidden inside Load is shown again
            // when Load returns; running afterwards keeps it hidden.
            BeginInvoke(new MethodInvoker(() => Hide()));            
            ShoreTrace.TraceLn("PresenceBubbleApp OnLoad");
                        
            // Create CASClient instance.
            m_oClient = new EvroTro.CAS.Connection.CASClient("WinOutlookPresenceProvider." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), true);

            // Initialize instances.
            UserConfig.InitInstance(m_oClient);
            // Each InitInstance binds a singleton to the same client, and this must happen before
            // its Instance is added to m_listSinks below.
            PCMTapi.InitInstance(m_oClient);
           
            ContactSearch.InitInstance(m_oClient);

            SimplePresenceMonitor.InitInstance(m_oClient);
            

            // Put event sink instances into a list.
            m_listSinks.Add(UserConfig.Instance);
            m_listSinks.Add(PCMTapi.Instance);
           
            m_listSinks.Add(ContactSearch.Instance);


            m_listSinks.Add(SimplePresenceMonitor.Instance);
            

            // Listen to CAS login and client shutdown events.
            m_oClient.CASConnectionEvent += new CASConnectionEventHandler(CAS_CASConnectionEvent);
            // Both handlers are attached before the login thread starts, so a quick LoginSuccess
            // is not missed.
            m_oClient.CASClientShutdown += new CASClientShutdownEventHandler(CASClientShutdown);

            // Start the thread that will open a connection and login to CAS.
            // This very long operation must be in a separate thread so the main thread
            // can process window events.
            StartLoging();

            // The DoWork handler is attached here rather than in InitializeComponent, and it must
            // be attached before RunWorkerAsync.
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Blocks on Console.ReadLine on a worker thread so the UI thread stays free. Blank lines
        /// and any other text are ignored; only "exit" is acted on, and it is marshalled with
        /// Invoke because OnExit closes the form.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            ShoreTrace.TraceLn("[MainForm] backgroundWorker1_DoWork: Entry");
            BackgroundWorker worker = sender as BackgroundWorker;
            while (!worker.CancellationPending)
            {
                string msg = Console.ReadLine();
                if (!String.IsNullOrWhiteSpace(msg))
                {
                    if (msg == "exit")
                    {
                        ShoreTrace.TraceLn("PresenceBubbleApp Got exit message");
                        this.Invoke((MethodInvoker)(() => 
                        {
                            OnExit(); 
                        }));
                        break;
                    }
                }
            }
            ShoreTrace.TraceLn("[MainForm] backgroundWorker1_DoWork: Exit");
        }

        /// <summary>
        /// Expects input such as {"action":"login","userToken":"..."}. Any other action ends the
        /// process with code 1 before the form is built, and the token is stored without any check.
        /// </summary>
        private void ParseConnectData(string msg)
        {
            ShoreTrace.TraceLn("[MainForm] ParseConnectData: called");
            var obj = JsonUtilities.ParseJsonObject(msg);
            var action = JsonUtilities.JString(obj, "action");
            ShoreTrace.TraceLn("[MainForm] ParseConnectData: action=" + action);
            if (action.Equals("login"))
            {
                ShoreTrace.TraceLn("Intial Credential received");
                m_loginPassword = JsonUtilities.JString(obj, "userToken");     
            }
            else
            {
                ShoreTrace.TraceLn("No credential received from Connect client");
                ShoreTrace.TraceLn("Exiting PresenceBubbleApp");
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Returns at once, because the login runs on its own thread.
        /// </summary>
        public void StartLoging()
        {
            // Start a thread to login to CAS.
            StartConnectionThread();
        }
        /// <summary>
        /// Must run on the UI thread. Close raises MainForm_FormClosed, which resets the registry
        /// value again and ends the process.
        /// </summary>
        public void OnExit()
        {
            ShoreTrace.TraceLn("Application Exited gracefully!!");            
            UnRegisterIMProviderUpAndRunningKey();
            this.Close();
        }
        private void StartConnectionThread()
        {
            // A plain Thread is a foreground thread, and StartConnection returns once Login has
            // been called.
            var startLoginThread = new Thread(StartConnection);
            startLoginThread.Start();
        }

        /// <summary>
        /// Detaches the CAS handlers and then calls Environment.Exit(1), so even a normal exit
        /// reports code 1.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ShoreTrace.TraceLn("PresenceBubbleApp MainForm Closed");
            UnRegisterIMProviderUpAndRunningKey();
            m_oClient.CASConnectionEvent -= new CASConnectionEventHandler(CAS_CASConnectionEvent);
            m_oClient.CASClientShutdown -= new CASClientShutdownEventHandler(CASClientShutdown);
            Environment.Exit(1);
        }

        #region CAS connection

        private void StartConnection()
        {
            ShoreTrace.TraceLn("[MainForm] StartConnection: called");
            // The callback is installed process-wide through ServicePointManager before the first
            // connection, so every HTTPS connection in the process uses it.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = CMWinRemoteCertificateValidationCallback;
            ManageCASConnection(false);
        }
        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors is None. A name mismatch or chain
        /// error rejects the connection, and the error flags are logged.
        /// </summary>
        public bool CMWinRemoteCertificateValidationCallback(object sender,
                                                            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                                                            System.Security.Cryptography.X509Certificates.X509Chain chain,
                                                            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            ShoreTrace.TraceLn("[MainForm] CertificateValidationCallback called");
            ShoreTrace.TraceLn("[MainForm] CertificateValidationCallback: ssPolicyErrors =" + sslPolicyErrors);
            return (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
        }
        
        private void ManageCASConnection(bool bForceCollectCredentials)
        {
            // With SSO, credentials hold only server details; otherwise the token from the command
            // line is required.
            string strDomain = RegistryData.DomainName.Trim();
            
            var IsSSO = RegistryData.IsSSO;
            ShoreTrace.TraceLn("[ManageCASConnection] -IsSSO :" + IsSSO.ToString());
            string serverName = String.Empty;
            // One configured server name is swapped for a fixed host. ToUpper makes the match
            // case-insensitive, and any other name is used as it stands.
            if (RegistryData.ServerName.ToUpper() == "CLOUD.PROVIDER.EXAMPLE")
            {
                serverName = "clientstart.cloud.provider.example";
            }
            else
            {
                serverName = RegistryData.ServerName;
            }
            
            // Credentials are built on the first call only; later calls reuse them, so changed
            // registry values are not picked up.
            if (_credentials == null)
            {
                ShoreTrace.TraceLn("[MainForm] ManageCASConnection: _credentials = null");
                if (IsSSO)
                    _credentials = new CASUserConnectionParams(serverName, RegistryData.PrimaryHQServer, RegistryData.BackupHQServer, RegistryData.ServerPort);                
                else if (!String.IsNullOrEmpty(m_loginPassword))
                {
                    string strUserName = RegistryData.UserNameForLoggingIntoSMandCAS;
                    ShoreTrace.TraceLn("[MainForm] ManageCASConnection: LoggingIntoSMandCAS strUserName=" + strUserName);                   
                    if (!String.IsNullOrEmpty(strDomain))
                    {
                        if (strDomain.IndexOf('.') == -1)
                        {
                            strUserName = strDomain + "\\" + strUserName;
                        }
                        else
                        {
                            strUserName = strUserName + "@" + strDomain;
                        }
                        ShoreTrace.TraceLn("MainForm.ManageCASConnection: domainName strUserName=" + strUserName);
                    }
                    _credentials = new CASUserConnectionParams(serverName, 
                                                               RegistryData.PrimaryHQServer, 
                                                               RegistryData.BackupHQServer, 
                                                               RegistryData.ServerPort,
                                                               strUserName, 
                                                               m_loginPassword,
                                                               null, 
                                                               true);
                }
                else
                {
                    ShoreTrace.TraceLn("[MainForm] ManageCASConnection: m_loginPassword = null or empty");
                }
            }
            
            // When no credentials exist, no login happens and no retry is scheduled, so the
            // process idles until it is told to exit.
            if (_credentials != null)
            {
                ShoreTrace.TraceLn("Login, please wait...");
                // The result arrives later through CAS_CASConnectionEvent.
                m_oClient.Login(_credentials);

            }
            else
            {
                ShoreTrace.TraceLn("Can't find credentials");
            }
        }

        private void TokenExpired()
        {
            // Exit code 100, unlike the code 1 used on the other exit paths.
            Environment.Exit(100);
        }

        /// <summary>
        /// Only these three events are acted on; the rest are just traced. ClientLoggedOut logs in
        /// again with the cached credentials.
        /// </summary>
        private void CAS_CASConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            ShoreTrace.TraceLn("[MainForm] CAS_CASConnectionEvent: event=" + e.Event);
            switch (e.Event)
            {
                case CASConnectionEventArgs.CASConnectionEvent.TokenExpired:
                    TokenExpired();
                    break;

                case CASConnectionEventArgs.CASConnectionEvent.ClientLoggedOut:
                    ManageCASConnection(true);
                    break;

                case CASConnectionEventArgs.CASConnectionEvent.LoginSuccess:
                    ShoreTrace.TraceLn("CAS_CASConnectionEvent - LoginSuccess");
                    if (m_bRunUpgradeCheck)
                    {
                        string clientVersion = ShoreTrace.ClientProductVersion;                        
                        // The client version is sent with CMWin and also passed as the context, so
                        // UpgradeSoftwareCheck can log it.
                        m_oClient.PostRequest(                            
                            CASConfig.GetServerVersionJson(CMWin, clientVersion),                            
                            UpgradeSoftwareCheck, clientVersion);    
                    }
                    break;
            }
        }

        private void CASClientShutdown(object sender, EventArgs e)
        {
            ShoreTrace.TraceLn("[MainForm] CASClientShutdown: called");
        }
        #endregion
        #region UpgradeSofwareCheck

        /// <summary>
        /// The sinks and bulk initialization go ahead even when the response failed or the version
        /// was rejected; the message boxes only inform the user.
        /// </summary>
        private void UpgradeSoftwareCheck(ICASResponse response, object context)
        {
            try
            {
                m_bRunUpgradeCheck = false;
                if (response.Success == true)
                {
                    var obj = JsonUtilities.ParseJsonObject(response.JsonStr);
                    if (obj != null)
                    {
                        UserConfig.Instance.ServerVersion = JsonUtilities.JString(obj, "version");

                        ShoreTrace.TraceLn("CAS server version is: " + UserConfig.Instance.ServerVersion);

                        ShoreTrace.TraceLn("UpgradeSoftwareCheck - " + response.JsonStr);
                        m_oClientUpgrade = new ClientUpgrade(obj);
                        // When AllowIV is set, the version requirement is not checked at all.
                        if (!RegistryData.AllowIV)
                        {
                            switch (m_oClientUpgrade.UpgradeRequirement)
                            {
                                case ClientUpgrade.Requirement.UpgradeRequired:
                                    {
                                        ShoreTrace.TraceLn(string.Format("[MainForm] UpgradeSoftwareCheck ERROR - version={0} response={1}", context, response.JsonStr));
                                        // MessageBox.Show blocks this callback until it is
                                        // dismissed, which delays sink registration and bulk
                                        // initialization.
                                        MessageBox.Show(PresenceBubbleApp.Properties.LocalizableStrings.BadClientVersion);
                                        break;
                                    }
                                case ClientUpgrade.Requirement.UnknownClientType:
                                    {
                                        ShoreTrace.TraceLn(string.Format("[MainForm] UpgradeSoftwareCheck ERROR - version={0} response={1}", context, response.JsonStr));
                                        MessageBox.Show(PresenceBubbleApp.Properties.LocalizableStrings.UnknownClientType);
                                        break;
                                    }
                            }
                        }
                    }
                }

                // Because the upgrade check reruns on each LoginSuccess, this guard keeps the
                // sinks from being added twice.
                if (!m_bCASSinksAdded)
                {
                    m_oClient.AddEventSinks(m_listSinks);
                    m_bCASSinksAdded = true;
                }
                DoCASBulkInitialize();
            }
            finally
            {
                // Runs even if an exception escapes, so a later login can post the version request
                // again.
                m_bRunUpgradeCheck = true;
            }
        }
        #endregion

        #region OnCASBulkInitialize

        private void DoCASBulkInitialize()
        {
            ShoreTrace.TraceLn("[MainForm] DoCASBulkInitialize: called");
            m_oClient.BulkInitialize(OnCASBulkInitialize);
        }

        /// <summary>
        /// InitializationCompleted is set before STCommunicator starts, so the communicator sees
        /// login as already done.
        /// </summary>
        private void OnCASBulkInitialize(ICASResponse[] responses, object context)
        {
            ShoreTrace.TraceLn("[MainForm] OnCASBulkInitialize: called");
            // Set this instance to indicate client has login to SM 
            UserConfig.Instance.InitializationCompleted = true;
            StartCommunicator();
        }
        
        private void StartCommunicator()
        {
            STCommunicator.Start();
            ShoreTrace.TraceLn("STCommunicator.Start() returned");            
            
            // The label update is marshalled through Invoke because this callback need not run on
            // the UI thread.
            lb_log.Invoke((MethodInvoker)(()=>{
                lb_log.Text = "STCommunicator Started Successfully";
            }));
        }
        #endregion

        #region UnRegisterIMProvider

        /// <summary>
        /// CreateSubKey opens the key under HKCU, or creates it. Any failure is logged and
        /// swallowed, so startup and exit continue.
        /// </summary>
        private void UnRegisterIMProviderUpAndRunningKey()
        {
            try
            {
                ShoreTrace.TraceLn("[MainForm] UnRegisterIMProviderUpAndRunningKey: set HKCU Communicator UpAndRunning=0");
                Microsoft.Win32.RegistryKey communicatorKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\IM Providers\Communicator");
                communicatorKey.SetValue("UpAndRunning", 0);
                communicatorKey.Close();
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn(e.ToString());
            }
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The labels give instructions for registering the provider library with regsvr32, and
        /// they can be seen only if the hidden form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.lb_log = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(62, 38);
            this.label1.Name = "label1";
            this.label1.Size = new Size(423, 47);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please make sure open cmd and type: regsvr32  <path to>/plugins/Release/OutlookPresenceProvider.dll first";
            // 
            // label2
            // 
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(62, 99);
            this.label2.Name = "label2";
            this.label2.Size = new Size(423, 47);
            this.label2.TabIndex = 1;
            this.label2.Text = "For unregister : regsvr32 -u <path to>/plugins/Release/OutlookPresenceProvider.dll";
            // 
            // lb_log
            // 
            this.lb_log.AutoSize = true;
            this.lb_log.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lb_log.Location = new Point(12, 9);
            this.lb_log.Name = "lb_log";
            this.lb_log.Size = new Size(58, 16);
            this.lb_log.TabIndex = 2;
            this.lb_log.Text = "waiting...";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(521, 156);
            this.Controls.Add(this.lb_log);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.Text = "Outlook Presence Bubble";
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

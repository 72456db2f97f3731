/*
 * Runs this Outlook add-in's connection lifecycle. On Startup it creates an off-screen form whose
 * thread later receives callbacks from other threads. It then checks registry settings and, if
 * they suffice, starts the IPC service, the shared tray object and the CASSharedClient singleton,
 * and waits asynchronously for a host to attach. When the wait completes,
 * CASSharedClient_OnIpcHostAvailable may delete obsolete form definitions and then calls
 * ManageCASConnection, which gets credentials from SSO settings, the Windows credential store or a
 * LoginForm and logs in. Connection events and certificate prompts are routed through
 * _hiddenWindow, and _credentials is shared by login, re-prompting and the credential write on
 * ServerContacted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvroTro.Tracing;
using System.Runtime.Remoting;
using EvroTro.CAS.Connection;
using EvroTro.ABCConnect.Utils;
using EvroTro.PCM.Utils;
using EvroTro.OutlookAddins.Utils;
using EvroTro.CAS.Connection.Hosting;
using System.Globalization;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Net;
using System.Diagnostics;
using Redemption;
using RDOLib;

namespace CASConnHostAddIn
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Runs on the thread that raises Startup, which owns the form created here; later
        /// InvokeRequired checks on _hiddenWindow compare against this thread. Any exception in
        /// this method is shown in a message box rather than passed on to Outlook.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            try
            {
                // Set up a hidden window for remoting UI requests back to this thread
                _hiddenWindow = new Form();
                _hiddenWindow.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
                _hiddenWindow.ShowInTaskbar = false;
                // Manual start position lets the far negative Location take effect. Together with
                // the 1x1 size, this keeps the window out of view. The form is never shown here;
                // only its native window is needed.
                _hiddenWindow.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                _hiddenWindow.Location = new System.Drawing.Point(-10000, -10000);
                _hiddenWindow.Size = new System.Drawing.Size(1, 1);
                _hiddenWindow.CreateControl();
            
                // Call the Handle property to ensure a window handle is created
                // (otherwise, Form.Invoke fails).
                IntPtr handle = _hiddenWindow.Handle;
                // Initialization runs only after the handle exists, because the callbacks it
                // registers may call BeginInvoke or EndInvoke on _hiddenWindow.
                OurInitialization();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception occurred in CASConnHostAddIn.ThisAddIn_Startup - " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns without waiting for login; the login path continues in
        /// CASSharedClient_OnIpcHostAvailable once the asynchronous wait ends. When required
        /// registry values are missing, only tracing and the culture are set up.
        /// </summary>
        private void OurInitialization()
        {
            try
            {
                // Start tracing so we can follow what we're doing
                ShoreTrace.StartLogging(m_sLoggerName);

                ShoreTrace.TraceLn("CASConnHostAddIn.ThisAddIn_Startup");

                // Sets the UI culture from Outlook's UI language ID, so LocalizableStrings
                // messages shown later come out in Outlook's language. The CultureInfo constructor
                // throws for an ID it does not know, and the catch below would then skip every
                // later step.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(
                    Application.LanguageSettings[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI]);

                byte[] key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                byte[] Iv = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                // The arrays are placed in RegistryData's static fields before IsSSO, ServerName
                // or any other RegistryData member is first read below.
                RegistryData.m_key = key;
                RegistryData.m_Iv = Iv;


                // Make sure we have the key registry settings, if not we're done
                bool bContinueWith_LoginDialog = true;
                // Outside SSO both ServerName and the user name are required. In SSO mode only
                // ServerName is, because ManageCASConnection builds SSO parameters from server
                // names and the port alone.
                if (!RegistryData.IsSSO)
                {
                    if (string.IsNullOrEmpty(RegistryData.ServerName))
                    {
                        bContinueWith_LoginDialog = false;
                        ShoreTrace.TraceLn("[WARNING] Server info missing in registry, do not proceed with login");
                    }
                    else if (string.IsNullOrEmpty(RegistryData.UserNameForLoggingIntoSMandCAS))
                    {
                        bContinueWith_LoginDialog = false;
                        ShoreTrace.TraceLn("[WARNING] User name info missing in registry, do not proceed with login");
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(RegistryData.ServerName))
                    {
                        bContinueWith_LoginDialog = false;
                        ShoreTrace.TraceLn("[WARNING] Server info missing in registry (SSO Mode), do not proceed with login");
                    }
                }

                
                // When this is false, nothing is started: no certificate callback, no IPC service
                // and no connection event handler exist for the session.
                if (bContinueWith_LoginDialog)
                {
                    // Set the certificate validation callback.
                    ServicePointManager.ServerCertificateValidationCallback =
                        new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);

                    // Start the IPC host, which will call back through RequestRemoteObject to establish 
                    // connectivity. We don't wait for a callback here, but will continue, which will cause
                    // the ConnectionCenter to invoke the filmstrip and the CASSharedClient to wait for a host
                    // to attach before proceeding with CAS login, once that occurs.
                    IpcHost.InitializeIpcService();

                    // Initialize CASSharedClient, which is a singleton; create it by accessing Instance
                    // Tell it we are the host process type
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(AddinSharedSysTray), "AddinSharedSysTray", WellKnownObjectMode.Singleton);
                    // The type is registered for remoting before Start is called. HostType is set
                    // before the event handler is attached and before the wait begins.
                    AddinSharedSysTray.Instance.Start();
                    CASSharedClient.Instance.HostType = HostType.OutlookAddinHost;
            
                    // The event may be raised on a thread other than the UI thread; the handler
                    // re-posts itself to _hiddenWindow's thread before doing any UI work.
                    CASSharedClient.Instance.CASConnectionEvent += new CASConnectionEventHandler(CASSharedClient_CASConnectionEvent);
                
                    // Start an asynchronous wait for a host process to be attached
                    // This is for 3 minutes; CASSharedClient will wait as long as it needs to (indefinitely);
                    // this is done in case some external issues cause the host to not come up
                    // we don't want this thread hanging forever
                    CASSharedClient.Instance.WaitForIpcHostAvailAsync(3 * 60, CASSharedClient_OnIpcHostAvailable);
                }
            }
            catch (Exception ex)
            {
                // Only the message is traced, and every step after the failing one is skipped for
                // this session.
                ShoreTrace.TraceLn("Exception in CASConnHostAddIn OurInitialization() - " + ex.Message);
            }
        }

        /// <summary>
        /// Gets credentials and then calls Login. It returns early without logging in when the user
        /// cancels a LoginForm, or when a forced prompt is requested in SSO mode. With
        /// bForceCollectCredentials false, existing _credentials are reused as they are. If
        /// _credentials is null, the code tries SSO parameters, then a stored password, then a
        /// prompt, in that order. With true, which is passed after an Unauthorized logon failure, a
        /// non-SSO user is always prompted.
        /// </summary>
        private void ManageCASConnection(bool bForceCollectCredentials)
        {
            // Get the domain name from the registry
            string sDomain = RegistryData.DomainName.Trim();

            bool isSso = RegistryData.IsSSO;
            ShoreTrace.TraceLn("[DomainName] " + sDomain
                                    +  " - [IsSSO] " + isSso);
            if (bForceCollectCredentials)
            {
                // Always ask for credentials, during SSO - we should be ending the app
                if (!isSso)
                {
                    DialogResult result = DialogResult.None;
                    string sUserName;
                    if (string.IsNullOrEmpty(_credentials.UserName))
                    {
                        sUserName = RegistryData.UserNameForLoggingIntoSMandCAS;
                        if (!String.IsNullOrEmpty(sDomain))
                        {
                            if (sDomain.IndexOf('.') == -1)
                            {
                                sUserName = sDomain + @"\" + sUserName;
                            }
                            else
                            {
                                sUserName = sUserName + "@" + sDomain;
                            }
                        }
                    }
                    else
                    {
                        // The previous name is reused exactly as entered, including any domain
                        // part the user typed.
                        sUserName = _credentials.UserName;
                    }
                    // Unlike the first-time prompt below, the server shown comes from the previous
                    // credentials rather than the registry.
                    LoginForm loginForm = new LoginForm(sUserName,
                        _credentials.Server, CASConnHostAddIn.Properties.LocalizableStrings.CredentialsInvalid);

                    result = loginForm.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        // The form's parameters replace _credentials. They reach the credential
                        // store only when ServerContacted finds them different from what is
                        // stored.
                        _credentials = loginForm.CASUserConnectionParams;
                        loginForm.Dispose();
                    }
                    else
                    {
                        loginForm.Dispose();
                        // No valid user credentials, we're done
                        ShoreTrace.TraceLn("[LoginForm] No user credentials entered(force collect).");
                        // Cancelling ends the attempt here, and Login is not called.
                        return;
                    }
                }
                else
                {
                    // A forced prompt cannot help in SSO mode, since the SSO parameters carry no
                    // user name or password, so the user is only told to restart.
                    ShoreTrace.TraceLn("SSO failed. Asked user to restart app");
                    MessageBox.Show(
                           CASConnHostAddIn.Properties.LocalizableStrings.CredentialsInvalidSSO,
                       "",
                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // _credentials keeps its value between calls, so a later non-forced call logs in again
            // with the same parameters.
            if (_credentials == null)
            {
                if (isSso)
                {
                    // SSO parameters use the four-argument constructor: server, primary and backup
                    // HQ servers, and port only.
                    _credentials = new CASUserConnectionParams(RegistryData.ServerName,
                        RegistryData.PrimaryHQServer, RegistryData.BackupHQServer,
                        RegistryData.ServerPort);
                }
                else
                {
                    // Try to recover cached credentials
                    string sCredsString = "EvroTro/" +
                            RegistryData.ServerName + "/" +
                            RegistryData.UserNameForLoggingIntoSMandCAS;

                    // The key is built from a fixed prefix, ServerName and the undecorated
                    // registry user name. A password saved after the user typed a different name
                    // in LoginForm is stored under that other name and is not found here. An empty
                    // or null result falls through to the prompt below.
                    String sStoredPassword = Win32CredMan.ReadCred(sCredsString);
                    if (!String.IsNullOrEmpty(sStoredPassword))
                    {
                        string sUserName = RegistryData.UserNameForLoggingIntoSMandCAS;
                        // Handle domain userid
                        if (!String.IsNullOrEmpty(sDomain))
                        {
                            // No post .com type, a pre .local
                            if (sDomain.IndexOf('.') == -1)
                            {
                                sUserName = sDomain + @"\" + sUserName;
                            }
                            else
                            {
                                sUserName = sUserName + "@" + sDomain;
                            }
                        }
                        // A stored password is used without prompting. If it has become wrong and
                        // the server answers Unauthorized, the LogonFailed case re-prompts through
                        // the forced path.
                        _credentials = new CASUserConnectionParams(RegistryData.ServerName,
                            RegistryData.PrimaryHQServer, RegistryData.BackupHQServer,
                            RegistryData.ServerPort,
                            sUserName, sStoredPassword, null, false);
                    }
                }

                // If we still don't have credentials, prompt for creds
                if (_credentials == null)
                {
                    // First-time prompt: it uses the registry server name because there are no
                    // previous credentials to take it from.
                    string sUserName = RegistryData.UserNameForLoggingIntoSMandCAS;

                    // Handle domain userid
                    if (!String.IsNullOrEmpty(sDomain))
                    {
                        // No post .com type, a pre .local
                        if (sDomain.IndexOf('.') == -1)
                        {
                            sUserName = sDomain + @"\" + sUserName;
                        }
                        else
                        {
                            sUserName = sUserName + "@" + sDomain;
                        }
                    }
                    LoginForm loginForm = new LoginForm(sUserName,
                        RegistryData.ServerName, CASConnHostAddIn.Properties.LocalizableStrings.CredentialsInvalid);

                    DialogResult result = loginForm.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        _credentials = loginForm.CASUserConnectionParams;
                        loginForm.Dispose();
                    }
                    else
                    {
                        loginForm.Dispose();
                        // No valid user credentials, we're done
                        ShoreTrace.TraceLn("[LoginForm] No user credentials entered.");
                        return;
                    }
                }
            }
            
            // Log into CAS
            CASSharedClient.Instance.Login(_credentials);
        }

        /// <summary>
        /// Shutdown does not check whether OurInitialization got past its registry checks. An
        /// exception in any step skips the steps after it but is traced. StopLogging in the finally
        /// block runs in every case, so tracing always ends last.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            ShoreTrace.TraceLn("Shutdown Add-In");
            // Undo all work done in startup
            try
            {
                // Stop callbacks
                CASSharedClient.Instance.CASConnectionEvent -= new CASConnectionEventHandler(CASSharedClient_CASConnectionEvent);
                AddinSharedSysTray.Instance.Stop();
                IpcHost.UninitializeService();
                CASSharedClient.Instance.Dispose();
            }
            catch (Exception ex)
            {
                ShoreTrace.TraceLn(String.Format("[CASConnHostAddIn] Exception occurred in ThisAddIn.ThisAddIn_Shutdown - {0}", ex.ToString()));
            }
            finally
            {
                ShoreTrace.StopLogging();
            }
        }

        /// <summary>
        /// Callback for WaitForIpcHostAvailAsync. bAvailable is only traced, so logging, form
        /// cleanup and login all run whether the host attached or the 180-second wait ran out.
        /// </summary>
        private void CASSharedClient_OnIpcHostAvailable(bool bAvailable)
        {
            // At this point, we can ask CASSharedClient to log, because our host is attached and we have a shared memory
            // log file available
            ShoreTrace.TraceLn("[CASConnHostAddIn] ThisAddIn.CASSharedClient_OnIpcHostAvailable available: " + bAvailable);
            // The client logs under the same logger name that OurInitialization gave the add-in's
            // own trace.
            CASSharedClient.Instance.StartLogging(m_sLoggerName);

            // Form cleanup runs to completion before ManageCASConnection, so it finishes before
            // any login dialog appears.
            if (RegistryData.AllowUninstallObsoleteOutlookForms)
                UninstallObsoleteOutlookForms();

            // false means reuse or gather credentials rather than force a new prompt.
            ManageCASConnection(false);
        }

        /// <summary>
        /// Uses Redemption over Outlook's own MAPI session to find the "Common Views" folder under
        /// the default store's root. It deletes hidden form-description items whose title matches
        /// one of two message classes. Any exception is traced and swallowed, so a failure here
        /// never stops the login that follows.
        /// </summary>
        void UninstallObsoleteOutlookForms()
        {
            try
            {
                // Remove OUCs VM and CallHandle Outlook Item Types
                RDOSession pSession = Redemption.RedemptionLoader.new_RDOSession();
                // Assigning Outlook's MAPIOBJECT makes the RDO session use the profile Outlook has
                // already logged on to.
                pSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
                RDOFolder pCommonFolder = pSession.Stores.DefaultStore.RootFolder.Folders["Common Views"];
                if (pCommonFolder != null)
                {
                    RDOItems hiddenItems = pCommonFolder.HiddenItems;
                    if (hiddenItems != null)
                    {
                        List<RDOMail> itemsToDelete = new List<RDOMail>();
                        // RDO collections are indexed from 1, so the loop runs from 1 through
                        // Count inclusive.
                        for (int i = 1; i <= hiddenItems.Count; ++i)
                        {
                            RDOMail item = hiddenItems[i];
                            if (item.MessageClass == "IPM.Microsoft.FolderDesign.FormsDescription")
                            {
                                // The title is read through Fields by a numeric tag. Items for
                                // which it comes back null are left alone.
                                object title = item.Fields[0x6800001E];
                                if (title != null)
                                {
                                    string strTitle = (string)title;
                                    if (strTitle == "IPM.Note.Voicemail" || strTitle == "IPM.Appointment.CallHandle")
                                    {
                                        ShoreTrace.TraceLn("[CASConnHostAddIn] Removing Obsolete Form: " + strTitle);
                                        itemsToDelete.Add(item);
                                    }
                                }
                            }
                        }
                        // Matches are gathered during the loop and deleted afterwards, so deleting
                        // does not shift the indexes of items still to be visited.
                        foreach (RDOMail item in itemsToDelete)
                        {
                            item.Delete();
                        }
                    }
                    else
                    {
                        ShoreTrace.TraceLn("[WARNING] Cannot access hidden items in \"Common Views\" folder!");
                    }
                }
                else
                {
                    ShoreTrace.TraceLn("[WARNING] No \"Common Views\" folder found!");
                }
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("Exception occurred in UninstallObsoleteOutlookForms - " + e.ToString());
            }
        }

        /// <summary>
        /// The first call, on the raising thread, re-posts itself with BeginInvoke and returns at
        /// once; the second call, on _hiddenWindow's thread, does the work. ServerContacted saves
        /// changed credentials and sets up the server lists. LogonFailed maps status codes to a
        /// re-prompt or an error box. Three events update tray notifiers, and every other event is
        /// ignored.
        /// </summary>
        private void CASSharedClient_CASConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            // This method handles received CASConnectionEvents from CASSharedClient, and shows a notifier
            // if appropriate. It also will show error boxes if authentication fails.
            if (_hiddenWindow.InvokeRequired)
            {
                // BeginInvoke does not wait, so the raising thread continues while any dialog or
                // prompt runs on the UI thread.
                _hiddenWindow.BeginInvoke(
                    new CASConnectionEventHandler(CASSharedClient_CASConnectionEvent), sender, e);
            }
            else
            {
                try
                {
                    ShoreTrace.TraceLn("[CASConnHostAddIn] CASSharedClient_CASConnectionEvent: " 
                                                + e.Event + ": " + e.Data);
                    switch (e.Event)
                    {
                        case CASConnectionEventArgs.CASConnectionEvent.ServerContacted:
                            {
                                // Nothing is stored for SSO, since SSO parameters hold no
                                // password.
                                if (_credentials != null && !RegistryData.IsSSO)
                                {
                                    string sUserid = _credentials.UserName;
                                    // Strips a domain prefix. For CORP\jdoe, domainpos is 4 and
                                    // sUserid becomes jdoe. A backslash at position 0 is not
                                    // treated as a prefix.
                                    int domainpos = sUserid.IndexOf(@"\");
                                    if (domainpos > 0)
                                    {
                                        sUserid = sUserid.Substring(domainpos + 1);
                                    }
                                    string sAtDomain = "@" + RegistryData.DomainName.Trim();
                                    if (sAtDomain.Length > 1 && sUserid.EndsWith(sAtDomain, StringComparison.OrdinalIgnoreCase))
                                    {
                                        sUserid = sUserid.Substring(0, sUserid.Length - sAtDomain.Length);
                                    }
                                    // Same key shape as the lookup in ManageCASConnection, so a
                                    // later startup can find the password.
                                    string strKey = "EvroTro/" +
                                        RegistryData.ServerName + "/" + sUserid;
                                    string strStoredPass = Win32CredMan.ReadCred(strKey);
                                    // Writes only when nothing is stored or the stored password
                                    // differs. The full login name, domain included, becomes the
                                    // credential's user name, while the key uses the bare name.
                                    if (String.IsNullOrEmpty(strStoredPass) ||
                                        !strStoredPass.Equals(_credentials.Password))
                                    {
                                        Win32CredMan credmgr = new Win32CredMan();
                                        credmgr.WriteCred(strKey, _credentials.UserName, _credentials.Password);
                                    }
                                }

                                // Runs for SSO and non-SSO logins alike, after any credential
                                // write.
                                CASConnWrapper.Instance.InitializePrimaryBackupServers();
                            }
                            break;
                        case CASConnectionEventArgs.CASConnectionEvent.LogonFailed:
                            // Status codes are examined only when the event carries an exception.
                            // Codes not listed below produce no message.
                            if (e.Exception != null)
                            {
                                // Check for 401. FormAuthentication.RedirectFromLoginPage validates and the
                                // module will respond with 401.
                                switch (e.HttpStatusCode)
                                {
                                    case HttpStatusCode.Unauthorized:
                                        // Re-enters ManageCASConnection on the UI thread with a
                                        // forced prompt, which calls Login again. If that login
                                        // also fails with Unauthorized, this case prompts again.
                                        ManageCASConnection(true);
                                        break;
 
                                    // Custom authentication codes are cast to HttpStatusCode so
                                    // they can share this switch with the standard 401.
                                    case (HttpStatusCode)HttpAuthStatusCodes.AccountLockedOut:
                                        MessageBox.Show(CASConnHostAddIn.Properties.LocalizableStrings.HttpStatusCodeAccountLockedOut,
                                            CASConnHostAddIn.Properties.LocalizableStrings.DialogTitleError,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        break;
                                    case (HttpStatusCode)HttpAuthStatusCodes.PasswordExpired:
                                        MessageBox.Show(CASConnHostAddIn.Properties.LocalizableStrings.HttpStatusCodePasswordExpired,
                                            CASConnHostAddIn.Properties.LocalizableStrings.DialogTitleError,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        break;
                                    case (HttpStatusCode)HttpAuthStatusCodes.PasswordDoesNotConform:
                                        MessageBox.Show(CASConnHostAddIn.Properties.LocalizableStrings.HttpStatusCodePasswordDoesNotConform,
                                            CASConnHostAddIn.Properties.LocalizableStrings.DialogTitleError,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                       break;
                                    case (HttpStatusCode)HttpAuthStatusCodes.TicketExpiryInvalid:
                                        MessageBox.Show(CASConnHostAddIn.Properties.LocalizableStrings.HttpStatusCodeTicketExpiryInvalid,
                                            CASConnHostAddIn.Properties.LocalizableStrings.DialogTitleError,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        break;
                                    case (HttpStatusCode)HttpAuthStatusCodes.PasswordConfigureError:
                                        MessageBox.Show(CASConnHostAddIn.Properties.LocalizableStrings.HttpStatusCodePasswordConfigureError,
                                            CASConnHostAddIn.Properties.LocalizableStrings.DialogTitleError,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        break;
                                }
                            }
                            break;
                        case CASConnectionEventArgs.CASConnectionEvent.LoginFailedCASRefusedToken:
                            AddinSharedSysTray.Instance.ShowNotifier(NotifierID.AuthTokenFailed, AssemblyTitle, CASConnHostAddIn.Properties.LocalizableStrings.LoginFailedCASRefusedToken);
                            break;
                        case CASConnectionEventArgs.CASConnectionEvent.SystemError:
                            // Uses the SysError ID, so the SystemNormal case can remove this same
                            // notifier once the connection recovers.
                            AddinSharedSysTray.Instance.ShowNotifier(NotifierID.SysError, AssemblyTitle, CASConnHostAddIn.Properties.LocalizableStrings.ServerConnectLost);
                            break;
                        case CASConnectionEventArgs.CASConnectionEvent.SystemNormal:
                            AddinSharedSysTray.Instance.RemoveNotifier(NotifierID.SysError);
                            break;
                        // Events we don't particularly care about in the taskbar addin
                        case CASConnectionEventArgs.CASConnectionEvent.FilmstripReduced:
                        case CASConnectionEventArgs.CASConnectionEvent.FilmstripVisible:
                        case CASConnectionEventArgs.CASConnectionEvent.IconIndicate:
                        case CASConnectionEventArgs.CASConnectionEvent.LoggedOff:
                        case CASConnectionEventArgs.CASConnectionEvent.LoggedOffUserChanged:
                        case CASConnectionEventArgs.CASConnectionEvent.LogonSucceeded:
                        case CASConnectionEventArgs.CASConnectionEvent.OutlookIpcHostAvailable:
                        // Events listed here, and any new ones, are deliberately ignored.
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are traced rather than rethrown, because this runs as a posted
                    // UI-thread callback.
                    ShoreTrace.TraceLn("[CASConnHostAddIn] CASSharedClient_CASConnectEvent - " + ex.ToString());
                }
            } // hidden_window.invokereq
        } // CASSharedClient_CASConnectEvent

        /// <summary>
        /// Passed to DoRemoteCertificateValidation as its handler. Off the UI thread, it calls
        /// itself through _hiddenWindow and blocks on EndInvoke until the user answers, so the
        /// validation gets a synchronous yes or no. A result that is not a bool counts as false.
        /// </summary>
        private bool CertificateIssueHandler(CertificateIssue issue)
        {
            if (_hiddenWindow.InvokeRequired)
            {
                // invert for application/UI context and cast to the appropriate return type
                object result = _hiddenWindow.EndInvoke(
                    _hiddenWindow.BeginInvoke(new CertificateIssueHandler(CertificateIssueHandler), issue));
                return (result is bool && (bool)result);
            }
            else
            {
                // Find an owner window handle to assign to the form dialog
                Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                NativeWindow hwnd = new NativeWindow();
                hwnd.AssignHandle(currentProcess.MainWindowHandle);

                EvroTro.OutlookUIControls.SecurityAlertForm form = new EvroTro.OutlookUIControls.SecurityAlertForm(issue);
                // Only DialogResult.Yes counts as proceeding; closing the form any other way
                // rejects the certificate.
                bool proceed = form.ShowDialog(hwnd) == DialogResult.Yes;
                form.Dispose();
                hwnd.ReleaseHandle();

                if (!proceed)
                {
                    ShoreTrace.TraceLn("[CASConnHostAddIn] User does not want to proceed because of certificate errors... shutting down.");
                    // On rejection the client logs out and disconnects before the message box
                    // appears, and false is returned to the validation.
                    CASSharedClient.Instance.LogoutAndDisconnect();
                    MessageBox.Show(CASConnHostAddIn.Properties.LocalizableStrings.ErrorPleaseContactSysAdminForHelp, "");
                }
                else
                {
                    ShoreTrace.TraceLn("[CASConnHostAddIn] User proceeds despite certificate errors");
                }
                return proceed;
            }
        }

        #region ValidationCallback
        // A certificate with errors is accepted only when the user accepts it in CertificateIssueHandler's dialog
        public bool RemoteCertificateValidationCallback(
            Object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Installed on ServicePointManager, so it is consulted for every connection in this
            // application domain that goes through that API, not only the client's.
            return CASSharedClient.Instance.DoRemoteCertificateValidation(sender, certificate, chain, sslPolicyErrors, CertificateIssueHandler);
        }
        #endregion ValidationCallback

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            // The generated FinishInitialization calls InternalStartup before OnStartup, so both
            // handlers are attached before Startup is raised.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
        #endregion
    }
}

/*
 * Hosts the add-in inside Outlook. On startup it builds an off-screen form that anchors UI work to
 * the startup thread, installs a process-wide TLS certificate check, subscribes to the shared CAS
 * client's connection events and asks the client to wait, with a limit of 180, for the IPC host.
 * When the host is available and logged in, or a Connected event arrives, InitializeOurStuff runs.
 * Login failures and disconnects raise tray notifiers, which Connected and CASConnecting remove
 * again, and a one-shot 10-second timer reports a missing login. Calendar change and move handlers
 * send conference appointments through ChangeItem to update or remove the server meeting.
 */
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using Tools = Microsoft.Office.Tools;
using System;
using CASIntf = EvroTro.CAS.Connection;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Drawing;
using System.Windows.Forms;
using EvroTro.Tracing;
using EvroTro.OutlookAddins.Utils;
using EvroTro.OutlookUIControls;
using System.Globalization;
using UCBAddIn.Properties;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace UCBAddIn
{
    /// <summary>
    /// Represents the entry point for the UCBAddIn add-in.
    /// </summary>
    [global::Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see and change the same entries that
        /// Inspectors_NewInspector adds and ClearInspectorWrappers empties.
        /// </summary>
        public Dictionary<Outlook.Inspector, InspectorWrapper> InspectorWrappers => _inspectorWrappers;

        /// <summary>
        /// Lazily caches the Outlook session's current user name, which ChangeItem compares with a
        /// meeting's creator.
        /// </summary>
        public string UserName
        {
            get
            {
                if (string.IsNullOrEmpty(_userName))
                {
                    // If the session lookup throws, the error is only logged and the cached value,
                    // still null or empty, is returned, so the next read tries the lookup again.
                    try
                    {
                        _userName = Application.Session.CurrentUser.Name;
                    }
                    catch (Exception e)
                    {
                        Utils.Log($"Cannot retrieve user name: {e.ToString()}");
                    }
                }

                return _userName;
            }
        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            Utils.Log("Starting up UCBAddIn...");

            // Do not make the form disappear when Alt-Tab between open apps otherwise users with multiple desktops will open more and more instances of the hidden form...
            _hiddenWindow = new System.Windows.Forms.Form();
            _hiddenWindow.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            _hiddenWindow.ShowInTaskbar = false;
            _hiddenWindow.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            _hiddenWindow.Location = new System.Drawing.Point(-10000, -10000);
            _hiddenWindow.Size = new System.Drawing.Size(1, 1);
            // CreateControl and reading Handle make the native window exist now, on the startup
            // thread; without a handle InvokeRequired reports false and CertificateIssueHandler
            // could not marshal its dialog back to this thread.
            _hiddenWindow.CreateControl();
            var _forceHandle = _hiddenWindow.Handle;

	// Replaces the process-wide callback, so every HTTPS connection made through
	// ServicePointManager in this Outlook process is judged by RemoteCertificateValidationCallback
	// below.
	ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);
	CASIntf.CASSharedClient.Instance.HostType = CASIntf.HostType.Outlook;
	// Subscribing before the wait starts means connection events raised during the wait already
	// reach CASIntf_CASConnectionEvent.
	CASIntf.CASSharedClient.Instance.CASConnectionEvent += new CASIntf.CASConnectionEventHandler(CASIntf_CASConnectionEvent);
	// The wait runs asynchronously, and CASIntf_OnIpcHostAvailable receives true or false when it
	// ends.
	CASIntf.CASSharedClient.Instance.WaitForIpcHostAvailAsync(180, new CASIntf.OnIpcHostAvailableHandler(CASIntf_OnIpcHostAvailable));

    // To localize WaitForm and many what resides under that UI layer.
    var Current = Thread.CurrentThread;// The current thread will be usually "System" or "Thread Starter" or "Main" etc, not the "Main" of some app, therefore this will return the proper CultureInfo from the OfficeUI and not from the Dlls" Resources
    // Builds a culture from the Office UI language ID, so WaitForm and this thread's UI resources
    // follow the Office display language rather than the system's.
    var officeUICulture = new CultureInfo(this.Application.LanguageSettings[Office.MsoAppLanguageID.msoLanguageIDUI]);
    WaitForm.Culture = officeUICulture;
#pragma warning disable 612, 618
    Current.CurrentUICulture = officeUICulture;
#pragma warning restore 612, 618

    // Single-shot check: the Tick handler stops the timer on its first run and nothing else starts
    // it, so the not-connected notice from the timer can appear at most once, 10 seconds after
    // startup.
    _connectionTimer = new System.Windows.Forms.Timer();
	_connectionTimer.Interval = 10000;	// Set to 10 seconds to give CAS some time to install/start...
	_connectionTimer.Tick += new System.EventHandler(ConnectionTimer_Tick);
	_connectionTimer.Start();
}

        //==========================================================================================================
        private bool CertificateIssueHandler(CASIntf.CertificateIssue issue)
        {
            // Off the UI thread, the method re-invokes itself on the hidden form's thread and
            // blocks in EndInvoke until the user answers; a result that is not a bool counts as
            // refusal.
            if (_hiddenWindow.InvokeRequired)
            {
                var tResult = _hiddenWindow.EndInvoke(_hiddenWindow.BeginInvoke(new CASIntf.CertificateIssueHandler(CertificateIssueHandler), new object[] { issue }));
                return tResult is bool ? (bool)tResult : false;
            }
            bool bRet = false;
            SecurityAlertForm alert = new SecurityAlertForm(issue);
            // Only Yes from the modal SecurityAlertForm counts as consent; any other result,
            // including closing the dialog, is a refusal.
            bRet = alert.ShowDialog() == DialogResult.Yes;
            if (!bRet)
            {
                ShoreTrace.TraceLn("[UCBAddin] User does not want to proceed because of certificate errors... shutting down.");
		// On refusal the client logs out and disconnects before the message box appears, so the
		// session is already closed while the user reads it.
		CASIntf.CASSharedClient.Instance.LogoutAndDisconnect();
		MessageBox.Show(LocalizableStrings.ErrorPleaseContactSysAdminForHelp);
	    }
	    else
	    {
		ShoreTrace.TraceLn("[UCBAddin] User proceeds despite certificate errors");
	    }
	    return bRet;
	}

	//==========================================================================================================
	public bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
	    // Accepts only certificates with no policy errors at all; a name mismatch, a chain error
	    // or a missing certificate each reject the connection, and no dialog is offered here.
	    return sslPolicyErrors == SslPolicyErrors.None;
	}

	//==========================================================================================================
	private void ConnectionTimer_Tick(object sender, System.EventArgs e)
	{
	    // If the shared client has not logged in by the first tick, the not-connected notifier is
	    // shown; a later Connected event removes it.
	    if (!CASIntf.CASSharedClient.Instance.LoggedIn)
	    {
		AddinSharedSysTray.Instance.ShowNotifier(NotifierID.AddinNotConnected, LocalizableStrings.AssemblyTitle, LocalizableStrings.InitErrorNoConnection);
	    }
	    _connectionTimer.Stop();
	}

	//==========================================================================================================
	private void CASIntf_OnIpcHostAvailable(bool bAvailable)
	{
	    Utils.Log(string.Format("CASIntf_OnIpcHostAvailable - {0}", bAvailable));
	    // When the host did not become available, nothing is initialized or subscribed here, and
	    // the only tray notice comes from the connection timer.
	    if (!bAvailable)
	    {
		return;
	    }

            // Initializes at once when the client is already logged in; otherwise
            // InitializeOurStuff waits for a Connected event.
            if (CASIntf.CASSharedClient.Instance.LoggedIn)
	    {
		InitializeOurStuff();
	    }

            // The event sink is added whether or not the client is logged in.
            CASIntf.CASSharedClient.Instance.AddEventSink(sink);
	}

	//==========================================================================================================
	private void CASIntf_CASConnectionEvent(object sender, CASIntf.CASConnectionEventArgs e)
	{
	    Utils.Log(string.Format("CASIntf_CASConnectionEvent - {0}", e.Event));
	    // Connected clears both error notifiers and initializes; login failure or block logs
	    // details and shows the login notifier; CASConnecting clears only the not-connected
	    // notice; disconnect or session end shows it. Any other event is only logged.
	    switch (e.Event)
	    {
		case CASIntf.CASConnectionEventArgs.CASConnectionEvent.Connected:
		    // cancel any notifications of the not connected state
		    AddinSharedSysTray.Instance.RemoveNotifier(NotifierID.AddinLoginFailed);
		    AddinSharedSysTray.Instance.RemoveNotifier(NotifierID.AddinNotConnected);
		    // Runs on every Connected event, including reconnects after a disconnect.
		    InitializeOurStuff();
		    break;

		case CASIntf.CASConnectionEventArgs.CASConnectionEvent.LoginFailure:
		case CASIntf.CASConnectionEventArgs.CASConnectionEvent.LoginBlocked:
		    Utils.Log(LocalizableStrings.InitErrorLoginFailed);
		    // Exception and Data are optional, and each is logged only when present.
		    if (e.Exception != null)
		    {
			Utils.Log(e.Exception.ToString());
		    }
		    if (!string.IsNullOrEmpty(e.Data))
		    {
			Utils.Log(e.Data);
		    }
		    AddinSharedSysTray.Instance.ShowNotifier(NotifierID.AddinLoginFailed, LocalizableStrings.AssemblyTitle, LocalizableStrings.InitErrorLoginFailed);
		    break;

		case CASIntf.CASConnectionEventArgs.CASConnectionEvent.CASConnecting:
		    // cancel any notifications of the not connected state
		    AddinSharedSysTray.Instance.RemoveNotifier(NotifierID.AddinNotConnected);
		    break;

		// Both disconnect kinds fall through to the same not-connected notice.
		case CASIntf.CASConnectionEventArgs.CASConnectionEvent.CASDisconnected:
		    // client left CAS
            case CASIntf.CASConnectionEventArgs.CASConnectionEvent.CASSessionEnded:
			    Utils.Log(LocalizableStrings.InitErrorCASDown);
			    AddinSharedSysTray.Instance.ShowNotifier(NotifierID.AddinNotConnected, LocalizableStrings.AssemblyTitle, LocalizableStrings.InitErrorCASDown);
			    break;
	    }
	}

	//==========================================================================================================
	private void Items_ItemChange(object Item)
	{
	    // Every change is treated as an update, and the COM reference to the item is released
	    // right after processing.
	    ChangeItem(Item, false);
	    Marshal.ReleaseComObject(Item);
	    Item = null;
	}

	//==========================================================================================================
	private void Calendar_BeforeItemMove(object Item, Outlook.MAPIFolder MoveTo, ref bool Cancel)
	{
	    // Only a move into the folder named like Deleted Items counts as a deletion, because
	    // folder names are compared; moves to any other folder do nothing but release the item.
	    if (MoveTo.Name == Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDeletedItems).Name)
	    {
		ChangeItem(Item, true);
	    }
	    Marshal.ReleaseComObject(Item);
	    Item = null;
	}

	//==========================================================================================================
	private void ChangeItem(object Item, bool bDelete)
	{
	    // Items for which GetAppointmentItem returns null are skipped.
	    var ai = Utils.GetAppointmentItem(Item);
	    if (ai == null)
	    {
		return;
	    }

		// Only appointments with a non-empty STMeetingId user property are handled as conference
		// meetings.
		var userProperty = Utils.GetUserProperty(ai, "STMeetingId");
		if (string.IsNullOrEmpty(userProperty))
		{
			return;
		}

		var wrapper = new InspectorWrapper(ai);
	    // A meeting is sent to the server only by its creator; when MeetingCreator is empty, the
	    // item is treated as the user's own.
	    if (!string.IsNullOrEmpty(wrapper.MeetingCreator))
	    {
		if (wrapper.MeetingCreator != UserName)
		{
		    return;
		}
	    }

	    if (bDelete)
	    {
		// bDelete is true only from Calendar_BeforeItemMove, which removes the meeting; ItemChange
		// updates it and passes null as the second argument.
		Utils.RemoveMeeting(wrapper, true);
	    }
	    else
	    {
		Utils.UpdateMeeting(wrapper, null);
	    }
	    // The temporary wrapper is closed after use; it was never added to InspectorWrappers.
	    wrapper.InspectorWrapper_Close();
	}

	//==========================================================================================================
	void Inspectors_NewInspector(Outlook.Inspector inspector)
	{
	    Object o = inspector.CurrentItem;
	    // Only appointment and meeting inspectors are tracked, and Dictionary.Add throws
	    // ArgumentException if the same inspector is added twice.
	    if (o is Outlook.AppointmentItem || o is Outlook.MeetingItem)
	    {
		_inspectorWrappers.Add(inspector, new InspectorWrapper(inspector));
	    }
	    // The CurrentItem reference is released in every case; the wrapper holds the inspector,
	    // not this item.
	    Marshal.ReleaseComObject(o);
	    o = null;
	}

	//==========================================================================================================
	private void ClearInspectorWrappers()
	{
	    // Each wrapper is closed with true first, and Clear comes after the loop because changing
	    // a Dictionary during foreach throws InvalidOperationException.
	    foreach (InspectorWrapper iw in _inspectorWrappers.Values)
	    {
		iw.InspectorWrapper_Close(true);
	    }
	    _inspectorWrappers.Clear();
	}

	#region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            // Attaches the startup and shutdown handlers; FinishInitialization calls this before
            // OnStartup, so the handlers are in place when Startup is raised.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion

        // Managed standard programming model
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        protected override void Initialize()
        {
            base.Initialize();
            // Gets the Outlook Application object from the host and publishes this instance
            // through Globals.ThisAddIn before controls and data are set up.
            this.Application = this.GetHostItem<global::Microsoft.Office.Interop.Outlook.Application>(typeof(global::Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.ThisAddIn = this;
            global::System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        // Managed standard programming model
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        protected override void FinishInitialization()
        {
            // Order matters: InternalStartup must attach ThisAddIn_Startup before OnStartup raises
            // the event.
            this.InternalStartup();
            this.OnStartup();
        }

        // Managed cached data programming model
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        protected override void InitializeDataBindings()
        {
            // BindToData is empty, so this only brackets initialization of the add-in and its task
            // panes.
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        // Managed cached data programming model
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeCachedData()
        {
            // Without a data host there is nothing to fill, and cached members are filled only
            // when the host cache is already initialized.
            if (this.DataHost == null)
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }

        // Managed OfficeImplementation
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeData()
        {
        }

        // Managed cached data programming model
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void BindToData()
        {
        }

        // Managed cached data programming model
        [EditorBrowsable(EditorBrowsableState.Advanced), DebuggerNonUserCode]
        private void StartCaching(string MemberName)
        {
            // These caching helpers call DataHost directly and, unlike InitializeCachedData,
            // assume it is not null.
            this.DataHost.StartCaching(this, MemberName);
        }

        // Managed cached data programming model
        [EditorBrowsable(EditorBrowsableState.Advanced), DebuggerNonUserCode]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        // Managed cached data programming model
        [EditorBrowsable(EditorBrowsableState.Advanced), DebuggerNonUserCode]
        private bool IsCached(string MemberName)
        {
            return this.DataHost.IsCached(this, MemberName);
        }

        // Managed BeginInitialize
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
        }

        // Managed EndInitialize
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void EndInitialization()
        {
            // Reverses BeginInitialization, closing the task panes before the add-in itself.
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        // Managed CustomizationHelper
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeControls()
        {
            // Creates the task pane collection that BeginInitialization, EndInitialization and
            // OnShutdown rely on.
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        // Managed CustomizationHelper
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeComponents()
        {
        }

        // Managed cached data programming model
        [EditorBrowsable(EditorBrowsableState.Advanced), DebuggerNonUserCode]
        private bool NeedsFill(string MemberName)
        {
            return this.DataHost.NeedsFill(this, MemberName);
        }

        // Managed OnShutdown
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        protected override void OnShutdown()
        {
            // Disposes the task panes before base shutdown runs.
            this.CustomTaskPanes.Dispose();
            base.OnShutdown();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvroTro.OutlookAddins.Utils;
using UCBAddIn.Properties;
using CASIntf = EvroTro.CAS.Connection;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace UCBAddIn
{
    public partial class ThisAddIn
    {
        // The window that UI work coming from other threads is sent to.
        private Form _hiddenWindow;

        // Reports, once, that no login came within its interval.
        private System.Windows.Forms.Timer _connectionTimer;

        // The wrappers of the open appointment and meeting inspectors.
        private readonly Dictionary<Outlook.Inspector, InspectorWrapper> _inspectorWrappers = new Dictionary<Outlook.Inspector, InspectorWrapper>();

        // The session's user name, once read.
        private string _userName;

        // The add-in's sink of the shared connection.
        private readonly CASIntf.CASEventSink sink = new CASIntf.CASEventSink();

        // The calendar and the inspectors whose events the add-in handles.
        private Outlook.MAPIFolder _calendar;
        private Outlook.Items _calendarItems;
        private Outlook.Inspectors _inspectors;

        /// <summary>
        /// The name Outlook knows the user by: the organizer of the meetings the user makes.
        /// </summary>
        internal string UserNameFromOutlook
        {
            get { return UserName; }
        }

        /// <summary>
        /// Once the shared connection is logged in (again): handles the calendar's changes and moves and the
        /// new inspectors, and logs in to the conference bridge with the connection's ticket.
        /// </summary>
        private void InitializeOurStuff()
        {
            Utils.Log("InitializeOurStuff");
            _calendar = Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
            _calendarItems = _calendar.Items;
            ((Outlook.ItemsEvents_Event)_calendarItems).ItemChange -= Items_ItemChange;
            ((Outlook.ItemsEvents_Event)_calendarItems).ItemChange += Items_ItemChange;
            ((Outlook.MAPIFolderEvents_12_Event)_calendar).BeforeItemMove -= Calendar_BeforeItemMove;
            ((Outlook.MAPIFolderEvents_12_Event)_calendar).BeforeItemMove += Calendar_BeforeItemMove;
            _inspectors = Application.Inspectors;
            ((Outlook.InspectorsEvents_Event)_inspectors).NewInspector -= Inspectors_NewInspector;
            ((Outlook.InspectorsEvents_Event)_inspectors).NewInspector += Inspectors_NewInspector;

            try
            {
                CASIntf.CASSharedClient client = CASIntf.CASSharedClient.Instance;
                Utils.InitializeServerAdapter(client.SessionUserName, client.SessionTicketBase64, client.SessionLogonServer,
                    client.SessionClientIPAddress, RegistryData.IsUCBHttps);
                Utils.Login();
            }
            catch (Exception e)
            {
                Utils.Log("Can't log in to the conference bridge: " + e);
                AddinSharedSysTray.Instance.ShowNotifier(NotifierID.SysError, LocalizableStrings.AssemblyTitle, e.Message);
            }
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            Utils.Log("Shutting down UCBAddIn...");
            try
            {
                _connectionTimer.Stop();
                CASIntf.CASSharedClient.Instance.CASConnectionEvent -= new CASIntf.CASConnectionEventHandler(CASIntf_CASConnectionEvent);
                CASIntf.CASSharedClient.Instance.RemoveEventSink(sink);
                if (_calendar != null)
                {
                    ((Outlook.ItemsEvents_Event)_calendarItems).ItemChange -= Items_ItemChange;
                    ((Outlook.MAPIFolderEvents_12_Event)_calendar).BeforeItemMove -= Calendar_BeforeItemMove;
                    ((Outlook.InspectorsEvents_Event)_inspectors).NewInspector -= Inspectors_NewInspector;
                }
                ClearInspectorWrappers();
                UCBServerAdapter.Instance.Logout();
                _hiddenWindow.Dispose();
            }
            catch (Exception ex)
            {
                Utils.Log("Exception in ThisAddIn_Shutdown: " + ex);
            }
        }
    }
}

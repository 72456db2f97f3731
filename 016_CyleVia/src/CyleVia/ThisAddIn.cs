/*
 * Starts the voice mail add-in: gives Outlook the ribbon, wraps each inspector that opens, and joins the CAS
 * connection that the connection host add-in shares. Once joined, the voice mail storage, the telephony and
 * the contact search work over that connection; the server's messages are synchronized into the Inbox and
 * Deleted Items folders, and each message added, changed or deleted on the server follows there. Marking an
 * item read and moving it between the two folders are sent to the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using EvroTro.CAS.Connection;
using EvroTro.OutlookAddins.Utils;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Interop.Tapi;
using EvroTro.PCM.Utils;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace CyleVia
{
    public partial class ThisAddIn
    {
        private Ribbon _ribbon;
        private readonly Dictionary<Outlook.Inspector, InspectorWrapper> _inspectorWrappers = new Dictionary<Outlook.Inspector, InspectorWrapper>();
        private Outlook.Folder _inbox;
        private Outlook.Folder _deleted;
        private bool _bStorageStarted;

        /// <summary>
        /// Raised when the shared connection logs in or out (on a connection thread).
        /// </summary>
        public event EventHandler LoggedInChanged;

        public Dictionary<Outlook.Inspector, InspectorWrapper> InspectorWrappers
        {
            get { return _inspectorWrappers; }
        }

        public Outlook.Folder Inbox
        {
            get { return _inbox; }
        }

        public Outlook.Folder Deleted
        {
            get { return _deleted; }
        }

        public int OutlookMajorVersion
        {
            get { return int.Parse(Application.Version.Split('.')[0]); }
        }

        public void InvalidateRibbon()
        {
            if (_ribbon != null)
            {
                _ribbon.Invalidate();
            }
        }

        protected override Office.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            _ribbon = new Ribbon();
            return _ribbon;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Utils.Log("Starting up CyleVia...");
            _inbox = (Outlook.Folder)Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);
            _deleted = (Outlook.Folder)Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDeletedItems);
            _inbox.Items.ItemChange += Items_ItemChange;
            _deleted.Items.ItemChange += Items_ItemChange;
            _inbox.BeforeItemMove += Inbox_BeforeItemMove;
            _deleted.BeforeItemMove += Deleted_BeforeItemMove;
            Application.Inspectors.NewInspector += Inspectors_NewInspector;

            CASSharedClient.Instance.HostType = HostType.Outlook;
            CASSharedClient.Instance.CASConnectionEvent += CASSharedClient_CASConnectionEvent;
            CASSharedClient.Instance.WaitForIpcHostAvailAsync(180, CASSharedClient_OnIpcHostAvailable);
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Utils.Log("Shutting down CyleVia...");
            if (_bStorageStarted)
            {
                CASSharedClient.Instance.RemoveEventSink(VoiceMailStorage.Instance);
                CASSharedClient.Instance.RemoveEventSink(PCMTapi.Instance);
                CASSharedClient.Instance.RemoveEventSink(ContactSearch.Instance);
            }
            CASSharedClient.Instance.CASConnectionEvent -= CASSharedClient_CASConnectionEvent;
        }

        #region The shared connection
        private void CASSharedClient_OnIpcHostAvailable(bool bAvailable)
        {
            Utils.Log("CASSharedClient_OnIpcHostAvailable - " + bAvailable);
            if (!bAvailable)
            {
                return;
            }

            UserConfig.InitInstance(CASSharedClient.Instance);
            PhoneNumberObject.InitInstance(CASSharedClient.Instance);
            ContactSearch.InitInstance(CASSharedClient.Instance);
            PCMTapi.InitInstance(CASSharedClient.Instance);
            VoiceMailStorage.InitInstance(CASSharedClient.Instance);
            VoiceMailStorage.Instance.MessageAdded += (s, args) => Utils.Synchronize(args.Items, args.Initializing);
            VoiceMailStorage.Instance.MessageModified += (s, args) => Utils.Synchronize(args.Items, false);
            VoiceMailStorage.Instance.MessageDeleted += (s, args) => Utils.DeleteMessage(args.MessageID);
            VoiceMailStorage.Instance.DownloadLocation += VoiceMailStorage_DownloadLocation;
            CASSharedClient.Instance.AddEventSink(VoiceMailStorage.Instance);
            CASSharedClient.Instance.AddEventSink(PCMTapi.Instance);
            CASSharedClient.Instance.AddEventSink(ContactSearch.Instance);
            _bStorageStarted = true;

            if (CASSharedClient.Instance.LoggedIn)
            {
                OnLoggedIn();
            }
        }

        private void CASSharedClient_CASConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            Utils.Log("CASSharedClient_CASConnectionEvent - " + e.Event);
            switch (e.Event)
            {
                case CASConnectionEventArgs.CASConnectionEvent.LoginSuccess:
                    if (_bStorageStarted)
                    {
                        OnLoggedIn();
                    }
                    break;
                case CASConnectionEventArgs.CASConnectionEvent.Logout:
                case CASConnectionEventArgs.CASConnectionEvent.Disconnected:
                case CASConnectionEventArgs.CASConnectionEvent.SessionEnd:
                    LoggedInChanged?.Invoke(this, EventArgs.Empty);
                    InvalidateRibbon();
                    break;
            }
        }

        /// <summary>
        /// Subscribes the voice mail storage, the telephony and the contact search to their events and sends their first
        /// requests: the voice mail storage then reads the user's messages, which are synchronized.
        /// </summary>
        private void OnLoggedIn()
        {
            foreach (ISupportsBulkInitialize sink in new ISupportsBulkInitialize[] { VoiceMailStorage.Instance, PCMTapi.Instance, ContactSearch.Instance })
            {
                CASSharedClient.Instance.SetSubscription((CASEventSink)sink, new List<CASSubscription>(sink.GetBulkInitializationSubscriptions()));
                foreach (string sRequest in sink.GetBulkInitializationRequests())
                {
                    CASSharedClient.Instance.PostRequest(sRequest, sink.BulkInitializationResponseCallback);
                }
            }
            LoggedInChanged?.Invoke(this, EventArgs.Empty);
            InvalidateRibbon();
        }
        #endregion

        #region Outlook's items
        private void Inspectors_NewInspector(Outlook.Inspector inspector)
        {
            InspectorWrapper wrapper = new InspectorWrapper(inspector);
            _inspectorWrappers[inspector] = wrapper;
            ((Outlook.InspectorEvents_10_Event)inspector).Close += () => _inspectorWrappers.Remove(inspector);
        }

        /// <summary>
        /// A voice mail read or marked unread in Outlook is marked heard or unheard on the server.
        /// </summary>
        private void Items_ItemChange(object item)
        {
            Outlook.MailItem mail = item as Outlook.MailItem;
            if (Utils.IgnoreChange || mail == null || mail.MessageClass != VMForm.MessageClass)
            {
                return;
            }
            VoiceMessage vm = Utils.DeserializeMessage(mail);
            if (vm != null && vm.IsHeard == mail.UnRead)
            {
                Utils.ChangeHeard(vm.Guid, !mail.UnRead);
            }
        }

        /// <summary>
        /// A voice mail moved from the Inbox to Deleted Items is deleted on the server.
        /// </summary>
        private void Inbox_BeforeItemMove(object item, Outlook.MAPIFolder moveTo, ref bool cancel)
        {
            Outlook.MailItem mail = item as Outlook.MailItem;
            if (Utils.IgnoreMove || mail == null || mail.MessageClass != VMForm.MessageClass || moveTo != _deleted)
            {
                return;
            }
            Utils.MoveMessage(_inbox, mail, VoiceMailFolder.Deleted);
        }

        /// <summary>
        /// A voice mail moved from Deleted Items back to the Inbox is saved again on the server.
        /// </summary>
        private void Deleted_BeforeItemMove(object item, Outlook.MAPIFolder moveTo, ref bool cancel)
        {
            Outlook.MailItem mail = item as Outlook.MailItem;
            if (Utils.IgnoreMove || mail == null || mail.MessageClass != VMForm.MessageClass || moveTo != _inbox)
            {
                return;
            }
            Utils.MoveMessage(_deleted, mail, VoiceMailFolder.Saved);
        }
        #endregion

        #region Forward as attachment
        /// <summary>
        /// Forwards the voice mail's recording as the attachment of a new e-mail, once it is downloaded.
        /// </summary>
        public void ForwardAsAttachment(Outlook.MailItem item)
        {
            VoiceMessage vm = Utils.DeserializeMessage(item);
            if (vm == null)
            {
                return;
            }
            lock (_forwards)
            {
                _forwards[vm.Guid] = item;
            }
            VoiceMailStorage.Instance.PrepareDownloadMessage(UserConfig.Instance.UserDN, vm.Guid, null, null, null, code =>
            {
                if (code != (int)MessageError.Success)
                {
                    AddinSharedSysTray.Instance.ShowNotifier(NotifierID.VMOutlookAddin, Utils.AssemblyTitle, Properties.LocalizableStrings.ErrorPrepareDownloadFailed);
                }
            });
        }

        private readonly Dictionary<string, Outlook.MailItem> _forwards = new Dictionary<string, Outlook.MailItem>();

        private void VoiceMailStorage_DownloadLocation(object sender, VoiceMailEvents.DownloadLocationEventArgs e)
        {
            Outlook.MailItem item;
            lock (_forwards)
            {
                if (!_forwards.TryGetValue(e.MessageID, out item))
                {
                    return;
                }
                _forwards.Remove(e.MessageID);
            }
            string sFile = Path.Combine(Path.GetTempPath(), e.MessageID + ".wav");
            using (WebClient web = new WebClient())
            {
                web.DownloadFile(e.Location, sFile);
            }
            Utils.CreateItemAndAttachFile(item, null, sFile);
        }
        #endregion

        #region VSTO generated code
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
        #endregion
    }
}

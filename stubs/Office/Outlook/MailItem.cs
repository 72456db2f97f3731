// Stand-in for Outlook's interop assembly (see Application.cs): mail items (items of the store file whose
// "MessageClass" starts with IPM.Note), their events, the active inspector, and the form regions that
// Outlook asks an add-in to fill in an inspector.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ItemEvents_10_ForwardEventHandler(object Forward, ref bool Cancel);
    public delegate void ItemEvents_10_ReplyEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_ReplyAllEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_ForwardEventHandler Forward;
        event ItemEvents_10_ReplyEventHandler Reply;
        event ItemEvents_10_ReplyAllEventHandler ReplyAll;
        event ItemEvents_10_WriteEventHandler Write;
    }

    public enum OlFormRegionMode
    {
        olFormRegionRead = 0,
        olFormRegionCompose = 1,
        olFormRegionPreview = 2
    }

    /// <summary>
    /// A mail item of the store file: "EntryID", "MessageClass", "Subject", "To", "Body", "UnRead",
    /// "SenderName", "SentOn", "ReceivedTime" and "UserProperties" (by name). A new one (Items.Add) has no
    /// EntryID until it is saved. Save raises Write first; Forward, Reply and ReplyAll raise their events
    /// (the host's commands) and make nothing unless no listener cancels.
    /// </summary>
    public class MailItem : StoreItem, ItemEvents_10_Event
    {
        internal MailItem(string sEntryID, JObject properties)
            : base(sEntryID, properties)
        {
        }

        public event ItemEvents_10_ForwardEventHandler Forward;
        public event ItemEvents_10_ReplyEventHandler Reply;
        public event ItemEvents_10_ReplyAllEventHandler ReplyAll;
        public event ItemEvents_10_WriteEventHandler Write;

        internal override OlDefaultFolders DefaultFolder => OlDefaultFolders.olFolderDrafts;

        private string Get(string sName)
        {
            return (string)Properties[sName] ?? string.Empty;
        }

        public string MessageClass => Get(nameof(MessageClass));
        public string Subject { get => Get(nameof(Subject)); set => Properties[nameof(Subject)] = value; }
        public string To => Get(nameof(To));
        public string Body { get => Get(nameof(Body)); set => Properties[nameof(Body)] = value; }
        public string SenderName => Get(nameof(SenderName));
        public bool Sent => (bool?)Properties[nameof(Sent)] ?? false;
        public bool UnRead { get => (bool?)Properties[nameof(UnRead)] ?? false; set => Properties[nameof(UnRead)] = value; }
        public DateTime SentOn => (DateTime?)Properties[nameof(SentOn)] ?? DateTime.MinValue;
        public DateTime ReceivedTime => (DateTime?)Properties[nameof(ReceivedTime)] ?? DateTime.MinValue;

        /// <summary>
        /// The folder the item is in.
        /// </summary>
        public new object Parent => base.Parent;

        public UserProperties UserProperties
        {
            get
            {
                if (!(Properties[nameof(UserProperties)] is JObject))
                {
                    Properties[nameof(UserProperties)] = new JObject();
                }
                return new UserProperties((JObject)Properties[nameof(UserProperties)]);
            }
        }

        public new void Save()
        {
            bool bCancel = false;
            Write?.Invoke(ref bCancel);
            if (!bCancel)
            {
                base.Save();
            }
        }

        /// <summary>
        /// Closes the inspectors that show the item.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            if (SaveMode == OlInspectorClose.olSave)
            {
                Save();
            }
            foreach (Inspector inspector in Inspector.Showing(this))
            {
                inspector.Close(SaveMode);
            }
        }

        /// <summary>
        /// Moves the item, as saved, to the folder.
        /// </summary>
        public object Move(MAPIFolder DestFldr)
        {
            NameSpace.Current.Move(this, (Folder)DestFldr);
            return this;
        }

        /// <summary>
        /// The host's Forward, Reply and Reply All commands.
        /// </summary>
        public void Respond(string sCommand)
        {
            bool bCancel = false;
            switch (sCommand)
            {
                case nameof(Forward): Forward?.Invoke(null, ref bCancel); break;
                case nameof(Reply): Reply?.Invoke(null, ref bCancel); break;
                case nameof(ReplyAll): ReplyAll?.Invoke(null, ref bCancel); break;
            }
        }
    }

    public partial class MAPIFolder
    {
        public NameSpace Session => NameSpace.Current;

        /// <summary>
        /// The session has one store: the store file.
        /// </summary>
        public string StoreID => "store";
    }

    public partial class Items
    {
        private IEnumerator m_found;

        internal MAPIFolder Owner { get; set; }

        /// <summary>
        /// A new, unsaved mail item of the message class, saved into this folder.
        /// </summary>
        public object Add(object Type = null)
        {
            MailItem item = new MailItem(null, new JObject { { "MessageClass", (string)Type ?? "IPM.Note" } });
            ((StoreItem)item).Parent = (Folder)Owner;
            return item;
        }

        /// <summary>
        /// The first item that meets the condition (as Restrict takes it); FindNext gives the others.
        /// </summary>
        public object Find(string Filter)
        {
            m_found = Restrict(Filter).GetEnumerator();
            return FindNext();
        }

        public object FindNext()
        {
            return m_found != null && m_found.MoveNext() ? m_found.Current : null;
        }
    }

    public partial class NameSpace
    {
        internal void Move(StoreItem item, Folder to)
        {
            lock (m_reloadSync)
            {
                JObject store = JObject.Parse(File.ReadAllText(m_sFile));
                string sRoot = "\\\\" + ((string)store["name"] ?? "Outlook");
                JObject from = FindFolder(store["folders"] as JArray, sRoot, item.Parent.EntryID);
                JObject dest = FindFolder(store["folders"] as JArray, sRoot, to.EntryID);
                JToken moved = (from?["items"] as JArray)?.FirstOrDefault(joItem => (string)joItem["EntryID"] == item.EntryID);
                if (moved == null || dest == null)
                {
                    throw new COMException("The item " + item.EntryID + " can't be moved.");
                }
                moved.Remove();
                if (!(dest["items"] is JArray))
                {
                    dest["items"] = new JArray();
                }
                ((JArray)dest["items"]).Add(moved);
                Write(m_sFile, store);
                Reload();
            }
        }
    }

    public partial class Application
    {
        /// <summary>
        /// Outlook's version: this assembly's file version.
        /// </summary>
        public string Version => FileVersionInfo.GetVersionInfo(typeof(Application).Assembly.Location).FileVersion;

        /// <summary>
        /// The inspector displayed or activated last, of those still open; null if none is.
        /// </summary>
        public Inspector ActiveInspector()
        {
            return Inspector.Active;
        }
    }

    public partial class Inspector
    {
        private static readonly List<Inspector> ms_open = new List<Inspector>();
        private InspectorEvents_10_ActivateEventHandler m_activate;

        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate
        {
            add { m_activate += value; }
            remove { m_activate -= value; }
        }

        internal static Inspector Active
        {
            get
            {
                lock (ms_open)
                {
                    return ms_open.Count == 0 ? null : ms_open[ms_open.Count - 1];
                }
            }
        }

        internal static Inspector[] Showing(object item)
        {
            lock (ms_open)
            {
                return ms_open.FindAll(inspector => inspector.CurrentItem == item).ToArray();
            }
        }

        /// <summary>
        /// The host brings the inspector to the front: it is the active one.
        /// </summary>
        public void Activate()
        {
            Opened(true);
            m_activate?.Invoke();
        }

        private void Opened(bool bOpen)
        {
            lock (ms_open)
            {
                ms_open.Remove(this);
                if (bOpen)
                {
                    ms_open.Add(this);
                }
            }
        }
    }

    /// <summary>
    /// A region of an inspector that an add-in fills: Form is what the add-in shows in it (here a
    /// control, set by the add-ins' runtime).
    /// </summary>
    public class FormRegion
    {
        public FormRegion(Inspector inspector, OlFormRegionMode mode)
        {
            Inspector = inspector;
            FormRegionMode = mode;
        }

        public Inspector Inspector { get; }

        public object Item => Inspector.CurrentItem;

        public OlFormRegionMode FormRegionMode { get; }

        public object Form { get; set; }
    }

    /// <summary>
    /// What an add-in gives Outlook for its form regions: Outlook hands it each region before it shows.
    /// </summary>
    public interface FormRegionStartup
    {
        void BeforeFormRegionShow(FormRegion FormRegion);
    }
}

// Stand-in for Outlook's interop assembly (see Application.cs): the MAPI session and its store file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// The MAPI session: the folders and items of the store file that the environment variable
    /// OUTLOOK_STORE names (by default outlook-store.json beside this assembly). The file is a JSON
    /// object: "name" (the mailbox's), "folders" (the mailbox's folder tree; a folder's "default" names
    /// the OlDefaultFolders it is), "sharedFolders" (other people's folders) and "addressBook"
    /// (entries with "name", "address" and "smtp", which recipients resolve to). The file is read again
    /// whenever it changes: an item that is new in a folder raises its Items' ItemAdd, a changed one
    /// ItemChange, and one that left it the folder's BeforeItemMove (towards the folder it is in now, or
    /// null; not for a move made through MAPI, by Redemption) and then ItemRemove; an item is known by its "EntryID".
    /// </summary>
    public partial class NameSpace
    {
        public const string StoreVariable = "OUTLOOK_STORE";
        private const int msc_nPollMS = 500;

        private static readonly object ms_sync = new object();
        private static NameSpace ms_current;

        private readonly string m_sFile;
        private readonly Timer m_timer;
        private string m_sLoaded;
        private Dictionary<string, Folder> m_folders = new Dictionary<string, Folder>();
        private Dictionary<OlDefaultFolders, Folder> m_defaults = new Dictionary<OlDefaultFolders, Folder>();
        private List<Folder> m_shared = new List<Folder>();
        private JArray m_addressBook = new JArray();

        private NameSpace(string sFile)
        {
            m_sFile = sFile;
            Reload();
            m_timer = new Timer(o => Watch(), null, msc_nPollMS, Timeout.Infinite);
        }

        private void Watch()
        {
            try
            {
                lock (m_reloadSync)
                {
                    Reload();
                }
            }
            catch (Exception x)
            {
                // A store file that names no EntryID or an unknown enumeration value.
                Console.Error.WriteLine("Outlook stand-in: can't read " + m_sFile + ": " + x.Message);
            }
            m_timer.Change(msc_nPollMS, Timeout.Infinite);
        }

        internal static NameSpace Current
        {
            get
            {
                lock (ms_sync)
                {
                    if (ms_current == null)
                    {
                        string sFile = Environment.GetEnvironmentVariable(StoreVariable);
                        ms_current = new NameSpace(string.IsNullOrEmpty(sFile) ? Path.Combine(Path.GetDirectoryName(typeof(NameSpace).Assembly.Location), "outlook-store.json") : sFile);
                    }
                    return ms_current;
                }
            }
        }

        internal List<Folder> SharedFolders => m_shared;

        /// <summary>
        /// A default folder the store file does not have can't be found.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            Folder folder;
            if (!m_defaults.TryGetValue(FolderType, out folder))
            {
                throw new COMException("The default folder " + FolderType + " is not available.");
            }
            return folder;
        }

        public Recipient CreateRecipient(string RecipientName)
        {
            return new Recipient(m_addressBook, RecipientName);
        }

        #region The store file
        /// <summary>
        /// Whether the item was moved through MAPI to the folder it is in now (Redemption's stand-in in this application
        /// domain names such items, with the time its move was written and the folder's path below the store; while the
        /// move is written, wherever it is), not by Outlook's user: Outlook raises no BeforeItemMove for it.
        /// </summary>
        private static bool MovedThroughMapi(string sEntryID, Folder now)
        {
            lock (AppDomain.CurrentDomain)
            {
                Dictionary<string, Tuple<DateTime, string>> throughMapi = AppDomain.CurrentDomain.GetData(MovedThroughMapiData) as Dictionary<string, Tuple<DateTime, string>>;
                Tuple<DateTime, string> move;
                return throughMapi != null && throughMapi.TryGetValue(sEntryID, out move)
                    && (move.Item1 == DateTime.MaxValue || now != null && now.FolderPath.EndsWith("\\" + move.Item2));
            }
        }

        private const string MovedThroughMapiData = "Outlook stand-in: items moved through MAPI";

        /// <summary>
        /// Reads the store file (see ReadStore); the moves made through MAPI that it holds are then forgotten,
        /// whether they moved an item or not.
        /// </summary>
        private void Reload()
        {
            DateTime read = DateTime.UtcNow;
            ReadStore();
            lock (AppDomain.CurrentDomain)
            {
                Dictionary<string, Tuple<DateTime, string>> throughMapi = AppDomain.CurrentDomain.GetData(MovedThroughMapiData) as Dictionary<string, Tuple<DateTime, string>>;
                foreach (string sEntryID in throughMapi?.Where(move => move.Value.Item1 < read).Select(move => move.Key).ToArray() ?? new string[0])
                {
                    throughMapi.Remove(sEntryID);
                }
            }
        }

        /// <summary>
        /// Reads the store file if it changed (a missing file is an empty store; one that does not parse,
        /// say half written, is read at the next look) and brings the folders and items in step with it.
        /// </summary>
        private void ReadStore()
        {
            string sText;
            try
            {
                sText = File.Exists(m_sFile) ? File.ReadAllText(m_sFile) : "{}";
            }
            catch (IOException)
            {
                return;
            }
            if (sText == m_sLoaded)
            {
                return;
            }

            JObject store;
            try
            {
                store = JObject.Parse(sText);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return;
            }
            m_sLoaded = sText;

            Dictionary<string, Folder> folders = new Dictionary<string, Folder>();
            Dictionary<OlDefaultFolders, Folder> defaults = new Dictionary<OlDefaultFolders, Folder>();
            Dictionary<Folder, Dictionary<string, JObject>> items = new Dictionary<Folder, Dictionary<string, JObject>>();
            string sRoot = "\\\\" + ((string)store["name"] ?? "Outlook");
            ReadFolders(store["folders"] as JArray, sRoot, folders, defaults, items);
            List<Folder> shared = ReadFolders(store["sharedFolders"] as JArray, "\\\\Shared", folders, defaults, items);

            // Where each item is now, to tell the folders it left where it went.
            Dictionary<string, Folder> whereNow = new Dictionary<string, Folder>();
            foreach (KeyValuePair<Folder, Dictionary<string, JObject>> pair in items)
            {
                foreach (string sEntryID in pair.Value.Keys)
                {
                    whereNow[sEntryID] = pair.Key;
                }
            }
            foreach (Folder folder in m_folders.Values)
            {
                foreach (StoreItem item in folder.Items)
                {
                    Folder now;
                    whereNow.TryGetValue(item.EntryID, out now);
                    if (now != folder)
                    {
                        if (!MovedThroughMapi(item.EntryID, now))
                        {
                            folder.OnBeforeItemMove(item, now);
                        }
                        folder.Items.Remove(item);
                    }
                }
            }

            m_folders = folders;
            m_defaults = defaults;
            m_shared = shared;
            m_addressBook = store["addressBook"] as JArray ?? new JArray();

            foreach (KeyValuePair<Folder, Dictionary<string, JObject>> pair in items)
            {
                foreach (KeyValuePair<string, JObject> item in pair.Value)
                {
                    StoreItem known = pair.Key.Items.FindID(item.Key);
                    if (known == null)
                    {
                        pair.Key.Items.Add(StoreItem.Create(pair.Key, item.Key, item.Value));
                    }
                    else if (!JToken.DeepEquals(known.Stored, item.Value))
                    {
                        pair.Key.Items.Change(known, item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The folders of a level of the store file, as known folders where their EntryIDs are known,
        /// with their subfolders; notes every folder, the default ones, and the items each one holds now.
        /// </summary>
        private List<Folder> ReadFolders(JArray jaFolders, string sParentPath, Dictionary<string, Folder> folders,
            Dictionary<OlDefaultFolders, Folder> defaults, Dictionary<Folder, Dictionary<string, JObject>> items)
        {
            List<Folder> list = new List<Folder>();
            foreach (JObject joFolder in jaFolders ?? new JArray())
            {
                string sPath = sParentPath + "\\" + (string)joFolder["name"];
                string sEntryID = (string)joFolder["id"] ?? sPath;
                Folder folder;
                if (!m_folders.TryGetValue(sEntryID, out folder))
                {
                    folder = new Folder(sEntryID);
                }
                folder.Name = (string)joFolder["name"];
                folder.FolderPath = sPath;
                folder.DefaultItemType = (OlItemType)Enum.Parse(typeof(OlItemType), (string)joFolder["itemType"] ?? "olMailItem");
                folder.PropertyAccessor = new PropertyAccessor(joFolder["properties"] as JObject);
                folder.Folders.Set(ReadFolders(joFolder["folders"] as JArray, sPath, folders, defaults, items));
                if (joFolder["default"] != null)
                {
                    defaults[(OlDefaultFolders)Enum.Parse(typeof(OlDefaultFolders), (string)joFolder["default"])] = folder;
                }

                Dictionary<string, JObject> folderItems = new Dictionary<string, JObject>();
                foreach (JObject joItem in joFolder["items"] as JArray ?? new JArray())
                {
                    folderItems[(string)joItem["EntryID"]] = joItem;
                }
                items[folder] = folderItems;
                folders[sEntryID] = folder;
                list.Add(folder);
            }
            return list;
        }
        #endregion
    }

    /// <summary>
    /// Resolves against the store file's address book, by an entry's name or address.
    /// </summary>
    public partial class Recipient
    {
        private readonly JArray m_addressBook;
        private readonly string m_sName;

        internal Recipient(JArray addressBook, string sName)
        {
            m_addressBook = addressBook;
            m_sName = sName;
        }

        public bool Resolved => AddressEntry != null;

        public AddressEntry AddressEntry { get; private set; }

        public bool Resolve()
        {
            foreach (JObject joEntry in m_addressBook)
            {
                if (string.Equals((string)joEntry["name"], m_sName, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals((string)joEntry["address"], m_sName, StringComparison.OrdinalIgnoreCase))
                {
                    AddressEntry = new AddressEntry(joEntry);
                    break;
                }
            }
            return Resolved;
        }
    }

    public partial class AddressEntry
    {
        private readonly JObject m_entry;

        internal AddressEntry(JObject entry)
        {
            m_entry = entry;
        }

        /// <summary>
        /// Null for an entry without an SMTP address: it is no Exchange user.
        /// </summary>
        public ExchangeUser GetExchangeUser()
        {
            return m_entry["smtp"] == null ? null : new ExchangeUser((string)m_entry["smtp"]) { Name = (string)m_entry["name"] };
        }
    }

    public partial class ExchangeUser
    {
        internal ExchangeUser(string sPrimarySmtpAddress)
        {
            PrimarySmtpAddress = sPrimarySmtpAddress;
        }

        public string PrimarySmtpAddress { get; }
    }
}

// Stand-in for Outlook's interop assembly (see Application.cs): creating items, finding them, saving them
// into the store file, the session's user and other people's default folders.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public partial class Application
    {
        public NameSpace Session => NameSpace.Current;

        /// <summary>
        /// A new, unsaved appointment or contact.
        /// </summary>
        public object CreateItem(OlItemType ItemType)
        {
            switch (ItemType)
            {
                case OlItemType.olAppointmentItem:
                    return AppointmentItem.New(NameSpace.Current);
                case OlItemType.olContactItem:
                    return new ContactItem(string.Empty, new JObject());
                default:
                    throw new COMException("Items of the type " + ItemType + " can't be created.");
            }
        }
    }

    /// <summary>
    /// The store file may also name the session's user ("currentUser"; by default the mailbox's "name"),
    /// and give a shared folder an "owner" (the address that opens it) and a "sharedDefault" (the
    /// OlDefaultFolders it is of its owner's).
    /// </summary>
    public partial class NameSpace
    {
        private readonly object m_reloadSync = new object();

        internal JArray AddressBook => m_addressBook;

        private JObject Loaded => JObject.Parse(m_sLoaded ?? "{}");

        /// <summary>
        /// Resolved against the address book: its AddressEntry is the user's entry, if the address book has one.
        /// </summary>
        public Recipient CurrentUser
        {
            get
            {
                JObject store = Loaded;
                Recipient user = new Recipient(m_addressBook, (string)store["currentUser"] ?? (string)store["name"] ?? "Outlook");
                user.Resolve();
                return user;
            }
        }

        public MAPIFolder GetSharedDefaultFolder(Recipient Recipient, OlDefaultFolders FolderType)
        {
            foreach (JObject joFolder in Loaded["sharedFolders"] as JArray ?? new JArray())
            {
                if (string.Equals((string)joFolder["owner"], Recipient.Name, StringComparison.OrdinalIgnoreCase) &&
                    (string)joFolder["sharedDefault"] == FolderType.ToString())
                {
                    return m_folders[(string)joFolder["id"] ?? "\\\\Shared\\" + (string)joFolder["name"]];
                }
            }
            throw new COMException("The " + FolderType + " folder of " + Recipient.Name + " can't be opened.");
        }

        public object GetItemFromID(string EntryIDItem, object EntryIDStore = null)
        {
            // Another writer of the store file (Redemption) may have just added the item.
            lock (m_reloadSync)
            {
                Reload();
            }
            foreach (Folder folder in m_folders.Values)
            {
                StoreItem item = folder.Items.FindID(EntryIDItem);
                if (item != null)
                {
                    return item;
                }
            }
            throw new COMException("The item " + EntryIDItem + " can't be found.");
        }

        /// <summary>
        /// Writes the store file whole (a new file put in its place), so that no reader finds it half written.
        /// </summary>
        internal static void Write(string sFile, JObject store)
        {
            string sNew = sFile + "." + Guid.NewGuid().ToString("N");
            File.WriteAllText(sNew, store.ToString());
            File.Replace(sNew, sFile, null);
        }

        /// <summary>
        /// Writes the item into its folder of the store file (a new one, with a new EntryID, into the default
        /// folder of its kind), and into the folder's items: a new item raises ItemAdd, a changed one ItemChange.
        /// </summary>
        internal void Save(StoreItem item)
        {
            lock (m_reloadSync)
            {
                Folder folder = item.Parent ?? (Folder)GetDefaultFolder(item.DefaultFolder);
                if (string.IsNullOrEmpty(item.EntryID))
                {
                    item.EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
                    item.Properties["EntryID"] = item.EntryID;
                }

                JObject store = JObject.Parse(File.Exists(m_sFile) ? File.ReadAllText(m_sFile) : "{}");
                JObject joFolder = FindFolder(store["folders"] as JArray, "\\\\" + ((string)store["name"] ?? "Outlook"), folder.EntryID)
                    ?? FindFolder(store["sharedFolders"] as JArray, "\\\\Shared", folder.EntryID);
                if (joFolder == null)
                {
                    throw new COMException("The folder " + folder.FolderPath + " is no longer in the store.");
                }
                if (!(joFolder["items"] is JArray))
                {
                    joFolder["items"] = new JArray();
                }
                JArray jaItems = (JArray)joFolder["items"];
                JObject joSaved = (JObject)item.Properties.DeepClone();
                JToken joOld = jaItems.FirstOrDefault(joItem => (string)joItem["EntryID"] == item.EntryID);
                if (joOld != null)
                {
                    joOld.Replace(joSaved);
                }
                else
                {
                    jaItems.Add(joSaved);
                }
                Write(m_sFile, store);

                StoreItem known = folder.Items.FindID(item.EntryID);
                if (known == null)
                {
                    item.Parent = folder;
                    item.MarkSaved();
                    folder.Items.Add(item);
                }
                else
                {
                    folder.Items.Change(known, item.Properties);
                }
                Reload();
            }
        }

        /// <summary>
        /// The store file's folder with the given EntryID, on a level of the file or under it.
        /// </summary>
        private static JObject FindFolder(JArray jaFolders, string sParentPath, string sEntryID)
        {
            foreach (JObject joFolder in jaFolders ?? new JArray())
            {
                string sPath = sParentPath + "\\" + (string)joFolder["name"];
                if (((string)joFolder["id"] ?? sPath) == sEntryID)
                {
                    return joFolder;
                }
                JObject found = FindFolder(joFolder["folders"] as JArray, sPath, sEntryID);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public partial class Items
    {
        public bool IncludeRecurrences { get; set; }

        public int Count
        {
            get
            {
                lock (m_items)
                {
                    return m_items.Count;
                }
            }
        }

        /// <summary>
        /// The items that meet a condition of the form "[Property] op 'value'" (op: =, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=);
        /// a date is written as the user's culture writes it.
        /// </summary>
        public Items Restrict(string Filter)
        {
            Match match = Regex.Match(Filter, @"^\s*\[(\w+)\]\s*(<=|>=|<>|=|<|>)\s*'([^']*)'\s*$");
            if (!match.Success)
            {
                throw new COMException("Cannot parse condition. Error at \"" + Filter + "\".");
            }
            Items found = new Items();
            foreach (StoreItem item in this)
            {
                PropertyInfo property = item.GetType().GetProperty(match.Groups[1].Value);
                if (property == null)
                {
                    throw new COMException("The property \"" + match.Groups[1].Value + "\" is unknown.");
                }
                object value = property.GetValue(item);
                int nCompared = value is DateTime
                    ? ((DateTime)value).CompareTo(DateTime.Parse(match.Groups[3].Value, CultureInfo.CurrentCulture))
                    : string.Compare(Convert.ToString(value, CultureInfo.CurrentCulture), match.Groups[3].Value, StringComparison.OrdinalIgnoreCase);
                bool bMeets;
                switch (match.Groups[2].Value)
                {
                    case "=": bMeets = nCompared == 0; break;
                    case "<>": bMeets = nCompared != 0; break;
                    case "<": bMeets = nCompared < 0; break;
                    case "<=": bMeets = nCompared <= 0; break;
                    case ">": bMeets = nCompared > 0; break;
                    default: bMeets = nCompared >= 0; break;
                }
                if (bMeets)
                {
                    found.Add(item);
                }
            }
            return found;
        }
    }

    public partial class NavigationFolder
    {
        /// <summary>
        /// The folder's name, as the navigation pane shows it.
        /// </summary>
        public string DisplayName => Folder.Name;
    }

    public interface _ContactsModule
    {
        NavigationGroups NavigationGroups { get; }
    }

    public interface _NavigationGroup
    {
        OlGroupType GroupType { get; }

        NavigationFolders NavigationFolders { get; }
    }

    public enum OlMeetingStatus
    {
        olNonMeeting = 0,
        olMeeting = 1
    }

    public enum OlMeetingRecipientType
    {
        olRequired = 1,
        olOptional = 2,
        olResource = 3
    }

    public enum OlRecurrenceType
    {
        olRecursDaily = 0,
        olRecursWeekly = 1,
        olRecursMonthly = 2,
        olRecursYearly = 5
    }

    public enum OlDaysOfWeek
    {
        olSunday = 1,
        olMonday = 2,
        olTuesday = 4,
        olWednesday = 8,
        olThursday = 16,
        olFriday = 32,
        olSaturday = 64
    }

    public enum OlUserPropertyType
    {
        olText = 1,
        olYesNo = 6,
        olInteger = 20
    }
}

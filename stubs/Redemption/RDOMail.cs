// Stand-in for Redemption (see RDO.cs): a folder's own items (the store file's "items" of a folder, as the
// Outlook stand-in keeps them): found by EntryID, made, changed and saved, moved, deleted; the default folders
// (a folder's "default", an OlDefaultFolders name). Each change is written to the store file at once, where
// the Outlook stand-in sees it at its next look.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace RDOLib
{
    public enum RDODefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderInbox = 6,
        olFolderDrafts = 16
    }

    public enum rdoUserPropertyType
    {
        rdoText = 1
    }

    public partial class RDOSession
    {
        public RDOFolder GetDefaultFolder(RDODefaultFolders FolderType)
        {
            RDOFolder folder = RDOFolder.Find(StoreFile, (joFolder, sPath) => (string)joFolder["default"] == FolderType.ToString());
            if (folder == null)
            {
                throw new COMException("The default folder " + FolderType + " is not available.");
            }
            return folder;
        }

        /// <summary>
        /// The folder with that EntryID: its "id", or else its path as Outlook's stand-in gives it.
        /// </summary>
        public RDOFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null, object Flags = null)
        {
            RDOFolder folder = RDOFolder.Find(StoreFile, (joFolder, sPath) => ((string)joFolder["id"] ?? sPath) == EntryIDFolder);
            if (folder == null)
            {
                throw new COMException("The folder " + EntryIDFolder + " can't be found.");
            }
            return folder;
        }

        public RDOMail GetMessageFromID(string EntryIDMessage, object EntryIDStore = null, object Flags = null)
        {
            RDOFolder folder = RDOFolder.Find(StoreFile, (joFolder, sPath) =>
                (joFolder["items"] as JArray ?? new JArray()).Any(joItem => (string)joItem["EntryID"] == EntryIDMessage));
            if (folder == null)
            {
                throw new COMException("The message " + EntryIDMessage + " can't be found.");
            }
            return new RDOMail(folder, (JObject)folder.ItemsArray.First(joItem => (string)joItem["EntryID"] == EntryIDMessage).DeepClone()) { m_bRegular = true };
        }
    }

    public partial class RDOFolder
    {
        public RDOItems Items => new RDOItems(this, ItemsArray, true);

        internal JArray ItemsArray => m_folder["items"] as JArray ?? new JArray();

        /// <summary>
        /// The first folder of the store file that meets the condition (given the folder and its path).
        /// </summary>
        internal static RDOFolder Find(string sFile, Func<JObject, string, bool> meets)
        {
            JObject store = RDOStore.Read(sFile);
            return Find(sFile, store["folders"] as JArray, new string[0], "\\\\" + ((string)store["name"] ?? "Outlook"), meets);
        }

        private static RDOFolder Find(string sFile, JArray jaFolders, string[] path, string sPath, Func<JObject, string, bool> meets)
        {
            foreach (JObject joFolder in jaFolders ?? new JArray())
            {
                string[] folderPath = path.Concat(new[] { (string)joFolder["name"] }).ToArray();
                string sFolderPath = sPath + "\\" + (string)joFolder["name"];
                RDOFolder found = meets(joFolder, sFolderPath) ? new RDOFolder(sFile, folderPath, joFolder)
                    : Find(sFile, joFolder["folders"] as JArray, folderPath, sFolderPath, meets);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Changes this folder's items in the store file as it is now.
        /// </summary>
        internal void EditItems(Action<JArray> edit)
        {
            lock (string.Intern(Path.GetFullPath(m_sFile)))
            {
                JObject store = RDOStore.Read(m_sFile);
                JToken folder = store;
                foreach (string sName in m_path)
                {
                    folder = (folder?["folders"] as JArray)?.OfType<JObject>().FirstOrDefault(f => (string)f["name"] == sName);
                }
                if (folder == null)
                {
                    throw new COMException("The folder " + string.Join("\\", m_path) + " is no longer in the store.");
                }
                if (!(folder["items"] is JArray))
                {
                    folder["items"] = new JArray();
                }
                edit((JArray)folder["items"]);
                RDOStore.Write(m_sFile, store);
            }
        }
    }

    public partial class RDOItems : IEnumerable
    {
        private readonly bool m_bRegular;

        internal RDOItems(RDOFolder folder, JArray items, bool bRegular)
            : this(folder, items)
        {
            m_bRegular = bRegular;
        }

        /// <summary>
        /// A new message of the class, in this folder once it is saved.
        /// </summary>
        public RDOMail Add(object Type = null)
        {
            return new RDOMail(m_folder, new JObject { { "MessageClass", (string)Type ?? "IPM.Note" } }) { m_bRegular = true };
        }

        /// <summary>
        /// The items whose property equals the value: "[Property] = 'value'".
        /// </summary>
        public RDOItems Restrict(string Filter)
        {
            Match match = Regex.Match(Filter, @"^\s*\[(\w+)\]\s*=\s*'([^']*)'\s*$");
            if (!match.Success)
            {
                throw new COMException("Cannot parse condition. Error at \"" + Filter + "\".");
            }
            return new RDOItems(m_folder, new JArray(m_items.Where(joItem =>
                string.Equals((string)joItem[match.Groups[1].Value], match.Groups[2].Value, StringComparison.OrdinalIgnoreCase))), m_bRegular);
        }

        public void Sort(string Columns, object Descending = null)
        {
            List<JToken> sorted = m_items.OrderBy(joItem => (string)joItem[Columns], StringComparer.Ordinal).ToList();
            if (Descending is bool && (bool)Descending)
            {
                sorted.Reverse();
            }
            m_items.ReplaceAll(sorted);
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.OfType<JObject>().Select(joItem => new RDOMail(m_folder, (JObject)joItem.DeepClone()) { m_bRegular = m_bRegular }).ToList().GetEnumerator();
        }
    }

    public partial class RDOMail
    {
        internal bool m_bRegular;

        private T Get<T>(string sName, T empty)
        {
            JToken value = m_item[sName];
            return value == null || value.Type == JTokenType.Null ? empty : value.ToObject<T>();
        }

        public string Subject { get => Get(nameof(Subject), string.Empty); set => m_item[nameof(Subject)] = value; }
        public string ConversationTopic { get => Get(nameof(ConversationTopic), string.Empty); set => m_item[nameof(ConversationTopic)] = value; }
        public string To { get => Get(nameof(To), string.Empty); set => m_item[nameof(To)] = value; }
        public bool UnRead { get => Get(nameof(UnRead), false); set => m_item[nameof(UnRead)] = value; }
        public bool Sent { get => Get(nameof(Sent), false); set => m_item[nameof(Sent)] = value; }
        public DateTime SentOn { get => Get(nameof(SentOn), DateTime.MinValue); set => m_item[nameof(SentOn)] = value; }
        public DateTime ReceivedTime { get => Get(nameof(ReceivedTime), DateTime.MinValue); set => m_item[nameof(ReceivedTime)] = value; }
        public string SenderName { get => Get(nameof(SenderName), string.Empty); set => m_item[nameof(SenderName)] = value; }
        public string SentOnBehalfOfName { get => Get(nameof(SentOnBehalfOfName), string.Empty); set => m_item[nameof(SentOnBehalfOfName)] = value; }
        public int Importance { get => Get(nameof(Importance), 1); set => m_item[nameof(Importance)] = value; }

        public RDOUserProperties UserProperties => new RDOUserProperties(Child(nameof(UserProperties)));

        /// <summary>
        /// The files attached, by path.
        /// </summary>
        public RDOAttachments Attachments => new RDOAttachments(m_item);

        private JObject Child(string sName)
        {
            if (!(m_item[sName] is JObject))
            {
                m_item[sName] = new JObject();
            }
            return (JObject)m_item[sName];
        }

        /// <summary>
        /// Writes the message into its folder of the store file (a new one with a new EntryID).
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(EntryID))
            {
                m_item["EntryID"] = Guid.NewGuid().ToString("N").ToUpperInvariant();
            }
            m_folder.EditItems(items =>
            {
                JToken old = items.FirstOrDefault(joItem => (string)joItem["EntryID"] == EntryID);
                if (old != null)
                {
                    old.Replace(m_item.DeepClone());
                }
                else
                {
                    items.Add(m_item.DeepClone());
                }
            });
        }

        /// <summary>
        /// Moves the message, as saved, to the folder; returns it there.
        /// </summary>
        public RDOMail Move(RDOFolder DestFolder)
        {
            // Outlook raises BeforeItemMove for the moves its user makes, not for those made through MAPI: the
            // Outlook stand-in of this application domain, which sees the move in the store file, is told so, with
            // the time the move is written by and the folder it goes to.
            string sTo = string.Join("\\", DestFolder.m_path);
            MoveThroughMapi(DateTime.MaxValue, sTo);
            JToken moved = null;
            m_folder.EditItems(items =>
            {
                moved = items.FirstOrDefault(joItem => (string)joItem["EntryID"] == EntryID);
                moved?.Remove();
            });
            if (moved == null)
            {
                MoveThroughMapi(DateTime.UtcNow, sTo);
                throw new COMException("The message " + EntryID + " is no longer in the store.");
            }
            DestFolder.EditItems(items => items.Add(moved));
            MoveThroughMapi(DateTime.UtcNow, sTo);
            return new RDOMail(DestFolder, (JObject)moved) { m_bRegular = true };
        }

        /// <summary>
        /// The application domain's data that holds the EntryIDs of the messages moved here, for the Outlook stand-in.
        /// </summary>
        private const string MovedThroughMapi = "Outlook stand-in: items moved through MAPI";

        private void MoveThroughMapi(DateTime written, string sTo)
        {
            lock (AppDomain.CurrentDomain)
            {
                Dictionary<string, Tuple<DateTime, string>> throughMapi = AppDomain.CurrentDomain.GetData(MovedThroughMapi) as Dictionary<string, Tuple<DateTime, string>>
                    ?? new Dictionary<string, Tuple<DateTime, string>>();
                throughMapi[EntryID] = Tuple.Create(written, sTo);
                AppDomain.CurrentDomain.SetData(MovedThroughMapi, throughMapi);
            }
        }

        private void DeleteRegular()
        {
            m_folder.EditItems(items => items.FirstOrDefault(joItem => (string)joItem["EntryID"] == EntryID)?.Remove());
        }

        /// <summary>
        /// There is no window here: writes "Outlook displays MailItem: &lt;the message as JSON&gt;" on standard error.
        /// </summary>
        public void Display(object Modal = null, object ParentWnd = null)
        {
            Console.Error.WriteLine("Outlook displays MailItem: " + m_item.ToString(Newtonsoft.Json.Formatting.None));
        }
    }

    public class RDOUserProperties
    {
        private readonly JObject m_properties;

        internal RDOUserProperties(JObject properties)
        {
            m_properties = properties;
        }

        /// <summary>
        /// Null for a property the message does not have.
        /// </summary>
        public RDOUserProperty this[object Index] => m_properties[(string)Index] == null ? null : new RDOUserProperty(m_properties, (string)Index);

        public RDOUserProperty Add(string Name, rdoUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            m_properties[Name] = string.Empty;
            return new RDOUserProperty(m_properties, Name);
        }
    }

    public class RDOUserProperty
    {
        private readonly JObject m_properties;
        private readonly string m_sName;

        internal RDOUserProperty(JObject properties, string sName)
        {
            m_properties = properties;
            m_sName = sName;
        }

        public object Value
        {
            get => (m_properties[m_sName] as JValue)?.Value;
            set => m_properties[m_sName] = JToken.FromObject(value);
        }

        public void Delete()
        {
            m_properties.Remove(m_sName);
        }
    }

    public class RDOAttachments
    {
        private readonly JObject m_item;

        internal RDOAttachments(JObject item)
        {
            m_item = item;
        }

        public void Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            if (!(m_item["Attachments"] is JArray))
            {
                m_item["Attachments"] = new JArray();
            }
            ((JArray)m_item["Attachments"]).Add((string)Source);
        }
    }
}

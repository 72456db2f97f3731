// Stand-in for Redemption (its RDO objects, namespace RDOLib, and the loader that makes them without
// registration, namespace Redemption), which is not served: only the types and members the add-ins call.
// A session works on the store file of the Outlook stand-in whose MAPIOBJECT it is given (the file's
// path): the root folder's folders are the file's "folders", and a folder's hidden items (forms,
// views, settings) are its "hiddenItems", each with an "EntryID", a "MessageClass" and "fields" (MAPI
// property values by their tag, written "0x6800001E"). Deleting an item takes it out of the file.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace Redemption
{
    public static class RedemptionLoader
    {
        public static RDOLib.RDOSession new_RDOSession()
        {
            return new RDOLib.RDOSession();
        }
    }
}

namespace RDOLib
{
    public partial class RDOSession
    {
        /// <summary>
        /// The Outlook session to share: the path of its store file.
        /// </summary>
        public object MAPIOBJECT { get; set; }

        public RDOStores Stores => new RDOStores(this);

        internal string StoreFile
        {
            get
            {
                if (!(MAPIOBJECT is string))
                {
                    throw new COMException("The session is not logged on.");
                }
                return (string)MAPIOBJECT;
            }
        }
    }

    public class RDOStores
    {
        private readonly RDOSession m_session;

        internal RDOStores(RDOSession session)
        {
            m_session = session;
        }

        /// <summary>
        /// The store file is the session's one store.
        /// </summary>
        public RDOStore DefaultStore => new RDOStore(m_session.StoreFile);
    }

    public class RDOStore
    {
        private readonly string m_sFile;

        internal RDOStore(string sFile)
        {
            m_sFile = sFile;
        }

        public RDOFolder RootFolder => new RDOFolder(m_sFile, new string[0], new JObject { { "folders", Read(m_sFile)["folders"] } });

        internal static JObject Read(string sFile)
        {
            return JObject.Parse(File.Exists(sFile) ? File.ReadAllText(sFile) : "{}");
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
    }

    /// <summary>
    /// A folder of the store file, known by the names of the folders down to it.
    /// </summary>
    public partial class RDOFolder
    {
        private readonly string m_sFile;
        internal readonly string[] m_path;
        private readonly JObject m_folder;

        internal RDOFolder(string sFile, string[] path, JObject folder)
        {
            m_sFile = sFile;
            m_path = path;
            m_folder = folder;
        }

        public RDOFolders Folders => new RDOFolders(this);

        public RDOItems HiddenItems => new RDOItems(this, m_folder["hiddenItems"] as JArray ?? new JArray());

        internal RDOFolder Subfolder(string sName)
        {
            JObject folder = (m_folder["folders"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(f => (string)f["name"] == sName);
            return folder == null ? null : new RDOFolder(m_sFile, m_path.Concat(new[] { sName }).ToArray(), folder);
        }

        /// <summary>
        /// Takes the hidden item out of this folder in the store file as it is now.
        /// </summary>
        internal void DeleteHiddenItem(string sEntryID)
        {
            JObject store = RDOStore.Read(m_sFile);
            JToken folder = store;
            foreach (string sName in m_path)
            {
                folder = (folder?["folders"] as JArray)?.OfType<JObject>().FirstOrDefault(f => (string)f["name"] == sName);
            }
            JToken item = (folder?["hiddenItems"] as JArray)?.FirstOrDefault(i => (string)i["EntryID"] == sEntryID);
            if (item == null)
            {
                throw new COMException("The item " + sEntryID + " is no longer in the store.");
            }
            item.Remove();
            RDOStore.Write(m_sFile, store);
        }
    }

    public class RDOFolders
    {
        private readonly RDOFolder m_parent;

        internal RDOFolders(RDOFolder parent)
        {
            m_parent = parent;
        }

        /// <summary>
        /// The subfolder of that name; null if there is none.
        /// </summary>
        public RDOFolder this[string Name] => m_parent.Subfolder(Name);
    }

    public partial class RDOItems
    {
        private readonly RDOFolder m_folder;
        private readonly JArray m_items;

        internal RDOItems(RDOFolder folder, JArray items)
        {
            m_folder = folder;
            m_items = items;
        }

        public int Count => m_items.Count;

        /// <summary>
        /// Counted from 1.
        /// </summary>
        public RDOMail this[int Index] => new RDOMail(m_folder, (JObject)m_items[Index - 1]);
    }

    public partial class RDOMail
    {
        private readonly RDOFolder m_folder;
        private readonly JObject m_item;

        internal RDOMail(RDOFolder folder, JObject item)
        {
            m_folder = folder;
            m_item = item;
        }

        public string EntryID => (string)m_item["EntryID"];

        public string MessageClass => (string)m_item["MessageClass"] ?? "IPM.Note";

        public RDOFields Fields => new RDOFields(m_item["fields"] as JObject ?? new JObject());

        public void Delete()
        {
            if (m_bRegular)
            {
                DeleteRegular();
                return;
            }
            m_folder.DeleteHiddenItem(EntryID);
        }
    }

    public class RDOFields
    {
        private readonly JObject m_fields;

        internal RDOFields(JObject fields)
        {
            m_fields = fields;
        }

        /// <summary>
        /// The value of the property with that tag; null if the item does not have it.
        /// </summary>
        public object this[int PropTag] => (m_fields["0x" + PropTag.ToString("X8", System.Globalization.CultureInfo.InvariantCulture)] as JValue)?.Value;
    }
}

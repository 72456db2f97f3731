// Stand-in for Outlook's interop assembly (see Application.cs): folders, their items and their events.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();
    public delegate void MAPIFolderEvents_12_BeforeItemMoveEventHandler(object Item, MAPIFolder MoveTo, ref bool Cancel);

    public interface ItemsEvents_Event
    {
        event ItemsEvents_ItemAddEventHandler ItemAdd;
        event ItemsEvents_ItemChangeEventHandler ItemChange;
        event ItemsEvents_ItemRemoveEventHandler ItemRemove;
    }

    public interface MAPIFolderEvents_12_Event
    {
        event MAPIFolderEvents_12_BeforeItemMoveEventHandler BeforeItemMove;
    }

    /// <summary>
    /// A folder of the store file: "name", optional "id" (its EntryID; by default its path),
    /// "itemType" (an OlItemType name; by default olMailItem), "properties" (MAPI property values by
    /// schema name), "items" and "folders".
    /// </summary>
    public partial class MAPIFolder
    {
        internal MAPIFolder(string sEntryID)
        {
            EntryID = sEntryID;
            Items.Owner = this;
        }

        public string Name { get; internal set; }

        public string EntryID { get; }

        public string FolderPath { get; internal set; }

        public OlItemType DefaultItemType { get; internal set; }

        public Folders Folders { get; } = new Folders();

        public Items Items { get; } = new Items();

        public PropertyAccessor PropertyAccessor { get; internal set; }
    }

    public class Folder : MAPIFolder, MAPIFolderEvents_12_Event
    {
        internal Folder(string sEntryID)
            : base(sEntryID)
        {
        }

        public event MAPIFolderEvents_12_BeforeItemMoveEventHandler BeforeItemMove;

        /// <summary>
        /// Tells the folder's listeners that the item leaves it, for moveTo (null: deleted for good).
        /// </summary>
        internal void OnBeforeItemMove(object item, MAPIFolder moveTo)
        {
            ComEvents.Raise(BeforeItemMove, item, moveTo, false);
        }
    }

    public class Folders : IEnumerable
    {
        private List<Folder> m_folders = new List<Folder>();

        internal void Set(List<Folder> folders)
        {
            m_folders = folders;
        }

        public IEnumerator GetEnumerator()
        {
            return m_folders.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// A folder's items. An enumerator walks the items there were when it was made.
    /// </summary>
    public partial class Items : IEnumerable, ItemsEvents_Event
    {
        private readonly List<StoreItem> m_items = new List<StoreItem>();

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

        public IEnumerator GetEnumerator()
        {
            lock (m_items)
            {
                return m_items.ToArray().GetEnumerator();
            }
        }

        internal StoreItem FindID(string sEntryID)
        {
            lock (m_items)
            {
                return m_items.Find(item => item.EntryID == sEntryID);
            }
        }

        internal void Add(StoreItem item)
        {
            lock (m_items)
            {
                m_items.Add(item);
            }
            ComEvents.Raise(ItemAdd, item);
        }

        internal void Change(StoreItem item, JObject properties)
        {
            item.Properties = properties;
            ComEvents.Raise(ItemChange, item);
        }

        internal void Remove(StoreItem item)
        {
            lock (m_items)
            {
                m_items.Remove(item);
            }
            ComEvents.Raise(ItemRemove);
        }
    }

    public partial class PropertyAccessor
    {
        private readonly JObject m_properties;

        internal PropertyAccessor(JObject properties)
        {
            m_properties = properties ?? new JObject();
        }

        /// <summary>
        /// The value the store file gives the property; a property it does not give is not found.
        /// </summary>
        public dynamic GetProperty(string SchemaName)
        {
            JValue value = m_properties[SchemaName] as JValue;
            if (value == null)
            {
                throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            }
            return value.Value;
        }
    }
}

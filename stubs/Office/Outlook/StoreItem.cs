// Stand-in for Outlook's interop assembly (see Application.cs): what every item of the store file has,
// saving an item into the store file, and showing it.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// An item of a folder of the store file (a contact, or an appointment in a folder whose "itemType" is
    /// olAppointmentItem): its "EntryID" and its properties by name. A new item (Application.CreateItem)
    /// has no EntryID until it is saved; Save writes the item into its folder of the store file, a new one
    /// into the default folder of its kind. Display shows the item: there is no window here, so it writes
    /// "Outlook displays &lt;kind&gt;: &lt;the item as JSON&gt;" on standard error. Saved tells whether the item
    /// is as it was last read from the store file or saved; changes that aren't saved stay until the item
    /// is saved or its inspector discards them, whatever the file says meanwhile.
    /// </summary>
    public abstract class StoreItem
    {
        internal StoreItem(string sEntryID, JObject properties)
        {
            EntryID = sEntryID;
            Properties = properties;
        }

        public string EntryID { get; internal set; }

        private JObject m_properties;

        internal JObject Properties
        {
            get => m_properties;
            set
            {
                m_properties = value;
                MarkSaved();
            }
        }

        internal void MarkSaved()
        {
            Stored = (JObject)m_properties.DeepClone();
        }

        /// <summary>
        /// The properties as last read from the store file or saved into it.
        /// </summary>
        internal JObject Stored { get; private set; }

        /// <summary>
        /// Reading an item changes nothing: an empty list or object that reading it added (an appointment's
        /// Recipients or UserProperties) is not told from one that isn't there.
        /// </summary>
        public bool Saved => JToken.DeepEquals(WithoutEmpty(m_properties), WithoutEmpty(Stored));

        private static JObject WithoutEmpty(JObject properties)
        {
            return new JObject(properties.Properties().Where(p => p.Value.HasValues || !(p.Value is JContainer)));
        }

        /// <summary>
        /// The changes that weren't saved are lost.
        /// </summary>
        internal void Discard()
        {
            Properties = Stored;
        }

        /// <summary>
        /// The folder the item is saved in; null for a new item.
        /// </summary>
        internal Folder Parent { get; set; }

        /// <summary>
        /// The default folder that a new item of this kind is saved in.
        /// </summary>
        internal abstract OlDefaultFolders DefaultFolder { get; }

        internal static StoreItem Create(Folder folder, string sEntryID, JObject properties)
        {
            StoreItem item;
            if (folder.DefaultItemType == OlItemType.olAppointmentItem)
            {
                item = new AppointmentItem(sEntryID, properties);
            }
            else if (((string)properties["MessageClass"] ?? string.Empty).StartsWith("IPM.Note"))
            {
                item = new MailItem(sEntryID, properties);
            }
            else
            {
                item = new ContactItem(sEntryID, properties);
            }
            item.Parent = folder;
            return item;
        }

        public void Save()
        {
            NameSpace.Current.Save(this);
        }

        public void Display(object Modal)
        {
            Console.Error.WriteLine("Outlook displays " + GetType().Name + ": " + Properties.ToString(Formatting.None));
        }
    }
}

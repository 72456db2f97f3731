// Stand-in for Outlook's interop assembly (see Application.cs): what the conference add-in (017) calls of
// appointments, their organizers and recipients, the address book's entries and distribution lists, and
// the inspectors' body editor. An appointment's "Body" is its plain text; "BusyStatus" and "IsRecurring"
// are kept as named; an address book entry may have "members" (the names of other entries: it is then a
// distribution list). An entry with an "smtp" address is an Exchange user, one without an SMTP one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0,
        olExchangeDistributionListAddressEntry = 1,
        olExchangeRemoteUserAddressEntry = 5,
        olOutlookContactAddressEntry = 10,
        olOutlookDistributionListAddressEntry = 11,
        olSmtpAddressEntry = 30
    }

    public enum OlEditorType
    {
        olEditorText = 1,
        olEditorWord = 4
    }

    public enum OlRecurrenceState
    {
        olApptNotRecurring = 0,
        olApptMaster = 1
    }

    public enum OlBusyStatus
    {
        olFree = 0,
        olTentative = 1,
        olBusy = 2,
        olOutOfOffice = 3
    }

    public partial class AppointmentItem : ItemEvents_10_Event
    {
        public event ItemEvents_10_WriteEventHandler Write;
        public event ItemEvents_10_ForwardEventHandler Forward;
        public event ItemEvents_10_ReplyEventHandler Reply;
        public event ItemEvents_10_ReplyAllEventHandler ReplyAll;

        public string Body { get => (string)Properties[nameof(Body)] ?? string.Empty; set => Properties[nameof(Body)] = value; }

        public bool IsRecurring => (bool?)Properties[nameof(IsRecurring)] ?? false;

        public OlRecurrenceState RecurrenceState => IsRecurring ? OlRecurrenceState.olApptMaster : OlRecurrenceState.olApptNotRecurring;

        /// <summary>
        /// Minutes from Start to End.
        /// </summary>
        public int Duration => (int)(End - Start).TotalMinutes;

        public OlBusyStatus BusyStatus
        {
            get => Properties[nameof(BusyStatus)] == null ? OlBusyStatus.olBusy : (OlBusyStatus)Enum.Parse(typeof(OlBusyStatus), (string)Properties[nameof(BusyStatus)]);
            set => Properties[nameof(BusyStatus)] = value.ToString();
        }

        /// <summary>
        /// The organizer's address book entry; null if the address book has none of that name.
        /// </summary>
        public AddressEntry GetOrganizer()
        {
            Recipient organizer = new Recipient(NameSpace.Current.AddressBook, Organizer);
            organizer.Resolve();
            return organizer.AddressEntry;
        }

        // Whether Write is being raised: a handler's own save raises it no more.
        private bool m_bWriting;

        /// <summary>
        /// Raises Write, then (unless a handler cancels) saves the item.
        /// </summary>
        public new void Save()
        {
            object[] args = { false };
            if (!m_bWriting)
            {
                m_bWriting = true;
                try
                {
                    ComEvents.Raise(Write, args);
                }
                finally
                {
                    m_bWriting = false;
                }
            }
            if (!(bool)args[0])
            {
                base.Save();
            }
        }
    }

    /// <summary>
    /// An item's recipients are resolved against the address book, as Outlook resolves them when they're added.
    /// </summary>
    public partial class Recipients : IEnumerable
    {
        public IEnumerator GetEnumerator()
        {
            List<Recipient> recipients = new List<Recipient>();
            foreach (JObject joRecipient in m_recipients)
            {
                Recipient recipient = new Recipient(NameSpace.Current.AddressBook, joRecipient);
                recipient.Resolve();
                recipients.Add(recipient);
            }
            return recipients.GetEnumerator();
        }
    }

    public partial class Recipient
    {
        /// <summary>
        /// The address of the entry the recipient resolved to; null before it resolves.
        /// </summary>
        public string Address => AddressEntry?.Address;
    }

    public partial class RecurrencePattern
    {
        public OlRecurrenceType RecurrenceType => m_pattern[nameof(RecurrenceType)] == null ? OlRecurrenceType.olRecursWeekly : (OlRecurrenceType)Enum.Parse(typeof(OlRecurrenceType), (string)m_pattern[nameof(RecurrenceType)]);

        public bool NoEndDate => m_pattern[nameof(PatternEndDate)] == null;

        public DateTime PatternEndDate => (DateTime?)m_pattern[nameof(PatternEndDate)] ?? new DateTime(4501, 1, 1);
    }

    public partial class AddressEntry
    {
        public string Name => (string)m_entry["name"];

        public string Address => (string)m_entry["address"];

        public string Type => m_entry["smtp"] != null ? "EX" : "SMTP";

        public OlAddressEntryUserType AddressEntryUserType => m_entry["members"] != null ? OlAddressEntryUserType.olExchangeDistributionListAddressEntry
            : m_entry["smtp"] != null ? OlAddressEntryUserType.olExchangeUserAddressEntry : OlAddressEntryUserType.olSmtpAddressEntry;

        public PropertyAccessor PropertyAccessor => new PropertyAccessor(m_entry["properties"] as JObject);

        public ExchangeDistributionList GetExchangeDistributionList()
        {
            return m_entry["members"] == null ? null : new ExchangeDistributionList((JArray)m_entry["members"]);
        }

        /// <summary>
        /// The address book here holds no contacts' entries.
        /// </summary>
        public ContactItem GetContact()
        {
            throw new COMException(Name + " is not a contact's entry.");
        }
    }

    public partial class ExchangeUser
    {
        public string Name { get; internal set; }
    }

    public class ExchangeDistributionList
    {
        private readonly JArray m_members;

        internal ExchangeDistributionList(JArray members)
        {
            m_members = members;
        }

        /// <summary>
        /// The entries of the list's members that the address book has.
        /// </summary>
        public AddressEntries GetExchangeDistributionListMembers()
        {
            List<AddressEntry> entries = new List<AddressEntry>();
            foreach (JToken member in m_members)
            {
                Recipient recipient = new Recipient(NameSpace.Current.AddressBook, (string)member);
                if (recipient.Resolve())
                {
                    entries.Add(recipient.AddressEntry);
                }
            }
            return new AddressEntries(entries);
        }
    }

    public class AddressEntries : IEnumerable
    {
        private readonly List<AddressEntry> m_entries;

        internal AddressEntries(List<AddressEntry> entries)
        {
            m_entries = entries;
        }

        public IEnumerator GetEnumerator()
        {
            return m_entries.GetEnumerator();
        }
    }

    /// <summary>
    /// A contacts folder's distribution list: its "members" (names the address book resolves).
    /// </summary>
    public class DistListItem
    {
        private readonly JArray m_members;

        internal DistListItem(JArray members)
        {
            m_members = members;
        }

        public int MemberCount => m_members.Count;

        public Recipient GetMember(int Index)
        {
            Recipient recipient = new Recipient(NameSpace.Current.AddressBook, (string)m_members[Index - 1]);
            recipient.Resolve();
            return recipient;
        }
    }

    public partial class ContactItem
    {
        public Application Application => new Application();

        public PropertyAccessor PropertyAccessor => new PropertyAccessor(Properties["properties"] as JObject);
    }

    public partial class PropertyAccessor
    {
        public string BinaryToString(object Value)
        {
            return BitConverter.ToString((byte[])Value).Replace("-", string.Empty);
        }
    }

    public partial class NameSpace
    {
        /// <summary>
        /// The recipient of the address book entry whose "id" is the one given.
        /// </summary>
        public Recipient GetRecipientFromID(string EntryID)
        {
            foreach (JObject joEntry in m_addressBook)
            {
                if ((string)joEntry["id"] == EntryID)
                {
                    return new Recipient(m_addressBook, (string)joEntry["name"]);
                }
            }
            return null;
        }
    }

    public partial class Items
    {
        /// <summary>
        /// An item by its position (from 1), or by its subject; a distribution list's item by its name.
        /// </summary>
        public object this[object Index]
        {
            get
            {
                if (Index is int)
                {
                    lock (m_items)
                    {
                        return m_items[(int)Index - 1];
                    }
                }
                foreach (StoreItem item in this)
                {
                    if ((string)item.Properties["Subject"] == (string)Index)
                    {
                        return item;
                    }
                    if ((string)item.Properties["DLName"] == (string)Index)
                    {
                        return new DistListItem(item.Properties["Members"] as JArray ?? new JArray());
                    }
                }
                throw new COMException("The item " + Index + " can't be found.");
            }
        }
    }

    /// <summary>
    /// A meeting request: "AppointmentEntryID" names its appointment.
    /// </summary>
    public class MeetingItem
    {
        private readonly string m_sAppointmentEntryID;

        internal MeetingItem(string sAppointmentEntryID)
        {
            m_sAppointmentEntryID = sAppointmentEntryID;
        }

        public AppointmentItem GetAssociatedAppointment(bool AddToCalendar)
        {
            return (AppointmentItem)NameSpace.Current.GetItemFromID(m_sAppointmentEntryID);
        }
    }

    /// <summary>
    /// An inspector shows its item's body in Word: WordEditor edits an appointment's Body.
    /// </summary>
    public partial class Inspector
    {
        private static readonly Dictionary<string, Word.Document> s_formattedBodies = new Dictionary<string, Word.Document>();
        private Word.Document m_editor;

        public OlEditorType EditorType => OlEditorType.olEditorWord;

        public bool IsWordMail()
        {
            return true;
        }

        public object WordEditor
        {
            get
            {
                AppointmentItem appointment = CurrentItem as AppointmentItem;
                if (m_editor == null && appointment != null)
                {
                    Action<string> bodyChanged = body => appointment.Body = body;
                    Word.Document formatted;
                    m_editor = appointment.EntryID != null && s_formattedBodies.TryGetValue(appointment.EntryID, out formatted)
                        ? formatted.Reopen(appointment.Body, bodyChanged) : new Word.Document(appointment.Body, bodyChanged);
                    if (appointment.EntryID != null)
                    {
                        s_formattedBodies[appointment.EntryID] = m_editor;
                    }
                }
                return m_editor;
            }
        }

        private void OnActivate()
        {
            ComEvents.Raise(m_activate);
        }
    }

    /// <summary>
    /// Outlook raises its events through COM: an exception a handler throws goes back to Outlook as an
    /// error code, which it ignores, and the next handler still runs.
    /// </summary>
    internal static class ComEvents
    {
        internal static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException x)
                {
                    Console.Error.WriteLine("Outlook stand-in: a handler of " + handler.Method.Name + " failed: " + x.InnerException.Message);
                }
            }
        }
    }
}

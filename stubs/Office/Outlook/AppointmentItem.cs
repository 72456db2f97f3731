// Stand-in for Outlook's interop assembly (see Application.cs): appointments and meetings, their
// recipients, recurrence and user properties.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// An appointment of the store file: its "EntryID" and its properties by name ("Subject", "Location",
    /// "Start", "End", "GlobalAppointmentID", "Recipients" as [{"Name", "Type"}], "UserProperties" as an
    /// object, "RTFBody" in base64, "Recurrence", ...). A new one gets a global appointment id of its own and
    /// the session's user as organizer.
    /// </summary>
    public partial class AppointmentItem : StoreItem
    {
        // The class id that every global appointment id starts with.
        private const string msc_sGlobalIdPrefix = "040000008200E00074C5B7101A82E008";

        internal AppointmentItem(string sEntryID, JObject properties)
            : base(sEntryID, properties)
        {
        }

        internal static AppointmentItem New(NameSpace session)
        {
            JObject properties = new JObject();
            properties[nameof(GlobalAppointmentID)] = msc_sGlobalIdPrefix + "0000000000000000" + DateTime.UtcNow.ToFileTimeUtc().ToString("X16")
                + "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant();
            properties[nameof(Organizer)] = session.CurrentUser.Name;
            return new AppointmentItem(string.Empty, properties);
        }

        internal override OlDefaultFolders DefaultFolder => OlDefaultFolders.olFolderCalendar;

        private string Get(string sName)
        {
            return (string)Properties[sName] ?? string.Empty;
        }

        private JToken Child(string sName, JToken empty)
        {
            if (Properties[sName] == null)
            {
                Properties[sName] = empty;
            }
            return Properties[sName];
        }

        public string GlobalAppointmentID => Get(nameof(GlobalAppointmentID));
        public string Organizer => Get(nameof(Organizer));
        public string Subject { get => Get(nameof(Subject)); set => Properties[nameof(Subject)] = value; }
        public string Location { get => Get(nameof(Location)); set => Properties[nameof(Location)] = value; }
        public string Companies { get => Get(nameof(Companies)); set => Properties[nameof(Companies)] = value; }
        public DateTime Start { get => (DateTime?)Properties[nameof(Start)] ?? DateTime.MinValue; set => Properties[nameof(Start)] = value; }
        public DateTime End { get => (DateTime?)Properties[nameof(End)] ?? DateTime.MinValue; set => Properties[nameof(End)] = value; }

        /// <summary>
        /// Outlook asks for responses unless told not to.
        /// </summary>
        public bool ResponseRequested { get => (bool?)Properties[nameof(ResponseRequested)] ?? true; set => Properties[nameof(ResponseRequested)] = value; }

        public OlMeetingStatus MeetingStatus
        {
            get => Properties[nameof(MeetingStatus)] == null ? OlMeetingStatus.olNonMeeting : (OlMeetingStatus)Enum.Parse(typeof(OlMeetingStatus), (string)Properties[nameof(MeetingStatus)]);
            set => Properties[nameof(MeetingStatus)] = value.ToString();
        }

        /// <summary>
        /// The body in rich text, as bytes.
        /// </summary>
        public object RTFBody
        {
            get => Properties[nameof(RTFBody)] == null ? new byte[0] : Convert.FromBase64String((string)Properties[nameof(RTFBody)]);
            set => Properties[nameof(RTFBody)] = Convert.ToBase64String((byte[])value);
        }

        public Recipients Recipients => new Recipients((JArray)Child(nameof(Recipients), new JArray()));

        public UserProperties UserProperties => new UserProperties((JObject)Child(nameof(UserProperties), new JObject()));

        /// <summary>
        /// Makes the appointment a recurring one, if it isn't yet.
        /// </summary>
        public RecurrencePattern GetRecurrencePattern()
        {
            Properties["IsRecurring"] = true;
            return new RecurrencePattern((JObject)Child("Recurrence", new JObject()));
        }
    }

    /// <summary>
    /// An item's recipients, counted from 1.
    /// </summary>
    public partial class Recipients
    {
        private readonly JArray m_recipients;

        internal Recipients(JArray recipients)
        {
            m_recipients = recipients;
        }

        public int Count => m_recipients.Count;

        /// <summary>
        /// A required attendee, until its Type says otherwise.
        /// </summary>
        public Recipient Add(string Name)
        {
            JObject recipient = new JObject();
            recipient["Name"] = Name;
            recipient["Type"] = (int)OlMeetingRecipientType.olRequired;
            m_recipients.Add(recipient);
            return new Recipient(NameSpace.Current.AddressBook, recipient);
        }

        public void Remove(int Index)
        {
            m_recipients.RemoveAt(Index - 1);
        }
    }

    public partial class Recipient
    {
        // The recipient's entry in its item; null for one that belongs to no item.
        private readonly JObject m_item;

        internal Recipient(JArray addressBook, JObject item)
            : this(addressBook, (string)item["Name"])
        {
            m_item = item;
        }

        public string Name => m_sName;

        /// <summary>
        /// For a meeting's recipient, an OlMeetingRecipientType.
        /// </summary>
        public int Type
        {
            get => (int)m_item["Type"];
            set => m_item["Type"] = value;
        }
    }

    public partial class RecurrencePattern
    {
        private readonly JObject m_pattern;

        internal RecurrencePattern(JObject pattern)
        {
            m_pattern = pattern;
        }

        public DateTime StartTime { get => (DateTime?)m_pattern[nameof(StartTime)] ?? DateTime.MinValue; set => m_pattern[nameof(StartTime)] = value; }
        public DateTime EndTime { get => (DateTime?)m_pattern[nameof(EndTime)] ?? DateTime.MinValue; set => m_pattern[nameof(EndTime)] = value; }
    }

    /// <summary>
    /// An item's own properties, by name.
    /// </summary>
    public partial class UserProperties
    {
        private readonly JObject m_properties;

        internal UserProperties(JObject properties)
        {
            m_properties = properties;
        }

        /// <summary>
        /// Null for a property the item does not have.
        /// </summary>
        public UserProperty this[object Index] => m_properties[(string)Index] == null ? null : new UserProperty(m_properties, (string)Index);

        public UserProperty Find(string Name, object Custom = null) => this[Name];

        /// <summary>
        /// A new property holds its type's empty value.
        /// </summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            Dictionary<OlUserPropertyType, JToken> empty = new Dictionary<OlUserPropertyType, JToken>
            {
                { OlUserPropertyType.olText, string.Empty },
                { OlUserPropertyType.olYesNo, false },
                { OlUserPropertyType.olInteger, 0 },
            };
            m_properties[Name] = empty[Type];
            return new UserProperty(m_properties, Name);
        }
    }

    public class UserProperty
    {
        private readonly JObject m_properties;
        private readonly string m_sName;

        internal UserProperty(JObject properties, string sName)
        {
            m_properties = properties;
            m_sName = sName;
        }

        /// <summary>
        /// A string, a bool or an int, as the property's type is.
        /// </summary>
        public object Value
        {
            get
            {
                JToken value = m_properties[m_sName];
                switch (value.Type)
                {
                    case JTokenType.Integer: return (int)value;
                    case JTokenType.Boolean: return (bool)value;
                    default: return (string)value;
                }
            }
            set => m_properties[m_sName] = JToken.FromObject(value);
        }

        public void Delete()
        {
            m_properties.Remove(m_sName);
        }
    }
}

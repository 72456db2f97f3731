/*
 * Holds one voice-mail message from the backend and exposes it both as message data and as a
 * contact point for its sender. The constructor turns wire values into local types: a millisecond
 * duration becomes a whole-second TimeSpan, a millisecond epoch timestamp becomes local time, and
 * the sender's flat values become a nested Party. Most other members are read-only views: the flag
 * properties test single bits of the message or send flags, and the Displayable properties format
 * values for display. MailboxID and MailboxName fill themselves from UserConfig on a read that
 * finds them empty, and then keep that value. Party holds a name, number, canonical number and
 * mailbox flag, and compares by name and number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils.Properties;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// The constructor sets every field except the mailbox name. Afterwards only the subject has a
    /// setter, and the mailbox ID and name can change when a read fills them.
    /// </summary>
    public class VoiceMessage : IContactPoint, IVoiceMessageData
    {
        /// <summary>
        /// UTC epoch. Incoming timestamps count milliseconds from it, and the serializable form
        /// subtracts it back out.
        /// </summary>
        public static readonly DateTime DTUnixStart = 
            DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);

        /// <summary>
        /// The constructor does not set this. It is filled by the MailboxName setter, or on a read
        /// from the user's full name.
        /// </summary>
        private string m_strMailboxName;
        /// <summary>
        /// May arrive empty. MailboxID then replaces it with the user's DN on a read.
        /// </summary>
        private string m_strMailboxID;
        private string m_strMsgID;
        private string m_strSubject;
        private string m_strLinkedCallGuid;
        private MessageSendFlags m_eSendFlags; 
        private VoiceMailFolder m_eFolder;
        private MessageFlags m_eFlags; 
        private bool m_bIsAMIS;
        /// <summary>
        /// Built from the constructor's four sender values, apart from the sender list. The
        /// return-call, reply and contact-point members read this Party.
        /// </summary>
        private Party m_sender;
        /// <summary>
        /// More than one entry here makes IsForwarded true.
        /// </summary>
        private List<Party> m_senders;
        private List<Party> m_recipients;
        /// <summary>
        /// Whole seconds after construction, because the constructor drops the millisecond part.
        /// </summary>
        private TimeSpan m_duration;
        /// <summary>
        /// Local time, converted from the UTC epoch timestamp.
        /// </summary>
        private DateTime m_received;

        /// <summary>
        /// The two Party enumerables are copied into new lists, so later changes to the caller's
        /// collections do not reach this message, though the Party objects themselves are shared. A
        /// null enumerable makes the List constructor throw ArgumentNullException.
        /// </summary>
        public VoiceMessage(string msgId, string mboxId, int duration, VoiceMailFolder folder,
            String subject, long received, IEnumerable<Party> recipients, IEnumerable<Party> senders,
            string callId, MessageSendFlags sendProps, MessageFlags msgFlags,
            string senderName, string senderNumber, string senderCanonical, bool hasMbox)
        {
            // The constructor deals with receiving data over the wire:
            // each field must be converted from its "network" representation to a value
            // we can understand here. Some of these numbers represent Date/Time values.
            m_strMsgID = msgId;
            m_strMailboxID = mboxId;            
            // For example, 65432 ms gives 00:01:05.432 here and 00:01:05 after the next step.
            m_duration = TimeSpan.FromMilliseconds(duration);
            // Calculated TimeSpan may contain milliseconds, which is ignored on display
            // To avoid complications in situations where we need a secs value,
            // remove any miliseconds beforehand
            m_duration = m_duration - TimeSpan.FromMilliseconds(m_duration.Milliseconds);
            m_eFolder = folder;
            m_strSubject = subject;

            // Picks the long overload, which reads the value as milliseconds since DTUnixStart.
            m_received = ComputeDateTime(received);
            
            m_recipients = new List<Party>(recipients);
            m_senders = new List<Party>(senders);

            m_strLinkedCallGuid = callId;

            m_eSendFlags = sendProps;
            m_eFlags = msgFlags;

            // Built only from the flat sender values, not taken from the senders list.
            m_sender = new Party(senderName, senderNumber, senderCanonical, hasMbox);
        }

        /// <summary>
        /// Returns the live recipient list, not a copy, so a caller's changes alter this message.
        /// </summary>
        public List<Party> GetAddressList()
        {
            return m_recipients;
        }
        public string AddressListDisplayable
        {
            get
            {
                // Joins each recipient's Party.ToString with "; ", so two parties give "A, 100;
                // 200". The separator is added only once the builder holds text, so an empty first
                // rendering gets no separator after it. An empty list gives an empty string.
                StringBuilder sb = new StringBuilder();
                foreach (Party p in m_recipients)
                {
                    if (sb.Length > 0)
                        sb.Append("; ");
                    sb.Append(p.ToString());
                }
                return sb.ToString();
            }
        }
        public string DataFilenameList
        {
            // We don't actually need these...just return empty string
            get { return String.Empty; }
        }
        public string DateTimeDisplayable
        {
            // Current-culture default format of the local received time.
            get { return m_received.ToString(); }
        }
        public DateTime Received
        {
            get { return m_received; }
        }
        public string Guid
        {
            get { return m_strMsgID; }
        }
        public Party Sender
        {
            get { return m_sender; }
        }
        public string SenderName
        {
            get { return m_sender.Name; }
        }
        public string SenderNameDisplayable
        {
            // Goes through Party.ToString, so a private number shows only the name.
            get { return m_sender.ToString(); }
        }
        /// <summary>
        /// Live list, like GetAddressList.
        /// </summary>
        public List<Party> GetSenderList()
        {
            return m_senders;
        }
        public string Subject
        {
            get { return m_strSubject; }
            set { m_strSubject = value; }
        }
        public MessageFlags MessageFlags
        {
            get { return m_eFlags; }
        }
        public MessageSendFlags SenderAttributes
        {
            get { return m_eSendFlags; }
        }
        public VoiceMailFolder Folder
        {
            get { return m_eFolder; }
        }
        public string FolderNameDisplayable
        {
            get
            {
                // Any folder value without a case here displays as an empty string.
                switch (m_eFolder)
                {
                    case VoiceMailFolder.Any:
                        return LocalizableStrings.VoiceMsgAllMsgs;
                    case VoiceMailFolder.New:
                        return LocalizableStrings.VoiceMsgInbox;
                    case VoiceMailFolder.Saved:
                        return LocalizableStrings.VoiceMsgSaved;
                    case VoiceMailFolder.Sent:
                        return LocalizableStrings.VoiceMsgSent;
                    case VoiceMailFolder.Deleted:
                        return LocalizableStrings.VoiceMsgDeleted;
                    default:
                        return "";
                }
            }
        }
        public string LinkedCallGuid
        {
            get { return m_strLinkedCallGuid; }
        }
        public bool IsOriginExternal
        {
            // Each flag test masks one bit, so other bits set alongside it do not change the
            // result.
            get { return (m_eFlags & MessageFlags.ExternOrigin) == MessageFlags.ExternOrigin; }
        }
        public bool IsBroadcast
        {
            get { return (m_eFlags & MessageFlags.Broadcast) == MessageFlags.Broadcast; }
        }
        public bool IsAMIS
        {
            get { return m_bIsAMIS; }
        }
        public bool IsHeard
        {
            get { return (m_eFlags & MessageFlags.Heard) == MessageFlags.Heard; }
        }
        public bool IsUrgent
        {
            get { return (m_eFlags & MessageFlags.Urgent) == MessageFlags.Urgent; }
        }
        public bool IsPrivate
        {
            get { return (m_eFlags & MessageFlags.Private) == MessageFlags.Private; }
        }
        public bool IsAutoForwarded
        {
            get { return (m_eFlags & MessageFlags.AutoForward) == MessageFlags.AutoForward; }
        }
        public bool IsForwarded
        {
            // Counts entries in the sender list rather than testing a flag; one sender means not
            // forwarded.
            get { return m_senders.Count > 1; }
        }
        public bool IsReceipt
        {
            // Reads the send flags, not the message flags.
            get { return (m_eSendFlags & MessageSendFlags.ReturnReceipt) == MessageSendFlags.ReturnReceipt; }
        }
        public int DurationSecs
        {
            // The constructor already cleared the millisecond part, so TotalSeconds is whole here.
            // For example, 65 becomes 65.5 and the cast truncates back to 65.
            get { 
                // 0.5 makes the conversion round upward.
                return (int)(m_duration.TotalSeconds + 0.5); }
        }
        public string DurationDisplayable
        {
            // With no fraction left, TimeSpan.ToString prints values like 00:01:05. A day or more
            // adds a leading day count, as in 1.02:00:00.
            get { return m_duration.ToString(); } // Hour:Min:Sec	
        }
        public string MailboxID
        {
            // The fallback value is stored in the field, so it is looked up once. When
            // UserConfig.Instance is null, the field becomes empty and the next read tries again.
            get { 
                // Fall back to the current user's mailbox when none was given.
                if (String.IsNullOrEmpty(m_strMailboxID))
                    m_strMailboxID = (UserConfig.Instance != null) ? UserConfig.Instance.UserDN : String.Empty;
                return m_strMailboxID; 
            }
        }
        public string MailboxName
        {
            // Setting null or empty through the setter makes the next read fall back again.
            get {
                // Fall back to the current user's name when none was given.
                if (String.IsNullOrEmpty(m_strMailboxName))
                    m_strMailboxName = (UserConfig.Instance != null) ? UserConfig.Instance.UserFullName : String.Empty;
                return m_strMailboxName; 
            }
            set { m_strMailboxName = value;}
        }
        public string MailboxNameDisplayable
        {
            // Reading both properties can trigger both fallbacks; the result reads "Name - ID".
            get { return MailboxName + " - " + MailboxID; }
        }

        // Parses a date/time string in the format YYYY:MM:DD:HH:mm:ss:ffffff (UTC)
        private static DateTime ComputeDateTime(string strToken)
        {
            // Tokens are read by position. The first seven fill year through the last field, any
            // beyond seven are ignored, and missing ones stay 0.
            StringTokenizer dttok = new StringTokenizer(strToken, ":");
            dttok.GetEnumerator();
            Int32Converter intcvt = new Int32Converter();

            Int32 YYYY = 0,
                MM = 0,
                DD = 0,
                HH = 0,
                mm = 0,
                ss = 0,
                ffffff = 0;

            // Returned unchanged if a conversion or the DateTime constructor throws, so bad input
            // yields the current local time instead of an error.
            DateTime ret = DateTime.Now;

            try
            {
                Int32 nCounter = 0;
                foreach (String strDateElement in dttok)
                {
                    switch (nCounter)
                    {
                        case 0:
                            YYYY = (Int32)intcvt.ConvertFromString(strDateElement);
                            break;
                        case 1:
                            MM = (Int32)intcvt.ConvertFromString(strDateElement);
                            break;
                        case 2:
                            DD = (Int32)intcvt.ConvertFromString(strDateElement);
                            break;
                        case 3:
                            HH = (Int32)intcvt.ConvertFromString(strDateElement);
                            break;
                        case 4:
                            mm = (Int32)intcvt.ConvertFromString(strDateElement);
                            break;
                        case 5:
                            ss = (Int32)intcvt.ConvertFromString(strDateElement);
                            break;
                        case 6:
                            ffffff = (Int32)intcvt.ConvertFromString(strDateElement);
                            break;
                    }
                    nCounter++;
                }
                // A month or day left at 0, or any field out of range, makes this constructor
                // throw and leaves ret as DateTime.Now. The last value goes into the milliseconds
                // parameter, which accepts 0 to 999.
                ret = new DateTime(YYYY, MM, DD, HH, mm, ss, ffffff, DateTimeKind.Utc);
                // Parsed as UTC and returned as local time, like the numeric overload.
                ret = ret.ToLocalTime();
            }
            catch (Exception)
            {
            }

            return ret;
        }

        // Backend sends dates as milliseconds since the Unix epoch
        private static DateTime ComputeDateTime(long timestamp)
        {
            // For example, 86400000 ms is one day after the epoch in UTC, and is then shifted into
            // the machine's local zone.
            DateTime ret = DTUnixStart.AddMilliseconds(timestamp);
            return ret.ToLocalTime();
        }
        
        
        public string ReturnCallNumber
        {
            // Returns the raw number, while AllowReturnCall checks the canonical number.
            get { return m_sender.Number; }
        }
        public bool AllowReturnCall
        {
            // A sender without a canonical number cannot be called back, even when Number is set.
            get { return !String.IsNullOrEmpty(m_sender.CanonicalNumber); }
        }
 
        
        public bool AllowReply
        {
            // A reply needs a sender mailbox and a sender number that PhoneNumberObject does not
            // judge to be this mailbox's own ID. Reading MailboxID here may trigger its UserConfig
            // fallback.
            get { return (m_sender.HasMailbox && !PhoneNumberObject.AreSamePhoneNumber(m_sender.Number, this.MailboxID)); }
        }

        public int MessageIconValue
        {
            get
            {
                // The order of checks settles overlaps. A broadcast that also asks for a receipt
                // gets 0, an external receipt gets 3, and only messages with none of the three
                // bits get 1.
                if (IsBroadcast)
                    return 0;
                else if (IsReceipt)
                    return 3;
                else if (IsOriginExternal)
                    return 2;
                else
                    return 1;
            }
        }

        public override string ToString()
        {
            // G is the culture's general date and long time pattern, applied to the local received
            // time.
            return String.Format("{0} | {1} | {2:G}", m_sender.Name, m_strSubject, m_received );
        }

        #region IContactPoint Members
        // IContactPoint implementation
        public ContactPointType ContactPointType
        {
            get
            {
                // Any number that PhoneNumberObject does not recognise as an extension counts as
                // external.
                if (!PhoneNumberObject.IsExtensionPhoneNumber(m_sender.Number))
                    return ContactPointType.ExternalPhoneNumber;
                return ContactPointType.InternalPhoneNumber; 
            }
        }
        public string Address
        {
            // Address and Name describe the sender, not the mailbox owner.
            get { return m_sender.Number; }
        }
        public string Name
        {
            get { return m_sender.Name;  }
        }
        public string Label
        {
            get { return LocalizableStrings.LabelVoiceMessage; }
        }
        public FieldPriorityEnum FieldPriority
        {
            // Int32.MaxValue cast to the enum, which need not match a named member.
            get { return (FieldPriorityEnum)Int32.MaxValue; }
        }
        public FlagsFindFeatures Features
        {
            // No feature flags set.
            get { return 0; }
        }
        public object Clone()
        {
            // Shallow copy. The clone shares the recipient and sender lists and the sender Party,
            // so a list changed through one is seen by the other, while the subject can be set on
            // each separately.
            return MemberwiseClone();
        }
        // end IContactPoint implementation
        #endregion

        public class Party
        {
            /// <summary>
            /// Exact, case-sensitive Number value that NumberPrivate and ToString treat as
            /// withheld.
            /// </summary>
            public const string privateNumber = "private";
            private string m_sName;
            private string m_sNumber;
            private string m_sCanonicalNumber;
            private bool m_bHasMailbox;
            /// <summary>
            /// Starts empty and grows through AddContactPoint or through the list returned by
            /// ContactPoints.
            /// </summary>
            private List<ContactPoint> m_listContactPoints = new List<ContactPoint>();
            /// <summary>
            /// Equality uses Name and Number only; canonical number, mailbox flag and contact
            /// points are ignored. Two nulls compare true through ReferenceEquals, and one null
            /// compares false.
            /// </summary>
            public static bool operator ==(Party p1, Party p2)
            {
                if (ReferenceEquals(p1, p2))
                    return true;
                if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
                    return false;
                return p1.Name == p2.Name && p1.Number == p2.Number;
            }
            public static bool operator !=(Party p1, Party p2)
            {
                return !(p1 == p2);
            }
            public string Name
            {
                get { return m_sName; }
            }
            public string Number
            {
                get { return m_sNumber; }
            }
            public string CanonicalNumber
            {
                get { return m_sCanonicalNumber; }
            }
            public bool HasMailbox
            {
                get { return m_bHasMailbox; }
            }
            public List<ContactPoint> ContactPoints
            {
                // The live list, so callers can change it directly.
                get { return m_listContactPoints; }
            }
            /// <summary>
            /// Uses empty strings rather than null, so NumberPrivate and ToString work on a default
            /// Party.
            /// </summary>
            public Party()
                : this(String.Empty, String.Empty, String.Empty, false)
            {
            }
            public Party(string sName, string sNumber, string sCanonicalNumber, bool bHasMailbox)
            {
                m_sName = sName;
                m_sNumber = sNumber;
                m_sCanonicalNumber = sCanonicalNumber;
                m_bHasMailbox = bHasMailbox;
            }
            public void AddContactPoint(ContactPointType eType, String sAddress, String sLabel, FieldPriorityEnum ePriority, Int32 nSearchID)
            {
                // Each call appends a new entry with no duplicate check, and the search id becomes
                // the entry's Id.
                ContactPoint cp = new ContactPoint(null, eType, sAddress, sLabel, "", ePriority );
                cp.Id = nSearchID;
                m_listContactPoints.Add(cp);
            }
            public override string ToString()
            {
                // A private number is never shown: only the name, or an empty string when there is
                // none.
                if (NumberPrivate)
                {
                    if (!String.IsNullOrEmpty(m_sName))
                        return m_sName;
                    return "";
                }

                // Otherwise gives "Name, Number", such as "A, 100", or the number alone when the
                // name is empty.
                if (!String.IsNullOrEmpty(m_sName))
                    return String.Format("{0}, {1}", m_sName, m_sNumber);
                return m_sNumber;
                
            }
            public override bool Equals(object obj)
            {
                if (!(obj is Party))
                    return false;
                // Defers to operator ==, so it matches the same name and number rule.
                return this == obj as Party;
            }

            public override int GetHashCode()
            {
                // Concatenates the two fields so that equal parties hash equally. A null part
                // counts as empty, and pairs such as A+12 and A1+2 share a hash, which only slows
                // lookups.
                return (Name + Number).GetHashCode();
            }

            public bool NumberPrivate
            {
                // Calls Equals on the number itself, so Number must not be null when this is read.
                get { return (m_sNumber.Equals(Party.privateNumber)); }
            }
        }
    }
}

/*
 * Holds one call-history entry and turns it into display values. HistoryData is the raw record,
 * with public fields, a deep Clone and value equality over its scalar and string fields.
 * HistoryRecord wraps its own clone of a HistoryData together with a record ID and an optional
 * linked voice-message GUID. It turns the fields into display strings, localized labels, numeric
 * display type codes and contact-point values. Multi-party calls keep parallel name and number
 * lists beside the single name and number fields, and the display helpers choose between the lists
 * and the single fields. GetLegacyHistoryRecords splits a multi-party record into one record per
 * party.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

using EvroTro.PCM.Interop.PhoneNumbers;

namespace EvroTro.PCM.Utils
{
    //-----------------------------------
    // This is the primary record used in the call history
    //  as it talks across the CAS.
    // As such, it constrains its content based on the
    //  fields available from the CPS.
    // IF MODIFIED, the Equals() method below should be revised to reflect that.
    //-----------------------------------
    public class HistoryData : System.ICloneable
    {
	    /// <summary>
	    /// The values 0, 1, 2 and 4 are mirrored by HistoryRecord.EnumCallType, and CallType casts
	    /// between the two by number.
	    /// </summary>
	    public enum EnumCallType
	    {
		    Outgoing = 0,
		    Incoming = 1,
		    IncomingMissed = 2,
		    Redirected = 4
	    } ;

        public string m_callGuid = System.String.Empty;
        public UInt32 m_callID;
	    public HistoryData.EnumCallType m_callType;	// outgoing, incoming, missed incoming, or redirected

        /// <summary>
        /// Captured when the object is constructed, as text in the current culture's format. Clone
        /// copies it rather than taking a new time, and Equals ignores it.
        /// </summary>
        public string m_RecordDateTime = DateTime.Now.ToString();
	    public long m_startDateTime;
	    public Int32 m_callDuration;

        public String m_name = System.String.Empty;					// name of dialed or calling number
	    public String m_phoneNumber = System.String.Empty;				// phone number we dialed or the party that called us

	    public String m_callNote = System.String.Empty;
        public String m_trunkInfo = System.String.Empty;
	    public String m_routingSlip = System.String.Empty;
	    public String m_accountCode = System.String.Empty;
	    public String m_accountCodeFriendly = System.String.Empty;
	    public Boolean m_bMultiParty;
        public Boolean m_bIsSecure;
        public String m_DNIS = System.String.Empty;

        /// <summary>
        /// Parallel lists for the parties of a call: entry i of m_listNames belongs with entry i of
        /// m_listNumbers. GetLegacyHistoryRecords relies on this when it pairs them.
        /// </summary>
        public List<String> m_listNumbers = new List<string>();
        public List<String> m_listNames = new List<string>();

        public HistoryData()
        {
        }
        /// <summary>
        /// Builds an independent copy. Value fields are assigned, strings are taken through Clone,
        /// and both lists are rebuilt element by element, so adding to or removing from the copy's
        /// lists leaves this instance untouched. m_DNIS and m_RecordDateTime are assigned directly.
        /// </summary>
        public Object Clone()
        {
            HistoryData newHD = new HistoryData();

            newHD.m_callGuid       = m_callGuid.Clone().ToString() ;
            newHD.m_callID         = m_callID ;
            newHD.m_RecordDateTime = m_RecordDateTime ;
            newHD.m_startDateTime  = m_startDateTime ;
            newHD.m_callDuration   = m_callDuration ;
            newHD.m_callType       = m_callType ;
            newHD.m_name           = (String) m_name.Clone() ;
            newHD.m_phoneNumber    = (String) m_phoneNumber.Clone() ;
            newHD.m_callNote       = (String) m_callNote.Clone() ;
            newHD.m_trunkInfo      = (String) m_trunkInfo.Clone() ;
            newHD.m_routingSlip    = (String) m_routingSlip.Clone() ;
            newHD.m_accountCode    = (String) m_accountCode.Clone() ;
            newHD.m_accountCodeFriendly = (String)m_accountCodeFriendly.Clone() ;
            newHD.m_bMultiParty    = m_bMultiParty ;
            newHD.m_bIsSecure      = m_bIsSecure;
            newHD.m_DNIS           = m_DNIS;

            foreach (String name in m_listNames)
            {
                newHD.m_listNames.Add(name.Clone().ToString()) ;
            }

            foreach (String number in m_listNumbers)
            {
                newHD.m_listNumbers.Add(number.Clone().ToString()) ;
            }

	        return newHD ;
        }

        public override int GetHashCode()
        {
            // Combines only the call ID, start time, duration and call type. Equals compares all
            // of these, so any two instances it treats as equal produce the same hash.
            return m_callID.GetHashCode() ^ m_startDateTime.GetHashCode() ^ m_callDuration.GetHashCode() ^ (int)m_callType;
        }

        /// <summary>
        /// Compares the GUID, the numeric fields, both flags and every single-value string field.
        /// m_RecordDateTime and the two party lists are not compared, so records that differ only
        /// there are equal. String.Compare here is culture-sensitive and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            HistoryData obj_histData = obj as HistoryData;
            if (obj_histData == null)
                return false;

            // Note: Functionality on hashCode and Equals must satisfy some subtle requirements. If you
            // override Equals, you must also override GetHashCode.
            //
            // Must satisfy:
            //  1. Reflexive
            //  2. Symmetric
            //  3. Transitive
            //  4. fastness - efficiency (GetHashCode) is provided in the native collection facility
            if (   string.Compare(obj_histData.m_callGuid, this.m_callGuid) == 0
                && obj_histData.m_callID == this.m_callID
                && obj_histData.m_startDateTime == this.m_startDateTime
                && obj_histData.m_callDuration == this.m_callDuration 
                && obj_histData.m_callType == this.m_callType
                && string.Compare(obj_histData.m_name, this.m_name) == 0
                && string.Compare(obj_histData.m_phoneNumber, this.m_phoneNumber) == 0
                && string.Compare(obj_histData.m_callNote, this.m_callNote) == 0
                && string.Compare(obj_histData.m_trunkInfo, this.m_trunkInfo) == 0
                && string.Compare(obj_histData.m_routingSlip, this.m_routingSlip) == 0
                && string.Compare(obj_histData.m_accountCode, this.m_accountCode) == 0
                && string.Compare(obj_histData.m_accountCodeFriendly, this.m_accountCodeFriendly) == 0
                && obj_histData.m_bMultiParty == this.m_bMultiParty
                && obj_histData.m_bIsSecure == this.m_bIsSecure
                && string.Compare(obj_histData.m_DNIS, this.m_DNIS) == 0)
            {
                return true;
            }
            return false;
        }

        public string CallNote
        {
            get { return m_callNote; }
            // Setting the note turns each \xFF character into a newline. Writing m_callNote
            // directly skips this, as HistoryRecordCreator does when it fills records.
            set
            {
                m_callNote = value.Replace('\xFF', '\n');
            }
        }

        private static readonly string PrivateExtension = "private";

        private static System.ComponentModel.Int32Converter ic = new System.ComponentModel.Int32Converter();
        private static System.ComponentModel.DoubleConverter dc = new System.ComponentModel.DoubleConverter();

        /// <summary>
        /// True only for an exact, case-sensitive match of m_phoneNumber with "private"; the same
        /// literal is public as HistoryRecord.PrivateExtension.
        /// </summary>
        public bool IsPrivate
        {
            get
            {
                return m_phoneNumber.Equals(PrivateExtension);
            }
        }
    }

    //-----------------------------------
    // This is the outgoing record used in the call history
    //  as it talks across the CAS.
    // As such, it constrains its content based on the
    //  fields available from the CPS.
    //-----------------------------------
    public class HistoryRecord : System.ICloneable, IContactPoint
    {
        HistoryData             m_histData = null;
        Int64                   m_id = 0;

        // Link back to voice message.
        public String           m_strLinkedVoiceMessageGUID = null;
        Boolean                 m_bLinkedVoiceMessagePrivate = false;

        /// <summary>
        /// Clones the supplied data, so later changes the caller makes to hd do not reach this
        /// record. The voice-message link fields start unset.
        /// </summary>
        public HistoryRecord(Int64 id, HistoryData hd)
        {
            m_id = id;
            m_histData = hd.Clone() as HistoryData;
        }

        public Object Clone()
        {
            // Goes through the constructor, so the data is cloned again. The two voice-message
            // link fields, which the constructor does not set, are then copied across.
            HistoryRecord newHR = new HistoryRecord(m_id, m_histData);
            
            newHR.m_bLinkedVoiceMessagePrivate = m_bLinkedVoiceMessagePrivate;

            newHR.m_strLinkedVoiceMessageGUID = m_strLinkedVoiceMessageGUID;
            
            return newHR;
        }

        /// <summary>
        /// Records are equal when the ID, the voice-message private flag and the wrapped
        /// HistoryData (by HistoryData.Equals) all match. The linked voice-message GUID is not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            HistoryRecord obj_hr = obj as HistoryRecord;
            if (obj_hr == null)
                return false;

            // Note: Functionality on hashCode and Equals must satisfy some subtle requirements.
            // If you override Equals, you must also override GetHashCode.
            //
            // Must satisfy:
            //  1. Reflexive
            //  2. Symmetric
            //  3. Transitive
            //  4. fastness - efficiency (GetHashCode) is provided in the native collection facility
            if (   m_id == obj_hr.m_id
                && (   obj_hr.m_bLinkedVoiceMessagePrivate == this.m_bLinkedVoiceMessagePrivate
                    && m_histData.Equals(obj_hr.m_histData)))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Uses the ID and the data's hash, both of which Equals covers, so equal records hash
            // alike.
            return m_id.GetHashCode() ^ m_histData.GetHashCode();
        }

        /// <summary>
        /// Returns a new clone on every read, so edits to the returned object never change this
        /// record. GetLegacyHistoryRecords depends on this to vary the name and number per party.
        /// </summary>
        public HistoryData Data
        {
            get
            {
                return m_histData.Clone() as HistoryData;
            }
        }
        /// <summary>
        /// Unlike Data, this returns the wrapped list itself, so changes made through it alter this
        /// record's numbers; GetListNames below behaves the same for names.
        /// </summary>
        public List<String> GetListNumbers()
        {
            return m_histData.m_listNumbers;
        }

        public List<String> GetListNames()
        {
            return m_histData.m_listNames;
        }

        /// <summary>
        /// Recognizes the marker for a name not yet resolved. The display helpers drop it, while
        /// MakeMeNames keeps it.
        /// </summary>
        public static Boolean IsNamePlaceholder(String sName)
        {
            return String.Compare(sName, "_NamePlaceholder_") == 0;
        }

        public Int64 ID
        {
            get { return m_id; }
        }
        public String CallGuid
        {
            get { return m_histData.m_callGuid; }
        }
        public UInt32 CallID
        {
            get { return m_histData.m_callID; }
        }

        /// <summary>
        /// The same localized HistoryNA text that the display properties fall back to.
        /// </summary>
        public static string strNoDate
        {
            get
            {
                return EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryNA;
            }
        }

        /// <summary>
        /// Convert one new-style HistoryRecord into a list of old-style HistoryRecord.
        /// This method is temporary until the old-style history can be deleted.
        /// </summary>
        /// <returns></returns>
        public List<HistoryRecord> GetLegacyHistoryRecords()
        {
            List<HistoryRecord> listRecords = new List<HistoryRecord>();

            // The new-style History record is a combination of the old-style call
            // record and old-style party record all in one.  
            // Let's split it to avoid rewriting all the History UI...

            if (IsMultiParty)
            {
                List<string> listNumbers = GetListNumbers();
                List<string> listNames = GetListNames();

                // Splits only when names and numbers pair one to one. For example, three names and
                // three numbers give three records that share this ID, each carrying one party's
                // name and number in the single-value fields. Mismatched counts fall back to one
                // unsplit copy.
                if (listNames.Count == listNumbers.Count)
                {
                    for (int i = 0; i < listNames.Count; i++)
                    {
                        // Data returns a new clone on each pass, so every per-party record gets
                        // its own HistoryData. These records carry no linked voice-message GUID or
                        // private flag, because only Clone copies those.
                        HistoryData hd = Data;
                        hd.m_phoneNumber = listNumbers[i];
                        hd.m_name = listNames[i];
                        listRecords.Add(new HistoryRecord(ID, hd));
                    }
                }
                else
                {
                    listRecords.Add(Clone() as HistoryRecord);
                }
            }
            else
            {
                // A single-party record becomes one clone, so the caller never shares this
                // instance.
                listRecords.Add(Clone() as HistoryRecord);
            }

            return listRecords;
        }

        public string StartTimeDisplayable
        {
            get 
            {
                // A timestamp of 0 or less counts as missing and shows the localized HistoryNA
                // text.
                if (m_histData.m_startDateTime > 0)
                {
                    return PCMUtilities.FormatCASTimestamp(m_histData.m_startDateTime, false, false);
                }

                return EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryNA;
            }
        }

        public string recordDateTime
        {
            get
            {
                return m_histData.m_RecordDateTime;
            }
        }

        public double StartTime
        {
            // Returns the raw CAS timestamp widened to double, not a DateTime.
            get { return m_histData.m_startDateTime; }
        }

        public Nullable<DateTime> StartTimeAsDateTime
        {
            get 
            {
                return PCMUtilities.CASTimestampToDateTimeNullable(m_histData.m_startDateTime, false);
            }
        }

        public string CallDurationDisplayable
        {
            get 
            {
                // Zero is a real duration and is formatted; only negative values show HistoryNA.
                if (m_histData.m_callDuration >= 0)
                {
                    return PCMUtilities.FormatDurationHoursMinsSecs(m_histData.m_callDuration);
                }

                return EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryNA;
            }
        }

        public Int32 CallDuration
        {
            get { return m_histData.m_callDuration; }
        }

        public string CallTypeDisplayable
        {
            get 
            {
                string callTypeStr = String.Empty;
                // A linked voice message takes precedence, so such records read as message-left
                // whatever the call direction. A call type outside the four enum values leaves the
                // empty string.
                if (!String.IsNullOrEmpty(m_strLinkedVoiceMessageGUID))
                {
                    callTypeStr = EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryRecLeftMessage;
                }
                else
                {
                    switch (m_histData.m_callType)
                    {
                        case HistoryData.EnumCallType.Outgoing:
                            callTypeStr = EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryRecTo;
                            break;
                        case HistoryData.EnumCallType.Incoming:
                            callTypeStr = EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryRecFrom;
                            break;
                        case HistoryData.EnumCallType.IncomingMissed:
                            callTypeStr = EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryRecMissed;
                            break;
                        case HistoryData.EnumCallType.Redirected:
                            callTypeStr = EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryRecRedirected;
                            break;
                    }
                }

                return callTypeStr;
            }
        }
        

        public int CallTypeDisplayInteger
        {
            get
            {
			    // 1: Outgoing
			    // 2: Incoming
			    // 3: Incoming missed
			    // 4: Message left
			    // 5. Redirected call
			    // 6  Secure outgoing
			    // 7  Secure incoming
			    // 8  Secure incoming missed
			    // 10 Secure Redirected
                // 9  Private Message left

                if (!String.IsNullOrEmpty(m_strLinkedVoiceMessageGUID))
                {
                    return m_bLinkedVoiceMessagePrivate ? 9 : 4;
                }
                // Base codes 1, 2, 3 and 5 follow the call type, and values outside the enum are
                // treated as outgoing. Secure calls then add 5, so a secure missed call gives 3 +
                // 5 = 8 and a secure redirected call gives 5 + 5 = 10. Voice-message records
                // return before this and never get the secure offset.
                int nType = 1;
                switch (m_histData.m_callType)
                {
                    case HistoryData.EnumCallType.Redirected:       nType = 5; break;
                    case HistoryData.EnumCallType.IncomingMissed:   nType = 3; break;
                    case HistoryData.EnumCallType.Incoming:         nType = 2; break;
                    case HistoryData.EnumCallType.Outgoing:
                    default:                                        nType = 1; break;
                }
                
                // account for secure calls.
                if (m_histData.m_bIsSecure) nType += 5;

                return nType;
            }
        }

       /// <summary>
       /// Converts by numeric value, which works because both enums declare Outgoing 0, Incoming 1,
       /// IncomingMissed 2 and Redirected 4.
       /// </summary>
       public HistoryRecord.EnumCallType CallType
        {
            get { return (HistoryRecord.EnumCallType)m_histData.m_callType; }
        }

        /// <summary>
        /// Uses the name list when it has more than one entry or the single name is empty. It joins
        /// the non-empty names with ", " and skips placeholders unless bIncludePlaceholders is set,
        /// so Ann, _NamePlaceholder_, Bob gives "Ann, Bob" without placeholders. Otherwise it
        /// returns m_name, or "" when that is a placeholder being excluded.
        /// </summary>
        String ComposeNames(Boolean bIncludePlaceholders)
        {
            if (m_histData.m_listNames.Count > 1 || String.IsNullOrEmpty(m_histData.m_name))
            {
                StringBuilder names = new StringBuilder();

                foreach (String name in m_histData.m_listNames)
                {
                    if (name != null && name.Length > 0)
                    {
                        if (bIncludePlaceholders == false && IsNamePlaceholder(name))
                        {
                            continue;
                        }

                        if (names.Length > 0)
                        {
                            names.Append(", ");
                        }
                        names.Append(name);
                    }
                }

                return names.ToString();
            }

            if (IsNamePlaceholder(m_histData.m_name) && !bIncludePlaceholders)
            {
                 return "";
            }

            return m_histData.m_name;
        }

        public string NameDisplayable
        {
            get
            {
                return ComposeNames(false);
            }
        }

        /// <summary>
        /// This is the single name presented as a single string for model off.
        /// It differs from the display name property in that it includes
        ///  unresolved name "place holers".
        /// </summary>
        /// <returns></returns>
        public string MakeMeNames
        {
            get
            {
                return ComposeNames(true);
            }
        }

        public string PhoneNumberDisplayable
        {
            get 
            {
                // Uses the same list-or-single choice as ComposeNames. A listed number of
                // "private" becomes the localized PrivateExt text. Any other number becomes its
                // PhoneNumberObject.AsFormattedSimple form, or stays raw when formatting yields
                // nothing. Empty entries are skipped and the rest are joined with ", ".
                if (m_histData.m_listNumbers.Count > 1 || String.IsNullOrEmpty(m_histData.m_phoneNumber))
                {
                    StringBuilder numbers = new StringBuilder();
                    foreach (String number in m_histData.m_listNumbers)
                    {
                        if (String.IsNullOrEmpty(number))
                            continue;

                        String formattedNumber;
                        if (number.Equals(HistoryRecord.PrivateExtension))
                        {
                            formattedNumber = EvroTro.PCM.Utils.Properties.LocalizableStrings.PrivateExt;
                        }
                        else
                        {
                            formattedNumber = PhoneNumberObject.AsFormattedSimple(number);
                            if (String.IsNullOrEmpty(formattedNumber))
                            {
                                formattedNumber = number; 
                            }
                        }

                        if (!String.IsNullOrEmpty(formattedNumber))
                        {
                            if (numbers.Length > 0)
                            {
                                numbers.Append(", ");
                            }
                            numbers.Append(formattedNumber); 
                        }
                    }
                    return numbers.ToString();
                }
                else
                {
                    // Single-number path, with the same private check and formatting fallback as
                    // the list path.
                    if (m_histData.m_phoneNumber.Equals(HistoryRecord.PrivateExtension))
                    {
                        return EvroTro.PCM.Utils.Properties.LocalizableStrings.PrivateExt;
                    }
                    String formattedNumber = PhoneNumberObject.AsFormattedSimple(m_histData.m_phoneNumber);
                    if (!String.IsNullOrEmpty(formattedNumber))
                    {
                        return formattedNumber;
                    }
                    return m_histData.m_phoneNumber;
                }
            }
        }
        /// <summary>
        /// These are the numbers presented as a single string for model off.
        /// Unlike the displayable numbers, they are not formatted.
        /// </summary>
        /// <returns></returns>
        public string MakeMeNumbers
        {
            get
            {
                // Same selection rule as PhoneNumberDisplayable, but with raw numbers: no
                // formatting and no private substitution.
                if (m_histData.m_listNumbers.Count > 1 || String.IsNullOrEmpty(m_histData.m_phoneNumber))
                {
                    StringBuilder numbers = new StringBuilder();
                    foreach (String number in m_histData.m_listNumbers)
                    {
                        if (String.IsNullOrEmpty(number))
                            continue;
                        if (numbers.Length > 0)
                        {
                            numbers.Append(", ");
                        }
                        numbers.Append(number);
                    }
                    return numbers.ToString();
                }
                else
                {
                    return m_histData.m_phoneNumber;
                }
            }
        }

        public string PhoneNumber
        {
            get 
            {
                return m_histData.m_phoneNumber; 
            }
        }

        public bool IsPhoneNumberPrivate
        {
            get
            {
                return m_histData.IsPrivate;
            }
        }


        public string CallNoteDisplayable
        {
            get 
            {
                return m_histData.m_callNote; 
            }
        }

        public string CallNote
        {
            get
            {
                return m_histData.m_callNote;
            }
        }

        public string TrunkInfoDisplayable
        {
            get 
            {
                return m_histData.m_trunkInfo; 
            }
        }

        public string TrunkInfo
        {
            get
            {
                return m_histData.m_trunkInfo;
            }
        }

        public string RoutingSlipDisplayable
        {
            get 
            {
                // Splits the tab-terminated slip that HistoryRecordCreator.FormatRoutingSlip
                // builds and puts each step on its own line, so "a\tb\t" becomes "a\r\nb\r\n".
                // Empty segments are dropped, so an empty slip gives an empty string.
                string strConvertedRoutingSlip = string.Empty;

                char[] arrCh = new char[1] { '\t' };
                string[] strRoutingSlipList = RoutingSlip.Split(arrCh, System.StringSplitOptions.RemoveEmptyEntries);

                for (int index = 0; index < strRoutingSlipList.Length; ++index)
                {
                    strConvertedRoutingSlip +=  strRoutingSlipList[index] + "\r\n";
                }

                return strConvertedRoutingSlip;
            }
        }

        public string RoutingSlip
        {
            get
            {
                return m_histData.m_routingSlip;
            }
        }


        public string AccountCode
        {
            get 
            {
                return m_histData.m_accountCode; 
            }
        }

        public string AccountCodeFriendly
        {
            get
            {
                return m_histData.m_accountCodeFriendly;
            }
        }

        public string LinkedVoiceMessageGUID
        {
            get
            {
                return m_strLinkedVoiceMessageGUID;
            }
            set
            {
                m_strLinkedVoiceMessageGUID = value;
            }
        }

        /// <summary>
        /// Write-only; the value is read back by Equals, Clone and CallTypeDisplayInteger.
        /// </summary>
        public bool LinkedVoiceMessagePrivate
        {
            set 
            {
                m_bLinkedVoiceMessagePrivate = value;
            }
        }

        private bool IsMultiParty
        {
            get 
            {
                return m_histData.m_bMultiParty;
            }
        }

        public bool IsSecure
        {
            get 
            {
                return m_histData.m_bIsSecure;
            }
        }

        public string DNIS
        {
            get
            {
                return m_histData.m_DNIS;
            }
        }


        public static HistoryRecord CreateDisplayableRec(HistoryRecord record)
        {
            return record.Clone() as HistoryRecord; 
        }

        public EvroTro.PCM.Utils.ContactPointType ContactPointType
        {
            get
            {
                // Classifies Address, the first non-empty listed number or else the single number.
                // It is internal when PhoneNumberObject recognizes it as an extension and external
                // otherwise.
                if (!PhoneNumberObject.IsExtensionPhoneNumber(Address))
                {
                    return EvroTro.PCM.Utils.ContactPointType.ExternalPhoneNumber;
                }
                else
                {
                    return EvroTro.PCM.Utils.ContactPointType.InternalPhoneNumber;
                }
            }
        }

        public string Address
        {
            get
            {
                // Prefers the first non-empty entry of the number list and falls back to
                // m_phoneNumber when the list has none.
                string sAddr = GetFirstNonEmpty(m_histData.m_listNumbers);
                return (sAddr == null) ? m_histData.m_phoneNumber : sAddr;
            }
        }

        public string Name
        {
            get
            {
                // Looks only at the first non-empty listed name. If that name is a placeholder the
                // result is empty, even when later entries hold real names. An empty or all-empty
                // list also gives an empty string, and m_name is never consulted.
                string sName = GetFirstNonEmpty(m_histData.m_listNames);

                if (sName == null)
                {
                    return string.Empty;
                }
                if (IsNamePlaceholder(sName))
                {
                    return string.Empty;
                }
                return sName;
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when no entry qualifies; Address and Name test for
        /// that null.
        /// </summary>
        string GetFirstNonEmpty(List<string> lst)
        {
            foreach (string s in lst)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    return s;
                }
            }
            return null;
        }

        public string Label
        {
            get { return EvroTro.PCM.Utils.Properties.LocalizableStrings.HistoryRecLabel; }
        }

        /// <summary>
        /// Fixed values: every history record reports normal field priority and no find features.
        /// </summary>
        public EvroTro.CAS.Definitions.FieldPriorityEnum FieldPriority
        {
            get { return EvroTro.CAS.Definitions.FieldPriorityEnum.Normal; }
        }

        public EvroTro.CAS.Definitions.FlagsFindFeatures Features
        {
            get { return EvroTro.CAS.Definitions.FlagsFindFeatures.None; }
        }
        /// <summary>
        /// This method captures information that could have
        ///  resulted from a name resolution.  It's NOT included 
        ///  in the search resolution to our common "locally" available
        ///  name strings to ensure we don't get "lucky" resolutions
        ///  when occurs.
        /// </summary>
        static public bool IsNameLocalized(string sName)
        {
		    // Uses ordinal == against the localized strings of the culture currently set on
		    // LocalizableStrings, so a name localized under a different culture does not match.
		    if (sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.CallerBlocked ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.CallerUnknown ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.CallerOOA ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.CallerUnavailable ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.AnonPhone ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.RoutingSlipMailbox ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_AA ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_BkpAA ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_VM ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_VMLogin ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_NightBell	||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_Paging ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_Account ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_LocalAccount ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_Conference ||
			    sName == EvroTro.PCM.Utils.Properties.LocalizableStrings.DN_SIP
			    )
		    {
			    return true;
		    }

		    return false;
        }

        /// <summary>
        /// Same literal as the private HistoryData.PrivateExtension. HistoryRecordCreator uses this
        /// one to keep private numbers from being replaced by their canonical form.
        /// </summary>
        public static readonly string PrivateExtension = "private";

        /// <summary>
        /// Mirrors HistoryData.EnumCallType value for value; CallType casts between the two, so
        /// their numbers must stay the same.
        /// </summary>
        public enum EnumCallType
        {
            Outgoing = 0,
            Incoming = 1,
            IncomingMissed = 2,
            Redirected = 4
        }
    }
}

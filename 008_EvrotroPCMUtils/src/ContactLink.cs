/*
 * Links a contact ID to the source it came from, and optionally to a call-history record type and
 * a voicemail ID, and turns those into localized display strings. CallTypeDisplayable and
 * GroupName read the stored fields to pick a label. GroupName tests the source flags in a fixed
 * order, so the first match wins. Equality and hashing rest on the ID alone.
 */
using System;

using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils {
    public class ContactLink{
		/// <summary>
		/// A flags value that HasAnyContactSource tests bitwise, so one link can carry several
		/// sources at once.
		/// </summary>
		private ContactSource m_eSource;
		private string m_sID;
		/// <summary>
		/// Only the history constructor sets this; the other constructors leave the enum's default
		/// value.
		/// </summary>
		private HistoryRecord.EnumCallType m_eRecordType;
		private string m_strVoiceMailID = String.Empty;

		public ContactLink(string sID, ContactSource esource, string sSourceName){
			m_sID = sID;
			m_eSource = esource;
			m_sSourceName = sSourceName;
		}
		public ContactLink(string sID, HistoryRecord.EnumCallType eRecordType, string strVMID, ContactSource eSource, string sSourceName){
			m_eRecordType = eRecordType;
			m_sID = sID;
			m_eSource = eSource;
			m_strVoiceMailID = strVMID;
            m_sSourceName = sSourceName;
		}
		/// <summary>
		/// Works like the first constructor, but takes the source and ID arguments in reverse
		/// order; it sets neither a record type nor a voicemail ID.
		/// </summary>
		public ContactLink(ContactSource eSource, string sContactID, string sSourceName){
			m_eSource = eSource;
			m_sID = sContactID;
			m_sSourceName = sSourceName;
		}
		public HistoryRecord.EnumCallType HistoryRecordType{
			get{
				return m_eRecordType;
			}
		}
		public string VoiceMailID{
			get{
				return m_strVoiceMailID;
			}
		}
		public string CallTypeDisplayable{
			get{
				string sDisplayString = String.Empty;
				// Record types outside these four cases leave the string empty.
				switch(m_eRecordType){
					case HistoryRecord.EnumCallType.Outgoing:
						sDisplayString = LocalizableStrings.HistoryRecTo;
						break;
					case HistoryRecord.EnumCallType.Incoming:
						sDisplayString = LocalizableStrings.HistoryRecFrom;
						break;
					case HistoryRecord.EnumCallType.IncomingMissed:
						sDisplayString = LocalizableStrings.HistoryRecMissed;
						break;
					case HistoryRecord.EnumCallType.Redirected:
						sDisplayString = LocalizableStrings.HistoryRecRedirected;
						break;
				}//switch
				// A non-empty voicemail ID overrides the call-type label. For example, an Incoming
				// record with a voicemail ID shows the left-message text instead of the from text.
				if(m_strVoiceMailID != null && m_strVoiceMailID.Length > 0){
					sDisplayString = LocalizableStrings.HistoryRecLeftMessage;
				}
				return sDisplayString;
			}

		}
        public string GroupName
        {
            get
            {
                // When several source bits are set, the first test that matches decides the label,
                // so the order of these checks sets precedence.
                if (HasAnyContactSource(ContactSource.ShareDirUser))
                    return LocalizableStrings.StringActiveLinkSharedContactDirectory;
                else if (HasAnyContactSource(ContactSource.ActiveDirUser))
                    return LocalizableStrings.StringActiveLinkPersonalDirectory;
                else if (HasAnyContactSource(ContactSource.PersonalDir))
                    return LocalizableStrings.StringContactLinkPersonalDirectory;
                else if (HasAnyContactSource(ContactSource.SystemDirAll))
                    return LocalizableStrings.StringContactLinkSystemDirectory;
                else if (HasAnyContactSource(ContactSource.SpeedDial))
                    return LocalizableStrings.StringContactLinkSpeedDial;
                else if (HasAnyContactSource(ContactSource.SystemDL))
                    return LocalizableStrings.StringContactLinkSystemDL;
                else if (HasAnyContactSource(ContactSource.SystemDN))
                    return LocalizableStrings.StringContactLinkSystemDN;
                else if (HasAnyContactSource(ContactSource.External))
                {
                    // External sources are named from the stored source name: two kinds get
                    // localized labels, and any other kind is shown as the raw name returned by
                    // the helper.
                    if (CAS.Api.ContactUpload.Sources.IsOutlookSource(m_sSourceName))
                        return LocalizableStrings.StringContactLinkPersOLContact;
                    else if (CAS.Api.ContactUpload.Sources.IsOutlookPublicSource(m_sSourceName))
                        return LocalizableStrings.StringContactLinkPublicOLContact;
                    else
                        return CAS.Api.ContactUpload.Sources.ToRawSourceName(m_sSourceName);
                }
                else
                    return LocalizableStrings.StringContactLinkOther;
            }
        }

        public ContactSource ContactSource
        {
            get
            {
                return m_eSource;
            }
        }
        public bool HasAnyContactSource(ContactSource eSource)
        {
            // True when at least one bit of the argument is set in the stored source, not only
            // when all of them are; passing None always gives false.
            return ((m_eSource & eSource) != ContactSource.None);
        }
        private string m_sSourceName = "";
        public string SourceName { get { return m_sSourceName; } }

        public string ContactID
		{
			get{return m_sID;}
			// Changing the ID changes both the hash code and equality, so a link used as a key in
			// a hash-based collection should not be changed in place.
			set{m_sID = value;}
		}
		public override int GetHashCode() {
			return m_sID.GetHashCode();
		}

		public override bool Equals(object obj) {
			ContactLink cl = obj as ContactLink;
			if( cl == null ) {
				return false;
			}
			// Source, record type and voicemail ID are ignored, so two links with the same ID
			// compare equal even when they come from different sources; GetHashCode agrees by
			// hashing only the ID.
			return String.Equals( cl.m_sID, m_sID );
		}
    }//class ContactLink
}//namespace 

using System;
using System.Text;
using System.Collections.Generic;

using EvroTro.CAS.Definitions;


namespace EvroTro.PCM.Utils{
    public abstract class DistributionListItem : ContactItem {
        private List<ContactItem> m_memberList = new List<ContactItem>();
        protected DistributionListItem(string sName){
            m_strFullName = sName;
        }
        protected DistributionListItem(string sName, List<ContactItem> listMembers) {
            m_strFullName = sName;
            m_memberList.AddRange(listMembers);
        }
        public bool ContainsMember(ContactItem ci){
            if( ci != null ) {
                foreach( ContactItem cip in m_memberList ) {
                    if( String.Compare(ci.ExtensionOrPDLNumber, cip.ExtensionOrPDLNumber) == 0) {
                        return true;
                    }
                }
            }
			return false;
		}
		public List<ContactItem> Members
		{
			get{return m_memberList;}
		}
    }//class DistributionListItem


    public class PersonalDLItem : DistributionListItem {
        private uint m_recID;
        private uint m_PDLNumber;
        public PersonalDLItem(string name, uint recID, uint pdlNum) : base(name) {
            m_eSource = ContactSource.PersonalDL;
            m_recID = recID;
            m_PDLNumber = pdlNum;
            // The fields provided CANNOT have a lower priority than FieldPriorityEnum.PersonalList since
            // the field will not be displayed.
            AddContactPoint(ContactPointType.PDLNumber, CreatePDLNumber(pdlNum), String.Empty, null, FieldPriorityEnum.PersonalList);
        }

        public PersonalDLItem(string name, uint recID, uint pdlNum, List<ContactItem> memberList) : base(name, memberList){
            m_eSource = ContactSource.PersonalDL;
            m_recID = recID;
            m_PDLNumber = pdlNum;
            // The fields provided CANNOT have a lower priority than FieldPriorityEnum.PersonalList since
            // the field will not be displayed.
            AddContactPoint(ContactPointType.PDLNumber, CreatePDLNumber(pdlNum), String.Empty, null, FieldPriorityEnum.PersonalList);
        }
		public uint RecID {
			get { return m_recID; }
			set { m_recID = value; }
		}
		public uint PDLNum {
			get { return m_PDLNumber; }
		}
		public static string CreatePDLNumber(uint pdlNumber) {
			StringBuilder sb = new StringBuilder();
			sb.Append("#");
			if (pdlNumber < 10) {
				sb.Append("0");
			}
			sb.Append(pdlNumber.ToString());
			return sb.ToString();
		}
    }//class PersonalDLItem


    public class SystemDLItem : DistributionListItem {
        private bool m_bIsBroadcast;
        public SystemDLItem(string name, string strDN, bool bIsBroadcast, List<ContactItem> memberList) : base(name, memberList) {
            m_bIsBroadcast = bIsBroadcast;
            m_strDisplay = name;
            // The fields provided MUST have a priority greater than or equal to
            // FieldPriorityEnum.PersonalList since the field will not be displayed.
            AddContactPoint(ContactPointType.InternalPhoneNumber, strDN, EnumFormatter.Format(FieldPriorityEnum.PersonalList), null, FieldPriorityEnum.PersonalList);
        }

        public SystemDLItem(string name, string strDN, bool bIsBroadcast) : base(name)
        {
            m_bIsBroadcast = bIsBroadcast;
            m_strDisplay = name;
            // The fields provided MUST have a priority greater than or equal to
            // FieldPriorityEnum.PersonalList since the field will not be displayed.
            AddContactPoint(ContactPointType.InternalPhoneNumber, strDN, EnumFormatter.Format(FieldPriorityEnum.PersonalList), null, FieldPriorityEnum.PersonalList);
        }
        public bool IsBroadcast {
            get { return m_bIsBroadcast; }
        }
    }//class SystemDLItem

}//namespace EvroTro.PCM.Utils

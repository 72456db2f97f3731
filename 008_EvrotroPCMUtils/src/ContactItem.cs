using System;
using System.Collections.Generic;
using System.Text;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// This class describes a contact item from any source.
    /// The source can be Personal Contacts, Company Directory or 
    /// Group Directory.
    /// 
    /// A ContactItem is composed of typed contact points that describe
    /// how to connect to that person through various modalities:
    /// instant messaging, telephone, email.
    /// 
    /// The top level properties (Name, Company, Department) are stored
    /// once and shared across the collection of contact points.
    /// 
    /// At the moment, a ContactItem may have any number of contact 
    /// points. Contact points are sorted according to the
    /// IContactPoint.FieldPriority property.
    /// 
    /// Clients are thus required to iterate through the entire contact point
    /// set in order to find the one they want.
    /// </summary>
    public class ContactItem : IContactPoint, ICloneable
    {
        public ContactItem()
        {
        }

        public ContactItem(string sName)
        {
            this.m_strFullName = sName;
            this.GenerateDisplayString();
        }        
        public ContactItem(string sName, string sCompanyName, string sDepartment, ContactSource eSource, ContactDetailFlags eDetailFlags, ContactLink oLink)
        {
            this.m_eDetailFlags = eDetailFlags;
            this.m_eSource = eSource;
            this.m_strFullName = sName;
            this.m_strCompanyName = sCompanyName;
            this.m_strDepartment = sDepartment;
            this.m_oContactLink = oLink;
            this.GenerateDisplayString();
        }
        public ContactItem(string sFirstName, string sMiddleName, string sLastName, string sCompanyName, string sDepartment, ContactSource eSource, ContactDetailFlags eDetailFlags, ContactLink oLink)
        {
            StringBuilder sb = new StringBuilder();
            
            if(sFirstName != null)
                sb.Append(sFirstName);
            
            if(!String.IsNullOrEmpty(sMiddleName))
            {
                if(sb.Length > 0)
                    sb.Append(" ");
                sb.Append(sMiddleName);
            }            
            if(!String.IsNullOrEmpty(sLastName))
            {
                if(sb.Length > 0)
                    sb.Append(" ");
                sb.Append(sLastName);
            }

           

            this.m_eDetailFlags = eDetailFlags;
            this.m_eSource = eSource;
            this.m_strFirstName = sFirstName;
            this.m_strMiddleName = sMiddleName;
            this.m_strLastName = sLastName;
            this.m_strFullName = sb.ToString();
            this.m_strCompanyName = sCompanyName;
            this.m_strDepartment = sDepartment;
            this.m_oContactLink = oLink;
            this.GenerateDisplayString();
        }

        public ContactItem(string sFirstName, string sMiddleName, string sLastName, string sCompanyName, string sDepartment, string sSourceName, string sCategories, string sNativeID, ContactSource eSource, ContactDetailFlags eDetailFlags, ContactLink oLink)
        {
            StringBuilder sb = new StringBuilder();

            if (sFirstName != null)
                sb.Append(sFirstName);

            if (!String.IsNullOrEmpty(sMiddleName))
            {
                if (sb.Length > 0)
                    sb.Append(" ");
                sb.Append(sMiddleName);
            }
            if (!String.IsNullOrEmpty(sLastName))
            {
                if (sb.Length > 0)
                    sb.Append(" ");
                sb.Append(sLastName);
            }



            this.m_eDetailFlags = eDetailFlags;
            this.m_eSource = eSource;
            this.m_strFirstName = sFirstName;
            this.m_strMiddleName = sMiddleName;
            this.m_strLastName = sLastName;
            this.m_strFullName = sb.ToString();
            this.m_strCompanyName = sCompanyName;
            this.m_strDepartment = sDepartment;
            this.m_strCategories = sCategories;
            this.m_strSourceName = sSourceName;
            this.m_oContactLink = oLink;
            this.m_strNativeID = sNativeID;
            this.GenerateDisplayString();
        }
        
       
        public ContactItem(string sName, string sAddy, string sLabel, ContactPointType eType, 
            ContactSource eSource, ContactDetailFlags eDetailFlags, FieldPriorityEnum ePriority)
        {           
            this.m_eDetailFlags = eDetailFlags;
            this.m_eSource = eSource;
            this.m_strFullName = sName;
            this.AddContactPoint(eType, sAddy, sLabel, null, ePriority);
            this.GenerateDisplayString();
        }

        public ContactItem(string sName, string sCompanyName, string sDepartment,string sAddy, string sLabel, 
            ContactPointType eType, ContactSource eSource, ContactDetailFlags eDetailFlags, FieldPriorityEnum ePriority)
        {
            this.m_eDetailFlags = eDetailFlags;
            this.m_eSource = eSource;
            this.m_strFullName = sName;
            this.m_strCompanyName = sCompanyName;
            this.m_strDepartment = sDepartment;
            this.AddContactPoint(eType, sAddy, sLabel, null, ePriority);
            this.GenerateDisplayString();
        }


        public ContactItem(HistoryRecord rec)
        {
            this.m_strFullName = rec.Name;
            this.AddContactPoint(rec.ContactPointType, rec.PhoneNumber, null, null, FieldPriorityEnum.uiLabelPreference_SIZE);
            this.GenerateDisplayString();
        }

        public ContactItem(VoiceMessage message)
        {
            this.m_strFullName = message.SenderName;
            this.AddContactPoint(message.ContactPointType, message.Sender.Number, null, null, FieldPriorityEnum.uiLabelPreference_SIZE);
            this.GenerateDisplayString();
        }

        public ContactItem(VoiceMessage.Party party)
        {
            this.m_strFullName = party.Name;
            if (party.NumberPrivate)
            {
                this.m_eDetailFlags = ContactDetailFlags.Private;
                this.AddContactPoint(ContactPointType.InternalPhoneNumber, party.CanonicalNumber, null, null, FieldPriorityEnum.uiLabelPreference_SIZE);                
            }
            else
                this.AddContactPoint(EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.IsExtensionPhoneNumber(party.Number) ?
                    ContactPointType.InternalPhoneNumber : ContactPointType.ExternalPhoneNumber,
                    party.Number, null, null, FieldPriorityEnum.uiLabelPreference_SIZE);
            this.GenerateDisplayString();
        }

        public ContactItem(string sName, bool bPrivateNumber, string sNumber)
        {
            this.m_strFullName = sName;
            if (bPrivateNumber) this.m_eDetailFlags = ContactDetailFlags.Private;
            this.AddContactPoint(ContactPointType.InternalPhoneNumber, sNumber, null, null, FieldPriorityEnum.uiLabelPreference_SIZE);
            this.GenerateDisplayString();
        }

        public void AddPhoneNumber(string sNumber, string sLabel, FieldPriorityEnum ePriority)
        {
            var oPhone = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(sNumber, false);
            if (oPhone != null && oPhone.IsExtension)
                this.AddContactPoint(ContactPointType.InternalPhoneNumber, sNumber, sLabel, oPhone.ExtPrefix, ePriority);
            else if (oPhone != null)
                this.AddContactPoint(ContactPointType.ExternalPhoneNumber, sNumber, sLabel, null, ePriority);
        }

        public void AddEmail(string sAddr, string sLabel, FieldPriorityEnum ePriority)
        {
            this.AddContactPoint(ContactPointType.Email, sAddr, sLabel, null, ePriority);
        }

        public void AddIM(string sAddr, string sLabel, FieldPriorityEnum ePriority)
        {
            this.AddContactPoint(ContactPointType.Sip, sAddr, sLabel, null, ePriority);            
        }

        protected static int CompareCPByPriority(IContactPoint icp1, IContactPoint icp2)
        {
            ContactPoint cp1 = icp1 as ContactPoint;
            ContactPoint cp2 = icp2 as ContactPoint;
            if (cp1 == null && cp2 == null)
                return 0;
            if (cp1 == null) return -1; // Is smaller
            if (cp2 == null) return 1;  // Is larger
            if (cp1.FieldPriority == cp2.FieldPriority)
                return 0;
            return cp1.FieldPriority > cp2.FieldPriority ? 1 : -1;
        }


        /// <summary>
        /// This function is a factory that creates the correct ContactPoint derivation
        /// for the given input data. Currently SipContactPoints and 
        /// ExtensionContactPoints are supported.
        /// </summary>
        public void AddContactPoint(ContactPointType eType, string sAddy, string sLabel, string sPrefix , FieldPriorityEnum ePriority)
        {
            ContactPoint cp = null;
            switch (eType)
            {
                case ContactPointType.Sip:
                    cp = new SipContactPoint(this, sAddy, sLabel, sPrefix, ePriority);                    
                    break;
                case ContactPointType.InternalPhoneNumber:
                    string sExt = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AsExtension(sAddy);
                    if(!string.IsNullOrEmpty(sExt))
                        cp = new ExtensionContactPoint(this, sExt, sLabel, sPrefix, ePriority);
                    break;
            }

            if (cp == null)
                cp = new ContactPoint(this, eType, sAddy, sLabel, sPrefix, ePriority);
             
            m_listContactPoints.Add(cp);
            m_listContactPoints.Sort(new Comparison<IContactPoint>(CompareCPByPriority));
        }

        /// <summary>
        /// This function is a factory that creates the correct ContactPoint derivation
        /// for the given input data. Currently SipContactPoints and 
        /// ExtensionContactPoints are supported.
        /// </summary>
        public void AddContactPoint(ContactPointType eType, string sAddy, string sLabel, string sPrefix, FieldPriorityEnum ePriority, int nSearchID, FlagsFindFeatures eFeatures, CASPresence oPres )
        {
            ContactPoint cp = null;
            switch (eType)
            {
                case ContactPointType.Sip:
                    cp = new SipContactPoint(this, sAddy, sLabel, sPrefix, ePriority);
                    break;
                case ContactPointType.InternalPhoneNumber:
                    string sExtension = sAddy;
                    cp = new ExtensionContactPoint(this, sExtension, sLabel, sPrefix, ePriority, oPres, eFeatures);
                    break;
            }

            if (cp == null)
                cp = new ContactPoint(this, eType, sAddy, sLabel, sPrefix, ePriority, eFeatures);
            
            cp.Id = nSearchID;

            m_listContactPoints.Add(cp);
            m_listContactPoints.Sort(new Comparison<IContactPoint>(CompareCPByPriority));
        }

        private void GenerateDisplayString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.m_strFullName);
            if (!String.IsNullOrEmpty(this.m_strCompanyName))
            {
                sb.Append(": ");
                sb.Append(this.m_strCompanyName);
            }
            if (!String.IsNullOrEmpty(this.m_strDepartment))
            {
                sb.Append(": ");                
                sb.Append(this.m_strDepartment);
            }
            
            this.m_strDisplay = sb.ToString();
        }
        #region Child100 properties

        // Make a copy of the list for external objects to prevent the client
        // from having direct access to our internal structures. If clients 
        // require direct access, ensure that the client agrees that they may
        // modifiy the underlying object.
        public IList<IContactPoint> ContactPoints
        {
            get
            {
                List<IContactPoint> lisCopy = new List<IContactPoint>();
                lisCopy.AddRange(m_listContactPoints);
                return lisCopy;
            }
        }

        public IContactPoint DefaultContactPoint
        {
            get
            {                                
                return m_listContactPoints.Count > 0 ?
                    m_listContactPoints[0] : null;
            }
        }

        public Int32 ContactPointCount
        {
            get { return this.m_listContactPoints.Count; }
        }

        public String Name
        {
            get
            {
                return this.m_strFullName;
            }
        }

        public String FirstName
        {
            get
            {
                return this.m_strFirstName;
            }
        }

        public String MiddleName
        {
            get
            {
                return this.m_strMiddleName;
            }
        }

        public String LastName
        {
            get
            {
                return this.m_strLastName;
            }
        }

        public String FirstAndMiddleName
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(m_strFirstName);
                if (!string.IsNullOrEmpty(m_strMiddleName))
                {
                    if (sb.Length > 0)
                        sb.Append(" ");
                    sb.Append(m_strMiddleName);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Just like LastName, but will return Name if no LastName has been set.
        /// </summary>
        public String LastNameOrName
        {
            get
            {
                return (String.IsNullOrEmpty(m_strLastName)
                    && String.IsNullOrEmpty(m_strFirstName) 
                    && String.IsNullOrEmpty(m_strMiddleName)) ?
                    this.m_strFullName : this.m_strLastName;
            }
        }

        public bool HasFirstMiddleOrLastName
        {
            get
            {
                if (!String.IsNullOrEmpty(this.m_strLastName))
                    return true;
                if (!String.IsNullOrEmpty(this.m_strFirstName))
                    return true;
                if (!String.IsNullOrEmpty(this.m_strMiddleName))
                    return true;
                return false;
            }
        }

        public String CompanyName
        {
            get
            {
                return this.m_strCompanyName;
            }
        }

        public String Department
        {
            get
            {
                return this.m_strDepartment;
            }
        }

        public String Categories
        {
            get
            {
                return this.m_strCategories;
            }
        }

        public string NativeID
        {
            get { return m_strNativeID; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.m_strFullName);
            IContactPoint cpFirst = this.DefaultContactPoint;
            if (cpFirst != null)
            {
                string cpString = cpFirst.ToString();

                if(sb.Length > 0 && !String.IsNullOrEmpty(cpString))
                    sb.Append(" : ");                
                
                sb.Append(cpString);
            }
            return sb.ToString();
        }

        /// <summary>
        /// An optimized version of ToString that's a bit more flexible in how it 
        /// displays items.
        /// </summary>
        public String DisplayString
        {
            get
            {
                return this.m_strDisplay;
            }
        }

        /// <summary>
        /// Returns the source link data for this object. Some item bases won't 
        /// have any link information, so don't assume that this won't be null.
        /// </summary>
        public ContactLink ContactLink
        {
            get
            {
                return this.m_oContactLink;
            }
        }

        /// <summary>
        /// Returns the first contact point whose label matches sFieldName.
        /// </summary>
        private IContactPoint GetAddressFieldCP(string sFieldName)
        {
            foreach (IContactPoint icp in this.m_listContactPoints)
            {
                if (icp.Label.Equals(sFieldName))
                {
                    return icp;
                }
            }
            return null;
        }

        public string ExtensionOrPDLNumber
        {
            get
            {
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    ContactPointType eType = icp.ContactPointType;
                    if ((eType == ContactPointType.PDLNumber) || (eType == ContactPointType.InternalPhoneNumber))
                    {
                        return icp.Address;
                    }
                }
                return null;
            }
        }

        public string Extension
        {
            get
            {
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    if (icp.ContactPointType == ContactPointType.InternalPhoneNumber)
                    {
                        return icp.Address;
                    }
                }
                return null;
            }
        }

        public IExtensionContactPoint DefaultExtensionContactPoint
        {
            get
            {
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    IExtensionContactPoint ecp = icp as IExtensionContactPoint;
                    if (ecp != null)
                        return ecp;
                }
                return null;
            }
        }

        public String DefaultPhoneNumber
        {
            get
            {
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    ContactPointType eType = icp.ContactPointType;
                    if ((eType == ContactPointType.ExternalPhoneNumber) || (eType == ContactPointType.InternalPhoneNumber))
                    {
                        return icp.Address;
                    }
                }
                return null;
            }
        }

        public IContactPoint DefaultPhoneNumberContactPoint
        {
            get
            {
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    ContactPointType eType = icp.ContactPointType;
                    if ((eType == ContactPointType.ExternalPhoneNumber) || (eType == ContactPointType.InternalPhoneNumber))
                    {
                        return icp;
                    }
                }
                return null;
            }
        }

        public ISipContactPoint DefaultSipContactPoint
        {
            get
            {
                // Sort order may have changed, so go fishing again. Could be slow, but in practice
                // we only enumerate 2 or 3 items at most, so there is small room for speed optimization
                // here.
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    if (icp.ContactPointType == ContactPointType.Sip)
                    {
                        SipContactPoint scp = icp as SipContactPoint;
                        if(scp != null) return scp;
                    }
                }
                return null;
            }
        }

        public String DefaultSipUrl
        {
            get
            {
                // This is the default Sip url, so we should sort by our sort prefs to make sure
                // we return the one that we think is most relevant. We want the first one that
                // is a SIP url in the context of the sorted ContactPoints.

                // Sort order may have changed, so go fishing again. Could be slow, but in practice
                // we only enumerate 2 or 3 items at most, so there is small room for speed optimization
                // here.
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    if (icp.ContactPointType == ContactPointType.Sip)
                    {
                        return icp.Address;
                    }
                }
                return null;
            }
        }

        public IContactPoint DefaultEmailContactPoint
        {
            get
            {
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    if (icp.ContactPointType == ContactPointType.Email)
                    {
                        return icp;
                    }
                }
                return null;
            }
        }

        public String DefaultEmail
        {
            get
            {
                // Sort order may have changed, so go fishing again. Could be slow, but in practice
                // we only enumerate 2 or 3 items at most, so there is small room for speed optimization
                // here.
                foreach (IContactPoint icp in this.m_listContactPoints)
                {
                    if (icp.ContactPointType == ContactPointType.Email)
                    {
                        return icp.Address;
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Returns the address of the first contact point whose label matches sFieldName,
        /// or an empty string.
        /// </summary>
        public String GetAddressField(string sFieldName)
        {
            IContactPoint cp = GetAddressFieldCP(sFieldName);
            return (cp != null) ? cp.Address : "";
        }

        /// <summary>
        /// Returns all contact points whose label matches sFieldName.
        /// </summary>
        public List<IContactPoint> GetAllAddressFieldsOfType(string sFieldName)
        {
            List<IContactPoint> listFound = new List<IContactPoint>();
            foreach (IContactPoint icp in this.m_listContactPoints)
            {
                if (icp.Label.Equals(sFieldName))
                {
                    listFound.Add(icp);
                }
            }
            return listFound;
        }

        /// <summary>
        /// Returns the addresses of all contact points whose label matches sFieldName,
        /// separated by commas.
        /// </summary>
        public string GetAllAddressFieldsOfTypeAsString(string sFieldName)
        {
            List<IContactPoint> icpFound = GetAllAddressFieldsOfType(sFieldName);
            StringBuilder sb = new StringBuilder();
            bool first = true;
            foreach (IContactPoint icp in icpFound)
            {
                if (!first)
                {
                    sb.Append(", ");
                }
                else
                    first = false;
                sb.Append(icp.Address);               
            }
            return sb.ToString();
        }

        public string GetDisplayableAddressFields(string sFieldName)
        {
            StringBuilder sb = new StringBuilder();
            List<IContactPoint> icpFound = GetAllAddressFieldsOfType(sFieldName);
            
            bool first = true;
            foreach (IContactPoint icp in icpFound)
            {
                string sAddr;
                switch (icp.ContactPointType)
                {
                    case ContactPointType.ExternalPhoneNumber:
                    case ContactPointType.InternalPhoneNumber:
                        sAddr = icp.Address;
                        EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject poNumber = 
                            EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(icp.Address, false);
                        if (poNumber != null) 
                            sAddr = poNumber.Displayable;
                        break;
                    default:
                        sAddr = icp.Address;
                        break;
                }
                if (!first)
                {
                    sb.Append(", ");
                }
                else
                    first = false;
                sb.Append(sAddr);
            }
            return sb.ToString();
        }

        /// <summary>
        ///  This function returns the address formatted to work in LDAP queries / Directory
        ///  entry. 
        /// </summary>
        public String GetAddressFieldAddressBookFormat(string sFieldName)
        {
            IContactPoint cp = GetAddressFieldCP(sFieldName);
            if (cp != null)
            {
                switch (cp.ContactPointType)
                {
                    case ContactPointType.ExternalPhoneNumber:
                    case ContactPointType.InternalPhoneNumber:
                        return EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AsCanonicalOrExtension(cp.Address);
                    default:
                        return cp.Address;
                }
            }
            return "";
        }

        /// <summary>
        /// Because multiple search types return similar data (for example, both Email
        /// and Sip searches return Sip contact points) we need a method to identify 
        /// points that are of a particular type that match the search. This function does
        /// this.
        /// </summary>
        public IContactPoint GetContactPointWithAddress(ContactPointType eType, string sAddress)
        {
            if (!String.IsNullOrEmpty(sAddress))
            {                
                // Need to enumerate all the contact points to find the one we want. This could be
                // slowish, but We don't really expect a bunch of contact points in the typical use 
                // case, so maybe the linear search won't be too slow.
                // Note: just because this number was found with a particular search mode does not
                // imply that it will be findable with a different search mode. This is particular
                // important for number searches. Where number searches may seach for 7 char 
                // dialable extensions, Find Phone / Call Here may not find them, and instead may
                // find a user qualified number (with area and country code included) that is 
                // stored in the DB as a User Qualified number. For this to work, we will first
                // seach for the correct contact point type (Internal/External) and then see if and 
                // of the points of that type match the search term.
                foreach (ContactPoint cp in this.ContactPoints)
                {
                    if (cp.ContactPointType == eType)
                    {
                        if (eType == ContactPointType.ExternalPhoneNumber || eType == ContactPointType.InternalPhoneNumber)
                        {                            
                            if (EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AreSamePhoneNumber(sAddress, cp.Address)) // hopefully this handles all cases of tel numbers
                            {
                                return cp;
                            }
                        }
                        else
                        {
                            if (sAddress.Equals(cp.Address)) // hopefully this handles any other addresses we support down the road
                            {
                                return cp;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This function is used to find the name of a stored contact that matches the dialed number.
        /// This will include both Directory contacts (Internal/External numbers, based on phone number parsing
        /// but also One off contacts through the Personal contact photo system. This second part is why this
        /// funciton is needed: the parsable phone numbers are so that we can dial the number, but we should
        /// not assume that a PhoneNumberObject is external if the three digit code is not a defined internal
        /// store.
        /// </summary>
        public IContactPoint GetContactPointWithPhoneNumber(string sNumber)              
        {          
            IContactPoint cp = GetContactPointWithAddress(ContactPointType.ExternalPhoneNumber, sNumber);                        
            if (cp == null)
            {
                cp = GetContactPointWithAddress(ContactPointType.InternalPhoneNumber, sNumber);
            }
            return cp;
        }

        /// <summary>
        /// A display safe string of the group name to which this belongs.
        /// </summary>
        public string GroupName
        {
            get
            {
                if (this.m_oContactLink != null)
                {
                    return this.m_oContactLink.GroupName;
                }
                else
                {
                    return EvroTro.PCM.Utils.Properties.LocalizableStrings.StringContactLinkOther;
                }
            }
        }

        public bool AllowBuddyLink
        {
            get
            {
                return ((this.m_eDetailFlags & ContactDetailFlags.CanUseForBuddy) 
                    == ContactDetailFlags.CanUseForBuddy);
            }
        }

        #endregion

        #region Child110 properties

        public ContactSource ContactSource
        {
            get { return this.m_eSource; }
        }

        public bool HasAnyContactSource(ContactSource eSource)
        {
            return (m_eSource & eSource) != 0;
        }

        public ContactDetailFlags ContactDetailFlags
        {
            get { return this.m_eDetailFlags; }
        }

        public bool Private
        {
            get
            {
                // Private is complicated. We've made a compromise here. The rules are:
                // CAS-* are all shareable unless flagged private.
                // WIAL_* are never shareable.
                // Personal are only importable (shareable) if flagged CanUseForBuddy.
                return ((this.m_eDetailFlags & ContactDetailFlags.Private) == ContactDetailFlags.Private);
            }
        }

        public string ContactSourceName
        {
            get { return this.m_strSourceName; }
            set { this.m_strSourceName = value; }
        }

        #endregion

        #region GenericOverrides

        public string QuickHash()
        {
            StringBuilder build = new StringBuilder(m_eSource.ToString());
            build.Append(m_strDisplay);
            return build.ToString();
        }

        static int _debugTotalHashCalls = 0; // these are simply for debugging
        static int _debugQuickHashHits = 0;
        static int _debugTotalMatches = 0;

        public override int GetHashCode()
        {
            return QuickHash().GetHashCode();
        }



        public override bool Equals(Object obj)
        {
            _debugTotalHashCalls++;
            if (this == obj)
                return true;
            
            if (obj == null)
                return false;

            ContactItem ci = obj as ContactItem;
            if (ci == null)
                return false;

            if (GetHashCode() != obj.GetHashCode())
            {
                return false;
            }
            _debugQuickHashHits++;

            ContactLink UsThem = ContactLink;
            ContactLink ThemUs = ci.ContactLink;

            if (UsThem != null && ThemUs == null)
                return false;
            if (UsThem == null && ThemUs != null)
                return false;
            if (UsThem != null && ThemUs != null && UsThem.ContactID != ThemUs.ContactID)
                return false;

            // We can accelerate the 'true' comparison here by checking
            // the cheap conditions first. But, we can't optimize the negative
            // case which is fairly expensive.
            if (ContactPoints.Count != ci.ContactPoints.Count)
                return false;

            foreach (IContactPoint CpUs in ContactPoints)
            {
                if (!ci.ContactPointExists(CpUs))
                    return false;
            }

            _debugTotalMatches++;
            return true;
        }

        bool ContactPointExists(IContactPoint CpIn) // IN notation used b/c 'in' is a c# keyword
        {
            foreach (IContactPoint CpMine in ContactPoints)
            {
                if (CpMine.Address == CpIn.Address && CpMine.ContactPointType == CpIn.ContactPointType
                    && CpMine.Label == CpIn.Label && CpMine.Name == CpIn.Name)
                {
                    return true;
                }
            }

            return false;
        }
        ContactPointType IContactPoint.ContactPointType
        {
            get { return DefaultContactPoint.ContactPointType; }
        }

        String IContactPoint.Address
        {
            get { return DefaultContactPoint.Address; }
        }

        String IContactPoint.Name
        {
            get { return DefaultContactPoint.Name; }
        }

        String IContactPoint.Label
        {
            get { return DefaultContactPoint.Label; }
        }

        FieldPriorityEnum IContactPoint.FieldPriority 
        {
            get { return DefaultContactPoint.FieldPriority; }
        }

        FlagsFindFeatures IContactPoint.Features
        {
            get { return DefaultContactPoint.Features; }
        }

        public Object Clone()
        {
            ContactItem ci = new ContactItem();
            ci.m_eSource = m_eSource;
            ci.m_eDetailFlags = m_eDetailFlags;
            ci.m_strFirstName = m_strFirstName;
            ci.m_strMiddleName = m_strMiddleName;
            ci.m_strLastName = m_strLastName;
            ci.m_strFullName = m_strFullName;
            ci.m_strCompanyName = m_strCompanyName;
            ci.m_strDepartment = m_strDepartment;
            ci.m_strSourceName = m_strSourceName;
            ci.m_strCategories = m_strCategories;
            ci.m_strNativeID = m_strNativeID;
            ci.m_oContactLink = m_oContactLink;
            ci.GenerateDisplayString();

            foreach (IContactPoint icp in m_listContactPoints)
            {
                ContactPoint cp = icp as ContactPoint;
                if (cp != null)
                {
                    ci.AddContactPoint(cp.ContactPointType, cp.Address, cp.Label, cp.PrefixHideBy, cp.FieldPriority);
                }
                else
                {
                    ci.AddContactPoint(icp.ContactPointType, icp.Address, icp.Label, null, icp.FieldPriority);
                }
            }

            return ci;
        }
        #endregion

        #region Data

        protected ContactSource m_eSource;
        protected ContactDetailFlags m_eDetailFlags;
        protected ContactLink m_oContactLink;
        protected string m_strSourceName = "";
        protected string m_strFirstName = "";
        protected string m_strMiddleName = "";
        protected string m_strLastName = "";
        protected string m_strFullName = "";
        protected string m_strCompanyName = "";
        protected string m_strDepartment = "";
        protected string m_strDisplay = "";
        protected string m_strCategories = "";
        protected string m_strNativeID = "";
        protected List<IContactPoint> m_listContactPoints = new List<IContactPoint>();
        #endregion

        #region test

        public String Id
        {
            get
            {
                return m_oContactLink != null ? m_oContactLink.ContactID : "";

            }
        }

        #endregion
    }
}

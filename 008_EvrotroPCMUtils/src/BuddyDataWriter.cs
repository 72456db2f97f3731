using System;

using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// This class represents a BuddyData object whose information is taken from a contact.
    /// This is used by the AddBuddyForm for Add/Edit and should not
    /// be confused with the IQuickDialerListItem it represents in the dialog window list.
    /// </summary>
    public class BuddyDataWriter : BuddyData
    {
        public BuddyDataWriter(BuddyData bd)
            : base(bd)
        {
            m_ci = bd.LinkedContactItem;
        }
        public BuddyDataWriter(ContactItem ci)
        {
            m_nBuddyID = 0;
            m_ci = ci;
            SetName(ci.Name);
            m_sPhoneNumber = ci.DefaultPhoneNumber;
            m_sSipUrl = ci.DefaultSipUrl;
            m_bPrivate = ci.Private;
            ApplyContactItemData(ci);

            GenerateSipAndExtContactPoints();

            foreach (IContactPoint cp in ci.ContactPoints)
            {
                ContactPointType type = cp.ContactPointType;
                if (type == ContactPointType.ExternalPhoneNumber || type == ContactPointType.InternalPhoneNumber)
                {
                    if (string.IsNullOrEmpty(m_sFieldNamePhone))
                    {
                        // we are doing this to help us finigure out which phone number field is
                        // meant to be dialed when this buddy entry is activated.
                        // we default to the first field name we can find and stuff it in.
                        m_sFieldNamePhone = cp.Label;
                    }
                }
            }
        }
        public BuddyDataWriter(ContactItem ci,
                               string sFirstName,
                               string sLastName,
                               string sNumber,
                               string sSipUrl,
                               string sFieldNamePhone,
                               string sFieldNameSIPURL,
                               int nBuddyID)
        {
            m_nBuddyID = nBuddyID;
            m_ci = ci;
            m_sFirstName = sFirstName;
            m_sLastName = sLastName;
            SetName(sFirstName, sLastName);
            m_bPrivate = ci.Private;
            m_sPhoneNumber = sNumber;
            m_sSipUrl = sSipUrl;

            // Keep track of the desginated phone field that is linked to this 
            // buddy by name (to help us differentiate entries when the contact
            // has lots of phone fields)
            m_sFieldNamePhone = sFieldNamePhone;

            // Store Link
            m_oContactLink = ci.ContactLink;
            CompanyName = ci.CompanyName;
            Department = ci.Department;

            GenerateSipAndExtContactPoints();
        }
        private void ApplyContactItemData(ContactItem ci)
        {
            if (null != ci)
            {
                m_sFirstName = ci.FirstName;
                if (!String.IsNullOrEmpty(ci.MiddleName))
                {
                    if (!String.IsNullOrEmpty(m_sFirstName))
                    {
                        m_sFirstName += " ";
                    }
                    m_sFirstName += ci.MiddleName;
                }
                m_sLastName = ci.LastName;
                // Store Link
                m_oContactLink = ci.ContactLink;
            }
            else
            {
                ShoreTrace.TraceLn("BuddyData.ApplyContactItemData - ci = null");
            }

        }
        private ContactItem m_ci;

        public override ContactItem LinkedContactItem
        {
            get
            {
                if (null != m_ci)
                {
                    return m_ci;
                }
                else
                {
                    return base.LinkedContactItem;
                }
            }
        }
        private int m_nWriterID;
        public int WriteID
        {
            get { return m_nWriterID; }
            set { m_nWriterID = value; }
        }
        public int TempBuddyID
        {
            get { return m_nBuddyID; }
            set { m_nBuddyID = value; }
        }
    }
}

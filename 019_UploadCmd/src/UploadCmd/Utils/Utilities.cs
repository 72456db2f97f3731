using Microsoft.Office.Interop.Outlook;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using EvroTro.CAS.Api.ContactUpload;
using System.Management;
using EvroTro;
using EvroTro.Tracing;

namespace UploadCmd.Utils
{
    // The Utilities class aggregates objects and methods useful for the upload app, 
    // including the CAS API methods.
    public class Utilities
    {
        #region Constants
        public const String AssemblyTitle = "Elderix Contact Upload Add-in";
        #endregion

        #region Class methods

        #region Regular
        private static String Assign(String str)
        {
            return (str != null) ? str : "";
        }


        /// <summary>
        /// This method returns the actual email address of a contact. If the email type is not SMTP,
        /// Outlook resolves the address to the primary SMTP address of the Exchange user. If that fails,
        /// it returns the email as passed in.
        /// </summary>
        /// <param name="otl">Instance of Outlook NameSpace</param>
        /// <param name="email">The email address of the contact</param>
        /// <param name="emailtype">The email type of the address</param>
        /// <param name="nCount">Incremented for each address that was resolved</param>
        /// <returns>The actual email address of the contact, or email as passed in</returns>
        private static String GetEmailAddress(NameSpace otl, String email, String emailtype, ref int nCount)
        {
            if (String.IsNullOrEmpty(email))
                return email;

            if (String.IsNullOrEmpty(emailtype))
                return email;

            if (0 == String.Compare(emailtype, "SMTP", true))
                return email;

            String orgEmail = email;
            try
            {

                // Outlook took care of the contact of adding the email type.
                // As long as we need the real email address, we just need to add
                // the proper display style to the end of it.  By letting Outlook to figure out the
                // mail address, we don't couple our code to the contact API of Outlook 
                // (in cases on the contact APIs were to change).
                Recipient rp = otl.CreateRecipient(email);
                rp.Resolve();
                if (rp.Resolved)
                {
                    AddressEntry ae = rp.AddressEntry;
                    ExchangeUser eu = ae.GetExchangeUser();
                    email = eu.PrimarySmtpAddress;
                    if (Marshal.IsComObject(ae))
                    {
                        Marshal.ReleaseComObject(ae);
                    }
                    if (Marshal.IsComObject(eu))
                    {
                        Marshal.ReleaseComObject(eu);
                    }
                    nCount++;
                }
                if (Marshal.IsComObject(rp))
                {
                    Marshal.ReleaseComObject(rp);
                }
            }
            catch (System.Exception e)
            {
                ShoreTrace.TraceLn("Exception while converting email: " + orgEmail);
                ShoreTrace.TraceLn("Content " + e);
                ShoreTrace.TraceLn("Resulting email: " + email);
                return orgEmail;
            }

            return email;
        }


        /// <summary>
        /// Sets the information from a contact to a ContactData object.
        /// </summary>
        /// <param name="cd">A ContactData object to be filled by the contact.</param>
        /// <param name="contact">A contact from Outlook.</param>
        /// <returns>A ContactData object encapsulating the contact.</returns>
        public static ContactData SetContactData(ContactData cd, ContactItem contact)
        {
            cd.m_sContactId = Assign(contact.EntryID);
            cd.m_s1stName = Assign(contact.FirstName);
            cd.m_sMidName = Assign(contact.MiddleName);
            cd.m_sLastName = Assign(contact.LastName);
            cd.m_sCompany = Assign(contact.CompanyName);
            cd.m_sCategories = Assign(contact.Categories);
            cd.m_sDepartment = Assign(contact.Department);
            cd.m_sTitle = Assign(contact.JobTitle);
            // Deal with Address issue: [Multiple addresses problem]
            // Office has a limitation of a max of three addresses per contact and all of these addresses 
            // can not be of one single type.  So user must choose different types like business, home or 
            // other.  To handle this case, we have modification, which depends on the Address Type:
            // a. Business type: use the business address.
            // b. Home type: use the home address.
            // c. Other type: use the other address (defined by office).
            if (!String.IsNullOrEmpty(contact.BusinessAddress))
            {
                // Business type
                cd.m_sStreet = Assign(contact.BusinessAddressStreet);
                cd.m_sCity = Assign(contact.BusinessAddressCity);
                cd.m_sState = Assign(contact.BusinessAddressState);
                cd.m_sCountry = Assign(contact.BusinessAddressCountry);
                cd.m_sPostalCode = Assign(contact.BusinessAddressPostalCode);
            }
            else if (!String.IsNullOrEmpty(contact.HomeAddress))
            {
                // Home type
                cd.m_sStreet = Assign(contact.HomeAddressStreet);
                cd.m_sCity = Assign(contact.HomeAddressCity);
                cd.m_sState = Assign(contact.HomeAddressState);
                cd.m_sCountry = Assign(contact.HomeAddressCountry);
                cd.m_sPostalCode = Assign(contact.HomeAddressPostalCode);
            }
            else if (!String.IsNullOrEmpty(contact.OtherAddress))
            {
                // Other type
                cd.m_sStreet = Assign(contact.OtherAddressStreet);
                cd.m_sCity = Assign(contact.OtherAddressCity);
                cd.m_sState = Assign(contact.OtherAddressState);
                cd.m_sCountry = Assign(contact.OtherAddressCountry);
                cd.m_sPostalCode = Assign(contact.OtherAddressPostalCode);
            }
            return cd;
        }

        /// <summary>
        /// Creates a ContactData object from a contact.
        /// </summary>
        /// <param name="otl">Instance of Outlook NameSpace</param>
        /// <param name="contact">Contact from Outlook.</param>
        /// <returns>A ContactData object encapsulating the contact.</returns>
        public static ContactData CASContactFromOutlookContact(NameSpace otl, ContactItem contact, ref int nCount)
        {
            ShoreTrace.TraceLn("CASContactFromOutlookContact nCount:" + nCount);
            ContactData cd = new ContactData();
            cd = SetContactData(cd, contact);

            if (String.IsNullOrEmpty(cd.m_sContactId))
            {
                ShoreTrace.TraceLn(String.Format("CASContactFromOutlookContact Skipped contact {0}. Empty ID.", cd.GetLoggableString()));
                return null;
            }

            if (String.IsNullOrEmpty(cd.m_s1stName) && String.IsNullOrEmpty(cd.m_sLastName) && String.IsNullOrEmpty(cd.m_sCompany))
            {
                ShoreTrace.TraceLn(String.Format("CASContactFromOutlookContact Contact {0} has no meaningful names. Skipped.", cd.GetIdAndDigest()));
                return null;
            }
            // Email addresses

            String email = GetEmailAddress(otl, contact.Email1Address, contact.Email1AddressType, ref nCount);
            if (!String.IsNullOrEmpty(email))
                cd.AddContactPoint(
                 new ContactPoint(email, EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Email1));

            email = GetEmailAddress(otl, contact.Email2Address, contact.Email2AddressType, ref nCount);
            if (!String.IsNullOrEmpty(email))
                cd.AddContactPoint(
                 new ContactPoint(email, EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Email2));

            email = GetEmailAddress(otl, contact.Email3Address, contact.Email3AddressType, ref nCount);
            if (!String.IsNullOrEmpty(email))
                cd.AddContactPoint(
                 new ContactPoint(email, EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Email3));

            // IM Addresses
            if (!String.IsNullOrEmpty(contact.IMAddress))
                cd.AddContactPoint(
                 new ContactPoint(contact.IMAddress,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_IM));

            // Phone numbers
            if (!String.IsNullOrEmpty(contact.BusinessTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.BusinessTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_BusinessPhone));

            if (!String.IsNullOrEmpty(contact.Business2TelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.Business2TelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Business2));

            if (!String.IsNullOrEmpty(contact.HomeTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.HomeTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_HomePhone));

            if (!String.IsNullOrEmpty(contact.Home2TelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.Home2TelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Home2));

            if (!String.IsNullOrEmpty(contact.MobileTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.MobileTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Mobile));

            if (!String.IsNullOrEmpty(contact.PagerNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.PagerNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Pager));

            if (!String.IsNullOrEmpty(contact.BusinessFaxNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.BusinessFaxNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_BusinessFax));

            if (!String.IsNullOrEmpty(contact.CarTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.CarTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Car));

            if (!String.IsNullOrEmpty(contact.CallbackTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.CallbackTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Callback));

            if (!String.IsNullOrEmpty(contact.AssistantTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.AssistantTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Assistant));

            if (!String.IsNullOrEmpty(contact.CompanyMainTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.CompanyMainTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_CompanyMain));

            if (!String.IsNullOrEmpty(contact.HomeFaxNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.HomeFaxNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_HomeFax));

            if (!String.IsNullOrEmpty(contact.ISDNNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.ISDNNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_ISDN));

            if (!String.IsNullOrEmpty(contact.OtherFaxNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.OtherFaxNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_OtherFax));

            if (!String.IsNullOrEmpty(contact.OtherTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.OtherTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_OtherPhone));

            if (!String.IsNullOrEmpty(contact.RadioTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.RadioTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Radio));

            if (!String.IsNullOrEmpty(contact.TelexNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.TelexNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Telex));

            if (!String.IsNullOrEmpty(contact.TTYTDDTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.TTYTDDTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_TTYTDD));

            if (!String.IsNullOrEmpty(contact.PrimaryTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.PrimaryTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_PrimaryPhone));

            if (cd.NoCP)
            {
                ShoreTrace.TraceLn(String.Format("Contact {0} has no contact points. Skipped.", cd.GetLoggableString()));
                return null;
            }

            return cd;
        }

        #region Convert Email
        /// <summary>
        /// Converts an email address to its SMTP form, or returns it as passed in.
        /// </summary>
        /// <param name="otl">Instance of Outlook NameSpace</param>
        /// <param name="email">The email address of the contact</param>
        /// <param name="emailtype">The email type of the address</param>
        /// <returns>The actual email address of the contact, or email as passed in</returns>
        private static String GetEmailAddress(NameSpace otl, String email, String emailtype)
        {
            if (String.IsNullOrEmpty(email))
                return email;

            if (String.IsNullOrEmpty(emailtype))
                return email;

            if (0 == String.Compare(emailtype, "SMTP", true))
                return email;

            String orgEmail = email;
            try
            {

                // Outlook took care of the contact of adding the email type.
                // As long as we need the real email address, we just need to add
                // the proper display style to the end of it.  By letting Outlook to figure out the
                // mail address, we don't couple our code to the contact API of Outlook 
                // (in cases on the contact APIs were to change).
                Recipient rp = otl.CreateRecipient(email);
                rp.Resolve();
                if (rp.Resolved)
                {
                    AddressEntry ae = rp.AddressEntry;
                    ExchangeUser eu = ae.GetExchangeUser();
                    email = eu.PrimarySmtpAddress;
                    if (Marshal.IsComObject(ae))
                    {
                        Marshal.ReleaseComObject(ae);
                    }
                    if (Marshal.IsComObject(eu))
                    {
                        Marshal.ReleaseComObject(eu);
                    }

                }
                if (Marshal.IsComObject(rp))
                {
                    Marshal.ReleaseComObject(rp);
                }
            }
            catch (System.Exception e)
            {
                ShoreTrace.TraceLn("Exception while converting email: " + orgEmail);
                ShoreTrace.TraceLn("Content " + e);
                ShoreTrace.TraceLn("Resulting email: " + email);
                return orgEmail;
            }

            return email;
        }
        #endregion

        /// <summary>
        /// Creates a ContactData object from an Outlook contact in the shared contact folder.
        /// </summary>
        /// <param name="otl">Instance of Outlook NameSpace</param>
        /// <param name="contact">Contact from Outlook.</param>
        /// <returns>A ContactData object encapsulating the contact.</returns>
        public static ContactData ContactFromOutlookSharedContact(NameSpace otl, ContactItem contact)
        {
            ShoreTrace.TraceLn("ContactFromOutlookSharedContact");
            ContactData cd = new ContactData();
            cd = SetContactData(cd, contact);

            if (String.IsNullOrEmpty(cd.m_sContactId))
            {
                ShoreTrace.TraceLn(String.Format("ContactFromOutlookSharedContact Skipped contact {0}. Empty ID.", cd.GetLoggableString()));
                return null;
            }

            if (String.IsNullOrEmpty(cd.m_s1stName) && String.IsNullOrEmpty(cd.m_sLastName) && String.IsNullOrEmpty(cd.m_sCompany))
            {
                ShoreTrace.TraceLn(String.Format("ContactFromOutlookSharedContact Contact {0} has no meaningful names. Skipped.", cd.GetIdAndDigest()));
                return null;
            }


            // Email addresses

            String email = GetEmailAddress(otl, contact.Email1Address, contact.Email1AddressType);
            if (!String.IsNullOrEmpty(email))
                cd.AddContactPoint(
                 new ContactPoint(email, EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Email1));

            email = GetEmailAddress(otl, contact.Email2Address, contact.Email2AddressType);
            if (!String.IsNullOrEmpty(email))
                cd.AddContactPoint(
                 new ContactPoint(email, EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Email2));

            email = GetEmailAddress(otl, contact.Email3Address, contact.Email3AddressType);
            if (!String.IsNullOrEmpty(email))
                cd.AddContactPoint(
                 new ContactPoint(email, EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Email3));

            // IM Addresses
            if (!String.IsNullOrEmpty(contact.IMAddress))
                cd.AddContactPoint(
                 new ContactPoint(contact.IMAddress,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_IM));

            // Phone numbers
            if (!String.IsNullOrEmpty(contact.BusinessTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.BusinessTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_BusinessPhone));

            if (!String.IsNullOrEmpty(contact.Business2TelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.Business2TelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Business2));

            if (!String.IsNullOrEmpty(contact.HomeTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.HomeTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_HomePhone));

            if (!String.IsNullOrEmpty(contact.Home2TelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.Home2TelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Home2));

            if (!String.IsNullOrEmpty(contact.MobileTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.MobileTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Mobile));

            if (!String.IsNullOrEmpty(contact.PagerNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.PagerNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Pager));

            if (!String.IsNullOrEmpty(contact.BusinessFaxNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.BusinessFaxNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_BusinessFax));

            if (!String.IsNullOrEmpty(contact.CarTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.CarTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Car));

            if (!String.IsNullOrEmpty(contact.CallbackTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.CallbackTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Callback));

            if (!String.IsNullOrEmpty(contact.AssistantTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.AssistantTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Assistant));

            if (!String.IsNullOrEmpty(contact.CompanyMainTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.CompanyMainTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_CompanyMain));

            if (!String.IsNullOrEmpty(contact.HomeFaxNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.HomeFaxNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_HomeFax));

            if (!String.IsNullOrEmpty(contact.ISDNNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.ISDNNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_ISDN));

            if (!String.IsNullOrEmpty(contact.OtherFaxNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.OtherFaxNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_OtherFax));

            if (!String.IsNullOrEmpty(contact.OtherTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.OtherTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_OtherPhone));

            if (!String.IsNullOrEmpty(contact.RadioTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.RadioTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Radio));

            if (!String.IsNullOrEmpty(contact.TelexNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.TelexNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_Telex));

            if (!String.IsNullOrEmpty(contact.TTYTDDTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.TTYTDDTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_TTYTDD));

            if (!String.IsNullOrEmpty(contact.PrimaryTelephoneNumber))
                cd.AddContactPoint(
                 new ContactPoint(contact.PrimaryTelephoneNumber,
                    EvroTro.CAS.Definitions.FieldPriorityEnum.FPEST_PrimaryPhone));

            if (cd.NoCP)
            {
                ShoreTrace.TraceLn(String.Format("Contact {0} has no contact points. Skipped.", cd.GetLoggableString()));
                return null;
            }

            return cd;
        }
        #endregion


        #region Timestamp
        private static string m_sServerTimestamp = Timestamp.CurrTimeFormatted(true);

        /// <summary>
        /// Gets the current timestamp. If the current time is not later than the last timestamp
        /// handed out, the last timestamp plus one second is returned instead.
        /// </summary>
        /// <returns>A timestamp later than the previous one.</returns>
        public static String GetTimestamp()
        {
            String sCurrTime = Timestamp.CurrTimeFormatted(true);

            if (Timestamp.IsSameOrBefore(sCurrTime, m_sServerTimestamp))
            {
                m_sServerTimestamp = Timestamp.AddSeconds(m_sServerTimestamp, 1);
                return m_sServerTimestamp;
            }
            else
            {
                m_sServerTimestamp = sCurrTime;
                return sCurrTime;
            }
        }
        #endregion
        #endregion        
    }
}

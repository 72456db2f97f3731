using System;
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Public interface for lookup stuff
    /// </summary>
    public interface IContactLookup
    {
        /// <summary>
        /// Checks the string to see if it is an extension from the data store
        /// </summary>
        /// <param name="s">string to check</param>
        /// <param name="bIncludeHidden">indicate whether to include hidden DNs</param>
        /// <returns>true if it is an extension, otherwise false</returns>
        bool IsExtension(string s, Boolean bIncludeHidden);
        /// <summary>
        /// Checks the string to see if it is an mailbox from the data store
        /// </summary>
        /// <param name="s">string to check</param>
        /// <param name="bIncludeHidden">include hidden mailbox item</param>
        /// <returns>true if it is an mailbox, otherwise false</returns>
        bool IsMailbox(string s, Boolean bIncludeHidden);
        bool IsVMLogin(string s);
        bool IsFaxContactPoint(IContactPoint cp);
        List<ContactItem> LookupByNameUsingFilter(string strTokens, QuickDialerFilter eFilter, bool bSkipFax);
        List<ContactItem> LookupByNameUsingFilterNoLimit(string strTokens, QuickDialerFilter eFilter, bool bSkipFax);
        List<ContactItem> LookupByNameDefault(string strTokens);
        List<ContactItem> LookupByNameExact(string strTokens);
        ContactItem LookupByNameAny(string strTokens);
        List<ContactItem> LookupByNumberDefault(string strTokens);
        List<ContactItem> LookupByNumberExact(string strTokens);
        List<ContactItem> LookupByExtensionExact(string strTokens);
        List<ContactItem> LookupByNumberExactAllowHiddenPreferName(string strTokens, string sName);
        List<ContactItem> LookupByMailboxExactAllowHidden(string strTokens);
        List<ContactItem> LookupMailboxesSystemAndUserByNumber(string strTokens);
        List<ContactItem> LookupMailboxesByNumberNoPartial(string strTokens);
        List<ContactItem> LookupMailboxesAndSDLs(string strTokens);
        List<ContactItem> LookupMailboxesAndSDLsExact(string strTokens);
        List<ContactItem> LookupMailboxesAndAllDLs(string strTokens);
        List<ContactItem> LookupMailboxesAndAllDLsExact(string strTokens);
        List<ContactItem> LookupByIMAddress(string strTokens);
        List<ContactItem> LookupByIMAddressNoPartial(string strTokens);
        List<ContactItem> LookupAnything(string strTokens);
        List<ContactItem> LookupAllMailboxes();
        List<ContactItem> LookupAllMailboxesNoHidden();
        List<ContactItem> LookupAll();
        List<ContactItem> LookupAllUsingFilter(QuickDialerFilter eFilter, bool bSkipFax);
        List<SystemDLItem> LookupAllSysDLs();
        List<PersonalDLItem> LookupAllPerDLs();
        ContactItem LookupByContactLink(ContactLink link);
        DistributionListItem LookupDLByNumber(string sNumber);
        List<int> GetUsedPDLNumbers();
        string FormatContactPoint(IContactPoint cp);
        string UserFullName { get; }
    }
}

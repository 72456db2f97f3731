// Stand-in for Outlook's interop assembly (see Application.cs): the enumeration values the suite names.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderDrafts = 16,
        olPublicFoldersAllPublicFolders = 18
    }

    public enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olContactItem = 2
    }

    public enum OlNavigationModuleType
    {
        olModuleContacts = 2
    }

    public enum OlGroupType
    {
        olPeopleFoldersGroup = 2
    }
}

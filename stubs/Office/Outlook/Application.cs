// Stand-in for Outlook's interop assembly (Microsoft.Office.Interop.Outlook), which is not served and
// whose host program does not run here: only the types and members the suite calls. Every Application
// of a process shares one MAPI session, whose folders and items are those of a small store file (see
// NameSpace); the Outlook process that programs look for is the native stand-in Outlook.c.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public partial class Application
    {
        /// <summary>
        /// The process's MAPI session; "MAPI" is the only kind of namespace there is.
        /// </summary>
        public NameSpace GetNamespace(string Type)
        {
            return NameSpace.Current;
        }

        public Explorer ActiveExplorer()
        {
            return new Explorer(NameSpace.Current);
        }
    }

    public class Explorer
    {
        internal Explorer(NameSpace session)
        {
            NavigationPane = new NavigationPane(session);
        }

        public NavigationPane NavigationPane { get; }
    }

    public class NavigationPane
    {
        internal NavigationPane(NameSpace session)
        {
            Modules = new NavigationModules(session);
        }

        public NavigationModules Modules { get; }
    }

    public class NavigationModules
    {
        private readonly NameSpace m_session;

        internal NavigationModules(NameSpace session)
        {
            m_session = session;
        }

        /// <summary>
        /// The contacts module is the only one there is; null for any other.
        /// </summary>
        public NavigationModule GetNavigationModule(OlNavigationModuleType ModuleType)
        {
            return ModuleType == OlNavigationModuleType.olModuleContacts ? new ContactsModule(m_session) : null;
        }
    }

    public class NavigationModule
    {
    }

    /// <summary>
    /// Its one navigation group is the people's folders group: the store file's "sharedFolders" that hold contacts.
    /// </summary>
    public class ContactsModule : NavigationModule, _ContactsModule
    {
        internal ContactsModule(NameSpace session)
        {
            NavigationGroups = new NavigationGroups(new NavigationGroup(OlGroupType.olPeopleFoldersGroup,
                session.SharedFolders.Where(folder => folder.DefaultItemType == OlItemType.olContactItem)));
        }

        public NavigationGroups NavigationGroups { get; }
    }

    public class NavigationGroups
    {
        private readonly NavigationGroup[] m_groups;

        internal NavigationGroups(params NavigationGroup[] groups)
        {
            m_groups = groups;
        }

        public int Count => m_groups.Length;

        /// <summary>
        /// Counted from 1, as in every Outlook collection.
        /// </summary>
        public NavigationGroup this[int Index] => m_groups[Index - 1];
    }

    public class NavigationGroup : _NavigationGroup
    {
        internal NavigationGroup(OlGroupType type, IEnumerable<Folder> folders)
        {
            GroupType = type;
            NavigationFolders = new NavigationFolders(folders);
        }

        public OlGroupType GroupType { get; }

        public NavigationFolders NavigationFolders { get; }
    }

    public class NavigationFolders : IEnumerable
    {
        private readonly List<NavigationFolder> m_folders = new List<NavigationFolder>();

        internal NavigationFolders(IEnumerable<Folder> folders)
        {
            foreach (Folder folder in folders)
            {
                m_folders.Add(new NavigationFolder(folder));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_folders.GetEnumerator();
        }
    }

    public partial class NavigationFolder
    {
        internal NavigationFolder(Folder folder)
        {
            Folder = folder;
        }

        public MAPIFolder Folder { get; }
    }
}

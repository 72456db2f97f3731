using System.Collections.Generic;

#pragma warning disable 618


namespace EvroTro.PCM.Utils
{
    /**
    <summary> 
        A collection of ContactItems that are useful for searching and comparing contacts.
    </summary>
    */
    public static class ContactFinder
    {
        private static SortedDictionary<long, ContactItem> m_dictContactItemByNameToken = new SortedDictionary<long, ContactItem>();
        private static SortedDictionary<long, IContactPoint> m_dictContactPointByNumber = new SortedDictionary<long, IContactPoint>();
        private static Dictionary<string, ContactItem> m_dictContactItemByExternID = new Dictionary<string, ContactItem>();

        public static void  MapContactItem(ContactItem item)
        {
            
        }
    }
}

/*
 * Defines buddy notification signatures: an argument object wrapping an int-keyed buddy dictionary
 * and a string-keyed linked-contact dictionary, handed to update or delete handlers.
 */
using System;
using System.Collections.Generic;


namespace EvroTro.PCM.Utils
{
    public static class BuddyEvents
    {
        public class BuddyUpdateEventArgs
        {
            private Dictionary<int, BuddyData> m_dictBuddies = new Dictionary<int, BuddyData>();
            private Dictionary<String, ContactItem> m_dictLinkedContact = new Dictionary<string, ContactItem>();

            public BuddyUpdateEventArgs(Dictionary<int, BuddyData> dictBuddies, Dictionary<String, ContactItem> dictLinkedContact)
            {
                // Stores the caller's dictionaries by reference, replacing the empty initial ones,
                // so caller changes show through the properties and null arguments come back as
                // null.
                m_dictBuddies = dictBuddies;
                m_dictLinkedContact = dictLinkedContact;
            }

            public Dictionary<int, BuddyData> Buddies
            {
                get { return m_dictBuddies; }
            }

            public Dictionary<String, ContactItem> LinkedContact
            {
                get { return m_dictLinkedContact; }
            }

        }

        public delegate void BuddyUpdateHandler(object sender, BuddyUpdateEventArgs agrs);
        /// <summary>
        /// Shares the update handler's signature, so deletes carry the same two dictionaries.
        /// </summary>
        public delegate void BuddyDeleteHandler(object sender, BuddyUpdateEventArgs agrs);        
    }
}

/*
 * Bundles a contact id with three CASPresence values (telephony, IM and combined) and a sorted map
 * from an int key to a presence paired with FlagsFindFeatures. The outer class's fields are set
 * only in the constructor and read through getters, while the nested PresenceAndFeatures pairs one
 * presence with one feature-flags value.
 */
using System.Collections.Generic;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Utils;

namespace EvroTro.PCM.Contacts
{
    public class QuickDialerPresenceEventArgs
    {
        private string m_sContactID;
        private CASPresence m_ePresTel;
        private CASPresence m_ePresIM;
        private CASPresence m_ePresCombined;
        private SortedDictionary<int, PresenceAndFeatures> m_dictCPPresence;

        public QuickDialerPresenceEventArgs(string sContactID, CASPresence ePresTel, CASPresence ePresIM, CASPresence ePresCombined, SortedDictionary<int, PresenceAndFeatures> dictCPPresnece)
        {
            m_sContactID = sContactID;
            m_ePresCombined = ePresCombined;
            m_ePresIM = ePresIM;
            m_ePresTel = ePresTel;
            // The sorted dictionary is kept by reference, so ContactPointPresence yields entries
            // in ascending key order and reflects later changes made by the caller.
            m_dictCPPresence = dictCPPresnece;
        }

        public string ContactID
        {
            get { return m_sContactID; }
        }
        public CASPresence PresenceTel
        {
            get { return m_ePresTel; }
        }
        public CASPresence PresenceIM
        {
            get { return m_ePresIM; }
        }
        public CASPresence PresenceCombined
        {
            get { return m_ePresCombined; }
        }
        public SortedDictionary<int, PresenceAndFeatures> ContactPointPresence
        {
            get { return m_dictCPPresence; }
        }

        public class PresenceAndFeatures
        {
            /// <summary>
            /// These fields are public, so unlike the outer class, a pair's values can be changed
            /// after construction despite the read-only properties.
            /// </summary>
            public FlagsFindFeatures m_eFeatures;
            public CASPresence m_ePresence;

            public PresenceAndFeatures(CASPresence ePresence, FlagsFindFeatures eFeatures)
            {
                m_eFeatures = eFeatures;
                m_ePresence = ePresence;
            }

            public CASPresence Presence { get { return m_ePresence; } }
            public FlagsFindFeatures Features { get { return m_eFeatures; } }
        }



    }
}

/*
 * Holds one account code as an integer ID plus three string forms, set once by the constructor and
 * exposed only through read-only properties, so an instance never changes after it is created.
 */
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    public class AccountCode
    {
        int m_nAcctCodeID;
        string m_sAcctCodeName;
        string m_sAcctCodeCanonical;
        string m_sAcctCodeFriendly;

        /// <summary>
        /// Stores the arguments exactly as given with no checks, so null or empty strings pass
        /// straight through to the properties.
        /// </summary>
        public AccountCode(int acctCodeID, string acctCodeName, 
            string acctCodeCanonical, string acctCodeFriendly)
        {
            m_nAcctCodeID = acctCodeID;
            m_sAcctCodeName = acctCodeName;
            m_sAcctCodeCanonical = acctCodeCanonical;
            m_sAcctCodeFriendly = acctCodeFriendly;
        }

        public int ID
        {
            get
            {
                return m_nAcctCodeID;
            }
        }

        public string Name
        {
            get
            {
                return m_sAcctCodeName;
            }
        }

        public string CanonicalForm
        {
            get
            {
                return m_sAcctCodeCanonical;
            }
        }

        public string FriendlyForm
        {
            get
            {
                return m_sAcctCodeFriendly;
            }
        }
    }
}

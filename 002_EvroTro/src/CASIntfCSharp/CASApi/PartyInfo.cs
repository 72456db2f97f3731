/*
 * Holds one call party's number, name, instant-message address and numeric ID, all set by the
 * constructor and exposed through read-only properties. Equality compares all four fields by
 * value, and Clone builds a new instance from the same four values.
 */
using System;

namespace CASIntfCSharp.CASApi
{
    public class PartyInfo : IEquatable<PartyInfo>, System.ICloneable
    {
        protected string m_sConnNumber = null;
        public string ConnectedNumber { get { return m_sConnNumber; } }

        protected string m_sConnName = null;
        public virtual string ConnectedName { get { return m_sConnName; } }

        protected string m_sIMAddress = null;
        public string IMAddress { get { return m_sIMAddress; } }

        /// <summary>
        /// The constructor always overwrites this -1 initial value.
        /// </summary>
        protected int m_nPartyID = -1;
        public int PartyID { get { return m_nPartyID; } }

        /// <summary>
        /// optIMAddress defaults to an empty string, so callers that omit it get "" rather than
        /// null.
        /// </summary>
        public PartyInfo(string strConnectedNumber, string strConnectedName, int nPartyID, string optIMAddress = "")
        {
            m_sConnName = strConnectedName;
            m_sConnNumber = strConnectedNumber;
            m_nPartyID = nPartyID;
            m_sIMAddress = optIMAddress;
        }

        /// <summary>
        /// other must not be null, because its fields are read directly; the string fields compare
        /// by value with !=.
        /// </summary>
        public bool Equals(PartyInfo other)
        {
            if (m_sConnNumber != other.m_sConnNumber)
                return false;
            if (m_sConnName != other.m_sConnName)
                return false;
            if (m_sIMAddress != other.m_sIMAddress)
                return false;
            if (m_nPartyID != other.m_nPartyID)
                return false;

            return true;
        }

        public object Clone()
        {
            // Return the clone object. Note, this isn't a deep copy.
            return new PartyInfo(m_sConnNumber, m_sConnName, m_nPartyID, m_sIMAddress);
        }
    }
}

/*
 * Represents one conference participant, built either from explicit values or from a JSON
 * dictionary item with self, num, name, party-id, im and email keys. Parse wraps a JSON array in a
 * JsonDictionary and builds one party per item, while a null array yields an empty array.
 * Instances expose only getters and support value equality over all six fields, copying and a
 * space-separated text form.
 */
using System;
using System.Collections.Generic;
using Jayrock.Json;
using EvroTro.CAS.Api;

namespace CASIntfCSharp.CASApi
{
    public class ConfParty : ICloneable, IEquatable<ConfParty>
    {
        bool m_bSelf = false;
        public bool IsSelf { get { return m_bSelf; } }

        string m_sNum = string.Empty;
        public string Number { get { return m_sNum; } }

        string m_sName = string.Empty;
        public string Name { get { return m_sName; } }

        string m_sIM = string.Empty;
        public string IM { get { return m_sIM; } }

        string m_sEMail = string.Empty;
        public string Email { get { return m_sEMail; } }

        int m_nPartyID = 0;
        public int PartyID { get { return m_nPartyID; } }

        /// <summary>
        /// Leaves every field at its initial value: not self, empty strings and party ID 0.
        /// </summary>
        public ConfParty() { }

        public ConfParty(bool bSelf, string sNum, string sName, int nPartyID, string sIM, string sEmail)
        {
            m_bSelf = bSelf;
            m_sNum = sNum;
            m_sName = sName;
            m_sIM = sIM;
            m_sEMail = sEmail;
            m_nPartyID = nPartyID;
        }

        public ConfParty(JsonDictionaryItem jdi)
        {
            // A null item gives the same defaults as the parameterless constructor instead of
            // throwing.
            if (jdi != null)
            {
                m_bSelf = jdi.GetBool("self");
                m_sNum = jdi.GetString("num");
                m_sName = jdi.GetString("name");
                m_nPartyID = jdi.GetInt("party-id");

                m_sIM = jdi.GetString("im");
                m_sEMail = jdi.GetString("email");
            }
        }

        public static ConfParty[] Parse(JsonArray ja)
        {
            if (ja == null)
            {
                return new ConfParty[0];
            }

            JsonDictionary jd = new JsonDictionary(ja);
            List<ConfParty> cps = new List<ConfParty>();
            foreach (JsonDictionaryItem jdi in jd)
                cps.Add(new ConfParty(jdi));

            return cps.ToArray();
        }

        public static ConfParty Parse(JsonDictionaryItem jdi)
        {
            return new ConfParty(jdi);
        }

        /// <summary>
        /// Strings are immutable and the fields have only getters, so the copy can share references
        /// without either side seeing changes through the other.
        /// </summary>
        virtual public object Clone()
        {
            return new ConfParty(m_bSelf, m_sNum, m_sName, m_nPartyID, m_sIM, m_sEMail);
        }

        public override string ToString()
        {
            string sIsSelfField = m_bSelf ? "Is self" : "Is not self";
            // The fields are joined with single spaces in this order. For example, self with name
            // A, number 100, ID 3, IM x and email y gives "Is self A 100 3 x y". An empty or null
            // field still keeps its separator, which produces doubled spaces.
            List<string> fields = new List<string>() { sIsSelfField, m_sName, m_sNum, m_nPartyID.ToString(), m_sIM, m_sEMail };
            return string.Join(" ", fields);
        }

        /// <summary>
        /// cParty must not be null because its fields are read directly.
        /// </summary>
        public bool Equals(ConfParty cParty)
        {
            if (m_bSelf != cParty.m_bSelf)
                return false;
            if (m_sNum != cParty.m_sNum)
                return false;
            if (m_sName != cParty.m_sName)
                return false;

            if (m_sIM != cParty.m_sIM)
                return false;
            if (m_sEMail != cParty.m_sEMail)
                return false;
            if (m_nPartyID != cParty.m_nPartyID)
                return false;

            return true;
        }
    }
}

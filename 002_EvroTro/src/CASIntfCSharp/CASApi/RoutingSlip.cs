/*
 * Describes one step in a call's routing history: why the call was routed, how many seconds had
 * elapsed, and up to two parties involved. Slips are built from explicit values or from a JSON
 * dictionary item, and Parse converts a JSON array into an array of slips, returning an empty
 * array for null. ToString renders the elapsed time followed by the reason and party details, and
 * StrFormat applies it to a whole array for display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Definitions;

namespace CASIntfCSharp.CASApi
{
    public class RoutingSlip : ICloneable, IEquatable<RoutingSlip>
    {
        RoutingReason m_oReason;
        public RoutingReason Reason { get { return m_oReason; } }

        /// <summary>
        /// The value stays -1 only when the parameterless constructor or a null JSON item is used.
        /// </summary>
        int m_nElapsedSeconds = -1;
        public int ElapsedSeconds { get { return m_nElapsedSeconds; } }

        string m_sPartyName = string.Empty;
        public string PartyName { get { return m_sPartyName; } }

        string m_sPartyNum = string.Empty;
        public string PartyNum { get { return m_sPartyNum; } }

        string m_sPartyName2 = string.Empty;
        public string SecondPartyName { get { return m_sPartyName2; } }

        string m_sPartyNum2 = string.Empty;
        public string SecondPartyNum { get { return m_sPartyNum2; } }

        public RoutingSlip() { }

        public RoutingSlip(int nReason, int nElapsedSeconds,
            string sPartyName, string sPartyNum,
            string sPartyName2, string sPartyNum2)
        {
            // The cast accepts any integer, including values with no named RoutingReason member.
            m_oReason = (RoutingReason)nReason;
            m_nElapsedSeconds = nElapsedSeconds;
            m_sPartyName = sPartyName;
            m_sPartyNum = sPartyNum;
            m_sPartyName2 = sPartyName2;
            m_sPartyNum2 = sPartyNum2;
        }

        public RoutingSlip(JsonDictionaryItem jdi)
        {
            // A null item leaves the defaults: a reason of value zero, elapsed -1 and empty party
            // strings.
            if (jdi != null)
            {
                m_oReason = (RoutingReason)jdi.GetInt("reason");
                m_nElapsedSeconds = jdi.GetInt("elapsed-seconds");
                m_sPartyName = jdi.GetString("party-name");
                m_sPartyNum = jdi.GetString("party-number");
                m_sPartyName2 = jdi.GetString("party2-name");
                m_sPartyNum2 = jdi.GetString("party2-number");
            }
        }

        public static RoutingSlip[] Parse(JsonArray ja)
        {
            if (ja == null)
            {
                return new RoutingSlip[0];
            }

            JsonDictionary jd = new JsonDictionary(ja);
            List<RoutingSlip> rss = new List<RoutingSlip>();
            foreach (JsonDictionaryItem jdi in jd)
                rss.Add(new RoutingSlip(jdi));

            return rss.ToArray();
        }

        public static RoutingSlip Parse(JsonDictionaryItem jdi)
        {
            return new RoutingSlip(jdi);
        }

        public override string ToString()
        {
            StringBuilder sBuilder = new StringBuilder();
            int nSeconds = m_nElapsedSeconds;
            // From one hour on, hours are shown: 3600 seconds prints as 1:00:00 and 3725 as 1:02:05.
            // Hours are not zero-padded.
            if (nSeconds >= 3600) // 1 hour => hh:mm:ss
            {
                sBuilder.Append(nSeconds / 3600);
                sBuilder.Append(":");
                nSeconds = nSeconds % 3600;

            }
            sBuilder.Append((nSeconds / 60).ToString("D2"));
            sBuilder.Append(":");
            nSeconds = nSeconds % 60;
            sBuilder.Append(nSeconds.ToString("D2"));

            sBuilder.Append("  ");

            // When either first-party field has text, the five values are joined with the empty
            // ones dropped. For example, an empty name, number 200, reason R, an empty second name
            // and second number 300 give "200 R 300". Otherwise only the reason is shown, even if
            // second-party fields are set.
            if (!string.IsNullOrEmpty(m_sPartyName) || !string.IsNullOrEmpty(m_sPartyNum))
            {
                List<string> fields = new List<string>() { m_sPartyName, m_sPartyNum, m_oReason.ToString(), m_sPartyName2, m_sPartyNum2 };
                fields.RemoveAll(string.IsNullOrEmpty);
                sBuilder.Append(string.Join(" ", fields.ToArray()));
            }
            else
            {
                sBuilder.Append(m_oReason.ToString());
            }


            return sBuilder.ToString();
        }

        /// <summary>
        /// The output keeps the input order, one string per slip; slips must not be null.
        /// </summary>
        static public string[] StrFormat(RoutingSlip[] slips)
        {
            List<string> routings = new List<string>();
            foreach (RoutingSlip slip in slips)
            {
                routings.Add(slip.ToString());
            }

            return routings.ToArray();
        }

        /// <summary>
        /// Casting the reason back to int lets the constructor restore the same value unchanged.
        /// </summary>
        virtual public object Clone()
        {
            return new RoutingSlip((int)m_oReason, m_nElapsedSeconds,
            m_sPartyName, m_sPartyNum, m_sPartyName2, m_sPartyNum2);
        }

        /// <summary>
        /// Compares all six fields by value; obj must not be null because its fields are read
        /// directly.
        /// </summary>
        public bool Equals(RoutingSlip obj)
        {
            if (m_oReason != obj.m_oReason)
                return false;
            if (m_sPartyName != obj.m_sPartyName)
                return false;
            if (m_sPartyName2 != obj.m_sPartyName2)
                return false;
            if (m_sPartyNum != obj.m_sPartyNum)
                return false;
            if (m_sPartyNum2 != obj.m_sPartyNum2)
                return false;
            if (m_nElapsedSeconds != obj.m_nElapsedSeconds)
                return false;

            return true;
        }
    }
}

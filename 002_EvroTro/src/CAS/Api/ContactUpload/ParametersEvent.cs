/*
 * Reads contact-upload state sent back by the server. ParametersEvent checks one incoming
 * ICASEvent and, if it is a parameters-changed event on the import-contacts topic, takes its
 * upload limit and enabled flag. CASStatistics parses a statistics response into per-source
 * contact counts and timestamp ranges, then answers limit, age and change questions from that
 * table. Both classes start with upload enabled and a limit of 500, and set IsValid only when
 * parsing reaches its end, so callers should check IsValid before trusting the other values.
 */
using Jayrock.Json;
using EvroTro.CAS.Connection;
using System.Collections.Generic;


namespace EvroTro.CAS.Api.ContactUpload
{
    public sealed class ParametersEvent
    {
        bool m_bValid;
        bool m_bUploadEnabled;
        int m_nUploadLimit;

        public ParametersEvent(ICASEvent evt)
        {
			// These defaults are what UploadEnabled and Limit return for any event that is not
			// recognised, with IsValid left false.
			m_bUploadEnabled = true;
			m_nUploadLimit = 500;

            // Only events whose topic equals Requests.sTopic, whose JSON parses and whose message
            // is "parameters-changed-evt" are read; any other event keeps the defaults.
            if (evt != null && evt.Topic == Requests.sTopic)
            {
                JsonObject jo = JsonUtilities.ParseJsonObject(evt.JsonStr);
                if (jo != null)
                {
                    string sMessage = evt.Message;
                    if (sMessage == "parameters-changed-evt")
                    {
                        m_nUploadLimit = JsonUtilities.JInt(jo, "limit");
                        m_bUploadEnabled = JsonUtilities.JBool(jo, "enabled");

                        m_bValid = true;
                    }
                }
            }
        }

        public bool UploadEnabled
        {
            get { return m_bUploadEnabled; }
        }

        public int Limit
        {
            get { return m_nUploadLimit; }
        }

        public bool IsValid
        {
            get { return m_bValid; }
        }
    }

    public sealed class CASStatistics
    {
        public sealed class StatBySource
        {
            public string m_sSource;
            public string m_sTimestampBegin;
            public string m_sTimestampEnd;
            public int m_nContacts;

            /// <summary>
            /// All four fields must match; the strings are compared with ==, which compares their
            /// contents.
            /// </summary>
            public bool IsEqual(StatBySource other)
            {
                bool b = this.m_sSource == other.m_sSource;
                b &= this.m_sTimestampBegin == other.m_sTimestampBegin;
                b &= this.m_sTimestampEnd == other.m_sTimestampEnd;
                b &= this.m_nContacts == other.m_nContacts;
                return b;
            }
        }

        bool m_bValid;
        bool m_bEnabled = true;
        int m_nLimit = 500;
        /// <summary>
        /// Keyed by source name; each source appears at most once, because Dictionary.Add below
        /// rejects a repeated key.
        /// </summary>
        Dictionary<string, StatBySource> m_statBySource = new Dictionary<string, StatBySource>();

        public CASStatistics(string sJsonResponse)
        {
            JsonObject jo = JsonUtilities.ParseJsonObject(sJsonResponse);
            InitializeInstance(jo);
        }

        public CASStatistics(JsonObject jo)
        {
            InitializeInstance(jo);
        }

        private void InitializeInstance(JsonObject jo)
        {
            if (jo == null)
            {
                return; // invalid
            }

            int nResponse = JsonUtilities.JInt(jo, "response");
            // A nonzero response code returns before anything is read, so the enabled flag and
            // limit keep their defaults.
            if (nResponse != 0)
            {
                return; // Invalid
            }

            m_bEnabled = JsonUtilities.JBool(jo, "enabled");
            m_nLimit = JsonUtilities.JInt(jo, "limit");

            JsonArray arrayInfo = JsonUtilities.JArray(jo, "info");
            // When "info" is missing, enabled and limit have already been overwritten from the
            // response, but no sources are stored and IsValid stays false.
            if (arrayInfo == null)
            {
                return; // Invalid
            }

            JsonDictionary jd = new JsonDictionary(arrayInfo);
            foreach (JsonDictionaryItem jdi in jd)
            {
                StatBySource stat = new StatBySource();

                stat.m_sSource = jdi.GetString("source");

                stat.m_sTimestampBegin = jdi.GetString("min-timestamp");
                stat.m_sTimestampEnd = jdi.GetString("max-timestamp");
                stat.m_nContacts = jdi.GetInt("number");

                // Dictionary.Add throws if two entries share a source name, and the exception
                // leaves the constructor with IsValid still false.
                m_statBySource.Add(stat.m_sSource, stat);
            }

            m_bValid = true;
        }

        public bool IsValid
        {
            get { return m_bValid; }
        }

        public bool UploadEnabled
        {
            get { return m_bEnabled; }
        }

        public int UploadLimit
        {
            get { return m_nLimit; }
        }

        /// <summary>
        /// Sums the counts of all sources and compares with a strict less-than: counts 200 and 299
        /// against a limit of 500 give 499, which is under the limit, while 300 and 200 give 500,
        /// which is not. With no sources the total is 0.
        /// </summary>
        public bool IsUnderLimit
        {
            get
            {
                int nRecords = 0;
                foreach (StatBySource stat in m_statBySource.Values)
                {
                    nRecords += stat.m_nContacts;
                }

                return nRecords < m_nLimit;
            }
        }

        public StatBySource GetStatistics(string sSource)
        {
            StatBySource stat = null;
            if (m_statBySource.TryGetValue(sSource, out stat))
            {
                return stat;
            }

            return null;
        }

        /// <summary>
        /// With bExcludeForeign set, only sources accepted by Sources.IsCMWinSource are returned;
        /// otherwise all source keys are returned.
        /// </summary>
        public List<string> GetSources(bool bExcludeForeign)
        {
            List<string> list = new List<string>();

            if (bExcludeForeign)
            {
                foreach (string sSource in m_statBySource.Keys)
                {
                    if (Sources.IsCMWinSource(sSource))
                    {
                        list.Add(sSource);
                    }
                }
            }
            else
            {
                list.AddRange(m_statBySource.Keys);
            }

            return list;
        }

        /// <summary>
        /// An unknown source counts as aged; for a known source the result is whether sTimestamp
        /// falls after the stored max-timestamp, as Timestamp.IsAfter decides.
        /// </summary>
        public bool IsAged(string sSource, string sTimestamp)
        {
            StatBySource stat = null;

            if (!m_statBySource.TryGetValue(sSource, out stat))
            {
                return true;
            }

            // 'Other' time stamp is after 'stat'
            return Timestamp.IsAfter(sTimestamp, stat.m_sTimestampEnd);
        }

        public bool IsDifferent(CASStatistics statOther)
        {

            // Equal counts plus every key of this table being found in the other means both key
            // sets are the same, so checking in one direction is enough.
            if (this.m_statBySource.Count != statOther.m_statBySource.Count)
            {
                return true;
            }

            foreach (KeyValuePair<string, StatBySource> kvp in this.m_statBySource)
            {
                StatBySource stat = null;

                // Might not be found
                if (!statOther.m_statBySource.TryGetValue(kvp.Key, out stat))
                {
                    return true;
                }
               
                if (!stat.IsEqual(kvp.Value))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Describes one subscription request: a topic, an optional subtopic and a list of filter strings,
 * where JSON filters are stored as their serialized text. The constructors differ only in which
 * parts they set. The properties render the parts in several text forms, and Clone produces a copy
 * with its own filter list.
 */
using System;
using System.Text;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.Collections.Generic;


namespace EvroTro.CAS.Connection
{
    [Serializable]
    public sealed class CASSubscription : ICloneable
    {
        string m_sTopic = string.Empty;
        string m_sSubTopic = string.Empty;
        /// <summary>
        /// Never null; the constructors append to it, and an empty list means no filter.
        /// </summary>
        List<String> m_listFilters = new List<string>();

        public CASSubscription(String sTopic)
        {
            m_sTopic = sTopic;
        }

        public CASSubscription(String sTopic, String sSubTopic)
        {
            m_sTopic = sTopic;
            m_sSubTopic = sSubTopic;
        }

        /// <summary>
        /// The filters are copied into the internal list, so later changes to the caller's
        /// collection do not affect this subscription; a null sequence makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public CASSubscription(String sTopic, IEnumerable<String> filters)
        {
            m_sTopic = sTopic;
            m_listFilters.AddRange(filters);
        }

        /// <summary>
        /// The whole array becomes one filter string, not one filter per element.
        /// </summary>
        public CASSubscription(String sTopic, JsonArray ja)
        {
            m_sTopic = sTopic;
            m_listFilters.Add(ja.ToString());
        }

        public CASSubscription(String sTopic, JsonObject jo)
        {
            m_sTopic = sTopic;
            m_listFilters.Add(jo.ToString());
        }

        public CASSubscription(String sTopic, String sSubTopic, String sFilter)
        {
            m_sTopic = sTopic;
            m_sSubTopic = sSubTopic;
            m_listFilters.Add(sFilter);
        }

        public CASSubscription(String sTopic, String sSubTopic, JsonArray ja)
        {
            m_sTopic = sTopic;
            m_sSubTopic = sSubTopic; 
            m_listFilters.Add(ja.ToString());
        }

        public CASSubscription(String sTopic, String sSubTopic, JsonObject jo)
        {
            m_sTopic = sTopic;
            m_sSubTopic = sSubTopic;
            m_listFilters.Add(jo.ToString());
        }

        public CASSubscription(String sTopic, String sSubTopic, IEnumerable<String> filters)
        {
            m_sTopic = sTopic;
            m_sSubTopic = sSubTopic;
            m_listFilters.AddRange(filters);
        }

        public String Topic
        {
            get
            {   
                return m_sTopic;
            }
        }

        public String SubTopic
        {
            get
            {                
                return m_sSubTopic;
            }
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy.
        /// </summary>
        public IEnumerable<String> Filters
        {
            get 
            {
                return m_listFilters;
            }
        }

        /// <summary>
        /// A null subtopic and an empty one both count as absent.
        /// </summary>
        public bool HasSubTopic
        {
            get
            {
                return string.IsNullOrEmpty(m_sSubTopic) == false;
            }
        }

        public bool HasFilter
        {
            get
            {
                return m_listFilters.Count > 0;
            }
        }

        public int FilterCount
        {
            get
            { 
                return m_listFilters.Count;
            }
        }

        /// <summary>
        /// Joins the filters with ", ": filters "a" and "b" give "a, b", and no filters give an
        /// empty string.
        /// </summary>
        public String FilterString
        {
            get
            { 
                StringBuilder sb = new StringBuilder();

                foreach ( String sFilter in m_listFilters)
                {
                    if ( sb.Length > 0 )
                    {
                        sb.Append(", ");
                    }
                    sb.Append(sFilter);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Always three entries (topic, subtopic and the joined filter string), even when the last
        /// two are empty.
        /// </summary>
        public string[] Strings
        {
            get
            {
                List<String> strings = new List<String>();
                strings.Add(m_sTopic);
                strings.Add(m_sSubTopic);
                strings.Add(FilterString);
                return strings.ToArray();
            }
        }

        /// <summary>
        /// Adds ": " and the subtopic only when a subtopic exists, e.g. "chat: room1", or just
        /// "chat".
        /// </summary>
        public string TopicAndSubTopic
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(m_sTopic);

                if (string.IsNullOrEmpty(m_sSubTopic) == false)
                {
                    sb.Append(": ");
                    sb.Append(m_sSubTopic);
                }
            
                return sb.ToString();
            }
        }

        /// <summary>
        /// Unlike TopicAndSubTopic, both separators are always written, so topic "chat" with no
        /// subtopic or filters gives "chat: : ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(m_sTopic);
            sb.Append(": ");

            sb.Append(m_sSubTopic);
            sb.Append(": ");

            sb.Append(FilterString);

            return sb.ToString();
        }

        /// <summary>
        /// Builds a new filter list, so changes made through the clone's Filters list do not reach
        /// this instance.
        /// </summary>
        public object Clone()
        {
            List<String> filters = new List<string>();

            foreach( String f in m_listFilters)
            {
                filters.Add((String)f.Clone());
            }

            return new CASSubscription((String)m_sTopic.Clone(), m_sSubTopic, filters);
        }
	}
}

/*
 * Turns JSON event text from CAS into ICASEvent objects. It reads topic, message, timestamp,
 * sequence ID, response code and an optional error code from fixed keys. MakeCASEvents accepts
 * either one object or an array of them and marks events taken from an array as batched. The JSON
 * text is kept as JsonStr alongside the parsed fields.
 */
using System;
using System.Collections.Generic;

using EvroTro.CAS.Api;
using Jayrock.Json;
using EvroTro.Tracing.CASIntfCSharp;

namespace EvroTro.CAS.Connection
{
    [Serializable]
    internal class CASEvent : ICASEvent
    {
        // Members
        private long m_timeStamp;
        private int m_sequenceID;
        private int m_response;
        private bool m_bBatched;

        private string m_topic = "";
        private string m_message = "";

        /// <summary>
        /// Stays -1 when the JSON has no "error" key, so -1 alone does not show that the server
        /// reported an error.
        /// </summary>
        private int m_error = -1;

        private string m_jsonStr = "";

        // Constructor
        public CASEvent(string jsonStr)
        {
            // When the text does not parse to an object, every field keeps its default: empty
            // topic and message, zero numbers, error -1, and Batched false.
            m_jsonStr = jsonStr;
            JsonObject jo = JsonUtilities.ParseJsonObject(m_jsonStr);
            if (jo != null)
            {
                m_topic = JsonUtilities.JString(jo, "topic");
                m_message = JsonUtilities.JString(jo, "message");
                m_timeStamp = JsonUtilities.JLong(jo, "timestamp");
                m_sequenceID = JsonUtilities.JInt(jo, "sequence-id");
                m_response = JsonUtilities.JInt(jo, "response");
                CheckEventError(jo);
            }
        }

        /// <summary>
        /// Reached only through MakeCASEvents. A null object is rejected here instead of producing
        /// an empty event.
        /// </summary>
        private CASEvent(JsonObject jo,bool bBatched)
        {
            if (jo == null)
            {
                throw new ArgumentNullException("jo");
            }
            m_bBatched = bBatched;
            // The stored text is the parsed object written back out, so it may not match the
            // received text character for character.
            m_jsonStr = jo.ToString();
            m_topic = JsonUtilities.JString(jo, "topic");
            m_message = JsonUtilities.JString(jo, "message");
            m_timeStamp = JsonUtilities.JLong(jo, "timestamp");
            m_sequenceID = JsonUtilities.JInt(jo, "sequence-id");
            m_response = JsonUtilities.JInt(jo, "response");
            CheckEventError(jo);
        }

        /// <summary>
        /// Only a negative error value is traced. Zero or positive values are stored without a
        /// trace.
        /// </summary>
        private void CheckEventError(JsonObject jo)
        {
            if (jo.Contains("error"))
            {
                m_error = JsonUtilities.JInt(jo, "error");
                if (0 > m_error)
                {
                    ShoreTrace.TraceLn("Error: CAS Asynchronous command result:" + jo.ToString());
                }
            }
        }

        /// <summary>
        /// For example, "[{...},{...},5]" gives two events with Batched true and skips the 5. A
        /// single object gives one event with Batched false. Null, empty text or any other JSON
        /// value gives an empty list.
        /// </summary>
        internal static List<ICASEvent> MakeCASEvents(string sJson)
        {
            List<ICASEvent> retList = new List<ICASEvent>();
            if (false == String.IsNullOrEmpty(sJson))
            {
                Object obj = JsonUtilities.ParseObject(sJson);
                if (obj is JsonArray)
                {
                    JsonArray ja = obj as JsonArray;
                    foreach(Object o in ja)
                    {
                        JsonObject jo = o as JsonObject;
                        if (jo != null)
                        {
                            retList.Add(new CASEvent(jo,true));
                        }
                    }
                }
                else if (obj is JsonObject)
                {
                    JsonObject jo = obj as JsonObject;
                    retList.Add(new CASEvent(jo,false));
                }
            }
            return retList;
        }

        // ICASEvent Members
        public string Topic
        {
            get { return m_topic; }
        }

        public string Message
        {
            get { return m_message; }
        }

        public long TimeStamp
        {
            get { return m_timeStamp; }
        }

        public int SequenceID
        {
            get { return m_sequenceID; }
        }

        public int Response
        {
            get { return m_response; }
        }

        public int Error
        {
            get { return m_error; }
        }

        public string JsonStr
        {
            get { return m_jsonStr; }

        }

        public bool Batched
        {
            get { return m_bBatched; }
        }
    }
}

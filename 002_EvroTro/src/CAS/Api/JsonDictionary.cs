/*
 * Turns a tabular JSON array into a read-only list of JsonDictionaryItem rows that can be indexed
 * or enumerated. The first array element holds column names and each later array element holds one
 * row's values. The JsonDictionary constructor converts everything once: booleans stay bool,
 * JsonNumber values become long, and anything else is stored unchanged, so the item getters test
 * only for bool and long. Each getter returns a neutral default (empty string, false, 0 or null)
 * instead of throwing when a field is missing or has another type.
 */
using Jayrock.Json;
using System;
using System.Collections.Generic;

namespace EvroTro.CAS.Api
{
    public class JsonDictionaryItem
    {
        /// <summary>
        /// Held by reference, not copied; JsonDictionary builds one per row and does not change it
        /// afterwards.
        /// </summary>
        private Dictionary<string, object> m_dict;

        public JsonDictionaryItem(Dictionary<string, object> dict)
        {
            m_dict = dict;
        }

        /// <summary>
        /// False both when the field is absent and when it is present as JSON null, since null
        /// cells are stored as null.
        /// </summary>
        public bool HasNonNullField(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                if (null != oField)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns empty for missing fields and for non-string values; numbers are stored as long,
        /// so a numeric column reads as empty here rather than as its digits.
        /// </summary>
        public string GetString(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                string sValue = oField as string;
                if (null != sValue)
                {
                    return sValue;
                }
            }
            return string.Empty;
        }

        public bool GetBool(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                if (oField is bool)
                {
                    return (bool)oField;
                }
            }
            return false;
        }

        /// <summary>
        /// Narrows the stored long with an int cast; in an unchecked context an out-of-range value
        /// wraps, e.g. 4294967297 becomes 1. A field holding a bool or string gives 0.
        /// </summary>
        public int GetInt(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                if (oField is long)
                {
                    return (int)(long)oField;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same long source as GetInt; in an unchecked context -1 becomes 4294967295.
        /// </summary>
        public uint GetUInt(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                if (oField is long)
                {
                    return (uint)(long)oField;
                }
            }
            return 0;
        }

        public long GetLong(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                if (oField is long)
                {
                    return (long)oField;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the raw stored value, so null means either a missing field or JSON null.
        /// </summary>
        public object GetObject(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                return oField;
            }
            return null;
        }

        /// <summary>
        /// A field present with another type also yields null through the as cast.
        /// </summary>
        public JsonObject GetJsonObject(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                return oField as JsonObject;
            }
            return null;
        }

        public JsonArray GetArray(string sField)
        {
            object oField = null;
            if (m_dict.TryGetValue(sField, out oField))
            {
                return oField as JsonArray;
            }
            return null;
        }

    }


    public class JsonDictionary: System.Collections.Generic.IEnumerable<JsonDictionaryItem>
    {
        /// <summary>
        /// The first element that is a JsonArray becomes the header; non-array elements are skipped
        /// anywhere. Each later row is paired with header names by position up to the shorter
        /// length, so extra cells or extra names are ignored. Rows yielding no fields, such as
        /// empty arrays, are dropped, so item indexes can be lower than row positions. A duplicate
        /// column name lets the later cell overwrite the earlier. A null table gives zero items and
        /// a null Header.
        /// </summary>
        public JsonDictionary(JsonArray jaTable)
        {

            List < JsonDictionaryItem > dictitems = new List<JsonDictionaryItem>();

            if (null != jaTable)
            {
                string[] fieldnames = null;
                bool bGetFieldNames = true;
                foreach (object o in jaTable)
                {
                    JsonArray jaRow = o as JsonArray;
                    if (null != jaRow)
                    {
                        if (bGetFieldNames)
                        {
                            List<string> ls = new List<string>();
                            foreach (object f in jaRow)
                            {
                                ls.Add(f.ToString());
                            }
                            fieldnames = ls.ToArray();
                            m_FieldNames = fieldnames;
                            bGetFieldNames = false;
                        }
                        else
                        {
                            Dictionary<string,object> dictionaryitem = new Dictionary<string,object> ();
                            // Example: header ["id","ok"] and row [7,true,"x"] give {id: 7L, ok:
                            // true}; the third cell has no name and is dropped.
                            for (int i=0;i<jaRow.Count && i<fieldnames.Length;i++)
                            {
                                if (jaRow[i] is bool)
                                    dictionaryitem[fieldnames[i]] = (bool)jaRow[i];
                                else if (jaRow[i] is JsonNumber)
                                    dictionaryitem[fieldnames[i]] = ((JsonNumber)jaRow[i]).ToInt64();
                                else
                                    dictionaryitem[fieldnames[i]] = jaRow[i];
                            }
                            if (dictionaryitem.Count > 0)
                            {
                                dictitems.Add(new JsonDictionaryItem(dictionaryitem));
                            }
                        }
                    }
                }
            }
            m_items = dictitems.ToArray();
            
        }

        /// <summary>
        /// Out-of-range keys, including negatives, return null instead of throwing.
        /// </summary>
        public JsonDictionaryItem this[int key]
        {
            get
            {
                if ((key >= 0) && (key < m_items.Length))
                    return m_items[key];
                else
                    return null;
            }
        }

        public int Count
        {
            get
            {
                return m_items.Length;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller's changes to it are seen by later readers;
        /// null when no header row was found.
        /// </summary>
        public string[] Header
        {
            get
            {
                return m_FieldNames;
            }
        }

        //private
        private JsonDictionaryItem[] m_items;
        private string[] m_FieldNames;

        public System.Collections.Generic.IEnumerator<JsonDictionaryItem> GetEnumerator()
        {
            return new JsonDictEnumerator(this);
        }

        //private class
        private class JsonDictEnumerator : System.Collections.Generic.IEnumerator<JsonDictionaryItem>
        {
            private JsonDictionary t;
            /// <summary>
            /// Starts before the first item; reading Current before MoveNext indexes -1 and throws.
            /// </summary>
            private int position = -1;

            //private type used as return type for enumerator
            public JsonDictEnumerator(JsonDictionary t)
            {
                this.t = t;
            }
            #region IEnumerator Members

            /// <summary>
            /// Stops at the last index, so an empty table returns false at once.
            /// </summary>
            public bool MoveNext()
            {
                if (position < t.m_items.Length - 1)
                {
                    position++;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            public void Reset()
            {
                position = -1;
            }
            public JsonDictionaryItem Current
            {
                get
                {
                    return t.m_items[position];
                }
            }
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return t.m_items[position];
                }
            }

            #endregion
                
            #region IDisposable Members

            /// <summary>
            /// Drops the table reference, so any later MoveNext or Current throws
            /// NullReferenceException.
            /// </summary>
            public void Dispose()
            {
                t = null;
            }

            #endregion
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new JsonDictEnumerator(this);
        }
    }
}

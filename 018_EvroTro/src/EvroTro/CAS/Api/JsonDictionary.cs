/*
 * Turns a tabular JSON payload into a list of per-row lookups. The payload is an array whose first
 * inner array names the columns and whose later inner arrays hold row values. The JsonDictionary
 * constructor builds one JsonDictionaryItem per data row. It stores JSON booleans as bool,
 * JsonNumber values as Int64 and everything else unchanged, under the matching header name. The
 * item getters rely on that conversion: they test for Int64 rather than JsonNumber, and they fall
 * back to a default when a field is absent or of another type. Rows are fixed at construction and
 * read through the indexer or the enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jayrock.Json;

namespace EvroTro.CAS.Api
{
    /// <summary>
    /// Read-only view of one table row, keyed by header name. Every getter returns a type default
    /// (empty string, false, 0 or null) instead of throwing when the field is missing or holds an
    /// unexpected type, so a caller cannot tell an absent field from one holding that default.
    /// HasNonNullField tells a real value from a missing or null one.
    /// </summary>
    public class JsonDictionaryItem
    {
        #region Private Members
        /// <summary>
        /// Dictionary supplied by the caller and kept by reference, not copied; JsonDictionary
        /// builds a fresh one for each row and hands it over here.
        /// </summary>
        private Dictionary<string,object> m_dict;
        #endregion

        //==============================================================================================
        //==============================================================================================
        #region Constructors/Destructors/Initialization
        public JsonDictionaryItem(Dictionary<string,object> dict)
        {
            m_dict = dict; 
        }
        #endregion

        #region Public Properties
        //==============================================================================================
        //==============================================================================================
        public bool HasNonNullField(string sField)
        {
            object val = null;
            // True only when the key exists and its value is not null; a key stored with a null
            // value counts the same as a missing one.
            if(m_dict.TryGetValue(sField, out val))
            {
                if(val != null)
                    return true;
            }
            return false;
        }

        //==============================================================================================
        //==============================================================================================
        public string GetString(string sField)
        {
            object val = null;
            if(m_dict.TryGetValue(sField, out val))
            {
                // The as cast yields null for any non-string value, so a number stored under this
                // field returns an empty string rather than its text.
                string s = val as string;
                if(s != null)
                    return s;
            }
            return string.Empty;
        }

        //==============================================================================================
        //==============================================================================================
        public bool GetBool(string sField)
        {       
            object val = null;
            if(m_dict.TryGetValue(sField, out val))
            {
                // Matches only a stored bool, as the JsonDictionary constructor keeps boolean
                // cells; a string such as "true" still returns false.
                if(val is bool)
                   return (bool)val;
            }
            return false;
        }

        //==============================================================================================
        //==============================================================================================
        public int GetInt(string sField)
        {       
            object val = null;
            if(m_dict.TryGetValue(sField, out val))
            {
                // Numbers arrive here as Int64 because the constructor converted each JsonNumber;
                // the narrowing cast keeps only the low 32 bits in an unchecked context, so
                // 4294967297 comes back as 1.
                if(val is Int64)
                    return (int)(Int64)val;
            }
            return 0;
        }

        //==============================================================================================
        //==============================================================================================
        public UInt32 GetUInt(string sField)
        {       
            object val = null;
            if(m_dict.TryGetValue(sField, out val))
            {
                // Same Int64 source as GetInt; a negative value wraps in an unchecked context, so
                // -1 returns 4294967295.
                if(val is Int64)
                    return (UInt32)(Int64)val;
            }
            return 0;
        }


        //==============================================================================================
        //==============================================================================================
        public Int64 GetLong(string sField)
        {       
            object val = null;
            if(m_dict.TryGetValue(sField, out val))
            {
                if(val is Int64)
                    return (Int64)val;
            }
            return 0;
        }

        //==============================================================================================
        //==============================================================================================
        public object GetObject(string sField)
        {       
            // Returns the raw stored value, which may be a bool, an Int64 or whatever else the row
            // held; null covers both a missing key and a stored null.
            object val = null;
            if(m_dict.TryGetValue(sField, out val))
            {
                return val;
            }
            return null;
        }

        //==============================================================================================
        //==============================================================================================
        public JsonObject GetJsonObject(string sField)
        {       
            object val = null;
            if (m_dict.TryGetValue(sField, out val))
            {
                // Nested objects were stored untouched by the constructor, so this casts back to
                // the Jayrock type; a value of any other type gives null.
                return val as JsonObject;
            }
            return null;
        }

        //==============================================================================================
        //==============================================================================================
        public JsonArray GetArray(string sField)
        {
            object val = null;
            if (m_dict.TryGetValue(sField, out val))
            {
                // Gives null both for a missing field and for one holding something other than a
                // JsonArray.
                return val as JsonArray;
            }
            return null;
        }
        #endregion
    }

    //==============================================================================================
    //==============================================================================================
    public class JsonDictionary : IEnumerable<JsonDictionaryItem>
    {
        #region Private Members
        /// <summary>
        /// Data rows in source order, excluding the header row and any row that produced no fields;
        /// never null once the constructor finishes.
        /// </summary>
        private JsonDictionaryItem[] m_items;
        /// <summary>
        /// Column names from the first array row; stays null when the input is null or contains no
        /// array rows.
        /// </summary>
        private string[] m_FieldNames;
        #endregion

        //==============================================================================================
        //==============================================================================================
        #region Constructors/Destructors/Initialization
        public JsonDictionary(JsonArray jaTable)
        {
            List<JsonDictionaryItem> temp = new List<JsonDictionaryItem>();
            string[] fields = null;
            // A null table yields an empty collection with a null Header instead of an exception.
            if(jaTable != null)
            {
                bool bFirstRow = true;
                foreach(object row in jaTable)
                {
                    // Elements that are not arrays are skipped entirely and do not count as the
                    // header row.
                    JsonArray jaRow = row as JsonArray;
                    if(jaRow != null)
                    {
                        // The first array row found is taken as the header; each element's
                        // ToString becomes a column name, and later rows map onto these names by
                        // position.
                        if(bFirstRow == true)
                        {
                            List<string> temp2 = new List<string>();
                            foreach(object oField in jaRow)
                            {
                                temp2.Add(oField.ToString());
                            }
                            fields = temp2.ToArray();
                            m_FieldNames = fields;
                            bFirstRow = false;
                        }
                        else
                        {
                            Dictionary<string,object> dict = new Dictionary<string,object>();
                            // Pairs values with names by index up to the shorter of row and
                            // header: with header [id,name], row [7,"x",true] drops the extra true
                            // and row [7] yields only id. A repeated header name lets the later
                            // column overwrite the earlier one, since the indexer assigns rather
                            // than adds.
                            for(int i = 0; i < jaRow.Count && i < fields.Length; ++i)
                            {
                                // Normalizes values so the item getters can test plain CLR types:
                                // JsonNumber becomes Int64, bools stay bool, and everything else
                                // is stored unchanged.
                                if(jaRow[i] is bool)
                                    dict[fields[i]] = (bool)jaRow[i];
                                else if(jaRow[i] is JsonNumber)
                                    dict[fields[i]] = ((JsonNumber)jaRow[i]).ToInt64();
                                else
                                    dict[fields[i]] = jaRow[i];
                            }
                            // An empty row, or any row when the header was empty, has no fields
                            // and is not added, so an index into this collection can differ from
                            // the row's position in the source array.
                            if(dict.Count > 0)
                                temp.Add(new JsonDictionaryItem(dict));
                        }
                    }
                }
            }
            m_items = temp.ToArray();
        }
        #endregion

        #region Public Indexers and Properties
        //==============================================================================================
        //==============================================================================================
        public JsonDictionaryItem this[int key]
        {
            get
            {
                // Out-of-range indexes, negatives included, return null instead of throwing.
                if(key >= 0 && key < m_items.Length)
                    return m_items[key];
                else
                    return null;
            }
        }

        //==============================================================================================
        //==============================================================================================
        public int Count
        {
            get
            {
                return m_items.Length;
            }
        }

        //==============================================================================================
        //==============================================================================================
        public string[] Header
        {
            get
            {
                // Returns the stored array itself, so a change a caller makes to it is seen by
                // every later reader of Header.
                return m_FieldNames;
            }
        }

        //==============================================================================================
        //==============================================================================================
        public IEnumerator<JsonDictionaryItem> GetEnumerator()
        {
            // Each call creates an independent cursor over the same row array, so nested or
            // repeated enumerations do not interfere with each other.
            return new JsonDictEnumerator(this);
        }

        //==============================================================================================
        //==============================================================================================
        // The non-generic interface has to be implemented as well as the generic one.
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return new JsonDictEnumerator(this);
        }
        #endregion

        #region Internal Class: JsonDictEnumerator
        //==============================================================================================
        //==============================================================================================
        private class JsonDictEnumerator : IEnumerator<JsonDictionaryItem>
        {
            /// <summary>
            /// Cursor over the owning collection's row array; position -1 means before the first
            /// row, and Current is valid only after MoveNext has returned true.
            /// </summary>
            private JsonDictionary t;
            private int position = -1;
            public JsonDictEnumerator(JsonDictionary t)
            {
                this.t = t;
            }
            public bool MoveNext()
            {
                // Advances only while a next row exists; on the last row it returns false and
                // leaves position where it is.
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

            object IEnumerator.Current
            {
                get
                {
                    return t.m_items[position];
                }
            }

            public void Dispose()
            {
                // Drops the reference to the collection, after which MoveNext and Current can no
                // longer reach the rows.
                t = null;
            }
        }
        #endregion
    }
}

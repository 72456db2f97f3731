/*
 * Collects static helpers for building and reading Jayrock JSON messages. Timestamp and
 * NextSequenceID supply a clock and a process-wide counter, and AddRequestHeaders stamps both into
 * outgoing request objects. The Parse family wraps JsonConvert.Import in two flavours: one lets
 * parser exceptions reach the caller, and the other turns any failure into null. The J-prefixed
 * readers pull typed fields from a parsed JsonObject, returning defaults on a null object or a
 * wrong type, and the list helpers build on JArray. PrettyPrint and UnescapeString work on raw
 * text without parsing it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace EvroTro.CAS.Api
{
    public static class JsonUtilities
    {
        #region Private Members
        /// <summary>
        /// Unix epoch; subtracting it from UtcNow ignores DateTime.Kind, so Timestamp counts
        /// milliseconds since the epoch in UTC.
        /// </summary>
        static readonly DateTime StartOfEpoch = new DateTime(1970, 1, 1);

        // Used for generating sequence numbers for messages.
        private static object ms_oLock = new object();
        /// <summary>
        /// Shared by every thread; it is read and changed only under ms_oLock inside
        /// NextSequenceID.
        /// </summary>
        private static int ms_nNextSeqID = 0;
        #endregion

        #region Public Properties
        //==============================================================================================
        //==============================================================================================
        public static long Timestamp
        {
            get
            {
                // Fractional milliseconds are truncated by the cast to long.
                return (long)(DateTime.UtcNow - StartOfEpoch).TotalMilliseconds;
            }
        }

        //==============================================================================================
        //==============================================================================================
        public static int NextSequenceID
        {
            get
            {
                // Always used to send responses/requests, so lock
                lock(ms_oLock)
                {
                    // Pre-increment under the lock gives each caller a distinct value, starting at
                    // 1 on first use; past int.MaxValue it wraps to int.MinValue in an unchecked
                    // context.
                    return ++ms_nNextSeqID;
                }
            }
        }
        #endregion

        #region Public Methods
        //==============================================================================================
        //==============================================================================================
        public static JsonObject ParseJsonObjectNoEatException(string sJson)
        {
            // Lets any parse exception propagate; valid JSON whose root is not an object, such as
            // [1,2], still returns null.
            return JsonConvert.Import(sJson) as JsonObject;
        }

        //==============================================================================================
        //==============================================================================================
        public static JsonObject ParseJsonObject(string sJson)
        {
            try
            {
                // Every exception is swallowed, so null here means either unparseable text or a
                // root of another type; the NoEatException variant keeps the cause.
                return JsonConvert.Import(sJson) as JsonObject;
            }
            catch(Exception)
            {
            }
            return null;
        }

        //==============================================================================================
        //==============================================================================================
        public static JsonArray ParseJsonArrayNoEatException(string sJson)
        {
             // Parser exceptions propagate; valid JSON whose root is an object returns null.
             return JsonConvert.Import(sJson) as JsonArray;
        }
     
        //==============================================================================================
        //==============================================================================================
        public static JsonArray ParseJsonArray(string sJson)
        {
            try
            {
                // Any parse failure or non-array root returns null.
                return JsonConvert.Import(sJson) as JsonArray;
            }
            catch(Exception)
            {
            }
            return null;
        }

        //==============================================================================================
        //==============================================================================================
        public static object ParseObjectNoEatException(string sJson)
        {
            // Returns the imported root without any cast and lets parse errors propagate.
            return JsonConvert.Import(sJson);
        }

        //==============================================================================================
        //==============================================================================================
        public static object ParseObject(string sJson)
        {
            try
            {
                // Same as ParseObjectNoEatException except that any exception yields null.
                return JsonConvert.Import(sJson);
            }
            catch(Exception)
            {
            }
            return null;
        }

        //==============================================================================================
        //==============================================================================================
        public static void AddRequestHeaders(JsonObject jo, string sTopic, string sMessage)
        {
            // One counter value is taken and written to both sequence-id and request-id, so the
            // two always match for a given request; each call consumes a new id and reads the
            // clock once.
            int nRequestID = NextSequenceID;
            jo.Put("topic", sTopic);
            jo.Put("message", sMessage);
            jo.Put("timestamp", JsonUtilities.Timestamp);
            jo.Put("sequence-id", nRequestID);
            jo.Put("request-id", nRequestID);
        }
        #endregion

        #region Public CAS static helpers
        //==============================================================================================
        //==============================================================================================
        public static string JString(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                // Null objects, missing fields and non-string values all give an empty string,
                // never null.
                string s = jo[sField] as string;
                if(s != null)
                    return s;
            }
            return string.Empty;
        }

        //==============================================================================================
        //==============================================================================================
        public static bool JBool(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                object o = jo[sField];
                // Only a real bool counts; anything else gives false.
                if(o is bool)
                    return (bool)o;
            }
            return false;
        }

        //==============================================================================================
        //==============================================================================================
        public static int JInt(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                object o = jo[sField];
                // These readers test for JsonNumber directly, unlike JsonDictionaryItem, whose
                // values were already converted to Int64; the int cast keeps the low 32 bits in an
                // unchecked context.
                if(o is JsonNumber)
                    return (int)((JsonNumber)o).ToInt64();
            }
            return 0;
        }

        //==============================================================================================
        //==============================================================================================
        public static UInt32 JUInt(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                object o = jo[sField];
                // Goes through Int64, so a negative number wraps in an unchecked context: -1
                // becomes 4294967295.
                if(o is JsonNumber)
                    return (UInt32)((JsonNumber)o).ToInt64();
            }
            return 0;
        }

        //==============================================================================================
        //==============================================================================================
        public static Int64 JLong(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                object o = jo[sField];
                if(o is JsonNumber)
                    return ((JsonNumber)o).ToInt64();
            }
            return 0;
        }

        //==============================================================================================
        //==============================================================================================
        public static UInt64 JULong(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                object o = jo[sField];
                // A negative value wraps to a large one in an unchecked context: -1 becomes
                // 18446744073709551615.
                if(o is JsonNumber)
                    return (UInt64)((JsonNumber)o).ToInt64();
            }
            return 0;
        }

        //==============================================================================================
        //==============================================================================================
        public static JsonArray JArray(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                // Gives null when the field is absent or holds something other than an array;
                // GetAsLongList and GetAsIntList rely on this.
                return jo[sField] as JsonArray;
            }
            return null;
        }

        //==============================================================================================
        //==============================================================================================
        public static JsonObject JObject(JsonObject jo, string sField)
        {
            if(jo != null)
            {
                return jo[sField] as JsonObject;
            }
            return null;
        }

        //==============================================================================================
        //==============================================================================================
        public static List<long> GetAsLongList(JsonObject jo, string sField)
        {
            // Returns null, not an empty list, when the object is null or the field is not an
            // array; an empty array gives an empty list.
            if(jo == null)
                return null;
            JsonArray jaArray = JArray(jo, sField);
            if(jaArray == null)
                return null;
            List<long> list = new List<long>();
            foreach(object o in jaArray)
            {
                // Non-numeric elements are skipped silently, so [1,"x",3] gives [1,3] and the list
                // can be shorter than the array.
                if(o is JsonNumber)
                {
                    list.Add(((JsonNumber)o).ToInt64());
                }
            }
            return list;
        }

        //==============================================================================================
        //==============================================================================================
        public static List<int> GetAsIntList(JsonObject jo, string sField)
        {
            if(jo == null)
                return null;
            JsonArray jaArray = JArray(jo, sField);
            if(jaArray == null)
                return null;
            List<int> list = new List<int>();
            foreach(object o in jaArray)
            {
                if(o is JsonNumber)
                {
                    // Each number is narrowed to int through Int64, in the same way as JInt.
                    list.Add((int)((JsonNumber)o).ToInt64());
                }
            }
            return list;
        }


        #endregion

        #region Public Text Replacement
        /// <summary>
        /// Reformats compact JSON text by inserting newlines and tab indentation around brackets
        /// and after object-level commas, without parsing it; existing whitespace is copied through
        /// unchanged. For {"a":[1,2],"b":3} it returns these lines: {, then a tab and "a":, a tab
        /// and [, two tabs and 1,2, a tab and ], then a tab and "b":3, then }.
        /// </summary>
        public static string PrettyPrint(string sJson, bool bUseReturn)
        {
            string sNewLine = bUseReturn ? "\r\n" : "\n";
            StringBuilder sb = new StringBuilder();
            // Holds one entry per open bracket, true for an array; the top entry decides whether a
            // comma breaks the line.
            Stack<bool> isArray = new Stack<bool>();
            int nIndent = 0;
            bool bInString = false;
            bool bEscaped = false;
            foreach(char c in sJson.ToCharArray())
            {
                // Inside a string literal every character is copied verbatim, so brackets and
                // commas in values do not affect the layout. A backslash marks the next character
                // as literal, which keeps an escaped quote from ending the string.
                if(bInString)
                {
                    sb.Append(c);
                    if(bEscaped)
                        bEscaped = false;
                    else if(c == '\\')
                        bEscaped = true;
                    else if(c == '"')
                        bInString = false;
                    continue;
                }
                // An opening quote switches to string mode but still falls through, so it is
                // appended below.
                if(c == '"')
                    bInString = true;
                bool bPutNewLineBefore = false;
                switch(c)
                {
                    case ']':
                    case '}':
                        // A closing bracket drops the indent first so it lines up with its opener.
                        // The input must be balanced, since a stray closer pops an empty stack and
                        // throws InvalidOperationException.
                        --nIndent;
                        bPutNewLineBefore = true;
                        isArray.Pop();
                        break;
                    case '[':
                    case '{':
                        // Openers also start on a fresh line at the current indent, which is why a
                        // leading brace produces a newline that the final Trim removes.
                        bPutNewLineBefore = true;
                        break;
                }

                if(bPutNewLineBefore)
                {
                    sb.Append(sNewLine);
                    for(int i = 0; i < nIndent; ++i)
                        sb.Append("\t");
                }

                sb.Append(c);

                bool bPutNewLineAfter = false;
                switch(c)
                {
                    case ',':
                        // Commas at top level or directly inside an object break the line; commas
                        // between array elements stay inline, so [1,2,3] keeps its values
                        // together.
                        if(isArray.Count == 0 || isArray.Peek() == false)
                            bPutNewLineAfter = true;
                        break;
                    case '[':
                    case '{':
                        ++nIndent;
                        bPutNewLineAfter = true;
                        isArray.Push(c == '[');
                        break;
                }

                if(bPutNewLineAfter)
                {
                    sb.Append(sNewLine);
                    for(int i = 0; i < nIndent; ++i)
                        sb.Append("\t");
                }
            }
            // Trim strips the newline placed before a leading opener, along with any trailing
            // whitespace.
            return sb.ToString().Trim();
        }

        //==============================================================================================
        //==============================================================================================
        public static string UnescapeString(string s)
        {
            string sFinal = s;
            // Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(s))
            {
                // Only the backslash-quote pair is unescaped; other escapes, such as backslash-n
                // or a doubled backslash, are left as they are.
                sFinal = s.Replace("\\\"", "\"");
            }
            return sFinal;
           
        }
        //==============================================================================================
        //==============================================================================================
        public static string UnescapeString(string s, int nNumberOfTimes )
        {
            // Each pass strips one level of quote escaping: two backslashes followed by a quote
            // become backslash-quote after one pass and a bare quote after two. A count of zero or
            // less returns the input unchanged.
            for (long i = 0; i < nNumberOfTimes; i++)
            {
                s = UnescapeString(s);
            }
            return s;
        }
        
      
        #endregion
    }
}

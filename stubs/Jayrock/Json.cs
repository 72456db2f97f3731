// Stand-in for the Jayrock.Json library, which is not served: only the members the suite
// calls. Parsing and writing are handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Jayrock.Json
{
    /// <summary>
    /// A JSON object: named members in the order they were put; an absent name reads as null.
    /// </summary>
    public class JsonObject : OrderedDictionary
    {
        public string[] Names => Keys.Cast<string>().ToArray();

        public object this[string name]
        {
            get => base[name];
            set => base[name] = value;
        }

        public void Put(string name, object value) => this[name] = value;

        public void Add(string name, object value) => base.Add(name, value);

        public bool Contains(string name) => base.Contains(name);

        public override string ToString() => JsonTextWriter.ToJson(this);
    }

    /// <summary>
    /// A JSON array.
    /// </summary>
    public class JsonArray : ArrayList
    {
        public JsonArray() { }

        public JsonArray(IEnumerable values)
        {
            foreach (object value in values)
            {
                Add(value);
            }
        }

        public int Length => Count;

        public void Put(object value) => Add(value);

        public JsonArray GetArray(int index) => (JsonArray)this[index];

        public int GetInt32(int index) => ((JsonNumber)this[index]).ToInt32();

        public string GetString(int index) => this[index] == null ? null : this[index].ToString();

        public override string ToString() => JsonTextWriter.ToJson(this);
    }

    /// <summary>
    /// A JSON number, kept as its text; it converts (Convert.ToInt32 and the like) as its value does.
    /// </summary>
    public class JsonNumber : IConvertible
    {
        private readonly string m_text;

        public JsonNumber(string text)
        {
            m_text = text;
        }

        public int ToInt32() => (int)ToInt64();

        public long ToInt64() => (long)Value;

        public override string ToString() => m_text;

        private decimal Value => decimal.Parse(m_text, NumberStyles.Float, CultureInfo.InvariantCulture);

        TypeCode IConvertible.GetTypeCode() => TypeCode.Object;
        bool IConvertible.ToBoolean(IFormatProvider provider) => ((IConvertible)Value).ToBoolean(provider);
        byte IConvertible.ToByte(IFormatProvider provider) => ((IConvertible)Value).ToByte(provider);
        char IConvertible.ToChar(IFormatProvider provider) => ((IConvertible)Value).ToChar(provider);
        DateTime IConvertible.ToDateTime(IFormatProvider provider) => ((IConvertible)Value).ToDateTime(provider);
        decimal IConvertible.ToDecimal(IFormatProvider provider) => Value;
        double IConvertible.ToDouble(IFormatProvider provider) => ((IConvertible)Value).ToDouble(provider);
        short IConvertible.ToInt16(IFormatProvider provider) => ((IConvertible)Value).ToInt16(provider);
        int IConvertible.ToInt32(IFormatProvider provider) => ((IConvertible)Value).ToInt32(provider);
        long IConvertible.ToInt64(IFormatProvider provider) => ((IConvertible)Value).ToInt64(provider);
        sbyte IConvertible.ToSByte(IFormatProvider provider) => ((IConvertible)Value).ToSByte(provider);
        float IConvertible.ToSingle(IFormatProvider provider) => ((IConvertible)Value).ToSingle(provider);
        string IConvertible.ToString(IFormatProvider provider) => m_text;
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) => ((IConvertible)Value).ToType(conversionType, provider);
        ushort IConvertible.ToUInt16(IFormatProvider provider) => ((IConvertible)Value).ToUInt16(provider);
        uint IConvertible.ToUInt32(IFormatProvider provider) => ((IConvertible)Value).ToUInt32(provider);
        ulong IConvertible.ToUInt64(IFormatProvider provider) => ((IConvertible)Value).ToUInt64(provider);
    }

    public class JsonException : Exception
    {
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Writes JSON text, compact.
    /// </summary>
    public class JsonTextWriter : IDisposable
    {
        private readonly StringWriter m_text = new StringWriter(CultureInfo.InvariantCulture);
        private readonly Newtonsoft.Json.JsonTextWriter m_writer;

        public JsonTextWriter()
        {
            m_writer = new Newtonsoft.Json.JsonTextWriter(m_text);
        }

        public int MaxDepth { get; set; }

        public void WriteStartObject() => m_writer.WriteStartObject();
        public void WriteEndObject() => m_writer.WriteEndObject();
        public void WriteStartArray() => m_writer.WriteStartArray();
        public void WriteEndArray() => m_writer.WriteEndArray();
        public void WriteMember(string name) => m_writer.WritePropertyName(name);
        public void WriteString(string value) => m_writer.WriteValue(value);
        public void WriteBoolean(bool value) => m_writer.WriteValue(value);
        public void WriteNumber(long value) => m_writer.WriteValue(value);
        public void WriteNull() => m_writer.WriteNull();

        /// <summary>
        /// Writes a value of a JSON document: null, a string, a boolean, a number, a JsonObject
        /// (or another dictionary) or a JsonArray (or another collection).
        /// </summary>
        public void WriteValue(object value)
        {
            if (value == null)
            {
                m_writer.WriteNull();
            }
            else if (value is JsonNumber)
            {
                m_writer.WriteRawValue(value.ToString());
            }
            else if (value is string || value is bool || value is char || value is DateTime)
            {
                m_writer.WriteValue(value);
            }
            else if (value is IDictionary dictionary)
            {
                m_writer.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    m_writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    WriteValue(entry.Value);
                }
                m_writer.WriteEndObject();
            }
            else if (value is IEnumerable values)
            {
                m_writer.WriteStartArray();
                foreach (object item in values)
                {
                    WriteValue(item);
                }
                m_writer.WriteEndArray();
            }
            else if (value is Enum)
            {
                m_writer.WriteValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else
            {
                m_writer.WriteValue(value);
            }
        }

        internal static string ToJson(object value)
        {
            using (JsonTextWriter writer = new JsonTextWriter())
            {
                writer.WriteValue(value);
                return writer.ToString();
            }
        }

        public override string ToString()
        {
            m_writer.Flush();
            return m_text.ToString();
        }

        public void Close() => m_writer.Close();

        public void Dispose() => Close();
    }
}

namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        /// <summary>
        /// Reads JSON text into JsonObject, JsonArray, JsonNumber, string, bool or null.
        /// </summary>
        public static object Import(string text)
        {
            try
            {
                using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(text)))
                {
                    reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                    reader.FloatParseHandling = Newtonsoft.Json.FloatParseHandling.Decimal;
                    if (!reader.Read())
                    {
                        throw new JsonException("No JSON value in the text.", null);
                    }

                    object value = Read(reader);
                    if (reader.Read())
                    {
                        throw new JsonException("Text follows the JSON value.", null);
                    }

                    return value;
                }
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new JsonException(e.Message, e);
            }
        }

        private static object Read(Newtonsoft.Json.JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartObject:
                    JsonObject jo = new JsonObject();
                    while (reader.Read() && reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        string name = (string)reader.Value;
                        reader.Read();
                        jo.Put(name, Read(reader));
                    }
                    return jo;

                case Newtonsoft.Json.JsonToken.StartArray:
                    JsonArray ja = new JsonArray();
                    while (reader.Read() && reader.TokenType != Newtonsoft.Json.JsonToken.EndArray)
                    {
                        ja.Add(Read(reader));
                    }
                    return ja;

                case Newtonsoft.Json.JsonToken.Integer:
                case Newtonsoft.Json.JsonToken.Float:
                    return new JsonNumber(Convert.ToString(reader.Value, CultureInfo.InvariantCulture));

                case Newtonsoft.Json.JsonToken.String:
                case Newtonsoft.Json.JsonToken.Boolean:
                case Newtonsoft.Json.JsonToken.Null:
                    return reader.Value;

                default:
                    throw new JsonException("Unexpected " + reader.TokenType + " in the JSON text.", null);
            }
        }

        /// <summary>
        /// Writes a value as JSON text.
        /// </summary>
        public static void Export(object value, JsonTextWriter writer) => writer.WriteValue(value);
    }
}

/*
 * Shared JSON helpers for the CAS request builders. Every command class calls AddRequestHeaders to
 * stamp a topic, a message, a millisecond timestamp and a process-wide sequence number onto a
 * Jayrock JsonObject, and then serializes it. Response text comes back through the Parse methods,
 * which come in pairs: one throws on bad input and the other swallows the exception. Fields are
 * then read with the J-prefixed readers, which return a neutral default instead of failing on a
 * missing or mistyped field. PrettyPrint and UnescapeString work on raw JSON text rather than on
 * parsed objects.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using EvroTro.CAS.Api;

namespace EvroTro.CAS.Api
{
	public static class JsonUtilities
	{
		/// <summary>
		/// Unix epoch base; Timestamp subtracts it from UtcNow.
		/// </summary>
		static readonly DateTime StartOfEpoch = new DateTime(1970, 1, 1);

		/// <summary>
		/// Counts whole milliseconds since the epoch, and the cast drops the fraction; for example,
		/// 1.5 seconds past the epoch gives 1500.
		/// </summary>
		public static long Timestamp
		{
			get
			{
				return (long)((DateTime.UtcNow - StartOfEpoch).TotalMilliseconds);
			}
		}

		/// <summary>
		/// Guards ms_nNextSeqID so that concurrent callers never receive the same sequence number.
		/// </summary>
		private static object ms_oLock			= new object();
		private static int	  ms_nNextSeqID		= 0;
		/// <summary>
		/// Pre-increments under the lock, so the first value handed out is 1 and each call gets a
		/// new value.
		/// </summary>
		public static int NextSequenceID
		{
			get
			{
				lock (ms_oLock)
				{
					return ++ms_nNextSeqID;
				}
			}
		}

		/// <summary>
		/// Lets any exception from JsonConvert.Import propagate. Returns null when the text parses
		/// to something other than an object, for example "[1]".
		/// </summary>
		public static JsonObject ParseJsonObjectNoEatException(string sJson)
		{
			return JsonConvert.Import(sJson) as JsonObject;
		}

		/// <summary>
		/// Like ParseJsonObjectNoEatException, but any exception is swallowed, so null means either
		/// malformed text or a non-object value.
		/// </summary>
		public static JsonObject ParseJsonObject(string sJson)
		{
			try
			{
				return JsonConvert.Import(sJson) as JsonObject;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public static JsonArray ParseJsonArrayNoEatException(string sJson)
		{
			return JsonConvert.Import(sJson) as JsonArray;
		}

		/// <summary>
		/// Returns null for malformed text or for a top-level value that is not an array.
		/// </summary>
		public static JsonArray ParseJsonArray(string sJson)
		{
			try
			{
				return JsonConvert.Import(sJson) as JsonArray;
			}
			catch (Exception) { }
			return null;
		}

		public static object ParseObjectNoEatException(string sJson)
		{
			return JsonConvert.Import(sJson);
		}

		/// <summary>
		/// Returns the imported value of whatever type, or null if Import throws.
		/// </summary>
		public static object ParseObject(string sJson)
		{
			try
			{
				return JsonConvert.Import(sJson);
			}
			catch (Exception) { }
			return null;
		}

		/// <summary>
		/// Reads the sequence number once so that sequence-id and request-id always carry the same
		/// value; if the third number drawn is 3, both keys hold 3.
		/// </summary>
		public static void AddRequestHeaders(JsonObject jo, string sTopic, string sMessage)
		{
			int nSeqID = NextSequenceID;

			jo.Put("topic", sTopic);
			jo.Put("message", sMessage);
			jo.Put("timestamp", Timestamp);
			jo.Put("sequence-id", nSeqID);
			jo.Put("request-id", nSeqID);
		}

		/// <summary>
		/// Returns an empty string, never null, when jo is null or the field is missing or not a
		/// string.
		/// </summary>
		public static string JString(this JsonObject jo, string sField)
		{
			if (jo != null)
			{
				string sResult = jo[sField] as string;
				if (sResult != null)
					return sResult;
			}
			return string.Empty;
		}
		public static bool JBool(this JsonObject jo, string sField)
		{
			if (jo != null)
			{
				object o = jo[sField];
				if (o is bool)
					return (bool)o;
			}
			return false;
		}
		/// <summary>
		/// Narrows the 64-bit value to int; in the default unchecked context, 4294967297 becomes 1.
		/// Non-numbers give 0.
		/// </summary>
		public static int JInt(this JsonObject jo, string sField)
		{
			if (jo != null)
			{
				object o = jo[sField];
				if (o is JsonNumber)
					return (int)((JsonNumber)o).ToInt64();
			}
			return 0;
		}
		/// <summary>
		/// This is not an extension method, unlike its neighbours. A negative number such as -1
		/// casts to 4294967295.
		/// </summary>
		public static uint JUInt(JsonObject jo, string sField)
		{
			if (jo != null)
			{
				object o = jo[sField];
				if (o is JsonNumber)
					return (uint)((JsonNumber)o).ToInt64();
			}
			return 0;
		}
		public static long JLong(this JsonObject jo, string sField)
		{
			if (jo != null)
			{
				object o = jo[sField];
				if (o is JsonNumber)
					return ((JsonNumber)o).ToInt64();
			}
			return 0;
		}
		/// <summary>
		/// Negatives wrap the same way, so -1 becomes ulong.MaxValue.
		/// </summary>
		public static ulong JULong(JsonObject jo, string sField)
		{
			if (jo != null)
			{
				object o = jo[sField];
				if (o is JsonNumber)
					return (ulong)((JsonNumber)o).ToInt64();
			}
			return 0;
		}
		public static JsonArray JArray(this JsonObject jo, string sField)
		{
			if (jo != null)
			{
				JsonArray jaResult = jo[sField] as JsonArray ;
				if (jaResult != null)
					return jaResult;
			}
			return null;
		}
		public static JsonObject JObject(this JsonObject jo, string sField)
		{
			if (jo != null)
			{
				return jo[sField] as JsonObject ;
			}
			return null;
		}

		/// <summary>
		/// Returns null when jo or the array is missing. Otherwise only numeric elements are kept,
		/// so [1, "a", 3] gives {1, 3}.
		/// </summary>
		public static List<long> GetAsLongList(JsonObject jo, string sField)
		{
			if (jo == null)
				return null;
			JsonArray ja = JArray(jo, sField);
			if (ja == null)
				return null;
			List<long> aValues = new List<long>();
			foreach (object o in ja)
			{
				if (o is JsonNumber)
					aValues.Add(((JsonNumber)o).ToInt64());
			}
			return aValues;
		}

		public static List<int> GetAsIntList(JsonObject jo, string sField)
		{
			if (jo == null)
				return null;
			JsonArray ja = JArray(jo, sField);
			if (ja == null)
				return null;
			List<int> aValues = new List<int>();
			foreach (object o in ja)
			{
				if (o is JsonNumber)
					aValues.Add((int)((JsonNumber)o).ToInt64());
			}
			return aValues;
		}

		/// <summary>
		/// Re-indents compact JSON with one tab per open bracket. The stack records whether each
		/// open container is an array, so commas break lines inside objects but not inside arrays.
		/// Brackets must balance, because a closer with nothing open makes Pop throw.
		/// </summary>
		public static string PrettyPrint(string sJson, bool bUseReturn)
		{
			string sNewLine = bUseReturn ? "\r\n" : "\n";
			StringBuilder sbJson = new StringBuilder();
			Stack<bool>  sJsonStack = new Stack<bool>();

			int nIndentLevel = 0;
			bool bInString = false;
			bool bEscaped = false;
			foreach (char cLoop in sJson.ToCharArray())
			{
				// Characters inside string literals, including their quotes, are copied verbatim.
				// bEscaped stops a backslash-quote from ending the string.
				if (bInString || cLoop == '"')
				{
					sbJson.Append(cLoop);
					if (bEscaped)
						bEscaped = false;
					else if (cLoop == '\\')
						bEscaped = true;
					else if (cLoop == '"')
						bInString = !bInString;
					continue;
				}
				bool	bSmartBreak = false;
				switch (cLoop)
				{
					// Closers dedent before the line break so they line up with their opener.
					case ']':
					case '}':
						--nIndentLevel;
						bSmartBreak = true;
						sJsonStack.Pop();
						break;
					case '[':
					case '{':
						bSmartBreak = true;
						break;
				}
				if (bSmartBreak)
				{
					sbJson.Append(sNewLine);
					for (int nIndentLoop = 0; nIndentLoop < nIndentLevel; ++nIndentLoop)
					{
						sbJson.Append("\t");
					}
				}
				sbJson.Append(cLoop);
				bSmartBreak = false;
				switch (cLoop)
				{
					case ',':
						{
							// The Count == 0 check covers commas outside any container.
							if ((sJsonStack.Count == 0) || !sJsonStack.Peek() )
							{
								bSmartBreak = true;
							}
						}
						break;
					case '[':
					case '{':
						{
							++nIndentLevel;
							bSmartBreak = true;
							sJsonStack.Push(cLoop == '[');
						}
						break;
				}
				if (bSmartBreak)
				{
					sbJson.Append(sNewLine);
					for (int nIndentLoop = 0; nIndentLoop < nIndentLevel; ++nIndentLoop)
					{
						sbJson.Append("\t");
					}
				}
			}
			// Trim removes the newline placed before a leading bracket.
			return sbJson.ToString().Trim();
		}
		/// <summary>
		/// Removes only the backslash before a quote; other escapes are left as they are.
		/// </summary>
		public static string  UnescapeString(string s)
		{
			string sResult = s;
			if (!string.IsNullOrEmpty(s))
			{
				sResult = s.Replace("\\\"", "\"");
			}
			return sResult;
		}
		/// <summary>
		/// Each pass removes one level, so two backslashes followed by a quote need two passes to
		/// become a bare quote.
		/// </summary>
		public static string  UnescapeString(string s, int nNumberOfTimes)
		{
			for (int loop = 0; loop < nNumberOfTimes; ++loop )
				s = UnescapeString(s);
			return s;
		}
	}
}

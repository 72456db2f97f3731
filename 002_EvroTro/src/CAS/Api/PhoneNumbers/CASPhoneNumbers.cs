/*
 * Builds request strings for the phone-number topic. Each method creates a fresh JsonObject,
 * stamps headers through JsonUtilities with its own message name, adds its parameters and
 * serializes, so each call consumes one sequence number.
 */
using System.Collections.Generic;

using Jayrock.Json;
using EvroTro.CAS.Api;


namespace EvroTro.CAS.Api.PhoneNumbers
{
	public class CASPhoneNumbers
	{
		#region Helper Methods
		private static void AddRequestHeaders(JsonObject jo, string sMessage)
		{
			JsonUtilities.AddRequestHeaders(jo, "phone-number", sMessage);
		}
		#endregion

		#region Methods
		public static string GetRetrieveDPAndLocJson()
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "get-dialing-plan-and-location");

			return jo.ToString();
		}

		public static string GetParsePhoneNumberJson(string sInput, int nResultFlags, int nOtherFlags)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "parse");

			jo.Put("input", sInput);
			jo.Put("result-fields", nResultFlags);
			jo.Put("flags", nOtherFlags);

			return jo.ToString();
		}

		public static string GetParsePhoneNumberArrayJson(List<string> listInput, int nResultFlags, int nOtherFlags)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "parse-array");

			// The list is wrapped as a JSON array under the same input key that the single-number
			// parse uses.
			jo.Put("input", new JsonArray(listInput));
			jo.Put("result-fields", nResultFlags);
			jo.Put("flags", nOtherFlags);

			return jo.ToString();
		}

		#endregion
	}
}

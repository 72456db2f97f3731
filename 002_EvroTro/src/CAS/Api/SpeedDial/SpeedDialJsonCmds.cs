/*
 * Builds speed-dial topic requests as JSON strings from SpeedDialRec values. Every method starts a
 * new object, stamps headers through JsonUtilities and adds its own fields. Item commands address
 * entries by index, while the two update-all builders send the whole list as a table.
 */
using System.Collections.Generic;
using System.Linq;

using Jayrock.Json;
using EvroTro.CAS.Api;


namespace EvroTro.CAS.Api.SpeedDial
{
	public class SpeedDialJsonCmds
	{
		#region Helper Methods
		private static void AddRequestHeaders(JsonObject jo, string sMessage)
		{
			JsonUtilities.AddRequestHeaders(jo, "speed-dial", sMessage);
		}
		#endregion

		#region Methods
		public static string GetAllSpeedDialsJson()
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "get-all");

			return jo.ToString();
		}

		/// <summary>
		/// Records form a table: the first row holds the column names label and number, followed by
		/// one [Name, PhoneNumber] row per entry. An empty list therefore still sends the header
		/// row, and two dials give three rows.
		/// </summary>
		public static string UpdateAllSpeedDialsJson(List<SpeedDialRec> speedDials)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "update-all");

			JsonArray	 jaRecord = new JsonArray() ;
			JsonArray	 jaLabel  = new JsonArray() ;
			jaLabel.Put("label");
			jaLabel.Put("number");
			jaRecord.Put(jaLabel);
			for (int loop = 0 ; loop < speedDials.Count ; ++loop)
			{
				jaLabel = new JsonArray() ;
				jaLabel.Put(speedDials[loop].Name);
				jaLabel.Put(speedDials[loop].PhoneNumber);
				jaRecord.Put(jaLabel);
			}
			jo.Put("records", jaRecord);

			return jo.ToString();
		}
		public static string GetByIndexJson(int nIndex)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "get-by-index");

			jo.Put("index", nIndex);

			return jo.ToString();
		}

		/// <summary>
		/// Sends the same header-row-then-entries layout as UpdateAllSpeedDialsJson, built with Add
		/// and array literals instead of Put.
		/// </summary>
		public static string GetUpdateAllJson(List<SpeedDialRec> speedDials)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "update-all");

			JsonArray	 jaRecords = new JsonArray() ;
			jaRecords.Add(new JsonArray(new string [] {"label", "number"})) ;
			for (int loop = 0 ; loop < speedDials.Count ; ++loop)
			{
				jaRecords.Add(new JsonArray(new string [] {speedDials[loop].Name, speedDials[loop].PhoneNumber})) ;
			}
			jo.Put("records", jaRecords);

			return jo.ToString();
		}
		public static string GetAddJson(SpeedDialRec speedDial)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "add-item");

			jo.Put("label", speedDial.Name);
			jo.Put("number", speedDial.PhoneNumber);

			return jo.ToString();
		}

		/// <summary>
		/// Carries the index plus the full record, as update-item does; add-item sends no index.
		/// </summary>
		public static string GetInsertJson(int nIndex, SpeedDialRec speedDial)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "insert-item");

			jo.Put("index", nIndex);
			jo.Put("label", speedDial.Name);
			jo.Put("number", speedDial.PhoneNumber);

			return jo.ToString();
		}

		public static string GetUpdateJson(int nIndex, SpeedDialRec speedDial)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "update-item");

			jo.Put("index", nIndex);
			jo.Put("label", speedDial.Name);
			jo.Put("number", speedDial.PhoneNumber);

			return jo.ToString();
		}

		public static string GetDeleteJson(int nIndex)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "delete-item");

			jo.Put("index", nIndex);


			return jo.ToString();
		}

		/// <summary>
		/// Sends only the two indexes and no record.
		/// </summary>
		public static string GetMoveJson(int nIndexFrom, int nIndexTo)
		{
			JsonObject	jo = new JsonObject();

			AddRequestHeaders(jo, "move-item");

			jo.Put("index-from", nIndexFrom);
			jo.Put("index-to", nIndexTo);

			return jo.ToString();
		}
		#endregion
	}
}

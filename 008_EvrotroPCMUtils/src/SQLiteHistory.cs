/*
 * Reads call-history records out of a SQLite database file. The constructor opens the file and
 * checks that it holds a VersionTable and a HistoryTable, keeping the lowest stored version in
 * m_nVersion. IsBad then reports a file that failed this check, and GetHistory returns an empty
 * list for it. Otherwise GetHistory reads every HistoryTable row inside a read transaction and
 * converts each one into a HistoryRecord, dropping any row that cannot be converted.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
	internal class SQLiteHistory
	{
		public SQLiteHistory(string sFilename)
		{
			m_sFilename = sFilename;
			m_conn = GetConnection(sFilename);
		}

		public string Filename
		{
			get { return m_sFilename; }
		}

		/// <summary>
		/// Can be called more than once; only the first call closes the connection, and every call
		/// returns true.
		/// </summary>
		public bool Close()
		{
			if(m_conn != null)
			{
				m_conn.Close();
				m_conn = null;
			}
			return true;
		}

		/// <summary>
		/// A failed format check leaves m_nVersion at 0, so the file counts as bad even though
		/// m_conn is not null.
		/// </summary>
		public bool IsBad
		{
			get { return (null == m_conn || 0 == m_nVersion); }
		}

		// test to see that the file is a real sqlite db, not a 3.6.x file
		private bool CheckDBFormat(SQLiteConnection conn)
		{
			try
			{
				SQLiteCommand cmd = new SQLiteCommand();
				cmd.Connection = conn;
				cmd.CommandText = "select count(*) from sqlite_master where name='VersionTable';";
				object o = cmd.ExecuteScalar();
				if((long)o != 1)
				{
					ShoreTrace.TraceLn("CheckDBFormat no version table");
					return false;
				}

				// Get the version
				cmd.CommandText = "select MIN(Version) from VersionTable;";
				o = cmd.ExecuteScalar();
				m_nVersion = (long)o;

				// ensure the 'HisoryTable' table exists
				cmd.CommandText = "select count(*) from sqlite_master where name='HistoryTable';";
				o = cmd.ExecuteScalar();
				if((long)o != 1)
				{
					ShoreTrace.TraceLn("CheckDBFormat no history table");
					m_nVersion = 0;
					return false;
				}
			}
			catch(Exception e)
			{
				ShoreTrace.TraceLn("ERROR: CheckDBFormat exception " + e);
				m_nVersion = 0;
				return false;
			}
			return true;
		}

		private SQLiteConnection GetConnection(string sFilename)
		{
			SQLiteConnection conn = new SQLiteConnection("Data Source=" + sFilename + ";Version=3;");
			conn.Open();
			// The connection is still returned when the check fails, and IsBad then rejects the
			// file through m_nVersion.
			if(!CheckDBFormat(conn))
			{
				conn.Close();
			}
			return conn;
		}

		private Int64 GetInt64(object o) { return (Int64)o; }
		private Int64 GetLong(object o) { return (Int64)o; }

		/// <summary>
		/// Any exception during conversion, such as a missing column or malformed JSON, is traced,
		/// and the row is skipped through the null result.
		/// </summary>
		private HistoryRecord RecordFromDb(SQLiteDataReader item)
		{
			try
			{
				// now we have a record, convert it from a SQLite record to a regular record
				return ConvertFromDbRecord(item);
			}
			catch (Exception e)
			{
				ShoreTrace.TraceLn("WARNING: exception while reading local SQ3 file: " + e);
				return null;
			}
		}

		// current call types
		// 1 = outgoing
		// 2 = incoming
		// 3 = incoming, missed
		// 4 = redirected
		private HistoryData.EnumCallType GetCallType(string s)
		{
			// Uses the character code of the first character, not a parsed digit: a string
			// starting with character code 2 maps to Incoming, while the text "2" (code 50) falls
			// to the default. An empty string throws, and RecordFromDb then drops the row.
			Int32 nCallType = (Int32)s[0];
			switch (nCallType)
			{
				case 1:
					return HistoryData.EnumCallType.Outgoing;
				case 2:
					return HistoryData.EnumCallType.Incoming;
				case 3:
					return HistoryData.EnumCallType.IncomingMissed;
				case 4:
					return HistoryData.EnumCallType.Redirected;
				default:
					break;
			}
			return HistoryData.EnumCallType.Redirected;
		}

		// Convert the database record into a record usable by the HistoryRecord class
		private HistoryRecord ConvertFromDbRecord(SQLiteDataReader item)
		{
			Int64 rowid = GetInt64(item["CallId"]);
			HistoryData data = new HistoryData();
			data.m_callGuid = item["CallGUID"].ToString();
			JsonObject oJson = JsonUtilities.ParseJsonObject(item["MiscJSON"].ToString());
			data.m_callID = JsonUtilities.JUInt(oJson, "call-id");
			data.m_startDateTime = GetLong(item["StartDateTime"]);
			data.m_callDuration = (int)GetLong(item["Duration"]);
			data.m_callType = GetCallType(item["CallType"].ToString());
			data.m_callNote = item["CallNote"].ToString();
			data.m_trunkInfo = item["TrunkInfo"].ToString();
			if (!string.IsNullOrEmpty(item["RoutingSlip"].ToString()))
			{
				// The stored value is a bare JSON array, so it is wrapped in an object to be
				// parsed by ParseJsonObject and then taken back out by key.
				oJson = JsonUtilities.ParseJsonObject(string.Format("{{ \"array\":{0} }}", item["RoutingSlip"].ToString()));
				JsonArray arr = oJson["array"] as JsonArray;
				data.m_routingSlip = HistoryRecordCreator.FormatRoutingSlip(arr);
			}
			else
			{
				data.m_routingSlip = "";
			}
			data.m_accountCode = item["AccountCode"].ToString();
			data.m_accountCodeFriendly = item["AccountCodeFriendly"].ToString();
			// Bit value 2 of CallFlags marks a secure call; for example, flags 6 gives 6 & 2 = 2,
			// which is secure.
			data.m_bIsSecure = (GetLong(item["CallFlags"]) & 2) != 0;
			data.m_DNIS = item["DNIS"].ToString();

			oJson = JsonUtilities.ParseJsonObject(string.Format("{{ \"parties\":{0} }}", item["ListParties"].ToString()));
			JsonArray jsonnames = oJson["parties"] as JsonArray;

			data.m_bMultiParty = HistoryRecordCreator.NamesAndNumbersFromJson(jsonnames, out data.m_name, out data.m_phoneNumber, data.m_listNames, data.m_listNumbers);

			// Rows with CallId 0 or no GUID are discarded only after the full parse.
			if (rowid == 0 || string.IsNullOrEmpty(data.m_callGuid))
				return null;

			return new HistoryRecord(rowid, data);
		}

		// Get the history from the file
		public List<HistoryRecord> GetHistory()
		{
			List<HistoryRecord> ret = new List<HistoryRecord>();

			if (IsBad)
				return ret;

			using (SQLiteCommand cmd = new SQLiteCommand())
			{
				using (SQLiteTransaction t = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
				{
					cmd.Transaction = t;
					cmd.Connection = m_conn;

					try
					{
						cmd.CommandText = "SELECT * FROM HistoryTable;";
						using (SQLiteDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								HistoryRecord rec = RecordFromDb(reader);
								if (rec != null)
									ret.Add(rec);
							}
							reader.Close();
							t.Commit();
							return ret;
						}
					}
					catch (Exception e)
					{
						t.Rollback();
						ShoreTrace.TraceLn("ERROR: exception in GetHistoryRecord: " + e);
						return ret;
					}
				}
			}
		}

		private SQLiteConnection m_conn = null;
		private Int64 m_nVersion = 0;
		private string m_sFilename = "";
	}
}

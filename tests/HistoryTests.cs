using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using EvroTro.CAS.Api;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;
using PCMUtilsExample;
using Xunit;
using Event = EvroTro.CAS.Connection.CASConnectionEventArgs.CASConnectionEvent;

namespace EvroTro.Tests
{
    /// <summary>
    /// The history jobs of the PCM library's example, on the shared session (alice) against the CAS stand-in.
    /// Of alice's records on the stand-in, only these tests change any: 1007 and 1010 (call notes, put back)
    /// and 1009 (deleted); bob's history is deleted whole.
    /// </summary>
    [Collection("CAS")]
    public class HistoryTests
    {
        /// <summary>
        /// Starts the store made by HistoryStorage.InitInstance on its client as the example's SignIn does
        /// (event sink, subscriptions, initial requests), in the place of the store used before, and waits
        /// for its download.
        /// </summary>
        private static HistoryStorage Start(CASClient client, HistoryStorage retired)
        {
            HistoryStorage store = HistoryStorage.Instance;
            client.AddEventSink(store);
            client.SetSubscriptionSync(store, new List<CASSubscription>(store.GetBulkInitializationSubscriptions()));
            retired.Dispose();
            foreach (string sRequest in store.GetBulkInitializationRequests())
            {
                store.BulkInitializationResponseCallback(client.SendRequest(sRequest, CASRequestFlags.None, null), null);
            }
            return Program.LoadedHistory();
        }

        /// <summary>
        /// A new store for the client in the place of the session's, with the history it downloads.
        /// </summary>
        private static HistoryStorage Restart(CASClient client)
        {
            HistoryStorage retired = SessionHistory();
            HistoryStorage.InitInstance(client);
            return Start(client, retired);
        }

        /// <summary>
        /// The session's store once it has downloaded the server's history.
        /// </summary>
        private static HistoryStorage SessionHistory()
        {
            Assert.NotNull(PCMSession.Client);
            return Program.LoadedHistory();
        }

        private static int ServerCount(CASClient client)
        {
            ICASResponse response = client.SendRequest(CAS.Api.History.Requests.GetSize(), CASRequestFlags.None, null);
            return JsonUtilities.ParseJsonObject(response.JsonStr).JInt("count");
        }

        /// <summary>
        /// Has the file made where the store reads an old client's history, lets the session's store start
        /// over it, and returns what that store imported; the session's store then goes on from the server.
        /// </summary>
        private static List<HistoryRecord> Import(Action<string> makeFile)
        {
            HistoryStorage live = SessionHistory();
            string sFile = RegistryData.GetUserDirectory + "\\history.sq3";
            List<HistoryRecord> imported;
            try
            {
                makeFile(sFile);
                HistoryStorage.InitInstance(PCMSession.Client);
                imported = HistoryStorage.Instance.GetRecordList();
            }
            finally
            {
                File.SetAttributes(sFile, FileAttributes.Normal);
                File.Delete(sFile);
            }
            Start(PCMSession.Client, live);
            return imported;
        }

        private static void Execute(SQLiteConnection conn, string sSql, params object[] values)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sSql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// An old client's history file; each row: CallId, CallGUID, call type (1 outgoing, 2 incoming,
        /// 3 missed, 4 redirected), note, flags (2: secure), the parties' name and number.
        /// </summary>
        private static void WriteOldHistory(string sFile, params object[][] rows)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + sFile + ";Version=3;"))
            {
                conn.Open();
                Execute(conn, "CREATE TABLE VersionTable (Version INTEGER)");
                Execute(conn, "INSERT INTO VersionTable (Version) VALUES (@p0)", 3);
                Execute(conn, "CREATE TABLE HistoryTable (CallId INTEGER PRIMARY KEY, CallGUID TEXT, MiscJSON TEXT, StartDateTime INTEGER, "
                    + "Duration INTEGER, CallType TEXT, CallNote TEXT, TrunkInfo TEXT, RoutingSlip TEXT, AccountCode TEXT, "
                    + "AccountCodeFriendly TEXT, CallFlags INTEGER, DNIS TEXT, ListParties TEXT)");
                foreach (object[] row in rows)
                {
                    Execute(conn, "INSERT INTO HistoryTable VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, '', '', '', '', @p7, '', @p8)",
                        row[0], row[1], "{\"call-id\": 77}", 1700000000000 + (long)row[0] * 60000, 90, ((char)(int)row[2]).ToString(), row[3], row[4],
                        "[[\"name\", \"number\", \"number-canonical\"], [\"" + row[5] + "\", \"" + row[6] + "\", \"" + row[6] + "\"]]");
                }
            }
        }

        [Fact]
        public void ImportsAnOldLocalHistoryUntilTheServersArrives()
        {
            List<HistoryRecord> imported = Import(sFile => WriteOldHistory(sFile,
                new object[] { 1L, "old-1", 1, "Old note", 2, "Bob Brown", "1002" },
                new object[] { 2L, "old-2", 2, "", 0, "Carol White", "+14085550123" },
                new object[] { 3L, "old-3", 3, "", 0, "", "private" },
                new object[] { 4L, "old-4", 4, "", 0, "Dan Green", "+14155550111" },
                new object[] { 5L, "", 1, "", 0, "Bob Brown", "1002" },
                new object[] { 0L, "old-0", 1, "", 0, "Bob Brown", "1002" }));

            Assert.Equal(new long[] { 1, 2, 3, 4 }, imported.Select(r => r.ID).OrderBy(id => id));
            HistoryRecord first = imported.Single(r => r.ID == 1);
            Assert.Equal("Bob Brown", first.Name);
            Assert.Equal("1002", first.PhoneNumber);
            Assert.Equal("Old note", first.CallNote);
            Assert.True(first.IsSecure);
            Assert.Equal(77u, first.CallID);
            Assert.Equal(new DateTime(2023, 11, 14, 22, 14, 20, DateTimeKind.Utc), first.StartTimeAsDateTime.Value.ToUniversalTime());
            Assert.Equal(new[] { HistoryRecord.EnumCallType.Outgoing, HistoryRecord.EnumCallType.Incoming, HistoryRecord.EnumCallType.IncomingMissed, HistoryRecord.EnumCallType.Redirected },
                imported.OrderBy(r => r.ID).Select(r => r.CallType).ToArray());

            // The server's history takes the old one's place.
            HistoryStorage store = HistoryStorage.Instance;
            Assert.Null(store.GetRecordById(1));
            Assert.Equal(ServerCount(PCMSession.Client), store.GetRecordList().Count);
        }

        [Fact]
        public void DownloadsTheServersHistoryInChunks()
        {
            HistoryStorage store = Restart(PCMSession.Client);

            // More records than the stand-in puts in one answer (4).
            Assert.Equal(ServerCount(PCMSession.Client), store.GetRecordList().Count);
            Assert.True(store.GetRecordList().Count > 4);
            HistoryRecord quote = store.GetRecordById(1002);
            Assert.Equal("Carol White", quote.Name);
            Assert.Equal("+14085550123", quote.PhoneNumber);
            Assert.Equal(HistoryRecord.EnumCallType.Incoming, quote.CallType);
            Assert.Equal(60, quote.CallDuration);
            Assert.Equal(new DateTime(2024, 12, 12, 10, 0, 0, DateTimeKind.Utc), quote.StartTimeAsDateTime.Value.ToUniversalTime());
            Assert.Equal("Asked for the quote", quote.CallNote);
            Assert.Contains("Carol White", quote.RoutingSlip);
            Assert.True(store.GetRecordById(1003).IsPhoneNumberPrivate);
            Assert.Equal("Bob Brown, Carol White", store.GetRecordById(1006).NameDisplayable);
        }

        [Fact]
        public void DeletesARecord()
        {
            HistoryStorage store = SessionHistory();
            int nOnServer = ServerCount(PCMSession.Client);
            List<long> deleted = null;
            ManualResetEvent done = new ManualResetEvent(false);
            HistoryStorage.RecordsDeletedEventHandler handler = (sender, ids) =>
            {
                deleted = ids;
                done.Set();
            };
            store.RecordsDeleted += handler;
            try
            {
                Assert.True(Program.AwaitHistory(store, done, context => store.DeleteRecords(new List<long> { 1009 }, context)));
            }
            finally
            {
                store.RecordsDeleted -= handler;
            }

            Assert.Equal(new List<long> { 1009 }, deleted);
            Assert.Null(store.GetRecordById(1009));
            Assert.Equal(nOnServer - 1, ServerCount(PCMSession.Client));
        }

        [Fact]
        public void DeletesAllRecords()
        {
            // As bob, whose history no other test reads.
            Recorder recorder = new Recorder();
            CASClient bob = new CASClient(CASClientType.Client, "Tests", false);
            bob.CASConnectionEvent += recorder.OnConnectionEvent;
            try
            {
                bob.Login(CASServerFixture.User("bob", "bob-secret"));
                Assert.NotNull(recorder.WaitFor(Event.LoginSuccess));
                HistoryStorage store = Restart(bob);
                Assert.NotEmpty(store.GetRecordList());
                ManualResetEvent done = new ManualResetEvent(false);
                store.AllRecordsDeleted += sender => done.Set();

                Assert.True(Program.AwaitHistory(store, done, store.DeleteAll));
                Assert.Empty(store.GetRecordList());
                Assert.Equal(0, ServerCount(bob));
            }
            finally
            {
                Restart(PCMSession.Client);
                bob.LogoutAndDisconnectSync();
            }
        }

        /// <summary>
        /// Changes the call note of a record of the session's, checks the note it then has, and puts the old one back.
        /// </summary>
        private static void ChangesACallNote(long nId, Action<HistoryStorage, HistoryRecord, object> change, string sNote)
        {
            HistoryStorage store = SessionHistory();
            HistoryRecord record = store.GetRecordById(nId);
            Assert.True(store.AllowCallNote);
            try
            {
                Assert.Equal(sNote, Program.ChangeCallNote(store, record, context => change(store, record, context)).CallNote);
                Assert.Equal(sNote, store.GetRecordById(nId).CallNote);
            }
            finally
            {
                Program.ChangeCallNote(store, record, context => store.UpdateCallNote(record, record.CallNote, context));
            }
        }

        [Fact]
        public void SetsACallNote()
        {
            ChangesACallNote(1007, (store, record, context) => store.UpdateCallNote(record, "Wants a demo", context), "Wants a demo");
        }

        [Fact]
        public void AppendsToACallNote()
        {
            ChangesACallNote(1010, (store, record, context) => store.AppendToCallNote(record, "; sent the quote", context), "Call back Friday; sent the quote");
        }

        [Fact]
        public void ListsTheNewestRecordsThatPassAFilter()
        {
            HistoryStorage store = SessionHistory();

            Assert.Equal(new long[] { 1010, 1006 }, store.GetRecordList(RedialFilter.OutboundOnly, 2).Select(r => r.ID));
            Assert.Equal(new long[] { 1010, 1008, 1006 }, store.GetRecordList(RedialFilter.OutboundAndMissed, 3).Select(r => r.ID));
            Assert.Equal(new long[] { 1010 }, store.GetRecordList(RedialFilter.Everything, 1).Select(r => r.ID));
        }

        [Fact]
        public void RequestsTheServerRefusesAreReportedAndChangeNothing()
        {
            HistoryStorage store = SessionHistory();
            int nRecords = store.GetRecordList().Count;
            BlockingCollection<object> failed = new BlockingCollection<object>();
            HistoryStorage.RequestFailedEventHandler handler = (sender, context) => failed.Add(context);
            store.RequestFailed += handler;
            try
            {
                store.UpdateCallNote(new HistoryRecord(999, new HistoryData()), "note", "note");
                store.DeleteRecords(new List<long> { 999 }, "delete");

                object first, second;
                Assert.True(failed.TryTake(out first, TimeSpan.FromSeconds(20)));
                Assert.True(failed.TryTake(out second, TimeSpan.FromSeconds(20)));
                Assert.Equal(new[] { "delete", "note" }, new[] { first, second }.Cast<string>().OrderBy(s => s));
            }
            finally
            {
                store.RequestFailed -= handler;
            }
            Assert.Equal(nRecords, store.GetRecordList().Count);
        }

        [Fact]
        public void OldHistoryThatIsReadOnlyOrNoHistoryIsNotImported()
        {
            object[] row = { 1L, "old-1", 1, "", 0, "Bob Brown", "1002" };
            Assert.Empty(Import(sFile =>
            {
                WriteOldHistory(sFile, row);
                File.SetAttributes(sFile, FileAttributes.ReadOnly);
            }));
            Assert.Empty(Import(sFile =>
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + sFile + ";Version=3;"))
                {
                    conn.Open();
                    Execute(conn, "CREATE TABLE HistoryTable (CallId INTEGER PRIMARY KEY)");
                }
            }));
        }
    }
}

// The example's history jobs: the call history that HistoryStorage keeps (downloaded from the server, or
// imported from an old client's local history.sq3), deleting records, call notes and filtered lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;

namespace PCMUtilsExample
{
    public static partial class Program
    {
        static partial void AddHistoryJobs()
        {
            // history-import [old history.sq3]: the store reads an old client's history file when it starts;
            // a file given is put there for the while.
            Jobs["history-import"] = args =>
            {
                string sFile = RegistryData.GetUserDirectory + "\\history.sq3";
                if (args.Length > 0)
                {
                    File.Copy(args[0], sFile);
                }
                try
                {
                    // A store started before logging in, as SignIn starts it.
                    HistoryStorage.InitInstance(new CASClient(CASClientType.Client, "PCMUtilsExample", false));
                    PrintHistory("imported from " + sFile, HistoryStorage.Instance.GetRecordList());
                }
                finally
                {
                    if (args.Length > 0)
                    {
                        File.Delete(sFile);
                    }
                }
            };

            // history-download: the history that the store downloaded, in chunks, once signed in.
            Jobs["history-download"] = args => PrintHistory("downloaded", LoadedHistory().GetRecordList());

            // history-delete recid
            Jobs["history-delete"] = args =>
            {
                HistoryStorage store = LoadedHistory();
                long nId = long.Parse(args[0], CultureInfo.InvariantCulture);
                ManualResetEvent deleted = new ManualResetEvent(false);
                store.RecordsDeleted += (sender, ids) => deleted.Set();
                bool bDone = AwaitHistory(store, deleted, context => store.DeleteRecords(new List<long> { nId }, context));
                Console.WriteLine(bDone ? "deleted record " + nId : "record " + nId + " was not deleted");
            };

            // history-delete-all
            Jobs["history-delete-all"] = args =>
            {
                HistoryStorage store = LoadedHistory();
                ManualResetEvent deleted = new ManualResetEvent(false);
                store.AllRecordsDeleted += sender => deleted.Set();
                Console.WriteLine(AwaitHistory(store, deleted, store.DeleteAll) ? "deleted all records" : "the records were not deleted");
            };

            // history-note recid note; history-append-note recid text
            Jobs["history-note"] = args => ChangeCallNote(args, (store, record, context) => store.UpdateCallNote(record, args[1], context));
            Jobs["history-append-note"] = args => ChangeCallNote(args, (store, record, context) => store.AppendToCallNote(record, args[1], context));

            // history-list [OutboundOnly|OutboundAndMissed|Everything] [count]: the newest records that pass the filter.
            Jobs["history-list"] = args =>
            {
                RedialFilter eFilter = args.Length > 0 ? (RedialFilter)Enum.Parse(typeof(RedialFilter), args[0], true) : RedialFilter.Everything;
                int nCount = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 10;
                PrintHistory(eFilter + ", newest first", LoadedHistory().GetRecordList(eFilter, nCount));
            };
        }

        /// <summary>
        /// The history store once it holds the server's history and takes changes (30 seconds at most).
        /// </summary>
        public static HistoryStorage LoadedHistory()
        {
            HistoryStorage store = HistoryStorage.Instance;
            for (int i = 0; i < 300 && !store.HistoryLoadFail && (!store.IsHistoryLoaded() || store.Readonly); i++)
            {
                Thread.Sleep(100);
            }
            return store;
        }

        /// <summary>
        /// Makes a request of the store and waits (20 seconds at most) for the change it brings, which sets
        /// changed; false if the server refused the request or no change came.
        /// </summary>
        public static bool AwaitHistory(HistoryStorage store, ManualResetEvent changed, Action<object> request)
        {
            object context = new object();
            bool bRefused = false;
            HistoryStorage.RequestFailedEventHandler failed = (sender, failedContext) =>
            {
                if (failedContext == context)
                {
                    bRefused = true;
                    changed.Set();
                }
            };
            store.RequestFailed += failed;
            try
            {
                request(context);
                return changed.WaitOne(20000) && !bRefused;
            }
            finally
            {
                store.RequestFailed -= failed;
            }
        }

        /// <summary>
        /// Changes the record's call note and returns the record as the server then sends it; null if it refused.
        /// </summary>
        public static HistoryRecord ChangeCallNote(HistoryStorage store, HistoryRecord record, Action<object> change)
        {
            HistoryRecord changed = null;
            ManualResetEvent done = new ManualResetEvent(false);
            HistoryStorage.ChangeRecordEventHandler handler = (sender, rec) =>
            {
                if (rec.ID == record.ID)
                {
                    changed = rec;
                    done.Set();
                }
            };
            store.RecordChanged += handler;
            try
            {
                return AwaitHistory(store, done, change) ? changed : null;
            }
            finally
            {
                store.RecordChanged -= handler;
            }
        }

        private static void ChangeCallNote(string[] args, Action<HistoryStorage, HistoryRecord, object> change)
        {
            HistoryStorage store = LoadedHistory();
            HistoryRecord record = store.GetRecordById(long.Parse(args[0], CultureInfo.InvariantCulture));
            if (record == null || !store.AllowCallNote)
            {
                Console.WriteLine(record == null ? "no record " + args[0] : "call notes are not allowed");
                return;
            }
            HistoryRecord changed = ChangeCallNote(store, record, context => change(store, record, context));
            if (changed == null)
            {
                Console.WriteLine("the note was not changed");
                return;
            }
            PrintHistory("changed", new List<HistoryRecord> { changed });
        }

        private static void PrintHistory(string sTitle, List<HistoryRecord> records)
        {
            Console.WriteLine("{0}: {1} records", sTitle, records.Count);
            foreach (HistoryRecord rec in records)
            {
                Console.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}", rec.ID, rec.StartTimeDisplayable, rec.CallTypeDisplayable,
                    rec.NameDisplayable, rec.PhoneNumberDisplayable, rec.CallDurationDisplayable, rec.CallNote);
            }
        }
    }
}

// The contacts jobs of the PCM utilities library (008): searches, the redial list, account codes, the
// personal directory, phone numbers, speed dials and the contact upload, each called as a client program
// calls it. Each job has a method that waits for the library's answer and returns it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.ContactUpload;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.ContactUpload;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils;
using UploadPoint = EvroTro.CAS.Api.ContactUpload.ContactPoint;

namespace PCMUtilsExample
{
    public static partial class Program
    {
        private const int AnswerWaitMS = 20000;
        private const int UploadWaitMS = 120000;

        static partial void AddContactJobs()
        {
            // find-name <token> [QuickDialerFilter]
            Jobs["find-name"] = args => Print(FindByName(args[0], args.Length > 1 ? (QuickDialerFilter)Enum.Parse(typeof(QuickDialerFilter), args[1]) : QuickDialerFilter.Default));
            // find-number <number> [name]
            Jobs["find-number"] = args => Print(FindByNumber(args[0], args.Length > 1 ? args[1] : string.Empty));
            // find-ext <extension>...
            Jobs["find-ext"] = args => Print(FindByExtension(args));
            // find-im <IM address>...
            Jobs["find-im"] = args => Print(FindByIMAddress(args));
            // find-ids <contact id>...
            Jobs["find-ids"] = args => Print(FindByIds(args));
            // browse [chunk size]
            Jobs["browse"] = args =>
            {
                List<List<ContactItem>> chunks = Browse(args.Length > 0 ? int.Parse(args[0]) : 10);
                for (int i = 0; i < chunks.Count; i++)
                {
                    Console.WriteLine("chunk {0}:", i + 1);
                    Print(chunks[i]);
                }
            };
            // redials [true: with IM addresses]
            Jobs["redials"] = args =>
            {
                foreach (ContactItem contact in Redials(args.Length > 0 && bool.Parse(args[0])))
                {
                    Console.Write("{0}: ", contact.ContactLink.HistoryRecordType);
                    Print(new List<ContactItem> { contact });
                }
            };
            // account-codes [filter] [max]
            Jobs["account-codes"] = args =>
            {
                foreach (AccountCode code in AccountCodes(args.Length > 0 ? args[0] : string.Empty, args.Length > 1 ? int.Parse(args[1]) : 0))
                {
                    Console.WriteLine("{0}: {1} (dial {2})", code.Name, code.FriendlyForm, code.CanonicalForm);
                }
            };
            // pd-create <first> <last> <company> [Field=address]...   (Field: Business, Home, Mobile, Fax, Pager, IM, Email)
            Jobs["pd-create"] = args => Console.WriteLine(CreatePersonalContact(PersonalContact(string.Empty, args)) ?? "not created");
            // pd-update <id> <first> <last> <company> [Field=address]...
            Jobs["pd-update"] = args => Console.WriteLine(UpdatePersonalContact(PersonalContact(args[0], args.Skip(1).ToArray())) ? "updated" : "not updated");
            // pd-delete <id>
            Jobs["pd-delete"] = args => Console.WriteLine(DeletePersonalContact(args[0]) ? "deleted" : "not deleted");
            // parse-number <number> [extern]
            Jobs["parse-number"] = args =>
            {
                PhoneNumberObject number = PhoneNumberObject.ParsePhoneNumber(args[0], args.Length > 1 && args[1] == "extern");
                if (number == null)
                {
                    Console.WriteLine("not a phone number");
                    return;
                }
                Console.WriteLine("canonical: {0}", number.Canonical);
                Console.WriteLine("dialable: {0}", number.Dialable);
                Console.WriteLine("displayable: {0}", number.Displayable);
                Console.WriteLine("formatted: {0}", number.Formatted);
                Console.WriteLine("extension: {0}", number.IsExtension ? number.Extension : "no");
            };
            // speed-dials
            Jobs["speed-dials"] = args => SpeedDialConfig.Instance.GetAllSpeedDials().ForEach(Console.WriteLine);
            // set-speed-dials [label=number]...
            Jobs["set-speed-dials"] = args =>
                SetSpeedDials(args.Select(a => a.Split(new[] { '=' }, 2)).Select(a => new LabeledNumberRec(a[0], a[1])).ToList()).ForEach(Console.WriteLine);
            // upload-contacts <source> <first,last,Field=address[,Field=address...]>...
            Jobs["upload-contacts"] = args =>
            {
                // The uploader logs in by itself, as a program that uploads contacts does: here with the
                // server, user and password this example was started with.
                string[] asCommandLine = Environment.GetCommandLineArgs();
                CASUserConnectionParams credentials = new CASUserConnectionParams(asCommandLine[1], RegistryData.ServerPort, asCommandLine[2], asCommandLine[3], null, false);
                List<ContactData> contacts = args.Skip(1).Select((a, i) => UploadContact("c" + (i + 1), a.Split(','))).ToList();
                Console.WriteLine(UploadContacts(credentials, args[0], contacts));
            };
        }

        /// <summary>
        /// Starts a request whose answer comes to a callback, and waits for the answer.
        /// </summary>
        private static T Await<T>(Action<Action<T>> start)
        {
            T answer = default(T);
            ManualResetEvent answered = new ManualResetEvent(false);
            start(a =>
            {
                answer = a;
                answered.Set();
            });
            if (!answered.WaitOne(AnswerWaitMS))
            {
                throw new TimeoutException("no answer from the server");
            }
            return answer;
        }

        private static List<ContactItem> Items(List<ContactSearchResult> results)
        {
            return results.SelectMany(r => r.ContactsById.Values).ToList();
        }

        private static void Print(List<ContactItem> contacts)
        {
            foreach (ContactItem contact in contacts)
            {
                Console.WriteLine("{0} [{1} {2}]", contact.DisplayString, contact.ContactSource, contact.Id);
                foreach (IContactPoint point in contact.ContactPoints)
                {
                    Console.WriteLine("    {0}", ContactSearch.FormatContactPoint(point));
                }
            }
        }

        /// <summary>
        /// (Field name, address) pairs from "Field=address" items.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> Addresses(IEnumerable<string> items)
        {
            return items.Select(s => s.Split(new[] { '=' }, 2)).Select(a => new KeyValuePair<string, string>(a[0], a[1]));
        }

        #region Searches
        public static List<ContactItem> FindByName(string sToken, QuickDialerFilter eFilter)
        {
            return Items(Await<List<ContactSearchResult>>(done => ContactSearch.Instance.LookupByNameUsingFilter(sToken, eFilter, r => done(r), null, 0)));
        }

        public static List<ContactItem> FindByNumber(string sNumber, string sName)
        {
            List<ContactSearch.NameNumberContextContacts> lookup = new List<ContactSearch.NameNumberContextContacts>
            {
                new ContactSearch.NameNumberContextContacts(sName, sNumber, null)
            };
            return Await<List<ContactSearch.NameNumberContextContacts>>(done => ContactSearch.Instance.LookupByNameNumber(lookup, r => done(r), false))[0].Contacts
                ?? new List<ContactItem>();
        }

        public static List<ContactItem> FindByExtension(string[] asExtensions)
        {
            return Items(Await<List<ContactSearchResult>>(done => ContactSearch.Instance.LookupByExt(asExtensions, new ContactSearch.OnSearchResultHandler(r => done(r)))));
        }

        public static List<ContactItem> FindByIMAddress(string[] asAddresses)
        {
            return Items(Await<List<ContactSearchResult>>(done =>
                ContactSearch.Instance.LookupByIMAddressExact(true, false, asAddresses, new ContactSearch.OnSearchResultHandler(r => done(r)))));
        }

        public static List<ContactItem> FindByIds(params string[] asIds)
        {
            return Await<List<ContactItem>>(done => ContactSearch.Instance.LookupByIds(asIds, r => done(r)));
        }

        /// <summary>
        /// The whole directory, chunk by chunk: each chunk's answer carries the cursor of the next one (empty after the last).
        /// </summary>
        public static List<List<ContactItem>> Browse(int nChunkSize)
        {
            List<List<ContactItem>> chunks = new List<List<ContactItem>>();
            string sCursor = string.Empty;
            do
            {
                List<ContactSearchResult> results = Await<List<ContactSearchResult>>(done => ContactSearch.Instance.LookUpChunk(null, sCursor, 0, nChunkSize, r => done(r)));
                chunks.Add(Items(results));
                sCursor = results.Count == 0 ? string.Empty : JsonUtilities.ParseJsonObject(results[0].GetRowData()).JString("cursor");
            }
            while (sCursor.Length > 0);
            return chunks;
        }

        public static List<ContactItem> Redials(bool bIncludeIM)
        {
            return Items(Await<List<ContactSearchResult>>(done => ContactSearch.Instance.RetriveRedial(bIncludeIM, r => done(r))));
        }

        public static List<AccountCode> AccountCodes(string sFilter, int nMax)
        {
            return Await<List<AccountCode>>(done => ContactSearch.Instance.LookupAccountCodes(sFilter, nMax, (sender, codes) => done(codes)));
        }
        #endregion

        #region Personal directory
        /// <summary>
        /// A personal contact as a client's form makes it: from first name, last name, company and "Field=address" items.
        /// </summary>
        public static ContactItem PersonalContact(string sId, params string[] args)
        {
            ContactItem contact = new ContactItem(args[0], string.Empty, args[1], args[2], string.Empty, ContactSource.PersonalDir, ContactDetailFlags.None,
                new ContactLink(sId, ContactSource.PersonalDir, string.Empty));
            foreach (KeyValuePair<string, string> address in Addresses(args.Skip(3)))
            {
                FieldPriorityEnum eField = (FieldPriorityEnum)Enum.Parse(typeof(FieldPriorityEnum), address.Key);
                if (eField == FieldPriorityEnum.IM)
                {
                    contact.AddIM(address.Value, address.Key, eField);
                }
                else if (eField == FieldPriorityEnum.Email)
                {
                    contact.AddEmail(address.Value, address.Key, eField);
                }
                else
                {
                    contact.AddPhoneNumber(address.Value, address.Key, eField);
                }
            }
            return contact;
        }

        /// <summary>
        /// Creates the contact in the personal directory; returns its id (which the directory's update event
        /// tells), or null if the server refused it.
        /// </summary>
        public static string CreatePersonalContact(ContactItem contact)
        {
            BlockingCollection<string> updated = new BlockingCollection<string>();
            ContactSearch.OnPDContactUpdateHandler onUpdate = sId => updated.Add(sId);
            ContactSearch.Instance.OnPDContactUpdateEvt += onUpdate;
            try
            {
                string sId;
                return Await<bool>(done => ContactSearch.Instance.CreatePersonalDir(contact, b => done(b))) && updated.TryTake(out sId, AnswerWaitMS) ? sId : null;
            }
            finally
            {
                ContactSearch.Instance.OnPDContactUpdateEvt -= onUpdate;
            }
        }

        public static bool UpdatePersonalContact(ContactItem contact)
        {
            return Await<bool>(done => ContactSearch.Instance.UpdatePersonalDir(contact, b => done(b)));
        }

        public static bool DeletePersonalContact(string sId)
        {
            return Await<bool>(done => ContactSearch.Instance.DeletePersonalDir(sId, b => done(b)));
        }
        #endregion

        #region Speed dials and upload
        /// <summary>
        /// Replaces the speed dials and returns them as the server's update event brings them back.
        /// </summary>
        public static List<LabeledNumberRec> SetSpeedDials(List<LabeledNumberRec> speedDials)
        {
            EventHandler onUpdated = null;
            try
            {
                Await<bool>(done =>
                {
                    onUpdated = (sender, e) => done(true);
                    SpeedDialConfig.Instance.OnModelUpdated += onUpdated;
                    SpeedDialConfig.Instance.UpdateAllSpeedDials(speedDials);
                });
            }
            finally
            {
                SpeedDialConfig.Instance.OnModelUpdated -= onUpdated;
            }
            return SpeedDialConfig.Instance.GetAllSpeedDials();
        }

        /// <summary>
        /// A contact to upload, from first name, last name and "Field=address" items.
        /// </summary>
        public static ContactData UploadContact(string sId, params string[] args)
        {
            ContactData contact = new ContactData { m_sContactId = sId, m_s1stName = args[0], m_sLastName = args[1] };
            foreach (KeyValuePair<string, string> address in Addresses(args.Skip(2)))
            {
                contact.AddContactPoint(new UploadPoint(address.Value, (FieldPriorityEnum)Enum.Parse(typeof(FieldPriorityEnum), address.Key)));
            }
            return contact;
        }

        /// <summary>
        /// Uploads the contacts as the source's full list, through an uploader that logs in with the credentials.
        /// </summary>
        public static CASUploader.UploadResult UploadContacts(CASUserConnectionParams credentials, string sSource, List<ContactData> contacts)
        {
            UploadCallback callback = new UploadCallback();
            CASUploader uploader = new CASUploader("PCMUtilsExample", credentials, sSource, Timestamp.CurrTimeFormatted(true), false, null);
            uploader.StartUploadContacts(contacts, callback, null);
            if (!callback.Done.WaitOne(UploadWaitMS))
            {
                uploader.StopUpload();
                throw new TimeoutException("the upload did not end");
            }
            return callback.Result;
        }

        private class UploadCallback : CASUploader.IUploadCallback
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public CASUploader.UploadResult Result = CASUploader.UploadResult.Cancelled;

            public void Started(object context)
            {
            }

            public void Aborted(object context)
            {
                Done.Set();
            }

            public void Finished(CASUploader.UploadResult eResult, string sSource, object context)
            {
                Result = eResult;
            }

            public void Completed(object context)
            {
                Done.Set();
            }

            public void TraceHook(bool bError, string str)
            {
                Console.WriteLine(bError ? "upload error: " + str : "upload: " + str);
            }
        }
        #endregion
    }
}

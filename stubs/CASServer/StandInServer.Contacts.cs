// Stand-in for the CAS server's contact services, which can't be had here: directory search ("find"),
// the personal directory ("personal-dir"), the phone-number parser ("phone-number"), speed dials
// ("speed-dial") and the contact import ("import-contacts"), working on the records of the data's
// "contacts" section, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Jayrock.Json;

namespace CASServer
{
    /// <summary>
    /// The "contacts" section holds "records" (directory, personal and uploaded contacts; a record with an
    /// "owner" is seen by that user only, a "hidden" one only when asked for), the "dialPlan" the numbers
    /// are parsed by, each user's "redials" and "speedDials", the "accountCodes" and the "uploadLimit".
    /// Contacts go out as the client reads them: a table whose first row names the fields.
    /// </summary>
    public sealed partial class StandInServer
    {
        // Contact point types and fields (the client's ContactPointType and FieldPriorityEnum).
        private const int ExternalNumber = 1, Sip = 2, Email = 4, InternalNumber = 16;
        private const int FieldIM = 50, FieldEmail = 1000, FieldFax = 5000;

        // Bits of "search-fields" and "result-fields" (and of "flags") that the search honours.
        private const uint SearchIM = 0x1, SearchEmail = 0x2, SearchNames = 0x4, SearchCompany = 0x8, SearchDepartment = 0x10,
            SearchExtensions = 0x20, SearchNumbers = 0x40, ResultMailboxes = 0x80;
        private const uint ExactMatch = 0x1, IncludeHidden = 0x2, IncludeFax = 0x20;

        private const int PersonalDir = 32, External = 64;

        // Special searches by "type": the sources they search and the contact points they return.
        private static readonly Dictionary<long, uint[]> ms_specialSearches = new Dictionary<long, uint[]>
        {
            { 1, new uint[] { 1, SearchExtensions } },                        // personal assistants: users' extensions
            { 2, new uint[] { 0xFFFF, SearchExtensions | SearchNumbers } },   // voice mail notification
            { 3, new uint[] { 0xFFFF, SearchExtensions | SearchNumbers } },   // call forwarding
            { 4, new uint[] { 0xFFFF, SearchExtensions | SearchNumbers } },   // find me
            { 5, new uint[] { 0xFFFF, SearchNumbers } },                      // office anywhere: external numbers
            { 6, new uint[] { 0xFFFF, SearchIM } },                           // buddies: IM addresses
            { 15, new uint[] { 1 | 8, SearchExtensions } },                   // park: users' and other extensions
        };

        // The server's codes for failed requests.
        private const int NotFound = unchecked((int)0x80000008), Unsupported = unchecked((int)0x80000009);
        private const int ImportGenFailure = unchecked((int)0x80000001), ImportLimitExceeded = unchecked((int)0x80000002),
            ImportBadInputData = unchecked((int)0x80000003), ImportWrongContext = unchecked((int)0x80000007);

        // Personal directory members that carry numbers, and their fields.
        private static readonly string[] ms_asNumberMembers = { "business-number", "cell-number", "pager-number", "home-number", "fax-number" };
        private static readonly int[] ms_anNumberFields = { 100, 200, 300, 400, FieldFax };

        // Uploads under way, by session and source: the contacts added so far.
        private readonly Dictionary<string, List<JsonObject>> m_uploads = new Dictionary<string, List<JsonObject>>();
        private int m_nEventToken;

        partial void AddContactHandlers()
        {
            m_handlers["find.lookup-contacts"] = (session, request) => Found(Search(session, request), request, 0);
            m_handlers["find.lookup-chunked"] = (session, request) =>
            {
                int nSkip;
                int.TryParse(Text(request, "cursor"), out nSkip);
                return Found(Search(session, request), request, nSkip);
            };
            m_handlers["find.lookup-special"] = (session, request) =>
            {
                uint[] anSearch;
                if (!ms_specialSearches.TryGetValue(Number(request["type"]), out anSearch))
                {
                    return Failure(Unsupported, "unsupported special search");
                }
                JsonObject special = Copy(request);
                special.Put("source-flags", anSearch[0]);
                special.Put("result-fields", anSearch[1]);
                return Found(Search(session, special), special, 0);
            };
            m_handlers["find.lookup-by-id"] = (session, request) =>
                Found(Visible(session, request).Where(r => Text(r, "id") == Text(request, "id")), request, 0);
            m_handlers["find.lookup-by-name-and-number"] = (session, request) =>
            {
                string sCanonical = Canonical(Text(request, "number"));
                string[] asName = Tokens(Text(request, "name"));
                return Found(Visible(session, request).Where(r => sCanonical != null && HasNumber(r, sCanonical)
                    && asName.All(t => Matches(r, t, SearchNames, false))), request, 0);
            };
            m_handlers["find.get-redials"] = (session, request) => Found(Redials(session, request), request, 0);
            m_handlers["find.lookup-acct-codes"] = (session, request) => AccountCodes(request);

            m_handlers["personal-dir.create-pd-record"] = (session, request) =>
                SavePersonal(session, request, "pd-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            m_handlers["personal-dir.update-pd-record"] = (session, request) =>
                PersonalRecord(session, Text(request, "id")) == null ? Failure(NotFound, "no such personal contact") : SavePersonal(session, request, Text(request, "id"));
            m_handlers["personal-dir.delete-pd-record"] = (session, request) =>
            {
                JsonObject record = PersonalRecord(session, Text(request, "id"));
                if (record == null)
                {
                    return Failure(NotFound, "no such personal contact");
                }
                Records.Remove(record);
                QueuePersonalUpdate(record, request);
                return new JsonObject();
            };

            m_handlers["phone-number.parse"] = (session, request) =>
                ParseNumber(Text(request, "input"), (Number(request["flags"]) & 1) != 0) ?? Failure(-1, "not a phone number");

            m_handlers["speed-dial.get-all"] = (session, request) =>
                new JsonObject { { "records", ((JsonObject)Contacts["speedDials"])[UserName(session)] ?? new JsonArray { new JsonArray { "label", "number" } } } };
            m_handlers["speed-dial.update-all"] = (session, request) =>
            {
                JsonArray jaRecords = request["records"] as JsonArray ?? new JsonArray { new JsonArray { "label", "number" } };
                ((JsonObject)Contacts["speedDials"]).Put(UserName(session), jaRecords);
                QueueEvent(new JsonObject { { "topic", "speed-dial" }, { "message", "update-evt" }, { "records", jaRecords } }, request);
                return new JsonObject();
            };

            m_handlers["import-contacts.begin-upload"] = (session, request) =>
            {
                m_uploads[UploadKey(session, request)] = new List<JsonObject>();
                return new JsonObject();
            };
            m_handlers["import-contacts.add"] = AddUploaded;
            m_handlers["import-contacts.end-upload"] = (session, request) =>
            {
                List<JsonObject> listAdded;
                if (!m_uploads.TryGetValue(UploadKey(session, request), out listAdded))
                {
                    return Failure(ImportWrongContext, "no upload under way from this source");
                }
                m_uploads.Remove(UploadKey(session, request));
                if (!(request["abort"] is bool && (bool)request["abort"]))
                {
                    foreach (JsonObject record in Visible(session, request).Where(r => Text(r, "owner") == UserName(session)
                        && Number(r["source-type"]) == External && Text(r, "source-name") == Text(request, "source")).ToList())
                    {
                        Records.Remove(record);
                    }
                    Records.AddRange(listAdded);
                }
                return new JsonObject();
            };
        }

        #region Records
        private JsonObject Contacts => (JsonObject)m_data["contacts"];

        private JsonArray Records => (JsonArray)Contacts["records"];

        private static string UserName(Session session) => (string)session.User["username"];

        private static string Text(JsonObject jo, string sName) => jo[sName] as string ?? string.Empty;

        private static long Number(object o) => o is JsonNumber ? ((JsonNumber)o).ToInt64() : o == null ? 0 : Convert.ToInt64(o, CultureInfo.InvariantCulture);

        private static uint Bits(JsonObject jo, string sName) => unchecked((uint)Number(jo[sName]));

        private static JsonObject Copy(JsonObject jo)
        {
            JsonObject copy = new JsonObject();
            foreach (string sName in jo.Names)
            {
                copy.Put(sName, jo[sName]);
            }
            return copy;
        }

        private static string[] Tokens(string s) => s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

        private static string Digits(string s) => new string(s.Where(char.IsDigit).ToArray());

        private static JsonObject Failure(int nCode, string sError) => new JsonObject { { "response", nCode }, { "error", sError } };

        private static IEnumerable<JsonObject> Points(JsonObject record) => (record["points"] as JsonArray ?? new JsonArray()).Cast<JsonObject>();

        private static bool IsNumber(JsonObject point) => Number(point["type"]) == ExternalNumber || Number(point["type"]) == InternalNumber;

        /// <summary>
        /// The records the session's user may see: the shared ones and the user's own; hidden ones only when the request asks for them.
        /// </summary>
        private IEnumerable<JsonObject> Visible(Session session, JsonObject request)
        {
            return Records.Cast<JsonObject>().Where(r => (!r.Contains("owner") || Text(r, "owner") == UserName(session))
                && (!(r["hidden"] is bool && (bool)r["hidden"]) || (Bits(request, "flags") & IncludeHidden) != 0));
        }

        private JsonObject PersonalRecord(Session session, string sId)
        {
            return Records.Cast<JsonObject>().FirstOrDefault(r => Text(r, "id") == sId && Text(r, "owner") == UserName(session) && Number(r["source-type"]) == PersonalDir);
        }

        private bool HasNumber(JsonObject record, string sCanonical)
        {
            return Points(record).Any(p => IsNumber(p) && Canonical(Text(p, "addr")) == sCanonical);
        }
        #endregion

        #region Search
        /// <summary>
        /// The visible records of the requested sources that match every token in a searched field, by last and first name.
        /// </summary>
        private IEnumerable<JsonObject> Search(Session session, JsonObject request)
        {
            string[] asTokens = Tokens(Text(request, "tokens"));
            uint nFields = Bits(request, "search-fields");
            bool bExact = (Bits(request, "flags") & ExactMatch) != 0;
            return Visible(session, request)
                .Where(r => (Bits(r, "source-type") & Bits(request, "source-flags")) != 0 && asTokens.All(t => Matches(r, t, nFields, bExact)))
                .OrderBy(r => Text(r, "last"), StringComparer.OrdinalIgnoreCase).ThenBy(r => Text(r, "first"), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether a searched field of the record starts with the token (or is it, for an exact search);
        /// a number matches by the token's digits, or by its canonical form for an exact search.
        /// </summary>
        private bool Matches(JsonObject record, string sToken, uint nFields, bool bExact)
        {
            Func<string, bool> text = s => bExact ? string.Equals(s, sToken, StringComparison.OrdinalIgnoreCase)
                : s.Split(' ').Any(w => w.StartsWith(sToken, StringComparison.OrdinalIgnoreCase));
            if (((nFields & SearchNames) != 0 && new[] { "first", "mid", "last" }.Any(n => text(Text(record, n))))
                || ((nFields & SearchCompany) != 0 && text(Text(record, "co")))
                || ((nFields & SearchDepartment) != 0 && text(Text(record, "dept"))))
            {
                return true;
            }

            // A token of digits (and the punctuation of numbers) searches numbers.
            string sDigits = sToken.All(c => char.IsDigit(c) || "+-(). ".IndexOf(c) >= 0) ? Digits(sToken) : string.Empty;
            foreach (JsonObject point in Points(record).Where(p => (FieldBit(p) & nFields) != 0))
            {
                string sAddr = Text(point, "addr");
                if (!IsNumber(point) ? text(sAddr)
                    : sDigits.Length == 0 ? false
                    : bExact ? Canonical(sAddr) != null && Canonical(sAddr) == Canonical(sToken)
                    : Number(point["type"]) == InternalNumber ? sAddr.StartsWith(sDigits, StringComparison.Ordinal) : Digits(sAddr).Contains(sDigits))
                {
                    return true;
                }
            }
            return false;
        }

        private static uint FieldBit(JsonObject point)
        {
            switch ((int)Number(point["type"]))
            {
                case Sip: return SearchIM;
                case Email: return SearchEmail;
                case InternalNumber: return SearchExtensions | ResultMailboxes;
                default: return SearchNumbers;
            }
        }

        /// <summary>
        /// The answer to a search: the contacts from nSkip on, at most "max" of them, with the contact points
        /// the request asks for (contacts left with none are dropped); the next "cursor" when the request has one
        /// (empty after the last chunk), and an "evt-token" when it asks for presence.
        /// </summary>
        private JsonObject Found(IEnumerable<JsonObject> records, JsonObject request, int nSkip)
        {
            uint nResultFields = Bits(request, "result-fields");
            bool bFax = (Bits(request, "flags") & IncludeFax) != 0;
            List<JsonArray> listRows = new List<JsonArray>();
            foreach (JsonObject record in records)
            {
                JsonArray jaPoints = new JsonArray { new JsonArray { "id", "type", "field", "addr", "features", "pres" } };
                int nPoint = 0;
                foreach (JsonObject point in Points(record))
                {
                    long nField = Number(point["field"]);
                    if ((FieldBit(point) & nResultFields) != 0 && (bFax || nField < FieldFax || nField >= FieldFax + 1000))
                    {
                        jaPoints.Add(new JsonArray { ++nPoint, point["type"], nField, point["addr"], Number(point["features"]), 0 });
                    }
                }
                if (nPoint > 0)
                {
                    listRows.Add(new JsonArray { Text(record, "id"), Text(record, "first"), Text(record, "mid"), Text(record, "last"), Text(record, "co"),
                        Text(record, "dept"), Number(record["source-type"]), Text(record, "source-name"), Number(record["flags"]), Number(record["rec-type"]), jaPoints });
                }
            }

            int nMax = (int)Number(request["max"]);
            List<JsonArray> listPage = listRows.Skip(nSkip).Take(nMax > 0 ? nMax : int.MaxValue).ToList();
            JsonArray jaContacts = new JsonArray { new JsonArray { "id", "first", "mid", "last", "co", "dept", "source-type", "source-name", "flags", "rec-type", "contact-points" } };
            jaContacts.AddRange(listPage);
            JsonObject joAnswer = new JsonObject { { "contacts", jaContacts }, { "evt-token", Number(request["pres"]) != 0 ? ++m_nEventToken : 0 } };
            if (request.Contains("cursor"))
            {
                joAnswer.Put("cursor", nSkip + listPage.Count < listRows.Count ? (nSkip + listPage.Count).ToString(CultureInfo.InvariantCulture) : string.Empty);
            }
            return joAnswer;
        }

        /// <summary>
        /// The user's redials, newest first, that the request's "flags" keep (1: outgoing and missed, 2: outgoing only),
        /// each as the visible contact with its number, or as the bare number.
        /// </summary>
        private IEnumerable<JsonObject> Redials(Session session, JsonObject request)
        {
            long nFilter = Number(request["flags"]);
            foreach (JsonObject redial in ((JsonObject)Contacts["redials"])[UserName(session)] as JsonArray ?? new JsonArray())
            {
                long nType = Number(redial["rec-type"]);
                if ((nFilter == 1 && nType != 0 && nType != 2) || (nFilter == 2 && nType != 0))
                {
                    continue;
                }
                JsonObject parsed = ParseNumber(Text(redial, "number"), false);
                JsonObject contact = parsed == null ? null : Visible(session, request).FirstOrDefault(r => HasNumber(r, (string)parsed["canonical"]));
                JsonObject row = contact == null ? new JsonObject() : Copy(contact);
                row.Put("rec-type", nType);
                if (contact == null)
                {
                    row.Put("points", new JsonArray { new JsonObject {
                        { "type", parsed != null && Text(parsed, "extension").Length > 0 ? InternalNumber : ExternalNumber }, { "field", 0 }, { "addr", Text(redial, "number") } } });
                }
                yield return row;
            }
        }

        /// <summary>
        /// The account codes whose name holds the filter or whose digits start with its digits, at most "max".
        /// </summary>
        private JsonObject AccountCodes(JsonObject request)
        {
            string sFilter = Text(request, "filter");
            JsonArray jaCodes = new JsonArray { new JsonArray { "name", "input-code", "code" } };
            foreach (JsonObject code in (JsonArray)Contacts["accountCodes"])
            {
                string sDigits = Digits(Text(code, "code"));
                if ((Text(code, "name").IndexOf(sFilter, StringComparison.OrdinalIgnoreCase) >= 0 || (Digits(sFilter).Length > 0 && sDigits.StartsWith(Digits(sFilter), StringComparison.Ordinal)))
                    && (Number(request["max"]) == 0 || jaCodes.Count <= Number(request["max"])))
                {
                    jaCodes.Add(new JsonArray { Text(code, "name"), sDigits, Text(code, "code") });
                }
            }
            return new JsonObject { { "acct-codes", jaCodes } };
        }
        #endregion

        #region Phone numbers
        private string Canonical(string sNumber)
        {
            JsonObject parsed = ParseNumber(sNumber, false);
            return parsed == null ? null : (string)parsed["canonical"];
        }

        /// <summary>
        /// Parses a number by the dial plan: an extension (unless bExternOnly), a "+" number, or one dialed
        /// with or without the trunk access code (international, national with or without the national prefix,
        /// or local); null if it is none of these.
        /// </summary>
        private JsonObject ParseNumber(string sInput, bool bExternOnly)
        {
            JsonObject plan = (JsonObject)Contacts["dialPlan"];
            string sCountry = Text(plan, "countryCode"), sArea = Text(plan, "areaCode"), sTac = Text(plan, "trunkAccessCode");
            string sIntl = Text(plan, "internationalPrefix"), sNational = Text(plan, "nationalPrefix");
            int nNationalLength = (int)Number(plan["nationalLength"]);
            string sDigits = Digits(sInput ?? string.Empty);
            if (sDigits.Length == 0)
            {
                return null;
            }

            if (!bExternOnly && !sInput.TrimStart().StartsWith("+", StringComparison.Ordinal) && sDigits.Length == Number(plan["extensionLength"]))
            {
                return new JsonObject
                {
                    { "basic", sDigits }, { "canonical", sDigits }, { "formatted", sDigits }, { "formatted-simple", sDigits }, { "displayable", sDigits },
                    { "alt-displayable", sDigits }, { "dialable", sDigits }, { "tac-plus-canonical", sDigits }, { "extension", sDigits }, { "number-type", 3 }, { "is-mailbox", false },
                };
            }

            // A number dialed without "+" is read as it is, else without the trunk access code.
            Func<string, string> e164 = s =>
                s.StartsWith(sIntl, StringComparison.Ordinal) && s.Length > sIntl.Length + sCountry.Length ? s.Substring(sIntl.Length)
                : s.Length == sNational.Length + nNationalLength && s.StartsWith(sNational, StringComparison.Ordinal) ? sCountry + s.Substring(sNational.Length)
                : s.Length == nNationalLength ? sCountry + s
                : s.Length == nNationalLength - sArea.Length ? sCountry + sArea + s
                : null;
            string sE164 = sInput.TrimStart().StartsWith("+", StringComparison.Ordinal) ? sDigits
                : e164(sDigits) ?? (sDigits.StartsWith(sTac, StringComparison.Ordinal) ? e164(sDigits.Substring(sTac.Length)) : null);
            if (sE164 == null)
            {
                return null;
            }

            string sCanonical = "+" + sE164;
            bool bDomestic = sE164.StartsWith(sCountry, StringComparison.Ordinal) && sE164.Length == sCountry.Length + nNationalLength;
            string sNationalNumber = bDomestic ? sE164.Substring(sCountry.Length) : sE164;
            string sAreaCode = bDomestic ? sNationalNumber.Substring(0, sArea.Length) : string.Empty;
            string sLocal = bDomestic ? sNationalNumber.Substring(sArea.Length) : string.Empty;
            string sSimple = bDomestic ? sAreaCode + "-" + sLocal.Substring(0, 3) + "-" + sLocal.Substring(3) : sCanonical;
            string sDisplayable = bDomestic ? "(" + sAreaCode + ") " + sLocal.Substring(0, 3) + "-" + sLocal.Substring(3) : sCanonical;
            return new JsonObject
            {
                { "basic", sNationalNumber },
                { "canonical", sCanonical },
                { "formatted", bDomestic ? "+" + sCountry + " " + sDisplayable : sCanonical },
                { "formatted-simple", sSimple },
                { "displayable", sDisplayable },
                { "alt-displayable", bDomestic ? "+" + sCountry + " " + sSimple.Replace('-', ' ') : sCanonical },
                { "dialable", sTac + (!bDomestic ? sIntl + sE164 : sAreaCode == sArea ? sLocal : sNational + sNationalNumber) },
                { "tac-plus-canonical", sTac + sCanonical },
                { "extension", string.Empty },
                { "number-type", 1 },
                { "is-mailbox", false },
            };
        }

        /// <summary>
        /// A contact point for an address in a field: an IM or e-mail address as it is, a number in its canonical
        /// form (or as an extension); null for a number that does not parse.
        /// </summary>
        private JsonObject Point(string sAddr, long nField)
        {
            if (nField == FieldIM || (nField >= FieldEmail && nField < FieldEmail + 1000))
            {
                return new JsonObject { { "type", nField == FieldIM ? Sip : Email }, { "field", nField }, { "addr", sAddr } };
            }
            JsonObject parsed = ParseNumber(sAddr, false);
            if (parsed == null)
            {
                return null;
            }
            bool bExtension = Text(parsed, "extension").Length > 0;
            return new JsonObject { { "type", bExtension ? InternalNumber : ExternalNumber }, { "field", nField }, { "addr", bExtension ? Text(parsed, "extension") : (string)parsed["canonical"] } };
        }
        #endregion

        #region Personal directory and speed dials
        /// <summary>
        /// Puts the request's contact in the user's personal directory under the id (in place of the record
        /// of that id); refuses a contact with neither name nor company, or with a number that does not parse.
        /// </summary>
        private JsonObject SavePersonal(Session session, JsonObject request, string sId)
        {
            if (Text(request, "first").Length == 0 && Text(request, "last").Length == 0 && Text(request, "co").Length == 0)
            {
                return Failure(-1, "a contact needs a name or a company");
            }
            JsonArray jaPoints = new JsonArray();
            for (int i = 0; i < ms_asNumberMembers.Length; i++)
            {
                if (request.Contains(ms_asNumberMembers[i]))
                {
                    JsonObject point = Point(Text(request, ms_asNumberMembers[i]), ms_anNumberFields[i]);
                    if (point == null)
                    {
                        return Failure(-1, "not a phone number: " + Text(request, ms_asNumberMembers[i]));
                    }
                    jaPoints.Add(point);
                }
            }
            foreach (string sMember in new[] { "im", "email" }.Where(request.Contains))
            {
                jaPoints.Add(Point(Text(request, sMember), sMember == "im" ? FieldIM : FieldEmail));
            }

            JsonObject record = new JsonObject
            {
                { "id", sId }, { "owner", UserName(session) }, { "source-type", PersonalDir }, { "source-name", "Personal" },
                { "first", Text(request, "first") }, { "mid", Text(request, "mid") }, { "last", Text(request, "last") },
                { "co", Text(request, "co") }, { "dept", Text(request, "dept") }, { "points", jaPoints },
            };
            JsonObject old = PersonalRecord(session, sId);
            if (old != null)
            {
                Records[Records.IndexOf(old)] = record;
            }
            else
            {
                Records.Add(record);
            }
            QueuePersonalUpdate(record, request);
            return new JsonObject { { "id", sId } };
        }

        private void QueuePersonalUpdate(JsonObject record, JsonObject request)
        {
            QueueEvent(new JsonObject { { "topic", "personal-dir" }, { "message", "pd-record-update-evt" },
                { "records", new JsonArray { new JsonArray { "id" }, new JsonArray { record["id"] } } } }, request);
        }
        #endregion

        #region Contact import
        private static string UploadKey(Session session, JsonObject request) => session.Id + "\n" + Text(request, "source");

        /// <summary>
        /// Adds a chunk of an upload under way: refused whole if the upload would pass the "uploadLimit";
        /// contacts without an id, without a name or company, or with a number that does not parse are left out
        /// and named in "failed-ids".
        /// </summary>
        private JsonObject AddUploaded(Session session, JsonObject request)
        {
            List<JsonObject> listAdded;
            if (!m_uploads.TryGetValue(UploadKey(session, request), out listAdded))
            {
                return Failure(ImportWrongContext, "no upload under way from this source");
            }
            JsonArray jaContacts = request["contacts"] as JsonArray;
            if (jaContacts == null || jaContacts.Count == 0)
            {
                return Failure(ImportGenFailure, "no contacts");
            }
            if (listAdded.Count + jaContacts.Count - 1 > Number(Contacts["uploadLimit"]))
            {
                return Failure(ImportLimitExceeded, "more contacts than the limit of " + Number(Contacts["uploadLimit"]));
            }

            JsonArray jaHeader = (JsonArray)jaContacts[0];
            JsonArray jaFailed = new JsonArray();
            foreach (JsonArray jaRow in jaContacts.Cast<JsonArray>().Skip(1))
            {
                JsonObject contact = new JsonObject();
                for (int i = 0; i < jaHeader.Count && i < jaRow.Count; i++)
                {
                    contact.Put((string)jaHeader[i], jaRow[i]);
                }
                JsonArray jaPoints = new JsonArray();
                JsonArray jaPointRows = contact["contact-points"] as JsonArray ?? new JsonArray();
                foreach (JsonArray jaPoint in jaPointRows.Cast<JsonArray>().Skip(1))
                {
                    jaPoints.Add(Point(jaPoint[0] as string ?? string.Empty, Number(jaPoint[1])));
                }
                if (Text(contact, "id").Length == 0 || (Text(contact, "1st-name") + Text(contact, "last-name") + Text(contact, "company")).Length == 0
                    || jaPoints.Count == 0 || jaPoints.Contains(null))
                {
                    jaFailed.Add(Text(contact, "id"));
                    continue;
                }
                listAdded.Add(new JsonObject
                {
                    { "id", Text(request, "source") + "/" + Text(contact, "id") }, { "owner", UserName(session) }, { "source-type", External },
                    { "source-name", Text(request, "source") }, { "first", Text(contact, "1st-name") }, { "mid", Text(contact, "mid-name") },
                    { "last", Text(contact, "last-name") }, { "co", Text(contact, "company") }, { "dept", Text(contact, "department") }, { "points", jaPoints },
                });
            }
            return jaFailed.Count == 0 ? new JsonObject() : new JsonObject { { "response", ImportBadInputData }, { "failed-ids", jaFailed } };
        }
        #endregion
    }
}

/*
 * Classifies and rewrites contact-source names, translates numeric CAS result codes into enum
 * values or text, and compares, formats and parses timestamps held as fixed-width strings of the
 * form yyyyMMddTHHmmss. ContactData holds one contact's fields and a list of ContactPoint entries.
 * Its equality test compares names and address fields ignoring case, then compares the contact
 * points as a multiset. That comparison uses a sorted digest, which is rebuilt lazily and which
 * AddContactPoint invalidates. The timestamp helpers depend on the fixed-width format, so ordering
 * the strings also orders the moments they stand for.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace EvroTro.CAS.Api.ContactUpload
{
    #region Contain Pre-set String Constants Used by the API functions
    /// Constant strings used in API request functions
    public class Sources
    {
        public const string Outlook = "Outlook";
        public const string OutlookPublic = "outlook:PF";
        public const string CMWinManagedSourcePrefix = "cmwin:";

        public const string SupportedVersion = "2.0";

        /// <summary>
        /// Compares only the first prefix-length characters, case-sensitively. A source shorter
        /// than the prefix, such as "cmwin", compares unequal and gives false.
        /// </summary>
        public static bool HasCMWinPrefix(string sSource)
        {
            return string.Compare(sSource, 0, CMWinManagedSourcePrefix, 0, CMWinManagedSourcePrefix.Length) == 0;
        }
        public static bool IsOutlookSource(string sSource)
        {
            return sSource == Outlook;
        }
        public static bool IsOutlookPublicSource(string sSource)
        {
            return sSource == OutlookPublic;
        }
        /// <summary>
        /// The plain Outlook name counts as managed even without the prefix. "outlook:PF" does not,
        /// since it neither equals Outlook nor starts with "cmwin:".
        /// </summary>
        public static bool IsCMWinSource(string sSource)
        {
            return sSource == Outlook || HasCMWinPrefix(sSource);
        }
        /// <summary>
        /// Idempotent: "abc" becomes "cmwin:abc", and "cmwin:abc" is returned unchanged, so the
        /// prefix is never doubled.
        /// </summary>
        public static string ToCMWinName(string sSource)
        {
            if (HasCMWinPrefix(sSource))
            {
                return sSource;
            }
            return Sources.CMWinManagedSourcePrefix + sSource;
        }
        /// <summary>
        /// Inverse of ToCMWinName: "cmwin:abc" gives "abc", and a name without the prefix is
        /// returned as is.
        /// </summary>
        public static string ToRawSourceName(string sSource)
        {
            if (HasCMWinPrefix(sSource))
            {
                return sSource.Substring(Sources.CMWinManagedSourcePrefix.Length);
            }
            return sSource;
        }
    }
    #endregion

    #region Error Codes, Timestamps and Contact Data
    public class CASErrorCode
    {
        public enum ErrorValues
        {
            Success = 0,
            GenFailure = 1,
            LimitExceeded = 2,
            BadInputData = 3,
            DelayImport = 4,
            CancelImport = 5,
            WrongCAS = 6,
            WrongContext = 7,
            IDNotFound = 8,
            UnknownCode = 9,

            // The names that callers of other versions give these values.
            OK = Success,
            LimitExceeded2 = LimitExceeded
        }
        /// <summary>
        /// The int is cast to unsigned before matching, so each negative result code meets the case
        /// written as its unsigned form. Zero is success and any value not listed yields "Unknown".
        /// Keep these cases in step with ConvertErrorCode.
        /// </summary>
        public static String FormatError(int nError)
        {
            switch ((UInt32)nError)
            {
                case 0x0: return "Success";
                case unchecked((UInt32)(-2147483647)): return "General Failure";
                case unchecked((UInt32)(-2147483646)): return "Limit exceeded";
                case unchecked((UInt32)(-2147483645)): return "Bad Input Data";
                case unchecked((UInt32)(-2147483644)): return "Delay Import";
                case unchecked((UInt32)(-2147483643)): return "Cancel Import";
                case unchecked((UInt32)(-2147483642)): return "Wrong Server";
                case unchecked((UInt32)(-2147483641)): return "Wrong Context";
                case unchecked((UInt32)(-2147483640)): return "ID Not Found";
                default: return "Unknown";
            }
        }
        /// <summary>
        /// Uses the same code table as FormatError but returns the enum. Codes outside the table
        /// map to UnknownCode rather than throwing.
        /// </summary>
        public static ErrorValues ConvertErrorCode(int nError)
        {
            switch ((UInt32)nError)
            {
                case 0x0: return ErrorValues.Success;
                case unchecked((UInt32)(-2147483647)): return ErrorValues.GenFailure;
                case unchecked((UInt32)(-2147483646)): return ErrorValues.LimitExceeded;
                case unchecked((UInt32)(-2147483645)): return ErrorValues.BadInputData;
                case unchecked((UInt32)(-2147483644)): return ErrorValues.DelayImport;
                case unchecked((UInt32)(-2147483643)): return ErrorValues.CancelImport;
                case unchecked((UInt32)(-2147483642)): return ErrorValues.WrongCAS;
                case unchecked((UInt32)(-2147483641)): return ErrorValues.WrongContext;
                case unchecked((UInt32)(-2147483640)): return ErrorValues.IDNotFound;
                default: return ErrorValues.UnknownCode;
            }
        }
    }
    /// <summary>
    /// Every timestamp here is a string as FormatRaw produces it. Because every field after the
    /// year is zero-padded to fixed width, plain string order matches time order for four-digit
    /// years.
    /// </summary>
    public static class Timestamp
    {
        /// <summary>
        /// A null argument sorts before any other string, so a null first stamp counts as before
        /// any real one.
        /// </summary>
        public static Boolean IsBefore(string sTmstamp1, string sTmstamp2)
        {
            return 0 > String.Compare(sTmstamp1, sTmstamp2);
        }
        public static Boolean IsAfter(string sTmstamp1, string sTmstamp2)
        {
            return 0 < String.Compare(sTmstamp1, sTmstamp2);
        }
        /// <summary>
        /// Uses ordinal equality instead of String.Compare, so two nulls count as the same.
        /// </summary>
        public static Boolean IsSame(string sTmstamp1, string sTmstamp2)
        {
            return (sTmstamp1 == sTmstamp2);
        }
        public static Boolean IsSameOrAfter(string sTmstamp1, string sTmstamp2)
        {
            return (0 <= String.Compare(sTmstamp1, sTmstamp2));
        }
        public static Boolean IsSameOrBefore(string sTmstamp1, string sTmstamp2)
        {
            return (0 >= String.Compare(sTmstamp1, sTmstamp2));
        }
        /// <summary>
        /// Both ends are inclusive: a stamp equal to sRangeStart or sRangeEnd is in range.
        /// </summary>
        public static Boolean IsInRange(string sTmstamp, string sRangeStart, string sRangeEnd)
        {
            return ((IsSameOrAfter(sTmstamp, sRangeStart)) && (IsSameOrBefore(sTmstamp, sRangeEnd)));
        }
        /// <summary>
        /// Returns the later of the two, and the second argument when they tie.
        /// </summary>
        public static string GetLatest(string sTmstamp1, string sTmstamp2)
        {
            return !IsAfter(sTmstamp1, sTmstamp2) ? sTmstamp2 : sTmstamp1;
        }
        public static string FormatDatetime(DateTime dt)
        {
            return FormatRaw(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
        /// <summary>
        /// Pads every field except the year to two digits and puts a literal T between date and
        /// time. For example, month 3, hour 9 and second 7 appear as "03", "09" and "07".
        /// </summary>
        public static string FormatRaw(int nYear, int nMonth, int nDay, int nHour, int nMinute, int nSecond)
        {
            return String.Format("{0}{1:00}{2:00}T{3:00}{4:00}{5:00}", nYear, nMonth, nDay, nHour, nMinute, nSecond);
        }
        /// <summary>
        /// The result carries no zone marker, so callers must know which flag produced a given
        /// string.
        /// </summary>
        public static string CurrTimeFormatted(Boolean bAsUTC)
        {
            return Timestamp.FormatDatetime(bAsUTC ? DateTime.UtcNow : DateTime.Now);
        }
        /// <summary>
        /// Reads fixed character positions: year 0–3, month 4–5, day 6–7, hour 9–10, minute 11–12
        /// and second 13–14, skipping the T at 8. Null or non-matching input returns the default
        /// DateTime instead of throwing. Digits that form an impossible date, such as month 13,
        /// make the DateTime constructor throw.
        /// </summary>
        public static DateTime DatetimeFromFormatted(string sTmStamp)
        {
            if ((sTmStamp != null) && Regex.Match(sTmStamp, @"\d{4}\d{2}\d{2}T\d{2}\d{2}\d{2}").Success)
            {
                int year = Int32.Parse(sTmStamp.Substring(0, 4));
                int month = Int32.Parse(sTmStamp.Substring(4, 2));
                int day = Int32.Parse(sTmStamp.Substring(6, 2));
                int hour = Int32.Parse(sTmStamp.Substring(9, 2));
                int minute = Int32.Parse(sTmStamp.Substring(11, 2));
                int second = Int32.Parse(sTmStamp.Substring(13, 2));

                return new DateTime(year, month, day, hour, minute, second);
            }
            return new DateTime();
        }
        /// <summary>
        /// Round-trips through DatetimeFromFormatted, so an unparsable input is treated as the
        /// default DateTime before the span is added.
        /// </summary>
        public static string AddTimeSpan(string sTmStamp, TimeSpan t)
        {
            return FormatDatetime(DatetimeFromFormatted(sTmStamp) + t);
        }
        /// <summary>
        /// Seconds may exceed 59 or be negative: 90 moves the stamp forward by one minute thirty,
        /// and -30 moves it back.
        /// </summary>
        public static string AddSeconds(string sTmStamp, int seconds)
        {
            return Timestamp.AddTimeSpan(sTmStamp, new TimeSpan(0, 0, seconds));
        }
    }

    /// <summary>
    /// Container class combining a contact point's address and its field's priority.
    /// </summary>
    public class ContactPoint
    {
        public string m_sAddress;
        public EvroTro.CAS.Definitions.FieldPriorityEnum m_eField;

        public ContactPoint(string addr, EvroTro.CAS.Definitions.FieldPriorityEnum field)
        {
            m_sAddress = addr;
            m_eField = field;
        }
        /// <summary>
        /// The address matches ignoring case, but the field priority must match exactly.
        /// </summary>
        public Boolean IsEqual(ContactPoint cp)
        {
            return (0 == String.Compare(m_sAddress, cp.m_sAddress, true) && (m_eField == cp.m_eField));
        }
    }
    /// <summary>
    /// Encapsulated Contact Data - has most but not all fields of a CAS "Add Contact" message.
    /// </summary>
    public class ContactData : IEquatable<ContactData>
    {
        /// <summary>First name (if any)</summary>
        public string m_s1stName = "";
        /// <summary>Middle name (if any)</summary>
        public string m_sMidName = "";
        /// <summary>Last name (if any)</summary>
        public string m_sLastName = "";
        /// <summary>Company (if any)</summary>
        public string m_sCompany = "";
        /// <summary>Category (if any; e.g.: "Business")</summary>
        public string m_sCategories = "";
        /// <summary>Department (if any)</summary>
        public string m_sDepartment = "";
        /// <summary>Title (if any)</summary>
        public string m_sTitle = "";
        /// <summary>Street address (if any)</summary>
        public string m_sStreet = "";
        /// <summary>City (if any)</summary>
        public string m_sCity = "";
        /// <summary>State (if any)</summary>
        public string m_sState = "";
        /// <summary>Country (if any)</summary>
        public string m_sCountry = "";
        /// <summary>Postal/ZIP code (if any)</summary>
        public string m_sPostalCode = "";
        /// <summary>
        /// List of contact points (at least 1 is required; can have any number of each {e.g. 5 home phone numbers!})
        /// </summary>
        private List<ContactPoint> m_listCP = new List<ContactPoint>();
        /// <summary>
        /// Combined list for easier comparisons.
        /// E.g.: { "+15135550123 home phone", "+15135550147 office phone" }
        /// </summary>
        private SortedList<String, int> m_sortedCPs = new SortedList<String, int>();

        /// <summary>
        /// IsValid requires this id to be non-empty, and the loggable hash is computed from it.
        /// IsEqual does not compare it.
        /// </summary>
        public String m_sContactId = "";

        /// <summary>
        /// Clearing the digest forces MakeCPDigest to rebuild it on the next comparison.
        /// </summary>
        public void AddContactPoint(ContactPoint cp)
        {
            m_sortedCPs.Clear();    // Invalidate stored sorted array
            m_listCP.Add(cp);
        }
        /// <summary>
        /// Returns the live list. Points added through it bypass AddContactPoint, but MakeCPDigest
        /// still rebuilds afterwards, because the list then holds more entries than the digest has
        /// keys.
        /// </summary>
        public List<ContactPoint> ContactPoints 
        {
            get { return m_listCP; }
        }
        /// <summary>
        /// Valid only with at least one contact point, a non-empty id, and at least one of first
        /// name, company or last name. A middle name alone is not enough.
        /// </summary>
        public Boolean IsValid
        {
            get { return ((!this.NoCP) && (!String.IsNullOrEmpty(m_sContactId)) && 
                    ((!String.IsNullOrEmpty(m_s1stName)) || (!String.IsNullOrEmpty(m_sCompany)) || (!String.IsNullOrEmpty(m_sLastName)))); }
        }
        public Boolean NoCP
        {
            get { return (m_listCP.Count == 0); }
        }
        /// <summary>
        /// Gives the id's string hash as an unsigned decimal, so logs show a number derived from
        /// the id rather than the id itself. A null or empty id gives an empty string.
        /// </summary>
        public String GetLoggableId()
        {
            return (String.IsNullOrEmpty(m_sContactId) ? "" : Convert.ToString((UInt32)m_sContactId.GetHashCode()));
        }
        /// <summary>
        /// Produces "id:hash", or an empty string when the id is null or empty.
        /// </summary>
        public String GetIdAndDigest()
        {
            if (String.IsNullOrEmpty(m_sContactId))
            {
                return "";
            }
            StringBuilder sbTemp = new StringBuilder();
            sbTemp.Append(m_sContactId);
            sbTemp.Append(":");
            sbTemp.Append(GetLoggableId());
            return sbTemp.ToString();
        }
        /// <summary>
        /// Builds 'first:last:company:idhash:pointcount' in single quotes, writing "null" for a
        /// null name field. The id itself is not printed, only its unsigned hash.
        /// </summary>
        public String GetLoggableString()
        {
            StringBuilder sbTemp = new StringBuilder();
            sbTemp.Append("'");
            if (m_s1stName == null)
            {
                sbTemp.Append("null");
            }
            else
            {
                sbTemp.Append(this.m_s1stName);
            }
            sbTemp.Append(":");
            if (this.m_sLastName == null)
            {
                sbTemp.Append("null");
            }
            else
            {
                sbTemp.Append(this.m_sLastName);
            }
            sbTemp.Append(":");
            if (this.m_sCompany == null)
            {
                sbTemp.Append("null");
            }
            else
            {
                sbTemp.Append(this.m_sCompany);
            }
            sbTemp.Append(":");
            sbTemp.Append(Convert.ToString((UInt32)m_sContactId.GetHashCode()));
            sbTemp.Append(":");
            sbTemp.Append(this.m_listCP.Count);
            sbTemp.Append("'");
            return sbTemp.ToString();
        }
        /// <summary>
        /// Compares first, middle and last names, company, department and the postal address fields
        /// ignoring case under the current culture. Title, categories and contact id are not
        /// compared. The contact points are checked last.
        /// </summary>
        public Boolean IsEqual(ContactData cd)
        {
            return ((0 == String.Compare(this.m_s1stName, cd.m_s1stName, true)) &&
                    (0 == String.Compare(this.m_sMidName, cd.m_sMidName, true)) &&
                    (0 == String.Compare(this.m_sLastName, cd.m_sLastName, true)) &&
                    (0 == String.Compare(this.m_sCompany, cd.m_sCompany, true)) &&
                    (0 == String.Compare(this.m_sDepartment, cd.m_sDepartment, true)) &&
                    (0 == String.Compare(this.m_sStreet, cd.m_sStreet, true)) &&
                    (0 == String.Compare(this.m_sCity, cd.m_sCity, true)) &&
                    (0 == String.Compare(this.m_sState, cd.m_sState, true)) &&
                    (0 == String.Compare(this.m_sCountry, cd.m_sCountry, true)) &&
                    (0 == String.Compare(this.m_sPostalCode, cd.m_sPostalCode, true)) &&
                    SameContactPoints(cd));
        }
        /// <summary>
        /// Compares the points as a multiset. It checks list lengths first, then builds both
        /// digests through MakeCPDigest and walks them key by key in sorted order, comparing keys
        /// and counts. This rebuilds cd's digest as a side effect. For example, points {x home, x
        /// home, y office} digest to two keys with counts 2 and 1. They match only a contact
        /// holding the same two keys with the same counts.
        /// </summary>
        private Boolean SameContactPoints(ContactData cd)
        {
            if (this.m_listCP.Count != cd.m_listCP.Count)
            {
                return false;
            }

            this.MakeCPDigest();
            cd.MakeCPDigest();
            if (m_sortedCPs.Count != cd.m_sortedCPs.Count)
            {
                return false;
            }
            for (int i = 0; i < m_sortedCPs.Count; i++)
            {
                // Keys are compared ignoring case, the same rule ContactPoint.IsEqual uses for
                // addresses.
                if ((0 != String.Compare(m_sortedCPs.Keys[i], cd.m_sortedCPs.Keys[i], true)) ||
                    (m_sortedCPs.Values[i] != cd.m_sortedCPs.Values[i]))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Rebuilds only when the key count differs from the list length. That is the case after
        /// AddContactPoint clears the cache, and also whenever two points share a key. Each key is
        /// "address:numeric field value" and maps to the number of points that produced it.
        /// </summary>
        private void MakeCPDigest()
        {
            if (m_listCP.Count != m_sortedCPs.Count)    // Something changed...
            {
                m_sortedCPs.Clear();
                foreach (ContactPoint cp in m_listCP)
                {
                    String s = String.Format("{0}:{1}", cp.m_sAddress, (uint)cp.m_eField);
                    int n;
                    // A missing key leaves n at 0, so a first occurrence stores 1 and each repeat
                    // adds one.
                    m_sortedCPs.TryGetValue(s, out n);
                    m_sortedCPs[s] = n + 1;
                }
            }
        }

        public Boolean Equals(ContactData other)
        {
            if (other == null)
            {
                return false;
            }

            return this.IsEqual(other);
        }

        /// <summary>
        /// The as cast turns a non-ContactData argument into null, and Equals(ContactData) then
        /// returns false.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            ContactData asCD = obj as ContactData;
            return this.Equals(asCD);
        }

        /// <summary>
        /// Hashes only the first and last names, joined by a space, with a case-insensitive
        /// current-culture comparer. This is in line with IsEqual, which also compares both names
        /// ignoring case.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(m_s1stName + " " + m_sLastName);
        }
    }
    #endregion
}

/*
 * Turns the CPS JSON history reply into a list of HistoryRecord objects. CreateFromJson switches
 * LocalizableStrings.Culture to m_ci when one is set and hands off to CreateFromJsonHelper. The
 * helper reads each entry of the named array into a HistoryData, building its routing-slip text
 * with FormatRoutingSlip and its party names and numbers with NamesAndNumbersFromJson. It keeps
 * only entries that have an ID, a call GUID and a positive time label, and returns the last kept
 * entry's time label to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Interop.PhoneNumbers;
using System.Text;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Used to create a list of HistoryRecords from JSON values from the CPS
    /// </summary>
    class HistoryRecordCreator
    {
        /// <summary>
        /// Culture applied to LocalizableStrings during CreateFromJson; while it is null, the
        /// current culture stays in force.
        /// </summary>
        public static CultureInfo m_ci = null;
    
        /// <summary>
        /// Formats seconds as HH:MM:SS from one hour up and as MM:SS below that. For example, 3725
        /// gives 1 hour, (3725 - 3600) / 60 = 2 minutes and 3725 % 60 = 5 seconds, so "01:02:05";
        /// 125 gives "02:05".
        /// </summary>
        static string FormatElapsedTime(int seconds)
        {
            if (seconds >= 3600)
            {
                int hours = seconds / 3600;
                return String.Format("{0:00}:{1:00}:{2:00}", hours, ((seconds - (hours * 3600)) / 60), (seconds % 60));
            }
            else
            {
                return String.Format("{0:00}:{1:00}", (seconds / 60), (seconds % 60));
            }
        }

        static string FormatPredefinedString(string str)
        {
            return PCMUtilities.GetFormatedDNString(str);
        }
        /// <summary>
        /// Renders each routing-slip step as elapsed time, first party, reason text from
        /// EnumFormatter, then second party, and ends the step with a tab that
        /// RoutingSlipDisplayable later splits on. Non-empty names and numbers get a trailing
        /// space, and " - " separates a name from its number only when both are present.
        /// </summary>
        public static string FormatRoutingSlip(JsonArray jo)
        {
            // The cast to object makes this a plain reference test that bypasses any == overload
            // on JsonArray. A missing array gives an empty slip.
            if (null == (object)jo)
                return "";

            StringBuilder sb = new StringBuilder();

            foreach (JsonDictionaryItem jd in new JsonDictionary(jo))
            {
                RoutingReason reason = (RoutingReason)jd.GetInt("reason");
                int elapsed = jd.GetInt("elapsed-seconds");
                string number1 = jd.GetString("party-number");
                string number2 = jd.GetString("party2-number");
                string name1 = FormatPredefinedString(jd.GetString("party-name"));
                string name2 = FormatPredefinedString(jd.GetString("party2-name"));
                
                if (name1.Length > 0)
                   name1 += " ";

                if (name2.Length > 0)
                    name2 += " ";

                if (number1.Length > 0)
                    number1 += " ";

                if (number2.Length > 0)
                    number2 += " ";

                sb.Append(FormatElapsedTime(elapsed));
                sb.Append(" ");

                // party 1
                sb.Append(name1);
                if (name1.Length > 0 && number1.Length > 0)
                {
                    sb.Append(" - ");
                }
                sb.Append(number1);

                // transfer reason
                sb.Append(EnumFormatter.Format(reason));

                sb.Append(" ");
                // party 2
                sb.Append(name2);
                if (name2.Length > 0 && number2.Length > 0)
                {
                    sb.Append(" - ");
                }
                sb.Append(number2);

                sb.Append("\t");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Resets all outputs, then adds each party's formatted name and number to both lists, so
        /// the lists grow together and stay the same length. The joined strings use "," with no
        /// space, and a comma goes before a number only when that number is non-empty. Returns true
        /// only for more than one party; the caller stores this as m_bMultiParty.
        /// </summary>
        public static bool NamesAndNumbersFromJson(JsonArray jo, 
                                                   out string sNames, 
                                                   out string sNumbers,
                                                   List<string> listNames,
                                                   List<string> listNumbers)
        {
            sNames = "";
            sNumbers = "";
            listNames.Clear();
            listNumbers.Clear();

            int nCount = 0;

            if (null != (object)jo)
            {
                foreach (JsonDictionaryItem jd in new JsonDictionary(jo))
                {
                    nCount += 1;
                    string name = FormatPredefinedString(jd.GetString("name"));
                    string number = jd.GetString("number");
                    string canonical = jd.GetString("number-canonical");

                    // Every number except the literal "private" is replaced by its canonical form,
                    // so the private marker survives for the display checks.
                    if (!number.Equals(HistoryRecord.PrivateExtension))
                    {
                        number = canonical;
                    }

                    if (sNames.Length > 0)
                        sNames += ",";

                    sNames += name;

                    listNames.Add(name);

                    if (!String.IsNullOrEmpty(number))
                    {
                        if (sNumbers.Length > 0)
                            sNumbers += ",";
                    }

                    sNumbers += number;
                    listNumbers.Add(number);
                }
            }

            return (nCount > 1);
        }

        public static List<HistoryRecord> CreateFromJson(JsonObject jo, string sField, out Int64 nTimeLabel)
        {
            // CreateFromJson() expects to be called from own CAS event thread
            // or from EventLink Scheduler thread via SyncHistory().

            CultureInfo savedCi = EvroTro.PCM.Utils.Properties.LocalizableStrings.Culture;

            if (HistoryRecordCreator.m_ci != null)
            {
                EvroTro.PCM.Utils.Properties.LocalizableStrings.Culture = HistoryRecordCreator.m_ci;
            }

            // The finally block restores the saved culture even when parsing throws.
            // LocalizableStrings.Culture is static, so the switch is seen everywhere while the
            // helper runs.
            try
            {
                return CreateFromJsonHelper(jo, sField, out nTimeLabel);
            }
            finally
            {
                EvroTro.PCM.Utils.Properties.LocalizableStrings.Culture = savedCi;
            }
        }

        public static List<HistoryRecord> CreateFromJsonHelper(JsonObject jo, string sField, out Int64 nTimeLabel)
        {
            // Stays 0 when no entry qualifies. Otherwise it ends as the time label of the last
            // entry added in array order, not the largest one.
            nTimeLabel = (Int64)0;
            List<HistoryRecord> list = new List<HistoryRecord>();

            foreach (JsonDictionaryItem jd in new JsonDictionary(jo[sField] as JsonArray))
            {
                Int64         lID = jd.GetLong("recid");
                HistoryData   histData = new HistoryData();
                histData.m_callGuid = jd.GetString("call-id");
                histData.m_callID = JsonUtilities.JUInt(jd.GetJsonObject("misc-info"), "call-id");
                histData.m_startDateTime = jd.GetLong("ts-start");
                histData.m_callDuration = jd.GetInt("duration-secs");
                // Cast without validation, so a value outside 0, 1, 2 and 4 is kept as it is.
                histData.m_callType = (HistoryData.EnumCallType)jd.GetInt("rec-type");
                histData.m_callNote = jd.GetString("note");
                histData.m_trunkInfo = jd.GetString("trunk");
                histData.m_routingSlip = HistoryRecordCreator.FormatRoutingSlip(jd.GetArray("route-slip"));
                histData.m_accountCode = jd.GetString("acct-code");
                histData.m_accountCodeFriendly = jd.GetString("acct-code-friendly");
                histData.m_bIsSecure = jd.GetBool("secure");
                histData.m_DNIS = jd.GetString("dnis");
                // The comma-joined names and numbers land in m_name and m_phoneNumber, and the
                // per-party values land in the two lists.
                histData.m_bMultiParty = HistoryRecordCreator.NamesAndNumbersFromJson(jd.GetArray("parties"), 
                                                          out histData.m_name, out histData.m_phoneNumber,
                                                          histData.m_listNames, histData.m_listNumbers);
                // Entries with a zero record ID, an empty call GUID or a non-positive time label
                // are dropped. The HistoryRecord constructor clones histData, so the loop's object
                // is not shared with the record.
                if (lID != 0 && !String.IsNullOrEmpty(histData.m_callGuid))
                {
                    Int64 id = jd.GetLong("time-label");
                    if (id > 0)
                    {
                        list.Add(new HistoryRecord(lID, histData));
                        nTimeLabel = id;
                    }
                }
            }
            return list;
        }
    }
}

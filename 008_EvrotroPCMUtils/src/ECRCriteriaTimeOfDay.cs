/*
 * Models the call-routing criterion that matches a time-of-day window given by start and end
 * times. Each time has a flag recording whether it has been set, and IsValid requires both flags.
 * JsonStr writes the window as "HH:mm - HH:mm" followed by the local UTC offset in minutes.
 * Reading it back takes the first two "dd:dd" matches and places them on today's date; the stored
 * offset is not read back.
 */
using System;
using System.Text;
using System.Windows.Forms;

using EvroTro;
using EvroTro.CAS.Api;
using EvroTro.Tracing;
using Jayrock.Json;
using System.Text.RegularExpressions;

using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils {
    public class ECRCriteriaTimeOfDay : IEnhancedCallRoutingCriteria, IJsonSerializer {
        private DateTime m_startTime;
        private DateTime m_endTime;
        /// <summary>
        /// The DateTime fields have no meaningful default, so these flags, not the times, tell
        /// whether a value was given.
        /// </summary>
        private Boolean m_startTimeInit = false; // assume false for time's sake
        private Boolean m_endTimeInit = false; // assume false for time's sake
        private int m_databaseID = -1;

        public ECRCriteriaTimeOfDay() { }

        public ECRCriteriaTimeOfDay(DateTime startTime, DateTime endTime) {
          m_startTime = startTime;
          m_endTime = endTime;
          m_startTimeInit = true;
          m_endTimeInit = true;
        }

        public ECRCriteriaTimeOfDay(int databaseID, DateTime startTime, DateTime endTime) {
          m_databaseID = databaseID;
          m_startTime = startTime;
          m_endTime = endTime;
          m_startTimeInit = true;
          m_endTimeInit = true;
        }

        public ECRCriteriaTimeOfDay(int databaseID, DateTime startTime, DateTime endTime, Boolean startTimeInit, Boolean endTimeInit) {
          m_databaseID = databaseID;
          m_startTime = startTime;
          m_endTime = endTime;
          m_startTimeInit = startTimeInit;
          m_endTimeInit = endTimeInit;
        }

        /// <summary>
        /// Setting either time through its property also marks it as set.
        /// </summary>
        public DateTime StartTime {
            get { return(m_startTime); }
            set { 
            m_startTime = value;
            m_startTimeInit = true;
          }
        }

        public DateTime EndTime {
            get { return(m_endTime); }
            set { 
            m_endTime = value;
            m_endTimeInit = true;
          }
        }

        public string Name {
            get { return(LocalizableStrings.ECRTimeOfDay); }
        }

        public ECRCriteriaID ID {
            get { return(ECRCriteriaID.TimeOfDay); }
        }

        /// <summary>
        /// For a 09:05 to 17:30 window and an offset of -480 minutes this gives "09:05 - 17:30
        /// -480"; only the hour and minute are kept.
        /// </summary>
        public String FormattedTimeForDB {
            get {
                // The offset is taken at the moment of serialization, so it can differ between
                // daylight-saving and standard time.
                TimeSpan span = System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                String formattedTime = String.Format("{0:00}:{1:00} - {2:00}:{3:00} {4}", StartTime.Hour, StartTime.Minute, EndTime.Hour, EndTime.Minute, span.TotalMinutes);
                return (formattedTime);
            }
        }

        public String JsonStr {
            get {
                JsonArray array = new JsonArray();

                array.Add(((int)ID).ToString());
                array.Add(FormattedTimeForDB);

                return (array.ToString());
            }
            set {
                JsonArray argsArray = JsonUtilities.ParseJsonArray(value);

                m_databaseID = argsArray.GetInt32(0);

                // The formatted window is read from index 3 of the stored array, while the
                // database ID is at index 0.
                String formattedTime = argsArray.GetString(3);

                if (!String.IsNullOrEmpty(formattedTime)) {
                    // The trailing offset has no colon, so it does not match; for "09:05 - 17:30
                    // -480" the matches are "09:05" and "17:30".
                    Regex r = new Regex("[0-9][0-9][:][0-9][0-9]");
                    MatchCollection matchList = r.Matches(formattedTime);

                    // Both times take today's date with seconds set to 0; only the hour and minute
                    // come from the string.
                    DateTime time = DateTime.Now;

                    // Any other match count leaves both times and their flags unchanged and only
                    // writes a trace line.
                    if (matchList.Count == 2) {
                        char[] seperator = new Char[] { ':' };

                        string[] vals = matchList[0].Value.Split(seperator);

                        if (vals.Length == 2) {
                            // An hour above 23 or a minute above 59 makes the DateTime constructor
                            // throw ArgumentOutOfRangeException.
                            m_startTime = new DateTime(time.Year, time.Month, time.Day, int.Parse(vals[0]), int.Parse(vals[1]), 0);
                            m_startTimeInit = true;
                        }
                        else {
                            ShoreTrace.TraceLn("ECRCriteriaTimeOfDay.Initialize - error parsing start time");
                        }

                        vals = matchList[1].Value.Split(seperator);

                        if (vals.Length == 2) {
                            m_endTime = new DateTime(time.Year, time.Month, time.Day, int.Parse(vals[0]), int.Parse(vals[1]), 0);
                            m_endTimeInit = true;
                        }
                        else {
                            ShoreTrace.TraceLn("ECRCriteriaTimeOfDay.Initialize - error parsing end time");
                        }
                    }
                    else {
                        ShoreTrace.TraceLn("ECRCriteriaTimeOfDay.Initialize - error (matchList.Count != 2)");
                    }
                }
            }
        }

        public ECRRestrict.ValidationCode IsValid {
          get {
            if (!m_startTimeInit || !m_endTimeInit) {
                return (ECRRestrict.ValidationCode.Error);
            }
            return(ECRRestrict.ValidationCode.Success);            
          }
        }

        public string GetErrorCodeStr(ECRRestrict.ValidationCode code) {
          return( "");
        }

        public void SetHyperlinkElement(ref HtmlElement element) {
            if (IsValid == ECRRestrict.ValidationCode.Success) {
                StringBuilder builder = new StringBuilder();
                builder.Append(this.Name);
                builder.Append(" ");
                builder.Append(EvroTro.PCM.Utils.Properties.LocalizableStrings.IsBetween);
                builder.Append(" ");
                // ToShortTimeString follows the current culture, so the displayed times can differ
                // from the HH:mm form written to JSON.
                builder.Append(m_startTime.ToShortTimeString());
                builder.Append(" ");
                builder.Append(LocalizableStrings.And);
                builder.Append(" ");
                builder.Append(m_endTime.ToShortTimeString());
                element.InnerText = builder.ToString();
            }
            else {
                element.InnerText = this.Name;
            }
        }

        public Boolean IsHyperlink {
            get { return(true); }
        }

        public int DatabaseID {
            get { return(m_databaseID); }
        }

        public Object Clone() {
            // The init flags are passed through so that an unset time stays unset in the copy.
            return(new ECRCriteriaTimeOfDay(this.m_databaseID, this.m_startTime, this.m_endTime, this.m_startTimeInit, this.m_endTimeInit));
        }
    }
}

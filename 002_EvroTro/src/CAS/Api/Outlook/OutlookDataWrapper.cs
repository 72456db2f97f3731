/*
 * Holds Outlook appointments for the schedule requests and parses the schedule JSON returned by
 * the server. CASAppointmentItem is filled once by its constructor and exposes read-only values.
 * It formats times as yyyyMMddTHHmmss with seconds forced to zero and turns null or empty text
 * into "". OutlookSchedule is built either from a JSON reply, reading the entry table by column
 * index after skipping the header row, or directly from a list of items. CASOutlook.UploadSchedule
 * then walks its AppointmentList.
 */
using Jayrock.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace EvroTro.CAS.Api.Outlook
{
    public class CASAppointmentItem
    {
        public CASAppointmentItem(String entryID, int databaseID, DateTime startTime, DateTime endTime, CallHandlingMode chm, String location, String subject, String info)
        {
            m_databaseID = databaseID;
            m_entryID = entryID;
            m_startTime = startTime;
            m_endTime = endTime;
            m_chm = chm;
            m_location = location;
            m_subject = subject;
            m_info = info;
        }
        public int DatabaseID
        {
            get { return m_databaseID; }
        }
        public String EntryID
        {
            get { return m_entryID; }
        }
        public DateTime Start
        {
            get { return m_startTime; }
        }
        public DateTime End
        {
            get { return m_endTime; }
        }
        /// <summary>
        /// Seconds are written as 00 whatever the stored time holds, so a time of 09:15:40 ends in
        /// T091500.
        /// </summary>
        public String StartTimeFormatted
        {
            get { return String.Format("{0}{1:00}{2:00}T{3:00}{4:00}{5:00}", m_startTime.Year, m_startTime.Month, m_startTime.Day, m_startTime.Hour, m_startTime.Minute, 0); }
        }
        public String EndTimeFormatted
        {
            get { return String.Format("{0}{1:00}{2:00}T{3:00}{4:00}{5:00}", m_endTime.Year, m_endTime.Month, m_endTime.Day, m_endTime.Hour, m_endTime.Minute, 0); }
        }

        /// <summary>
        /// Exposes the mode as its integer value, which UploadSchedule puts straight into the "chm"
        /// column.
        /// </summary>
        public int CHM
        {
            get { return (int)m_chm; }
        }
        /// <summary>
        /// Null and empty both come back as "", so the uploaded row carries an empty string rather
        /// than null.
        /// </summary>
        public String Location
        {
            get
            {
                if (!String.IsNullOrEmpty(m_location))
                {
                    return m_location;
                }
                else
                {
                    return "";
                }
            }
        }
        public String Subject
        {
            get
            {
                if (!String.IsNullOrEmpty(m_subject))
                {
                    return m_subject;
                }
                else
                {
                    return "";
                }
            }
        }
        public String Info
        {
            get
            {
                if (!String.IsNullOrEmpty(m_info))
                {
                    return m_info;
                }
                else
                {
                    return "";
                }
            }
        }
        int m_databaseID;
        String m_entryID;

        DateTime m_startTime;
        DateTime m_endTime;

        CallHandlingMode m_chm;

        String m_location;
        String m_subject;
        String m_info;
    }

    public class OutlookSchedule
    {
        DateTime m_startTime;
        DateTime m_endTime;
        List<CASAppointmentItem> m_apptList = new List<CASAppointmentItem>();
        /// <summary>
        /// Parses a server reply. start-time and end-time set the schedule range, and a missing or
        /// unparsable time leaves the default DateTime. Each row of "entries" after index 0 becomes
        /// one item, read from fixed columns 0 to 7: id, database id, start, end, mode, location,
        /// subject and info.
        /// </summary>
        public OutlookSchedule(String jsonStr)
        {
            JsonObject jsonObj = JsonUtilities.ParseJsonObject(jsonStr);

            ConvertDateTime(JsonUtilities.JString(jsonObj, "start-time"), ref m_startTime);
            ConvertDateTime(JsonUtilities.JString(jsonObj, "end-time"), ref m_endTime);
            if (jsonObj.Contains("entries"))
            {
                JsonArray entries = JsonUtilities.JArray(jsonObj, "entries");
                if (entries != null)
                {
                    // Starts at 1 because row 0 is the column-name header, which UploadSchedule
                    // also writes first.
                    for (int i = 1; i < entries.Count; i++)
                    {
                        JsonArray data = entries.GetArray(i);
                        string id = (String)data[0];
                        // JSON numbers arrive as JsonNumber and are narrowed from 64-bit to int.
                        // The mode column is read the same way and then cast to CallHandlingMode.
                        int dbId = (int)((JsonNumber)data[1]).ToInt64();
                        DateTime start = new DateTime();
                        DateTime end = new DateTime();
                        ConvertDateTime((String)data[2], ref start);
                        ConvertDateTime((String)data[3], ref end);
                        CallHandlingMode chm = (CallHandlingMode)((int)((JsonNumber)data[4]).ToInt64());
                        String location = (String)data[5];
                        String subject = (String)data[6];
                        String info = (String)data[7];

                        // Rows in FakeOutOfOffice mode are dropped, so AppointmentCount can be
                        // smaller than the number of data rows.
                        if (chm != CallHandlingMode.FakeOutOfOffice)
                        {
                            m_apptList.Add(new CASAppointmentItem(id, dbId, start, end, chm, location, subject, info));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy, so later changes to it show through
        /// AppointmentList. Start and End stay at the default DateTime.
        /// </summary>
        public OutlookSchedule(List<CASAppointmentItem> apptList)
        {
            m_apptList = apptList;
        }
        public DateTime Start
        {
            get { return m_startTime; }
        }
        public DateTime End
        {
            get { return m_endTime; }
        }
        public IEnumerable<CASAppointmentItem> AppointmentList
        {
            get { return m_apptList; }
        }

        public int AppointmentCount
        {
            get { return m_apptList.Count; }
        }

        /// <summary>
        /// Uses the same fixed-position parsing as Timestamp.DatetimeFromFormatted. It writes the
        /// result through the ref parameter and leaves that parameter unchanged when the string is
        /// null or does not match.
        /// </summary>
        private Boolean ConvertDateTime(String dateTimeStr, ref DateTime dateTime)
        {
            Boolean bRet = false;
            if ((dateTimeStr != null) && Regex.Match(dateTimeStr, @"\d{4}\d{2}\d{2}T\d{2}\d{2}\d{2}").Success)
            {
                int year = Int32.Parse(dateTimeStr.Substring(0, 4));
                int month = Int32.Parse(dateTimeStr.Substring(4, 2));
                int day = Int32.Parse(dateTimeStr.Substring(6, 2));
                int hour = Int32.Parse(dateTimeStr.Substring(9, 2));
                int minute = Int32.Parse(dateTimeStr.Substring(11, 2));
                int second = Int32.Parse(dateTimeStr.Substring(13, 2));

                dateTime = new DateTime(year, month, day, hour, minute, second);
            }
            return bRet;
        }

    }
}

/*
 * Builds JSON requests on the "chm-schedule" topic for the Outlook source: uploading a full
 * schedule, fetching it, and erasing all entries or one. UploadSchedule lays the entries out as a
 * table. Row 0 holds the column names and each later row holds one appointment in the same column
 * order. OutlookSchedule reads this layout back by skipping row 0. The request also attaches the
 * machine's time zone from the Win32 GetTimeZoneInformation call, flattened into one
 * comma-separated string.
 */
using Jayrock.Json;
using System;
using System.Collections.Generic;
using EvroTro.CAS.Api.Utils;

namespace EvroTro.CAS.Api.Outlook
{
    #region CAS Outlook Request Factory Definitions

    // Outlook: Construct and return the request that send to CAS
    // returns: Return the requested command as a string
    public static class CASOutlook
    {
        private const String SourceName = "Outlook";

        #region Create Upload Schedule Request

        /// <summary>
        /// JSON request for a schedule upload
        /// </summary>
        /// <param name="schedule">Updated ScheduleData class.  Data not included will be deleted</param>
        /// <returns>JSON string to use for upload</returns>
        public static String UploadSchedule(OutlookSchedule schedule)
        {
            JsonObject ScheduleJson = new JsonObject();
            JsonArray ScheduleArray = new JsonArray();
            JsonArray HeaderArray = new JsonArray();
            // This column order must match the order in which each entry row is filled below, and
            // the indexes OutlookSchedule reads. The "native-id" column holds the string entry id,
            // and "entry-id" holds the integer database id.
            HeaderArray.Put("native-id");
            HeaderArray.Put("entry-id");
            HeaderArray.Put("start-time");
            HeaderArray.Put("end-time");
            HeaderArray.Put("chm"); // Explicit Chm
            HeaderArray.Put("location");
            HeaderArray.Put("subject");
            HeaderArray.Put("info");

            List<JsonArray> EntryArrayList = new List<JsonArray>();
            foreach (CASAppointmentItem item in schedule.AppointmentList)
            {
                JsonArray EntryArray = new JsonArray();
                EntryArray.Put(item.EntryID);
                EntryArray.Put(item.DatabaseID);
                // The formatted times carry minutes only; CASAppointmentItem writes the seconds as
                // 00.
                EntryArray.Put(item.StartTimeFormatted);
                EntryArray.Put(item.EndTimeFormatted);
                EntryArray.Put(item.CHM);
                EntryArray.Put(item.Location);
                EntryArray.Put(item.Subject);
                EntryArray.Put(item.Info);
                EntryArrayList.Add(EntryArray);
            }

            // The header row is added first so that it stays row 0, ahead of every entry.
            ScheduleArray.Add(HeaderArray);

            foreach (var element in EntryArrayList)
            {
                ScheduleArray.Add(element);
            }

            ScheduleJson.Put("topic", "chm-schedule");
            ScheduleJson.Put("message", "upload");
            ScheduleJson.Put("source", SourceName);

            // Put in timezone
            TIME_ZONE_INFORMATION tz;
            Win32.GetTimeZoneInformation(out tz);
            // Commas separate the key/value fields, so they are stripped from the zone names to
            // keep the string splittable. The two transition fields come from ConvertSysDateTime.
            String timezone = String.Format("Bias={0},DaylightBias={1},{2},DaylightName={3},StandardBias={4},{5},StandardName={6}",
                                  tz.Bias,
                                  tz.DaylightBias,
                                  ConvertSysDateTime("Daylight", tz.DaylightDate),
                                  tz.DaylightName.Replace(",", String.Empty),
                                  tz.StandardBias,
                                  ConvertSysDateTime("Standard", tz.StandardDate),
                                  tz.StandardName.Replace(",", String.Empty));
            ScheduleJson.Put("timezone", timezone);

            ScheduleJson.Put("entries", ScheduleArray);

            return ScheduleJson.ToString();
        }
        /// <summary>
        /// In Win32 zone data, a SYSTEMTIME with wYear 0 is a yearly rule. It becomes
        /// "&lt;tag&gt;Rule=" followed by month, day (week of month), weekday, hour, minute and
        /// second. For example, month 3, day 2, weekday 0 and hour 2 give
        /// "DaylightRule=03-02-00-02-00-00". Any other SYSTEMTIME is a fixed moment, written as
        /// "&lt;tag&gt;Date=" followed by the yyyyMMddTHHmmss form.
        /// </summary>
        private static String ConvertSysDateTime(String tag, SYSTEMTIME dateTime)
        {
            String ret = "";
            if (dateTime.wYear == 0)
            {
                ret = String.Format("{0}Rule={1:00}-{2:00}-{3:00}-{4:00}-{5:00}-{6:00}",
                    tag, dateTime.wMonth, dateTime.wDay, dateTime.wDayOfWeek, dateTime.wHour, dateTime.wMinute, dateTime.wSecond);
            }
            else
            {
                ret = String.Format("{0}Date={1}{2:00}{3:00}T{4:00}{5:00}{6:00}",
                    tag, dateTime.wYear, dateTime.wMonth, dateTime.wDay, dateTime.wHour, dateTime.wMinute, dateTime.wSecond);
            }
            return ret;
        }
        #endregion

        public static String GetSchedule()
        {
            JsonObject ScheduleJson = new JsonObject();
            ScheduleJson.Put("topic", "chm-schedule");
            ScheduleJson.Put("message", "get");
            ScheduleJson.Put("source", SourceName);
            // The "detailed" flag is always set to true in this request.
            ScheduleJson.Put("detailed", true);

            return ScheduleJson.ToString();
        }

        public static String EraseAllEntries()
        {
            JsonObject ScheduleJson = new JsonObject();
            ScheduleJson.Put("topic", "chm-schedule");
            ScheduleJson.Put("message", "erase");
            ScheduleJson.Put("source", SourceName);

            return ScheduleJson.ToString();
        }

        /// <summary>
        /// Names the entry by its string id, under "id".
        /// </summary>
        public static String EraseScheduleEntry(string entryID)
        {
            JsonObject ScheduleJson = new JsonObject();
            ScheduleJson.Put("topic", "chm-schedule");
            ScheduleJson.Put("message", "erase-entry");
            ScheduleJson.Put("source", SourceName);
            ScheduleJson.Put("id", entryID);

            return ScheduleJson.ToString();
        }

        /// <summary>
        /// This overload names the entry by its integer database id, under "entry-id".
        /// </summary>
        public static String EraseScheduleEntry(int databaseID)
        {
            JsonObject ScheduleJson = new JsonObject();
            ScheduleJson.Put("topic", "chm-schedule");
            ScheduleJson.Put("message", "erase-entry");
            ScheduleJson.Put("source", SourceName);
            ScheduleJson.Put("entry-id", databaseID);

            return ScheduleJson.ToString();
        }
    }
    #endregion
}

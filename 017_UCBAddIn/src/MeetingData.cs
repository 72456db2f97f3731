/*
 * Defines the shapes that a JSON meeting description is turned into, and the helpers that parse
 * it. SHMeeting.DeSerializeJSS passes the text to JavaScriptSerializer, which builds a
 * MeetingParams and fills in its nested recurrence, attendee, agenda and file objects. It does
 * this by matching JSON keys to public property and field names, so those names act as the JSON
 * contract. The classes only hold data and do not check or link their values.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace UCBAddIn
{
    public class MeetingRecurrence
    {
        /// <summary>
        /// These are public fields, not properties, and the serializer fills them too, so renaming
        /// one changes which JSON key it is read from.
        /// </summary>
        public int dayOfWeek;
        public int WeekNumber;
        public string type { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public bool noEndDate { get; set; }

        /// <summary>
        /// Each class keeps a public parameterless constructor because
        /// JavaScriptSerializer.Deserialize&lt;T&gt; creates instances through it before assigning
        /// members.
        /// </summary>
        public MeetingRecurrence()
        {
        }
    }

    public class MeetingAgendaItem
    {
        public string name { get; set; }
        public Int32 time { get; set; }
        public Int32 percent { get; set; }
        public string color { get; set; }

        public MeetingAgendaItem()
        {
        }
    }

    public class MeetingAttendee
    {
        public string name { get; set; }
        public string avalibility { get; set; }
        public string email { get; set; }

        public MeetingAttendee()
        {
        }
    }

    public class MeetingFile
    {
        public string filename { get; set; }
        public string url { get; set; }

        public MeetingFile()
        {
        }
    }

    public class MeetingParams
    {
        public String subject { get; set; }
        public String location { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public Boolean allDayFlag { get; set; }

        public Boolean hasReminder { get; set; }

        public int reminderTime { get; set; }

        public Boolean isRecurring { get; set; }

        public String content { get; set; }

        public String plainTextContent { get; set; }

        public Boolean requestResponses { get; set; }

        public int ucbID { get; set; }
        public String leaderCode { get; set; }
        public String leaderCodeFormatted { get; set; }
        public String participantCode { get; set; }
        public String participantCodeFormatted { get; set; }
        public String leaderURL { get; set; }
        public String participantURL { get; set; }
        public String localDialIn { get; set; }

        public String overview { get; set; }



        public String ewsUID { get; set; }

        public EditMode editMode { get; set; }

        /// <summary>
        /// Unlike the lists below, this field has no initializer, so it stays null when the JSON
        /// has no recurrence object, and readers must check it before use.
        /// </summary>
        public MeetingRecurrence recurrence;


        public String hostedbyText { get; set; }

        public String overviewLabel { get; set; }
        public String JoinURL { get; set; }
        public String howToJoinLabel { get; set; }
        public String howToJoinButton { get; set; }
        public String UCBIDLabel { get; set; }
        public String leaderCodeLabel { get; set; }
        public String participantCodeLabel { get; set; }
        public String localDialInLabel { get; set; }
        public String agendaLabel { get; set; }
        public String minutesLabel { get; set; }
        public String filesLabel { get; set; }
        public String UCBpasswordLabel { get; set; }
        public String UCBpassword { get; set; }
        public String mobileAutoDialLabel { get; set; }

        public String voipLabel { get; set; }
        public String voipNumber { get; set; }
        public String iOSDevicesLabel { get; set; }
        public String iosDevicesNumber { get; set; }
        public String otherDevicesLabel { get; set; }
        public String otherDevicesNumber { get; set; }
        public String dialInExtensionLabel { get; set; }
        public String dialInExtension { get; set; }
        public String additionalCallingInfoLabel { get; set; }
        public String additionalCallingInfo { get; set; }

        /// <summary>
        /// The lists start empty, so JSON that omits any of these keys still gives a list that can
        /// be iterated without a null check.
        /// </summary>
        public List<MeetingAttendee> requiredAttendees = new List<MeetingAttendee>();
        public List<MeetingAttendee> optionalAttendees = new List<MeetingAttendee>();
        public List<MeetingAttendee> resourceAttendees = new List<MeetingAttendee>();
        public List<MeetingAgendaItem> agenda = new List<MeetingAgendaItem>();
        public List<MeetingFile> files = new List<MeetingFile>();
    }


    public class SHMeeting
    {
        /// <summary>
        /// Writes the string through a StreamWriter, in its default UTF-8, into a MemoryStream.
        /// Flush pushes the buffered characters into the stream, and Position is reset to 0 so a
        /// reader starts at the first byte. The writer is not disposed because that would close the
        /// returned stream.
        /// </summary>
        public static System.IO.Stream GenerateStreamFromString(string s)
        {
            var stream = new System.IO.MemoryStream();
            var writer = new System.IO.StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        public static MeetingParams DeSerializeJSS(string data)
        {
            // An empty string returns null without calling the serializer, while a null argument
            // throws at the Length access.
            if (data.Length == 0)
            {
                return null;
            }
            var ser = new JavaScriptSerializer();
            MeetingParams res = ser.Deserialize<MeetingParams>(data);
            return res;
        }

        public static void test()
        {
            // Reads args.txt relative to the process working directory and prints what
            // MeetingParams.ToString returns, or an empty line when the file is empty and mp is
            // null.
            MeetingParams mp = DeSerializeJSS(System.IO.File.ReadAllText("args.txt"));
            System.Console.WriteLine(mp);
        }
    }
}

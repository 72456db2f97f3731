using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using System.Reflection;

namespace EvroTro.PCM.UCBUtils
{
	//An object containing all the meeting data
	public class MeetingItem
	{	
		//Attributes of a meeting. Many of the simple options can be set after the meeting is
		//created: the meeting should then be updated.
		//start-time and end-time are sent as 'int' values, converted from a DateTime with DateTimeToUnixUTC().

		/// <summary>
		/// Semicolon-separated list of attendees, each given as "name,email,role".
		/// </summary>
		public string Attendees;
        public string MeetingId; // The ID assigned by the server. Empty string on creates.
		public string Title;			
		public DateTime Start;
		public DateTime End;

		/// <summary>
		/// don't set directly: plugin's UpdateDuration will handle this
		/// </summary>
		public int Duration;

		//Recurring meetings must be scheduled ahead of time, so only non-live 
		//meetings shoud be recurring!
		public bool IsRecurring;

		//Criteria for live meetings
		public string LeaderCode;
		public string LeaderURL;
		public string ParticipantCode;
		public string ParticipantURL;
		public string CallbackNumber;

		//App related Attributes of a meeting
		public MeetingType Type;
		public string RecurrenceType;

		public bool MuteOnEntry;
		public bool CanSeeOthers;
		public bool CanMessageOthers;
		public bool MustPress1;

		//Internal, or host, password
		public string MeetingPassword;

		//Audio feedback
		public AudioFeedback Audio;
        public string LocalDialIn;

        public string dialInExtension;

        public string additionalCallingInfo;

        public string voipNumber;
        public string iosDevicesNumber;
        public string otherDevicesNumber;        

		public enum AudioFeedback { None, PlayTone, PlayNames };
		public enum Comments { Disabled, Public, Private };
		public enum MeetingType { Normal, Open, Panel };

		//Some reference variables
		private static DateTime _sdtUnixStart = new DateTime ( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

		// This function automatically converts the Start attribute from our abitrary
		// DateTime into something that makes sense for mixi. Looks something like 1264471200.
		public int StartUnixUTC
		{
			get { return DateTimeToUnixUTC ( Start ); }
		}
		public int EndUnixUTC  // Same for the End attribute.
		{
			get { return GetEndUnixUTC ( End ); }
		}

		public static int GetEndUnixUTC ( DateTime dt )
		{
			int n = 0; // 0 means never turn off
			if (dt > DateTime.MinValue) {
                n = DateTimeToUnixUTC(dt);
            }
			return n;
		}

        public static int DateTimeToUnixUTC ( DateTime dt )
        {
            return (int) ((dt.ToUniversalTime () - _sdtUnixStart).TotalSeconds + 0.5);
        }
		
		// Auxiliary method for the JSON serializer
		private void AddJSONCommons ( Jayrock.Json.JsonTextWriter jw )
		{
			jw.WriteMember("duration");	jw.WriteNumber(Duration);

			jw.WriteMember("mtg-type");	
				switch (Type) {
				case MeetingType.Open:
					jw.WriteString("OPEN"); break;
                case MeetingType.Panel:
                    jw.WriteString("PANEL"); break;
				case MeetingType.Normal:
				default:
					jw.WriteString("NORMAL"); break;
				}
						
			jw.WriteMember("mute-on-entry");	jw.WriteBoolean(MuteOnEntry);
			jw.WriteMember("participant-view"); jw.WriteString(CanSeeOthers ? "ALL" : "HOSTONLY");
			jw.WriteMember("participant-send"); jw.WriteString(CanMessageOthers ? "ALL" : "HOSTONLY");
			jw.WriteMember("suppress-outdial-prompt"); jw.WriteBoolean(!MustPress1);
			jw.WriteMember("password");	jw.WriteString(MeetingPassword);
			jw.WriteMember("recur-freq"); jw.WriteString(RecurrenceType);

			jw.WriteMember("start-time"); jw.WriteNumber(StartUnixUTC);
			jw.WriteMember("end-time"); jw.WriteNumber(EndUnixUTC);
			jw.WriteMember("title"); jw.WriteString(Title);

			jw.WriteMember("entry-annc");
				switch (Audio) {
				case AudioFeedback.None: jw.WriteString("NONE"); break;
				case AudioFeedback.PlayNames: jw.WriteString("DETAILED"); break;
				case AudioFeedback.PlayTone:
				default: jw.WriteString("MIN"); break;
				}

			jw.WriteMember("client-version"); jw.WriteString(Assembly.GetExecutingAssembly().GetName().Version.ToString());
			AddJSONAttendees(jw);
		}
		
		public void AddJSONAttendees(JsonTextWriter jw)
		{ 			
			List<Attendee> listAttendees = ConvertToAttendeesList(Attendees);
			if (listAttendees.Count == 0)
			{
                jw.WriteMember("attendees");
                jw.WriteStartArray();
                jw.WriteEndArray();
            }
            else
            {
                 jw.WriteMember("attendees");
                 jw.WriteStartArray();
                 foreach (Attendee ourAttendee in listAttendees)
                 {
                     jw.WriteStartObject();
                     jw.WriteMember("user_id"); jw.WriteString(ourAttendee.email);
                     jw.WriteMember("attendee_type"); jw.WriteString(ourAttendee.role);
                     jw.WriteMember("attendee_name"); jw.WriteString(ourAttendee.name + "," + ourAttendee.email);
                     jw.WriteEndObject();
                 }
                 jw.WriteEndArray();
            }
		}

		public struct Attendee
		{
			public string name;
			public string email;
			public string role; //HOST or PARTICIPANT
		}

		public static List<Attendee> ConvertToAttendeesList(string strAttendees)
		{
			//Create a list of 3-tuple attendees
			List<Attendee> listAttendees = new List<Attendee>();
			if (!string.IsNullOrWhiteSpace(strAttendees))
			{
				string[] arrayAttendees;
				arrayAttendees = strAttendees.Split(';');
				foreach (string sAttendeeInfo in arrayAttendees)
				{
					string[] strArrAttendInfo = sAttendeeInfo.Split(',');

					if (strArrAttendInfo.Length == 3)
					{
						Attendee ourAttendee;
						ourAttendee.name = strArrAttendInfo[0];
						ourAttendee.email = strArrAttendInfo[1];
						ourAttendee.role = strArrAttendInfo[2];

						listAttendees.Add(ourAttendee);
					}
				}                
			}

			return listAttendees;
		}

		// Serializes the Meeting instance into a JSON string to be sent to the API for creating a new mixi meeting
		public string ToJSONStringCreate()
		{
			StringBuilder sb = new StringBuilder();
			
			using (Jayrock.Json.JsonTextWriter jw = new Jayrock.Json.JsonTextWriter())
			{
				jw.WriteStartObject();
					//Fields that are only used for create
					jw.WriteMember("message"); jw.WriteString("request-conf");
					jw.WriteMember("scheduled"); jw.WriteBoolean(true);
					jw.WriteMember("teleconf"); jw.WriteBoolean(true);

					AddJSONCommons(jw);
				jw.WriteEndObject();
				sb.Append(jw.ToString());
			}
			return sb.ToString();
		}

        // Serializes the Meeting instance into a JSON string to be sent to the mixi API for updating a module.
        // bTriggerDBUpdate is a hidden parameter used to initiate mixi<->meeting management engine database sync
        // for calls that would not otherwise cause a change, like "list" or "delete".
        public string ToJSONStringUpdate(bool bTriggerDBUpdate)
		{
			StringBuilder sb = new StringBuilder();
			
			using (Jayrock.Json.JsonTextWriter jw = new Jayrock.Json.JsonTextWriter()){
				jw.WriteStartObject();
					jw.WriteMember("message"); jw.WriteString("update-conf");
					jw.WriteMember("mtg-id"); jw.WriteString(MeetingId);
					//Access Codes: mixi Leader code is normally an auto-generated number that must
					//be unique. Supporting an empty leader code allows the Access Code column to stand in
					//for the leader code. The participant is optional, but rarely if ever used in the phonemeet application.
					jw.WriteMember("leader-code"); jw.WriteString(LeaderCode);
					jw.WriteMember("participant-code"); jw.WriteString(ParticipantCode);

					//This hidden parameter tells the API to force the change into the API engine database
					//even if mixi's database itself is not changed.
					if (bTriggerDBUpdate)
					{
						jw.WriteMember("db-trigger"); jw.WriteString("true");
					}

					AddJSONCommons(jw);
				jw.WriteEndObject();
				sb.Append(jw.ToString());
			}
			return sb.ToString();
		}

		// Serializes the Meeting instance into a JSON string to be sent to the API for [immedate] deleting a new mixi meeting
		public string ToJSONStringDelete()
		{
			StringBuilder sb = new StringBuilder();

			using (Jayrock.Json.JsonTextWriter jw = new Jayrock.Json.JsonTextWriter()){
				jw.WriteStartObject();
					jw.WriteMember("message"); jw.WriteString("release-conf");
					jw.WriteMember("mtg-id"); jw.WriteString(MeetingId);
				jw.WriteEndObject();
				sb.Append(jw.ToString());
			}
			return sb.ToString();
		}
	}
}

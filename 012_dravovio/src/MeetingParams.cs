using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using UCBAddIn;

namespace dravovio
{
    public class MeetingParams
    {
 
        #region core attr
        public String              subject                { get; set; }
        public String              location               { get; set;}
        public DateTime            startTime              { get; set; }
        public DateTime            endTime                { get; set;}
        public bool                allDayFlag             { get; set; }
        public bool                hasReminder            { get; set;}
        public int                 reminderTime           { get; set; }           // in mins
        public bool                isRecurring            { get; set; }
        public MeetingRecurrence   recurrence;
        public String              plainTextContent       { get; set;}
        public bool                requestResponses       { get; set; }
        public MeetingAttendee     organizer              { get; set; }
        public List<MeetingAttendee> organizers           = new List<MeetingAttendee>();      // optional multiple organizers
        public List<MeetingAttendee> presenters           = new List<MeetingAttendee>();      // optional presenters
        public List<MeetingAttendee> participants         = new List<MeetingAttendee>();      // optional attendees
        public List<MeetingAttendee> optionalAttendees    = new List<MeetingAttendee>();      // optional attendess, seems to match optional_participants in API
        public List<MeetingAttendee> resourceAttendees    = new List<MeetingAttendee>();      // optional resource attendees
        public int                 ucbID                  { get; set; }           // Ucb database id
        public String              leaderCode             { get; set; }           // UCB leader
        public String              participantCode        { get; set; }          // if private meeting, this is required to join
        public String              leaderURL              { get; set; }
        public String              participantURL         { get; set; }
        public String              localDialIn            { get; set; }
        public String              overview               { get; set; }           // meeting info / description, METADATA
        public String              ewsUID                 { get; set; }           // UID stored in meeting item, used to join, same as MeetingId?
        public String              ewsItemId              { get; set; }           // EWS item ID, used to lookup item, generated server-side
        public String              ewsChangeKey           { get; set; }           // EWS change key, generated server-side
        public EditMode            editMode               { get; set; }
        public String              hostedbyText           { get; set; }
        public String              host                   { get; set; }           // UI name to match provided email (approximately)
        public String              overviewLabel          { get; set; }
        public String              attendeesLabel         { get; set; }
        public List<MeetingAgendaItem> agenda             = new List<MeetingAgendaItem>();
        public List<MeetingFile> files                    = new List<MeetingFile>();
        public String              JoinURL                { get; set;}
        public String              howToJoinLabel         { get; set;}
        public String              howToJoinButton        { get; set; }
        public String              UCBIDLabel             { get; set; }
        public String              leaderCodeLabel        { get; set; }
        public String              participantCodeLabel   { get; set; }
        public String              localDialInLabel       { get; set; }
        public String              additionalCallingInfoLabel      { get; set; }
        public String              additionalCallingInfo  { get; set; }
        public String              agendaLabel            { get; set; }
        public String              minutesLabel           { get; set; }
        public String              filesLabel             { get; set; }
        public String              UCBpasswordLabel       { get; set; }
        public String              UCBpassword            { get; set; }
        public bool                isCreator              { get; set; }
        public bool                isDelegate             { get; set; }
        public bool                isOrganizer            { get; set; }
        public String              mobileAutoDialLabel    { get; set; }
        public String              voipLabel              { get; set; }
        public String              voipNumber             { get; set; }
        public String              iOSDevicesLabel        { get; set; }
        public String              iosDevicesNumber       { get; set; }
        public String              otherDevicesLabel      { get; set; }
        public String              otherDevicesNumber     { get; set; }
        public String              dialInExtensionLabel   { get; set; }
        public String              dialInExtension        { get; set; }
        public int                 duration               { get; set; }
        public String              MeetingId              { get; set; }  // UID of meeting object, matches that in meeting item
        public int                 meetingType            { get; set; }
        public bool                muteOnEntry            { get; set; }
        public bool                showEveryonesNames     { get; set; }
        public bool                IMWithEveryone         { get; set; }
        public bool                automaticallyAddedToAudio     { get; set; }
        public int                 audioFeedback          { get; set; }
        public string              callbackNumber         { get; set; }
        public bool                isVideoMeeting         { get; set;}

        public string mpvTitleLable { get; set; }
        public string mpvDescriptionLable { get; set; }
        public string mpvJoinFromLabel { get; set; }
        public string mpvInviteText { get; set; }
        public string mpvAccessCodeLable { get; set; }
        public string mpvDialInNumbersText { get; set; }
        public string mpvMoreInfoText { get; set; }
        public string mpvTollFreeText { get; set; }
        public string mpvDialInfoUrl { get; set; }
        public List<PstnNumbers> mpvPstnNumbers = new List<PstnNumbers>();
        #endregion
    }
}

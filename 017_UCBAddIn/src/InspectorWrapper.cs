/*
 * Wraps one Outlook appointment item and keeps meeting-bridge settings as named user properties on
 * that item, so almost every property here reads or writes through Utils and nothing is cached in
 * fields. The constructor stores the item and decides ownership from its meeting status. Ownership
 * then picks the path: the meeting form or the callback form in DisplaySettingsDlg, and the leader
 * URL or the participant URL in JoinConference. SetMeetingData copies a MeetingItem into those
 * properties, or clears them all when given null. GetRecipients walks the item's recipients,
 * expands contact and Exchange distribution lists, and builds a sorted attendee list plus lookup
 * tables that HasAttendeesChanged later compares against to detect edits.
 */
using System;
using System.Windows.Forms;
using EvroTro.PCM.UCBUtils;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace UCBAddIn
{
    public partial class InspectorWrapper
    {
        #region Properties
        /// <summary>
        /// Exposed only through IsMeetingNew; the logic shown here never sets or reads it apart
        /// from that property.
        /// </summary>
        bool _bIsNew = false;
        /// <summary>
        /// Set in the constructor by ResolveOwnership and not recomputed afterwards; it decides
        /// between the owner paths (meeting form, leader URL, update on write) and the participant
        /// paths.
        /// </summary>
        bool _bIsOwned = false;
        /// <summary>
        /// Used to look up this window's ribbon and its Word editor, so it must be assigned before
        /// either of those runs.
        /// </summary>
        Microsoft.Office.Interop.Outlook.Inspector _inspector = null;
        Microsoft.Office.Interop.Outlook.AppointmentItem _item = null;
        /// <summary>
        /// Created on the first activation and stopped once the ribbon is found; it is never
        /// recreated, because creation only happens while the field is null.
        /// </summary>
        System.Windows.Forms.Timer _timerActivate = null;
		
		/// <summary>
		/// Separates the user name from the number in the stored callback value.
		/// </summary>
		private const string _separator = ":";
		/// <summary>
		/// Display name of the session's current user, refreshed on each GetRecipients call;
		/// contact-list members with this name are left out of the attendee list.
		/// </summary>
		private string _currentUserName = "";

		/// <summary>
		/// Meeting type at the last check; it stays null until HasAttendeesChanged or GetRecipients
		/// first records it.
		/// </summary>
		private MeetingItem.MeetingType? oldMeetingType;

		/// <summary>
		/// Attendee list built by GetRecipients; it is cleared at the start of each call and
		/// replaced by a name-sorted copy at the end.
		/// </summary>
		private List<MeetingItem.Attendee> _atendeesList = new List<MeetingItem.Attendee>();

		/// <summary>
		/// Emails already added by GetAddressEntries, keyed by email, so a person reached through
		/// several Exchange lists is added once.
		/// </summary>
		private StringDictionary _attendeesListHash = new StringDictionary();
		
		/// <summary>
		/// Attendees parsed from the stored STAttendees string and keyed by email, so roles chosen
		/// earlier carry over to a rebuilt list.
		/// </summary>
		private Dictionary<string, MeetingItem.Attendee> _dicSavedAttendees = new Dictionary<string, MeetingItem.Attendee>();

		/// <summary>
		/// Every address, or name when there is no address, seen in the last GetRecipients pass,
		/// mapped to its display name; HasAttendeesChanged checks current recipients against these
		/// keys.
		/// </summary>
		private StringDictionary _recipientsHash = new StringDictionary();

		/// <summary>
		/// Recipient count at the last GetRecipients call; a different current count alone counts
		/// as a change.
		/// </summary>
		private int _recipientsCount = 0;

		/// <summary>
		/// SMTP address of the current user, filled on each GetRecipients call and empty until the
		/// first one.
		/// </summary>
		private string _currrentUserSMPTAdress = "";	

		/// <summary>
		/// From here on, each property maps to one user property on the appointment, so its value
		/// is saved with the item itself.
		/// </summary>
		public string Subject { get { return Utils.GetUserProperty(_item, "STSubject"); } set { Utils.SetUserProperty(_item, "STSubject", value); } }
        public string Start { get { return Utils.GetUserProperty(_item, "STStart"); } set { Utils.SetUserProperty(_item, "STStart", value); } }
        /// <summary>
        /// End and Duration are stored as integers; SetMeetingData fills End from the meeting's
        /// EndUnixUTC value.
        /// </summary>
        public int? End { get { return Utils.GetUserPropertyInt(_item, "STEnd"); } set { Utils.SetUserProperty(_item, "STEnd", value); } }
        public int? Duration { get { return Utils.GetUserPropertyInt(_item, "STDuration"); } set { Utils.SetUserProperty(_item, "STDuration", value); } }
        public bool? IsRecurring { get { return Utils.GetUserPropertyBool(_item, "STRecurrence"); } set { Utils.SetUserProperty(_item, "STRecurrence", value); } }
        public string LeaderCode { get { return Utils.GetUserProperty(_item, "STLeaderCode"); } set { Utils.SetUserProperty(_item, "STLeaderCode", value); } }
        /// <summary>
        /// The formatted variants share storage with the raw code: reading passes it through
        /// Utils.GetFormattedCode, while writing stores the value unchanged.
        /// </summary>
        public string LeaderCodeFormatted { get { return Utils.GetFormattedCode(Utils.GetUserProperty(_item, "STLeaderCode")); } set { Utils.SetUserProperty(_item, "STLeaderCode", value); } }
        public string LeaderURL { get { return Utils.GetUserProperty(_item, "STLeaderURL"); } set { Utils.SetUserProperty(_item, "STLeaderURL", value); } }
        public string ParticipantCode { get { return Utils.GetUserProperty(_item, "STParticipantCode"); } set { Utils.SetUserProperty(_item, "STParticipantCode", value); } }
        public string ParticipantCodeFormatted { get { return Utils.GetFormattedCode(Utils.GetUserProperty(_item, "STParticipantCode")); } set { Utils.SetUserProperty(_item, "STParticipantCode", value); } }
        public string ParticipantURL { get { return Utils.GetUserProperty(_item, "STParticipantURL"); } set { Utils.SetUserProperty(_item, "STParticipantURL", value); } }
        public string MeetingId { get { return Utils.GetUserProperty(_item, "STMeetingId"); } set { Utils.SetUserProperty(_item, "STMeetingId", value); } }
        /// <summary>
        /// Falls back to the appointment's Organizer when no creator is stored, so items never
        /// filled by SetMeetingData still report a creator.
        /// </summary>
        public string MeetingCreator
        {
            get 
            {
                string creator = Utils.GetUserProperty(_item, "STMeetingCreator"); 
                // IF NULL, CREATOR IS THE OWNER
                if (string.IsNullOrEmpty(creator))
                    creator = _item.Organizer;

                return creator;
            }
            set { Utils.SetUserProperty(_item, "STMeetingCreator", value); }
        }
        public string LocalDialIn { get { return Utils.GetUserProperty(_item, "STLocalDialIn"); } set { Utils.SetUserProperty(_item, "STLocalDialIn", value); } }
        
        /// <summary>
        /// These lower-case properties follow the same pattern, each backed by its own user
        /// property.
        /// </summary>
        public string additionalCallingInfo { get { return Utils.GetUserProperty(_item, "STAdditionalCallingInfo"); } set { Utils.SetUserProperty(_item, "STAdditionalCallingInfo", value); } }
        public string dialInExtension { get { return Utils.GetUserProperty(_item, "STDialInExtension"); } set { Utils.SetUserProperty(_item, "STDialInExtension", value); } }

        public string iosDevicesNumber { get { return Utils.GetUserProperty(_item, "STiosDevicesNumber"); } set { Utils.SetUserProperty(_item, "STiosDevicesNumber", value); } }
        public string voipNumber { get { return Utils.GetUserProperty(_item, "STVoipNumber"); } set { Utils.SetUserProperty(_item, "STVoipNumber", value); } }
        public string otherDevicesNumber { get { return Utils.GetUserProperty(_item, "STOtherDevicesNumber"); } set { Utils.SetUserProperty(_item, "STOtherDevicesNumber", value); } }

		/// <summary>
		/// Stored as 'username:number' so that each user sees only their own number. For the stored
		/// text 'user1:555' read by user1, IndexOf gives 5, the prefix matches, and the result is
		/// '555'. The default is returned instead when another user saved the value, when there is
		/// no separator, or when the separator is at index 0.
		/// </summary>
		public string CallbackNumber
        {
            get
            {
                string callbackNumber = null;

                string s = Utils.GetUserProperty(_item, "STCallbackNumber");
                if (!string.IsNullOrEmpty(s))
                {
                    // PersonalInfo field is in the form 'username:callbacknumber'
                    int i;
                    // Requiring an index above 0 also rejects a value that starts with the
                    // separator, i.e. one with an empty user name.
                    if ((i = s.IndexOf(_separator)) > 0)
                        if (s.Substring(0, i) == Globals.ThisAddIn.UserNameFromOutlook)
                            callbackNumber = s.Substring(i + 1);
                }

                // Any miss, including an empty stored value, ends in the configured default
                // number.
                if (string.IsNullOrEmpty(callbackNumber))
                    callbackNumber = Utils.Defaults.CallbackNumber;

                return callbackNumber;
            }
            set
            {
                // A null or empty value clears the property; any other value is written with the
                // current Outlook user's name in front.
                if (!string.IsNullOrEmpty(value))
                {
                    // PersonalInfo field is in the form 'username:callbacknumber'
                    Utils.SetUserProperty(_item, "STCallbackNumber", Globals.ThisAddIn.UserNameFromOutlook + _separator + value);
                }
                else
                    Utils.SetUserProperty(_item, "STCallbackNumber", (string)null);
            }
        }

		/// <summary>
		/// Stored as the enum's integer value. A missing property reads as null, and a null value
		/// writes null, which removes the setting.
		/// </summary>
		public MeetingItem.MeetingType? MeetingType
        {
            get
            {
                int? type = Utils.GetUserPropertyInt(_item, "STMeetingType");

                MeetingItem.MeetingType? ret = null;
                if (type.HasValue)
                    ret = (MeetingItem.MeetingType)type.Value;

                return ret;
            }
            set
            {
                int? val = null;
                if (value != null)
                    val = (int)value.Value;

                Utils.SetUserProperty(_item, "STMeetingType", val);
            }
        }

        public bool? MuteOnEntry { get { return Utils.GetUserPropertyBool(_item, "STMuteOnEntry"); } set { Utils.SetUserProperty(_item, "STMuteOnEntry", value); } }
        public bool? CanSeeOthers { get { return Utils.GetUserPropertyBool(_item, "STCanSeeOthers"); } set { Utils.SetUserProperty(_item, "STCanSeeOthers", value); } }
        public bool? CanMessageOthers { get { return Utils.GetUserPropertyBool(_item, "STCanMessageOthers"); } set { Utils.SetUserProperty(_item, "STCanMessageOthers", value); } }
        public bool? MustPress1 { get { return Utils.GetUserPropertyBool(_item, "STMustPress1"); } set { Utils.SetUserProperty(_item, "STMustPress1", value); } }

        /// <summary>
        /// Uses the same integer round trip and null handling as MeetingType.
        /// </summary>
        public MeetingItem.AudioFeedback? AudioFeedback
        {
            get
            {
                int? type = Utils.GetUserPropertyInt(_item, "STAudioFeedback");

                MeetingItem.AudioFeedback? ret = null;
                if (type.HasValue)
                    ret = (MeetingItem.AudioFeedback)type.Value;

                return ret;
            }
            set
            {
                int? val = null;
                if (value != null)
                    val = (int)value.Value;

                Utils.SetUserProperty(_item, "STAudioFeedback", val);
            }
        }
        public string MeetingPassword { get { return Utils.GetUserProperty(_item, "STMeetingPassword"); } set { Utils.SetUserProperty(_item, "STMeetingPassword", value); } }
        
        public Microsoft.Office.Interop.Outlook.AppointmentItem Item { get { return _item; } }
        public bool IsMeetingOwned { get { return _bIsOwned; } }
        public bool IsMeetingNew { get { return _bIsNew; } set { _bIsNew = value; } }
        /// <summary>
        /// A meeting counts as set up when a meeting id is stored; SetMeetingData(null) clears that
        /// id, and this property then becomes false.
        /// </summary>
        public bool HasMeeting { get { return !string.IsNullOrEmpty(MeetingId); } }
        public string Attendees { get { return Utils.GetUserProperty(_item, "STAttendees"); } set { Utils.SetUserProperty(_item, "STAttendees", value); } }
		
		/// <summary>
		/// Holds the address captured by the last GetRecipients call.
		/// </summary>
		public string CurrrentUserSMPTAddress
		{
			get 
			{
				return _currrentUserSMPTAdress; 
			}
		}
		
		#endregion Properties
		
		
	    #region Methods
	        
		// Constructor
        public InspectorWrapper(Microsoft.Office.Interop.Outlook.AppointmentItem item)
        {
            // The item must be stored before ResolveOwnership, which reads it through Item.
            _item = item;

            ResolveOwnership();
        }

        void ResolveOwnership()
        {
            // Owned means the current user organizes the item: either a meeting they organize
            // (olMeeting) or a plain appointment (olNonMeeting). Received or cancelled meeting
            // statuses make it not owned.
            _bIsOwned = Item.MeetingStatus == Microsoft.Office.Interop.Outlook.OlMeetingStatus.olMeeting ||
                        Item.MeetingStatus == Microsoft.Office.Interop.Outlook.OlMeetingStatus.olNonMeeting;

            // When a non-owned item names the current user as organizer, only a log line is
            // written; ownership stays false.
            if (!_bIsOwned)
                if (!string.IsNullOrEmpty(_item.Organizer))
                    if (_item.Organizer == Globals.ThisAddIn.UserNameFromOutlook)
                        Utils.Log(string.Format("This meeting was created by {0} in {1}'s calendar: {2}, Subject: {3}", MeetingCreator, Globals.ThisAddIn.UserNameFromOutlook, _item.Start.ToString("G"), _item.Subject));
        }

        /// <summary>
        /// Write handler: for owned items that already have a participant code, pushes the item's
        /// state to the server through Utils.UpdateMeeting with no form; Cancel is left untouched.
        /// </summary>
        void Item_Write(ref bool Cancel)
        {
            if (_bIsOwned && !string.IsNullOrEmpty(ParticipantCode))
            {
                Utils.UpdateMeeting(this, null);
            }
        }

        /// <summary>
        /// Defers the ribbon refresh to a 50 ms timer. Once the timer exists, later activations
        /// neither create nor restart it.
        /// </summary>
        void InspectorWrapper_Activate()
        {
            if (_timerActivate == null)
            {
                _timerActivate = new Timer();
                _timerActivate.Tick += TimerActivate_Tick;
                _timerActivate.Interval = 50;
                _timerActivate.Start();
            }
        }

        /// <summary>
        /// Fires every 50 ms until this inspector's ribbon is available, then refreshes its
        /// controls and stops; each miss logs the ribbon count and waits for the next tick.
        /// </summary>
        private void TimerActivate_Tick(object sender, EventArgs e)
        {
            STRibbon ribbon = Globals.Ribbons[_inspector].STRibbon;
            if (ribbon != null)
            {
                ribbon.UpdateControls(this);
                _timerActivate.Stop();
            }
            else
            {
                Utils.Log(string.Format("Ribbon not found. Globals.Ribbons.Count = {0}", Globals.Ribbons.Count()));
            }
        }

        internal void InspectorWrapper_Close()
        {
            // Calls the overload that takes a flag, passing false.
            InspectorWrapper_Close(false);
        }

        public void DisplaySettingsDlg()
        {
            _item.Subject = _item.Subject;                      // Pre-refresh user properties

            UCBServerAdapter.Instance.UpdateBridgeInfo();       // Refresh bridge information

            // Owners edit the whole meeting; everyone else may only set their own callback number.
            if (_bIsOwned)
            {
                MeetingForm dlg = new MeetingForm(this);
                Utils.ApplyColorScheme(dlg);
                // Only on OK is the meeting sent to the server and the subject rewritten with the
                // participant code; the dialog is disposed either way.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    Utils.UpdateMeeting(this, dlg);

                    // Fix-up the subject line
                    Utils.InjectSubject(this, ParticipantCode);
                }
                dlg.Dispose();
            }
            else
            {
                CallbackForm dlg = new CallbackForm();
                Utils.ApplyColorScheme(dlg);

                // Seeds the dialog with this user's current number, using the default when the
                // stored value is empty.
                string sPrevious = CallbackNumber;
                if (string.IsNullOrEmpty(sPrevious))
                    sPrevious = Utils.Defaults.CallbackNumber;

                dlg.CallbackNumber = sPrevious;

                // The number is written only when the user confirms and actually changes it, so an
                // untouched default is never saved under the user's name.
                if (dlg.ShowDialog() == DialogResult.OK)
                    if (dlg.CallbackNumber != sPrevious)
                        CallbackNumber = dlg.CallbackNumber;
                dlg.Dispose();
            }
        }

		/// <summary>
		/// Joins through the leader URL when owned, otherwise through the participant URL, and
		/// appends query parameters with '?' or '&amp;' depending on whether the URL already has a
		/// query. For example, 'base/join' with parameters 'a=1' becomes 'base/join?a=1', while
		/// 'base/join?x=2' becomes 'base/join?x=2&amp;a=1'. The chosen URL must be stored, because
		/// IndexOf is called on it.
		/// </summary>
		public void JoinConference()
        {
            string sUrl;

            // If we created the meeting, bring us into our leader URL
            if (_bIsOwned)
            {
                sUrl = string.Format(LeaderURL.IndexOf(@"?") == -1 ? "{0}?{1}" : "{0}&{1}", LeaderURL, Utils.GetLeaderURLParams(this));
            }
            // Otherwise, bring us into the participant URL
            else
            {
                sUrl = string.Format(ParticipantURL.IndexOf(@"?") == -1 ? "{0}?{1}" : "{0}&{1}", ParticipantURL, Utils.GetParticipantURLParams(this));
            }
            Utils.Log(string.Format("Joining conference using: {0}", sUrl));
            Utils.NavigateURL(sUrl);
        }

		/// <summary>
		/// A non-null meeting fills every user property from the MeetingItem; null clears each of
		/// them, which also makes HasMeeting false.
		/// </summary>
		public void SetMeetingData(MeetingItem mtg)
        {
            if (mtg != null)
            {
                Subject = mtg.Title;
                // Start is saved as the UTC file time in text form, not as a formatted date.
                Start = mtg.Start.ToFileTimeUtc().ToString();
                Duration = mtg.Duration;
                IsRecurring = null;
                IsRecurring = mtg.IsRecurring;
                End = mtg.EndUnixUTC;
                MeetingId = mtg.MeetingId;
                // The creator is recorded as the current Outlook user, not taken from the meeting
                // object.
                MeetingCreator = Globals.ThisAddIn.UserNameFromOutlook;
                MeetingType = mtg.Type;
                MuteOnEntry = mtg.MuteOnEntry;
                CanSeeOthers = mtg.CanSeeOthers;
                CanMessageOthers = mtg.CanMessageOthers;
                MustPress1 = mtg.MustPress1;
                AudioFeedback = mtg.Audio;

                LeaderCode = mtg.LeaderCode;
                LeaderURL = mtg.LeaderURL;

                ParticipantCode = mtg.ParticipantCode;
                ParticipantURL = mtg.ParticipantURL;

                // Goes through the CallbackNumber setter, so the stored value gets the current
                // user's name as a prefix.
                CallbackNumber = mtg.CallbackNumber;
                MeetingPassword = mtg.MeetingPassword;

                // Attendees is saved in the 'name,email,role;...' text form that
                // GetSavedAttendeesDictionary parses later.
                Attendees = mtg.Attendees;

                LocalDialIn = mtg.LocalDialIn;

                additionalCallingInfo = mtg.additionalCallingInfo;
                voipNumber = mtg.voipNumber;
                iosDevicesNumber = mtg.iosDevicesNumber;
                otherDevicesNumber = mtg.otherDevicesNumber;

                dialInExtension = mtg.dialInExtension;
            }
            else
            {
                // Clear the custom properties
                Subject = null;
                Start = null;
                Duration = null;
                End = null;
                IsRecurring = null;
                MeetingId = null;
                MeetingType = null;
                MuteOnEntry = null;
                CanSeeOthers = null;
                CanMessageOthers = null;
                MustPress1 = null;
                MeetingCreator = null;
                AudioFeedback = null;

                LeaderCode = null;
                LeaderURL = null;

                ParticipantCode = null;
                ParticipantURL = null;

                CallbackNumber = null;
                Attendees = null;
                MeetingPassword = null;

                LocalDialIn = null;
                additionalCallingInfo = null;
                voipNumber = null;
                iosDevicesNumber = null;
                otherDevicesNumber = null;

                dialInExtension = null;
            }
        }
		
		/// <summary>
		/// Returns the inspector's Word document only when the item exists and the inspector edits
		/// with Word; in every other case it returns null.
		/// </summary>
		public Microsoft.Office.Interop.Word.Document GetInspectorWordEditor()
        {
            if (_item == null || !_inspector.IsWordMail() || _inspector.EditorType != Microsoft.Office.Interop.Outlook.OlEditorType.olEditorWord)
                return null;

            return _inspector.WordEditor as Microsoft.Office.Interop.Word.Document;
        }
		
        /// <summary>
        /// On the first call this only records the meeting type and reports no change. If the type
        /// has changed since then, it reports a change, and it re-gathers recipients unless the new
        /// type is Open or null. With the Open type, recipient edits are ignored. Otherwise, a
        /// different recipient count, or any resolved address missing from the last pass, counts as
        /// a change.
        /// </summary>
        public bool HasAttendeesChanged()
        {
            if (!oldMeetingType.HasValue)
            {
                oldMeetingType = MeetingType;
                return false;
            }

            if (oldMeetingType != MeetingType)
            {
                if (MeetingType != null && MeetingType != MeetingItem.MeetingType.Open)
                {
                    GetRecipients();
                }
                // GetRecipients already records the type; setting it here also covers the Open and
                // null cases, where GetRecipients is skipped.
                oldMeetingType = MeetingType;
                return true;
            }

            if (MeetingType != null && MeetingType == MeetingItem.MeetingType.Open)
                return false;

            // A changed count is enough: the tables are rebuilt at once and a change is reported.
            if (_item.Recipients.Count != _recipientsCount)
            {
                GetRecipients();
                return true;
            }

            // With the same count, a swapped recipient shows up as an address that is not among
            // the saved keys.
            foreach (Microsoft.Office.Interop.Outlook.Recipient recipient in _item.Recipients)
            {
                try
                {
                    // Resolve or Address may throw for a bad entry; that entry is logged and
                    // skipped, and the remaining recipients are still checked.
                    recipient.Resolve();

                    if (!_recipientsHash.ContainsKey(recipient.Address))
                    {
                        return (true);
                    }
                }
                catch
                {
                    Utils.Log("ERROR: could not add" + recipient.Name);
                }
            }

            return (false);
        }

		/// <summary>
		/// Parses the stored text 'name,email,role;...' into a dictionary keyed by email. Entries
		/// that do not split into exactly three parts are skipped, and a repeated email keeps the
		/// last entry. For example, 'A,mailA,R;B,mailB' yields only A, under the key 'mailA'.
		/// </summary>
		private void GetSavedAttendeesDictionary()
        {
            _dicSavedAttendees.Clear();

            if (!string.IsNullOrWhiteSpace(this.Attendees))
            {
                string[] strArrayAttendees = Attendees.Split(';');

                foreach (string strArrayAttendee in strArrayAttendees)
                {
                    string[] strAttendeeArray = strArrayAttendee.Split(',');

                    if (strAttendeeArray.Length == 3)
                    {
                        MeetingItem.Attendee attendee = new MeetingItem.Attendee()
                        {
                            name = strAttendeeArray[0],
                            email = strAttendeeArray[1],
                            role = strAttendeeArray[2]
                        };

                        _dicSavedAttendees[attendee.email] = attendee;
                    }
                }
            }
        }

        /// <summary>
        /// Walks an Outlook contact distribution list; its members are indexed from 1 to
        /// MemberCount. Only SMTP-type members are added. Each member gets role R by default, then
        /// the role saved for that email if any, and a non-empty role from the meeting form
        /// overrides both. Members whose display name equals the current user's are left out.
        /// </summary>
        private void ResolveContactDistributionListMembers(Microsoft.Office.Interop.Outlook.DistListItem distListItems, string AttendeeRoleFromMeetingForm)
        {
            if (distListItems != null)
            {
                for (int i = 1; i <= distListItems.MemberCount; i++)
                {
                    Microsoft.Office.Interop.Outlook.Recipient distListRecipient = null;
                    try
                    {
                        distListRecipient = distListItems.GetMember(i);

                        if (distListRecipient.AddressEntry.Type == "SMTP")
                        {
                            distListRecipient.Resolve();
                            // The member's address is recorded so that HasAttendeesChanged treats
                            // it as already known.
                            _recipientsHash[distListRecipient.Address] = distListRecipient.Name;

                            MeetingItem.Attendee attendee = new MeetingItem.Attendee()
                            {
                                email = distListRecipient.Address,
                                name = distListRecipient.Name,
                                role = "R"
                            };

                            if (_dicSavedAttendees.ContainsKey(attendee.email))
                                attendee.role = _dicSavedAttendees[attendee.email].role;

                            if (AttendeeRoleFromMeetingForm != "")
                                attendee.role = AttendeeRoleFromMeetingForm;

                            if (attendee.name != _currentUserName)
                                _atendeesList.Add(attendee);
                        }
                    }
                    catch (Exception)
                    {
                        // A member that fails is logged, and the loop moves on to the next index.
                        Utils.Log("WARNING: could not add " + distListRecipient.Name);
                    }
                }
            }
        }

        // get all the meeting item receipents
        public List<MeetingItem.Attendee> GetRecipients(string AttendeesFromMeetingForm = "")
        {
            // Rebuilds all attendee state from scratch, so it can be called repeatedly.
            // Per-recipient failures are logged and skipped. Any other failure returns an empty
            // list and may leave the tables partly cleared.
            try
            {
                _currentUserName = Globals.ThisAddIn.Application.Session.CurrentUser.AddressEntry.Name;
				_currrentUserSMPTAdress = GetSenderSMTPAddress(Globals.ThisAddIn.Application.Session.CurrentUser.AddressEntry);

                // Records the type at gather time, which is what HasAttendeesChanged compares
                // against.
                oldMeetingType = MeetingType;

                // initialize
                _atendeesList.Clear();
                _recipientsHash.Clear();
                _attendeesListHash.Clear();
                // The count is taken before the walk, so it includes recipients that later fail or
                // are skipped.
                _recipientsCount = _item.Recipients.Count;

                // Saved roles are loaded before the walk, because both list expanders look them up
                // by email.
                GetSavedAttendeesDictionary();

                // Uses the same 'name,email,role;...' form. The empty default splits into one
                // empty entry, which never has three parts, so no form role applies.
                List<string> attendeesFromMeetingFormArray = AttendeesFromMeetingForm.Split(';').ToList();

                foreach (Microsoft.Office.Interop.Outlook.Recipient recipient in _item.Recipients)
                {
                    try
                    {
                        string attendeeRoleFromMeetingForm = "";
                        foreach (string a in attendeesFromMeetingFormArray)
                        {
                            List<string> dbAttendee = a.Split(',').ToList();
                            string senderSMTPAddress = GetSenderSMTPAddress(recipient.AddressEntry);

                            if (dbAttendee.Count == 3)
                            {
                                // A form entry matches on either the raw recipient address or its
                                // SMTP form; the first match wins.
                                if (dbAttendee[1] == recipient.Address || dbAttendee[1] == senderSMTPAddress)
                                {
                                    attendeeRoleFromMeetingForm = dbAttendee[2];
                                    break;
                                }
                            }
                        }

                        // For a contact distribution list, the list itself is recorded in the
                        // address table, and its members are found by looking the recipient's name
                        // up in the default Contacts folder.
                        if (recipient.AddressEntry.AddressEntryUserType == Microsoft.Office.Interop.Outlook.OlAddressEntryUserType.olOutlookDistributionListAddressEntry)
                        {
                            if (recipient.Address != null)
                                _recipientsHash[recipient.Address] = recipient.Name;

                            Microsoft.Office.Interop.Outlook.Application app = new Microsoft.Office.Interop.Outlook.Application();

                            // Get the Contacts folder.
                            Microsoft.Office.Interop.Outlook.MAPIFolder contacts =
                                app.GetNamespace("MAPI").GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);

                            ResolveContactDistributionListMembers((Microsoft.Office.Interop.Outlook.DistListItem)contacts.Items[recipient.Name], attendeeRoleFromMeetingForm);
                        }
                        else
                        {
                            recipient.Resolve();
                            // A recipient without an address is keyed by its name instead.
                            string sGetAddress = recipient.Address != null ? recipient.Address : recipient.Name;

                            _recipientsHash[sGetAddress] = recipient.Name;

                            // A recipient whose name equals the appointment's Location is recorded
                            // as known but is not added as an attendee.
                            if (_item.Location == recipient.Name)
                                continue;

                            // Everything else, including Exchange distribution lists, goes through
                            // GetAddressEntries, which expands lists recursively.
                            GetAddressEntries(recipient.AddressEntry, attendeeRoleFromMeetingForm);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.Log("ERROR: could not add" + recipient.Name + " " + ex.ToString());
                    }

                }

                // The list is sorted by display name, and the sorted copy replaces the field.
                _atendeesList = _atendeesList.OrderBy(o => o.name).ToList();

                return _atendeesList;
            }
            catch (Exception ex)
            {
                Utils.Log(ex.ToString());
                return (new List<MeetingItem.Attendee>());
            }
        }

        /// <summary>
        /// Exchange distribution lists are expanded member by member through recursion; each
        /// failing member is logged and the rest continue. For a single entry, the SMTP address is
        /// resolved, and a null result is logged and skipped. The role comes from R, then the saved
        /// role, then a non-empty form role, in that order. The organizer's own address and emails
        /// already added are not added again.
        /// </summary>
        public void GetAddressEntries(Microsoft.Office.Interop.Outlook.AddressEntry AddressEntry, string AttendeeRoleFromMeetingForm)
        {
            if (AddressEntry.AddressEntryUserType == Microsoft.Office.Interop.Outlook.OlAddressEntryUserType.olExchangeDistributionListAddressEntry)
            {
                var EL = AddressEntry.GetExchangeDistributionList();
                var memberList = EL.GetExchangeDistributionListMembers();

                if (memberList != null)
                {
                    foreach (Microsoft.Office.Interop.Outlook.AddressEntry member in memberList)
                    {
                        try
                        {
                            GetAddressEntries(member, AttendeeRoleFromMeetingForm);
                        }
                        catch
                        {
                            Utils.Log("ERROR: GetAddressEntries");
                        }
                    }
                }
            }
            else
            {
                string email = GetSenderSMTPAddress(AddressEntry);

                if (email == null)
                {
                    // In 2007, AddressEntry.GetExchangeUser returns NULL if designated user doesn't have mail attribute.  We will just
                    // toss-up a warning and continue.  User will have to trouble-shoot distro list afterwards
                    // Reference: http://msdn.microsoft.com/en-us/library/microsoft.office.interop.outlook.addressentry.getexchangeuser.aspx
                    Utils.Log("Warning User with missing email found");
                    return;
                }

                MeetingItem.Attendee attendee = new MeetingItem.Attendee()
                {
                    email = email,
                    name = AddressEntry.Name,
                    role = "R"
                };

                if (_dicSavedAttendees.ContainsKey(attendee.email))
                    attendee.role = _dicSavedAttendees[attendee.email].role;

                if (AttendeeRoleFromMeetingForm != "")
                    attendee.role = AttendeeRoleFromMeetingForm;

                // skip current user
                if (attendee.email != GetSenderSMTPAddress(Item.GetOrganizer()) && !_attendeesListHash.ContainsKey(attendee.email))
                {

                    _atendeesList.Add(attendee);
                    _attendeesListHash.Add(attendee.email, attendee.name);

                }
            }

            return;
        }

        // Resolve an ASvpt to an SMTP for proper routing, otherwise send will fail

        private string GetSenderSMTPAddress(Microsoft.Office.Interop.Outlook.AddressEntry AddressEntry)
        {
            try
            {
                if (AddressEntry.AddressEntryUserType == Microsoft.Office.Interop.Outlook.OlAddressEntryUserType.olSmtpAddressEntry)
                {
                    return AddressEntry.Address;
                }
                else
                {
                    if (AddressEntry.AddressEntryUserType == Microsoft.Office.Interop.Outlook.OlAddressEntryUserType.olOutlookContactAddressEntry)
                    {
                        Microsoft.Office.Interop.Outlook.ContactItem contactItem = AddressEntry.GetContact();
                        string email = contactItem.Email1Address;

                        // An EX-type contact email is not usable as SMTP, so the contact's stored
                        // value is read, turned into a string with BinaryToString, and resolved to
                        // a recipient to get the Exchange user's primary address.
                        if (contactItem.Email1AddressType == "EX")
                        {
                            const string PR_CONTACT_ADDR = "http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80850102";
                            Microsoft.Office.Interop.Outlook.PropertyAccessor propertyAccessor = contactItem.PropertyAccessor;
                            object contactAddr = propertyAccessor.GetProperty(PR_CONTACT_ADDR);
                            string strContactAddr = propertyAccessor.BinaryToString(contactAddr);
                            Microsoft.Office.Interop.Outlook.Recipient currentContact = contactItem.Application.Session.GetRecipientFromID(strContactAddr);

                            // A missing or unresolvable recipient throws, so the outer catch
                            // returns the display name.
                            if (currentContact == null)
                            {
                                throw new InvalidOperationException();
                            }

                            if (!currentContact.Resolve())
                            {
                                throw new InvalidOperationException();
                            }

                            email = currentContact.AddressEntry.GetExchangeUser().PrimarySmtpAddress;
                        }

                        return email;
                    }
                    else
                    {
                        if (AddressEntry.Type == "EX")
                        {
                            if (AddressEntry.AddressEntryUserType == Microsoft.Office.Interop.Outlook.OlAddressEntryUserType.olExchangeUserAddressEntry
                                || AddressEntry.AddressEntryUserType == Microsoft.Office.Interop.Outlook.OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
                            {
                                Microsoft.Office.Interop.Outlook.ExchangeUser exchangeUser = AddressEntry.GetExchangeUser();
                                // When the Exchange user cannot be obtained, control falls through
                                // to the final return of the display name.
                                if (exchangeUser != null)
                                {
                                    return exchangeUser.PrimarySmtpAddress;
                                }

                            }
                            else
                            {
                                // Other Exchange entry kinds read a string schema property; when
                                // it is blank, the failure is logged and the display name is used.
                                var r = AddressEntry.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E") as string;
                                if (string.IsNullOrWhiteSpace(r))
                                {
                                    Utils.Log("Cant find" + AddressEntry.Name);
                                    return AddressEntry.Name;
                                }
                                else
                                    return r;
                            }
                        }
                    }
                }
            }
            catch
            {
                return AddressEntry.Name;
            }
            // Reached for entry types none of the branches handle, and for Exchange user entries
            // without an ExchangeUser.
            return AddressEntry.Name;
        }
		
		#endregion Methods
    }			
}

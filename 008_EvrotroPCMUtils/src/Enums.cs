using System;
using System.Collections.Generic;
using ToolkitDefs = EvroTro.CAS.Toolkit.Definitions;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Enumeration used to describe the different types of clients
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// Used to Describe a Personal User
        /// </summary>
        Personal  = 0,
        /// <summary>
        /// Used to Describe an Operator
        /// </summary>
        Operator = 1,
        /// <summary>
        /// Used to Describe a Workgroup Supervisor
        /// </summary>
        WorkgroupSupervisor = 2,
        /// <summary>
        /// Used to Describe a Workgroup Agent
        /// </summary>
        WorkgroupAgent = 3,
        /// <summary>
        /// Obsolete ( SimpleAgent )
        /// </summary>
        Obsolete1 = 4,
        /// <summary>
        /// <para>Used to Describe a Professional User</para>
        /// <para>Professional user is different than a business or standard user</para>
        /// <para>Professional user will have the ability to run multiple phone types</para>
        /// </summary>
        Professional = 5
    }

	/// <summary>
	/// Enumeration used to describe the Greeting types
	/// </summary>
	public enum GreetingKind
	{
		/// <summary>
		/// Name
		/// </summary>
		Name,
		/// <summary>
		/// ChModeStandard
		/// </summary>
		ChModeStandard,
		/// <summary>
		/// ChModeInMeeting
		/// </summary>
		ChModeInMeeting,
		/// <summary>
		/// ChModeOutOfOffice
		/// </summary>
		ChModeOutOfOffice,
		/// <summary>
		/// ChModeExtendedAbsence
		/// </summary>
		ChModeExtendedAbsence,
		/// <summary>
		/// ChModeCustom
		/// </summary>
		ChModeCustom
	}//GreetingKind

	/// <summary>
	/// Represents the state of a recording that is loaded by an AudioFilePlaybackObject.
	/// </summary>
	public enum AudioFileStatus
	{
		/// <summary>Indicates that no recording has been loaded.  This is the AudioFilePlaybackObject's state for a file just added to the Recording Catalog, which has no recording loaded.</summary>
		NotLoaded = 0,
		/// <summary>Indicates that a recording is being downloaded from the server, to perform a Play or Record operation.  In this state, neither Play nor Record are allowed.</summary>
		Downloading,
		/// <summary>Indicates that a recording is being uploaded to the server, to save a recording.</summary>
		Uploading,
		/// <summary>Indicates that a recording is being downloaded from the server, to be immediately uploaded to the destination server after it is downloaded into the AudioOCX at the current server. In this state, neither Play nor Record are allowed.</summary>
		Transferring,
		/// <summary>Indicates that a recording has been obtained from the server and is ready to Play or to Record.</summary>
		Ready,
		/// <summary>Indicates that the a request has been made to play the recording, but that the recording is still being downloaded.  Once the recording is downloaded, <see cref="Playing" /> status will be obtained.</summary>
		StartPlayRequested,
		/// <summary>Indicates that a recording is in the process of playing - the user should be able to hear audio from the recording now.</summary>
		Playing,
		/// <summary>Indicates that a recording is in the process of being recorded - if there is an active <see cref="MQSoftPhoneConn" />, the user should be talking into a microphone now.</summary>
		Recording,
		/// <summary>Indicates that a recording is paused, after having been playing.</summary>
		Paused,
		/// <summary>Indicates that a recording is paused, after having been recording.</summary>
		RecordPaused,
		/// <summary>Indicates that a file has been loaded to record - but the Playback device doesn't support Record.</summary>
		RecordOnly,
		/// <summary>Indicates that a private file was loaded, but the Playback device doesn't support playing private messages.</summary>
		NoPrivatePlay,

		// The names that callers of other versions give these values.
		Empty = NotLoaded,
		PreparingDownload = Downloading,
		Stopped = Ready,
		RequestingPlay = StartPlayRequested,
		ReadyToRecord = RecordOnly,
		RequestingRecord = RecordOnly,

		// States that the players of other versions have besides the above.
		Undetermined = NoPrivatePlay + 1,
		Closed,
		StopPending,
		Error
	};


	/// <summary>
	/// Used to specify a Call Handling Mode.
	/// </summary>
	public enum CallHandlingMode
	{
		/// <summary>
		/// CHM state is invalid - used when mode is not needed, such as OAE Finish
		/// </summary>
		Invalid,
		/// <summary>
		/// Standard Available
		/// </summary>
		Available,
		/// <summary>
		/// In a Meeting Available
		/// </summary>
		InAMeeting,
		/// <summary>
		/// Out of Office Available
		/// </summary>
		OutOfOffice,
		/// <summary>
		/// Extended Absence Available
		/// </summary>
		Vacation,
		/// <summary>
		/// Custom Available
		/// </summary>
		Variable,
		/// <summary>
		/// Do Not Disturb
		/// </summary>
		DoNotDisturb,

		// The names that callers of other versions give these values.
		Unknown = Invalid,
		Present = Available,
		Metting = InAMeeting,
		Break = OutOfOffice,
		Custom = Variable,
		LimitedActions = DoNotDisturb,

		// Names of other versions that mean none of the values above: new values, apart from the server's.
		NoChange = 1000
	}; // CallHandlingMode

    /// <summary>
    /// Enumeration used to describe the types of DNs to be returned in various calls like CallOption::GetUsableDNs()
    /// </summary>
    public enum DNType
    {
        /// <summary>
        /// None 
        /// </summary>
        None                        = 0,
        /// <summary>
        /// A user DN type can be used
        /// </summary>
        User                        = 1,
        /// <summary>
        /// An Auto Attendant DN type can be used
        /// </summary>
        AutoAttendant               = 2,
        /// <summary>
        /// A Backup Auto Attendant type of DN can be used
        /// </summary>
        BackupAutoAttendant         = 3,
        /// <summary>
        /// A VoiceMail Extension DN can be used
        /// </summary>
        VoiceMailExtension          = 4,
        /// <summary>
        /// A VoiceMail Login DN can be used
        /// </summary>
        VoiceMailLogin              = 5,
        /// <summary>
        /// A Night Bell Dn type can be used
        /// </summary>
        NightBell                   = 6,
        /// <summary>
        /// A Overhead Paging type DN can be used
        /// </summary>
        OverheadPaging              = 7,
        /// <summary>
        /// A Menu type DN can be used
        /// </summary>
        Menu                        = 8,
        /// <summary>
        /// A Workgroup type DN can be used
        /// </summary>
        Workgroup                   = 9,
        /// <summary>
        /// A Broadcast type DN can be used
        /// </summary>
        Broadcast                   = 10,
        /// <summary>
        /// A System distribution list type DN can be used
        /// </summary>
        SystemDistributionList      = 11,
        /// <summary>
        /// A Mailbox only user DN can be used
        /// </summary>
        MailboxOnlyUser             = 12,
        /// <summary>
        /// A RoutPopint type DN can be used
        /// </summary>
        RoutePoint                  = 13,
        /// <summary>
        /// A AMISTestMailbox type DN can be used
        /// </summary>
        AMISTestMailbox             = 14,
        /// <summary>
        /// A LocalAutoAttendant type DN can be used
        /// </summary>
        LocalAutoAttendant          = 15, //This refers to the number that Auto Attendants use to transfer calls to local mailboxes.
        /// <summary>
        /// A LocalVoiceMailExtension type DN can be used
        /// </summary>
        LocalVoiceMailExtension     = 16, //This refers to the number that mailboxes use to transfer callers back to the same mailbox.
        /// <summary>
        /// A LocalVoiceMailLogin type DN can be used. This refers to the number that mailboxes use to login from the local office.
        /// </summary>
        LocalVoiceMailLogin         = 17, //This refers to the number that mailboxes use to login from the local office.
        /// <summary>
        /// A AccountCodeService type DN can be used
        /// </summary>
        AccountCodeService          = 18,
        /// <summary>
        /// A SystemConferenceExtension type DN can be used
        /// </summary>
        SystemConferenceExtension   = 19,
        /// <summary>
        /// A SystemUserExtension type DN can be used
        /// </summary>
        SystemUserExtension         = 20,
        /// <summary>
        /// A PagingGroup type DN can be used
        /// </summary>
        PagingGroup                 = 21,
        /// <summary>
        /// A HuntGroup type DN can be used
        /// </summary>
        HuntGroup                   = 22,
        /// <summary>
        /// A SMDIVoiceMail type DN can be used
        /// </summary>
        SMDIVoiceMail               = 23,
        /// <summary>
        /// A bridge line appearance type DN can be used
        /// </summary>
        BridgedCallAppearance       = 24,
        /// <summary>
        /// A GroupPickupExtension DN can be used
        /// </summary>
        GroupPickupExtension        = 25,
        /// <summary>
        /// A LocalAccountCodeExtension DN can be used
        /// </summary>
        LocalAccountCodeExtension   = 26,
        /// <summary>
        /// A SIPServerExtension type DN can be used
        /// </summary>
		SIPServerExtension			= 27,
        /// <summary>
        /// A EvroTroConferenceExtension type DN can be used
        /// </summary>
		EvroTroConferenceExtension	= 28,
        /// <summary>
        /// A LocalEvroTroConferenceExtension type DN can be used
        /// </summary>
        LocalEvroTroConferenceExtension = 29

    }//DNType

    /// <summary>
    /// ECR Action types
    /// </summary>
    public enum ECRActionID : int
    {
        /// <summary>
        /// Forward Call Action
        /// </summary>
        ForwardCall = 1,
        /// <summary>
        /// Play Ringtone Action
        /// </summary>
        PlayRingTone = 2
    } //ECRActionID

    /// <summary>
    /// ECR Criteria types
    /// </summary>
    public enum ECRCriteriaID : int
    {
        /// <summary>
        /// CID / Caller Match Criteria
        /// </summary>
        CallerIDMatch = 1,
        /// <summary>
        /// DNIS Match Criteria
        /// </summary>
        DNISMatch = 2,
        /// <summary>
        /// On Phone Criteria
        /// </summary>
        CalleeOnPhone = 3,
        /// <summary>
        /// CHM Criteria
        /// </summary>
        CallHandlingMode = 4,
        /// <summary>
        /// Time of Day Criteria
        /// </summary>
        TimeOfDay = 5,
        /// <summary>
        /// Day of Week Criteria
        /// </summary>
        DayOfWeek = 6
    } //ECRCriteriaID

    /// <summary>
    /// Enum for Easy Run Client Type
    /// </summary>
    public enum EasyRunClientType
    {
        /// <summary>
        /// Indicates Easyrun is not installed.
        /// </summary>
        NotInstalled,
        /// <summary>
        /// Indicates Easyrun client is a Agent.
        /// </summary>
        Agent,
        /// <summary>
        /// Indicates Easyrun client is a Supervisor.
        /// </summary>
        Supervisor
    }

	/// <summary>
	/// Enumeration of the different types of mailbox related email notifications.
	/// </summary>
	public enum EmailNotifyType
	{
		/// <summary>
		/// No Email notify (default)
		/// </summary>
		None,
		/// <summary>
		/// Send an email with message details.
		/// </summary>
		SendEmail,
		/// <summary>
		/// Send an email with a wave MVM data file attached.
		/// </summary>
		SendEmailWithAttach
	}

    /// <summary>
    /// Extension enums are used for Directory Manager.
    /// </summary>
    public enum ExtensionPresenceState : int
    {
        /// <summary>
        /// Extension presence state is unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Extension is offline.
        /// </summary>
        Offline = 1,
        /// <summary>
        /// Extension is ringing.
        /// </summary>
        Ringing = 2,
        /// <summary>
        /// Extension is parked.
        /// </summary>
        Parked = 3,
        /// <summary>
        /// Extension is on hold.
        /// </summary>
        Held = 4,
        /// <summary>
        /// Extension is in a call.
        /// </summary>
        OnThePhone = 5,
        /// <summary>
        /// Deprecated
        /// </summary>
        Obsolete1 = 6,
        /// <summary>
        /// Extension is in 'Do Not Disturb'.
        /// </summary>
        DoNotDisturb = 7,
        /// <summary>
        /// Deprecated
        /// </summary>
        NonStdCHM = 8,
        /// <summary>
        /// Extension is online.
        /// </summary>
        Online = 9
    }

    /// <summary>
    /// Flags describing the workgroup call center actions.
    /// </summary>
    [System.Flags]
    public enum FlagsCASWGCCActions : int
    {
        /// <summary>
        /// No command actions.
        /// </summary>
        None                = 0,
        /// <summary>
        /// Login to a WG queue/group.
        /// </summary>
        Login               = 0x00000001,
        /// <summary>
        /// Logout of a WG queue/group.
        /// </summary>
        Logout              = 0x00000002,
        /// <summary>
        /// Release a WG call.
        /// </summary>
        Release             = 0x00000010,
        /// <summary>
        /// Resume release WG call.
        /// </summary>
        Resume              = 0x00000020,
        /// <summary>
        /// Enter AWrap Up Wrap.
        /// </summary>
        EnterWrap           = 0x00000040,
        /// <summary>
        /// Exit WrapUp.
        /// </summary>
        ExitWrap            = 0x00000080,
        /// <summary>
        /// Request available groups.
        /// </summary>
        GetGroups           = 0x00000100,
        /// <summary>
        /// Request available queues.
        /// </summary>
        GetQueues           = 0x00000200,
        /// <summary>
        /// Request queue agents.
        /// </summary>
        GetAgents           = 0x00000400,
        /// <summary>
        /// Request logged-in membership and queues.
        /// </summary>
        GetMembership       = 0x00000800,
        /// <summary>
        /// Set availability.
        /// </summary>
        SetCHM              = 0x00001000,
        /// <summary>
        /// Set presence alert.
        /// </summary>
        SetPresenceAlert    = 0x00002000,
        /// <summary>
        /// Cancel presence alert.
        /// </summary>
        CancelPresenceAlert = 0x00004000,
        /// <summary>
        /// Set queue thresholds.
        /// </summary>
        SetQueueThresholds  = 0x00008000,
        /// <summary>
        /// Transfer call to a queue.
        /// </summary>
        PickupFromQueue     = 0x00010000
    }

    /// <summary>
    /// Flags describing the user actions allowed on the call history.
    /// </summary>
    [System.Flags]
    public enum FlagsHistoryUserActions : int
    {
        /// <summary>
        /// No actions.
        /// </summary>
        histuaNone          = 0,
        /// <summary>
        /// Clear call all history logs.
        /// </summary>
        histuaClearAll      = 1,
        /// <summary>
        /// Delete call log record.
        /// </summary>
        histuaDeleteRecord  = 2,
        /// <summary>
        /// Edit call log note.
        /// </summary>
        histuaEditNote       = 4,

        // The names that callers of other versions give these values.
        AllowNote = histuaEditNote
    }

	/// <summary>
	/// Enumerations for the funtions that can be mapped to buttons on the phone.
	/// </summary>
    public enum FunctionID
    {
        /// <summary>
        /// Function is null.
        /// </summary>
        	Null = 0 ,
        /// <summary>
        /// Function is unused.
        /// </summary>
		Unused,
        /// <summary>
        /// Call Appearance.  This function will usually be assigned to a button but will occasionally
        /// be assigned to the footkeys.
        /// </summary>
		CallAppearance,
        /// <summary>
        /// Indicates if the Extension is already occupied or not.
        /// </summary>
        MonitorExtension,
        /// <summary>
        /// Shows the Number in the monitoring window.
        /// </summary>
		DialNumberSpeedDial,
        /// <summary>
        /// Dials the Voice Mail Login of configured Mailbox.
        /// </summary>
		DialMailbox,
        /// <summary>
        /// When pressed while call is on speaker, user is forwarded from speaker to lifter.
        /// When pressed while call is on lifter, user is forwarded from lifter to speaker.
        /// When pressed while not on call, user is forwarded to the speaker
        /// </summary>
		Intercom,
        /// <summary>
        /// Used to Press while an existing call is in progress to listen to the call on an outside line
        /// (use optiGeneric if this feature is desired, but not a factory available option).
        /// </summary>
		SilentMonitor,
        /// <summary>
        /// Used to Press while an existing call is in progress to emergency override the current conversation
        /// (use optiGeneric if this feature is desired, but not a factory available option) to speak to one of the callers.
        /// </summary>
        BargeIn,
        /// <summary>
        /// Use to Press while an existing call is in progress to emergency override the current conversation
        /// (use optiGeneric if this feature is desired, but not a factory available option) to speak and to be heard
        /// by one of the callers.
        /// </summary>
		WhisperPage,
        /// <summary>
        /// CAS ONLY: On a Personal Number, picks up an alerting call.  On a Master Workgroup Number, tries to pickup an alerting call
        /// for the Talk-for DN.  If there is no alerting call for the Talk-For DN, tries to pickup from the pickup group configured
        /// for the button's DN.
        /// </summary>
		Pickup,
        /// <summary>
        /// Used to retrieve a call off of the specified parked service (using the Target/Destination) 
        /// (use optiGeneric if this feature is desired, but not a factory available option). Typically, in an environment
        /// where custom applications are used, the park service number may be the core action for a custom application.						
        /// </summary>
		Unpark,
        /// <summary>
        /// Depending on what is mapped to the button will either unparks a call or picks a call.  Mastering this button
        /// is critical to maintain productivity because the way the function works will change frequently based on an 
        /// individuals daily activities regarding parking calls. 
        /// When mapping a button to pickup-unpark where the call behavior is to unpark, the Destination/Target field is left blank.
        /// When mapping a button to pickup-unpark where the call behavior is to pick up, the Destination/Target field is populated
        /// with the number being picked up. If too many buttons are mapped to PickupUnpark, there could be contention for resources
        /// that may result in the inability to access the desired call. If possible, the PickupUnpark function should only be used
        /// when parked calls returned to the original intended person
        /// </summary>
		PickupUnpark,
		PickupNightBell,
        OverheadPage,
        /// <summary>
        /// Connects the existing call to an alternate destination. When pressed during a call,
        /// it puts the call on hold,Grabs and places the call onto a second line,
        /// Obtains dial tone until user dials a number (not call), places the owner back onto the hold line (with music on hold soft tone) and
        /// transfers the original caller to the newly established call using the dialed number. After the user has dialed the number, the softphone
        /// remains connected to the second line until the third party (transfer destination) answers
        /// (at which time the conversation between the host and third party ends and is able to start over).
        /// </summary>
		BlindTransfer,
        /// <summary>
        /// Connects the existing call to an alternate destination. When pressed during a call, it puts the call on hold,
        /// Grabs and places the call onto a second line, Obtains dial tone until user dials a number (not call), 
        /// Once the user dials a number, the softphone allows both the host and the target destination to have a conversation
        /// without providing information to the person on hold. Once the host chooses to complete the transfer using the Transfer key,
        /// the softphone transfers the originally held caller to the newly established call using the dialed number. 
        /// After the call has been transferred, the host softphone drops off the line.  The third party continues to communicate
        /// with the transferred party without the host inside the conversation. This is akin to a transfer and leave functionality.
        /// </summary>
		ConsultativeTransfer,
		TransferToMailbox,
		IntercomTransfer,
		AutomaticConference,
		ConsultativeConference,
		IntercomConference,
		Park,
		ParkAndPage,
		RecordExtension,
		RecordCall,
		MuteCall,
        /// <summary>
        /// Button pressed during an active call to allow sending of dialed digits onto the connected call.
        /// This is a method to key codes. Generally used for testing external lines.
        /// </summary>
        SendDigitsOverCall,
		TransferWhisper,
		CentrexFlash,
		BridgedCallAppearance,
		Answer,
		ExecuteDDECommand,
		GroupPickup,
        /// <summary>
        /// Drop the active or ringing call.
        /// </summary>
		Hangup,
		Hold,
		InvokeCommandLine,
		InvokeURL,
		ToAA,
		ToVM,
		Transfer,
		Conference,
		ChangeCHM,
		AssignToLastExternalNoOAE,
		AgentLogin,
		AgentLogout,
		AgentWrapUp,
		OpenHistoryViewer,
		OpenExtensionMonitor,
		OpenAgentMonitor,
        /// <summary>
        /// Opens the Queue Wallboard.  This is 
        /// not generally needed for an organization to operate, nor is it available generally for all users.
        /// </summary>
		OpenQueueMonitor,
        /// <summary>
        /// Opens the Mailbox
        /// </summary>
		OpenVoiceMail,
        /// <summary>
        /// Opens the directory manager
        /// </summary>
		OpenDirectory,
		OpenConferenceManager,
        /// <summary>
        /// Opens the Softphone
        /// </summary>
		OpenSoftPhone,
		OpenExternalAssignmentDialog,
		OpenControlPanel,
        /// <summary>
        /// Adds a number to the directory manager
        /// </summary>
		AddModifyContact,
        /// <summary>
        /// Restart and refresh phone
        /// </summary>
		GoHome,
        /// <summary>
        /// Opens the ability to add a note when a call is hung up
        /// </summary>
		EditCallNote,
        /// <summary>
        /// Toggles between the lifter and a handsfree speakerphone
        /// </summary>
		ToggleHandsfree,
        /// <summary>
        /// Hyperlink for help requests / opens help dialog
        /// </summary>
		Help,
		/// <summary>
		/// Toggles between the speaker, the headset and the lifter
		/// </summary>
		TriToggleSpeakerHeadsetLifter,
		/// <summary>
		/// Set the entry that will be used for assigning pickups to this member
		/// </summary>
		EasyrunSetAgentID,
		/// <summary>
		/// Enter a blind transfer to the target agent's DN and easyrun ID
		/// </summary>
		EasyrunTransferBlindAgent,
		EasyrunAnswerCCCall = 66,
		EasyrunReinsertBusyCall,
        EasyrunReinsertUnansweredCall,
        EasyrunReinsertTermCall,
        EasyrunLoginLogoutPrimaryGroups,
        EasyrunLogoutGroup,
        EasyrunLoginLogoutGroup,
        EasyrunResumeRelease,
		EasyrunReleaseWithCode,
		EasyrunWrapUpCode,
		EasyrunExtendWrapUp,
        /// <summary>
        /// Awraps up agent from OAE, must also have PDL that cancels OAE and performs these actions
        /// </summary>
		EasyrunEndWrapUp,
		/// <summary>
		/// Opens help screen in a supervisor easyrun client
		/// </summary>
		EasyrunSupervisorHelp,
		/// <summary>
		/// Opens the External App signalling dialog
		/// </summary>
		EasyrunRunCCApp,
		EasyrunLogoutPrimaryGroups,
        /// <summary>
        /// External Application that uses the sight bi-directional client control (Triggered by rule à monitored by external application)
        /// </summary>
        Hotline,
        /// <summary>
        /// Used to Press while an existing call is in progress to emergency override the current conversation
        /// (use optiGeneric if this feature is desired, but not a factory available option) to speak to one of the callers.
        /// The destination is the number to supervisor to allow to barge in the user.
        /// </summary>
        SilentCoach,
        MaliciousCallTrace,
		EasyrunTransferToAQ = 85,
        MaxFunctionIDs
    };

    /// <summary>
    /// Flags enumeration indicates directory.
    /// </summary>
    [System.Flags]
    public enum DirectoryFilter : int
    {
        /// <summary>
        /// Enumerated value that indicates personal directory.
        /// </summary>
        DFPersonal = 0x01,

        /// <summary>
        /// Enumerated value that indicates system directory.
        /// </summary>
        DFSystem = 0x02,

        /// <summary>
        /// Enumerated value that indicates both system and personal directory.
        /// </summary>
        DFAll = (DFPersonal | DFSystem)
    }

    /// <summary>
    /// Kind of change applied to an item.
    /// </summary>
    public enum AddModifyDelete : int
    {
        AMDUnknown = 0,
        AMDAdd = 1,
        AMDModify = 2,
        AMDDelete = 3
    }

    /// <summary>
    /// Kind of phone the user is assigned to.
    /// </summary>
    public enum AnyPhone : int
    {
        Unknown = 0,
        Home = 1,
        Away = 2,
        Floating = 3,
        PSTN = 4
    }

    /// <summary>
    /// Scheme used by the bridge connection.
    /// </summary>
    public enum BridgeSchemeType : int
    {
        Null = 0,
        Http = 1,
        Https = 2
    }

    /// <summary>
    /// Default action of the buddy list.
    /// </summary>
    public enum BuddyListDefaultAction : int
    {
        InstantMessaging = 0,
        Call = 1,

        // Names of other versions that mean none of the values above: new values.
        ActionDoubleClick = 2
    }

    /// <summary>
    /// Docking position of the buddy list.
    /// </summary>
    public enum BuddyListDock : int
    {
        Undefined = -1,
        Normal = 0,
        Left = 1,
        Right = 2
    }

    /// <summary>
    /// Presence states reported by the server.
    /// </summary>
    public enum CASPresence : int
    {
        Unknown = 0,
        Offline = 1,
        RingingCall = 2,
        ParkedCall = 3,
        HeldCall = 4,
        OnThePhone = 5,
        DND = 6,
        NonStdCHM = 7,
        Online = 8,
        Away = 9,
        Idle = 10,
        Busy = 11,
        BRB = 12,
        OutToLunch = 13,
        Custom = 14,
        ConnectedCall = 15,
        ReturnedCall = 16,
        WGRingingCall = 17,
        WGParkedCall = 18,
        WGHeldCall = 19,
        WGConnectedCall = 20,
        RecordingCall = 21,

        // The names that callers of other versions give these values.
        Null = Unknown,
        DN_PRES_EXT_UNKNOWN = Unknown,

        // Names of other versions that mean none of the values above: new values, apart from the server's.
        Online_Available = 1000,
        Online_DispatchableAvailable = 1001,
        Online_DispatchableBusy = 1002,
        Online_ACDAgent_Available = 1003,
        Online_ACDAgent_WrapUp = 1004
    }

    /// <summary>
    /// Indicator for the call handling mode.
    /// </summary>
    public enum CHMIndicator : int
    {
        Unknown = 0,
        Available = 1,
        Busy = 2,
        NotAvailable = 3,

        // The names that callers of other versions give these values.
        CHM_PRESENT = Available,
        CHM_METTING = Busy,
        CHM_NEW = NotAvailable
    }

    /// <summary>
    /// Services of the client server interface.
    /// </summary>
    public enum CSISService : int
    {
        All = 0,
        Config = 1,
        AddressBook = 2,
        VoiceMail = 3
    }

    /// <summary>
    /// How a call alert window closes.
    /// </summary>
    public enum CallAlertOptions : int
    {
        FadeToClose = 0,
        Close = 1
    }

    /// <summary>
    /// Call forwarding mode.
    /// </summary>
    public enum CallFwdMode : int
    {
        Null = 0,
        Always = 1,
        NoAnswer = 2,
        Never = 3
    }

    /// <summary>
    /// Result codes returned by COM and server calls.
    /// </summary>
    public enum ComHResult : uint
    {
        S_OK = 0u,
        S_FALSE = 1u,
        E_UNEXPECTED = 2147549183u,
        REGDB_E_CLASSNOTREG = 2147746132u,
        CSIS_INVALIDPASSWORD = 3239053069u,
        CSIS_INVALIDUSERNAME = 3239053068u,
        CSIS_SHUTTINGDOWN = 3239053065u,
        CSIS_INVALIDSERVERNAME = 3239053079u,
        CSIS_HTTP_SEND_FAILED = 3239053074u,
        CSIS_HTTP_SERVER_DOWN = 3239053075u,
        CSIS_HTTP_SEND_CANCELLED = 3239053076u,
        CSIS_REMOTE_SERVICE_NOT_AVAILABLE = 3239053673u,
        CSIS_VMIFERR_SENDMESSAGEFAILED = 3239053111u,
        CSIS_VMIFERR_INVALIDADDRESS = 3239053112u,
        CSIS_DATA_NOCHANGE = 3239053081u,
        CSIS_VMMESSAGE_PRIVATE_FWD = 3239053712u,
        CSIS_VMMESSAGE_PRIVATE_NEWADDR = 3239053713u,
        CSIS_VMMESSAGE_PRIVATE_INCLUDEORIG = 3239053714u,
        CSIS_VMMESSAGE_PRIVATE_DOWNLOAD = 3239053715u,
        USER_INTERNAL_ONLY_ALLOWED = 3238527885u,
        USER_LOCAL_CALL_ALLOWED = 3238527886u,
        USER_NATIONAL_CALL_ALLOWED = 3238527887u,
        USER_CALL_NOT_ALLOWED = 3238527888u,
        USER_INVALID_NUMBER = 3238527889u,
        USER_INVALID_ACCESS_CODE = 3238527890u,
        USER_INVALID_OSE = 3238527891u,
        DSH_ERROR_CERTIFICATE_INVALID = 3239906444u
    }

    /// <summary>
    /// Flags describing a contact detail.
    /// </summary>
    [System.Flags]
    public enum ContactDetailFlags : uint
    {
        None = 0u,
        Private = 1u,
        CanUseForBuddy = 2u
    }

    /// <summary>
    /// Type of a contact point.
    /// </summary>
    public enum ContactPointType : int
    {
        Unknown = 0,
        ExternalPhoneNumber = 1,
        Sip = 2,
        Email = 4,
        PDLNumber = 8,
        InternalPhoneNumber = 16,

        // The names that callers of other versions give these values.
        Phone = ExternalPhoneNumber,
        Extension = InternalPhoneNumber,
        IM = Sip,
        Direct = InternalPhoneNumber,
        InCall = Sip,
        External = ExternalPhoneNumber,

        // A name of another version that means none of the values above: a new value, apart from the server's.
        ACD = 32
    }

    /// <summary>
    /// Flags describing where a contact comes from.
    /// </summary>
    [System.Flags]
    public enum ContactSource : uint
    {
        None = 0u,
        SystemDirUser = 1u,
        SystemDirWG = 2u,
        SystemDirMB = 4u,
        SystemDirOther = 8u,
        SystemDirAll = 15u,
        SystemDN = 16u,
        PersonalDir = 32u,
        External = 64u,
        SpeedDial = 128u,
        SystemDL = 256u,
        PersonalDL = 512u,
        ActiveDirUser = 1024u,
        ShareDirUser = 2048u,
        Agent = 32768u,
        All = 65535u,

        // Names of other versions that mean none of the flags above: unused bits.
        IM = 4096u,
        SelfRecord = 8192u
    }

    /// <summary>
    /// Class describes string representation of an enumeration
    /// </summary>
    public class StringEnum
    {
        /// <summary>Gets string representation of custom handling mode enumerator, based on value of object</summary>
        /// <param name="m"><see cref="CallHandlingMode"/> enum value</param>
        /// <returns>String representing enumeration</returns>
        public static string CallHandlingMode(CallHandlingMode m)
        { return m.ToString(); }
        
        /// <summary>Gets string representation of custom handling mode enumerator</summary>
        /// <returns>String representing enumeration</returns>
        /// <remarks>This function is DEPRECATED.  Use overloaded function with individual parameter instead to avoid memory leak</remarks>
        public static string CallHandlingMode(ToolkitDefs.ECallHandlingMode eMode)
        {
            switch (eMode)
            {
                case ToolkitDefs.ECallHandlingMode.eAvailable:
                    return Utils.CallHandlingMode.Available.ToString();
                case ToolkitDefs.ECallHandlingMode.eBusy:
                    return Utils.CallHandlingMode.InAMeeting.ToString();
                case ToolkitDefs.ECallHandlingMode.eNotAvailable:
                    return Utils.CallHandlingMode.OutOfOffice.ToString();
                case ToolkitDefs.ECallHandlingMode.eVariable:
                    return Utils.CallHandlingMode.Variable.ToString();
                case ToolkitDefs.ECallHandlingMode.eDoNotDisturb:
                    return Utils.CallHandlingMode.DoNotDisturb.ToString();
                default:
                    return Utils.CallHandlingMode.Invalid.ToString();

            } // switch
        }//CallHandlingMode(2-up)
    }//StringEnum
}

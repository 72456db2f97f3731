using System;

namespace EvroTro.CAS.Definitions
{
	public enum RoutingReason
	{
		RecordStop = -5,					//This call is the result of recording stopping
		RecordStart = -4,					//This call is the result of recording starting
		Disconnect = -3,					//This call ended
		Terminate = -2,						//This call is the result of a disconnect or other termination. The config database is no longer retrievable in any way
		DirectToAcc = -1,					//No longer used. An alias for Null
		Null = 0,							//No reason given. Used by SL1
		Direct = 1,							//Normal direct incoming call
		ForwardBusy = 2,					//Call is forwarded because the dialed destination was busy
		ForwardNoAnswer = 3,				//Call is forwarded because the dialed destination did not answer in a fast enough time
		ForwardAll = 4,						//Call is forwarded because forward always has been activated on the dialed destination
		Pickup = 5,							//Result of a pickup request
		UnPark = 6,							//Result of an UnPark operation
		Redirect = 7,						//Call forwarding or redirection to another extension
		Completion = 8,						//Busy recall or camp on type redirection
		Transfer = 9,						//Transferred call as the result of a transfer
		Reminder = 10,						//Reminder call back
		Unknown = 11,						//Reason cannot be determined
		Unavailable = 12,					//The phone was set to unavailable
		Intrude = 13,						//Barge In
		Parked = 14,						//The call is parked
		CampedOn = 15,
		RouteRequest = 16,					//Cisco only
		Called = 17,						//A call from an external device or destination dialed by the device we are monitoring
		Forward = 18,						//Could be used for future forwarding features
		Originate = 19,						//A call originated from the device we are monitoring
		Conference = 20,					//SipHelper only
		ParkReturn = 21,					//A parked call returning back to its original caller after the caller timed out
		SilentMonitor = 22,
		BargeIn = 23,						//Barge In
		Record = 24,
		MakeMeConference = 25,				//Particular to CHM
		WhisperCalled = 26,					//A Whisper Page session
		IntercomCalled = 27,				//An Intercom session
		WhisperCoach = 28,					//A silent coaching session
		CreateMeetMeConference = 29,		//Create a new MeetMe conference
		JoinMeetMeConference = 30,			//Join a MeetMe conference already running
		CreateMeetMeConfOriginate = 31,		//Create a MeetMe conference (Originate version)
		CreateMeetMeConfCalled = 32,		//Create a MeetMe conference (Called version)
		RingAllCalled = 33,					//Call Flow: RingAll imposter call created
		RingAllAnswered = 34,				//Call Flow: RingAll incoming call
		RingAllCallMove = 35,				//Call Flow: RingAll member affected by a move

		// The names that callers of other versions give these values.
		Recorded = RecordStart,
		Terminated = Terminate,
		PCMToAcc = DirectToAcc,
		NULL = Null,
		Directed = Direct,
		Busy = ForwardBusy,
		FwdNoAnswer = ForwardNoAnswer,
		FwdAuto = ForwardAll,
		Unpark = UnPark,
		Completed = Completion,
		Unavail = Unavailable,
		Intruded = Intrude,
		Park = Parked,
		Camped = CampedOn,
		Fwd = Forward,
		Originated = Originate,
		Conferenced = Conference,
		SilMon = SilentMonitor,
		Bargein = BargeIn,
		MakeMeConf = MakeMeConference,
		WhisperPage = WhisperCalled,
		Intercom = IntercomCalled,

		// Names of other versions that mean none of the values above: new values, apart from the server's.
		SimulMediaCalling = 1000,
		SimulMediaOriginating = 1001,
		JoinedConference = 1002,
		Transferred = 1003
	}

	public enum CallState
	{
		Idle = 0,
		Offering = 1,
		Accepted = 2,
		DialTone = 3,
		Dialing = 4,
		Ringback = 5,
		Busy = 6,
		Reorder = 7,
		Intercept = 8,
		AllTrunksBusy = 9,
		Connected = 10,
		Proceeding = 11,
		OnHold = 12,
		OnHoldPendXfer = 13,
		OnHoldPendConf = 14,
		Parked = 15,
		Conferenced = 16,
		Disconnected = 17,
		Unknown = 18,
		ConnectedFarHold = 19,
		ProceedingPickup = 20,
		ProceedingUnpark = 21,
		DisconnectedInvalidAddress = 22,
		ConnectedQueuedOnWG = 23,
		OnHoldSetupSilentMon = 24,
		ConnectedWhisperPage = 25,
		ConnectedMuted = 26,
		ERConnected = 27,
		ERIncoming = 28,
		ERHeld = 29,
		ERReserved = 30,
		ERConferenced = 31,
		ERWrapup = 32,

		// The names that callers of other versions give these values.
		CASCallIdle = Idle,
		CallIdle = Idle,
		CsAlerting = Offering,
		incoming = Offering,
		CASCallPendingOffered = Offering,
		CASCallPendingAccepted = Accepted,
		Dialtone = DialTone,
		CsDialtone = DialTone,
		CsDialing = Dialing,
		CsRemoteAlert = Ringback,
		ringback = Ringback,
		CsConnected = Connected,
		connected = Connected,
		Held = OnHold,
		CsHold = OnHold,
		onhold = OnHold,
		CASCallOnHold = OnHold,
		CASCallHGHold = OnHold,
		OnHoldPendingTransfer = OnHoldPendXfer,
		OnHoldPendingConf = OnHoldPendConf,
		CASCallTransferParked = Parked,
		park = Parked,
		conference = Conferenced,
		CsUnknown = Unknown,
		RemoteHold = ConnectedFarHold,
		HoldSetupSilentMon = OnHoldSetupSilentMon,
		WhisperPage = ConnectedWhisperPage,
		Muted = ConnectedMuted,
		CASCallConfJoinConfMute = ConnectedMuted,
		ECCActive = ERConnected,
		ECCAlerting = ERIncoming,
		ECCHeld = ERHeld,
		ECCReserved = ERReserved,
		Reserved = ERReserved,
		ECCConferenced = ERConferenced,
		ECCWrapup = ERWrapup,
		Alerting = Offering,
		Wrapup = ERWrapup,

		// Names of other versions that mean none of the values above: new values, apart from the server's.
		Invalid = -1,
		AlertingOutbound = 1001,
		IMOffering = 1002,
		Hooking = 1003,
		ModemPool = 1004,
		Waiting = 1005,
		RestrictedHold = 1006,
		Fail = 1008,
		Drop = 1009,
		InConference = 1010,
		DrvDialing = 1011,
		Transferring1 = 1012,
		Transferring2 = 1013,
		Barged = 1014,
		BargeOffered = 1015,
		Monitored = 1016,
		CallDelivered = 1017,
		CallOnHold = 1018,
		CallOnParkHold = 1019,
		CallOnQueueHold = 1020,
		CASCallQueueParking = 1021,
		CASCallQueueUnparking = 1022,
		CASCallTransferUnparking = 1023,
		CASCallPendingPickup = 1024,
		CsIdle = 1025,
		CsVideoOffered = 1026,
		CsVideoRequested = 1027,
		CsTargetOfflineEMNow = 1028,
		CsConnectPending = 1029,
		CsTargetOfflineEM = 1030,
		CsConference = 1031,
		CsTransfer = 1032,
		CsVideoConnectPending = 1033,
		CsForwardPending = 1034,
		CsPrivateHold = 1035,
		CsVideoConnected = 1036,
		CsTransferConf = 1037,
		CsInQueue = 1038,
		CsInProgress = 1039,
		CsEndWarmTransferToVM = 1040,
		OnDNInUse = 1041,
		midcallConsult = 1042,
		outgoing = 1043,
		connectedOutBoundCall = 1044,
		cpnpending = 1045,
		trunkconferencereset_connected = 1046,
		heldinternal = 1047,
		heldexternal = 1048,
		symphony = 1049,
		smacsTransaction = 1050,
		callScreeningInvoked = 1051,
		seizeStartDigitTimer = 1052,
		seizeStopDigitTimer = 1053,
		lowsignal = 1054,
		gapcall = 1055,
		doublegapcall = 1056,
		stopDigitsReceived = 1057,
		playerRna = 1058,
		mailbox = 1059,
		playerHangup = 1060
	};

	public enum EvrotroPhoneState
	{
		OnHook = 0,					// (0x00) Idle. Phone is not in use, there are no calls active
		Ringing = 1,				// (0x01) There is a call waiting to be accepted 
		OffHook = 2,				// (0x02) The phone is in use. nB. This does not imply anything about the state of the calls it may have.
		Proceeding = 3,				// (0x03) A conversation is in progress with the phone on hook. The user will not receive dial tone when they lift the handset
		InternalDialtone = 4,		// (0x04) The phone is off hook awaiting dialing
		ExternalDialtone = 5,		// (0x05) As internal dial tone and not used with IP500
		Dialing = 6,				// (0x06) In between InternalDialtone and OriginatedRingback. Dialing phase
		Established = 7,			// (0x07) A call is connected 
		Reorder = 8,				// (0x08) Reorder tone - sse DSP tone definitions
		Intercept = 9,				// (0x09) The 'Intercept' tone - see DSP tone definitions
		Busy = 10,					// (0x0A) Busy tone - see DSP tone definitions
		RingBack = 11,				// (0x0B) Ringback tone - see DSP tone definitions
		CollectionDisabled = 12,	// (0x0C) Collection disabled - the phone should not accept an incoming call and the caller will hear reorder. This occurs when a multicall phone is upgraded and the previous attributes have been saved over in the IP500. To collect a call on these phones, use one of the 'talk' keys. To fix this, assign the phone to the call prime or to a co line.
		Other,						// Generic state (for phone simulators etc.)
		Unknown,					// Unknown

		// Custom States (These are not real states, but are used in CHM)
		ExternalInactive = 1001,	//Remote user is either checked out or IP500
		ExternalActive = 1002,		//Remote user is currently in a media call and using Web Messenger

		// The names that callers of other versions give these values.
		Connected = Established,
		ReorderTone = Reorder,

		// Names of other versions that mean none of the values above: new values, apart from the server's.
		BusyTrunkAccessCode = 2000,
		ConnectedTrunkAccessCode = 2001,
		TransferInitiatorWaitingOnConsult = 2002,
		TransferInitiatorWaitingOnComplete = 2003,
		ConferenceInitiatorWaitingOnComplete = 2004
	};

	public enum EvrotroPhoneType
	{
		///<summary>External phones that feature software only (SipExt, OpenPhone, CAS Shell, etc.) TapiGateway adds less information in these cases</summary>
		ExternallyAssigned = -2,
		///<summary>
		/// CAS doesn't know what the phone type is.  This happens for older software when TapiGateway doesn't
		/// send the phone type member.
		/// </summary>
		Unassigned = -1,
		///<summary>This is the default invalid value for device type</summary>
		Unknown = 0,
		///<summary>IP500</summary>
		IP500 = 1,
		///<summary>Broadcom (Bxxx)</summary>
		Broadcom = 2,
		///<summary>Analog phone type.  We have one data value with all analog phone types - Mode, Isys, and Unimode.</summary>
		Analog = 3,
		///<summary>Phantom phone type used by InterOp applications such as CHM, RAS, CEM, etc</summary>
		EyePSoftPhone = 4,
		///<summary>IP110</summary>
		IP110 = 5,
		///<summary>IP530</summary>
		IP530 = 6,
		///<summary>IP560</summary>
		IP560 = 7,
		///<summary>Conference ports</summary>
		EDialConfPort = 8,
		///<summary>BB24 2013</summary>
		BB24 = 9,
		///<summary>IP105 2016</summary>
		IP105 = 10,
		///<summary>IP212k 2028</summary>
		IP212k = 11,
		///<summary>IP230 2033</summary>
		IP230 = 12,
		///<summary>IP560G 2058</summary>
		IP560G = 13,
		///<summary>IP115 2062</summary>
		IP115 = 14,
		///<summary>IP565 2063</summary>
		IP565 = 15,
		///<summary>IP235 2065</summary>
		IP235 = 16,
		///<summary>IP230G 2068</summary>
		IP230G = 17,
		///<summary>IP655 2072</summary>
		IP655 = 18,
		///<summary>IP655BB 2074</summary>
		IP655BB = 19,
		///<summary>All SIP Generic Phones (3rd party)</summary>
		SipExt = 99,
		///<summary>Cisco 7921</summary>
		Cisco_7921 = -1000,
		///<summary>Cisco 7925</summary>
		Cisco_7925 = -1001,
		///<summary>Cisco 7931</summary>
		Cisco_7931 = -1002,
		///<summary>Cisco 7937</summary>
		Cisco_7937 = -1003,
		///<summary>Cisco 7940</summary>
		Cisco_7940 = -1004,
		///<summary>Cisco 7941</summary>
		Cisco_7941 = -1005,
		///<summary>Cisco 7941G</summary>
		Cisco_7941G = -1006,
		///<summary>Cisco 7942</summary>
		Cisco_7942 = -1007,
		///<summary>Cisco 7945</summary>
		Cisco_7945 = -1008,
		///<summary>Cisco 7960</summary>
		Cisco_7960 = -1009,
		///<summary>Cisco 7961</summary>
		Cisco_7961 = -1010,
		///<summary>Cisco 7961G</summary>
		Cisco_7961G = -1011,
		///<summary>Cisco 7962</summary>
		Cisco_7962 = -1012,
		///<summary>Cisco 7965</summary>
		Cisco_7965 = -1013,
		///<summary>Cisco 7970</summary>
		Cisco_7970 = -1014,
		///<summary>Cisco 7971</summary>
		Cisco_7971 = -1015,
		///<summary>Cisco 7975</summary>
		Cisco_7975 = -1016,

		// The names that callers of other versions give these values.
		None = Unknown,
		SIPExtension = SipExt,
		SoftPhone = EyePSoftPhone,

		// Names of other versions that mean none of the values above: new values, apart from the server's.
		DPT_Device = 1000,
		GreetingAdmin = 1001,
		SwitchLocalConsole = 1002,
		T1_PRI_Dynamic = 1003,
		T1_PRI_Static = 1004,
		T1_PRI_T1_or_486Call = 1005,
		IP4x0 = 1006,
		IP480G = 1007,
		IP655G = 1008,
		IP420 = 1009
	};

	public enum PhoneAssignment
	{
		Unassigned = 0,			//Physical device has no assigned user
		PrimaryPhone = 1,		//Physical device has been assigned as a user's primary phone
		SoftPhone = 2,			//Physical device has been assigned as a user's softphone
		External = 3,			//Physical device has not been assigned, but is externally managed (i.e. SIP)
		NonPrimaryPhone = 4,		//Physical device has been assigned as a user's non-primary phone

		// The names that callers of other versions give these values.
		None = Unassigned,
		Primary = PrimaryPhone,

		// Names of other versions that mean none of the values above: new values, apart from the server's.
		Normal = 1000,
		OtherDefault = 1001
	};

	public enum UserPhonesItem
	{
		FillEmpty = -1,
		None = 0,
		Mobile = 1,
		Home = 2,
		Label1 = 3,
		Label2 = 4,
		Label3 = 5,
		Label4 = 6,
		Label5 = 7,

		// The names that callers of other versions give these values.
		MOBILENUM = Mobile,
		HOMENUM = Home
	};


	/// <summary>
	/// Bitmask that represents the type of actions a client could take on a Call.
	/// Stored in Call::callAction
	/// </summary>
	[Flags]
	public enum CallAction : ulong
	{
		None			= 0x0000000000000000,  //0000 0000 0000 0000 0000 0000

		//carried over from the original bitmask
		Answer			= 0x0000000000000001,	//0000 0000 0000 0000 0000 0001
		Transfer		= 0x0000000000000002,	//0000 0000 0000 0000 0000 0010
		ToVM			= 0x0000000000000004,	//0000 0000 0000 0000 0000 0100
		ToAA			= 0x0000000000000008,	//0000 0000 0000 0000 0000 1000
		Conference		= 0x0000000000000010,	//0000 0000 0000 0000 0001 0000
		Park			= 0x0000000000000020,	//0000 0000 0000 0000 0010 0000
		Hold			= 0x0000000000000040,	//0000 0000 0000 0000 0100 0000
		HangUp			= 0x0000000000000080,	//0000 0000 0000 0000 1000 0000
		EditNote		= 0x0000000000000100,	//0000 0000 0000 0001 0000 0000
		Props			= 0x0000000000000200,	//0000 0000 0000 0010 0000 0000
		SendDigits		= 0x0000000000000400,	//0000 0000 0000 0100 0000 0000
		BridgeConference= 0x0000000000000800,	//0000 0000 0000 1000 0000 0000
		CentrexFlash	= 0x0000000000001000,	//0000 0000 0001 0000 0000 0000
		BargeInOnCall	= 0x0000000000002000,	//0000 0000 0010 0000 0000 0000
		Video			= 0x0000000000004000,	//0000 0000 0100 0000 0000 0000
		AccountCode		= 0x0000000000008000,	//0000 0000 1000 0000 0000 0000
		Join			= 0x0000000000010000,	//0000 0001 0000 0000 0000 0000
		Mute			= 0x0000000000020000,	//0000 0010 0000 0000 0000 0000
		Unmute			= 0x0000000000040000,	//0000 0100 0000 0000 0000 0000
		Record			= 0x0000000000080000,	//0000 1000 0000 0000 0000 0000
		StopRecord		= 0x0000000000100000,	//0001 0000 0000 0000 0000 0000
		ParkAndPage		= 0x0000000000200000,	//0010 0000 0000 0000 0000 0000
		ParkAndIntercom	= 0x0000000000400000,	//0100 0000 0000 0000 0000 0000
		PresenceChangeAlert = 0x0000000000800000,	//1000 0000 0000 0000 0000 0000
		DropConfParty	= 0x0000000001000000,	//0000 0000 0000 0001 0000 0000 0000 0000
		IM				= 0x0000000002000000,	//0000 0000 0000 0010 0000 0000 0000 0000	
		Email			= 0x0000000004000000,	//0000 0000 0000 0100 0000 0000 0000 0000		
		SilentCoachOnCall = 0x0000000008000000,	//0000 0000 0000 1000 0000 0000 0000 0000
		SilentCoachConsult= 0x0000000010000000,	//0000 0000 0001 0000 0000 0000 0000 0000
		SilentCoachResume = 0x0000000020000000,	//0000 0000 0010 0000 0000 0000 0000 0000
		SilentMonitor	= 0x0000000040000000,	//0000 0000 0100 0000 0000 0000 0000 0000
        JoinHeld        = 0x0000000080000000,   // 0000 0000 1000 0000 0000 0000 0000 0000
        MaliciousCallTrace = 0x0000000100000000,  // 0000 0001 0000 0000 0000 0000 0000 0000
        CallMove           = 0x0000000200000000,  // 0000 0010 0000 0000 0000 0000 0000 0000
		IntersiteVideo 	= 0x0000000400000000,	//0000 0100 0000 0000 0000 0000 0000 0000
		Ignore			= 0x0000000800000000,	//0000 1000 0000 0000 0000 0000 0000 0000
		MuteConfParty	= 0x0000001000000000,	//0000 0000 0000 0000 0000 0001 0000 0000 0000 0000 0000 0000
		UnmuteConfParty	= 0x0000002000000000,	//0000 0000 0000 0000 0000 0010 0000 0000 0000 0000 0000 0000

		ContinueCallAction = 0x8000000000000000,
		AnswerVideo		= 0x4000000000000000,
		Wrapup			= 0x2000000000000000,	// 0010 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000
		EndWrapup		= 0x1000000000000000,	// 0001 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000
		ExtendWrapup	= 0x0800000000000000,	// 0000 1000 0000 0000 0000 0000 0000 0000 0000 0000 0000

		// The names that callers of other versions give these values.
		CAN_ANSWER = Answer,
		CASCallActionBlindTransfer = Transfer,
		CAN_HOLDCALL = Hold,
		ShowProps = Props,
		BargeIntoMonitored = BargeInOnCall,
		MakeVideoCall = Video,
		AllowVideo = Video,
		PresecechangeAlert = PresenceChangeAlert,
		StartIM = IM,
		AllowIntersiteVideo = IntersiteVideo,

		// Names of other versions that mean none of the flags above: unused bits.
		CASCallActionConsultTransfer = 0x0000004000000000,
		HoldNow = 0x0000008000000000,
		SetAvailable = 0x0000010000000000
	};

	[Flags]
	public enum DeviceAction
	{
		None						= 0x00000000,
		Pickup						= 0x00000001,
		PickupNB					= 0x00000002,
		Barge						= 0x00000004,
		SilentMonitor				= 0x00000008,
		Intercom					= 0x00000010,
		WhisperPage					= 0x00000020,
		OverheadPage				= 0x00000040,
		RecordOthers				= 0x00000080,
		AssignHome					= 0x00000100,
		AssignLastExternal			= 0x00000200,
		AssignAnyExternal			= 0x00000400,
		Unassign					= 0x00000800,
		SilentCoach					= 0x00001000,
		CallNotesAllowed			= 0x00002000,
		CHMChangeAllowed			= 0x00004000,
		CHMDetailsChangeAllowed		= 0x00008000,
		AssignToSoftPhoneAllowed	= 0x00010000,
		AdditionalPhonesAllowed		= 0x00020000,
		RecordSelf					= 0x00040000,
		SupportsMuteUnmute			= 0x00080000,
		AssignToPhone				= 0x00100000,

		// The names that callers of other versions give these values.
		JoinCall = Barge,
		SuperviseCall = SilentMonitor,
		GuideCall = SilentCoach,
		CallNotes = CallNotesAllowed,
		ChangeCHMEnum = CHMChangeAllowed,
		CHMDetails = CHMDetailsChangeAllowed,
		SoftPhoneAssign = AssignToSoftPhoneAllowed,
		AdditionalPhones = AdditionalPhonesAllowed,
		SoftPhoneMuteUnmute = SupportsMuteUnmute
	};

	public enum AudioPath
	{
		Speaker = 0,
		Headset = 1,
		WirelessHeadset = 2,
		Bluetooth = 3,

		// Names of other versions that mean none of the values above: new values.
		Unknown = -1
	};

	/// <summary>
	/// Bitmask that represents the type of actions a client could take on a Call.
	/// Stored in Call::callAction
	/// </summary>
	[Flags]
	public enum BCAActions
	{
		None			= 0x0000,
		Retrieve		= 0x0001,
		SetCallNote		= 0x0002,
		ReadCallNote	= 0x0004
	};

	public enum AccountCodeNeeded
	{
		NoNeed,			// No account code is needed
		AcceptingCode,	// Account codes are optional
		RequiresCode,	// Account codes required and have not yet been supplied
		HasCode,		// Account codes received, waiting for submittal
		CodeSubmitted,	// Account code submitted

		// The names that callers of other versions give these values.
		Accepts = AcceptingCode,
		Requires = RequiresCode,
		Entered = HasCode,
		Submitted = CodeSubmitted
	};

	[Flags]
	public enum AccountCodeFlags
	{
		None				= 0x0000,
		Valid				= 0x0001,
		Invalid				= 0x0002,
		Forced				= 0x0004,
		Optional			= 0x0008,
		ShowAccountCodeList	= 0x0010
	};

	/// <summary>
	/// The bit field for the callFlags value of the CallFlags type. Defined in the TAPI-interface.
	/// </summary>
	[Flags]
	public enum CallFlags : ulong
	{
		None				= 0x0000000000000000,		//0000 0000 0000 0000 0000 0000 0000 0000
		WGHunt				= 0x0000000000000001,		//0000 0000 0000 0000 0000 0000 0000 0001
		WGGroup				= 0x0000000000000002,		//0000 0000 0000 0000 0000 0000 0000 0010
		HGHunt				= 0x0000000000000004,		//0000 0000 0000 0000 0000 0000 0000 0100
		HGGroup				= 0x0000000000000008,		//0000 0000 0000 0000 0000 0000 0000 1000
		BargedIn			= 0x0000000000000010,		//0000 0000 0000 0000 0000 0000 0001 0000
		SilentMon			= 0x0000000000000020,		//0000 0000 0000 0000 0000 0000 0010 0000
		Muted				= 0x0000000000000040,		//0000 0000 0000 0000 0000 0000 0100 0000
		WhisperPage			= 0x0000000000000080,		//0000 0000 0000 0000 0000 0000 1000 0000
		HasBeenStateful		= 0x0000000000000100,		//0000 0000 0000 0000 0000 0001 0000 0000
		BCACallProper		= 0x0000000000000200,		//0000 0000 0000 0000 0000 0010 0000 0000
		BCAPlaceholder		= 0x0000000000000400,		//0000 0000 0000 0000 0000 0100 0000 0000
		QueuedOnWG			= 0x0000000000000800,		//0000 0000 0000 0000 0000 1000 0000 0000

		DID					= 0x0000000000001000,		//0000 0000 0000 0000 0001 0000 0000 0000
		Queued				= 0x0000000000002000,		//0000 0000 0000 0000 0010 0000 0000 0000
		BeingRecordedNonSilently = 0x0000000000004000,	//0000 0000 0000 0000 0100 0000 0000 0000
		BridgedConf			= 0x0000000000008000,		//0000 0000 0000 0000 1000 0000 0000 0000
		Missed				= 0x0000000000010000,		//0000 0000 0000 0001 0000 0000 0000 0000
		IsRecordable		= 0x0000000000020000,		//0000 0000 0000 0010 0000 0000 0000 0000
		IsSecure			= 0x0000000000040000,		//0000 0000 0000 0100 0000 0000 0000 0000
		ConnectedToBCA		= 0x0000000000080000,		//0000 0000 0000 1000 0000 0000 0000 0000
		Inbound				= 0x0000000000100000,		//0000 0000 0001 0000 0000 0000 0000 0000
		Outbound			= 0x0000000000200000,		//0000 0000 0010 0000 0000 0000 0000 0000
		External			= 0x0000000000400000,		//0000 0000 0100 0000 0000 0000 0000 0000
		VMLogin				= 0x0000000000800000,		//0000 0000 1000 0000 0000 0000 0000 0000
		IsParkReturn		= 0x0000000001000000,		//0000 0001 0000 0000 0000 0000 0000 0000
		HasBeenTransferred	= 0x0000000002000000,		//0000 0010 0000 0000 0000 0000 0000 0000
		PickedUnparkedFromBCA = 0x0000000004000000,		//0000 0100 0000 0000 0000 0000 0000 0000
		SilentCoach			= 0x0000000008000000,		//0000 1000 0000 0000 0000 0000 0000 0000
		SilCoachCallerOnHold= 0x0000000010000000,		//0001 0000 0000 0000 0000 0000 0000 0000
		FromVMAABAA			= 0x0000000020000000,		//0010 0000 0000 0000 0000 0000 0000 0000
		ValidAsConsultXferCall=0x0000000040000000,		//0100 0000 0000 0000 0000 0000 0000 0000
		MaliciousCallTraceable = 0x0000000080000000,	//1000 0000 0000 0000 0000 0000 0000 0000
		ValidAsConsultConfCall = 0x0000000100000000,	// 0000 0000 0000 0000 0000 0001 0000 0000 0000 0000 0000 0000
		EvroTroConfJoinPending = 0x0000000200000000,	// 0000 0000 0000 0000 0000 0010 0000 0000 0000 0000 0000 0000
		EvroTroConference     	= 0x0000000400000000,	// 0000 0000 0000 0000 0000 0100 0000 0000 0000 0000 0000 0000
		ExtensionMonitorable   	= 0x0000000800000000,	// 0000 0000 0000 0000 0000 1000 0000 0000 0000 0000 0000 0000
		VideoSIPHandshakeComplete = 0x0000001000000000, // 0000 0000 0000 0000 0001 0000 0000 0000 0000 0000 0000 0000

		//These are combinations related to Flags
		BCACall				= BCAPlaceholder | BCACallProper,
		BCAConfWarnAdmin    = 0x0000004000000000        // 0000 0000 0000 0000 0100 0000 0000 0000 0000 0000 0000 0000
	};

	/// <summary>
	/// The bit varible for the flags value in the DeviceOther type. Defined in TAPI-interface.
	/// </summary>
	[Flags]
	public enum FlagsDeviceOther
	{
		None					= 0x0000,
		StandardCHMForwardsAlways = 0x0001,
		StandardCHMForwardsAlwaysVM = 0x0002,
		CurrentCHMFowardsAlways = 0x0004,
		CurrentCHMFowardsAlwaysVM = 0x0008
	};

	[Flags]
	public enum ContactSearchSearchFields : uint
	{
		Null					= 0x0000,
		IM						= 0x0001,
		Email					= 0x0002,
		Names					= 0x0004,
		CompanyNames			= 0x0008,
		Departments				= 0x0010,
		Extensions				= 0x0020,
		NonExtensionNumbers		= 0x0040,
		All						= 0xFFFFFFFF,

		// The names that callers of other versions give these values.
		Name = Names,
		CompanyName = CompanyNames,
		Extension = Extensions,
		Number = NonExtensionNumbers,

		// Names of other versions that mean none of the flags above: unused bits.
		PhoneticName = 0x0080
	};

	[Flags]
	public enum ContactSearchOtherFlags : uint
	{
		None							= 0x00000000,
		ExactMatch						= 0x00000001,
		IncludeHidden					= 0x00000002,
		KeypadMatching					= 0x00000004,
		PresOne							= 0x00000008,
		PrevChunk						= 0x00000010,
		IncludeFax						= 0x00000020,
		HonorDialByNameExclusion		= 0x00000040,
		FieldResultsNativeId			= 0x80000000,	// For internal testing only

		// The names that callers of other versions give these values.
		DoExactSearch = ExactMatch,
		InclHidden = IncludeHidden,
		InclFax = IncludeFax,

		// Names of other versions that mean none of the flags above: unused bits.
		ReturnStatus = 0x00000080,
		NIdsOnly = 0x00000100
	};

	/// <summary>
	/// Presence Request Types
	/// </summary>
	public enum EnumPresenceRequestType
	{
		//PresenceRequestWhat
		None			= 0,
		Tele			= 0x01,
		IM				= 0x02,
		TelAndIM		= 0x03,
		CombinedTelIM	= 0x04,
		CHM				= 0x05,
		TelAndCHM		= 0x06,
		IMAndCHM		= 0x07,
		TelIMAndCHM		= 0x08,
		All				= 0x63
	};

	/// <summary>
	/// NT Services requirements for service notification
	/// </summary>
	public enum CASVMErrors : uint
	{
		CSIS_VMIFERR_VMCONNECTFAILED = 0xC110071F,
		CSIS_VMIFERR_DIALPHONEFAILED = 0xC1100722,
		CSIS_VMIFERR_INVALIDHANDLE = 0xC1100726,
		CSIS_VMIFERR_SENDMESSAGEFAILED = 0xC1100737,
		CSIS_VMIFERR_INVALIDADDRESS = 0xC1100738,
		CSIS_VMMESSAGE_NOTFOUND = 0xC1100741,
		CSIS_INVALID_MAILBOX = 0xC1100757,
		CSIS_INVALID_VMSERVER = 0xC1100758,
		CSIS_REMOTE_SERVICE_NOT_AVAILABLE = 0xC1100969,
		CSIS_VMMESSAGE_PRIVATE_FWD = 0xC1100990,
		CSIS_VMMESSAGE_PRIVATE_NEWADDR = 0xC1100991,
		CSIS_VMMESSAGE_PRIVATE_INCLUDEORIG = 0xC1100992,
		CSIS_VMMESSAGE_PRIVATE_DOWNLOAD = 0xC1100993,
		
		E_CASVM_SUCCESS = 0x00000000,
        E_CASVM_MAILBOX_OFFLINE                = 0xF0000001,
        E_CASVM_SENDFAILED_PRIVATE             = 0xF0000002,
        E_CASVM_SENDFAILED_MSGID               = 0xF0000003,
        E_CASVM_PLAYFAILED_MISSING_ID          = 0xF0000004,
	    E_CASVM_EXTERNAL_ASSIGN_NOT_ALLOWED    = 0xF0000005,   
	    
		E_CASVM_SENDALERT_MAILBOX_FULL         = 0xF0000006,
        E_CASVM_USERINFO_NOT_INITIALIZED       = 0xF0000007,
        E_CASVM_INVALID_CSIS_CONNECTION        = 0xF0000008,
        E_CASVM_MAILBOXINFO_NOT_INITIALIZED    = 0xF0000009,
        E_CASVM_MISSING_FILE                   = 0xF000000A,
        E_CASVM_UPLOAD_ERROR                   = 0xF000000B,
        E_CASVM_MISSING_PARAMETER              = 0xF000000C, 
        E_CASVM_INVALID_SESSIONID              = 0xF000000D,
        E_CASVM_FILE_PREP_ERROR                = 0xF000000E,
        E_CASVM_SESSIONID_CREATE_FAILED        = 0xF000000F,
        E_CASVM_INVALID_MBOX                   = 0xF0000010,
        E_CASVM_MISSING_INFO                   = 0xF0000020,
        E_CASVM_FILE_ERROR                     = 0xF0000030,
        E_CASVM_INACCESSIBLE_MBOX              = 0xF0000040,
        E_CASVM_PHONE_UNREACHABLE              = 0xF0000050,
        E_CASVM_INVALID_OPERATION              = 0xF0000060,
        E_CASVM_DOWNLOAD_SERVER_UNREACHABLE    = 0xF0000070        
	};

	public enum MakeCallType
	{
		Normal = 0,
		Intercom = 1,
		WhisperPage = 2,
		Video = 3,
		Hotline = 4,
		IntercomHotline = 5,

		// The names that callers of other versions give these values.
		Whisper = WhisperPage,
		HotlineIntercom = IntercomHotline
	};

	public enum CASContactPointType
	{
		/// <summary>No Contact Point</summary>
		findContactPointTypeNone				= 0x0000,
		/// <summary>User External Phone Number</summary>
		findContactPointTypeExternalNumber		= 0x0001,
		/// <summary>SIP Address</summary>
		findContactPointTypeSIP					= 0x0002,
	// Not yet supported by CAS
		/// <summary>Email Addresses (these will not yet appear in the "Extensions" or "NonExtensionNumbers" file results</summary>
		findContactPointTypeEmail				= 0x0004,
		// findContactPointTypeIM is no longer used
		/// <summary>Personal Distribution List (Not currently provided as a result of CAS.FIND)</summary>
		findContactPointTypePDLNumber			= 0x0008,
	// Not yet supported by CAS
		/// <summary>Do not use. Formerly a legacy oin CMM</summary>
		findContactPointTypeExtension			= 0x0010,
		// findContactPointTypeUnassigned is no longer used
	};

	public enum PhoneAudioPath
	{
		None = 0,
		Handset = 1,				//Handset
		Speaker = 2,				//Remote Speaker
		Headset = 3,				//External Headset Port
		Other = 4,					//Unknown place

		// The names that callers of other versions give these values.
		Unknown = None
	};

	public enum EnumFindRedialFilter
	{
		findRedialFilterAll				= 0x0000,
		findRedialFilterToAndMissed		= 0x0001,
		findRedialFilterTo				= 0x0002,

		// The names that callers of other versions give these values.
		All = findRedialFilterAll,
		OutboundAndMissed = findRedialFilterToAndMissed,
		Outbound = findRedialFilterTo
	};

	public enum EnumFindSpecialSearch
	{
		findSpecialSearchNone						= 0x0000,
		findSpecialSearchPersonalAssistants			= 0x0001,
		findSpecialSearchVMNotification				= 0x0002,
		findSpecialSearchCallForwarding				= 0x0003,
		findSpecialSearchFindMe						= 0x0004,
		findSpecialSearchOfficeAnywhereExternal		= 0x0005,
		findSpecialSearchBuddyLinkable				= 0x0006,
		findSpecialSearchCHMDelegates				= 0x0007,
		findSpecialSearchMakeCall					= 0x0008,
		findSpecialSearchMakeCallToMailbox			= 0x0009,
		findSpecialSearchTransferBlind				= 0x000a,
		findSpecialSearchTransferConsult			= 0x000b,
		findSpecialSearchTransferIntercom			= 0x000c,
		findSpecialSearchTransferWhisperPage		= 0x000d,
		findSpecialSearchTransferToMailbox			= 0x000e,
		findSpecialSearchPark						= 0x000f,
		findSpecialSearchParkIntercom				= 0x0010,
		findSpecialSearchParkPage					= 0x0011,
		findSpecialSearchConferenceAuto				= 0x0012,
		findSpecialSearchConferenceConsult			= 0x0013,
		findSpecialSearchConferenceIntercom			= 0x0014,
		findSpecialSearchIntercom					= 0x0015,
		findSpecialSearchWhisperPage				= 0x0016,
		findSpecialSearchBargeIn					= 0x0017,
		findSpecialSearchSilentMon					= 0x0018,
		findSpecialSearchSilentCoach				= 0x0019,
		findSpecialSearchPickup						= 0x001a,
		findSpecialSearchUnpark						= 0x001b,
		findSpecialSearchBCA						= 0x001c,
		findSpecialSearchMonitorExtension			= 0x001d,
		findSpecialSearchRecordExtension			= 0x001e,
		findSpecialSearchSimulringNumber			= 0x001f,
		findSpecialSearchGroupPickup				= 0x0020,
		findSpecialSearchHotline					= 0x0021,
		findSpecialSearchMaliciousCallTrace			= 0x0022,
		findSpecialSearchPickupUnpark				= 0x0023,
		findSpecialSearchRecordSaveToMailbox		= 0x0024,
		findSpecialSearchUserPhones					= 0x0025,
		findSpecialSearchAAGoToExt					= 0x0026,
		findSpecialSearchAAGoToMenu					= 0x0027,
		findSpecialSearchAATakeAMessage				= 0x0028,
		findSpecialSearchAATransferToExt			= 0x0029,
		findSpecialSearchBCACallForwarding			= 0x002a,
		findSpecialSearchDefaultCHMCallForwarding	= 0x002b,
		findSpecialSearchDefaultCHMPersonalAssistant= 0x002c,
		findSpecialSearchDelayedRingdown			= 0x002d,
		findSpecialSearchFaxRedirect				= 0x002e,
		findSpecialSearchHGCallForwarding			= 0x002f,
		findSpecialSearchUsers						= 0x0030,
		findSpecialSearchMailboxesAndSDLs			= 0x0031,
		findSpecialSearchMenus						= 0x0032,
		findSpecialSearchRPAssistant				= 0x0033,
		findSpecialSearchRPCallForwarding			= 0x0034,
		findSpecialSearchSiteOperator				= 0x0035,
		findSpecialSearchTrunkGroupDNISDest			= 0x0036,
		findSpecialSearchTrunkGroupInboundDest		= 0x0037,
		findSpecialSearchWGAssistant				= 0x0038,
		findSpecialSearchWGBackup					= 0x0039,
		findSpecialSearchWGCallForwarding			= 0x003a,
		findSpecialSearchWGOverflowDest				= 0x003b,
		findSpecialSearchWGTransferToExt			= 0x003c,
		findSpecialSearchNBCallForwarding			= 0x003d,
		findSpecialSearchUsersAndSMDIVM				= 0x003e,

		// The names that callers of other versions give these values.
		None = findSpecialSearchNone,
		PersonalAssistant = findSpecialSearchPersonalAssistants,
		Notification = findSpecialSearchVMNotification,
		CallHandling = findSpecialSearchCallForwarding,
		FindMe = findSpecialSearchFindMe,
		OfficeAnywhere = findSpecialSearchOfficeAnywhereExternal,
		BuddyByAccountCode = findSpecialSearchBuddyLinkable,
		ParkableExtension = findSpecialSearchPark
	};

}

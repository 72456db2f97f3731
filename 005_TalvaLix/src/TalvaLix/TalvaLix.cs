/*
 * Declares the managed side of a COM event source whose events report call state, DTMF digits,
 * caller details, presence, waiting messages, handset keys, audio levels, video sizes, upgrades
 * and trace output, each tagged with a line number where one applies. The dispatch interface
 * receives each event through IDispatch by its DispId. Each event has a delegate whose parameters
 * and marshaling attributes match it one to one, so a call can be passed straight to a handler.
 * The enumerations give names to the integer codes these events and related calls carry. No state
 * is held and no logic runs here.
 */
namespace TalvaLix
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Because the interface is dispatch-only, COM routes each event through IDispatch::Invoke by
	/// DispId rather than by vtable slot, so members can be reordered freely but a DispId must not
	/// change. The Guid is the identity COM uses to match this event interface when a sink is
	/// connected, so it must stay exactly as written.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("38620FB2-389F-4516-8585-0B3EEF418937"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _IEMBaseAxEvents
	{
		/// <summary>
		/// DispIds here are neither sequential nor in declaration order, and some numbers are
		/// skipped, so the attribute alone ties this method to its event. PreserveSig stops the
		/// runtime from translating a returned HRESULT into an exception on these void members.
		/// </summary>
		[DispId(30)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnNetworkChanged(bool bReInit);

		/// <summary>
		/// The call state arrives as its underlying int and is read as tCallStates. A value outside
		/// 0 through 8 still arrives as that number, because C# does not range-check enums.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnCallStateChanged(int LineNo, [ComAliasName("TalvaLix.tCallStates")] tCallStates dwCallState);

		/// <summary>
		/// A managed string is delivered here after the runtime converts the BSTR. The other BStr
		/// parameters in this interface and in the delegates below are handled the same way.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnDTMF(int LineNo, [MarshalAs(UnmanagedType.BStr)] string szDTMF);

		/// <summary>
		/// All three strings arrive as separate BSTRs, and any of them may be empty. Nothing here
		/// combines or validates them.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnCallerId(int LineNo, [MarshalAs(UnmanagedType.BStr)] string szName, [MarshalAs(UnmanagedType.BStr)] string szAddress, [MarshalAs(UnmanagedType.BStr)] string szIP);

		[DispId(23)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnMessage([MarshalAs(UnmanagedType.BStr)] string szUrl, [MarshalAs(UnmanagedType.BStr)] string szMessage);

		/// <summary>
		/// This event's first parameter is named No rather than LineNo, unlike the per-line events
		/// around it. The type tPresenceStates is referenced by name only.
		/// </summary>
		[DispId(25)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnPresenceStateChanged(int No, [ComAliasName("TalvaLix.tPresenceStates")] tPresenceStates dwPresenceState);

		/// <summary>
		/// The four counts split messages into urgent and non-urgent, read and unread, for the kind
		/// given by dwType. For example, dwType 1 is MESSAGESWAITING_VOICE, and 2, 5, 0, 3 would
		/// mean two urgent read, five urgent unread, no ordinary read and three ordinary unread.
		/// </summary>
		[DispId(36)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnMessagesWaiting([ComAliasName("TalvaLix.tMessagesWaitingType")] tMessagesWaitingType dwType, int lUrgentRead, int lUrgentUnread, int lRead, int lUnread);

		[DispId(18)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnBalance([MarshalAs(UnmanagedType.BStr)] string szBalance);

		/// <summary>
		/// Over IDispatch a bool travels as a VARIANT_BOOL, and the runtime maps it back to a
		/// managed bool. The same applies to every bool parameter in this interface.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnCanCall(int LineNo, bool bCanCall);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnPhoneKey([MarshalAs(UnmanagedType.BStr)] string szEventDetected);

		[DispId(9)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnPhoneOffHook(int LineNo, bool bHook);

		/// <summary>
		/// The function key arrives with an extra int and a pressed flag. lData is passed through
		/// unchanged, with no meaning applied here.
		/// </summary>
		[DispId(24)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnPhoneFunctionKey([ComAliasName("TalvaLix.tHandsetFunctionKey")] tHandsetFunctionKey dwFunctionKey, int lData, bool bPressed);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnEndPlay(int LineNo);

		/// <summary>
		/// OnLevelMicro and OnMicroMeter are separate events with separate DispIds (12 and 34),
		/// even though both carry only a single int. A handler for one does not receive the other.
		/// The speaker pair, 13 and 35, works the same way.
		/// </summary>
		[DispId(12)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnLevelMicro(int lLevel);

		[DispId(13)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnLevelSpeakers(int lLevel);

		[DispId(14)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnVisualMessageWaiting(int LineNo, bool bOn);

		[DispId(15)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnSilence(int LineNo);

		[DispId(34)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnMicroMeter(int lLevel);

		[DispId(35)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnSpeakersMeter(int lLevel);

		/// <summary>
		/// OnVideoSize and OnVideoPreviewSize share the same parameter list but have distinct
		/// DispIds (17 and 31). Both carry a line number so sizes can be kept per line.
		/// </summary>
		[DispId(17)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnVideoSize(int LineNo, int lWidth, int lHeight);

		[DispId(31)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnVideoPreviewSize(int LineNo, int lWidth, int lHeight);

		/// <summary>
		/// The underscore-prefixed parameter names are used as they stand. Only the order and types
		/// matter for dispatch.
		/// </summary>
		[DispId(41)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnUpgrade([MarshalAs(UnmanagedType.BStr)] string _szUrl, [MarshalAs(UnmanagedType.BStr)] string _szComment, bool _bRequired);

		[DispId(44)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnHookMessage(bool bOutgoingMessage, [MarshalAs(UnmanagedType.BStr)] string _szMessage);

		/// <summary>
		/// This event carries six values. Three ints (tick count, thread id, level) are interleaved
		/// with three BSTR strings, and all must stay in this exact order to match the dispatched
		/// arguments.
		/// </summary>
		[DispId(45)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnTraceCallback(int lTickCount, [MarshalAs(UnmanagedType.BStr)] string szModuleName, [MarshalAs(UnmanagedType.BStr)] string szCategoryName, int lThreadId, int lLevel, [MarshalAs(UnmanagedType.BStr)] string szDebugString);
	}

	/// <summary>
	/// ComVisible(false) keeps each delegate out of what COM can see, so they are purely managed
	/// types. Each delegate's parameter list matches the same-named interface method, marshaling
	/// attributes included, so an event's arguments can be forwarded to it unchanged.
	/// </summary>
	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnBalanceEventHandler(
		[MarshalAs(UnmanagedType.BStr)]
		string szBalance);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnCallStateChangedEventHandler(
		int LineNo,
		[ComAliasName("TalvaLix.tCallStates")]
		tCallStates dwCallState);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnCallerIdEventHandler(
		int LineNo,
		[MarshalAs(UnmanagedType.BStr)]
		string szName,
		[MarshalAs(UnmanagedType.BStr)]
		string szAddress,
		[MarshalAs(UnmanagedType.BStr)]
		string szIP);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnCanCallEventHandler(
		int LineNo,
		bool bCanCall);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnDTMFEventHandler(
		int LineNo,
		[MarshalAs(UnmanagedType.BStr)]
		string szDTMF);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnEndPlayEventHandler(
		int LineNo);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnHookMessageEventHandler(
		bool bOutgoingMessage,
		[MarshalAs(UnmanagedType.BStr)]
		string _szMessage);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnLevelMicroEventHandler(
		int lLevel);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnLevelSpeakersEventHandler(
		int lLevel);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnMessageEventHandler(
		[MarshalAs(UnmanagedType.BStr)]
		string szUrl,
		[MarshalAs(UnmanagedType.BStr)]
		string szMessage);

	/// <summary>
	/// dwType keeps its ComAliasName here as well. That alias only records the type-library name
	/// and does not change how the value is marshaled.
	/// </summary>
	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnMessagesWaitingEventHandler(
		[ComAliasName("TalvaLix.tMessagesWaitingType")]
		tMessagesWaitingType dwType,
		int lUrgentRead,
		int lUrgentUnread,
		int lRead,
		int lUnread);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnMicroMeterEventHandler(
		int lLevel);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnNetworkChangedEventHandler(
		bool bReInit);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnPhoneFunctionKeyEventHandler(
		[ComAliasName("TalvaLix.tHandsetFunctionKey")]
		tHandsetFunctionKey dwFunctionKey,
		int lData,
		bool bPressed);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnPhoneKeyEventHandler(
		[MarshalAs(UnmanagedType.BStr)]
		string szEventDetected);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnPhoneOffHookEventHandler(
		int LineNo,
		bool bHook);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnPresenceStateChangedEventHandler(
		int No,
		[ComAliasName("TalvaLix.tPresenceStates")]
		tPresenceStates dwPresenceState);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnSilenceEventHandler(
		int LineNo);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnSpeakersMeterEventHandler(
		int lLevel);

	/// <summary>
	/// The six parameters must stay in the same order as OnTraceCallback on the interface. A
	/// handler bound to this delegate receives them positionally.
	/// </summary>
	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnTraceCallbackEventHandler(
		int lTickCount,
		[MarshalAs(UnmanagedType.BStr)]
		string szModuleName,
		[MarshalAs(UnmanagedType.BStr)]
		string szCategoryName,
		int lThreadId,
		int lLevel,
		[MarshalAs(UnmanagedType.BStr)]
		string szDebugString);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnUpgradeEventHandler(
		[MarshalAs(UnmanagedType.BStr)]
		string _szUrl,
		[MarshalAs(UnmanagedType.BStr)]
		string _szComment,
		bool _bRequired);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnVideoPreviewSizeEventHandler(
		int LineNo,
		int lWidth,
		int lHeight);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnVideoSizeEventHandler(
		int LineNo,
		int lWidth,
		int lHeight);

	[ComVisible(false)]
	public delegate void _IEMBaseAxEvents_OnVisualMessageWaitingEventHandler(
		int LineNo,
		bool bOn);

	/// <summary>
	/// Each enumeration named with this prefix whose t-prefixed counterpart is declared here has
	/// the same members with the same values. The two are still distinct C# types, so moving a
	/// value between them needs an explicit cast through int.
	/// </summary>
	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0001
	{
		/// <summary>
		/// Zero is the default value of the enum, so an uninitialised tErrors-style field reads as
		/// ERROR_NONE.
		/// </summary>
		ERROR_NONE = 0,
		ERROR_ABORT = 1,
		/// <summary>
		/// The codes form three separate runs: 0–1, 100–128 and 400–402. A value in a gap, such as
		/// 129 or 200, can still be stored, but Enum.IsDefined returns false for it and ToString
		/// prints the bare number.
		/// </summary>
		ERROR_INVALIDLICENSE = 100,
		ERROR_INVALIDSTREAMCOMPONENT = 101,
		ERROR_NATSYMMETRIC = 102,
		ERROR_NATBLOCKED = 103,
		ERROR_TURNBLOCKED = 104,
		ERROR_INVALIDNETWORKADAPTER = 105,
		ERROR_ALLPORTSINUSE = 106,
		ERROR_INITIALISED = 107,
		ERROR_NOTINITIALISED = 108,
		ERROR_ALLLINESINUSE = 109,
		ERROR_AUDIOINUSE = 110,
		ERROR_INVALIDLINENO = 111,
		ERROR_INVALIDNUMBER = 112,
		ERROR_INVALIDID = 113,
		ERROR_INVALIDVALUE = 114,
		ERROR_NOTSUPPORTED = 115,
		ERROR_FILEACCESS = 116,
		ERROR_NOTREGISTERED = 117,
		ERROR_NETWORKLICENSEAUTHORISATIONFAILED = 118,
		ERROR_NETWORKLICENSENEEDUPGRADE = 119,
		ERROR_NETWORKLICENSECHECKSTARTUP = 120,
		ERROR_NETWORKLICENSECOMMERROR = 121,
		ERROR_INVALIDCALLSTATE = 122,
		ERROR_VIDEOINUSE = 123,
		ERROR_INVALIDLOGINORPASSWORD = 124,
		ERROR_OAMPSERVERERROR = 125,
		ERROR_OAMPSERVERDOWN = 126,
		ERROR_NOTIMPLEMENTED = 127,
		ERROR_DESTROYED = 128,
		ERROR_INVALIDMGCPGATEWAYNAME = 400,
		ERROR_INVALIDMGCPENDPOINTNAME = 401,
		ERROR_INVALIDMGCPCALLAGENTADDRESS = 402
	}

	/// <summary>
	/// This is the t-prefixed twin of the error enumeration above. Comparing a code against it
	/// works because both use the same underlying ints.
	/// </summary>
	public enum tErrors
	{
		ERROR_NONE = 0,
		ERROR_ABORT = 1,
		ERROR_INVALIDLICENSE = 100,
		ERROR_INVALIDSTREAMCOMPONENT = 101,
		ERROR_NATSYMMETRIC = 102,
		ERROR_NATBLOCKED = 103,
		ERROR_TURNBLOCKED = 104,
		ERROR_INVALIDNETWORKADAPTER = 105,
		ERROR_ALLPORTSINUSE = 106,
		ERROR_INITIALISED = 107,
		ERROR_NOTINITIALISED = 108,
		ERROR_ALLLINESINUSE = 109,
		ERROR_AUDIOINUSE = 110,
		ERROR_INVALIDLINENO = 111,
		ERROR_INVALIDNUMBER = 112,
		ERROR_INVALIDID = 113,
		ERROR_INVALIDVALUE = 114,
		ERROR_NOTSUPPORTED = 115,
		ERROR_FILEACCESS = 116,
		ERROR_NOTREGISTERED = 117,
		ERROR_NETWORKLICENSEAUTHORISATIONFAILED = 118,
		ERROR_NETWORKLICENSENEEDUPGRADE = 119,
		ERROR_NETWORKLICENSECHECKSTARTUP = 120,
		ERROR_NETWORKLICENSECOMMERROR = 121,
		ERROR_INVALIDCALLSTATE = 122,
		ERROR_VIDEOINUSE = 123,
		ERROR_INVALIDLOGINORPASSWORD = 124,
		ERROR_OAMPSERVERERROR = 125,
		ERROR_OAMPSERVERDOWN = 126,
		ERROR_NOTIMPLEMENTED = 127,
		ERROR_DESTROYED = 128,
		ERROR_INVALIDMGCPGATEWAYNAME = 400,
		ERROR_INVALIDMGCPENDPOINTNAME = 401,
		ERROR_INVALIDMGCPCALLAGENTADDRESS = 402
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0002
	{
		CALLSTATE_IDLE = 0,
		CALLSTATE_OFFERING = 1,
		CALLSTATE_DIALTONE = 2,
		CALLSTATE_PROCEEDING = 3,
		CALLSTATE_RINGBACK = 4,
		CALLSTATE_CONNECTED = 5,
		CALLSTATE_DISCONNECTED = 6,
		CALLSTATE_DIALING = 7,
		CALLSTATE_CONFERENCED = 8
	}

	/// <summary>
	/// The call states run contiguously from 0 to 8, and default(tCallStates) is CALLSTATE_IDLE.
	/// </summary>
	public enum tCallStates
	{
		CALLSTATE_IDLE = 0,
		CALLSTATE_OFFERING = 1,
		CALLSTATE_DIALTONE = 2,
		CALLSTATE_PROCEEDING = 3,
		CALLSTATE_RINGBACK = 4,
		CALLSTATE_CONNECTED = 5,
		CALLSTATE_DISCONNECTED = 6,
		CALLSTATE_DIALING = 7,
		CALLSTATE_CONFERENCED = 8
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0003
	{
		PRESENCESTATE_UNDEFINED = 0,
		PRESENCESTATE_OFFLINE = 1,
		PRESENCESTATE_ONLINE = 2,
		PRESENCESTATE_INACTIVE = 3,
		PRESENCESTATE_AWAY = 4,
		PRESENCESTATE_BUSY = 5,
		PRESENCESTATE_BERIGHTBACK = 6,
		PRESENCESTATE_ONTHEPHONE = 7,
		PRESENCESTATE_OUTTOLUNCH = 8
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0004
	{
		MESSAGESWAITING_UNKNOWN = 0,
		MESSAGESWAITING_VOICE = 1,
		MESSAGESWAITING_FAX = 2,
		MESSAGESWAITING_TEXT = 3,
		MESSAGESWAITING_PAGER = 4,
		MESSAGESWAITING_MULTIMEDIA = 5
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0005
	{
		AUDIOFILE_RINGING = 0,
		AUDIOFILE_RINGBACK = 1,
		AUDIOFILE_DIALTONE = 2,
		AUDIOFILE_ONHOLD = 3,
		AUDIOFILE_BUSY = 4,
		AUDIOFILE_BEEP = 5
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0006
	{
		/// <summary>
		/// These values are single bits (4, 8, 16, 64) with no members at 1, 2 or 32. They can be
		/// OR-ed together, but the enum has no Flags attribute, so a combination such as 4 | 16 =
		/// 20 has no named member and ToString prints 20.
		/// </summary>
		INITFLAG_NONE = 0,
		INITFLAG_SIGNALS = 4,
		INITFLAG_PHONE = 8,
		INITFLAG_SILENT = 16,
		INITFLAG_RELOGIN = 64
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0007
	{
		FUNCTIONKEY_MUTE = 0,
		FUNCTIONKEY_REDIAL = 1,
		FUNCTIONKEY_BACK = 2,
		FUNCTIONKEY_SPEEDDIAL = 3,
		FUNCTIONKEY_VOLUME = 4,
		FUNCTIONKEY_SEND = 5,
		FUNCTIONKEY_CONFERENCE = 6,
		FUNCTIONKEY_FOCUS = 7,
		FUNCTIONKEY_VOICEMAIL = 8,
		FUNCTIONKEY_HOLD = 9
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0008
	{
		/// <summary>
		/// Because CONNECTED is 0, a status field that was never assigned reads as connected.
		/// </summary>
		NETWORKADAPTERSTATUS_CONNECTED = 0,
		NETWORKADAPTERSTATUS_DISCONNECTED = 1
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0009
	{
		AUDIODEVICETYPE_HEADSET = 0,
		AUDIODEVICETYPE_SPEAKERPHONE = 1,
		AUDIODEVICETYPE_HANDSET = 2
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0010
	{
		VIDEOFORMAT_AUTOMATIC = 0,
		VIDEOFORMAT_QCIF = 1,
		VIDEOFORMAT_CIF = 2,
		VIDEOFORMAT_SQVGA = 3,
		VIDEOFORMAT_QVGA = 4
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0011
	{
		NETWORKADAPTERTYPE_MODEM = 0,
		NETWORKADAPTERTYPE_128K = 1,
		NETWORKADAPTERTYPE_256K = 2,
		NETWORKADAPTERTYPE_LAN = 3
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0012
	{
		NATSUPPORTTYPE_NONE = 0,
		NATSUPPORTTYPE_STUN = 1,
		NATSUPPORTTYPE_TURN = 2
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0013
	{
		LANGUAGE_ENGLISH = 0,
		LANGUAGE_SPANISH = 1,
		LANGUAGE_FRENCH = 2,
		LANGUAGE_GERMAN = 3,
		LANGUAGE_VIETNAMESE = 4,
		LANGUAGE_COLOMBIAN = 5
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0014
	{
		CONFIGUREPAGE_NONE = 0,
		CONFIGUREPAGE_PROTOCOL = 1,
		CONFIGUREPAGE_NETWORK = 2,
		CONFIGUREPAGE_AUDIO = 3,
		CONFIGUREPAGE_LICENSE = 4,
		CONFIGUREPAGE_VIDEO = 5
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0015
	{
		CALLFLAGS_NONE = 0,
		CALLFLAGS_ANONYMOUS = 1,
		CALLFLAGS_DONTUSEDIALTONE = 2
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0016
	{
		MEDIATYPE_NONE = 0,
		MEDIATYPE_AUDIO = 1,
		MEDIATYPE_VIDEO = 2,
		/// <summary>
		/// As an int, -1 has every bit set, so a bitwise test against MEDIATYPE_ALL matches AUDIO
		/// and VIDEO alike. For example, -1 &amp; 2 equals 2.
		/// </summary>
		MEDIATYPE_ALL = -1
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0017
	{
		MEDIAMODE_NONE = 0,
		MEDIAMODE_SENDONLY = 1,
		MEDIAMODE_RCVEONLY = 2,
		MEDIAMODE_SENDRCVE = 3,
		MEDIAMODE_INACTIVE = 4
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0018
	{
		RFC2833MODE_NORMAL = 0,
		RFC2833MODE_FORCE = 1,
		RFC2833MODE_EXCLUDEG711 = 2
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0019
	{
		ACTIVATIONTYPE_AUTOMATIC = 0,
		ACTIVATIONTYPE_ENABLE = 1,
		ACTIVATIONTYPE_DISABLE = 2
	}

	/// <summary>
	/// The t-prefixed enumerations from here on repeat the prefixed ones above member for member
	/// and value for value. Keep each pair in step if either is edited.
	/// </summary>
	public enum tActivationType
	{
		ACTIVATIONTYPE_AUTOMATIC = 0,
		ACTIVATIONTYPE_ENABLE = 1,
		ACTIVATIONTYPE_DISABLE = 2
	}

	public enum tAudioDeviceType
	{
		AUDIODEVICETYPE_HEADSET = 0,
		AUDIODEVICETYPE_SPEAKERPHONE = 1,
		AUDIODEVICETYPE_HANDSET = 2
	}

	public enum tAudioFileType
	{
		AUDIOFILE_RINGING = 0,
		AUDIOFILE_RINGBACK = 1,
		AUDIOFILE_DIALTONE = 2,
		AUDIOFILE_ONHOLD = 3,
		AUDIOFILE_BUSY = 4,
		AUDIOFILE_BEEP = 5
	}

	/// <summary>
	/// The two flags are distinct bits, so 1 | 2 = 3 fits in the enum but has no named member.
	/// </summary>
	public enum tCallFlags
	{
		CALLFLAGS_NONE = 0,
		CALLFLAGS_ANONYMOUS = 1,
		CALLFLAGS_DONTUSEDIALTONE = 2
	}

	public enum tConfigurePage
	{
		CONFIGUREPAGE_NONE = 0,
		CONFIGUREPAGE_PROTOCOL = 1,
		CONFIGUREPAGE_NETWORK = 2,
		CONFIGUREPAGE_AUDIO = 3,
		CONFIGUREPAGE_LICENSE = 4,
		CONFIGUREPAGE_VIDEO = 5
	}

	public enum tHandsetFunctionKey
	{
		FUNCTIONKEY_MUTE = 0,
		FUNCTIONKEY_REDIAL = 1,
		FUNCTIONKEY_BACK = 2,
		FUNCTIONKEY_SPEEDDIAL = 3,
		FUNCTIONKEY_VOLUME = 4,
		FUNCTIONKEY_SEND = 5,
		FUNCTIONKEY_CONFERENCE = 6,
		FUNCTIONKEY_FOCUS = 7,
		FUNCTIONKEY_VOICEMAIL = 8,
		FUNCTIONKEY_HOLD = 9
	}

	public enum tInitFlags
	{
		INITFLAG_NONE = 0,
		INITFLAG_SIGNALS = 4,
		INITFLAG_PHONE = 8,
		INITFLAG_SILENT = 16,
		INITFLAG_RELOGIN = 64
	}

	public enum tLanguage
	{
		LANGUAGE_ENGLISH = 0,
		LANGUAGE_SPANISH = 1,
		LANGUAGE_FRENCH = 2,
		LANGUAGE_GERMAN = 3,
		LANGUAGE_VIETNAMESE = 4,
		LANGUAGE_COLOMBIAN = 5
	}

	public enum __MIDL___MIDL_itf_EMMgcpAx_0000_0020
	{
		LICENSESTATE_DEMO = 0,
		LICENSESTATE_ACTIVATED = 1,
		LICENSESTATE_RELEASED = 2
	}

	public enum tLicenseState
	{
		LICENSESTATE_DEMO = 0,
		LICENSESTATE_ACTIVATED = 1,
		LICENSESTATE_RELEASED = 2
	}

	/// <summary>
	/// SENDRCVE's value 3 is numerically SENDONLY | RCVEONLY (1 | 2), while INACTIVE uses the
	/// separate value 4.
	/// </summary>
	public enum tMediaMode
	{
		MEDIAMODE_NONE = 0,
		MEDIAMODE_SENDONLY = 1,
		MEDIAMODE_RCVEONLY = 2,
		MEDIAMODE_SENDRCVE = 3,
		MEDIAMODE_INACTIVE = 4
	}

	/// <summary>
	/// MEDIATYPE_ALL is the only negative member among these enumerations, so code that treats
	/// these values as unsigned or range-checks them from zero must allow for it.
	/// </summary>
	public enum tMediaType
	{
		MEDIATYPE_NONE = 0,
		MEDIATYPE_AUDIO = 1,
		MEDIATYPE_VIDEO = 2,
		MEDIATYPE_ALL = -1
	}

	public enum tMessagesWaitingType
	{
		MESSAGESWAITING_UNKNOWN = 0,
		MESSAGESWAITING_VOICE = 1,
		MESSAGESWAITING_FAX = 2,
		MESSAGESWAITING_TEXT = 3,
		MESSAGESWAITING_PAGER = 4,
		MESSAGESWAITING_MULTIMEDIA = 5
	}

	public enum tNATSupportType
	{
		NATSUPPORTTYPE_NONE = 0,
		NATSUPPORTTYPE_STUN = 1,
		NATSUPPORTTYPE_TURN = 2
	}

	/// <summary>
	/// The default of this enum is NETWORKADAPTERSTATUS_CONNECTED, not DISCONNECTED, which matters
	/// for fields that are read before they are set.
	/// </summary>
	public enum tNetworkAdapterStatus
	{
		NETWORKADAPTERSTATUS_CONNECTED = 0,
		NETWORKADAPTERSTATUS_DISCONNECTED = 1
	}

	public enum tNetworkAdapterType
	{
		NETWORKADAPTERTYPE_MODEM = 0,
		NETWORKADAPTERTYPE_128K = 1,
		NETWORKADAPTERTYPE_256K = 2,
		NETWORKADAPTERTYPE_LAN = 3
	}
}

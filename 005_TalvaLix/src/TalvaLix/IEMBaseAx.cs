/*
 * Declares a dual COM interface that the runtime binds to a native object. No managed code
 * implements it: each call is forwarded to that object through its vtable, or late-bound through
 * IDispatch by the listed DispId. Most methods take an integer line number to pick the line they
 * act on, and `GetNumLines` returns an integer count. Paired `get_`/`set_` methods expose
 * per-line, per-codec or per-adapter values as indexed properties. All state lives in the native
 * object, not in managed fields.
 */
namespace TalvaLix
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with this Guid makes the runtime wrap a native object, not a managed class, behind
    /// this interface. The dual flags allow both vtable and IDispatch binding. Early-bound calls
    /// use a vtable slot taken from each member's position in this declaration. Inserting, removing
    /// or reordering members would shift every later slot and call the wrong native method, even
    /// though the DispIds are unchanged.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), Guid("3E23773A-FC34-4C80-9C73-36B4F3309402")]
    public interface IEMBaseAx
    {
        /// <summary>
        /// The BStr return is allocated on the native side; the interop marshaler copies it into a
        /// managed string and frees the native copy.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x85)]
        string GetAuthenticationChallenge();
        /// <summary>
        /// The code is passed as a BStr, so a null managed string reaches the native side as a null
        /// BStr rather than an empty one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x86)]
        void Authenticate([In, MarshalAs(UnmanagedType.BStr)] string szCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6f)]
        void SetProtectionKey([In, MarshalAs(UnmanagedType.BStr)] string szKey);
        /// <summary>
        /// The default of 0 is compiled into each C# caller that omits the argument, so changing it
        /// here does not affect callers that are already built.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void Initialize([In] int dwInitFlags = 0);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Uninitialize();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xc2)]
        void Destroy();
        /// <summary>
        /// Both parameters are optional, so `Configure()` passes `CONFIGUREPAGE_NONE` and an empty
        /// title. ComAliasName only records the type-library alias; the enum still crosses the
        /// boundary as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void Configure([In, ComAliasName("TalvaLix.tConfigurePage")] tConfigurePage Page = tConfigurePage.CONFIGUREPAGE_NONE, [In, MarshalAs(UnmanagedType.BStr)] string szTitle = "");
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7c)]
        void SetConfiguration([In, MarshalAs(UnmanagedType.BStr)] string _szConfiguration);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7d)]
        void SetConfigurationFile([In, MarshalAs(UnmanagedType.BStr)] string _szConfigurationFile);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        int GetNumLines();
        /// <summary>
        /// Only the line number and address are required. Omitted flags become `CALLFLAGS_NONE` and
        /// the media type becomes `MEDIATYPE_ALL`, so `Call(1, addr)` is the same as `Call(1, addr,
        /// CALLFLAGS_NONE, MEDIATYPE_ALL)`.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void Call([In] int _LineNo, [In, MarshalAs(UnmanagedType.BStr)] string szAddress, [In, ComAliasName("TalvaLix.tCallFlags")] tCallFlags _Flags = tCallFlags.CALLFLAGS_NONE, [In, ComAliasName("TalvaLix.tMediaType")] tMediaType _MediaType = tMediaType.MEDIATYPE_ALL);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void Drop([In] int _LineNo, [In] int _lReasonCode = 0, [In, MarshalAs(UnmanagedType.BStr)] string _szReason = "");
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void Answer([In] int _LineNo, [In, ComAliasName("TalvaLix.tMediaType")] tMediaType _MediaType = tMediaType.MEDIATYPE_ALL);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void Dial([In] int _LineNo, [In, MarshalAs(UnmanagedType.BStr)] string szDTMF);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void LocalConference([In] int _LineNo, [In] int _LineConfNo, [In] bool bConf);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void MessageSend([In, MarshalAs(UnmanagedType.BStr)] string _szAddress, [In, MarshalAs(UnmanagedType.BStr)] string _szMessage);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void PresenceMonitor([In] int _No, [In, MarshalAs(UnmanagedType.BStr)] string _szAddress);
        /// <summary>
        /// Returns the presence state as the `tPresenceStates` enum for the given index. The native
        /// integer is reinterpreted as the enum without checking, so a value with no named member
        /// still comes through.
        /// </summary>
        [return: ComAliasName("TalvaLix.tPresenceStates")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x66), SpecialName]
        tPresenceStates get_PresenceState([In] int _LineNo);
        /// <summary>
        /// The `bLocal` argument defaults to true when a caller leaves it out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        void Play([In] int _LineNo, [In, MarshalAs(UnmanagedType.BStr)] string szFilename, [In] bool bLocal = true);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        void StopPlay([In] int _LineNo);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7e)]
        void PausePlay([In] int _LineNo, [In] bool _bPause = true);
        /// <summary>
        /// A format id of -1 is passed when the caller does not choose one. Other ids are the same
        /// integers that the `get_RecordFormat*` accessors below take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        void Record([In] int _LineNo, [In, MarshalAs(UnmanagedType.BStr)] string szFilename, [In] int _lFormatId = -1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        void StopRecord([In] int _LineNo);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x83)]
        void PauseRecord([In] int _LineNo, [In] bool _bPause = true);
        /// <summary>
        /// This accessor and the four below all take the same format id, so one id can be used to
        /// read its name, display name, sample rate, bit rate and channel count in turn.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x8e), SpecialName]
        string get_RecordFormatName([In] int _lFormatId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x8f), SpecialName]
        string get_RecordFormatDisplayName([In] int _lFormatId);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x90)]
        int get_RecordFormatSampleRate([In] int _lFormatId);
        [SpecialName, DispId(0x91), MethodImpl(MethodImplOptions.InternalCall)]
        int get_RecordFormatBitRate([In] int _lFormatId);
        [SpecialName, DispId(0x92), MethodImpl(MethodImplOptions.InternalCall)]
        int get_RecordFormatChannelCount([In] int _lFormatId);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x13)]
        bool get_MusicOnHold([In] int _LineNo);
        /// <summary>
        /// The getter and setter share DispId 0x13. Over IDispatch, the same id is invoked with the
        /// property-get or property-put flag, and the line number travels as the index argument.
        /// The other get/set pairs below follow the same pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13), SpecialName]
        void set_MusicOnHold([In] int _LineNo, [In] bool pVal);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x77)]
        void SetAudioFile([In, ComAliasName("TalvaLix.tAudioFileType")] tAudioFileType _dwAudioFileType, [In, MarshalAs(UnmanagedType.BStr)] string _szFileName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x79)]
        void UnsetAudioFile([In, ComAliasName("TalvaLix.tAudioFileType")] tAudioFileType _dwAudioFileType);
        /// <summary>
        /// Takes the same `tAudioFileType` selector as `SetAudioFile` and `UnsetAudioFile`,
        /// followed by a gain value in dB and a flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x8c)]
        void SetAudioProperties([In, ComAliasName("TalvaLix.tAudioFileType")] tAudioFileType _dwAudioFileType, [In] int _lVolumeGainInDb, [In] bool _bAugmentingVolume);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x14)]
        bool get_Micro([In] int _LineNo);
        [DispId(0x14), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Micro([In] int _LineNo, [In] bool pVal);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x15)]
        bool get_Speakers([In] int _LineNo);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        void set_Speakers([In] int _LineNo, [In] bool pVal);
        [DispId(0x16), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        bool get_UseAudioDevice([In] int _LineNo);
        [SpecialName, DispId(0x16), MethodImpl(MethodImplOptions.InternalCall)]
        void set_UseAudioDevice([In] int _LineNo, [In] bool pVal);
        [return: MarshalAs(UnmanagedType.BStr)]
        [SpecialName, DispId(0x37), MethodImpl(MethodImplOptions.InternalCall)]
        string get_AudioAdapterRecordingName([In] int lAudioId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3a), SpecialName]
        string get_AudioAdapterPlaybackName([In] int lAudioId);
        [DispId(0x4f), MethodImpl(MethodImplOptions.InternalCall)]
        void NATStunRetryIntervalSet([In] int _lInitial, [In] int _lMax);
        /// <summary>
        /// Both out parameters are written by the native side and copied back by the marshaler; the
        /// caller's prior values are not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(80)]
        void NATStunRetryIntervalGet(out int _plInitial, out int _plMax);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x53)]
        void NATTurnRetryIntervalSet([In] int _lInitial, [In] int _lMax);
        /// <summary>
        /// Mirrors `NATTurnRetryIntervalSet`: the two out values come back in the same order the
        /// setter takes them, initial first and then max.
        /// </summary>
        [DispId(0x54), MethodImpl(MethodImplOptions.InternalCall)]
        void NATTurnRetryIntervalGet(out int _plInitial, out int _plMax);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x49)]
        void MonitorSilence([In] int _LineNo, [In] int _lLength);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x74)]
        void MonitorMicro([In] int _lInterval);
        [DispId(0x75), MethodImpl(MethodImplOptions.InternalCall)]
        void MonitorSpeakers([In] int _lInterval);
        [DispId(0x1f), MethodImpl(MethodImplOptions.InternalCall)]
        void GenerateBeep([In] int _LineNo, [In] int _lLength);
        [return: MarshalAs(UnmanagedType.BStr)]
        [SpecialName, DispId(0x59), MethodImpl(MethodImplOptions.InternalCall)]
        string get_VideoAdapterName([In] int lVideoId);
        /// <summary>
        /// The window handle is passed as a 32-bit int, the same type that `OpenWindow` returns and
        /// `CloseWindow` takes.
        /// </summary>
        [DispId(120), MethodImpl(MethodImplOptions.InternalCall)]
        void VideoAdapterConfigure([In] int lVideoId, [In] int _hWnd);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x5c), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        string get_VideoCoderDisplayName([In] int lCodecId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xa4), SpecialName]
        string get_VideoCoderName([In] int lCodecId);
        [DispId(0x5d), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        int get_VideoCoderBandwidth([In] int lCodecId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xa5), SpecialName]
        int get_VideoCoderPriority([In] int lCodecId);
        /// <summary>
        /// The priority written here is the value that `get_VideoCoderPriority` reads for the same
        /// codec id, since both use DispId 0xa5.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xa5), SpecialName]
        void set_VideoCoderPriority([In] int lCodecId, [In] int plPriority);
        [SpecialName, DispId(0xbb), MethodImpl(MethodImplOptions.InternalCall)]
        bool get_VideoCoderActive([In] int lCodecId);
        /// <summary>
        /// An omitted line number is sent as -1 through `DefaultParameterValue`. Unlike the other
        /// line arguments in this interface, this one carries a default.
        /// </summary>
        [return: ComAliasName("TalvaLix.tVideoFormat")]
        [DispId(0x61), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        tVideoFormat get_VideoFormat([In, Optional, DefaultParameterValue(-1)] int _LineNo);
        /// <summary>
        /// The optional line number comes before the required format. A positional call must
        /// therefore still pass it; only a named-argument call such as `set_VideoFormat(_pFormat:
        /// f)` leaves it at -1. The same applies to `set_VideoRate` and `set_VideoBandwidth`.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x61)]
        void set_VideoFormat([In, Optional, DefaultParameterValue(-1)] int _LineNo, [In, ComAliasName("TalvaLix.tVideoFormat")] tVideoFormat _pFormat);
        [SpecialName, DispId(0xb3), MethodImpl(MethodImplOptions.InternalCall)]
        int get_VideoRate([In, Optional, DefaultParameterValue(-1)] int _LineNo);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0xb3)]
        void set_VideoRate([In, Optional, DefaultParameterValue(-1)] int _LineNo, [In] int _plRate);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(180)]
        int get_VideoBandwidth([In, Optional, DefaultParameterValue(-1)] int _LineNo);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(180), SpecialName]
        void set_VideoBandwidth([In, Optional, DefaultParameterValue(-1)] int _LineNo, [In] int _plBandwidth);
        /// <summary>
        /// This accessor and the three below it are indexed by the same capability id. Together
        /// they return the coder, format, rate and bandwidth of one capability entry.
        /// </summary>
        [DispId(0xb7), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        int get_VideoCapabilitiesCoder([In] int _lCapabilityId);
        [return: ComAliasName("TalvaLix.tVideoFormat")]
        [DispId(0xb8), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        tVideoFormat get_VideoCapabilitiesFormat([In] int _lCapabilityId);
        [DispId(0xb9), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        int get_VideoCapabilitiesRate([In] int _lCapabilityId);
        [DispId(0xba), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        int get_VideoCapabilitiesBandwidth([In] int _lCapabilityId);
        [DispId(0x94), MethodImpl(MethodImplOptions.InternalCall)]
        void VideoFastUpdate([In] int _LineNo);
        [DispId(0x25), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        bool get_VideoCapture([In] int _LineNo);
        [SpecialName, DispId(0x25), MethodImpl(MethodImplOptions.InternalCall)]
        void set_VideoCapture([In] int _LineNo, [In] bool pVal);
        [DispId(0x26), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        int get_VideoRender([In] int _LineNo);
        /// <summary>
        /// Unlike the property pairs, the render value is not written through a put on
        /// `get_VideoRender`'s DispId 0x26. It is set with this separate method under DispId 0x6d,
        /// which also takes an optional width and height that default to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6d)]
        void VideoRenderSet([In] int _LineNo, [In] int newVal, [In] int Width = 0, [In] int Height = 0);
        [SpecialName, DispId(0x27), MethodImpl(MethodImplOptions.InternalCall)]
        int get_VideoPreview([In] int _LineNo);
        /// <summary>
        /// Preview follows the same split as render: `get_VideoPreview` reads under DispId 0x27,
        /// while setting goes through this method under 0x70, with width and height defaulting to
        /// 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x70)]
        void VideoPreviewSet([In] int _LineNo, [In] int newVal, [In] int Width = 0, [In] int Height = 0);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(40), SpecialName]
        bool get_UseVideoDevice([In] int _LineNo);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
        void set_UseVideoDevice([In] int _LineNo, [In] bool pVal);
        /// <summary>
        /// Returns an int window value of the same type that `CloseWindow` and
        /// `VideoAdapterConfigure` take as `_hWnd`.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x89)]
        int OpenWindow([In, MarshalAs(UnmanagedType.BStr)] string _swTitle, [In] int _Width, [In] int _Height);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x8a)]
        void CloseWindow([In] int _hWnd);
        /// <summary>
        /// The four `NetworkAdapter` accessors share one adapter id, so a caller reads the name,
        /// address, status and MAC address of an adapter by passing the same integer to each.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [SpecialName, DispId(0x30), MethodImpl(MethodImplOptions.InternalCall)]
        string get_NetworkAdapterName([In] int lAdapterId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [SpecialName, DispId(0x31), MethodImpl(MethodImplOptions.InternalCall)]
        string get_NetworkAdapterAddress([In] int lAdapterId);
        [return: ComAliasName("TalvaLix.tNetworkAdapterStatus")]
        [SpecialName, DispId(50), MethodImpl(MethodImplOptions.InternalCall)]
        tNetworkAdapterStatus get_NetworkAdapterStatus([In] int lAdapterId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x87), SpecialName]
        string get_NetworkAdapterMacAddress([In] int lAdapterId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x40), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        string get_AudioCoderDisplayName([In] int lCodecId);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x41)]
        int get_AudioCoderBandwidth([In] int lCodecId);
        /// <summary>
        /// The getter and setter share DispId 0xa2. The value set for a codec id is the value this
        /// getter reads back for that id.
        /// </summary>
        [SpecialName, DispId(0xa2), MethodImpl(MethodImplOptions.InternalCall)]
        int get_AudioCoderPriority([In] int lCodecId);
        [DispId(0xa2), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_AudioCoderPriority([In] int lCodecId, [In] int plPriority);
        [SpecialName, DispId(0xbc), MethodImpl(MethodImplOptions.InternalCall)]
        bool get_AudioCoderActive([In] int lCodecId);
        [return: MarshalAs(UnmanagedType.BStr)]
        [SpecialName, DispId(0xa3), MethodImpl(MethodImplOptions.InternalCall)]
        string get_AudioCoderName([In] int lCodecId);
        /// <summary>
        /// Returns the min and max through out parameters, in the same order in which
        /// `RTPPortRangeSet` takes them.
        /// </summary>
        [DispId(0x43), MethodImpl(MethodImplOptions.InternalCall)]
        void RTPPortRangeGet(out int plPortMin, out int plPortMax);
        [DispId(0x44), MethodImpl(MethodImplOptions.InternalCall)]
        void RTPPortRangeSet([In] int lPortMin, [In] int lPortMax);
        /// <summary>
        /// The key string is marshaled as a BStr; the call returns nothing, so any outcome is
        /// reported by the native side.
        /// </summary>
        [DispId(0xa6), MethodImpl(MethodImplOptions.InternalCall)]
        void ActivateLicense([In, MarshalAs(UnmanagedType.BStr)] string szLicenseKey);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x9e)]
        void ReleaseLicense();
    }
}

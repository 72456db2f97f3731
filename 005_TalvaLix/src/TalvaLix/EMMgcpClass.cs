/*
 * Declares a managed class that stands in for a native COM object: constructing it makes the
 * runtime create the COM object registered under the class's GUID, and each body-less extern
 * member is forwarded to that object through the interfaces listed after the class name. Method
 * signatures carry dispatch IDs and marshaling attributes, so strings cross as BSTRs, enum
 * arguments keep their type-library alias names and out parameters are copied back after each
 * call. COM properties that take an index appear as get_/set_ method pairs sharing one dispatch
 * ID, while plain properties and events are declared without IDs. Events are reached through the
 * COM source interface, so managed handlers subscribe with += like ordinary .NET events. The class
 * declares no fields, so every value a caller reads or writes lives inside the COM object.
 */
namespace TalvaLix
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport marks the class as defined in COM rather than in .NET, and the Guid is the class
    /// ID the runtime uses to create the object on new. ClassInterfaceType.None means no class
    /// interface is generated, so members are reached through the implemented interfaces.
    /// ComSourceInterfaces lists event source interfaces separated by null characters and ended by
    /// two of them; here it names only TalvaLix._IEMBaseAxEvents. FCanCreate flags the type as
    /// creatable from its type library.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [Guid("720A3751-EB23-45E7-B5DB-68BA712A38AB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("TalvaLix._IEMBaseAxEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class EMMgcpClass : TalvaLix.IEMBaseAx, TalvaLix.EMMgcp, TalvaLix._IEMBaseAxEvents_Event
    {
        
        /// <summary>
        /// The BSTR the object returns is turned into a managed string by the marshaler, which also
        /// frees the native copy. DispId 133 is the number a late-bound IDispatch caller uses to
        /// reach this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispIdAttribute(133)]
        public extern virtual string GetAuthenticationChallenge();
        
        /// <summary>
        /// szCode goes one way into the object, so nothing is copied back. None of these signatures
        /// sets PreserveSig, so a failing HRESULT from the object comes back to the caller as an
        /// exception, not as a return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(134)]
        public extern virtual void Authenticate(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szCode);
        
        /// <summary>
        /// The key string is passed in as a BSTR under dispatch ID 111; the method returns nothing,
        /// so its only way of reporting failure is an exception raised from the HRESULT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(111)]
        public extern virtual void SetProtectionKey(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szKey);
        
        /// <summary>
        /// The default of 0 is compiled into the caller, so Initialize() and Initialize(0) produce
        /// the same COM call with the same argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        public extern virtual void Initialize(
                    [System.Runtime.InteropServices.InAttribute()] int dwInitFlags = 0);
        
        /// <summary>
        /// Takes no arguments and returns nothing, so apart from an exception raised from a failing
        /// HRESULT the caller gets no result from it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        public extern virtual void Uninitialize();
        
        /// <summary>
        /// Like Uninitialize it has an empty argument list; a late-bound caller invokes it on
        /// dispatch ID 194 with no parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(194)]
        public extern virtual void Destroy();
        
        /// <summary>
        /// Both parameters are optional: Configure() sends CONFIGUREPAGE_NONE and an empty title.
        /// ComAliasName keeps the type-library name tConfigurePage attached to the enum argument,
        /// so tools that read the metadata see the original COM type name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        public extern virtual void Configure(
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tConfigurePage")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tConfigurePage Page = TalvaLix.tConfigurePage.CONFIGUREPAGE_NONE, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szTitle = "");
        
        /// <summary>
        /// The string is sent as a BSTR and not returned, so later reads of configuration have to
        /// come from other members of the object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(124)]
        public extern virtual void SetConfiguration(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _szConfiguration);
        
        /// <summary>
        /// Same shape as SetConfiguration but on its own dispatch ID, 125, so the two are separate
        /// COM members even though both take one input string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(125)]
        public extern virtual void SetConfigurationFile(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _szConfigurationFile);
        
        /// <summary>
        /// The int result maps to the COM method's [out, retval] parameter; the runtime reads it
        /// after the HRESULT succeeds and returns it as the method's value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public extern virtual int GetNumLines();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public extern virtual void Call(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szAddress, 
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tCallFlags")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tCallFlags _Flags = TalvaLix.tCallFlags.CALLFLAGS_NONE, 
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tMediaType")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tMediaType _MediaType = TalvaLix.tMediaType.MEDIATYPE_ALL);
        
        /// <summary>
        /// Two defaults trail the line number: Drop(3) sends 3, a reason code of 0 and an empty
        /// reason string. A caller supplying only the text must pass the code too, or use a named
        /// argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public extern virtual void Drop(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] int _lReasonCode = 0, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _szReason = "");
        
        /// <summary>
        /// The media type defaults to MEDIATYPE_ALL, the same default Call uses, so Answer(n) and
        /// Call(n, addr) both cover all media types unless told otherwise.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public extern virtual void Answer(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tMediaType")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tMediaType _MediaType = TalvaLix.tMediaType.MEDIATYPE_ALL);
        
        /// <summary>
        /// Neither argument has a default, so both the line number and the string must be given;
        /// the string crosses as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        public extern virtual void Dial(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szDTMF);
        
        /// <summary>
        /// Two line-number ints and a bool go in. In COM interop a bool parameter with no MarshalAs
        /// marshals as a VARIANT_BOOL, so true crosses as -1 and false as 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        public extern virtual void LocalConference(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] int _LineConfNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool bConf);
        
        /// <summary>
        /// Both parameters are strings with no defaults, so the compiler cannot catch the address
        /// and the message passed in swapped order; the address comes first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        public extern virtual void MessageSend(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _szAddress, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _szMessage);
        
        /// <summary>
        /// The first parameter is named _No, not _LineNo like most line-keyed members here; the int
        /// is passed through unchanged along with a BSTR address.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        public extern virtual void PresenceMonitor(
                    [System.Runtime.InteropServices.InAttribute()] int _No, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _szAddress);
        
        /// <summary>
        /// SpecialName and the get_ prefix make this the getter of an indexed COM property keyed by
        /// line number under DispId 102. No set_ method shares that ID here, so the value can only
        /// be read through this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(102)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tPresenceStates")]
        public extern virtual TalvaLix.tPresenceStates get_PresenceState(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// bLocal defaults to true, so Play(1, file) sends true; passing false needs an explicit
        /// third argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        public extern virtual void Play(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szFilename, 
                    [System.Runtime.InteropServices.InAttribute()] bool bLocal = true);
        
        /// <summary>
        /// Takes only the line number; the method returns nothing, so failure is reported only as
        /// an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        public extern virtual void StopPlay(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// _bPause defaults to true, so PausePlay(n) always sends true; sending false needs an
        /// explicit second argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(126)]
        public extern virtual void PausePlay(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool _bPause = true);
        
        /// <summary>
        /// The format id defaults to -1, so Record(n, file) sends -1. The parameter has the same
        /// name and type as the _lFormatId key used by the get_RecordFormat accessors below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        public extern virtual void Record(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szFilename, 
                    [System.Runtime.InteropServices.InAttribute()] int _lFormatId = -1);
        
        /// <summary>
        /// Takes only the line number, mirroring StopPlay but on its own dispatch ID, 18.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        public extern virtual void StopRecord(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Same default pattern as PausePlay: PauseRecord(n) sends true, and the pair is kept apart
        /// only by dispatch IDs 126 and 131.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(131)]
        public extern virtual void PauseRecord(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool _bPause = true);
        
        /// <summary>
        /// First of five read-only indexed properties, dispatch IDs 142 to 146, all keyed by
        /// _lFormatId; none has a set_ counterpart, so record formats can only be queried through
        /// them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(142)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_RecordFormatName(
                    [System.Runtime.InteropServices.InAttribute()] int _lFormatId);
        
        /// <summary>
        /// Returns a second string for the same format id, marshaled from a BSTR like
        /// get_RecordFormatName but under DispId 143.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(143)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_RecordFormatDisplayName(
                    [System.Runtime.InteropServices.InAttribute()] int _lFormatId);
        
        /// <summary>
        /// Returns an int through the COM retval; the unit is set by the object and not by this
        /// declaration.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(144)]
        public extern virtual int get_RecordFormatSampleRate(
                    [System.Runtime.InteropServices.InAttribute()] int _lFormatId);
        
        /// <summary>
        /// Same shape as the sample-rate getter, keyed by format id, under DispId 145.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(145)]
        public extern virtual int get_RecordFormatBitRate(
                    [System.Runtime.InteropServices.InAttribute()] int _lFormatId);
        
        /// <summary>
        /// Last of the five format accessors, DispId 146, returning an int for the given format id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(146)]
        public extern virtual int get_RecordFormatChannelCount(
                    [System.Runtime.InteropServices.InAttribute()] int _lFormatId);
        
        /// <summary>
        /// Shares DispId 19 with set_MusicOnHold, so together they form one indexed bool property
        /// keyed by line number; the VARIANT_BOOL result is converted to a managed bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        public extern virtual bool get_MusicOnHold(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        public extern virtual void set_MusicOnHold(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool pVal);
        
        /// <summary>
        /// Takes the file type first and the file name second; UnsetAudioFile (DispId 121) takes
        /// only the type, so the type alone identifies which setting to clear.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(119)]
        public extern virtual void SetAudioFile(
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tAudioFileType")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tAudioFileType _dwAudioFileType, 
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _szFileName);
        
        /// <summary>
        /// Only the tAudioFileType argument is passed, under its type-library alias; no file name
        /// is needed here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(121)]
        public extern virtual void UnsetAudioFile(
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tAudioFileType")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tAudioFileType _dwAudioFileType);
        
        /// <summary>
        /// The gain is a signed int passed as given, so negative values reach the object unchanged;
        /// the bool crosses as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(140)]
        public extern virtual void SetAudioProperties(
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tAudioFileType")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tAudioFileType _dwAudioFileType, 
                    [System.Runtime.InteropServices.InAttribute()] int _lVolumeGainInDb, 
                    [System.Runtime.InteropServices.InAttribute()] bool _bAugmentingVolume);
        
        /// <summary>
        /// Getter of the indexed bool property on DispId 20, keyed by line number; set_Micro is its
        /// put half.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public extern virtual bool get_Micro(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Put half of DispId 20: line number as the index, new value last, per the property-put
        /// argument order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public extern virtual void set_Micro(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool pVal);
        
        /// <summary>
        /// Getter of the indexed bool property on DispId 21, keyed by line number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        public extern virtual bool get_Speakers(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Put half of DispId 21, with the same index-then-value order as set_Micro.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        public extern virtual void set_Speakers(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool pVal);
        
        /// <summary>
        /// Getter of the indexed bool property on DispId 22, keyed by line number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        public extern virtual bool get_UseAudioDevice(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Put half of DispId 22; reading back through get_UseAudioDevice uses the same dispatch
        /// ID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        public extern virtual void set_UseAudioDevice(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool pVal);
        
        /// <summary>
        /// Read-only indexed property keyed by lAudioId rather than by a line number; the class
        /// also exposes AudioAdapterRecording and AudioAdapterRecordingCount as plain int
        /// properties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_AudioAdapterRecordingName(
                    [System.Runtime.InteropServices.InAttribute()] int lAudioId);
        
        /// <summary>
        /// Playback counterpart of the recording-name getter, on DispId 58, also keyed by lAudioId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(58)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_AudioAdapterPlaybackName(
                    [System.Runtime.InteropServices.InAttribute()] int lAudioId);
        
        /// <summary>
        /// The two ints are sent together in one call; reading them back goes through
        /// NATStunRetryIntervalGet, a separate method on DispId 80, because a single COM property
        /// cannot return two values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(79)]
        public extern virtual void NATStunRetryIntervalSet(
                    [System.Runtime.InteropServices.InAttribute()] int _lInitial,
                    [System.Runtime.InteropServices.InAttribute()] int _lMax);
        
        /// <summary>
        /// Both values come back through out parameters, so the caller needs no initial values; the
        /// marshaler copies them after the call. If the call throws, C# definite assignment keeps
        /// the variables unreadable on that path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(80)]
        public extern virtual void NATStunRetryIntervalGet(
                    out int _plInitial,
                    out int _plMax);
        
        /// <summary>
        /// Same two-int shape as the STUN setter, on DispIds 83 and 84 for the set and get halves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(83)]
        public extern virtual void NATTurnRetryIntervalSet(
                    [System.Runtime.InteropServices.InAttribute()] int _lInitial,
                    [System.Runtime.InteropServices.InAttribute()] int _lMax);
        
        /// <summary>
        /// Returns both values through out parameters, like NATStunRetryIntervalGet.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(84)]
        public extern virtual void NATTurnRetryIntervalGet(
                    out int _plInitial,
                    out int _plMax);
        
        /// <summary>
        /// Takes a line number and an int length, both passed through unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(73)]
        public extern virtual void MonitorSilence(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo,
                    [System.Runtime.InteropServices.InAttribute()] int _lLength);
        
        /// <summary>
        /// Takes a single interval with no line number; MonitorSpeakers has the same shape on
        /// DispId 117.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(116)]
        public extern virtual void MonitorMicro(
                    [System.Runtime.InteropServices.InAttribute()] int _lInterval);
        
        /// <summary>
        /// Same one-int signature as MonitorMicro, under its own dispatch ID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(117)]
        public extern virtual void MonitorSpeakers(
                    [System.Runtime.InteropServices.InAttribute()] int _lInterval);
        
        /// <summary>
        /// Line number plus a length int; neither has a default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        public extern virtual void GenerateBeep(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo,
                    [System.Runtime.InteropServices.InAttribute()] int _lLength);
        
        /// <summary>
        /// Read-only indexed property keyed by lVideoId on DispId 89, returning a string converted
        /// from a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(89)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_VideoAdapterName(
                    [System.Runtime.InteropServices.InAttribute()] int lVideoId);
        
        /// <summary>
        /// The window handle travels as a 32-bit int, the same type OpenWindow returns and
        /// CloseWindow takes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(120)]
        public extern virtual void VideoAdapterConfigure(
                    [System.Runtime.InteropServices.InAttribute()] int lVideoId,
                    [System.Runtime.InteropServices.InAttribute()] int _hWnd);
        
        /// <summary>
        /// The video coder members mirror the audio coder ones below: display name, name,
        /// bandwidth, priority get/set and active flag, all keyed by lCodecId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(92)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_VideoCoderDisplayName(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// A second string per codec id, on DispId 164, separate from the display name on DispId
        /// 92.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(164)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_VideoCoderName(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// Read-only int per codec id; no set_ method shares DispId 93.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(93)]
        public extern virtual int get_VideoCoderBandwidth(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// Getter half of DispId 165; set_VideoCoderPriority writes the same property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(165)]
        public extern virtual int get_VideoCoderPriority(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// The new priority arrives as plPriority, last after the codec index, per the property-put
        /// order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(165)]
        public extern virtual void set_VideoCoderPriority(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId,
                    [System.Runtime.InteropServices.InAttribute()] int plPriority);
        
        /// <summary>
        /// Read-only bool per codec id on DispId 187; it has no put half here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(187)]
        public extern virtual bool get_VideoCoderActive(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// The line number defaults to -1, so get_VideoFormat() asks for line -1; the result keeps
        /// the tVideoFormat alias on its return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(97)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tVideoFormat")]
        public extern virtual TalvaLix.tVideoFormat get_VideoFormat(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo = -1);
        
        /// <summary>
        /// C# does not allow an optional parameter before a required one, so the -1 default is
        /// written with Optional and DefaultParameterValue; with a named argument a caller can pass
        /// only _pFormat and the line goes across as -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(97)]
        public extern virtual void set_VideoFormat(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue(-1)] int _LineNo, 
                    [System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tVideoFormat")] [System.Runtime.InteropServices.InAttribute()] TalvaLix.tVideoFormat _pFormat);
        
        /// <summary>
        /// Getter on DispId 179 with the same -1 line default as get_VideoFormat.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(179)]
        public extern virtual int get_VideoRate(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo = -1);
        
        /// <summary>
        /// Same attribute-based -1 default on the leading line number as set_VideoFormat, with the
        /// rate value last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(179)]
        public extern virtual void set_VideoRate(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue(-1)] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] int _plRate);
        
        /// <summary>
        /// Getter on DispId 180, again defaulting the line number to -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(180)]
        public extern virtual int get_VideoBandwidth(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo = -1);
        
        /// <summary>
        /// Put half of DispId 180, with the same optional leading index and the value last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(180)]
        public extern virtual void set_VideoBandwidth(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.DefaultParameterValue(-1)] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] int _plBandwidth);
        
        /// <summary>
        /// First of four read-only accessors, DispIds 183 to 186, keyed by _lCapabilityId; their
        /// return types match the per-line video format, rate and bandwidth getters, with an int
        /// coder added here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(183)]
        public extern virtual int get_VideoCapabilitiesCoder(
                    [System.Runtime.InteropServices.InAttribute()] int _lCapabilityId);
        
        /// <summary>
        /// Returns the tVideoFormat value for a capability id, keeping the type-library alias on
        /// the return.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(184)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tVideoFormat")]
        public extern virtual TalvaLix.tVideoFormat get_VideoCapabilitiesFormat(
                    [System.Runtime.InteropServices.InAttribute()] int _lCapabilityId);
        
        /// <summary>
        /// Int rate for the given capability id on DispId 185.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(185)]
        public extern virtual int get_VideoCapabilitiesRate(
                    [System.Runtime.InteropServices.InAttribute()] int _lCapabilityId);
        
        /// <summary>
        /// Int bandwidth for the given capability id on DispId 186.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(186)]
        public extern virtual int get_VideoCapabilitiesBandwidth(
                    [System.Runtime.InteropServices.InAttribute()] int _lCapabilityId);
        
        /// <summary>
        /// Takes only a line number and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(148)]
        public extern virtual void VideoFastUpdate(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Getter of the indexed bool property on DispId 37, keyed by line number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        public extern virtual bool get_VideoCapture(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Put half of DispId 37, with the index first and the value last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        public extern virtual void set_VideoCapture(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool pVal);
        
        /// <summary>
        /// Read-only here: no set_ method shares DispId 38. Writing goes through VideoRenderSet on
        /// DispId 109 instead, so a late-bound caller cannot assign VideoRender like a property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(38)]
        public extern virtual int get_VideoRender(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Width and Height default to 0, so VideoRenderSet(1, v) sends 1, v, 0, 0; both sizes must
        /// be given to send anything else.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(109)]
        public extern virtual void VideoRenderSet(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] int newVal, 
                    [System.Runtime.InteropServices.InAttribute()] int Width = 0, 
                    [System.Runtime.InteropServices.InAttribute()] int Height = 0);
        
        /// <summary>
        /// Like get_VideoRender, a getter without a put half; writes go through VideoPreviewSet on
        /// DispId 112.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        public extern virtual int get_VideoPreview(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Same four-argument shape and zero defaults as VideoRenderSet.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(112)]
        public extern virtual void VideoPreviewSet(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] int newVal, 
                    [System.Runtime.InteropServices.InAttribute()] int Width = 0, 
                    [System.Runtime.InteropServices.InAttribute()] int Height = 0);
        
        /// <summary>
        /// Getter of the indexed bool property on DispId 40, keyed by line number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        public extern virtual bool get_UseVideoDevice(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Put half of DispId 40, line number first and value last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        public extern virtual void set_UseVideoDevice(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo, 
                    [System.Runtime.InteropServices.InAttribute()] bool pVal);
        
        /// <summary>
        /// Sends the title as a BSTR with width and height and returns an int, the same type
        /// CloseWindow and VideoAdapterConfigure take as _hWnd.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(137)]
        public extern virtual int OpenWindow(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string _swTitle, 
                    [System.Runtime.InteropServices.InAttribute()] int _Width, 
                    [System.Runtime.InteropServices.InAttribute()] int _Height);
        
        /// <summary>
        /// Takes a handle as an int and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(138)]
        public extern virtual void CloseWindow(
                    [System.Runtime.InteropServices.InAttribute()] int _hWnd);
        
        /// <summary>
        /// Four read-only accessors, DispIds 48, 49, 50 and 135, share the lAdapterId key; the
        /// class also has NetworkAdapter and NetworkAdapterCount as plain int properties.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_NetworkAdapterName(
                    [System.Runtime.InteropServices.InAttribute()] int lAdapterId);
        
        /// <summary>
        /// Returns a string for the given adapter id on DispId 49.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_NetworkAdapterAddress(
                    [System.Runtime.InteropServices.InAttribute()] int lAdapterId);
        
        /// <summary>
        /// Returns a tNetworkAdapterStatus enum, keeping its type-library alias on the return
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("TalvaLix.tNetworkAdapterStatus")]
        public extern virtual TalvaLix.tNetworkAdapterStatus get_NetworkAdapterStatus(
                    [System.Runtime.InteropServices.InAttribute()] int lAdapterId);
        
        /// <summary>
        /// Added on DispId 135, apart from the 48 to 50 block, but keyed by the same lAdapterId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(135)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_NetworkAdapterMacAddress(
                    [System.Runtime.InteropServices.InAttribute()] int lAdapterId);
        
        /// <summary>
        /// Audio coder accessors are keyed by lCodecId like the video ones; this is the display
        /// name on DispId 64.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(64)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_AudioCoderDisplayName(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// Read-only int per codec id on DispId 65.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(65)]
        public extern virtual int get_AudioCoderBandwidth(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// Getter half of DispId 162; set_AudioCoderPriority writes the same property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(162)]
        public extern virtual int get_AudioCoderPriority(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// Put half of DispId 162, with the codec index first and the new priority last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(162)]
        public extern virtual void set_AudioCoderPriority(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId,
                    [System.Runtime.InteropServices.InAttribute()] int plPriority);
        
        /// <summary>
        /// Read-only bool per codec id on DispId 188.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(188)]
        public extern virtual bool get_AudioCoderActive(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// A second string per codec id, on DispId 163, apart from the display name on 64.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(163)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public extern virtual string get_AudioCoderName(
                    [System.Runtime.InteropServices.InAttribute()] int lCodecId);
        
        /// <summary>
        /// Both bounds come back through out parameters in one call, so the caller always receives
        /// the pair together.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(67)]
        public extern virtual void RTPPortRangeGet(
                    out int plPortMin, 
                    out int plPortMax);
        
        /// <summary>
        /// Sends both bounds in one call; the declaration puts no check on their order, so any
        /// relation between them is enforced, if at all, by the object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(68)]
        public extern virtual void RTPPortRangeSet(
                    [System.Runtime.InteropServices.InAttribute()] int lPortMin, 
                    [System.Runtime.InteropServices.InAttribute()] int lPortMax);
        
        /// <summary>
        /// Passes the key string in as a BSTR and returns nothing, so success shows only as the
        /// absence of an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(166)]
        public extern virtual void ActivateLicense(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] [System.Runtime.InteropServices.InAttribute()] string szLicenseKey);
        
        /// <summary>
        /// Takes no arguments; it shares nothing in its signature with ActivateLicense besides
        /// returning void.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(158)]
        public extern virtual void ReleaseLicense();
        
        // The engine's properties.
        public extern virtual TalvaLix.tRFC2833Mode RTPRFC2833Mode { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Each accessor is a separate extern InternalCall, so a get and a set are two COM calls;
        /// no DispId or marshaling attribute appears on the properties here.
        /// </summary>
        public extern virtual TalvaLix.tLanguage Language { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable string property; assigning it is one COM call and reading it back
        /// is another.
        /// </summary>
        public extern virtual string MGCPCallAgent { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable string property, declared like MGCPCallAgent.
        /// </summary>
        public extern virtual string MGCPEndPointName { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Get-only, so assigning it does not compile; the value can change only inside the object.
        /// </summary>
        public extern virtual string MGCPActiveAgent { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Get-only string property.
        /// </summary>
        public extern virtual string MGCPGatewayName { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Get-only int property; there is no setter to change it from this class.
        /// </summary>
        public extern virtual int MGCPPort { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Readable and writable bool property.
        /// </summary>
        public extern virtual bool RTPPortSharing { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable int property; any range check on it is made by the object.
        /// </summary>
        public extern virtual int RTPRFC2833PayloadType { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable int property, passed through unchanged.
        /// </summary>
        public extern virtual int RTPTOS { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable int; it sits next to NetworkAdapterCount and the lAdapterId-keyed
        /// getters above.
        /// </summary>
        public extern virtual int NetworkAdapter { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Get-only count; it cannot be set from managed code.
        /// </summary>
        public extern virtual int NetworkAdapterCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Get-only string property.
        /// </summary>
        public extern virtual string NetworkAdapterExternalAddress { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Readable and writable property of the tAudioDeviceType enum.
        /// </summary>
        public extern virtual TalvaLix.tAudioDeviceType AudioDeviceType { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable bool property.
        /// </summary>
        public extern virtual bool AudioUseOnlySelected { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable int; get_AudioAdapterRecordingName takes an int id of the same
        /// type.
        /// </summary>
        public extern virtual int AudioAdapterRecording { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Get-only count paired by name with AudioAdapterRecording.
        /// </summary>
        public extern virtual int AudioAdapterRecordingCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Readable and writable int, the playback counterpart of AudioAdapterRecording.
        /// </summary>
        public extern virtual int AudioAdapterPlayback { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Get-only count paired by name with AudioAdapterPlayback.
        /// </summary>
        public extern virtual int AudioAdapterPlaybackCount { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Readable and writable bool property.
        /// </summary>
        public extern virtual bool AudioUseAEC { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Readable and writable bool property, declared like AudioUseAEC.
        /// </summary>
        public extern virtual bool AudioUseAGC { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] set; }
        
        /// <summary>
        /// Get-only string property.
        /// </summary>
        public extern virtual string HandsetName { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Get-only string property, named as it stands.
        /// </summary>
        public extern virtual string HandsetClarisysHelper { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Get-only string property.
        /// </summary>
        public extern virtual string Version { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Get-only property of the tErrors enum; nothing here ties it to the exceptions raised
        /// from failing HRESULTs.
        /// </summary>
        public extern virtual TalvaLix.tErrors Error { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Get-only string property, declared next to Error.
        /// </summary>
        public extern virtual string ErrorString { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
        
        /// <summary>
        /// Unlike the other get_ accessors it carries neither DispId nor SpecialName, so it is
        /// matched to its interface member by signature alone and is called as an ordinary method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public extern virtual TalvaLix.tCallStates get_CallState(
                    [System.Runtime.InteropServices.InAttribute()] int _LineNo);
        
        /// <summary>
        /// Events are extern and the class has no fields, so handlers are not stored here; adding
        /// or removing one goes through _IEMBaseAxEvents_Event, the event interface named after the
        /// class, which is built on the source interface given in ComSourceInterfaces.
        /// </summary>
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnNetworkChangedEventHandler OnNetworkChanged;
        /// <summary>
        /// Each event's handler signature is fixed by its delegate type, so a handler must match
        /// _IEMBaseAxEvents_OnCallStateChangedEventHandler exactly.
        /// </summary>
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnCallStateChangedEventHandler OnCallStateChanged;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnDTMFEventHandler OnDTMF;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnCallerIdEventHandler OnCallerId;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnMessageEventHandler OnMessage;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnPresenceStateChangedEventHandler OnPresenceStateChanged;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnMessagesWaitingEventHandler OnMessagesWaiting;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnBalanceEventHandler OnBalance;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnCanCallEventHandler OnCanCall;
        /// <summary>
        /// The phone key, off-hook and function-key events follow the same extern pattern, each
        /// with its own delegate type.
        /// </summary>
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnPhoneKeyEventHandler OnPhoneKey;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnPhoneOffHookEventHandler OnPhoneOffHook;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnPhoneFunctionKeyEventHandler OnPhoneFunctionKey;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnEndPlayEventHandler OnEndPlay;
        /// <summary>
        /// The level and meter events below are declared in the same way; subscribing to one does
        /// not subscribe to any other.
        /// </summary>
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnLevelMicroEventHandler OnLevelMicro;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnLevelSpeakersEventHandler OnLevelSpeakers;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnVisualMessageWaitingEventHandler OnVisualMessageWaiting;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnSilenceEventHandler OnSilence;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnMicroMeterEventHandler OnMicroMeter;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnSpeakersMeterEventHandler OnSpeakersMeter;
        /// <summary>
        /// The two video size events use separate delegate types, so one handler method can serve
        /// both only if the signatures match.
        /// </summary>
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnVideoSizeEventHandler OnVideoSize;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnVideoPreviewSizeEventHandler OnVideoPreviewSize;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnUpgradeEventHandler OnUpgrade;
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnHookMessageEventHandler OnHookMessage;
        /// <summary>
        /// Last event of the source interface; like the rest, it reaches managed code only through
        /// a handler added with +=.
        /// </summary>
        public extern virtual event TalvaLix._IEMBaseAxEvents_OnTraceCallbackEventHandler OnTraceCallback;
    }
}

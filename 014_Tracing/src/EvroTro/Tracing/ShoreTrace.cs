/*
 * A public facade that sends each trace call to the CMWin trace or the Outlook add-in trace. The
 * choice is made once, from the process name, in the static constructor. DebugFlags,
 * SoftPhoneDebugFlags and MaxDailyLogFileSize always go to the CMWin trace, whatever the host
 * process. In an Outlook process the flag overload of TraceLn drops the flag and writes
 * unconditionally. The file also defines the debug category flags and the softphone flag enums
 * that the registry settings are parsed into.
 */
using System;
using System.Diagnostics;

namespace EvroTro.Tracing
{
    public static class ShoreTrace
    {
        /// <summary>
        /// GetExecutingAssembly returns the assembly containing this code, so this reports the
        /// tracing library's version rather than the caller's.
        /// </summary>
        public static string ClientProductVersion => System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private enum RunningUnder
        {
            EvroTro,
            Outlook
        }

        /// <summary>
        /// Set once by the static constructor and never changed afterwards.
        /// </summary>
        private static RunningUnder _runningUnder;

        static ShoreTrace()
        {
            // ProcessName has no ".exe" suffix, and the comparison is case-sensitive, so only an
            // exact "OUTLOOK" selects the Outlook trace.
            if (Process.GetCurrentProcess().ProcessName == "OUTLOOK")
            {
                _runningUnder = RunningUnder.Outlook;
                return;
            }

            _runningUnder = RunningUnder.EvroTro;
        }

        /// <summary>
        /// These are the flags for what to log in this version of the trace facility.
        /// Each flag corresponds to a specific type of debug message.
        ///
        /// </summary>
        [Flags]
        public enum Flags : uint
        {
            /// <summary>
            /// No flags.
            /// </summary>
            None                   = 0x000,
            /// <summary>
            /// Level 1 trace.
            /// </summary>
            LevelOne               = 0x001,
            /// <summary>
            /// Voice Mail.
            /// </summary>
            VoiceMail              = 0x002,
            /// <summary>
            /// Directory.
            /// </summary>
            Directory              = 0x004,
            /// <summary>
            /// Document Sharing.
            /// </summary>
            DocShare               = 0x008,
            /// <summary>
            /// Configuration Management.
            /// </summary>
            Config                 = 0x010,
            /// <summary>
            /// Instant Messaging.
            /// </summary>
            InstantMessaging       = 0x020,
            /// <summary>
            /// Video.
            /// </summary>
            Video                  = 0x040,
            /// <summary>
            /// Presence in MS Office Apps.
            /// </summary>
            PresenceInMSOfficeApps = 0x080,
            /// <summary>
            /// TAPI Events.
            /// </summary>
            TapiEvent              = 0x100,
            /// <summary>
            /// Other GUI messages.
            /// </summary>
            OtherGui               = 0x200,
            /// <summary>
            /// TAPI requests.
            /// </summary>
            TapiReq                = 0x400,
            /// <summary>
            /// Contact
            /// </summary>
            Contact                = 0x800,
            /// <summary>
            /// WorkGroup
            /// </summary>
            WorkGroup              = 0x1000,
            /// <summary>
            /// Every category.
            /// </summary>
            All                    = 0x1FFF,

            // The names that the parts give these categories.
            Flag_Base              = LevelOne,
            /// <summary>
            /// Each alias reuses a value above and adds no new bit, so All (0x1FFF, the thirteen
            /// bits from 0x001 to 0x1000) still covers every category. Enum.Parse accepts alias
            /// names such as "Cas", which maps to Directory. ToString may print any one of the
            /// names that share a value.
            /// </summary>
            kTechnical             = VoiceMail,
            Application            = VoiceMail,
            DEBUG                  = VoiceMail,
            debug                  = VoiceMail,
            audio                  = VoiceMail,
            FRONTEND1              = VoiceMail,
            Minor                  = VoiceMail,
            Cas                    = Directory,
            dbgSvr                 = DocShare,
            CAS                    = Config,
            Settings               = Config,
            SanityFilter           = Config,
            Flag_Policy            = Config,
            PCMUtils               = InstantMessaging,
            ETLAPI                 = InstantMessaging,
            ETLPORT                = InstantMessaging,
            VideoCall              = Video,
            VidRes                 = Video,
            Flag_Popup             = PresenceInMSOfficeApps,
            Debug                  = TapiEvent,
            BCA                    = TapiEvent,
            QuickDialPopup         = OtherGui,
            Verbose                = OtherGui,
            eDefault               = OtherGui,
            eUIDetail              = OtherGui,
            eUILog                 = OtherGui,
            Fast                   = TapiReq,
            Flag_CTI               = TapiReq,
            ContactCard            = Contact,
            BuddyUpdates           = WorkGroup,
        }



        /// <summary>
        /// Stored in the registry as a DWORD and read by a plain cast, so combined bits such as
        /// Errors|Warnings (3) survive the round trip.
        /// </summary>
        [Flags]
        public enum SoftPhoneFlags
        {
            Errors = 1,
            Warnings = 2,
            Informations = 4,
            Functions = 8,
            Asserts = 16,

            /// <summary>
            /// Aliases share the values above and add no bits.
            /// </summary>
            SoftPhoneDbgFlagError = Errors,
            SoftPhoneDbgFlagWarning = Warnings,
            SoftPhoneDbgFlagInfo = Informations,
            SoftPhoneDbgFlagFunction = Functions,
            SoftPhoneDbgFlagAssert = Asserts,

        }


        /// <summary>
        /// If neither case matches, nothing starts; the static constructor always assigns one of
        /// the two values.
        /// </summary>
        public static void StartLogging(string logFileNamePrefix)
        {
            switch (_runningUnder)
            {
                    case RunningUnder.EvroTro:
                    EvroTro.Tracing.CMWin.ShoreTrace.StartLogging(logFileNamePrefix);
                    break;
                case RunningUnder.Outlook:
                    EvroTro.Tracing.OutlookAddIn.ShoreTrace.StartLogging(logFileNamePrefix);
                    break;
            }
        }


        /// <summary>
        /// Both accessors reach the registry through the CMWin trace, so they work in either host
        /// and without StartLogging. The setter also updates the filter copy that the CMWin trace
        /// uses.
        /// </summary>
        public static Flags DebugFlags
        {
            get
            {
                return EvroTro.Tracing.CMWin.ShoreTrace.DebugFlags;
            }
            set
            {
                EvroTro.Tracing.CMWin.ShoreTrace.DebugFlags = value;
            }
        }

        public static SoftPhoneFlags SoftPhoneDebugFlags
        {
            get
            {
                return EvroTro.Tracing.CMWin.ShoreTrace.SoftPhoneDebugFlags;
            }
            set
            {
                EvroTro.Tracing.CMWin.ShoreTrace.SoftPhoneDebugFlags = value;
            }
        }

    /// <summary>
    /// Goes to the CMWin trace's file appender, which exists only after
    /// CMWin.ShoreTrace.StartLogging has run, so it needs the CMWin host to have started logging.
    /// </summary>
    public static long MaxDailyLogFileSize
    {
            get
            {
                return EvroTro.Tracing.CMWin.ShoreTrace.MaxDailyLogFileSize;
            }
            set
            {
                EvroTro.Tracing.CMWin.ShoreTrace.MaxDailyLogFileSize = value;
            }
        }

        public static void TraceLn(string message)
        {

            switch (_runningUnder)
            {
                case RunningUnder.EvroTro:
                    EvroTro.Tracing.CMWin.ShoreTrace.TraceLn(message);
                    break;
                case RunningUnder.Outlook:
                    EvroTro.Tracing.OutlookAddIn.ShoreTrace.TraceLn(message);
                    break;
            }

        }


        /// <summary>
        /// Only the CMWin trace filters by flag; the Outlook branch writes the message whatever the
        /// flag is.
        /// </summary>
        public static void TraceLn(Flags flag, string message)
        {


            switch (_runningUnder)
            {
                case RunningUnder.EvroTro:
                    EvroTro.Tracing.CMWin.ShoreTrace.TraceLn(flag, message);
                    break;
                case RunningUnder.Outlook:
                    EvroTro.Tracing.OutlookAddIn.ShoreTrace.TraceLn(message);
                    break;
            }
        }

        public static void LogToConsole(bool bLog)
        {
            switch (_runningUnder)
            {
                case RunningUnder.EvroTro:
                    EvroTro.Tracing.CMWin.ShoreTrace.LogToConsole(bLog);
                    break;
                case RunningUnder.Outlook:
                    EvroTro.Tracing.OutlookAddIn.ShoreTrace.LogToConsole(bLog);
                    break;
            }
        }

        /// <summary>
        /// Writes the host trace's footer and stops its file appender.
        /// </summary>
        public static void StopLogging()
        {
            switch (_runningUnder)
            {
                case RunningUnder.EvroTro:
                    EvroTro.Tracing.CMWin.ShoreTrace.StopLogging();
                    break;
                case RunningUnder.Outlook:
                    EvroTro.Tracing.OutlookAddIn.ShoreTrace.StopLogging();
                    break;
            }
        }
    }
}

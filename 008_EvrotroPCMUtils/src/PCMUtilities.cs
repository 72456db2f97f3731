using System;
using System.Drawing;
using System.Text;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Helpers shared by the PCM classes and controls: time and tick conversions, formatting of
    /// times and names, and the images for presence, phones and call actions.
    /// </summary>
    public static class PCMUtilities
    {
        static readonly DateTime ms_dtEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // The names the server gives predefined parties, shown as their localized strings.
        static readonly string[] ms_asPredefinedNames =
        {
            "CallerBlocked", "CallerUnknown", "CallerOOA", "CallerUnavailable", "AnonPhone", "RoutingSlipMailbox",
            "DN_AA", "DN_BkpAA", "DN_VM", "DN_VMLogin", "DN_NightBell", "DN_Paging", "DN_Account",
            "DN_LocalAccount", "DN_Conference", "DN_SIP"
        };

        public enum StripChars
        {
            /// <summary>Every ampersand.</summary>
            Ampersand,
            /// <summary>The mnemonic marks: a single ampersand goes, a double one stays as one.</summary>
            MnemonicOnly,
            /// <summary>The mnemonic marks and a trailing colon.</summary>
            MnemonicAndColon
        }

        #region Ticks and times
        /// <summary>
        /// The tick count (Environment.TickCount) at the given time; 0 for none.
        /// </summary>
        public static int DateTimeToTick(DateTime? dt)
        {
            if (!dt.HasValue || dt.Value == default(DateTime))
            {
                return 0;
            }
            return unchecked(Environment.TickCount - (int)(DateTime.Now - dt.Value.ToLocalTime()).TotalMilliseconds);
        }

        public static DateTime TickToDateTime(int nTick)
        {
            return DateTime.Now.AddMilliseconds(-unchecked(Environment.TickCount - nTick));
        }

        /// <summary>
        /// The local time of a server timestamp (milliseconds), taken relative to the timestamp of the
        /// event that carried it, so that a difference between the two clocks does not count.
        /// </summary>
        public static DateTime RelativeCASTimestampToDateTime(long lTimestamp, long lTSEvent)
        {
            if (lTimestamp <= 0)
            {
                return default(DateTime);
            }
            return DateTime.Now.AddMilliseconds(-(lTSEvent - lTimestamp));
        }

        /// <summary>
        /// The time of a server timestamp (milliseconds since 1970, UTC); null for none.
        /// </summary>
        public static DateTime? CASTimestampToDateTimeNullable(long lTimestamp, bool bUtc)
        {
            if (lTimestamp <= 0)
            {
                return null;
            }
            DateTime dt = ms_dtEpoch.AddMilliseconds(lTimestamp);
            return bUtc ? dt : dt.ToLocalTime();
        }

        /// <summary>
        /// A server timestamp as local date and time, or its date or time only.
        /// </summary>
        public static string FormatCASTimestamp(long lTimestamp, bool bDateOnly, bool bTimeOnly)
        {
            DateTime? dt = CASTimestampToDateTimeNullable(lTimestamp, false);
            if (!dt.HasValue)
            {
                return String.Empty;
            }
            if (bDateOnly)
            {
                return dt.Value.ToShortDateString();
            }
            if (bTimeOnly)
            {
                return dt.Value.ToShortTimeString();
            }
            return dt.Value.ToShortDateString() + " " + dt.Value.ToShortTimeString();
        }

        public static string FormatDurationHoursMinsSecs(int nSeconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(nSeconds);
            return String.Format("{0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// The time since the tick, as h:mm:ss (m:ss under an hour).
        /// </summary>
        public static string FormatIntervalSinceTick(int nTick)
        {
            TimeSpan ts = TimeSpan.FromMilliseconds(Math.Max(0, unchecked(Environment.TickCount - nTick)));
            if (ts.TotalHours >= 1)
            {
                return FormatDurationHoursMinsSecs((int)ts.TotalSeconds);
            }
            return String.Format("{0}:{1:00}", ts.Minutes, ts.Seconds);
        }
        #endregion

        #region Text
        public static string GetFormatedDNString(string sName)
        {
            if (Array.IndexOf(ms_asPredefinedNames, sName) >= 0)
            {
                return LocalizableStrings.ResourceManager.GetString(sName, LocalizableStrings.Culture);
            }
            return sName ?? String.Empty;
        }

        public static string Strip(string s, StripChars eStrip)
        {
            if (String.IsNullOrEmpty(s))
            {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '&')
                {
                    sb.Append(s[i]);
                }
                else if (eStrip != StripChars.Ampersand && i + 1 < s.Length && s[i + 1] == '&')
                {
                    sb.Append('&');
                    i++;
                }
            }
            string sResult = sb.ToString();
            if (eStrip == StripChars.MnemonicAndColon)
            {
                sResult = sResult.TrimEnd().TrimEnd(':');
            }
            return sResult;
        }

        public static byte[] RectangleToBytes(Rectangle rect)
        {
            byte[] abBits = new byte[16];
            BitConverter.GetBytes(rect.X).CopyTo(abBits, 0);
            BitConverter.GetBytes(rect.Y).CopyTo(abBits, 4);
            BitConverter.GetBytes(rect.Width).CopyTo(abBits, 8);
            BitConverter.GetBytes(rect.Height).CopyTo(abBits, 12);
            return abBits;
        }

        public static Rectangle RectangleFromBytes(byte[] abBits)
        {
            return new Rectangle(BitConverter.ToInt32(abBits, 0), BitConverter.ToInt32(abBits, 4),
                BitConverter.ToInt32(abBits, 8), BitConverter.ToInt32(abBits, 12));
        }
        #endregion

        #region Images
        public static Image GetArrowUpDown(bool bUp)
        {
            return bUp ? Resources.ArrowUp : Resources.ArrowDown;
        }

        public static Image GetPhoneImage()
        {
            return Resources.action_dial;
        }

        public static Bitmap GetContactImage(ContactItem ci)
        {
            switch (ci.ContactSource)
            {
                case ContactSource.SystemDL:
                    return Resources.system_dl;
                case ContactSource.PersonalDL:
                    return Resources.personal_dl;
                default:
                    return null;
            }
        }

        public static Image GetExtensionPresenceImage(CASPresence ePresence)
        {
            switch (ePresence)
            {
                case CASPresence.Offline: return Resources.pres_offline;
                case CASPresence.RingingCall: return Resources.pres_offer;
                case CASPresence.ReturnedCall: return Resources.pres_offer_returned;
                case CASPresence.ParkedCall:
                case CASPresence.HeldCall: return Resources.pres_held;
                case CASPresence.OnThePhone: return Resources.pres_in_call;
                case CASPresence.ConnectedCall: return Resources.pres_connected;
                case CASPresence.RecordingCall: return Resources.pres_recorded;
                case CASPresence.DND: return Resources.pres_dnd;
                case CASPresence.NonStdCHM:
                case CASPresence.Custom: return Resources.pres_chm;
                case CASPresence.Online: return Resources.pres_online;
                case CASPresence.Away:
                case CASPresence.Idle:
                case CASPresence.BRB:
                case CASPresence.OutToLunch: return Resources.pres_away;
                case CASPresence.Busy: return Resources.pres_busy;
                case CASPresence.WGRingingCall: return Resources.pres_wg_offer;
                case CASPresence.WGParkedCall:
                case CASPresence.WGHeldCall: return Resources.pres_wg_held;
                case CASPresence.WGConnectedCall: return Resources.pres_wg_connected;
                case CASPresence.Unknown: return Resources.pres_unknown;
                default: return Resources.NullImage;
            }
        }

        public static Image GetIMPresenceImage(IMPresenceState eState)
        {
            switch (eState)
            {
                case IMPresenceState.Offline: return Resources.pres_offline;
                case IMPresenceState.Online: return Resources.pres_online;
                case IMPresenceState.Active: return Resources.pres_available;
                case IMPresenceState.Away:
                case IMPresenceState.Idle:
                case IMPresenceState.BeRightBack: return Resources.pres_away;
                case IMPresenceState.Busy:
                case IMPresenceState.InAMeeting: return Resources.pres_busy;
                case IMPresenceState.OnThePhone: return Resources.pres_in_call;
                case IMPresenceState.DND: return Resources.pres_dnd;
                case IMPresenceState.Unknown: return Resources.pres_unknown;
                default: return Resources.NullImage;
            }
        }

        /// <summary>
        /// One image for both presences: the telephony one while the extension is busy with a call
        /// or does not want to be disturbed, else the IM one.
        /// </summary>
        public static Image GetCombinedPresenceImage(CASPresence eTelephony, IMPresenceState eIM)
        {
            switch (eTelephony)
            {
                case CASPresence.RingingCall:
                case CASPresence.ParkedCall:
                case CASPresence.HeldCall:
                case CASPresence.OnThePhone:
                case CASPresence.ConnectedCall:
                case CASPresence.ReturnedCall:
                case CASPresence.RecordingCall:
                case CASPresence.WGRingingCall:
                case CASPresence.WGParkedCall:
                case CASPresence.WGHeldCall:
                case CASPresence.WGConnectedCall:
                case CASPresence.DND:
                    return GetExtensionPresenceImage(eTelephony);
                default:
                    return GetIMPresenceImage(eIM);
            }
        }

        /// <summary>
        /// Which presences to show for a contact, from what it has (an absent state is Null) and what
        /// may be shown; the user's presence display option chooses between both and one combined.
        /// </summary>
        public static PresenceDisplay GetPresenceToDisplay(IMPresenceState eIM, CASPresence eTelephony, bool bAllowTelephonyPresence, bool bShowSipPresence)
        {
            bool bTelephony = bAllowTelephonyPresence && eTelephony != CASPresence.Null;
            bool bIM = bShowSipPresence && eIM != IMPresenceState.Null;
            if (bTelephony && bIM)
            {
                return RegistryData.PresenceDisplayOption == PresenceDisplayOptions.DualPresence ? PresenceDisplay.Both : PresenceDisplay.Combined;
            }
            if (bTelephony)
            {
                return PresenceDisplay.Telephony;
            }
            return bIM ? PresenceDisplay.InstantMessaging : PresenceDisplay.None;
        }

        public static Image GetCallActionImage(CallAction eAction)
        {
            switch (eAction)
            {
                case CallAction.Answer: return Resources.action_answer;
                case CallAction.Transfer: return Resources.action_transfer;
                case CallAction.ToVM: return Resources.action_tovm;
                case CallAction.ToAA: return Resources.action_toaa;
                case CallAction.Conference: return Resources.action_conference;
                case CallAction.Park: return Resources.action_park;
                case CallAction.Hold: return Resources.action_hold;
                case CallAction.HangUp: return Resources.action_hangup;
                case CallAction.Props: return Resources.action_props;
                case CallAction.SendDigits: return Resources.action_digits;
                case CallAction.CentrexFlash: return Resources.action_centrex_flash;
                case CallAction.BargeInOnCall: return Resources.action_barge;
                case CallAction.Video: return Resources.action_video;
                case CallAction.Record: return Resources.action_record_call;
                case CallAction.IM: return Resources.action_im;
                case CallAction.SilentMonitor: return Resources.action_monitor;
                default: return Resources.NullImage;
            }
        }
        #endregion
    }
}

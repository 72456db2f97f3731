/*
 * Turns values of the EvroTro.CAS.Definitions enumeration types into display text through a set of
 * static Format overloads, one per enum type, each a single switch that returns a property of
 * Properties.LocalizableStrings. The compiler picks the overload from the argument's enum type,
 * and the class keeps no state, so calls can come in any order. Only the two AudioPath overloads
 * work together: the two-argument one takes the one-argument result and may strip ampersands from
 * it. Values with no case fall back differently from overload to overload: an empty string, a
 * chosen default entry, an underscore plus the value's name, or an unknown-error text with a hex
 * code. Several overloads read the same resource entries, so changing one entry's text can change
 * the output of more than one overload.
 */
using System.Resources;

using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// The formatter provides strings corresponding to enumeration items.
    /// </summary>
    /// <remarks>
    /// The formatter localizes the EvroTro enumerated data types so that
    /// these strings can be used in GUIs and CPL.
    /// </remarks>
    public static class EnumFormatter
    {
        #region Public functions, PCM globals related

        /// <summary>
        /// Formats the specified CallHandlingMode.
        /// </summary>
        /// <param name="eMode">CHM to be formatted.</param>
        /// <returns></returns>
        public static string Format( CallHandlingMode eMode )
        {
            // The argument is an enum value, so it can never be null; the only unexpected input is
            // a number outside the named members, such as an integer cast to CallHandlingMode.
            // Because every overload takes a different enum, a literal 0, which converts
            // implicitly to any enum type, would make a call like Format(0) ambiguous and it would
            // not compile; callers must pass a typed value.
            switch ( eMode )
            {
                // Each case returns at once, so no case runs on into the next and the switch needs
                // no break statements. Six modes map one-to-one to six CallHandlingMode_ entries;
                // a member without a case here formats as an empty string.
                case CallHandlingMode.Available:
                    return Properties.LocalizableStrings.CallHandlingMode_Available;
                case CallHandlingMode.InAMeeting:
                    return Properties.LocalizableStrings.CallHandlingMode_InAMeeting;
                case CallHandlingMode.OutOfOffice:
                    return Properties.LocalizableStrings.CallHandlingMode_OutOfOffice;
                case CallHandlingMode.Vacation:
                    return Properties.LocalizableStrings.CallHandlingMode_Vacation;
                case CallHandlingMode.Variable:
                    return Properties.LocalizableStrings.CallHandlingMode_Variable;
                // DoNotDisturb reads the entry named CallHandlingMode_DND, whose name is shorter
                // than the member's, so searching the resources for the full member name will not
                // find it.
                case CallHandlingMode.DoNotDisturb:
                    return Properties.LocalizableStrings.CallHandlingMode_DND;
                // An unrecognized mode is reported only through this empty string; no exception is
                // thrown, so a caller that shows the result must be ready for blank text.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats the specified WorkgroupCHM.
        /// </summary>
        /// <param name="eMode">WGCHM to be formatted.</param>
        /// <returns></returns>
        public static string Format( WorkgroupCHM eMode )
        {
            // Four workgroup modes map one-to-one to WorkgroupCHM_ entries; any other value,
            // including an integer cast to WorkgroupCHM, reaches the default and returns an empty
            // string, the same fallback the CallHandlingMode overload uses.
            switch ( eMode )
            {
                case WorkgroupCHM.Custom:
                    return Properties.LocalizableStrings.WorkgroupCHM_Custom;
                case WorkgroupCHM.Holiday:
                    return Properties.LocalizableStrings.WorkgroupCHM_Holiday;
                case WorkgroupCHM.OffHours:
                    return Properties.LocalizableStrings.WorkgroupCHM_OffHours;
                case WorkgroupCHM.OnHours:
                    return Properties.LocalizableStrings.WorkgroupCHM_OnHours;
                default:
                    // Callers that join this text with other labels get nothing for an unknown
                    // mode, not a placeholder.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats the specified EvrotroPhoneState
        /// </summary>
        /// <param name="eState"></param>
        /// <returns></returns>
        public static string Format( EvroTro.CAS.Definitions.EvrotroPhoneState eState )
        {
            // The parameter and the case labels name EvrotroPhoneState with its full namespace,
            // although the file already imports EvroTro.CAS.Definitions. Fourteen states each
            // return their own EvrotroPhoneState_ entry, and any other value returns an empty
            // string.
            switch ( eState )
            {
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Busy:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Busy;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.CollectionDisabled:
                    return Properties.LocalizableStrings.EvrotroPhoneState_CollectionDisabled;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Dialing:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Dialing;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Established:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Established;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.ExternalDialtone:
                    return Properties.LocalizableStrings.EvrotroPhoneState_ExternalDialtone;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Intercept:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Intercept;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.InternalDialtone:
                    return Properties.LocalizableStrings.EvrotroPhoneState_InternalDialtone;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.OffHook:
                    return Properties.LocalizableStrings.EvrotroPhoneState_OffHook;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.OnHook:
                    return Properties.LocalizableStrings.EvrotroPhoneState_OnHook;
                // Other is a named member with its own text, separate from the default branch:
                // EvrotroPhoneState.Other gives EvrotroPhoneState_Other, while a value with no
                // case gives "".
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Other:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Other;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Proceeding:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Proceeding;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Reorder:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Reorder;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.RingBack:
                    return Properties.LocalizableStrings.EvrotroPhoneState_RingBack;
                case EvroTro.CAS.Definitions.EvrotroPhoneState.Ringing:
                    return Properties.LocalizableStrings.EvrotroPhoneState_Ringing;
                default:
                    // As with the call handling modes, a phone state added to the enum but not
                    // listed here formats as blank text.
                    return string.Empty;
            }
        }

        #endregion

        #region Public functions, Softphone related

        /// <summary>
        /// Formats the specified AudioPath for display. This override provides a method
        /// to override the default AudioPath_Speaker text with one having the button
        /// quip removed (i.e. '&'. This may be necessary for display in a label whose
        /// property 'UseMnemonic' is false.
        /// </summary>
        /// <param name="eAudioPath">Enumerated AudioPath constant</param>
        /// <param name="bRemoveAmp">bool to indicate if buiton quip should be removed.</param>
        /// <returns>Localized string for AudioPath_</returns>
        public static string Format(AudioPath eAudioPath, bool bRemoveAmp)
        {
            // Calls the single-argument overload first, so both overloads share one mapping,
            // including its fallback to the speaker text for an unknown path, and always start
            // from the same base string.
            string audioPath = Format(eAudioPath);

            // remove button quip if requested ( override the default AMP formatting )
            if (bRemoveAmp)
            {
                // String.Replace with a null replacement removes every "&", not only the first:
                // "Spea&ker" becomes "Speaker". A doubled "&&", which a label with mnemonics
                // turned on draws as one literal ampersand, is removed completely, so "A&&B"
                // becomes "AB". When bRemoveAmp is false, the text comes back unchanged,
                // ampersands included.
                audioPath = audioPath.Replace("&", null);
            }

            // The stripping changes only the returned copy; the single-argument overload still
            // returns the text with its ampersands on later calls.
            return audioPath;
        }

        /// <summary>
        /// Formats the specified AudioPath for display.
        /// </summary>
        /// <param name="eAudioPath">Enumerated AudioPath constant</param>
        /// <returns>Localized string for AudioPath_</returns>
        public static string Format(AudioPath eAudioPath)
        {
            // Four paths map to their own AudioPath_ entries. Unlike most overloads here, an
            // unlisted value does not give an empty string: the default returns the same entry as
            // AudioPath.Speaker, so from the text alone a caller cannot tell an unknown path from
            // the speaker.
            switch (eAudioPath)
            {
                case AudioPath.Headset:
                    return Properties.LocalizableStrings.AudioPath_Headset;

                case AudioPath.Speaker:
                    // Speaker and the default branch read the same AudioPath_Speaker entry, so
                    // changing that text relabels both the speaker and every unrecognized path.
                    return Properties.LocalizableStrings.AudioPath_Speaker;

                case AudioPath.WirelessHeadset:
                    return Properties.LocalizableStrings.AudioPath_WirelessHeadset;

                // Bluetooth and WirelessHeadset keep separate entries, so the two wireless paths
                // stay distinguishable in the display.
                case AudioPath.Bluetooth:
                    return Properties.LocalizableStrings.AudioPath_Bluetooth;

                default:
                    // Because this branch repeats the Speaker entry, the ampersand removal in the
                    // two-argument overload also applies to unknown paths.
                    return Properties.LocalizableStrings.AudioPath_Speaker;
            }
        }

        #endregion

        #region Public functions, User, multiple products

        /// <summary>
        /// Formats the specified presence display option.
        /// </summary>
        /// <param name="ePresenceDispOpt">The presence display option to be formatted.</param>
        /// <returns></returns>
        public static string Format( PresenceDisplayOptions ePresenceDispOpt )
        {
            // DualPresence and the default branch both return PresenceDisyOpt_Both, so an unlisted
            // option shows as if dual presence were chosen. The resource names use the prefix
            // PresenceDisyOpt exactly as written, and CombinedPresence reads the entry ending in
            // OneTelephonyOrIM rather than one named after the member.
            switch ( ePresenceDispOpt )
            {
                case PresenceDisplayOptions.DualPresence:
                    return Properties.LocalizableStrings.PresenceDisyOpt_Both;
                case PresenceDisplayOptions.LeastAvailable:
                    return Properties.LocalizableStrings.PresenceDisyOpt_Least;
                case PresenceDisplayOptions.MostAvailable:
                    return Properties.LocalizableStrings.PresenceDisyOpt_Most;
                case PresenceDisplayOptions.CombinedPresence:
                    return Properties.LocalizableStrings.PresenceDisyOpt_OneTelephonyOrIM;
                default:
                    // This overload never falls back to an empty string; any out-of-range value
                    // reads as the dual-presence option.
                    return Properties.LocalizableStrings.PresenceDisyOpt_Both;
            }
        }

        /// <summary>
        /// Formats the specified buddy list default action.
        /// </summary>
        /// <param name="eBuddyListDefaultAction">Default action to be formatted.</param>
        /// <returns></returns>
        public static string Format( BuddyListDefaultAction eBuddyListDefaultAction )
        {
            // Only two actions are listed. InstantMessaging and any unlisted value both return
            // BuddyListDefaultAction_IM, so this overload never falls back to an empty string, and
            // an unknown action reads the same as instant messaging.
            switch ( eBuddyListDefaultAction )
            {
                case BuddyListDefaultAction.InstantMessaging:
                    return Properties.LocalizableStrings.BuddyListDefaultAction_IM;
                case BuddyListDefaultAction.Call:
                    return Properties.LocalizableStrings.BuddyListDefaultAction_Call;
                default:
                    // Adding a third buddy list action without a case here would show it as
                    // instant messaging, not as blank text.
                    return Properties.LocalizableStrings.BuddyListDefaultAction_IM;
            }
        }

        /// <summary>
        /// Formats the specified PCM action.
        /// </summary>
        /// <param name="eAction">The action to be formatted.</param>
        /// <returns></returns>
        public static string Format( PCMAction eAction )
        {
            // Each member returns the PCMAction-prefixed entry with the same name, apart from one
            // case noted below. An unlisted value returns PCMActionDefault, the same text as
            // PCMAction.Default, so a member with no case shows as the default action rather than
            // as blank text.
            switch ( eAction )
            {
                // The Answer, Park, Hold, HangUp, IM, Email, BargeIntoMonitored, CentrexFlash,
                // MakeVideoCall, SendDigits, EditNote, ShowProps, ToAA and ToVM entries are also
                // read by the CallAction overload further down, so editing one of those texts
                // changes both outputs.
                case PCMAction.AMon:
                    return Properties.LocalizableStrings.PCMActionAMon;
                case PCMAction.Answer:
                    return Properties.LocalizableStrings.PCMActionAnswer;
                case PCMAction.BargeIn:
                    return Properties.LocalizableStrings.PCMActionBargeIn;
                case PCMAction.BargeIntoMonitored:
                    return Properties.LocalizableStrings.PCMActionBargeIntoMonitored;
                case PCMAction.CentrexFlash:
                    return Properties.LocalizableStrings.PCMActionCentrexFlash;
                case PCMAction.ConferenceBlind:
                    return Properties.LocalizableStrings.PCMActionConferenceBlind;
                case PCMAction.ConferenceConsult:
                    return Properties.LocalizableStrings.PCMActionConferenceConsult;
                case PCMAction.ConferenceIntercom:
                    return Properties.LocalizableStrings.PCMActionConferenceIntercom;
                // PCMAction.Default and the default branch return the same entry, so the text
                // alone cannot tell a real Default from an unrecognized value.
                case PCMAction.Default:
                    return Properties.LocalizableStrings.PCMActionDefault;
                case PCMAction.DefaultDispatchIM:
                    return Properties.LocalizableStrings.PCMActionDefaultDispatchIM;
                case PCMAction.DefaultDispatchVoice:
                    return Properties.LocalizableStrings.PCMActionDefaultDispatchVoice;
                case PCMAction.EditNote:
                    return Properties.LocalizableStrings.PCMActionEditNote;
                case PCMAction.Email:
                    return Properties.LocalizableStrings.PCMActionEmail;
                case PCMAction.HangUp:
                    return Properties.LocalizableStrings.PCMActionHangUp;
                case PCMAction.Hold:
                    return Properties.LocalizableStrings.PCMActionHold;
                case PCMAction.IM:
                    return Properties.LocalizableStrings.PCMActionIM;
                case PCMAction.IntercomPage:
                    return Properties.LocalizableStrings.PCMActionIntercomPage;
                case PCMAction.MakeCall:
                    return Properties.LocalizableStrings.PCMActionMakeCall;
                case PCMAction.MakeCallToMailbox:
                    return Properties.LocalizableStrings.PCMActionMakeCallToMailbox;
                case PCMAction.MakeVideoCall:
                    return Properties.LocalizableStrings.PCMActionMakeVideoCall;
                case PCMAction.None:
                    // None has its own entry, separate from Default; to show "no action", a caller
                    // must pass None, because unlisted values produce the Default text instead.
                    return Properties.LocalizableStrings.PCMActionNone;
                case PCMAction.OverheadPage:
                    return Properties.LocalizableStrings.PCMActionOverheadPage;
                case PCMAction.Park:
                    return Properties.LocalizableStrings.PCMActionPark;
                case PCMAction.ParkAndPage:
                    return Properties.LocalizableStrings.PCMActionParkAndPage;
                case PCMAction.Pickup:
                    return Properties.LocalizableStrings.PCMActionPickup;
                case PCMAction.PickupNightBell:
                    return Properties.LocalizableStrings.PCMActionPickupNightBell;
                case PCMAction.PickupOrUnpark:
                    return Properties.LocalizableStrings.PCMActionPickupOrUnpark;
                case PCMAction.QMon:
                    return Properties.LocalizableStrings.PCMActionQMon;
                case PCMAction.Record:
                    return Properties.LocalizableStrings.PCMActionRecord;
                case PCMAction.SendDigits:
                    return Properties.LocalizableStrings.PCMActionSendDigits;
                case PCMAction.ShareDocs:
                    return Properties.LocalizableStrings.PCMActionShareDocs;
                case PCMAction.ShowProps:
                    return Properties.LocalizableStrings.PCMActionShowProps;
                case PCMAction.SilentMonitor:
                    return Properties.LocalizableStrings.PCMActionSilentMonitor;
                case PCMAction.StopRecord:
                    return Properties.LocalizableStrings.PCMActionStopRecord;
                case PCMAction.ToAA:
                    return Properties.LocalizableStrings.PCMActionToAA;
                case PCMAction.ToVM:
                    return Properties.LocalizableStrings.PCMActionToVM;
                case PCMAction.TransferBlind:
                    return Properties.LocalizableStrings.PCMActionTransferBlind;
                case PCMAction.TransferConsult:
                    return Properties.LocalizableStrings.PCMActionTransferConsult;
                case PCMAction.TransferIntercom:
                    return Properties.LocalizableStrings.PCMActionTransferIntercom;
                case PCMAction.TransferToMailbox:
                    return Properties.LocalizableStrings.PCMActionTransferToMailbox;
                case PCMAction.TransferWhisperPage:
                    return Properties.LocalizableStrings.PCMActionTransferWhisperPage;
                case PCMAction.Unpark:
                    return Properties.LocalizableStrings.PCMActionUnpark;
                case PCMAction.WhisperPage:
                    return Properties.LocalizableStrings.PCMActionWhisperPage;
                case PCMAction.MakeHotlineCall:
                    // MakeHotlineCall is the only case in this switch whose resource name is not
                    // the member name with the PCMAction prefix; it reads PCMActionHotline.
                    return Properties.LocalizableStrings.PCMActionHotline;
                case PCMAction.SilentCoach:
                    return Properties.LocalizableStrings.PCMActionSilentCoach;
                case PCMAction.CompleteTransfer:
                    return Properties.LocalizableStrings.PCMActionCompleteTransfer;
                case PCMAction.CompleteConference:
                    return Properties.LocalizableStrings.PCMActionCompleteConference;
                default:
                    // The fallback repeats the PCMAction.Default branch, so out-of-range numbers
                    // cast to PCMAction still produce a nonempty label whenever that entry has
                    // text.
                    return Properties.LocalizableStrings.PCMActionDefault;
            }
        }

        /// <summary>
        /// Formats the specified CASPresence to the appropriate string.
        /// </summary>
        /// <param name="eExtnPresenceState">State of the extension.</param>
        /// <returns></returns>
        public static string Format( CASPresence eExtnPresenceState )
        {
            // Several presence states share a text: the plain and WG-prefixed forms of ringing,
            // parked and held calls read the same entry, and five call-related states all read as
            // on the phone. Offline, DND, NonStdCHM and Online each have their own entry, and any
            // other value returns an empty string.
            switch ( eExtnPresenceState )
            {
                case CASPresence.Offline:
                    return Properties.LocalizableStrings.ExtnPresenceState_Offline;
                case CASPresence.RingingCall:
                case CASPresence.WGRingingCall:
                    // RingingCall and WGRingingCall share one case, so a workgroup ringing call
                    // shows exactly the same text as a personal one; the same holds for the parked
                    // and held pairs below.
                    return Properties.LocalizableStrings.ExtnPresenceState_Ringing;
                case CASPresence.ParkedCall:
                case CASPresence.WGParkedCall:
                    return Properties.LocalizableStrings.ExtnPresenceState_Parked;
                case CASPresence.HeldCall:
                case CASPresence.WGHeldCall:
                    return Properties.LocalizableStrings.ExtnPresenceState_Held;
                case CASPresence.OnThePhone:
                case CASPresence.ConnectedCall:
                case CASPresence.ReturnedCall:
                case CASPresence.WGConnectedCall:
                case CASPresence.RecordingCall:
                    // OnThePhone, ConnectedCall, ReturnedCall, WGConnectedCall and RecordingCall
                    // all return ExtnPresenceState_OnThePhone. The IMPresenceState overload
                    // returns the same entry for IMPresenceState.OnThePhone, so both kinds of
                    // presence share one text.
                    return Properties.LocalizableStrings.ExtnPresenceState_OnThePhone;
                case CASPresence.DND:
                    return Properties.LocalizableStrings.ExtnPresenceState_DoNotDisturb;
                case CASPresence.NonStdCHM:
                    // NonStdCHM is shown with the Busy entry; no other CASPresence member reaches
                    // ExtnPresenceState_Busy.
                    return Properties.LocalizableStrings.ExtnPresenceState_Busy;
                case CASPresence.Online:
                    return Properties.LocalizableStrings.ExtnPresenceState_Online;
                default:
                    // Unlike the IM presence overload below, which falls back to an unknown-state
                    // text, an unlisted extension presence yields an empty string.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats the specified IM presence state.
        /// </summary>
        /// <param name="eState">The IM presence state to be formatted.</param>
        /// <returns></returns>
        public static string Format( IMPresenceState eState )
        {
            // Three IM states borrow entries from other groups: Away returns
            // CallHandlingMode_Vacation, OnThePhone returns ExtnPresenceState_OnThePhone, and
            // InAMeeting returns CallHandlingMode_InAMeeting. Editing those entries changes this
            // overload's output as well as the CallHandlingMode or CASPresence overload that also
            // reads them.
            switch ( eState )
            {
                case IMPresenceState.Away:
                    // An IM user marked Away is shown with the same text the CallHandlingMode
                    // overload gives CallHandlingMode.Vacation.
                    return Properties.LocalizableStrings.CallHandlingMode_Vacation;
                case IMPresenceState.BeRightBack:
                    return Properties.LocalizableStrings.IMPresenceBeRightBack;
                case IMPresenceState.Busy:
                    return Properties.LocalizableStrings.IMPresenceBusy;
                case IMPresenceState.Idle:
                    return Properties.LocalizableStrings.IMPresenceIdle;
                case IMPresenceState.Offline:
                    return Properties.LocalizableStrings.IMPresenceOffline;
                case IMPresenceState.Online:
                    return Properties.LocalizableStrings.IMPresenceOnline;
                case IMPresenceState.OnThePhone:
                    return Properties.LocalizableStrings.ExtnPresenceState_OnThePhone;
                case IMPresenceState.InAMeeting:
                    return Properties.LocalizableStrings.CallHandlingMode_InAMeeting;
                case IMPresenceState.DND:
                    return Properties.LocalizableStrings.IMPresenceDND;
                case IMPresenceState.Unknown:
                default:
                    // Unknown shares the default label, so IMPresenceState.Unknown and any
                    // unlisted or out-of-range value both return IMPresenceUnknown; this overload
                    // never falls back to an empty string.
                    return Properties.LocalizableStrings.IMPresenceUnknown;
            }
        }

        /// <summary>
        /// Formats the specified WG agent state.
        /// </summary>
        /// <param name="eWGAgentState">The WG agent state to be formatted.</param>
        /// <returns></returns>
        public static string Format( WGAgentState eWGAgentState )
        {
            // Three agent states map to WGAgt entries. Any other value, including an integer cast
            // to WGAgentState, returns an empty string.
            switch ( eWGAgentState )
            {
                case WGAgentState.LoggedIn:
                    return Properties.LocalizableStrings.WGAgtLoggedIn;
                case WGAgentState.LoggedOut:
                    return Properties.LocalizableStrings.WGAgtLoggedOut;
                case WGAgentState.WrapUp:
                    return Properties.LocalizableStrings.WGAgtWrapUp;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats the specified CallState
        /// </summary>
        /// <param name="eState"></param>
        /// <returns></returns>
        public static string Format( EvroTro.CAS.Definitions.CallState eState )
        {
            // Many call states share a text: AlertingOutbound, Alerting and IMOffering read as
            // offering; Proceeding and Hooking as proceeding; Connected and ModemPool as
            // connected; Conferenced and Waiting as conferenced; OnHold and RestrictedHold as on
            // hold. Code that needs the exact state must compare the enum value, not the returned
            // text.
            switch ( eState )
            {
                case EvroTro.CAS.Definitions.CallState.AlertingOutbound:
                case EvroTro.CAS.Definitions.CallState.Alerting:
                case EvroTro.CAS.Definitions.CallState.IMOffering:
                    // The three alerting and offering states share CallStateOffering, so which of
                    // them occurred cannot be seen from the displayed text.
                    return Properties.LocalizableStrings.CallStateOffering;
                case EvroTro.CAS.Definitions.CallState.Dialtone:
                    return Properties.LocalizableStrings.CallStateDialTone;
                case EvroTro.CAS.Definitions.CallState.Proceeding:
                case EvroTro.CAS.Definitions.CallState.Hooking:
                    return Properties.LocalizableStrings.CallStateProceeding;
                case EvroTro.CAS.Definitions.CallState.Ringback:
                    return Properties.LocalizableStrings.CallStateRingback;
                case EvroTro.CAS.Definitions.CallState.Busy:
                    return Properties.LocalizableStrings.CallStateBusy;
                case EvroTro.CAS.Definitions.CallState.AllTrunksBusy:
                    return Properties.LocalizableStrings.CallStateAllTrunksBusy;
                case EvroTro.CAS.Definitions.CallState.Reorder:
                    return Properties.LocalizableStrings.CallStateReorder;
                case EvroTro.CAS.Definitions.CallState.Intercept:
                    return Properties.LocalizableStrings.CallStateIntercept;
                case EvroTro.CAS.Definitions.CallState.Connected:
                case EvroTro.CAS.Definitions.CallState.ModemPool:
                    // ModemPool shows as an ordinary connected call.
                    return Properties.LocalizableStrings.CallStateConnected;
                case EvroTro.CAS.Definitions.CallState.RemoteHold:
                    return Properties.LocalizableStrings.CallStateRemoteHold;
                case EvroTro.CAS.Definitions.CallState.WhisperPage:
                    return Properties.LocalizableStrings.CallStateWhisperPage;
                case EvroTro.CAS.Definitions.CallState.Muted:
                    return Properties.LocalizableStrings.CallStateMuted;
                case EvroTro.CAS.Definitions.CallState.Conferenced:
                case EvroTro.CAS.Definitions.CallState.Waiting:
                    // Waiting falls in with Conferenced and so shows the conferenced text rather
                    // than one of its own.
                    return Properties.LocalizableStrings.CallStateConferenced;
                case EvroTro.CAS.Definitions.CallState.Parked:
                    return Properties.LocalizableStrings.CallStateParked;
                case EvroTro.CAS.Definitions.CallState.OnHold:
                case EvroTro.CAS.Definitions.CallState.RestrictedHold:
                    // RestrictedHold shares CallStateOnHold with OnHold, while OnHoldPendingConf
                    // and OnHoldPendingTransfer below keep separate entries.
                    return Properties.LocalizableStrings.CallStateOnHold;
                case EvroTro.CAS.Definitions.CallState.OnHoldPendingConf:
                    return Properties.LocalizableStrings.CallStateOnHoldPendingConf;
                case EvroTro.CAS.Definitions.CallState.OnHoldPendingTransfer:
                    return Properties.LocalizableStrings.CallStateOnHoldPendingTransfer;
                case EvroTro.CAS.Definitions.CallState.ProceedingPickup:
                    return Properties.LocalizableStrings.CallStateProceedingPickup;
                case EvroTro.CAS.Definitions.CallState.ProceedingUnpark:
                    return Properties.LocalizableStrings.CallStateProceedingUnpark;
                case EvroTro.CAS.Definitions.CallState.Idle:
                    return Properties.LocalizableStrings.CallStateIdle;
                case EvroTro.CAS.Definitions.CallState.ConnectedQueuedOnWG:
                    return Properties.LocalizableStrings.CallStateConnectedQueuedOnWG;
                case EvroTro.CAS.Definitions.CallState.HoldSetupSilentMon:
                    return Properties.LocalizableStrings.CallStateHoldSetupSilentMon;
                case EvroTro.CAS.Definitions.CallState.Reserved:
                    return Properties.LocalizableStrings.CallStateReserved;
                case EvroTro.CAS.Definitions.CallState.Wrapup:
                    return Properties.LocalizableStrings.CallStateWrapup;
                case EvroTro.CAS.Definitions.CallState.Disconnected:
                    return Properties.LocalizableStrings.CallStateDisconnected;
                default:
                    // The default returns CallStateUnknown rather than an empty string, so a state
                    // added to the enum without a case here still shows the unknown-state text.
                    return Properties.LocalizableStrings.CallStateUnknown;
            }
        }

        /// <summary>
        /// Formats the specified Call Action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public static string Format(CallAction action)
        {
            // Most actions reuse PCMAction-prefixed entries shared with the PCMAction overload.
            // Transfer, Conference, PresecechangeAlert, BridgeConference, Wrapup, ExtendWrapup and
            // EndWrapup read entries that the PCMAction overload never uses.
            switch (action)
            {
                case CallAction.Answer:
                    return Properties.LocalizableStrings.PCMActionAnswer;
                case CallAction.Transfer:
                    // CallAction.Transfer reads PCMActionTransfer, a single generic entry, whereas
                    // the PCMAction overload only reads the blind, consult, intercom, mailbox and
                    // whisper variants.
                    return Properties.LocalizableStrings.PCMActionTransfer;
                case CallAction.Conference:
                    return Properties.LocalizableStrings.PCMActionConference;
                case CallAction.Park:
                    return Properties.LocalizableStrings.PCMActionPark;
                case CallAction.Hold:
                    return Properties.LocalizableStrings.PCMActionHold;
                case CallAction.HangUp:
                    return Properties.LocalizableStrings.PCMActionHangUp;
                case CallAction.IM:
                    return Properties.LocalizableStrings.PCMActionIM;
                case CallAction.Email:
                    return Properties.LocalizableStrings.PCMActionEmail;
                case CallAction.BargeIntoMonitored:
                    return Properties.LocalizableStrings.PCMActionBargeIntoMonitored;
                case CallAction.CentrexFlash:
                    return Properties.LocalizableStrings.PCMActionCentrexFlash;
                case CallAction.MakeVideoCall:
                    return Properties.LocalizableStrings.PCMActionMakeVideoCall;
                case CallAction.SendDigits:
                    return Properties.LocalizableStrings.PCMActionSendDigits;
                case CallAction.EditNote:
                    return Properties.LocalizableStrings.PCMActionEditNote;
                case CallAction.ShowProps:
                    return Properties.LocalizableStrings.PCMActionShowProps;
                case CallAction.ToAA:
                    return Properties.LocalizableStrings.PCMActionToAA;
                case CallAction.ToVM:
                    return Properties.LocalizableStrings.PCMActionToVM;
                case CallAction.PresecechangeAlert:
                    // The member and its resource are both spelled PresecechangeAlert, as written;
                    // a search for the dictionary spelling will miss them.
                    return Properties.LocalizableStrings.PCMActionPresecechangeAlert;
                case CallAction.BridgeConference:
                    return Properties.LocalizableStrings.PCMActionBridgeConference;
                case CallAction.Wrapup:
                    return Properties.LocalizableStrings.PCMActionWrapup;
                case CallAction.ExtendWrapup:
                    return Properties.LocalizableStrings.PCMActionExtendWrapup;
                case CallAction.EndWrapup:
                    return Properties.LocalizableStrings.PCMActionEndWrapup;
                default:
                    // Unlike any other overload, this fallback is not a resource text: it is an
                    // underscore followed by the enum's ToString output. For an undefined value 42
                    // of a non-flags enum, that gives "_" + "42" = "_42". The string is built anew
                    // on each call and is not localized.
                    return "_" + action.ToString();
            }
        }

        /// <summary>
        /// Formats the specified routing reason.
        /// </summary>
        /// <param name="eReason">The reason to be formatted.</param>
        /// <returns></returns>
        public static string Format( EvroTro.CAS.Definitions.RoutingReason eReason )
        {
            // Three pairs of reasons share a text (Record with Recorded, Called with
            // SimulMediaCalling, Originated with SimulMediaOriginating), and JoinedConference with
            // Transferred shares a fourth. NULL and Unknown are named members with their own
            // entries, separate from the default branch, which returns an empty string.
            switch ( eReason )
            {
                case EvroTro.CAS.Definitions.RoutingReason.RecordStop:
                    return Properties.LocalizableStrings.RouteReasonRecordStop;
                case EvroTro.CAS.Definitions.RoutingReason.Record:
                case EvroTro.CAS.Definitions.RoutingReason.Recorded:
                    return Properties.LocalizableStrings.RouteReasonRecord;
                case EvroTro.CAS.Definitions.RoutingReason.Disconnect:
                    return Properties.LocalizableStrings.RouteReasonDisconnect;
                case EvroTro.CAS.Definitions.RoutingReason.Terminated:
                    return Properties.LocalizableStrings.RouteReasonTerminated;
                case EvroTro.CAS.Definitions.RoutingReason.PCMToAcc:
                    return Properties.LocalizableStrings.RouteReasonPcmToAcc;
                case EvroTro.CAS.Definitions.RoutingReason.NULL:
                    // RoutingReason.NULL is an enum member, not a null reference; it returns
                    // RouteReasonNull, while a value with no case at all returns "".
                    return Properties.LocalizableStrings.RouteReasonNull;
                case EvroTro.CAS.Definitions.RoutingReason.Directed:
                    return Properties.LocalizableStrings.RouteReasonDirected;
                case EvroTro.CAS.Definitions.RoutingReason.Busy:
                    return Properties.LocalizableStrings.RouteReasonBusy;
                case EvroTro.CAS.Definitions.RoutingReason.FwdNoAnswer:
                    return Properties.LocalizableStrings.RouteReasonFwdNoAnswer;
                case EvroTro.CAS.Definitions.RoutingReason.FwdAuto:
                    return Properties.LocalizableStrings.RouteReasonFwdAuto;
                case EvroTro.CAS.Definitions.RoutingReason.Pickup:
                    return Properties.LocalizableStrings.RouteReasonPickup;
                case EvroTro.CAS.Definitions.RoutingReason.Unpark:
                    return Properties.LocalizableStrings.RouteReasonUnpark;
                case EvroTro.CAS.Definitions.RoutingReason.Redirect:
                    return Properties.LocalizableStrings.RouteReasonRedirect;
                case EvroTro.CAS.Definitions.RoutingReason.Completed:
                    return Properties.LocalizableStrings.RouteReasonCompleted;
                case EvroTro.CAS.Definitions.RoutingReason.Transfer:
                    return Properties.LocalizableStrings.RouteReasonTransfer;
                case EvroTro.CAS.Definitions.RoutingReason.Reminder:
                    return Properties.LocalizableStrings.RouteReasonReminder;
                case EvroTro.CAS.Definitions.RoutingReason.Unknown:
                    // RoutingReason.Unknown has its own text, so "unknown" appears only when the
                    // reason really is Unknown; out-of-range values give an empty string instead.
                    return Properties.LocalizableStrings.RouteReasonUnknown;
                case EvroTro.CAS.Definitions.RoutingReason.Unavail:
                    return Properties.LocalizableStrings.RouteReasonUnavail;
                case EvroTro.CAS.Definitions.RoutingReason.Intruded:
                    return Properties.LocalizableStrings.RouteReasonIntruded;
                case EvroTro.CAS.Definitions.RoutingReason.Park:
                    return Properties.LocalizableStrings.RouteReasonPark;
                case EvroTro.CAS.Definitions.RoutingReason.Camped:
                    return Properties.LocalizableStrings.RouteReasonCamped;
                case EvroTro.CAS.Definitions.RoutingReason.RouteRequest:
                    return Properties.LocalizableStrings.RouteReasonRouteRequest;
                case EvroTro.CAS.Definitions.RoutingReason.Called:
                case EvroTro.CAS.Definitions.RoutingReason.SimulMediaCalling:
                    // SimulMediaCalling shows exactly like Called, and SimulMediaOriginating below
                    // shows like Originated, so the SimulMedia variants have no text of their own.
                    return Properties.LocalizableStrings.RouteReasonCalled;
                case EvroTro.CAS.Definitions.RoutingReason.Fwd:
                    return Properties.LocalizableStrings.RouteReasonFwd;
                case EvroTro.CAS.Definitions.RoutingReason.Originated:
                case EvroTro.CAS.Definitions.RoutingReason.SimulMediaOriginating:
                    return Properties.LocalizableStrings.RouteReasonOriginated;
                case EvroTro.CAS.Definitions.RoutingReason.Conferenced:
                    return Properties.LocalizableStrings.RouteReasonConferenced;
                case EvroTro.CAS.Definitions.RoutingReason.ParkReturn:
                    return Properties.LocalizableStrings.RouteReasonParkReturn;
                case EvroTro.CAS.Definitions.RoutingReason.SilMon:
                    return Properties.LocalizableStrings.RouteReasonSilMon;
                case EvroTro.CAS.Definitions.RoutingReason.Bargein:
                    return Properties.LocalizableStrings.RouteReasonBargeIn;
                case EvroTro.CAS.Definitions.RoutingReason.MakeMeConf:
                    return Properties.LocalizableStrings.RouteReasonMakeMeConf;
                case EvroTro.CAS.Definitions.RoutingReason.WhisperPage:
                    return Properties.LocalizableStrings.RouteReasonWhisperPage;
                case EvroTro.CAS.Definitions.RoutingReason.Intercom:
                    return Properties.LocalizableStrings.RouteReasonIntercom;
                case EvroTro.CAS.Definitions.RoutingReason.WhisperCoach:
                    return Properties.LocalizableStrings.RouteReasonWhisperCoach;
                case EvroTro.CAS.Definitions.RoutingReason.JoinedConference: //fall through
                case EvroTro.CAS.Definitions.RoutingReason.Transferred:
                    // Transferred reads RouteReasonJoinedConference, so a transferred call and one
                    // that joined a conference show the same reason text.
                    return Properties.LocalizableStrings.RouteReasonJoinedConference;
                case EvroTro.CAS.Definitions.RoutingReason.RingAllAnswered:
                    return Properties.LocalizableStrings.RouteReasonRingAllAnswered;
                case EvroTro.CAS.Definitions.RoutingReason.RingAllCallMove:
                    return Properties.LocalizableStrings.RouteReasonRingAllCallMove;
                default:
                    // RingAllAnswered and RingAllCallMove above are the last listed reasons; any
                    // other value, including one added to the enum later, shows as blank text.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats the specified function identifier.
        /// </summary>
        /// <param name="eFunction">The function identifier.</param>
        /// <returns></returns>
        public static string Format( FunctionID eFunction )
        {
            // Each member returns the FunctionID_-prefixed entry with the same name, apart from
            // the one case noted below. An unlisted value returns an empty string, so a function
            // with no case formats as blank text.
            switch ( eFunction )
            {
                case FunctionID.AddModifyContact:
                    return Properties.LocalizableStrings.FunctionID_AddModifyContact;
                case FunctionID.AgentLogin:
                    return Properties.LocalizableStrings.FunctionID_AgentLogin;
                case FunctionID.AgentLogout:
                    return Properties.LocalizableStrings.FunctionID_AgentLogout;
                case FunctionID.AgentWrapUp:
                    return Properties.LocalizableStrings.FunctionID_AgentWrapUp;
                case FunctionID.Answer:
                    return Properties.LocalizableStrings.FunctionID_Answer;
                case FunctionID.AssignToLastExternalNoOAE:
                    return Properties.LocalizableStrings.FunctionID_AssignToLastExternalNoOAE; 
                case FunctionID.AutomaticConference:
                    return Properties.LocalizableStrings.FunctionID_AutomaticConference;
                case FunctionID.BargeIn:
                    return Properties.LocalizableStrings.FunctionID_BargeIn;
                case FunctionID.BlindTransfer:
                    return Properties.LocalizableStrings.FunctionID_BlindTransfer;
                case FunctionID.BridgedCallAppearance:
                    return Properties.LocalizableStrings.FunctionID_BridgedCallAppearance;
                case FunctionID.CentrexFlash:
                    return Properties.LocalizableStrings.FunctionID_CentrexFlash;
                case FunctionID.ChangeCHM:
                    return Properties.LocalizableStrings.FunctionID_ChangeCHM;
                case FunctionID.Conference:
                    return Properties.LocalizableStrings.FunctionID_Conference;
                case FunctionID.ConsultativeConference:
                    return Properties.LocalizableStrings.FunctionID_ConsultativeConference;
                case FunctionID.ConsultativeTransfer:
                    return Properties.LocalizableStrings.FunctionID_ConsultativeTransfer;
                case FunctionID.DialMailbox:
                    return Properties.LocalizableStrings.FunctionID_DialMailbox;
                case FunctionID.DialNumberSpeedDial:
                    return Properties.LocalizableStrings.FunctionID_DialNumberSpeedDial;
                case FunctionID.EasyrunAnswerCCCall:
                    return Properties.LocalizableStrings.FunctionID_EasyrunAnswerCCCall;
                case FunctionID.EasyrunEndWrapUp:
                    return Properties.LocalizableStrings.FunctionID_EasyrunEndWrapUp;
                case FunctionID.EasyrunExtendWrapUp:
                    return Properties.LocalizableStrings.FunctionID_EasyrunExtendWrapUp;
                case FunctionID.EasyrunLoginLogoutGroup:
                    return Properties.LocalizableStrings.FunctionID_EasyrunLoginLogoutGroup;
                case FunctionID.EasyrunLoginLogoutPrimaryGroups:
                    // EasyrunLoginLogoutPrimaryGroups reads FunctionID_EasyrunLoginPrimaryGroups,
                    // the only case here whose resource name leaves out part of the member name;
                    // EasyrunLogoutPrimaryGroups, two cases below, has its own entry.
                    return Properties.LocalizableStrings.FunctionID_EasyrunLoginPrimaryGroups;
                case FunctionID.EasyrunLogoutGroup:
                    return Properties.LocalizableStrings.FunctionID_EasyrunLogoutGroup;
                case FunctionID.EasyrunLogoutPrimaryGroups:
                    return Properties.LocalizableStrings.FunctionID_EasyrunLogoutPrimaryGroups;
                case FunctionID.EasyrunReinsertBusyCall:
                    return Properties.LocalizableStrings.FunctionID_EasyrunReinsertBusyCall;
                case FunctionID.EasyrunReinsertTermCall:
                    return Properties.LocalizableStrings.FunctionID_EasyrunReinsertTermCall;
                case FunctionID.EasyrunReinsertUnansweredCall:
                    return Properties.LocalizableStrings.FunctionID_EasyrunReinsertUnansweredCall;
                case FunctionID.EasyrunReleaseWithCode:
                    return Properties.LocalizableStrings.FunctionID_EasyrunReleaseWithCode;
                case FunctionID.EasyrunResumeRelease:
                    return Properties.LocalizableStrings.FunctionID_EasyrunResumeRelease;
                case FunctionID.EasyrunRunCCApp:
                    return Properties.LocalizableStrings.FunctionID_EasyrunRunCCApp;
                case FunctionID.EasyrunSetAgentID:
                    return Properties.LocalizableStrings.FunctionID_EasyrunSetAgentID;
                case FunctionID.EasyrunSupervisorHelp:
                    return Properties.LocalizableStrings.FunctionID_EasyrunSupervisorHelp;
                case FunctionID.EasyrunTransferBlindAgent:
                    return Properties.LocalizableStrings.FunctionID_EasyrunTransferBlindAgent;
                case FunctionID.EasyrunWrapUpCode:
                    return Properties.LocalizableStrings.FunctionID_EasyrunWrapUpCode;
                case FunctionID.EasyrunTransferToAQ:
                    return Properties.LocalizableStrings.FunctionID_EasyrunTransferToAQ;
                case FunctionID.EditCallNote:
                    return Properties.LocalizableStrings.FunctionID_EditCallNote;
                case FunctionID.ExecuteDDECommand:
                    return Properties.LocalizableStrings.FunctionID_ExecuteDDECommand;
                case FunctionID.GoHome:
                    return Properties.LocalizableStrings.FunctionID_GoHome;
                case FunctionID.GroupPickup:
                    return Properties.LocalizableStrings.FunctionID_GroupPickup;
                case FunctionID.Hangup:
                    return Properties.LocalizableStrings.FunctionID_Hangup;
                case FunctionID.Help:
                    return Properties.LocalizableStrings.FunctionID_Help;
                case FunctionID.Hold:
                    return Properties.LocalizableStrings.FunctionID_Hold;
                case FunctionID.Hotline:
                    return Properties.LocalizableStrings.FunctionID_Hotline;
                case FunctionID.Intercom:
                    return Properties.LocalizableStrings.FunctionID_Intercom;
                case FunctionID.IntercomConference:
                    return Properties.LocalizableStrings.FunctionID_IntercomConference;
                case FunctionID.IntercomTransfer:
                    return Properties.LocalizableStrings.FunctionID_IntercomTransfer;
                case FunctionID.InvokeCommandLine:
                    return Properties.LocalizableStrings.FunctionID_InvokeCommandLine;
                case FunctionID.InvokeURL:
                    return Properties.LocalizableStrings.FunctionID_InvokeURL;
                case FunctionID.MaliciousCallTrace:
                    return Properties.LocalizableStrings.FunctionID_MaliciousCallTrace;
                case FunctionID.MonitorExtension:
                    return Properties.LocalizableStrings.FunctionID_MonitorExtension;
                case FunctionID.MuteCall:
                    return Properties.LocalizableStrings.FunctionID_MuteCall;
                case FunctionID.OpenAgentMonitor:
                    return Properties.LocalizableStrings.FunctionID_OpenAgentMonitor;
                case FunctionID.OpenConferenceManager:
                    return Properties.LocalizableStrings.FunctionID_OpenConferenceManager;
                case FunctionID.OpenControlPanel:
                    return Properties.LocalizableStrings.FunctionID_OpenControlPanel;
                case FunctionID.OpenDirectory:
                    return Properties.LocalizableStrings.FunctionID_OpenDirectory;
                case FunctionID.OpenExtensionMonitor:
                    return Properties.LocalizableStrings.FunctionID_OpenExtensionMonitor;
                case FunctionID.OpenExternalAssignmentDialog:
                    return Properties.LocalizableStrings.FunctionID_OpenExternalAssignmentDialog;
                case FunctionID.OpenHistoryViewer:
                    return Properties.LocalizableStrings.FunctionID_OpenHistoryViewer;
                case FunctionID.OpenQueueMonitor:
                    return Properties.LocalizableStrings.FunctionID_OpenQueueMonitor;
                case FunctionID.OpenSoftPhone:
                    return Properties.LocalizableStrings.FunctionID_OpenSoftPhone;
                case FunctionID.OpenVoiceMail:
                    return Properties.LocalizableStrings.FunctionID_OpenVoiceMail;
                case FunctionID.OverheadPage:
                    return Properties.LocalizableStrings.FunctionID_OverheadPage;
                case FunctionID.Park:
                    return Properties.LocalizableStrings.FunctionID_Park;
                case FunctionID.ParkAndPage:
                    return Properties.LocalizableStrings.FunctionID_ParkAndPage;
                case FunctionID.Pickup:
                    return Properties.LocalizableStrings.FunctionID_Pickup;
                case FunctionID.PickupNightBell:
                    return Properties.LocalizableStrings.FunctionID_PickupNightBell;
                case FunctionID.PickupUnpark:
                    return Properties.LocalizableStrings.FunctionID_PickupUnpark;
                case FunctionID.RecordCall:
                    return Properties.LocalizableStrings.FunctionID_RecordCall;
                case FunctionID.RecordExtension:
                    return Properties.LocalizableStrings.FunctionID_RecordExtension;
                case FunctionID.SendDigitsOverCall:
                    return Properties.LocalizableStrings.FunctionID_SendDigitsOverCall;
                case FunctionID.SilentCoach:
                    return Properties.LocalizableStrings.FunctionID_SilentCoach;
                case FunctionID.SilentMonitor:
                    return Properties.LocalizableStrings.FunctionID_SilentMonitor;
                case FunctionID.ToAA:
                    return Properties.LocalizableStrings.FunctionID_ToAA;
                case FunctionID.ToggleHandsfree:
                    return Properties.LocalizableStrings.FunctionID_ToggleHandsfree;
                case FunctionID.ToVM:
                    return Properties.LocalizableStrings.FunctionID_ToVM;
                case FunctionID.Transfer:
                    return Properties.LocalizableStrings.FunctionID_Transfer;
                case FunctionID.TransferToMailbox:
                    return Properties.LocalizableStrings.FunctionID_TransferToMailbox;
                case FunctionID.TransferWhisper:
                    return Properties.LocalizableStrings.FunctionID_TransferWhisper;
                case FunctionID.TriToggleSpeakerHeadsetLifter:
                    return Properties.LocalizableStrings.FunctionID_TriToggleSpeakerHeadsetLifter;
                case FunctionID.Unpark:
                    return Properties.LocalizableStrings.FunctionID_Unpark;
                case FunctionID.WhisperPage:
                    return Properties.LocalizableStrings.FunctionID_WhisperPage;
                default:
                    // This is the same empty-string fallback the call handling mode, phone state
                    // and routing reason overloads use.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formats the specified TAPI error.
        /// </summary>
        /// <param name="eError">The TAPI error to be formatted.</param>
        /// <returns>The c# TAPI Error</returns>
        public static string Format( TapiError eError )
        {
            // The hex suffix is built once, before the switch, even for cases that never use it.
            // The error is cast to uint and printed with the "X" format, in uppercase and without
            // leading zeros, inside a leading space and parentheses: a value of 255 gives "
            // (0xFF)" and 4096 gives " (0x1000)". The explicit string.Format call is the framework
            // method, not one of this class's overloads.
            string sTAPIError = " (" + string.Format( "0x{0:X}", ((uint) eError) ) + ")";

            // Only the STPI_ cases add the code; the STLINEERR_, LINEERR_, E_TEL_ and STPHONEERR_
            // cases return their resource text alone, so those messages carry no number.
            switch ( eError )
            {
                case TapiError.STLINEERR_INVALPHONESTATE:
                    return Properties.LocalizableStrings.STLINEERR_INVALPHONESTATE;
                case TapiError.STLINEERR_OPERATIONUNAVAIL:
                    return Properties.LocalizableStrings.STLINEERR_OPERATIONUNAVAIL;
                case TapiError.STLINEERR_INVALCALLSTATEPENDING:
                    return Properties.LocalizableStrings.STLINEERR_INVALCALLSTATEPENDING;
                case TapiError.STLINEERR_INVALIDTUPLEARRAY:
                    return Properties.LocalizableStrings.STLINEERR_INVALIDTUPLEARRAY;
                case TapiError.STLINEERR_INVALIDTUPLE:
                    return Properties.LocalizableStrings.STLINEERR_INVALIDTUPLE;
                case TapiError.STLINEERR_NOCONFERENCE_VM:
                    return Properties.LocalizableStrings.STLINEERR_NOCONFERENCE_VM;
                case TapiError.STLINEERR_REQUEST_TIMEDOUT:
                    return Properties.LocalizableStrings.STLINEERR_REQUEST_TIMEDOUT;
                case TapiError.STLINEERR_PSTN_ERROR:
                    return Properties.LocalizableStrings.STLINEERR_PSTN_ERROR;
                case TapiError.STLINEERR_INSUFFICIENT_MAKEME_PORTS:
                    return Properties.LocalizableStrings.STLINEERR_INSUFFICIENT_MAKEME_PORTS;
                case TapiError.STLINEERR_INSUFFICIENT_MAKEME_COST:
                    return Properties.LocalizableStrings.STLINEERR_INSUFFICIENT_MAKEME_COST;
                case TapiError.STLINEERR_NO_MAKEME_CONF_DN:
                    return Properties.LocalizableStrings.STLINEERR_NO_MAKEME_CONF_DN;
                case TapiError.STLINEERR_CANT_CONF_BAA:
                    return Properties.LocalizableStrings.STLINEERR_CANT_CONF_BAA;
                case TapiError.STLINEERR_CANT_MONITOR_CONF_CALL:
                    return Properties.LocalizableStrings.STLINEERR_CANT_MONITOR_CONF_CALL;
                case TapiError.STLINEERR_CANT_BARGE_INTO_CONF_CALL:
                    return Properties.LocalizableStrings.STLINEERR_CANT_BARGE_INTO_CONF_CALL;
                case TapiError.STLINEERR_CANT_WHISPER_COACH_CONF_CALL:
                    return Properties.LocalizableStrings.STLINEERR_CANT_WHISPER_COACH_CONF_CALL;
                case TapiError.STLINEERR_MALICIOUS_CALL_TRACE_FAIL:
                    return Properties.LocalizableStrings.STLINEERR_MALICIOUS_CALL_TRACE_FAIL;
                case TapiError.STLINEERR_INSUFFICIENT_RESOURCES:
                    return Properties.LocalizableStrings.STLINEERR_INSUFFICIENT_RESOURCES;
                case TapiError.LINEERR_RATEUNAVAIL:
                    return Properties.LocalizableStrings.LINEERR_RATEUNAVAIL;
                case TapiError.LINEERR_INVALCALLSTATE:
                    return Properties.LocalizableStrings.LINEERR_INVALCALLSTATE;
                case TapiError.LINEERR_INUSE:
                    return Properties.LocalizableStrings.LINEERR_INUSE;
                case TapiError.LINEERR_INVALADDRESS:
                    return Properties.LocalizableStrings.LINEERR_INVALADDRESS;
                case TapiError.LINEERR_ADDRESSBLOCKED:
                    return Properties.LocalizableStrings.LINEERR_ADDRESSBLOCKED;
                case TapiError.E_TEL_CONFERENCE_ABORTED:
                    return Properties.LocalizableStrings.E_TEL_CONFERENCE_ABORTED;
                case TapiError.E_TEL_XFER_ABORTED:
                    return Properties.LocalizableStrings.E_TEL_XFER_ABORTED;
                case TapiError.STPI_OUTOFMEMORY:
                    // The suffix follows the resource text directly: if the STPI_OUTOFMEMORY text
                    // were "Out of memory" and the error value 4096, the result would be "Out of
                    // memory (0x1000)".
                    return Properties.LocalizableStrings.STPI_OUTOFMEMORY + sTAPIError;
                case TapiError.STPI_HADANEXCEPTION:
                    return Properties.LocalizableStrings.STPI_HADANEXCEPTION + sTAPIError;
                case TapiError.STPI_CANTCREATETHREAD:
                    return Properties.LocalizableStrings.STPI_CANTCREATETHREAD + sTAPIError;
                case TapiError.STPI_CANTFINDCCOID:
                    return Properties.LocalizableStrings.STPI_CANTFINDCCOID + sTAPIError;
                case TapiError.STPI_CANTFINDDN:
                    return Properties.LocalizableStrings.STPI_CANTFINDDN + sTAPIError;
                case TapiError.STPI_CANTFINDPORTID:
                    return Properties.LocalizableStrings.STPI_CANTFINDPORTID + sTAPIError;
                case TapiError.STPI_NOTIMPLEMENTED:
                    return Properties.LocalizableStrings.STPI_NOTIMPLEMENTED + sTAPIError;
                case TapiError.STPI_INTERNALERROR:
                    return Properties.LocalizableStrings.STPI_INTERNALERROR + sTAPIError;
                case TapiError.STPI_OUTOFHANDLES:
                    return Properties.LocalizableStrings.STPI_OUTOFHANDLES + sTAPIError;
                case TapiError.STPI_UNKNOWNDEVICE:
                    return Properties.LocalizableStrings.STPI_UNKNOWNDEVICE + sTAPIError;
                case TapiError.STPI_DEVICEIDTOOLARGE:
                    return Properties.LocalizableStrings.STPI_DEVICEIDTOOLARGE + sTAPIError;
                case TapiError.STPI_UNSUPPORTEDFORMAT:
                    return Properties.LocalizableStrings.STPI_UNSUPPORTEDFORMAT + sTAPIError;
                case TapiError.STPI_DEVICENOTREADY:
                    return Properties.LocalizableStrings.STPI_DEVICENOTREADY + sTAPIError;
                case TapiError.STPI_OUTOFINSTANCEIDS:
                    return Properties.LocalizableStrings.STPI_OUTOFINSTANCEIDS + sTAPIError;
                case TapiError.STPI_OBSOLETEHANDLE:
                    return Properties.LocalizableStrings.STPI_OBSOLETEHANDLE + sTAPIError;
                case TapiError.STPI_DATABASENOTREADY:
                    return Properties.LocalizableStrings.STPI_DATABASENOTREADY + sTAPIError;
                case TapiError.STPI_INVALID_DEVCAPS:
                    return Properties.LocalizableStrings.STPI_INVALID_DEVCAPS + sTAPIError;
                case TapiError.STPHONEERR_INVALPHONESTATE:
                    // The STPHONEERR_ cases, like the STLINEERR_ group at the top, return plain
                    // text with no code appended.
                    return Properties.LocalizableStrings.STPHONEERR_INVALPHONESTATE;
                case TapiError.STPHONEERR_OPERATIONUNAVAIL:
                    return Properties.LocalizableStrings.STPHONEERR_OPERATIONUNAVAIL;
                case TapiError.STPHONEERR_DEVICEOFFLINE:
                    return Properties.LocalizableStrings.STPHONEERR_DEVICEOFFLINE;
                case TapiError.STPHONEERR_SMC_RUNNING_IN_BACKGROUND:
                    return Properties.LocalizableStrings.STPHONEERR_SMC_RUNNING_IN_BACKGROUND;
                case TapiError.STPHONEERR_CED_NOT_REGISTERED:
                    return Properties.LocalizableStrings.STPHONEERR_CED_NOT_REGISTERED;
                case TapiError.STPHONEERR_DEVICE_NOT_ON_VOIP:
                    return Properties.LocalizableStrings.STPHONEERR_DEVICE_NOT_ON_VOIP;
                default:
                    // The default builds the same suffix inline instead of reusing sTAPIError,
                    // giving identical text. An unrecognized code therefore reaches the caller as
                    // STERR_UNKNOWN followed by its hex value, never as an empty string.
                    return Properties.LocalizableStrings.STERR_UNKNOWN + " (" + string.Format( "0x{0:X}", (uint) eError ) + ")";
            }
        }

        /// <summary>
        /// Formats the specified ContactProxy Fields.
        /// </summary>
        /// <param name="field">Field the user is trying to view.</param>
        /// <returns></returns>
        public static string Format(EvroTro.CAS.Definitions.FieldPriorityEnum field)
        {
            // Maps a contact field to its label entry, grouped below into phone, e-mail, fax and
            // other fields. The case labels use the short name FieldPriorityEnum through the
            // file's using directive, although the parameter names its namespace. Any field
            // without a case, such as an integer cast to the enum, returns CPLabelNone rather than
            // an empty string.
            switch (field)
            {
                //Index:                 Phones
                case FieldPriorityEnum.FIELD_EXTENSION:                     // EXT: Extension
                    // The order of the cases does not matter, since a switch matches by value: the
                    // home field (PH7) sits before primary (PH4) with no effect on the result.
                    return Properties.LocalizableStrings.CPLabelExtension;
                case FieldPriorityEnum.FIELD_IM:                            // IM: IM Handle
                    return Properties.LocalizableStrings.CPLabelIM;
                case FieldPriorityEnum.FIELD_DID:                           // DID: Direct Inward Dial
                    return Properties.LocalizableStrings.CPLabelDID;
                case FieldPriorityEnum.FIELD_BUSINESS:                      // PH1: Business phone
                    return Properties.LocalizableStrings.CPLabelBusiness;
                case FieldPriorityEnum.FIELD_MOBILE:                        // PH2: Mobile phone
                    return Properties.LocalizableStrings.CPLabelMobile;
                case FieldPriorityEnum.FIELD_MOBILE_2:                      // PH2_2: Mobile 2
                    return Properties.LocalizableStrings.CPLabelMobile2;
                case FieldPriorityEnum.FIELD_PAGER:                         // PH3: Pager phone
                    return Properties.LocalizableStrings.CPLabelPager;
                case FieldPriorityEnum.FIELD_HOME:                          // PH7: Home phone
                    return Properties.LocalizableStrings.CPLabelHome;
                case FieldPriorityEnum.FIELD_PRIMARY:                       // PH4: Primary phone
                    return Properties.LocalizableStrings.CPLabelPrimary;
                case FieldPriorityEnum.FIELD_BUSINESS_2:                    // PH5: Business 2 phone
                    return Properties.LocalizableStrings.CPLabelBusiness2;
                case FieldPriorityEnum.FIELD_COMPANY:                       // PH6: Company phone
                    return Properties.LocalizableStrings.CPLabelCompany;
                case FieldPriorityEnum.FIELD_ASSISTANT:                     // PH8: Assitant phone
                    return Properties.LocalizableStrings.CPLabelAssistant;
                case FieldPriorityEnum.FIELD_CALLBACK:                      // PH9: Callback phone
                    return Properties.LocalizableStrings.CPLabelCallback;
                case FieldPriorityEnum.FIELD_CAR:                           // PH10:Car phone
                    return Properties.LocalizableStrings.CPLabelCar;
                case FieldPriorityEnum.FIELD_HOME_2:                        // PH11:Home 2 phone
                    return Properties.LocalizableStrings.CPLabelHome2;
                case FieldPriorityEnum.FIELD_OTHER:                         // PH12:Other phone
                    return Properties.LocalizableStrings.CPLabelOther;
                case FieldPriorityEnum.FIELD_SPEED_DIAL:                    // SPD: Speed dial field
                    return Properties.LocalizableStrings.CPLabelSpeedDial;

                //Index:                 Emails
                case FieldPriorityEnum.FIELD_EMAIL_1:                       // EM1: email 1
                    // FIELD_EMAIL_1 reads CPLabelEMail, with a capital M, while the other two
                    // addresses read CPLabelEmail2 and CPLabelEmail3; the resource names must be
                    // matched exactly as written.
                    return Properties.LocalizableStrings.CPLabelEMail;
                case FieldPriorityEnum.FIELD_EMAIL_2:                       // EM2: email 2
                    return Properties.LocalizableStrings.CPLabelEmail2;
                case FieldPriorityEnum.FIELD_EMAIL_3:                       // EM3: email 3
                    return Properties.LocalizableStrings.CPLabelEmail3;

                //Index:                 Fax
                case FieldPriorityEnum.FIELD_FAX:                           // FAX: fax 
                    return Properties.LocalizableStrings.CPLabelFax;
                case FieldPriorityEnum.FIELD_HOME_FAX:                      // FAX2: home fax
                    return Properties.LocalizableStrings.CPLabelHomeFax;
                case FieldPriorityEnum.FIELD_PRIMARY_FAX:                   // FAX3: primary fax
                    return Properties.LocalizableStrings.CPLabelPrimaryFax;

                //Index:                 Other
                case FieldPriorityEnum.FIELD_ISDN:                          // OTH1: Other 1
                    // The four OTH slots return the CPLabelISDN, CPLabelRadio, CPLabelTelex and
                    // CPLabelTTYTDD entries, not generic "other" labels.
                    return Properties.LocalizableStrings.CPLabelISDN;
                case FieldPriorityEnum.FIELD_RADIO:                         // OTH2: Other 2
                    return Properties.LocalizableStrings.CPLabelRadio;
                case FieldPriorityEnum.FIELD_TELEX:                         // OTH3: Other 3
                    return Properties.LocalizableStrings.CPLabelTelex;
                case FieldPriorityEnum.FIELD_TTYTDD:                        // OTH4: Other 4
                    return Properties.LocalizableStrings.CPLabelTTYTDD;
                case FieldPriorityEnum.FIELD_PARTICIPANT_DESCRIPTION:       //Conf Participant PDL table
                    // This field has no index code of the kind the groups above carry; it returns
                    // CPLabelPDL.
                    return Properties.LocalizableStrings.CPLabelPDL;
                default:
                    // CPLabelNone is a resource text, so an unmapped field still gets a label from
                    // the resource set, unlike the overloads that return an empty string.
                    return Properties.LocalizableStrings.CPLabelNone;
            }
        }

        #endregion
    }
}

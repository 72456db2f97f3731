/*
 * Models a call as the client sees it. CallData extends the CASCall base with handles, tick times,
 * local party entries, errors and video device capabilities, and turns the base's flag bits, call
 * state and account-code value into yes/no properties and display strings. Display text is built
 * in layers: LocPartyInfo.ConnNameAndNumber feeds NameAndNumber and NameNumberAndState, and the
 * latter also appends DurationString, which is computed from the tick fields. The ticks are filled
 * by SetTickTimes after the base has parsed a JSON call, so ParseJsonData must run before the
 * time-based properties mean anything. The rest of the file holds small value and event-argument
 * types for errors, call handles, call-handling settings, conference bridge sessions and COM
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CASIntfCSharp.CASApi;
using Jayrock.Json;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Derives from CASCall. Tells more about the situation. 
    /// </summary>
    public class CallData : CASCall, System.ICloneable
    {
        /// <summary>
        /// Party entry whose display name passes through PCMUtilities.GetFormatedDNString before it
        /// is shown; number, party ID and IM address come unchanged from PartyInfo.
        /// </summary>
        public class LocPartyInfo : PartyInfo
        {
            /// <summary>
            /// Forwards every argument unchanged to PartyInfo; optIMAddress defaults to an empty
            /// string when the caller has none.
            /// </summary>
            public LocPartyInfo(string strCNum, string strCName, int nPartyID, string optIMAddress = "")
                : base(strCNum, strCName, nPartyID, optIMAddress)
            {
            }

            /// <summary>
            /// Overrides the base name, so every reader of ConnectedName, including
            /// ConnNameAndNumber and CallData.GetConfParty, sees the formatted form of m_sConnName
            /// rather than the raw text.
            /// </summary>
            public override string ConnectedName
            {
                get
                {
                    return PCMUtilities.GetFormatedDNString(m_sConnName);
                }
            }

            /// <summary>
            /// Returns both ConnectedName and ConnectedNumber as a string
            /// </summary>
            public string ConnNameAndNumber
            {
                // Puts " - " between the formatted name and the raw number only when both are
                // non-empty. For name "Front Desk" and number "100" the result is "Front Desk -
                // 100"; with an empty name it is just "100", and with an empty number just "Front
                // Desk".
                get
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(ConnectedName);
                    // The number is appended exactly as stored in m_sConnNumber; only the name is
                    // formatted.
                    if (!String.IsNullOrEmpty(m_sConnNumber))
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(" - ");
                        }
                        sb.Append(m_sConnNumber);
                    }
                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Contact center interaction kinds. Not is 0, so a freshly made CallData, whose
        /// m_eEACallType starts at the enum default, is not a contact center call. The numbering
        /// skips 8, so the values are not contiguous and must not be treated as an index range.
        /// </summary>
        public enum EACallType
        {
            Not = 0,
            Voice = 1,
            Chat = 2,
            Email = 3,
            Callback = 4,
            Abandoned = 5,
            WebCallback = 6,
            CallFromList = 7,
            CallFromPredictiveList = 9,
            Unknown = 10
        }

        /// <summary>
        /// Leaves every field at its initializer. Clone relies on this constructor and then fills
        /// the new object through CopyFrom.
        /// </summary>
        public CallData()
        {
        }

        /// <summary>
        /// Sets only the extension and GUID fields held by the base class; all other state keeps
        /// its defaults.
        /// </summary>
        protected CallData(string sExt, string sGuid)
        {
            m_sExtension = sExt;
            m_sGuid = sGuid;
        }

        /// <summary>
        /// Constructor that allows for time to be set and not take this PC's time. Allows
        /// pCM client to create a call when response to make call comes back.
        /// </summary>
        /// <param name="sGuid">The unique call ID</param>
        /// <param name="joCall">The JSON object that will be used to populate a CallData object</param>
        /// <param name="lTSEvent">Tick time for when the call info was first received from the EvroTro server</param>
        public CallData(string ext, string sGuid, JsonObject joCall, long lTSEvent)
            : base(joCall, lTSEvent)
        {
        }

        /// <summary>
        /// Returns the handle to the call, which is used to reference this call in
        /// the call API.
        /// </summary>
        public int HCall
        {
            get { return m_nHCall; }
        }

        /// <summary>
        /// Returns the handle to the line, which is used to reference this line in
        /// the call API.
        /// </summary>
        public int HLine
        {
            get { return m_nHLine; }
        }

        /// <summary>
        /// Derived only from the base's conference leader URL: any non-empty m_sDataConfLeaderURL
        /// makes this call report itself as leader.
        /// </summary>
        public bool IsConferenceLeader
        {
            get
            {
                return !String.IsNullOrEmpty(m_sDataConfLeaderURL);
            }
        }	

        /// <summary>
        /// Recomputed through the base's StrFormattedRoutingSlips on every read; nothing is cached
        /// here.
        /// </summary>
        public string[] RoutingEntries
        {
            get
            {
                return StrFormattedRoutingSlips();
            }
        }

        /// <summary>
        /// Tests for bit being set in m_eActions bitfield. (Allows call
        /// actions to be checked.)
        /// </summary>
        /// <param name="eAction">Action in which to test for.</param>
        /// <returns>True if the action is allowed, false otherwise.</returns>
        public bool ActionsIsAllowed(EvroTro.CAS.Definitions.CallAction eAction)
        {
            // Tests that every bit of eAction is set in CallActionFlags, so a combined mask needs
            // all of its actions. With only BlindTransfer allowed, asking for ConsultTransfer
            // still returns true through the special case below. The widening goes one way only:
            // with only ConsultTransfer allowed, asking for BlindTransfer returns false.
            bool bIsAllowed = false;

            if (EvroTro.CAS.Definitions.CallAction.CASCallActionConsultTransfer == eAction)
            {
                // blind transfer also counts as consult transfer
                if (((CallActionFlags & EvroTro.CAS.Definitions.CallAction.CASCallActionBlindTransfer) ==
                        EvroTro.CAS.Definitions.CallAction.CASCallActionBlindTransfer) ||
                    ((CallActionFlags & eAction) == eAction))
                {
                    bIsAllowed = true;
                }
            }
            else
            {
                // A mask of 0 always yields true here, because x & 0 equals 0.
                bIsAllowed = ((CallActionFlags & eAction) == eAction);
            }

            return bIsAllowed;
        }

        /// <summary>
        /// Raw tick value set by SetTickTimes; DurationString treats 0 as having no connect time.
        /// </summary>
        public int TickStart
        {
            get
            {
                return m_nTickStart;
            }
        }

        /// <summary>
        /// Recomputed from the stored tick by PCMUtilities.TickToDateTime on every read; LastHold
        /// and QueueEntry follow the same pattern with their own ticks.
        /// </summary>
        public Nullable<System.DateTime> Start
        {
            get
            {
                return PCMUtilities.TickToDateTime(m_nTickStart);
            }
        }

        public int TickLastHold
        {
            get
            {
                return m_nTickLastHold;
            }
        }

        public Nullable<System.DateTime> LastHold
        {
            get
            {
                return PCMUtilities.TickToDateTime(m_nTickLastHold);
            }
        }

        public int TickQueueEntry
        {
            get
            {
                return m_nTickQueueEntry;
            }
        }

        public Nullable<System.DateTime> QueueEntry
        {
            get
            {
                return PCMUtilities.TickToDateTime(m_nTickQueueEntry);
            }
        }

        public bool ConnectedIsPrivateExt
        {
            get
            {
                // True only when there is at least one conference party, the first one has no
                // number, and PhoneNumberObject.IsExtensionPhoneNumber accepts the base's
                // connected video number. A null or empty party list returns false without looking
                // at the number.
                if (null != m_aoConfParties && 0 < m_aoConfParties.Length)
                {
                    if (String.IsNullOrEmpty(m_aoConfParties[0].Number) &&
                        PhoneNumberObject.IsExtensionPhoneNumber(m_sConnectedExtVideoNumber))
                    {
                        return true;
                    }
                }
                return false;
            }
        }		

        public LocPartyInfo[] Parties
        {
            // Returns the internal array itself, not a copy, so callers share its elements with
            // this call; Clone gives a copy with its own array.
            get { return m_aoParties; }
        }

        public bool BargedIn
        {
            get
            {
                // The flag properties from here on cast the base's m_eFlags to CallFlag and test
                // one mask. Most require every bit of the named flag to be set; FromVMAABAA,
                // BCACall and WGHunt instead return true when any bit of their mask is present.
                return (CallFlag.CallWasBargedInto ==
                    ((CallFlag)m_eFlags & CallFlag.CallWasBargedInto));
            }
        }

        public bool BCACallProper
        {
            get
            {
                return (CallFlag.CallIsBCACallProper ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsBCACallProper));
            }
        }

        public bool BCAConfWarnAdmin
        {
            get
            {
                return (CallFlag.CallIsWarnAdminBCAConf ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsWarnAdminBCAConf));
            }
        }

        public bool BCAPlaceholder
        {
            get
            {
                return (CallFlag.CallIsBCAPlaceholder ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsBCAPlaceholder));
            }
        }

        public bool FromVMAABAA
        {
            get
            {
                // Any-bit test: true if any bit of CallIsForwardedFromVMAABAA is set.
                return 0 != ((CallFlag)m_eFlags &
                    (CallFlag.CallIsForwardedFromVMAABAA));
            }
        }

        public bool BCACall
        {
            get
            {
                // True when either the proper flag or the placeholder flag is set, so it covers
                // the cases of both BCACallProper and BCAPlaceholder.
                return 0 != ((CallFlag)m_eFlags &
                    (CallFlag.CallIsBCACallProper | CallFlag.CallIsBCAPlaceholder));				
            }
        }

        public bool DID
        {
            get
            {
                return (CallFlag.CallIsDIDProper ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsDIDProper));
            }
        }

        public bool HGGroup
        {
            get
            {
                return (CallFlag.CallIsHuntGrouped ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsHuntGrouped));
            }
        }

        public bool HGHunt
        {
            get
            {
                return (CallFlag.CallIsHGCall ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsHGCall));
            }
        }

        public bool BridgedConf
        {
            get
            {
                return (CallFlag.CallIsBridgedConf ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsBridgedConf)
                    );
            }
        }

        public bool IsEvroTroConfCall
        {
            get
            {
                return (CallFlag.CallIsEvrotroConfCall ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsEvrotroConfCall));
            }
        }

        public bool Missed
        {
            get
            {
                return (CallFlag.CallIsMissed ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsMissed));
            }
        }

        /// <summary>
        /// Tests whether this call is a conference call.
        /// </summary>
        public bool IsConferenceCall
        {
            get
            {
                // A bridged conference counts even with a single party. Otherwise the base's
                // m_aoConfParties list needs at least two entries; this is a different array from
                // the local Parties array that NameAndNumber looks at.
                return (BridgedConf || (m_aoConfParties.Length > 1));
            }
        }

        public bool Muted
        {
            get
            {
                bool bMuted = false;
                // The conference mute state takes precedence: in CASCallConfJoinConfMute the call
                // counts as muted whatever the CallIsMuted flag says, and in every other state
                // only the flag decides.
                if (EvroTro.CAS.Definitions.CallState.CASCallConfJoinConfMute == m_eState)
                {
                    bMuted = true;
                }
                else
                {
                    bMuted = (CallFlag.CallIsMuted ==
                        ((CallFlag)m_eFlags & CallFlag.CallIsMuted));
                }
                return bMuted;
            }
        }
        public bool Queued
        {
            get
            {
                return (CallFlag.CallIsQueued ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsQueued));
            }
        }

        public bool Held
        {
            get
            {
                bool bHeld = false;
                // Decided by call state alone, not by flags. The two queue parking states, the two
                // transfer park states and plain hold count as held; every other state does not.
                switch (m_eState)
                {
                    case EvroTro.CAS.Definitions.CallState.CASCallQueueParking:
                    case EvroTro.CAS.Definitions.CallState.CASCallQueueUnparking:
                    case EvroTro.CAS.Definitions.CallState.CASCallTransferParked:
                    case EvroTro.CAS.Definitions.CallState.CASCallTransferUnparking:
                    case EvroTro.CAS.Definitions.CallState.CASCallOnHold:
                        bHeld = true;
                        break;
                    default:
                        break;
                }
                return bHeld;
            }
        }

        public bool Unparkable
        {
            get
            {
                // Uses exactly the same set of states as Held.
                return Held;
            }
        }
        public bool Pickable
        {
            get
            {
                bool bPickable = false;
                // The pending offered, accepted and pickup states are always pickable. Hunt-group
                // hold is pickable only when the call also carries CallIsHuntGrouped (HGGroup),
                // and every other state is not pickable.
                switch (m_eState)
                {
                    case EvroTro.CAS.Definitions.CallState.CASCallPendingOffered:
                    case EvroTro.CAS.Definitions.CallState.CASCallPendingAccepted:
                    case EvroTro.CAS.Definitions.CallState.CASCallPendingPickup:
                        bPickable = true;
                        break;
                    case EvroTro.CAS.Definitions.CallState.CASCallHGHold:
                        if (HGGroup)
                        {
                            bPickable = true;
                        }
                        break;
                    default:
                        break;
                }
                return bPickable;
            }
        }

        public bool SilentMon
        {
            get
            {
                return (CallFlag.CallIsSilentMonitor ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsSilentMonitor)
                    );
            }
        }

        /// <summary>
        /// Whether the call is being recorded and not with silent monitor. 
        /// </summary>
        public bool BeingRecordedNonSilently
        {
            get
            {
                // Only CallIsRecording is tested; the silent monitor flag read by SilentMon is
                // separate and is not checked here.
                return (CallFlag.CallIsRecording ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsRecording)
                    );
            }
        }

        public bool MaliciousCallTraceable
        {
            get
            {
                return (CallFlag.CallIsMaliciousCall == ((CallFlag)m_eFlags & CallFlag.CallIsMaliciousCall));
            }
        }

        public bool WGGroup
        {
            get
            {
                return (CallFlag.CallIsAgentGroupCall ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsAgentGroupCall)
                    );
            }
        }

        public bool WGHunt
        {
            get
            {
                // Any-bit test against CallIsCQCall, unlike WGGroup, which needs every bit of its
                // flag.
                return (0 !=
                    ((CallFlag)m_eFlags & CallFlag.CallIsCQCall));
            }
        }

        public bool WhisperPage
        {
            get
            {
                return (CallFlag.CallIsWhisperPage ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsWhisperPage)
                    );
            }
        }

        public bool External
        {
            get
            {
                return (CallFlag.CallIsExternal ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsExternal)
                    );
            }
        }

        public bool Inbound
        {
            get
            {
                return (CallFlag.CallIsInbound ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsInbound)
                    );
            }
        }

        public bool Outbound
        {
            get
            {
                return (CallFlag.CallIsOutbound ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsOutbound));
            }
        }

        public bool IsRecordable
        {
            get
            {
                return (CallFlag.CallIsRecordable ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsRecordable));
            }
        }

        public bool ShouldExtMon
        {
            get
            {
                return (CallFlag.CallIsExtMonCandidate ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsExtMonCandidate)
                    );
            }
        }

        public bool IsParkReturn
        {
            get
            {
                return (CallFlag.CallIsParkReturn ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsParkReturn)
                    );
            }
        }

        public bool IsSecure
        {
            get
            {
                return (CallFlag.CallIsSecure ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsSecure)
                    );
            }
        }

        public bool SilentCoach
        {
            get
            {
                return (CallFlag.CallIsSilentCoach ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsSilentCoach)
                    );
            }
        }

        public bool HasAcctCode
        {
            get
            {
                // The four account-code properties all read the single base value
                // m_eAccountCodeNeed. HasAcctCode matches only Entered, IsAcceptingAcctCode
                // matches Accepts or Requires, RequiresAcctCode matches only Requires, and
                // AccountCodeSubmitted matches only Submitted.
                return (EvroTro.CAS.Definitions.AccountCodeNeeded.Entered == m_eAccountCodeNeed);
            }
        }

        public bool IsAcceptingAcctCode
        {
            get
            {
                return (EvroTro.CAS.Definitions.AccountCodeNeeded.Accepts == m_eAccountCodeNeed ||
                    EvroTro.CAS.Definitions.AccountCodeNeeded.Requires == m_eAccountCodeNeed);

            }
        }

        public bool RequiresAcctCode
        {
            get
            {
                return (EvroTro.CAS.Definitions.AccountCodeNeeded.Requires == m_eAccountCodeNeed);
            }
        }

        public bool AccountCodeSubmitted
        {
            get
            {
                return (EvroTro.CAS.Definitions.AccountCodeNeeded.Submitted == m_eAccountCodeNeed);
            }
        }

        /// <summary>
        /// Retrieve capablilties of video device we know about connected to extension.
        /// </summary>
        /// <param name="extension">The extension to search by</param>
        /// <returns>Video device capabilties for device.</returns>
        public VideoDeviceCaps GetVideoDevCaps(string extension)
        {
            // Looks the extension up in m_dictVideoDevCaps and returns null when it has no entry.
            // Keys are compared with the dictionary's default string comparer, so the text must
            // match exactly. A null extension makes the dictionary throw ArgumentNullException.
            VideoDeviceCaps caps = null;

            if (m_dictVideoDevCaps.ContainsKey(extension))
            {
                caps = m_dictVideoDevCaps[extension] as VideoDeviceCaps;
            }
            return caps;
        }

        public bool IsVideoSipHandshakeComplete
        {
            get
            {
                return (CallFlag.CallIsVideoSipHandshakeComplete ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsVideoSipHandshakeComplete));
            }
        }

        public bool HasBeenTransferred
        {
            get
            {
                // True only when all of these hold: the own extension and both transfer parties
                // are non-empty, the CallIsTransferred flag is set, and
                // PhoneNumberObject.AreSamePhoneNumber finds that this extension matches neither
                // the transfer controlling party nor the transfer party. A transfer in which this
                // extension took part itself therefore does not count.
                return (!String.IsNullOrEmpty(m_sExtension) &&
                    !String.IsNullOrEmpty(m_sTransferCtrlParty) &&
                    !String.IsNullOrEmpty(m_sTransferParty) &&
                    (CallFlag.CallIsTransferred ==
                        ((CallFlag)m_eFlags & CallFlag.CallIsTransferred)) &&
                        !EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AreSamePhoneNumber(m_sExtension, m_sTransferCtrlParty) &&
                        !EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AreSamePhoneNumber(m_sExtension, m_sTransferParty)
                        );
            }
        }

        public bool IsNetworkVMLogin
        {
            get
            {
                return (CallFlag.CallIsVMPrimaryLogin ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsVMPrimaryLogin));
            }
        }

        public bool IsIncomingVMCall
        {
            get
            {
                // All three must hold: the CallIsVMPrimaryLogin flag, any bit of the
                // forwarded-from-VMAABAA mask, and the inbound flag.
                return (IsNetworkVMLogin && FromVMAABAA && Inbound);
            }
        }

        private bool HasCallErrorOfType(CallError.Severity eType)
        {
            // Scans m_aErrors in order and stops at the first entry of the requested severity; a
            // null or empty array yields false. HasErrors, HasInfoMsg and HasWarnings each call
            // this with one severity.
            if (null != m_aErrors)
            {
                foreach (CallError cCallError in m_aErrors)
                {
                    if (cCallError.ErrorType == eType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the ID of the request that the latest error is in-
        /// response to.
        /// </summary>
        public int LastRequestId
        {
            get
            {
                return m_nReqID;
            }
        }

        /// <summary>
        /// Returns the ID of the request that the latest error is in-
        /// response to.
        /// </summary>
        public int LastResponseId
        {
            get
            {
                return m_nRespID;
            }
        }

        public bool HasErrors
        {
            get
            {
                return HasCallErrorOfType(CallError.Severity.Error);
            }
        }

        public bool HasInfoMsg
        {
            get
            {
                return HasCallErrorOfType(CallError.Severity.Information);
            }
        }

        public bool HasWarnings
        {
            get
            {
                return HasCallErrorOfType(CallError.Severity.Warning);
            }
        }

        public CallError[] Errors
        {
            get
            {
                // Hands out a copy of the array, so callers cannot replace entries in m_aErrors;
                // the CallError objects themselves are shared, and they expose only getters.
                return m_aErrors.Clone() as CallError[];
            }
        }


        /// <summary>
        /// Applies the notion of the call state into the "NameAndNumber" property.
        /// </summary>
        public string NameNumberAndState
        {
            get
            {
                // Builds the label from a party part and a state part. With several parties the
                // party part is a localized mode text: silent monitor is checked first, then
                // silent coach, else conference. With one party it is that party's
                // ConnNameAndNumber, and with none it is empty.
                StringBuilder sbuilder = new StringBuilder();
                string sName = EnumFormatter.Format(CallState);
                string sDurationString = DurationString;

                if (Parties.Length > 1)
                {
                    if (this.SilentMon)
                    {
                        sbuilder.Append(LocalizableStrings.SilentMonitor);
                    }
                    else if (this.SilentCoach)
                    {
                        // During a silent coach consult the caller-on-hold text is shown instead
                        // of the silent coach text.
                        if (IsSilentCoachConsult)
                        {
                            sbuilder.Append(LocalizableStrings.CallerOnHold);
                        }
                        else
                        {
                            sbuilder.Append(LocalizableStrings.SilentCoach);
                        }
                    }
                    else
                    {
                        sbuilder.Append(LocalizableStrings.ConferenceCall);
                    }
                }
                else if (Parties.Length == 1)
                {
                    sbuilder.Append(Parties[0].ConnNameAndNumber);
                }

                // The state part is added only when EnumFormatter gives non-empty text S. After a
                // party part it goes in parentheses, as in "Front Desk - 100 (S - D)" with
                // duration text D; on its own it reads "S - D". The duration is left out in the
                // idle state or when DurationString is empty.
                if (sName.Length > 0)
                {
                    if (sbuilder.Length > 0)
                    {
                        sbuilder.Append(" (");
                        sbuilder.Append(sName);
                        if (CallState != EvroTro.CAS.Definitions.CallState.CASCallIdle &&
                            !String.IsNullOrEmpty(sDurationString))
                        {
                            sbuilder.Append(" - ");
                            sbuilder.Append(sDurationString);
                        }
                        sbuilder.Append(")");
                    }
                    else
                    {
                        sbuilder.Append(sName);
                        if (CallState != EvroTro.CAS.Definitions.CallState.CASCallIdle &&
                            !String.IsNullOrEmpty(sDurationString))
                        {
                            sbuilder.Append(" - ");
                            sbuilder.Append(sDurationString);
                        }
                    }
                }

                return sbuilder.ToString();
            }
        }

        /// <summary>
        /// Returns the connected name and connected number in a string. If the call is
        /// a conference call, return the "Conference Call" string. If there's no name
        /// and number, return empty string.
        /// </summary>
        public string NameAndNumber
        {
            get
            {
                // Uses the same party rules as NameNumberAndState but adds no state or duration,
                // and several parties always give the conference text, with no silent monitor or
                // coach distinction.
                if (Parties.Length > 1)
                {
                    return EvroTro.PCM.Utils.Properties.LocalizableStrings.ConferenceCall;
                }
                else if (Parties.Length == 1)
                {
                    return Parties[0].ConnNameAndNumber;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the duration of the call in a printable format.
        /// This computation follows the following rules:
        /// * If the call connected, but was never held, it returns the time
        ///   since the call connected.
        /// * If the call connected and was held, it returns the time
        ///   since the call connected / the time since the call was last held.
        ///   If those two calculated states are exactly the same, then only the
        ///   time since the call connected is returned.
        /// </summary>
        public string DurationString
        {
            get
            {
                // A TickStart of 0 gives an empty string. Otherwise the connected interval C is
                // formatted; if there is a last-hold tick whose formatted interval H differs from
                // C, the result puts the hold interval first, as "H / C". When H equals C, or
                // there is no hold tick, only C is returned.
                if (TickStart != 0)
                {
                    string sConnectedTime =
                        PCMUtilities.FormatIntervalSinceTick(TickStart);

                    if (TickLastHold != 0)
                    {
                        string sHeldTime =
                            PCMUtilities.FormatIntervalSinceTick(TickLastHold);
                        // The comparison is on the formatted text, so two intervals that produce
                        // the same text are treated as equal even if their ticks differ.
                        if (String.Compare(sHeldTime, sConnectedTime) != 0)
                        {

                            return sHeldTime + " / " + sConnectedTime;
                        }
                    }

                    return sConnectedTime;
                }
                return String.Empty;
            }
        }

        public bool HasAtLeastOneConnectedNumber
        {
            get
            {
                // Checks the raw ConnectedNumber of each local party and stops at the first
                // non-empty one; an empty Parties array yields false.
                foreach(LocPartyInfo party in Parties)
                {
                    if (!String.IsNullOrEmpty(party.ConnectedNumber))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true if the call is a contact center call, false
        /// otherwise.
        /// </summary>
        public bool IsContactCenterCall
        {
            get
            {
                // Any type other than Not counts, including Unknown and the callback and list
                // kinds.
                return (EACallType.Not != m_eEACallType);
            }
        }

        /// <summary>
        /// Returns true if the call is a contact center multi-interaction
        /// call. A multi-interaction call has multiple events associated
        /// with it and allows for conferencing and transfering.
        /// </summary>
        public bool IsContactCenterMultiInteractionCall
        {
            get
            {
                // Needs both a contact center type and m_bEAMultiInteractEnabled; the switch alone
                // does nothing for a call whose type is Not.
                return (IsContactCenterCall && m_bEAMultiInteractEnabled);
            }
        }

        /// <summary>
        /// Returns the CC call type, if it's a contact center call.
        /// </summary>
        public EACallType ContactCenterCallType
        {
            get
            {
                return m_eEACallType;
            }
        }

        /// <summary>
        /// Checks if this call is any hunt call (e.g VQ or HG)
        /// </summary>
        public bool IsAnyHuntCall
        {
            get
            {
                // Combines HGHunt, which tests all bits of its flag, with WGHunt, which tests any
                // bit of CallIsCQCall.
                return HGHunt || WGHunt;
            }
        }

        /// <summary>
        /// Check if this call is any group call (e.g. HG or VQ)
        /// </summary>
        public bool IsAnyGroupCall
        {
            get
            {
                // Uses HGGroup and WGGroup, which test different flags from the hunt properties
                // combined in IsAnyHuntCall.
                return HGGroup || WGGroup;
            }
        }

        public string BridgeSessionName
        {
            get
            {
                return m_strBridgeSessionName;
            }
        }

        public bool IsSilentCoachConsult
        {
            get
            {
                return CallFlag.CallIsSilentCoachConsult ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsSilentCoachConsult);
            }
        }

        public bool IsEvroTroConfJoinPending
        {
            get
            {
                return CallFlag.CallIsEvroTroConfPendingJoin ==
                    ((CallFlag)m_eFlags & CallFlag.CallIsEvroTroConfPendingJoin);
            }
        }

        protected void CopyFrom(CallData other)
        {
            // Copies the base state first, then this class's fields. Scalars are copied by value.
            // The party array is a new array holding the same LocPartyInfo objects, because
            // Array.Clone is shallow. Errors and video capabilities are rebuilt as new objects, so
            // the copy does not share them with other.
            base.CopyFrom(other);
            m_eEACallType = other.m_eEACallType;
            m_nHCall = other.m_nHCall;
            m_nHLine = other.m_nHLine;
            m_nTickLastHold = other.m_nTickLastHold;
            m_nTickQueueEntry = other.m_nTickQueueEntry;
            m_nTickStart = other.m_nTickStart;
            m_strBridgeSessionName = other.m_strBridgeSessionName;

            m_aoParties = other.m_aoParties.Clone() as LocPartyInfo[];

            List<CallError> lst = new List<CallError>();
            foreach (CallError ce in other.m_aErrors)
            {
                // Each error is rebuilt through the public CallError constructor from its five
                // getters, which gives an independent object with the same values.
                lst.Add(new CallError(ce.Error, ce.Target, ce.Action,
                    ce.ErrorType, ce.Tick));
            }
            m_aErrors = lst.ToArray();

            // A fresh dictionary replaces the current one, so any capabilities this object held
            // before the copy are dropped rather than merged.
            m_dictVideoDevCaps = new Dictionary<string, VideoDeviceCaps>();
            foreach (string key in other.m_dictVideoDevCaps.Keys)
            {
                // need to copy the VideoDeviceCaps object through it's
                // Xml property
                m_dictVideoDevCaps[key] = 
                    new VideoDeviceCaps(other.m_dictVideoDevCaps[key].Xml);
            }

            m_bEAMultiInteractEnabled = other.m_bEAMultiInteractEnabled;
        }

        public override object Clone()
        {
            // Always constructs a plain CallData, so cloning a derived instance yields a CallData
            // holding only what CopyFrom copies.
            CallData cd = new CallData();
            cd.CopyFrom(this);
            return cd;
        }

        protected ConfParty[] GetConfParty(params LocPartyInfo[] parties)
        {
            // Maps each given party to a ConfParty from its formatted ConnectedName, its number,
            // party ID and IM address, passing false as the first constructor argument and an
            // empty string as the last. Called with no arguments, it returns an empty array.
            List<ConfParty> lst = new List<ConfParty>();

            foreach (LocPartyInfo pi in parties)
            {
                lst.Add(new ConfParty(false, pi.ConnectedNumber,
                    pi.ConnectedName, pi.PartyID, pi.IMAddress, String.Empty));
            }

            return lst.ToArray();
        }

        protected static string EACallTypeToName(EACallType eType)
        {
            // Only Email, Chat and Voice have localized names; every other type, including Not and
            // Unknown, maps to an empty string.
            switch (eType)
            {
                case EACallType.Email:
                    {
                        return LocalizableStrings.ContactCenterEmail;
                    }
                case EACallType.Chat:
                    {
                        return LocalizableStrings.ContactCenterChat;
                    }
                case EACallType.Voice:
                    {
                        return LocalizableStrings.ContactCenterVoice;
                    }
                default:
                    break;
            }
            return String.Empty;
        }

        protected void ParseJsonData(JsonObject joCall, long lMsgTimestamp)
        {
            // The base parse must run first because SetTickTimes derives the ticks from DTConnect,
            // DTHold and DTQueue as they stand after it; reversing the two calls would compute the
            // ticks from the earlier values.
            base.ParseJsonData(joCall, lMsgTimestamp);            
            SetTickTimes(lMsgTimestamp);
        }

        protected void SetTickTimes(long lMsgTimestamp)
        {
            // Converts the three base date values into ticks with PCMUtilities.DateTimeToTick;
            // these ticks drive Start, LastHold, QueueEntry and DurationString.
            m_nTickStart = PCMUtilities.DateTimeToTick(DTConnect);
            m_nTickLastHold = PCMUtilities.DateTimeToTick(DTHold);
            m_nTickQueueEntry = PCMUtilities.DateTimeToTick(DTQueue);
        }

        /// <summary>
        /// Call and line handles, private to this class, exposed only through HCall and HLine, and
        /// carried over by CopyFrom.
        /// </summary>
        private int m_nHCall;
        private int m_nHLine;
        protected bool m_bIsConferenceLeader;
        protected bool m_bIsEvroTroConfCall;
        protected int m_nReqID;
        protected int m_nRespID;
        /// <summary>
        /// Tick forms of DTConnect, DTHold and DTQueue, set together by SetTickTimes;
        /// DurationString treats 0 in m_nTickStart and m_nTickLastHold as unset.
        /// </summary>
        protected int m_nTickStart;
        protected int m_nTickLastHold;
        protected int m_nTickQueueEntry;
        protected bool m_bEAMultiInteractEnabled;
        /// <summary>
        /// Starts at the enum default, EACallType.Not, so IsContactCenterCall is false until a type
        /// is assigned.
        /// </summary>
        protected EACallType m_eEACallType;
        
        /// <summary>
        /// An empty array rather than null, so Parties.Length and the loops over Parties work on a
        /// freshly constructed call.
        /// </summary>
        protected LocPartyInfo[] m_aoParties = new LocPartyInfo[0];
        protected string m_strBridgeSessionName = "";
        /// <summary>
        /// Also empty rather than null, which the Errors clone and the loop in CopyFrom depend on.
        /// </summary>
        protected CallError[] m_aErrors = new CallError[0];
        protected VideoDeviceCaps m_videoDevCaps;     
        /// <summary>
        /// Keyed by extension and read through GetVideoDevCaps; CopyFrom replaces it with a rebuilt
        /// dictionary.
        /// </summary>
        protected Dictionary<string, VideoDeviceCaps> m_dictVideoDevCaps =
            new Dictionary<string, VideoDeviceCaps>();
    }

    /// <summary>
    /// Immutable error record: the five values are fixed in the constructor and exposed only
    /// through getters, so CopyFrom can rebuild an equal one from its properties.
    /// </summary>
    public class CallError
    {

        /// <summary>
        /// Severity levels that CallData.HasCallErrorOfType matches for HasInfoMsg, HasWarnings and
        /// HasErrors.
        /// </summary>
        public enum Severity
        {
            Information,
            Warning,
            Error
        }

        public CallError(string strError, string strTarget, string strAction,
            Severity eSeverity, int nTick)
        {
            m_severity = eSeverity;
            m_strAction = strAction;
            m_strError = strError;
            m_strTarget = strTarget;
            // The tick is stored as given; no conversion or range check is done here.
            m_nTick = nTick;
        }

        public string Action
        {
            get
            {
                return m_strAction;
            }
        }

        public string Error
        {
            get
            {
                return m_strError;
            }
        }

        public string Target
        {
            get
            {
                return m_strTarget;
            }
        }

        public Severity ErrorType
        {
            get
            {
                return m_severity;
            }
        }

        public int Tick
        {
            get
            {
                return m_nTick;
            }
        }

        private string m_strAction;
        private string m_strTarget;
        private string m_strError;
        private Severity m_severity;
        private int m_nTick;
    }

    /// <summary>
    /// Pair of (call GUID, extension) that can be put in a hashtable etc.
    /// </summary>
    public class CallHandle
    {
        /// <summary>
        /// Mutable pair of GUID and extension. Equals and GetHashCode are inherited from object, so
        /// as a dictionary key a handle matches only the same instance. This constructor leaves
        /// both fields at their defaults until the setters are used.
        /// </summary>
        public CallHandle()
        {
        }

        public CallHandle(Guid g, string sExt)
        {
            m_guid = g;
            m_strExt = sExt;
        }

        public CallHandle(string strGuid, string sExt)
        {
            // new Guid(string) throws FormatException for text that is not a GUID and
            // ArgumentNullException for null, so bad input fails here, before the extension is
            // stored.
            m_guid = new Guid(strGuid);
            m_strExt = sExt;
        }

        public Guid Guid
        {
            get
            {
                return m_guid;
            }

            set
            {
                m_guid = value;
            }
        }

        public string Extension
        {
            get
            {
                return m_strExt;
            }

            set
            {
                m_strExt = value;
            }
        }

        private Guid m_guid;
        private string m_strExt;
    }


    /// <summary>
    /// Extensive representation of the call handling mode and related settings defined in
    /// ShoreWare. 
    /// </summary>
    public class CallHandlerInfo
    {
        /// <summary>
        /// Leaves the enum, number and boolean settings at their defaults and every string at the
        /// empty string from the field initializers.
        /// </summary>
        public CallHandlerInfo()
        {
        }

        public CallHandlerInfo(CallHandlerInfo info, bool bFindMe, bool bRingAll)
        {
            // Copies every setting from info except FindMe and RingAll, which come from the
            // arguments, so a caller can change those two while keeping the rest; a null info
            // throws NullReferenceException.
            m_eMode = info.m_eMode;
            m_eCFWhen = info.m_eCFWhen;
            m_bMsgNotif = info.m_bMsgNotif;
            m_bFindMe = bFindMe;
            m_strNote = info.m_strNote;
            m_strPersonalAsst = info.m_strPersonalAsst;
            m_strFwdBusyDN = info.m_strFwdBusyDN;
            m_strFwdNADN = info.m_strFwdNADN;
            m_strFwdAlwaysDN = info.m_strFwdAlwaysDN;
            m_nFwdAfterRings = info.m_nFwdAfterRings;
            m_bFollowState = info.m_bFollowState;
            m_nScheduleID = info.m_nScheduleID;
            m_nEscalationID = info.m_nEscalationID;
            m_bRingAll = bRingAll;
            m_bGreetingOnlyVM = info.m_bGreetingOnlyVM;
        }

        public CallHandlerInfo(CallHandlingMode eMode, CallFwdMode eCFWhen,
            bool bMsgNotif, bool bFindMe, string strNote,
            string strPersonalAsst, string strFwdBusyDN,
            string strFwdNADN, string strFwdAlwaysDN,
            int nFwdAfterRings, bool bFollowState, int nScheduleID, int nEscalationID,
            bool bRingAll, bool bGreetingOnlyVM)
        {
            // Stores every setting as given, with no validation, so null string arguments replace
            // the empty-string defaults.
            m_eMode = eMode;
            m_eCFWhen = eCFWhen;
            m_bMsgNotif = bMsgNotif;
            m_bFindMe = bFindMe;
            m_strNote = strNote;
            m_strPersonalAsst = strPersonalAsst;
            m_strFwdBusyDN = strFwdBusyDN;
            m_strFwdNADN = strFwdNADN;
            m_strFwdAlwaysDN = strFwdAlwaysDN;
            m_nFwdAfterRings = nFwdAfterRings;
            m_bFollowState = bFollowState;
            m_nScheduleID = nScheduleID;
            m_nEscalationID = nEscalationID;
            m_bRingAll = bRingAll;
            m_bGreetingOnlyVM = bGreetingOnlyVM;
        }

        public CallHandlingMode CHMode
        {
            get
            {
                return m_eMode;
            }
        }

        public CallFwdMode CallFwdWhen
        {
            get
            {
                return m_eCFWhen;
            }
        }

        public bool MsgNotif
        {
            get
            {
                return m_bMsgNotif;
            }
        }

        public bool FindMe
        {
            get
            {
                return m_bFindMe;
            }
        }

        public bool RingAll
        {
            get
            {
                return m_bRingAll;
            }
        }

        
        public bool GreetingOnlyVM
        {
            get
            {
                return m_bGreetingOnlyVM;
            }
        }

        public string Note
        {
            get
            {
                return m_strNote;
            }
        }

        public string PersonalAsst
        {
            get
            {
                return m_strPersonalAsst;
            }
        }

        public string FwdBusyDN
        {
            get
            {
                return m_strFwdBusyDN;
            }
        }

        public string FwdNADN
        {
            get
            {
                return m_strFwdNADN;
            }
        }

        public string FwdAlwaysDN
        {
            get
            {
                return m_strFwdAlwaysDN;
            }
        }

        /// <summary>
        /// The number of rings that are allowed to pass
        /// before the caller id forwarded.
        /// </summary>
        public int FwdAfterRings
        {
            get
            {
                // Returned as stored; no range is enforced for the ring count in this class.
                return m_nFwdAfterRings;
            }
        }


        public bool FollowState
        {
            get
            {
                return m_bFollowState;
            }
        }

        public int ScheduleID
        {
            get
            {
                return m_nScheduleID;
            }
        }

        public int EscalationID
        {
            get
            {
                return m_nEscalationID;
            }
        }

        private CallHandlingMode m_eMode;
        private CallFwdMode m_eCFWhen;
        private bool m_bMsgNotif;
        private bool m_bFindMe;
        private int m_nFwdAfterRings;
        private bool m_bFollowState;
        private int m_nScheduleID;
        private int m_nEscalationID;
        private bool m_bRingAll;
        private bool m_bGreetingOnlyVM;
        /// <summary>
        /// String settings default to empty rather than null for objects made with the
        /// parameterless constructor.
        /// </summary>
        private string m_strNote = "";
        private string m_strPersonalAsst = "";
        private string m_strFwdBusyDN = "";
        private string m_strFwdNADN = "";
        private string m_strFwdAlwaysDN = "";

    }


    public class ConfBridgeSession
    {
        /// <summary>
        /// Immutable session description. The constructor takes the name first and the URLs in
        /// leader, participant order, which differs from the order the fields are declared in.
        /// </summary>
        public ConfBridgeSession(string sName, string sURLLeader,
            string sURLParticipant, string sCallGuid, bool bLeader)
        {
            m_sLeaderURL = sURLLeader;
            m_sParticipantURL = sURLParticipant;
            m_sName = sName;
            m_sCallGuid = sCallGuid;
            m_bIsLeader = bLeader;
        }

        public string Name
        {
            get
            {
                return m_sName;
            }
        }
        public string LeaderURL
        {
            get
            {
                return m_sLeaderURL;
            }
        }

        public string ParticipantURL
        {
            get
            {
                return m_sParticipantURL;
            }
        }

        public string CallGuid
        {
            get
            {
                return m_sCallGuid;
            }
        }

        public bool IsLeader
        {
            get
            {
                return m_bIsLeader;
            }
        }

        private string m_sName;
        private string m_sCallGuid;
        private string m_sParticipantURL;
        private string m_sLeaderURL;
        private bool m_bIsLeader;
    }

    public class ConfBridgeSessionEventArgs : EventArgs
    {
        /// <summary>
        /// Pairs a session with the GUID of the requesting call; both are fixed at construction.
        /// </summary>
        public ConfBridgeSessionEventArgs(ConfBridgeSession oSession, string sGuid)
        {
            m_oSession = oSession;
            m_sRequestingGuid = sGuid;
        }

        public ConfBridgeSession ConfBridgeSession
        {
            get
            {
                return m_oSession;
            }
        }

        public string RequestingGuid
        {
            get
            {
                return m_sRequestingGuid;
            }
        }

        private ConfBridgeSession m_oSession;
        private string m_sRequestingGuid;
    }

    public class CallHandlingModeObject
    {
        public CallHandlingModeObject(CallHandlingMode eMode)
        {
            // Wraps a CallHandlingMode so it can be shown as text; anything that displays the
            // object through ToString gets the EnumFormatter name.
            m_eMode = eMode;
        }

        public CallHandlingMode CallHandlingMode
        {
            get
            {
                return m_eMode;
            }
        }

        public override string ToString()
        {
            return EnumFormatter.Format(m_eMode);
        }

        private CallHandlingMode m_eMode;
    }

    public class ComResult
    {
        /// <summary>
        /// The HRESULT kept as a ComHResult enum value; the constructors only store it.
        /// </summary>
        private ComHResult m_nHResult;

        public ComHResult HResult
        {
            get
            {
                return m_nHResult;
            }
        }

        public bool Succeeded
        {
            get
            {
                // Follows the COM rule that the top bit is the severity bit and a clear bit means
                // success. For example, 0x00000001 has the bit clear and counts as succeeded,
                // while 0x80000001 has it set and counts as failed.
                return ((uint) m_nHResult & 0x80000000) == 0;
            }
        }

        public ComResult(uint nHResult)
        {
            // The unsigned value is cast straight into the enum, so codes with no named member are
            // kept as raw numbers.
            m_nHResult = (ComHResult)nHResult;
        }

        public ComResult(ComHResult nHResult)
        {
            m_nHResult = nHResult;
        }

        public override string ToString()
        {
            // Prints the same value twice: first in hexadecimal, then in its general enum form,
            // which is the member name when one matches and the number otherwise.
            return String.Format("0x{0:X} {0:G}", m_nHResult);
        }

        public string ErrorString
        {
            get
            {
                string sErrorStr = "";
                // Only the seven listed user-facing codes have localized text; each text is passed
                // through String.Format with no arguments.
                switch (m_nHResult)
                {
                    case ComHResult.USER_INTERNAL_ONLY_ALLOWED:
                        sErrorStr = String.Format(
                            LocalizableStrings.IDS_USER_INTERNAL_ONLY_ALLOWED);
                        break;
                    case ComHResult.USER_LOCAL_CALL_ALLOWED:
                        sErrorStr = String.Format(
                            LocalizableStrings.IDS_USER_LOCAL_CALL_ALLOWED);
                        break;
                    case ComHResult.USER_NATIONAL_CALL_ALLOWED:
                        sErrorStr = String.Format(
                            LocalizableStrings.IDS_USER_NATIONAL_CALL_ALLOWED);
                        break;
                    case ComHResult.USER_CALL_NOT_ALLOWED:
                        sErrorStr = String.Format(
                            LocalizableStrings.IDS_USER_CALL_NOT_ALLOWED);
                        break;
                    case ComHResult.USER_INVALID_NUMBER:
                        sErrorStr = String.Format(
                            LocalizableStrings.IDS_USER_INVALID_NUMBER);
                        break;
                    case ComHResult.USER_INVALID_ACCESS_CODE:
                        sErrorStr = String.Format(
                            LocalizableStrings.IDS_USER_INVALID_ACCESS_CODE);
                        break;
                    case ComHResult.USER_INVALID_OSE:
                        sErrorStr = String.Format(
                            LocalizableStrings.IDS_USER_INVALID_OSE);
                        break;
                    default:
                        break;
                }

                // Any other code, or a localized text that comes out empty, falls back to the
                // enum's default string form: its member name, or for unnamed codes its number.
                if (String.IsNullOrEmpty(sErrorStr))
                {
                    sErrorStr = String.Format("{0}", m_nHResult);
                }
                return sErrorStr;
            }
        }
    }

    public class CSISStateChangeEventArgs : EventArgs
    {
        public CSISStateChangeEventArgs(CSISService eService, bool bUp, uint hr)
        {
            // Both constructors wrap hr in a ComResult; the uint overload lets a raw HRESULT be
            // passed without a cast.
            m_eService = eService;
            m_bUp = bUp;
            m_oResult = new ComResult(hr);
        }

        public CSISStateChangeEventArgs(CSISService eService, bool bUp, ComHResult hr)
        {
            m_eService = eService;
            m_bUp = bUp;
            m_oResult = new ComResult(hr);
        }

        public CSISService Service
        {
            get
            {
                return m_eService;
            }
        }

        public bool Up
        {
            get
            {
                return m_bUp;
            }
        }

        public ComResult ComResult
        {
            get
            {
                return m_oResult;
            }
        }

        private CSISService m_eService;
        private bool m_bUp = false;
        private ComResult m_oResult = null;
    }

    public class CSISEventChannelTestEventArgs : EventArgs
    {
        public CSISEventChannelTestEventArgs(string sIP, uint hr)
        {
            // Same pattern as CSISStateChangeEventArgs: the raw or typed result is wrapped in a
            // ComResult at construction.
            m_strIP = sIP;
            m_oResult = new ComResult(hr);
        }

        public CSISEventChannelTestEventArgs(string sIP, ComHResult hr)
        {
            m_strIP = sIP;
            m_oResult = new ComResult(hr);
        }

        public string IPAddress
        {
            get
            {
                return m_strIP;
            }
        }

        public ComResult ComResult
        {
            get
            {
                return m_oResult;
            }
        }

        private string m_strIP;
        private ComResult m_oResult = null;
    }



    /// <summary>
    /// Wraps an EscalNotifProfile in an EventArgs subclass.
    /// </summary>
    public class EscalNotifProfileEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs an EscalNotifProfileEventArgs from an EscalNotifProfile
        /// </summary>
        public EscalNotifProfileEventArgs(EscalNotifProfile enp)
        {
            m_cEscalNotifProfile = enp;
        }

        /// <summary>
        /// The communication profile. Allows selection of notification methods and
        /// meta data associated with that method.
        /// </summary>
        public EscalNotifProfile EscalNotifyProfile
        {
            get
            {
                return m_cEscalNotifProfile;
            }

            set
            {
                // Unlike the other event-argument types in this file, the profile can be replaced
                // after construction through this setter.
                m_cEscalNotifProfile = value;
            }
        }

        /// <summary>
        /// The communication profile. Allows selection of notification methods and
        /// meta data associated with that method.
        /// </summary>
        private EscalNotifProfile m_cEscalNotifProfile;
    }

    /// <summary>
    /// Carries an agent's AgentDN text and its new WGAgentState; both are fixed at construction.
    /// </summary>
    public class WGAgentChangeEventArgs : EventArgs
    {

        public string AgentDN
        {
            get
            {
                return m_strAgentDN;
            }
        }

        public WGAgentState WGAgentState
        {
            get
            {
                return m_eAgentState;
            }
        }

        public WGAgentChangeEventArgs(string sAgentDN, WGAgentState eState)
        {
            m_strAgentDN = sAgentDN;
            m_eAgentState = eState;
        }

        private string m_strAgentDN;
        private WGAgentState m_eAgentState;
    }

    /// <summary>
    /// Common fields for call-handling-mode change events, all fixed at construction;
    /// WGCallHandlingModeChangeEventArgs adds the workgroup mode.
    /// </summary>
    public class CHMBaseChangeEventArgs : EventArgs
    {
        public string User
        {
            get
            {
                return m_strUser;
            }
        }

        public string Description
        {
            get
            {
                return m_strDescr;
            }
        }

        public string Note
        {
            get
            {
                return m_strNote;
            }
        }

        public bool ForwardAlways
        {
            get
            {
                return m_bFwdAlways;
            }
        }


        public CHMBaseChangeEventArgs(
            string sUser, string sDescr, string sNote, bool bFwdAlways)
        {
            m_strUser = sUser;
            m_strDescr = sDescr;
            m_strNote = sNote;
            m_bFwdAlways = bFwdAlways;
        }

        private string m_strUser;
        private string m_strDescr;
        private string m_strNote;
        private bool m_bFwdAlways;
    }

    public class WGCallHandlingModeChangeEventArgs : CHMBaseChangeEventArgs
    {
        public WorkgroupCHM CallHandlingMode
        {
            get
            {
                return m_eMode;
            }
        }

        /// <summary>
        /// The mode is the second argument, between user and description, while the base
        /// constructor takes user, description, note and forward flag in that order.
        /// </summary>
        public WGCallHandlingModeChangeEventArgs(string sUser,
            WorkgroupCHM eMode, string sDescr, string sNote, bool bFwdAlways)
            : base(sUser, sDescr, sNote, bFwdAlways)
        {
            m_eMode = eMode;
        }

        private WorkgroupCHM m_eMode;
    }

}

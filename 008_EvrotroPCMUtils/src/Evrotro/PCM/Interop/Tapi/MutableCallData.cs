/*
 * Applies every change to a call's state, which is kept in the CallData base fields: state,
 * errors, request and response ids, ticks, parties, video capabilities, guid and contact-center
 * data. Most setters that touch state or action flags end by calling UpdateValidActions, which
 * rebuilds the exposed action flags from the stored server flags plus state-based additions and
 * removals. ParseJsonAndEventSend first lets the base parse a server message, then re-runs the
 * matching setters so their side effects apply, and reports whether anything changed. In fail,
 * busy, drop and conference states the party list becomes one localized cannot-complete
 * placeholder, and later party updates are ignored.
 */
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils;
using EvroTro.PCM.Utils.Properties;
using System;
using System.Collections.Generic;

namespace EvroTro.PCM.Interop.Tapi
{
    // These methods where moved from the CallData class to indicate that these are the
    // only methods that should mutate CallData objects.
    internal class MutableCallData : CallData
    {
        /// <summary>
        /// Action flags as last received from the server, kept apart from base.CallActionFlags so
        /// each UpdateValidActions call starts from this value and state-based changes never pile
        /// up.
        /// </summary>
        private CallAction m_eCASValidActions = CallAction.None;
        #region Methods
        #region Constructor
        public MutableCallData(string sExt, string sGuid) : base(sExt, sGuid) { }
        public MutableCallData(string ext, string sGuid, Jayrock.Json.JsonObject joCall, long lTSEvent) : base(ext, sGuid, joCall, lTSEvent) { }
        #endregion Constructor

        public void SetCallState(CallState value)
        {
            // Save the current state.
            m_eState = value;
            // Only the four states below put the placeholder party in the conference list; every
            // other state leaves the parties untouched.
            switch (m_eState)
            {
                // If the call is failed or dropped, no parties/errors should be shown.
                // INFO: COMMON-16508 and COMMON-16841 ask that message in Conference shouldn't be shown.
                case CallState.Fail:
                case CallState.Busy:
                case CallState.InConference:
                case CallState.Drop:
                    {
                        // Instead of dropped party List and error messages, let's use friendly message.
                        m_aoConfParties = GetConfParty(new[] { new LocPartyInfo(null, LocalizableStrings.CannotCompleteCall, 0, null) });
                    }
                    break;
            }
            // Let's also update valid actions as each call state has a restricted set.
            UpdateValidActions();
        }

        public void SetCallError(CallError error)
        {
            // Replaces any earlier errors with a one-element array that holds only the given
            // error.
            List<CallError> lstErrors = new List<CallError>();
            lstErrors.Add(error);
            this.m_aErrors = lstErrors.ToArray();
        }

        public void SetReqID(int nId)
        {
            // A new request clears the previous request's errors, storing an empty array rather
            // than null.
            m_aErrors = new CallError[0];
            m_nReqID = nId;
        }

        public void SetRespID(int nId)
        {
            m_nRespID = nId;
        }

        public void SetValidActions(CallAction value)
        {
            // We will keep both HC action flags separately. CallData.CallActionFlags propery will return appropriate action flags for HC / EC.
            m_eCASValidActions = value;
            // Let's update CAS flags based on call state.
            UpdateValidActions();
        }

        public void SetTickStart(int n)
        {
            this.m_nTickStart = n;
        }

        public void SetTickQueueEntry(int n)
        {
            this.m_nTickQueueEntry = n;
        }

        public void SetTickLastHold(int n)
        {
            m_nTickLastHold = n;
        }

        public void SetParties(LocPartyInfo[] parties)
        {
            // While in the placeholder states, party updates are dropped so the message set by
            // SetCallState survives; this relies on SetCallState having run first for the new
            // state.
            switch (m_eState)
            {
                // If the call is failed or dropped, no parties/errors should be shown.
                case CallState.Fail:
                case CallState.Busy:
                case CallState.InConference:
                case CallState.Drop:
                    // We have set friendly message in place of parties in SetCallState().
                    break;
                default:
                    // A null list is stored as an empty array, so this method never leaves
                    // m_aoParties null.
                    if (parties != null)
                        m_aoParties = parties;
                    else
                        m_aoParties = new LocPartyInfo[0];
                    break;
            }
        }

        public void SetVideoDevCaps(string sExt, string value)
        {
            // Indexer assignment adds or overwrites the entry, so a repeated extension keeps only
            // its newest capabilities.
            m_dictVideoDevCaps[sExt] = new VideoDeviceCaps(value);
        }

        public void ChangeCallGuid(string sFrom, string sTo)
        {
            // Renames only when the caller's expected old guid matches; a mismatch throws
            // ArgumentException and leaves the guid unchanged.
            if (m_sGuid == sFrom)
                m_sGuid = sTo;
            else
                throw new ArgumentException();
        }

        /// <remarks>
        ///  This is used by DCC when the CP pops off the queue back to the default state, but
        ///  also needs to retain the info about the queue.
        /// </remarks>
        public CallData MakeIdleCopy()
        {
            // A new object receives a copy of this call's data, then has multi-interaction turned
            // off and its state set to Idle, which also recomputes its actions; the original is
            // not changed.
            MutableCallData mcd = new MutableCallData(base.Extension, base.Guid);
            mcd.CopyFrom(this);
            mcd.SetEAMultiInteract(false); // back to the default state.
            mcd.SetCallState(CallState.Idle);
            return mcd;
        }
        #endregion Methods

        #region Contact Center Methods
        /// <summary>
        /// Special for Contact Center - CAS needs to adhere to what we say.
        /// </summary>
        public void SetEACallType(EACallType eType)
        {
            // Actions are recomputed straight away so the new call type is reflected in the flags.
            m_eEACallType = eType;

            // Special case for this Contact Center call type.
            UpdateValidActions();
        }

        public void SetEAMultiInteract(bool bMultiInteractEnabled)
        {
            m_bEAMultiInteractEnabled = bMultiInteractEnabled;
        }

        public void SetECCData(CallState eState, long dwCallID)
        {
            // This overload sets only the state and TAPI call id; parties, start tick and call
            // type keep their earlier values.
            m_eState = eState;
            m_lTapiCallID = dwCallID;
            UpdateValidActions();
        }

        public void SetECCData(CallState eState, long dwCallID, EACallType eType, string sAni, string sDNIS, string sService, int nPriority, string sTapiCallID, bool bMultiInteractEnabled)
        {
            m_eState = eState;
            // The start tick is reset to the current tick on every call of this overload.
            m_nTickStart = Environment.TickCount;
            // Special for Contact Center - CAS needs to adhere to what we say.
            m_eEACallType = eType;

            m_bEAMultiInteractEnabled = bMultiInteractEnabled;

            try
            {
                // long.Parse throws on null, empty or non-numeric text, and any failure falls back
                // to dwCallID; for example "12345" gives 12345, while "" keeps dwCallID.
                m_lTapiCallID = long.Parse(sTapiCallID);
            }
            catch (Exception) // some kind of parse error
            {
                m_lTapiCallID = dwCallID;
            }

            m_sDNIS = PhoneNumberObject.AsCanonical(sDNIS);

            string sCallerID = PhoneNumberObject.AsCanonical(sAni);
            // When the ANI is empty after canonicalizing, the canonical DNIS is shown as the
            // caller id instead.
            if (string.IsNullOrEmpty(sCallerID))
                sCallerID = m_sDNIS;

            // The party's name comes from the contact-center call type rather than from the
            // caller.
            LocPartyInfo[] tPartyList = new LocPartyInfo[] { new LocPartyInfo(sCallerID, EACallTypeToName(this.m_eEACallType), 0, "") };
            // Pack the above single party into the conference party list.
            m_aoConfParties = GetConfParty(tPartyList);

            UpdateValidActions();
        }

        public void UpdateValidActions()
        {
            // Starting from the server flags each time means flags added or removed for an earlier
            // state do not linger.
            base.CallActionFlags = m_eCASValidActions;
            CallState eCallState = this.m_eState;

            switch (eCallState)
            {
                // In the delivered and hold states a softphone also gets SetAvailable; other
                // states add nothing.
                case CallState.CallDelivered:
                case CallState.CallOnHold:
                case CallState.CallOnParkHold:
                case CallState.CallOnQueueHold:
                    {
                        // Mark the valid actions for ACD/ICF calls.
                        // SA: These flags are used to indicate to a CP the ability to set certain properties while handling an ACD call.

                        // If it's a softphone and we have a call in the DELIVERED state, we can set Available.
                        if (PCMTapi.Instance.PhoneData.IsSoftPhone)
                        {
                            base.CallActionFlags |= CallAction.SetAvailable;
                        }
                    }
                    break;
                default: break;
            }

            // For CC calls mask out HoldNow, its now enabled when
            // call is in conf mode. Hold by default enabled.
            // CCTC-10858: Added hold to valid action values - need to reset it.
            if (IsContactCenterCall)
            {
                // Contact-center calls lose HoldNow whatever the server sent; this runs last, so
                // nothing above adds it back.
                base.CallActionFlags &= ~CallAction.HoldNow;
            }
        }

        public bool ParseJsonAndEventSend(Jayrock.Json.JsonObject joCall, long lMsgTimestamp)
        {
            // The base parse fills the fields and the Has flags, and the setters below are run
            // again on the parsed values so their side effects take place.
            ParseJsonData(joCall, lMsgTimestamp);

            bool bSend = false;

            if (this.HasCallActions)
            {
                // The parsed flags are stored as the server flags before the state step, so the
                // recompute in SetCallState uses both the new flags and the new state.
                SetValidActions(base.CallActionFlags);
                bSend = true;
            }

            if (this.HasCallState)
            {
                SetCallState(this.CallState);
                bSend = true;
            }

            if(this.HasCallInfo)
            {
                bSend = true;
                // Capabilities are copied into the per-extension dictionary only when the info
                // object has the video-device-caps key; the cast assumes an info object is present
                // whenever HasCallInfo is set.
                if( ( joCall[ "info" ] as Jayrock.Json.JsonObject ).Contains( "video-device-caps" ) )
                {
                    SetVideoDevCaps( this.ConnectedExtForVideo , this.VideoDeviceCaps );
                }
            }

            // True when the message carried actions, state or info.
            return bSend;
        }
        #endregion
    }
}

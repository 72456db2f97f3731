/*
 * Holds a device's state as a settable DeviceData, with one setter per field. Only the
 * can-send-digits flag is worked out rather than stored as given. SetCanSendDigits keeps the
 * incoming value in m_bCASSaysCanSendDigits. Both it and SetSTPhoneType then recompute the
 * effective m_bCanSendDigits through UpdateActualCanSendDigits.
 */
using System.Collections.Generic;
using System.Timers;

using EvroTro.CAS.Api;
using EvroTro.CAS.Definitions;

using EvroTro.PCM.Utils;

using EvroTro.PCM.Interop.PhoneNumbers;


namespace EvroTro.PCM.Interop.Tapi
{
    internal class MutableDeviceData : DeviceData
    {
        public MutableDeviceData() : base() { }

        public void SetCCOID(int value) { m_nCCOID = value; }
        public void SetExtension(string value) { m_strExtension = value; }

        public void SetOnline(bool value) { m_bOnline = value; }

        public void SetHandsfreeMode(bool value) { m_bHandsfreeMode = value; }
        public void SetIsMuted(bool value) { m_bMuted = value; }

        public void SetCanPlaceCall(bool value) { m_bCanPlaceCall = value; }
        public void SetCanSendDigits(bool value)
        {
            m_bCASSaysCanSendDigits = value;
            UpdateActualCanSendDigits();
        }
        public void SetCanMute(bool value) { m_bCanMute = value; }
        public void SetCanUnmute(bool value) { m_bCanUnmute = value; }

        public void SetMissedCallCount(uint value) { m_uMissedCalls = value; }

        public void SetMaxCalls(uint value) { m_uMaxCalls = value; }
        public void SetMaxCallsUpperLimit(uint value) { m_uMaxCallsUpperLimit = value; }
        public void SetActionsAllowed(DeviceAction value) { m_eActions = value; }

        public void SetCallZero(string value) { m_strGuidCallZero = value; }
        public void SetAssignmentDescription(string value) { m_strAssignmentDescription = value; }

        public void SetUserPhoneItem(UserPhonesItem value) { m_eOAEField = value; }
        public void SetOAELabel(string value) { m_sOAELabel = value; }

        public void SetSTPhoneType(EvrotroPhoneType value)
        {
            m_eSTPhoneType = value;
            UpdateActualCanSendDigits();
        }

        public void SetSTPhoneState(EvrotroPhoneState value) { m_eEvrotroPhoneState = value; }
        public void SetCurrentAudioPath(PhoneAudioPath value) { m_eAudioPath = value; }
        public void SetCurrentPhoneAssignment(PhoneAssignment value) { m_eAssignment = value; }
        public void SetDefaultAudioPath(AudioPath value) { m_eDefaultAudioPath = value; }

        public void SetUnheardMessageCount(uint value) { m_uUnheardMessages = value; }

        public void SetVideoSiteID(int value) { m_nVideoSiteID = value; }

        public void SetDefaultTAC(int value) { m_nDefaultTAC = value; }
        /// <summary>
        /// Replaces the whole list rather than merging into it: setting [1, 9] and then [9] leaves
        /// only [9].
        /// </summary>
        public void SetTACsAvailable(IEnumerable<int> value) { m_listTACs.Clear(); m_listTACs.AddRange(value); }

        /// <summary>
        /// For a soft phone the stored value is ignored, and digits can be sent only while PCMTapi
        /// reports a connected call for m_strExtension. Other phones use the stored value as given.
        /// SetExtension doesn't call this, so after the extension changes the flag still reflects
        /// the old extension until this runs again.
        /// </summary>
        internal void UpdateActualCanSendDigits()
        {
            if (IsSoftPhone)
                m_bCanSendDigits = PCMTapi.Instance.GetConnectedCall(m_strExtension) != null;
            else
                m_bCanSendDigits = m_bCASSaysCanSendDigits;
        }

        /// <summary>
        /// The last value passed to SetCanSendDigits. It is kept apart from m_bCanSendDigits so the
        /// effective flag can be recomputed later from it.
        /// </summary>
        private bool m_bCASSaysCanSendDigits;
    }
}

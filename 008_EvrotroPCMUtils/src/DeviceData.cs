/*
 * Holds one phone device's state and capabilities: online and hook status, phone type, message and
 * missed-call counts, allowed actions and a TAC list. No setters are exposed, so the protected
 * fields can only be changed inside this class or a derived one. Many capability flags are not
 * stored but computed on each read, either from the phone type or from the action bit mask. Clone
 * copies every field into a new instance that has its own TAC list.
 */
using System;
using System.Collections.Generic;

using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
	public class DeviceData : System.ICloneable{
		//public members are read-only

		protected bool m_bOnline = false;
		protected bool m_bHandsfreeMode = false;
		protected bool m_bMuted = false;
		protected bool m_bCanPlaceCall = false;
		protected bool m_bCanSendDigits = false;
		protected bool m_bCanMute = false;
		protected bool m_bCanUnmute = false;

		/// <summary>
		/// Counts are unsigned; MsgWaiting reads zero here as no message waiting.
		/// </summary>
		protected uint m_uUnheardMessages = 0;
		protected uint m_uMissedCalls = 0;
		/// <summary>
		/// This class checks no relation between MaxCalls and this upper limit.
		/// </summary>
		protected uint m_uMaxCalls = 0;
		protected uint m_uMaxCallsUpperLimit = 0;

		protected int m_nCCOID = 0;
		protected int m_nVideoSiteID = 0;

		protected string m_strGuidCallZero = "";
		protected string m_strExtension = "";

		/// <summary>
		/// A flags value; each Allow property reads bits of it through IsValidAction.
		/// </summary>
		protected DeviceAction m_eActions = DeviceAction.None;

        protected UserPhonesItem m_eOAEField;
        protected string m_sOAELabel = string.Empty;

        protected EvrotroPhoneType m_eSTPhoneType = EvrotroPhoneType.None;
		protected EvrotroPhoneState m_eEvrotroPhoneState = EvrotroPhoneState.Unknown;
		
		protected PhoneAudioPath m_eAudioPath = PhoneAudioPath.Unknown;
		protected PhoneAssignment m_eAssignment = PhoneAssignment.Normal;
		protected AudioPath m_eDefaultAudioPath = AudioPath.Unknown;
		protected string m_strAssignmentDescription = "";

		protected int m_nDefaultTAC = 0;
		/// <summary>
		/// Starts empty rather than null, so TACsAvailable returns an empty array before any code
		/// is added.
		/// </summary>
		protected List<int> m_listTACs = new List<int>();

		public DeviceData(){}

		//------------------------------------------
		public bool MsgWaiting{
			// Any non-zero count reports a waiting message (for example, 3 unheard messages gives
			// true); zero reports none.
			get{return (m_uUnheardMessages != 0);}
		}
		public bool Online{
			get{return m_bOnline;}
		}
		public EvrotroPhoneType STPhoneType{
			get{return m_eSTPhoneType;}
		}
		public EvrotroPhoneState STPhoneState{
			get{return m_eEvrotroPhoneState;}
		}
		public string GuidCallZero{
			get{return m_strGuidCallZero;}
		}
		public bool CallZeroExists{
			// Both null and an empty string count as no call zero.
			get{return (m_strGuidCallZero != null && m_strGuidCallZero.Length > 0);}
		}
		public string Extension{
			get{return m_strExtension;}
		}
		public int CCOID{
			get{return m_nCCOID;}
		}
        public int DefaultTAC
        {
            get { return m_nDefaultTAC; }
        }
        public int[] TACsAvailable
        {
            // Returns a new array on each read, so editing that array leaves the stored list
            // unchanged.
            get { return m_listTACs.ToArray(); }
        }
		public int VideoSiteID{
			get{return m_nVideoSiteID;}
		}

		public bool IsSoftPhone{
			get{return (m_eSTPhoneType == EvrotroPhoneType.SoftPhone);}
		}
		public bool IsSIPExtension{
			get{return (m_eSTPhoneType == EvrotroPhoneType.SIPExtension);}
		}
		public bool IsOffHook{
			// Any audio path other than Unknown counts as off-hook. Unknown is also the starting
			// value, so a new instance reads as on-hook.
			get{return (m_eAudioPath != PhoneAudioPath.Unknown);}
		}
		public bool IsMuted{
			get{return m_bMuted;}
		}
		public bool HandsfreeMode{
			get{return m_bHandsfreeMode;}
		}
		public bool CanPlaceCall{
			get{return m_bCanPlaceCall;}
		}
		public bool CanSendDigits{
			get{return m_bCanSendDigits;}
		}
		public bool CanMute{
			get{return m_bCanMute;}
		}
		public bool CanUnmute{
			get{return m_bCanUnmute;}
		}
		public bool CanAutoOffHook{
			get{
				// Any type not listed, including None, returns false.
				switch (m_eSTPhoneType){
					case EvrotroPhoneType.DPT_Device: 
					case EvrotroPhoneType.GreetingAdmin: 
					case EvrotroPhoneType.SoftPhone: 
					case EvrotroPhoneType.SwitchLocalConsole: 
					case EvrotroPhoneType.T1_PRI_Dynamic: 
					case EvrotroPhoneType.T1_PRI_Static: 
					case EvrotroPhoneType.T1_PRI_T1_or_486Call: 
					case EvrotroPhoneType.IP230: 
					case EvrotroPhoneType.IP4x0: 
					case EvrotroPhoneType.IP480G: 
					case EvrotroPhoneType.IP560: 
					case EvrotroPhoneType.IP560G: 
					case EvrotroPhoneType.IP655: 
					case EvrotroPhoneType.IP655G: 
					case EvrotroPhoneType.IP420:
						return true;
				}
				return false;
			}
		}
		public bool IsIPPhone{
			get{
				// This list matches CanAutoOffHook except that SoftPhone is left out, so a soft
				// phone can auto off-hook but is not counted as an IP phone.
				switch (m_eSTPhoneType){
					case EvrotroPhoneType.DPT_Device: 
					case EvrotroPhoneType.GreetingAdmin: 
					case EvrotroPhoneType.SwitchLocalConsole: 
					case EvrotroPhoneType.T1_PRI_Dynamic: 
					case EvrotroPhoneType.T1_PRI_Static: 
					case EvrotroPhoneType.T1_PRI_T1_or_486Call: 
					case EvrotroPhoneType.IP230: 
					case EvrotroPhoneType.IP4x0: 
					case EvrotroPhoneType.IP480G: 
					case EvrotroPhoneType.IP560: 
					case EvrotroPhoneType.IP560G: 
					case EvrotroPhoneType.IP655: 
					case EvrotroPhoneType.IP655G: 
					case EvrotroPhoneType.IP420:
						return true;
				}
				return false;
			}
		}
		public PhoneAssignment CurrentPhoneAssignment{
			get{return m_eAssignment;}
		}
		public PhoneAudioPath CurrentAudioPath{
			get{return m_eAudioPath;}
		}
		public AudioPath DefaultAudioPath{
			get{return m_eDefaultAudioPath;}
		}
		public uint UnheardMessageCount{
			get{return m_uUnheardMessages;}
		}
		public uint MissedCallCount{
			get{return m_uMissedCalls;}
		}
		public uint MaxCalls{
			get{return m_uMaxCalls;}
		}
		public uint MaxCallsUpperLimit{
			get{return m_uMaxCallsUpperLimit;}
		}

		public DeviceAction ActionsAllowed{
			get{return m_eActions;}
		}
		
		/// <summary>
		/// Every bit of the argument must be present. With only Pickup allowed, Pickup gives true
		/// and Pickup combined with Barge gives false; an action of None always gives true.
		/// </summary>
		private bool IsValidAction(EvroTro.CAS.Definitions.DeviceAction action) {
			return (m_eActions & action) == action;
		}
		public bool AllowChangeCHMEnum{
			get{return IsValidAction(DeviceAction.ChangeCHMEnum);}
		}
		public bool AllowPickup{
			get{return IsValidAction(DeviceAction.Pickup);}
		}
		public bool AllowPickupNB{
			get{return IsValidAction(DeviceAction.PickupNB);}
		}
		public bool AllowBarge{
			get{return IsValidAction(DeviceAction.Barge);}
		}
		public bool AllowSilentMonitor{
			get{return IsValidAction(DeviceAction.SilentMonitor);}
		}
		public bool AllowIntercom{
			get{return IsValidAction(DeviceAction.Intercom);}
		}
		public bool AllowWhisperPage{
			get{return IsValidAction(DeviceAction.WhisperPage);}
		}
		public bool AllowOverheadPage{
			get{return IsValidAction(DeviceAction.OverheadPage);}
		}
		public bool AllowRecordOthers{
			get{return IsValidAction(DeviceAction.RecordOthers);}
		}
		public bool AllowRecordSelf{
			get{return IsValidAction(DeviceAction.RecordSelf);}
		}
		public bool AllowAssignHome{
			get{return IsValidAction(DeviceAction.AssignHome);}
		}
		public bool AllowAssignLastExternal{
			get{return IsValidAction(DeviceAction.AssignLastExternal);}
		}
		public bool AllowAssignAnyExternal{
			get{return IsValidAction(DeviceAction.AssignAnyExternal);}
		}
		public bool AllowUnassign{
			get{return IsValidAction(DeviceAction.Unassign);}
		}
		public bool AllowSilentCoach{
			get{return IsValidAction(DeviceAction.SilentCoach);}
		}
		public bool AllowCallNotes{
			get{return IsValidAction(DeviceAction.CallNotes);}
		}
		public bool AllowCHMDetailsChange{
			get{return IsValidAction(DeviceAction.CHMDetails);}
		}
		public bool AllowSoftPhone{
			// A device that is already a soft phone counts as allowed even without the
			// SoftPhoneAssign bit.
			get{return (IsValidAction(DeviceAction.SoftPhoneAssign) || this.IsSoftPhone);}
		}
		public bool AllowAdditionalPhones{
			get{return IsValidAction(DeviceAction.AdditionalPhones);}
		}
		public bool SupportsMuteUnmute{
			get{return IsValidAction(DeviceAction.SoftPhoneMuteUnmute);}
		}
		public string AssignmentDescription{
			get{return m_strAssignmentDescription;}
		}

        public UserPhonesItem OAEField
        {
            get { return m_eOAEField; }
        }
        public string OAELabel
        {
            get { return m_sOAELabel; }
        }

        #region ICloneable Members
        public object Clone() {
			// Builds a plain DeviceData, so cloning a derived instance loses its type and any
			// fields the derived class adds.
			DeviceData devData = new DeviceData();
			devData.m_bCanPlaceCall = m_bCanPlaceCall;
			devData.m_bCanSendDigits = m_bCanSendDigits;
			devData.m_bCanMute = m_bCanMute;
			devData.m_bCanUnmute = m_bCanUnmute;
			devData.m_bHandsfreeMode = m_bHandsfreeMode;
			devData.m_bMuted = m_bMuted;
			devData.m_bOnline = m_bOnline;
			devData.m_eAssignment = m_eAssignment;
			devData.m_eAudioPath = m_eAudioPath;
			devData.m_eDefaultAudioPath = m_eDefaultAudioPath;
			devData.m_eEvrotroPhoneState = m_eEvrotroPhoneState;
			devData.m_eSTPhoneType = m_eSTPhoneType;
			devData.m_eActions = m_eActions;
			devData.m_nCCOID = m_nCCOID;
			devData.m_nVideoSiteID = m_nVideoSiteID;
            devData.m_strAssignmentDescription = m_strAssignmentDescription;
            devData.m_eOAEField = m_eOAEField;
            devData.m_sOAELabel = m_sOAELabel;
			devData.m_strExtension = m_strExtension;
			devData.m_strGuidCallZero = m_strGuidCallZero;
			devData.m_uMaxCalls = m_uMaxCalls;
			devData.m_uMaxCallsUpperLimit = m_uMaxCallsUpperLimit;
			devData.m_uMissedCalls = m_uMissedCalls;
			devData.m_uUnheardMessages = m_uUnheardMessages;
            devData.m_nDefaultTAC = m_nDefaultTAC;
            // The clone's list was created empty by its constructor, so AddRange gives the clone
            // its own copy of the codes instead of sharing the source list.
            if( m_listTACs != null ) {
                devData.m_listTACs.AddRange(m_listTACs);
            }

			return devData;
		}
		#endregion

		/// <summary>
		/// Builds multi-line text from selected fields with CRLF line ends; counts, mute and
		/// hands-free state are left out.
		/// </summary>
		public string DebugString {
			get{
				string str = "";
				str += "===Device Info===" + "\r\n";
				str += "Online: " + m_bOnline.ToString() + "\r\n";
				// Printed in lower-case hex; for example, 255 becomes 0xff.
				str += "CCOID: 0x" + m_nCCOID.ToString("x") + "\r\n";
				str += "CanPlaceCall: " + m_bCanPlaceCall.ToString() + "\r\n";
				str += "VideoSiteID: " + m_nVideoSiteID.ToString() + "\r\n";
				str += "PhoneType: " + m_eSTPhoneType.ToString() + "\r\n";
				str += "PhoneStatus: " + m_eEvrotroPhoneState.ToString() + "\r\n";
				str += "DeviceActions: " + m_eActions.ToString() + "\r\n";
				str += "Assignment: " + m_eAssignment.ToString() + "\r\n";
				// The description is written only for the OtherDefault assignment.
				if (m_eAssignment == PhoneAssignment.OtherDefault){
					str += "AssignmentDescription: " + m_strAssignmentDescription.ToString() + "\r\n";
				}
				str += "Extension: " + m_strExtension.ToString() + "\r\n";
				return str;
			}
		}
	}//class DeviceData

}//namespace EvroTro.PCM.Utils

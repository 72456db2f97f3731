/*
 * Models programmed toolbars and the buttons on them. Each button pairs fixed configuration, set
 * once in its constructor, with a replaceable status object that is swapped in through SetStatus.
 * The button's status properties read whichever status object is current. Capability bits in the
 * configuration decide whether the status Enabled and Pressed bits count at all. A toolbar keeps
 * its buttons in a dictionary keyed by ButtonIndex. The four event-argument classes carry a list
 * of toolbars, one toolbar, a toolbar ID or one button to event handlers.
 */
using EvroTro.CAS.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvroTro.PCM.Utils.Properties;
using EvroTro.PCM.Interop.PhoneNumbers; 

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// One configured toolbar button. Its configuration is read-only, and its live state sits in a
    /// nested ButtonStatus object that callers replace as updates arrive.
    /// </summary>
    public class ProgrammedToolbarButtonData
    {
        /// <summary>
        /// Each member is a distinct single bit, so several can be combined in one value. The
        /// Server and Action properties below test them one bit at a time.
        /// </summary>
        [Flags]
        public enum ButtonFlags
        {
            None = 0,
            ServerActionAvailable = (1 << 0),
            ServerSupportsEnabled = (1 << 1),
            ServerSupportsPressed = (1 << 2),
            ServerSupportsPresenceState = (1 << 3),
            ServerSupportsName = (1 << 4),
            ServerSupportsCallHandling = (1 << 5),
            ServerSupportsCallInfo = (1 << 6),
            ClientContextSelectedCall = (1 << 7),
            ActionRequiresTarget = (1 << 8),
            ActionSelectedCallOptional = (1 << 9),
            ServerSupportsMultipleUnparkChoice = (1 << 10),
        }

        /// <summary>
        /// ShowCIDWhenOffering is true for both OnlyWhenRinging and Always. ShowCIDAlways is true
        /// only for Always.
        /// </summary>
        public enum ShowCID { None = 0, OnlyWhenRinging = 1, Always = 2, }

        /// <summary>
        /// Stores every argument exactly as passed, with no validation, so any string may be null.
        /// Until SetStatus is called, the status is the default ButtonStatus from the field
        /// initializer: no flags, empty name and note, Available handling mode and no calls.
        /// </summary>
        public ProgrammedToolbarButtonData(
          int nID, int nIndex,
          string sLabel, ButtonFlags eFlags, FunctionID eFunction,
          string sTarget, string sMailbox,
          int nCSP, int nRingDelay, CallHandlingMode eCHM, AudioPath eAudioPath,
          FunctionID eFunctionConn, FunctionID eFunctionIdle,
          string sCmdString, string sServerString, string sTopicString, string sWorkingDir, string sURL,
          string sGroupName, string sAgentID,
          ShowCID eShowID, string sCode, CallAction eCallActions)
        {
            m_nID = nID;
            m_nIndex = nIndex;
            m_sLabel = sLabel;
            m_eFlags = eFlags;
            m_eFunction = eFunction;
            m_sTarget = sTarget;
            m_sMailbox = sMailbox;
            m_nCSP = nCSP;
            m_nRingDelay = nRingDelay;
            m_eCHM = eCHM;
            m_eAudioPath = eAudioPath;
            m_eFunctionConn = eFunctionConn;
            m_eFunctionIdle = eFunctionIdle;
            m_sCmdString = sCmdString;
            m_sServerString = sServerString;
            m_sTopicString = sTopicString;
            m_sWorkingDir = sWorkingDir;
            m_sURL = sURL;
            m_sGroupName = sGroupName;
            m_sAgentID = sAgentID;
            m_eShowID = eShowID;
            m_sCode = sCode;
            m_eCallActions = eCallActions;
        }

        public int ToolbarID { get { return m_nID; } }
        public int ButtonIndex { get { return m_nIndex; } }
        public int CallStackPosition { get { return m_nCSP; } }
        public int RingDelay { get { return m_nRingDelay; } }

        public string Label { get { return m_sLabel; } }
        public string CommandString { get { return m_sCmdString; } }
        public string ServerString { get { return m_sServerString; } }
        public string TopicString { get { return m_sTopicString; } }
        public string WorkingDirectory { get { return m_sWorkingDir; } }
        public string Target { get { return m_sTarget; } }
        public string Mailbox { get { return m_sMailbox; } }
        public string GroupName { get { return m_sGroupName; } }
        public string AgentID { get { return m_sAgentID; } }
        public string Code { get { return m_sCode; } }
        public string Url { get { return m_sURL; } }

        /// <summary>
        /// Reads the current status object, so the value changes whenever SetStatus installs a new
        /// one. It defaults to an empty string.
        /// </summary>
        public string StatusName
        {
            get { return m_oStatus.Name; }
        }

        public string StatusCallHandlingNote
        {
            get { return m_oStatus.CHN; }
        }

        /// <summary>
        /// Each property masks m_eFlags with one bit and compares against that bit. Because every
        /// mask is a single bit, the result is simply whether that bit is set.
        /// </summary>
        public bool ServerSupportsAction { get { return ((m_eFlags & ButtonFlags.ServerActionAvailable) == ButtonFlags.ServerActionAvailable); } }
        public bool ServerSupportsCallHandling { get { return ((m_eFlags & ButtonFlags.ServerSupportsCallHandling) == ButtonFlags.ServerSupportsCallHandling); } }
        public bool ServerSupportsCallInfo { get { return ((m_eFlags & ButtonFlags.ServerSupportsCallInfo) == ButtonFlags.ServerSupportsCallInfo); } }
        public bool ServerSupportsEnabled { get { return ((m_eFlags & ButtonFlags.ServerSupportsEnabled) == ButtonFlags.ServerSupportsEnabled); } }
        public bool ServerSupportsName { get { return ((m_eFlags & ButtonFlags.ServerSupportsName) == ButtonFlags.ServerSupportsName); } }
        public bool ServerSupportsPresenceState { get { return ((m_eFlags & ButtonFlags.ServerSupportsPresenceState) == ButtonFlags.ServerSupportsPresenceState); } }
        public bool ServerSupportsPressed { get { return ((m_eFlags & ButtonFlags.ServerSupportsPressed) == ButtonFlags.ServerSupportsPressed); } }
        public bool ServerSupportsMultipleUnparkChoice { get { return ((m_eFlags & ButtonFlags.ServerSupportsMultipleUnparkChoice) == ButtonFlags.ServerSupportsMultipleUnparkChoice); } }
        public bool RequiresCallContext { get { return ((m_eFlags & ButtonFlags.ClientContextSelectedCall) == ButtonFlags.ClientContextSelectedCall); } }
        public bool RequiresActionTarget { get { return ((m_eFlags & ButtonFlags.ActionRequiresTarget) == ButtonFlags.ActionRequiresTarget); } }
        public bool ActionOptionalSelectedCall { get { return ((m_eFlags & ButtonFlags.ActionSelectedCallOptional) == ButtonFlags.ActionSelectedCallOptional); } }

        /// <summary>
        /// If the server does not report an enabled state, the button counts as enabled whatever
        /// the status holds. For example, with ServerSupportsEnabled clear and status Flags None,
        /// this still returns true.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (!ServerSupportsEnabled)
                    return true;
                else return ((m_oStatus.Flags & ButtonStatus.ButtonStatusFlags.Enabled) == ButtonStatus.ButtonStatusFlags.Enabled);
            }
        }

        /// <summary>
        /// This is the opposite default to Enabled. Without ServerSupportsPressed the button is
        /// never shown as pressed, even if the status carries the Pressed bit.
        /// </summary>
        public bool Pressed
        {
            get
            {
                if (!ServerSupportsPressed)
                    return false;
                else return ((m_oStatus.Flags & ButtonStatus.ButtonStatusFlags.Pressed) == ButtonStatus.ButtonStatusFlags.Pressed);
            }
        }

        /// <summary>
        /// No capability bit gates this property; it reads the status bit directly.
        /// </summary>
        public bool ActiveIcon { get { return ((m_oStatus.Flags & ButtonStatus.ButtonStatusFlags.ActiveIcon) == ButtonStatus.ButtonStatusFlags.ActiveIcon); } }

        public bool ShowCIDWhenOffering { get { return (m_eShowID != ShowCID.None); } }
        public bool ShowCIDAlways { get { return (m_eShowID == ShowCID.Always); } }
        public FunctionID Function { get { return m_eFunction; } }
        public FunctionID FunctionConnected { get { return m_eFunctionConn; } }
        public FunctionID FunctionIdle { get { return m_eFunctionIdle; } }
        public CallAction CallActions { get { return m_eCallActions; } }
        public CallHandlingMode CallHandlingMode { get { return m_eCHM; } }
        public CallHandlingMode StatusCallHandlingMode { get { return m_oStatus.CHM; } }
        public AudioPath AudioPath { get { return m_eAudioPath; } }
        public ShowCID ShowCallerIDCondition { get { return m_eShowID; } }

        public ButtonStatus.ButtonStatusFlags StatusFlags { get { return m_oStatus.Flags; } }
        public ButtonStatus.ButtonStateDetail StateDetail { get { return m_oStatus.StateDetail; } }
        /// <summary>
        /// Returns the status object's own list rather than a copy, so changes a caller makes to it
        /// show up in the live status.
        /// </summary>
        public List<ButtonStatus.IndividualCallInfo> StatusCalls { get { return m_oStatus.Calls; } }

        /// <summary>
        /// Passing None returns true, since the masked value equals zero. For status
        /// Held|Connected, asking for Held|Parked returns false.
        /// </summary>
        public bool HasAllStatusFlags(ButtonStatus.ButtonStatusFlags eFlags)
        {
            return ((m_oStatus.Flags & eFlags) == eFlags);
        }

        /// <summary>
        /// Passing None returns false. For status Held|Connected, asking for Held|Parked returns
        /// true, because Held overlaps.
        /// </summary>
        public bool HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags eFlags)
        {
            return ((m_oStatus.Flags & eFlags) != 0);
        }

        /// <summary>
        /// Rejecting null keeps m_oStatus non-null, and every status property dereferences it
        /// without checking. The object is stored by reference, so later changes to it are seen
        /// here.
        /// </summary>
        public void SetStatus(ButtonStatus value)
        {
            if (value == null)
                throw new ArgumentNullException("SetStatus null");

            m_oStatus = value;
        }

        /// <summary>
        /// Returns the earliest start tick among the status calls, with 0 meaning none has been
        /// taken yet. For calls with ticks 500, 300 and 800, the results run 500, then 300, and the
        /// final answer is 300. With no calls the answer is 0.
        /// </summary>
        public int StatusTickStart
        {
            get
            {
                int nTickStart = 0;

                foreach (ButtonStatus.IndividualCallInfo oCall in m_oStatus.Calls)
                {
                    if ((nTickStart == 0) || (oCall.TickStart < nTickStart))
                    {
                        nTickStart = oCall.TickStart;
                    }
                }

                return nTickStart;
            }
        }

        /// <summary>
        /// Builds a presence text in which the first matching state wins: Offering, then
        /// SilentMonitored, Conferenced, Connected, Parked and Held. Only Held, or no matching
        /// state, leaves the call count in the text.
        /// </summary>
        public string StatusPresenceStringWithDetails
        {
            get
            {
                bool bDisplayDetailCalls = true;

                StringBuilder sb = new StringBuilder();

                // Flags are tested in priority order, so a status holding both Offering and Held
                // reports only the offering text.
                if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Offering))
                {
                    sb.Append(EnumFormatter.Format(CallState.Offering));
                    bDisplayDetailCalls = false;
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.SilentMonitored))
                {
                    sb.Append(LocalizableStrings.PhonePresenceSilentMon);
                    bDisplayDetailCalls = false;
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Conferenced))
                {
                    sb.Append(EnumFormatter.Format(CallState.Conferenced));
                    bDisplayDetailCalls = false;
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Connected))
                {
                    sb.Append(EnumFormatter.Format(CallState.Connected));
                    bDisplayDetailCalls = false;
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Parked))
                {
                    sb.Append(EnumFormatter.Format(CallState.Parked));
                    bDisplayDetailCalls = false;
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Held))
                {
                    sb.Append(EnumFormatter.Format(CallState.Held));
                }

                // With exactly one call, only a separating space is appended. The count and the
                // localized calls word are added only when there are two or more calls.
                if (bDisplayDetailCalls && (m_oStatus.Calls.Count > 0))
                {
                    sb.Append(" ");
                    // Example: Held with three calls gives the held text, a space, 3, a space and
                    // the calls word.
                    if (m_oStatus.Calls.Count > 1)
                    {
                        sb.Append(m_oStatus.Calls.Count);
                        sb.Append(" ");
                        sb.Append(LocalizableStrings.PhonePresenceCalls);
                    }
                }

                // This loop runs whether or not the count was shown. Each primary call adds ": "
                // followed by its name and number, in list order, so several primary calls produce
                // several segments.
                foreach (ButtonStatus.IndividualCallInfo oCall in m_oStatus.Calls)
                {
                    if (oCall.Primary)
                    {
                        sb.Append(": " + oCall.ConnectedNameAndNumber);
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Uses the same priority as the detailed text but leaves out SilentMonitored, and it
        /// appends no count or call names. If none of the five state bits is set, it returns an
        /// empty string.
        /// </summary>
        public string StatusPresenceStringNoDetails
        {
            get
            {
                if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Offering))
                {
                    return EnumFormatter.Format(CallState.Offering);
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Conferenced))
                {
                    return EnumFormatter.Format(CallState.Conferenced);
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Connected))
                {
                    return EnumFormatter.Format(CallState.Connected);
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Parked))
                {
                    return EnumFormatter.Format(CallState.Parked);
                }
                else if (HasAnyStatusFlags(ButtonStatus.ButtonStatusFlags.Held))
                {
                    return EnumFormatter.Format(CallState.Held);
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reports only the configured function, so two buttons with the same function produce the
        /// same text.
        /// </summary>
        public override string ToString()
        {
            return m_eFunction.ToString();
        }

        /// <summary>
        /// Returns true only for the Easyrun function IDs listed here; every other function,
        /// including the default, returns false.
        /// </summary>
        public bool IsContactCenterFunction
        {
            get
            {
                switch (m_eFunction)
                {
                    case FunctionID.EasyrunSetAgentID:
                    case FunctionID.EasyrunTransferBlindAgent:
                    case FunctionID.EasyrunAnswerCCCall:
                    case FunctionID.EasyrunReinsertBusyCall:
                    case FunctionID.EasyrunReinsertUnansweredCall:
                    case FunctionID.EasyrunReinsertTermCall:
                    case FunctionID.EasyrunLoginLogoutPrimaryGroups:
                    case FunctionID.EasyrunLogoutGroup:
                    case FunctionID.EasyrunLoginLogoutGroup:
                    case FunctionID.EasyrunResumeRelease:
                    case FunctionID.EasyrunReleaseWithCode:
                    case FunctionID.EasyrunWrapUpCode:
                    case FunctionID.EasyrunExtendWrapUp:
                    case FunctionID.EasyrunEndWrapUp:
                    case FunctionID.EasyrunSupervisorHelp:
                    case FunctionID.EasyrunRunCCApp:
                    case FunctionID.EasyrunLogoutPrimaryGroups:
                    case FunctionID.EasyrunTransferToAQ:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private int m_nID;
        private int m_nIndex;
        private string m_sLabel;
        private ButtonFlags m_eFlags;
        private FunctionID m_eFunction;
        private string m_sTarget;
        private string m_sMailbox;
        private int m_nCSP;
        private int m_nRingDelay;
        private CallHandlingMode m_eCHM;
        private AudioPath m_eAudioPath;
        private FunctionID m_eFunctionConn;
        private FunctionID m_eFunctionIdle;
        private string m_sCmdString;
        private string m_sServerString;
        private string m_sTopicString;
        private string m_sWorkingDir;
        private string m_sURL;
        private string m_sGroupName;
        private string m_sAgentID;
        private string m_sCode;
        private ShowCID m_eShowID;
        private CallAction m_eCallActions;
        /// <summary>
        /// Initialized at construction so that the status properties can be read before the first
        /// SetStatus call.
        /// </summary>
        private ButtonStatus m_oStatus = new ButtonStatus();

        /// <summary>
        /// A mutable holder for one button's live state. Its scalar values are replaced through
        /// setters, calls are appended through AddCall, and the list itself is exposed through
        /// Calls.
        /// </summary>
        public class ButtonStatus
        {
            /// <summary>
            /// Single-bit members that can be combined. The presence texts test Offering,
            /// SilentMonitored, Conferenced, Connected, Parked and Held in a fixed priority order.
            /// </summary>
            [Flags]
            public enum ButtonStatusFlags
            {
                None = 0,
                Enabled = (1 << 0),
                Pressed = (1 << 1),
                ActiveIcon = (1 << 2),
                Offering = (1 << 3),
                Held = (1 << 4),
                Conferenced = (1 << 5),
                SilentMonitored = (1 << 6),
                Connected = (1 << 7),
                Parked = (1 << 8),
                MultipleUnparkChoice = (1 << 9)
            }

            /// <summary>
            /// This is a single value, not a flag set. NotApplicable is 0, so a newly created
            /// status has that detail until it is assigned.
            /// </summary>
            public enum ButtonStateDetail
            {
                NotApplicable = 0,
                Offline,
                Idle,
                Active,
                OfferingReturned,
                OfferingCCWG,
                Offering,
                Conferenced,
                ConnectedCCWG,
                Connected,
                HeldCCWG,
                Held,
                Recorded
            }

            public ButtonStatus()
            {
            }

            /// <summary>
            /// Adds the call with no check for null or duplicate calls. Insertion order is kept,
            /// and that order sets the order of the primary-call segments in the presence text.
            /// </summary>
            public void AddCall(IndividualCallInfo call)
            {
                m_listCalls.Add(call);
            }

            public ButtonStatusFlags Flags { get { return m_eFlags; } set { m_eFlags = value; } }
            public ButtonStateDetail StateDetail { get { return m_eStateDetail; } set { m_eStateDetail = value; } }
            public string Name { get { return m_sName; } set { m_sName = value; } }
            public CallHandlingMode CHM { get { return m_eCHM; } set { m_eCHM = value; } }
            public string CHN { get { return m_sCHN; } set { m_sCHN = value; } }
            /// <summary>
            /// Only a getter is defined; the same list instance lives as long as this status
            /// object.
            /// </summary>
            public List<IndividualCallInfo> Calls { get { return m_listCalls; } }

            /// <summary>
            /// One call shown on a button. Its values are fixed at construction and exposed
            /// read-only.
            /// </summary>
            public class IndividualCallInfo
            {
                public IndividualCallInfo(string sCallGuid, string sConnName, string sConnNumber, CallState eCallState, int nTickStart, bool bPrimary)
                {
                    m_sCallGuid = sCallGuid;
                    // Name and number are passed through PCMUtilities.GetFormatedDNString here, so
                    // the getters return the formatted values, not the raw arguments.
                    m_sConnName = PCMUtilities.GetFormatedDNString(sConnName);
                    m_sConnNumber = PCMUtilities.GetFormatedDNString(sConnNumber);
                    m_eCallState = eCallState;
                    m_nTickStart = nTickStart;
                    m_bPrimary = bPrimary;
                }

                public string Guid { get { return m_sCallGuid; } }
                public string ConnectedName { get { return m_sConnName; } }
                public string ConnectedNumber { get { return m_sConnNumber; } }
                public CallState CallState { get { return m_eCallState; } }
                public int TickStart { get { return m_nTickStart; } }
                public bool Primary { get { return m_bPrimary; } }

                /// <summary>
                /// Starts with the name. The displayable number is added only when the number is
                /// non-empty, and the " - " separator only when a name came first. An empty name
                /// with number 100 gives just the displayable form of 100; a name with an empty
                /// number gives just the name.
                /// </summary>
                public string ConnectedNameAndNumber
                {
                    get
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(m_sConnName);
                        if (!string.IsNullOrEmpty(m_sConnNumber))
                        {
                            if (sb.Length > 0)
                                sb.Append(" - ");
                            sb.Append(PhoneNumberObject.AsDisplayable(m_sConnNumber));
                        }
                        return sb.ToString();
                    }
                }

                string m_sCallGuid;
                string m_sConnName;
                string m_sConnNumber;
                CallState m_eCallState;
                int m_nTickStart;
                bool m_bPrimary;
            }

            ButtonStatusFlags m_eFlags;
            ButtonStateDetail m_eStateDetail;
            string m_sName = string.Empty;
            /// <summary>
            /// These defaults describe an idle status: Available handling mode and empty name and
            /// note strings.
            /// </summary>
            CallHandlingMode m_eCHM = CallHandlingMode.Available;
            string m_sCHN = string.Empty;
            List<IndividualCallInfo> m_listCalls = new List<IndividualCallInfo>();
        }
    }

    /// <summary>
    /// One toolbar with its buttons, which are held in a dictionary keyed by each button's
    /// ButtonIndex.
    /// </summary>
    public class ProgrammedToolbarData
    {
        public ProgrammedToolbarData(int nID, string sName, bool bGlobal, bool bHidden)
        {
            m_nID = nID;
            m_sName = sName;
            m_bGlobal = bGlobal;
            m_bHidden = bHidden;
        }

        /// <summary>
        /// Chains to the basic constructor first, then adds the buttons. A null collection leaves
        /// the toolbar empty. Two buttons with the same ButtonIndex make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public ProgrammedToolbarData(int nID, string sName, bool bGlobal, bool bHidden, IEnumerable<ProgrammedToolbarButtonData> buttons) : this(nID, sName, bGlobal, bHidden)
        {
            if (buttons != null)
            {
                foreach (ProgrammedToolbarButtonData tbb in buttons)
                {
                    m_dictButtons.Add(tbb.ButtonIndex, tbb);
                }
            }
        }

        public int ToolbarID { get { return m_nID; } }
        public bool Hidden { get { return m_bHidden; } set { m_bHidden = value; } }
        public string Name { get { return m_sName; } }

        /// <summary>
        /// Returns the dictionary's live values collection, not a copy. Its enumeration order comes
        /// from the dictionary and is not sorted by index.
        /// </summary>
        public IEnumerable<ProgrammedToolbarButtonData> Buttons
        {
            get { return m_dictButtons.Values; }
        }

        /// <summary>
        /// Clears the old buttons before adding the new ones, so passing null empties the toolbar.
        /// If a duplicate ButtonIndex throws partway through, the buttons added before it stay in
        /// place.
        /// </summary>
        public void SetButtons(IEnumerable<ProgrammedToolbarButtonData> buttons)
        {
            m_dictButtons.Clear();

            if (buttons != null)
            {
                foreach (ProgrammedToolbarButtonData tbb in buttons)
                {
                    m_dictButtons.Add(tbb.ButtonIndex, tbb);
                }
            }
        }

        /// <summary>
        /// TryGetValue leaves tbb null when no button has that index, so callers must handle a null
        /// result.
        /// </summary>
        public ProgrammedToolbarButtonData GetButtonAtIndex(int nIndex)
        {
            ProgrammedToolbarButtonData tbb = null;
            m_dictButtons.TryGetValue(nIndex, out tbb);
            return tbb;
        }

        int m_nID;
        string m_sName;
        bool m_bGlobal;
        bool m_bHidden;
        /// <summary>
        /// Keyed by ButtonIndex, so each index holds at most one button.
        /// </summary>
        Dictionary<int, ProgrammedToolbarButtonData> m_dictButtons = new Dictionary<int, ProgrammedToolbarButtonData>();
    }

    /// <summary>
    /// Carries a complete set of toolbars to handlers. The list is stored and returned by
    /// reference.
    /// </summary>
    public class ProgrammedToolbarsRefreshEventArgs : EventArgs
    {
        public ProgrammedToolbarsRefreshEventArgs(List<ProgrammedToolbarData> list)
        {
            m_list = list;
        }

        public List<ProgrammedToolbarData> ProgrammedToolbars
        {
            get { return m_list; }
        }

        List<ProgrammedToolbarData> m_list;
    }

    /// <summary>
    /// Carries a single toolbar object to handlers.
    /// </summary>
    public class ProgrammedToolbarEventArgs : EventArgs
    {
        public ProgrammedToolbarEventArgs(ProgrammedToolbarData tb)
        {
            m_tb = tb;
        }

        public ProgrammedToolbarData ProgrammedToolbar
        {
            get { return m_tb; }
        }

        ProgrammedToolbarData m_tb;
    }

    /// <summary>
    /// Carries only a toolbar's ID, matching ProgrammedToolbarData.ToolbarID, rather than the
    /// toolbar object.
    /// </summary>
    public class ProgrammedToolbarIDEventArgs : EventArgs
    {
        public ProgrammedToolbarIDEventArgs(int nToolbarID)
        {
            m_nToolbarID = nToolbarID;
        }

        public int ToolbarID
        {
            get { return m_nToolbarID; }
        }

        int m_nToolbarID;
    }

    /// <summary>
    /// Carries a single button to handlers. Its toolbar and index are available through ToolbarID
    /// and ButtonIndex.
    /// </summary>
    public class ProgrammedToolbarButtonEventArgs : EventArgs
    {
        public ProgrammedToolbarButtonEventArgs(ProgrammedToolbarButtonData tbb)
        {
            m_tbb = tbb;
        }

        public ProgrammedToolbarButtonData ProgrammedToolbarButton
        {
            get { return m_tbb; }
        }

        ProgrammedToolbarButtonData m_tbb;
    }
}

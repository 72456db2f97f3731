namespace EvroTro.PCM.Utils.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LocalizableStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizableStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvroTro.PCM.Utils.Properties.LocalizableStrings", typeof(LocalizableStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        
        internal static string AnonPhone {
            get {
                return ResourceManager.GetString("AnonPhone", resourceCulture);
            }
        }
        
        internal static string AudioPath_Bluetooth {
            get {
                return ResourceManager.GetString("AudioPath_Bluetooth", resourceCulture);
            }
        }
        
        internal static string AudioPath_Headset {
            get {
                return ResourceManager.GetString("AudioPath_Headset", resourceCulture);
            }
        }
        
        internal static string AudioPath_Speaker {
            get {
                return ResourceManager.GetString("AudioPath_Speaker", resourceCulture);
            }
        }
        
        internal static string AudioPath_WirelessHeadset {
            get {
                return ResourceManager.GetString("AudioPath_WirelessHeadset", resourceCulture);
            }
        }
        
        internal static string BuddyGroupDefault {
            get {
                return ResourceManager.GetString("BuddyGroupDefault", resourceCulture);
            }
        }
        
        internal static string BuddyListDefaultAction_Call {
            get {
                return ResourceManager.GetString("BuddyListDefaultAction_Call", resourceCulture);
            }
        }
        
        internal static string BuddyListDefaultAction_IM {
            get {
                return ResourceManager.GetString("BuddyListDefaultAction_IM", resourceCulture);
            }
        }
        
        internal static string CallDetailAccountCode {
            get {
                return ResourceManager.GetString("CallDetailAccountCode", resourceCulture);
            }
        }
        
        internal static string CallDetailCallNote {
            get {
                return ResourceManager.GetString("CallDetailCallNote", resourceCulture);
            }
        }
        
        internal static string CallDetailConferenceURL {
            get {
                return ResourceManager.GetString("CallDetailConferenceURL", resourceCulture);
            }
        }
        
        internal static string CallDetailConfParties {
            get {
                return ResourceManager.GetString("CallDetailConfParties", resourceCulture);
            }
        }
        
        internal static string CallDetailConnectedParty {
            get {
                return ResourceManager.GetString("CallDetailConnectedParty", resourceCulture);
            }
        }
        
        internal static string CallDetailDNIS {
            get {
                return ResourceManager.GetString("CallDetailDNIS", resourceCulture);
            }
        }
        
        internal static string CallDetailFrom {
            get {
                return ResourceManager.GetString("CallDetailFrom", resourceCulture);
            }
        }
        
        internal static string CallDetailGuid {
            get {
                return ResourceManager.GetString("CallDetailGuid", resourceCulture);
            }
        }
        
        internal static string CallDetailPartyID {
            get {
                return ResourceManager.GetString("CallDetailPartyID", resourceCulture);
            }
        }
        
        internal static string CallDetailRoutingSlip {
            get {
                return ResourceManager.GetString("CallDetailRoutingSlip", resourceCulture);
            }
        }
        
        internal static string CallDetailSecure {
            get {
                return ResourceManager.GetString("CallDetailSecure", resourceCulture);
            }
        }
        
        internal static string CallDetailStartTime {
            get {
                return ResourceManager.GetString("CallDetailStartTime", resourceCulture);
            }
        }
        
        internal static string CallDetailTo {
            get {
                return ResourceManager.GetString("CallDetailTo", resourceCulture);
            }
        }
        
        internal static string CallDetailTrunk {
            get {
                return ResourceManager.GetString("CallDetailTrunk", resourceCulture);
            }
        }
        
        internal static string CallerBlocked {
            get {
                return ResourceManager.GetString("CallerBlocked", resourceCulture);
            }
        }
        
        internal static string CallerOnHold {
            get {
                return ResourceManager.GetString("CallerOnHold", resourceCulture);
            }
        }
        
        internal static string CallerOOA {
            get {
                return ResourceManager.GetString("CallerOOA", resourceCulture);
            }
        }
        
        internal static string CallerUnavailable {
            get {
                return ResourceManager.GetString("CallerUnavailable", resourceCulture);
            }
        }
        
        internal static string CallerUnknown {
            get {
                return ResourceManager.GetString("CallerUnknown", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_Available {
            get {
                return ResourceManager.GetString("CallHandlingMode_Available", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_Custom {
            get {
                return ResourceManager.GetString("CallHandlingMode_Custom", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_DND {
            get {
                return ResourceManager.GetString("CallHandlingMode_DND", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_ExtendedAbsence {
            get {
                return ResourceManager.GetString("CallHandlingMode_ExtendedAbsence", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_InAMeeting {
            get {
                return ResourceManager.GetString("CallHandlingMode_InAMeeting", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_OutOfOffice {
            get {
                return ResourceManager.GetString("CallHandlingMode_OutOfOffice", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_Standard {
            get {
                return ResourceManager.GetString("CallHandlingMode_Standard", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_Unknown {
            get {
                return ResourceManager.GetString("CallHandlingMode_Unknown", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_Vacation {
            get {
                return ResourceManager.GetString("CallHandlingMode_Vacation", resourceCulture);
            }
        }
        
        internal static string CallHandlingMode_Variable {
            get {
                return ResourceManager.GetString("CallHandlingMode_Variable", resourceCulture);
            }
        }
        
        internal static string CallStateAccepted {
            get {
                return ResourceManager.GetString("CallStateAccepted", resourceCulture);
            }
        }
        
        internal static string CallStateAllTrunksBusy {
            get {
                return ResourceManager.GetString("CallStateAllTrunksBusy", resourceCulture);
            }
        }
        
        internal static string CallStateBusy {
            get {
                return ResourceManager.GetString("CallStateBusy", resourceCulture);
            }
        }
        
        internal static string CallStateConferenced {
            get {
                return ResourceManager.GetString("CallStateConferenced", resourceCulture);
            }
        }
        
        internal static string CallStateConnected {
            get {
                return ResourceManager.GetString("CallStateConnected", resourceCulture);
            }
        }
        
        internal static string CallStateConnectedQueuedOnWG {
            get {
                return ResourceManager.GetString("CallStateConnectedQueuedOnWG", resourceCulture);
            }
        }
        
        internal static string CallStateDialing {
            get {
                return ResourceManager.GetString("CallStateDialing", resourceCulture);
            }
        }
        
        internal static string CallStateDialTone {
            get {
                return ResourceManager.GetString("CallStateDialTone", resourceCulture);
            }
        }
        
        internal static string CallStateDisconnected {
            get {
                return ResourceManager.GetString("CallStateDisconnected", resourceCulture);
            }
        }
        
        internal static string CallStateHoldSetupSilentMon {
            get {
                return ResourceManager.GetString("CallStateHoldSetupSilentMon", resourceCulture);
            }
        }
        
        internal static string CallStateIdle {
            get {
                return ResourceManager.GetString("CallStateIdle", resourceCulture);
            }
        }
        
        internal static string CallStateIntercept {
            get {
                return ResourceManager.GetString("CallStateIntercept", resourceCulture);
            }
        }
        
        internal static string CallStateMuted {
            get {
                return ResourceManager.GetString("CallStateMuted", resourceCulture);
            }
        }
        
        internal static string CallStateOffering {
            get {
                return ResourceManager.GetString("CallStateOffering", resourceCulture);
            }
        }
        
        internal static string CallStateOnHold {
            get {
                return ResourceManager.GetString("CallStateOnHold", resourceCulture);
            }
        }
        
        internal static string CallStateOnHoldPendingConf {
            get {
                return ResourceManager.GetString("CallStateOnHoldPendingConf", resourceCulture);
            }
        }
        
        internal static string CallStateOnHoldPendingTransfer {
            get {
                return ResourceManager.GetString("CallStateOnHoldPendingTransfer", resourceCulture);
            }
        }
        
        internal static string CallStateParked {
            get {
                return ResourceManager.GetString("CallStateParked", resourceCulture);
            }
        }
        
        internal static string CallStateProceeding {
            get {
                return ResourceManager.GetString("CallStateProceeding", resourceCulture);
            }
        }
        
        internal static string CallStateProceedingPickup {
            get {
                return ResourceManager.GetString("CallStateProceedingPickup", resourceCulture);
            }
        }
        
        internal static string CallStateProceedingUnpark {
            get {
                return ResourceManager.GetString("CallStateProceedingUnpark", resourceCulture);
            }
        }
        
        internal static string CallStateRemoteHold {
            get {
                return ResourceManager.GetString("CallStateRemoteHold", resourceCulture);
            }
        }
        
        internal static string CallStateReorder {
            get {
                return ResourceManager.GetString("CallStateReorder", resourceCulture);
            }
        }
        
        internal static string CallStateReserved {
            get {
                return ResourceManager.GetString("CallStateReserved", resourceCulture);
            }
        }
        
        internal static string CallStateRingback {
            get {
                return ResourceManager.GetString("CallStateRingback", resourceCulture);
            }
        }
        
        internal static string CallStateUnknown {
            get {
                return ResourceManager.GetString("CallStateUnknown", resourceCulture);
            }
        }
        
        internal static string CallStateWhisperPage {
            get {
                return ResourceManager.GetString("CallStateWhisperPage", resourceCulture);
            }
        }
        
        internal static string CallStateWrapup {
            get {
                return ResourceManager.GetString("CallStateWrapup", resourceCulture);
            }
        }
        
        internal static string CannotCompleteCall {
            get {
                return ResourceManager.GetString("CannotCompleteCall", resourceCulture);
            }
        }
        
        internal static string Comma {
            get {
                return ResourceManager.GetString("Comma", resourceCulture);
            }
        }
        
        internal static string ConferenceCall {
            get {
                return ResourceManager.GetString("ConferenceCall", resourceCulture);
            }
        }
        
        internal static string ConferenceExtension {
            get {
                return ResourceManager.GetString("ConferenceExtension", resourceCulture);
            }
        }
        
        internal static string ConferenceExtensionShort {
            get {
                return ResourceManager.GetString("ConferenceExtensionShort", resourceCulture);
            }
        }
        
        internal static string ContactCenterChat {
            get {
                return ResourceManager.GetString("ContactCenterChat", resourceCulture);
            }
        }
        
        internal static string ContactCenterEmail {
            get {
                return ResourceManager.GetString("ContactCenterEmail", resourceCulture);
            }
        }
        
        internal static string ContactCenterVoice {
            get {
                return ResourceManager.GetString("ContactCenterVoice", resourceCulture);
            }
        }
        
        internal static string ContactUploadLimitExceeded {
            get {
                return ResourceManager.GetString("ContactUploadLimitExceeded", resourceCulture);
            }
        }
        
        internal static string CPLabelAssistant {
            get {
                return ResourceManager.GetString("CPLabelAssistant", resourceCulture);
            }
        }
        
        internal static string CPLabelBusiness {
            get {
                return ResourceManager.GetString("CPLabelBusiness", resourceCulture);
            }
        }
        
        internal static string CPLabelBusiness2 {
            get {
                return ResourceManager.GetString("CPLabelBusiness2", resourceCulture);
            }
        }
        
        internal static string CPLabelBusinessFax {
            get {
                return ResourceManager.GetString("CPLabelBusinessFax", resourceCulture);
            }
        }
        
        internal static string CPLabelCallback {
            get {
                return ResourceManager.GetString("CPLabelCallback", resourceCulture);
            }
        }
        
        internal static string CPLabelCar {
            get {
                return ResourceManager.GetString("CPLabelCar", resourceCulture);
            }
        }
        
        internal static string CPLabelCategories {
            get {
                return ResourceManager.GetString("CPLabelCategories", resourceCulture);
            }
        }
        
        internal static string CPLabelCompany {
            get {
                return ResourceManager.GetString("CPLabelCompany", resourceCulture);
            }
        }
        
        internal static string CPLabelDID {
            get {
                return ResourceManager.GetString("CPLabelDID", resourceCulture);
            }
        }
        
        internal static string CPLabelEMail {
            get {
                return ResourceManager.GetString("CPLabelEMail", resourceCulture);
            }
        }
        
        internal static string CPLabelEmail2 {
            get {
                return ResourceManager.GetString("CPLabelEmail2", resourceCulture);
            }
        }
        
        internal static string CPLabelEmail3 {
            get {
                return ResourceManager.GetString("CPLabelEmail3", resourceCulture);
            }
        }
        
        internal static string CPLabelExtension {
            get {
                return ResourceManager.GetString("CPLabelExtension", resourceCulture);
            }
        }
        
        internal static string CPLabelFax {
            get {
                return ResourceManager.GetString("CPLabelFax", resourceCulture);
            }
        }
        
        internal static string CPLabelHome {
            get {
                return ResourceManager.GetString("CPLabelHome", resourceCulture);
            }
        }
        
        internal static string CPLabelHome2 {
            get {
                return ResourceManager.GetString("CPLabelHome2", resourceCulture);
            }
        }
        
        internal static string CPLabelHomeFax {
            get {
                return ResourceManager.GetString("CPLabelHomeFax", resourceCulture);
            }
        }
        
        internal static string CPLabelIM {
            get {
                return ResourceManager.GetString("CPLabelIM", resourceCulture);
            }
        }
        
        internal static string CPLabelISDN {
            get {
                return ResourceManager.GetString("CPLabelISDN", resourceCulture);
            }
        }
        
        internal static string CPLabelMobile {
            get {
                return ResourceManager.GetString("CPLabelMobile", resourceCulture);
            }
        }
        
        internal static string CPLabelMobile2 {
            get {
                return ResourceManager.GetString("CPLabelMobile2", resourceCulture);
            }
        }
        
        internal static string CPLabelNone {
            get {
                return ResourceManager.GetString("CPLabelNone", resourceCulture);
            }
        }
        
        internal static string CPLabelOther {
            get {
                return ResourceManager.GetString("CPLabelOther", resourceCulture);
            }
        }
        
        internal static string CPLabelPager {
            get {
                return ResourceManager.GetString("CPLabelPager", resourceCulture);
            }
        }
        
        internal static string CPLabelPDL {
            get {
                return ResourceManager.GetString("CPLabelPDL", resourceCulture);
            }
        }
        
        internal static string CPLabelPrimary {
            get {
                return ResourceManager.GetString("CPLabelPrimary", resourceCulture);
            }
        }
        
        internal static string CPLabelPrimaryFax {
            get {
                return ResourceManager.GetString("CPLabelPrimaryFax", resourceCulture);
            }
        }
        
        internal static string CPLabelRadio {
            get {
                return ResourceManager.GetString("CPLabelRadio", resourceCulture);
            }
        }
        
        internal static string CPLabelSpeedDial {
            get {
                return ResourceManager.GetString("CPLabelSpeedDial", resourceCulture);
            }
        }
        
        internal static string CPLabelTelex {
            get {
                return ResourceManager.GetString("CPLabelTelex", resourceCulture);
            }
        }
        
        internal static string CPLabelTTYTDD {
            get {
                return ResourceManager.GetString("CPLabelTTYTDD", resourceCulture);
            }
        }
        
        internal static string DN_AA {
            get {
                return ResourceManager.GetString("DN_AA", resourceCulture);
            }
        }
        
        internal static string DN_Account {
            get {
                return ResourceManager.GetString("DN_Account", resourceCulture);
            }
        }
        
        internal static string DN_BkpAA {
            get {
                return ResourceManager.GetString("DN_BkpAA", resourceCulture);
            }
        }
        
        internal static string DN_Conference {
            get {
                return ResourceManager.GetString("DN_Conference", resourceCulture);
            }
        }
        
        internal static string DN_LocalAccount {
            get {
                return ResourceManager.GetString("DN_LocalAccount", resourceCulture);
            }
        }
        
        internal static string DN_NightBell {
            get {
                return ResourceManager.GetString("DN_NightBell", resourceCulture);
            }
        }
        
        internal static string DN_Paging {
            get {
                return ResourceManager.GetString("DN_Paging", resourceCulture);
            }
        }
        
        internal static string DN_SIP {
            get {
                return ResourceManager.GetString("DN_SIP", resourceCulture);
            }
        }
        
        internal static string DN_VM {
            get {
                return ResourceManager.GetString("DN_VM", resourceCulture);
            }
        }
        
        internal static string DN_VMLogin {
            get {
                return ResourceManager.GetString("DN_VMLogin", resourceCulture);
            }
        }
        
        internal static string E_TEL_CONFERENCE_ABORTED {
            get {
                return ResourceManager.GetString("E_TEL_CONFERENCE_ABORTED", resourceCulture);
            }
        }
        
        internal static string E_TEL_XFER_ABORTED {
            get {
                return ResourceManager.GetString("E_TEL_XFER_ABORTED", resourceCulture);
            }
        }
        
        internal static string ECRAnnouncedFindMe {
            get {
                return ResourceManager.GetString("ECRAnnouncedFindMe", resourceCulture);
            }
        }
        
        internal static string ECRAutoFindMe {
            get {
                return ResourceManager.GetString("ECRAutoFindMe", resourceCulture);
            }
        }
        
        internal static string ECRCalleeOnPhone {
            get {
                return ResourceManager.GetString("ECRCalleeOnPhone", resourceCulture);
            }
        }
        
        internal static string ECRCallerIDMatch {
            get {
                return ResourceManager.GetString("ECRCallerIDMatch", resourceCulture);
            }
        }
        
        internal static string ECRCallHandlingMode {
            get {
                return ResourceManager.GetString("ECRCallHandlingMode", resourceCulture);
            }
        }
        
        internal static string ECRCanonicalNumber {
            get {
                return ResourceManager.GetString("ECRCanonicalNumber", resourceCulture);
            }
        }
        
        internal static string ECRCustom {
            get {
                return ResourceManager.GetString("ECRCustom", resourceCulture);
            }
        }
        
        internal static string ECRDayOfWeek {
            get {
                return ResourceManager.GetString("ECRDayOfWeek", resourceCulture);
            }
        }
        
        internal static string ECRDNIS {
            get {
                return ResourceManager.GetString("ECRDNIS", resourceCulture);
            }
        }
        
        internal static string ECRDNISMatch {
            get {
                return ResourceManager.GetString("ECRDNISMatch", resourceCulture);
            }
        }
        
        internal static string ECREveryExternalNumber {
            get {
                return ResourceManager.GetString("ECREveryExternalNumber", resourceCulture);
            }
        }
        
        internal static string ECREveryInternalNumber {
            get {
                return ResourceManager.GetString("ECREveryInternalNumber", resourceCulture);
            }
        }
        
        internal static string ECRExtendedAbsence {
            get {
                return ResourceManager.GetString("ECRExtendedAbsence", resourceCulture);
            }
        }
        
        internal static string ECRExternalNumber {
            get {
                return ResourceManager.GetString("ECRExternalNumber", resourceCulture);
            }
        }
        
        internal static string ECRForwardCall {
            get {
                return ResourceManager.GetString("ECRForwardCall", resourceCulture);
            }
        }
        
        internal static string ECRFriday {
            get {
                return ResourceManager.GetString("ECRFriday", resourceCulture);
            }
        }
        
        internal static string ECRInAMeeting {
            get {
                return ResourceManager.GetString("ECRInAMeeting", resourceCulture);
            }
        }
        
        internal static string ECRInternalExtension {
            get {
                return ResourceManager.GetString("ECRInternalExtension", resourceCulture);
            }
        }
        
        internal static string ECRMonday {
            get {
                return ResourceManager.GetString("ECRMonday", resourceCulture);
            }
        }
        
        internal static string ECROffSystemExtension {
            get {
                return ResourceManager.GetString("ECROffSystemExtension", resourceCulture);
            }
        }
        
        internal static string ECROnConnectedCall {
            get {
                return ResourceManager.GetString("ECROnConnectedCall", resourceCulture);
            }
        }
        
        internal static string ECROutOfAreaUnknown {
            get {
                return ResourceManager.GetString("ECROutOfAreaUnknown", resourceCulture);
            }
        }
        
        internal static string ECROutOfOffice {
            get {
                return ResourceManager.GetString("ECROutOfOffice", resourceCulture);
            }
        }
        
        internal static string ECRPlayRingTone {
            get {
                return ResourceManager.GetString("ECRPlayRingTone", resourceCulture);
            }
        }
        
        internal static string ECRPrefixExternal {
            get {
                return ResourceManager.GetString("ECRPrefixExternal", resourceCulture);
            }
        }
        
        internal static string ECRPrefixInternal {
            get {
                return ResourceManager.GetString("ECRPrefixInternal", resourceCulture);
            }
        }
        
        internal static string ECRPrivate {
            get {
                return ResourceManager.GetString("ECRPrivate", resourceCulture);
            }
        }
        
        internal static string ECRSaturday {
            get {
                return ResourceManager.GetString("ECRSaturday", resourceCulture);
            }
        }
        
        internal static string ECRSpecificNumber {
            get {
                return ResourceManager.GetString("ECRSpecificNumber", resourceCulture);
            }
        }
        
        internal static string ECRStandard {
            get {
                return ResourceManager.GetString("ECRStandard", resourceCulture);
            }
        }
        
        internal static string ECRSunday {
            get {
                return ResourceManager.GetString("ECRSunday", resourceCulture);
            }
        }
        
        internal static string ECRThursday {
            get {
                return ResourceManager.GetString("ECRThursday", resourceCulture);
            }
        }
        
        internal static string ECRTimeOfDay {
            get {
                return ResourceManager.GetString("ECRTimeOfDay", resourceCulture);
            }
        }
        
        internal static string ECRTuesday {
            get {
                return ResourceManager.GetString("ECRTuesday", resourceCulture);
            }
        }
        
        internal static string ECRVoiceMail {
            get {
                return ResourceManager.GetString("ECRVoiceMail", resourceCulture);
            }
        }
        
        internal static string ECRWednesday {
            get {
                return ResourceManager.GetString("ECRWednesday", resourceCulture);
            }
        }
        
        internal static string ErrorSoftPhoneNotCreated {
            get {
                return ResourceManager.GetString("ErrorSoftPhoneNotCreated", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_Busy {
            get {
                return ResourceManager.GetString("ExtnPresenceState_Busy", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_DoNotDisturb {
            get {
                return ResourceManager.GetString("ExtnPresenceState_DoNotDisturb", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_Held {
            get {
                return ResourceManager.GetString("ExtnPresenceState_Held", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_InAWrkGrp {
            get {
                return ResourceManager.GetString("ExtnPresenceState_InAWrkGrp", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_Offline {
            get {
                return ResourceManager.GetString("ExtnPresenceState_Offline", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_Online {
            get {
                return ResourceManager.GetString("ExtnPresenceState_Online", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_OnThePhone {
            get {
                return ResourceManager.GetString("ExtnPresenceState_OnThePhone", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_Parked {
            get {
                return ResourceManager.GetString("ExtnPresenceState_Parked", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_Ringing {
            get {
                return ResourceManager.GetString("ExtnPresenceState_Ringing", resourceCulture);
            }
        }
        
        internal static string ExtnPresenceState_Unknown {
            get {
                return ResourceManager.GetString("ExtnPresenceState_Unknown", resourceCulture);
            }
        }
        
        internal static string FunctionID_AddModifyContact {
            get {
                return ResourceManager.GetString("FunctionID_AddModifyContact", resourceCulture);
            }
        }
        
        internal static string FunctionID_AgentLogin {
            get {
                return ResourceManager.GetString("FunctionID_AgentLogin", resourceCulture);
            }
        }
        
        internal static string FunctionID_AgentLogout {
            get {
                return ResourceManager.GetString("FunctionID_AgentLogout", resourceCulture);
            }
        }
        
        internal static string FunctionID_AgentWrapUp {
            get {
                return ResourceManager.GetString("FunctionID_AgentWrapUp", resourceCulture);
            }
        }
        
        internal static string FunctionID_Answer {
            get {
                return ResourceManager.GetString("FunctionID_Answer", resourceCulture);
            }
        }
        
        internal static string FunctionID_AssignToLastExternalNoOAE {
            get {
                return ResourceManager.GetString("FunctionID_AssignToLastExternalNoOAE", resourceCulture);
            }
        }
        
        internal static string FunctionID_AutomaticConference {
            get {
                return ResourceManager.GetString("FunctionID_AutomaticConference", resourceCulture);
            }
        }
        
        internal static string FunctionID_BargeIn {
            get {
                return ResourceManager.GetString("FunctionID_BargeIn", resourceCulture);
            }
        }
        
        internal static string FunctionID_BlindTransfer {
            get {
                return ResourceManager.GetString("FunctionID_BlindTransfer", resourceCulture);
            }
        }
        
        internal static string FunctionID_BridgedCallAppearance {
            get {
                return ResourceManager.GetString("FunctionID_BridgedCallAppearance", resourceCulture);
            }
        }
        
        internal static string FunctionID_CentrexFlash {
            get {
                return ResourceManager.GetString("FunctionID_CentrexFlash", resourceCulture);
            }
        }
        
        internal static string FunctionID_ChangeCHM {
            get {
                return ResourceManager.GetString("FunctionID_ChangeCHM", resourceCulture);
            }
        }
        
        internal static string FunctionID_Conference {
            get {
                return ResourceManager.GetString("FunctionID_Conference", resourceCulture);
            }
        }
        
        internal static string FunctionID_ConsultativeConference {
            get {
                return ResourceManager.GetString("FunctionID_ConsultativeConference", resourceCulture);
            }
        }
        
        internal static string FunctionID_ConsultativeTransfer {
            get {
                return ResourceManager.GetString("FunctionID_ConsultativeTransfer", resourceCulture);
            }
        }
        
        internal static string FunctionID_DialMailbox {
            get {
                return ResourceManager.GetString("FunctionID_DialMailbox", resourceCulture);
            }
        }
        
        internal static string FunctionID_DialNumberSpeedDial {
            get {
                return ResourceManager.GetString("FunctionID_DialNumberSpeedDial", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunAnswerCCCall {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunAnswerCCCall", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunEndWrapUp {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunEndWrapUp", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunExtendWrapUp {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunExtendWrapUp", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunLoginLogoutGroup {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunLoginLogoutGroup", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunLoginPrimaryGroups {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunLoginPrimaryGroups", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunLogoutGroup {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunLogoutGroup", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunLogoutPrimaryGroups {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunLogoutPrimaryGroups", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunReinsertBusyCall {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunReinsertBusyCall", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunReinsertTermCall {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunReinsertTermCall", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunReinsertUnansweredCall {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunReinsertUnansweredCall", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunReleaseWithCode {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunReleaseWithCode", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunResumeRelease {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunResumeRelease", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunRunCCApp {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunRunCCApp", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunSetAgentID {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunSetAgentID", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunSupervisorHelp {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunSupervisorHelp", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunTransferBlindAgent {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunTransferBlindAgent", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunTransferToAQ {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunTransferToAQ", resourceCulture);
            }
        }
        
        internal static string FunctionID_EasyrunWrapUpCode {
            get {
                return ResourceManager.GetString("FunctionID_EasyrunWrapUpCode", resourceCulture);
            }
        }
        
        internal static string FunctionID_EditCallNote {
            get {
                return ResourceManager.GetString("FunctionID_EditCallNote", resourceCulture);
            }
        }
        
        internal static string FunctionID_ExecuteDDECommand {
            get {
                return ResourceManager.GetString("FunctionID_ExecuteDDECommand", resourceCulture);
            }
        }
        
        internal static string FunctionID_GoHome {
            get {
                return ResourceManager.GetString("FunctionID_GoHome", resourceCulture);
            }
        }
        
        internal static string FunctionID_GroupPickup {
            get {
                return ResourceManager.GetString("FunctionID_GroupPickup", resourceCulture);
            }
        }
        
        internal static string FunctionID_Hangup {
            get {
                return ResourceManager.GetString("FunctionID_Hangup", resourceCulture);
            }
        }
        
        internal static string FunctionID_Help {
            get {
                return ResourceManager.GetString("FunctionID_Help", resourceCulture);
            }
        }
        
        internal static string FunctionID_Hold {
            get {
                return ResourceManager.GetString("FunctionID_Hold", resourceCulture);
            }
        }
        
        internal static string FunctionID_Hotline {
            get {
                return ResourceManager.GetString("FunctionID_Hotline", resourceCulture);
            }
        }
        
        internal static string FunctionID_Intercom {
            get {
                return ResourceManager.GetString("FunctionID_Intercom", resourceCulture);
            }
        }
        
        internal static string FunctionID_IntercomConference {
            get {
                return ResourceManager.GetString("FunctionID_IntercomConference", resourceCulture);
            }
        }
        
        internal static string FunctionID_IntercomTransfer {
            get {
                return ResourceManager.GetString("FunctionID_IntercomTransfer", resourceCulture);
            }
        }
        
        internal static string FunctionID_InvokeCommandLine {
            get {
                return ResourceManager.GetString("FunctionID_InvokeCommandLine", resourceCulture);
            }
        }
        
        internal static string FunctionID_InvokeURL {
            get {
                return ResourceManager.GetString("FunctionID_InvokeURL", resourceCulture);
            }
        }
        
        internal static string FunctionID_MaliciousCallTrace {
            get {
                return ResourceManager.GetString("FunctionID_MaliciousCallTrace", resourceCulture);
            }
        }
        
        internal static string FunctionID_MonitorExtension {
            get {
                return ResourceManager.GetString("FunctionID_MonitorExtension", resourceCulture);
            }
        }
        
        internal static string FunctionID_MuteCall {
            get {
                return ResourceManager.GetString("FunctionID_MuteCall", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenAgentMonitor {
            get {
                return ResourceManager.GetString("FunctionID_OpenAgentMonitor", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenConferenceManager {
            get {
                return ResourceManager.GetString("FunctionID_OpenConferenceManager", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenControlPanel {
            get {
                return ResourceManager.GetString("FunctionID_OpenControlPanel", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenDirectory {
            get {
                return ResourceManager.GetString("FunctionID_OpenDirectory", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenExtensionMonitor {
            get {
                return ResourceManager.GetString("FunctionID_OpenExtensionMonitor", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenExternalAssignmentDialog {
            get {
                return ResourceManager.GetString("FunctionID_OpenExternalAssignmentDialog", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenHistoryViewer {
            get {
                return ResourceManager.GetString("FunctionID_OpenHistoryViewer", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenQueueMonitor {
            get {
                return ResourceManager.GetString("FunctionID_OpenQueueMonitor", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenSoftPhone {
            get {
                return ResourceManager.GetString("FunctionID_OpenSoftPhone", resourceCulture);
            }
        }
        
        internal static string FunctionID_OpenVoiceMail {
            get {
                return ResourceManager.GetString("FunctionID_OpenVoiceMail", resourceCulture);
            }
        }
        
        internal static string FunctionID_OverheadPage {
            get {
                return ResourceManager.GetString("FunctionID_OverheadPage", resourceCulture);
            }
        }
        
        internal static string FunctionID_Park {
            get {
                return ResourceManager.GetString("FunctionID_Park", resourceCulture);
            }
        }
        
        internal static string FunctionID_ParkAndPage {
            get {
                return ResourceManager.GetString("FunctionID_ParkAndPage", resourceCulture);
            }
        }
        
        internal static string FunctionID_Pickup {
            get {
                return ResourceManager.GetString("FunctionID_Pickup", resourceCulture);
            }
        }
        
        internal static string FunctionID_PickupNightBell {
            get {
                return ResourceManager.GetString("FunctionID_PickupNightBell", resourceCulture);
            }
        }
        
        internal static string FunctionID_PickupUnpark {
            get {
                return ResourceManager.GetString("FunctionID_PickupUnpark", resourceCulture);
            }
        }
        
        internal static string FunctionID_RecordCall {
            get {
                return ResourceManager.GetString("FunctionID_RecordCall", resourceCulture);
            }
        }
        
        internal static string FunctionID_RecordExtension {
            get {
                return ResourceManager.GetString("FunctionID_RecordExtension", resourceCulture);
            }
        }
        
        internal static string FunctionID_SendDigitsOverCall {
            get {
                return ResourceManager.GetString("FunctionID_SendDigitsOverCall", resourceCulture);
            }
        }
        
        internal static string FunctionID_SilentCoach {
            get {
                return ResourceManager.GetString("FunctionID_SilentCoach", resourceCulture);
            }
        }
        
        internal static string FunctionID_SilentMonitor {
            get {
                return ResourceManager.GetString("FunctionID_SilentMonitor", resourceCulture);
            }
        }
        
        internal static string FunctionID_ToAA {
            get {
                return ResourceManager.GetString("FunctionID_ToAA", resourceCulture);
            }
        }
        
        internal static string FunctionID_ToggleHandsfree {
            get {
                return ResourceManager.GetString("FunctionID_ToggleHandsfree", resourceCulture);
            }
        }
        
        internal static string FunctionID_ToVM {
            get {
                return ResourceManager.GetString("FunctionID_ToVM", resourceCulture);
            }
        }
        
        internal static string FunctionID_Transfer {
            get {
                return ResourceManager.GetString("FunctionID_Transfer", resourceCulture);
            }
        }
        
        internal static string FunctionID_TransferToMailbox {
            get {
                return ResourceManager.GetString("FunctionID_TransferToMailbox", resourceCulture);
            }
        }
        
        internal static string FunctionID_TransferWhisper {
            get {
                return ResourceManager.GetString("FunctionID_TransferWhisper", resourceCulture);
            }
        }
        
        internal static string FunctionID_TriToggleSpeakerHeadsetLifter {
            get {
                return ResourceManager.GetString("FunctionID_TriToggleSpeakerHeadsetLifter", resourceCulture);
            }
        }
        
        internal static string FunctionID_Unpark {
            get {
                return ResourceManager.GetString("FunctionID_Unpark", resourceCulture);
            }
        }
        
        internal static string FunctionID_WhisperPage {
            get {
                return ResourceManager.GetString("FunctionID_WhisperPage", resourceCulture);
            }
        }
        
        internal static string FWVoiceMail {
            get {
                return ResourceManager.GetString("FWVoiceMail", resourceCulture);
            }
        }
        
        internal static string HistoryNA {
            get {
                return ResourceManager.GetString("HistoryNA", resourceCulture);
            }
        }
        
        internal static string HistoryRecFrom {
            get {
                return ResourceManager.GetString("HistoryRecFrom", resourceCulture);
            }
        }
        
        internal static string HistoryRecLabel {
            get {
                return ResourceManager.GetString("HistoryRecLabel", resourceCulture);
            }
        }
        
        internal static string HistoryRecLeftMessage {
            get {
                return ResourceManager.GetString("HistoryRecLeftMessage", resourceCulture);
            }
        }
        
        internal static string HistoryRecMissed {
            get {
                return ResourceManager.GetString("HistoryRecMissed", resourceCulture);
            }
        }
        
        internal static string HistoryRecRedirected {
            get {
                return ResourceManager.GetString("HistoryRecRedirected", resourceCulture);
            }
        }
        
        internal static string HistoryRecTo {
            get {
                return ResourceManager.GetString("HistoryRecTo", resourceCulture);
            }
        }
        
        internal static string IDS_USER_CALL_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("IDS_USER_CALL_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string IDS_USER_INTERNAL_ONLY_ALLOWED {
            get {
                return ResourceManager.GetString("IDS_USER_INTERNAL_ONLY_ALLOWED", resourceCulture);
            }
        }
        
        internal static string IDS_USER_INVALID_ACCESS_CODE {
            get {
                return ResourceManager.GetString("IDS_USER_INVALID_ACCESS_CODE", resourceCulture);
            }
        }
        
        internal static string IDS_USER_INVALID_NUMBER {
            get {
                return ResourceManager.GetString("IDS_USER_INVALID_NUMBER", resourceCulture);
            }
        }
        
        internal static string IDS_USER_INVALID_OSE {
            get {
                return ResourceManager.GetString("IDS_USER_INVALID_OSE", resourceCulture);
            }
        }
        
        internal static string IDS_USER_LOCAL_CALL_ALLOWED {
            get {
                return ResourceManager.GetString("IDS_USER_LOCAL_CALL_ALLOWED", resourceCulture);
            }
        }
        
        internal static string IDS_USER_NATIONAL_CALL_ALLOWED {
            get {
                return ResourceManager.GetString("IDS_USER_NATIONAL_CALL_ALLOWED", resourceCulture);
            }
        }
        
        internal static string IMPresenceAway {
            get {
                return ResourceManager.GetString("IMPresenceAway", resourceCulture);
            }
        }
        
        internal static string IMPresenceBeRightBack {
            get {
                return ResourceManager.GetString("IMPresenceBeRightBack", resourceCulture);
            }
        }
        
        internal static string IMPresenceBusy {
            get {
                return ResourceManager.GetString("IMPresenceBusy", resourceCulture);
            }
        }
        
        internal static string IMPresenceDND {
            get {
                return ResourceManager.GetString("IMPresenceDND", resourceCulture);
            }
        }
        
        internal static string IMPresenceIdle {
            get {
                return ResourceManager.GetString("IMPresenceIdle", resourceCulture);
            }
        }
        
        internal static string IMPresenceOffline {
            get {
                return ResourceManager.GetString("IMPresenceOffline", resourceCulture);
            }
        }
        
        internal static string IMPresenceOnline {
            get {
                return ResourceManager.GetString("IMPresenceOnline", resourceCulture);
            }
        }
        
        internal static string IMPresenceOnThePhone {
            get {
                return ResourceManager.GetString("IMPresenceOnThePhone", resourceCulture);
            }
        }
        
        internal static string IMPresenceOutToLunch {
            get {
                return ResourceManager.GetString("IMPresenceOutToLunch", resourceCulture);
            }
        }
        
        internal static string IMPresenceStateUnknown {
            get {
                return ResourceManager.GetString("IMPresenceStateUnknown", resourceCulture);
            }
        }
        
        internal static string IMPresenceUnknown {
            get {
                return ResourceManager.GetString("IMPresenceUnknown", resourceCulture);
            }
        }
        
        internal static string InvalidPhoneNumber {
            get {
                return ResourceManager.GetString("InvalidPhoneNumber", resourceCulture);
            }
        }
        
        internal static string Is {
            get {
                return ResourceManager.GetString("Is", resourceCulture);
            }
        }
        
        internal static string IsBetween {
            get {
                return ResourceManager.GetString("IsBetween", resourceCulture);
            }
        }
        
        internal static string LabelBCA {
            get {
                return ResourceManager.GetString("LabelBCA", resourceCulture);
            }
        }
        
        internal static string LabelBuddy {
            get {
                return ResourceManager.GetString("LabelBuddy", resourceCulture);
            }
        }
        
        internal static string LabelVoiceMessage {
            get {
                return ResourceManager.GetString("LabelVoiceMessage", resourceCulture);
            }
        }
        
        internal static string LanguageNames {
            get {
                return ResourceManager.GetString("LanguageNames", resourceCulture);
            }
        }
        
        internal static string LINEERR_ADDRESSBLOCKED {
            get {
                return ResourceManager.GetString("LINEERR_ADDRESSBLOCKED", resourceCulture);
            }
        }
        
        internal static string LINEERR_INUSE {
            get {
                return ResourceManager.GetString("LINEERR_INUSE", resourceCulture);
            }
        }
        
        internal static string LINEERR_INVALADDRESS {
            get {
                return ResourceManager.GetString("LINEERR_INVALADDRESS", resourceCulture);
            }
        }
        
        internal static string LINEERR_INVALCALLSTATE {
            get {
                return ResourceManager.GetString("LINEERR_INVALCALLSTATE", resourceCulture);
            }
        }
        
        internal static string LINEERR_RATEUNAVAIL {
            get {
                return ResourceManager.GetString("LINEERR_RATEUNAVAIL", resourceCulture);
            }
        }
        
        internal static string LoadHistoryFailed {
            get {
                return ResourceManager.GetString("LoadHistoryFailed", resourceCulture);
            }
        }
        
        internal static string NewContact {
            get {
                return ResourceManager.GetString("NewContact", resourceCulture);
            }
        }
        
        internal static string NotA {
            get {
                return ResourceManager.GetString("NotA", resourceCulture);
            }
        }
        
        internal static string NumericValuesOnly {
            get {
                return ResourceManager.GetString("NumericValuesOnly", resourceCulture);
            }
        }
        
        internal static string PCMActionAMon {
            get {
                return ResourceManager.GetString("PCMActionAMon", resourceCulture);
            }
        }
        
        internal static string PCMActionAnswer {
            get {
                return ResourceManager.GetString("PCMActionAnswer", resourceCulture);
            }
        }
        
        internal static string PCMActionBargeIn {
            get {
                return ResourceManager.GetString("PCMActionBargeIn", resourceCulture);
            }
        }
        
        internal static string PCMActionBargeIntoMonitored {
            get {
                return ResourceManager.GetString("PCMActionBargeIntoMonitored", resourceCulture);
            }
        }
        
        internal static string PCMActionBridgeConference {
            get {
                return ResourceManager.GetString("PCMActionBridgeConference", resourceCulture);
            }
        }
        
        internal static string PCMActionCentrexFlash {
            get {
                return ResourceManager.GetString("PCMActionCentrexFlash", resourceCulture);
            }
        }
        
        internal static string PCMActionCompleteConference {
            get {
                return ResourceManager.GetString("PCMActionCompleteConference", resourceCulture);
            }
        }
        
        internal static string PCMActionCompleteTransfer {
            get {
                return ResourceManager.GetString("PCMActionCompleteTransfer", resourceCulture);
            }
        }
        
        internal static string PCMActionConference {
            get {
                return ResourceManager.GetString("PCMActionConference", resourceCulture);
            }
        }
        
        internal static string PCMActionConferenceBlind {
            get {
                return ResourceManager.GetString("PCMActionConferenceBlind", resourceCulture);
            }
        }
        
        internal static string PCMActionConferenceConsult {
            get {
                return ResourceManager.GetString("PCMActionConferenceConsult", resourceCulture);
            }
        }
        
        internal static string PCMActionConferenceIntercom {
            get {
                return ResourceManager.GetString("PCMActionConferenceIntercom", resourceCulture);
            }
        }
        
        internal static string PCMActionDefault {
            get {
                return ResourceManager.GetString("PCMActionDefault", resourceCulture);
            }
        }
        
        internal static string PCMActionDefaultDispatchIM {
            get {
                return ResourceManager.GetString("PCMActionDefaultDispatchIM", resourceCulture);
            }
        }
        
        internal static string PCMActionDefaultDispatchVoice {
            get {
                return ResourceManager.GetString("PCMActionDefaultDispatchVoice", resourceCulture);
            }
        }
        
        internal static string PCMActionEditNote {
            get {
                return ResourceManager.GetString("PCMActionEditNote", resourceCulture);
            }
        }
        
        internal static string PCMActionEmail {
            get {
                return ResourceManager.GetString("PCMActionEmail", resourceCulture);
            }
        }
        
        internal static string PCMActionEndWrapup {
            get {
                return ResourceManager.GetString("PCMActionEndWrapup", resourceCulture);
            }
        }
        
        internal static string PCMActionExtendWrapup {
            get {
                return ResourceManager.GetString("PCMActionExtendWrapup", resourceCulture);
            }
        }
        
        internal static string PCMActionHangUp {
            get {
                return ResourceManager.GetString("PCMActionHangUp", resourceCulture);
            }
        }
        
        internal static string PCMActionHold {
            get {
                return ResourceManager.GetString("PCMActionHold", resourceCulture);
            }
        }
        
        internal static string PCMActionHotline {
            get {
                return ResourceManager.GetString("PCMActionHotline", resourceCulture);
            }
        }
        
        internal static string PCMActionIM {
            get {
                return ResourceManager.GetString("PCMActionIM", resourceCulture);
            }
        }
        
        internal static string PCMActionIntercomPage {
            get {
                return ResourceManager.GetString("PCMActionIntercomPage", resourceCulture);
            }
        }
        
        internal static string PCMActionMakeCall {
            get {
                return ResourceManager.GetString("PCMActionMakeCall", resourceCulture);
            }
        }
        
        internal static string PCMActionMakeCallToMailbox {
            get {
                return ResourceManager.GetString("PCMActionMakeCallToMailbox", resourceCulture);
            }
        }
        
        internal static string PCMActionMakeVideoCall {
            get {
                return ResourceManager.GetString("PCMActionMakeVideoCall", resourceCulture);
            }
        }
        
        internal static string PCMActionNone {
            get {
                return ResourceManager.GetString("PCMActionNone", resourceCulture);
            }
        }
        
        internal static string PCMActionOverheadPage {
            get {
                return ResourceManager.GetString("PCMActionOverheadPage", resourceCulture);
            }
        }
        
        internal static string PCMActionPark {
            get {
                return ResourceManager.GetString("PCMActionPark", resourceCulture);
            }
        }
        
        internal static string PCMActionParkAndPage {
            get {
                return ResourceManager.GetString("PCMActionParkAndPage", resourceCulture);
            }
        }
        
        internal static string PCMActionPickup {
            get {
                return ResourceManager.GetString("PCMActionPickup", resourceCulture);
            }
        }
        
        internal static string PCMActionPickupNightBell {
            get {
                return ResourceManager.GetString("PCMActionPickupNightBell", resourceCulture);
            }
        }
        
        internal static string PCMActionPickupOrUnpark {
            get {
                return ResourceManager.GetString("PCMActionPickupOrUnpark", resourceCulture);
            }
        }
        
        internal static string PCMActionPresecechangeAlert {
            get {
                return ResourceManager.GetString("PCMActionPresecechangeAlert", resourceCulture);
            }
        }
        
        internal static string PCMActionQMon {
            get {
                return ResourceManager.GetString("PCMActionQMon", resourceCulture);
            }
        }
        
        internal static string PCMActionRecord {
            get {
                return ResourceManager.GetString("PCMActionRecord", resourceCulture);
            }
        }
        
        internal static string PCMActionSendDigits {
            get {
                return ResourceManager.GetString("PCMActionSendDigits", resourceCulture);
            }
        }
        
        internal static string PCMActionShareDocs {
            get {
                return ResourceManager.GetString("PCMActionShareDocs", resourceCulture);
            }
        }
        
        internal static string PCMActionShowProps {
            get {
                return ResourceManager.GetString("PCMActionShowProps", resourceCulture);
            }
        }
        
        internal static string PCMActionSilentCoach {
            get {
                return ResourceManager.GetString("PCMActionSilentCoach", resourceCulture);
            }
        }
        
        internal static string PCMActionSilentMonitor {
            get {
                return ResourceManager.GetString("PCMActionSilentMonitor", resourceCulture);
            }
        }
        
        internal static string PCMActionStopRecord {
            get {
                return ResourceManager.GetString("PCMActionStopRecord", resourceCulture);
            }
        }
        
        internal static string PCMActionToAA {
            get {
                return ResourceManager.GetString("PCMActionToAA", resourceCulture);
            }
        }
        
        internal static string PCMActionToVM {
            get {
                return ResourceManager.GetString("PCMActionToVM", resourceCulture);
            }
        }
        
        internal static string PCMActionTransfer {
            get {
                return ResourceManager.GetString("PCMActionTransfer", resourceCulture);
            }
        }
        
        internal static string PCMActionTransferBlind {
            get {
                return ResourceManager.GetString("PCMActionTransferBlind", resourceCulture);
            }
        }
        
        internal static string PCMActionTransferConsult {
            get {
                return ResourceManager.GetString("PCMActionTransferConsult", resourceCulture);
            }
        }
        
        internal static string PCMActionTransferIntercom {
            get {
                return ResourceManager.GetString("PCMActionTransferIntercom", resourceCulture);
            }
        }
        
        internal static string PCMActionTransferToMailbox {
            get {
                return ResourceManager.GetString("PCMActionTransferToMailbox", resourceCulture);
            }
        }
        
        internal static string PCMActionTransferWhisperPage {
            get {
                return ResourceManager.GetString("PCMActionTransferWhisperPage", resourceCulture);
            }
        }
        
        internal static string PCMActionUnpark {
            get {
                return ResourceManager.GetString("PCMActionUnpark", resourceCulture);
            }
        }
        
        internal static string PCMActionWhisperPage {
            get {
                return ResourceManager.GetString("PCMActionWhisperPage", resourceCulture);
            }
        }
        
        internal static string PCMActionWrapup {
            get {
                return ResourceManager.GetString("PCMActionWrapup", resourceCulture);
            }
        }
        
        internal static string PhonePresenceCalls {
            get {
                return ResourceManager.GetString("PhonePresenceCalls", resourceCulture);
            }
        }
        
        internal static string PhonePresenceOneCall {
            get {
                return ResourceManager.GetString("PhonePresenceOneCall", resourceCulture);
            }
        }
        
        internal static string PhonePresenceSilentMon {
            get {
                return ResourceManager.GetString("PhonePresenceSilentMon", resourceCulture);
            }
        }
        
        internal static string PlayRing2 {
            get {
                return ResourceManager.GetString("PlayRing2", resourceCulture);
            }
        }
        
        internal static string PlayRing3 {
            get {
                return ResourceManager.GetString("PlayRing3", resourceCulture);
            }
        }
        
        internal static string PlayRing4 {
            get {
                return ResourceManager.GetString("PlayRing4", resourceCulture);
            }
        }
        
        internal static string PlayStandardRing {
            get {
                return ResourceManager.GetString("PlayStandardRing", resourceCulture);
            }
        }
        
        internal static string PresenceDisyOpt_Both {
            get {
                return ResourceManager.GetString("PresenceDisyOpt_Both", resourceCulture);
            }
        }
        
        internal static string PresenceDisyOpt_Least {
            get {
                return ResourceManager.GetString("PresenceDisyOpt_Least", resourceCulture);
            }
        }
        
        internal static string PresenceDisyOpt_Most {
            get {
                return ResourceManager.GetString("PresenceDisyOpt_Most", resourceCulture);
            }
        }
        
        internal static string PresenceDisyOpt_OneTelephonyOrIM {
            get {
                return ResourceManager.GetString("PresenceDisyOpt_OneTelephonyOrIM", resourceCulture);
            }
        }
        
        internal static string PrivateExt {
            get {
                return ResourceManager.GetString("PrivateExt", resourceCulture);
            }
        }
        
        internal static string REVoiceMail {
            get {
                return ResourceManager.GetString("REVoiceMail", resourceCulture);
            }
        }
        
        internal static string RouteReasonBargeIn {
            get {
                return ResourceManager.GetString("RouteReasonBargeIn", resourceCulture);
            }
        }
        
        internal static string RouteReasonBusy {
            get {
                return ResourceManager.GetString("RouteReasonBusy", resourceCulture);
            }
        }
        
        internal static string RouteReasonCalled {
            get {
                return ResourceManager.GetString("RouteReasonCalled", resourceCulture);
            }
        }
        
        internal static string RouteReasonCamped {
            get {
                return ResourceManager.GetString("RouteReasonCamped", resourceCulture);
            }
        }
        
        internal static string RouteReasonCompleted {
            get {
                return ResourceManager.GetString("RouteReasonCompleted", resourceCulture);
            }
        }
        
        internal static string RouteReasonConferenced {
            get {
                return ResourceManager.GetString("RouteReasonConferenced", resourceCulture);
            }
        }
        
        internal static string RouteReasonDirected {
            get {
                return ResourceManager.GetString("RouteReasonDirected", resourceCulture);
            }
        }
        
        internal static string RouteReasonDisconnect {
            get {
                return ResourceManager.GetString("RouteReasonDisconnect", resourceCulture);
            }
        }
        
        internal static string RouteReasonFwd {
            get {
                return ResourceManager.GetString("RouteReasonFwd", resourceCulture);
            }
        }
        
        internal static string RouteReasonFwdAuto {
            get {
                return ResourceManager.GetString("RouteReasonFwdAuto", resourceCulture);
            }
        }
        
        internal static string RouteReasonFwdNoAnswer {
            get {
                return ResourceManager.GetString("RouteReasonFwdNoAnswer", resourceCulture);
            }
        }
        
        internal static string RouteReasonIntercom {
            get {
                return ResourceManager.GetString("RouteReasonIntercom", resourceCulture);
            }
        }
        
        internal static string RouteReasonIntruded {
            get {
                return ResourceManager.GetString("RouteReasonIntruded", resourceCulture);
            }
        }
        
        internal static string RouteReasonJoinedConference {
            get {
                return ResourceManager.GetString("RouteReasonJoinedConference", resourceCulture);
            }
        }
        
        internal static string RouteReasonMakeMeConf {
            get {
                return ResourceManager.GetString("RouteReasonMakeMeConf", resourceCulture);
            }
        }
        
        internal static string RouteReasonNull {
            get {
                return ResourceManager.GetString("RouteReasonNull", resourceCulture);
            }
        }
        
        internal static string RouteReasonOriginated {
            get {
                return ResourceManager.GetString("RouteReasonOriginated", resourceCulture);
            }
        }
        
        internal static string RouteReasonPark {
            get {
                return ResourceManager.GetString("RouteReasonPark", resourceCulture);
            }
        }
        
        internal static string RouteReasonParkReturn {
            get {
                return ResourceManager.GetString("RouteReasonParkReturn", resourceCulture);
            }
        }
        
        internal static string RouteReasonPcmToAcc {
            get {
                return ResourceManager.GetString("RouteReasonPcmToAcc", resourceCulture);
            }
        }
        
        internal static string RouteReasonPickup {
            get {
                return ResourceManager.GetString("RouteReasonPickup", resourceCulture);
            }
        }
        
        internal static string RouteReasonRecord {
            get {
                return ResourceManager.GetString("RouteReasonRecord", resourceCulture);
            }
        }
        
        internal static string RouteReasonRecordCall {
            get {
                return ResourceManager.GetString("RouteReasonRecordCall", resourceCulture);
            }
        }
        
        internal static string RouteReasonRecordStop {
            get {
                return ResourceManager.GetString("RouteReasonRecordStop", resourceCulture);
            }
        }
        
        internal static string RouteReasonRedirect {
            get {
                return ResourceManager.GetString("RouteReasonRedirect", resourceCulture);
            }
        }
        
        internal static string RouteReasonReminder {
            get {
                return ResourceManager.GetString("RouteReasonReminder", resourceCulture);
            }
        }
        
        internal static string RouteReasonRingAllAnswered {
            get {
                return ResourceManager.GetString("RouteReasonRingAllAnswered", resourceCulture);
            }
        }
        
        internal static string RouteReasonRingAllCallMove {
            get {
                return ResourceManager.GetString("RouteReasonRingAllCallMove", resourceCulture);
            }
        }
        
        internal static string RouteReasonRouteRequest {
            get {
                return ResourceManager.GetString("RouteReasonRouteRequest", resourceCulture);
            }
        }
        
        internal static string RouteReasonSilMon {
            get {
                return ResourceManager.GetString("RouteReasonSilMon", resourceCulture);
            }
        }
        
        internal static string RouteReasonTerminated {
            get {
                return ResourceManager.GetString("RouteReasonTerminated", resourceCulture);
            }
        }
        
        internal static string RouteReasonTransfer {
            get {
                return ResourceManager.GetString("RouteReasonTransfer", resourceCulture);
            }
        }
        
        internal static string RouteReasonUnavail {
            get {
                return ResourceManager.GetString("RouteReasonUnavail", resourceCulture);
            }
        }
        
        internal static string RouteReasonUnknown {
            get {
                return ResourceManager.GetString("RouteReasonUnknown", resourceCulture);
            }
        }
        
        internal static string RouteReasonUnpark {
            get {
                return ResourceManager.GetString("RouteReasonUnpark", resourceCulture);
            }
        }
        
        internal static string RouteReasonWhisperCoach {
            get {
                return ResourceManager.GetString("RouteReasonWhisperCoach", resourceCulture);
            }
        }
        
        internal static string RouteReasonWhisperPage {
            get {
                return ResourceManager.GetString("RouteReasonWhisperPage", resourceCulture);
            }
        }
        
        internal static string RoutingSlipMailbox {
            get {
                return ResourceManager.GetString("RoutingSlipMailbox", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Busy {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Busy", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_CollectionDisabled {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_CollectionDisabled", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Dialing {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Dialing", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Established {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Established", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_ExternalDialtone {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_ExternalDialtone", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Intercept {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Intercept", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_InternalDialtone {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_InternalDialtone", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_OffHook {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_OffHook", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_OnHook {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_OnHook", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Other {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Other", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Proceeding {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Proceeding", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Reorder {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Reorder", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_RingBack {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_RingBack", resourceCulture);
            }
        }
        
        internal static string EvrotroPhoneState_Ringing {
            get {
                return ResourceManager.GetString("EvrotroPhoneState_Ringing", resourceCulture);
            }
        }
        
        internal static string SilentCoach {
            get {
                return ResourceManager.GetString("SilentCoach", resourceCulture);
            }
        }
        
        internal static string SilentMonitor {
            get {
                return ResourceManager.GetString("SilentMonitor", resourceCulture);
            }
        }
        
        internal static string SoftPhoneNoAudio {
            get {
                return ResourceManager.GetString("SoftPhoneNoAudio", resourceCulture);
            }
        }
        
        internal static string STERR_SHORETAPI {
            get {
                return ResourceManager.GetString("STERR_SHORETAPI", resourceCulture);
            }
        }
        
        internal static string STERR_UNKNOWN {
            get {
                return ResourceManager.GetString("STERR_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string STLINEERR_CANT_BARGE_INTO_CONF_CALL {
            get {
                return ResourceManager.GetString("STLINEERR_CANT_BARGE_INTO_CONF_CALL", resourceCulture);
            }
        }
        
        internal static string STLINEERR_CANT_CONF_BAA {
            get {
                return ResourceManager.GetString("STLINEERR_CANT_CONF_BAA", resourceCulture);
            }
        }
        
        internal static string STLINEERR_CANT_MONITOR_CONF_CALL {
            get {
                return ResourceManager.GetString("STLINEERR_CANT_MONITOR_CONF_CALL", resourceCulture);
            }
        }
        
        internal static string STLINEERR_CANT_WHISPER_COACH_CONF_CALL {
            get {
                return ResourceManager.GetString("STLINEERR_CANT_WHISPER_COACH_CONF_CALL", resourceCulture);
            }
        }
        
        internal static string STLINEERR_INSUFFICIENT_MAKEME_COST {
            get {
                return ResourceManager.GetString("STLINEERR_INSUFFICIENT_MAKEME_COST", resourceCulture);
            }
        }
        
        internal static string STLINEERR_INSUFFICIENT_MAKEME_PORTS {
            get {
                return ResourceManager.GetString("STLINEERR_INSUFFICIENT_MAKEME_PORTS", resourceCulture);
            }
        }
        
        internal static string STLINEERR_INSUFFICIENT_RESOURCES {
            get {
                return ResourceManager.GetString("STLINEERR_INSUFFICIENT_RESOURCES", resourceCulture);
            }
        }
        
        internal static string STLINEERR_INVALCALLSTATEPENDING {
            get {
                return ResourceManager.GetString("STLINEERR_INVALCALLSTATEPENDING", resourceCulture);
            }
        }
        
        internal static string STLINEERR_INVALIDTUPLE {
            get {
                return ResourceManager.GetString("STLINEERR_INVALIDTUPLE", resourceCulture);
            }
        }
        
        internal static string STLINEERR_INVALIDTUPLEARRAY {
            get {
                return ResourceManager.GetString("STLINEERR_INVALIDTUPLEARRAY", resourceCulture);
            }
        }
        
        internal static string STLINEERR_INVALPHONESTATE {
            get {
                return ResourceManager.GetString("STLINEERR_INVALPHONESTATE", resourceCulture);
            }
        }
        
        internal static string STLINEERR_MALICIOUS_CALL_TRACE_FAIL {
            get {
                return ResourceManager.GetString("STLINEERR_MALICIOUS_CALL_TRACE_FAIL", resourceCulture);
            }
        }
        
        internal static string STLINEERR_NO_MAKEME_CONF_DN {
            get {
                return ResourceManager.GetString("STLINEERR_NO_MAKEME_CONF_DN", resourceCulture);
            }
        }
        
        internal static string STLINEERR_NOCONFERENCE_VM {
            get {
                return ResourceManager.GetString("STLINEERR_NOCONFERENCE_VM", resourceCulture);
            }
        }
        
        internal static string STLINEERR_OPERATIONUNAVAIL {
            get {
                return ResourceManager.GetString("STLINEERR_OPERATIONUNAVAIL", resourceCulture);
            }
        }
        
        internal static string STLINEERR_PSTN_ERROR {
            get {
                return ResourceManager.GetString("STLINEERR_PSTN_ERROR", resourceCulture);
            }
        }
        
        internal static string STLINEERR_REQUEST_TIMEDOUT {
            get {
                return ResourceManager.GetString("STLINEERR_REQUEST_TIMEDOUT", resourceCulture);
            }
        }
        
        internal static string STPHONEERR_CED_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("STPHONEERR_CED_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string STPHONEERR_DEVICE_NOT_ON_VOIP {
            get {
                return ResourceManager.GetString("STPHONEERR_DEVICE_NOT_ON_VOIP", resourceCulture);
            }
        }
        
        internal static string STPHONEERR_DEVICEOFFLINE {
            get {
                return ResourceManager.GetString("STPHONEERR_DEVICEOFFLINE", resourceCulture);
            }
        }
        
        internal static string STPHONEERR_INVALPHONESTATE {
            get {
                return ResourceManager.GetString("STPHONEERR_INVALPHONESTATE", resourceCulture);
            }
        }
        
        internal static string STPHONEERR_OPERATIONUNAVAIL {
            get {
                return ResourceManager.GetString("STPHONEERR_OPERATIONUNAVAIL", resourceCulture);
            }
        }
        
        internal static string STPHONEERR_SMC_RUNNING_IN_BACKGROUND {
            get {
                return ResourceManager.GetString("STPHONEERR_SMC_RUNNING_IN_BACKGROUND", resourceCulture);
            }
        }
        
        internal static string STPI_CANTCREATETHREAD {
            get {
                return ResourceManager.GetString("STPI_CANTCREATETHREAD", resourceCulture);
            }
        }
        
        internal static string STPI_CANTFINDCCOID {
            get {
                return ResourceManager.GetString("STPI_CANTFINDCCOID", resourceCulture);
            }
        }
        
        internal static string STPI_CANTFINDDN {
            get {
                return ResourceManager.GetString("STPI_CANTFINDDN", resourceCulture);
            }
        }
        
        internal static string STPI_CANTFINDPORTID {
            get {
                return ResourceManager.GetString("STPI_CANTFINDPORTID", resourceCulture);
            }
        }
        
        internal static string STPI_DATABASENOTREADY {
            get {
                return ResourceManager.GetString("STPI_DATABASENOTREADY", resourceCulture);
            }
        }
        
        internal static string STPI_DEVICEIDTOOLARGE {
            get {
                return ResourceManager.GetString("STPI_DEVICEIDTOOLARGE", resourceCulture);
            }
        }
        
        internal static string STPI_DEVICENOTREADY {
            get {
                return ResourceManager.GetString("STPI_DEVICENOTREADY", resourceCulture);
            }
        }
        
        internal static string STPI_HADANEXCEPTION {
            get {
                return ResourceManager.GetString("STPI_HADANEXCEPTION", resourceCulture);
            }
        }
        
        internal static string STPI_INTERNALERROR {
            get {
                return ResourceManager.GetString("STPI_INTERNALERROR", resourceCulture);
            }
        }
        
        internal static string STPI_INVALID_DEVCAPS {
            get {
                return ResourceManager.GetString("STPI_INVALID_DEVCAPS", resourceCulture);
            }
        }
        
        internal static string STPI_NOTIMPLEMENTED {
            get {
                return ResourceManager.GetString("STPI_NOTIMPLEMENTED", resourceCulture);
            }
        }
        
        internal static string STPI_OBSOLETEHANDLE {
            get {
                return ResourceManager.GetString("STPI_OBSOLETEHANDLE", resourceCulture);
            }
        }
        
        internal static string STPI_OUTOFHANDLES {
            get {
                return ResourceManager.GetString("STPI_OUTOFHANDLES", resourceCulture);
            }
        }
        
        internal static string STPI_OUTOFINSTANCEIDS {
            get {
                return ResourceManager.GetString("STPI_OUTOFINSTANCEIDS", resourceCulture);
            }
        }
        
        internal static string STPI_OUTOFMEMORY {
            get {
                return ResourceManager.GetString("STPI_OUTOFMEMORY", resourceCulture);
            }
        }
        
        internal static string STPI_UNKNOWNDEVICE {
            get {
                return ResourceManager.GetString("STPI_UNKNOWNDEVICE", resourceCulture);
            }
        }
        
        internal static string STPI_UNSUPPORTEDFORMAT {
            get {
                return ResourceManager.GetString("STPI_UNSUPPORTEDFORMAT", resourceCulture);
            }
        }
        
        internal static string StringActiveLinkPersonalDirectory {
            get {
                return ResourceManager.GetString("StringActiveLinkPersonalDirectory", resourceCulture);
            }
        }
        
        internal static string StringActiveLinkSharedContactDirectory {
            get {
                return ResourceManager.GetString("StringActiveLinkSharedContactDirectory", resourceCulture);
            }
        }
        
        internal static string StringContactLinkMAPIAddressBook {
            get {
                return ResourceManager.GetString("StringContactLinkMAPIAddressBook", resourceCulture);
            }
        }
        
        internal static string StringContactLinkOther {
            get {
                return ResourceManager.GetString("StringContactLinkOther", resourceCulture);
            }
        }
        
        internal static string StringContactLinkPersOLContact {
            get {
                return ResourceManager.GetString("StringContactLinkPersOLContact", resourceCulture);
            }
        }
        
        internal static string StringContactLinkPersonalDirectory {
            get {
                return ResourceManager.GetString("StringContactLinkPersonalDirectory", resourceCulture);
            }
        }
        
        internal static string StringContactLinkPublicOLContact {
            get {
                return ResourceManager.GetString("StringContactLinkPublicOLContact", resourceCulture);
            }
        }
        
        internal static string StringContactLinkSpeedDial {
            get {
                return ResourceManager.GetString("StringContactLinkSpeedDial", resourceCulture);
            }
        }
        
        internal static string StringContactLinkSystemDirectory {
            get {
                return ResourceManager.GetString("StringContactLinkSystemDirectory", resourceCulture);
            }
        }
        
        internal static string StringContactLinkSystemDL {
            get {
                return ResourceManager.GetString("StringContactLinkSystemDL", resourceCulture);
            }
        }
        
        internal static string StringContactLinkSystemDN {
            get {
                return ResourceManager.GetString("StringContactLinkSystemDN", resourceCulture);
            }
        }
        
        internal static string StringExtension {
            get {
                return ResourceManager.GetString("StringExtension", resourceCulture);
            }
        }
        
        internal static string StringIM {
            get {
                return ResourceManager.GetString("StringIM", resourceCulture);
            }
        }
        
        internal static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        internal static string VoiceMsgAllMsgs {
            get {
                return ResourceManager.GetString("VoiceMsgAllMsgs", resourceCulture);
            }
        }
        
        internal static string VoiceMsgDeleted {
            get {
                return ResourceManager.GetString("VoiceMsgDeleted", resourceCulture);
            }
        }
        
        internal static string VoiceMsgInbox {
            get {
                return ResourceManager.GetString("VoiceMsgInbox", resourceCulture);
            }
        }
        
        internal static string VoiceMsgNA {
            get {
                return ResourceManager.GetString("VoiceMsgNA", resourceCulture);
            }
        }
        
        internal static string VoiceMsgSaved {
            get {
                return ResourceManager.GetString("VoiceMsgSaved", resourceCulture);
            }
        }
        
        internal static string VoiceMsgSent {
            get {
                return ResourceManager.GetString("VoiceMsgSent", resourceCulture);
            }
        }
        
        internal static string WGAgtLoggedIn {
            get {
                return ResourceManager.GetString("WGAgtLoggedIn", resourceCulture);
            }
        }
        
        internal static string WGAgtLoggedNull {
            get {
                return ResourceManager.GetString("WGAgtLoggedNull", resourceCulture);
            }
        }
        
        internal static string WGAgtLoggedOut {
            get {
                return ResourceManager.GetString("WGAgtLoggedOut", resourceCulture);
            }
        }
        
        internal static string WGAgtWrapUp {
            get {
                return ResourceManager.GetString("WGAgtWrapUp", resourceCulture);
            }
        }
        
        internal static string WorkgroupCHM_Custom {
            get {
                return ResourceManager.GetString("WorkgroupCHM_Custom", resourceCulture);
            }
        }
        
        internal static string WorkgroupCHM_Holiday {
            get {
                return ResourceManager.GetString("WorkgroupCHM_Holiday", resourceCulture);
            }
        }
        
        internal static string WorkgroupCHM_OffHours {
            get {
                return ResourceManager.GetString("WorkgroupCHM_OffHours", resourceCulture);
            }
        }
        
        internal static string WorkgroupCHM_OnHours {
            get {
                return ResourceManager.GetString("WorkgroupCHM_OnHours", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}

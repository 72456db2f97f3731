/*
 * Models one call as the CAS API reports it in JSON, and turns that JSON into typed fields. A
 * caller builds an instance either empty or from a JsonObject. ParseJsonData reads the top-level
 * ids, then the optional "state" and "info" sub-objects, and overwrites only the fields whose keys
 * are present, so repeated calls merge partial updates into one object. When an event timestamp is
 * supplied, GenerateDTs then turns the raw state timestamps into local DateTime values measured
 * back from the current time. Clone and the virtual CopyFrom produce a copy with its own arrays,
 * and derived call types can extend that copy.
 */
using System;

using Jayrock.Json;

using EvroTro.CAS.Definitions;
using EvroTro.CAS.Api;

namespace CASIntfCSharp.CASApi
{
    /// <summary>
    /// All state lives in protected fields so that subclasses can read it and extend CopyFrom;
    /// every public property is a plain pass-through to one of these fields.
    /// </summary>
    public class CASCall : ICloneable
    {
        /// <summary>
        /// Stays null until a parse assigns the value read from "ccoid".
        /// </summary>
        protected int? m_nCCOID = null;
        /// <summary>
        /// One backing value serves both CallActionFlags and BCAActions, so setting either property
        /// changes what the other one returns.
        /// </summary>
        protected CallAction m_lActions;
        /// <summary>
        /// Raw timestamps from the "state" object; 0 means the timestamp was never supplied, and
        /// RelativeTimestampToDateTime maps 0 to a null DateTime.
        /// </summary>
        protected long m_lTimeStampConnect = 0;
        protected long m_lTimeStampHold = 0;
        protected long m_lTimeStampQueue = 0;
        protected long m_lTimeStampIdle = 0;
        /// <summary>
        /// Null until an "info" object carrying "position" is parsed.
        /// </summary>
        protected int? m_nCallStackPosition = null;
        protected CallFlags m_eFlags;
        protected long m_lTapiCallID = 0;
        /// <summary>
        /// Both account-code enums start at 0 and are only replaced when an "acct-code" object is
        /// parsed.
        /// </summary>
        protected AccountCodeNeeded m_eAccountCodeNeed = 0;
        protected AccountCodeFlags m_eAccountCodeFlags = 0;
        public string Guid { get { return m_sGuid; } set { m_sGuid = value; } }
        public int? CCOID { get { return m_nCCOID; } set { m_nCCOID = value; } }
        public string Extension { get { return m_sExtension; } set { m_sExtension = value; } }
        public CallAction CallActionFlags { get { return m_lActions; } set { m_lActions = value; } }
        /// <summary>
        /// Casts the shared action value to and from BCAActions; this only reinterprets the bits,
        /// with no conversion or validation.
        /// </summary>
        public BCAActions BCAActions { get { return (BCAActions)m_lActions; } set { m_lActions = (CallAction)value; } }
        public CallState CallState { get { return m_eState; } set { m_eState = value; } }
        public long TimeStampConnect { get { return m_lTimeStampConnect; } set { m_lTimeStampConnect = value; } }
        public long TimeStampHold { get { return m_lTimeStampHold; } set { m_lTimeStampHold = value; } }
        public long TimeStampQueue { get { return m_lTimeStampQueue; } set { m_lTimeStampQueue = value; } }
        public long TimeStampIdle { get { return m_lTimeStampIdle; } set { m_lTimeStampIdle = value; } }
        /// <summary>
        /// These are filled only by GenerateDTs; after a parse without an event timestamp they keep
        /// whatever value they held before.
        /// </summary>
        public DateTime? DTConnect { get { return m_dtConnect; } set { m_dtConnect = value; } }
        public DateTime? DTHold { get { return m_dtHold; } set { m_dtHold = value; } }
        public DateTime? DTQueue { get { return m_dtQueue; } set { m_dtQueue = value; } }
        public DateTime? DTIdle { get { return m_dtIdle; } set { m_dtIdle = value; } }
        public string CalledNumber { get { return m_sCalledNum; } set { m_sCalledNum = value; } }
        public string CalledNumberCanonical { get { return m_sCalledNumCanonical; } set { m_sCalledNumCanonical = value; } }
        public string CalledName { get { return m_sCalledName; } set { m_sCalledName = value; } }
        public string CallerName { get { return m_sCallerName; } set { m_sCallerName = value; } }
        public string CallerNum { get { return m_sCallerNum; } set { m_sCallerNum = value; } }
        public string CallerNumberCanonical { get { return m_sCallerNumCanonical; } set { m_sCallerNumCanonical = value; } }
        public string ConnectedNumber { get { return m_sConnNum; } set { m_sConnNum = value; } }
        public string ConnectedNumberCanonical { get { return m_sConnNumCanonical; } set { m_sConnNumCanonical = value; } }
        public string ConnectedName { get { return m_sConnName; } set { m_sConnName = value; } }
        public string ConnectedIM { get { return m_sConnIM; } set { m_sConnIM = value; } }
        public string ConnectedEmail { get { return m_sConnEmail; } set { m_sConnEmail = value; } }
        public string ConversationTag { get { return m_sConvTag; } set { m_sConvTag = value; } }
        public string DNIS { get { return m_sDNIS; } set { m_sDNIS = value; } }
        public string CallNote { get { return m_sNote; } set { m_sNote = value; } }
        public string Trunk { get { return m_sTrunk; } set { m_sTrunk = value; } }
        public string CalledWorkgroupName { get { return m_sCalledWGName; } set { m_sCalledWGName = value; } }
        public string DataConferenceUrl { get { return m_sDataConfURL; } set { m_sDataConfURL = value; } }
        public string DataConferenceLeaderUrl { get { return m_sDataConfLeaderURL; } set { m_sDataConfLeaderURL = value; } }
        public string DataConferenceWebCallID { get { return m_sDataConfWebCallid; } set { m_sDataConfWebCallid = value; } }
        public int? CallStackPosition { get { return m_nCallStackPosition; } set { m_nCallStackPosition = value; } }
        public CallFlags CallPropertiesFlags { get { return m_eFlags; } set { m_eFlags = value; } }
        public long TapiCallID { get { return m_lTapiCallID; } set { m_lTapiCallID = value; } }
        public AccountCodeNeeded AccountCodeNeeded { get { return m_eAccountCodeNeed; } set { m_eAccountCodeNeed = value; } }
        public AccountCodeFlags AccountCodeFlags { get { return m_eAccountCodeFlags; } set { m_eAccountCodeFlags = value; } }
        public string AccountCodeName { get { return m_sAccountCodeName; } set { m_sAccountCodeName = value; } }
        public string AccountCode { get { return m_sAccountCode; } set { m_sAccountCode = value; } }
        public string RecordedBy { get { return m_sRecordedBy; } set { m_sRecordedBy = value; } }
        public string BCAOutbound { get { return m_sBCAOutBound; } set { m_sBCAOutBound = value; } }
        public string ConnectedExtForVideo { get { return m_sConnectedExtVideoNumber; } set { m_sConnectedExtVideoNumber = value; } }
        public string VideoDeviceCaps { get { return m_sVideoDeviceCaps; } set { m_sVideoDeviceCaps = value; } }
        public string TransferCtrlParty { get { return m_sTransferCtrlParty; } set { m_sTransferCtrlParty = value; } }
        public string TransferParty { get { return m_sTransferParty; } set { m_sTransferParty = value; } }
        public string PickedUpUnparkedFrom { get { return m_sPickedUpUnparkedFrom; } set { m_sPickedUpUnparkedFrom = value; } }
        /// <summary>
        /// A null assignment is stored as an empty array, so readers and CopyFrom never see a null
        /// array here.
        /// </summary>
        public ConfParty[] ConfParties
        {
            get { return m_aoConfParties; }
            set
            {
                if (value != null) { m_aoConfParties = value; }
                else {m_aoConfParties = new ConfParty[0];}
            }
        }
        /// <summary>
        /// Same null-to-empty rule as ConfParties; CopyFrom relies on this field never being null
        /// when it clones the array.
        /// </summary>
        public RoutingSlip[] RoutingSlips
        {
            get { return m_aoRoutingSlips; }
            set
            {
                if (value != null) { m_aoRoutingSlips = value; }
                else { m_aoRoutingSlips = new RoutingSlip[0]; }
            }
        }
        /// <summary>
        /// Read-only; the backing array is changed only by its initializer and by CopyFrom.
        /// </summary>
        public PartyInfo[] Parties { get { return m_aoParties;  } }

        /// <summary>
        /// These three flags record whether the last ParseJsonData saw "actions", "state" and
        /// "info", and they let a consumer tell a field that was absent apart from one at its
        /// default.
        /// </summary>
        public bool HasCallActions { get; set; }
        public bool HasCallState { get; set; }
        public bool HasCallInfo { get; set; }

        protected string m_sGuid = String.Empty;
        protected string m_sExtension = String.Empty;
        protected CallState m_eState = CallState.Unknown;
        /// <summary>
        /// The DateTime fields start at default(DateTime), not null; only
        /// RelativeTimestampToDateTime produces null.
        /// </summary>
        protected DateTime? m_dtConnect = default(DateTime);
        protected DateTime? m_dtHold = default(DateTime);
        protected DateTime? m_dtQueue = default(DateTime);
        protected DateTime? m_dtIdle = default(DateTime);
        protected string m_sCalledNum = String.Empty;
        protected string m_sCalledNumCanonical = String.Empty;
        protected string m_sCalledName = String.Empty;
        protected string m_sCallerNum = String.Empty;
        protected string m_sCallerName = String.Empty;
        protected string m_sCallerNumCanonical = String.Empty;
        protected string m_sConnNum = String.Empty;
        protected string m_sConnNumCanonical = String.Empty;
        protected string m_sConnName = String.Empty;
        protected string m_sConnIM = String.Empty;
        protected string m_sConnEmail = String.Empty;
        protected string m_sDNIS = String.Empty;
        protected string m_sNote = String.Empty;
        protected string m_sTrunk = String.Empty;
        protected string m_sCalledWGName = String.Empty;
        protected string m_sConvTag = String.Empty;
        protected string m_sDataConfURL = String.Empty;
        protected string m_sDataConfLeaderURL = String.Empty;
        protected string m_sDataConfWebCallid = String.Empty;
        protected string m_sAccountCodeName = String.Empty;
        protected string m_sAccountCode = String.Empty;
        protected string m_sRecordedBy = String.Empty;
        protected string m_sPickedUpUnparkedFrom = String.Empty;
        protected string m_sBCAOutBound = String.Empty;
        protected string m_sConnectedExtVideoNumber = String.Empty;
        protected string m_sVideoDeviceCaps = String.Empty;
        protected string m_sTransferCtrlParty = String.Empty;
        protected string m_sTransferParty = String.Empty;
        /// <summary>
        /// The arrays start empty so that CopyFrom can call Clone on them without a null check.
        /// </summary>
        protected RoutingSlip[] m_aoRoutingSlips = new RoutingSlip[0];
        protected ConfParty[] m_aoConfParties = new ConfParty[0];
        protected PartyInfo[] m_aoParties = new PartyInfo[0];

        public CASCall() { }
        public CASCall(JsonObject joCall) { ParseJsonData(joCall); }
        /// <summary>
        /// The parse must come before GenerateDTs, because GenerateDTs reads the timestamps the
        /// parse has just stored.
        /// </summary>
        public CASCall(JsonObject joCall, long timestamp) { ParseJsonData(joCall); GenerateDTs(timestamp); }
        public static CASCall Parse(JsonObject joCall) { return new CASCall(joCall); }
        /// <summary>
        /// Same ordering as the timestamped constructor, but applied to an existing instance, so
        /// fields absent from this JSON keep their earlier values.
        /// </summary>
        public void ParseJsonData(JsonObject joCall, long lTSEvent) { ParseJsonData(joCall); GenerateDTs(lTSEvent); }

        /// <summary>
        /// Merges one call object into this instance: the id fields are always reassigned, while
        /// the state and info fields change only when their keys are present.
        /// </summary>
        public void ParseJsonData(JsonObject joCall)
        {
            // With a null argument, nothing changes, the three Has flags included.
            if (joCall != null)
            {
                // These three are read unconditionally, unlike the keyed fields below, so each
                // parse reassigns them with whatever the JsonUtilities helpers return for that
                // key.
                m_sGuid = JsonUtilities.JString(joCall, "call-id");
                m_nCCOID = JsonUtilities.JInt(joCall, "ccoid");
                m_sExtension = JsonUtilities.JString(joCall, "ext");
                // The actions value is read as an unsigned long and cast straight to the
                // CallAction enum, so bits without a named member are kept.
                if (joCall.Contains("actions"))
                {
                    HasCallActions = true;
                    m_lActions = (CallAction)JsonUtilities.JULong(joCall, "actions");
                }
                else
                {
                    HasCallActions = false;
                }
                // The "as" cast gives null when the value is not a JSON object, and that null is
                // treated the same as a missing section.
                JsonObject state = joCall["state"] as JsonObject;
                JsonObject info = joCall["info"] as JsonObject;

                if (state != null)
                {
                    HasCallState = true;
                    // The integer is cast to CallState without a range check, so an unknown code
                    // becomes an unnamed enum value rather than CallState.Unknown.
                    if (state.Contains("state")) { m_eState = (CallState)JsonUtilities.JInt(state, "state"); }
                    if (state.Contains("timestamp-connect")) { m_lTimeStampConnect = JsonUtilities.JLong(state, "timestamp-connect"); }
                    if (state.Contains("timestamp-hold")) { m_lTimeStampHold = JsonUtilities.JLong(state, "timestamp-hold"); }
                    if (state.Contains("timestamp-queue")) { m_lTimeStampQueue = JsonUtilities.JLong(state, "timestamp-queue"); }
                    if (state.Contains("timestamp-idle")) { m_lTimeStampIdle = JsonUtilities.JLong(state, "timestamp-idle"); }
                }
                else { HasCallState = false; }

                // Each info key is guarded by Contains, so an update that carries only, say,
                // "note" leaves the numbers and names from earlier parses in place.
                if (info != null)
                {
                    HasCallInfo = true;
                    if (info.Contains("called-num")) { m_sCalledNum = JsonUtilities.JString(info, "called-num"); }
                    if (info.Contains("called-num-canonical")) { m_sCalledNumCanonical = JsonUtilities.JString(info, "called-num-canonical"); }
                    if (info.Contains("called-name")) { m_sCalledName = JsonUtilities.JString(info, "called-name"); }

                    if (info.Contains("caller-num")) { m_sCallerNum = JsonUtilities.JString(info, "caller-num"); }
                    if (info.Contains("caller-num-canonical")) { m_sCallerNumCanonical = JsonUtilities.JString(info, "caller-num-canonical"); }
                    if (info.Contains("caller-name")) { m_sCallerName = JsonUtilities.JString(info, "caller-name"); }
                    
                    if (info.Contains("conn-num")) { m_sConnNum = JsonUtilities.JString(info, "conn-num"); }
                    if (info.Contains("conn-num-canonical")) { m_sConnNumCanonical = JsonUtilities.JString(info, "conn-num-canonical"); }
                    if (info.Contains("conn-name")) { m_sConnName = JsonUtilities.JString(info, "conn-name"); }
                    if (info.Contains("conn-email")) { m_sConnEmail = JsonUtilities.JString(info, "conn-email"); }
                    if (info.Contains("conn-im")) { m_sConnIM = JsonUtilities.JString(info, "conn-im"); }

                    if (info.Contains("dnis")) { m_sDNIS = JsonUtilities.JString(info, "dnis"); }
                    if (info.Contains("note")) { m_sNote = JsonUtilities.JString(info, "note"); }
                    if (info.Contains("trunk")) { m_sTrunk = JsonUtilities.JString(info, "trunk"); }
                    if (info.Contains("called-wg-name")) { m_sCalledWGName = JsonUtilities.JString(info, "called-wg-name"); }
                    if (info.Contains("data-conf-url")) { m_sDataConfURL = JsonUtilities.JString(info, "data-conf-url"); }
                    if (info.Contains("data-conf-leader-url")) { m_sDataConfLeaderURL = JsonUtilities.JString(info, "data-conf-leader-url"); }
                    if (info.Contains("data-conf-web-callid")) { m_sDataConfWebCallid = JsonUtilities.JString(info, "data-conf-web-callid"); }
                    // Position is an int?, so a parse can leave it null or set it, but never
                    // return it to null once set.
                    if (info.Contains("position")) { m_nCallStackPosition = JsonUtilities.JInt(info, "position"); }
                    // Read as an unsigned long, like "actions", before the cast to CallFlags.
                    if (info.Contains("flags")) { m_eFlags = (CallFlags)JsonUtilities.JULong(info, "flags"); }

                    if (info.Contains("tapi-call-id")) { m_lTapiCallID = JsonUtilities.JLong(info, "tapi-call-id"); }
                    if (info.Contains("recorded-by")) { m_sRecordedBy = JsonUtilities.JString(info, "recorded-by"); }
                    if (info.Contains("picked-or-unparked-from")) { m_sPickedUpUnparkedFrom = JsonUtilities.JString(info, "picked-or-unparked-from"); }
                    if (info.Contains("bca-outbound")) { m_sBCAOutBound = JsonUtilities.JString(info, "bca-outbound"); }
                    if (info.Contains("video-number")) { m_sConnectedExtVideoNumber = JsonUtilities.JString(info, "video-number"); }
                    if (info.Contains("video-device-caps")) { m_sVideoDeviceCaps = JsonUtilities.JString(info, "video-device-caps"); }
                    if (info.Contains("transfer-ctrl-party")) { m_sTransferCtrlParty = JsonUtilities.JString(info, "transfer-ctrl-party"); }
                    if (info.Contains("transfer-party")) { m_sTransferParty = JsonUtilities.JString(info, "transfer-party"); }

                    if (info.Contains("conv-tag")) { m_sConvTag = JsonUtilities.JString(info, "conv-tag"); }

                    // When "acct-code" is an object, all four account-code fields are reassigned
                    // together from its "flags", "need", "code" and "name" keys, whether or not
                    // each of those keys exists.
                    JsonObject ac = info["acct-code"] as JsonObject;
                    if (ac != null)
                    {
                        m_eAccountCodeFlags = (AccountCodeFlags)JsonUtilities.JInt(ac, "flags");
                        m_eAccountCodeNeed = (AccountCodeNeeded)JsonUtilities.JInt(ac, "need");
                        m_sAccountCode = JsonUtilities.JString(ac, "code");
                        m_sAccountCodeName = JsonUtilities.JString(ac, "name");
                    }
                    

                    // The slips are replaced only when the key exists; the setter turns a null
                    // result into an empty array.
                    if (info.Contains("route-slip"))
                    {
                        RoutingSlips = RoutingSlip.Parse(info["route-slip"] as JsonArray);
                    }

                    // Unlike the routing slips, the conference list is reparsed whenever "info" is
                    // present, even without a "conf" key; the setter turns a null result into an
                    // empty array.
                    ConfParties = ConfParty.Parse(info["conf"] as JsonArray);
                }
                else { HasCallInfo = false; }
            }

        }
        /// <summary>
        /// Converts the four raw timestamps against the same event timestamp, so all four share one
        /// reference point and one reading of the clock each.
        /// </summary>
        void GenerateDTs(long timestamp)
        {
            m_dtConnect = RelativeTimestampToDateTime(m_lTimeStampConnect, timestamp);
            m_dtHold = RelativeTimestampToDateTime(m_lTimeStampHold, timestamp);
            m_dtQueue = RelativeTimestampToDateTime(m_lTimeStampQueue, timestamp);
            m_dtIdle = RelativeTimestampToDateTime(m_lTimeStampIdle, timestamp);
        }
        /// <summary>
        /// Returns the local time at which a call timestamp occurred, given the event timestamp in
        /// the same millisecond units. The millisecond difference is multiplied by 10000 to get
        /// ticks and subtracted from the current time. For example, with lTSCall 2000 and lTSEvent
        /// 5000, the difference is 3000 ms, or 30,000,000 ticks, so the result is DateTime.Now
        /// minus 3 seconds.
        /// </summary>
        public static DateTime? RelativeTimestampToDateTime(long lTSCall, long lTSEvent)
        {
            // A zero call timestamp means it was not set, so the method returns null instead of
            // computing a time from zero.
            if (lTSCall != 0)
            {
                long lTimeDiff = (lTSEvent - lTSCall) * 10000; // convert to 100s of nanoseconds
                TimeSpan toSubtract = new TimeSpan(lTimeDiff);
                // The result depends on the local clock at the moment of the call, so two
                // conversions of the same pair of timestamps made at different moments give
                // different results.
                return DateTime.Now.Subtract(toSubtract);
            }

            return null;
        }
        /// <summary>
        /// Formatting is delegated to RoutingSlip.StrFormat on the current array, which the setter
        /// keeps non-null.
        /// </summary>
        public string[] StrFormattedRoutingSlips()
        {
            return RoutingSlip.StrFormat(RoutingSlips);
        }

        #region ICloneable Members

        /// <summary>
        /// This always constructs a base CASCall, so a derived type must override Clone if the copy
        /// should keep the derived type, and CopyFrom if its own fields should be copied.
        /// </summary>
        public virtual object Clone()
        {
            CASCall oCall = new CASCall();
            oCall.CopyFrom(this);
            return oCall;
        }

        /// <summary>
        /// Copies every field one by one, so a field added to the class must also be added here or
        /// clones will leave it at its initializer.
        /// </summary>
        protected virtual void CopyFrom(CASCall from)
        {
            // Strings, enums, nullables and longs are immutable or value types, so plain
            // assignment is enough for these fields.
            m_sGuid = from.m_sGuid;
            m_nCCOID = from.m_nCCOID;
            m_sExtension = from.m_sExtension;
            m_lActions = from.m_lActions;
            m_eState = from.m_eState;
            m_lTimeStampConnect = from.m_lTimeStampConnect;
            m_lTimeStampHold = from.m_lTimeStampHold;
            m_lTimeStampQueue = from.m_lTimeStampQueue;
            m_lTimeStampIdle = from.m_lTimeStampIdle;
            m_dtConnect = from.m_dtConnect;
            m_dtHold = from.m_dtHold;
            m_dtQueue = from.m_dtQueue;
            m_dtIdle = from.m_dtIdle;
            m_sCallerNum = from.m_sCallerNum;
            m_sCallerName = from.m_sCallerName;
            m_sCallerNumCanonical = from.m_sCallerNumCanonical;
            m_sCalledNum = from.m_sCalledNum;
            m_sCalledName = from.m_sCalledName;
            m_sCalledNumCanonical = from.m_sCalledNumCanonical;
            m_sConnNum = from.m_sConnNum;
            m_sConnNumCanonical = from.m_sConnNumCanonical;
            m_sConnName = from.m_sConnName;
            m_sConnIM = from.m_sConnIM;
            m_sConnEmail = from.m_sConnEmail;
            m_sDNIS = from.m_sDNIS;
            m_sNote = from.m_sNote;
            m_sTrunk = from.m_sTrunk;
            m_sCalledWGName = from.m_sCalledWGName;
            m_sConvTag = from.m_sConvTag;
            m_sDataConfURL = from.m_sDataConfURL;
            m_sDataConfLeaderURL = from.m_sDataConfLeaderURL;
            m_sDataConfWebCallid = from.m_sDataConfWebCallid;
            m_nCallStackPosition = from.m_nCallStackPosition;
            m_eFlags = from.m_eFlags;
            m_lTapiCallID = from.m_lTapiCallID;
            m_eAccountCodeNeed = from.m_eAccountCodeNeed;
            m_eAccountCodeFlags = from.m_eAccountCodeFlags;
            m_sAccountCodeName = from.m_sAccountCodeName;
            m_sAccountCode = from.m_sAccountCode;
            m_sRecordedBy = from.m_sRecordedBy;
            m_sPickedUpUnparkedFrom = from.m_sPickedUpUnparkedFrom;
            m_sBCAOutBound = from.m_sBCAOutBound;
            m_sConnectedExtVideoNumber = from.m_sConnectedExtVideoNumber;
            m_sVideoDeviceCaps = from.m_sVideoDeviceCaps;
            m_sTransferCtrlParty = from.m_sTransferCtrlParty;
            m_sTransferParty = from.m_sTransferParty;
            // Array.Clone gives the copy its own arrays, but the elements are shallow copies that
            // still refer to the same RoutingSlip, ConfParty and PartyInfo objects.
            m_aoRoutingSlips = (RoutingSlip[])from.m_aoRoutingSlips.Clone();
            m_aoConfParties = (ConfParty[])from.m_aoConfParties.Clone();
            m_aoParties = (PartyInfo[])from.m_aoParties.Clone();
        }

        #endregion
    }
}

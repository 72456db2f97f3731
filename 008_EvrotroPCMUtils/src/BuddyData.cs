/*
 * Holds one buddy's identity, phone number, SIP URL and live call, IM and extension presence
 * state, and exposes it as an IContactPoint so it can be dialed or messaged like any contact
 * field. Constructors fill the raw fields, then GenerateSipAndExtContactPoints derives an
 * extension contact point and a SIP contact point from them. Address and ContactPointType prefer
 * the extension point, then the SIP point, then the default point of the linked contact fetched
 * through BuddyConfig. SetName keeps the full name and its search tokens in step, the display
 * properties turn call state, call count and connected party into text, and the feature flags gate
 * buddy actions.
 */
using System;
using System.Text;

// managed interfaces

using EvroTro.CAS.Definitions;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils.Properties;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// BuddyData holds the data of a buddy / contact.
    /// As well as data, BuddyData also stores the name as tokens for a quick prefix search lookup.
    /// </summary>
    public class BuddyData : ITokenable, IContactPoint, ICloneable
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public BuddyData() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nBuddyID">The ID of the Buddy / contact in the user database</param>
        /// <param name="sNumber">The phone number of the buddy / contact</param>
        /// <param name="sFieldNamePhone">The phone number field name of the buddy / contact</param>
        /// <param name="eFeatures">
        /// used to indicate whether we have permission to do some of the more special buddy based activities
        /// </param>
        /// <param name="bOrphaned">
        /// used to indicate whether the buddy is a production buddy (false) or poser (true)
        /// </param>
        /// <param name="bPrivate">
        /// used to indicate whether the buddy is a private (true) or not (false)
        /// </param>
        public BuddyData(int nBuddyID,
                         string sFirstName,
                         string sLastName,
                         string sNumber,
                         string sSipUrl,
                         ContactLink oLink,
                         string sFieldNamePhone,
                         string strRemoved1,
                         BuddyFeatures eFeatures,
                         bool bOrphaned,
                         bool bPrivate)
        {
            m_bPrivate = bPrivate;
            m_bOrphaned = bOrphaned;
            m_nBuddyID = nBuddyID;
            m_eFeatures = eFeatures;
            m_oContactLink = oLink;
            m_sPhoneNumber = sNumber;
            m_sFirstName = sFirstName;
            m_sLastName = sLastName;
            m_sSipUrl = sSipUrl;

            // Keep track of the desginated phone field that is linked to this 
            // buddy by name (to help us differentiate entries when the contact
            // has lots of phone fields)
            m_sFieldNamePhone = sFieldNamePhone;

            // Builds Name from the first and last parts instead of taking a full name, and
            // regenerates the prefix-search tokens with it.
            SetName(sFirstName, sLastName);

            // Must run after m_sSipUrl and m_sPhoneNumber are set. It creates a point only when
            // its source value is non-empty, so a buddy with neither value gets no extension or
            // SIP point.
            GenerateSipAndExtContactPoints();
        }

        /// <summary>
        /// Constructor 2
        /// </summary>
        /// <param name="bd">initializes the BuddyData based on existing object</param>
        public BuddyData(BuddyData bd)
        {
            m_bPrivate = bd.m_bPrivate;
            m_bOrphaned = bd.m_bOrphaned;
            m_eFeatures = bd.m_eFeatures;
            m_oContactLink = bd.m_oContactLink;
            m_nBuddyID = bd.m_nBuddyID;
            m_sFirstName = bd.m_sFirstName;
            m_sLastName = bd.m_sLastName;
            // The name is taken from bd.Name rather than rebuilt from first and last, so a name
            // set with SetName(string), such as an agent's name, survives the copy.
            SetName(bd.Name);
            m_sPhoneNumber = bd.m_sPhoneNumber;
            m_sSipUrl = bd.m_sSipUrl;

            // Keep track of the desginated phone field that is linked to this 
            // buddy by name (to help us differentiate entries when the contact
            // has lots of phone fields)
            m_sFieldNamePhone = bd.m_sFieldNamePhone;

            // The contact points have to exist before the presence setters below run, because
            // IMPresenceState, IMPresenceMsg and ExtensionPresenceState write through to those
            // points and leave them untouched when they are null.
            GenerateSipAndExtContactPoints();

            // Setting PrivateIMAddress through the property replaces the SIP point with one built
            // on that address when it is non-empty. The IM state and message are copied after this
            // step, so they land on the final SIP point rather than one that is discarded.
            PrivateIMAddress = bd.m_strPrivateIMAddress;
            IMPresenceState = bd.IMPresenceState;
            IMPresenceMsg = bd.IMPresenceMsg;
            // The setter stores the value here and also pushes it into the extension point, when
            // there is one.
            ExtensionPresenceState = bd.m_eExtPresence;
            m_nCalls = bd.m_nCalls;
            m_nTickStart = bd.m_nTickStart;
            m_eCallState = bd.m_eCallState;
            m_strConnectedName = bd.m_strConnectedName;
            m_strConnectedNumber = bd.m_strConnectedNumber;
            m_eCHM = bd.m_eCHM;
            m_sCallHandlingNote = bd.m_sCallHandlingNote;
            m_sCallHandlingDescriptor = bd.m_sCallHandlingDescriptor;
        }

        /// <summary>
        /// Derives the contact points from m_sSipUrl and m_sPhoneNumber. A point is assigned only
        /// when its source is non-empty, so a repeated call never clears an existing point. The
        /// extension point uses whatever PhoneNumberObject.AsExtension returns for the stored
        /// number, and an empty result leaves no extension point.
        /// </summary>
        protected void GenerateSipAndExtContactPoints()
        {
            if (!String.IsNullOrEmpty(m_sSipUrl))
            {
                m_sipContactPoint = new SipContactPoint(null, m_sSipUrl, LocalizableStrings.StringIM, null, FieldPriorityEnum.WorkSip);
            }

            string sExtension = PhoneNumberObject.AsExtension(m_sPhoneNumber);
            if (!String.IsNullOrEmpty(sExtension))
            {
                m_extnContactPoint = new ExtensionContactPoint(null, sExtension,  LocalizableStrings.StringExtension, null, FieldPriorityEnum.Extension);
            }
        }
        #endregion

        #region Properties
        protected int m_nBuddyID;
        public int BuddyID
        {
            get { return m_nBuddyID; }
        }

        protected bool m_bOrphaned;
        public bool Orphaned
        {
            get { return m_bOrphaned; }
        }

        protected bool m_bPrivate;
        public bool Private
        {
            get { return m_bPrivate; }
        }

        // Private IM address for support of IM via email QD
        private string m_strPrivateIMAddress = "";
        /// <summary>
        /// A non-empty address overrides the SIP contact point built from m_sSipUrl, so SipUrl then
        /// returns this address. Setting null or an empty string keeps the current point.
        /// </summary>
        public string PrivateIMAddress
        {
            get { return m_strPrivateIMAddress; }
            set
            {
                m_strPrivateIMAddress = value;

                if (!String.IsNullOrEmpty(m_strPrivateIMAddress))
                {
                    m_sipContactPoint = new SipContactPoint(null, m_strPrivateIMAddress, LocalizableStrings.StringIM, null, FieldPriorityEnum.WorkSip);
                }
            }
        }

        /// <summary>
        /// Stores a ready-made full name and rebuilds the prefix-search tokens from it, so Name and
        /// Tokens change together.
        /// </summary>
        protected void SetName(string s)
        {
            m_sFullName = s;
            m_asTokens = QuickDialerFilterLogic.GenerateTokens(m_sFullName);
        }

        /// <summary>
        /// Joins first and last name with one space only when both are non-empty. For example,
        /// ("Ann", "Lee") gives "Ann Lee", ("", "Lee") gives "Lee" and ("Ann", null) gives "Ann". A
        /// null part appends nothing.
        /// </summary>
        protected void SetName(string sFirst, string sLast)
        {
            StringBuilder b = new StringBuilder();
            b.Append(sFirst);
            if (b.Length > 0)
            {
                // insert delimiting space between
                if (!String.IsNullOrEmpty(sLast))
                {
                    b.Append(" ");
                }
            }
            b.Append(sLast);

            m_sFullName = b.ToString();
            m_asTokens = QuickDialerFilterLogic.GenerateTokens(m_sFullName);
        }

        protected string m_sFullName;
        public string Name
        {
            get { return m_sFullName; }
        }

        protected string m_sFirstName;
        public string FirstName
        {
            get { return m_sFirstName; }
        }

        protected string m_sLastName;
        public string LastName
        {
            get { return m_sLastName; }
        }

        protected string m_sPhoneNumber;
        public string PhoneNumber
        {
            get { return m_sPhoneNumber; }
        }

        /// <summary>
        /// Picks the address to contact: the extension point first, then the SIP point, then the
        /// linked contact's default contact point if that contact has any points, and otherwise an
        /// empty string.
        /// </summary>
        public string Address
        {
            get
            {
                if (null != m_extnContactPoint) { return m_extnContactPoint.Address; }
                if (null != m_sipContactPoint) { return m_sipContactPoint.Address; }

                // Resolve Phone or Email.
                ContactItem oContact = LinkedContactItem;
                if ((null != oContact) && (0 < oContact.ContactPointCount)) { return oContact.DefaultContactPoint.Address; }

                return String.Empty;
            }
        }

        public string Extension
        {
            get
            {
                if (null != m_extnContactPoint) { return m_extnContactPoint.Address; }
                return String.Empty;
            }
        }

        /// <summary>
        /// Follows the same order as Address, so the reported type matches the address returned.
        /// When nothing is found it reports an external phone number while Address gives an empty
        /// string.
        /// </summary>
        public ContactPointType ContactPointType
        {
            get
            {
                if (null != m_extnContactPoint) { return ContactPointType.InternalPhoneNumber; }
                if (null != m_sipContactPoint) { return ContactPointType.Sip; }

                ContactItem oContact = LinkedContactItem;
                if ((null != oContact) && (0 < oContact.ContactPointCount)) { return oContact.DefaultContactPoint.ContactPointType; }

                return ContactPointType.ExternalPhoneNumber;
            }
        }

        public string Label
        {
            get { return LocalizableStrings.LabelBuddy; }
        }

        /// <summary>
        /// Unlike Address, this property and Features do not consult the linked contact, so a buddy
        /// with neither point reports Unknown.
        /// </summary>
        public FieldPriorityEnum FieldPriority
        {
            get
            {
                if (null != m_extnContactPoint) { return m_extnContactPoint.FieldPriority; }
                if (null != m_sipContactPoint) { return m_sipContactPoint.FieldPriority; }

                return FieldPriorityEnum.Unknown;
            }
        }

        /// <summary>
        /// Explicit IContactPoint implementation, reachable only through an IContactPoint
        /// reference, because the class also has a public Features property of type BuddyFeatures.
        /// </summary>
        FlagsFindFeatures IContactPoint.Features
        {
            get
            {
                if (null != m_extnContactPoint) { return m_extnContactPoint.Features; }
                if (null != m_sipContactPoint) { return m_sipContactPoint.Features; }

                return FlagsFindFeatures.Unspecified;
            }
        }

        protected string m_sSipUrl;
        /// <summary>
        /// Reports the SIP point's address when one exists, which can be PrivateIMAddress rather
        /// than the URL given at construction. Otherwise it returns the raw stored URL, which may
        /// be null or empty.
        /// </summary>
        public string SipUrl
        {
            get
            {
                if (null != m_sipContactPoint) { return m_sipContactPoint.Address; }
                return m_sSipUrl;
            }
        }

        protected ContactLink m_oContactLink;

        /// <summary>
        /// Looks up the contact through the BuddyConfig singleton by the link's contact ID and
        /// returns null when no BuddyConfig instance exists. It is virtual so that a subclass can
        /// return a contact it already holds.
        /// </summary>
        public virtual ContactItem LinkedContactItem
        {
            get
            {
                // must be a contact of some kind... get it
                if (null != BuddyConfig.Instance)
                {
                    return BuddyConfig.Instance.GetLinkedContact(m_oContactLink.ContactID);
                }
                return (ContactItem)null;
            }
        }

        /// <summary>
        /// Returns the linked contact's default email point, or null when there is no linked
        /// contact or that contact has no default email point.
        /// </summary>
        public IContactPoint FindEmailContactPoint()
        {
            ContactItem oContact = LinkedContactItem;
            if ((null != oContact) && (null != oContact.DefaultEmailContactPoint)) { return oContact.DefaultEmailContactPoint; }
            return null;
        }

        private ExtensionContactPoint m_extnContactPoint = null;
        public IContactPoint ExtensionContactPoint
        {
            get
            {
                if (null != m_extnContactPoint) { return m_extnContactPoint; }
                return (null);
            }
        }

        private SipContactPoint m_sipContactPoint = null;
        public IContactPoint SipContactPoint
        {
            get
            {
                if (null != m_sipContactPoint) { return m_sipContactPoint; }
                return (null);
            }
        }

        // associated phone label
        protected string m_sFieldNamePhone;

        /// <summary>
        /// When a phone field name is recorded, returns the first contact point of the linked
        /// contact whose Label equals it (case-sensitive). Otherwise, or when the contact or a
        /// matching label is missing, it wraps the stored phone number in a new PhoneContactPoint
        /// on each read.
        /// </summary>
        public IContactPoint DefaultPhoneContactPoint
        {
            get
            {
                if (!String.IsNullOrEmpty(m_sFieldNamePhone))
                {
                    ContactItem oContact = LinkedContactItem;

                    if (oContact != null)
                    {
                        // find associated field
                        foreach (IContactPoint cp in oContact.ContactPoints)
                        {
                            if (m_sFieldNamePhone.Equals(cp.Label))
                            {
                                return cp;
                            }
                        }
                    }
                }

                // otherwise, use the one we have
                return new PhoneContactPoint(m_sPhoneNumber);
            }
        }

        /// <summary>
        /// This form and the dialable and canonical forms below are computed from m_sPhoneNumber on
        /// every read, not cached.
        /// </summary>
        public String PhoneNumberDisplayable
        {
            get
            {
                return PhoneNumberObject.AsDisplayable(m_sPhoneNumber);
            }
        }

        public String PhoneNumberDialable
        {
            get
            {
                return PhoneNumberObject.AsDialable(m_sPhoneNumber);
            }
        }

        public String PhoneNumberCanonical
        {
            get
            {
                return PhoneNumberObject.AsCanonical(m_sPhoneNumber);
            }
        }

        /// <summary>
        /// Tick value from which DisplayCallDetails measures elapsed time through
        /// PCMUtilities.FormatIntervalSinceTick.
        /// </summary>
        private int m_nTickStart = 0;
        public int TickStart
        {
            get { return m_nTickStart; }
            set { m_nTickStart = value; }
        }

        /// <summary>
        /// Shows the formatted call state only for OnDNInUse, incoming, ringback, outgoing and
        /// connected. Every other state, including the initial Invalid, gives an empty string.
        /// </summary>
        public string DisplayStringNoDetails 
        { 
           get
           {
                StringBuilder sb = new StringBuilder();
                if (m_eCallState == CallState.OnDNInUse)
                {
                    sb.Append((EnumFormatter.Format(CallState)));
                }
                else if (m_eCallState == CallState.incoming || m_eCallState == CallState.ringback || m_eCallState == CallState.outgoing || m_eCallState == CallState.connected)
                {
                    sb.Append((EnumFormatter.Format(CallState))); 
                }

                return sb.ToString(); 
           }
        }

        /// <summary>
        /// Maps groups of related call states onto one label, then may append the call count and
        /// the connected party. For example, connected with TotalCalls 3 and ConnectedName "Bob"
        /// gives the connected label, " 3 ", the localized calls word, then ": Bob".
        /// </summary>
        public string DisplayStringWithDetails
        {
            get
            {
                bool bTotalCalls = true;
                bool bDetails = false;
                StringBuilder sb = new StringBuilder();
                // States listed under one case share the label named in that case: midcallConsult
                // reads as OnDNInUse, InConference as ringback, held, parked and conference calls
                // as connected. Only connected, the held group and states reaching default keep
                // bTotalCalls true, so a default state can show just the call count.
                switch (m_eCallState)
                {
                    case CallState.OnDNInUse:
                    case CallState.midcallConsult:
                        sb.Append((EnumFormatter.Format(CallState.OnDNInUse)));
                        bTotalCalls = false;
                        bDetails = true;
                        break;
                    case CallState.ringback:
                    case CallState.InConference:
                        sb.Append((EnumFormatter.Format(CallState.ringback)));                    
                        bTotalCalls = false;
                        break;
                    case CallState.outgoing:
                    case CallState.connectedOutBoundCall:
                    case CallState.cpnpending:
                    case CallState.trunkconferencereset_connected:
                        sb.Append((EnumFormatter.Format(CallState.outgoing)));                      
                        bTotalCalls = false;
                        bDetails = true;
                        break;
                    case CallState.incoming:
                        sb.Append((EnumFormatter.Format(CallState.incoming)));                   
                        bTotalCalls = false;
                        bDetails = true;
                        break;
                    case CallState.connected:
                        sb.Append((EnumFormatter.Format(CallState.connected)));                   
                        bDetails = true;
                        break;
                    case CallState.heldinternal:
                    case CallState.heldexternal:
                    case CallState.park:
                    case CallState.onhold:
                    case CallState.conference:
                        sb.Append((EnumFormatter.Format(CallState.connected)));                      
                        bDetails = true;
                        break;
                    case CallState.symphony:
                    case CallState.smacsTransaction:
                    case CallState.callScreeningInvoked:
                    case CallState.seizeStartDigitTimer:
                    case CallState.seizeStopDigitTimer:
                    case CallState.lowsignal:
                    case CallState.gapcall:
                    case CallState.doublegapcall:
                    case CallState.stopDigitsReceived:
                    case CallState.playerRna:
                    case CallState.mailbox:
                    case CallState.playerHangup:
                    default:
                        break;
                }
                if (bTotalCalls)
                {
                    // Count text is added only above zero. A count of 1 adds just a separating
                    // space, and 2 or more add " 2 " (for example) plus the localized calls word.
                    if (TotalCalls > 0)
                    {
                        sb.Append(" ");
                        if (TotalCalls > 1)
                        {
                            sb.Append(TotalCalls);
                            sb.Append(" ");
                            sb.Append(LocalizableStrings.PhonePresenceCalls);
                        }                    
                    }
                }

                // Appends ": name - number", ": name" or ": number", depending on which of the two
                // are non-empty. When both are empty, nothing is added.
                if (bDetails)
                {
                    if (!String.IsNullOrEmpty(this.ConnectedName) && !String.IsNullOrEmpty(this.ConnectedNumber))
                    {
                        sb.Append(": " + this.ConnectedName + " - " + this.ConnectedNumber);
                    }
                    else if (!String.IsNullOrEmpty(this.ConnectedName) && String.IsNullOrEmpty(this.ConnectedNumber))
                    {
                        sb.Append(": " + this.ConnectedName);
                    }
                    else if (String.IsNullOrEmpty(this.ConnectedName) && !String.IsNullOrEmpty(this.ConnectedNumber))
                    {
                        sb.Append(": " + this.ConnectedNumber);
                    }
                }              


                return sb.ToString();
            }
        }
        
        /// <summary>
        /// Returns an empty string when the call count is zero or negative. Otherwise, name "Bob",
        /// number "200", state text S and elapsed text E give "Bob - 200 (S - E). Total calls: 1".
        /// The parenthesized part drops whichever of S and E is empty and disappears when both are.
        /// </summary>
        public string DisplayCallDetails
        {
           get
           {
                if (m_nCalls <= 0)//no calls
                {
                    return string.Empty;
                }

                StringBuilder sb = new StringBuilder();

               
                sb.Append(this.ConnectedName);
                if (!String.IsNullOrEmpty(this.ConnectedName) && !String.IsNullOrEmpty(this.ConnectedNumber))
                {
                    sb.Append(" - ");
                }
                sb.Append(this.ConnectedNumber);
                string sState = EnumFormatter.Format(CallState) ;
                string sElapse = PCMUtilities.FormatIntervalSinceTick(TickStart);
                if (!String.IsNullOrEmpty(sState) || !String.IsNullOrEmpty(sElapse))
                {
                    if (!String.IsNullOrEmpty(sState) && !String.IsNullOrEmpty(sElapse))
                    {
                        sb.Append(String.Format(@" ({0} - {1}). ", sState, sElapse));
                    }
                    else if (!String.IsNullOrEmpty(sState))
                    {
                        sb.Append(String.Format(@" ({0}). ", sState));
                    }
                    else if (!String.IsNullOrEmpty(sElapse))
                    {
                        sb.Append(String.Format(@" ({0}). ", sElapse));
                    }
                }
                sb.Append("Total calls: " + m_nCalls);

                return sb.ToString();
            }
        }

        /// <summary>
        /// Number of calls on the buddy's line. It drives the count text in
        /// DisplayStringWithDetails and the early empty return in DisplayCallDetails.
        /// </summary>
        private int m_nCalls = 0;
        public int TotalCalls
        {
            get { return m_nCalls; }
            set { m_nCalls = value; }
        }

        private string m_strConnectedName = String.Empty; //From the other line, which is connected to a call (Line X/2)
        public String ConnectedName
        {
            get { return m_strConnectedName; }
            set { m_strConnectedName = value; }
        }
        private string m_strConnectedNumber = String.Empty; //From the other line, which is connected to a call (Line X/2)
        public String ConnectedNumber
        {
            get { return m_strConnectedNumber; }
            set { m_strConnectedNumber = value; }
        }

        /// <summary>
        /// Starts as Invalid, which DisplayStringNoDetails renders as an empty string.
        /// </summary>
        private CallState m_eCallState = CallState.Invalid;

        public CallState CallState
        {
            get { return m_eCallState; }
            set { m_eCallState = value; }
        }

        /// <summary>
        /// Formats the SIP point's IM state and appends ": message" when a custom message is set. A
        /// buddy without a SIP point reports the formatted Unknown state.
        /// </summary>
        public string IMcompletePresenceState
        {
            get {
                if (null != m_sipContactPoint)
                {
                    string statusText = EnumFormatter.Format(m_sipContactPoint.IMPresenceState);

                    if (!String.IsNullOrEmpty(m_sipContactPoint.customIMStatusMsg))
                    {
                        statusText = statusText + ": " + m_sipContactPoint.customIMStatusMsg;
                    }

                    return statusText;
                }
                return EnumFormatter.Format(IMPresenceState.Unknown);
            }
        }
        /// <summary>
        /// IM presence lives on the SIP contact point, not in this object. With no point, the
        /// getter returns Unknown and the setter drops the value.
        /// </summary>
        public IMPresenceState IMPresenceState
        {
            get { if (null != m_sipContactPoint) { return m_sipContactPoint.IMPresenceState; } return IMPresenceState.Unknown; }
            set { if (null != m_sipContactPoint) { m_sipContactPoint.IMPresenceState = value; } }
        }
        /// <summary>
        /// Same rule as IMPresenceState: with no SIP point, the getter returns an empty string and
        /// the setter drops the value.
        /// </summary>
        public string IMPresenceMsg
        {
            get { if (null != m_sipContactPoint) { return m_sipContactPoint.customIMStatusMsg; } return ""; }
            set { if (null != m_sipContactPoint) { m_sipContactPoint.customIMStatusMsg = value; } }
        }

        /// <summary>
        /// Forwards to the SIP point's own SetIMPresenceState and does nothing when there is no SIP
        /// point.
        /// </summary>
        public void SetIMPresenceState(IMPresenceState p)
        {
            if (null != m_sipContactPoint)
            {
                m_sipContactPoint.SetIMPresenceState(p);
            }
        }

        /// <summary>
        /// Unlike IM presence, extension presence is stored here as well as pushed to the extension
        /// point, so it is kept even for a buddy with no extension point.
        /// </summary>
        private CASPresence m_eExtPresence = CASPresence.DN_PRES_EXT_UNKNOWN;
        public CASPresence ExtensionPresenceState
        {
            get { return m_eExtPresence; }
            set
            {
                m_eExtPresence = value;
                if (null != m_extnContactPoint) { m_extnContactPoint.ExtensionPresenceState = value; }
            }
        }
        public string ExtensionPresenceString
        {
            get { return EnumFormatter.Format(m_eExtPresence); }
        }

        /// <summary>
        /// Prefix-search tokens of the full name, assigned only in SetName. The field stays null
        /// when no SetName call has run, as with the default constructor.
        /// </summary>
        private string[] m_asTokens;
        public string[] Tokens
        {
            get { return m_asTokens; }
        }

        private CallHandlingMode m_eCHM = CallHandlingMode.NoChange;
        public CallHandlingMode CallHandlingMode
        {
            get { return m_eCHM; }
            set { m_eCHM = value; }
        }
        public string CallHandlingModeString
        {
            get { return EnumFormatter.Format(CallHandlingMode); }
        }

        private string m_sCallHandlingNote = String.Empty;
        public String CallHandlingNote
        {
            get { return m_sCallHandlingNote; }
            set { m_sCallHandlingNote = value; }
        }

        private string m_sCallHandlingDescriptor = String.Empty;
        public string CallHandlingDescriptor
        {
            get { return m_sCallHandlingDescriptor; }
            set { m_sCallHandlingDescriptor = value; }
        }

        private String m_sCompanyName = String.Empty;
        public String CompanyName
        {
            get { return m_sCompanyName; }
            set { m_sCompanyName = value; }
        }

        private String m_sDepartment = String.Empty;
        public String Department
        {
            get { return m_sDepartment; }
            set { m_sDepartment = value; }
        }

        /// <summary>
        /// Public Property used to get the contact link for a given buddy
        /// </summary>
        public ContactLink ContactLink
        {
            get { return m_oContactLink; }
        }

        public bool IsBuddyImposter
        {
            get { return false; }
        }


        public string FieldNamePhoneNumber
        {
            get { return m_sFieldNamePhone; }
        }

        // Buddy has no related phone field, so always return nothing.
        public string FieldNamePhoneSIP
        {
            get { return ""; }
        }

        /// <summary>
        /// Returns the full name, so lists and string formatting show the buddy by Name. It is null
        /// when no SetName call has run.
        /// </summary>
        public override string ToString()
        {
            return m_sFullName;
        }
        #endregion //Properties

        #region Flags
        /// <summary>
        /// Each action has its own bit, so a permission set is a bitwise OR of members and Default
        /// is the empty set. Mailbox has the same value as SendVMTo, so both names test the same
        /// bit.
        /// </summary>
        [Flags]
        public enum BuddyFeatures : int
        {
            Default = 0,
            Intercom = 0x01,
            WhisperPage = 0x02,
            BargeIn = 0x04,
            SilentMonitor = 0x08,
            DialMailbox = 0x10,
            SilentCoach = 0x20,
            SendVMTo = 0x40,
            Pickup = 0x80,
            Unpark = 0x100,
            SetAlert = 0x8000000,
            CancelAlert = 0x4000000,
            ChangeCHM = 0x2000000,
            ViewPresenceDetails = 0x1000000,
            // Required features for parking alert
            EnumerateCallsForUnpark = 0x0800000,
            // Recording
            RecordCallStart = 0x0010000000,
            RecordCallStop = 0x0020000000,

            // The names that callers of other versions give these values.
            Mailbox = SendVMTo
        }

        /// <summary>
        /// The features the buddy can support based on what the user has permission to do
        /// </summary>
        private BuddyFeatures m_eFeatures = BuddyFeatures.Default;
        /// <summary>
        /// Permission set that AllFeaturesSupported and AnyFeaturesSupported test against.
        /// </summary>
        public BuddyFeatures Features
        {
            get { return m_eFeatures; }
            set { m_eFeatures = value; }
        }

        /// <summary>
        /// Tests whether a buddy has all the features specified
        /// </summary>
        /// <param name="eFeatures">The feature(s) to test for</param>
        /// <returns>TRUE if buddy has all features passed via eFeatures</returns>
        public bool AllFeaturesSupported(BuddyFeatures eFeatures)
        {
            // True when every requested bit is set. With Features = Intercom | BargeIn, asking for
            // Intercom | BargeIn gives true and Intercom | Pickup gives false. Asking for Default
            // (0) is true for any buddy.
            return (eFeatures == (m_eFeatures & eFeatures));
        }

        /// <summary>
        ///  Tests whether a buddy has any features specified
        /// </summary>
        /// <param name="eFeatures">The feature(s) to test for</param>
        /// <returns>TRUE if buddy has any features passed via eFeatures</returns>
        public bool AnyFeaturesSupported(BuddyFeatures eFeatures)
        {
            // True when at least one requested bit is set, and a Default request counts as
            // supported, as in AllFeaturesSupported. With Features = Intercom, asking for Intercom
            // | Pickup gives true and Pickup alone gives false.
            if ((BuddyFeatures.Default == eFeatures) || (m_eFeatures & eFeatures) != 0)
                return true;
            else
                return false;
        }
        #endregion //Flags

        #region ICloneable
        /// <summary>
        /// Creates a copy of a BuddyData object and returns it as
        /// object.
        /// </summary>
        /// <returns>BuddyData copy of BuddyData</returns>
        public object Clone()
        {
            // Goes through the copy constructor, so the clone is a plain BuddyData even when
            // called on a subclass such as AgentBuddyData, and fields declared only in the
            // subclass are not carried over.
            return new BuddyData(this);
        }
        #endregion // ICloneable
    }
}

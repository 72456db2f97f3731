/*
 * Models escalation profiles as plain data holders: EscalNotifProfile owns an array of
 * EscalNotifInfo steps, and ScheduleInfo pairs a schedule name and ID with a TimeTypeID. Most
 * members just store and return values. Two values are derived: the DN flag on each step,
 * recomputed from the notification number whenever the full constructor runs or NotificationNumber
 * is assigned, and the profile's count of steps that carry a number or an e-mail setting.
 * ScheduleInfo is read-only after construction, and both ScheduleInfo and EscalNotifProfile show
 * as their name through ToString.
 */
using System;

using EvroTro.PCM.Interop.PhoneNumbers ;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Notification step of an escalation profile
    /// </summary>
    public class EscalNotifInfo
    {
        // Notification method;
        private NotificationMethod      m_eNotificationMethod = NotificationMethod.None;
        // Form of notification (when should an e-mail be sent out). 
        // Even in the case of NotificationMethod is other than e-mail, this field can be set to Always.
        private EmailNotifyType         m_eEmailNotifyType;
        // Profile name
        private String                  m_strProfileName = "";
        // Step name
        private String                  m_strStepName = "";
        // e-mail adress
        private String                  m_strEmailAddress = "";
        // Mark Heard under no urgency (true) or if the message was remarked as hight urgency 
        private Boolean                 m_bMarkHeard;
        // Urgent only
        private Boolean                 m_bUrgentOnly;
        // Step ID
        private int                     m_nStepID;
        // Pager ID
        private String                  m_strPagerID = "";
        // Notification number
        private string                  m_strNotificationNumber = "";
        // TimeOut
        private int                     m_nTimeOut;
        // Pager data
        private String                  m_strPagerData = "";
        // Repeat Count
        private int                     m_nRepeatCnt;
        // IsDN - Calculated internally
        private bool                    m_bIsDN;

        /// <summary>
        /// Leaves every string at its empty-string initializer. Because SetDNFlag is not run,
        /// IsNotificationDN stays false until NotificationNumber is assigned.
        /// </summary>
        public EscalNotifInfo()
        {
            // nothing special
        }

        /// <summary>
        /// Copies each argument into its field without checks, so null strings are stored as given.
        /// The DN flag is then derived from the notification number as the last step.
        /// </summary>
        public EscalNotifInfo(
            EmailNotifyType eEmailNotifyType,
            NotificationMethod eNotificationMethod,
            Boolean bMarkHeard,
            Boolean bUrgentOnly,
            int nStepID,
            int nTimeOut,
            int nRepeatCnt,
            String strProfileName,
            String strStepName,
            String strEmailAddress,
            String strPagerID,
            String strPagerData,
            String strNotificationNumber)
        {
            this.m_eEmailNotifyType = eEmailNotifyType ;
            this.m_eNotificationMethod = eNotificationMethod ;
            this.m_bMarkHeard = bMarkHeard ;
            this.m_bUrgentOnly = bUrgentOnly;
            this.m_nStepID = nStepID;
            this.m_nTimeOut = nTimeOut;
            this.m_nRepeatCnt = nRepeatCnt;
            this.m_strProfileName = strProfileName;
            this.m_strStepName = strStepName;
            this.m_strEmailAddress = strEmailAddress;
            this.m_strPagerID = strPagerID;
            this.m_strPagerData = strPagerData;
            this.m_strNotificationNumber = strNotificationNumber;
            // Must come after the assignment of m_strNotificationNumber above, since SetDNFlag
            // reads it; run earlier, it would compute the flag from the empty initial value.
            SetDNFlag();
        }

        public EmailNotifyType NotifyType
        {
            get
            {
                return this.m_eEmailNotifyType;
            }
            set
            {
                this.m_eEmailNotifyType = value;
            }
        }

        public NotificationMethod NotificationMethod
        {
            get
            {
                return this.m_eNotificationMethod;
            }
            set
            {
                this.m_eNotificationMethod = value;
            }
        }

        public Boolean MarkHeard
        {
            get
            {
                return this.m_bMarkHeard;
            }
            set
            {
                this.m_bMarkHeard = value ;
            }
        }

        public Boolean UrgentOnly
        {
            get
            {
                return this.m_bUrgentOnly;
            }
            set
            {
                this.m_bUrgentOnly = value ;
            }
        }

        public int StepID
        {
            get
            {
                return this.m_nStepID;
            }
            set
            {
                this.m_nStepID = value;
            }
        }

        public int TimeOut
        {
            get
            {
                return this.m_nTimeOut;
            }
            set
            {
                this.m_nTimeOut = value;
            }
        }

        public int RepeatCnt
        {
            get
            {
                return this.m_nRepeatCnt;
            }
            set
            {
                this.m_nRepeatCnt = value;
            }
        }

        public String ProfileName
        {
            get
            {
                return this.m_strProfileName;
            }
            set
            {
                this.m_strProfileName = value;
            }
        }

        public String StepName
        {
            get
            {
                return this.m_strStepName;
            }
            set
            {
                this.m_strStepName = value;
            }
        }

        public String EmailAddress
        {
            get
            {
                return this.m_strEmailAddress;
            }
            set
            {
                this.m_strEmailAddress = value;
            }
        }

        public String PagerID
        {
            get
            {
                return this.m_strPagerID;
            }
            set
            {
                this.m_strPagerID  = value;
            }
        }

        public String PagerData
        {
            get
            {
                return this.m_strPagerData;
            }
            set
            {
                this.m_strPagerData = value;
            }
        }

        /// <summary>
        /// Derives m_bIsDN from the notification number. It is true only when the number is
        /// non-empty, PhoneNumberObject.ParsePhoneNumber returns an object, that object's Extension
        /// is non-empty, and UserConfig.Instance.IsOSE reports false for that extension. Any other
        /// outcome, including a null or empty number, leaves the flag false.
        /// </summary>
        void SetDNFlag()
        {
            // Reset first, so a new number that does not qualify clears a flag set by an earlier
            // value.
            m_bIsDN = false;

            if (!String.IsNullOrEmpty(m_strNotificationNumber))
            {
                // A null result from the parser leaves the flag false.
                PhoneNumberObject phoneNumberObj = PhoneNumberObject.ParsePhoneNumber(m_strNotificationNumber, false);
                if (phoneNumberObj != null && !UserConfig.Instance.IsOSE(phoneNumberObj.Extension) && !String.IsNullOrEmpty(phoneNumberObj.Extension))
                {
                    m_bIsDN = true;
                }
            }

            return;
        }

        public string NotificationNumber
        {
            get
            {
                return m_strNotificationNumber;
            }
            // The only two writers of the number, this setter and the full constructor, both call
            // SetDNFlag, so IsNotificationDN follows the latest value.
            set
            {
                m_strNotificationNumber = value;
                SetDNFlag();
            }
        }

        /// <summary>
        /// Read-only: the flag changes only through NotificationNumber or the full constructor.
        /// </summary>
        public bool IsNotificationDN
        {
            get
            {
                return m_bIsDN;
            }
        }
    }

    /// <summary>
    /// Schedule descriptor whose values are exposed through getters only. A default instance keeps
    /// an empty name, ID 0 and the default TimeTypeID.
    /// </summary>
    public class ScheduleInfo
    {
        String m_strScheduleName = "";
        int m_nScheduleID;
        TimeTypeID m_eTimeTypeID;

        public ScheduleInfo()
        {
            // nothing to initialize, reserved for future use. 
        }

        public ScheduleInfo(String strScheduleName, int nScheduleID, TimeTypeID eTimeTypeID)
        {
            this.m_strScheduleName = strScheduleName;
            this.m_nScheduleID = nScheduleID;
            this.m_eTimeTypeID = eTimeTypeID;
        }

        public String ScheduleName
        {
            get
            {
                return this.m_strScheduleName;
            }
        }

        public int ScheduleID
        {
            get
            {
                return this.m_nScheduleID;
            }
        }

        public TimeTypeID TimeTypeID
        {
            get
            {
                return this.m_eTimeTypeID;
            }
        }

        /// <summary>
        /// Returns only the name, so string formatting and list displays show the schedule by name;
        /// for a default instance that is the empty string.
        /// </summary>
        public override String ToString()
        {
            return this.m_strScheduleName;
        }
    }
    /// <summary>
    /// Summary description for EscalationProfile
    /// </summary>
    public class EscalNotifProfile
    {
        String m_strProfileName;
        uint m_uRptCnt;
        uint m_uUserProfileNumber;
        int m_lEscalationID;
        /// <summary>
        /// Starts as a zero-length array, so a default profile iterates as having no steps rather
        /// than holding null. The constructor and the setter can still store null, which
        /// NumOfStepsDefined checks for.
        /// </summary>
        EscalNotifInfo[] m_aProfileSteps = new EscalNotifInfo[0];

        /// <summary>
        /// Leaves the profile name null, so ProfileName and ToString return null for a default
        /// instance.
        /// </summary>
        public EscalNotifProfile()
        {
            // nothing special
        }

        public EscalNotifProfile(
                    String strProfileName, 
                    uint uRptCnt,
                    uint uUserProfileNumber, 
                    int lEscalationID,
                    EscalNotifInfo[] aProfileSteps
                    )
        {
            this.m_strProfileName = strProfileName;
            this.m_uRptCnt = uRptCnt;
            this.m_uUserProfileNumber = uUserProfileNumber;
            this.m_lEscalationID = lEscalationID;
            // Stores the caller's array reference. Element changes made through either reference
            // are seen by both.
            this.m_aProfileSteps = aProfileSteps;
        }

        public String ProfileName
        {
            get
            {
                return this.m_strProfileName;
            }
        }

        public override String ToString()
        {
            return this.m_strProfileName;
        }

        public uint RptCnt
        {
            get
            {
                return this.m_uRptCnt;
            }
        }

        public uint UserProfileNumber
        {
            get
            {
                return this.m_uUserProfileNumber;
            }
        }

        public int EscalationID
        {
            get
            {
                return this.m_lEscalationID;
            }
            set
            {
                this.m_lEscalationID = value;
            }
        }

        public EscalNotifInfo[] ProfileSteps
        {
            get
            {
                // Returns the stored array itself, not a copy.
                return this.m_aProfileSteps;
            }
            set
            {
                this.m_aProfileSteps = value;
            }
        }

        /// <summary>
        /// Counts the steps that are in use. A step counts when it has a non-empty notification
        /// number or a NotifyType other than EmailNotifyType.None. For example, three steps, one
        /// with number "201", one with only an e-mail type set and one with neither, give 2. A null
        /// array gives 0.
        /// </summary>
        public uint NumOfStepsDefined
        {
            get
            {
                uint nStepsDefined = 0;

                if (this.m_aProfileSteps != null)
                {
                    foreach (EscalNotifInfo stepInfo in this.m_aProfileSteps)
                    {
                        if (String.IsNullOrEmpty(stepInfo.NotificationNumber) == false ||
                            stepInfo.NotifyType != EmailNotifyType.None)
                        {
                            nStepsDefined++;
                        }
                    }
                }

                return nStepsDefined;
            }
        }
    }
}

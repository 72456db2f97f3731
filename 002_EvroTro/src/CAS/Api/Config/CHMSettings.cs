/*
 * Holds one user's call handling settings as a read-only value: a call handling mode, a forwarding
 * mode, three forward destinations, a no-answer ring count and two feature switches. The fields
 * are private and set only in the constructor, and the public properties only read them, so a
 * changed setting means building a new instance.
 */
namespace EvroTro.CAS.Api.Config
{
    public class CHMSettings
    {
        /// <summary>
        /// Null is the first member, so it is what default(CHM) or an unset CHM field holds;
        /// CallFwdMode follows the same layout.
        /// </summary>
        public enum CHM { Null, Standard, InAMeeting, OutOfOffice, ExtendedAbsence, Custom, DND };
        public enum CallFwdMode { Null, Always, NoAnswer, Never };


        /*** Private fields ***/
        private CHM m_eMode;
        private CallFwdMode m_eFwdMode;
        private string m_strDestAlways;
        private string m_strDestBusy;
        private string m_strDestNA;
        /// <summary>
        /// Stored exactly as passed; no range is checked on the ring count, and a zero or negative
        /// value is kept as is.
        /// </summary>
        private int m_nRingsNA;
        private bool m_bEnableRingAll;
        private bool m_bEnableGreetingOnlyVM;


        /*** Public accessors ***/
        
        // User profile
        public string DestAlways { get { return m_strDestAlways; } }
        public string DestBusy { get { return m_strDestBusy; } }
        public string DestNA { get { return m_strDestNA; } }
        public bool EnableRingAll { get { return m_bEnableRingAll; } }
        
        // CHM - call handling mode
        public CallFwdMode FwdMode { get { return m_eFwdMode; } }
        public CHM Mode { get { return m_eMode; } }
        public int RingsNA { get { return m_nRingsNA; } }

        // Greeting Player
        public bool EnableGreetingOnlyVM { get { return m_bEnableGreetingOnlyVM; } }

        /// <summary>
        /// Arguments map one to one onto the fields in the same order, with no validation, so null
        /// destination strings are kept as null.
        /// </summary>
        public CHMSettings(
            CHMSettings.CHM eMode
            , CHMSettings.CallFwdMode eFwdMode
            , string sDestAlways
            , string sDestBusy
            , string sDestNA
            , int nRingsNA
            , bool bEnableRingAll
            , bool bEnableGreetingOnlyVM
            )
        {
            m_eMode = eMode;
            m_eFwdMode = eFwdMode;
            m_strDestAlways = sDestAlways;
            m_strDestBusy = sDestBusy;
            m_strDestNA = sDestNA;
            m_nRingsNA = nRingsNA;
            m_bEnableRingAll = bEnableRingAll;
            m_bEnableGreetingOnlyVM = bEnableGreetingOnlyVM;
        }
    }
}

/*
 * Holds the meeting ID and the leader and participant URLs for one collaboration bridge meeting,
 * as passed to the constructor. Values are fixed at construction and exposed only through
 * read-only properties, so no caller can change an instance after it is built.
 */
using EvroTro.CAS.Api;

namespace EvroTro.PCM.UCBUtils
{
    //==============================================================================================
    //==============================================================================================
    public class CollabBridgeInfo
    {
        #region Private Storage
        /// <summary>
        /// Every field starts as string.Empty rather than null.
        /// </summary>
        private string m_sMeetingID = string.Empty;
        private string m_sLeaderCode = string.Empty;
        private string m_sParticipantCode = string.Empty;
        private string m_sLeaderURL = string.Empty;
        private string m_sParticipantURL = string.Empty;
        private string m_sConfigURL = string.Empty;
        private string m_sMtgInfoText = string.Empty;
        #endregion

        #region Constructor
        //==============================================================================================
        //==============================================================================================
        public CollabBridgeInfo(string strMtgID, string strLeaderURL, string strParticipantURL)
        {
            // Arguments are stored as given, with no null or format check, so a null URL comes
            // back as null from its property despite the string.Empty defaults.
            m_sMeetingID = strMtgID;
            m_sLeaderURL = strLeaderURL;
            m_sParticipantURL = strParticipantURL;
        }
        //==============================================================================================
        //==============================================================================================
        #endregion

        #region Public Properties
        public string MeetingID
        {
            get { return m_sMeetingID; }
        }
        //==============================================================================================
        //==============================================================================================
        public string LeaderCode
        {
            get { return m_sLeaderCode; }
        }
        //==============================================================================================
        //==============================================================================================
        public string ParticipantCode
        {
            get { return m_sParticipantCode; }
        }
        //==============================================================================================
        //==============================================================================================
        public string LeaderURL
        {
            get { return m_sLeaderURL; } 
        }
        //==============================================================================================
        //==============================================================================================
        public string ParticipantURL
        {
           get { return m_sParticipantURL; }                 
        }
        #endregion
    }
}

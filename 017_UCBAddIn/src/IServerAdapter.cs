/*
 * Declares what a conferencing server adapter provides: read-only bridge settings and access code
 * limits, builders of URL parameters for leaders and participants, and operations for session and
 * meeting handling.
 */
using EvroTro.PCM.UCBUtils;

namespace UCBAddIn
{
    public interface IServerAdapter
    {
        bool UCBEnableWeb { get; }
        string UCBExtension { get; }
        string UCBExternalNo { get; }
        string UCBInfo { get; }
        string UCBSysTestPage { get; }

        string GetLeaderURLParams(MeetingItem mtg);
        string GetParticipantURLParams(MeetingItem mtg);

        bool ParticipantCodeEnabled { get; }
        bool LeaderCodeEnabled { get; }
        int MinAccessCodeLength { get; }
        int MaxAccessCodeLength { get; }
        int ClusterPrefixLength { get; }
        bool IsMultitenant { get; }

        void Initialize(string UCBServer, string userID, string userName, string sTicketBase64, string casServerIP, string browserIP, bool bHttps);
        void UpdateTicket(string sTicketBase64);
        void Login();
        void Logout();
        /// <summary>
        /// The meeting operations take MeetingItem by ref, so an implementation may replace the
        /// caller's reference rather than only modify the object.
        /// </summary>
        void AddMeeting(ref MeetingItem mtg);
        void UpdateMeeting(ref MeetingItem mtg);
        void RemoveMeeting(ref MeetingItem mtg);
        void UpdateBridgeInfo();
    }
}

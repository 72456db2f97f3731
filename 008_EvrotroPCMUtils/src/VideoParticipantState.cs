/*
 * Keeps one process-wide user state for video conferencing in a static field guarded by a public
 * lock object. Any code can read or set it through State, and every set raises
 * VideoParticipantStateChangeEvent with the new value. The two boolean properties are read-only
 * shortcuts that each take a fresh snapshot of State.
 */
namespace EvroTro.PCM.Utils
{
    public class VideoParticipantState
    {
        public static object m_oSync = new object();
        /// <summary>
        /// The state starts as Ready, so WaitingForReadyState is false until something else is set.
        /// </summary>
        private static UserState m_state = UserState.Ready;
        public static event VideoParticipantStateChangeHandler VideoParticipantStateChangeEvent;

        public static UserState State
        {
            get
            {
                UserState state = UserState.Unknown;
                lock (m_oSync)
                {
                    state = m_state;
                }
                return state;
            }
            set
            {
                // The value is captured inside the lock, and the handlers are called after the
                // lock is released. Handlers are called on every set, even when the value has not
                // changed.
                UserState state = UserState.Unknown;
                lock (m_oSync)
                {
                    m_state = value;
                    state = m_state;
                }
                // Copying the delegate to a local first means the null check and the call use the
                // same set of handlers, even if subscribers change in between.
                VideoParticipantStateChangeHandler handler = VideoParticipantStateChangeEvent;
                if (handler != null)
                {
                    handler(state);
                }
            }
        }

        public static bool InVideoConference
        {
            get
            {
                return (State == UserState.InVideoConference);
            }
        }

        public static bool WaitingForReadyState
        {
            get
            {
                // This is true for every state except Ready, including Unknown.
                return (State != UserState.Ready);
            }
        }

        public enum UserState
        {
            Unknown,
            Ready,
            JoiningVideoConf,
            InVideoConference,
            LeavingVideoConf,
            LeftVideoConf
        }
    }
}

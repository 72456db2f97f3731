/*
 * Tracks whether a client thread and a server thread are running, keeping one bit for each in a
 * static value guarded by a public lock. The two setters turn their own bit on or off without
 * touching the other bit. IsOk reports true only after both bits have been set, and turns false
 * again as soon as either one is cleared.
 */
namespace EvroTro.PCM.Utils
{
    public class VideoThreadStatus
    {
        public static object m_oSync = new object();
        private static ThreadState m_state = ThreadState.NotRunning;

        public static void SetClientThreadRunning(bool bRunning)
        {
            lock (m_oSync)
            {
                if (bRunning)
                {
                    // OR-ing in the bit leaves the server bit as it was, so the order in which the
                    // two threads report does not matter.
                    m_state |= ThreadState.ClientThreadRunning;
                }
                else
                {
                    // AND with the complement clears only this thread's bit.
                    m_state &= ~ThreadState.ClientThreadRunning;
                }
            }
        }

        public static void SetServerThreadRunning(bool bRunning)
        {
            lock (m_oSync)
            {
                if (bRunning)
                {
                    m_state |= ThreadState.ServerThreadRunning;
                }
                else
                {
                    m_state &= ~ThreadState.ServerThreadRunning;
                }
            }
        }

        public static bool IsOk
        {
            get
            {
                bool flag = false;
                lock (m_oSync)
                {
                    flag = ((m_state & ThreadState.ClientThreadRunning) == ThreadState.ClientThreadRunning) && ((m_state & ThreadState.ServerThreadRunning) == ThreadState.ServerThreadRunning);
                }
                return flag;
            }
        }

        /// <summary>
        /// The implicit values 0, 1 and 2 let ClientThreadRunning and ServerThreadRunning act as
        /// separate bits, with NotRunning meaning neither bit is set.
        /// </summary>
        public enum ThreadState
        {
            NotRunning,
            ClientThreadRunning,
            ServerThreadRunning
        }
    }
}

/*
 * Stores one participant's video statistics as plain integer and string fields, each exposed
 * through a settable property and usually paired with a read-only "Displayable" property that
 * turns it into text. Callers fill the raw properties, then read the Displayable ones for a view.
 * That text is rebuilt on every read, so it always reflects the current field values. Only two
 * display values combine fields: the resolution string and the loss percentage.
 * IsRemoteParticipant should be set before reading CurrentFPSDisplayable, since it decides whether
 * the frame rate is shown at all.
 */
namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Contains video diagnostics information
    /// </summary>
    public class VideoDiagnosticsData
    {
        private int m_resWidth;
        private int m_resHeight;
        private int m_FPS;
        private int m_currentFPS;
        private int m_bytesSent;
        private int m_bytesLost;
        private int m_sendSpeed;
        private int m_receivedSpeed;
        private int m_sendSpeedAvail;
        private int m_receivedSpeedAvail;
        private string m_name;
        private bool m_bRemoteParticipant;
        /// <summary>
        /// Starts as "---" so CameraNameDisplayable shows a placeholder until a camera name is
        /// assigned; assigning null replaces the placeholder with null.
        /// </summary>
        private string m_cameraName = "---";


        /// <summary>
        /// Constructor
        /// </summary>
        public VideoDiagnosticsData()
        {
        }

        /// <summary>
        /// Participant name
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Reads and writes the same field as Name, so setting either one changes both.
        /// </summary>
        public string NameDisplayable
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Resolution width
        /// </summary>
        public int ResWidth
        {
            get { return m_resWidth; }
            set { m_resWidth = value; }
        }

        /// <summary>
        /// Resolution height
        /// </summary>
        public int ResHeight
        {
            get { return m_resHeight; }
            set { m_resHeight = value; }
        }

        public string ResolutionDisplayable
        {
            // Joins width and height with "x", e.g. 1280 and 720 give "1280x720"; before either is
            // set this yields "0x0".
            get { return m_resWidth + "x" + m_resHeight; }
        }

        /// <summary>
        /// Camera name
        /// </summary>
        public string CameraName
        {
            get { return m_cameraName; }
            set { m_cameraName = value; }
        }

        public string CameraNameDisplayable
        {
            get { return m_cameraName; }
        }

        /// <summary>
        /// FPS requested
        /// </summary>
        public int FPS
        {
            get { return m_FPS; }
            set { m_FPS = value; }
        }

        public string FPSDisplayable
        {
            get { return m_FPS.ToString(); }
        }

        /// <summary>
        /// FPS received/sent
        /// </summary>
        public int CurrentFPS
        {
            get { return m_currentFPS; }
            set { m_currentFPS = value; }
        }

        public string CurrentFPSDisplayable
        {
            get {
                string retVal = "n/a";
                // Remote participants always show "n/a", whatever CurrentFPS holds; only the local
                // participant's current rate is displayed.
                if (!m_bRemoteParticipant)
                {
                    retVal = m_currentFPS.ToString();
                }
                return retVal;
            }
        }

        /// <summary>
        /// Byes sent
        /// </summary>
        public int BytesSent
        {
            get { return m_bytesSent; }
            set { m_bytesSent = value; }
        }

        public string BytesSentDisplayable
        {
            get { return m_bytesSent.ToString(); }
        }

        /// <summary>
        /// Bytes lost
        /// </summary>
        public int BytesLost
        {
            get { return m_bytesLost; }
            set { m_bytesLost = value; }
        }

        public string BytesLostDisplayable
        {
            get { return m_bytesLost.ToString(); }
        }

        public string PercentLostDisplayable
        {
            get {
                int retVal = 0;
                // Requiring sent bytes above zero prevents division by zero; when nothing was sent
                // or nothing was lost, the result stays "0 %".
                if ((m_bytesSent > 0) && (m_bytesLost > 0))
                {
                    // Integer division truncates toward zero, e.g. 37 lost of 1000 sent gives 3700
                    // / 1000 = 3, shown as "3 %".
                    retVal = m_bytesLost * 100 / m_bytesSent;
                }
                return retVal.ToString() + " %"; 
            }
        }

        /// <summary>
        /// Send speed kb/s
        /// </summary>
        public int SendSpeed
        {
            get { return m_sendSpeed; }
            set { m_sendSpeed = value; }
        }

        public string SendSpeedDisplayable
        {
            // The stored number is printed as is with the " KB/s" suffix and no unit conversion;
            // the other speed display properties below follow the same pattern.
            get { return m_sendSpeed.ToString() + " KB/s"; }
        }

        /// <summary>
        /// Received speed
        /// </summary>
        public int ReceivedSpeed
        {
            get { return m_receivedSpeed; }
            set { m_receivedSpeed = value; }
        }

        public string ReceivedSpeedDisplayable
        {
            get { return m_receivedSpeed.ToString() + " KB/s"; }
        }

        /// <summary>
        /// Available send speed
        /// </summary>
        public int SendSpeedAvail
        {
            get { return m_sendSpeedAvail; }
            set { m_sendSpeedAvail = value; }
        }

        public string SendSpeedAvailDisplayable
        {
            get { return m_sendSpeedAvail.ToString() + " KB/s"; }
        }

        /// <summary>
        /// Available recieved speed
        /// </summary>
        public int ReceivedSpeedAvail
        {
            get { return m_receivedSpeedAvail; }
            set { m_receivedSpeedAvail = value; }
        }

        public string ReceivedSpeedAvailDisplayable
        {
            get { return m_receivedSpeedAvail.ToString() + " KB/s"; }
        }

        /// <summary>
        /// Read by CurrentFPSDisplayable; it defaults to false, so a new instance is treated as the
        /// local participant.
        /// </summary>
        public bool IsRemoteParticipant
        {
            get { return m_bRemoteParticipant; }
            set { m_bRemoteParticipant = value; }
        }
    }
}

/*
 * Parses and builds SDP session descriptions for video calls. VideoSDPPacket either reads SDP text
 * line by line into the originator, time, connection, media lines, rtpmap entries and format
 * parameters, or is assembled by Create from local user and network details. The SDP property then
 * writes the packet back out as text. rtpmap entries and payload parameters use the same format
 * IDs as dictionary keys, and lookups such as GetPayloadType walk each media line's format list
 * through both dictionaries. OriginatorParam, ConnectionParam and TimeParam each parse one
 * positional line and render it again with a trailing CRLF.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Fields keep their initial values until Initialize or the full constructor sets them; calling
    /// Initialize with a null or empty string changes nothing.
    /// </summary>
    public class VideoSDPPacket : IVideoSDPPacket
    {
        private string m_protocolVer = "";
        private OriginatorParam m_originator;
        private string m_sessionName = "";
        private TimeParam m_time;
        private List<MediaParam> m_mediaList = new List<MediaParam>();
        private string m_info = "";
        private ConnectionParam m_connection;
        /// <summary>
        /// Bandwidth parsed from a b=TIAS line. The SDP property does not write this value back; it
        /// writes a figure chosen from the configured resolution.
        /// </summary>
        private int m_tias;
        /// <summary>
        /// Both dictionaries are keyed by RTP format ID. Initialize creates a payload entry only
        /// for a format that has an rtpmap entry.
        /// </summary>
        private Dictionary<int, RTPMap> m_dictRTPMap = new Dictionary<int, RTPMap>();
        private Dictionary<int, IVideoRTPPayload> m_dictRTPPayload = new Dictionary<int, IVideoRTPPayload>();

        //
        // Properties
        //
        public string ProtocolVersion { get { return m_protocolVer; } }
        public OriginatorParam Originator { get { return m_originator; } }
        public string SessionName { get { return m_sessionName; } }
        public TimeParam Time { get { return m_time; } }
        public List<MediaParam> MediaList { get { return m_mediaList; } }
        public string Info { get { return m_info; } }
        public ConnectionParam Connection { get { return m_connection; } }

        public int TIAS { get { return m_tias; } }

        /// <summary>
        /// A null or empty string leaves an empty packet whose originator, time and connection are
        /// null.
        /// </summary>
        public VideoSDPPacket(string strSDP)
        {
            Initialize(strSDP);
        }

        /// <summary>
        /// Stores the given list and dictionaries by reference, so later changes the caller makes
        /// to them show through this packet.
        /// </summary>
        public VideoSDPPacket(string v, OriginatorParam o, string s, TimeParam t, List<MediaParam> m, string i, ConnectionParam c,
            Dictionary<int, RTPMap> dictRTPMap, Dictionary<int, IVideoRTPPayload> dictRTPPayload)
        {
            m_protocolVer = v;
            m_originator = o;
            m_sessionName = s;
            m_time = t;
            m_mediaList = m;
            m_info = i;
            m_connection = c;
            m_dictRTPMap = dictRTPMap;
            m_dictRTPPayload = dictRTPPayload;
        }

        /// <summary>
        /// Uses RTP port 10000 and format 97 as defaults.
        /// </summary>
        public static VideoSDPPacket Create(string userName, string userDN, string ipAddress, int siteID, int cmcpPort)
        {
            const int DEFAULT_RTP_PORT = 10000;
            const int FORMAT_ID = 97;
            return Create(userName, userDN, ipAddress, siteID, DEFAULT_RTP_PORT, cmcpPort, FORMAT_ID);
        }

        /// <summary>
        /// Builds a single video media line that offers one H264 format, with an rtpmap clock rate
        /// of 90000 and an i= line carrying the local device capabilities XML from VideoDeviceCaps.
        /// The payload parameters depend on the configured resolution. For any value other than
        /// Standard or High no payload entry is added, so the SDP property traces a missing payload
        /// and emits only the rtpmap line for that format.
        /// </summary>
        public static VideoSDPPacket Create(string userName, string userDN, string ipAddress, int siteID, int rtpPort, int cmcpPort, int formatID)
        {
            string v = "0";
            OriginatorParam o = new OriginatorParam(userName, 0, 0, "IN", "IP4", ipAddress);
            string s = "PCMVideo";
            TimeParam t = new TimeParam(0, 0);

            List<MediaParam> m = new List<MediaParam>();
            List<int> f = new List<int>();
            f.Add(formatID);
            MediaParam mediaParam = new MediaParam("video", rtpPort, "RTP/AVP", f);
            m.Add(mediaParam);

            VideoDeviceCaps.DeviceInfo devInfo = VideoDeviceCaps.DeviceInfo.AllowVideo |
                VideoDeviceCaps.DeviceInfo.AllowIntersiteVideo;
            string i = VideoDeviceCaps.Create(Process.GetCurrentProcess().ProcessName, userName, userDN, ipAddress, cmcpPort, devInfo, siteID).Xml;
            ConnectionParam c = new ConnectionParam("IN", "IP4", ipAddress);

            Dictionary<int, RTPMap> dictRTPMap = new Dictionary<int, RTPMap>();
            dictRTPMap[formatID] = new RTPMap(formatID, "H264", 90000);

            Dictionary<int, IVideoRTPPayload> dictRTPPayload = new Dictionary<int, IVideoRTPPayload>();
            // Standard and High pass the same profile string and the same last argument; they
            // differ only in the second and third numeric arguments.
            switch (UserConfig.Instance.VideoCallResolution)
            {
                case VideoResolution.Standard:
                    dictRTPPayload[formatID] = new H264Param(formatID, "42801f", 36000, 1200, 525);
                    break;
                case VideoResolution.High:
                    dictRTPPayload[formatID] = new H264Param(formatID, "42801f", 92160, 3072, 525);
                    break;
                default:
                    break;
            }

            return new VideoSDPPacket(v, o, s, t, m, i, c, dictRTPMap, dictRTPPayload);
        }

        /// <summary>
        /// True when the i= line holds device capabilities whose application name equals the
        /// sanitized name of the current process. m_info holds the whole line including its i=
        /// prefix when it was parsed, but has no prefix when Create built it, so the prefix is
        /// stripped before parsing.
        /// </summary>
        public bool IsPCMEndpoint
        {
            get
            {
                bool bPCM = false;
                if (!String.IsNullOrEmpty(m_info))
                {
                    string devInfo = m_info.StartsWith("i=", StringComparison.Ordinal) ? m_info.Substring("i=".Length) : m_info;
                    VideoDeviceCaps devCaps = new VideoDeviceCaps(devInfo);
                    bPCM = (VideoDeviceCaps.SanitizeAppName(Process.GetCurrentProcess().ProcessName) == devCaps.AppName);
                }

                return bPCM;
            }
        }

        /// <summary>
        /// Returns null when there is no i= line; otherwise it parses the same prefix-stripped text
        /// that IsPCMEndpoint uses.
        /// </summary>
        public VideoDeviceCaps PCMDevCapsInfo
        {
            get
            {
                VideoDeviceCaps devCaps = null;

                if (!String.IsNullOrEmpty(m_info))
                {
                    string devInfo = m_info.StartsWith("i=", StringComparison.Ordinal) ? m_info.Substring("i=".Length) : m_info;
                    devCaps = new VideoDeviceCaps(devInfo);
                }

                return devCaps;
            }
        }

        #region PRIVATE

        /// <summary>
        /// Resets every field so a second Initialize call does not merge into the previous packet.
        /// The collections are cleared in place rather than replaced.
        /// </summary>
        private void ClearValues()
        {
            m_protocolVer = "";
            m_originator = null;
            m_sessionName = "";
            m_connection = null;
            m_time = null;
            m_info = "";
            m_tias = 0;
            m_mediaList.Clear();
            m_dictRTPMap.Clear();
            m_dictRTPPayload.Clear();
        }
        #endregion

        #region Public

        /// <summary>
        /// Returns false and a null map when the format has no rtpmap entry.
        /// </summary>
        public bool GetRTP(int formatID, out IVideoRTPMap param)
        {
            param = null;
            bool retVal = false;
            if (m_dictRTPMap.ContainsKey(formatID))
            {
                param = m_dictRTPMap[formatID];
                retVal = true;
            }
            return retVal;

        }

        /// <summary>
        /// Same contract as GetRTP, applied to the format parameters built from a=fmtp lines or
        /// from the H264 defaults.
        /// </summary>
        public bool GetRTPPayload(int formatID, out IVideoRTPPayload param)
        {
            param = null;
            bool retVal = false;
            if (m_dictRTPPayload.ContainsKey(formatID))
            {
                param = m_dictRTPPayload[formatID];
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Parses in three passes. First each line is dispatched by its prefix. Then the a=fmtp
        /// lines are turned into codec-specific parameters once every rtpmap is known. Finally
        /// every H264 format without parameters gets a default. The fmtp lines are deferred because
        /// their encoding name comes from the matching rtpmap line, which may appear later in the
        /// text.
        /// </summary>
        public void Initialize(string strSDP)
        {
            if (!String.IsNullOrEmpty(strSDP))
            {
                ClearValues();
                // Splitting on both CR and LF with empty entries removed handles CRLF, bare LF and
                // bare CR line endings alike.
                string[] split = strSDP.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                List<string> lstPayloadType = new List<string>();

                foreach (string splitString in split)
                {
                    // A failure on one line is traced and skipped, so the rest of the description
                    // is still read.
                    try
                    {

                        if (splitString.IndexOf("v=") == 0)
                        {
                            int len = "v=".Length;
                            m_protocolVer = splitString.Substring(len, splitString.Length - len);
                        }
                        else if (splitString.IndexOf("s=") == 0)
                        {
                            int len = "v=".Length;
                            m_sessionName = splitString.Substring(len, splitString.Length - len);
                        }
                        else if (splitString.IndexOf("o=") == 0)
                        {
                            m_originator = new OriginatorParam(splitString);
                        }

                        else if (splitString.IndexOf("t=") == 0)
                        {
                            m_time = new TimeParam(splitString);
                        }

                        else if (splitString.IndexOf("m=") == 0)
                        {
                            // Media lines accumulate in order, while every other single-value line
                            // overwrites its field, so the last occurrence wins.
                            m_mediaList.Add(new MediaParam(splitString));
                        }

                        else if (splitString.IndexOf("i=") == 0)
                        {
                            // Stored with its i= prefix. IsPCMEndpoint and PCMDevCapsInfo strip
                            // the prefix, and the SDP property adds it only when it is missing.
                            m_info = splitString;
                        }

                        else if (splitString.IndexOf("c=") == 0)
                        {
                            m_connection = new ConnectionParam(splitString);
                        }

                        else if (splitString.IndexOf("b=TIAS:") == 0)
                        {
                            // The pattern takes the first colon followed by digits, so
                            // b=TIAS:600000 gives 600000. A value beyond Int32 range throws, the
                            // exception is caught below, and m_tias stays 0.
                            Match match = Regex.Match(splitString, @":\d+");
                            if (match.Success)
                            {
                                m_tias = Int32.Parse(match.Value.Substring(1));
                            }
                        }

                        else if (splitString.IndexOf("a=rtpmap:") == 0)
                        {
                            // For a=rtpmap:97 H264/90000 the match is :97, so the entry is keyed
                            // 97. A repeated format ID replaces the earlier entry.
                            Match match = Regex.Match(splitString, @":\d+");
                            if (match.Success)
                            {
                                int formatID = Int32.Parse(match.Value.Substring(1));
                                m_dictRTPMap[formatID] = new RTPMap(formatID, splitString);
                            }
                        }

                        else if (splitString.IndexOf("a=fmtp:") == 0)
                        {
                            lstPayloadType.Add(splitString);
                        }
                    }
                    catch (Exception e)
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("VideoSDPPacket.Initialize exception " + e.ToString());
                    }
                }

                // A format-parameter line without a matching rtpmap is only traced. An encoding
                // name other than the three handled here leaves no payload entry.
                foreach (string payloadType in lstPayloadType)
                {
                    Match match = Regex.Match(payloadType, @":\d+");
                    if (match.Success)
                    {
                        int formatID = Int32.Parse(match.Value.Substring(1));

                        if (m_dictRTPMap.ContainsKey(formatID))
                        {
                            RTPMap rtpMap = m_dictRTPMap[formatID];
                            if (rtpMap.EncodingName == "H263")
                            {
                                m_dictRTPPayload[formatID] = new H263Param(formatID, payloadType);
                            }
                            else if (rtpMap.EncodingName == "H263-1998")
                            {
                                m_dictRTPPayload[formatID] = new H263_1998Param(formatID, payloadType);
                            }
                            else if (rtpMap.EncodingName == "H264")
                            {
                                m_dictRTPPayload[formatID] = new H264Param(formatID, payloadType);
                            }
                        }
                        else
                        {
                            EvroTro.Tracing.ShoreTrace.TraceLn(String.Format("VideoSDPPacket.Initialize - No RTP map definition found - {0}", payloadType));
                        }
                    }
                }

                // Makes sure each H264 format ends up with a payload object, using fixed fallback
                // values, so the SDP output pairs each H264 rtpmap with a parameter line.
                foreach (KeyValuePair<int, RTPMap> kvp in m_dictRTPMap)
                {
                    int formatID = kvp.Key;
                    if (kvp.Value.EncodingName == "H264")
                    {
                        if (!m_dictRTPPayload.ContainsKey(formatID) || (null == m_dictRTPPayload[formatID]))
                        {
                            m_dictRTPPayload[formatID] = new H264Param(formatID, "42800a",0,0,0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the media lines in order and, within each, their format IDs in order. It
        /// returns the first format whose rtpmap encoding name equals encodingType exactly and that
        /// also has payload parameters. payloadType stays 0 when nothing matches. The inner break
        /// leaves only the format loop, so bFound is what stops the outer loop.
        /// </summary>
        public void GetPayloadType(string encodingType, out int payloadType)
        {
            payloadType = 0;
            bool bFound = false;
            foreach (MediaParam param in this.MediaList)
            {
                foreach (int formatID in param.FormatIDList)
                {
                    IVideoRTPMap rtpMap;
                    if (GetRTP(formatID, out rtpMap))
                    {
                        // The cast holds because GetRTP hands back the RTPMap stored in
                        // m_dictRTPMap.
                        if (((RTPMap)rtpMap).EncodingName == encodingType)
                        {
                            IVideoRTPPayload pay;
                            if (GetRTPPayload(formatID, out pay))
                            {
                                bFound = true;
                                payloadType = formatID;
                                break;
                            }
                        }
                    }
                }
                if (bFound)
                    break;
            }
        }

        /// <summary>
        /// Uses the same search as GetPayloadType but returns the port of the media line that holds
        /// the first matching format, or 0 when there is none.
        /// </summary>
        public void GetRtpPort(string encodingType, out int rtpPort)
        {
            rtpPort = 0;
            bool bFound = false;
            foreach (MediaParam param in this.MediaList)
            {
                foreach (int formatID in param.FormatIDList)
                {
                    IVideoRTPMap rtpMap;
                    if (GetRTP(formatID, out rtpMap))
                    {
                        if (((RTPMap)rtpMap).EncodingName == encodingType)
                        {
                            IVideoRTPPayload pay;
                            if (GetRTPPayload(formatID, out pay))
                            {
                                bFound = true;
                                rtpPort = param.Port; 
                                break;
                            }
                        }
                    }
                }
                if (bFound)
                    break;
            }
        }

        /// <summary>
        /// Writes the lines in the order v, o, s, t, every m, i, c, b, then each rtpmap followed by
        /// its parameter line, and closes with the rtcp-fb and sendrecv attributes. The final
        /// attribute has no trailing CRLF.
        /// </summary>
        public string SDP
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("v=" + m_protocolVer + "\r\n");
                sb.Append(m_originator.SDP);
                sb.Append("s=" + m_sessionName + "\r\n");
                sb.Append(m_time.SDP);
                foreach (MediaParam param in m_mediaList)
                {
                    sb.Append(param.SDP);
                }
                // Adds the i= prefix only when m_info lacks it, because parsed packets keep the
                // prefix and created ones do not.
                sb.Append((m_info != null && m_info.StartsWith("i=", StringComparison.Ordinal) ? m_info : "i=" + m_info) + "\r\n");
                sb.Append(m_connection.SDP);

                // The bandwidth line follows the current configuration, not the TIAS value parsed
                // into m_tias. For any other resolution no b= line is written.
                switch (UserConfig.Instance.VideoCallResolution)
                {
                    case VideoResolution.Standard:
                        sb.Append("b=TIAS:600000\r\n");
                        break;
                    case VideoResolution.High:
                        sb.Append("b=TIAS:1200000\r\n");
                        break;
                    default:
                        break;
                }

                // A format without payload parameters still gets its rtpmap line; only the
                // parameter line is skipped, and the skip is traced.
                Dictionary<int, RTPMap>.Enumerator e = m_dictRTPMap.GetEnumerator();
                while (e.MoveNext())
                {
                    RTPMap map = e.Current.Value;
                    sb.Append(map.SDP);
                    if (m_dictRTPPayload.ContainsKey(map.FormatID))
                    {
                        sb.Append(m_dictRTPPayload[map.FormatID].SDP);
                    }
                    else
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("VideoSDPPacket.SDP - Error RTP payload not found - " + map.SDP);
                    }
                }

                sb.Append("a=rtcp-fb:* ccm fir\r\n");
                sb.Append("a=sendrecv");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Builds sip:user@address from the originator line, or returns an empty string when no
        /// originator was parsed or given.
        /// </summary>
        public string Uri
        {
            get
            {
                string uri = "";
                if (m_originator != null)
                {
                    uri = string.Format("sip:{0}@{1}", m_originator.UserName, m_originator.Address);
                }
                return uri;
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds the six space-separated fields of an o= line.
    /// </summary>
    public class OriginatorParam : IVideoSDPParam
    {
        //o = < username > < session - id > < version > <network-type>
        //< address - type > < connection - address >
        private string m_userName = "";
        private long m_sessionID;
        private long m_version;
        private string m_networkType = "";
        private string m_addressType = "";
        private string m_address = "";
        public OriginatorParam(string strSDP)
        {
            Initialize(strSDP);
        }

        /// <summary>
        /// The session ID and version arrive as int and are widened into the long fields.
        /// </summary>
        public OriginatorParam(string userName, int sessionID, int version,
            string networkType, string addressType, string address)
        {
            this.m_userName = userName;
            this.m_sessionID = sessionID;
            this.m_version = version;
            this.m_networkType = networkType;
            this.m_addressType = addressType;
            this.m_address = address;
        }

        public string UserName
        {
            get
            {
                return m_userName;
            }
        }

        public long SessionID
        {
            get
            {
                return m_sessionID;
            }
        }

        public long Version
        {
            get
            {
                return m_version;
            }
        }

        public string NetworkType
        {
            get
            {
                return m_networkType;
            }
        }

        public string AddressType
        {
            get
            {
                return m_addressType;
            }
        }

        public string Address
        {
            get
            {
                return m_address;
            }
        }

        /// <summary>
        /// Assumes the text starts with a two-character prefix such as o=, which is cut off without
        /// checking. Fields are read by position after splitting on single spaces, so two adjacent
        /// spaces would produce an empty entry and shift the later fields. Each field is parsed
        /// inside its own try, so for o=- 12 x IN IP4 host the version keeps its previous value
        /// while the remaining fields are still set. Fields beyond the sixth are ignored.
        /// </summary>
        public void Initialize(string strSDP)
        {
            if (!String.IsNullOrEmpty(strSDP))
            {
                int len = "o=".Length;
                strSDP = strSDP.Substring(len, strSDP.Length - len);
                string[] split = strSDP.Split(' ');
                for (int i = 0; i < split.Length; i++)
                {
                    try
                    {
                        switch (i)
                        {
                            case 0:
                                m_userName = split[i];
                                break;
                            case 1:
                                m_sessionID = long.Parse(split[i]);
                                break;
                            case 2:
                                m_version = long.Parse(split[i]);
                                break;
                            case 3:
                                m_networkType = split[i];
                                break;
                            case 4:
                                m_addressType = split[i];
                                break;

                            case 5:
                                m_address = split[i];
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("OriginatorParam.Initialize exception " + e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes the fields back in the order they are parsed, so parsing and then rendering
        /// round-trips a well-formed line.
        /// </summary>
        public string SDP
        {
            get
            {
                return String.Format("o={0} {1} {2} {3} {4} {5}\r\n", m_userName, m_sessionID, m_version,
                    m_networkType, m_addressType, m_address);
            }
        }

    }

    /// <summary>
    /// Holds the network type, address type and address of a c= line.
    /// </summary>
    public class ConnectionParam : IVideoSDPParam
    {
        private string m_networkType = "";
        private string m_addressType = "";
        private string m_address = "";
        public ConnectionParam(string strSDP)
        {
            Initialize(strSDP);
        }

        public ConnectionParam(string networkType, string addressType, string address)
        {
            this.m_networkType = networkType;
            this.m_addressType = addressType;
            this.m_address = address;
        }

        public string NetworkType
        {
            get
            {
                return m_networkType;
            }
        }

        public string AddressType
        {
            get
            {
                return m_addressType;
            }
        }

        public string Address
        {
            get
            {
                return m_address;
            }
        }

        /// <summary>
        /// Uses the same positional parsing as OriginatorParam.Initialize, with three fields after
        /// the two-character prefix; anything after the third field is ignored.
        /// </summary>
        public void Initialize(string strSDP)
        {
            if (!String.IsNullOrEmpty(strSDP))
            {
                int len = "c=".Length;
                strSDP = strSDP.Substring(len, strSDP.Length - len);
                string[] split = strSDP.Split(' ');
                for (int i = 0; i < split.Length; i++)
                {
                    try
                    {
                        switch (i)
                        {
                            case 0:
                                m_networkType = split[i];
                                break;
                            case 1:
                                m_addressType = split[i];
                                break;
                            case 2:
                                m_address = split[i];
                                break;

                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("ConnectionParam.Initialize exception " + e.ToString());
                    }
                }
            }
        }

        public string SDP
        {
            get
            {
                return String.Format("c={0} {1} {2}\r\n", m_networkType, m_addressType, m_address);
            }
        }
    }

    /// <summary>
    /// Holds the start and stop values of a t= line; Create uses 0 and 0.
    /// </summary>
    public class TimeParam : IVideoSDPParam
    {
        private long m_start;
        private long m_stop;
        public TimeParam(string strSDP)
        {
            Initialize(strSDP);
        }

        public TimeParam(long start, long stop)
        {
            this.m_start = start;
            this.m_stop = stop;
        }

        public long StartTime
        {
            get
            {
                return m_start;
            }
        }

        public long StopTime
        {
            get
            {
                return m_stop;
            }
        }

        /// <summary>
        /// Parses the two numbers by position. A value that fails long.Parse is traced and leaves
        /// its field at the previous value, which is 0 for a new object.
        /// </summary>
        public void Initialize(string strSDP)
        {
            if (!String.IsNullOrEmpty(strSDP))
            {
                int len = "t=".Length;
                strSDP = strSDP.Substring(len, strSDP.Length - len);
                string[] split = strSDP.Split(' ');
                for (int i = 0; i < split.Length; i++)
                {
                    try
                    {
                        switch (i)
                        {
                            case 0:
                                this.m_start = long.Parse(split[i]);
                                break;
                            case 1:
                                this.m_stop = long.Parse(split[i]);
                                break;


                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        EvroTro.Tracing.ShoreTrace.TraceLn("TimeParam.Initialize exception " + e.ToString());
                    }
                }
            }
        }

        public string SDP
        {
            get
            {
                return String.Format("t={0} {1}\r\n", m_start, m_stop);
            }
        }
    }
}

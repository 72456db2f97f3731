/*
 * Parses and rebuilds an SDP media line of the form "m=<media> <port> <transport> <format
 * ids...>". Initialize splits the line by position, and the SDP property joins the stored values
 * back into the same shape. FormatIDList returns the stored list itself, and through it other code
 * can see which payload format ids the media line lists.
 */
namespace EvroTro.PCM.Utils
{
    using EvroTro.Tracing;
    using System;
    using System.Collections.Generic;

    public class MediaParam : IVideoSDPParam
    {
        private List<int> m_formatList = new List<int>();
        private string m_media = "";
        private int m_port;
        private string m_transport = "";

        public MediaParam(string strSDP)
        {
            this.Initialize(strSDP);
        }

        public MediaParam(string media, int port, string transport, List<int> formatList)
        {
            this.m_media = media;
            this.m_port = port;
            this.m_transport = transport;
            // The given list is stored by reference, so later changes to it by the caller show up
            // in FormatIDList and SDP.
            this.m_formatList = formatList;
        }

        public void Initialize(string strSDP)
        {
            if (!string.IsNullOrEmpty(strSDP))
            {
                int length = "m=".Length;
                // Removes "m=" by length only. For example, "m=video 5004 RTP/AVP 34 97" becomes
                // "video 5004 RTP/AVP 34 97".
                strSDP = strSDP.Substring(length, strSDP.Length - length);
                string[] strArray = strSDP.Split(new char[] { ' ' });
                for (int i = 0; i < strArray.Length; i++)
                {
                    try
                    {
                        // Fields are assigned by token position. A double space yields an empty
                        // token that still takes a position, shifting every later field by one.
                        switch (i)
                        {
                            case 0:
                                this.m_media = strArray[i];
                                break;

                            case 1:
                                this.m_port = int.Parse(strArray[i]);
                                break;

                            case 2:
                                this.m_transport = strArray[i];
                                break;

                            default:
                                // Every token after the transport is added to the existing list,
                                // so calling Initialize twice collects the ids of both lines.
                                this.m_formatList.Add(int.Parse(strArray[i]));
                                break;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A token that is not a number, for the port or a format id, is traced and
                        // skipped. The port then stays at its previous value.
                        ShoreTrace.TraceLn("MediaParam.Initialize exception " + exception.ToString());
                    }
                }
            }
        }

        public string Media
        {
            get
            {
                return this.m_media;
            }
        }

        public int Port
        {
            get
            {
                return this.m_port;
            }
        }

        public string SDP
        {
            get
            {
                // Writes the three fixed fields, then each format id with a leading space, ending
                // with CRLF.
                string s = string.Format("m={0} {1} {2}", this.m_media, this.m_port, this.m_transport);
                foreach (int formatID in this.m_formatList)
                {
                    s = s + string.Format(" {0}", formatID);
                }
                return (s + "\r\n");
            }
        }

        public string Transport
        {
            get
            {
                return this.m_transport;
            }
        }

        public List<int> FormatIDList
        {
            get
            {
                return this.m_formatList;
            }
        }
    }
}

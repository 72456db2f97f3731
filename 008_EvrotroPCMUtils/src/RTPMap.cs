/*
 * Holds one SDP rtpmap entry: a payload format id, an encoding name and a clock rate. Initialize
 * parses "a=rtpmap:<id> <name>/<rate>" into these fields, and the SDP property writes them back
 * out in that form. The format id is fixed at construction and is used to find where the name
 * starts.
 */
namespace EvroTro.PCM.Utils
{
    using EvroTro.Tracing;
    using System;

    public class RTPMap : IVideoRTPMap
    {
        private int m_clockRate;
        private string m_encodingName = "";
        private int m_formatID;

        public RTPMap(int formatID, string strSDP)
        {
            this.m_formatID = formatID;
            this.Initialize(strSDP);
        }

        public RTPMap(int formatID, string encodingName, int clockRate)
        {
            this.m_formatID = formatID;
            this.m_encodingName = encodingName;
            this.m_clockRate = clockRate;
        }

        public void Initialize(string strSDP)
        {
            if (!string.IsNullOrEmpty(strSDP))
            {
                // Skips "a=rtpmap:", the id digits and one separator by length. For example, id 97
                // gives 9 + 2 + 1 = 12 characters, so "a=rtpmap:97 H264/90000" leaves
                // "H264/90000". A shorter line throws outside the try.
                int length = "a=rtpmap:".Length + this.m_formatID.ToString().Length + 1;
                strSDP = strSDP.Substring(length, strSDP.Length - length);
                string[] strArray = strSDP.Split(new char[] { '/' });
                // The first slash-separated part is the name and the second is the clock rate. Any
                // further parts are ignored, and with no slash the clock rate stays 0.
                for (int i = 0; i < strArray.Length; i++)
                {
                    try
                    {
                        switch (i)
                        {
                            case 0:
                                this.m_encodingName = strArray[i];
                                break;

                            case 1:
                                this.m_clockRate = int.Parse(strArray[i]);
                                break;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A clock rate that int.Parse rejects is traced, and the name read before
                        // it is kept.
                        ShoreTrace.TraceLn("RTPMap.Initialize exception " + exception.ToString());
                    }
                }
            }
        }

        public int ClockRate
        {
            get
            {
                return this.m_clockRate;
            }
        }

        public string EncodingName
        {
            get
            {
                return this.m_encodingName;
            }
        }

        public int FormatID
        {
            get
            {
                return this.m_formatID;
            }
        }

        public string SDP
        {
            get
            {
                // Writes the encoding name and clock rate joined by a slash, so any further parts
                // read by Initialize are not written back.
                return string.Format("a=rtpmap:{0} {1}/{2}\r\n", this.m_formatID, this.m_encodingName, this.m_clockRate);
            }
        }
    }
}

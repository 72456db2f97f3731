/*
 * Holds the QCIF, CIF and MaxBR numbers of one H.263 payload format, taken either from constructor
 * arguments or from an SDP fmtp attribute line, and writes them back out as such a line.
 * Initialize reads a line into the fields, and the SDP property builds text that Initialize can
 * read again when given the same format id.
 */
namespace EvroTro.PCM.Utils
{
    using EvroTro.Tracing;
    using System;
    using System.Text;
    using System.Text.RegularExpressions;

    public class H263Param : IVideoH263, IVideoRTPPayload
    {
        private int m_CIF;
        private int m_formatID;
        private int m_maxBR;
        private int m_QCIF;

        public H263Param(int formatID, string strSDP)
        {
            // The format id must be stored before Initialize runs, because the length of the
            // prefix that Initialize skips depends on how many digits the id has.
            this.m_formatID = formatID;
            this.Initialize(strSDP);
        }

        public H263Param(int formatID, int qcif, int cif, int maxBR)
        {
            this.m_formatID = formatID;
            this.m_QCIF = qcif;
            this.m_CIF = cif;
            this.m_maxBR = maxBR;
        }

        public void Initialize(string strSDP)
        {
            if (!string.IsNullOrEmpty(strSDP))
            {
                // Skips "a=fmtp:", the id and one separator character without checking them. For
                // id 34 that is 7 + 2 + 1 = 10 characters, so "a=fmtp:34 QCIF=1 CIF=2" leaves
                // "QCIF=1 CIF=2". A line shorter than this makes Substring throw outside the try,
                // so the exception leaves Initialize and the constructor.
                int length = "a=fmtp:".Length + this.m_formatID.ToString().Length + 1;
                strSDP = strSDP.Substring(length, strSDP.Length - length);
                string[] strArray = strSDP.Split(new char[] { ' ' });
                for (int i = 0; i < strArray.Length; i++)
                {
                    try
                    {
                        // Finds the first "=" followed by digits in the token. The digits become
                        // the value and the trimmed text before "=" becomes the key, so
                        // "MaxBR=384" yields key MAXBR and value 384. Tokens with no match and
                        // unknown keys are ignored, so those fields keep their current values.
                        Match match = Regex.Match(strArray[i], "=\\d+");
                        if (match.Success)
                        {
                            string str = match.Value.Remove(0, 1);
                            switch (strArray[i].Substring(0, match.Index).Trim().ToUpperInvariant())
                            {
                                case "QCIF":
                                    this.m_QCIF = int.Parse(str);
                                    break;

                                case "CIF":
                                    this.m_CIF = int.Parse(str);
                                    break;

                                case "MAXBR":
                                    this.m_maxBR = int.Parse(str);
                                    break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failing token, such as a number too large for int, is traced and
                        // skipped, and the remaining tokens are still read.
                        ShoreTrace.TraceLn("H263Param.Initialize exception " + exception.ToString());
                    }
                }
            }
        }

        public int CIF
        {
            get
            {
                return this.m_CIF;
            }
        }

        public int FormatID
        {
            get
            {
                return this.m_formatID;
            }
        }

        public int MaxBR
        {
            get
            {
                return this.m_maxBR;
            }
        }

        public int QCIF
        {
            get
            {
                return this.m_QCIF;
            }
        }

        public string SDP
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Writes all three fields, zeros included, as space-separated key=value pairs that
                // Initialize accepts, and ends the line with CRLF.
                builder.Append("a=fmtp:" + this.m_formatID + " ");
                builder.Append("QCIF=" + this.m_QCIF + " ");
                builder.Append("CIF=" + this.m_CIF + " ");
                builder.Append("MaxBR=" + this.m_maxBR + "\r\n");
                return builder.ToString();
            }
        }
    }
}

/*
 * Holds the QCIF, CIF, I, J, T and MaxBR numbers of one H.263-1998 payload format, which the class
 * exposes through both the IVideoH263_1998 and IVideoH263 interfaces. The values come either from
 * constructor arguments or from an SDP fmtp attribute line that Initialize parses. The SDP
 * property writes all six values in a form that Initialize can read back when given the same
 * format id.
 */
namespace EvroTro.PCM.Utils
{
    using EvroTro.Tracing;
    using System;
    using System.Text;
    using System.Text.RegularExpressions;

    public class H263_1998Param : IVideoH263_1998, IVideoH263, IVideoRTPPayload
    {
        private int m_CIF;
        private int m_formatID;
        private int m_I;
        private int m_J;
        private int m_maxBR;
        private int m_QCIF;
        private int m_T;

        public H263_1998Param(int formatID, string strSDP)
        {
            this.m_formatID = formatID;
            // The format id has to be set first, because Initialize uses its digit count to find
            // where the parameters start.
            this.Initialize(strSDP);
        }

        public H263_1998Param(int formatID, int qcif, int cif, int i, int j, int t, int maxBR)
        {
            // Nothing is parsed here, so the values are stored exactly as given, including zeros
            // and negative numbers.
            this.m_formatID = formatID;
            this.m_QCIF = qcif;
            this.m_CIF = cif;
            this.m_I = i;
            this.m_J = j;
            this.m_T = t;
            this.m_maxBR = maxBR;
        }

        public void Initialize(string strSDP)
        {
            if (!string.IsNullOrEmpty(strSDP))
            {
                // Skips "a=fmtp:", the id digits and one separator by length alone. For example,
                // id 96 gives 7 + 2 + 1 = 10 characters, and "a=fmtp:96 QCIF=1 I=1 T=1" becomes
                // "QCIF=1 I=1 T=1". If the line is shorter than this, Substring throws outside the
                // try and the exception reaches the caller.
                int length = "a=fmtp:".Length + this.m_formatID.ToString().Length + 1;
                strSDP = strSDP.Substring(length, strSDP.Length - length);
                // Only single spaces separate the pairs. A token holding two pairs, such as
                // "I=1;J=1", gives only its first match, which here is I.
                string[] strArray = strSDP.Split(new char[] { ' ' });
                for (int i = 0; i < strArray.Length; i++)
                {
                    try
                    {
                        // The value is the digit run after the first "=" that has digits. The key
                        // is the trimmed, upper-cased text before that "=", so "j=2" and "J=2"
                        // both set m_J to 2. Keys not listed below are ignored.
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

                                case "I":
                                    this.m_I = int.Parse(str);
                                    break;

                                case "J":
                                    this.m_J = int.Parse(str);
                                    break;

                                case "T":
                                    this.m_T = int.Parse(str);
                                    break;

                                case "MAXBR":
                                    this.m_maxBR = int.Parse(str);
                                    break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A token that fails to parse, for example with a number beyond int range,
                        // is traced and skipped. The loop then goes on with the next token, so one
                        // bad token does not stop the rest from being read.
                        ShoreTrace.TraceLn("H263_1998Param.Initialize exception " + exception.ToString());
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

        public int I
        {
            get
            {
                return this.m_I;
            }
        }

        public int J
        {
            get
            {
                return this.m_J;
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

        public int T
        {
            get
            {
                return this.m_T;
            }
        }

        public string SDP
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // All six values are written in a fixed order, including any that are zero, and
                // the line ends with CRLF.
                builder.Append("a=fmtp:" + this.m_formatID + " ");
                builder.Append("QCIF=" + this.m_QCIF + " ");
                builder.Append("CIF=" + this.m_CIF + " ");
                builder.Append("I=" + this.m_I + " ");
                builder.Append("J=" + this.m_J + " ");
                builder.Append("T=" + this.m_T + " ");
                builder.Append("MaxBR=" + this.m_maxBR + "\r\n");
                return builder.ToString();
            }
        }
    }
}

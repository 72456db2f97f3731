/*
 * Describes one H.264 payload format: profile-level-id, max-mbps, max-fs and max-br, together with
 * the largest width, height and frame rate derived from them. Initialize reads an SDP fmtp line,
 * and then CalculateH264MaxResolutionAndFPS turns the level's table entry and the optional limits
 * into dimensions, a frame rate and a bit rate. The SDP property writes the parsed parameters back
 * out, but not the derived ones.
 */
namespace EvroTro.PCM.Utils
{
    using EvroTro.Tracing;
    using System;
    using System.Text;
    using System.Text.RegularExpressions;

    public class H264Param : IVideoH264, IVideoRTPPayload
    {
        private int m_formatID;
        private int m_maxBr;
        private int m_maxFPS;
        private int m_maxFs;
        private int m_maxHeight;
        private int m_maxMbps;
        private int m_maxWidth;
        /// <summary>
        /// Starts empty, so the SDP property returns an empty string until Initialize or the
        /// constructor sets an id.
        /// </summary>
        private string m_profileLevelID = "";

        public H264Param(int formatID, string strSDP)
        {
            this.m_formatID = formatID;
            this.Initialize(strSDP);
        }

        /// <summary>
        /// The derived MaxWidth, MaxHeight and MaxFPS stay 0 after this constructor, because only
        /// Initialize calls the calculation.
        /// </summary>
        public H264Param(int formatID, string profileLevelID, int maxMbps, int maxFs, int maxBr)
        {
            this.m_formatID = formatID;
            this.m_profileLevelID = profileLevelID;
            this.m_maxMbps = maxMbps;
            this.m_maxFs = maxFs;
            this.m_maxBr = maxBr;
        }

        /// <summary>
        /// Expects six hex digits. The first two are read as profileIdc and the last two as the
        /// level, which selects one entry of the table below. maxBr is both an input and an output:
        /// a non-zero value is kept, and zero is replaced by the level's default. Non-hex
        /// characters make Convert.ToInt32 throw, and that exception is not caught here.
        /// </summary>
        public static void CalculateH264MaxResolutionAndFPS(string profileLevelID, int maxMbps, int maxFs, ref int maxBr, out int maxWidth, out int maxHeight, out int maxFPS)
        {
            if (profileLevelID.Length == 6)
            {
                // The whole id is also parsed, so that bit 0x1000, which lies in the middle byte,
                // can pick the alternate level-11 entry. For example, "42900b" has that bit set,
                // while "42e01f" does not.
                int profileValue = Convert.ToInt32(profileLevelID, 0x10);
                int profileIdc = Convert.ToInt32(profileLevelID.Substring(0, 2), 0x10);
                int level = Convert.ToInt32(profileLevelID.Substring(4), 0x10);
                int constraintFlag = 0x1000;
                int levelMaxFs;
                int levelMaxMbps;
                int levelMaxBr;
                // Each level gives default dimensions, a frame rate, and the level's frame size,
                // macroblock rate and bit rate, which the steps below compare with the caller's
                // values. profileIdc 100 gets a higher bit rate on every level; for level 10 that
                // is 80 instead of 64.
                if (level == 10)
                {
                    maxWidth = 0xb0;
                    maxHeight = 0x90;
                    maxFPS = 15;
                    levelMaxFs = 0x63;
                    levelMaxMbps = 0x5cd;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 80;
                    }
                    else
                    {
                        levelMaxBr = 0x40;
                    }
                }
                else if ((level == 11) && ((profileValue & constraintFlag) != 0))
                {
                    // Level 11 with the 0x1000 bit set uses the level-10 frame limits, but the bit
                    // rates 160 and 128.
                    maxWidth = 0xb0;
                    maxHeight = 0x90;
                    maxFPS = 15;
                    levelMaxFs = 0x63;
                    levelMaxMbps = 0x5cd;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 160;
                    }
                    else
                    {
                        levelMaxBr = 0x80;
                    }
                }
                else if (level == 11)
                {
                    // Level 11 without that bit allows 30 frames per second and a larger frame and
                    // macroblock budget than level 10.
                    maxWidth = 0xb0;
                    maxHeight = 0x90;
                    maxFPS = 30;
                    levelMaxFs = 0x18c;
                    levelMaxMbps = 0xbb8;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 240;
                    }
                    else
                    {
                        levelMaxBr = 0xc0;
                    }
                }
                else if (level == 12)
                {
                    maxWidth = 0x160;
                    maxHeight = 0x120;
                    maxFPS = 15;
                    levelMaxFs = 0x18c;
                    levelMaxMbps = 0x1770;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 480;
                    }
                    else
                    {
                        levelMaxBr = 0x180;
                    }
                }
                else if (level == 13)
                {
                    maxWidth = 0x160;
                    maxHeight = 0x120;
                    maxFPS = 30;
                    levelMaxFs = 0x18c;
                    levelMaxMbps = 0x2e68;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 960;
                    }
                    else
                    {
                        levelMaxBr = 0x300;
                    }
                }
                else if (level == 20)
                {
                    maxWidth = 0x160;
                    maxHeight = 0x120;
                    maxFPS = 30;
                    levelMaxFs = 0x18c;
                    levelMaxMbps = 0x2e68;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 0x9c4;
                    }
                    else
                    {
                        levelMaxBr = 0x7d0;
                    }
                }
                else if (level == 0x15)
                {
                    maxWidth = 0x160;
                    maxHeight = 480;
                    maxFPS = 30;
                    levelMaxFs = 0x318;
                    levelMaxMbps = 0x4d58;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 0x1388;
                    }
                    else
                    {
                        levelMaxBr = 0xfa0;
                    }
                }
                else if (level == 0x16)
                {
                    maxWidth = 720;
                    maxHeight = 480;
                    maxFPS = 15;
                    levelMaxFs = 0x654;
                    levelMaxMbps = 0x4f1a;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 0x1388;
                    }
                    else
                    {
                        levelMaxBr = 0xfa0;
                    }
                }
                else if (level == 30)
                {
                    maxWidth = 720;
                    maxHeight = 480;
                    maxFPS = 30;
                    levelMaxFs = 0x654;
                    levelMaxMbps = 0x9e34;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 0x30d4;
                    }
                    else
                    {
                        levelMaxBr = 0x2710;
                    }
                }
                else if (level == 0x1f)
                {
                    maxWidth = 0x500;
                    maxHeight = 0x2d0;
                    maxFPS = 30;
                    levelMaxFs = 0xe10;
                    levelMaxMbps = 0x1a5e0;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 0x445c;
                    }
                    else
                    {
                        levelMaxBr = 0x36b0;
                    }
                }
                else if (level == 0x20)
                {
                    maxWidth = 0x500;
                    maxHeight = 0x2d0;
                    maxFPS = 30;
                    levelMaxFs = 0x1400;
                    levelMaxMbps = 0x34bc0;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 0x61a8;
                    }
                    else
                    {
                        levelMaxBr = 0x4e20;
                    }
                }
                else if (((level == 40) || (level == 0x29)) || (((level == 0x2a) || (level == 50)) || (level == 0x33)) || (level == 0x34))
                {
                    // Levels 40, 41, 42, 50, 51 and 52 share a single entry of 1920x1080 at 30
                    // frames per second.
                    maxWidth = 0x780;
                    maxHeight = 0x438;
                    maxFPS = 30;
                    levelMaxFs = 0x2000;
                    levelMaxMbps = 0x3c000;
                    if (profileIdc == 100)
                    {
                        levelMaxBr = 0x61a8;
                    }
                    else
                    {
                        levelMaxBr = 0x4e20;
                    }
                }
                else
                {
                    // For any other level, the code falls back to the level-10 values and returns
                    // at once, skipping the limit checks and the resolution calculation below.
                    maxWidth = 0xb0;
                    maxHeight = 0x90;
                    maxFPS = 15;
                    maxBr = ((maxBr == 0) ? 0x40 : maxBr);
                    ShoreTrace.TraceLn("CalculateH264MaxResolutionAndFPS: invalid level set level 1");
                    return;
                }
                // These checks only trace a warning. A caller value below the level's value is
                // still used in the steps that follow.
                if ((maxFs != 0) && (maxFs < levelMaxFs))
                {
                    ShoreTrace.TraceLn("CalculateH264MaxResolutionAndFPS: max-fs " + maxFs + " < levelMaxFS " + levelMaxFs + " breaks H264 RFC3984");
                }
                if ((maxMbps != 0) && (maxMbps < levelMaxMbps))
                {
                    ShoreTrace.TraceLn("CalculateH264MaxResolutionAndFPS: max-mbps " + maxMbps + " < levelMaxMBPS " + levelMaxMbps + " breaks H264 RFC3984");
                }
                if ((maxBr != 0) && (maxBr < levelMaxBr))
                {
                    ShoreTrace.TraceLn("CalculateH264MaxResolutionAndFPS: max-br " + maxBr + " < levelMaxBR " + levelMaxBr + " breaks H264 RFC3984");
                }
                // A non-zero max-fs, counted in 16x16 macroblocks per frame, replaces the level's
                // dimensions with a frame of about that size.
                if (maxFs != 0)
                {
                    if (maxFs >= 0x2000)
                    {
                        // At 8192 macroblocks or more, the frame size is fixed at 1920x1080.
                        maxWidth = 0x780;
                        maxHeight = 0x438;
                    }
                    else if (maxFs >= 0xe10)
                    {
                        // From 3600 upward a 16:9 shape is used, with integer division before the
                        // square root. For example, 3600 gives 3600*16/9 = 6400, sqrt 80 and
                        // 80*9/16 = 45, which is 1280x720.
                        int widthMbs = (int)Math.Sqrt((double)((maxFs * 0x10) / 9));
                        int heightMbs = (widthMbs * 9) / 0x10;
                        maxWidth = widthMbs * 0x10;
                        maxHeight = heightMbs * 0x10;
                    }
                    else
                    {
                        // Below 3600 a 4:3 shape is used. For example, 1200 gives 1600, sqrt 40
                        // and 30 rows, which is 640x480, while 396 gives 528, then 22 and 16,
                        // which is 352x256.
                        int widthMbs = (int)Math.Sqrt((double)((maxFs * 4) / 3));
                        int heightMbs = (widthMbs * 3) / 4;
                        maxWidth = widthMbs * 0x10;
                        maxHeight = heightMbs * 0x10;
                    }
                    // The larger of the caller's max-mbps and the level's rate is used.
                    // Multiplying by 256 before dividing by the pixel dimensions gives macroblocks
                    // per second divided by macroblocks per frame. For example,
                    // 108000*256/1280/720 = 30.
                    int mbps = ((maxMbps != 0) && (maxMbps > levelMaxMbps)) ? maxMbps : levelMaxMbps;
                    maxFPS = (mbps * 0x100) / maxWidth / maxHeight;
                    if (maxFPS > 30)
                    {
                        maxFPS = 30;
                    }
                }
                else if (maxMbps != 0)
                {
                    // Without max-fs, the level's dimensions stay, and the caller's max-mbps alone
                    // sets the rate. For level 13, that is 352/16 = 22 by 288/16 = 18 macroblocks,
                    // so 11880 gives 30 and 5940 gives 15, capped at 30.
                    int widthMbs = maxWidth / 0x10;
                    int heightMbs = maxHeight / 0x10;
                    maxFPS = (maxMbps / widthMbs) / heightMbs;
                    if (maxFPS > 30)
                    {
                        maxFPS = 30;
                    }
                }
                // Here a zero max-br takes the level's bit rate, for example 14000 for level 31
                // with a profile other than 100.
                maxBr = (maxBr != 0) ? maxBr : levelMaxBr;
            }
            else
            {
                // Ids that are not six characters long get the same fallback as an unknown level.
                maxWidth = 0xb0;
                maxHeight = 0x90;
                maxFPS = 15;
                maxBr = (maxBr != 0) ? maxBr : 0x40;
                ShoreTrace.TraceLn("CalculateH264MaxResolutionAndFPS: improperly formated profile-level-id set level 1");
            }
        }

        public void Initialize(string strSDP)
        {
            if (!string.IsNullOrEmpty(strSDP))
            {
                // Skips "a=fmtp:", the id digits and one separator by length, without checking
                // them. A shorter line makes Substring throw outside the try.
                int length = "a=fmtp:".Length + this.m_formatID.ToString().Length + 1;
                strSDP = strSDP.Substring(length, strSDP.Length - length);
                // Parameters are parsed only if profile-level-id appears somewhere in the line.
                // Otherwise a fixed default id is used and the other fields keep their values.
                if (strSDP.IndexOf("profile-level-id") >= 0)
                {
                    // The pairs are separated by semicolons with no trimming, so a pair preceded
                    // by a space, as in "; max-fs=99", fails the IndexOf == 0 checks and is
                    // ignored.
                    string[] strArray = strSDP.Split(new char[] { ';' });
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        try
                        {
                            // The value is the first run of letters and digits after "=", which
                            // keeps hex ids such as "42e01f" intact and stops before CR or LF.
                            Match match = Regex.Match(strArray[i], "=[a-zA-Z0-9]+");
                            if (match.Success)
                            {
                                string str = match.Value.Remove(0, 1);
                                if (strArray[i].IndexOf("profile-level-id") == 0)
                                {
                                    this.m_profileLevelID = str;
                                }
                                else if (strArray[i].IndexOf("max-mbps") == 0)
                                {
                                    this.m_maxMbps = int.Parse(str);
                                }
                                else if (strArray[i].IndexOf("max-fs") == 0)
                                {
                                    this.m_maxFs = int.Parse(str);
                                }
                                else if ((strArray[i].IndexOf("max-br") == 0) || (strArray[i].IndexOf("MaxBR") == 0))
                                {
                                    // Both "max-br" and "MaxBR" set the bit rate, and the match is
                                    // case-sensitive.
                                    this.m_maxBr = int.Parse(str);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // A failing pair, for example a value that int.Parse rejects, is
                            // traced and skipped, and the other pairs are still read.
                            ShoreTrace.TraceLn("H264Param.Initialize exception " + exception.ToString());
                        }
                    }
                }
                else
                {
                    this.m_profileLevelID = "42800a";
                }
                // This runs for every non-empty line, including the default-id case. It fills the
                // derived fields and may replace a zero max-br with the level default, so SDP
                // afterwards writes that default.
                CalculateH264MaxResolutionAndFPS(this.m_profileLevelID, this.m_maxMbps, this.m_maxFs, ref this.m_maxBr, out this.m_maxWidth, out this.m_maxHeight, out this.m_maxFPS);
            }
        }

        public int FormatID
        {
            get
            {
                return this.m_formatID;
            }
        }

        public int MaxBr
        {
            get
            {
                return this.m_maxBr;
            }
        }

        public int MaxFPS
        {
            get
            {
                return this.m_maxFPS;
            }
        }

        public int MaxFs
        {
            get
            {
                return this.m_maxFs;
            }
        }

        public int MaxHeight
        {
            get
            {
                return this.m_maxHeight;
            }
        }

        public int MaxMbps
        {
            get
            {
                return this.m_maxMbps;
            }
        }

        public int MaxWidth
        {
            get
            {
                return this.m_maxWidth;
            }
        }

        public string ProfileLevelID
        {
            get
            {
                return this.m_profileLevelID;
            }
        }

        public string SDP
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // An empty id produces an empty string. Optional parameters are added only when
                // non-zero, joined by semicolons with no spaces, which matches how Initialize
                // splits and matches them.
                if (this.m_profileLevelID.Length > 0)
                {
                    builder.Append("a=fmtp:" + this.m_formatID + " ");
                    builder.Append("profile-level-id=" + this.m_profileLevelID);
                    if (this.m_maxMbps != 0)
                    {
                        builder.Append(";max-mbps=" + this.m_maxMbps);
                    }
                    if (this.m_maxFs != 0)
                    {
                        builder.Append(";max-fs=" + this.m_maxFs);
                    }
                    if (this.m_maxBr != 0)
                    {
                        builder.Append(";max-br=" + this.m_maxBr);
                    }
                    builder.Append("\r\n");
                }
                return builder.ToString();
            }
        }
    }
}

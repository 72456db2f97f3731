/*
 * Builds an RTF meeting-invitation body from a MeetingParams and returns it as ASCII bytes.
 * GetRTFBody calls SetContent, which concatenates the shared prolog, the subject, overview,
 * agenda, files and join sections, then the closing brace. Each section is an RTF table template
 * whose bracketed tokens are swapped in with string.Replace. User text goes through RemoveBrackets
 * so it cannot break the RTF grouping. Sections with nothing to show return an empty string, and
 * every shown section ends with the same thin spacer row. The finished text has its non-ASCII
 * characters escaped before encoding, so the ASCII conversion loses nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvroTro.PCM.UCBUtils;

namespace UCBAddIn
{
    public class SHrtf
    {
        /// <summary>
        /// Opens the document, sets Arial as font 0 and defines the color table. The lone ";" is
        /// index 0 (auto), so the listed colors are indices 1 to 15. The templates use \cf3 for
        /// link text, \cf10 for the date, \cbpat2 for the join button, background 7 for the spacer
        /// row, and 8 and 9 for section backgrounds. Indices 11 to 15 are the agenda bar colors.
        /// </summary>
        static string rtfProlog = "{\\rtf1\\ansi\\deff0\n" +
                                  "{\\fonttbl {\\f0 Arial;}}\n" +
                                  "{\\colortbl\n" +
                                  ";\n" +
                                  "\\red255\\green0\\blue0;\n" +
                                  "\\red9\\green207\\blue148;\n" +
                                  "\\red0\\green0\\blue255;\n" +
                                  "\\red255\\green255\\blue0;\n" +
                                  "\\red255\\green0\\blue255;\n" +
                                  "\\red0\\green255\\blue255;\n" +
                                  "\\red255\\green255\\blue255;\n" +
                                  "\\red220\\green220\\blue220;\n" +
                                  "\\red230\\green230\\blue230;\n" +
                                  "\\red0\\green100\\blue0;\n" +
                                  "\\red0\\green190\\blue255;\n" +
                                  "\\red166\\green219\\blue72;\n" +
                                  "\\red255\\green61\\blue150;\n" +
                                  "\\red255\\green148\\blue0;\n" +
                                  "\\red145\\green40\\blue150;\n" +
                                  "}";
        /// <summary>
        /// Closes the group opened by rtfProlog, so it must be appended exactly once, after the
        /// last section.
        /// </summary>
        static string rtfEnding = "}";
        /// <summary>
        /// Spacer row, one cell 9000 twips wide, on background color 7, with a 1-point font (\fs2
        /// is half-points) holding a single line break. Appended after every non-empty section.
        /// </summary>
        static string rtfWhiteLine = "{\n\\trowd \\trgaph400 \\trcbpat7 \\fs2\n" +
                                     "\\cellx9000\n" +
                                     "\\pard\\intbl\n\\line\n" +
                                     "\\cell\n\\row\n}";

        private static string UTF8toASCII(string text)
        {
            byte[] utf8Bytes = Encoding.UTF8.GetBytes(text);
            byte[] asciiBytes = Encoding.Convert(Encoding.UTF8, Encoding.ASCII, utf8Bytes);
            return Encoding.ASCII.GetString(asciiBytes);
        }

        private static string SetContentOld(MeetingParams mp)
        {
            string rtfBody = rtfProlog + "\n";

            rtfBody += @"{\f0\fs60\b " + mp.subject + "}" + "\\line\n";
            rtfBody += @"{\f0\fs20 Location: " + mp.location + "}\\line\n";
            rtfBody += @"{\f0\fs20 Start: " + mp.startTime.ToString() + "}\\line\n";
            rtfBody += @"{\f0\fs20 End:   " + mp.endTime.ToString() + @"}\line\line" + "\n";
            rtfBody += @"{\f0\fs30\b Conference Info}\line" + "\n";
            rtfBody += @"{\f0\fs20 ID:  " + mp.ucbID + @"}\line" + "\n";
            rtfBody += @"{\f0\fs20 Leader Code:  " + mp.leaderCode + @"}\line" + "\n";
            rtfBody += @"{\field{\*\fldinst{HYPERLINK """ + mp.leaderURL + @"""}}{\fldrslt{\ul\cf3 " + mp.leaderURL + @"}}} \line" + "\n";
            rtfBody += @"{\f0\fs20 Participant Code:  " + mp.participantCode + @"}\line" + "\n";
            rtfBody += @"{\field{\*\fldinst{HYPERLINK """ + mp.participantURL + @"""}}{\fldrslt{\ul\cf3 " + mp.participantURL + @"}}} \line" + "\n";
            rtfBody += @"{\f0\fs20 Local Dial in:  " + mp.localDialIn + "}\\line" + "\n";

            return rtfEnding;
        }

        /// <summary>
        /// Escapes RTF control characters in user text. The backslash is handled first so the
        /// backslashes added for braces are not doubled again. Example: a{b}\ becomes a\{b\}\\.
        /// Null or empty input is returned as is.
        /// </summary>
        static private string RemoveBrackets(string s)
        {
            if (string.IsNullOrEmpty(s)) return s;

            s = s.Replace("\\", "\\\\");
            s = s.Replace("{", "\\{");
            s = s.Replace("}", "\\}");

            return s;
        }


        /// <summary>
        /// Subject block on background 8, with the subject in large type and the start time and
        /// hosted-by text below it. It is always emitted, even when fields are empty.
        /// </summary>
        static private string SetupSubject(MeetingParams mp)
        {
            string s = @"{
\trowd \trgaph400 \trcbpat8
\cellx9000
\pard\intbl
\line
\fs40 [Subject] \line
\fs20\cf10 [Date] \line 
\fs20\cf0 [Hostedby] \line 
\line
\cell
\row
}";
            return s.Replace("[Subject]", RemoveBrackets(mp.subject))
                .Replace("[Date]", RemoveBrackets(mp.startTime.ToString()))
                .Replace("[Hostedby]", RemoveBrackets(mp.hostedbyText)) + rtfWhiteLine;
        }

        /// <summary>
        /// Returns an empty string when the overview is null or whitespace, so both the block and
        /// its spacer row are left out.
        /// </summary>
        static private string SetupOverview(MeetingParams mp)
        {
            if (string.IsNullOrWhiteSpace(mp.overview)) return "";

            string s = @"{
\trowd \trgaph400 \trcbpat9
\cellx9000
\pard\intbl
\line
\fs25 [OverviewLabel] 
\line\line
\fs20 {[OverviewText]}
\line
\cell
\row
}";

            return s.Replace("[OverviewLabel]", RemoveBrackets(mp.overviewLabel))
                .Replace("[OverviewText]", RemoveBrackets(mp.overview)) + rtfWhiteLine;
        }

        /// <summary>
        /// Builds three rows: the label row; a two-cell row whose first cell (0 to 4000 twips)
        /// holds a centered hyperlink styled as a button on color 2, with an empty second cell; and
        /// a detail row with codes, links and dial-in data.
        /// </summary>
        static private string SetupJoin(MeetingParams mp)
        {
            string s = @"{
\trowd \trgaph400 \trcbpat9
\cellx9000
\pard\intbl
\line
\fs25 [HowToJoinLabel]
\line
\cell
\row
}{
\trowd \trgaph400 \trcbpat9
\cellx4000\cellx9000
\pard\intbl\fs20\cbpat2\qc
\line
{\field{\*\fldinst{HYPERLINK ""[JoinURL]""}}
{\fldrslt{\ul\cf3 [HowToJoinButton]}}}
\line
\cell
\pard\intbl\fs20  \cell
\row
}{
\trowd \trgaph400 \trcbpat9 \fs20
\cellx9000
\pard\intbl
\line
[ParticipantCodeLabel] [ParticipantCodeFormatted]
\line
{\field{\*\fldinst{HYPERLINK ""[ParticipantURL]""}}
{\fldrslt{\ul\cf3 [ParticipantURL]}}}
\line
[UCBpasswordLabel] [UCBpassword]
\line
[LocalDialInLabel] [LocalDialIn]
\line
[dialInExtensionLabel] [dialInExtension]
\line
[mobileAutoDialLabel]
\line
[voipLabel] [voipNumber]
\line
[iOSDevicesLabel] [iosDevicesNumber]
\line
[otherDevicesLabel] [otherDevicesNumber]
\line
[AdditionalCallingInfoLabel] [AdditionalCallingInfo]
\line

\cell
\row
}";

            // No token is a prefix of another, since each ends in "]", so the order of these
            // replacements does not change the result.
            s = s.Replace("[JoinURL]", RemoveBrackets(mp.JoinURL));
            s = s.Replace("[HowToJoinLabel]", RemoveBrackets(mp.howToJoinLabel));
            s = s.Replace("[HowToJoinButton]", RemoveBrackets(mp.howToJoinButton));
            s = s.Replace("[UCBIDLabel]", RemoveBrackets(mp.UCBIDLabel));
            s = s.Replace("[UCBID]", mp.ucbID.ToString());

            // Drives two groups: the dial-in line and the mobile, VoIP, iOS and other-device
            // lines. When they are blanked, their \line breaks stay in the template, so empty
            // lines remain.
            bool bLocalDialIn = !string.IsNullOrEmpty(mp.localDialIn);
            if (bLocalDialIn)
            {
                s = s.Replace("[LocalDialInLabel]", RemoveBrackets(mp.localDialInLabel));
                s = s.Replace("[LocalDialIn]", RemoveBrackets(mp.localDialIn));
            }
            else
            {
                s = s.Replace("[LocalDialInLabel]", "");
                s = s.Replace("[LocalDialIn]", "");
            }
            s = s.Replace("[dialInExtensionLabel]", RemoveBrackets(mp.dialInExtensionLabel));
            s = s.Replace("[dialInExtension]", RemoveBrackets(mp.dialInExtension));
            s = s.Replace("[ParticipantCodeLabel]", RemoveBrackets(mp.participantCodeLabel));
            s = s.Replace("[ParticipantCode]", RemoveBrackets(mp.participantCode));
            s = s.Replace("[ParticipantCodeFormatted]", RemoveBrackets(mp.participantCodeFormatted));
            // The token appears twice in the template, and Replace fills both, so the link target
            // and its visible text are the same escaped URL.
            s = s.Replace("[ParticipantURL]", RemoveBrackets(mp.participantURL));

            if (!string.IsNullOrEmpty(mp.additionalCallingInfo))
            {
                s = s.Replace("[AdditionalCallingInfoLabel]", RemoveBrackets(mp.additionalCallingInfoLabel));
                s = s.Replace("[AdditionalCallingInfo]", RemoveBrackets(mp.additionalCallingInfo));
            }
            else
            {
                s = s.Replace("[AdditionalCallingInfoLabel]", "");
                s = s.Replace("[AdditionalCallingInfo]", "");
            }

            if (!string.IsNullOrEmpty(mp.UCBpassword))
            {
                s = s.Replace("[UCBpasswordLabel]", RemoveBrackets(mp.UCBpasswordLabel));
                s = s.Replace("[UCBpassword]", RemoveBrackets(mp.UCBpassword));
            }
            else
            {
                s = s.Replace("[UCBpasswordLabel]", "");
                s = s.Replace("[UCBpassword]", "");
            }

            if (bLocalDialIn)
            {
                s = s.Replace("[mobileAutoDialLabel]", RemoveBrackets(mp.mobileAutoDialLabel));
                s = s.Replace("[voipLabel]", RemoveBrackets(mp.voipLabel));
                s = s.Replace("[voipNumber]", RemoveBrackets(mp.voipNumber));
                s = s.Replace("[iOSDevicesLabel]", RemoveBrackets(mp.iOSDevicesLabel));
                s = s.Replace("[iosDevicesNumber]", RemoveBrackets(mp.iosDevicesNumber));
                s = s.Replace("[otherDevicesLabel]", RemoveBrackets(mp.otherDevicesLabel));
                s = s.Replace("[otherDevicesNumber]", RemoveBrackets(mp.otherDevicesNumber));
            }
            else
            {
                s = s.Replace("[mobileAutoDialLabel]", "");
                s = s.Replace("[voipLabel]", "");
                s = s.Replace("[voipNumber]", "");
                s = s.Replace("[iOSDevicesLabel]", "");
                s = s.Replace("[iosDevicesNumber]", "");
                s = s.Replace("[otherDevicesLabel]", "");
                s = s.Replace("[otherDevicesNumber]", "");
            }

            return s + rtfWhiteLine;
        }

        class AgendaHelper
        {
            public string strCellSize = @"\cellx200";
            public List<string> strCellColors = new List<string>();

            public AgendaHelper()
            {

            }
        }
        /// <summary>
        /// Returns an empty string when there are no agenda items. Otherwise it builds a label row,
        /// then three rows that share one set of cell boundaries (color bar, item names, item
        /// times), then a blank row. Each shared row has a leading 200-twip margin cell and a
        /// trailing cell around the per-item cells.
        /// </summary>
        static private string SetAgenda(MeetingParams mp)
        {
            if (mp.agenda == null || mp.agenda.Count == 0) return "";

            string s = @"{
\trowd \trgaph400 \trcbpat9
\cellx9000
\pard\intbl
\line
\fs25 [Agenda]
\line
\cell
\row
}{
\trowd \trgaph0 \trcbpat9
[CellSizes]
\pard\intbl\fs10\cbpat9 \cell
[CellColors]
\pard\intbl\fs10\cbpat9 \cell
\row
}{
\trowd \trgaph0 \trcbpat9
[CellSizes]
\pard\intbl\fs15  \cell
[AgendaItems]
\pard\intbl\fs15  \cell
\row
}{
\trowd \trgaph0 \trcbpat9
[CellSizes]
\pard\intbl\fs15  \cell
[AgendaTimes]
\pard\intbl\fs15  \cell
\row
}{
\trowd \trgaph400 \trcbpat9
\cellx9000
\pard\intbl
\line
\cell
\row
}";


            // Boundaries accumulate from 200. Each item adds (percent / 100) × 8600 twips,
            // truncated toward zero. For items of 50% and 25%, that gives
            // \cellx200\cellx4500\cellx6650, then \cellx9000. Shares that total 100% reach 8800,
            // leaving the last 200 twips to the trailing cell.
            string Sizes = @"\cellx200";
            string Items = "";
            string gitems = "";
            string colors = "";

            int value = 200;
            int iColor = 0;
            foreach (var item in mp.agenda)
            {
                int i = (int) ((item.percent / 100.0) * 8600.0);
                value += i;
                Sizes += @"\cellx" + value.ToString();

                string gitem = @"\pard\intbl\fs15 {[ItemText]} \cell " + "\n";
                gitem = gitem.Replace("[ItemText]", RemoveBrackets(item.name));
                Items += gitem;


                string agitem = @"\pard\intbl\fs15 {[ItemTime] [MinutesLabel]} \cell " + "\n";
                agitem = agitem.Replace("[ItemTime]", item.time.ToString());
                agitem = agitem.Replace("[MinutesLabel]", mp.minutesLabel);
                gitems += agitem;


                string color = @"\pard\intbl\fs10\cbpat[ColorNum] \cell " + "\n";
                // Cycles through color-table entries 11 to 15: the first item gets 11, the fifth
                // gets 15, and the sixth wraps back to 11.
                int colorNum = 11 + (iColor++ % 5);
                color = color.Replace("[ColorNum]", colorNum.ToString());
                colors += color;
            }
            Sizes += @"\cellx9000";

            s = s.Replace("[Agenda]", mp.agendaLabel);
            s = s.Replace("[CellSizes]", Sizes);
            s = s.Replace("[AgendaItems]", Items);
            s = s.Replace("[AgendaTimes]", gitems);
            s = s.Replace("[CellColors]", colors);

            return s + rtfWhiteLine;
        }

        /// <summary>
        /// Returns an empty string when there are no files. Otherwise every file becomes a
        /// hyperlink followed by a line break, all in one cell under the label row.
        /// </summary>
        static private string SetFiles(MeetingParams mp)
        {
            if (mp.files == null || mp.files.Count == 0) return "";
            string s = @"{
\trowd \trgaph400 \trcbpat9
\cellx9000
\pard\intbl
\line
\fs25 [FilesLabel] 
\line
\cell
\row
}{
\trowd \trgaph400 \trcbpat9
\cellx9000
\pard\intbl
[FILES]
\cell
\row
}";

            string strFile = "";
            foreach (MeetingFile mf in mp.files)
            {
                string fileinfo = @"{\field{\*\fldinst{HYPERLINK ""[FileLink]""}}
{\fldrslt{\ul\cf3 [FileName]}}}
\line";
                fileinfo = fileinfo.Replace("[FileLink]", RemoveBrackets(mf.url));
                fileinfo = fileinfo.Replace("[FileName]", RemoveBrackets(mf.filename));
                strFile += fileinfo;
            }

            s = s.Replace("[FilesLabel]", mp.filesLabel);
            s = s.Replace("[FILES]", strFile);

            return s + rtfWhiteLine;
        }
        /// <summary>
        /// Section order here is the order in the document. Sections that return an empty string
        /// leave no trace, not even a spacer.
        /// </summary>
        static private string SetContent(MeetingParams mp)
        {
            string result = rtfProlog + "\n";
            result += SetupSubject(mp);
            result += SetupOverview(mp);
            result += SetAgenda(mp);
            result += SetFiles(mp);
            result += SetupJoin(mp);
            result += rtfEnding;

            return result;
        }

        private static string EscapeNonAscii(string text)
        {
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c > 127) sb.Append("\\u").Append((int)(short)c).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Public entry point. Because EscapeNonAscii runs first, the ASCII encoding meets no
        /// unmappable characters.
        /// </summary>
        public static byte[] GetRTFBody(MeetingParams mp)
        {
            string rtfBody = SetContent(mp);
            var bytes = Encoding.ASCII.GetBytes(EscapeNonAscii(rtfBody));
            return bytes;
        }
    }
}

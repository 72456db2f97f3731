using System;
using System.Collections.Generic;
using System.Text;

namespace dravovio
{
    public class SHrtf
    {

        #region rtf file code

        /// <summary>
        /// Document header with default font f0 and a colour table whose leading empty entry is
        /// index 0, the reader's default colour. The \cfN, \cbpatN and \trcbpatN controls in the
        /// templates refer to entries by position, so \cf3 is the third listed colour, and the
        /// agenda bar uses indexes 11 to 15.
        /// </summary>
        static string rtfProlog = @"{\rtf1\ansi\deff0
{\fonttbl {\f0 Helvetica Neue;}}
{\colortbl
;
\red255\green0\blue0;
\red0\green255\blue0;
\red0\green0\blue255;
\red255\green255\blue0;
\red255\green0\blue255;
\red0\green255\blue255;
\red255\green255\blue255;
\red220\green220\blue220;
\red230\green230\blue230;
\red0\green100\blue0;
\red0\green190\blue255;
\red166\green219\blue72;
\red255\green61\blue150;
\red255\green148\blue0;
\red145\green40\blue150;
}";

        /// <summary>
        /// Closes the outer group opened by {\rtf1 in rtfProlog, so it must be appended exactly
        /// once, after all sections.
        /// </summary>
        static string rtfEnding = @"}";

        /// <summary>
        /// Separator row appended after each emitted section: one full-width cell ending at 9000
        /// twips, with row background colour 7 and font size \fs2 (1 point), so the \line inside
        /// gives only a small gap.
        /// </summary>
        static string rtfWhiteLine = @"{
\trowd \trgaph400 \trcbpat7 \fs2
\cellx9000
\pard\intbl
\line
\cell
\row
}";

        /// <summary>
        /// Round-trips the text through UTF-8 bytes into ASCII; Encoding.ASCII's default fallback
        /// replaces each non-ASCII character with '?', so such characters are lost rather than
        /// escaped as EscapeUnicode does.
        /// </summary>
        private static string UTF8toASCII(string text)
        {
            Encoding utf8 = Encoding.UTF8;
            byte[] utfBytes = utf8.GetBytes(text);

            byte[] asciiBytes = Encoding.Convert(Encoding.UTF8, Encoding.ASCII, utfBytes);
            Encoding ascii = Encoding.ASCII;
            string asciiString = ascii.GetString(asciiBytes);

            return asciiString;
        }

        private static string SetContentOld(MeetingParams mp)
        {
            string strContent = rtfProlog + "\n";

            strContent += @"{\f0\fs60\b " + mp.subject + @"}\line" + "\n";
            strContent += @"{\f0\fs20 Location: " + mp.location + @"}\line" + "\n";
            strContent += @"{\f0\fs20 Start: " + mp.startTime.ToString() + @"}\line" + "\n";
            strContent += @"{\f0\fs20 End:   " + mp.endTime.ToString() + @"}\line\line" + "\n";

            strContent += @"{\f0\fs30\b Conference Info}\line" + "\n";
            strContent += @"{\f0\fs20 ID:  " + mp.ucbID + @"}\line" + "\n";
            strContent += @"{\f0\fs20 Leader Code:  " + mp.leaderCode + @"}\line" + "\n";
            strContent += @"{\field{\*\fldinst{HYPERLINK """ + mp.leaderURL + @"""}}{\fldrslt{\ul\cf3 " + mp.leaderURL + @"}}} \line" + "\n";
            strContent += @"{\f0\fs20 Participant Code:  " + mp.participantCode + @"}\line" + "\n";
            strContent += @"{\field{\*\fldinst{HYPERLINK """ + mp.participantURL + @"""}}{\fldrslt{\ul\cf3 " + mp.participantURL + @"}}} \line" + "\n";
            strContent += @"{\f0\fs20 Local Dial in:  " + mp.localDialIn + @"}\line" + "\n";

            return rtfEnding;
        }

        /// <summary>
        /// Makes a value fit to drop into an RTF template: null, empty or whitespace-only input
        /// yields an empty string, and backslash and both braces, which start control words and
        /// groups, are escaped. For example a{b}\c becomes a\{b\}\\c.
        /// </summary>
        private static string RemoveBrackets(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return "";

            // Backslashes must be doubled before braces are escaped; doing it afterwards would
            // double the backslashes just added, turning { into \\{ and leaving the brace active.
            s = s.Replace("\\", "\\\\");
            s = s.Replace("{", "\\{");
            s = s.Replace("}", "\\}");

            return s;
        }

        /// <summary>
        /// Title section: one full-width row with background colour 8 showing the subject at 20
        /// points (\fs40 counts half-points), then the hosted-by text and host name at 10 points in
        /// the default colour. It is always emitted, even when all three values are empty.
        /// </summary>
        private static string SetupSubject(MeetingParams mp)
        {
            string strContent = @"{
\trowd \trgaph400 \trcbpat8
\cellx9000
\pard\intbl
\line
\fs40 [Subject] \line
\fs20\cf0 [Hostedby] [Host]\line 
\line
\cell
\row
}";
            strContent = strContent.Replace(@"[Subject]", RemoveBrackets(mp.subject));
            strContent = strContent.Replace(@"[Hostedby]", RemoveBrackets(mp.hostedbyText));
            strContent = strContent.Replace(@"[Host]", RemoveBrackets(mp.host));

            return strContent + rtfWhiteLine;
        }

        private static string SetupOverview(MeetingParams mp)
        {
            // Without overview text there is no section and no spacer; the label is never shown
            // alone.
            if (string.IsNullOrWhiteSpace(mp.overview))
                return "";

            string strContent = @"{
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
            strContent = strContent.Replace(@"[OverviewLabel]", RemoveBrackets(mp.overviewLabel));
            strContent = strContent.Replace(@"[OverviewText]", RemoveBrackets(mp.overview));

            return strContent + rtfWhiteLine;
        }

        /// <summary>
        /// Join section, always emitted: a label row; a two-cell row whose first cell (up to 4000
        /// twips, centred, background colour 2) holds the join link shown as button text and whose
        /// second cell is empty; then one row of label and value pairs for the ID, dial-in,
        /// extension, participant code and link, password, VoIP, device numbers and additional
        /// calling info, separated by \line.
        /// </summary>
        private static string SetupJoin(MeetingParams mp)
        {
            string strContent = @"{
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
[UCBIDLabel] [UCBID]
\line
[LocalDialInLabel] [LocalDialIn]
\line
[dialInExtensionLabel] [dialInExtension]
\line
[ParticipantCodeLabel] [ParticipantCode]
\line
{\field{\*\fldinst{HYPERLINK ""[ParticipantURL]""}}
{\fldrslt{\ul\cf3 [ParticipantURL]}}}
\line
[UCBpasswordLabel] [UCBpassword]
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
            // Placeholders are replaced one by one; [ParticipantURL] occurs twice, as field target
            // and as visible text, and the single Replace fills both.
            strContent = strContent.Replace(@"[JoinURL]", RemoveBrackets(mp.JoinURL));
            strContent = strContent.Replace(@"[HowToJoinLabel]", RemoveBrackets(mp.howToJoinLabel));
            strContent = strContent.Replace(@"[HowToJoinButton]", RemoveBrackets(mp.howToJoinButton));

            strContent = strContent.Replace(@"[UCBIDLabel]", RemoveBrackets(mp.UCBIDLabel));
            // The ID goes in through ToString without RemoveBrackets, unlike the text values.
            strContent = strContent.Replace(@"[UCBID]", mp.ucbID.ToString());

            strContent = strContent.Replace(@"[LocalDialInLabel]", RemoveBrackets(mp.localDialInLabel));
            strContent = strContent.Replace(@"[LocalDialIn]", RemoveBrackets(mp.localDialIn));

            strContent = strContent.Replace(@"[dialInExtensionLabel]", RemoveBrackets(mp.dialInExtensionLabel));
            strContent = strContent.Replace(@"[dialInExtension]", RemoveBrackets(mp.dialInExtension));

            strContent = strContent.Replace(@"[ParticipantCodeLabel]", RemoveBrackets(mp.participantCodeLabel));
            strContent = strContent.Replace(@"[ParticipantCode]", RemoveBrackets(mp.participantCode));

            strContent = strContent.Replace(@"[ParticipantURL]", RemoveBrackets(mp.participantURL));

            strContent = strContent.Replace(@"[AdditionalCallingInfoLabel]", RemoveBrackets(mp.additionalCallingInfoLabel));
            strContent = strContent.Replace(@"[AdditionalCallingInfo]", RemoveBrackets(mp.additionalCallingInfo));

            strContent = strContent.Replace(@"[UCBpasswordLabel]", RemoveBrackets(mp.UCBpasswordLabel));
            strContent = strContent.Replace(@"[UCBpassword]", RemoveBrackets(mp.UCBpassword));

            // This label has no value token, so it stands on a line of its own.
            strContent = strContent.Replace(@"[mobileAutoDialLabel]", RemoveBrackets(mp.mobileAutoDialLabel));

            strContent = strContent.Replace(@"[voipLabel]", RemoveBrackets(mp.voipLabel));
            strContent = strContent.Replace(@"[voipNumber]", RemoveBrackets(mp.voipNumber));

            strContent = strContent.Replace(@"[iOSDevicesLabel]", RemoveBrackets(mp.iOSDevicesLabel));
            strContent = strContent.Replace(@"[iosDevicesNumber]", RemoveBrackets(mp.iosDevicesNumber));

            strContent = strContent.Replace(@"[otherDevicesLabel]", RemoveBrackets(mp.otherDevicesLabel));
            strContent = strContent.Replace(@"[otherDevicesNumber]", RemoveBrackets(mp.otherDevicesNumber));


            return strContent + rtfWhiteLine;
        }

        /// <summary>
        /// Agenda section, emitted only when the list has items: a label row, then three rows
        /// sharing identical cell boundaries so their columns line up, holding a coloured bar, the
        /// item names and the item durations, and a closing blank row. Each of those three rows
        /// begins and ends with a narrow empty cell, matching the 200-twip margin and the final
        /// 9000 boundary built below.
        /// </summary>
        private static string SetAgenda(MeetingParams mp)
        {
            if (mp.agenda == null || mp.agenda.Count == 0)
                return "";

            string strContent = @"{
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

            //handle the rainbow bar
            string strCellSize = @"\cellx200";
            string strItems = "";
            string strTimes = "";
            string strCells = "";

            // Boundaries are cumulative right edges in twips: the padding cell ends at 200, each
            // item adds its share of 8600, and a last cell runs to 9000.
            int totalSize = 200;
            int colorCounter = 0;
            foreach (MeetingAgendaItem item in mp.agenda)
            {
                // The percentage is scaled to 8600 twips and truncated. Items of 25 and 75 percent
                // give sizes 2150 and 6450, so boundaries 200, 2350 and 8800, then 9000;
                // truncation can leave the last filler cell a little wider than 200, and
                // percentages over 100 in total push edges past 9000.
                int size = (int) (((double)item.percent / 100.0) * 8600.0);
                totalSize += size;

                strCellSize += @"\cellx" + totalSize.ToString();

                // Each of the three rows gets one cell per item in the same order as the \cellx
                // list, so an item's colour, name and time share a column.
                string strItem = @"\pard\intbl\fs15 {[ItemText]} \cell " + "\n";
                strItem = strItem.Replace(@"[ItemText]", RemoveBrackets(item.name));
                strItems += strItem;

                string strTime = @"\pard\intbl\fs15 {[ItemTime] [MinutesLabel]} \cell " + "\n";
                // The time is inserted via ToString unescaped, followed in the same cell by the
                // minutes label.
                strTime = strTime.Replace(@"[ItemTime]", item.time.ToString());
                strTime = strTime.Replace(@"[MinutesLabel]", RemoveBrackets(mp.minutesLabel));
                strTimes += strTime;

                string strCell = @"\pard\intbl\fs10\cbpat[ColorNum] \cell " + "\n";
                // Colour indexes cycle 11, 12, 13, 14, 15; the sixth item wraps back to 11.
                int colorIndex = 11 + (colorCounter++ % 5);
                strCell = strCell.Replace(@"[ColorNum]", colorIndex.ToString());
                strCells += strCell;
            }

            strCellSize += @"\cellx9000";

            strContent = strContent.Replace(@"[Agenda]", RemoveBrackets(mp.agendaLabel));
            // [CellSizes] appears in all three item rows, and one Replace puts the same boundaries
            // in each.
            strContent = strContent.Replace(@"[CellSizes]", strCellSize);
            strContent = strContent.Replace(@"[AgendaItems]", strItems);
            strContent = strContent.Replace(@"[AgendaTimes]", strTimes);
            strContent = strContent.Replace(@"[CellColors]", strCells);


            return strContent + rtfWhiteLine;
        }

        /// <summary>
        /// Files section, only when the list has items: a label row and one row where each file is
        /// a hyperlink field with the escaped url as target and the escaped filename as visible
        /// text, each followed by a line break.
        /// </summary>
        private static string SetFiles(MeetingParams mp)
        {
            if (mp.files == null || mp.files.Count == 0)
                return "";

            string strContent = @"{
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

            string strFiles = "";

            foreach (MeetingFile f in mp.files)
            {
                string strItem = @"{\field{\*\fldinst{HYPERLINK ""[FileLink]""}}
{\fldrslt{\ul\cf3 [FileName]}}}
\line";
                strItem = strItem.Replace(@"[FileLink]", RemoveBrackets(f.url));
                strItem = strItem.Replace(@"[FileName]", RemoveBrackets(f.filename));
                strFiles += strItem;
            }

            strContent = strContent.Replace(@"[FilesLabel]", RemoveBrackets(mp.filesLabel));
            strContent = strContent.Replace(@"[FILES]", strFiles);


            return strContent + rtfWhiteLine;
        }

        /// <summary>
        /// Subject and join are always present; overview, agenda and files add nothing when empty,
        /// so a meeting with none of them yields just two sections, each with its spacer, between
        /// prolog and ending.
        /// </summary>
        private static string SetContent(MeetingParams mp)
        {
            string strContent = rtfProlog + "\n";

            strContent += SetupSubject(mp);
            strContent += SetupOverview(mp);
            strContent += SetAgenda(mp);
            strContent += SetFiles(mp);
            strContent += SetupJoin(mp);

            return strContent + rtfEnding;
        }

        private static string EscapeUnicode(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c > 127)
                    sb.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static byte[] GetRTFBody(MeetingParams mp)
        {
            string body = SetContent(mp);

            // EscapeUnicode leaves only ASCII characters, so this encoding is lossless at one byte
            // per character.
            return Encoding.ASCII.GetBytes(EscapeUnicode(body));
        }

        #endregion

        private class AgendaHelper
        {
            public string strCellSize = @"\cellx200";
            public List<string> strCellColors = new List<string>();
        }
    }
}

namespace dravovio
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Threading;

    class SHMailMessage
    {
        static string htmlStarting = "<!DOCTYPE html> <html> <head> <title></title> </head> <body> <table> <colgroup> <col style='width:600px;'> </colgroup>";
        static string htmlEnding = "</table></body></html>";
        static string htmlWhiteLine = "<tr style='background-color: white; height:2px;'></tr>";

        static string setUpMeetingTitle(MeetingParams mp)
        {
            string htmlMeetingTitle = "<tr style='background-color: #E5E5E5;'><td><table style='padding:2px 5px; height: 80px;'><colgroup><col style='width:10px; height:24px;'><col style='width: 550px; height:20px;'></colgroup><tr style='height: 10px;'><td style='width: 10px;'></td><td style='width: 550px;'></td></tr><tr style='height: 18px; font: 24px Arial, Helvetica, sans-serif;'><td style='width: 10px;'></td><td style='width: 550px;'>[Subject]</td></tr><tr style='font: 12px Arial, Helvetica, sans-serif;'><td style='width: 10px;'></td><td style='width: 550px;'>[HostedbyText][Host]</td></tr><tr style='font: 12px Arial, Helvetica, sans-serif;'><td style='width: 10px;'></td><td style='width: 550px;'><span style='font-size:12px'>[ParticipantCodeLabel][ParticipantCode]</span><br></td></tr><tr style='font: 12px Arial, Helvetica, sans-serif;'><td style='width: 10px;'></td><td style='width: 550px;'><span style='font-size:12px'>[LocalDialInLabel] [LocalDialIn]</span><br></td></tr><tr style='height: 10px;'><td style='width: 10px;'></td><td style='width: 550px;'></td></tr></table></td></tr>";

            htmlMeetingTitle = htmlMeetingTitle.Replace("[Subject]", EncodeText(mp.subject));
            htmlMeetingTitle = htmlMeetingTitle.Replace("[HostedbyText]", RemoveBrackets(mp.hostedbyText));
            htmlMeetingTitle = htmlMeetingTitle.Replace("[Host]", EncodeText(mp.host));
            htmlMeetingTitle = htmlMeetingTitle.Replace("[ParticipantCodeLabel]", RemoveBrackets(mp.participantCodeLabel));
            htmlMeetingTitle = htmlMeetingTitle.Replace("[ParticipantCode]", EncodeText(mp.participantCode));
            htmlMeetingTitle = htmlMeetingTitle.Replace("[LocalDialInLabel]", RemoveBrackets(mp.localDialInLabel));
            htmlMeetingTitle = htmlMeetingTitle.Replace("[LocalDialIn]", EncodeText(mp.localDialIn));
            return htmlMeetingTitle + htmlWhiteLine;
        }

        static string setUpAttendees(MeetingParams mp)
        {
            bool hasAttendeeAvatars = false;

            string htmlAttendees = "<tr style='background-color: #FAFAFA;'><td><table style='padding:2px 5px; height:90px;'><tr style='height:10px'><td style='width: 10px;'></td><td></td></tr><tr style='font: 15px Arial, Helvetica, sans-serif;'><td style='width: 10px;'></td><td>[AttendeesLabel]</td></tr><tr><td style='width: 10px;'></td><td style='width: 550px;padding: 0px'>[Images]</td></tr></table></td></tr>";

            string htmlImages = "";
            string shoreDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\EvroTro\\args\\";
            int imagesCount = 0;

            // Organizers
            foreach (MeetingAttendee att in mp.organizers) {
                if (imagesCount == RegistryData.MaxAttendeePictures) {
                    break;
                }
                if (att.avatarUrl != "") {
                    hasAttendeeAvatars = true;
                    if (DownloadAvatarImage(att.avatarUrl, shoreDataFolder, imagesCount)) {
                        var htmlImage = String.Format("<img src=file://{0}{1}.xbm >", shoreDataFolder, imagesCount);
                        htmlImages += htmlImage;
                        imagesCount += 1;
                    }
                }
            }

            // Presenters
            foreach (MeetingAttendee att in mp.presenters) {
                if (imagesCount == RegistryData.MaxAttendeePictures) {
                    break;
                }
                if (att.avatarUrl != "") {
                    hasAttendeeAvatars = true;
                    if (DownloadAvatarImage(att.avatarUrl, shoreDataFolder, imagesCount)) {
                        var htmlImage = String.Format("<img src=file://{0}{1}.xbm >", shoreDataFolder, imagesCount);
                        htmlImages += htmlImage;
                        imagesCount += 1;
                    }
                }
            }

            // Participants
            foreach (MeetingAttendee att in mp.participants) {
                if (imagesCount == RegistryData.MaxAttendeePictures) {
                    break;
                }
                if (att.avatarUrl != "") {
                    hasAttendeeAvatars = true;
                    if (DownloadAvatarImage(att.avatarUrl, shoreDataFolder, imagesCount)) {
                        var htmlImage = String.Format("<img src=file://{0}{1}.xbm >", shoreDataFolder, imagesCount);
                        htmlImages += htmlImage;
                        imagesCount += 1;
                    }
                }
            }

            if (!hasAttendeeAvatars) {
                return "";
            }

            int numMore = mp.organizers.Count + mp.presenters.Count + mp.participants.Count - RegistryData.MaxAttendeePictures;
            if (numMore > 0) {
                var strNumMore = String.Format("(+{0} more attendees)", numMore);
                htmlAttendees = htmlAttendees.Replace("[AttendeesLabel]", RemoveBrackets(mp.attendeesLabel) + " " + strNumMore);
            }
            else {
                htmlAttendees = htmlAttendees.Replace("[AttendeesLabel]", RemoveBrackets(mp.attendeesLabel));
            }

            htmlAttendees = htmlAttendees.Replace("[Images]", htmlImages);
            return htmlAttendees + htmlWhiteLine;
        }

        static bool DownloadAvatarImage(string avatarUrl, string savePath, int imageCount)
        {
            bool success = false;
            try {
                WebRequest request = WebRequest.Create(avatarUrl);
                WebResponse response = request.GetResponse();
                Image image = Image.FromStream(response.GetResponseStream());
                using (Bitmap squareImage = new Bitmap(image, new Size(100, 100)))
                    squareImage.Save(String.Format("{0}{1}.xbm", savePath, imageCount));
                success = true;
            }
            catch (Exception exc) {
                System.Console.WriteLine("EXCEPTION: " + exc.ToString());
            }
            return success;
        }

        static string setUpOverview(MeetingParams mp)
        {
            if (String.IsNullOrWhiteSpace(mp.overview)) {
                return "";
            }

            string htmlOverview = "<tr style='background-color: #FAFAFA;'><td><table style='padding:2px 5px; height:90px;'><tr style='height:10px'><td style='width: 10px;'></td><td></td></tr><tr style='font: 15px Arial, Helvetica, sans-serif;'><td style='width: 10px;'></td><td>[OverviewLabel]</td></tr><tr><td style='width: 10px;'></td><td style='width: 550px;'><p style='width: 540px; white-space: normal; font:12px Arial, Helvetica, sans-serif;'>[OverviewText]</p></td></tr></table></td></tr>";
            htmlOverview = htmlOverview.Replace("[OverviewLabel]", RemoveBrackets(mp.overviewLabel));
            htmlOverview = htmlOverview.Replace("[OverviewText]", EncodeText(mp.overview));
            return htmlOverview + htmlWhiteLine;
        }

        static string setUpAgenda(MeetingParams mp)
        {
            if (mp.agenda == null || mp.agenda.Count == 0) {
                return "";
            }

            string htmlAgenda = "<tr style='background-color: #FAFAFA;'><td><table style='padding:2px 5px; height:90px;'><tr style='height:10px'><td style='width:10px;'></td><td></td></tr><tr style='font: 15px Arial, Helvetica, sans-serif;'><td style='width:10px;'></td><td>[AgendaLabel]</td></tr><tr style='height:10px'><td style='width:10px;'></td><td></td></tr><tr><td style='width:10px;'></td><td><table style='width: 550px; font-size:12px; font: 12px Arial, Helvetica, sans-serif;'><tr style='height:8px'>[strAgendaColors]</tr><tr style='color: #999999; height:10px;'>[strAgendaItemText]</tr><tr style='color: #333333; height:10px;'>[strAgendaTimes]</tr></table></td></tr><tr style='height:10px'><td style='width:10px;'></td><td></td></tr></table></td></tr>";
            string strAgendaColors = "";
            string strAgendaItemText = "";
            string strAgendaTimes = "";

            foreach (MeetingAgendaItem item in mp.agenda) {
                strAgendaColors += "<td style='width: " + item.percent + "%; background-color: " + WebUtility.HtmlEncode(item.color) + ";'></td>";
                strAgendaItemText += "<td style='width: " + item.percent + "%'><span>" + WebUtility.HtmlEncode(item.name) + "</span></td>";
                strAgendaTimes += "<td style='width: " + item.percent + "%;'><span>" + item.time + " [Minutes]</span></td>";
                strAgendaTimes = strAgendaTimes.Replace("[Minutes]", RemoveBrackets(mp.minutesLabel));
            }

            htmlAgenda = htmlAgenda.Replace("[AgendaLabel]", RemoveBrackets(mp.agendaLabel));
            htmlAgenda = htmlAgenda.Replace("[strAgendaColors]", strAgendaColors);
            htmlAgenda = htmlAgenda.Replace("[strAgendaItemText]", strAgendaItemText);
            htmlAgenda = htmlAgenda.Replace("[strAgendaTimes]", strAgendaTimes);
            return htmlAgenda + htmlWhiteLine;
        }

        static string setUpJoin(MeetingParams mp)
        {
            string htmlJoin = "<tr style='background-color: #FAFAFA;'><td><table style='padding:2px 5px; height:90px;'><tr style='height:10px'><td style='width: 10px;'></td><td></td></tr><tr><td style='width:10px;'></td><td><table style='font: 15px Arial, Helvetica, sans-serif;'><colgroup><col style='width:250px; height:20px'></colgroup><tr>[HowToJoinLabel]</tr><tr style='height:28px; font: 15px Arial, Helvetica, sans-serif;'><td style='text-align: center; width:220px; border-radius: 5px; color: white; background-color: #09CF94;'><a href='[JoinURL]' style='color: #FFFFFF; font-size: 15px; font-family: Arial;'>[HowToJoinButton]</a></td></tr><tr style='height:10px'><td></td></tr><tr><td><a href='[ParticipantURL]'>[ParticipantURL]</a><br /><table border='0' style='font: 15px Arial, Helvetica, sans-serif;'>[InfoData]</table></td></tr></table></td></tr><tr style='height:10px'><td></td><td></td></tr></table></td></tr>";

            htmlJoin = htmlJoin.Replace("[JoinURL]", EncodeText(mp.JoinURL));
            htmlJoin = htmlJoin.Replace("[HowToJoinLabel]", RemoveBrackets(mp.howToJoinLabel));
            htmlJoin = htmlJoin.Replace("[HowToJoinButton]", RemoveBrackets(mp.howToJoinButton));
            htmlJoin = htmlJoin.Replace("[ParticipantURL]", EncodeText(mp.participantURL));

            string htmlDialInfo = GetInfoData(mp);
            htmlJoin = htmlJoin.Replace("[InfoData]", htmlDialInfo);
            
            return htmlJoin + htmlWhiteLine;
        }

        private static string GetInfoData(MeetingParams mp)
        {
            string htmlDialInfo = "";

            AddInfoRow(ref htmlDialInfo, mp.localDialInLabel, mp.localDialIn);
            AddInfoRow(ref htmlDialInfo, mp.dialInExtensionLabel, mp.dialInExtension);
            AddInfoRow(ref htmlDialInfo, mp.participantCodeLabel, mp.participantCode);
            AddInfoRow(ref htmlDialInfo, mp.UCBpasswordLabel, mp.UCBpassword);
            AddInfoRow(ref htmlDialInfo, mp.voipLabel, mp.voipNumber);
            AddInfoRow(ref htmlDialInfo, mp.iOSDevicesLabel, mp.iosDevicesNumber);
            AddInfoRow(ref htmlDialInfo, mp.otherDevicesLabel, mp.otherDevicesNumber);

            AddInfoRow(ref htmlDialInfo, mp.additionalCallingInfoLabel, mp.additionalCallingInfo);

            return htmlDialInfo;
        }

        private static void AddInfoRow(ref string htmlDialInfo, string label, string value)
        {
            if (String.IsNullOrWhiteSpace(value) || String.IsNullOrWhiteSpace(label)) {
                return;
            }
            htmlDialInfo += "<tr><td>" + RemoveBrackets(label) + "</td>";
            htmlDialInfo += "<td style='padding-left:10px'>" + EncodeText(value) + "</td></tr>";
        }

        static string setUpDropBoxFiles(MeetingParams mp)
        {
            if (mp.files == null || mp.files.Count == 0) {
                return "";
            }

            string htmlFiles = "<tr style='background-color: #FAFAFA;'><td><table style='padding:2px 5px; height:90px;'><tr style='height:10px'><td style='width: 10px;'></td><td></td></tr><tr style='font: 15px Arial, Helvetica, sans-serif;'><td style='width:10px;'></td><td>[filesLabel]</td></tr><tr style='height:10px'><td style='width: 10px;'></td><td></td></tr><tr><td style='width:10px;'></td><td><table>[FilesList]</table></td></tr><tr style='height:10px'><td style='width:10px;'></td><td></td></tr></table></td></tr>";

            htmlFiles = htmlFiles.Replace("[filesLabel]", RemoveBrackets(mp.filesLabel));

            string htmlFilesList = "";
            foreach (MeetingFile file in mp.files) {
                htmlFilesList += "<tr><td style='width: 150px; height: 32px;font:12px Arial, Helvetica, sans-serif;'><a href='" + WebUtility.HtmlEncode(file.url) + "'>" + WebUtility.HtmlEncode(file.filename) + "</a></td></tr><br/>";
            }

            htmlFiles = htmlFiles.Replace("[FilesList]", htmlFilesList);

            return htmlFiles + htmlWhiteLine;
        }

        private static string RemoveBrackets(string s)
        {
            if (String.IsNullOrWhiteSpace(s)) {
                return "";
            }
            s = s.Replace("{", "\\{");
            s = s.Replace("}", "\\}");
            s = s.Replace("\\", "\\\\");
            return s;
        }

        private static string EncodeText(string s)
        {
            return WebUtility.HtmlEncode(RemoveBrackets(s));
        }

        static string SetContent(MeetingParams mp)
        {
            string htmlContent = htmlStarting + "\n";

            htmlContent += setUpMeetingTitle(mp);

            htmlContent += setUpAttendees(mp);

            htmlContent += setUpOverview(mp);

            htmlContent += setUpAgenda(mp);

            htmlContent += setUpDropBoxFiles(mp);

            htmlContent += setUpJoin(mp);

            htmlContent += htmlEnding;
            return htmlContent;
        }

        public static byte[] GetRTFBody(MeetingParams mp)
        {
            // Get content
            string htmlBody = SetContent(mp);

            // Save content to file
            string shoreDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            string bodyFilename = shoreDataFolder + "\\EvroTro\\args\\meeting.html";
            string rtfFilename = shoreDataFolder + "\\EvroTro\\args\\meetingRtf.rtf";
            int sourceEncoding = 65001; // Unicode UTF-8

            System.IO.File.WriteAllText(bodyFilename, htmlBody);
            // ----- OPEN WORD APPLICATION AND CONVERT FILE ---------
            var oWord = new Microsoft.Office.Interop.Word.Application();
            object inFile = bodyFilename;
            object outFile = rtfFilename;
            object sourceEncodingObject = sourceEncoding;
            object missing = System.Type.Missing;
            oWord.Documents.Open(ref inFile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref sourceEncodingObject, ref missing, ref missing, ref missing, ref missing, System.Reflection.Missing.Value);
            object FileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatRTF;

            // 4728137 - When Outlook creates the email body from Rtf, linked pictures behave like inline memory picutres, not with the Rtf,
            // changing the LinkFormat.SavePictureWithDocument to True to save pictures with doc and breaklink to make it a memory picture (in case of 
            // pictures beinig deleted after it'll still display)
            foreach (Microsoft.Office.Interop.Word.Field fld in oWord.ActiveDocument.Fields) {
                if (fld.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldIncludePicture && fld.LinkFormat != null) {
                    fld.LinkFormat.SavePictureWithDocument = true;
                    fld.LinkFormat.BreakLink();
                }
            }

            foreach (Microsoft.Office.Interop.Word.Shape shp in oWord.ActiveDocument.Shapes) {
                if (shp.LinkFormat != null) {
                    shp.LinkFormat.SavePictureWithDocument = true;
                    shp.LinkFormat.BreakLink();
                }
            }

            foreach (Microsoft.Office.Interop.Word.InlineShape shp in oWord.ActiveDocument.InlineShapes) {
                if (shp.LinkFormat != null) {
                    shp.LinkFormat.SavePictureWithDocument = true;
                    shp.LinkFormat.BreakLink();
                }
            }

            oWord.ActiveDocument.SaveAs(ref outFile, ref FileFormat, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            oWord.Quit(ref missing, ref missing, ref missing);

            // get body (wait for file to be available)
            string strBody = null;
            for (int i = 0; i < 10; i++) {
                try {
                    Thread.Sleep(500);
                    strBody = System.IO.File.ReadAllText(rtfFilename);
                    if (!String.IsNullOrWhiteSpace(strBody)) {
                        break;
                    }
                }
                catch {
                    // try again
                }
            }

            if (String.IsNullOrWhiteSpace(strBody)) {
                return SHrtf.GetRTFBody(mp);
            }
            else {
                return System.Text.Encoding.ASCII.GetBytes(strBody);
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace dravovio
{
    class SHMPVMailMessage
    {
        //below hmtl mark-up is taken out from meeting-place-visualizer
        static string htmlStarting = "<!DOCTYPE html><html><head></head><body style='font-family: Arial, Helvetica, sans-serif;padding-left:10px'>";
        static string htmlEnding = "</body></html>";
       

        static string setUpMeetingTitle(MeetingParams mp)
        {
            string title = "<p style='font-size:18px'> [InviteText] </p><table style='width:600px;font-size:14px'><tr><td style='width:100px; color:#595959; vertical-align:top;'><span>[TitleLable]</span></td><td style='width:400px; vertical-align:top;'><b>[Subject]</b></td></tr></table><br>";

            title = title.Replace("[InviteText]", HtmlText(mp.mpvInviteText));
            title = title.Replace("[TitleLable]", HtmlText(mp.mpvTitleLable));
            title = title.Replace("[Subject]", HtmlText(mp.subject));

            return title;
        }

        static string setUpDescription(MeetingParams mp)
        {
            if (String.IsNullOrWhiteSpace(mp.overview))
                return "";

            string desc = "<table style='width:600px;font-size:14px'><tr><td style='width:100px; color:#595959; vertical-align:top;'><span>[DescriptionLable]</span></td><td style='width:400px; vertical-align:top;'><b>[Description]</b></td></tr></table style='width:600px'><br>";

            desc = desc.Replace("[DescriptionLable]", HtmlText(mp.mpvDescriptionLable));
            desc = desc.Replace("[Description]", HtmlText(mp.overview));

            return desc;

         
        }

        static string setUpJoin(MeetingParams mp)
        {
            string join = "<table style='width: 600px;'><tr style='height:28px;'><td style='text-align: center; border-radius: 5px;  background-color: #09CF94;'><a href='[JoinURL]' style='font-size: 15px; color: white; font-family: Arial;'>[HowToJoinButton]</a></td></tr></table><br>";

            join = join.Replace("[JoinURL]",HtmlUrl(mp.JoinURL));
            join = join.Replace("[HowToJoinButton]", HtmlText(mp.howToJoinButton));

            return join;
        }

        static string setUpDailInfo(MeetingParams mp)
        {
            if (mp.mpvPstnNumbers.Count == 0)
            {
                mp.mpvPstnNumbers.Add(new PstnNumbers
                {
                    pstnNumber = "+1 800 555 0100",
                    countryCode = "US"
                });
                mp.mpvPstnNumbers.Add(new PstnNumbers
                {
                    pstnNumber = "+44 (0)20 7946 0000",
                    countryCode = "GB"
                });
            }

            string info = "<p>[mpvJoinFromLabel]</p><table style='color:#595959'><tr><td><span style='color:#3366BB'>[USNumber]</span> ([USCode] [mpvTollFreeText])</td></tr><tr><td><span style='color:#3366BB'>[GBNumber]</span> ([GBCode])</td></tr><tr><td><a href='[mpvDialInfoUrl]' style='color:#3366BB'>[mpvDialInNumbersText]</a></td></tr><tr><td>[mpvAccessCodeLable] [ParticipantCode]</td></tr></table><br><p>[mpvMoreInfoText] <a href='http://support.evrotro.com' style='color:#3366BB'>http://support.evrotro.com</a></p>";

            info = info.Replace("[mpvJoinFromLabel]",HtmlText(mp.mpvJoinFromLabel));
            info = info.Replace("[mpvAccessCodeLable]", HtmlText(mp.mpvAccessCodeLable));
            info = info.Replace("[mpvDialInNumbersText]", HtmlText(mp.mpvDialInNumbersText));
            info = info.Replace("[mpvMoreInfoText]", HtmlText(mp.mpvMoreInfoText));
            info = info.Replace("[mpvTollFreeText]", HtmlText(mp.mpvTollFreeText));

            info = info.Replace("[ParticipantCode]", HtmlText(mp.participantCode));
            info = info.Replace("[mpvDialInfoUrl]", HtmlUrl(mp.mpvDialInfoUrl));
            info = info.Replace("[USNumber]", HtmlText(mp.mpvPstnNumbers[0].pstnNumber));
            info = info.Replace("[USCode]", HtmlText(mp.mpvPstnNumbers[0].countryCode));
            info = info.Replace("[GBNumber]", HtmlText(mp.mpvPstnNumbers[1].pstnNumber));
            info = info.Replace("[GBCode]", HtmlText(mp.mpvPstnNumbers[1].countryCode));

            return info;
        }

        static string HtmlText(string s)
        {
            return WebUtility.HtmlEncode(RemoveBrackets(s));
        }

        static string HtmlUrl(string s)
        {
            Uri uri;
            if (String.IsNullOrWhiteSpace(s) || !Uri.TryCreate(s.Trim(), UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return "";
            return HtmlText(s.Trim());
        }

        static string RemoveBrackets(string s)
        {
            if (String.IsNullOrWhiteSpace(s))
                return "";
            s = s.Replace("{", "\\{");
            s = s.Replace("}", "\\}");
            s = s.Replace("\\", "\\\\");
            return s;
        }

        static string SetContent(MeetingParams mp)
        {
            //make the body
            string script = htmlStarting+"\n";
            script += setUpMeetingTitle(mp);
            script += setUpDescription(mp);
            script += setUpJoin(mp);
            script += setUpDailInfo(mp);       
            script += htmlEnding;
            return script;
        }


        // convert the HTML message into RTF body using Word because EWS ConvertHtmlMessageContentToRTF function doesn't work
        // to properly escape bracket and backslach, make sure to replace all double bracket and double backslach with single one
        public static byte[] GetRTFBody(MeetingParams mp)
        {
             string script = SetContent(mp);
             string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string htmlPath = localAppData + "\\EvroTro\\args\\meeting.html";
            string rtfPath = localAppData + "\\EvroTro\\args\\meetingRtf.rtf";
            int encoding = 65001; //utf-8
            File.WriteAllText(htmlPath, script);
            //for some reason, it often failed to save the rtf
            //so I added the retry
            string returnContent = null;
            // open Word and convert the HTML to RTF
            // Word must be installed on machine for this to work
            Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
            //below function misses a new parameter: XMLTransform, but it works by just putting two System.Parameters at end
            object filename = htmlPath;
            object savedfilename = rtfPath;
            object encodingParam = encoding;
            object missing = Type.Missing;
            wordApp.Documents.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref encodingParam, ref missing, ref missing, ref missing, ref missing, System.Reflection.Missing.Value);
            object format = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatRTF;
            foreach (Microsoft.Office.Interop.Word.Field field in wordApp.ActiveDocument.Fields)
            {
                if (field.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldIncludePicture && field.LinkFormat != null)
                {
                    field.LinkFormat.SavePictureWithDocument = true;
                    field.LinkFormat.BreakLink();
                }
            }
            foreach (Microsoft.Office.Interop.Word.Shape shape in wordApp.ActiveDocument.Shapes)
            {
                if (shape.LinkFormat != null)
                {
                    shape.LinkFormat.SavePictureWithDocument = true;
                    shape.LinkFormat.BreakLink();
                }
            }
            foreach (Microsoft.Office.Interop.Word.InlineShape inlineShape in wordApp.ActiveDocument.InlineShapes)
            {
                if (inlineShape.LinkFormat != null)
                {
                    inlineShape.LinkFormat.SavePictureWithDocument = true;
                    inlineShape.LinkFormat.BreakLink();
                }
            }
            wordApp.ActiveDocument.SaveAs(ref savedfilename, ref format, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            wordApp.Quit(ref missing, ref missing, ref missing);
            for (int tries = 0; tries < 10; tries++)
            {
                try
                {
                    System.Threading.Thread.Sleep(500);
                    returnContent = System.IO.File.ReadAllText(rtfPath);

                    if (!String.IsNullOrWhiteSpace(returnContent))
                        break;
                }
                catch { }
            }

            if (String.IsNullOrWhiteSpace(returnContent))
            {
                return SHrtf.GetRTFBody(mp);
            }

            return Encoding.ASCII.GetBytes(returnContent);
        }

    }
}

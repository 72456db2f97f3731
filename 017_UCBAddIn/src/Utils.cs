/*
 * Stores conferencing settings on Outlook appointments as typed user properties, builds a
 * MeetingItem snapshot from an inspector's appointment and an optional dialog, and sends it to the
 * UCBServerAdapter singleton to add, update or remove a meeting. CreateMeeting, UpdateMeeting and
 * RemoveMeeting each call CreateMeetingFromItem, run the server call inside WaitForm.Execute, and
 * then write the result back through insp.SetMeetingData. After that they either tag the subject
 * with a bracketed code and build a Word table in the body, or strip both. Defaults holds
 * process-wide static settings, loaded once from HKCU by its static constructor and written back
 * by SaveToRegistry. Log starts tracing lazily and tracks that with the static _bInitialized flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using EvroTro.PCM.UCBUtils;
using Word = Microsoft.Office.Interop.Word;
using System.Diagnostics;
using EvroTro.Tracing;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Drawing;
using MeetingItem = EvroTro.PCM.UCBUtils.MeetingItem;



namespace UCBAddIn
{
    // This class contains utilities for Message.MeetingItem and Outlook interaction
    // with UCB.svc
    class Utils
    {
        /// <summary>
        /// These names serve two purposes: they are Outlook user property names on the appointment,
        /// and several of them are also registry value names read and written by Defaults.
        /// </summary>
        public const string PropMeetingId = "STMeetingId";
        public const string PropMeetingCreator = "STMeetingCreator";
        public const string PropSubject = "STSubject";
        public const string PropStart = "STStart";
        public const string PropEnd = "STEnd";
        public const string PropDuration = "STDuration";
        public const string PropRecurrence = "STRecurrence";
        public const string PropLeaderCode = "STLeaderCode";
        public const string PropLeaderURL = "STLeaderURL";
        public const string PropParticipantCode = "STParticipantCode";
        public const string PropParticipantURL = "STParticipantURL";
        public const string PropCallbackNumber = "STCallbackNumber";
        public const string PropMeetingType = "STMeetingType";
        public const string PropMeetingPwd = "STMeetingPassword";
        public const string PropAudioFeedback = "STAudioFeedback";
        public const string PropLocalDialIn = "STLocalDialIn";
        public const string PropMuteOnEntry = "STMuteOnEntry";
        public const string PropCanSeeOthers = "STCanSeeOthers";
        public const string PropCanMessageOthers = "STCanMessageOthers";
        public const string PropMustPress1 = "STMustPress1";
        public const string PropAdditionalCallingInfo = "STAdditionalCallingInfo";
        public const string PropVoipNumber = "STVoipNumber";
        public const string PropiosDevicesNumber = "STiosDevicesNumber";
        public const string PropOtherDevicesNumber = "STOtherDevicesNumber";
        public const string PropDialInExtension = "STDialInExtension";
        public const string EvroTroConferencing = "EvroTroConferencingInformation";
        public const string propAttendees = "STAttendees";
        public const string PropIsSavedByClient = "STIsSavedByClient";

        /* These defaults are derived from the Registry when possible, or hard coded */
        public class Defaults
        {
            /// <summary>
            /// Path relative to HKEY_CURRENT_USER. The static constructor opens it read-only, and
            /// SaveToRegistry creates it if it is absent.
            /// </summary>
            private const string _sRegKey = @"Software\EvroTro\Client\Outlook\";
            /// <summary>
            /// Stays null until loaded from the registry. If it is still null or empty at the end
            /// of the static constructor, it takes RegistryData.UserDN.
            /// </summary>
            private static string _callbackNumber = null; // subscriber's external caller id
            private static string _meetingPassword = null;
            private static MeetingItem.MeetingType _meetingType = MeetingItem.MeetingType.Panel;
            private static bool _muteOnEntry = false;
            private static bool _canSeeOthers = true;
            private static bool _canMessageOthers = true;
            private static bool _mustPress1 = true;
            private static MeetingItem.AudioFeedback _audioFeedback = MeetingItem.AudioFeedback.PlayTone;
            /// <summary>
            /// Becomes true only when the registry key existed at type initialization, or when the
            /// public setter is used. SaveToRegistry leaves it unchanged.
            /// </summary>
            private static bool _readFromRegistry = false;

            // properties
            public static string CallbackNumber { get { return _callbackNumber; } set { _callbackNumber = value; } }
            public static MeetingItem.MeetingType MeetingType { get { return _meetingType; } set { _meetingType = value; } }
            public static bool MuteOnEntry { get { return _muteOnEntry; } set { _muteOnEntry = value; } }
            public static bool CanSeeOthers { get { return _canSeeOthers; } set { _canSeeOthers = value; } }
            public static bool CanMessageOthers { get { return _canMessageOthers; } set { _canMessageOthers = value; } }
            public static bool MustPress1 { get { return _mustPress1; } set { _mustPress1 = value; } }
            public static string MeetingPassword { get { return _meetingPassword; } set { _meetingPassword = value; } }
            public static MeetingItem.AudioFeedback AudioFeedback { get { return _audioFeedback; } set { _audioFeedback = value; } }
            public static bool ReadFromRegistry { get { return _readFromRegistry; } set { _readFromRegistry = value; } }

            /// <summary>
            /// Runs once, before the first use of any Defaults member. Each setting overrides its
            /// hard-coded default only when the value exists and is stored as a DWORD, because 'as
            /// int?' yields null for other kinds such as a string.
            /// </summary>
            static Defaults()
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(_sRegKey);
                if (registryKey != null)
                {
                    int? result = null;

                    // The stored integer is cast straight to the enum.
                    result = registryKey.GetValue(PropMeetingType) as int?;
                    if (result != null)
                    {
                        _meetingType = (MeetingItem.MeetingType)result;
                    }

                    result = registryKey.GetValue(PropMuteOnEntry) as int?;
                    if (result != null)
                    {
                        // Any nonzero DWORD counts as true. For example, 1 or 5 gives true and 0
                        // gives false.
                        _muteOnEntry = result != 0;
                    }

                    result = registryKey.GetValue(PropCanSeeOthers) as int?;
                    if (result != null)
                    {
                        _canSeeOthers = result != 0;
                    }

                    result = registryKey.GetValue(PropCanMessageOthers) as int?;
                    if (result != null)
                    {
                        _canMessageOthers = result != 0;
                    }

                    result = registryKey.GetValue(PropMustPress1) as int?;
                    if (result != null)
                    {
                        _mustPress1 = result != 0;
                    }

                    result = registryKey.GetValue(PropAudioFeedback) as int?;
                    if (result != null)
                    {
                        _audioFeedback = (MeetingItem.AudioFeedback)result;
                    }

                    // If the value is missing, the current field (still null here) is returned. A
                    // value stored as a non-string kind also becomes null through 'as string'.
                    _callbackNumber  = registryKey.GetValue(PropCallbackNumber, _callbackNumber) as string;
                    _meetingPassword = registryKey.GetValue(PropMeetingPwd, _meetingPassword) as string;

                    _readFromRegistry = true;
                    registryKey.Close();
                }

                // Covers a missing key, a missing value, and an empty string. SaveToRegistry
                // writes null as an empty string, so a saved blank number falls back to UserDN
                // again on the next load.
                if (string.IsNullOrEmpty(_callbackNumber))
                {
                    _callbackNumber = RegistryData.UserDN; // don't add to registry or save, so that changes do not persist
                }
            }
           
            /// <summary>
            /// CreateSubKey opens the key for writing or creates it. Null strings are written as
            /// empty strings and booleans as 1 or 0, so the static constructor reads back the same
            /// values on the next start.
            /// </summary>
            public static void SaveToRegistry()
            {
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(_sRegKey);
                if (registryKey != null)
                {
                    registryKey.SetValue(PropCallbackNumber , _callbackNumber ?? string.Empty, RegistryValueKind.String);
                    registryKey.SetValue(PropMeetingPwd     , _meetingPassword ?? string.Empty, RegistryValueKind.String);
                    registryKey.SetValue(PropMeetingType    , _meetingType    , RegistryValueKind.DWord );
                    registryKey.SetValue(PropMuteOnEntry    , _muteOnEntry    ? 1 : 0, RegistryValueKind.DWord );
                    registryKey.SetValue(PropCanSeeOthers   , _canSeeOthers   ? 1 : 0, RegistryValueKind.DWord );
                    registryKey.SetValue(PropCanMessageOthers,_canMessageOthers? 1 : 0, RegistryValueKind.DWord );
                    registryKey.SetValue(PropMustPress1     , _mustPress1     ? 1 : 0, RegistryValueKind.DWord );
                    registryKey.SetValue(PropAudioFeedback  , _audioFeedback  , RegistryValueKind.DWord );
                    registryKey.Close();
                }
            }
        }

        /// <summary>
        /// Inserts hyphens between groups of digits in the code
        /// </summary>
        public static string GetFormattedCode(string ucbCode)
        {
            // Inserts a hyphen after every three characters while more than four remain, so the
            // last group holds two to four characters. For "123456789": i becomes 3, giving
            // "123-456789"; then i becomes 7, giving "123-456-789"; then 11 minus 8 is 3, which
            // stops the loop. For "1234567" the result is "123-4567", and "1234" is returned
            // unchanged.
            StringBuilder sb = new StringBuilder(ucbCode);
            int compareWith = 4;
            int skipCount = 3;
            for (int i = 0; sb.Length - i > compareWith; i++)
            {
                i = i + skipCount;
                sb.Insert(i, "-");
            }
            return sb.ToString();
        }


        /// <summary>
        /// Set by Log once ShoreTrace.StartLogging has been called, so logging is started only once
        /// per process.
        /// </summary>
        private static bool _bInitialized = false;

        /// <summary>
        /// Returns null when the property is absent or its value is not a string.
        /// </summary>
        public static string GetUserProperty(AppointmentItem item, string propName)
        {
            string result = null;
            UserProperty up = item.UserProperties[propName];
            if (up != null)
            {
                result = up.Value as string;
            }
            return result;
        }

        /// <summary>
        /// Returns null when the property is absent or its value is not a boxed int.
        /// </summary>
        public static int? GetUserPropertyInt(AppointmentItem item, string propName)
        {
            int? result = null;
            UserProperty up = item.UserProperties[propName];
            if (up != null)
            {
                result = up.Value as int?;
            }
            return result;
        }

        public static bool? GetUserPropertyBool(AppointmentItem item, string propName)
        {
            bool? result = null;
            UserProperty up = item.UserProperties[propName];
            if (up != null)
            {
                result = up.Value as bool?;
            }
            return result;
        }

        /// <summary>
        /// A missing property is added first. A null or empty value then deletes it, so passing an
        /// empty value always leaves the item without the property.
        /// </summary>
        public static void SetUserProperty(AppointmentItem item, string propName, string val)
        {
            UserProperty up = item.UserProperties[propName];
            if (up == null)
            {
                up = item.UserProperties.Add(propName, OlUserPropertyType.olText, false);
            }

            if (String.IsNullOrEmpty(val))
            {
                up.Delete();
                return;
            }

            up.Value = val;
        }

        /// <summary>
        /// Same pattern for integers: a null value deletes the property and any other value is
        /// stored as olInteger.
        /// </summary>
        public static void SetUserProperty(AppointmentItem item, string propName, int? val)
        {
            UserProperty up = item.UserProperties[propName];
            if (up == null)
            {
                up = item.UserProperties.Add(propName, OlUserPropertyType.olInteger, false);
            }

            if (val != null)
            {
                up.Value = (int)val;
                return;
            }

            up.Delete();
        }

        /// <summary>
        /// Same pattern for booleans: a null value deletes the property and any other value is
        /// stored as olYesNo.
        /// </summary>
        public static void SetUserProperty(AppointmentItem item, string propName, bool? val)
        {
            UserProperty up = item.UserProperties[propName];
            if (up == null)
            {
                up = item.UserProperties.Add(propName, OlUserPropertyType.olYesNo, false);
            }

            if (val != null)
            {
                up.Value = (bool)val;
                return;
            }

            up.Delete();
        }


        public static void CreateMeeting(InspectorWrapper insp)
        {         
            ShoreTrace.TraceLn(@"CreateMeeting called.");

            // No dialog is passed, so any setting missing on the inspector is filled from
            // Defaults.
            MeetingItem mtg = CreateMeetingFromItem(insp, null);

            // call web server
            bool bNoErrors = false;
            
            // The lambda captures mtg, so the object that AddMeeting assigns through ref is the
            // one visible after Execute returns. bNoErrors is set only if AddMeeting returns
            // normally.
            WaitForm.Execute(UCBAddIn.Properties.LocalizableStrings.WaitCreate, () =>
            {
                 UCBServerAdapter.Instance.AddMeeting(ref mtg);
                 bNoErrors = true; 
            });



            if (bNoErrors)
            {
                // update conference id from webserver
                insp.SetMeetingData(mtg);

                // inject code into subject
                InjectSubject(insp, insp.ParticipantCode);

                // add meeting text
                AddMeetingText(insp);

                // This flag makes the next UpdateMeeting call proceed even when ItemHasChanged
                // reports no change and no dialog is given.
                insp.IsMeetingNew = true;

                ShoreTrace.TraceLn(@"CreateMeeting - finished with no delegate errors.");
            }
        }

        /// <summary>
        /// Returns true unless a dev settings file exists in the roaming AppData folder and its
        /// "mainUrl" contains the lowercase text "dev". For example, a mainUrl containing "dev"
        /// yields false.
        /// </summary>
        public static bool isProdCloud()
        {
            bool cloudUsed = true;
            string connectConfig = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "connect.dev.setting.json");
            if (File.Exists(connectConfig))
            {
                var config = Jayrock.Json.Conversion.JsonConvert.Import(File.ReadAllText(connectConfig)) as Jayrock.Json.JsonObject;
                string urlValue = config["mainUrl"] as string;
                cloudUsed = urlValue.Contains("dev") ? false : true;

            }

            return cloudUsed;

        }


        public static void UpdateMeeting(InspectorWrapper insp, MeetingForm dlg)
        {
           // Skips the server call when the meeting is not new, nothing tracked has changed, and
           // no dialog supplied new settings.
           if (!insp.IsMeetingNew && !ItemHasChanged(insp) && dlg==null)
           {
                return;
           }

           // Convert.ToBoolean treats a null string (property absent) as false. A stored "True"
           // suppresses exactly one server update, because the flag is reset to "False" before
           // returning.
           if (Convert.ToBoolean( GetUserProperty(insp.Item, Utils.PropIsSavedByClient)))
           {
               SetUserProperty(insp.Item, Utils.PropIsSavedByClient,"False");
               return;
           }

           MeetingItem mtg = CreateMeetingFromItem(insp, dlg);

           bool bMeetingNotFound = false;
           bool bNoErrors = false;
           
           // Only UCBMeetingNotFoundException is caught here; it is recorded and then rethrown.
           // Any other exception leaves both flags false, so neither branch below runs.
           WaitForm.Execute(UCBAddIn.Properties.LocalizableStrings.WaitUpdate, () =>
           {
               try
               {
                   UCBServerAdapter.Instance.UpdateMeeting(ref mtg);
                   bNoErrors = true;
               }
               catch (UCBMeetingNotFoundException)
               {
                   bMeetingNotFound = true;
                   throw;
               }
           });

           // The server no longer knows this meeting, so all local conferencing state is stripped:
           // the metadata, the bracketed code in the subject, and the body table. The item is not
           // saved in this branch.
           if (bMeetingNotFound)
           {
               // remove unused metadata                
               insp.SetMeetingData(null);
               insp.Item.Subject = ExtractSubject(insp.Item.Subject);
               RemoveMeetingText(insp);
               
               return;
           }
           if (bNoErrors)
           {
               // The refreshed server data is stored before Save, so the saved item carries it.
               insp.SetMeetingData(mtg);
               insp.Item.Save();
           }            
        }

        public static void RemoveMeeting(InspectorWrapper insp, bool bRemoveText)
        {           
            // Built from inspector values and Defaults, so the server receives the meeting id and
            // codes currently stored on the item.
            MeetingItem mtg = CreateMeetingFromItem(insp, null);

            WaitForm.Execute(UCBAddIn.Properties.LocalizableStrings.WaitDelete, () =>
            {
                UCBServerAdapter.Instance.RemoveMeeting(ref mtg);
            });

            // remove metadata and subject conference code
            insp.SetMeetingData(null);
            // Unlike UpdateMeeting, no success flag gates this cleanup: it runs whenever Execute
            // returns.
            insp.Item.Subject = ExtractSubject(insp.Item.Subject);

            if (bRemoveText)
            {
                RemoveMeetingText(insp);
            }
        }

        public static void AddMeetingText(InspectorWrapper insp)
        {
            // Any failure while editing the body is logged and swallowed, so a created meeting is
            // not undone because the body could not be changed.
            try
            {
                Word.Document document = insp.GetInspectorWordEditor();
                AddMeeting(insp, document);

            }
            catch (System.Exception e)
            {
                ShoreTrace.TraceLn(e.ToString());
            }
        }

        

        /// <summary>
        /// Finds the body table whose first cell contains the ClickHereToJoin text, or appends a
        /// new five-row, one-column table. Row 1 holds the join link, row 3 holds the URL link, and
        /// row 5 holds a nested 9-by-2 dial-in table. Reusing an existing table means repeated
        /// calls update it in place instead of adding copies.
        /// </summary>
        private static void AddMeeting(InspectorWrapper insp,Word.Document document)
        {
            Word.Table table = null;
            Word.Table conferenceingTable = null;
            Word.Hyperlink hyperlink = null;
            Word.Hyperlink secondHyperLink = null;
            Word.Range meetingContent = null;

            // find the conferencing meeting table if it exists;
            // other tables are left untouched
            foreach (Word.Table item in document.Tables)
            {
                // Each table is checked inside its own try, so one unreadable table does not stop
                // the search.
                try
                {
                    if (item.Columns.Count > 0 && item.Rows.Count > 0)
                    {
                        if (item.Cell(1, 1).Range.Text.Contains(UCBAddIn.Properties.LocalizableStrings.ClickHereToJoin))
                        {
                            table = item;
                            break;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    ShoreTrace.TraceLn(e.ToString());
                }
            }

            // 3 + 2 gives five rows in one column. Setting Borders.Enable to 0 hides all borders.
            if (table == null)
            {
                meetingContent = document.Content;
                meetingContent.Collapse(Word.WdCollapseDirection.wdCollapseEnd);
                int insert = 2;
                int column = 3;

                table = document.Tables.Add(meetingContent, column + insert, 1);
                table.Borders.Enable = 0;

            }
            else
            {
                // determine if there are any existing hyperlinks
                foreach (Word.Hyperlink item in document.Hyperlinks)
                {
                    // The header link has both its text and screen tip equal to ClickHereToJoin.
                    // The row-3 link has that screen tip but shows the URL as its text. This
                    // matches how the two links are created below. If several links match, the
                    // last one in the document wins.
                    if (item.TextToDisplay == UCBAddIn.Properties.LocalizableStrings.ClickHereToJoin
                            && item.ScreenTip == UCBAddIn.Properties.LocalizableStrings.ClickHereToJoin)
                    {
                        hyperlink = item;
                    }

                    if (item.ScreenTip == UCBAddIn.Properties.LocalizableStrings.ClickHereToJoin
                           && item.TextToDisplay != UCBAddIn.Properties.LocalizableStrings.ClickHereToJoin)
                    {
                        secondHyperLink = item;
                    }
                }
            }



            // format the header cell
            Word.Range range1 = table.Cell(1, 1).Range;
            // The cell, its range and its paragraph format are each shaded so the whole header row
            // appears sea green. The row height is fixed at 30 points.
            Word.Cell cell1 = table.Cell(1, 1);
            Object columnHeight = 30;
            cell1.SetHeight(ref columnHeight, Word.WdRowHeightRule.wdRowHeightExactly);
            table.Cell(1, 1).Shading.BackgroundPatternColor = Word.WdColor.wdColorSeaGreen;
            range1.Shading.BackgroundPatternColor = Word.WdColor.wdColorSeaGreen;
            range1.ParagraphFormat.Shading.BackgroundPatternColor = Word.WdColor.wdColorSeaGreen;
            range1.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;

            table.Cell(1, 1).VerticalAlignment = Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;


            // add our hyperlink
            Object beginInsertPoint, endInsertPoint, hyperlinktext;
            if (hyperlink == null)
            {
                // range2 refers to the same Word Range object as range1, so collapsing it moves
                // range1 to the start of the cell, and the hyperlink is inserted there.
                // columnHeight is reused to hold the collapse direction.
                Word.Range range2 = range1;
                columnHeight = Word.WdCollapseDirection.wdCollapseStart;
                range2.Collapse(ref columnHeight);

                hyperlink = document.Hyperlinks.Add(range1, insp.ParticipantURL,
                    Type.Missing, Properties.LocalizableStrings.ClickHereToJoin,Properties.LocalizableStrings.ClickHereToJoin);
                // White text contrasts with the sea-green shading. The link text is also what lets
                // later calls recognize this table by its first cell.
                hyperlink.Range.Font.Color = Word.WdColor.wdColorWhite;
            }
            else
            {
                // An existing link keeps its text and formatting; only its target changes to the
                // current participant URL.
                hyperlink.Address = insp.ParticipantURL;
            }

          


            // add the conferencing link in its own row
            meetingContent = table.Cell(3, 1).Range;

            Word.Range range3 = meetingContent; //find the hyperlink line
            hyperlinktext = Word.WdCollapseDirection.wdCollapseStart;
            range3.Collapse(ref hyperlinktext);

            if (secondHyperLink == null)
            {
                // The assignment inside the argument list passes the participant URL as the
                // address. The screen tip is ClickHereToJoin and the displayed text is the URL,
                // which is the combination the search above uses to find this link again.
                secondHyperLink = document.Hyperlinks.Add(meetingContent,
                    hyperlinktext = insp.ParticipantURL, Type.Missing, Properties.LocalizableStrings.ClickHereToJoin ,insp.ParticipantURL);
            }
            else
            {
                secondHyperLink.Address = insp.ParticipantURL;
                secondHyperLink.TextToDisplay = insp.ParticipantURL;
            }

            Word.Cell cell3 = table.Cell(3, 1);
            columnHeight = 20;
            cell3.SetHeight(ref columnHeight, Word.WdRowHeightRule.wdRowHeightExactly);

            table.Cell(3, 1).VerticalAlignment = Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;

            // beginInsertPoint briefly holds row 5's range. It is then reset to Type.Missing to
            // fill the optional arguments of Tables.Add.
            beginInsertPoint = table.Cell(5, 1).Range;

            Word.Range range7 = (Word.Range)beginInsertPoint;
            columnHeight = Word.WdCollapseDirection.wdCollapseStart;
            range7.Collapse(ref columnHeight);

            // Tables here counts only tables nested inside this table. When one exists, the first
            // is taken as the dial-in table, and its nine rows by two columns match the rows
            // SetDialInfoTable fills.
            if (table.Tables.Count == 0)
            {
                // add nested table with the dial in info if not already there
                beginInsertPoint = Type.Missing;
                endInsertPoint = Type.Missing;

                conferenceingTable = document.Tables.Add(range7, 9, 2, ref beginInsertPoint, ref endInsertPoint);
            }
            else
            {
                conferenceingTable = table.Tables[1];
            }

            // fill in nested table values
            SetDialInfoTable(insp, conferenceingTable);
        }

       

        /// <summary>
        /// Fills fixed rows: 1 local dial-in, 2 extension, 3 participant code, 4 password, 5 mobile
        /// heading, 6 VoIP, 7 iOS, 8 other devices, 9 additional info. Rows 1 and 5 to 9 are
        /// written only when their data is present, and only row 4 is explicitly blanked. The dial
        /// strings built here are stored back on insp, and CreateMeetingFromItem later copies them
        /// into the MeetingItem sent to the server.
        /// </summary>
        private static void SetDialInfoTable(InspectorWrapper insp, Word.Table table)
        {
            // 1. local dial in
            bool bNonEmptyLocalDialIn = !string.IsNullOrEmpty(insp.LocalDialIn);

            if (bNonEmptyLocalDialIn)
            {
                table.Cell(1, 1).Range.Text = Properties.LocalizableStrings.LocalDialIn;
                table.Cell(1, 1).Range.Font.Bold = 1;
                table.Cell(1, 2).Range.Text = insp.LocalDialIn;
            }

            // 2. dial in extension
            table.Cell(2, 1).Range.Text = Properties.LocalizableStrings.DialInExtensionLabel;
            table.Cell(2, 1).Range.Font.Bold = 1;
            table.Cell(2, 2).Range.Text = insp.dialInExtension;

            // 3. Participant Code
            table.Cell(3, 1).Range.Text = Properties.LocalizableStrings.MeetingTextParticipantCode;
            table.Cell(3, 1).Range.Font.Bold = 1;
            table.Cell(3, 2).Range.Text = insp.ParticipantCodeFormatted;

            // 4. Password
            if (!string.IsNullOrEmpty(insp.MeetingPassword))
            {
                // The label gets a trailing newline, while the password value does not.
                table.Cell(4, 1).Range.Text = Properties.LocalizableStrings.Password + "\n";
                table.Cell(4, 1).Range.Font.Bold = 1;
                table.Cell(4, 2).Range.Text = insp.MeetingPassword;
            }
            else
            {
                table.Cell(4, 1).Range.Text = "";
                table.Cell(4, 2).Range.Text = "";
            }

            if (bNonEmptyLocalDialIn)
            {
                table.Cell(5, 1).Range.Text = Properties.LocalizableStrings.MobileAutoDialLabel;
                table.Cell(5, 1).Range.Font.Bold = 1;

                table.Cell(6, 1).Range.Text = Properties.LocalizableStrings.VoipLabel;
                table.Cell(6, 1).Range.Font.Bold = 1;
                insp.voipNumber = "voip://"+ insp.LocalDialIn.Replace("-","")+";"+insp.ParticipantCode+"#";
                table.Cell(6, 2).Range.Text = insp.voipNumber;

                table.Cell(7, 1).Range.Text = Properties.LocalizableStrings.iOSDevicesLabel;
                table.Cell(7, 1).Range.Font.Bold = 1;
                // With the same inputs this gives "1-555-0100,4821#". The number keeps its hyphens
                // here, unlike the VoIP string.
                insp.iosDevicesNumber = insp.LocalDialIn + "," + insp.ParticipantCode + "#";
                table.Cell(7, 2).Range.Text = insp.iosDevicesNumber;
                insp.Item.Location = insp.iosDevicesNumber; // also show the dial string in the appointment location

                table.Cell(8, 1).Range.Text = Properties.LocalizableStrings.OtherDevicesLabel;
                table.Cell(8, 1).Range.Font.Bold = 1;
                // With the same inputs this gives "1-555-0100x4821#".
                insp.otherDevicesNumber = insp.LocalDialIn +"x"+ insp.ParticipantCode + "#";
                table.Cell(8, 2).Range.Text = insp.otherDevicesNumber;

            }

            if (!string.IsNullOrEmpty(insp.additionalCallingInfo))
            {
                table.Cell(9, 1).Range.Text = Properties.LocalizableStrings.AdditionalCallingInfoLabel;
                table.Cell(9, 1).Range.Font.Bold = 1;
                table.Cell(9, 2).Range.Text = insp.additionalCallingInfo;
                // Only the label cell gets the extra left padding.
                table.Cell(9, 1).LeftPadding = 13;
            }
        }


        /// <summary>
        /// Deletes the first body table identified by the same first-cell test that AddMeeting
        /// uses, and the nested dial-in table goes with it. Exceptions are logged and swallowed, so
        /// the removal paths continue even when the body cannot be edited.
        /// </summary>
        public static void RemoveMeetingText(InspectorWrapper insp)
        {
            try
            {
                Word.Document document = insp.GetInspectorWordEditor();

                foreach (Word.Table item in document.Tables)
                {
                    if (item.Columns.Count > 0 && item.Rows.Count > 0
                        && item.Cell(1, 1).Range.Text.Contains(UCBAddIn.Properties.LocalizableStrings.ClickHereToJoin))
                    {
                        item.Delete();
                        // Stops right after the delete, so the loop does not keep enumerating a
                        // table collection it has just changed.
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                ShoreTrace.TraceLn(e.ToString());
            }

        }

        /// <summary>
        /// Replaces any trailing bracketed code with "[code]", separated from the text by one
        /// space. For example, "Weekly sync [111]" with code "222" becomes "Weekly sync [222]". An
        /// empty code just strips the old tag. If the final result is empty, the subject is left
        /// untouched.
        /// </summary>
        public static void InjectSubject(InspectorWrapper insp, string code)
        {
            string replaceSubject = null;
            string originSubject = ExtractSubject(insp.Item.Subject);

            if (String.IsNullOrEmpty(code))
            {
                replaceSubject = originSubject;
            }
            else
            {
                code = '[' + code + ']';

                // Keeps the subject within 255 characters. For example, a 250-character subject
                // with the 8-character "[123456]" totals 258, so the text is cut to 255 - 1 - 8 =
                // 246 characters, and 246 + 1 space + 8 = 255.
                if (originSubject.Length + code.Length > 255)
                {
                    originSubject = originSubject.Remove(255 - 1 - code.Length);
                }

                if (originSubject.Length == 0)
                {

                    replaceSubject = code;
                }
                else
                {
                    replaceSubject = originSubject + " " + code;
                }

            }
            if (!string.IsNullOrEmpty(replaceSubject))
            {
                insp.Item.Subject = replaceSubject;
            }
        }

        /// <summary>
        /// Removes the span from the last '[' to the last ']', inclusive, then trims. For example,
        /// "Plan [a] review [123]" becomes "Plan [a] review". A subject like "x ] y [" is returned
        /// unchanged because its last '[' follows its last ']'. Null or empty input returns an
        /// empty string.
        /// </summary>
        private static string ExtractSubject(string subject)
        {
            string result = subject;
            if (!String.IsNullOrEmpty(subject))
            {
                int start = subject.LastIndexOf('[');
                int end = subject.LastIndexOf(']');
                if (start >= 0 && start < end)
                {
                    result = subject.Remove(start, end - start + 1).Trim();
                }
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Builds a fresh MeetingItem from the appointment and inspector metadata. When dlg is
        /// given, the dialog's settings replace the stored ones. The title is the subject without
        /// its bracketed code.
        /// </summary>
        public static MeetingItem CreateMeetingFromItem(InspectorWrapper insp, MeetingForm dlg)
        {

            ShoreTrace.TraceLn(@"CreateMeetingFromItem called");

            MeetingItem mtg = new MeetingItem();
            mtg.MeetingId = insp.MeetingId;

            mtg.Title = GenerateTitle(insp.Item);
            mtg.Start = insp.Item.Start;
            mtg.Duration = insp.Item.Duration;
            mtg.LocalDialIn = insp.LocalDialIn;
            mtg.dialInExtension = insp.dialInExtension;
                  
            mtg.MeetingPassword = insp.MeetingPassword;
            mtg.voipNumber = insp.voipNumber;
            mtg.iosDevicesNumber = insp.iosDevicesNumber;
            mtg.otherDevicesNumber = insp.otherDevicesNumber;
            mtg.additionalCallingInfo = insp.additionalCallingInfo;
            mtg.RecurrenceType = "N";
            mtg.IsRecurring = insp.Item.IsRecurring;

            if (mtg.IsRecurring)
            {
                var r = insp.Item.GetRecurrencePattern();
                // A recurring meeting with no end date reports DateTime.MinValue as its End.
                // Otherwise End is the pattern's end date rather than the end of a single
                // occurrence.
                var endDate = DateTime.MinValue;
                if (!r.NoEndDate)
                {
                    endDate = r.PatternEndDate;
                }
                mtg.End = endDate;


                switch (r.RecurrenceType)
                {
                    case OlRecurrenceType.olRecursDaily:
                        mtg.RecurrenceType = "D";
                        break;

                    case OlRecurrenceType.olRecursWeekly:
                        mtg.RecurrenceType = "W";
                        break;

                    case OlRecurrenceType.olRecursMonthly:
                        mtg.RecurrenceType = "M";
                        break;

                    // Recurrence kinds other than daily, weekly and monthly, such as yearly, are
                    // sent as "N", the same code as a non-recurring meeting.
                    default:
                        mtg.RecurrenceType = "N";
                        break;
                }
            }
            else
            {
                mtg.End = insp.Item.End;
            }

            if (dlg == null)
            {
                // ideally we would instantiate a dialog, fill it in with the metadata values
                // then push MeetingItem through on that model.  This uses defaults instead.
                mtg.LeaderCode = insp.LeaderCode;
                mtg.ParticipantCode = insp.ParticipantCode;
                mtg.CallbackNumber = insp.CallbackNumber ?? Defaults.CallbackNumber;
                mtg.MeetingPassword = insp.MeetingPassword ?? Defaults.MeetingPassword;
                mtg.Type = insp.MeetingType ?? Defaults.MeetingType;
                mtg.Attendees = insp.Attendees;
                mtg.MuteOnEntry = insp.MuteOnEntry ?? Defaults.MuteOnEntry;
                mtg.CanSeeOthers = insp.CanSeeOthers ?? Defaults.CanSeeOthers;
                mtg.CanMessageOthers = insp.CanMessageOthers ?? Defaults.CanMessageOthers;
                mtg.MustPress1 = insp.MustPress1 ?? Defaults.MustPress1;
                mtg.Audio = insp.AudioFeedback ?? Defaults.AudioFeedback;
            }
            else
            {
                // Dialog values are taken as given. Only the two codes are trimmed, so stray
                // spaces typed around them are not sent.
                mtg.LeaderCode = dlg.LeaderCode.Trim();
                mtg.ParticipantCode = dlg.ParticipantCode.Trim();
                mtg.CallbackNumber = dlg.CallbackNumber;
                mtg.MeetingPassword = dlg.MeetingPassword;
                mtg.Type = dlg.MeetingType;
                mtg.Attendees = dlg.Attendees;
                mtg.MuteOnEntry = dlg.MuteOnEntry;
                mtg.CanSeeOthers = dlg.CanSeeOthers;
                mtg.CanMessageOthers = dlg.CanMessageOthers;
                mtg.MustPress1 = dlg.MustPress1;
                mtg.Audio = dlg.AudioFeedback;
            }

            // set attendees for non-Exchange users

            if (!RegistryData.IsExchangeEnabled)
            {
                // For non-Exchange setups, the attendee list is rebuilt whenever it is empty or
                // lacks the user's email. Each entry has the form "name,email,role;", and the
                // organizer comes first with role "O".
                if (string.IsNullOrEmpty(mtg.Attendees) || !mtg.Attendees.Contains(RegistryData.UserEmail))
                {
                    Microsoft.Office.Interop.Outlook.AddressEntry addressEntry = insp.Item.GetOrganizer();
                    // GetExchangeUser returns null for a non-Exchange organizer entry. In that
                    // case the user name and email from the registry describe the organizer
                    // instead.
                    if (addressEntry.GetExchangeUser() != null)
                    {
                        ShoreTrace.TraceLn(@"CreateMeetingFromItem- Updating attendees and email. userName:" + addressEntry.GetExchangeUser().Name + @", userEmail:" + addressEntry.GetExchangeUser().PrimarySmtpAddress);
                        mtg.Attendees = string.Format(@"{0},{1},O;", addressEntry.GetExchangeUser().Name, addressEntry.GetExchangeUser().PrimarySmtpAddress);
                    }
                    else
                    {
                        ShoreTrace.TraceLn(@"CreateMeetingFromItem- Updating attendees and email. userName:" + RegistryData.UserName + @", userEmail:" + RegistryData.UserEmail);
                        mtg.Attendees = string.Format(@"{0},{1},O;", RegistryData.UserName, RegistryData.UserEmail);
                    }

                    // Uses the same attendee source as above, the dialog when present or else the
                    // inspector. Null is replaced with an empty string before recipients are
                    // parsed.
                    var recipients = insp.GetRecipients((dlg == null ? insp.Attendees : dlg.Attendees) ?? "");
                    foreach (var item in recipients)
                    {
                        string recipient = string.Format(@"{0},{1},{2};", item.name, item.email, item.role);
                        mtg.Attendees += recipient;
                    }
                }
            }

            ShoreTrace.TraceLn(@"CreateMeetingFromItem finished.");
            return mtg;
        }

        /// <summary>
        /// Compares the snapshot stored on insp with the live appointment: subject without its
        /// code, start as a UTC file-time string, duration, recurring flag, attendees, and the
        /// recurrence end. Any difference is logged and returns true.
        /// </summary>
        public static bool ItemHasChanged(InspectorWrapper insp)
        {
            bool attendeesHaveChanged = insp.HasAttendeesChanged();
            bool patternHasChanged = false;

            string title = GenerateTitle(insp.Item);

            // The pattern end is checked only when the item was recurring before and still is. A
            // switch between recurring and non-recurring is caught by the IsRecurring comparison
            // below.
            if (insp.IsRecurring == true && insp.Item.IsRecurring)
            {
                var endDate = DateTime.MinValue;
                if (!insp.Item.GetRecurrencePattern().NoEndDate)
                {
                    endDate = insp.Item.GetRecurrencePattern().PatternEndDate;
                }
                // The end is converted the same way MeetingItem converts it, so a pattern with no
                // end date compares DateTime.MinValue's converted value against the stored one.
                if (MeetingItem.GetEndUnixUTC(endDate) != insp.End)
                {
                    patternHasChanged = true;
                }
            }
            if (insp.Subject != title || insp.Start != insp.Item.Start.ToFileTimeUtc().ToString() ||
                (insp.Duration != insp.Item.Duration || insp.IsRecurring != insp.Item.IsRecurring || attendeesHaveChanged ||
                patternHasChanged))
            {
                Log(
                     string.Format("Old/New subject: {0}/{1}, Old/New Start: {2}/{3}, Old/New Duration: {4}/{5}, Old/New Recurring: {6}/{7} pattern change: {8}",
                     insp.Subject, title, insp.Start, insp.Item.Start.ToFileTimeUtc().ToString(), insp.Duration, insp.Item.Duration, insp.IsRecurring, insp.Item.IsRecurring, patternHasChanged
                    ));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts a process whose file name is the URL, so the shell's handler for that kind of URL
        /// opens it.
        /// </summary>
        public static void NavigateURL(string url)
        {
            Process p = new Process();
            p.StartInfo.FileName = url;
            p.Start();
        }

        public static string GetLeaderURLParams(InspectorWrapper insp)
        {
            // Uses inspector values with Defaults as fallbacks, because no dialog is passed. The
            // adapter turns the snapshot into query parameters.
            MeetingItem mtg = Utils.CreateMeetingFromItem(insp, null);

            return UCBServerAdapter.Instance.GetLeaderURLParams(mtg);
        }

        public static string GetParticipantURLParams(InspectorWrapper insp)
        {
            MeetingItem mtg = Utils.CreateMeetingFromItem(insp, null);

            return UCBServerAdapter.Instance.GetParticipantURLParams(mtg);
        }

        /// <summary>
        /// Both the server and the user name come from the registry. Each missing value throws a
        /// UCBException whose message is the specific error, a newline, and the shared instruction.
        /// sUserName, the ticket and the addresses are passed through unchanged.
        /// </summary>
        public static void InitializeServerAdapter(string sUserName, string ticketBase64,String casServerIP,String browserIP,bool bHttps)
        {
            string format = "{0}\n{1}";
            string ucbServer = RegistryData.UCBServer;
            if (String.IsNullOrEmpty(ucbServer))
            {
                throw new UCBException(String.Format(format, Properties.LocalizableStrings.InitErrorUCBServer, Properties.LocalizableStrings.InitErrorRunPCM));
            }

            string userName = RegistryData.UserName;
            if (String.IsNullOrEmpty(userName))
            {
                throw new UCBException(String.Format(format, Properties.LocalizableStrings.InitErrorUser, Properties.LocalizableStrings.InitErrorRunPCM));
            }

            UCBServerAdapter.Instance.Initialize(ucbServer, userName, sUserName, ticketBase64,casServerIP,browserIP,bHttps);
        }

        public static void Login()
        {
            UCBServerAdapter.Instance.Login();
        }

        public static void ApplyColorScheme(Form dlg)
        {
           
            // 1 is the fallback when the key or value is missing, or when reading it fails.
            int colorScheme = 1;
            try
            {
                using (var theme = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\12.0\Common"))
                {
                    if (theme != null)
                        colorScheme = (int)theme.GetValue("Theme", 1);
                }
                
            }
            catch (System.Exception e1)
            {
                Utils.Log(String.Format("ApplyColorScheme failed: {0}",e1.Message));
            }
            Color selectedColor;
            // Theme values 2 and 3 select a light gray background. Every other value selects a
            // light blue one.
            if (colorScheme == 2 || colorScheme == 3)
            {
                selectedColor = Color.FromArgb(255, 240, 241, 242);
            }
            else
            {
                selectedColor = Color.FromArgb(255, 227, 239, 255);
            }
            dlg.BackColor = selectedColor;
        }

        public static string GetLocalIPAddress()
        {
            var addresses = Dns.GetHostAddresses(Dns.GetHostName());
            string addr = null;
            foreach (var ip in addresses)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    addr = ip.ToString();
                    break;
                }
            }
            if (String.IsNullOrEmpty(addr))
            {
                addr = "127.0.0.1";
            }
            return addr;
        }

        /// <summary>
        /// Writes nothing unless tracing is enabled in the registry, and starts the trace session
        /// on the first enabled call. Other methods here call ShoreTrace.TraceLn directly and
        /// bypass this check.
        /// </summary>
        public static void Log(string s)
        {
            if (!RegistryData.UCBAddInTracingEnabled)
            {
                return;
            }
            if (!_bInitialized)
            {
                ShoreTrace.StartLogging(@"UCBAddIn");
                _bInitialized = true;
            }
            ShoreTrace.TraceLn(s);
        }

        /// <summary>
        /// An appointment is returned as is. A meeting request yields its associated appointment,
        /// with false meaning it is not added to the calendar. Any other item yields null.
        /// </summary>
        public static AppointmentItem GetAppointmentItem(object item)
        {
            if (item is AppointmentItem)
            {
                return item as AppointmentItem;
            }
            else if (item is Microsoft.Office.Interop.Outlook.MeetingItem)
            {
                return (item as Microsoft.Office.Interop.Outlook.MeetingItem).GetAssociatedAppointment(false);
            }
            Log(@"GetItem returning null.");
            return null;
        }

        /// <summary>
        /// Removes the bracketed code from the subject, and falls back to the localized
        /// OutlookMeeting text when nothing remains. ItemHasChanged uses the same rule, so stored
        /// and current titles are compared on equal terms.
        /// </summary>
        private static string GenerateTitle(AppointmentItem item)
        {
            string title = ExtractSubject(item.Subject);
            if (!String.IsNullOrEmpty(title))
            {
                return title;
            }

            return UCBAddIn.Properties.LocalizableStrings.OutlookMeeting;
        }

        /// <summary>
        /// Removes spaces, parentheses and hyphens, because Replace with a null replacement deletes
        /// each occurrence. For example, "(555) 010-0100" becomes "5550100100".
        /// </summary>
        private static string StripNumber(string number)
        {
            string[] stripThese = new string[]{
                " ",
                "(",
                ")",
                "-"
            };
            string stripped = number;
            foreach (string element in stripThese)
            {
                stripped = stripped.Replace(element, null);
            }
            return stripped;
        }
    }
}

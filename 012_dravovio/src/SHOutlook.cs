/*
 * Drives Outlook through its COM interop to open prefilled meeting and contact windows, and
 * reports what Outlook can create. SetMeeting either creates a new meeting or finds an existing
 * one by GlobalAppointmentID in the user's calendar, or in the organizer's shared calendar for
 * delegates. It then writes the custom properties, the RTF body, the times and the recipients, and
 * saves and displays the item. SetContact and isOutlookPluginsAvailable return their result as bit
 * flags from eOutlookItem. GetOutlookVersion reads the Outlook executable path from the registry
 * and returns the file's major version.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using UCBAddIn;

namespace dravovio
{
    public class SHOutlook
    {
        /// <summary>
        /// Bit flags combined with bitwise OR into the int results of SetMeeting, SetContact and
        /// isOutlookPluginsAvailable; when both are present the result is 0x3.
        /// </summary>
        private enum eOutlookItem
        {
            eContactAvailable = 0x1,
            eMeetingAvilable = 0x2
        }

        /// <summary>
        /// Lookups are case-sensitive because the default string comparer is used, so only the
        /// upper-case keywords match.
        /// </summary>
        static Dictionary<string, OlRecurrenceType> _recurrenceDic = new Dictionary<string, OlRecurrenceType>
        {
        { "DAILY", OlRecurrenceType.olRecursDaily},
        { "WEEKLY", OlRecurrenceType.olRecursWeekly },
        { "MONTHLY", OlRecurrenceType.olRecursMonthly},
        { "YEARLY", OlRecurrenceType.olRecursYearly}
        };

        /// <summary>
        /// Uses the same numbering as System.DayOfWeek: 0 is Sunday and 6 is Saturday.
        /// </summary>
        static Dictionary<int, OlDaysOfWeek> _daysOfWeekDic = new Dictionary<int, OlDaysOfWeek>
        {
        {0,OlDaysOfWeek.olSunday},
        {1,OlDaysOfWeek.olMonday},
        {2,OlDaysOfWeek.olTuesday},
        {3,OlDaysOfWeek.olWednesday},
        {4,OlDaysOfWeek.olThursday},
        {5,OlDaysOfWeek.olFriday},
        {6,OlDaysOfWeek.olSaturday},
        };

        /// <summary>
        /// Called once per path by Array.ForEach, so an exception from one delete stops the
        /// remaining deletions and propagates to the caller.
        /// </summary>
        static Action<string> deleteFile = (sFile) =>
        {
            File.Delete(sFile);
        };

        /// <summary>
        /// Returns the calendar appointment whose GlobalAppointmentID equals mp.ewsUID or its
        /// converted form, or null when the calendar cannot be opened or nothing matches.
        /// </summary>
        static AppointmentItem GetMeeting(MeetingParams mp)
        {
            Application oApp = new Application();


            Folder folder = null;

            // For delegates the organizer's address must resolve; if it does not, folder stays
            // null and the method returns null.
            if (mp.isDelegate)
            {
                Recipient r = oApp.Session.CreateRecipient(mp.organizer.email);
                if (r.Resolve())
                {
                    folder = oApp.Session.GetSharedDefaultFolder(r, OlDefaultFolders.olFolderCalendar) as Folder;
                }
            }
            else
            {
                folder = oApp.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar) as Folder; // obtains a calendar folder
            }

            if (folder == null)
            {
                return null;
            }


            DateTime startTime = DateTime.Now;


            // Only appointments starting from one day before now are searched, so an older meeting
            // is never found.
            startTime = startTime.AddDays(-1.0);


            Items Appointments = GetAppointmentsInRange(folder, startTime);


            if (Appointments != null && Appointments.Count > 0)
            {
                string modifiedUid = "";

                // The converted ID is built only for delegates or hyphenated IDs; each item is
                // then compared against both the raw and the converted value.
                if (mp.isDelegate || mp.ewsUID.Contains('-'))
                {
                    modifiedUid = FromUniqueIdToGlobalAppointmentId(mp.ewsUID);
                }

                foreach (object obj in Appointments)
                {
                    // An item that cannot be cast to AppointmentItem or read is logged and
                    // skipped, so one bad item does not end the search.
                    try
                    {
                        var AppointmentItem = (AppointmentItem)obj;

                        if (AppointmentItem != null)
                        {
                            if (mp.ewsUID == AppointmentItem.GlobalAppointmentID || modifiedUid == AppointmentItem.GlobalAppointmentID)
                            {
                                return AppointmentItem;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Console.WriteLine("Warning Found Corrupt Meeting");
                        Console.WriteLine(ex.ToString());
                    }
                }
            }

            return null;
        }

        static Items GetAppointmentsInRange(Folder folder, DateTime startTime)
        {
            // The "g" format uses the current culture's short date and short time pattern, so the
            // filter text depends on the machine's regional settings.
            string filter = "[Start] >= '" + startTime.ToString("g") + "'";
            try
            {
                Items Items = folder.Items;
                // IncludeRecurrences is set before Restrict so that recurring series are expanded
                // into individual occurrences in the result.
                Items.IncludeRecurrences = true;
                Items iTemp = Items.Restrict(filter);
                // An empty result is reported as null, the same as a failure, so callers need only
                // test for null.
                if (iTemp.Count > 0)
                {
                    return iTemp;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the email address when present and otherwise falls back to the display name; an
        /// attendee with neither is skipped. Each added recipient gets the given type.
        /// </summary>
        static void SetRecipient(AppointmentItem meeting,List<MeetingAttendee> list, OlMeetingRecipientType type)
        {
            foreach (MeetingAttendee a in list)
            {
                if (!string.IsNullOrWhiteSpace(a.email))
                {
                    Recipient recp = meeting.Recipients.Add(a.email);
                    recp.Type = (int)type;
                }
                else if (!string.IsNullOrWhiteSpace(a.name))
                {
                    Recipient recp = meeting.Recipients.Add(a.name);
                    recp.Type = (int)type;
                }
            }
        }

        /// <summary>
        /// Each ASCII character of the ID becomes two upper-case hex digits; for example "ab-1"
        /// gives "61622D31". That text is placed after a fixed hex header and followed by "00",
        /// giving the hex form compared with GlobalAppointmentID. Characters outside ASCII become
        /// '?' (0x3F) through Encoding.ASCII.
        /// </summary>
        static string FromUniqueIdToGlobalAppointmentId(string guid)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(guid);
            string sEwsUid = string.Empty;

            foreach (byte chr in bytes)
            {
                sEwsUid += chr.ToString("X2");
            }
            string a = string.Format("{0}{1}00", "040000008200E00074C5B7101A82E0080000000000000000000000000000000000000000310000007643616C2D55696401000000", sEwsUid);


            // The hex text is parsed back into bytes two digits at a time and re-emitted by
            // BitConverter, whose '-' separators are stripped, giving upper-case hex with no
            // separators.
            bytes = new byte[a.Length / 2];
            for (int i = 0; i < a.Length / 2; i++)
            {
                byte b = byte.Parse(a.Substring(i * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                bytes[i] = b;
            }
            return BitConverter.ToString(bytes).Replace("-", string.Empty);

        }

        /// <summary>
        /// Parses hex pairs into bytes and Base64-encodes them; for example "0A0B" becomes bytes
        /// 0x0A, 0x0B and then "Cgs=". Because of integer division, a trailing odd character is
        /// ignored.
        /// </summary>
        static string GetObjectIdStringFromUid(string id)
        {
            byte[] bytes = new byte[id.Length / 2];
            for (int i = 0; i < id.Length / 2; i++)
            {
                byte b = byte.Parse(id.Substring(i * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                bytes[i] = b;
            }
            return Convert.ToBase64String(bytes);
        }


        /// <summary>
        /// Reverse direction: Base64 decoded to upper-case hex, so "Cgs=" becomes "0A0B".
        /// </summary>
        static public string Base64StringToHexString (string base64String)
        {
            byte[] bytes = Convert.FromBase64String(base64String);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; ++i)
            {
                sb.Append(bytes[i].ToString("X2"));
            }

            return sb.ToString();
        }


        /// <summary>
        /// Produces one "name,email,role;" entry per attendee; for example name "n" and email "e"
        /// with role "O" give "n,e,O;". An empty list gives "", and a null name or email becomes an
        /// empty field.
        /// </summary>
        static public string AttendeeListToString(List<MeetingAttendee> list, string role)
        {
            string retval = "";
            foreach(MeetingAttendee a in list)
            {
                retval += String.Format("{0},{1},{2};", a.name, a.email, role);
            }
            return retval;
        }


        /// <summary>
        /// Returns the eMeetingAvilable flag on success and throws when an existing meeting to edit
        /// or cancel cannot be found.
        /// </summary>
        static public int SetMeeting(MeetingParams mp)
        {

            Application oApp = null;
            AppointmentItem newAppointmentItem = null;
            RecurrencePattern recurPattern = null;

            int retval = 0;
            try
            {
                oApp = new Application();

                if (mp.editMode == EditMode.NEW)
                {
                    Folder folder = oApp.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar) as Folder;

                    newAppointmentItem = (AppointmentItem)oApp.CreateItem(OlItemType.olAppointmentItem);
                    newAppointmentItem.MeetingStatus = OlMeetingStatus.olMeeting;
                }
                else
                {
                    // Cancel only displays the found meeting unchanged and returns early; no
                    // properties, body or recipients are written.
                    if (mp.editMode == EditMode.CANCEL)
                    {
                        newAppointmentItem = GetMeeting(mp);
                        if (newAppointmentItem == null)
                        {
                            throw new System.Exception("Cant find meeting");
                        }
                        newAppointmentItem.Display(Type.Missing);
                        retval |= (int)eOutlookItem.eMeetingAvilable;
                        return retval;
                    }


                    newAppointmentItem = GetMeeting(mp);

                    if (newAppointmentItem == null)
                    {
                        throw new System.Exception("Cant find meeting");
                    }
                }

                STUserProps upb = new STUserProps(newAppointmentItem);

                upb.Subject = newAppointmentItem.Subject = mp.subject;
                // Start is stored as the Windows file-time tick count (100-ns units since 1601)
                // written out as decimal text.
                upb.Start = mp.startTime.ToFileTimeUtc().ToString();
                upb.Duration = mp.duration;
                upb.IsRecurring = null;
                upb.IsRecurring = mp.isRecurring;
                upb.MeetingCreator = oApp.Session.CurrentUser.Name;
                upb.MeetingType = (STUserProps.EnumMeetingType)mp.meetingType;
                upb.MuteOnEntry = mp.muteOnEntry;
                upb.CanSeeOthers = mp.showEveryonesNames;
                upb.CanMessageOthers = mp.IMWithEveryone;
                // MustPress1 is stored as the inverse of automaticallyAddedToAudio.
                upb.MustPress1 = !mp.automaticallyAddedToAudio;
                upb.AudioFeedback = (STUserProps.EnumAudioFeedback)mp.audioFeedback;
                upb.LeaderCode = mp.leaderCode;
                upb.LeaderURL = mp.leaderURL;
                upb.ParticipantCode = mp.participantCode;
                upb.ParticipantURL = mp.participantURL;
                upb.MeetingPassword = mp.UCBpassword;

                // Only organizers, presenters and participants, tagged O, P and R, go into this
                // string; optional and resource attendees are not included.
                upb.Attendees = AttendeeListToString(mp.organizers, "O") + AttendeeListToString(mp.presenters, "P") + AttendeeListToString(mp.participants, "R");
                upb.LocalDialIn = mp.localDialIn;
                upb.additionalCallingInfo = mp.additionalCallingInfo;
                upb.voipNumber = mp.voipNumber;
                upb.iosDevicesNumber = mp.iosDevicesNumber;
                upb.otherDevicesNumber = mp.otherDevicesNumber;
                upb.dialInExtension = mp.dialInExtension;
                newAppointmentItem.Location = mp.location;
                upb.MeetingId = mp.ucbID.ToString();
                newAppointmentItem.ResponseRequested = mp.requestResponses;
                // Companies holds a fixed prefix followed by ucbID.
                newAppointmentItem.Companies = "evrotro:" + mp.ucbID;

                Boolean isWordInstalled = false;
                // Word is treated as installed when the Word.Application key exists under
                // HKEY_CLASSES_ROOT. Without Word, the SHrtf body is used even for video meetings;
                // with Word, the body builder depends on isVideoMeeting.
                using (RegistryKey RegKey = Registry.ClassesRoot.OpenSubKey("Word.Application"))
                {
                    isWordInstalled = (RegKey != null);
                }
                if (!isWordInstalled)
                {
                     newAppointmentItem.RTFBody = SHrtf.GetRTFBody(mp);
                } 
                else 
                {
                    if (mp.isVideoMeeting)
                    {
                        newAppointmentItem.RTFBody = SHMPVMailMessage.GetRTFBody(mp);
                    }
                    else
                    {
                        newAppointmentItem.RTFBody = SHMailMessage.GetRTFBody(mp);
                    }
                }

                // set Start End Time
                if (!(mp.isRecurring))
                {
                    // A single meeting gets its times directly, while a recurring one has them set
                    // on its recurrence pattern; no other pattern fields are set here.
                    newAppointmentItem.Start = mp.startTime;
                    newAppointmentItem.End = mp.endTime;
                }
                else
                {
                    recurPattern = newAppointmentItem.GetRecurrencePattern();
                    recurPattern.StartTime = mp.startTime;
                    recurPattern.EndTime = mp.endTime;
                }

                // need to clear all recipients ,otherwise they will get the new one again
                for (int nIndex = newAppointmentItem.Recipients.Count; nIndex > 0; nIndex--)
                {
                    // Recipients is 1-based and removal shifts later entries down, so removing
                    // from the highest index keeps every index valid until the list is empty.
                    newAppointmentItem.Recipients.Remove(nIndex);
                }
                // set the attendees...
                SetRecipient(newAppointmentItem, mp.organizers, OlMeetingRecipientType.olRequired);
                // Organizers, presenters and participants all become required recipients; their
                // roles are kept only in the Attendees property string.
                SetRecipient(newAppointmentItem, mp.presenters, OlMeetingRecipientType.olRequired);
                SetRecipient(newAppointmentItem, mp.participants, OlMeetingRecipientType.olRequired);
                SetRecipient(newAppointmentItem, mp.optionalAttendees, OlMeetingRecipientType.olOptional);
                SetRecipient(newAppointmentItem, mp.resourceAttendees, OlMeetingRecipientType.olResource);
                retval |= (int)eOutlookItem.eMeetingAvilable;

                // The item is saved before it is displayed, so the edits persist even if the
                // window is then closed without sending.
                newAppointmentItem.Save();

                newAppointmentItem.Display(Type.Missing);

                // Runs after the meeting is displayed; if the folder does not exist,
                // Directory.GetFiles throws and the exception leaves SetMeeting through its catch.
                CleanupDownloadedImageFiles();
            }
            catch (System.Exception ex)
            {
                throw ex ;
            }
            return retval;
        }

        /// <summary>
        /// Deletes every .xbm file in a fixed subfolder of the user's local application data
        /// folder.
        /// </summary>
        static public void CleanupDownloadedImageFiles()
        {
            String sFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvroTro\\args\\";

            Array.ForEach(System.IO.Directory.GetFiles(sFolder, "*.xbm"), deleteFile);
        }

        /// <summary>
        /// Starts from a blank contact. A non-blank UniqueNativeID replaces it with the existing
        /// item of that entry ID; otherwise a non-blank phone number is set on the new contact. A
        /// non-blank email is set in both cases, overwriting Email1Address on an existing contact.
        /// A null contactParam shows a blank contact, and the item is displayed but not saved here.
        /// </summary>
        static public int SetContact(ContactParams contactParam)
        {
            Application oApp = null;
            ContactItem contactItem = null;

            int retval = 0;
            try
            {
                oApp = new Application();
                contactItem = (ContactItem)oApp.CreateItem(OlItemType.olContactItem);

                if (contactParam != null)
                {
                    if (contactParam.UniqueNativeID != null && "" != contactParam.UniqueNativeID.Trim())
                    {
                        NameSpace ns = oApp.GetNamespace("MAPI");
                        contactItem = (ContactItem)ns.GetItemFromID(contactParam.UniqueNativeID);
                    }
                    else if (contactParam.PhoneNumber != null && "" != contactParam.PhoneNumber.Trim())
                    {
                        contactItem.BusinessTelephoneNumber = contactParam.PhoneNumber.Trim();
                    }

                    if (contactParam.EmailAddress != null && contactParam.EmailAddress.Trim() != string.Empty)
                    {
                        contactItem.Email1Address = contactParam.EmailAddress;
                    }

                }
                contactItem.Display(Type.Missing);
                retval |= (int)eOutlookItem.eContactAvailable;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                contactItem = null;
                oApp = null;
            }
            return retval;
        }

        /// <summary>
        /// Runs two independent probes, each on a fresh Application, that create a contact and an
        /// appointment; a probe that fails leaves its bit clear, so the result is 0 to 3. The
        /// created items are not saved.
        /// </summary>
        static public int isOutlookPluginsAvailable()
        {
            Application oApp = null;

            int retval = 0;

            try
            {
                oApp = new Application();
                ContactItem contactItem = (ContactItem)oApp.CreateItem(OlItemType.olContactItem);
                retval |= (int)eOutlookItem.eContactAvailable;
            }

            catch (System.Exception)
            {
            }
            finally
            {
                oApp = null;
            }

            try
            {
                oApp = new Application();
                AppointmentItem meeting = (AppointmentItem)oApp.CreateItem(OlItemType.olAppointmentItem);
                retval |= (int)eOutlookItem.eMeetingAvilable;
            }
            catch (System.Exception)
            {
            }
            finally
            {
                oApp = null;
            }
            return retval;
        }

        static public string getcontactID(string firstName)
        {
            return "";
        }

        /// <summary>
        /// Returns the major part of OUTLOOK.EXE's file version as text, or "0" when no path is
        /// registered or the file does not exist.
        /// </summary>
        public static string GetOutlookVersion()
        {
            String ver = "";
            RegistryKey RegKey = Registry.CurrentUser;

            // The per-user App Paths key is tried first and the machine-wide one only when it is
            // missing; the key's default value holds the executable path.
            RegKey = RegKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE", false);

            if (RegKey != null)
            {
                ver = RegKey.GetValue(String.Empty).ToString();
            }
            else
            {
                RegKey = Registry.LocalMachine;
                RegKey = RegKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE", false);

                if (RegKey != null)
                {
                    ver = RegKey.GetValue(String.Empty).ToString();
                }
            }


            if (string.IsNullOrWhiteSpace(ver))
            {
                return "0";
            }


            if (System.IO.File.Exists(ver))
            {
                var versioninfo = FileVersionInfo.GetVersionInfo(ver);
                return versioninfo.FileMajorPart.ToString();
            }
            else
            {
                return "0";
            }

        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvroTro.Tests
{
    /// <summary>
    /// dravovio run as a program, on an args file of the test's, each run with a home, registry and Outlook store of its own.
    /// </summary>
    public class DravovioTests
    {
        private const string Calendar = "{ \"name\": \"Calendar\", \"id\": \"f-calendar\", \"default\": \"olFolderCalendar\", \"itemType\": \"olAppointmentItem\", \"items\": [] }";
        private const string Contacts = "{ \"name\": \"Contacts\", \"id\": \"f-contacts\", \"default\": \"olFolderContacts\", \"itemType\": \"olContactItem\", "
            + "\"items\": [ { \"EntryID\": \"c-ada\", \"FirstName\": \"Ada\", \"LastName\": \"Byron\", \"Email1Address\": \"ada@example.com\" } ], "
            + "\"folders\": [ { \"name\": \"Suppliers\", \"id\": \"f-suppliers\", \"itemType\": \"olContactItem\", \"folders\": [ { \"name\": \"Local\", \"id\": \"f-local\", \"itemType\": \"olContactItem\" } ] }, "
            + "{ \"name\": \"Sync Issues\", \"id\": \"f-hidden\", \"itemType\": \"olContactItem\", \"properties\": { \"http://schemas.microsoft.com/mapi/proptag/0x10F4000B\": true } } ] }";
        private const string Store = "{ \"name\": \"Mailbox - Alice\", \"currentUser\": \"Alice Archer\", \"folders\": [ " + Contacts + ", " + Calendar + " ], "
            + "\"sharedFolders\": [ { \"name\": \"Carol's Contacts\", \"id\": \"f-carol\", \"itemType\": \"olContactItem\" }, "
            + "{ \"name\": \"Carol's Calendar\", \"id\": \"f-carol-calendar\", \"itemType\": \"olAppointmentItem\" } ] }";

        /// <summary>
        /// A meeting with its conference, an organizer, a presenter, a participant, an optional and a resource attendee.
        /// </summary>
        private static JObject Meeting()
        {
            return JObject.Parse("{ \"subject\": \"Budget review\", \"location\": \"Bridge\", \"startTime\": \"2031-03-10T10:00:00\", \"endTime\": \"2031-03-10T11:00:00\", "
                + "\"editMode\": 0, \"ucbID\": 4711, \"participantCode\": \"4567\", \"JoinURL\": \"https://meet.example/4711\", \"howToJoinButton\": \"Join\", "
                + "\"hostedbyText\": \"Hosted by \", \"host\": \"Alice Archer\", \"duration\": 60, \"requestResponses\": false, "
                + "\"organizers\": [ { \"name\": \"Alice Archer\", \"email\": \"alice@example.com\", \"avatarUrl\": \"\" } ], "
                + "\"presenters\": [ { \"name\": \"Bob Baker\", \"email\": \"bob@example.com\", \"avatarUrl\": \"\" } ], "
                + "\"participants\": [ { \"name\": \"Carol\", \"email\": \"\", \"avatarUrl\": \"\" } ], "
                + "\"optionalAttendees\": [ { \"name\": \"Dan\", \"email\": \"dan@example.com\" } ], "
                + "\"resourceAttendees\": [ { \"name\": \"Room 1\", \"email\": \"room1@example.com\" } ] }");
        }

        private static string Body(JToken appointment)
        {
            return Encoding.ASCII.GetString(Convert.FromBase64String((string)appointment["RTFBody"]));
        }

        private static string[] Recipients(JToken appointment)
        {
            return appointment["Recipients"].Select(r => (string)r["Name"] + ":" + (int)r["Type"]).ToArray();
        }

        [Fact]
        public void AMeetingIsCreatedWithItsAttendeesAndBodyAndASecondRunWithItsIdUpdatesIt()
        {
            using (Run run = new Run(Store))
            {
                Assert.Equal(0, run.Start("meeting", Meeting().ToString()));
                JToken created = run.Folder("f-calendar")["items"].Single();
                Assert.Equal("Budget review", (string)created["Subject"]);
                Assert.Equal("Bridge", (string)created["Location"]);
                Assert.Equal("olMeeting", (string)created["MeetingStatus"]);
                Assert.False((bool)created["ResponseRequested"]);
                Assert.Equal("evrotro:4711", (string)created["Companies"]);
                Assert.Equal(new[] { "alice@example.com:1", "bob@example.com:1", "Carol:1", "dan@example.com:2", "room1@example.com:3" }, Recipients(created));
                Assert.Equal("4711", (string)created["UserProperties"]["STMeetingId"]);
                Assert.Equal("Alice Archer", (string)created["UserProperties"]["STMeetingCreator"]);
                Assert.Equal("Alice Archer,alice@example.com,O;Bob Baker,bob@example.com,P;Carol,,R;", (string)created["UserProperties"]["STAttendees"]);
                Assert.True((bool)created["UserProperties"]["STMustPress1"]);
                // Without Word, 012's own rich text: the subject, the host and the join link.
                Assert.Contains(@"\fs40 Budget review \line", Body(created));
                Assert.Contains("Hosted by  Alice Archer", Body(created));
                Assert.Contains(@"HYPERLINK ""https://meet.example/4711""", Body(created));
                Assert.Contains("Outlook displays AppointmentItem", run.Error);

                JObject update = Meeting();
                update["editMode"] = 1;
                update["ewsUID"] = created["GlobalAppointmentID"];
                update["subject"] = "Budget review, moved";
                update["startTime"] = "2031-03-11T14:00:00";
                update["endTime"] = "2031-03-11T15:30:00";
                update["participants"] = JArray.Parse("[ { \"name\": \"Eve\", \"email\": \"eve@example.com\", \"avatarUrl\": \"\" } ]");
                update["optionalAttendees"] = new JArray();
                update["resourceAttendees"] = new JArray();
                Assert.Equal(0, run.Start("meeting", update.ToString()));
                JToken updated = run.Folder("f-calendar")["items"].Single();
                Assert.Equal((string)created["EntryID"], (string)updated["EntryID"]);
                Assert.Equal("Budget review, moved", (string)updated["Subject"]);
                Assert.Equal(new DateTime(2031, 3, 11, 14, 0, 0), (DateTime)updated["Start"]);
                Assert.Equal(new DateTime(2031, 3, 11, 15, 30, 0), (DateTime)updated["End"]);
                Assert.Equal(new[] { "alice@example.com:1", "bob@example.com:1", "eve@example.com:1" }, Recipients(updated));
                Assert.Contains(@"\fs40 Budget review, moved \line", Body(updated));
            }
        }

        [Fact]
        public void AMeetingToEditMustBeInTheCalendarOrForADelegateInTheOrganizersSharedCalendarByItsEwsUid()
        {
            // The global appointment id that the EWS UID "uid-4711" stands for.
            const string GlobalId = "040000008200E00074C5B7101A82E0080000000000000000000000000000000000000000310000007643616C2D556964010000007569642D3437313100";
            string sStore = "{ \"name\": \"Mailbox - Alice\", \"folders\": [ " + Calendar + " ], "
                + "\"sharedFolders\": [ { \"name\": \"Bob's Calendar\", \"id\": \"f-bob\", \"itemType\": \"olAppointmentItem\", \"owner\": \"bob@example.com\", \"sharedDefault\": \"olFolderCalendar\", "
                + "\"items\": [ { \"EntryID\": \"a-bob\", \"GlobalAppointmentID\": \"" + GlobalId + "\", \"Subject\": \"Bob's review\", \"Start\": \"2031-03-10T10:00:00\" } ] } ], "
                + "\"addressBook\": [ { \"name\": \"Bob Baker\", \"address\": \"bob@example.com\" } ] }";
            using (Run run = new Run(sStore))
            {
                JObject edit = Meeting();
                edit["editMode"] = 1;
                edit["ewsUID"] = "uid-4711";
                Assert.Equal(-1, run.Start("meeting", edit.ToString()));
                Assert.Empty(run.Folder("f-calendar")["items"]);
                edit["editMode"] = 2;
                Assert.Equal(-1, run.Start("meeting", edit.ToString()));
                Assert.Contains("Cant find meeting", run.Output);
                edit["editMode"] = 1;

                edit["isDelegate"] = true;
                edit["organizer"] = JObject.Parse("{ \"name\": \"Bob Baker\", \"email\": \"bob@example.com\" }");
                Assert.Equal(0, run.Start("meeting", edit.ToString()));
                JToken updated = run.Folder("f-bob")["items"].Single();
                Assert.Equal("a-bob", (string)updated["EntryID"]);
                Assert.Equal("Budget review", (string)updated["Subject"]);
                Assert.Empty(run.Folder("f-calendar")["items"]);
            }
        }

        [Fact]
        public void WithWordInstalledTheBodyIsWordsRichTextOfTheHtmlBody()
        {
            using (Run run = new Run(Store))
            {
                run.InstallWord();
                JObject meeting = Meeting();
                Assert.Equal(0, run.Start("meeting", meeting.ToString()));
                string sBody = Body(run.Folder("f-calendar")["items"].Single());
                Assert.StartsWith(@"{\rtf1\ansi\ansicpg1252", sBody);
                Assert.Contains(@"\tab Budget review\tab \par", sBody);
                Assert.Contains(@"{\field{\*\fldinst{HYPERLINK ""https://meet.example/4711""}}{\fldrslt{\ul\cf1 Join}}}", sBody);

                // A video meeting's body: the dial-in numbers it falls back on.
                meeting["isVideoMeeting"] = true;
                meeting["subject"] = "Video review";
                Assert.Equal(0, run.Start("meeting", meeting.ToString()));
                sBody = Body(run.Folder("f-calendar")["items"].Single(a => (string)a["Subject"] == "Video review"));
                Assert.Contains("+1 800 555 0100", sBody);
                Assert.Contains("{\\b Video review}", sBody);
            }
        }

        [Fact]
        public void AContactIsOpenedByItsIdOrANewOneWithTheNumberAndAddressGiven()
        {
            using (Run run = new Run(Store))
            {
                Assert.Equal(0, run.Start("contact", "{ \"UniqueNativeID\": \"c-ada\", \"PhoneNumber\": \"+1 408 555 0100\" }"));
                Assert.Contains("Outlook displays ContactItem: {\"EntryID\":\"c-ada\",\"FirstName\":\"Ada\",\"LastName\":\"Byron\",\"Email1Address\":\"ada@example.com\"}", run.Error);

                Assert.Equal(0, run.Start("contact", "{ \"PhoneNumber\": \" +1 408 555 0199 \", \"EmailAddress\": \"new@example.com\" }"));
                Assert.Contains("Outlook displays ContactItem: {\"BusinessTelephoneNumber\":\"+1 408 555 0199\",\"Email1Address\":\"new@example.com\"}", run.Error);
                Assert.Single(run.Folder("f-contacts")["items"]);

                Assert.Equal(-1, run.Start("contact", "{ \"UniqueNativeID\": \"c-nobody\" }"));
            }
        }

        [Fact]
        public void TheOutlookVersionIsTheMajorVersionOfTheFileAppPathsNames()
        {
            using (Run run = new Run(Store))
            {
                Assert.Equal(0, run.Start("dravovioocv", ""));
                Assert.Equal("SHOREDATAOUT={\"SHOREOUTLOOKVER\":0}", run.Output);

                const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE";
                run.SetString(AppPaths, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Microsoft.Office.Interop.Outlook.dll"));
                Assert.Equal(0, run.Start("dravovioocv", ""));
                Assert.Equal("SHOREDATAOUT={\"SHOREOUTLOOKVER\":16}", run.Output);

                run.SetString(AppPaths, Path.Combine(run.Home, "OUTLOOK.EXE"));
                Assert.Equal(0, run.Start("dravovioocv", ""));
                Assert.Equal("SHOREDATAOUT={\"SHOREOUTLOOKVER\":0}", run.Output);
            }
        }

        [Fact]
        public void TheServerNameIsTheUsersAttributeInTheDirectory()
        {
            using (LdapServer.StandInServer directory = new LdapServer.StandInServer(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "directory-data.json"))))
            using (Run run = new Run(Store))
            {
                directory.Start();
                Assert.Equal(0, run.Start("servername", "{ \"UserName\": \"alice\", \"DomainName\": \"localhost\" }"));
                Assert.Equal("SHOREDATAOUT={\"SERVERNAME\":\"localhost\"}", run.Output);

                Assert.Equal(0, run.Start("servername", "{ \"UserName\": \"alice\", \"DomainName\": \"localhost\", \"Password\": \"alice-secret\" }"));
                Assert.Equal("SHOREDATAOUT={\"SERVERNAME\":\"localhost\"}", run.Output);

                Assert.Equal(0, run.Start("servername", "{ \"UserName\": \"bob\", \"DomainName\": \"localhost\" }"));
                Assert.Equal("SHOREDATAOUT={\"SERVERNAME\":\"\"}", run.Output);

                Assert.Equal(-1, run.Start("servername", "{ \"UserName\": \"alice\", \"DomainName\": \"localhost\", \"Password\": \"wrong\" }"));
            }
        }

        [Fact]
        public void ADdeCommandIsSentOnlyWithServerTopicAndCommand()
        {
            using (Run run = new Run(Store))
            {
                string sLog = Path.Combine(run.Home, "DdeCommands.log");
                Assert.Equal(0, run.Start("executeDDEcmd", "{ \"DDEServer\": \"EvroTro\", \"DDETopic\": \"System\", \"DDECommand\": \"[Dial(\\\"1002\\\")]\" }"));
                Assert.Equal(new[] { "EvroTro\tSystem\t[Dial(\"1002\")]" }, File.ReadAllLines(sLog));

                Assert.Equal(0, run.Start("executeDDEcmd", "{ \"DDEServer\": \"EvroTro\", \"DDETopic\": \"\", \"DDECommand\": \"[Dial(\\\"1003\\\")]\" }"));
                Assert.Single(File.ReadAllLines(sLog));
            }
        }

        [Fact]
        public void TheContactFolderTreeLeavesOutHiddenFoldersAndHasTheSharedContactFoldersOnlyWhenTheyAreWalked()
        {
            const string Tree = "{\"title\":\"Contacts\",\"id\":\"f-contacts\",\"children\":[{\"title\":\"Suppliers\",\"id\":\"f-suppliers\",\"children\":"
                + "[{\"title\":\"Local\",\"id\":\"f-local\",\"children\":[]}]}]}";
            using (Run run = new Run(Store))
            {
                Assert.Equal(0, run.Start("outlookfolders", ""));
                Assert.Equal("SHOREDATAOUT={\"OUTLOOKFOLDERS\":[" + Tree + "]}", run.Output);

                run.SetDword(@"Software\EvroTro\Client", "DoNotWalkSharedFolders", 0);
                Assert.Equal(0, run.Start("outlookfolders", ""));
                Assert.Equal("SHOREDATAOUT={\"OUTLOOKFOLDERS\":[" + Tree + ",{\"title\":\"Carol's Contacts\",\"id\":\"f-carol\",\"children\":[]}]}", run.Output);
            }
        }

        [Fact]
        public void EncryptPrintsTheValueEncryptedAndRemovesTheArgsFile()
        {
            using (Run run = new Run(Store))
            {
                Assert.Equal(0, run.Start("Encrypt", "my secret"));
                Assert.StartsWith("SHOREDATAOUT={\"ObfuscatedString\":\"", run.Output);
                string sEncrypted = run.Output.Split('"')[3];
                using (RijndaelManaged aes = new RijndaelManaged { Padding = PaddingMode.ISO10126, Mode = CipherMode.CBC })
                using (ICryptoTransform decryptor = aes.CreateDecryptor(new byte[16], new byte[] { 1, 2, 7, 4, 5, 6, 7, 8, 9, 0x10, 0x15, 0x12, 0x13, 0x14, 0x15, 0x16 }))
                {
                    byte[] encrypted = Convert.FromBase64String(sEncrypted);
                    Assert.Equal("my secret", Encoding.Unicode.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length)));
                }
                Assert.False(File.Exists(run.ArgsFile));
            }
        }

        [Fact]
        public void WithoutAnArgsFileTheProgramFails()
        {
            using (Run run = new Run(Store))
            {
                Assert.Equal(-1, run.Start(null, null));
                Assert.Equal(Store, File.ReadAllText(run.StoreFile));
            }
        }

        /// <summary>
        /// A home (with the args folder, the user's registry and the DDE log), a machine registry and an Outlook store for dravovio.
        /// </summary>
        private sealed class Run : IDisposable
        {
            public readonly string Home = Path.Combine(Path.GetTempPath(), "DravovioTests-" + Guid.NewGuid().ToString("N"));

            public Run(string sStore)
            {
                Directory.CreateDirectory(ArgsFolder);
                Directory.CreateDirectory(MachineRegistry);
                File.WriteAllText(StoreFile, sStore);
            }

            public string ArgsFolder => Path.Combine(Home, ".local", "share", "EvroTro", "args");

            public string ArgsFile => Path.Combine(ArgsFolder, "EvrotroArg.json");

            public string StoreFile => Path.Combine(Home, "outlook-store.json");

            private string MachineRegistry => Path.Combine(Home, "machine-registry");

            public string Output { get; private set; }

            public string Error { get; private set; }

            public void Dispose()
            {
                Directory.Delete(Home, true);
            }

            /// <summary>
            /// Word.Application in HKEY_CLASSES_ROOT, where Mono keeps a key as a folder named in lower case.
            /// </summary>
            public void InstallWord()
            {
                Directory.CreateDirectory(Path.Combine(MachineRegistry, "ClassesRoot", "word.application"));
            }

            public void SetString(string sPath, string sValue)
            {
                Execute("SybeRel.exe", "set REG_SZ \"\" \"" + sValue + "\" \"" + sPath + "\"");
            }

            public void SetDword(string sPath, string sName, int nValue)
            {
                Execute("SybeRel.exe", "set REG_DWORD " + sName + " " + nValue + " \"" + sPath + "\"");
            }

            public JToken Folder(string sEntryID)
            {
                JObject store = JObject.Parse(File.ReadAllText(StoreFile));
                return store.Descendants().OfType<JObject>().Single(folder => (string)folder["id"] == sEntryID);
            }

            /// <summary>
            /// Runs dravovio on an args file of the given type and data (none for a null type); its exit code.
            /// </summary>
            public int Start(string sType, string sData)
            {
                if (sType != null)
                {
                    File.WriteAllText(ArgsFile, new JObject { ["ShoreDataType"] = sType, ["ShoreData"] = sData }.ToString());
                }
                return Execute("dravovio.exe", "");
            }

            private int Execute(string sProgram, string sArguments)
            {
                ProcessStartInfo start = new ProcessStartInfo("mono", sProgram + " " + sArguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                };
                start.EnvironmentVariables["HOME"] = Home;
                start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Home, ".local", "share");
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = MachineRegistry;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                start.EnvironmentVariables["OUTLOOK_STORE"] = StoreFile;
                start.EnvironmentVariables.Remove("DDE_LOG");
                using (Process process = Process.Start(start))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    Output = process.StandardOutput.ReadToEnd();
                    Error = error.Result;
                    process.WaitForExit();
                    return process.ExitCode == 255 ? -1 : process.ExitCode;
                }
            }
        }
    }
}

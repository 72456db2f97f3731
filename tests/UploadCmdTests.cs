using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.ContactUpload;
using EvroTro.CAS.Connection;
using Jayrock.Json;
using Xunit;
using Event = EvroTro.CAS.Connection.CASConnectionEventArgs.CASConnectionEvent;

namespace EvroTro.Tests
{
    /// <summary>
    /// UploadCmd run as a program, as alice (user DN 1001), against the CAS stand-in and the Outlook stand-in.
    /// What the server holds is read in a session of the test's own; what the local store holds, from its file.
    /// </summary>
    [Collection("CAS")]
    public class UploadCmdTests : IDisposable
    {
        private const string Contacts = "{ \"name\": \"Contacts\", \"id\": \"f-contacts\", \"default\": \"olFolderContacts\", \"itemType\": \"olContactItem\", ";
        private const string DeletedItems = "{ \"name\": \"Deleted Items\", \"default\": \"olFolderDeletedItems\", \"items\": [ {0} ] }";
        private const string Ada = "{ \"EntryID\": \"c-ada\", \"FirstName\": \"Ada\", \"LastName\": \"Byron\", \"BusinessTelephoneNumber\": \"+1 408 555 0100\" }";
        private const string Bob = "{ \"EntryID\": \"c-bob\", \"FirstName\": \"Bob\", \"LastName\": \"Stone\", \"Email1Address\": \"bob@example.com\", \"Email1AddressType\": \"SMTP\" }";

        private readonly CASClient m_server;
        private readonly int m_nLimit;

        public UploadCmdTests()
        {
            Recorder recorder = new Recorder();
            m_server = new CASClient("Tests", false);
            m_server.CASConnectionEvent += recorder.OnConnectionEvent;
            m_server.Login(CASServerFixture.User("alice", "alice-secret"));
            Assert.NotNull(recorder.WaitFor(Event.LoginSuccess));
            Assert.True(m_server.SendRequest(Requests.DeleteAll("Outlook"), CASRequestFlags.None, null).Success);
            m_nLimit = new CASStatistics(m_server.SendRequest(Requests.GetStatistics(), CASRequestFlags.None, null).JsonStr).UploadLimit;
        }

        public void Dispose()
        {
            SetImportParameters(m_nLimit, true);
            m_server.LogoutAndDisconnectSync();
        }

        private static string Store(string sContactsItems, string sDeletedItems = "")
        {
            return "{ \"name\": \"Mailbox - Alice\", \"folders\": [ " + Contacts + "\"items\": [ " + sContactsItems + " ] }, "
                + DeletedItems.Replace("{0}", sDeletedItems) + " ] }";
        }

        [Fact]
        public void ABadTokenEndsTheProgramWithTheExpiryCode()
        {
            using (UploadRun run = new UploadRun(Store(Ada)))
            {
                run.Start("not-alice-secret");
                Assert.Equal(100, run.WaitForExit());
            }
        }

        [Fact]
        public void TheFirstRunUploadsTheContactsOfTheChosenFoldersAndFillsTheLocalStore()
        {
            // Suppliers is not chosen; of the contacts, one has no name and one nothing to reach; Bob's address is an
            // Exchange one, which the address book resolves.
            string sStore = "{ \"name\": \"Mailbox - Alice\", \"folders\": [ " + Contacts + "\"items\": [ " + Ada + ", "
                + "{ \"EntryID\": \"c-bob\", \"FirstName\": \"Bob\", \"LastName\": \"Stone\", \"Email1Address\": \"/o=Example/cn=bob\", \"Email1AddressType\": \"EX\", "
                + "\"HomeAddress\": \"2 Elm Road, Leeds\", \"HomeAddressStreet\": \"2 Elm Road\", \"HomeAddressCity\": \"Leeds\" }, "
                + "{ \"EntryID\": \"c-nameless\", \"MobileTelephoneNumber\": \"+1 408 555 0111\" }, "
                + "{ \"EntryID\": \"c-unreachable\", \"FirstName\": \"Una\", \"LastName\": \"Reach\" } ], "
                + "\"folders\": [ { \"name\": \"Suppliers\", \"id\": \"f-suppliers\", \"itemType\": \"olContactItem\", "
                + "\"items\": [ { \"EntryID\": \"c-gears\", \"CompanyName\": \"Gears Ltd\", \"BusinessTelephoneNumber\": \"+44 20 7946 0000\" } ] } ] }, "
                + DeletedItems.Replace("{0}", "") + " ], "
                + "\"addressBook\": [ { \"name\": \"Bob Stone\", \"address\": \"/o=Example/cn=bob\", \"smtp\": \"bob@example.com\" } ] }";
            using (UploadRun run = new UploadRun(sStore))
            {
                run.ChooseFolders("[ { \"id\": \"f-contacts\", \"selected\": true, \"children\": "
                    + "[ { \"id\": \"f-suppliers\", \"selected\": false, \"children\": [] } ] } ]");
                run.Start("alice-secret");

                WaitFor(new[] { "c-ada Ada Byron +14085550100", "c-bob Bob Stone bob@example.com" }, ServerContacts);
                Assert.Equal(new[] { "c-ada Ada Byron +1 408 555 0100", "c-bob Bob Stone bob@example.com" }, run.LocalContacts());
                // Bob has only a home address, and that is the one kept.
                Assert.Equal("2 Elm Road Leeds", run.LocalAddress("c-bob"));
            }
        }

        [Fact]
        public void EachTimestampIsLaterThanTheOneBefore()
        {
            string sFirst = UploadCmd.Utils.Utilities.GetTimestamp();
            Assert.True(Timestamp.IsAfter(UploadCmd.Utils.Utilities.GetTimestamp(), sFirst));
        }

        [Fact]
        public void ContactsAddedChangedAndRemovedInOutlookReachTheStoreAndTheServer()
        {
            using (UploadRun run = new UploadRun(Store(Ada + ", " + Bob)))
            {
                run.Start("alice-secret");
                WaitFor(new[] { "c-ada Ada Byron +14085550100", "c-bob Bob Stone bob@example.com" }, ServerContacts);

                // Ada's number changes, Bob goes to the deleted items, Eve comes.
                run.ChangeStore(Store(Ada.Replace("0100", "0199") + ", { \"EntryID\": \"c-eve\", \"FirstName\": \"Eve\", \"IMAddress\": \"eve@im.example\" }", Bob));

                WaitFor(new[] { "c-ada Ada Byron +14085550199", "c-eve Eve  eve@im.example" }, ServerContacts);
                WaitFor(new[] { "c-ada Ada Byron +1 408 555 0199", "c-eve Eve  eve@im.example" }, run.LocalContacts);
            }
        }

        [Fact]
        public void TheAdminsImportParametersSetTheLimitAndTurnTheUploadOffAndOn()
        {
            SetImportParameters(1, true);
            using (UploadRun run = new UploadRun(Store(Ada + ", " + Bob)))
            {
                run.Start("alice-secret");
                WaitFor(new[] { "c-ada Ada Byron +1 408 555 0100", "c-bob Bob Stone bob@example.com" }, run.LocalContacts);
                Thread.Sleep(20000);
                Assert.Empty(ServerContacts());

                SetImportParameters(m_nLimit, true);
                WaitFor(new[] { "c-ada Ada Byron +14085550100", "c-bob Bob Stone bob@example.com" }, ServerContacts);

                SetImportParameters(m_nLimit, false);
                Thread.Sleep(1000);
                run.ChangeStore(Store(Ada + ", " + Bob + ", { \"EntryID\": \"c-eve\", \"FirstName\": \"Eve\", \"IMAddress\": \"eve@im.example\" }"));
                WaitFor(new[] { "c-ada Ada Byron +1 408 555 0100", "c-bob Bob Stone bob@example.com", "c-eve Eve  eve@im.example" }, run.LocalContacts);
                Thread.Sleep(20000);
                Assert.Equal(2, ServerContacts().Length);

                SetImportParameters(m_nLimit, true);
                WaitFor(new[] { "c-ada Ada Byron +14085550100", "c-bob Bob Stone bob@example.com", "c-eve Eve  eve@im.example" }, ServerContacts);
            }
        }

        [Fact]
        public void ExitOnStandardInputEndsTheProgram()
        {
            using (UploadRun run = new UploadRun(Store(Ada)))
            {
                run.Start("alice-secret");
                WaitFor(new[] { "c-ada Ada Byron +1 408 555 0100" }, run.LocalContacts);

                run.Input("exit");
                Assert.Equal(1, run.WaitForExit());
            }
        }

        #region Server
        private void SetImportParameters(int nLimit, bool bEnabled)
        {
            JsonObject jo = new JsonObject();
            JsonUtilities.AddRequestHeaders(jo, Requests.sTopic, "set-parameters");
            jo.Put("limit", nLimit);
            jo.Put("enabled", bEnabled);
            Assert.True(m_server.SendRequest(jo.ToString(), CASRequestFlags.None, null).Success);
        }

        /// <summary>
        /// The server's contacts from alice's Outlook: "id first last address..." each, in the order of their ids.
        /// </summary>
        private string[] ServerContacts()
        {
            ICASResponse response = m_server.SendRequest(Requests.GetContactData("Outlook", new string[0], false), CASRequestFlags.None, null);
            Assert.True(response.Success);
            return new JsonDictionary(JsonUtilities.ParseJsonObject(response.JsonStr).JArray("contacts"))
                .Select(contact => Summary(contact.GetString("id"), contact.GetString("1st-name"), contact.GetString("last-name"), contact.GetArray("contact-points")))
                .OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }
        #endregion

        private static string Summary(string sId, string sFirst, string sLast, JsonArray jaPoints)
        {
            return string.Join(" ", new[] { sId, sFirst, sLast }.Concat(new JsonDictionary(jaPoints).Select(point => point.GetString("addr"))));
        }

        /// <summary>
        /// Waits up to a minute for what is read to be what is expected.
        /// </summary>
        private static void WaitFor(string[] expected, Func<string[]> read)
        {
            string[] actual = null;
            for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(500))
            {
                try
                {
                    actual = read();
                }
                catch (SQLiteException)
                {
                    // The program holds the store for a moment.
                    continue;
                }
                if (actual.SequenceEqual(expected))
                {
                    return;
                }
            }
            Assert.Equal(expected, actual);
        }

        /// <summary>
        /// UploadCmd in a home of its own (its registry, its %APPDATA% with the local store and the folder choice,
        /// its logs), the Outlook stand-in over a store file there, and the Outlook process running.
        /// </summary>
        private sealed class UploadRun : IDisposable
        {
            private readonly string m_sHome = Path.Combine(Path.GetTempPath(), "UploadCmdTests-" + Guid.NewGuid().ToString("N"));
            private readonly string m_sFolders;
            private readonly string m_sStore;
            private readonly Process m_outlook;
            private Process m_program;

            public UploadRun(string sStore)
            {
                m_sFolders = Path.Combine(m_sHome, ".config", "Elderix", "1001", "outlookFolders");
                Directory.CreateDirectory(m_sFolders);
                m_sStore = Path.Combine(m_sHome, "outlook-store.json");
                File.WriteAllText(m_sStore, sStore);
                foreach (string[] setting in new[]
                {
                    new[] { "REG_SZ", "ServerName", CASServerFixture.Host }, new[] { "REG_DWORD", "ServerPort", "5447" },
                    new[] { "REG_SZ", "UserName", "alice" }, new[] { "REG_SZ", "UserDN", "1001" },
                })
                {
                    Process.Start(Program("mono", "SybeRel.exe set " + string.Join(" ", setting))).WaitForExit();
                }
                m_outlook = Process.Start(Program(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Outlook"), ""));
            }

            private ProcessStartInfo Program(string sFile, string sArguments)
            {
                ProcessStartInfo start = new ProcessStartInfo(sFile, sArguments)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                };
                start.EnvironmentVariables["HOME"] = m_sHome;
                start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(m_sHome, ".config");
                start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(m_sHome, ".local", "share");
                start.EnvironmentVariables["OUTLOOK_STORE"] = m_sStore;
                return start;
            }

            public void ChooseFolders(string sFolders)
            {
                File.WriteAllText(Path.Combine(m_sFolders, "outlookFolders.json"), sFolders);
            }

            public void Start(string sToken)
            {
                string sArgument = "{\"action\":\"login\",\"userToken\":\"" + sToken + "\"}";
                m_program = Process.Start(Program("mono", "UploadCmd.exe \"" + sArgument.Replace("\"", "\\\"") + "\""));
            }

            /// <summary>
            /// Writes the store file anew, whole at once, as the Outlook stand-in reads it.
            /// </summary>
            public void ChangeStore(string sStore)
            {
                File.WriteAllText(m_sStore + ".new", sStore);
                File.Replace(m_sStore + ".new", m_sStore, null);
            }

            public void Input(string sLine)
            {
                m_program.StandardInput.WriteLine(sLine);
                m_program.StandardInput.Flush();
            }

            public int WaitForExit()
            {
                Assert.True(m_program.WaitForExit(30000), "UploadCmd did not end");
                return m_program.ExitCode;
            }

            /// <summary>
            /// The local store's contacts from Outlook: "id first last address..." each, in the order of their ids.
            /// </summary>
            public string[] LocalContacts()
            {
                string sFile = Path.Combine(m_sFolders, "Contacts.sq3");
                if (!File.Exists(sFile))
                {
                    return new string[0];
                }
                List<string> list = new List<string>();
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + sFile + ";Read Only=True;"))
                {
                    connection.Open();
                    SQLiteCommand command = new SQLiteCommand("SELECT ContactId, FirstName, LastName, ContactPoints FROM Contacts WHERE Source = 'Outlook';", connection);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(Summary(reader.GetString(0), reader.GetString(1), reader.GetString(2), (JsonArray)Jayrock.Json.Conversion.JsonConvert.Import(reader.GetString(3))));
                        }
                    }
                }
                return list.OrderBy(s => s, StringComparer.Ordinal).ToArray();
            }

            /// <summary>
            /// The street and city that the local store holds for a contact.
            /// </summary>
            public string LocalAddress(string sId)
            {
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + Path.Combine(m_sFolders, "Contacts.sq3") + ";Read Only=True;"))
                {
                    connection.Open();
                    SQLiteCommand command = new SQLiteCommand("SELECT Street || ' ' || City FROM Contacts WHERE ContactId = @id;", connection);
                    command.Parameters.AddWithValue("@id", sId);
                    return (string)command.ExecuteScalar();
                }
            }

            public void Dispose()
            {
                if (m_program != null && !m_program.HasExited)
                {
                    m_program.Kill();
                    m_program.WaitForExit();
                }
                m_outlook.StandardInput.Close();
                m_outlook.WaitForExit();
                Directory.Delete(m_sHome, true);
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AddInHost;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using UCBServer;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvroTro.Tests
{
    /// <summary>
    /// Drives the explorer, inspectors and dialogs of the conference add-in in its application domain.
    /// </summary>
    public class UCBDriver : MarshalByRefObject
    {
        private static Form Find(string sForm)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == sForm);
        }

        /// <summary>
        /// The open inspector of the item whose subject starts so; the first one open if none is given.
        /// </summary>
        private static Form Inspector(string sSubject)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "InspectorForm"
                && (sSubject == null || form.Text.StartsWith(sSubject, StringComparison.Ordinal)));
        }

        private static bool Until(Func<bool> condition, int nSeconds = 20)
        {
            for (int i = 0; i < nSeconds * 10; i++)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return condition();
        }

        private static T On<T>(Form form, Func<T> work)
        {
            return (T)form.Invoke(work);
        }

        /// <summary>
        /// Whether the form shows whole within the time given (see Forms.Shown).
        /// </summary>
        public bool WaitFor(string sForm, int nSeconds = 20)
        {
            return Until(() => Forms.Shown(Find(sForm)), nSeconds);
        }

        /// <summary>
        /// Opens the calendar's item of that subject from the explorer, as the user does; true once its inspector shows.
        /// </summary>
        public bool Open(string sSubject)
        {
            Form explorer = Find("ExplorerForm");
            On(explorer, () =>
            {
                TreeView folders = (TreeView)explorer.Controls.Find("m_folders", true).Single();
                folders.SelectedNode = folders.Nodes.Cast<TreeNode>().Single(node => node.Text == "Calendar");
                ListView items = (ListView)explorer.Controls.Find("m_items", true).Single();
                items.Items.Cast<ListViewItem>().Single(row => row.Text == sSubject).Selected = true;
                ((Button)explorer.Controls.Find("m_buttonOpen", true).Single()).PerformClick();
                return true;
            });
            return Until(() => Forms.Shown(Inspector(sSubject)));
        }

        /// <summary>
        /// Presses the enabled ribbon button that has that label on the inspector of the item of that subject (by
        /// default the first open), once it is there.
        /// </summary>
        public bool PressRibbon(string sLabel, string sSubject = null)
        {
            Form inspector = Inspector(sSubject);
            Func<ButtonBase> find = () => On(inspector, () => inspector.Controls.Find("m_ribbon", true).Single().Controls.OfType<ButtonBase>()
                .FirstOrDefault(button => button.Text == sLabel && button.Enabled));
            if (!Until(() => find() != null))
            {
                return false;
            }
            ButtonBase found = find();
            MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
            inspector.BeginInvoke(new MethodInvoker(() => onClick.Invoke(found, new object[] { EventArgs.Empty })));
            return true;
        }

        /// <summary>
        /// Whether the ribbon button of that label of the inspector of the item of that subject (by default the first
        /// open) becomes enabled within 20 seconds.
        /// </summary>
        public bool WaitForEnabled(string sLabel, string sSubject = null)
        {
            Form inspector = Inspector(sSubject);
            return Until(() => On(inspector, () => inspector.Controls.Find("m_ribbon", true).Single().Controls.OfType<ButtonBase>()
                .Any(button => button.Text == sLabel && button.Enabled)));
        }

        /// <summary>
        /// Saves the item, on the explorer's thread; returns once it is saved (or after 20 seconds).
        /// </summary>
        public void Save(string sEntryID)
        {
            Form explorer = Find("ExplorerForm");
            explorer.BeginInvoke(new MethodInvoker(() => ((Outlook.AppointmentItem)new Outlook.Application().Session.GetItemFromID(sEntryID)).Save()))
                .AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(20));
        }

        /// <summary>
        /// Closes the inspector of the item of that subject, as the user does.
        /// </summary>
        public void CloseInspector(string sSubject)
        {
            Form inspector = Inspector(sSubject);
            inspector.BeginInvoke(new MethodInvoker(inspector.Close));
        }

        public void CloseInspectors()
        {
            ExplorerForm explorer = (ExplorerForm)Find("ExplorerForm");
            explorer.Invoke(new MethodInvoker(explorer.CloseInspectors));
        }

        public void Check(string sForm, string sControl, bool bChecked)
        {
            Form form = Find(sForm);
            On(form, () => ((CheckBox)form.Controls.Find(sControl, true).Single()).Checked = bChecked);
        }

        public void Press(string sForm, string sButton)
        {
            Form form = Find(sForm);
            form.BeginInvoke(new MethodInvoker(() => ((Button)form.Controls.Find(sButton, true).Single()).PerformClick()));
        }

        /// <summary>
        /// The text of the message box that shows, with its caption.
        /// </summary>
        public string MessageBoxText()
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "MessageBoxForm");
            if (box == null)
            {
                return null;
            }
            FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return box.Text + ": " + (text != null ? text.GetValue(box) : null);
        }

        public void CloseMessageBox()
        {
            Form box = Find("MessageBoxForm");
            box.Invoke(new MethodInvoker(box.Close));
        }

        /// <summary>
        /// Answers the message box that shows with its button of that text.
        /// </summary>
        public void AnswerMessageBox(string sButton)
        {
            Form box = Find("MessageBoxForm");
            box.BeginInvoke(new MethodInvoker(() => box.Controls.OfType<Button>().Single(button => button.Text.Replace("&", "") == sButton).PerformClick()));
        }
    }

    /// <summary>
    /// The conference add-in (017), run by the add-in host example beside the connection host add-in (001),
    /// against the CAS stand-in and the conference bridge stand-in, over a store file with a meeting of alice's.
    /// </summary>
    [Collection("CAS")]
    public class UCBAddInTests : IDisposable
    {
        private static readonly DateTime Start = DateTime.Today.AddDays(2).AddHours(10);

        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "UCBAddInTests-" + Guid.NewGuid().ToString("N"));
        private readonly string m_sStore;
        private readonly BridgeServer m_bridge =
            new BridgeServer(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bridge-data.json")));
        private HostedAddIn m_host;
        private HostedAddIn m_addIn;

        public UCBAddInTests()
        {
            Directory.CreateDirectory(m_sFolder);
            m_sStore = Path.Combine(m_sFolder, "store.json");
            JObject store = new JObject
            {
                ["name"] = "Mailbox - Alice",
                ["currentUser"] = "Alice Able",
                ["folders"] = new JArray
                {
                    new JObject
                    {
                        ["name"] = "Calendar", ["default"] = "olFolderCalendar", ["itemType"] = "olAppointmentItem",
                        ["items"] = new JArray
                        {
                            new JObject { ["EntryID"] = "a1", ["Subject"] = "Budget review", ["Organizer"] = "Alice Able",
                                ["Start"] = Start, ["End"] = Start.AddHours(1), ["Body"] = "Agenda: the budget." },
                            new JObject { ["EntryID"] = "a2", ["Subject"] = "Design review", ["Organizer"] = "Alice Able", ["MeetingStatus"] = "olMeeting",
                                ["Start"] = Start.AddDays(1), ["End"] = Start.AddDays(1).AddHours(1), ["Body"] = "The new design.",
                                ["Recipients"] = new JArray { new JObject { ["Name"] = "Bob Stone", ["Type"] = 1 }, new JObject { ["Name"] = "Carol Diaz", ["Type"] = 2 } } },
                        }
                    },
                    new JObject { ["name"] = "Deleted Items", ["default"] = "olFolderDeletedItems", ["itemType"] = "olAppointmentItem" },
                    new JObject { ["name"] = "Archive", ["itemType"] = "olAppointmentItem" },
                },
                ["addressBook"] = new JArray
                {
                    new JObject { ["name"] = "Alice Able", ["address"] = "alice@example.org", ["smtp"] = "alice@example.org" },
                    new JObject { ["name"] = "Bob Stone", ["address"] = "bob@example.org", ["smtp"] = "bob@example.org" },
                    new JObject { ["name"] = "Carol Diaz", ["address"] = "carol@example.net", ["smtp"] = "carol@example.net" },
                },
            };
            File.WriteAllText(m_sStore, store.ToString());
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", m_sStore);
            Environment.SetEnvironmentVariable("WIN32_CREDENTIALS", m_sFolder);
            AddInHostTests.SaveCredential(m_sFolder, "alice-secret");

            AddInHostTests.SetSettings(false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\EvroTro\Client"))
            {
                key.SetValue("UCBServer", "localhost:" + m_bridge.Port);
                key.DeleteSubKeyTree("Outlook", false);
                key.Flush();
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Evrotro\MAPI Client\Calendar"))
            {
                key.SetValue("IsUCBHttps", 0, RegistryValueKind.DWord);
            }
            m_bridge.Start();
        }

        public void Dispose()
        {
            foreach (HostedAddIn addIn in new[] { m_addIn, m_host })
            {
                if (addIn != null)
                {
                    addIn.Shutdown();
                    addIn.Unload();
                }
            }
            m_bridge.Dispose();
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", null);
            Environment.SetEnvironmentVariable("WIN32_CREDENTIALS", null);
            Directory.Delete(m_sFolder, true);
        }

        private static bool Until(Func<bool> condition, int nSeconds = 30)
        {
            for (int i = 0; i < nSeconds * 10 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// Starts the connection host and the conference add-in; returns once the add-in has logged in to the bridge.
        /// </summary>
        private UCBDriver StartAddIns()
        {
            m_host = HostedAddIn.Start(Path.Combine(AddInHostTests.AddIns, "CASConnHostAddIn.dll"), new ExitRequest());
            m_addIn = HostedAddIn.Start(Path.Combine(AddInHostTests.AddIns, "UCBAddIn.dll"), new ExitRequest());
            Assert.True(Until(() => m_bridge.Logins.Count > 0));
            return AddInHostTests.Driver<UCBDriver>(m_addIn);
        }

        private JObject Item(string sEntryID)
        {
            return JObject.Parse(File.ReadAllText(m_sStore)).SelectTokens("folders[*].items[*]").Cast<JObject>().Single(item => (string)item["EntryID"] == sEntryID);
        }

        private JObject SavedItem(UCBDriver driver, Func<JObject, bool> condition)
        {
            driver.Save("a1");
            JObject item = null;
            Until(() => condition(item = Item("a1")));
            return item;
        }

        /// <summary>
        /// Opens the meeting and creates its conference; returns the bridge's meeting.
        /// </summary>
        private JProperty CreateConference(UCBDriver driver)
        {
            Assert.True(driver.Open("Budget review"));
            Assert.True(driver.PressRibbon("Create Conference"));
            Assert.True(Until(() => m_bridge.Meetings.Count == 1));
            // The ribbon follows once the item has its conference.
            Assert.True(driver.WaitForEnabled("Delete Conference"));
            return m_bridge.Meetings.Properties().Single();
        }

        /// <summary>
        /// Moves the item into the folder of that name in the store file, as Outlook does.
        /// </summary>
        /// <summary>
        /// Moves an item in the store file, as the user does in Outlook; while the add-in's Outlook has the file
        /// open, the user's move waits.
        /// </summary>
        private void MoveItem(string sEntryID, string sFolder)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    JObject store = JObject.Parse(File.ReadAllText(m_sStore));
                    JObject item = store.SelectTokens("folders[*].items[*]").Cast<JObject>().Single(it => (string)it["EntryID"] == sEntryID);
                    item.Remove();
                    JObject folder = store["folders"].Cast<JObject>().Single(f => (string)f["name"] == sFolder);
                    if (folder["items"] == null)
                    {
                        folder["items"] = new JArray();
                    }
                    ((JArray)folder["items"]).Add(item);
                    File.WriteAllText(m_sStore, store.ToString());
                    return;
                }
                catch (IOException) when (i < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        [Fact]
        public void OnStartItLogsInToTheBridgeWithTheCASTicket()
        {
            StartAddIns();

            // It logs in each time the shared connection tells it is logged in.
            Assert.All(m_bridge.Logins, login => Assert.Equal("alice", (string)login["user-id"]));
        }

        [Fact]
        public void CreatePutsTheCodeInTheSubjectAndTheDialInTableInTheBody()
        {
            UCBDriver driver = StartAddIns();
            JProperty meeting = CreateConference(driver);

            JObject item = SavedItem(driver, i => i["UserProperties"]?["STMeetingId"] != null);
            string sCode = (string)meeting.Value["participant-code"];
            Assert.Equal("Budget review [" + sCode + "]", (string)item["Subject"]);
            Assert.Equal(meeting.Name, (string)item["UserProperties"]["STMeetingId"]);
            string sBody = (string)item["Body"];
            Assert.StartsWith("Agenda: the budget.", sBody);
            Assert.Contains("Click here to join the meeting <" + meeting.Value["participant-url"] + ">", sBody);
            Assert.Contains("Local dial-in:\t408-555-0170", sBody);
            Assert.Contains("Dial-in extension:\t8700", sBody);
            Assert.Contains("Participant code:\t" + sCode.Substring(0, 3) + "-" + sCode.Substring(3), sBody);
            Assert.Equal("Budget review", (string)meeting.Value["title"]);
            Assert.Equal(((DateTimeOffset)Start).ToUnixTimeSeconds(), (long)meeting.Value["start-time"]);
        }

        [Fact]
        public void ChangingTheTimeUpdatesTheConference()
        {
            UCBDriver driver = StartAddIns();
            JProperty meeting = CreateConference(driver);
            SavedItem(driver, i => i["UserProperties"]?["STMeetingId"] != null);

            JObject store = JObject.Parse(File.ReadAllText(m_sStore));
            JObject item = store.SelectTokens("folders[*].items[*]").Cast<JObject>().Single(i => (string)i["EntryID"] == "a1");
            item["Start"] = Start.AddHours(3);
            item["End"] = Start.AddHours(5);
            File.WriteAllText(m_sStore, store.ToString());

            long nStart = ((DateTimeOffset)Start.AddHours(3)).ToUnixTimeSeconds();
            Assert.True(Until(() => (long?)m_bridge.Meetings[meeting.Name]?["start-time"] == nStart));
            Assert.Equal(120, (int)m_bridge.Meetings[meeting.Name]["duration"]);
        }

        [Fact]
        public void DeletingTheMeetingRemovesTheConference()
        {
            UCBDriver driver = StartAddIns();
            CreateConference(driver);
            SavedItem(driver, i => i["UserProperties"]?["STMeetingId"] != null);

            // A move to another folder keeps the conference; deleting it (a move to Deleted Items) removes it.
            // The user moves it from the explorer, its inspector closed.
            driver.CloseInspectors();
            MoveItem("a1", "Archive");
            Thread.Sleep(2000);
            Assert.Equal(1, m_bridge.Meetings.Count);
            MoveItem("a1", "Calendar");
            Thread.Sleep(1000);
            MoveItem("a1", "Deleted Items");
            Assert.True(Until(() => m_bridge.Meetings.Count == 0));
        }

        [Fact]
        public void TheSettingsDialogSavesTheDefaultsAndTheMeetingsOptions()
        {
            UCBDriver driver = StartAddIns();
            JProperty meeting = CreateConference(driver);
            Assert.False((bool)meeting.Value["mute-on-entry"]);
            Assert.True(driver.PressRibbon("Conference Settings"));

            Assert.True(driver.WaitFor("MeetingForm"));
            driver.Check("MeetingForm", "_checkMute", true);
            driver.Press("MeetingForm", "_buttonSetDefault");
            driver.Press("MeetingForm", "_buttonOK");

            Assert.True(Until(() => (bool)m_bridge.Meetings[meeting.Name]["mute-on-entry"]));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\EvroTro\Client\Outlook"))
            {
                Assert.Equal(1, key.GetValue("STMuteOnEntry"));
            }
            JObject item = SavedItem(driver, i => (bool?)i["UserProperties"]?["STMuteOnEntry"] == true);
            Assert.True((bool)item["UserProperties"]["STMuteOnEntry"]);
        }

        [Fact]
        public void JoinOpensTheJoinURLWithItsKey()
        {
            UCBDriver driver = StartAddIns();
            JProperty meeting = CreateConference(driver);
            Assert.True(driver.PressRibbon("Join Conference"));

            string sKey = Uri.EscapeDataString(EvroTro.PCM.UCBUtils.UCBUtils.GetMD5Hash(meeting.Name + "alice" + "<JOIN_KEY_SALT>"));
            string sLog = null;
            Assert.True(Until(() => (sLog = Log()).Contains("Joining conference using: " + meeting.Value["leader-url"] + "?")));
            string sUrl = sLog.Substring(sLog.LastIndexOf("Joining conference using: ", StringComparison.Ordinal)).Split('\n')[0];
            Assert.Contains("outlookjoinkey=" + sKey + "&", sUrl);
            Assert.Contains("user-id=alice&", sUrl);
        }

        private static string Log()
        {
            string sFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Elderix\\Logs";
            StringBuilder log = new StringBuilder();
            foreach (string sFile in Directory.Exists(sFolder) ? Directory.GetFiles(sFolder, "UCBAddIn*") : new string[0])
            {
                using (StreamReader reader = new StreamReader(new FileStream(sFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    log.Append(reader.ReadToEnd());
                }
            }
            return log.ToString();
        }

        [Fact]
        public void TheCallHandlingModeMenuSetsTheAppointmentsProperty()
        {
            // Each open appointment's menu sets its own; Save in its inspector saves it.
            UCBDriver driver = StartAddIns();
            Assert.True(driver.Open("Budget review"));
            Assert.True(driver.Open("Design review"));
            Assert.True(driver.PressRibbon("Out of Office", "Budget review"));
            Assert.True(driver.PressRibbon("Do Not Disturb", "Design review"));
            Assert.True(driver.PressRibbon("Save", "Budget review"));
            Assert.True(driver.PressRibbon("Save", "Design review"));

            Assert.True(Until(() => Item("a1")["UserProperties"]?["STCallHandlingMode"] != null && Item("a2")["UserProperties"]?["STCallHandlingMode"] != null));
            Assert.Equal(3, (int)Item("a1")["UserProperties"]["STCallHandlingMode"]);
            Assert.Equal(6, (int)Item("a2")["UserProperties"]["STCallHandlingMode"]);
        }

        [Fact]
        public void EachOpenMeetingCreatesItsOwnConferenceWithItsAttendees()
        {
            UCBDriver driver = StartAddIns();
            Assert.True(driver.Open("Budget review"));
            Assert.True(driver.Open("Design review"));
            Assert.True(driver.PressRibbon("Create Conference", "Budget review"));
            Assert.True(driver.WaitForEnabled("Delete Conference", "Budget review"));
            // The other inspector's ribbon is its own.
            Assert.True(driver.PressRibbon("Create Conference", "Design review"));
            Assert.True(Until(() => m_bridge.Meetings.Count == 2));
            Assert.True(driver.PressRibbon("Save", "Budget review"));
            Assert.True(driver.PressRibbon("Save", "Design review"));

            foreach (JProperty meeting in m_bridge.Meetings.Properties())
            {
                string sEntryID = (string)meeting.Value["title"] == "Budget review" ? "a1" : "a2";
                Assert.True(Until(() => (string)Item(sEntryID)["UserProperties"]?["STMeetingId"] == meeting.Name));
                Assert.Equal(meeting.Value["title"] + " [" + meeting.Value["participant-code"] + "]", (string)Item(sEntryID)["Subject"]);
            }
            JToken design = m_bridge.Meetings.Properties().Single(meeting => (string)meeting.Value["title"] == "Design review").Value;
            Assert.Equal(new[] { "alice@example.org", "bob@example.org", "carol@example.net" }, design["attendees"].Select(attendee => (string)attendee["user_id"]));
        }

        [Fact]
        public void ClosingAMeetingAsksToSaveOnlyItsChangesAndSavesThemWhenTheUserSaysSo()
        {
            UCBDriver driver = StartAddIns();
            // Unchanged, it closes without a question, though the add-in read its recipients and properties.
            Assert.True(driver.Open("Budget review"));
            Assert.True(driver.WaitForEnabled("Create Conference"));
            driver.CloseInspector("Budget review");
            Assert.True(Until(() => !driver.WaitFor("InspectorForm", 0)));

            JProperty meeting = CreateConference(driver);
            driver.CloseInspector("Budget review");
            Assert.True(driver.WaitFor("MessageBoxForm"));
            driver.AnswerMessageBox("Yes");
            Assert.True(Until(() => (string)Item("a1")["UserProperties"]?["STMeetingId"] == meeting.Name));
            Assert.True(Until(() => !driver.WaitFor("InspectorForm", 0)));

            // Delete releases the conference; the meeting, saved, loses its code and dial-in table, and keeps its own text.
            Assert.True(driver.Open("Budget review"));
            Assert.True(driver.PressRibbon("Delete Conference"));
            Assert.True(Until(() => m_bridge.Meetings.Count == 0));
            Assert.True(driver.WaitForEnabled("Create Conference"));
            driver.CloseInspector("Budget review");
            Assert.True(driver.WaitFor("MessageBoxForm"));
            driver.AnswerMessageBox("Yes");
            Assert.True(Until(() => (string)Item("a1")["Subject"] == "Budget review"));
            Assert.Null(Item("a1")["UserProperties"]["STMeetingId"]);
            Assert.Null(Item("a1")["UserProperties"]["STEnd"]);
            Assert.StartsWith("Agenda: the budget.", (string)Item("a1")["Body"]);
            Assert.DoesNotContain("Participant code", (string)Item("a1")["Body"]);
        }

        [Fact]
        public void ABridgeErrorIsReported()
        {
            m_bridge.MaxMeetingsPerUser = 0;
            UCBDriver driver = StartAddIns();
            Assert.True(driver.Open("Budget review"));
            Assert.True(driver.PressRibbon("Create Conference"));

            Assert.True(driver.WaitFor("MessageBoxForm"));
            Assert.Contains("too many", driver.MessageBoxText(), StringComparison.OrdinalIgnoreCase);
            Assert.Equal(0, m_bridge.Meetings.Count);
            driver.CloseMessageBox();
        }
    }
}

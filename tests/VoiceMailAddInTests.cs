using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AddInHost;
using EvroTro.PCM.Controls;
using EvroTro.PCM.Interop.Tapi;
using EvroTro.PCM.Utils;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;
using static EvroTro.Tests.PCMSession;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvroTro.Tests
{
    /// <summary>
    /// Uses the explorer and the inspectors of an add-in in its application domain, as the user would.
    /// </summary>
    public class OutlookDriver : MarshalByRefObject
    {
        private IAsyncResult m_lastClick;

        private static Form Last(string sForm)
        {
            return Application.OpenForms.Cast<Form>().LastOrDefault(form => form.GetType().Name == sForm);
        }

        private static T OnUI<T>(string sForm, Func<Form, T> work)
        {
            Form form = Last(sForm);
            return (T)form.Invoke(new Func<T>(() => work(form)));
        }

        private static Control Find(Form form, string sControl)
        {
            return form.Controls.Find(sControl, true).First();
        }

        /// <summary>
        /// Opens the item of the folder with the subject given, from the explorer.
        /// </summary>
        public void Open(string sFolder, string sSubject)
        {
            OnUI("ExplorerForm", form =>
            {
                TreeView folders = (TreeView)Find(form, "m_folders");
                folders.SelectedNode = folders.Nodes.Cast<TreeNode>().First(node => node.Text == sFolder);
                ListView items = (ListView)Find(form, "m_items");
                ListViewItem row = items.Items.Cast<ListViewItem>().First(i => (string)i.Tag.GetType().GetProperty("Subject").GetValue(i.Tag) == sSubject);
                row.Selected = true;
                ((Button)Find(form, "m_buttonOpen")).PerformClick();
                return true;
            });
        }

        /// <summary>
        /// Moves the item of a folder with the subject given to another folder, as Outlook does for its user.
        /// </summary>
        public void Move(string sFrom, string sTo, string sSubject)
        {
            OnUI("ExplorerForm", form =>
            {
                TreeNodeCollection folders = ((TreeView)Find(form, "m_folders")).Nodes;
                Func<string, Outlook.MAPIFolder> folder = sName => (Outlook.MAPIFolder)folders.Cast<TreeNode>().First(node => node.Text == sName).Tag;
                folder(sFrom).Items.Cast<object>().OfType<Outlook.MailItem>().First(item => item.Subject == sSubject).Move(folder(sTo));
                return true;
            });
        }

        public int Inspectors => Application.OpenForms.Cast<Form>().Count(form => form.GetType().Name == "InspectorForm");

        /// <summary>
        /// Whether the newest inspector shows the voice mail form, once it does and the last click is done, so that
        /// a window it opened is shown whole (or after 20 seconds).
        /// </summary>
        public bool WaitForVoiceMailForm(int nInspectors)
        {
            return Until(() => (m_lastClick == null || m_lastClick.IsCompleted) && Inspectors == nInspectors && OnUI("InspectorForm", form => form.Controls.Find("_audioControl", true).Length == 1));
        }

        public string Text(string sControl)
        {
            return OnUI("InspectorForm", form => Find(form, sControl).Text);
        }

        public bool Enabled(string sControl)
        {
            return OnUI("InspectorForm", form => Find(form, sControl).Enabled);
        }

        /// <summary>
        /// Clicks a button (or a ribbon toggle) of the newest inspector.
        /// </summary>
        public void Click(string sControl)
        {
            Form form = Last("InspectorForm");
            m_lastClick = form.BeginInvoke(new MethodInvoker(() =>
            {
                Control control = Find(form, sControl);
                if (control is Button)
                {
                    ((Button)control).PerformClick();
                }
                else
                {
                    ((CheckBox)control).Checked = !((CheckBox)control).Checked;
                    control.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
                }
            }));
        }

        /// <summary>
        /// Types a text into a text box of the newest inspector, a key at a time.
        /// </summary>
        public void Type(string sControl, string sText)
        {
            OnUI("InspectorForm", form =>
            {
                TextBoxBase box = (TextBoxBase)Find(form, sControl);
                box.Focus();
                foreach (char c in sText)
                {
                    box.GetType().GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyPressEventArgs(c) });
                    box.SelectedText = c.ToString();
                }
                return true;
            });
        }

        /// <summary>
        /// The state of the newest inspector's audio control ("status loaded|empty") once it starts with one of
        /// those given (split by '|'), or after 20 seconds.
        /// </summary>
        public string AudioOnceIt(string sStatus)
        {
            Func<string> state = () => OnUI("InspectorForm", form =>
            {
                AudioControl audio = (AudioControl)Find(form, "_audioControl");
                return audio.Status + " " + (audio.MessageLength > 0 ? "loaded" : "empty");
            });
            Until(() => sStatus.Split('|').Any(state().StartsWith));
            return state();
        }

        /// <summary>
        /// Picks the first match the newest inspector's mailbox chooser offers for the name, as the user would
        /// (typing, then Down and Return); returns the chooser's text.
        /// </summary>
        public string Pick(string sName)
        {
            Func<Func<QuickDialerMailboxChooser, object>, object> read = f => OnUI("InspectorForm", form => f((QuickDialerMailboxChooser)Find(form, "_qdToComp")));
            Func<QuickDialerMailboxChooser, QuickDialerLogic> logic = c => (QuickDialerLogic)typeof(QuickDialerMailboxChooser)
                .GetField("m_qdLogic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
            System.Drawing.Point pt = (System.Drawing.Point)read(c => c.PointToScreen(new System.Drawing.Point(5, 5)));
            PCMControlsTests.XDoTool("mousemove " + pt.X + " " + pt.Y + " click 1");
            Until(() => (bool)read(c => c.ContainsFocus));
            PCMControlsTests.XDoTool("type --delay 100 " + sName);
            Until(() => (bool)read(c => logic(c).ShowingMatchWindow && logic(c).GetCurrentSelection() != null));
            PCMControlsTests.XDoTool("key Down");
            PCMControlsTests.XDoTool("key Return");
            Until(() => !(bool)read(c => logic(c).ShowingMatchWindow));
            return (string)read(c => c.Text);
        }

        /// <summary>
        /// Plays and records on the PC (true) or over the phone; returns the former choice.
        /// </summary>
        public bool PlaybackUsingPC(bool bPC)
        {
            bool bWas = RegistryData.PlaybackUsingPC;
            RegistryData.PlaybackUsingPC = RegistryData.RecordUsingPC = bPC;
            return bWas;
        }

        public bool WaitForMessageBox()
        {
            return Until(() => Forms.Shown(Last("MessageBoxForm")));
        }

        public void CloseMessageBox()
        {
            OnUI("MessageBoxForm", form =>
            {
                form.Close();
                return true;
            });
        }
    }

    /// <summary>
    /// The voice mail add-in (016) run by the add-in host example beside the connection host add-in (001), whose
    /// connection it shares, as alice against the CAS stand-in, over a store file of the test's own; the test's
    /// own session (PCMSession, alice too) changes and reads the mailbox on the server. What a test changes on the
    /// server, it puts back.
    /// </summary>
    [Collection("CAS")]
    public class VoiceMailAddInTests : IDisposable
    {
        private const string Own = "1001";

        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "VoiceMailAddInTests-" + Guid.NewGuid().ToString("N"));
        private readonly string m_sStore;
        private HostedAddIn m_host;
        private HostedAddIn m_voiceMail;
        private OutlookDriver m_outlook;

        public VoiceMailAddInTests()
        {
            Assert.NotNull(PCMSession.Client);
            Directory.CreateDirectory(m_sFolder);
            m_sStore = Path.Combine(m_sFolder, "store.json");
            File.WriteAllText(m_sStore, "{ \"name\": \"Mailbox - Alice\", \"folders\": [ "
                + "{ \"name\": \"Inbox\", \"default\": \"olFolderInbox\" }, { \"name\": \"Drafts\", \"default\": \"olFolderDrafts\" }, "
                + "{ \"name\": \"Deleted Items\", \"default\": \"olFolderDeletedItems\" } ] }");
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", m_sStore);
            Environment.SetEnvironmentVariable("WIN32_CREDENTIALS", m_sFolder);
            AddInHostTests.SetSettings(false);
            AddInHostTests.SaveCredential(m_sFolder, "alice-secret");

            m_host = HostedAddIn.Start(Path.Combine(AddInHostTests.AddIns, "CASConnHostAddIn.dll"), new ExitRequest());
            m_voiceMail = HostedAddIn.Start(Path.Combine(AddInHostTests.AddIns, "CyleVia.dll"), new ExitRequest());
            m_outlook = AddInHostTests.Driver<OutlookDriver>(m_voiceMail);
            Assert.True(Until(() => Items("Inbox").Length == 4), string.Join(", ", Items("Inbox").Select(Subject)));
        }

        public void Dispose()
        {
            foreach (HostedAddIn addIn in new[] { m_voiceMail, m_host })
            {
                addIn.Shutdown();
                addIn.Unload();
            }
            Environment.SetEnvironmentVariable("OUTLOOK_STORE", null);
            Environment.SetEnvironmentVariable("WIN32_CREDENTIALS", null);
            Directory.Delete(m_sFolder, true);
        }

        private static VoiceMessage Message(string sMsgId) => VoiceMailStorage.Instance.FindMessage(Own, sMsgId);

        private JObject[] Items(string sFolder)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    JObject store = JObject.Parse(File.ReadAllText(m_sStore));
                    return (((JArray)store["folders"]).First(f => (string)f["name"] == sFolder)["items"] as JArray ?? new JArray()).Cast<JObject>()
                        .Where(item => (string)item["MessageClass"] == "IPM.Note.EvroTroVoicemail").ToArray();
                }
                catch (Exception) when (i < 100)
                {
                    Thread.Sleep(50);   // read while being written
                }
            }
        }

        private static string Subject(JObject item) => (string)item["Subject"];

        private JObject Item(string sFolder, string sSubject) => Items(sFolder).FirstOrDefault(item => Subject(item) == sSubject);

        [Fact]
        public void StartSyncsTheMailboxAndMessagesFollowTheServer()
        {
            Assert.Equal(new[] { "", "Budget review", "Lunch on Friday", "Salary" }, Items("Inbox").Select(Subject).OrderBy(s => s));
            Assert.True((bool)Item("Inbox", "Budget review")["UnRead"]);
            Assert.False((bool)Item("Inbox", "Lunch on Friday")["UnRead"]);
            try
            {
                Run("vm-heard", Own, "m1001-1", "heard");
                Assert.True(Until(() => !(bool)Item("Inbox", "Budget review")["UnRead"]));
                Run("vm-move", Own, "m1001-1", "deleted");
                Assert.True(Until(() => Item("Deleted Items", "Budget review") != null && Item("Inbox", "Budget review") == null));
            }
            finally
            {
                Run("vm-move", Own, "m1001-1", "new");
                Run("vm-heard", Own, "m1001-1", "unheard");
            }
            Assert.True(Until(() => Item("Inbox", "Budget review") != null && (bool)Item("Inbox", "Budget review")["UnRead"]));
        }

        [Fact]
        public void OpeningAVoiceMailShowsItsFormWhichPlaysIt()
        {
            bool bWasPC = m_outlook.PlaybackUsingPC(true);
            try
            {
                m_outlook.Open("Inbox", "Lunch on Friday");
                Assert.True(m_outlook.WaitForVoiceMailForm(1));
                Assert.Equal("Lunch on Friday", m_outlook.Text("_textSubjectRead"));
                Assert.StartsWith("Carol Cruz", m_outlook.Text("_textFromRead"));
                Assert.Contains(m_outlook.AudioOnceIt("Ready loaded|Stopped loaded"), new[] { "Ready loaded", "Stopped loaded" });
                m_outlook.Click("m_bnPlayPause");
                Assert.Equal("Playing loaded", m_outlook.AudioOnceIt("Playing"));
                m_outlook.Click("m_bnStop");
                Assert.DoesNotContain("Playing", m_outlook.AudioOnceIt("Ready|Stopped"));
            }
            finally
            {
                m_outlook.PlaybackUsingPC(bWasPC);
            }
        }

        /// <summary>
        /// Records a message in the newest inspector's audio control.
        /// </summary>
        private void Record()
        {
            m_outlook.Click("m_bnRecord");
            Assert.StartsWith("Recording", m_outlook.AudioOnceIt("Recording"));
            Thread.Sleep(1500);
            m_outlook.Click("m_bnStop");
            Assert.EndsWith("loaded", m_outlook.AudioOnceIt("Ready loaded|Stopped loaded"));
        }

        /// <summary>
        /// Deletes for good the messages with those subjects that a test sent to the user's mailbox.
        /// </summary>
        private static void Discard(params string[] subjects)
        {
            string[] ids = VoiceMailStorage.Instance.Items.OfType<VoiceMessage>().Where(m => m.MailboxID == Own && subjects.Contains(m.Subject)).Select(m => m.Guid).ToArray();
            if (ids.Length > 0)
            {
                VoiceMailStorage.Instance.MoveMessages(Own, ids, VoiceMailFolder.Deleted);
                Assert.True(Until(() => ids.All(id => Message(id).Folder == VoiceMailFolder.Deleted)));
                VoiceMailStorage.Instance.PurgeDeletedMessages(Own);
                Assert.True(Until(() => ids.All(id => Message(id) == null)));
            }
        }

        [Fact]
        public void ReplySendsAMessageRecordedOverThePhoneToTheSender()
        {
            bool bWasPC = m_outlook.PlaybackUsingPC(false);
            try
            {
                Run("vm-send", Own, "Note to self", "1");
                Assert.True(Until(() => Item("Inbox", "Note to self") != null));
                m_outlook.Open("Inbox", "Note to self");
                Assert.True(m_outlook.WaitForVoiceMailForm(1));
                Assert.True(Until(() => m_outlook.Enabled("Reply")));
                m_outlook.Click("Reply");
                Assert.True(m_outlook.WaitForVoiceMailForm(2));
                Assert.Equal("RE:Note to self", m_outlook.Text("_textSubjectComp"));
                Assert.StartsWith("Alice Archer", m_outlook.Text("_qdToComp"));
                Record();
                m_outlook.Click("_btnSend");
                Assert.True(Until(() => m_outlook.Inspectors == 1));
                Assert.True(Until(() => Item("Inbox", "RE:Note to self") != null));
            }
            finally
            {
                m_outlook.PlaybackUsingPC(bWasPC);
                Discard("Note to self", "RE:Note to self");
            }
        }

        [Fact]
        public void ForwardSendsTheOriginalToThePickedMailbox()
        {
            m_outlook.Open("Inbox", "Lunch on Friday");
            Assert.True(m_outlook.WaitForVoiceMailForm(1));
            Assert.True(Until(() => m_outlook.Enabled("Forward")));
            m_outlook.Click("Forward");
            Assert.True(m_outlook.WaitForVoiceMailForm(2));
            try
            {
                Assert.StartsWith("Alice Archer", m_outlook.Pick("Alice"));
                m_outlook.Click("SendItem");
                Assert.True(Until(() => m_outlook.Inspectors == 1));
                Assert.True(Until(() => Item("Inbox", "FW:Lunch on Friday") != null));
            }
            finally
            {
                Discard("FW:Lunch on Friday");
            }
        }

        [Fact]
        public void ComposingWithoutARecordedMessageIsRefused()
        {
            m_outlook.Open("Inbox", "Budget review");
            Assert.True(m_outlook.WaitForVoiceMailForm(1));
            Assert.True(Until(() => m_outlook.Enabled("ReplyAll")));
            m_outlook.Click("ReplyAll");
            Assert.True(m_outlook.WaitForVoiceMailForm(2));
            m_outlook.Click("_btnSend");
            Assert.True(m_outlook.WaitForMessageBox());
            m_outlook.CloseMessageBox();
            Assert.Equal(2, m_outlook.Inspectors);
        }

        [Fact]
        public void EditedSubjectReachesTheServerWhenSaved()
        {
            m_outlook.Open("Inbox", "Budget review");
            Assert.True(m_outlook.WaitForVoiceMailForm(1));
            try
            {
                m_outlook.Click("EditSubject");
                m_outlook.Type("_textSubjectRead", " (done)");
                m_outlook.Click("Save");
                Assert.True(Until(() => Message("m1001-1").Subject == "Budget review (done)"));
                Assert.True(Until(() => Item("Inbox", "Budget review (done)") != null));
            }
            finally
            {
                Run("vm-subject", Own, "m1001-1", "Budget review");
            }
        }

        [Fact]
        public void CallSenderCallsTheSendersNumber()
        {
            m_outlook.Open("Inbox", "");
            Assert.True(m_outlook.WaitForVoiceMailForm(1));
            Assert.True(Until(() => m_outlook.Enabled("CallSender")));
            m_outlook.Click("CallSender");
            Func<CallData> call = () =>
            {
                CallData found = null;
                PCMTapi.Instance.GetCalls(Own, (sender, e) => found = found ?? (CallData)e.CallData.Clone());
                return found;
            };
            try
            {
                Assert.True(Until(() => call() != null && call().Parties.Any(p => p.ConnectedNumber == "+14085550123")));
            }
            finally
            {
                if (call() != null)
                {
                    PCMTapi.Instance.DropCall(call().Guid);
                }
                Assert.True(Until(() => call() == null));
            }
        }

        [Fact]
        public void DeleteMovesTheMessageOnTheServerAndInTheStore()
        {
            m_outlook.Open("Inbox", "Salary");
            Assert.True(m_outlook.WaitForVoiceMailForm(1));
            try
            {
                m_outlook.Click("Delete");
                Assert.True(Until(() => m_outlook.Inspectors == 0));
                Assert.True(Until(() => Message("m1001-4").Folder == VoiceMailFolder.Deleted));
                Assert.True(Until(() => Item("Deleted Items", "Salary") != null && Item("Inbox", "Salary") == null));
            }
            finally
            {
                Run("vm-move", Own, "m1001-4", "new");
            }
            Assert.True(Until(() => Item("Inbox", "Salary") != null));
        }

        [Fact]
        public void MovingAnItemInOutlookMovesItsMessageOnTheServer()
        {
            try
            {
                m_outlook.Move("Inbox", "Deleted Items", "Salary");
                Assert.True(Until(() => Message("m1001-4").Folder == VoiceMailFolder.Deleted));
                m_outlook.Move("Deleted Items", "Inbox", "Salary");
                Assert.True(Until(() => Message("m1001-4").Folder == VoiceMailFolder.Saved));
            }
            finally
            {
                Run("vm-move", Own, "m1001-4", "new");
            }
        }
    }
}

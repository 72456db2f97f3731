using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using EvroTro.PCM.Controls;
using EvroTro.PCM.Utils;
using EvroTro.UI;
using PCMControlsExample;
using Xunit;

namespace EvroTro.Tests
{
    /// <summary>
    /// The PCM controls, hosted the way their example hosts them, in the shared session (alice, mailbox 1001)
    /// against the CAS stand-in, on the test's thread (whose messages the tests pump).
    /// </summary>
    [Collection("CAS")]
    public class PCMControlsTests
    {
        public PCMControlsTests()
        {
            Assert.NotNull(PCMSession.Client);
        }

        private static bool PumpUntil(Func<bool> done, int nTimeoutMs = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > nTimeoutMs)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        private static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = (c as T != null && (name == null || c.Name == name)) ? (T)c : Find<T>(c, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Collects what the controls print while the action runs.</summary>
        private static string Output(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private static QuickDialerLogic Logic(Control dialer)
        {
            return (QuickDialerLogic)dialer.GetType().GetField("m_qdLogic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialer);
        }

        /// <summary>
        /// Works the X display's keyboard and mouse as the user does, through xdotool.
        /// </summary>
        internal static void XDoTool(string sArguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", sArguments) { UseShellExecute = false }))
            {
                xdotool.WaitForExit();
            }
        }

        /// <summary>
        /// Types keys (xdotool's key names) into the focused window as the user's keys arrive, one at a time.
        /// </summary>
        private static void Type(params string[] keys)
        {
            foreach (string sKey in keys)
            {
                XDoTool("key " + sKey);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs the example's form in a message loop of its own thread, as the example does, and the test beside it
        /// with a reader of the form's state (on its thread); then closes the form.
        /// </summary>
        private static void WithRunningForm<T>(Func<Form> create, Action<Func<Func<T, object>, object>> test) where T : Control
        {
            Form form = null;
            Thread ui = new Thread(() =>
            {
                // What completes in the background comes back on this thread (see PlayPauseStop), whatever controls come.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new ThisThreadContext());
                Application.Run(form = create());
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(PCMSession.Until(() => Forms.Shown(form)));
            T control = (T)form.Invoke(new Func<T>(() => Find<T>(form)));
            Func<Func<T, object>, object> read = f => form.Invoke(new Func<object>(() => f(control)));
            try
            {
                test(read);
            }
            finally
            {
                form.Invoke(new MethodInvoker(form.Close));
                ui.Join();
            }
        }

        /// <summary>
        /// Clicks as the user does into what the reader finds on the form's thread: a control, or an item of a tool strip.
        /// </summary>
        private static void ClickOn<T>(Func<Func<T, object>, object> read, Func<T, object> find)
        {
            System.Drawing.Point pt = (System.Drawing.Point)read(c =>
            {
                object target = find(c);
                ToolStripItem item = target as ToolStripItem;
                return item != null ? item.Owner.PointToScreen(new System.Drawing.Point(item.Bounds.X + item.Width / 2, item.Bounds.Y + item.Height / 2))
                    : ((Control)target).PointToScreen(new System.Drawing.Point(5, 5));
            });
            XDoTool("mousemove " + pt.X + " " + pt.Y + " click 1");
        }

        /// <summary>
        /// Clicks into the control, as the user does before typing.
        /// </summary>
        private static void ClickInto<T>(Func<Func<T, object>, object> read) where T : Control
        {
            ClickOn(read, c => c);
            Assert.True(PCMSession.Until(() => (bool)read(c => c.ContainsFocus)));
        }

        [Fact]
        public void QuickDialerMatchesTypedNameAndReportsPickedContactsCall()
        {
            WithRunningForm<QuickDialerWithRedial>(PCMControlsExample.Program.CreateQuickDialerForm, read =>
            {
                ClickInto(read);
                string sOutput = Output(() =>
                {
                    Type("C");
                    Assert.True(PCMSession.Until(() => (bool)read(d => Logic(d).ShowingMatchWindow)));
                    // The keys typed while the matches show go on into the box.
                    Type("a", "r", "o");
                    Assert.True(PCMSession.Until(() => (string)read(d => d.Text) == "Caro"));
                    Type("Down", "Return");
                    Assert.True(PCMSession.Until(() => !(bool)read(d => Logic(d).ShowingMatchWindow)));
                });
                Assert.Contains("contact: Carol Chen MakeCall ", sOutput);
            });
        }

        [Fact]
        public void QuickDialerDropDownTogglesRedialListAndCallsPickedNumber()
        {
            WithRunningForm<QuickDialerWithRedial>(PCMControlsExample.Program.CreateQuickDialerForm, read =>
            {
                ClickInto(read);
                string sPicked = null;
                Func<QuickDialerWithRedial, bool> shown = d => ((Control)d.GetType()
                    .GetField("m_wndRedialPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d)).Visible;
                string sOutput = Output(() =>
                {
                    ClickOn(read, d => Find<Button>(d));
                    Assert.True(PCMSession.Until(() => (bool)read(d => shown(d))));
                    Func<QuickDialerWithRedial, QuickDialerExplorer> redial = d => (QuickDialerExplorer)d.GetType()
                        .GetField("m_wndRedialExplorer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d);
                    Assert.True(PCMSession.Until(() => (int)read(d => Find<TreeView>(redial(d)).Nodes.Count) == 4));
                    Type("Down");
                    sPicked = (string)read(d => redial(d).SelectedContactPoint.Address);
                    Type("Return");
                    Thread.Sleep(300);
                });
                Assert.Contains(sPicked, new[] { "1002", "+14155550103", "+13125550111", "+14085550142" });
                Assert.Equal("action: MakeCall " + sPicked + "\n", sOutput);
                // After the pick, one click opens the list again, and one closes it.
                ClickOn(read, d => Find<Button>(d));
                Assert.True(PCMSession.Until(() => (bool)read(d => shown(d))));
                ClickOn(read, d => Find<Button>(d));
                Assert.True(PCMSession.Until(() => !(bool)read(d => shown(d))));
            });
        }

        [Fact]
        public void MailboxChooserResolvesTypedNamesAndRejectsUnknownOne()
        {
            WithRunningForm<QuickDialerMailboxChooser>(PCMControlsExample.Program.CreateMailboxForm, read =>
            {
                ClickInto(read);
                Type("B");
                Assert.True(PCMSession.Until(() => (bool)read(c => Logic(c).ShowingMatchWindow)));
                Type("o", "b");
                Assert.True(PCMSession.Until(() => (string)read(c => Logic(c).GetCurrentSelection()?.Name) == "Bob Baker"));
                Type("Down", "Return");
                Assert.True(PCMSession.Until(() => (string)read(c => c.Text) == "Bob Baker; "));
                Type("Z", "e", "d");
                Thread.Sleep(1000);
                Assert.Equal("Bob Baker: 1002\nZed: rejected\n", read(c => PCMControlsExample.Program.CheckRecipients(c)));
            });
        }

        private static void Click(Control parent, string sButton)
        {
            ((Button)Find<Control>(parent, sButton)).PerformClick();
        }

        /// <summary>Plays, pauses and stops the newest message of the user's mailbox over the path given.</summary>
        private static void PlayPauseStop(bool bPC)
        {
            bool bWasPC = RegistryData.PlaybackUsingPC;
            RegistryData.PlaybackUsingPC = bPC;
            SynchronizationContext context = SynchronizationContext.Current;
            try
            {
                using (Form form = PCMControlsExample.Program.CreateAudioForm("1001", "m1001-3"))
                {
                    form.Show();
                    // As in the example's Application.Run: what completes in the background (the download) comes back on this
                    // thread. Mono's WindowsFormsSynchronizationContext posts to the thread that made the first control, which
                    // needn't be this, and a new control installs it again: this one is set once the form's controls are made.
                    SynchronizationContext.SetSynchronizationContext(new ThisThreadContext());
                    AudioControl audio = Find<AudioControl>(form);
                    Assert.Equal(!bPC, audio.IsPhonePlayer);
                    Assert.True(PumpUntil(() => audio.Status == AudioFileStatus.Ready && audio.MessageLength > 0), audio.Status + " " + audio.MessageLength);
                    Click(audio, "m_bnPlayPause");
                    Assert.True(PumpUntil(() => audio.Status == AudioFileStatus.Playing));
                    Click(audio, "m_bnPlayPause");
                    Assert.True(PumpUntil(() => audio.Status == AudioFileStatus.Paused));
                    Click(audio, "m_bnStop");
                    Assert.True(PumpUntil(() => audio.Status != AudioFileStatus.Paused && audio.Status != AudioFileStatus.Playing));
                    // Played again, the message plays through and stops by itself.
                    Click(audio, "m_bnPlayPause");
                    Assert.True(PumpUntil(() => audio.Status == AudioFileStatus.Playing));
                    Assert.True(PumpUntil(() => audio.Status != AudioFileStatus.Playing), audio.Status.ToString());
                    form.Close();
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                RegistryData.PlaybackUsingPC = bWasPC;
            }
        }

        /// <summary>Posts to the thread that made it, through a control of its own.</summary>
        private sealed class ThisThreadContext : SynchronizationContext
        {
            private readonly Control m_control = new Control();

            public ThisThreadContext()
            {
                m_control.Handle.ToString();
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                m_control.BeginInvoke(d, state);
            }
        }

        [Fact]
        public void AudioControlPlaysOnThePCOnceTheUserChoosesIt()
        {
            bool bWasPC = RegistryData.PlaybackUsingPC;
            RegistryData.PlaybackUsingPC = false;
            try
            {
                WithRunningForm<AudioControl>(() => PCMControlsExample.Program.CreateAudioForm("1001", "m1001-3"), read =>
                {
                    Assert.True(PCMSession.Until(() => (bool)read(a => a.IsPhonePlayer && a.Status == AudioFileStatus.Ready)));
                    Func<AudioControl, ToolStripDropDownButton> path = a => (ToolStripDropDownButton)Find<ToolStrip>(a).Items[0];
                    ClickOn(read, path);
                    Assert.True(PCMSession.Until(() => (bool)read(a => path(a).DropDown.Visible)));
                    ClickOn(read, a => path(a).DropDownItems[1]);
                    Assert.True(PCMSession.Until(() => (bool)read(a => !a.IsPhonePlayer && a.Status == AudioFileStatus.Ready && a.MessageLength > 0)));
                    ClickOn(read, a => Find<Control>(a, "m_bnPlayPause"));
                    Assert.True(PCMSession.Until(() => (bool)read(a => a.Status == AudioFileStatus.Playing)));
                });
            }
            finally
            {
                RegistryData.PlaybackUsingPC = bWasPC;
            }
        }

        [Fact]
        public void AudioControlPlaysPausesAndStopsMessageOverPhone()
        {
            PlayPauseStop(false);
        }

        [Fact]
        public void AudioControlPlaysPausesAndStopsMessageOnPC()
        {
            PlayPauseStop(true);
        }

        /// <summary>Records a few seconds on the path given in the recorder form, shown as the example shows it, then saves with OK.</summary>
        private static void RecordAndSave(PromptRecorderForm recorder, bool bPC)
        {
            bool bWasPC = RegistryData.RecordUsingPC;
            RegistryData.RecordUsingPC = bPC;
            SynchronizationContext context = SynchronizationContext.Current;
            Exception failure = null;
            using (recorder)
            {
                recorder.Shown += (sender, e) =>
                {
                    // The upload completes on this thread, as the download does in PlayPauseStop.
                    SynchronizationContext.SetSynchronizationContext(new ThisThreadContext());
                    try
                    {
                        AudioControl audio = Find<AudioControl>(recorder);
                        Assert.True(PumpUntil(() => Find<Control>(audio, "m_bnRecord").Enabled));
                        Click(audio, "m_bnRecord");
                        Assert.True(PumpUntil(() => audio.Status == AudioFileStatus.Recording));
                        PumpUntil(() => false, 1500);
                        Click(audio, "m_bnStop");
                        Click(recorder, "m_wndBnOK");
                    }
                    catch (Exception x)
                    {
                        failure = x;
                        recorder.Close();
                    }
                };
                try
                {
                    recorder.ShowDialog();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                    RegistryData.RecordUsingPC = bWasPC;
                }
                Assert.Null(failure);
            }
        }

        private static int Length(Action<VoiceMailStorage.GetLengthResponseHandler> ask)
        {
            int nLength = -1;
            ask((code, duration) => nLength = code == 0 ? duration : -2);
            Assert.True(PumpUntil(() => nLength != -1));
            return nLength;
        }

        [Fact]
        public void GreetingRecorderSavesRecordingOnPCAsGreeting()
        {
            // The recorder on the PC loads the greeting there is: the stand-in's data holds a 5.2 s one.
            RecordAndSave(PCMControlsExample.Program.CreateGreetingRecorder("ChModeStandard"), true);
            Assert.True(PumpUntil(() => Length(cb => VoiceMailStorage.Instance.GetGreetingLength(GreetingKind.ChModeStandard, cb)) < 5000));
        }

        [Fact]
        public void ListPromptRecorderSavesRecordingAsPrompt()
        {
            RecordAndSave(PCMControlsExample.Program.CreatePromptRecorder(3), false);
            Assert.True(PumpUntil(() => Length(cb => VoiceMailStorage.Instance.GetPDLPromptLength(3, cb)) > 0));
        }

        [Fact]
        public void ChooserReturnsPickedContact()
        {
            using (QuickDialerChooserForm chooser = PCMControlsExample.Program.CreateChooser("Archer"))
            {
                chooser.Shown += (sender, e) =>
                {
                    DataGridView grid = Find<DataGridView>(chooser);
                    grid.CurrentCell = grid.Rows[1].Cells[0];
                    ((Button)Find<Control>(chooser, "m_wndBnOK")).PerformClick();
                };
                Assert.Equal(DialogResult.OK, chooser.ShowDialog());
                Assert.Equal("Erin Archer", chooser.SelectedContactItem.Name);
            }
        }

        [Fact]
        public void ImportConflictDialogReturnsChoice()
        {
            using (ImportConflictDialog dialog = PCMControlsExample.Program.CreateImportConflict("Carol Chen", false))
            {
                dialog.Shown += (sender, e) =>
                {
                    RadioGroup radio = Find<RadioGroup>(dialog);
                    Find<RadioButton>(radio, null).Parent.Controls.OfType<RadioButton>().Last().Checked = true;
                    Find<CheckEdit>(dialog).Checked = true;
                    ((Button)Find<Control>(dialog, "m_wndOKButton")).PerformClick();
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(ImportConflictDialog.ResolutionChoice.ReplaceExistingContact, dialog.ImportChoice);
                Assert.True(dialog.ApplyToAll);
            }
        }

        [Fact]
        public void ImportMessageBoxReturnsContinueOrCancel()
        {
            foreach (string sButton in new[] { "m_wndContinueButton", "m_wndCancelButton" })
            {
                using (ImportContactMessageBox box = PCMControlsExample.Program.CreateImportMessage("2 contacts have no number."))
                {
                    box.Shown += (sender, e) => ((Button)Find<Control>(box, sButton)).PerformClick();
                    Assert.Equal(sButton == "m_wndContinueButton" ? DialogResult.OK : DialogResult.Cancel, box.ShowDialog());
                }
            }
        }

        [Fact]
        public void BarConfiguratorSavesLayoutAndRestoresIt()
        {
            const string Name = "PCMControlsTestsToolbar";
            using (Form form = PCMControlsExample.Program.CreateToolbarForm(Name))
            {
                form.Show();
                CustomBar bar = (CustomBar)form.Tag;
                BarItemLink config = bar.ItemLinks.Cast<BarItemLink>().Single(l => l.Item.Name == "m_bbiConfig");
                config.Item.PerformClick();
                Form configurator = null;
                Assert.True(PumpUntil(() => (configurator = Application.OpenForms.OfType<BarConfigurator>().FirstOrDefault(f => f.Visible)) != null));
                DataGridView grid = Find<DataGridView>(configurator);
                Assert.True(PumpUntil(() => grid.RowCount == 5));
                Assert.Equal(true, grid.Rows[1].Cells[0].Value);
                grid.Rows[1].Cells[0].Value = false;
                ((Button)Find<Control>(configurator, "m_wndBtnOK")).PerformClick();
                Assert.Contains("1 bbihold visible=0", PCMControlsExample.Program.ReadLayout(Name).ToLowerInvariant());
            }
            using (Form form = PCMControlsExample.Program.CreateToolbarForm(Name))
            {
                CustomBar bar = (CustomBar)form.Tag;
                Assert.False(bar.ItemLinks.Cast<BarItemLink>().Single(l => l.Caption == "Hold").Visible);
                Assert.True(bar.ItemLinks.Cast<BarItemLink>().Single(l => l.Caption == "Call").Visible);
            }
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(RegistryData.getLayoutRegistryLocation(Name), false);
        }

        [Fact]
        public void SearchPanelRaisesSearchForTypedText()
        {
            using (Form form = PCMControlsExample.Program.CreateSearchForm())
            {
                form.Show();
                SearchPanel panel = Find<SearchPanel>(form);
                string sOutput = Output(() =>
                {
                    panel.FakeKeyPress(new KeyPressEventArgs('a'));
                    panel.FakeKeyPress(new KeyPressEventArgs('r'));
                });
                Assert.Equal("search: a\nsearch: ar\n", sOutput.Replace("\r", ""));
            }
        }
    }
}

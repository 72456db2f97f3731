using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvroTro.UI;
using UIExample;
using Xunit;

namespace EvroTro.Tests
{
    /// <summary>
    /// The UI library's dialogs, opened the way its example opens them, on the test's thread
    /// (whose messages the tests pump) under the X server the tests run with.
    /// </summary>
    public class UITests
    {
        private static void PumpUntil(Func<bool> done, int nTimeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < nTimeoutMs)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static void Pump(int nMs)
        {
            PumpUntil(() => false, nMs);
        }

        private static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true).Single();
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Runs the dialog modally, pressing the named button once it shows.</summary>
        private static DialogResult ShowAndPress(Form dialog, string button)
        {
            dialog.Shown += (sender, e) => ((Button)Find(dialog, button)).PerformClick();
            return dialog.ShowDialog();
        }

        [Fact]
        public void AboutBoxShowsVersionAndTexts()
        {
            using (AboutForm about = Program.CreateAbout(new[] { "Communicator", "1.2.3", "Professional" }))
            {
                about.Show();
                Pump(200);

                Assert.Equal("About Communicator", about.Text);
                Assert.Equal("EvroTro 15   Build : 1.2.3", Find(about, "m_wndLabelVersion").Text);
                Assert.Equal("Communicator", Find(about, "m_wndLabelProductName").Text);
                Assert.Equal("Professional Access", Find(about, "m_wndLabelAccessLicense").Text);
                Assert.Equal("Copyright (C) EvroTro. All rights reserved.", Find(about, "m_wndLabelCopyright").Text);
                Assert.Equal("This software is protected by patents.", Find(about, "m_wndLabelPatent").Text);
                Assert.Equal("OK", Find(about, "m_wndBnOK").Text);
                Assert.NotNull(((PictureBox)Find(about, "m_wndPixLogo")).Image);
            }
        }

        [Fact]
        public void ProgressDialogStepsToItsEnd()
        {
            using (ProgressDialog dialog = Program.CreateProgress(new[] { "3" }))
            {
                dialog.Show();
                PumpUntil(() => dialog.Finished);

                Assert.True(dialog.Finished);
                Assert.Equal(3, dialog.ProgressBarControl.Position);
                ((Button)Find(dialog, "m_cancelButton")).PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
        }

        [Fact]
        public void ProgressDialogFinishesSoonerWhenFewerStepsRemain()
        {
            using (ProgressDialog dialog = new ProgressDialog("Working", 0, 10))
            {
                dialog.StepCompleted();
                dialog.StepCompleted();

                dialog.DecrementMaximum(11);
                Assert.Equal(10, dialog.ProgressBarControl.Properties.Maximum);
                dialog.DecrementMaximum(7);
                Assert.Equal(3, dialog.ProgressBarControl.Properties.Maximum);
                Assert.False(dialog.Finished);
                dialog.StepCompleted();
                Assert.True(dialog.Finished);
                dialog.StepCompleted();
                Assert.Equal(3, dialog.ProgressBarControl.Position);
            }
        }

        [Fact]
        public void PropertyFormPagesReportTheirChangesOnSave()
        {
            ExampleSettings.ServerName = "localhost";
            using (PropertyForm form = Program.CreatePropertyForm())
            {
                ChangesSavedEventArgs saved = null;
                form.ChangesSaved += (sender, e) => saved = e;
                form.Show();
                Pump(200);
                Assert.Equal("General settings", Find<GroupBox>(form).Text);
                Button apply = (Button)Find(form, "m_wndBnApply");
                Assert.False(apply.Enabled);

                ((ListBox)Find(form, "m_wndLBPages")).SelectedItem = "Server";
                Pump(200);
                ServerPage server = Find<ServerPage>(form);
                Assert.True(server.Visible);
                Assert.Equal("Server connection", Find<GroupBox>(form).Text);
                Assert.Equal("localhost", server.ServerName.Text);

                server.ServerName.Text = "pbx.example";
                Assert.True(apply.Enabled);
                ((Button)Find(form, "m_wndBnOK")).PerformClick();

                Assert.NotNull(saved);
                Assert.Equal(RequiredActions.RestartApp, saved.ActionsRequired);
                Assert.True(saved.SavedSuccessfully);
                Assert.Equal("pbx.example", ExampleSettings.ServerName);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void PropertyFormKeepsInvalidChangesAndAppliesWithoutClosing()
        {
            ExampleSettings.ServerName = "localhost";
            ExampleSettings.StartAtLogon = false;
            using (PropertyForm form = Program.CreatePropertyForm())
            {
                int nSaved = 0;
                RequiredActions actions = RequiredActions.RebootMachine;
                form.ChangesSaved += (sender, e) => { nSaved++; actions = e.ActionsRequired; };
                form.Show();
                ((ListBox)Find(form, "m_wndLBPages")).SelectedItem = "Server";
                Pump(200);
                ServerPage server = Find<ServerPage>(form);

                server.ServerName.Text = " ";
                ((Button)Find(form, "m_wndBnOK")).PerformClick();
                Assert.Equal(0, nSaved);
                Assert.Equal("A server name is needed.", server.Error.Text);
                Assert.True(form.Visible);
                Assert.Equal("localhost", ExampleSettings.ServerName);

                server.ServerName.Text = "localhost";
                ((ListBox)Find(form, "m_wndLBPages")).SelectedItem = "General";
                Pump(200);
                Find<GeneralPage>(form).StartAtLogon.Checked = true;
                Button apply = (Button)Find(form, "m_wndBnApply");
                apply.PerformClick();
                Assert.Equal(1, nSaved);
                Assert.Equal(RequiredActions.None, actions);
                Assert.True(ExampleSettings.StartAtLogon);
                Assert.False(apply.Enabled);
                Assert.True(form.Visible);
            }
        }

        [Theory]
        [InlineData("m_btnTryAgain", DialogResult.Retry)]
        [InlineData("m_btnIgnore", DialogResult.Ignore)]
        [InlineData("m_btnCancel", DialogResult.Cancel)]
        public void ShutdownAppsDialogReturnsTheChoice(string button, DialogResult expected)
        {
            using (ShutdownAppsDialog dialog = Program.CreateShutdownApps(new string[0]))
            {
                string texts = null;
                dialog.Shown += (sender, e) => texts = string.Join("|", dialog.Text,
                    Find(dialog, "m_btnTryAgain").Text, Find(dialog, "m_btnIgnore").Text, Find(dialog, "m_btnCancel").Text,
                    Find(dialog, "m_lblShutdownAppMsg").Text, ((ListBox)Find(dialog, "m_listBoxApplications")).Items[0]);

                Assert.Equal(expected, ShowAndPress(dialog, button));
                Assert.Equal("S&hutdown App Now|Try again|&Ignore|&Cancel|Please shutdown the app and try again.|"
                    + Process.GetCurrentProcess().ProcessName, texts);
            }
        }

        [Fact]
        public void WizardPageHasTheLogoSideBarAndPrompts()
        {
            using (WizardForm wizard = new WizardForm())
            {
                wizard.Show();
                Pump(200);
                WizardPage first = wizard.Pages[0];
                PictureBox sideBar = Find<PictureBox>(first);
                Assert.NotNull(sideBar.Image);
                Assert.Equal(sideBar.Image.Size, sideBar.Size);
                Assert.Equal("Welcome to the example wizard", Find(first, "m_wndLabelCaption").Text);
                Assert.Equal("To continue, click Next.", Find(first, "m_wndLabelClickNext").Text);

                wizard.Next.PerformClick();
                Pump(200);
                WizardPage last = wizard.Pages[1];
                Assert.True(last.Visible);
                Assert.Equal("Click Finish to complete the wizard.", Find(last, "m_wndLabelClickNext").Text);
                Assert.Equal("Finish", wizard.Next.Text);
            }
        }

        [Fact]
        public void NotifierPopupShowsAndFades()
        {
            Cursor.Position = Point.Empty;
            NotifierPopup popup = Program.CreateNotifier(new[] { "Hello" });
            Program.ShowNotifier(popup);
            Pump(200);
            Assert.True(popup.Visible);
            Assert.Equal(1.0, popup.Opacity_);

            PumpUntil(() => popup.Opacity_ < 0.9);
            Assert.True(popup.Visible);
            PumpUntil(() => popup.IsDisposed);
            Assert.True(popup.IsDisposed);
        }

        [Fact]
        public void NotifierPopupStaysWhileTheMouseIsOverIt()
        {
            Cursor.Position = Point.Empty;
            NotifierPopup popup = Program.CreateNotifier(new[] { "Hello" });
            Program.ShowNotifier(popup);
            PumpUntil(() => popup.Opacity_ < 0.8);

            Rectangle bounds = popup.Bounds;
            Cursor.Position = new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            PumpUntil(() => popup.Opacity_ >= 1.0, 5000);
            Assert.True(popup.Opacity_ >= 1.0);
            Assert.True(popup.Visible);

            Cursor.Position = Point.Empty;
            PumpUntil(() => popup.IsDisposed);
            Assert.True(popup.IsDisposed);
        }

        [Fact]
        public void MessagePumpThreadRunsAFormOnItsOwnThread()
        {
            ThreadForm form = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = Program.RunOnPumpThread(() =>
            {
                form = new ThreadForm();
                form.Shown += (sender, e) => shown.Set();
                return form;
            });

            Assert.True(shown.WaitOne(10000));
            Assert.True(form.InvokeRequired);
            Assert.Contains("thread " + thread.ManagedThreadId, form.Controls[0].Text);
            form.Invoke(new MethodInvoker(form.Close));
            Assert.True(thread.Join(10000));
        }

        /// <summary>The pixels of the box's client area, read from the screen.</summary>
        private static Bitmap Capture(Control box)
        {
            Rectangle rc = box.RectangleToScreen(box.ClientRectangle);
            Bitmap bmp = new Bitmap(rc.Width, rc.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CopyFromScreen(rc.Location, Point.Empty, rc.Size);
            }
            return bmp;
        }

        /// <summary>Whether the box shows anything but its background between x0 and x1.</summary>
        private static bool Drawn(Control box, int x0, int x1)
        {
            using (Bitmap bmp = Capture(box))
            {
                int nBack = bmp.GetPixel(bmp.Width - 2, bmp.Height / 2).ToArgb();
                for (int x = x0; x < x1; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() != nBack)
                            return true;
            }
            return false;
        }

        [Fact]
        public void TextBoxPromptShowsInAnEmptyBoxAndHidesOnTyping()
        {
            using (PromptForm form = new PromptForm("Type a name here"))
            {
                form.Show();
                Pump(500);
                Assert.True(Drawn(form.Box, 30, 90));

                form.Box.Text = "a";
                Pump(500);
                Assert.False(Drawn(form.Box, 30, 90));

                form.Adapter.ShowPromptWhenFocused = false;
                form.Box.Text = "";
                form.Box.Focus();
                Pump(500);
                Assert.True(form.Box.Focused);
                Assert.False(Drawn(form.Box, 30, 90));
            }
        }

        [Fact]
        public void AppBarFormDocksToAnEdge()
        {
            using (ExampleAppBar bar = new ExampleAppBar())
            {
                bar.Show();
                Pump(200);
                Rectangle rcFloating = bar.Bounds;
                int nHeight = bar.Height;
                Rectangle rcScreen = Screen.FromControl(bar).Bounds;
                int nEdgeChanges = 0;
                bar.EdgeChanged += (sender, e) => nEdgeChanges++;

                ((Button)Find(bar, "Top")).PerformClick();
                Pump(200);
                Assert.Equal(AppBarManager.AppBarEdge.Top, bar.EdgeRightNow);
                Assert.True(bar.AppBarDocked);
                Assert.Equal(new Rectangle(rcScreen.Left, rcScreen.Top, rcScreen.Width, nHeight), bar.Bounds);
                Assert.Equal(FormBorderStyle.SizableToolWindow, bar.FormBorderStyle);
                Assert.False(bar.ShowInTaskbar);

                ((Button)Find(bar, "Float")).PerformClick();
                Pump(200);
                Assert.Equal(AppBarManager.AppBarEdge.Float, bar.EdgeRightNow);
                Assert.Equal(rcFloating, bar.Bounds);
                Assert.Equal(FormBorderStyle.Sizable, bar.FormBorderStyle);
                Assert.True(bar.ShowInTaskbar);
                Assert.Equal(2, nEdgeChanges);
            }
        }

        [Fact]
        public void AppBarStaysWhereItsEdgesAndProposalsKeepIt()
        {
            using (ExampleAppBar bar = new ExampleAppBar())
            {
                bar.Show();
                Pump(200);
                Rectangle rcFloating = bar.Bounds;

                bar.AppBarEdgesAllowed = AppBarManager.AppBarEdges.AllowFloat | AppBarManager.AppBarEdges.AllowLeft;
                ((Button)Find(bar, "Top")).PerformClick();
                Assert.Equal(AppBarManager.AppBarEdge.Float, bar.Edge);

                BeforeEdgeChangedEventHandler keep = (sender, e) => e.NewEdge = e.OldEdge;
                bar.ProposedEdgeChanged += keep;
                ((Button)Find(bar, "Left")).PerformClick();
                Assert.Equal(AppBarManager.AppBarEdge.Float, bar.Edge);
                Assert.Equal(rcFloating, bar.Bounds);

                bar.ProposedEdgeChanged -= keep;
                AppBarManager.AppBarEdge eBefore = AppBarManager.AppBarEdge.Unknown;
                bar.BeforeEdgeChanged += (sender, e) => eBefore = e.NewEdge;
                ((Button)Find(bar, "Left")).PerformClick();
                Pump(200);
                Assert.Equal(AppBarManager.AppBarEdge.Left, eBefore);
                Assert.Equal(AppBarManager.AppBarEdge.Left, bar.EdgeRightNow);
                Rectangle rcScreen = Screen.FromControl(bar).Bounds;
                Assert.Equal(new Rectangle(rcScreen.Left, rcScreen.Top, rcFloating.Width, rcScreen.Height), bar.Bounds);
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ScreenshotCaptureWithMouse.UCB;
using Xunit;

namespace EvroTro.Tests
{
    public class PresenterTests
    {
        private const string SharingForm = "sswithMouseForm";
        private const string UpgradeDialog = "UpgradeDialogBox";

        /// <summary>
        /// The next frame that reaches the stand-in shows the screen rectangle given.
        /// </summary>
        private static void AssertFrameShows(PresenterRun run, Rectangle bounds)
        {
            int count = run.Server.FrameCount;
            Assert.True(run.WaitForFramesAbove(count) > count);
            Assert.Equal(bounds.X.ToString(), run.Server.LastFrameHeader["x"]);
            Assert.Equal(bounds.Y.ToString(), run.Server.LastFrameHeader["y"]);
            Assert.Equal(bounds.Width.ToString(), run.Server.LastFrameHeader["width"]);
            Assert.Equal(bounds.Height.ToString(), run.Server.LastFrameHeader["height"]);
            using (Image frame = Image.FromStream(new MemoryStream(File.ReadAllBytes(run.FrameFile))))
            {
                Assert.Equal(bounds.Size, frame.Size);
            }
        }

        private static void StartSharing(PresenterRun run)
        {
            Assert.True(run.User.WaitForForm(SharingForm));
            run.User.Click(SharingForm, "SharingStartButton");
        }

        private static void StopSharing(PresenterRun run)
        {
            run.User.Click(SharingForm, "SharingStopButton");
            Assert.True(run.User.Exited(PresenterRun.Wait));
        }

        [Fact]
        public void SharesTheDesktopFromALaunchString()
        {
            using (PresenterRun run = new PresenterRun("userid=alice").Start())
            {
                StartSharing(run);

                AssertFrameShows(run, SystemInformation.VirtualScreen);
                Assert.Equal(new[] { "alice: event=started&version=1.0.0.0" }, run.Server.Events);
                StopSharing(run);
            }
        }

        [Fact]
        public void SharesAWindow()
        {
            using (PresenterRun run = new PresenterRun("userid=alice&sharingtype=window"))
            {
                Rectangle window = run.OpenOtherWindow("Shared window", new Rectangle(100, 120, 400, 300));
                run.Start();
                Assert.True(run.User.WaitForForm("SelectApplication"));
                run.User.Select("SelectApplication", "appListBox", "Shared window");
                run.User.Click("SelectApplication", "startSharingButton");
                StartSharing(run);

                AssertFrameShows(run, window);
                StopSharing(run);
            }
        }

        [Fact]
        public void SharesARegion()
        {
            using (PresenterRun run = new PresenterRun("userid=alice&sharingtype=rect").Start())
            {
                StartSharing(run);
                Assert.True(run.WaitForFramesAbove(0) > 0);

                // The frame keeps its size as it paints, and then the size the user gives it.
                Assert.True(run.User.ClientScreenRectangle(SharingForm).Height > 200);
                run.User.Resize(SharingForm, new Size(500, 300));
                Rectangle region = run.User.ClientScreenRectangle(SharingForm), before;
                do
                {
                    // The window settles where the display puts it.
                    before = region;
                    Thread.Sleep(300);
                    region = run.User.ClientScreenRectangle(SharingForm);
                }
                while (region != before);
                Assert.True(region.Width > 400 && region.Height > 200, region.ToString());
                AssertFrameShows(run, region);
                StopSharing(run);
            }
        }

        [Fact]
        public void PausesAndResumes()
        {
            using (PresenterRun run = new PresenterRun("userid=alice").Start())
            {
                StartSharing(run);
                Assert.True(run.WaitForFramesAbove(0) > 0);
                Assert.False(run.User.Visible(SharingForm, "messageBarPanel"));

                run.User.Click(SharingForm, "SharingStartButton");
                Assert.True(run.User.Visible(SharingForm, "messageBarPanel"));
                Assert.Equal("Sharing Paused", run.User.Text(SharingForm, "messageBarlabel"));
                Thread.Sleep(1000);
                int paused = run.Server.FrameCount;
                Thread.Sleep(1000);
                Assert.Equal(paused, run.Server.FrameCount);

                run.User.Click(SharingForm, "SharingStartButton");
                Assert.True(run.WaitForFramesAbove(paused) > paused);
                StopSharing(run);
            }
        }

        [Fact]
        public void StopGivenToASecondInstanceClosesTheFirst()
        {
            using (PresenterRun run = new PresenterRun("userid=bob").Start())
            {
                Assert.True(run.User.WaitForForm(SharingForm));

                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScreenshotCaptureWithMouse.exe") + "\" stop")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                using (Process second = Process.Start(start))
                {
                    Assert.Equal("STPresenter", second.StandardOutput.ReadToEnd().Trim());
                    second.WaitForExit();
                }
                Assert.True(run.User.Exited(PresenterRun.Wait));
            }
        }

        [Fact]
        public void ARequiredUpgradeShowsTheUpgradeDialog()
        {
            using (PresenterRun run = new PresenterRun("userid=alice", "2.0.0.0", "2.0.0.0").Start())
            {
                Assert.True(run.User.WaitForForm(UpgradeDialog));
                Assert.Equal("An upgrade of the EvroTro Presenter is now available. Please upgrade to the latest version.", run.User.Text(UpgradeDialog, "_labMessage"));
                Assert.Equal("_Exit", run.User.Text(UpgradeDialog, "_btnCancel"));

                run.User.Click(UpgradeDialog, "_btnCancel");
                Assert.True(run.User.Exited(PresenterRun.Wait));
                Assert.Equal(0, run.Server.FrameCount);
            }
        }

        [Fact]
        public void AcceptingAnUpgradeRunsTheInstaller()
        {
            string log = Path.Combine(Path.GetTempPath(), "msiexec-" + Guid.NewGuid().ToString("N") + ".log");
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Msiexec")) + ":" + path);
            Environment.SetEnvironmentVariable("MSIEXEC_LOG", log);
            try
            {
                // A required upgrade runs the installer and exits; an optional one runs it and closes.
                foreach (string version in new[] { "2.0.0.0", "1.0.0.1" })
                {
                    using (PresenterRun run = new PresenterRun("userid=alice", version, version == "2.0.0.0" ? version : "1.0.0.0").Start())
                    {
                        Assert.True(run.User.WaitForForm(UpgradeDialog));
                        run.User.Click(UpgradeDialog, "_btnUpgrade");
                        Assert.True(run.User.Exited(PresenterRun.Wait));
                        Assert.Equal(0, run.Server.FrameCount);
                    }
                }
                string installer = Path.Combine(Path.GetTempPath(), "PresenterSetup.msi");
                Assert.True(PCMSession.Until(() => File.Exists(log) && File.ReadAllLines(log).Length == 2));
                Assert.Equal(new[] { "/i " + installer, "/i " + installer }, File.ReadAllLines(log));
                Assert.Equal("Stand-in installer of the presenter 1.0.0.1", File.ReadAllText(installer));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("MSIEXEC_LOG", null);
                File.Delete(log);
            }
        }

        [Fact]
        public void AnOptionalUpgradeCanBeDeclined()
        {
            using (PresenterRun run = new PresenterRun("userid=alice", "1.0.0.1").Start())
            {
                Assert.True(run.User.WaitForForm(UpgradeDialog));
                Assert.Equal("An optional upgrade of the EvroTro Presenter is now available.", run.User.Text(UpgradeDialog, "_labMessage"));
                Assert.Equal("_Skip", run.User.Text(UpgradeDialog, "_btnCancel"));

                run.User.Click(UpgradeDialog, "_btnCancel");
                Assert.True(run.User.WaitForForm(SharingForm));
                StopSharing(run);
            }
        }

        [Fact]
        public void TheEvroTroClientsLaunchOffersNoUpgrade()
        {
            using (PresenterRun run = new PresenterRun("userid=alice&--client=endo&lang=en", "2.0.0.0", "2.0.0.0").Start())
            {
                Assert.True(run.User.WaitForForm(SharingForm));
                Assert.True(run.User.Visible(SharingForm, "appToFrontButton"));
                StopSharing(run);
            }
        }

        [Fact]
        public void TheServersVersionsMakeAnUpgradeRequiredOrOptional()
        {
            UCBUpdater updater = new UCBUpdater();
            Assert.True(updater.CheckVersion("2.0.0.0", "1.5.0.0", "1.4.9.9"));
            Assert.True(updater.UpdateRequired);
            Assert.True(updater.UpdateOptional);

            updater = new UCBUpdater();
            Assert.True(updater.CheckVersion("1.10.0.0", "1.2.0.0", "1.9.0.0"));
            Assert.False(updater.UpdateRequired);
            Assert.True(updater.UpdateOptional);

            Assert.False(new UCBUpdater().CheckVersion("1.0.0.0", "1.0.0.0", "1.0.0.0"));
            Assert.False(new UCBUpdater().CheckVersion("2.0", "2.0", "1.0.0.0"));
            Assert.False(new UCBUpdater().CheckVersion(null, "2.0.0.0", "1.0.0.0"));
        }

        [Fact]
        public void AFrameTheServerRefusesEndsSharingWithItsMessage()
        {
            using (PresenterRun run = new PresenterRun("userid=alice").Start())
            {
                StartSharing(run);
                Assert.True(run.WaitForFramesAbove(0) > 0);

                run.Server.EndSessions();
                Assert.Equal("There is no conference in progress for the specified telephone number. The conference may have ended before your request was processed (such as when the conference organizer ended sharing)., Please close the Presenter and try again later.",
                    run.User.CloseMessageBox());
                Assert.True(run.User.Exited(PresenterRun.Wait));
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using EvroTro.CAS.Api.Config;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;
using Xunit;
using static EvroTro.Tests.PCMSession;

namespace EvroTro.Tests
{
    /// <summary>
    /// The settings jobs of the PCM library's example (ProgrammedToolbarController, OptionPageConfig, ECRConfig through
    /// UserConfig, ClientUpgrade), run in the shared session (alice, 1001) against the CAS stand-in; what a test changes,
    /// it puts back.
    /// </summary>
    [Collection("CAS")]
    public class SettingsTests
    {
        // Alice's routing rules as the stand-in starts with them.
        private const string Rules =
            "1. Meetings\n" +
            "    if CallHandlingMode InAMeeting\n" +
            "    if DayOfWeek Monday, Tuesday, Wednesday, Thursday, Friday\n" +
            "    then ForwardCall ToVoiceMail 8000\n" +
            "2. Family\n" +
            "    if CallerIDMatch DN:1002, External:4155550103\n" +
            "    then PlayRingTone 3\n";

        private static readonly TimeSpan ms_wait = TimeSpan.FromSeconds(90);

        public SettingsTests()
        {
            Assert.NotNull(PCMSession.Client);
        }

        private static ProgrammedToolbarButtonData Button(int nToolbarID, int nButton)
        {
            return ProgrammedToolbarController.Instance.ProgrammedToolbars.Single(t => t.ToolbarID == nToolbarID).GetButtonAtIndex(nButton);
        }

        /// <summary>
        /// Puts back alice's "Family" rule, deleted by a test.
        /// </summary>
        private static void AddFamilyRule()
        {
            Assert.Equal(Rules, Run("rule-add", "Family", "priority=2", "caller=DN:1002,External:+14155550103", "ring=3"));
        }

        #region Jobs
        [Fact]
        public void ListsTheToolbarsTheUserSeesWithTheirState()
        {
            string sToolbars = Run("toolbars");

            Assert.StartsWith("1 My modes\n    1. Available (ChangeCHM Available): enabled, pressed\n    2. In a meeting (ChangeCHM InAMeeting): enabled\n", sToolbars);
            Assert.Contains("2 Team\n    1. Bob (MonitorExtension 1002): enabled, Bob Baker, Available\n    2. Carol (MonitorExtension 1003): enabled, Carol Chen, InAMeeting\n", sToolbars);
            Assert.Contains("    3. Carol: meeting (ChangeCHM 1003 InAMeeting): enabled, pressed\n", sToolbars);
            Assert.Contains("    6. Help desk (InvokeURL https://help.evrotro.example/): enabled\n", sToolbars);
            Assert.DoesNotContain("3 My modes", sToolbars);
        }

        [Fact]
        public void HidesAToolbarAndShowsItAgain()
        {
            try
            {
                Assert.Equal("My modes: hidden\n", Run("toolbar-hide", "1", "true"));
                Assert.True(ProgrammedToolbarController.Instance.ProgrammedToolbars.Single(t => t.ToolbarID == 1).Hidden);
            }
            finally
            {
                Assert.Equal("My modes: shown\n", Run("toolbar-hide", "1", "false"));
            }
            Assert.False(ProgrammedToolbarController.Instance.ProgrammedToolbars.Single(t => t.ToolbarID == 1).Hidden);
        }

        [Fact]
        public void AServerActionChangesTheButtonsOfTheUsersMode()
        {
            try
            {
                Assert.Equal("1/1. Available (ChangeCHM Available): enabled\n" +
                    "1/2. In a meeting (ChangeCHM InAMeeting): enabled, pressed\n" +
                    "1/3. Out of office (ChangeCHM OutOfOffice): enabled\n", Run("toolbar-action", "1", "2"));
                Assert.True(Button(1, 2).Pressed);
                Assert.False(Button(1, 1).Pressed);
            }
            finally
            {
                Run("toolbar-action", "1", "1");
            }
            Assert.True(Button(1, 1).Pressed);
        }

        [Fact]
        public void ListsTheNotificationProfilesWithTheirSteps()
        {
            Assert.Equal("1. Urgent messages: repeat 2 times, 2 steps defined\n" +
                "    Step1: PhoneNumber 1002 after 10 minutes, urgent only, email SendEmailWithAttach alice.archer@evrotro.example\n" +
                "    Step2: PhoneNumber +14085550101 after 15 minutes, urgent only, email None, marked heard\n" +
                "2. Weekends: repeat 0 times, 1 steps defined\n" +
                "    Step1: None after 10 minutes, email SendEmail alice.archer@evrotro.example\n", Run("notify-profiles"));
        }

        [Fact]
        public void ListsTheSchedulesByTheirKindOfTime()
        {
            Assert.Equal("OnHours: Business hours (1)\nOffHours: Nights (2), Weekends (3)\nHoliday: Public holidays (4)\nCustom: Inventory day (5)\n",
                Run("schedules"));
        }

        [Fact]
        public void ShowsTheFindMeNumbers()
        {
            Assert.Equal("find me: on\n" +
                "    1: Mobile +14085550101 (External, 3 rings, press 1)\n" +
                "    2: Lobby 1099 (OSE, 5 rings)\n" +
                "send caller ID: yes\n" +
                "record caller's name: yes\n", Run("find-me"));
        }

        [Fact]
        public void ShowsWhereRulesMayForwardCalls()
        {
            string sForwarding = Run("forwarding");

            Assert.StartsWith("voice mail: 8000\nexternal numbers: allowed\n    AllowForwardToVM: yes\n", sForwarding);
            Assert.Contains("    AllowForwardToExternalNational: yes\n    AllowForwardToExternalNationalMobile: no\n", sForwarding);
        }

        [Fact]
        public void ListsTheRoutingRules()
        {
            Assert.Equal(Rules, Run("rules"));
        }

        [Fact]
        public void AddsARuleWithEveryKindOfCriterionAndAction()
        {
            try
            {
                Assert.Equal(Rules +
                    "3. Evenings\n" +
                    "    if CallerIDMatch DN:1003, External:4155550199, Private\n" +
                    "    if DNISMatch 4085552000\n" +
                    "    if CalleeOnPhone\n" +
                    "    if CallHandlingMode InAMeeting, OutOfOffice\n" +
                    "    if TimeOfDay 18:00-22:30\n" +
                    "    if DayOfWeek Saturday, Sunday\n" +
                    "    then ForwardCall ToSpecifiedNumber 9+14155550123\n" +
                    "    then PlayRingTone 2\n",
                    Run("rule-add", "Evenings", "time=18:00-22:30", "days=Saturday,Sunday", "chm=InAMeeting,OutOfOffice", "on-phone",
                        "caller=DN:1003,External:+14155550199,Private", "dnis=4085552000", "forward=External:+14155550123", "ring=2"));
            }
            finally
            {
                Assert.Equal(Rules, Run("rule-delete", "Evenings"));
            }
        }

        [Fact]
        public void DeletesARule()
        {
            try
            {
                Assert.Equal(Rules.Substring(0, Rules.IndexOf("2. Family", StringComparison.Ordinal)), Run("rule-delete", "Family"));
            }
            finally
            {
                AddFamilyRule();
            }
        }

        [Fact]
        public void TellsWhatTheClientNeedsToUpgrade()
        {
            string sVersion = UserConfig.Instance.ServerVersion;
            try
            {
                Assert.Equal("server version: 19.2.1000.0\nclient version: 1.2.5\nupgrade: UpgradeAvailable\n" +
                    "update available: https://downloads.evrotro.example/client/1.3.0.0/setup.exe\nupdate permitted: yes\n", Run("upgrade-check", "1.2.5"));
                Assert.Equal("19.2.1000.0", UserConfig.Instance.ServerVersion);
            }
            finally
            {
                UserConfig.Instance.ServerVersion = sVersion;
            }
        }
        #endregion

        #region Rules and error paths
        [Fact]
        public void SigningInReadsTheUsersSettings()
        {
            UserConfig user = UserConfig.Instance;

            Assert.Equal("Alice Archer", user.UserFullName);
            Assert.Equal("alice@im.evrotro.example", user.IMUri);
            Assert.Equal(WebConferenceType.EvroTroUCB, user.WebConfType);
            Assert.Equal("bridge.evrotro.example", user.BridgeServerName);
            Assert.True(user.IsOSE("1099"));
            Assert.False(user.IsOSE("1002"));
        }

        [Fact]
        public void UpgradeNeedsFollowTheClientsTypeAndVersion()
        {
            string sVersion = UserConfig.Instance.ServerVersion;
            try
            {
                Assert.Contains("upgrade: None\nupdate available: no\nupdate permitted: yes\n", Run("upgrade-check", "1.3.0.0"));
                Assert.Contains("upgrade: BadClientVersion\nupdate available: no\nupdate permitted: no\n", Run("upgrade-check", "1.x"));
                Assert.Contains("upgrade: UnknownClientType\nupdate available: no\nupdate permitted: no\n", Run("upgrade-check", "1.2.5", "7"));
            }
            finally
            {
                UserConfig.Instance.ServerVersion = sVersion;
            }
        }

        [Fact]
        public void AServerActionChangesAnotherExtensionsModeOnlyWhenAuthorized()
        {
            try
            {
                Assert.Equal("2/2. Carol (MonitorExtension 1003): enabled, Carol Chen, Available\n" +
                    "2/3. Carol: meeting (ChangeCHM 1003 InAMeeting): enabled\n" +
                    "2/4. Carol: available (ChangeCHM 1003 Available): enabled, pressed\n", Run("toolbar-action", "2", "4"));
                // Carol's presence follows her mode (alice's buddy 3).
                Assert.True(Until(() => BuddyConfig.Instance.GetBuddy(3).ExtensionPresenceState == CASPresence.Online));
            }
            finally
            {
                Run("toolbar-action", "2", "3");
            }
            Assert.True(Until(() => BuddyConfig.Instance.GetBuddy(3).ExtensionPresenceState == CASPresence.NonStdCHM));

            // Bob has not authorized alice, and a button that opens a web page has no server action.
            Assert.Equal("no change came\n", Run("toolbar-action", "2", "5"));
            Assert.Equal(CallHandlingMode.Available, Button(2, 1).StatusCallHandlingMode);
            Assert.Equal("no change came\n", Run("toolbar-action", "2", "6"));
        }

        [Fact]
        public void AnInvalidRuleIsNotUploaded()
        {
            Assert.Equal("not a valid rule\n", Run("rule-add", "Late, or not", "forward=vm"));
            Assert.Equal("not a valid rule\n", Run("rule-add", "Unknown callers", "caller=DN", "forward=vm"));
            Assert.Equal(Rules, Run("rules"));
        }

        [Fact]
        public void RulesAreDownloadedAgainAsSoonAsAnUploadCompletes()
        {
            ECRConfig ecr = ECRConfig.Instance;
            Run("rules");
            List<EnhancedCallRoutingRule> rules = ecr.RuleList;
            BlockingCollection<List<EnhancedCallRoutingRule>> downloaded = new BlockingCollection<List<EnhancedCallRoutingRule>>();
            UploadCompleteEventHandler onUploaded = sender => ecr.Download();
            DownloadCompleteEventHandler onDownloaded = (sender, list) => downloaded.Add(list);
            ecr.UploadComplete += onUploaded;
            ecr.DownloadComplete += onDownloaded;
            try
            {
                ecr.Upload(rules.Where(r => r.Name != "Family").ToList());
                List<EnhancedCallRoutingRule> after;
                Assert.True(downloaded.TryTake(out after, ms_wait));
                Assert.Equal(new[] { "Meetings" }, after.Select(r => r.Name));
            }
            finally
            {
                ecr.UploadComplete -= onUploaded;
                ecr.DownloadComplete -= onDownloaded;
                AddFamilyRule();
            }
        }

        [Fact]
        public void AnUploadOverRulesChangedMeanwhileChangesNothing()
        {
            ECRConfig ecr = ECRConfig.Instance;
            Run("rules");
            EnhancedCallRoutingRule family = ecr.RuleList.Single(r => r.Name == "Family");
            BlockingCollection<bool> uploaded = new BlockingCollection<bool>();
            bool bError = false;
            UploadError onError = sender => bError = true;
            UploadCompleteEventHandler onUploaded = sender => uploaded.Add(true);
            ecr.UploadError += onError;
            ecr.UploadComplete += onUploaded;
            try
            {
                // Another client deletes the rule after this one downloaded it.
                Assert.True(PCMSession.Client.SendRequestWithTimeout(20000,
                    CASConfig.GetDeleteECRRule(PCMSession.Client.TicketBase64, "1001", family.DatabaseID), CASRequestFlags.None).Success);

                ecr.Upload(new List<EnhancedCallRoutingRule> { new EnhancedCallRoutingRule("Late", 3, true, new List<IEnhancedCallRoutingCriteria>(),
                    new List<IEnhancedCallRoutingAction> { new ECRActionForwardCall(ECRActionForwardCall.Action.ToAutoFindMe) }) });
                bool bUploaded;
                Assert.True(uploaded.TryTake(out bUploaded, ms_wait));
                Assert.True(bError);
                Assert.Equal(Rules.Substring(0, Rules.IndexOf("2. Family", StringComparison.Ordinal)), Run("rules"));
            }
            finally
            {
                ecr.UploadError -= onError;
                ecr.UploadComplete -= onUploaded;
                AddFamilyRule();
            }
        }
        #endregion
    }
}

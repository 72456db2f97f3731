using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Utils;
using Xunit;
using static EvroTro.Tests.PCMSession;

namespace EvroTro.Tests
{
    /// <summary>
    /// The buddy, presence and workgroup jobs of the PCM library's example, run in the shared session (alice, whose
    /// buddies are Bob, Dana, Carol and her personal contact Erin in the groups Team, Sales and Outside, and who is an
    /// agent of the Support and Sales workgroups) against the CAS stand-in; what a test changes, it puts back.
    /// </summary>
    [Collection("CAS")]
    public class BuddiesTests
    {
        private const int Team = 1, Sales = 2, Outside = 3;
        private const int Bob = 1, Dana = 2, Carol = 3, Erin = 4;

        public BuddiesTests()
        {
            Assert.NotNull(PCMSession.Client);
        }

        private static BuddyConfig Buddies => BuddyConfig.Instance;

        private static WorkGroupController Workgroups => WorkGroupController.Instance;

        /// <summary>
        /// Sends a request of the library and returns whether the server took it.
        /// </summary>
        private static bool Taken(Action<BooleanEventHandler> request)
        {
            BlockingCollection<bool> answers = new BlockingCollection<bool>();
            request((sender, e) => answers.Add(e.Value));
            bool bTaken;
            Assert.True(answers.TryTake(out bTaken, TimeSpan.FromSeconds(20)));
            return bTaken;
        }

        private static BuddyGroup Group(int nGroup) => Buddies.GetBuddyGroup(nGroup);

        /// <summary>
        /// Makes a buddy of a contact in a group, and returns it once it is there.
        /// </summary>
        private static BuddyData Linked(string sContact, int nGroup)
        {
            Assert.True(Taken(done => Buddies.CreateNewBuddy(sContact, nGroup, done)));
            Assert.True(Until(() => Buddies.FindBuddyWithContactLink(sContact) != null && Group(nGroup).ContainsMemberID(Buddies.FindBuddyWithContactLink(sContact).BuddyID)));
            return Buddies.FindBuddyWithContactLink(sContact);
        }

        /// <summary>
        /// Takes a buddy out of a group (deleting it if the group was its last) and waits until it is.
        /// </summary>
        private static void Unlisted(int nBuddy, int nGroup)
        {
            Assert.True(Taken(done => Buddies.DeleteBuddyFromGroup(nBuddy, nGroup, done)));
            Assert.True(Until(() => !Group(nGroup).ContainsMemberID(nBuddy)));
        }

        /// <summary>
        /// Adds a buddy group and returns it once it is there.
        /// </summary>
        private static BuddyGroup NewGroup(string sName)
        {
            Assert.True(Taken(done => Buddies.AddBuddyGroup(sName, done)));
            Assert.True(Until(() => Buddies.BuddyGroups.Any(g => g.Name == sName)));
            return Buddies.BuddyGroups.Single(g => g.Name == sName);
        }

        private static void DeleteGroup(int nGroup)
        {
            Assert.True(Taken(done => Buddies.DeleteBuddiesAndGroups(null, new List<int> { nGroup }, 0, done)));
            Assert.True(Until(() => Group(nGroup) == null));
        }

        /// <summary>
        /// Runs a test while bob talks on his phone with Erin's number, then hangs up.
        /// </summary>
        private static void WhileBobTalks(Action test)
        {
            using (CallsTests.Bob bob = new CallsTests.Bob())
            {
                try
                {
                    bob.Call("+14085550142");
                    Assert.True(Until(() => Buddies.GetBuddy(Bob).ExtensionPresenceState == CASPresence.ConnectedCall));
                    test();
                }
                finally
                {
                    bob.HangUpAll();
                }
                Assert.True(Until(() => Buddies.GetBuddy(Bob).ExtensionPresenceState == CASPresence.Online));
            }
        }

        #region The jobs
        [Fact]
        public void ListsTheGroupsWithTheirBuddiesAndPresence()
        {
            string sOutput = Run("buddies");

            Assert.Contains("1 Team:" + Environment.NewLine
                + "    1 Bob Baker  1002  bob@im.evrotro.example  Online, Standard" + Environment.NewLine
                + "    2 Dana Archibald  1004  DND, Do Not Disturb" + Environment.NewLine
                + "2 Sales:" + Environment.NewLine
                + "    3 Carol Chen  1003  carol@im.evrotro.example  NonStdCHM, In a Meeting \"Back at 3\"" + Environment.NewLine
                + "3 Outside:" + Environment.NewLine
                + "    4 Erin Archer  +14085550142" + Environment.NewLine, sOutput);
            Assert.EndsWith("room for 4 more buddies" + Environment.NewLine, sOutput);
        }

        [Fact]
        public void AddsAGroup()
        {
            Match added = Regex.Match(Run("buddy-group-add", "Friends"), @"^(\d+) Friends:");
            Assert.True(added.Success);
            int nGroup = int.Parse(added.Groups[1].Value);
            try
            {
                Assert.Equal(0, Group(nGroup).MemberCount);
            }
            finally
            {
                DeleteGroup(nGroup);
            }
        }

        [Fact]
        public void RenamesAGroup()
        {
            try
            {
                Assert.StartsWith("2 Sales team:" + Environment.NewLine + "    3 Carol Chen", Run("buddy-group-rename", "2", "Sales team"));
                Assert.Equal("Sales team", Group(Sales).Name);
            }
            finally
            {
                Assert.True(Taken(done => Buddies.RenameBuddyGroup(Sales, "Sales", done)));
                Assert.True(Until(() => Group(Sales).Name == "Sales"));
            }
        }

        [Fact]
        public void DeletingAGroupMovesItsBuddiesToAnother()
        {
            BuddyGroup group = NewGroup("Lobby");
            BuddyData lobby = Linked("o1099", group.GroupID);
            try
            {
                string sOutput = Run("buddy-group-delete", group.GroupID.ToString(), "3");

                Assert.StartsWith("deleted group " + group.GroupID + " Lobby" + Environment.NewLine + "3 Outside:", sOutput);
                Assert.Contains(lobby.BuddyID + " Lobby Phone  1099", sOutput);
                Assert.Null(Group(group.GroupID));
                Assert.True(Group(Outside).ContainsMemberID(lobby.BuddyID));
            }
            finally
            {
                Unlisted(lobby.BuddyID, Outside);
            }
            Assert.Null(Buddies.GetBuddy(lobby.BuddyID));
        }

        [Fact]
        public void CreatesABuddyFromScratchAsAPersonalContact()
        {
            string sOutput = Run("buddy-create", "3", "Ivan", "Ito", "Ito Labs", "Mobile=(408) 555-0112", "Business=(408) 555-0111", "IM=ivan@ito.example");

            BuddyData ivan = Buddies.Buddies.Single(b => b.Name == "Ivan Ito");
            try
            {
                Assert.StartsWith(ivan.BuddyID + " Ivan Ito  +14085550111  ivan@ito.example in group 3, contact " + ivan.ContactLink.ContactID, sOutput);
                Assert.Contains("Business: +14085550111", sOutput);
                Assert.Contains("Mobile: +14085550112", sOutput);
                Assert.Equal(ContactSource.PersonalDir, ivan.LinkedContactItem.ContactSource);
                Assert.Equal("Ito Labs", ivan.CompanyName);
                Assert.True(Group(Outside).ContainsMemberID(ivan.BuddyID));
            }
            finally
            {
                Unlisted(ivan.BuddyID, Outside);
                Assert.True(PCMUtilsExample.Program.DeletePersonalContact(ivan.ContactLink.ContactID));
            }
        }

        [Fact]
        public void LinksContactsAndAddsABuddyAlreadyListedToTheGroup()
        {
            string sOutput = Run("buddy-link", "3", "u1002", "pa2");

            BuddyData frank = Buddies.FindBuddyWithContactLink("pa2");
            try
            {
                Assert.NotNull(frank);
                Assert.Equal(Bob, Buddies.FindBuddyWithContactLink("u1002").BuddyID);
                Assert.Equal(new[] { Bob, Erin, frank.BuddyID }, Group(Outside).MemberIDs.OrderBy(id => id));
                Assert.Contains(frank.BuddyID + " Frank Foster  +12125550177", sOutput);
                Assert.True(Group(Team).ContainsMemberID(Bob));
            }
            finally
            {
                Unlisted(Bob, Outside);
                Unlisted(frank.BuddyID, Outside);
            }
            Assert.Null(Buddies.FindBuddyWithContactLink("pa2"));
        }

        [Fact]
        public void UpdatesABuddysDefaultNumber()
        {
            try
            {
                Assert.Equal("3 Carol Chen  +14155550103  carol@im.evrotro.example" + Environment.NewLine, Run("buddy-update", "3", "Mobile"));
                Assert.Equal("", Buddies.GetBuddy(Carol).Extension);
            }
            finally
            {
                Run("buddy-update", "3", "Extension");
            }
            Assert.Equal("1003", Buddies.GetBuddy(Carol).Extension);

            // Erin's buddy is her personal contact's: the contact is written back with its numbers.
            Assert.Equal("4 Erin Archer  +14085550142" + Environment.NewLine, Run("buddy-update", "4", "Business"));
            Assert.Equal("+14085550142", Buddies.GetBuddy(Erin).LinkedContactItem.ContactPoints.First().Address);
        }

        [Fact]
        public void MovesABuddyToAnotherGroup()
        {
            try
            {
                string sOutput = Run("buddy-move", "2", "1", "2");

                Assert.StartsWith("1 Team:" + Environment.NewLine + "    1 Bob Baker", sOutput);
                Assert.Contains("2 Sales:" + Environment.NewLine + "    3 Carol Chen  1003  carol@im.evrotro.example  NonStdCHM, In a Meeting \"Back at 3\""
                    + Environment.NewLine + "    2 Dana Archibald", sOutput);
                Assert.Equal(new[] { Bob }, Group(Team).MemberIDs);
            }
            finally
            {
                Assert.True(Taken(done => Buddies.MoveBuddyToGroup(Dana, Sales, Team, done)));
                Assert.True(Until(() => Group(Team).ContainsMemberID(Dana) && !Group(Sales).ContainsMemberID(Dana)));
            }
        }

        [Fact]
        public void CopiesBuddiesToAnotherGroup()
        {
            try
            {
                Assert.StartsWith("3 Outside:" + Environment.NewLine + "    4 Erin Archer  +14085550142" + Environment.NewLine + "    1 Bob Baker", Run("buddy-copy", "3", "1", "2"));
                Assert.Equal(new[] { Erin, Bob, Dana }, Group(Outside).MemberIDs);
                Assert.Equal(new[] { Bob, Dana }, Group(Team).MemberIDs);
            }
            finally
            {
                Unlisted(Bob, Outside);
                Unlisted(Dana, Outside);
            }
            Assert.NotNull(Buddies.GetBuddy(Dana));
        }

        [Fact]
        public void DeletingABuddyFromAGroupKeepsItWhileAnotherGroupHasIt()
        {
            BuddyData lobby = Linked("o1099", Outside);
            Assert.True(Taken(done => Buddies.CopyBuddiesToGroup(new List<int> { lobby.BuddyID }, Team, done)));
            Assert.True(Until(() => Group(Team).ContainsMemberID(lobby.BuddyID)));

            Assert.Equal("took " + lobby.BuddyID + " Lobby Phone out of group 3" + Environment.NewLine, Run("buddy-delete", lobby.BuddyID.ToString(), "3"));
            Assert.NotNull(Buddies.GetBuddy(lobby.BuddyID));

            Assert.Equal("deleted " + lobby.BuddyID + " Lobby Phone" + Environment.NewLine, Run("buddy-delete", lobby.BuddyID.ToString(), "1"));
            Assert.Null(Buddies.GetBuddy(lobby.BuddyID));
            Assert.Equal(new[] { Bob, Dana }, Group(Team).MemberIDs);
        }

        [Fact]
        public void RecordingABuddysCallChangesItsPresenceByEvents()
        {
            WhileBobTalks(() =>
            {
                string sOutput = Run("buddy-record", "1", "0.2");

                Assert.Contains("recording: 1 Bob Baker  1002  bob@im.evrotro.example  RecordingCall, Standard", sOutput);
                Assert.Contains("stopped: 1 Bob Baker  1002  bob@im.evrotro.example  ConnectedCall, Standard", sOutput);
                Assert.Equal(CASPresence.ConnectedCall, Buddies.GetBuddy(Bob).ExtensionPresenceState);
            });
        }

        [Fact]
        public void MonitorsPresenceAndKeepsTheTelephonyPresence()
        {
            string sOutput = Run("presence-monitor", "0", "1004", "1002");

            Assert.Contains("1002: Online, Available" + Environment.NewLine, sOutput);
            Assert.Contains("1004: DND, NotAvailable" + Environment.NewLine, sOutput);
            Assert.EndsWith("telephony presence of 1004: DND" + Environment.NewLine + "telephony presence of 1002: Online" + Environment.NewLine, sOutput);
        }

        [Fact]
        public void PresenceFollowsTheCallsOfThePhones()
        {
            BlockingCollection<CASPresenceChangedEventArgs> carols = new BlockingCollection<CASPresenceChangedEventArgs>();
            SimplePresenceMonitor.Instance.MonitorPresence("carol's", new SimplePresenceMonitorClient(new[] { "1003" }, (sender, args) => carols.Add(args)));
            try
            {
                using (CallsTests.Bob bob = new CallsTests.Bob())
                {
                    bob.Call("1003");
                    Assert.True(Until(() => carols.Any(c => c.TelephonyPresence == CASPresence.RingingCall)));
                    Assert.True(Until(() => Buddies.GetBuddy(Bob).ExtensionPresenceState == CASPresence.OnThePhone));
                    bob.HangUpAll();
                }
                Assert.True(Until(() => carols.Last().TelephonyPresence == CASPresence.NonStdCHM && Buddies.GetBuddy(Carol).TotalCalls == 0));
                Assert.True(Until(() => Buddies.GetBuddy(Bob).ExtensionPresenceState == CASPresence.Online));
            }
            finally
            {
                SimplePresenceMonitor.Instance.MonitorPresence("carol's", null);
            }
        }

        [Fact]
        public void ListsTheQueuesOfTheUsersWorkgroups()
        {
            string[] lines = Run("wg-queues").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal(2, lines.Length);
            Match support = Regex.Match(lines[0], @"^1 Support \(2000\): 2 calls waiting, longest (\d+) s; warning at 3 calls or 60 s; OnHours$");
            Assert.True(support.Success, lines[0]);
            Assert.InRange(int.Parse(support.Groups[1].Value), 40, 3600);
            Assert.Equal("2 Sales (2001): 0 calls waiting; warning at 5 calls or 120 s; OffHours", lines[1]);
        }

        [Fact]
        public void ListsTheWorkgroupsAgentsAndTheUsersStatus()
        {
            Assert.Equal("Support (2000):" + Environment.NewLine
                + "    1 Alice Archer  1001  LoggedIn  Online" + Environment.NewLine
                + "    2 Bob Baker  1002  LoggedIn  Online" + Environment.NewLine
                + "    4 Dana Archibald  1004  WrapUp  DND" + Environment.NewLine
                + "Sales (2001), mailbox:" + Environment.NewLine
                + "    1 Alice Archer  1001  LoggedIn  Online" + Environment.NewLine
                + "    3 Carol Chen  1003  LoggedOut  NonStdCHM" + Environment.NewLine
                + "agent status: LoggedIn; log in or out: yes, wrap up: yes, set thresholds: yes" + Environment.NewLine, Run("wg-agents"));
        }

        [Fact]
        public void SetsTheUsersAgentStatus()
        {
            try
            {
                Assert.Equal("agent status: LoggedOut; log in or out: yes, wrap up: no, set thresholds: yes" + Environment.NewLine, Run("wg-status", "LoggedOut"));
                Assert.Equal(WGAgentState.LoggedOut, Workgroups.GetAgent(1).WGAgentState);
            }
            finally
            {
                Run("wg-status", "LoggedIn");
            }
            Assert.Equal(WGAgentState.LoggedIn, Workgroups.WGAgentState);
        }

        [Fact]
        public void SetsAQueuesThresholds()
        {
            try
            {
                Assert.Contains("1 Support (2000): 2 calls waiting", Run("wg-thresholds", "1", "4", "90"));
                Assert.Equal(90, Workgroups.GetQueue(1).ThresholdWaitTime);
            }
            finally
            {
                Run("wg-thresholds", "1", "3", "60");
            }
            Assert.Equal(3, Workgroups.GetQueue(1).ThresholdCallsInQueue);
        }
        #endregion

        #region What the jobs rest on
        [Fact]
        public void DeletingAGroupWithNowhereToMoveItsBuddiesDeletesThoseInNoOtherGroup()
        {
            BuddyGroup group = NewGroup("Doomed");
            BuddyData lobby = Linked("o1099", group.GroupID);
            Assert.True(Taken(done => Buddies.CopyBuddiesToGroup(new List<int> { Bob }, group.GroupID, done)));
            Assert.True(Until(() => Group(group.GroupID).ContainsMemberID(Bob)));

            DeleteGroup(group.GroupID);

            Assert.True(Until(() => Buddies.GetBuddy(lobby.BuddyID) == null));
            Assert.NotNull(Buddies.GetBuddy(Bob));
            Assert.True(Group(Team).ContainsMemberID(Bob));
        }

        [Fact]
        public void ABuddyOfAPersonalContactChangesWithTheContact()
        {
            try
            {
                Assert.True(PCMUtilsExample.Program.UpdatePersonalContact(PCMUtilsExample.Program.PersonalContact("pa1", "Erin", "Archer-Stone", "Archer Design",
                    "Business=(408) 555-0142", "Mobile=(408) 555-0143")));
                Assert.True(Until(() => Buddies.GetBuddy(Erin).Name == "Erin Archer-Stone"));
                Assert.Equal(new[] { "+14085550142", "+14085550143" }, Buddies.GetBuddy(Erin).LinkedContactItem.ContactPoints.Select(p => p.Address));
            }
            finally
            {
                Assert.True(PCMUtilsExample.Program.UpdatePersonalContact(PCMUtilsExample.Program.PersonalContact("pa1", "Erin", "Archer", "Archer Design",
                    "Business=(408) 555-0142", "Email=erin@archer-design.example")));
                Assert.True(Until(() => Buddies.GetBuddy(Erin).Name == "Erin Archer"));
            }
        }

        [Fact]
        public void RecordingIsRefusedForABuddyWithoutACallOrExtension()
        {
            Assert.False(Taken(done => Buddies.RecordCall(Buddies.GetBuddy(Dana), true, done)));
            Assert.False(Taken(done => Buddies.RecordCall(Buddies.GetBuddy(Erin), true, done)));
            Assert.Equal(CASPresence.DND, Buddies.GetBuddy(Dana).ExtensionPresenceState);
        }

        [Fact]
        public void APresenceChangeReachesTheMonitorsOfItsAddressAfterTheWatchChanged()
        {
            WhileBobTalks(() =>
            {
                BlockingCollection<CASPresenceChangedEventArgs> bobs = new BlockingCollection<CASPresenceChangedEventArgs>();
                BlockingCollection<CASPresenceChangedEventArgs> danas = new BlockingCollection<CASPresenceChangedEventArgs>();
                SimplePresenceMonitor monitor = SimplePresenceMonitor.Instance;
                CASPresenceChangedEventArgs e;
                try
                {
                    // Each watch's answer brings the presence of its addresses to their monitors.
                    monitor.MonitorPresence("bob's", new SimplePresenceMonitorClient(new[] { "1002" }, (sender, args) => bobs.Add(args)));
                    monitor.MonitorPresence("dana's", new SimplePresenceMonitorClient(new[] { "1004" }, (sender, args) => danas.Add(args)));
                    Assert.True(Until(() => bobs.Count == 2 && danas.Count == 1));
                    Assert.True(danas.TryTake(out e));
                    Assert.Equal(CASPresence.DND, e.TelephonyPresence);

                    // Dana's monitor goes: Bob's is watched alone under a new subscription, whose events pass.
                    monitor.MonitorPresence("dana's", null);
                    Assert.True(Until(() => bobs.Count == 3));
                    Assert.True(Taken(done => Buddies.RecordCall(Buddies.GetBuddy(Bob), true, done)));

                    Assert.True(Until(() => bobs.Any(b => b.TelephonyPresence == CASPresence.RecordingCall)));
                    CASPresenceChangedEventArgs last = null;
                    monitor.GetTelePresence("1002", (sender, args) => last = args);
                    Assert.Equal(CASPresence.RecordingCall, last.TelephonyPresence);
                    Assert.Empty(danas);
                }
                finally
                {
                    monitor.MonitorPresence("bob's", null);
                    monitor.MonitorPresence("dana's", null);
                    Buddies.RecordCall(Buddies.GetBuddy(Bob), false, (sender, args) => { });
                    Assert.True(Until(() => Buddies.GetBuddy(Bob).ExtensionPresenceState == CASPresence.ConnectedCall));
                }
            });
        }

        [Fact]
        public void AnAgentInWrapUpLogsInByLeavingWrapUp()
        {
            try
            {
                Assert.StartsWith("agent status: WrapUp", Run("wg-status", "WrapUp"));
                Assert.Equal(WGAgentState.WrapUp, Workgroups.GetAgent(1).WGAgentState);

                // A login is not open to an agent in wrap-up: the server takes the request only as the end of the wrap-up.
                BlockingCollection<bool> answers = new BlockingCollection<bool>();
                Workgroups.SetWGAgentStatus(WGAgentState.LoggedIn, (response, o) => answers.Add(response.Success));
                bool bTaken;
                Assert.True(answers.TryTake(out bTaken, TimeSpan.FromSeconds(20)) && bTaken);
                Assert.True(Until(() => Workgroups.WGAgentState == WGAgentState.LoggedIn));
                Assert.Equal(WGAgentState.LoggedIn, Workgroups.GetAgent(1).WGAgentState);
            }
            finally
            {
                Run("wg-status", "LoggedIn");
            }
        }
        #endregion
    }
}

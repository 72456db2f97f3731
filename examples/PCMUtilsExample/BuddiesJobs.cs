// The PCM library's buddy, presence and workgroup jobs: buddy groups and buddies (also from a linked contact), the
// presence changes of buddies and of watched extensions as their events bring them, and the workgroups' queues, agents,
// the user's agent status and the queues' thresholds.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Utils;

namespace PCMUtilsExample
{
    public static partial class Program
    {
        static partial void AddBuddyJobs()
        {
            Jobs["buddies"] = BuddyJobs.ListBuddies;
            Jobs["buddy-group-add"] = BuddyJobs.AddGroup;
            Jobs["buddy-group-rename"] = BuddyJobs.RenameGroup;
            Jobs["buddy-group-delete"] = BuddyJobs.DeleteGroup;
            Jobs["buddy-create"] = BuddyJobs.CreateBuddy;
            Jobs["buddy-link"] = BuddyJobs.LinkBuddies;
            Jobs["buddy-update"] = BuddyJobs.UpdateBuddy;
            Jobs["buddy-move"] = BuddyJobs.MoveBuddy;
            Jobs["buddy-copy"] = BuddyJobs.CopyBuddies;
            Jobs["buddy-delete"] = BuddyJobs.DeleteBuddy;
            Jobs["buddy-record"] = BuddyJobs.RecordCall;
            Jobs["presence-monitor"] = BuddyJobs.MonitorPresence;
            Jobs["wg-queues"] = BuddyJobs.ListQueues;
            Jobs["wg-agents"] = BuddyJobs.ListAgents;
            Jobs["wg-status"] = BuddyJobs.SetAgentStatus;
            Jobs["wg-thresholds"] = BuddyJobs.SetThresholds;
        }

        /// <summary>
        /// The buddy, presence and workgroup jobs and what they share, apart from the other jobs' names.
        /// </summary>
        private static class BuddyJobs
        {
            private static readonly TimeSpan ms_wait = TimeSpan.FromSeconds(20);

            private static BuddyConfig Buddies => BuddyConfig.Instance;

            private static WorkGroupController Workgroups => WorkGroupController.Instance;

            #region Buddies
            /// <summary>
            /// buddies: the groups with their buddies, the buddies in none, and the room left in the list.
            /// </summary>
            public static void ListBuddies(string[] args)
            {
                foreach (BuddyGroup group in Buddies.BuddyGroups.OrderBy(g => g.GroupID))
                {
                    PrintGroup(group);
                }
                List<BuddyData> ungrouped = Buddies.Buddies.Where(b => !Buddies.BuddyGroups.Any(g => g.ContainsMemberID(b.BuddyID))).OrderBy(b => b.BuddyID).ToList();
                if (ungrouped.Count > 0)
                {
                    Console.WriteLine("in no group:");
                    ungrouped.ForEach(b => Console.WriteLine("    " + Describe(b)));
                }
                Console.WriteLine("room for {0} more buddies", Buddies.MaxBuddiesAllowedToAdd);
            }

            /// <summary>
            /// buddy-group-add name
            /// </summary>
            public static void AddGroup(string[] args)
            {
                int[] anBefore = Buddies.BuddyGroups.Select(g => g.GroupID).ToArray();
                Func<BuddyGroup> added = () => Buddies.BuddyGroups.FirstOrDefault(g => !anBefore.Contains(g.GroupID) && g.Name == args[0]);
                if (Change(done => Buddies.AddBuddyGroup(args[0], (sender, e) => done(e.Value)), () => added() != null))
                {
                    PrintGroup(added());
                }
            }

            /// <summary>
            /// buddy-group-rename group name
            /// </summary>
            public static void RenameGroup(string[] args)
            {
                int nGroup = Number(args[0]);
                if (Group(nGroup) != null && Change(done => Buddies.RenameBuddyGroup(nGroup, args[1], (sender, e) => done(e.Value)), () => Group(nGroup).Name == args[1]))
                {
                    PrintGroup(Group(nGroup));
                }
            }

            /// <summary>
            /// buddy-group-delete group [group to move its buddies to]: without a group to move them to, the buddies
            /// in no other group go with it.
            /// </summary>
            public static void DeleteGroup(string[] args)
            {
                int nGroup = Number(args[0]);
                int nMoveTo = args.Length > 1 ? Number(args[1]) : 0;
                BuddyGroup group = Group(nGroup);
                if (group == null || (nMoveTo != 0 && Group(nMoveTo) == null))
                {
                    return;
                }
                if (Change(done => Buddies.DeleteBuddiesAndGroups(null, new List<int> { nGroup }, nMoveTo, (sender, e) => done(e.Value)), () => Buddies.GetBuddyGroup(nGroup) == null))
                {
                    Console.WriteLine("deleted group {0} {1}", nGroup, group.Name);
                    if (nMoveTo != 0)
                    {
                        PrintGroup(Group(nMoveTo));
                    }
                    foreach (int nBuddy in group.MemberIDs.Where(id => Buddies.GetBuddy(id) == null))
                    {
                        Console.WriteLine("deleted buddy {0}", nBuddy);
                    }
                }
            }

            /// <summary>
            /// buddy-create group first last company [Field=address]...: a buddy from scratch (Field: Business, Mobile,
            /// Home, Pager, Fax, IM, Email); its first number is its default one.
            /// </summary>
            public static void CreateBuddy(string[] args)
            {
                int nGroup = Number(args[0]);
                BuddyDataWriter buddy = new BuddyDataWriter(PersonalContact(string.Empty, args.Skip(1).ToArray()));
                int[] anBefore = Buddies.Buddies.Select(b => b.BuddyID).ToArray();
                Func<BuddyData> created = () => Buddies.Buddies.FirstOrDefault(b => !anBefore.Contains(b.BuddyID) && b.Name == buddy.Name);
                if (Group(nGroup) != null && Change(done => Buddies.CreateNewBuddy(buddy, nGroup, (sender, e) => done(e.Value)),
                    () => created() != null && Group(nGroup).ContainsMemberID(created().BuddyID)))
                {
                    Console.WriteLine("{0} in group {1}, contact {2}", Describe(created()), nGroup, created().ContactLink.ContactID);
                    PrintContact(created().LinkedContactItem);
                }
            }

            /// <summary>
            /// buddy-link group contact...: buddies of directory or personal contacts, by their ids; a contact that is a
            /// buddy already joins the group.
            /// </summary>
            public static void LinkBuddies(string[] args)
            {
                int nGroup = Number(args[0]);
                string[] asContacts = args.Skip(1).ToArray();
                Func<string, BuddyData> buddy = sId => Buddies.FindBuddyWithContactLink(sId);
                if (Group(nGroup) != null && Change(done => Buddies.CreateNewBuddies(asContacts, nGroup, (sender, e) => done(e.Value)),
                    () => asContacts.All(s => buddy(s) != null && Group(nGroup).ContainsMemberID(buddy(s).BuddyID))))
                {
                    PrintGroup(Group(nGroup));
                }
            }

            /// <summary>
            /// buddy-update buddy Field: makes the number in the field of the buddy's contact (Extension, Business, Mobile,
            /// Home, Pager, Fax) the buddy's default number.
            /// </summary>
            public static void UpdateBuddy(string[] args)
            {
                BuddyData buddy = Buddy(args[0]);
                if (buddy == null)
                {
                    return;
                }
                ContactItem contact = buddy.LinkedContactItem;
                FieldPriorityEnum eField = (FieldPriorityEnum)Enum.Parse(typeof(FieldPriorityEnum), args[1]);
                IContactPoint number = contact.ContactPoints.FirstOrDefault(p => p.FieldPriority == eField
                    && (p.ContactPointType == ContactPointType.ExternalPhoneNumber || p.ContactPointType == ContactPointType.InternalPhoneNumber));
                if (number == null)
                {
                    Console.WriteLine("{0} has no {1} number", buddy.Name, eField);
                    return;
                }
                BuddyDataWriter changed = new BuddyDataWriter(contact, buddy.FirstName, buddy.LastName, number.Address, buddy.SipUrl, number.Label, string.Empty, buddy.BuddyID);
                if (Change(done => Buddies.UpdateBuddy(changed, (sender, e) => done(e.Value)), () => Buddies.GetBuddy(buddy.BuddyID).PhoneNumber == number.Address))
                {
                    Console.WriteLine(Describe(Buddies.GetBuddy(buddy.BuddyID)));
                }
            }

            /// <summary>
            /// buddy-move buddy group-from group-to
            /// </summary>
            public static void MoveBuddy(string[] args)
            {
                int nBuddy = Number(args[0]), nFrom = Number(args[1]), nTo = Number(args[2]);
                if (Buddy(args[0]) != null && Group(nFrom) != null && Group(nTo) != null
                    && Change(done => Buddies.MoveBuddyToGroup(nBuddy, nFrom, nTo, (sender, e) => done(e.Value)),
                        () => !Group(nFrom).ContainsMemberID(nBuddy) && Group(nTo).ContainsMemberID(nBuddy)))
                {
                    PrintGroup(Group(nFrom));
                    PrintGroup(Group(nTo));
                }
            }

            /// <summary>
            /// buddy-copy group buddy...: puts the buddies in one more group.
            /// </summary>
            public static void CopyBuddies(string[] args)
            {
                int nGroup = Number(args[0]);
                List<int> buddies = args.Skip(1).Select(Number).ToList();
                if (Group(nGroup) != null && Change(done => Buddies.CopyBuddiesToGroup(buddies, nGroup, (sender, e) => done(e.Value)),
                    () => buddies.All(Group(nGroup).ContainsMemberID)))
                {
                    PrintGroup(Group(nGroup));
                }
            }

            /// <summary>
            /// buddy-delete buddy group: takes the buddy out of the group, or deletes it if it is in no other group.
            /// </summary>
            public static void DeleteBuddy(string[] args)
            {
                int nBuddy = Number(args[0]), nGroup = Number(args[1]);
                BuddyData buddy = Buddy(args[0]);
                if (buddy == null || Group(nGroup) == null)
                {
                    return;
                }
                bool bElsewhere = Buddies.BuddyGroups.Any(g => g.GroupID != nGroup && g.ContainsMemberID(nBuddy));
                if (Change(done => Buddies.DeleteBuddyFromGroup(nBuddy, nGroup, (sender, e) => done(e.Value)),
                    () => !Group(nGroup).ContainsMemberID(nBuddy) && (bElsewhere || Buddies.GetBuddy(nBuddy) == null)))
                {
                    Console.WriteLine(bElsewhere ? "took {0} {1} out of group {2}" : "deleted {0} {1}", nBuddy, buddy.Name, nGroup);
                }
            }

            /// <summary>
            /// buddy-record buddy [seconds]: records the call of a buddy's extension for a while; the buddy's presence
            /// changes as its events bring it.
            /// </summary>
            public static void RecordCall(string[] args)
            {
                BuddyData buddy = Buddy(args[0]);
                if (buddy == null)
                {
                    return;
                }
                BlockingCollection<int> changes = new BlockingCollection<int>();
                IntEventHandler onChange = (sender, e) => changes.Add(e.Value);
                Buddies.OnBuddyPresenceChange += onChange;
                try
                {
                    foreach (bool bStart in new[] { true, false })
                    {
                        if (!Program.Await<bool>(done => Buddies.RecordCall(buddy, bStart, (sender, e) => done(e.Value))))
                        {
                            Console.WriteLine("refused");
                            return;
                        }
                        int nChanged;
                        while (changes.TryTake(out nChanged, ms_wait) && nChanged != buddy.BuddyID)
                        {
                        }
                        Console.WriteLine("{0}: {1}", bStart ? "recording" : "stopped", Describe(Buddies.GetBuddy(buddy.BuddyID)));
                        if (bStart)
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 1));
                        }
                    }
                }
                finally
                {
                    Buddies.OnBuddyPresenceChange -= onChange;
                }
            }
            #endregion

            #region Presence
            private const string MonitorKey = "PCMUtilsExample";

            /// <summary>
            /// presence-monitor seconds extension...: watches the extensions' presence, prints it as it comes (the first
            /// of each, then its changes) for the time given, and then the telephony presence the monitor keeps of each.
            /// </summary>
            public static void MonitorPresence(string[] args)
            {
                DateTime end = DateTime.UtcNow.AddSeconds(double.Parse(args[0], CultureInfo.InvariantCulture));
                List<string> addresses = args.Skip(1).Distinct().ToList();
                BlockingCollection<CASPresenceChangedEventArgs> changes = new BlockingCollection<CASPresenceChangedEventArgs>();
                SimplePresenceMonitor.Instance.MonitorPresence(MonitorKey, new SimplePresenceMonitorClient(addresses, (sender, e) => changes.Add(e)));
                try
                {
                    HashSet<string> heard = new HashSet<string>();
                    CASPresenceChangedEventArgs change;
                    TimeSpan wait;
                    while ((wait = heard.Count < addresses.Count ? ms_wait : end - DateTime.UtcNow) > TimeSpan.Zero && changes.TryTake(out change, wait))
                    {
                        heard.Add(change.Address);
                        Console.WriteLine(Describe(change));
                    }
                    foreach (string sAddress in addresses)
                    {
                        string sPresence = "unknown";
                        SimplePresenceMonitor.Instance.GetTelePresence(sAddress, (sender, e) => sPresence = e.TelephonyPresence.ToString());
                        Console.WriteLine("telephony presence of {0}: {1}", sAddress, sPresence);
                    }
                }
                finally
                {
                    SimplePresenceMonitor.Instance.MonitorPresence(MonitorKey, null);
                }
            }
            #endregion

            #region Workgroups
            /// <summary>
            /// wg-queues: the queues of the user's workgroups, with their waiting calls, warning thresholds and mode.
            /// </summary>
            public static void ListQueues(string[] args)
            {
                foreach (WGCCQueue queue in Workgroups.Queues.OrderBy(q => q.ID))
                {
                    Console.WriteLine(Describe(queue));
                }
            }

            /// <summary>
            /// wg-agents: the user's workgroups with their agents, and the user's own agent status and actions.
            /// </summary>
            public static void ListAgents(string[] args)
            {
                foreach (WorkgroupData group in Workgroups.WorkGroups.OrderBy(g => g.ID))
                {
                    Console.WriteLine("{0} ({1}){2}:", group.Name, group.Extension, group.HasMailbox ? ", mailbox" : string.Empty);
                    foreach (AgentBuddyData agent in group.Agents.Select(Workgroups.GetAgent).Where(a => a != null))
                    {
                        Console.WriteLine("    {0} {1}  {2}  {3}  {4}", agent.BuddyID, agent.Name, agent.Extension, agent.WGAgentState, agent.ExtensionPresenceState);
                    }
                }
                PrintOwnStatus();
            }

            /// <summary>
            /// wg-status LoggedIn|LoggedOut|WrapUp: the user's own agent status.
            /// </summary>
            public static void SetAgentStatus(string[] args)
            {
                WGAgentState eState = (WGAgentState)Enum.Parse(typeof(WGAgentState), args[0]);
                if (Change(done => Workgroups.SetWGAgentStatus(eState, (response, o) => done(response.Success)), () => Workgroups.WGAgentState == eState))
                {
                    PrintOwnStatus();
                }
            }

            /// <summary>
            /// wg-thresholds queue calls seconds: the queue's warning thresholds (calls waiting, seconds of waiting).
            /// </summary>
            public static void SetThresholds(string[] args)
            {
                int nQueue = Number(args[0]), nCalls = Number(args[1]), nSeconds = Number(args[2]);
                if (Workgroups.GetQueue(nQueue) == null)
                {
                    Console.WriteLine("no queue {0}", nQueue);
                    return;
                }
                if (Change(done => Workgroups.SetQueueThreshold(nQueue, nCalls, nSeconds, (response, o) => done(response.Success)),
                    () => Workgroups.GetQueue(nQueue).ThresholdCallsInQueue == nCalls && Workgroups.GetQueue(nQueue).ThresholdWaitTime == nSeconds))
                {
                    Console.WriteLine(Describe(Workgroups.GetQueue(nQueue)));
                }
            }
            #endregion

            #region Helpers
            private static int Number(string s) => int.Parse(s, CultureInfo.InvariantCulture);

            /// <summary>
            /// Sends a request whose callback tells whether the server took it, and waits until the library's state
            /// shows its effect; false (and said) if the server refused it or nothing came.
            /// </summary>
            private static bool Change(Action<Action<bool>> request, Func<bool> changed)
            {
                bool bRefused = false;
                request(bTaken => bRefused |= !bTaken);
                for (DateTime end = DateTime.UtcNow + ms_wait; !changed(); Thread.Sleep(50))
                {
                    if (bRefused || DateTime.UtcNow > end)
                    {
                        Console.WriteLine(bRefused ? "refused" : "no change came");
                        return false;
                    }
                }
                return true;
            }

            private static BuddyGroup Group(int nGroup)
            {
                BuddyGroup group = Buddies.GetBuddyGroup(nGroup);
                if (group == null)
                {
                    Console.WriteLine("no buddy group {0}", nGroup);
                }
                return group;
            }

            private static BuddyData Buddy(string sId)
            {
                BuddyData buddy = Buddies.GetBuddy(Number(sId));
                if (buddy == null)
                {
                    Console.WriteLine("no buddy {0}", sId);
                }
                return buddy;
            }

            private static void PrintGroup(BuddyGroup group)
            {
                Console.WriteLine("{0} {1}:", group.GroupID, group.Name);
                foreach (BuddyData buddy in group.MemberIDs.Select(Buddies.GetBuddy).Where(b => b != null))
                {
                    Console.WriteLine("    " + Describe(buddy));
                }
            }

            private static void PrintContact(ContactItem contact)
            {
                foreach (IContactPoint point in contact.ContactPoints)
                {
                    Console.WriteLine("    {0}: {1}", point.Label, point.Address);
                }
            }

            /// <summary>
            /// A buddy: its id, name, default number and IM address; for an extension its presence, mode and note, and its call.
            /// </summary>
            private static string Describe(BuddyData buddy)
            {
                string s = string.Format("{0} {1}  {2}", buddy.BuddyID, buddy.Name, string.IsNullOrEmpty(buddy.PhoneNumber) ? "-" : buddy.PhoneNumber);
                if (!string.IsNullOrEmpty(buddy.SipUrl))
                {
                    s += "  " + buddy.SipUrl;
                }
                if (buddy.Extension.Length > 0)
                {
                    s += string.Format("  {0}, {1}{2}", buddy.ExtensionPresenceState, buddy.CallHandlingDescriptor,
                        string.IsNullOrEmpty(buddy.CallHandlingNote) ? string.Empty : " \"" + buddy.CallHandlingNote + "\"");
                }
                if (buddy.TotalCalls > 0)
                {
                    s += string.Format("  on a call with {0} {1}", buddy.ConnectedName, buddy.ConnectedNumber);
                }
                return s;
            }

            private static string Describe(CASPresenceChangedEventArgs presence)
            {
                return string.Format("{0}: {1}, {2}{3}", presence.Address, presence.TelephonyPresence, presence.CHMModeIndicator,
                    string.IsNullOrEmpty(presence.CHMString) ? string.Empty : " \"" + presence.CHMString + "\"");
            }

            private static string Describe(WGCCQueue queue)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2}): {3} calls waiting{4}; warning at {5} calls or {6} s; {7}",
                    queue.ID, queue.Name, queue.Extension, queue.QueuedCallCount,
                    queue.QueuedCallCount > 0 && queue.LongestQueuedCallStart.HasValue ? string.Format(", longest {0:0} s", (DateTime.Now - queue.LongestQueuedCallStart.Value).TotalSeconds) : string.Empty,
                    queue.ThresholdCallsInQueue, queue.ThresholdWaitTime, queue.CHM);
            }

            private static void PrintOwnStatus()
            {
                Console.WriteLine("agent status: {0}; log in or out: {1}, wrap up: {2}, set thresholds: {3}",
                    Workgroups.WGAgentState, Workgroups.AllowWGLoginLogout ? "yes" : "no", Workgroups.AllowWGWrapUp ? "yes" : "no", Workgroups.AllowWGSetThresholds ? "yes" : "no");
            }
            #endregion
        }
    }
}

// The PCM library's settings jobs: programmed toolbars (definitions and their state, hiding, server actions), the
// options a client's options pages show (notification profiles, schedules, find-me, forwarding), routing rules
// (download and upload) and the client upgrade check, each called as a client program calls it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Config;
using EvroTro.CAS.Api.Toolbars;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;
using Jayrock.Json;

namespace PCMUtilsExample
{
    public static partial class Program
    {
        static partial void AddSettingsJobs()
        {
            Jobs["toolbars"] = SettingsJobs.ListToolbars;
            Jobs["toolbar-hide"] = SettingsJobs.HideToolbar;
            Jobs["toolbar-action"] = SettingsJobs.PerformAction;
            Jobs["notify-profiles"] = SettingsJobs.ListNotificationProfiles;
            Jobs["schedules"] = SettingsJobs.ListSchedules;
            Jobs["find-me"] = SettingsJobs.ShowFindMe;
            Jobs["forwarding"] = SettingsJobs.ShowForwarding;
            Jobs["rules"] = SettingsJobs.ListRules;
            Jobs["rule-add"] = SettingsJobs.AddRule;
            Jobs["rule-delete"] = SettingsJobs.DeleteRule;
            Jobs["upgrade-check"] = SettingsJobs.CheckUpgrade;
        }

        /// <summary>
        /// The settings jobs and what they share, apart from the other jobs' names.
        /// </summary>
        private static class SettingsJobs
        {
            private static readonly TimeSpan ms_wait = TimeSpan.FromMilliseconds(AnswerWaitMS);

            // Routing rules and notification steps are read in response callbacks that parse each phone number on
            // the server: they are given longer.
            private static readonly TimeSpan ms_slowWait = TimeSpan.FromSeconds(90);

            // How long a server action is given to change a button, and how long the changes it brings are awaited
            // once the first has come.
            private static readonly TimeSpan ms_actionWait = TimeSpan.FromSeconds(5);
            private static readonly TimeSpan ms_quiet = TimeSpan.FromMilliseconds(500);

            // The client type that a client program tells the server when it checks for an upgrade.
            private const int CMWin = 1;

            #region Toolbars
            /// <summary>
            /// toolbars: the programmed toolbars the user sees and their buttons' state.
            /// </summary>
            public static void ListToolbars(string[] args)
            {
                foreach (ProgrammedToolbarData toolbar in ProgrammedToolbarController.Instance.ProgrammedToolbars.OrderBy(t => t.ToolbarID))
                {
                    Console.WriteLine("{0} {1}{2}", toolbar.ToolbarID, toolbar.Name, toolbar.Hidden ? " (hidden)" : string.Empty);
                    foreach (ProgrammedToolbarButtonData button in toolbar.Buttons.OrderBy(b => b.ButtonIndex))
                    {
                        Console.WriteLine("    " + Describe(button));
                    }
                }
            }

            /// <summary>
            /// toolbar-hide toolbar [true|false]: hides the toolbar (or shows it again) and prints it as the server's event leaves it.
            /// </summary>
            public static void HideToolbar(string[] args)
            {
                int nToolbarID = int.Parse(args[0]);
                bool bHidden = args.Length < 2 || bool.Parse(args[1]);
                BlockingCollection<ProgrammedToolbarData> changed = new BlockingCollection<ProgrammedToolbarData>();
                ProgrammedToolbarEventHandler onChanged = (sender, e) => changed.Add(e.ProgrammedToolbar);
                ProgrammedToolbarController.Instance.ProgrammedToolbarButtonHiddenChanged += onChanged;
                try
                {
                    ICASResponse response = Post(CASToolbars.SetToolbarHiddenJSON(nToolbarID, bHidden));
                    if (!Succeeded(response))
                    {
                        Console.WriteLine("refused: " + JsonUtilities.ParseJsonObject(response.JsonStr).JString("error"));
                        return;
                    }
                    ProgrammedToolbarData toolbar;
                    while (changed.TryTake(out toolbar, ms_wait))
                    {
                        if (toolbar.ToolbarID == nToolbarID)
                        {
                            Console.WriteLine("{0}: {1}", toolbar.Name, toolbar.Hidden ? "hidden" : "shown");
                            return;
                        }
                    }
                    Console.WriteLine("no change came");
                }
                finally
                {
                    ProgrammedToolbarController.Instance.ProgrammedToolbarButtonHiddenChanged -= onChanged;
                }
            }

            /// <summary>
            /// toolbar-action toolbar button [target]: has the server run the button's action and prints the buttons it changes.
            /// </summary>
            public static void PerformAction(string[] args)
            {
                BlockingCollection<ProgrammedToolbarButtonData> changed = new BlockingCollection<ProgrammedToolbarButtonData>();
                ProgrammedToolbarButtonEventHandler onChanged = (sender, e) => changed.Add(e.ProgrammedToolbarButton);
                ProgrammedToolbarController.Instance.ProgrammedToolbarButtonStatusChanged += onChanged;
                try
                {
                    ProgrammedToolbarController.Instance.PerformServerAction(int.Parse(args[0]), int.Parse(args[1]), null, args.Length > 2 ? args[2] : null);
                    ProgrammedToolbarButtonData button;
                    if (!changed.TryTake(out button, ms_actionWait))
                    {
                        Console.WriteLine("no change came");
                        return;
                    }
                    do
                    {
                        Console.WriteLine("{0}/{1}", button.ToolbarID, Describe(button));
                    }
                    while (changed.TryTake(out button, ms_quiet));
                }
                finally
                {
                    ProgrammedToolbarController.Instance.ProgrammedToolbarButtonStatusChanged -= onChanged;
                }
            }

            private static string Describe(ProgrammedToolbarButtonData button)
            {
                List<string> listState = new List<string> { button.Enabled ? "enabled" : "disabled" };
                if (button.Pressed)
                {
                    listState.Add("pressed");
                }
                if (button.ServerSupportsName)
                {
                    listState.Add(button.StatusName);
                }
                if (button.ServerSupportsCallHandling)
                {
                    listState.Add(button.StatusCallHandlingMode.ToString());
                }
                string sTarget = !string.IsNullOrEmpty(button.Target) ? " " + button.Target : !string.IsNullOrEmpty(button.Url) ? " " + button.Url : string.Empty;
                return string.Format("{0}. {1} ({2}{3}{4}): {5}", button.ButtonIndex, button.Label, button.Function, sTarget,
                    button.Function == FunctionID.ChangeCHM ? " " + button.CallHandlingMode : string.Empty, string.Join(", ", listState));
            }
            #endregion

            #region Options
            /// <summary>
            /// notify-profiles: the user's voice mail notification profiles and their steps.
            /// </summary>
            public static void ListNotificationProfiles(string[] args)
            {
                OptionPageConfig options = Options();
                options.ParseProfiles((JsonObject)Database(CASConfig.GetEscalationProfJson(Ticket, UserConfig.Instance.UserDN))[0]);
                int nProfiles = options.EProfiles.Length;
                if (nProfiles > 0)
                {
                    // The steps of all the profiles come in one answer, profile by profile.
                    CountdownEvent stepsRead = new CountdownEvent(nProfiles);
                    options.UpdateEscalationProfileStepsCache((sender, e) => stepsRead.Signal());
                    if (!stepsRead.Wait(ms_slowWait))
                    {
                        throw new TimeoutException("the server did not answer");
                    }
                }
                foreach (EscalNotifProfile profile in options.EProfiles.OrderBy(p => p.UserProfileNumber))
                {
                    Console.WriteLine("{0}. {1}: repeat {2} times, {3} steps defined", profile.UserProfileNumber, profile.ProfileName, profile.RptCnt, profile.NumOfStepsDefined);
                    foreach (EscalNotifInfo step in profile.ProfileSteps.OrderBy(s => s.StepID))
                    {
                        Console.WriteLine("    {0}: {1}{2} after {3} minutes{4}, email {5}{6}{7}", step.StepName, step.NotificationMethod,
                            string.IsNullOrEmpty(step.NotificationNumber) ? string.Empty : " " + step.NotificationNumber,
                            step.TimeOut, step.UrgentOnly ? ", urgent only" : string.Empty, step.NotifyType,
                            string.IsNullOrEmpty(step.EmailAddress) ? string.Empty : " " + step.EmailAddress, step.MarkHeard ? ", marked heard" : string.Empty);
                    }
                }
            }

            /// <summary>
            /// schedules: the system's schedules by the kind of time they set.
            /// </summary>
            public static void ListSchedules(string[] args)
            {
                OptionPageConfig options = Options();
                foreach (JsonDictionaryItem row in new JsonDictionary(((JsonObject)Database(CASConfig.GetSchedulesJson(Ticket))[0])["rowset"] as JsonArray))
                {
                    TimeTypeID eTime = (TimeTypeID)row.GetInt("TimeTypeID");
                    if (!options.m_SchedulesByTimeId.ContainsKey(eTime))
                    {
                        options.m_SchedulesByTimeId[eTime] = new List<ScheduleInfo>();
                    }
                    options.m_SchedulesByTimeId[eTime].Add(new ScheduleInfo(row.GetString("ScheduleName"), row.GetInt("ScheduleID"), eTime));
                }
                foreach (TimeTypeID eTime in new[] { TimeTypeID.OnHours, TimeTypeID.OffHours, TimeTypeID.Holiday, TimeTypeID.Custom })
                {
                    Console.WriteLine("{0}: {1}", eTime, string.Join(", ", options.GetSchedule(eTime).Select(s => s.ScheduleName + " (" + s.ScheduleID + ")")));
                }
            }

            /// <summary>
            /// find-me: whether calls find the user at the find-me numbers, which ones, and how.
            /// </summary>
            public static void ShowFindMe(string[] args)
            {
                string sTicket = Ticket;
                string sDN = UserConfig.Instance.UserDN;
                JsonArray jaResults = Database(CASConfig.GetBatchDBCmd(sTicket, new[] { CASConfig.GetDBUserInfoJson(sTicket, sDN), CASConfig.GetUserPhones(sTicket, sDN) }));
                OptionPageConfig options = Options();
                foreach (JsonDictionaryItem user in new JsonDictionary(((JsonObject)jaResults[0])["rowset"] as JsonArray))
                {
                    options.m_AutoFindMe = user.GetBool("UseFindMe");
                    options.m_nFindMeNumberID1 = user.GetInt("FindMeDestID1");
                    options.m_nFindMeNumberID2 = user.GetInt("FindMeDestID2");
                    options.m_bSendCallerID = user.GetBool("SendCallerID");
                    options.m_bEnableRecordName = user.GetBool("EnableRecordName");
                    options.m_bAlwaysRecordName = user.GetBool("RecordNameAlways");
                }
                List<JsonDictionaryItem> listPhones = new JsonDictionary(((JsonObject)jaResults[1])["rowset"] as JsonArray).ToList();

                Console.WriteLine("find me: {0}", options.m_AutoFindMe ? "on" : "off");
                int nOrder = 0;
                foreach (int nPhone in new[] { options.m_nFindMeNumberID1, options.m_nFindMeNumberID2 })
                {
                    nOrder++;
                    JsonDictionaryItem phone = listPhones.FirstOrDefault(p => p.GetInt("UserPhoneTypeID") == nPhone);
                    if (nPhone != 0 && phone != null)
                    {
                        LabeledNumberRecEx number = new LabeledNumberRecEx((UserPhonesItem)nPhone, phone.GetString("Label"), phone.GetString("Number"),
                            phone.GetInt("NoAnswerRings"), phone.GetInt("ActivationTypeID") == (int)PSTNAnyPhoneActivationType.WaitForDTMF);
                        Console.WriteLine("    {0}: {1} {2} ({3}, {4} rings{5})", nOrder, phone.GetString("Label"), number.PhoneNumber, number.NumberType,
                            number.TotalRings, number.IsPressOneEnabled ? ", press 1" : string.Empty);
                    }
                }
                Console.WriteLine("send caller ID: {0}", options.m_bSendCallerID ? "yes" : "no");
                Console.WriteLine("record caller's name: {0}", !options.m_bEnableRecordName ? "no" : options.m_bAlwaysRecordName ? "always" : "yes");
            }

            /// <summary>
            /// forwarding: where routing rules may forward the user's calls.
            /// </summary>
            public static void ShowForwarding(string[] args)
            {
                OptionPageConfig options = Options();
                Console.WriteLine("voice mail: {0}", options.ECRVMForwardExt);
                Console.WriteLine("external numbers: {0}", options.AllowECRForwardExtern ? "allowed" : "not allowed");
                foreach (ECRForwarding eFlag in Enum.GetValues(typeof(ECRForwarding)).Cast<ECRForwarding>().Where(f => f != ECRForwarding.None))
                {
                    Console.WriteLine("    {0}: {1}", eFlag, options.HasAllECRForwardingFlags(eFlag) ? "yes" : "no");
                }
            }

            /// <summary>
            /// The options of the signed-in user, as an options page keeps them.
            /// </summary>
            private static OptionPageConfig Options()
            {
                return new OptionPageConfig(Program.Client, UserConfig.Instance.UserDN);
            }
            #endregion

            #region Routing rules
            /// <summary>
            /// rules: the user's routing rules, by priority.
            /// </summary>
            public static void ListRules(string[] args)
            {
                DownloadRules().ForEach(Print);
            }

            /// <summary>
            /// rule-add name [priority=N] [disabled] criteria... actions...: adds a rule after the others and prints the rules.
            /// Criteria: time=HH:MM-HH:MM, days=Monday,Friday, chm=InAMeeting,OutOfOffice, on-phone, caller=Type:number,...,
            /// dnis=number. Actions: forward=vm|findme|announced|Type:number, ring=N (Type: ECRNumberType.Type).
            /// </summary>
            public static void AddRule(string[] args)
            {
                List<EnhancedCallRoutingRule> rules = DownloadRules();
                EnhancedCallRoutingRule rule = Rule(args[0], rules.Select(r => r.Priority).DefaultIfEmpty(0).Max() + 1, args.Skip(1));
                if (rule.IsValid != ECRRestrict.ValidationCode.Success)
                {
                    Console.WriteLine("not a valid rule");
                    return;
                }
                rules.Add(rule);
                Replace(rules);
            }

            /// <summary>
            /// rule-delete name: deletes the rule and prints the rules left.
            /// </summary>
            public static void DeleteRule(string[] args)
            {
                List<EnhancedCallRoutingRule> rules = DownloadRules();
                if (rules.RemoveAll(r => r.Name == args[0]) == 0)
                {
                    Console.WriteLine("no such rule");
                    return;
                }
                Replace(rules);
            }

            /// <summary>
            /// Uploads the rules in place of the downloaded ones and prints the rules as the server keeps them.
            /// </summary>
            private static void Replace(List<EnhancedCallRoutingRule> rules)
            {
                if (!UploadRules(rules))
                {
                    Console.WriteLine("the rules were not saved");
                }
                DownloadRules().ForEach(Print);
            }

            /// <summary>
            /// The user's rules as the server keeps them, by priority.
            /// </summary>
            public static List<EnhancedCallRoutingRule> DownloadRules()
            {
                bool bError = false;
                BlockingCollection<List<EnhancedCallRoutingRule>> downloaded = new BlockingCollection<List<EnhancedCallRoutingRule>>();
                DownloadError onError = sender => bError = true;
                DownloadCompleteEventHandler onComplete = (sender, list) => downloaded.Add(list);
                ECRConfig.Instance.DownloadError += onError;
                ECRConfig.Instance.DownloadComplete += onComplete;
                try
                {
                    ECRConfig.Instance.Download();
                    List<EnhancedCallRoutingRule> rules;
                    if (!downloaded.TryTake(out rules, ms_slowWait))
                    {
                        throw new TimeoutException("the server did not answer");
                    }
                    if (bError)
                    {
                        throw new InvalidOperationException("the rules could not be downloaded");
                    }
                    return rules;
                }
                finally
                {
                    ECRConfig.Instance.DownloadError -= onError;
                    ECRConfig.Instance.DownloadComplete -= onComplete;
                }
            }

            /// <summary>
            /// Replaces the last downloaded rules with these on the server; false if the server refused them.
            /// </summary>
            public static bool UploadRules(List<EnhancedCallRoutingRule> rules)
            {
                if (rules.Count == 0 && ECRConfig.Instance.RuleList.Count == 0)
                {
                    return true;
                }
                bool bError = false;
                ManualResetEvent uploaded = new ManualResetEvent(false);
                UploadError onError = sender => bError = true;
                UploadCompleteEventHandler onComplete = sender => uploaded.Set();
                ECRConfig.Instance.UploadError += onError;
                ECRConfig.Instance.UploadComplete += onComplete;
                try
                {
                    ECRConfig.Instance.Upload(rules);
                    if (!uploaded.WaitOne(ms_slowWait))
                    {
                        throw new TimeoutException("the server did not answer");
                    }
                    return !bError;
                }
                finally
                {
                    ECRConfig.Instance.UploadError -= onError;
                    ECRConfig.Instance.UploadComplete -= onComplete;
                }
            }

            /// <summary>
            /// A rule as a routing rule dialog makes it, from the items of the rule-add job.
            /// </summary>
            private static EnhancedCallRoutingRule Rule(string sName, int nPriority, IEnumerable<string> items)
            {
                EnhancedCallRoutingRule rule = new EnhancedCallRoutingRule { Name = sName, Priority = nPriority };
                foreach (string sItem in items)
                {
                    string[] asItem = sItem.Split(new[] { '=' }, 2);
                    string sValue = asItem.Length > 1 ? asItem[1] : string.Empty;
                    switch (asItem[0])
                    {
                        case "priority":
                            rule.Priority = int.Parse(sValue);
                            break;
                        case "disabled":
                            rule.Enabled = false;
                            break;
                        case "time":
                            string[] asTimes = sValue.Split('-');
                            rule.Add(new ECRCriteriaTimeOfDay(DateTime.Today + TimeSpan.Parse(asTimes[0]), DateTime.Today + TimeSpan.Parse(asTimes[1])));
                            break;
                        case "days":
                            rule.Add(new ECRCriteriaDayOfWeek((ECRCriteriaDayOfWeek.Day)Enum.Parse(typeof(ECRCriteriaDayOfWeek.Day), sValue)));
                            break;
                        case "chm":
                            rule.Add(new ECRCriteriaCallHandlingMode((ECRCriteriaCallHandlingMode.Mode)Enum.Parse(typeof(ECRCriteriaCallHandlingMode.Mode), sValue)));
                            break;
                        case "on-phone":
                            rule.Add(new ECRCriteriaCalleeOnPhone());
                            break;
                        case "caller":
                            ECRCriteriaCallerIDMatch callers = new ECRCriteriaCallerIDMatch();
                            callers.NumberList.AddRange(sValue.Split(',').Select(s => Number(s, ECRCriteriaID.CallerIDMatch)));
                            rule.Add(callers);
                            break;
                        case "dnis":
                            rule.Add(new ECRCriteriaDNISMatch(new ECRNumberType { Number = sValue }));
                            break;
                        case "forward":
                            rule.Add(Forward(sValue));
                            break;
                        case "ring":
                            rule.Add(new ECRActionPlayRingTone(int.Parse(sValue), new Dictionary<int, string>()));
                            break;
                        default:
                            throw new ArgumentException("not a rule item: " + sItem);
                    }
                }
                return rule;
            }

            /// <summary>
            /// A number (of a criterion) from "Type[:number]".
            /// </summary>
            private static ECRNumberType Number(string sNumber, ECRCriteriaID eCriteria = 0)
            {
                string[] asNumber = sNumber.Split(new[] { ':' }, 2);
                return new ECRNumberType(eCriteria, (ECRNumberType.Type)Enum.Parse(typeof(ECRNumberType.Type), asNumber[0]), asNumber.Length > 1 ? asNumber[1] : string.Empty);
            }

            private static ECRActionForwardCall Forward(string sWhere)
            {
                switch (sWhere)
                {
                    case "vm":
                        return new ECRActionForwardCall(ECRActionForwardCall.Action.ToVoiceMail) { Number = UserConfig.Instance.ECRForwardToVMExt };
                    case "findme":
                        return new ECRActionForwardCall(ECRActionForwardCall.Action.ToAutoFindMe);
                    case "announced":
                        return new ECRActionForwardCall(ECRActionForwardCall.Action.ToAnnouncedFindMe);
                    default:
                        ECRNumberType number = Number(sWhere);
                        return new ECRActionForwardCall(ECRActionForwardCall.Action.ToSpecifiedNumber) { NumberType = number.NumberType, Number = number.Number };
                }
            }

            private static void Print(EnhancedCallRoutingRule rule)
            {
                Console.WriteLine("{0}. {1}{2}", rule.Priority, rule.Name, rule.Enabled ? string.Empty : " (disabled)");
                foreach (IEnhancedCallRoutingCriteria criteria in rule.CriteriaList.OrderBy(c => c.ID))
                {
                    Console.WriteLine("    if {0}{1}", criteria.ID, Details(criteria));
                }
                foreach (IEnhancedCallRoutingAction action in rule.ActionList.OrderBy(a => a.ID))
                {
                    ECRActionForwardCall forward = action as ECRActionForwardCall;
                    ECRActionPlayRingTone ring = action as ECRActionPlayRingTone;
                    Console.WriteLine("    then {0} {1}", action.ID, forward != null ? (forward.ForwardCallAction + " " + forward.Number).Trim() : ring != null ? ring.RingTone.ToString() : string.Empty);
                }
            }

            private static string Details(IEnhancedCallRoutingCriteria criteria)
            {
                switch (criteria.ID)
                {
                    case ECRCriteriaID.TimeOfDay:
                        ECRCriteriaTimeOfDay time = (ECRCriteriaTimeOfDay)criteria;
                        return string.Format(" {0:HH:mm}-{1:HH:mm}", time.StartTime, time.EndTime);
                    case ECRCriteriaID.DayOfWeek:
                        return " " + ((ECRCriteriaDayOfWeek)criteria).DayOfWeekMask;
                    case ECRCriteriaID.CallHandlingMode:
                        return " " + ((ECRCriteriaCallHandlingMode)criteria).CallHandlingMode;
                    case ECRCriteriaID.CallerIDMatch:
                        return " " + string.Join(", ", ((ECRCriteriaCallerIDMatch)criteria).NumberList.Select(n => (n.NumberType + ":" + n.Number).TrimEnd(':')));
                    case ECRCriteriaID.DNISMatch:
                        return " " + ((ECRCriteriaDNISMatch)criteria).DNIS;
                    default:
                        return string.Empty;
                }
            }
            #endregion

            #region Client upgrade
            /// <summary>
            /// upgrade-check [version [client type]]: the server's version and what the client (by default this one, as the
            /// softphone client) needs to upgrade.
            /// </summary>
            public static void CheckUpgrade(string[] args)
            {
                string sVersion = args.Length > 0 ? args[0] : ShoreTrace.ClientProductVersion;
                ICASResponse response = Post(CASConfig.GetServerVersionJson(args.Length > 1 ? int.Parse(args[1]) : CMWin, sVersion));
                if (!Succeeded(response))
                {
                    Console.WriteLine("no version from the server");
                    return;
                }
                JsonObject jo = JsonUtilities.ParseJsonObject(response.JsonStr);
                UserConfig.Instance.ServerVersion = jo.JString("version");
                ClientUpgrade upgrade = new ClientUpgrade(jo);
                Console.WriteLine("server version: {0}", UserConfig.Instance.ServerVersion);
                Console.WriteLine("client version: {0}", sVersion);
                Console.WriteLine("upgrade: {0}", upgrade.UpgradeRequirement);
                Console.WriteLine("update available: {0}", upgrade.UpdateAvailable ? upgrade.UpgradeURL : "no");
                Console.WriteLine("update permitted: {0}", upgrade.UpdatePermitted ? "yes" : "no");
            }
            #endregion

            #region Requests
            private static string Ticket => Program.Client.TicketBase64;

            private static ICASResponse Post(string sRequest)
            {
                return Await<ICASResponse>(done => Program.Client.PostRequest(sRequest, (response, context) => done(response)));
            }

            private static bool Succeeded(ICASResponse response) => response.Success && !CASConnectionUtils.CheckForResponseError(response.JsonStr);

            /// <summary>
            /// The results of a database request's actions.
            /// </summary>
            private static JsonArray Database(string sRequest)
            {
                ICASResponse response = Post(sRequest);
                string sBadJson;
                JsonArray jaResults = CASConfig.GetDBResult(response.JsonStr, out sBadJson);
                if (!Succeeded(response) || jaResults == null)
                {
                    throw new InvalidOperationException("the database request failed: " + response.JsonStr);
                }
                return jaResults;
            }
            #endregion
        }
    }
}

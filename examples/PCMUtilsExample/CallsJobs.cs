// The call jobs of the PCM utilities library (008): call control through PCMTapi (make, answer, drop, hold and
// unhold a call; transfer and conference; park, pick up and unpark; record, mute, send digits, set an account
// code and a call note), video calls (make and answer one, request, accept, reject and end video during a call, set
// the phone's video device caps), the phone's status and assignment, monitoring another extension, and the bridged
// call appearances (BCAMonController). A call lives on the phones, not in a session: one run of the example can make a
// call that another run, signed in as its callee, answers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.BCA;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Interop.Tapi;
using EvroTro.PCM.Utils;

namespace PCMUtilsExample
{
    public static partial class Program
    {
        static partial void AddCallJobs()
        {
            Jobs["calls"] = CallJobs.ListCalls;
            Jobs["call"] = CallJobs.MakeCall;
            Jobs["answer"] = CallJobs.Answer;
            Jobs["drop"] = CallJobs.Drop;
            Jobs["hold"] = CallJobs.Hold;
            Jobs["unhold"] = CallJobs.Unhold;
            Jobs["transfer"] = CallJobs.Transfer;
            Jobs["conference"] = CallJobs.Conference;
            Jobs["park"] = CallJobs.Park;
            Jobs["unpark"] = CallJobs.Unpark;
            Jobs["pickup"] = CallJobs.Pickup;
            Jobs["record"] = CallJobs.Record;
            Jobs["mute"] = CallJobs.Mute;
            Jobs["digits"] = CallJobs.SendDigits;
            Jobs["set-acct-code"] = CallJobs.SetAccountCode;
            Jobs["set-call-note"] = CallJobs.SetCallNote;
            Jobs["video-call"] = CallJobs.MakeVideoCall;
            Jobs["video-answer"] = CallJobs.AnswerVideoCall;
            Jobs["video-request"] = CallJobs.RequestVideo;
            Jobs["video-accept"] = CallJobs.AcceptVideo;
            Jobs["video-end"] = CallJobs.EndVideo;
            Jobs["video-caps"] = CallJobs.SetVideoCaps;
            Jobs["device"] = CallJobs.ShowDevice;
            Jobs["assign"] = CallJobs.Assign;
            Jobs["monitor"] = CallJobs.MonitorExtension;
            Jobs["bca"] = CallJobs.ListBCAs;
            Jobs["bca-retrieve"] = CallJobs.RetrieveBCACall;
            Jobs["bca-note"] = CallJobs.SetBCACallNote;
        }

        /// <summary>
        /// The call jobs and what they share, apart from the other jobs' names.
        /// </summary>
        private static class CallJobs
        {
            private static readonly TimeSpan ms_wait = TimeSpan.FromSeconds(20);

            // How long a request that changes nothing the client sees is given to be refused.
            private static readonly TimeSpan ms_refusalWait = TimeSpan.FromSeconds(2);

            private static PCMTapi Tapi => PCMTapi.Instance;

            #region Jobs
            /// <summary>
            /// calls: the calls on the user's phone.
            /// </summary>
            public static void ListCalls(string[] args)
            {
                foreach (CallData cd in CallsOn(Tapi.HomeAddress))
                {
                    Console.WriteLine(Describe(cd));
                }
            }

            /// <summary>
            /// call number [name]: calls a number, with the name to show its callee.
            /// </summary>
            public static void MakeCall(string[] args)
            {
                HashSet<string> before = new HashSet<string>(CallsOn(Tapi.HomeAddress).Select(cd => cd.Guid));
                Func<CallData> made = () => CallsOn(Tapi.HomeAddress).FirstOrDefault(cd => !before.Contains(cd.Guid));
                if (Act(() => Tapi.MakeCall(args[0], args.Length > 1 ? args[1] : null), () => made() != null))
                {
                    Console.WriteLine(Describe(made()));
                }
            }

            /// <summary>
            /// answer [number]: answers the call that rings on the user's phone (from the number), waiting for one to ring.
            /// </summary>
            public static void Answer(string[] args)
            {
                CallData cd = WaitForCall(args, CallState.Offering);
                if (cd != null && Act(() => Tapi.AnswerCall(cd.Guid), () => IsTalking(Current(cd))))
                {
                    Console.WriteLine(Describe(Current(cd)));
                }
            }

            /// <summary>
            /// drop [number]: hangs up the call (with the number).
            /// </summary>
            public static void Drop(string[] args)
            {
                CallData cd = FindCall(args);
                if (cd != null && Act(() => Tapi.DropCall(cd.Guid), () => Current(cd) == null))
                {
                    Console.WriteLine("dropped the call with {0}", Parties(cd));
                }
            }

            /// <summary>
            /// hold [number]: puts the call (with the number) on hold.
            /// </summary>
            public static void Hold(string[] args)
            {
                ChangeCall(FindCall(args), Tapi.HoldCall, cd => cd.CallState == CallState.OnHold);
            }

            /// <summary>
            /// unhold [number]: takes the held call (with the number) back.
            /// </summary>
            public static void Unhold(string[] args)
            {
                ChangeCall(FindCall(args, CallState.OnHold), Tapi.AnswerCall, IsTalking);
            }

            /// <summary>
            /// transfer number target [consult [video]]: transfers the call with the number to the target; a consulted
            /// transfer first talks with the target (in a video call, with "video"), then completes.
            /// </summary>
            public static void Transfer(string[] args)
            {
                CallData cd = FindCall(args.Take(1).ToArray());
                if (cd == null)
                {
                    return;
                }
                if (args.Length < 3 || args[2] != "consult")
                {
                    if (Act(() => Tapi.TransferBlind(cd.Guid, args[1], null), () => Current(cd) == null))
                    {
                        Console.WriteLine("transferred the call with {0} to {1}", Parties(cd), args[1]);
                    }
                    return;
                }
                string sVideoSDP = args.Length > 3 && args[3] == "video" ? VideoSDP() : null;
                CallData consult = Consult(cd, args[1], () => Tapi.TransferConsult(cd.Guid, args[1], null, sVideoSDP));
                if (consult != null && Act(() => Tapi.CompleteTransfer(true), () => Current(cd) == null && Current(consult) == null))
                {
                    Console.WriteLine("transferred the call with {0} to {1}", Parties(cd), Parties(consult));
                }
            }

            /// <summary>
            /// conference number target [consult]: brings the target into the call with the number; a consulted
            /// conference first talks with the target, then joins the calls.
            /// </summary>
            public static void Conference(string[] args)
            {
                CallData cd = FindCall(args.Take(1).ToArray());
                if (cd == null)
                {
                    return;
                }
                Action request = () => Tapi.ConferenceBlind(cd.Guid, args[1], null);
                if (args.Length > 2 && args[2] == "consult")
                {
                    CallData consult = Consult(cd, args[1], () => Tapi.ConferenceConsult(cd.Guid, args[1], null));
                    if (consult == null)
                    {
                        return;
                    }
                    request = () => Tapi.CompleteConferfence(true);
                }
                if (Act(request, () => Current(cd) != null && Current(cd).CallState == CallState.Conferenced))
                {
                    Console.WriteLine(Describe(Current(cd)));
                }
            }

            /// <summary>
            /// park number extension: parks the call with the number on the extension.
            /// </summary>
            public static void Park(string[] args)
            {
                CallData cd = FindCall(args.Take(1).ToArray());
                if (cd != null && Act(() => Tapi.Park(cd.Guid, args[1]), () => Current(cd) == null))
                {
                    Console.WriteLine("parked the call with {0} on {1}", Parties(cd), args[1]);
                }
            }

            /// <summary>
            /// unpark extension: takes the call parked on the extension to the user's phone.
            /// </summary>
            public static void Unpark(string[] args)
            {
                TakeCall(() => Tapi.Unpark(args[0]));
            }

            /// <summary>
            /// pickup extension: answers on the user's phone the call that rings at the extension.
            /// </summary>
            public static void Pickup(string[] args)
            {
                TakeCall(() => Tapi.Pickup(args[0]));
            }

            /// <summary>
            /// record number [stop]: records the call with the number (or stops recording it).
            /// </summary>
            public static void Record(string[] args)
            {
                bool bStart = args.Length < 2 || args[1] != "stop";
                ChangeCall(FindCall(args.Take(1).ToArray()), sGuid => Tapi.RecordCall(sGuid, Tapi.HomeAddress, bStart), cd => cd.BeingRecordedNonSilently == bStart);
            }

            /// <summary>
            /// mute number [off]: mutes the call with the number (or unmutes it).
            /// </summary>
            public static void Mute(string[] args)
            {
                bool bMute = args.Length < 2 || args[1] != "off";
                ChangeCall(FindCall(args.Take(1).ToArray()), sGuid => Tapi.MuteCall(sGuid, bMute), cd => cd.Muted == bMute);
            }

            /// <summary>
            /// digits digits: sends the digits (0-9, * and #) on the connected call.
            /// </summary>
            public static void SendDigits(string[] args)
            {
                CallData cd = Tapi.GetConnectedCall(Tapi.HomeAddress);
                if (Act(() => Tapi.SendDigitsOnCall(args[0]), () => false, ms_refusalWait))
                {
                    Console.WriteLine("sent {0} to {1}", args[0], Parties(cd));
                }
            }

            /// <summary>
            /// set-acct-code number code: sets the account code of the (outgoing) call with the number.
            /// </summary>
            public static void SetAccountCode(string[] args)
            {
                string sDigits = new string(args[1].Where(char.IsDigit).ToArray());
                ChangeCall(FindCall(args.Take(1).ToArray()), sGuid => Tapi.SetAccountCode(sGuid, false, args[1], null, null),
                    cd => cd.AccountCodeFlags != AccountCodeFlags.None && new string(cd.AccountCode.Where(char.IsDigit).ToArray()) == sDigits);
            }

            /// <summary>
            /// set-call-note number note: sets the note of the call with the number.
            /// </summary>
            public static void SetCallNote(string[] args)
            {
                ChangeCall(FindCall(args.Take(1).ToArray()), sGuid => Tapi.SetCallNote(sGuid, Tapi.HomeAddress, args[1]), cd => cd.CallNote == args[1]);
            }

            /// <summary>
            /// video-call number [name]: makes a video call to the number and waits for its answer: tells the call,
            /// and the callee's video session if it took the video.
            /// </summary>
            public static void MakeVideoCall(string[] args)
            {
                Console.WriteLine("video quality of service: {0}", Tapi.VideoQualityOfService);
                HashSet<string> before = new HashSet<string>(CallsOn(Tapi.HomeAddress).Select(cd => cd.Guid));
                OfferVideo(() => CallsOn(Tapi.HomeAddress).FirstOrDefault(cd => !before.Contains(cd.Guid)),
                    () => Tapi.MakeVideoCall(args[0], args.Length > 1 ? args[1] : null, VideoSDP()));
            }

            /// <summary>
            /// video-answer [number]: waits for a video call to ring on the user's phone (from the number), tells the
            /// caller's video session and answers with video.
            /// </summary>
            public static void AnswerVideoCall(string[] args)
            {
                TakeVideo(args, true, cd => ChangeCall(cd, sGuid => Tapi.AnswerVideoCall(sGuid, VideoSDP()), c => IsTalking(c) && c.IsVideoSipHandshakeComplete));
            }

            /// <summary>
            /// video-request number: asks the other party of the call with the number for video, and waits for its answer.
            /// </summary>
            public static void RequestVideo(string[] args)
            {
                CallData cd = FindCall(args);
                if (cd != null)
                {
                    OfferVideo(() => Current(cd), () => Tapi.SendVideoRequest(cd.Guid, VideoSDP()));
                }
            }

            /// <summary>
            /// video-accept [number] [reject]: waits for the other party of a call (with the number) to ask for video,
            /// tells its video session, and accepts with video (or rejects).
            /// </summary>
            public static void AcceptVideo(string[] args)
            {
                bool bReject = args.Contains("reject");
                TakeVideo(args.Where(s => s != "reject").ToArray(), false, cd =>
                {
                    if (!bReject)
                    {
                        ChangeCall(cd, sGuid => Tapi.SendVideoAccept(sGuid, VideoSDP()), c => c.IsVideoSipHandshakeComplete);
                    }
                    else if (Act(() => Tapi.SendVideoReject(cd.Guid), () => false, ms_refusalWait))
                    {
                        Console.WriteLine("rejected the video of {0}", Parties(cd));
                    }
                });
            }

            /// <summary>
            /// video-end number: ends the video of the call with the number, which goes on with audio.
            /// </summary>
            public static void EndVideo(string[] args)
            {
                ChangeCall(FindCall(args), Tapi.SendVideoTerminate, cd => !cd.IsVideoSipHandshakeComplete);
            }

            /// <summary>
            /// video-caps number [none]: tells the server the video device caps of the user's phone on the call with the
            /// number (video here and across sites, or none); the other party's call data carry them.
            /// </summary>
            public static void SetVideoCaps(string[] args)
            {
                CallData cd = FindCall(args.Take(1).ToArray());
                VideoDeviceCaps.DeviceInfo eInfo = args.Length > 1 && args[1] == "none" ? VideoDeviceCaps.DeviceInfo.Unknown
                    : VideoDeviceCaps.DeviceInfo.AllowVideo | VideoDeviceCaps.DeviceInfo.AllowIntersiteVideo;
                if (cd != null && Act(() => Tapi.UpdateVideoDeviceCaps(cd.Guid, eInfo, true), () => false, ms_refusalWait))
                {
                    Console.WriteLine("video device caps on the call with {0}: {1}", Parties(cd), eInfo);
                }
            }

            /// <summary>
            /// device: the status of the user's phone.
            /// </summary>
            public static void ShowDevice(string[] args)
            {
                DeviceData dd = (DeviceData)Tapi.GetDeviceStatus(Tapi.HomeAddress).Clone();
                Console.WriteLine("extension {0}: {1}, {2}", dd.Extension, dd.Online ? "online" : "offline", dd.STPhoneType);
                Console.WriteLine("assigned: {0} ({1})", dd.CurrentPhoneAssignment, dd.AssignmentDescription);
                Console.WriteLine("state: {0}, {1}", EnumFormatter.Format(dd.STPhoneState), dd.IsOffHook ? "off hook" : "on hook");
                Console.WriteLine("can place calls: {0}, can send digits: {1}", dd.CanPlaceCall, dd.CanSendDigits);
                Console.WriteLine("missed calls: {0}, unheard messages: {1}", dd.MissedCallCount, dd.UnheardMessageCount);
                Console.WriteLine("calls at most: {0}, trunk access code: {1}", dd.MaxCalls, dd.DefaultTAC);
                Console.WriteLine("allowed: {0}", dd.ActionsAllowed);
            }

            /// <summary>
            /// assign primary | external number [label] | softphone id: assigns the user's extension to a phone.
            /// </summary>
            public static void Assign(string[] args)
            {
                BlockingCollection<AssignmentChangeCompletionEventArgs> completions = new BlockingCollection<AssignmentChangeCompletionEventArgs>();
                AssignmentChangeCompletionEventHandler onCompletion = (sender, e) => completions.Add(e);
                Tapi.AssignmentChangeCompletionEvent += onCompletion;
                try
                {
                    PhoneAssignment eAssignment;
                    switch (args[0])
                    {
                        case "external":
                            eAssignment = PhoneAssignment.External;
                            Tapi.AssignToExternal(args[1], args.Length > 2 ? UserPhonesItem.Label1 : UserPhonesItem.None, args.Length > 2 ? args[2] : null);
                            break;
                        case "softphone":
                            eAssignment = PhoneAssignment.SoftPhone;
                            Tapi.AssignToSoftphone(args[1]);
                            break;
                        default:
                            eAssignment = PhoneAssignment.PrimaryPhone;
                            Tapi.AssignToPrimary();
                            break;
                    }
                    AssignmentChangeCompletionEventArgs completion;
                    if (!completions.TryTake(out completion, ms_wait))
                    {
                        Console.WriteLine("no change came");
                    }
                    else if (!completion.IsSuccess)
                    {
                        Console.WriteLine("not assigned to {0}", completion.AssignementType);
                    }
                    else if (WaitUntil(() => Tapi.PhoneData.CurrentPhoneAssignment == eAssignment))
                    {
                        Console.WriteLine("assigned to {0} ({1})", Tapi.PhoneData.CurrentPhoneAssignment, Tapi.PhoneData.AssignmentDescription);
                    }
                }
                finally
                {
                    Tapi.AssignmentChangeCompletionEvent -= onCompletion;
                }
            }

            /// <summary>
            /// monitor extension [seconds]: monitors another extension's calls for a while (3 seconds by default) and
            /// tells each call's last state.
            /// </summary>
            public static void MonitorExtension(string[] args)
            {
                ConcurrentDictionary<string, CallData> seen = new ConcurrentDictionary<string, CallData>();
                Tapi.SetCallMonitor("PCMUtilsExample", new ExtensionCallMonitorClient(new[] { args[0] }, (sender, e) => seen[e.CallData.Guid] = e.CallData));
                try
                {
                    Thread.Sleep(TimeSpan.FromSeconds(args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 3));
                }
                finally
                {
                    Tapi.SetCallMonitor("PCMUtilsExample", null);
                }
                Console.WriteLine("calls seen on {0}: {1}", args[0], seen.Count);
                foreach (CallData cd in seen.Values)
                {
                    Console.WriteLine(Describe(cd));
                }
            }

            /// <summary>
            /// bca: the bridged call appearances the user monitors, and their calls.
            /// </summary>
            public static void ListBCAs(string[] args)
            {
                foreach (BCAPositionData bpd in BCAMonController.Instance.Model.ToList())
                {
                    Console.WriteLine("{0} {1} ({2}): {3}", bpd.ItemID, bpd.Name, bpd.ExtAndPosition, bpd.Call == null ? "idle" : Describe(bpd.Call) + ", may " + bpd.Actions);
                }
            }

            /// <summary>
            /// bca-retrieve id: answers on the user's phone the call of a bridged call appearance.
            /// </summary>
            public static void RetrieveBCACall(string[] args)
            {
                BCAPositionData bpd = Position(args[0]);
                if (bpd != null)
                {
                    TakeCall(() => BCAMonController.Instance.Retrieve(bpd));
                }
            }

            /// <summary>
            /// bca-note id note: sets the note of a bridged call appearance's call.
            /// </summary>
            public static void SetBCACallNote(string[] args)
            {
                BCAPositionData bpd = Position(args[0]);
                if (bpd != null)
                {
                    BCAMonController.Instance.SetCallNote(bpd, args[1]);
                    if (WaitUntil(() => Position(args[0]).Call != null && Position(args[0]).Call.CallNote == args[1]))
                    {
                        Console.WriteLine("{0} {1}: note \"{2}\"", bpd.ItemID, bpd.Name, args[1]);
                    }
                }
            }
            #endregion

            #region What the jobs share
            /// <summary>
            /// The calls the library knows on an extension, as they are now.
            /// </summary>
            private static List<CallData> CallsOn(string sExt)
            {
                List<CallData> calls = new List<CallData>();
                Tapi.GetCalls(sExt, (sender, e) => calls.Add((CallData)e.CallData.Clone()));
                return calls;
            }

            /// <summary>
            /// A call as it is now on its extension; null once it has ended there.
            /// </summary>
            private static CallData Current(CallData cd) => CallsOn(cd.Extension).FirstOrDefault(c => c.Guid == cd.Guid);

            private static bool IsTalking(CallData cd) =>
                cd != null && (cd.CallState == CallState.Connected || cd.CallState == CallState.Conferenced || cd.CallState == CallState.RemoteHold);

            private static bool HasParty(CallData cd, string sNumber) =>
                cd.Parties.Any(p => p.ConnectedNumber == sNumber) || cd.CallerNum == sNumber || cd.CalledNumber == sNumber;

            /// <summary>
            /// The user's call with the number given (any call, if none is), in one of the states given (any, if none are).
            /// </summary>
            private static CallData Match(string[] args, CallState[] states) =>
                CallsOn(Tapi.HomeAddress).FirstOrDefault(cd => (args.Length == 0 || HasParty(cd, args[0])) && (states.Length == 0 || states.Contains(cd.CallState)));

            private static CallData FindCall(string[] args, params CallState[] states)
            {
                CallData cd = Match(args, states);
                if (cd == null)
                {
                    Console.WriteLine("no such call");
                }
                return cd;
            }

            private static CallData WaitForCall(string[] args, params CallState[] states)
            {
                return WaitUntil(() => Match(args, states) != null) ? Match(args, states) : null;
            }

            private static BCAPositionData Position(string sId)
            {
                BCAPositionData bpd = BCAMonController.Instance.Model.ToList().FirstOrDefault(p => p.ItemID == int.Parse(sId, CultureInfo.InvariantCulture));
                if (bpd == null)
                {
                    Console.WriteLine("no such bridged call appearance");
                }
                return bpd;
            }

            /// <summary>
            /// Acts on a call and tells how it is once the change has come: as the change comes, since another party may
            /// undo it at once (a consulted transfer completed on video takes the video off the call it joins).
            /// </summary>
            private static void ChangeCall(CallData cd, Action<string> request, Func<CallData, bool> changed)
            {
                if (cd == null)
                {
                    return;
                }
                CallData seen = null;
                CallChangedEventHandler onChange = (sender, e) =>
                {
                    if (e.CallData.Guid == cd.Guid && changed(e.CallData))
                    {
                        Interlocked.CompareExchange(ref seen, e.CallData, null);
                    }
                };
                Tapi.CallChangedEvent += onChange;
                try
                {
                    if (Act(() => request(cd.Guid), () => seen != null || Current(cd) != null && changed(Current(cd))))
                    {
                        Console.WriteLine(Describe(seen ?? Current(cd)));
                    }
                }
                finally
                {
                    Tapi.CallChangedEvent -= onChange;
                }
            }

            /// <summary>
            /// Sends a request that brings a call to the user's phone, and tells the call once it talks.
            /// </summary>
            private static void TakeCall(Action request)
            {
                HashSet<string> before = new HashSet<string>(CallsOn(Tapi.HomeAddress).Select(cd => cd.Guid));
                Func<CallData> taken = () => CallsOn(Tapi.HomeAddress).FirstOrDefault(cd => !before.Contains(cd.Guid) && IsTalking(cd));
                if (Act(request, () => taken() != null))
                {
                    Console.WriteLine(Describe(taken()));
                }
            }

            /// <summary>
            /// Starts a consultation about a call and waits until the consulted party talks; returns its call.
            /// </summary>
            private static CallData Consult(CallData cd, string sTarget, Action request)
            {
                Func<CallData> consult = () => CallsOn(Tapi.HomeAddress).FirstOrDefault(c => c.Guid != cd.Guid && HasParty(c, sTarget));
                if (!Act(request, () => consult() != null && consult().CallState == CallState.Connected))
                {
                    return null;
                }
                Console.WriteLine("consulting: {0}", Describe(consult()));
                return consult();
            }

            /// <summary>
            /// The user's video session, as 008 builds it from what the server gives of the user and the phone.
            /// </summary>
            private static string VideoSDP() => VideoSDPPacket.Create(UserConfig.Instance.UserName, PhoneNumberObject.AsBasic(UserConfig.Instance.UserDN),
                UserConfig.Instance.ClientIPAddress, Tapi.PhoneData.VideoSiteID, 0).SDP;

            private static string DescribeVideo(VideoSDPPacket packet)
            {
                int nPayload, nPort;
                packet.GetPayloadType("H264", out nPayload);
                packet.GetRtpPort("H264", out nPort);
                VideoDeviceCaps caps = packet.PCMDevCapsInfo;
                return string.Format(CultureInfo.InvariantCulture, "{0} ({1}), H264 payload {2} on port {3}", packet.Uri, caps == null ? string.Empty : caps.Address, nPayload, nPort);
            }

            /// <summary>
            /// Offers video on a call (a new one, or one in progress) and waits until the other party takes it, rejects it
            /// or answers the new call without it; tells the call, and the video session the other party took it with.
            /// </summary>
            private static void OfferVideo(Func<CallData> call, Action offer)
            {
                BlockingCollection<string> answers = new BlockingCollection<string>();
                AcceptVideoEventHandler onAccept = (sender, e) => answers.Add("video accepted: " + DescribeVideo(e.Packet));
                RejectVideoEventHandler onReject = (sender, e) => answers.Add("video rejected");
                Tapi.AcceptVideoEvent += onAccept;
                Tapi.RejectVideoEvent += onReject;
                try
                {
                    bool bInProgress = call() != null;
                    if (Act(offer, () => call() != null && (answers.Count > 0 || !bInProgress && IsTalking(call()) && !call().IsVideoSipHandshakeComplete)))
                    {
                        string sAnswer;
                        Console.WriteLine(Describe(call()));
                        Console.WriteLine(answers.TryTake(out sAnswer) ? sAnswer : "answered without video");
                    }
                }
                finally
                {
                    Tapi.AcceptVideoEvent -= onAccept;
                    Tapi.RejectVideoEvent -= onReject;
                }
            }

            /// <summary>
            /// Waits for video to be offered on a call of the user's (with the number given): a ringing one, or one in
            /// progress; tells the video session offered and takes the call and the offer on.
            /// </summary>
            private static void TakeVideo(string[] args, bool bIncoming, Action<CallData> take)
            {
                ConcurrentDictionary<string, string> offers = new ConcurrentDictionary<string, string>();
                RequestVideoEventHandler onRequest = (sender, e) =>
                {
                    if (e.IsIncomingCall == bIncoming)
                    {
                        offers[e.Guid] = e.SDP;
                    }
                };
                Tapi.RequestVideoEvent += onRequest;
                try
                {
                    Func<CallData> offered = () => CallsOn(Tapi.HomeAddress).FirstOrDefault(cd => offers.ContainsKey(cd.Guid) && (args.Length == 0 || HasParty(cd, args[0])));
                    if (WaitUntil(() => offered() != null))
                    {
                        CallData cd = offered();
                        Console.WriteLine("video offered by {0}: {1}", Parties(cd), DescribeVideo(new VideoSDPPacket(offers[cd.Guid])));
                        take(cd);
                    }
                }
                finally
                {
                    Tapi.RequestVideoEvent -= onRequest;
                }
            }

            /// <summary>
            /// Sends a request and waits until it has done its work or is refused (telling why); a request whose
            /// work the client can't see is taken as done when no refusal has come within the time given.
            /// </summary>
            private static bool Act(Action request, Func<bool> done, TimeSpan? wait = null)
            {
                BlockingCollection<CallGenerationErrorEventArgs> errors = new BlockingCollection<CallGenerationErrorEventArgs>();
                CallGenerationErrorEventHandler onError = (sender, e) => errors.Add(e);
                Tapi.CallGenerationErrorEvent += onError;
                try
                {
                    request();
                    DateTime end = DateTime.UtcNow + (wait ?? ms_wait);
                    while (!done())
                    {
                        CallGenerationErrorEventArgs error;
                        if (errors.TryTake(out error, 50))
                        {
                            Console.WriteLine("refused: {0}{1}", string.IsNullOrEmpty(error.Action) ? string.Empty : error.Action + ": ", error.ErrorMessage);
                            return false;
                        }
                        if (DateTime.UtcNow > end)
                        {
                            if (wait == null)
                            {
                                Console.WriteLine("no change came");
                            }
                            return wait != null;
                        }
                    }
                    return true;
                }
                finally
                {
                    Tapi.CallGenerationErrorEvent -= onError;
                }
            }

            private static bool WaitUntil(Func<bool> changed)
            {
                DateTime end = DateTime.UtcNow + ms_wait;
                while (!changed())
                {
                    if (DateTime.UtcNow > end)
                    {
                        Console.WriteLine("no change came");
                        return false;
                    }
                    Thread.Sleep(50);
                }
                return true;
            }

            /// <summary>
            /// The parties a call is with; a bridged call appearance's call tells only the party connected.
            /// </summary>
            private static string Parties(CallData cd)
            {
                if (cd == null)
                {
                    return "nobody";
                }
                return cd.Parties.Length > 0 ? string.Join(", ", cd.Parties.Select(p => p.ConnNameAndNumber)) : new CallData.LocPartyInfo(cd.ConnectedNumber, cd.ConnectedName, 0).ConnNameAndNumber;
            }

            private static string Describe(CallData cd)
            {
                List<string> details = new List<string>();
                if (cd.Muted)
                {
                    details.Add("muted");
                }
                if (cd.BeingRecordedNonSilently)
                {
                    details.Add("recorded by " + cd.RecordedBy);
                }
                if (!string.IsNullOrEmpty(cd.PickedUpUnparkedFrom))
                {
                    details.Add("taken from " + cd.PickedUpUnparkedFrom);
                }
                if (!string.IsNullOrEmpty(cd.CallNote))
                {
                    details.Add("note \"" + cd.CallNote + "\"");
                }
                if (cd.IsVideoSipHandshakeComplete)
                {
                    details.Add("video");
                }
                if (cd.GetVideoDevCaps(cd.ConnectedExtForVideo) != null)
                {
                    details.Add("video caps of " + cd.ConnectedExtForVideo + ": " + cd.GetVideoDevCaps(cd.ConnectedExtForVideo).Info);
                }
                if (cd.AccountCodeFlags != AccountCodeFlags.None)
                {
                    details.Add("account code " + cd.AccountCode + " " + cd.AccountCodeName + " (" + cd.AccountCodeFlags + ")");
                }
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2} with {3}{4}", cd.Extension, cd.Inbound ? "in" : "out",
                    EnumFormatter.Format(cd.CallState), Parties(cd), details.Count == 0 ? string.Empty : " [" + string.Join(", ", details) + "]");
            }
            #endregion
        }
    }
}

// The PCM library's voicemail jobs: mailbox status and messages, playing and recording over the phone, greetings
// and list prompts, sending and forwarding, downloading and uploading, and playing and recording on this machine.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using EvroTro.CAS.Api.Voicemail;
using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;

namespace PCMUtilsExample
{
    public static partial class Program
    {
        static partial void AddVoiceMailJobs()
        {
            Jobs["vm-status"] = VoiceMailJobs.ShowStatus;
            Jobs["vm-list"] = VoiceMailJobs.ListMessages;
            Jobs["vm-heard"] = VoiceMailJobs.MarkHeard;
            Jobs["vm-move"] = VoiceMailJobs.MoveMessage;
            Jobs["vm-purge"] = VoiceMailJobs.PurgeDeleted;
            Jobs["vm-subject"] = VoiceMailJobs.SetSubject;
            Jobs["vm-unheard"] = VoiceMailJobs.CountUnheard;
            Jobs["vm-play-phone"] = VoiceMailJobs.PlayOverPhone;
            Jobs["vm-record"] = VoiceMailJobs.RecordOverPhone;
            Jobs["vm-greeting"] = VoiceMailJobs.RecordGreeting;
            Jobs["vm-prompt"] = VoiceMailJobs.RecordListPrompt;
            Jobs["vm-send"] = VoiceMailJobs.SendMessage;
            Jobs["vm-forward"] = VoiceMailJobs.ForwardMessage;
            Jobs["vm-download"] = VoiceMailJobs.DownloadMessage;
            Jobs["vm-upload"] = VoiceMailJobs.UploadFile;
            Jobs["vm-play-local"] = VoiceMailJobs.PlayLocal;
            Jobs["vm-record-local"] = VoiceMailJobs.RecordLocal;
        }

        /// <summary>
        /// The voicemail jobs and what they share, apart from the other jobs' names.
        /// </summary>
        private static class VoiceMailJobs
        {
            private static readonly TimeSpan ms_wait = TimeSpan.FromSeconds(20);

            #region Jobs
            /// <summary>
            /// vm-status [mailbox...]: the user's mailbox (online, fullness, allowed actions) and the others named.
            /// </summary>
            public static void ShowStatus(string[] args)
            {
                VoiceMailStorage vm = VoiceMailStorage.Instance;
                Settle();
                string sOwn = UserConfig.Instance.UserDN;
                Console.WriteLine("{0}: {1}, {2}", sOwn, vm.IsMailBoxOnline(sOwn) ? "online" : "offline", vm.MailboxFullness);
                Console.WriteLine("user actions: {0}", vm.VoiceMailUserActions);
                Console.WriteLine("unheard in other mailboxes: {0}", vm.TotalWGUnheardMsg);
                foreach (string sMailbox in args)
                {
                    Console.WriteLine("{0}: {1}", sMailbox, vm.IsMailBoxOnline(sMailbox) ? "online" : "offline");
                }
            }

            /// <summary>
            /// vm-list [mailbox [folder]]: the messages of a mailbox (the user's own by default), newest first.
            /// </summary>
            public static void ListMessages(string[] args)
            {
                string sMailbox = MailboxOf(args);
                VoiceMailFolder? eFolder = args.Length > 1 ? Folder(args[1]) : (VoiceMailFolder?)null;
                Settle();
                foreach (VoiceMessage m in VoiceMailStorage.Instance.Items.OfType<VoiceMessage>()
                    .Where(m => m.MailboxID == sMailbox && (eFolder == null || m.Folder == eFolder)).OrderByDescending(m => m.Received))
                {
                    Console.WriteLine(Describe(m));
                }
            }

            /// <summary>
            /// vm-heard mailbox message [heard|unheard]
            /// </summary>
            public static void MarkHeard(string[] args)
            {
                bool bHeard = args.Length < 3 || args[2] != "unheard";
                ChangeMessage(args[0], args[1], () => VoiceMailStorage.Instance.SetMessagesHeard(args[0], new[] { args[1] }, bHeard), m => m.IsHeard == bHeard);
            }

            /// <summary>
            /// vm-move mailbox message folder (New, Saved, Deleted)
            /// </summary>
            public static void MoveMessage(string[] args)
            {
                VoiceMailFolder eFolder = Folder(args[2]);
                ChangeMessage(args[0], args[1], () => VoiceMailStorage.Instance.MoveMessages(args[0], new[] { args[1] }, eFolder), m => m.Folder == eFolder);
            }

            /// <summary>
            /// vm-subject mailbox message subject
            /// </summary>
            public static void SetSubject(string[] args)
            {
                ChangeMessage(args[0], args[1], () => VoiceMailStorage.Instance.SetMessageSubject(args[0], args[1], args[2]), m => m.Subject == args[2]);
            }

            /// <summary>
            /// vm-purge [mailbox]: deletes for good the messages in the mailbox's Deleted folder.
            /// </summary>
            public static void PurgeDeleted(string[] args)
            {
                VoiceMailStorage vm = VoiceMailStorage.Instance;
                string sMailbox = MailboxOf(args);
                Settle();
                string[] deleted = vm.Items.Where(m => m.MailboxID == sMailbox && m.Folder == VoiceMailFolder.Deleted).Select(m => m.Guid).ToArray();
                // The library posts the request and leaves its answer unread (PurgeDeletedMessages): posted here, a refusal is seen.
                ICASResponse response = Answer<ICASResponse>(done => Client.PostRequest(VoiceMailRequests.GetJsonPurgeDeleted(sMailbox), (r, context) => done(r)));
                if (!response.Success)
                {
                    Console.WriteLine("refused: error {0:X8}", response.Response);
                    return;
                }
                if (WaitUntil(() => deleted.All(s => vm.FindMessage(sMailbox, s) == null)))
                {
                    Console.WriteLine("purged {0}: {1}", sMailbox, string.Join(", ", deleted));
                }
            }

            /// <summary>
            /// vm-unheard [mailbox]: the unheard messages in each folder of a mailbox, and in the other mailboxes.
            /// </summary>
            public static void CountUnheard(string[] args)
            {
                string sMailbox = MailboxOf(args);
                Settle();
                foreach (string sFolder in new[] { "New", "Saved" })
                {
                    Console.WriteLine("{0} {1}: {2} unheard", sMailbox, sFolder, VoiceMailStorage.Instance.GetUnheardMessageCount(sMailbox, Folder(sFolder)));
                }
                Console.WriteLine("other mailboxes: {0} unheard", VoiceMailStorage.Instance.TotalWGUnheardMsg);
            }

            /// <summary>
            /// vm-play-phone mailbox message: plays a message over the phone, pauses, resumes and stops it.
            /// </summary>
            public static void PlayOverPhone(string[] args)
            {
                VoiceMailStorage vm = VoiceMailStorage.Instance;
                using (VoiceMailListener events = new VoiceMailListener())
                {
                    vm.PlayMessage(args[0], args[1], true, 0);
                    VoiceMailEvents.PlayingStartedEventArgs started = events.Next<VoiceMailEvents.PlayingStartedEventArgs>();
                    if (started == null)
                    {
                        return;
                    }
                    Console.WriteLine("playing {0} from {1} ms", started.messageID, started.Position);
                    Thread.Sleep(500);
                    vm.PauseMessage();
                    VoiceMailEvents.PlayingEventArgs paused = events.Next<VoiceMailEvents.PlayingEventArgs>();
                    if (paused == null)
                    {
                        return;
                    }
                    Console.WriteLine("paused at {0} ms", paused.Position);
                    vm.ResumeMessage(null);
                    VoiceMailEvents.PlayingEventArgs resumed = events.Next<VoiceMailEvents.PlayingEventArgs>();
                    if (resumed == null)
                    {
                        return;
                    }
                    Console.WriteLine("resumed at {0} ms", resumed.Position);
                    vm.AbortFileOp(true);
                    if (events.Next<EventArgs>() != null)
                    {
                        Console.WriteLine("stopped");
                    }
                }
            }

            /// <summary>
            /// vm-record [seconds]: records over the phone, tells the recording's length and deletes it.
            /// </summary>
            public static void RecordOverPhone(string[] args)
            {
                string sRecId = RecordOnPhone(Seconds(args, 0));
                if (sRecId != null)
                {
                    Console.WriteLine("length: {0} ms", Answer<int>(done => VoiceMailStorage.Instance.GetRecordingLength(sRecId, (code, ms) => done(ms))));
                    VoiceMailStorage.Instance.DeleteRecording(sRecId);
                    Console.WriteLine("deleted {0}", sRecId);
                }
            }

            /// <summary>
            /// vm-greeting kind [seconds]: records a greeting (Name, ChModeStandard ... ChModeCustom) over the phone.
            /// </summary>
            public static void RecordGreeting(string[] args)
            {
                GreetingKind eKind = (GreetingKind)Enum.Parse(typeof(GreetingKind), args[0], true);
                SetRecorded("greeting " + eKind, Seconds(args, 1),
                    (sRecId, done) => VoiceMailStorage.Instance.SetGreeting(eKind, sRecId, done), done => VoiceMailStorage.Instance.GetGreetingLength(eKind, done));
            }

            /// <summary>
            /// vm-prompt list-number [seconds]: records the prompt of a personal distribution list over the phone.
            /// </summary>
            public static void RecordListPrompt(string[] args)
            {
                int nList = int.Parse(args[0], CultureInfo.InvariantCulture);
                SetRecorded("prompt " + nList, Seconds(args, 1),
                    (sRecId, done) => VoiceMailStorage.Instance.SetPDLPrompt(nList, sRecId, done), done => VoiceMailStorage.Instance.GetPDLPromptLength(nList, done));
            }

            /// <summary>
            /// vm-send addresses [subject [seconds]]: records a message over the phone and sends it to the addresses (split by ';').
            /// </summary>
            public static void SendMessage(string[] args)
            {
                string sRecId = RecordOnPhone(Seconds(args, 2));
                if (sRecId != null)
                {
                    Deliver(MessageSendFlags.Normal, args[0], sRecId, args.Length > 1 ? args[1] : null, null);
                }
            }

            /// <summary>
            /// vm-forward mailbox message addresses [subject]: forwards a message, whole, to the addresses (split by ';').
            /// </summary>
            public static void ForwardMessage(string[] args)
            {
                if (FindMessage(args[0], args[1]) != null)
                {
                    Deliver(MessageSendFlags.Forward, args[2], null, args.Length > 3 ? args[3] : null, args[1]);
                }
            }

            /// <summary>
            /// vm-download mailbox message file: prepares a message's download and downloads it into a WAV file.
            /// </summary>
            public static void DownloadMessage(string[] args)
            {
                using (VoiceMailListener events = new VoiceMailListener())
                {
                    int nResponse = Answer<int>(done => VoiceMailStorage.Instance.PrepareDownloadMessage(args[0], args[1], null, null, null, code => done(code)));
                    if (nResponse != 0)
                    {
                        Console.WriteLine("not prepared: response {0}", nResponse);
                        return;
                    }
                    VoiceMailEvents.DownloadLocationEventArgs location = events.Next<VoiceMailEvents.DownloadLocationEventArgs>();
                    if (location == null)
                    {
                        return;
                    }
                    using (WebClient web = new WebClient())
                    {
                        web.DownloadFile(location.Location, args[2]);
                    }
                    uint nLength = 0;
                    Console.WriteLine("downloaded {0} to {1}: {2}, {3} bytes of samples", location.MessageID, args[2], WaveAPI.WaveFileLength(args[2], ref nLength), nLength);
                }
            }

            /// <summary>
            /// vm-upload file: uploads a WAV file and saves it on the server as a recording.
            /// </summary>
            public static void UploadFile(string[] args)
            {
                VoiceMailStorage vm = VoiceMailStorage.Instance;
                string sLocation = Answer<string>(done => vm.GetUploadLocation((code, location) => done(location)));
                if (string.IsNullOrEmpty(sLocation))
                {
                    Console.WriteLine("no upload location");
                    return;
                }
                using (WebClient web = new WebClient())
                {
                    web.UploadFile(sLocation, args[0]);
                }
                using (VoiceMailListener events = new VoiceMailListener())
                {
                    int nResponse = Answer<int>(done => vm.SaveUploadedFile(UserConfig.Instance.UserDN, sLocation, code => done(code)));
                    VoiceMailEvents.UploadFileSavedEventArgs saved = events.Next<VoiceMailEvents.UploadFileSavedEventArgs>();
                    if (saved == null || saved.ErrorCode != 0)
                    {
                        Console.WriteLine("not saved: response {0}, error {1:X8}", nResponse, saved == null ? 0 : saved.ErrorCode);
                        return;
                    }
                    Console.WriteLine("saved {0} as recording {1}: {2} ms", args[0], saved.RecordingID,
                        Answer<int>(done => vm.GetRecordingLength(saved.RecordingID, (code, ms) => done(ms))));
                }
            }

            /// <summary>
            /// vm-play-local file: plays a WAV file on this machine, pausing it for a moment on the way.
            /// </summary>
            public static void PlayLocal(string[] args)
            {
                uint nLength = 0;
                WaveAPI.WASTAT eStatus = WaveAPI.WavePlayFileBegin(args[0], ref nLength);
                Console.WriteLine("playing {0}: {1}, {2} bytes", args[0], eStatus, nLength);
                if (eStatus != WaveAPI.WASTAT.OK)
                {
                    return;
                }
                Thread.Sleep(200);
                WaveAPI.WaveFilePause();
                Console.WriteLine("paused at {0} bytes", Position());
                Thread.Sleep(200);
                WaveAPI.WaveFileResume();
                WaveAPI.WaveFileWaitForEnd();
                Console.WriteLine("played {0} bytes", Position());
            }

            /// <summary>
            /// vm-record-local file seconds: records a WAV file on this machine for the given time.
            /// </summary>
            public static void RecordLocal(string[] args)
            {
                WaveAPI.WASTAT eStatus = WaveAPI.WaveRecordFileBegin(args[0], 1, uint.Parse(args[1], CultureInfo.InvariantCulture));
                Console.WriteLine("recording {0}: {1}", args[0], eStatus);
                if (eStatus == WaveAPI.WASTAT.OK)
                {
                    WaveAPI.WaveFileWaitForEnd();
                    uint nInfo = 0;
                    uint nLength = 0;
                    WaveAPI.WaveFileLength(args[0], ref nLength);
                    Console.WriteLine("recorded {0} bytes: {1}", nLength, WaveAPI.WaveFileGetLatestError(ref nInfo));
                }
            }
            #endregion

            #region Helpers
            /// <summary>
            /// Waits until the library has loaded the mailboxes it signed in to. It loads them through a chain of requests,
            /// each sent from the answer to the one before (the accessible mailboxes, then each one's online state, then its
            /// status and messages), and the client answers requests in the order they were sent: a request sent after a link
            /// of the chain is answered after it, so the answer to the third of three requests sent one after another comes
            /// after the whole chain.
            /// </summary>
            private static void Settle()
            {
                for (int i = 0; i < 3; i++)
                {
                    Answer<int>(done => VoiceMailStorage.Instance.GetGreetingLength(GreetingKind.Name, (code, ms) => done(code)));
                }
            }

            /// <summary>
            /// Sends a request whose answer comes to a callback and waits for the answer.
            /// </summary>
            private static T Answer<T>(Action<Action<T>> request)
            {
                BlockingCollection<T> answers = new BlockingCollection<T>();
                request(answers.Add);
                T answer;
                if (!answers.TryTake(out answer, ms_wait))
                {
                    throw new TimeoutException("the server did not answer");
                }
                return answer;
            }

            /// <summary>
            /// Waits until the library's state shows a change; false (and said) if it does not come.
            /// </summary>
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

            private static VoiceMessage FindMessage(string sMailbox, string sMsgId)
            {
                Settle();
                VoiceMessage message = VoiceMailStorage.Instance.FindMessage(sMailbox, sMsgId);
                if (message == null)
                {
                    Console.WriteLine("no message {0} in mailbox {1}", sMsgId, sMailbox);
                }
                return message;
            }

            /// <summary>
            /// Asks the server to change a message and prints the message once the change has come back.
            /// </summary>
            private static void ChangeMessage(string sMailbox, string sMsgId, Action change, Func<VoiceMessage, bool> changed)
            {
                if (FindMessage(sMailbox, sMsgId) != null)
                {
                    change();
                    if (WaitUntil(() => changed(VoiceMailStorage.Instance.FindMessage(sMailbox, sMsgId))))
                    {
                        Console.WriteLine(Describe(VoiceMailStorage.Instance.FindMessage(sMailbox, sMsgId)));
                    }
                }
            }

            private static string Describe(VoiceMessage m)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}  {1}  {2}{3}{4}{5}  {6}  {7} s  {8:yyyy-MM-dd HH:mm}  {9}",
                    m.Guid, m.FolderNameDisplayable, m.IsHeard ? "heard" : "unheard", m.IsUrgent ? " urgent" : "", m.IsPrivate ? " private" : "",
                    m.IsForwarded ? " forwarded" : "", m.SenderNameDisplayable, m.DurationSecs, m.Received, m.Subject);
            }

            /// <summary>
            /// The mailbox a job's first argument names, or the user's own.
            /// </summary>
            private static string MailboxOf(string[] args)
            {
                return args.Length > 0 ? args[0] : UserConfig.Instance.UserDN;
            }

            private static VoiceMailFolder Folder(string sName)
            {
                return (VoiceMailFolder)Enum.Parse(typeof(VoiceMailFolder), sName, true);
            }

            private static double Seconds(string[] args, int nIndex)
            {
                return args.Length > nIndex ? double.Parse(args[nIndex], CultureInfo.InvariantCulture) : 1;
            }

            private static int Position()
            {
                int nPosition = 0;
                WaveAPI.WaveFileGetCurrentPos(ref nPosition);
                return nPosition;
            }

            /// <summary>
            /// Records over the phone for the given time; returns the recording's id, or null if it failed.
            /// </summary>
            private static string RecordOnPhone(double dSeconds)
            {
                using (VoiceMailListener events = new VoiceMailListener())
                {
                    VoiceMailStorage.Instance.RecordMessage(UserConfig.Instance.UserDN, string.Empty);
                    VoiceMailEvents.RecordingStartedEventArgs started = events.Next<VoiceMailEvents.RecordingStartedEventArgs>();
                    if (started == null)
                    {
                        return null;
                    }
                    Console.WriteLine("recording {0}", started.RecordingID);
                    Thread.Sleep(TimeSpan.FromSeconds(dSeconds));
                    VoiceMailStorage.Instance.AbortFileOp(false);
                    VoiceMailEvents.RecordingStoppedEventArgs stopped = events.Next<VoiceMailEvents.RecordingStoppedEventArgs>();
                    if (stopped == null)
                    {
                        return null;
                    }
                    Console.WriteLine("recorded {0}: {1} ms", stopped.RecordingID, stopped.RecordingLength);
                    return stopped.RecordingID;
                }
            }

            /// <summary>
            /// Records a greeting or list prompt over the phone, sets it and tells its length on the server.
            /// </summary>
            private static void SetRecorded(string sWhat, double dSeconds, Action<string, VoiceMailStorage.ResponseHandler> set,
                Action<VoiceMailStorage.GetLengthResponseHandler> getLength)
            {
                string sRecId = RecordOnPhone(dSeconds);
                if (sRecId != null)
                {
                    Console.WriteLine("{0} set: response {1}", sWhat, Answer<int>(done => set(sRecId, code => done(code))));
                    Console.WriteLine("{0}: {1} ms", sWhat, Answer<int>(done => getLength((code, ms) => done(ms))));
                }
            }

            /// <summary>
            /// Sends a message from the user's mailbox (a recording, the message given or both) and prints the server's answer.
            /// </summary>
            private static void Deliver(MessageSendFlags eFlags, string sAddresses, string sRecId, string sSubject, string sMsgId)
            {
                Console.WriteLine(Answer<string>(done => VoiceMailStorage.Instance.SendMessage(UserConfig.Instance.UserDN, 0, eFlags, new[] { sAddresses },
                    sRecId, sSubject, sMsgId, sMsgId == null ? (bool?)null : true, (code, bad, full, none) =>
                        done(string.Format(CultureInfo.InvariantCulture, "sent: response {0:X8}; bad addresses: {1}; full mailboxes: {2}; no mailbox: {3}",
                            code, Join(bad), Join(full), Join(none))))));
            }

            private static string Join(System.Collections.Generic.List<string> list)
            {
                return list == null ? string.Empty : string.Join(", ", list);
            }

            /// <summary>
            /// The voicemail events that come while a job waits for them.
            /// </summary>
            private sealed class VoiceMailListener : IDisposable
            {
                private readonly BlockingCollection<object> m_events = new BlockingCollection<object>();

                public VoiceMailListener()
                {
                    VoiceMailStorage vm = VoiceMailStorage.Instance;
                    vm.ErrorOccured += Add;
                    vm.PlayingStarted += Add;
                    vm.PlayingPaused += Add;
                    vm.PlayingResumed += Add;
                    vm.PlayingStopped += Add;
                    vm.RecordingStarted += Add;
                    vm.RecordingStopped += Add;
                    vm.DownloadLocation += Add;
                    vm.UploadFileSaved += Add;
                }

                public void Dispose()
                {
                    VoiceMailStorage vm = VoiceMailStorage.Instance;
                    vm.ErrorOccured -= Add;
                    vm.PlayingStarted -= Add;
                    vm.PlayingPaused -= Add;
                    vm.PlayingResumed -= Add;
                    vm.PlayingStopped -= Add;
                    vm.RecordingStarted -= Add;
                    vm.RecordingStopped -= Add;
                    vm.DownloadLocation -= Add;
                    vm.UploadFileSaved -= Add;
                }

                private void Add(object sender, object e)
                {
                    m_events.Add(e);
                }

                /// <summary>
                /// The next event of the given kind; null (and said) if an error or nothing comes first.
                /// </summary>
                public T Next<T>() where T : class
                {
                    object e;
                    while (m_events.TryTake(out e, ms_wait))
                    {
                        VoiceMailEvents.ErrorEventArgs error = e as VoiceMailEvents.ErrorEventArgs;
                        if (error != null)
                        {
                            Console.WriteLine("error {0:X8} {1} {2}", error.ErrorCode, error.Action, error.MessageID);
                            return null;
                        }
                        if (e is T)
                        {
                            return (T)e;
                        }
                    }
                    Console.WriteLine("no {0} came", typeof(T).Name);
                    return null;
                }
            }
            #endregion
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvroTro.PCM.Utils;
using Xunit;
using static EvroTro.Tests.PCMSession;

namespace EvroTro.Tests
{
    /// <summary>
    /// The voicemail jobs of the PCM library's example, run in the shared session (alice, mailbox 1001, who may also
    /// use the workgroup mailbox 2001) against the CAS stand-in's mailboxes; what a test changes, it puts back.
    /// </summary>
    [Collection("CAS")]
    public class VoiceMailTests
    {
        private const string Own = "1001";

        public VoiceMailTests()
        {
            Assert.NotNull(PCMSession.Client);
        }

        private static VoiceMailStorage VoiceMail => VoiceMailStorage.Instance;

        private static T Take<T>(BlockingCollection<T> answers)
        {
            T answer;
            Assert.True(answers.TryTake(out answer, TimeSpan.FromSeconds(20)));
            return answer;
        }

        private static VoiceMessage Message(string sMsgId) => VoiceMail.FindMessage(Own, sMsgId);

        /// <summary>
        /// The message with the given subject once it has come to the user's mailbox.
        /// </summary>
        private static VoiceMessage Arrived(string sSubject)
        {
            Func<VoiceMessage> find = () => VoiceMail.Items.OfType<VoiceMessage>().FirstOrDefault(m => m.MailboxID == Own && m.Subject == sSubject);
            Assert.True(Until(() => find() != null));
            return find();
        }

        /// <summary>
        /// Deletes for good a message a test sent to the user's mailbox.
        /// </summary>
        private static void Discard(VoiceMessage message)
        {
            VoiceMail.MoveMessages(Own, new[] { message.Guid }, VoiceMailFolder.Deleted);
            Assert.True(Until(() => Message(message.Guid).Folder == VoiceMailFolder.Deleted));
            VoiceMail.PurgeDeletedMessages(Own);
            Assert.True(Until(() => Message(message.Guid) == null));
        }

        /// <summary>
        /// Runs a test on a WAV file path of its own, and deletes the file afterwards.
        /// </summary>
        private static void WithWavFile(Action<string> test)
        {
            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            try
            {
                test(sFile);
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        #region The jobs
        [Fact]
        public void StatusTellsTheMailboxesSignedInTo()
        {
            string sOutput = Run("vm-status", "2001", "1002");

            Assert.Contains("1001: online, OK", sOutput);
            Assert.Contains("SendMessage", sOutput);
            Assert.Contains("unheard in other mailboxes: 1", sOutput);
            Assert.Contains("2001: online", sOutput);
            Assert.Contains("1002: offline", sOutput);
        }

        [Fact]
        public void ListShowsAMailboxsMessagesNewestFirst()
        {
            string[] lines = Run("vm-list", "2001").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal(2, lines.Length);
            Assert.StartsWith("m2001-1  Voice msg inbox  unheard  +14085550123  4 s", lines[0]);
            Assert.EndsWith("Price list request", lines[0]);
            Assert.StartsWith("m2001-2  Voice msg saved  heard  Bob Baker, 1002  2 s", lines[1]);
        }

        [Fact]
        public void HeardMarksAMessage()
        {
            try
            {
                Assert.Contains("m1001-1  Voice msg inbox  heard", Run("vm-heard", Own, "m1001-1"));
                Assert.True(Message("m1001-1").IsHeard);
            }
            finally
            {
                Run("vm-heard", Own, "m1001-1", "unheard");
            }
            Assert.False(Message("m1001-1").IsHeard);
        }

        [Fact]
        public void MoveFilesAMessageInAnotherFolder()
        {
            try
            {
                Assert.Contains("m1001-1  Voice msg saved", Run("vm-move", Own, "m1001-1", "saved"));
                Assert.Equal(VoiceMailFolder.Saved, Message("m1001-1").Folder);
            }
            finally
            {
                Run("vm-move", Own, "m1001-1", "new");
            }
            Assert.Equal(VoiceMailFolder.New, Message("m1001-1").Folder);
        }

        [Fact]
        public void PurgeDeletesTheDeletedMessagesForGood()
        {
            VoiceMail.SendMessage(Own, 0, MessageSendFlags.Forward, new[] { Own }, null, "to purge", "m1001-3", true, null);
            VoiceMessage message = Arrived("to purge");
            VoiceMail.MoveMessages(Own, new[] { message.Guid }, VoiceMailFolder.Deleted);
            Assert.True(Until(() => Message(message.Guid).Folder == VoiceMailFolder.Deleted));

            Assert.Contains("purged 1001: " + message.Guid, Run("vm-purge", Own));
            Assert.Null(Message(message.Guid));
            Assert.NotNull(Message("m1001-3"));
            // Carol's mailbox is not alice's to purge.
            Assert.Equal("refused: error F0000040" + Environment.NewLine, Run("vm-purge", "1003"));
        }

        [Fact]
        public void SubjectRenamesAMessage()
        {
            try
            {
                Assert.EndsWith("Call back about the order" + Environment.NewLine, Run("vm-subject", Own, "m1001-2", "Call back about the order"));
                Assert.Equal("Call back about the order", Message("m1001-2").Subject);
            }
            finally
            {
                Run("vm-subject", Own, "m1001-2", "");
            }
            Assert.Equal("", Message("m1001-2").Subject);
        }

        [Fact]
        public void UnheardCountsTheFoldersAndTheOtherMailboxes()
        {
            string sOutput = Run("vm-unheard");

            Assert.Contains("1001 New: 3 unheard", sOutput);
            Assert.Contains("1001 Saved: 0 unheard", sOutput);
            Assert.Contains("other mailboxes: 1 unheard", sOutput);
        }

        [Fact]
        public void PlayOverThePhonePausesResumesAndStops()
        {
            string sOutput = Run("vm-play-phone", Own, "m1001-1");

            Assert.Contains("playing m1001-1 from 0 ms", sOutput);
            Match paused = Regex.Match(sOutput, @"paused at (\d+) ms");
            Assert.True(paused.Success);
            Assert.InRange(int.Parse(paused.Groups[1].Value), 1, 2000);
            Assert.Contains("resumed at " + paused.Groups[1].Value + " ms", sOutput);
            Assert.EndsWith("stopped" + Environment.NewLine, sOutput);
        }

        [Fact]
        public void RecordOverThePhoneMeasuresAndDeletesTheRecording()
        {
            string sOutput = Run("vm-record", "0.5");

            Match recorded = Regex.Match(sOutput, @"recorded (\w+): (\d+) ms");
            Assert.True(recorded.Success);
            Assert.InRange(int.Parse(recorded.Groups[2].Value), 500, 5000);
            Assert.Contains("length: " + recorded.Groups[2].Value + " ms", sOutput);
            Assert.Contains("deleted " + recorded.Groups[1].Value, sOutput);
            BlockingCollection<int> answers = new BlockingCollection<int>();
            VoiceMail.GetRecordingLength(recorded.Groups[1].Value, (code, ms) => answers.Add(code));
            Assert.NotEqual(0, Take(answers));
        }

        [Fact]
        public void GreetingIsRecordedOverThePhone()
        {
            RecordedOverThePhone("greeting ChModeCustom", done => VoiceMail.SetGreeting(GreetingKind.ChModeCustom, "", done), "vm-greeting", "ChModeCustom");
        }

        [Fact]
        public void ListPromptIsRecordedOverThePhone()
        {
            RecordedOverThePhone("prompt 2", done => VoiceMail.SetPDLPrompt(2, "", done), "vm-prompt", "2");
        }

        /// <summary>
        /// Runs a job that records a greeting or list prompt over the phone and checks that the server has it as long
        /// as recorded; then removes it.
        /// </summary>
        private static void RecordedOverThePhone(string sWhat, Action<VoiceMailStorage.ResponseHandler> remove, string sJob, string sWhich)
        {
            BlockingCollection<int> answers = new BlockingCollection<int>();
            try
            {
                string sOutput = Run(sJob, sWhich, "0.5");

                Match recorded = Regex.Match(sOutput, @"recorded \w+: (\d+) ms");
                Assert.True(recorded.Success);
                Assert.Contains(sWhat + " set: response 0", sOutput);
                Assert.Contains(sWhat + ": " + recorded.Groups[1].Value + " ms", sOutput);
            }
            finally
            {
                remove(answers.Add);
                Assert.Equal(0, Take(answers));
            }
        }

        [Fact]
        public void SendDeliversARecordedMessage()
        {
            Assert.Contains("sent: response 00000000", Run("vm-send", Own, "sent by a test", "0.3"));

            VoiceMessage message = Arrived("sent by a test");
            try
            {
                Assert.Equal(Own, message.Sender.Number);
                Assert.Equal(VoiceMailFolder.New, message.Folder);
                Assert.False(message.IsHeard);
                Assert.False(message.IsForwarded);
            }
            finally
            {
                Discard(message);
            }
        }

        [Fact]
        public void ForwardCarriesTheWholeOriginal()
        {
            Assert.Contains("sent: response 00000000", Run("vm-forward", Own, "m1001-1", Own, "forwarded by a test"));

            VoiceMessage message = Arrived("forwarded by a test");
            try
            {
                Assert.True(message.IsForwarded);
                Assert.Equal(new[] { "1001", "1002" }, message.GetSenderList().Select(p => p.Number));
                Assert.Equal(Message("m1001-1").DurationSecs, message.DurationSecs);
            }
            finally
            {
                Discard(message);
            }
        }

        [Fact]
        public void DownloadWritesAMessageAsAWavFile()
        {
            WithWavFile(sFile =>
            {
                Assert.Contains("downloaded m1001-1 to " + sFile + ": OK, 16000 bytes of samples", Run("vm-download", Own, "m1001-1", sFile));
                uint nLength = 0;
                Assert.Equal(WaveAPI.WASTAT.OK, WaveAPI.WaveFileLength(sFile, ref nLength));
                Assert.Equal(16000u, nLength);
            });
        }

        [Fact]
        public void UploadSavesAFileAsARecording()
        {
            WithWavFile(sFile =>
            {
                Run("vm-download", Own, "m1001-3", sFile);

                Match saved = Regex.Match(Run("vm-upload", sFile), @"saved .* as recording (\w+): 1500 ms");
                Assert.True(saved.Success);
                BlockingCollection<int> answers = new BlockingCollection<int>();
                VoiceMail.GetRecordingLength(saved.Groups[1].Value, (code, ms) => answers.Add(ms));
                Assert.Equal(1500, Take(answers));
            });
        }

        [Fact]
        public void PlayLocalPlaysAFileThrough()
        {
            WithWavFile(sFile =>
            {
                Run("vm-download", Own, "m1001-3", sFile);

                string sOutput = Run("vm-play-local", sFile);

                Assert.Contains("playing " + sFile + ": OK, 12000 bytes", sOutput);
                Match paused = Regex.Match(sOutput, @"paused at (\d+) bytes");
                Assert.True(paused.Success);
                Assert.InRange(int.Parse(paused.Groups[1].Value), 1, 11999);
                Assert.EndsWith("played 12000 bytes" + Environment.NewLine, sOutput);
            });
        }

        [Fact]
        public void RecordLocalWritesAWavFileOfTheTimeGiven()
        {
            WithWavFile(sFile =>
            {
                Assert.Contains("recorded 8000 bytes: TimeLimitReached", Run("vm-record-local", sFile, "1"));
                uint nLength = 0;
                Assert.Equal(WaveAPI.WASTAT.OK, WaveAPI.WaveFileLength(sFile, ref nLength));
                Assert.Equal(8000u, nLength);
            });
        }
        #endregion

        #region What the jobs rest on: refusals and errors, unheard counts
        [Fact]
        public void SendingTellsTheFullAndTheMissingMailboxes()
        {
            BlockingCollection<Tuple<int, List<string>, List<string>>> answers = new BlockingCollection<Tuple<int, List<string>, List<string>>>();
            VoiceMail.SendMessage(Own, 0, MessageSendFlags.Forward, new[] { "1003;9999" }, null, null, "m1001-3", true,
                (code, bad, full, none) => answers.Add(Tuple.Create(code, full, none)));

            Tuple<int, List<string>, List<string>> answer = Take(answers);
            Assert.NotEqual(0, answer.Item1);
            Assert.Equal(new[] { "1003" }, answer.Item2);
            Assert.Equal(new[] { "9999" }, answer.Item3);
        }

        /// <summary>
        /// Runs a test with the errors the library raises meanwhile.
        /// </summary>
        private static void WithErrors(Action<BlockingCollection<VoiceMailEvents.ErrorEventArgs>> test)
        {
            BlockingCollection<VoiceMailEvents.ErrorEventArgs> errors = new BlockingCollection<VoiceMailEvents.ErrorEventArgs>();
            VoiceMailEvents.ErrorEventHandler onError = (sender, e) => errors.Add(e);
            VoiceMail.ErrorOccured += onError;
            try
            {
                test(errors);
            }
            finally
            {
                VoiceMail.ErrorOccured -= onError;
            }
        }

        [Fact]
        public void DownloadOfAPrivateMessageRaisesAnErrorForThatMessage()
        {
            WithErrors(errors =>
            {
                VoiceMail.PrepareDownloadMessage(Own, "m1001-4", null, null, null, null);

                VoiceMailEvents.ErrorEventMessageArgs error = Assert.IsType<VoiceMailEvents.ErrorEventMessageArgs>(Take(errors));
                Assert.Equal("download", error.Action);
                Assert.Equal(Own, error.MailboxID);
                Assert.Equal("m1001-4", error.MessageID);
                Assert.Equal(unchecked((int)CAS.Definitions.CASVMErrors.CSIS_VMMESSAGE_PRIVATE_DOWNLOAD), error.ErrorCode);
            });
        }

        [Fact]
        public void SavingAnUploadLocationWithoutAFileFails()
        {
            BlockingCollection<string> locations = new BlockingCollection<string>();
            VoiceMail.GetUploadLocation((code, location) => locations.Add(location));
            string sLocation = Take(locations);
            BlockingCollection<VoiceMailEvents.UploadFileSavedEventArgs> saved = new BlockingCollection<VoiceMailEvents.UploadFileSavedEventArgs>();
            VoiceMailEvents.UploadFileSavedEventHandler onSaved = (sender, e) => saved.Add(e);
            VoiceMail.UploadFileSaved += onSaved;
            try
            {
                VoiceMail.SaveUploadedFile(Own, sLocation, null);

                VoiceMailEvents.UploadFileSavedEventArgs e = Take(saved);
                Assert.Equal(unchecked((int)CAS.Definitions.CASVMErrors.E_CASVM_UPLOAD_ERROR), e.ErrorCode);
                Assert.Equal("", e.RecordingID);
            }
            finally
            {
                VoiceMail.UploadFileSaved -= onSaved;
            }
        }

        [Fact]
        public void APhoneRequestRefusedRaisesAnErrorButAnInvalidOperationDoesNot()
        {
            WithErrors(errors =>
            {
                VoiceMail.PlayMessage(Own, "no-such-message", true, 0);
                Assert.Equal(unchecked((int)CAS.Definitions.CASVMErrors.CSIS_VMMESSAGE_NOTFOUND), Take(errors).ErrorCode);

                // Nothing plays, so the pause is an invalid operation; its answer comes before the next request's.
                VoiceMail.PauseMessage();
                BlockingCollection<int> answers = new BlockingCollection<int>();
                VoiceMail.GetGreetingLength(GreetingKind.Name, (code, ms) => answers.Add(code));
                Take(answers);
                Assert.Empty(errors);
            });
        }

        [Fact]
        public void TheOtherMailboxesUnheardCountFollowsTheirMessages()
        {
            int nChanges = 0;
            EventHandler onChange = (sender, e) => nChanges++;
            VoiceMail.TotalWGUnheardCountChanged += onChange;
            try
            {
                VoiceMail.SetMessagesHeard("2001", new[] { "m2001-1" }, true);
                Assert.True(Until(() => VoiceMail.TotalWGUnheardMsg == 0));
                Assert.Equal(1, nChanges);
            }
            finally
            {
                VoiceMail.SetMessagesHeard("2001", new[] { "m2001-1" }, false);
                Assert.True(Until(() => VoiceMail.TotalWGUnheardMsg == 1));
                VoiceMail.TotalWGUnheardCountChanged -= onChange;
            }
        }
        #endregion
    }
}

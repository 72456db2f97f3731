using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Telephony;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Definitions;
using EvroTro.PCM.BCA;
using EvroTro.PCM.Interop.Tapi;
using EvroTro.PCM.Utils;
using Jayrock.Json;
using Xunit;
using static EvroTro.Tests.PCMSession;
using Event = EvroTro.CAS.Connection.CASConnectionEventArgs.CASConnectionEvent;

namespace EvroTro.Tests
{
    /// <summary>
    /// The call jobs of the PCM library's example, run in the shared session (alice at extension 1001) against the
    /// CAS stand-in's phones; the other party is bob (1002) at his phone, a plain CAS client; outside numbers answer
    /// at once. Each test hangs up the calls it made.
    /// </summary>
    [Collection("CAS")]
    public class CallsTests
    {
        private const string Own = "1001";
        private const string Outside = "+14085550142";

        public CallsTests()
        {
            Assert.NotNull(PCMSession.Client);
        }

        private static PCMTapi Tapi => PCMTapi.Instance;

        private static List<CallData> CallsOn(string sExt)
        {
            List<CallData> calls = new List<CallData>();
            Tapi.GetCalls(sExt, (sender, e) => calls.Add((CallData)e.CallData.Clone()));
            return calls;
        }

        private static CallData AliceCall(string sParty) => CallsOn(Own).FirstOrDefault(cd => cd.Parties.Any(p => p.ConnectedNumber == sParty));

        /// <summary>
        /// Runs a test with bob at his phone, then hangs up every call alice and bob are on.
        /// </summary>
        private static void WithBob(Action<Bob> test)
        {
            using (Bob bob = new Bob())
            {
                try
                {
                    test(bob);
                }
                finally
                {
                    foreach (CallData cd in CallsOn(Own))
                    {
                        Tapi.DropCall(cd.Guid);
                    }
                    bob.HangUpAll();
                    Assert.True(Until(() => CallsOn(Own).Count == 0));
                }
            }
        }

        /// <summary>
        /// Bob's call ringing on alice's phone.
        /// </summary>
        private static void RingAlice(Bob bob)
        {
            bob.Call(Own);
            Assert.True(Until(() => AliceCall("1002") != null));
        }

        /// <summary>
        /// Alice in a call with bob, which bob made and alice answered.
        /// </summary>
        private static void Connect(Bob bob)
        {
            RingAlice(bob);
            Tapi.AnswerCall(AliceCall("1002").Guid);
            Assert.True(Until(() => bob.State() == (int)CallState.Connected && AliceCall("1002").CallState == CallState.Connected));
        }

        private static BCAPositionData SalesLine => BCAMonController.Instance.Model.First(p => p.ItemID == 1);

        /// <summary>
        /// Bob's call ringing on the bridged call appearance "Sales line" (3100), which alice monitors.
        /// </summary>
        private static void RingSalesLine(Bob bob)
        {
            bob.Call("3100");
            Assert.True(Until(() => SalesLine.Call != null));
        }

        /// <summary>
        /// Bob at his phone: a plain CAS client signed in as bob, that asks for his calls and acts on them as his
        /// phone's user does, and records the telephony events of his extension.
        /// </summary>
        internal sealed class Bob : IDisposable
        {
            private readonly Recorder m_recorder = new Recorder();
            private readonly CASClient m_client = new CASClient("Tests", false);

            public Bob()
            {
                m_client.CASConnectionEvent += m_recorder.OnConnectionEvent;
                m_client.AddEventSink(m_recorder);
                m_client.Login(CASServerFixture.User("bob", "bob-secret"));
                Assert.NotNull(m_recorder.WaitFor(Event.LoginSuccess));
                Assert.True(m_client.SetSubscriptionSync(m_recorder, new List<CASSubscription> { new CASSubscription("tel", "call.control") }).Success);
            }

            public BlockingCollection<ICASEvent> Events => m_recorder.Events;

            public JsonObject Send(string sJson)
            {
                ICASResponse response = m_client.SendRequest(sJson, CASRequestFlags.None, null);
                Assert.True(response.Success);
                return JsonUtilities.ParseJsonObject(response.JsonStr);
            }

            public List<JsonObject> Calls() => ((JsonArray)Send(CASTelephony.GetCallsJson())["calls"]).Cast<JsonObject>().ToList();

            /// <summary>
            /// The state of bob's first call (0 if he has none).
            /// </summary>
            public int State() => Calls().Select(jo => JsonUtilities.JInt((JsonObject)jo["state"], "state")).FirstOrDefault();

            public JsonObject Info() => (JsonObject)Calls().First()["info"];

            public void Call(string sNumber) => Send(CASTelephony.GetMakeCallJson(sNumber, null, 0, false));

            /// <summary>
            /// Hangs up bob's calls (those that end meanwhile are refused, and that's all right).
            /// </summary>
            public void HangUpAll()
            {
                foreach (JsonObject joCall in Calls())
                {
                    m_client.SendRequest(CASTelephony.GetDropCallJson((string)joCall["call-id"]), CASRequestFlags.None, null);
                }
            }

            public void Dispose()
            {
                m_client.RemoveEventSink(m_recorder);
                m_client.LogoutAndDisconnectSync();
            }
        }

        #region The jobs
        [Fact]
        public void CallsListsTheCallsOnThePhone()
        {
            WithBob(bob =>
            {
                RingAlice(bob);

                Assert.Contains("1001 in: Call state offering with Bob Baker - 1002", Run("calls"));
            });
        }

        [Fact]
        public void CallReachesTheCalleeAndTellsTheCallerOfTheAnswer()
        {
            WithBob(bob =>
            {
                Assert.Contains("1001 out: Call state ringback with Bob Baker - 1002", Run("call", "1002"));

                ICASEvent evt;
                Assert.True(bob.Events.TryTake(out evt, TimeSpan.FromSeconds(20)));
                JsonObject joCall = (JsonObject)JsonUtilities.ParseJsonObject(evt.JsonStr)["call"];
                Assert.Equal("call-changed-evt", evt.Message);
                Assert.Equal("1002", joCall["ext"]);
                Assert.Equal((int)CallState.Offering, JsonUtilities.JInt((JsonObject)joCall["state"], "state"));
                Assert.Equal("Alice Archer", ((JsonObject)joCall["info"])["conn-name"]);

                bob.Send(CASTelephony.GetAnswerCallJson((string)joCall["call-id"]));
                Assert.True(Until(() => AliceCall("1002") != null && AliceCall("1002").CallState == CallState.Connected));
            });
        }

        [Fact]
        public void VideoCallAnsweredWithVideoConnectsBothWithVideo()
        {
            WithBob(bob =>
            {
                System.Threading.Tasks.Task<JsonObject> answered = System.Threading.Tasks.Task.Run(() =>
                {
                    ICASEvent evt;
                    while (bob.Events.TryTake(out evt, TimeSpan.FromSeconds(20)))
                    {
                        if (evt.Message == "video-requested-evt")
                        {
                            JsonObject joOffer = JsonUtilities.ParseJsonObject(evt.JsonStr);
                            bob.Send(CASTelephony.GetAnswerVideoCallJson((string)joOffer["call-id"], VideoSDPPacket.Create("bob", "1002", "127.0.0.1", 0, 0).SDP));
                            return joOffer;
                        }
                    }
                    return null;
                });

                string sOutput = Run("video-call", "1002");

                Assert.True(true.Equals(answered.Result["incoming"]));
                Assert.Equal("sip:alice@" + UserConfig.Instance.ClientIPAddress, new VideoSDPPacket((string)answered.Result["video-sdp"]).Uri);
                Assert.Contains("1001 out: Call state connected with Bob Baker - 1002 [video]", sOutput);
                Assert.Contains("video accepted: sip:bob@127.0.0.1 (1002), H264 payload 97 on port 10000", sOutput);
                Assert.Equal((ulong)CallFlags.VideoSIPHandshakeComplete, JsonUtilities.JULong(bob.Info(), "flags") & (ulong)CallFlags.VideoSIPHandshakeComplete);
            });
        }

        [Fact]
        public void VideoAnswerTellsTheVideoItBroughtThoughTheCallerEndsItAtOnce()
        {
            WithBob(bob =>
            {
                // Once alice's job waits, bob calls with video, and ends the video as soon as it is accepted, as the
                // server does when a consulted transfer on video completes.
                System.Threading.Tasks.Task ended = System.Threading.Tasks.Task.Run(() =>
                {
                    System.Threading.Thread.Sleep(1000);
                    bob.Send(CASTelephony.GetMakeVideoCallJson(Own, null, VideoSDPPacket.Create("bob", "1002", "127.0.0.1", 0, 0).SDP, false));
                    ICASEvent evt;
                    while (bob.Events.TryTake(out evt, TimeSpan.FromSeconds(20)) && evt.Message != "video-accepted-evt")
                    {
                    }
                    bob.Send(CASTelephony.GetSendVideoTerminateJson((string)JsonUtilities.ParseJsonObject(evt.JsonStr)["call-id"]));
                });

                string sOutput = Run("video-answer", "1002");

                ended.Wait();
                Assert.Contains("1001 in: Call state connected with Bob Baker - 1002 [video]", sOutput);
            });
        }

        [Fact]
        public void AnswerConnectsBothParties()
        {
            WithBob(bob =>
            {
                bob.Call(Own);

                Assert.Contains("1001 in: Call state connected with Bob Baker - 1002", Run("answer", "1002"));
                Assert.Equal((int)CallState.Connected, bob.State());
            });
        }

        [Fact]
        public void DropEndsTheCallForBothParties()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("dropped the call with Bob Baker - 1002", Run("drop", "1002"));
                Assert.Empty(CallsOn(Own));
                Assert.Empty(bob.Calls());
            });
        }

        [Fact]
        public void HoldLeavesTheOtherPartyOnRemoteHold()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("Call state on hold with Bob Baker - 1002", Run("hold", "1002"));
                Assert.Equal((int)CallState.RemoteHold, bob.State());
            });
        }

        [Fact]
        public void UnholdTakesTheHeldCallBack()
        {
            WithBob(bob =>
            {
                Connect(bob);
                Tapi.HoldCall(AliceCall("1002").Guid);
                Assert.True(Until(() => AliceCall("1002").CallState == CallState.OnHold));

                Assert.Contains("Call state connected with Bob Baker - 1002", Run("unhold", "1002"));
                Assert.Equal((int)CallState.Connected, bob.State());
            });
        }

        [Fact]
        public void TransferHandsTheCallOn()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("transferred the call with Bob Baker - 1002 to " + Outside, Run("transfer", "1002", Outside));
                Assert.Equal(Outside, bob.Info()["conn-num"]);
                Assert.Equal((int)CallState.Connected, bob.State());
            });
        }

        [Fact]
        public void TransferAfterConsultingHandsTheCallToTheConsulted()
        {
            WithBob(bob =>
            {
                Connect(bob);

                string sOutput = Run("transfer", "1002", Outside, "consult");

                Assert.Contains("consulting: 1001 out: Call state connected with " + Outside, sOutput);
                Assert.Contains("transferred the call with Bob Baker - 1002 to " + Outside, sOutput);
                Assert.Empty(CallsOn(Own));
                Assert.Equal(Outside, bob.Info()["conn-num"]);
            });
        }

        [Fact]
        public void ConferenceBringsAThirdPartyIn()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("Call state conferenced with Bob Baker - 1002, " + Outside, Run("conference", "1002", Outside));
                Assert.Equal((int)CallState.Conferenced, bob.State());
            });
        }

        [Fact]
        public void ConferenceAfterConsultingJoinsTheCalls()
        {
            WithBob(bob =>
            {
                Connect(bob);

                string sOutput = Run("conference", "1002", Outside, "consult");

                Assert.Contains("consulting: 1001 out: Call state connected with " + Outside, sOutput);
                Assert.Contains("Call state conferenced with Bob Baker - 1002, " + Outside, sOutput);
                Assert.Single(CallsOn(Own));
            });
        }

        [Fact]
        public void ParkPutsTheCallOnAnotherExtension()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("parked the call with Bob Baker - 1002 on 1004", Run("park", "1002", "1004"));
                Assert.Empty(CallsOn(Own));
                Assert.Equal("1004", bob.Info()["conn-num"]);
                Assert.Equal((int)CallState.RemoteHold, bob.State());
            });
        }

        [Fact]
        public void UnparkTakesTheParkedCall()
        {
            WithBob(bob =>
            {
                Connect(bob);
                Tapi.Park(AliceCall("1002").Guid, "1004");
                Assert.True(Until(() => CallsOn(Own).Count == 0));

                Assert.Contains("1001 in: Call state connected with Bob Baker - 1002 [taken from 1004]", Run("unpark", "1004"));
                Assert.Equal((int)CallState.Connected, bob.State());
            });
        }

        [Fact]
        public void PickupAnswersACallThatRingsElsewhere()
        {
            WithBob(bob =>
            {
                bob.Call("1004");

                Assert.Contains("1001 in: Call state connected with Bob Baker - 1002 [taken from 1004]", Run("pickup", "1004"));
                Assert.Equal("1001", bob.Info()["conn-num"]);
            });
        }

        [Fact]
        public void RecordRecordsTheCallUntilStopped()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("[recorded by 1001]", Run("record", "1002"));
                Assert.Equal("1001", bob.Info()["recorded-by"]);
                Assert.DoesNotContain("recorded", Run("record", "1002", "stop"));
            });
        }

        [Fact]
        public void MuteMutesTheCall()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("[muted]", Run("mute", "1002"));
                Assert.True(AliceCall("1002").ActionsIsAllowed(CallAction.Unmute));
                Assert.DoesNotContain("muted", Run("mute", "1002", "off"));
            });
        }

        [Fact]
        public void DigitsAreSentOnTheConnectedCall()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("sent 1234# to Bob Baker - 1002", Run("digits", "1234#"));
            });
        }

        [Fact]
        public void AccountCodeIsCheckedAgainstTheAccountCodes()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("account code 100-200 Marketing (Valid)", Run("set-acct-code", "1002", "100200"));
                Assert.Contains("account code 555  (Invalid)", Run("set-acct-code", "1002", "555"));
            });
        }

        [Fact]
        public void CallNoteIsSetOnTheWholeCall()
        {
            WithBob(bob =>
            {
                Connect(bob);

                Assert.Contains("[note \"budget review\"]", Run("set-call-note", "1002", "budget review"));
                Assert.Equal("budget review", bob.Info()["note"]);
            });
        }

        [Fact]
        public void DeviceTellsThePhonesStatus()
        {
            WithBob(bob =>
            {
                Connect(bob);
                Assert.True(Until(() => Tapi.PhoneData.STPhoneState == EvrotroPhoneState.Established));

                string sOutput = Run("device");

                Assert.Contains("extension 1001: online, IP560", sOutput);
                Assert.Contains("assigned: PrimaryPhone (IP560 in office 1.12)", sOutput);
                Assert.Contains("state: Evrotro phone state established, off hook", sOutput);
                Assert.Contains("unheard messages: " + VoiceMailStorage.Instance.Items.OfType<VoiceMessage>().Count(m => m.MailboxID == Own && !m.IsHeard && m.Folder != VoiceMailFolder.Deleted), sOutput);
                Assert.Contains("RecordSelf", sOutput);
            });
        }

        [Fact]
        public void AssignMovesTheExtensionToAnotherPhone()
        {
            try
            {
                Assert.Contains("assigned to External (+14085550100)", Run("assign", "external", "+14085550100", "Home office"));
                Assert.Equal("Home office", Tapi.PhoneData.OAELabel);
                Assert.Contains("assigned to SoftPhone (SP-1001)", Run("assign", "softphone", "SP-1001"));
                Assert.True(Tapi.PhoneData.IsSoftPhone);
            }
            finally
            {
                Assert.Contains("assigned to PrimaryPhone (IP560 in office 1.12)", Run("assign", "primary"));
            }
        }

        [Fact]
        public void MonitorShowsAnotherExtensionsCalls()
        {
            WithBob(bob =>
            {
                bob.Call(Outside);

                string sOutput = Run("monitor", "1002", "1");

                Assert.Contains("calls seen on 1002: 1", sOutput);
                Assert.Contains("1002 out: Call state connected with " + Outside, sOutput);
            });
        }

        [Fact]
        public void BCAListsThePositionsAndTheirCalls()
        {
            WithBob(bob =>
            {
                RingSalesLine(bob);

                string sOutput = Run("bca");

                Assert.Contains("1 Sales line (3100:1): 3100 in: Call state offering with Bob Baker - 1002, may Retrieve", sOutput);
                Assert.Contains("2 Front desk (3101:1): idle", sOutput);
            });
        }

        [Fact]
        public void BCANoteIsSetOnThePositionsCall()
        {
            WithBob(bob =>
            {
                RingSalesLine(bob);

                Assert.Contains("1 Sales line: note \"new lead\"", Run("bca-note", "1", "new lead"));
                Assert.Equal("new lead", bob.Info()["note"]);
            });
        }

        [Fact]
        public void BCARetrieveAnswersThePositionsCall()
        {
            WithBob(bob =>
            {
                RingSalesLine(bob);

                Assert.Contains("1001 in: Call state connected with Bob Baker - 1002 [taken from 3100]", Run("bca-retrieve", "1"));
                Assert.True(Until(() => SalesLine.Call == null));
                Assert.Equal("1001", bob.Info()["conn-num"]);
            });
        }
        #endregion

        #region Rules and errors
        [Fact]
        public void CallingANumberThatReachesNothingIsRefused()
        {
            Assert.Contains("refused: LINEERR INVALADDRESS", Run("call", "1099"));
            Assert.Empty(CallsOn(Own));
        }

        [Fact]
        public void AnActionTheCallsStateDoesNotAllowIsRefusedOnThatCall()
        {
            WithBob(bob =>
            {
                Run("call", "1002");
                CallData ringing = AliceCall("1002");
                Assert.False(ringing.ActionsIsAllowed(CallAction.Hold));

                Assert.Contains("refused: PCM action hold: LINEERR INVALCALLSTATE", Run("hold", "1002"));
                Assert.True(Until(() => AliceCall("1002").Errors.Length == 1));
                Assert.Equal("PCM action hold", AliceCall("1002").Errors[0].Action);
                Assert.Equal(CallState.Ringback, AliceCall("1002").CallState);
            });
        }

        [Fact]
        public void DroppingACallThatHasEndedRaisesNoError()
        {
            Run("call", Outside);
            CallData cd = AliceCall(Outside);
            Run("drop", Outside);
            BlockingCollection<CallGenerationErrorEventArgs> errors = new BlockingCollection<CallGenerationErrorEventArgs>();
            CallGenerationErrorEventHandler onError = (sender, e) => errors.Add(e);
            Tapi.CallGenerationErrorEvent += onError;
            try
            {
                Tapi.DropCall(cd.Guid);

                CallGenerationErrorEventArgs error;
                Assert.False(errors.TryTake(out error, TimeSpan.FromSeconds(2)));
            }
            finally
            {
                Tapi.CallGenerationErrorEvent -= onError;
            }
        }

        [Fact]
        public void AssigningToSomethingNotAnOutsideNumberFails()
        {
            Assert.Contains("not assigned to External", Run("assign", "external", "1002"));
            Assert.Equal(PhoneAssignment.PrimaryPhone, Tapi.PhoneData.CurrentPhoneAssignment);
        }

        [Fact]
        public void MonitoringEndsWithTheMonitoredCallsForgotten()
        {
            WithBob(bob =>
            {
                bob.Call(Outside);
                Run("monitor", "1002", "1");

                Assert.True(Until(() => CallsOn("1002").Count == 0));
                bob.HangUpAll();
                bob.Call(Outside);
                System.Threading.Thread.Sleep(1000);
                Assert.Empty(CallsOn("1002"));
            });
        }

        [Fact]
        public void ACallThatRangUnansweredCountsAsMissed()
        {
            WithBob(bob =>
            {
                uint nMissed = Tapi.PhoneData.MissedCallCount;
                RingAlice(bob);

                bob.HangUpAll();

                Assert.True(Until(() => Tapi.PhoneData.MissedCallCount == nMissed + 1));
                Assert.Empty(CallsOn(Own));
            });
        }
        #endregion
    }
}

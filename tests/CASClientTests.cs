using System;
using System.Collections.Generic;
using System.Linq;
using EvroTro.ABCConnect;
using EvroTro.ABCConnect.Utils;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.IM;
using EvroTro.CAS.Connection;
using Xunit;
using Event = EvroTro.CAS.Connection.CASConnectionEventArgs.CASConnectionEvent;

namespace EvroTro.Tests
{
    [Collection("CAS")]
    public class CASClientTests
    {
        private static CASClient LogIn(string sUser, string sPassword, Recorder recorder)
        {
            CASClient client = new CASClient("Tests", false);
            client.CASConnectionEvent += recorder.OnConnectionEvent;
            client.AddEventSink(recorder);
            client.Login(CASServerFixture.User(sUser, sPassword));
            return client;
        }

        [Fact]
        public void LogsInAndOut()
        {
            Recorder recorder = new Recorder();
            CASClient client = LogIn("alice", "alice-secret", recorder);

            CASConnectionEventArgs e = recorder.WaitFor(Event.LoginSuccess, Event.LoginFailure);
            Assert.Equal(Event.LoginSuccess, e.Event);
            Assert.Equal(client.CASSessionID, e.Data);
            Assert.Equal(CASClient.CASClientState.Connected, client.ClientState);
            Assert.Equal("alice", client.SessionUserName);
            Assert.Equal("1001", client.SessionUserDN);
            Assert.Equal(CASServerFixture.Host, client.LogonServer);

            client.LogoutAndDisconnectSync();
            Assert.NotNull(recorder.WaitFor(Event.Logout));
            Assert.False(client.LoggedIn);
            Assert.Equal(CASRequestStatus.RequestNotSentUserNotLoggedIn, client.SendRequest(CASIM.GetIMStatusJson(), CASRequestFlags.None, null).CASRequestStatus);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Recorder recorder = new Recorder();
            CASClient client = LogIn("alice", "wrong", recorder);

            CASConnectionEventArgs e = recorder.WaitFor(Event.LoginSuccess, Event.LoginFailure);
            Assert.Equal(Event.LoginFailure, e.Event);
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, e.HttpStatusCode);
            Assert.Equal(CASClient.CASClientState.Disconnected, client.ClientState);
        }

        [Fact]
        public void PostsRequestsAloneAndInABatch()
        {
            Recorder recorder = new Recorder();
            CASClient client = LogIn("alice", "alice-secret", recorder);
            Assert.NotNull(recorder.WaitFor(Event.LoginSuccess));

            var responses = new System.Collections.Concurrent.BlockingCollection<ICASResponse>();
            client.PostRequest(CASIM.GetIMStatusJson(), (response, context) => { Assert.Equal("context", context); responses.Add(response); }, "context");
            ICASResponse single;
            Assert.True(responses.TryTake(out single, TimeSpan.FromSeconds(20)));
            Assert.True(single.Success);
            Assert.Equal("available", JsonUtilities.ParseJsonObject(single.JsonStr).JString("status"));

            var batches = new System.Collections.Concurrent.BlockingCollection<ICASResponse[]>();
            client.PostBatchRequest(new[] { CASIM.GetIMStatusJson(), CASIM.GetIMSettingsJson() }, (batch, context) => batches.Add(batch));
            ICASResponse[] both;
            Assert.True(batches.TryTake(out both, TimeSpan.FromSeconds(20)));
            Assert.Equal(2, both.Length);
            Assert.True(both[0].Success);
            Assert.Equal("get-self-status", both[0].Message);
            Assert.False(both[1].Success);

            client.LogoutAndDisconnectSync();
        }

        [Fact]
        public void ABatchQueuedBehindOtherRequestsIsAnsweredInItsPlace()
        {
            Recorder recorder = new Recorder();
            CASClient client = LogIn("alice", "alice-secret", recorder);
            Assert.NotNull(recorder.WaitFor(Event.LoginSuccess));

            // Batches posted as the library posts its lookups, at once from several threads: while the first waits for its
            // answer, the others are queued and go out as one batch that holds them.
            var batches = new System.Collections.Concurrent.BlockingCollection<ICASResponse>();
            using (var start = new System.Threading.Barrier(6))
            {
                System.Threading.Tasks.Task.WaitAll(Enumerable.Range(0, 6).Select(i => System.Threading.Tasks.Task.Run(() =>
                {
                    start.SignalAndWait();
                    client.PostRequest(CASConnectionUtils.MakeBatchRequestString(new[] { CASIM.GetIMStatusJson(), CASIM.GetIMStatusJson() }),
                        (response, context) => batches.Add(response));
                })).ToArray());
            }

            Assert.True(PCMSession.Until(() => batches.Count == 6));
            Assert.All(batches, batch => Assert.Equal(new[] { true, true }, batch.MultipleResponses.Select(r => r.Success)));
            client.LogoutAndDisconnectSync();
        }

        [Fact]
        public void ASessionTheServerRefusesIsToldBeforeTheLoginFails()
        {
            Recorder recorder = new Recorder();
            CASClient client = LogIn("zoe", "zoe-secret", recorder);

            Assert.Equal(Event.LoginFailureCASRefusedNewSession, recorder.WaitFor(Event.LoginSuccess, Event.LoginFailure, Event.LoginFailureCASRefusedNewSession).Event);
            Assert.NotNull(recorder.WaitFor(Event.LoginFailure));
            Assert.Equal(CASClient.CASClientState.Disconnected, client.ClientState);
        }

        [Fact]
        public void SubscribedSinkReceivesTheEventsRequestsCause()
        {
            Recorder recorder = new Recorder();
            CASClient client = LogIn("alice", "alice-secret", recorder);
            Assert.NotNull(recorder.WaitFor(Event.LoginSuccess));

            Assert.True(client.SetSubscriptionSync(recorder, new List<CASSubscription> { new CASSubscription("im") }).Success);
            Assert.True(client.SendRequest(CASIM.GetSaveStatusNoteJson("in a meeting"), CASRequestFlags.None, null).Success);

            ICASEvent evt;
            Assert.True(recorder.Events.TryTake(out evt, TimeSpan.FromSeconds(20)));
            Assert.Equal("status-note-changed", evt.Message);
            Assert.Equal("in a meeting", JsonUtilities.ParseJsonObject(evt.JsonStr).JString("status-note"));

            client.RemoveEventSink(recorder);
            client.LogoutAndDisconnectSync();
        }

        [Fact]
        public void AuthenticatorRenewsATicket()
        {
            var responses = new System.Collections.Concurrent.BlockingCollection<ABCResponse>();
            ABCConnection abc = new ABCConnection("Tests");
            AuthenticateRequestParams authParams = new AuthenticateRequestParams(AuthMode.Standard, RequestMethod.PostJson, CASServerFixture.Host,
                false, false, "alice", "alice-secret", null, false, "600", false);
            abc.Authenticate(authParams, (response, context) => responses.Add(response));
            ABCResponse auth;
            Assert.True(responses.TryTake(out auth, TimeSpan.FromSeconds(20)));

            abc.RenewTicket(authParams, auth.JsonObj, (response, context) => responses.Add(response));
            ABCResponse renewed;
            Assert.True(responses.TryTake(out renewed, TimeSpan.FromSeconds(20)));
            Assert.False(renewed.ExceptionOccurred);
            Assert.True(ABCUtils.IsTicketPayloadValid(((Jayrock.Json.JsonObject)renewed.JsonObj["payload"]).ToString()));
        }

        [Fact]
        public void SessionEndsWhenTheTicketCanNoLongerBeRenewed()
        {
            Recorder recorder = new Recorder();
            CASClient client = LogIn("carol", "carol-secret", recorder);
            Assert.NotNull(recorder.WaitFor(Event.LoginSuccess));

            Assert.NotNull(recorder.WaitFor(Event.SessionEnd));
            Assert.False(client.LoggedIn);
        }
    }
}

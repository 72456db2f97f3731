using System;
using EvroTro.CAS.Api.IM;
using EvroTro.CAS.Connection;
using EvroTro.CAS.Connection.Hosting;
using Xunit;
using Event = EvroTro.CAS.Connection.CASConnectionEventArgs.CASConnectionEvent;

namespace EvroTro.Tests
{
    /// <summary>
    /// An add-in's side of the shared connection: its own CASSharedClient, in its own application domain,
    /// reaching the connection that the host publishes over IPC.
    /// </summary>
    public class SharedConnectionUser : MarshalByRefObject
    {
        private readonly Recorder m_recorder = new Recorder();

        public bool Connect()
        {
            var available = new System.Collections.Concurrent.BlockingCollection<bool>();
            CASSharedClient.Instance.HostType = HostType.Ipc;
            CASSharedClient.Instance.CASConnectionEvent += m_recorder.OnConnectionEvent;
            CASSharedClient.Instance.WaitForIpcHostAvailAsync(10, available.Add);
            return available.Take() && CASSharedClient.Instance.AddEventSink(m_recorder);
        }

        public void Login(CASUserConnectionParams ccp)
        {
            CASSharedClient.Instance.Login(ccp);
        }

        public bool WaitForLogin()
        {
            return m_recorder.WaitFor(Event.LoginSuccess) != null && CASSharedClient.Instance.LoggedIn;
        }

        public bool WaitForLogout()
        {
            return m_recorder.WaitFor(Event.Logout) != null;
        }

        public string SendRequest(string sRequest)
        {
            ICASResponse response = CASSharedClient.Instance.SendRequest(sRequest);
            return response.Success ? response.JsonStr : null;
        }

        public void Disconnect()
        {
            CASSharedClient.Instance.RemoveEventSink(m_recorder);
        }
    }

    [Collection("CAS")]
    public class CASSharedClientTests
    {
        [Fact]
        public void AddInsShareTheHostedConnection()
        {
            IpcHost.InitializeIpcService();
            AppDomain first = AppDomain.CreateDomain("first add-in", null, AppDomain.CurrentDomain.SetupInformation);
            AppDomain second = AppDomain.CreateDomain("second add-in", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var logsIn = (SharedConnectionUser)first.CreateInstanceAndUnwrap(typeof(SharedConnectionUser).Assembly.FullName, typeof(SharedConnectionUser).FullName);
                var joins = (SharedConnectionUser)second.CreateInstanceAndUnwrap(typeof(SharedConnectionUser).Assembly.FullName, typeof(SharedConnectionUser).FullName);

                Assert.True(logsIn.Connect());
                logsIn.Login(CASServerFixture.User("bob", "bob-secret"));
                Assert.True(logsIn.WaitForLogin());

                Assert.True(joins.Connect());
                Assert.True(joins.WaitForLogin());
                Assert.Contains("\"status\":\"available\"", joins.SendRequest(CASIM.GetIMStatusJson()));

                joins.Disconnect();
                logsIn.Disconnect();
            }
            finally
            {
                AppDomain.Unload(first);
                AppDomain.Unload(second);
                IpcHost.UninitializeService();
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.IO;
using EvroTro.CAS.Connection;
using Xunit;

namespace EvroTro.Tests
{
    /// <summary>
    /// The CAS stand-in, started once on this machine with the data it ships with.
    /// </summary>
    public sealed class CASServerFixture : IDisposable
    {
        public const string Host = "localhost";

        private readonly CASServer.StandInServer m_server =
            new CASServer.StandInServer(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cas-data.json")), Host);

        public CASServerFixture()
        {
            m_server.Start();
        }

        public void Dispose()
        {
            m_server.Dispose();
        }

        public static CASUserConnectionParams User(string sName, string sPassword)
        {
            return new CASUserConnectionParams(Host, 5447, sName, sPassword, null, false);
        }
    }

    [CollectionDefinition("CAS")]
    public class CASCollection : ICollectionFixture<CASServerFixture>
    {
    }

    /// <summary>
    /// Collects the connection events and the CAS events a client raises.
    /// </summary>
    public class Recorder : CASEventSink
    {
        public readonly BlockingCollection<CASConnectionEventArgs> Connection = new BlockingCollection<CASConnectionEventArgs>();
        public readonly BlockingCollection<ICASEvent> Events = new BlockingCollection<ICASEvent>();

        public void OnConnectionEvent(object sender, CASConnectionEventArgs e)
        {
            Connection.Add(e);
        }

        public override void OnProcessEvent(ICASEvent evt)
        {
            Events.Add(evt);
        }

        /// <summary>
        /// The first of the given connection events to arrive within 20 seconds; null if none does.
        /// </summary>
        public CASConnectionEventArgs WaitFor(params CASConnectionEventArgs.CASConnectionEvent[] events)
        {
            CASConnectionEventArgs e;
            while (Connection.TryTake(out e, TimeSpan.FromSeconds(20)))
            {
                if (Array.IndexOf(events, e.Event) >= 0)
                {
                    return e;
                }
            }
            return null;
        }
    }
}

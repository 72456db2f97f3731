using System;
using System.IO;
using EvroTro.Tracing;
using Microsoft.Win32;
using Xunit;

namespace EvroTro.Tests
{
    public class TracingTests : IDisposable
    {
        private const string ClientKey = @"HKEY_CURRENT_USER\Software\EvroTro\Client";
        private static readonly string LogFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Elderix\\Logs";
        private readonly object m_savedDebugLevel = Registry.GetValue(ClientKey, "DebugLvl", null);
        private readonly string prefix = "TracingTest" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(LogFolder, prefix + "*"))
            {
                File.Delete(file);
            }
            if (m_savedDebugLevel != null)
            {
                Registry.SetValue(ClientKey, "DebugLvl", m_savedDebugLevel);
            }
        }

        [Fact]
        public void TracesWithTheDebugFlagsIntoTheDailyLog()
        {
            ShoreTrace.StartLogging(prefix);
            ShoreTrace.DebugFlags = ShoreTrace.Flags.VoiceMail;
            ShoreTrace.TraceLn("plain message");
            ShoreTrace.TraceLn(ShoreTrace.Flags.kTechnical, "voicemail message");
            ShoreTrace.TraceLn(ShoreTrace.Flags.VideoCall, "video message");
            ShoreTrace.StopLogging();
            ShoreTrace.TraceLn("after stop");

            Assert.Equal(ShoreTrace.Flags.VoiceMail, ShoreTrace.DebugFlags);
            string log = File.ReadAllText(Path.Combine(LogFolder, prefix + DateTime.Now.ToString("-yyMMdd") + ".log"));
            Assert.Contains("~~~~~~~~~~~~Logfile begin~~~~~~~~~~~~", log);
            Assert.Contains("Running under terminal services: NO", log);
            Assert.Contains("plain message", log);
            Assert.Contains("voicemail message", log);
            Assert.DoesNotContain("video message", log);
            Assert.Contains("~~~~~~~~~~~~Logfile closed~~~~~~~~~~~~", log);
            Assert.DoesNotContain("after stop", log);
        }

        [Fact]
        public void StartLoggingRemovesLogsPastTheRetentionPeriod()
        {
            Directory.CreateDirectory(LogFolder);
            string stale = Path.Combine(LogFolder, prefix + "-old.log");
            string recent = Path.Combine(LogFolder, prefix + "-recent.log");
            File.WriteAllText(stale, "");
            File.WriteAllText(recent, "");
            File.SetLastWriteTime(stale, DateTime.Now.AddDays(-8));
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-6));

            ShoreTrace.StartLogging(prefix);
            ShoreTrace.StopLogging();

            Assert.False(File.Exists(stale));
            Assert.True(File.Exists(recent));
        }
    }
}

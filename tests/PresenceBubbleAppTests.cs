using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.Telephony;
using EvroTro.CAS.Connection;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Xunit;

namespace EvroTro.Tests
{
    /// <summary>
    /// PresenceBubbleApp run as a program, as alice (extension 1001), against the CAS stand-in, with the Office
    /// presence adapter's stand-in playing Office: the tests write its script and read its record.
    /// </summary>
    [Collection("CAS")]
    public class PresenceBubbleAppTests
    {
        private const string Carol = "carol@im.evrotro.example";
        private const string Bob = "bob@im.evrotro.example";

        [Fact]
        public void LoginChecksTheClientVersionAndReportsARequiredUpgrade()
        {
            // A CAS server of its own, on another address of this machine, that requires a newer client of this type.
            const string sServer = "127.0.0.2";
            JsonObject data = (JsonObject)JsonConvert.Import(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cas-data.json")));
            JsonObject clients = (JsonObject)((JsonObject)((JsonObject)data["settings"])["server-version"])["clients"];
            ((JsonObject)clients["1"]).Put("minimum", "99.0.0.0");
            using (CASServer.StandInServer server = new CASServer.StandInServer(data.ToString(), sServer))
            using (PresenceRun run = new PresenceRun(sServer))
            {
                server.Start();
                run.Start("alice-secret");

                Assert.Contains("\"upgrade-requirement\":3", run.WaitForLog("[MainForm] UpgradeSoftwareCheck ERROR - version=1.0.0.0 "));
            }
        }

        [Fact]
        public void TwoContactsAreResolvedByTheirIMAddresses()
        {
            using (PresenceRun run = new PresenceRun())
            {
                run.Start("alice-secret", "GetContact " + Carol, "GetContact " + Bob);

                Assert.Contains("sName=" + Carol + ";", run.WaitForRecord("GetContact " + Carol + " returned:"));
                string sCarol = run.WaitForRecord("UpdateContactInfo: sEvroTroIMAddress=" + Carol + ";");
                string sBob = run.WaitForRecord("UpdateContactInfo: sEvroTroIMAddress=" + Bob + ";");
                Assert.Contains("sName=Carol Chen; sNote=; eStatus=DISPID_eMoffline; sExtension=1003;", sCarol);
                Assert.Contains("sName=Bob Baker; sNote=; eStatus=DISPID_eMoffline; sExtension=1002;", sBob);
            }
        }

        [Fact]
        public void PresenceChangesOnTheServerReachTheAdapter()
        {
            using (PresenceRun run = new PresenceRun())
            {
                run.Start("alice-secret", "GetContact " + Bob);
                string sBob = "UpdateContactStatus: sExt=1002; eUpdateFlags=3; eStatus=DISPID_eMonline; sNote=; fTagged=False";
                run.WaitForRecord(sBob);

                // A call on bob's phone changes his presence.
                using (CallsTests.Bob bob = new CallsTests.Bob())
                {
                    try
                    {
                        bob.Call("+14085550142");
                        run.WaitForRecord(sBob, 2);
                    }
                    finally
                    {
                        bob.HangUpAll();
                    }
                }
            }
        }

        [Fact]
        public void MakeCallCallsTheNumberAndTellsTheParent()
        {
            using (PresenceRun run = new PresenceRun())
            {
                run.Start("alice-secret", "MakeCall 1003 Carol Chen");
                try
                {
                    run.WaitForOutput("{\"action\":\"init-call\",\"payload\":\"\"}");
                    Assert.True(PCMSession.Until(() => AlicesCalls().Any(call => (string)((JsonObject)call["info"])["called-num"] == "1003")));
                }
                finally
                {
                    foreach (JsonObject call in AlicesCalls())
                    {
                        PCMSession.Client.SendRequest(CASTelephony.GetDropCallJson((string)call["call-id"]), CASRequestFlags.None, null);
                    }
                }
            }
        }

        [Fact]
        public void SendIMSendsTheAddressesToTheParent()
        {
            using (PresenceRun run = new PresenceRun())
            {
                run.Start("alice-secret", "SendIM " + Carol + " " + Bob);

                run.WaitForOutput("{\"action\":\"init-conversation\",\"payload\":\"" + Carol + ";" + Bob + "\"}");
            }
        }

        [Fact]
        public void ABadTokenEndsTheProgramWithTheExpiryCode()
        {
            using (PresenceRun run = new PresenceRun())
            {
                run.Start("not-alice-secret");
                Assert.Equal(100, run.WaitForExit());
            }
        }

        [Fact]
        public void ExitEndsTheProgramAndClearsUpAndRunning()
        {
            using (PresenceRun run = new PresenceRun())
            {
                run.Start("alice-secret");
                run.WaitForRecord("SetCommunicatorServiceProvider: set");
                Assert.Equal("2", run.UpAndRunning());

                run.Input("exit");
                Assert.Equal(1, run.WaitForExit());
                Assert.Equal("0", run.UpAndRunning());
            }
        }

        private static JsonObject[] AlicesCalls()
        {
            ICASResponse response = PCMSession.Client.SendRequest(CASTelephony.GetCallsJson(), CASRequestFlags.None, null);
            Assert.True(response.Success);
            return ((JsonArray)JsonUtilities.ParseJsonObject(response.JsonStr)["calls"]).Cast<JsonObject>().ToArray();
        }

        /// <summary>
        /// PresenceBubbleApp in a home of its own (its registry, its logs), with the adapter stand-in's script and
        /// record there; what it writes on standard output is kept.
        /// </summary>
        private sealed class PresenceRun : IDisposable
        {
            private readonly string m_sHome = Path.Combine(Path.GetTempPath(), "PresenceBubbleAppTests-" + Guid.NewGuid().ToString("N"));
            private readonly string m_sScript;
            private readonly string m_sRecord;
            private readonly BlockingCollection<string> m_output = new BlockingCollection<string>();
            private Process m_program;

            public PresenceRun(string sServer = CASServerFixture.Host)
            {
                Directory.CreateDirectory(m_sHome);
                m_sScript = Path.Combine(m_sHome, "script.txt");
                m_sRecord = Path.Combine(m_sHome, "record.txt");
                foreach (string[] setting in new[]
                {
                    new[] { "REG_SZ", "ServerName", sServer }, new[] { "REG_DWORD", "ServerPort", "5447" },
                    new[] { "REG_SZ", "UserName", "alice" },
                })
                {
                    Process.Start(Program("mono", "SybeRel.exe set " + string.Join(" ", setting))).WaitForExit();
                }
            }

            private ProcessStartInfo Program(string sFile, string sArguments)
            {
                ProcessStartInfo start = new ProcessStartInfo(sFile, sArguments)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                };
                start.EnvironmentVariables["HOME"] = m_sHome;
                start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(m_sHome, ".config");
                start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(m_sHome, ".local", "share");
                start.EnvironmentVariables["OFFICE_PRESENCE_SCRIPT"] = m_sScript;
                start.EnvironmentVariables["OFFICE_PRESENCE_RECORD"] = m_sRecord;
                return start;
            }

            /// <summary>
            /// Starts the program with a login action for the token; Office's first calls are the given script lines.
            /// </summary>
            public void Start(string sToken, params string[] asScript)
            {
                Office(asScript);
                string sArgument = "{\"action\":\"login\",\"userToken\":\"" + sToken + "\"}";
                m_program = Process.Start(Program("mono", "PresenceBubbleApp.exe \"" + sArgument.Replace("\"", "\\\"") + "\""));
                m_program.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data != null)
                    {
                        m_output.Add(e.Data);
                    }
                };
                m_program.BeginOutputReadLine();
            }

            /// <summary>
            /// Adds lines to the adapter stand-in's script: the calls Office makes next.
            /// </summary>
            public void Office(params string[] asLines)
            {
                File.AppendAllText(m_sScript, string.Concat(asLines.Select(s => s + "\n")));
            }

            /// <summary>
            /// Waits up to a minute for the given number of lines of the record that start so, and returns the last.
            /// </summary>
            public string WaitForRecord(string sStart, int nCount = 1)
            {
                for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(200))
                {
                    string[] asLines = File.Exists(m_sRecord) ? File.ReadAllLines(m_sRecord).Where(s => s.StartsWith(sStart, StringComparison.Ordinal)).ToArray() : new string[0];
                    if (asLines.Length >= nCount)
                    {
                        return asLines[nCount - 1];
                    }
                }
                Assert.Fail("no record starting " + sStart + " in:\n" + (File.Exists(m_sRecord) ? File.ReadAllText(m_sRecord) : ""));
                return null;
            }

            /// <summary>
            /// Waits up to a minute for a line of the program's log that holds the text, and returns it.
            /// </summary>
            public string WaitForLog(string sText)
            {
                string sLogs = Path.Combine(m_sHome, ".local", "share", "Elderix", "Logs");
                for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(200))
                {
                    string sLine = Directory.Exists(sLogs)
                        ? Directory.GetFiles(sLogs, "PresenceBubbleApp-*.log").SelectMany(File.ReadAllLines).FirstOrDefault(s => s.Contains(sText))
                        : null;
                    if (sLine != null)
                    {
                        return sLine;
                    }
                }
                Assert.Fail("no log line with " + sText);
                return null;
            }

            /// <summary>
            /// Waits up to a minute for the program to write the line on standard output.
            /// </summary>
            public void WaitForOutput(string sLine)
            {
                string sRead;
                while (m_output.TryTake(out sRead, TimeSpan.FromSeconds(60)))
                {
                    if (sRead == sLine)
                    {
                        return;
                    }
                }
                Assert.Fail("no output line " + sLine);
            }

            public void Input(string sLine)
            {
                m_program.StandardInput.WriteLine(sLine);
                m_program.StandardInput.Flush();
            }

            public int WaitForExit()
            {
                Assert.True(m_program.WaitForExit(30000), "PresenceBubbleApp did not end");
                return m_program.ExitCode;
            }

            /// <summary>
            /// Office's value telling whether its IM provider is up and running.
            /// </summary>
            public string UpAndRunning()
            {
                Process sybeRel = Process.Start(Program("mono", "SybeRel.exe get REG_DWORD UpAndRunning \"Software\\IM Providers\\Communicator\""));
                string sValue = sybeRel.StandardOutput.ReadToEnd().Trim();
                sybeRel.WaitForExit();
                return sValue;
            }

            public void Dispose()
            {
                if (m_program != null && !m_program.HasExited)
                {
                    m_program.Kill();
                    m_program.WaitForExit();
                }
                Directory.Delete(m_sHome, true);
            }
        }
    }
}

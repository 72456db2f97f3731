// Example of the PCM utilities library (008): signs in to the CAS server, initialises the
// library's singletons as a client program does, and runs the job named on its command line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvroTro.CAS.Connection;
using EvroTro.PCM.BCA;
using EvroTro.PCM.Contacts;
using EvroTro.PCM.Interop.Tapi;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;

namespace PCMUtilsExample
{
    public static partial class Program
    {
        /// <summary>
        /// The jobs: each takes the arguments after its name and prints what it got.
        /// </summary>
        public static readonly Dictionary<string, Action<string[]>> Jobs = new Dictionary<string, Action<string[]>>();

        static partial void AddContactJobs();
        static partial void AddHistoryJobs();
        static partial void AddVoiceMailJobs();
        static partial void AddCallJobs();
        static partial void AddBuddyJobs();
        static partial void AddSettingsJobs();

        static Program()
        {
            AddContactJobs();
            AddHistoryJobs();
            AddVoiceMailJobs();
            AddCallJobs();
            AddBuddyJobs();
            AddSettingsJobs();
        }

        /// <summary>
        /// PCMUtilsExample.exe server user password job [arguments]
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 4 || !Jobs.ContainsKey(args[3]))
            {
                Console.WriteLine("usage: PCMUtilsExample.exe server user password job [arguments]");
                Console.WriteLine("jobs: " + string.Join(", ", Jobs.Keys.OrderBy(k => k)));
                return 1;
            }

            ShoreTrace.StartLogging("PCMUtilsExample");
            CASClient client = SignIn(args[0], args[1], args[2]);
            if (client == null)
            {
                Console.WriteLine("login failed");
                return 2;
            }
            try
            {
                Jobs[args[3]](args.Skip(4).ToArray());
                return 0;
            }
            finally
            {
                client.LogoutAndDisconnectSync();
                ShoreTrace.StopLogging();
            }
        }

        /// <summary>
        /// The client SignIn signed in.
        /// </summary>
        public static CASClient Client { get; private set; }

        /// <summary>
        /// Binds the library's singletons to the client, logs in, adds them as event sinks and
        /// bulk-initializes them; returns the client, or null if the login failed.
        /// </summary>
        public static CASClient SignIn(string sServer, string sUser, string sPassword)
        {
            CASClient client = Client = new CASClient(CASClientType.Client, "PCMUtilsExample", false);
            UserConfig.InitInstance(client);
            PhoneNumberObject.InitInstance(client);
            ContactSearch.InitInstance(client);
            SpeedDialConfig.InitInstance(client);
            HistoryStorage.InitInstance(client);
            VoiceMailStorage.InitInstance(client);
            PCMTapi.InitInstance(client);
            SimplePresenceMonitor.InitInstance(client);
            BuddyConfig.InitInstance(client);
            BCAMonController.InitInstance(client);
            WorkGroupController.InitInstance(client);
            ProgrammedToolbarController.InitInstance(client);
            ManualResetEvent loggedIn = new ManualResetEvent(false);
            bool bSuccess = false;
            client.CASConnectionEvent += (sender, e) =>
            {
                if (e.Event == CASConnectionEventArgs.CASConnectionEvent.LoginSuccess || e.Event == CASConnectionEventArgs.CASConnectionEvent.LoginFailure)
                {
                    bSuccess = e.Event == CASConnectionEventArgs.CASConnectionEvent.LoginSuccess;
                    loggedIn.Set();
                }
            };
            client.Login(new CASUserConnectionParams(sServer, RegistryData.ServerPort, sUser, sPassword, null, false));
            if (!loggedIn.WaitOne(30000) || !bSuccess)
            {
                return null;
            }

            client.AddEventSinks(new List<ICASEventSink>
            {
                UserConfig.Instance, ContactSearch.Instance, SpeedDialConfig.Instance, HistoryStorage.Instance, VoiceMailStorage.Instance,
                PCMTapi.Instance, SimplePresenceMonitor.Instance, BuddyConfig.Instance, BCAMonController.Instance,
                WorkGroupController.Instance, ProgrammedToolbarController.Instance
            });

            ManualResetEvent initialized = new ManualResetEvent(false);
            client.BulkInitialize((responses, context) => initialized.Set());
            initialized.WaitOne(30000);
            UserConfig.Instance.InitializationCompleted = true;
            return client;
        }
    }
}

using System;
using System.IO;
using EvroTro.CAS.Connection;

namespace EvroTro.Tests
{
    /// <summary>
    /// One session of the PCM library's example, signed in as alice against the CAS stand-in
    /// (tests in the "CAS" collection only), shared by the tests that use the library's singletons.
    /// </summary>
    public static class PCMSession
    {
        private static readonly Lazy<CASClient> ms_client =
            new Lazy<CASClient>(() => PCMUtilsExample.Program.SignIn(CASServerFixture.Host, "alice", "alice-secret"));

        public static CASClient Client => ms_client.Value;

        /// <summary>
        /// Runs an example job in the shared session and returns what it printed.
        /// </summary>
        public static string Run(string sJob, params string[] args)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                PCMUtilsExample.Program.Jobs[sJob](args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Waits up to 20 seconds for a change to show.
        /// </summary>
        public static bool Until(Func<bool> changed)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(20); !changed(); System.Threading.Thread.Sleep(50))
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

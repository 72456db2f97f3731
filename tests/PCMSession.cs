using System;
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
    }
}

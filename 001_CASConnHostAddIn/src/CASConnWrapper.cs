using EvroTro.CAS.Connection;
using EvroTro.PCM.Utils;

namespace CASConnHostAddIn
{
    /// <summary>
    /// The host add-in's hold on the shared CAS connection beyond logging in.
    /// </summary>
    internal sealed class CASConnWrapper
    {
        private static readonly CASConnWrapper ms_instance = new CASConnWrapper();

        private CASConnWrapper()
        {
        }

        public static CASConnWrapper Instance
        {
            get
            {
                return ms_instance;
            }
        }

        /// <summary>
        /// Once a server has answered, points the connection's later logins (after the server went down) at
        /// the headquarters servers of the client's settings.
        /// </summary>
        public void InitializePrimaryBackupServers()
        {
            CASSharedClient.Instance.SetPrimaryServer(RegistryData.PrimaryHQServer);
            CASSharedClient.Instance.SetBackupServer(RegistryData.BackupHQServer);
        }
    }
}

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;
using System.Collections.Generic;

namespace EvroTro.CAS.Connection.Hosting
{
    /// <summary>
    /// This class is supposed to be used in console applications that want to provide connect services
    /// this should be used sparingly and only in processes that do not instance a CASConnect object!
    /// (They, the client process, should instead be connecting to the host)
    /// </summary>
    public class IpcHost
    {

        static IpcChannel m_ipc;

        /// <summary>
        /// Initialize .NET Remoting
        /// </summary>
        public static void InitializeIpcService()
        {
            //Create a dictionary to hold properties
            Dictionary<string, string> props = new Dictionary<string, string>();

            //Provide the unique port name for the channel
            props["portName"] = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();

            //Provide the authorization
            props["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;

            props["exclusiveAddressUse"] = "false";

            // Create the client sink that indicate how to deal
            // with the data that go out
            BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();

            // Create the server sink that indicate how to deal
            // with the data that go in
            BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
            serverSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;  // <-- Required for DataSet

            // Create the ipc server channel with the channel properties
            m_ipc = new IpcChannel(props, clientSinkProvider, serverSinkProvider);
            // Register the ipc server channel that listens to
            // the given port on the local machine
            ChannelServices.RegisterChannel(m_ipc, false);

            // Expose an object for remote calls
            RemotingConfiguration.RegisterWellKnownServiceType(
                typeof(CASConnection),
                // This is the URI instead of URL
                "EvroTroConnectCASConnection",
                WellKnownObjectMode.Singleton);
        }

        public static void UninitializeService()
        {
            if (null != m_ipc)
            {
                // The published connection ends with the service: its session is logged out.
                ((System.IDisposable)System.Activator.GetObject(typeof(CASConnection), string.Format("ipc://{0}/EvroTroConnectCASConnection",
                    System.Diagnostics.Process.GetCurrentProcess().Id))).Dispose();
                m_ipc.StopListening(null);
                if (null != ChannelServices.GetChannel(m_ipc.ChannelName))
                {
                    ChannelServices.UnregisterChannel(m_ipc);
                }
                m_ipc = null;
            }
        }
    }
}

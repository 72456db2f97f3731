using System;
using System.Collections.Generic;
using System.Threading;

namespace AddInHost
{
    /// <summary>
    /// Does Outlook's part for its add-ins, and no more: each add-in named on the command line is loaded
    /// into an application domain of its own, as Office loads add-ins, over the Outlook stand-in (whose
    /// store file OUTLOOK_STORE names), and started; each gets a window of its own, its explorer. Closing
    /// any explorer ends "Outlook": the add-ins are shut down, the last loaded first.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// AddInHost.exe add-in-assembly [add-in-assembly ...]
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: AddInHost.exe add-in-assembly [add-in-assembly ...]");
                return 1;
            }

            ExitRequest exit = new ExitRequest();
            List<HostedAddIn> addIns = new List<HostedAddIn>();
            foreach (string sAssembly in args)
            {
                try
                {
                    HostedAddIn addIn = HostedAddIn.Start(sAssembly, exit);
                    Console.WriteLine("started " + addIn.Title);
                    addIns.Add(addIn);
                }
                catch (Exception x)
                {
                    Console.Error.WriteLine("can't start " + sAssembly + ": " + x.Message);
                }
            }

            if (addIns.Count > 0)
            {
                exit.Wait();
            }
            for (int i = addIns.Count - 1; i >= 0; i--)
            {
                addIns[i].Shutdown();
                Console.WriteLine("shut down " + addIns[i].Title);
                addIns[i].Unload();
            }
            return addIns.Count == args.Length ? 0 : 2;
        }
    }

    /// <summary>
    /// Raised from an add-in's domain when the user closes its explorer.
    /// </summary>
    public class ExitRequest : MarshalByRefObject
    {
        private readonly ManualResetEvent m_requested = new ManualResetEvent(false);

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Request()
        {
            m_requested.Set();
        }

        public void Wait()
        {
            m_requested.WaitOne();
        }
    }
}

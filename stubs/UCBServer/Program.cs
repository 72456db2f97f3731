// Stand-in for the conference bridge (see BridgeServer.cs): a plain program on this machine.
using System;
using System.IO;

namespace UCBServer
{
    internal static class Program
    {
        /// <summary>
        /// UCBServer.exe [data file]: serves until its standard input ends or says "exit"; "meetings" lists the
        /// conferences it holds.
        /// </summary>
        private static void Main(string[] args)
        {
            string sDataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bridge-data.json");
            using (BridgeServer server = new BridgeServer(File.ReadAllText(sDataFile)))
            {
                server.Start();
                Console.WriteLine("Conference bridge stand-in listening on localhost:{0}", server.Port);
                string sLine;
                while ((sLine = Console.ReadLine()) != null && sLine.Trim() != "exit")
                {
                    if (sLine.Trim() == "meetings")
                    {
                        Console.WriteLine(server.Meetings.ToString());
                    }
                }
            }
        }
    }
}

// Stand-in for the CAS server with its authenticator and bootstrap services, which command phones and
// can't be had here: a plain program that listens on this machine and answers what the clients send.
using System;
using System.IO;

namespace CASServer
{
    internal static class Program
    {
        /// <summary>
        /// CASServer.exe [data file] [host name the clients use]: serves until its standard input ends or says "exit".
        /// </summary>
        private static void Main(string[] args)
        {
            string sDataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cas-data.json");
            string sHost = args.Length > 1 ? args[1] : "localhost";
            using (StandInServer server = new StandInServer(File.ReadAllText(sDataFile), sHost))
            {
                server.Start();
                Console.WriteLine("CAS stand-in listening on {0}: auth {1}, bootstrap {2}, CAS {3}", sHost, StandInServer.AuthPort, StandInServer.BootstrapPort, server.CASPort);
                string sLine;
                while ((sLine = Console.ReadLine()) != null && sLine.Trim() != "exit")
                {
                }
            }
        }
    }
}

// Stand-in for the sharing server that the presenter (010) shares the screen with, which can't be
// had here: a plain program that listens on this machine and answers what the presenter sends.
using System;
using System.IO;

namespace SharingServer
{
    internal static class Program
    {
        /// <summary>
        /// SharingServer.exe [data file] [port] [frame file]: serves on localhost until its standard input
        /// ends or says "exit", keeping the last frame received in the frame file; "end" on its input
        /// ends the sharing sessions.
        /// </summary>
        private static void Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sharing-data.txt");
            int port = args.Length > 1 ? int.Parse(args[1]) : 8085;
            string frameFile = Path.GetFullPath(args.Length > 2 ? args[2] : "last-frame.jpg");
            using (StandInServer server = new StandInServer(File.ReadAllText(dataFile), port, frameFile))
            {
                server.Log = Console.WriteLine;
                server.Start();
                Console.WriteLine("Sharing stand-in listening on http://localhost:{0}/, last frame in {1}", port, frameFile);
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
                {
                    if (line.Trim() == "end")
                    {
                        server.EndSessions();
                    }
                }
            }
        }
    }
}

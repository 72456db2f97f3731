// Stand-in for the directory server (Active Directory over LDAP) that 012 asks for a user's server: a plain
// program that listens on this machine and answers LDAP binds and searches from the entries it is given.
using System;
using System.IO;

namespace LdapServer
{
    internal static class Program
    {
        /// <summary>
        /// LdapServer.exe [data file] [port]: serves until its standard input ends or says "exit".
        /// </summary>
        private static void Main(string[] args)
        {
            string sDataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "directory-data.json");
            int nPort = args.Length > 1 ? int.Parse(args[1]) : StandInServer.DefaultPort;
            using (StandInServer server = new StandInServer(File.ReadAllText(sDataFile), nPort))
            {
                server.Start();
                Console.WriteLine("Directory stand-in listening on localhost:{0}", nPort);
                string sLine;
                while ((sLine = Console.ReadLine()) != null && sLine.Trim() != "exit")
                {
                }
            }
        }
    }
}

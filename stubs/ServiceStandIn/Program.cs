// Stands in for the web services the program calls (none can be reached here): starts
// StandInServer on 127.0.0.1 at the port given on the command line and runs until Enter is pressed
// or the process is ended.
using System;
using System.IO;
using System.Threading;

namespace ServiceStandIn
{
    public static class Program
    {
        /// <summary>
        /// ServiceStandIn.exe PORT [LOGFILE]: LOGFILE (default ServiceStandIn.log in the current
        /// folder) gets each web logger entry.
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65535)
            {
                Console.Error.WriteLine("usage: ServiceStandIn.exe PORT [LOGFILE]");
                return 2;
            }
            string logFile = Path.GetFullPath(args.Length > 1 ? args[1] : "ServiceStandIn.log");

            using (var server = new StandInServer(port, StandInServer.DefaultFilesDirectory, logFile))
            {
                server.Start();
                Console.WriteLine("Service stand-in at {0} (files {1}, web log {2})", server.BaseUrl,
                    StandInServer.DefaultFilesDirectory, logFile);
                Console.WriteLine("Settings for RM.exe.config (BrinoTra.Types.Properties.Settings):");
                foreach (var setting in server.Settings)
                    Console.WriteLine("  {0} = {1}", setting.Key, setting.Value);
                Console.WriteLine("Update and news: write {0} and {1} into SPV2UpdateUrl.txt and SPV2NewsUrl.txt",
                    server.BaseUrl + "dl/SPFS2_UpdateInfo.xml", server.BaseUrl + "dl/SPFS2_News.xml");

                // Without a console (stdin closed or redirected from nothing) it runs until killed.
                if (Console.In.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}

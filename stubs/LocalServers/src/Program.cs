// LocalServers: stand-ins, on 127.0.0.1, for the servers the suite talks to and that can't be had
// here: the update server, the report endpoint (both over HTTP) and the candle history server.
using System;
using System.IO;
using System.Threading;

namespace LocalServers
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            int httpPort = 8078, historyPort = 4003;
            for (int i = 0; i < args.Length; i += 2)
            {
                if (i + 1 < args.Length && args[i] == "--data") data = args[i + 1];
                else if (i + 1 < args.Length && args[i] == "--http-port") httpPort = int.Parse(args[i + 1]);
                else if (i + 1 < args.Length && args[i] == "--history-port") historyPort = int.Parse(args[i + 1]);
                else
                {
                    Console.WriteLine("LocalServers.exe [--data <dir>] [--http-port 8078] [--history-port 4003]");
                    return 1;
                }
            }

            var http = new HttpStandIn(data, httpPort);
            var history = new HistoryStandIn(Path.Combine(data, "history.csv"), historyPort);
            http.Start();
            history.Start();
            Console.WriteLine("Update server:  http://127.0.0.1:{0}/integration/updater/ (from {1})", http.Port, Path.Combine(data, "updates"));
            Console.WriteLine("Report endpoint: http://127.0.0.1:{0}/integration/support/ (to {1})", http.Port, Path.Combine(data, "reports.txt"));
            Console.WriteLine("History server: 127.0.0.1:{0} (from {1})", history.Port, Path.Combine(data, "history.csv"));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

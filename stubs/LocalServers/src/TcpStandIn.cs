// Base of the LocalServers stand-ins: a TCP listener on 127.0.0.1 that serves each connection on a
// pool thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LocalServers
{
    public abstract class TcpStandIn
    {
        readonly TcpListener listener;

        protected TcpStandIn(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        using (client)
                        {
                            try { Serve(client); }
                            catch (Exception e) { Console.WriteLine(GetType().Name + ": " + e.Message); }
                        }
                    });
                }
            }) { IsBackground = true }.Start();
        }

        protected abstract void Serve(TcpClient client);
    }
}

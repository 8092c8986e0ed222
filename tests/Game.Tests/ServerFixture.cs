using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace Game.Tests
{
    // Starts the credit server stand-in in this process, once, on a free loopback port.
    public static class ServerFixture
    {
        static int s_Port;
        static readonly object s_Lock = new object();

        public static int Port
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Port != 0) return s_Port;
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    MethodInfo main = Assembly.Load("CreditServer").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                    var t = new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true };
                    t.Start();
                    for (int i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(50);
                    return s_Port = port;
                }
            }
        }

        static bool Listening(int port)
        {
            try { using (var c = new TcpClient()) { c.Connect(IPAddress.Loopback, port); return true; } }
            catch (SocketException) { return false; }
        }
    }
}

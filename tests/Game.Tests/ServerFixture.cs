/*
 * Runs the credit server's Main in this process on a background thread, listening on a free
 * loopback port, and builds a temporary copy of the source resources whose HTTP config names that
 * port. Both properties compute their value once under a shared lock and return the cached value
 * afterwards. DataPath reads Port, so requesting the data path also starts the server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Game.Tests
{
    // Starts the credit server stand-in in this process, once, on a free loopback port; DataPath is a copy of
    // src/Resources whose CreditHttpConfig points at it.
    public static class ServerFixture
    {
        static int s_Port;
        static string s_Data;
        static readonly object s_Lock = new object();

        public static int Port
        {
            get
            {
                lock (s_Lock)
                {
                    // Zero means not started yet, since any port the probe returns is nonzero.
                    if (s_Port != 0) return s_Port;
                    // Binding to port 0 lets the OS choose a free port; the probe is stopped
                    // straight away so the server can bind that port itself.
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    MethodInfo main = Assembly.Load("CreditServer").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                    var t = new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true };
                    t.Start();
                    // This polls up to 100 times at 50 ms, about five seconds, and returns the
                    // port even if the server never answers.
                    for (int i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(50);
                    return s_Port = port;
                }
            }
        }

        public static string DataPath
        {
            get
            {
                // Monitor locks are reentrant, so reading Port inside this lock doesn't deadlock.
                lock (s_Lock)
                {
                    if (s_Data != null) return s_Data;
                    string data = Path.Combine(Path.GetTempPath(), "gamedata_" + Guid.NewGuid().ToString("N")), res = Path.Combine(Root(), "src", "Resources");
                    foreach (string f in Directory.GetFiles(res, "*", SearchOption.AllDirectories))
                    {
                        string to = Path.Combine(data, "Resources", Path.GetRelativePath(res, f));
                        Directory.CreateDirectory(Path.GetDirectoryName(to));
                        File.Copy(f, to);
                    }
                    string conf = Path.Combine(data, "Resources", "Config", "CreditHttpConfig.json");
                    // The config keeps its fixed address, and only the port of that address is
                    // swapped for the chosen one.
                    File.WriteAllText(conf, File.ReadAllText(conf).Replace("127.0.0.1:18080", "127.0.0.1:" + Port));
                    return s_Data = data;
                }
            }
        }

        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time, and going two folders
        /// up from tests/Game.Tests reaches the repository root.
        /// </summary>
        public static string Root([CallerFilePath] string self = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(self), "..", ".."));

        static bool Listening(int port)
        {
            // A successful connection means the server is accepting; a refused one raises
            // SocketException and counts as not yet listening.
            try { using (var c = new TcpClient()) { c.Connect(IPAddress.Loopback, port); return true; } }
            catch (SocketException) { return false; }
        }
    }
}

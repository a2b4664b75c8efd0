// Stand-in for the game's server, not the real one: listens on 127.0.0.1, runs the request loop and prints a line per request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Network;

namespace ThePit.Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 22665;
            var superUsers = new List<string>();
            int? prize = null;
            int payoutMinutes = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                    port = int.Parse(args[++i]);
                else if (args[i] == "--super")
                    while (i + 1 < args.Length && !args[i + 1].StartsWith("--"))
                        superUsers.Add(args[++i]);
                else if (args[i] == "--conquest-prize" && i + 2 < args.Length)
                {
                    prize = int.Parse(args[++i]);
                    payoutMinutes = int.Parse(args[++i]);
                }
                else
                {
                    Console.Error.WriteLine("usage: PitServer [--port N] [--super AccountName ...] [--conquest-prize SILVERS MINUTES]");
                    return 2;
                }
            }

            var logger = new BraratorNullLogger();
            var server = new PitServer(logger, superUsers) { ConquestPrizeSilvers = prize, ConquestPayoutUtc = DateTime.UtcNow.AddMinutes(payoutMinutes) };
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("PitServer stand-in (not the game's server) listening on 127.0.0.1:" + port);

            new Thread(() =>
            {
                while (true)
                {
                    try { server.Add(new PitServerSession(logger, listener.AcceptSocket())); }
                    catch (Exception e) { Console.Error.WriteLine("accept: " + e.Message); }
                }
            }) { IsBackground = true }.Start();

            // The one game thread: every request runs here, about 60 times a second.
            while (true)
            {
                foreach (var session in server.GetSessions())
                {
                    for (var request = session.GetNextRequest(); request != null; request = session.GetNextRequest())
                    {
                        session.LastRequestTicks = Environment.TickCount;
                        Console.WriteLine(Describe(session, request));
                        Console.Out.Flush();
                        // Requests are not recycled: the pool is keyed by type byte, which commands share.
                        try { request.Execute(server, session); }
                        catch (Exception e) { Console.Error.WriteLine(request.GetType().Name + ": " + e); }
                    }
                }
                server.Update();
                Thread.Sleep(16);
            }
        }

        /// <summary>
        /// "account RequestClass Field=value ...", with "-" before login.
        /// </summary>
        static string Describe(IServerSession session, ClientRequest request)
        {
            var fields = request.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.DeclaringType != typeof(SbNetCommand))
                .Select(f => f.Name + "=" + Format(f.GetValue(request)));
            var head = new[] { session.Player == null ? "-" : session.Player.Name, request.GetType().Name };
            return string.Join(" ", head.Concat(fields));
        }

        static string Format(object value)
        {
            if (value is byte[] bytes) return "byte[" + bytes.Length + "]";
            if (value is Array array) return "[" + string.Join(",", array.Cast<object>().Select(Format)) + "]";
            if (value != null && value.GetType().IsClass && value.GetType().Namespace?.StartsWith("ThePit") == true)
                return "{" + string.Join(" ", value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(f.GetValue(value)))) + "}";
            return value == null ? "null" : value.ToString();
        }
    }
}

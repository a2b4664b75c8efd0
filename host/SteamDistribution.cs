// The engine's part for a Steam build (stands in for the Steam overlay and the game's Steam payment service, not the real
// ones): an order begun through the service waits in the overlay until the `steam` command answers it with the
// Steamworks stand-in's answer, which is unpaid.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using Steamworks;

namespace ThePit.Host
{
    public static class SteamDistribution
    {
        static readonly object gate = new object();
        static uint appId;
        static ulong orders;

        /// <summary>The order the overlay shows (the service request that began it), null when none.</summary>
        public static string Waiting { get; private set; }

        /// <summary>
        /// The prefab values of a Steam build: SbConfigManager's IsSteamDeployment and SteamApplicationId (so that
        /// SbConfigManager.IsSteamDistribution holds) and SbIapManager's Steam service, this stand-in on 127.0.0.1.
        /// </summary>
        public static void Build(uint steamAppId)
        {
            appId = steamAppId;
            var config = Prefabs.Manager<SbConfigManager>();
            config.IsSteamDeployment = true;
            config.SteamApplicationId = appId;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Prefabs.Manager<SbIapManager>().SbSteamServiceUrl = url;
            new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        /// <summary>BeginSteamPurchaseTxn puts a new order to the overlay and answers its id; nothing else is served.</summary>
        static void Serve(HttpListenerContext context)
        {
            var path = context.Request.RawUrl.TrimStart('/');
            byte[] body = new byte[0];
            if (path.StartsWith("BeginSteamPurchaseTxn/", StringComparison.Ordinal))
                lock (gate)
                {
                    Waiting = path;
                    body = Encoding.UTF8.GetBytes((++orders).ToString());
                }
            else context.Response.StatusCode = 404;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>steam: the overlay closes and Steam answers the order it showed.</summary>
        public static void Answer()
        {
            ulong order;
            lock (gate)
            {
                if (Waiting == null) throw new ArgumentException("no Steam order waits for an answer");
                Waiting = null;
                order = orders;
            }
            SteamStandIn.AnswerMicroTxn(appId, order);
        }
    }
}

// Stand-in for the Steamworks SDK (not the real thing): callbacks, and Steam's answer to a purchase, which is unpaid.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct MicroTxnAuthorizationResponse_t
    {
        public uint m_unAppID;
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    /// The Steam user signed in to the client: always the same stand-in user.
    public static class SteamUser
    {
        public static CSteamID GetSteamID() { return new CSteamID(76561197960265729UL); }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage() { return "english"; }
    }

    public sealed class Callback<T> : IDisposable
    {
        public delegate void DispatchDelegate(T param);

        internal static readonly List<Callback<T>> registered = new List<Callback<T>>();
        readonly DispatchDelegate func;

        Callback(DispatchDelegate func) { this.func = func; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var c = new Callback<T>(func);
            registered.Add(c);
            return c;
        }

        internal static void Dispatch(T param)
        {
            foreach (var c in registered.ToArray()) c.func(param);
        }

        public void Dispose() { registered.Remove(this); }
    }

    /// What the Steam overlay would do: the host calls it once the game has asked Steam for an order.
    public static class SteamStandIn
    {
        /// Answers order orderId of app appId: not authorized.
        public static void AnswerMicroTxn(uint appId, ulong orderId)
        {
            Callback<MicroTxnAuthorizationResponse_t>.Dispatch(new MicroTxnAuthorizationResponse_t
            {
                m_unAppID = appId,
                m_ulOrderID = orderId
            });
        }
    }
}

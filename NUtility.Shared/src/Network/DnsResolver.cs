/*
 * Resolves host names to one IP address in the background and reports the result through a
 * callback, merging concurrent requests for the same host. Resolve records a state per host under
 * a normalized key in a shared dictionary and starts an asynchronous lookup. Complete runs when
 * the lookup ends. It either removes the state and invokes the callback or, when retrying is
 * enabled and nothing was found, starts another lookup. Every access to the dictionary locks it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// A stupid-simple way to perform DNS lookups asynchronously
    /// </summary>
    public static class DnsResolver
    {
        /// <summary>
        /// Per-host request data shared between Resolve and Complete; Logger, RetryUntilSuccess and
        /// Callback can be changed by later Resolve calls while a lookup is running.
        /// </summary>
        private class DnsResolverState
        {
            public readonly string HostNameOrAddress;
            public readonly string DictionaryKey;
            public IBraratorLogger Logger;
            public bool RetryUntilSuccess;
            public ResolveDnsCallback Callback;
            /// <summary>
            /// Time of the latest lookup attempt, in Environment.TickCount milliseconds, used to
            /// space retries.
            /// </summary>
            public int LastAttemptTimeMS = Environment.TickCount;

            public DnsResolverState(string hostNameOrAddress, string dictionaryKey, IBraratorLogger logger, bool retryUntilSuccess, ResolveDnsCallback callback)
            {
                DictionaryKey = dictionaryKey;
                Logger = logger;
                HostNameOrAddress = hostNameOrAddress;
                RetryUntilSuccess = retryUntilSuccess;
                Callback = callback;
            }
        }
        private static readonly Dictionary<string, DnsResolverState> _states = new Dictionary<string, DnsResolverState>();
        private static void Complete(IAsyncResult ar)
        {
            IPAddress ip = null;
            IPAddress[] ips = null;
            DnsResolverState state = (DnsResolverState)ar.AsyncState;
            IBraratorLogger logger = state.Logger;
            try
            {
                ips = Dns.EndGetHostAddresses(ar);
            }
            catch (Exception ex)
            {
                if (logger != null)
                    logger.E("NNetDnsResolver", "Complete", ex);
            }

            if (ips != null && ips.Length > 0)
            {
                // Only the first returned address is reported, whatever its address family.
                ip = ips[0];
            }
            if (logger != null)
            {
                if (ip == null)
                    logger.W("NNetDnsResolver", "Complete", "DNS resolution failed for '" + state.HostNameOrAddress + "'");
                else
                    logger.I("NNetDnsResolver", "Complete", "DNS resolved for '" + state.HostNameOrAddress + "' to " + ip);
            }
            if (ip != null || !state.RetryUntilSuccess)
            {
                // The entry is removed before the callback runs, so a Resolve call made from the
                // callback or after this point starts a fresh lookup instead of joining a finished
                // one.
                lock (_states) _states.Remove(state.DictionaryKey);
                try
                {
                    // Invokes every callback combined for this host, and a null ip means
                    // resolution failed. If one combined callback throws, those after it in the
                    // chain are not called.
                    state.Callback(state.HostNameOrAddress, ip);
                }
                catch (Exception ex)
                {
                    if (logger != null)
                        logger.E("NNetDnsResolver", "Complete", ex);
                }
            }
            else
            {
                try
                {
                    int now = Environment.TickCount;
                    // Sleeps 3 seconds when the last attempt was under 3000 ms ago, or when
                    // TickCount has wrapped below the stored value. For example, last 10000 and
                    // now 11500 give 1500 ms and a sleep. The sleep blocks the thread running this
                    // completion.
                    if (now < state.LastAttemptTimeMS || now - state.LastAttemptTimeMS < 3000)
                        Thread.Sleep(3000);
                    // Stores the time read before any sleep.
                    state.LastAttemptTimeMS = now;
                    Dns.BeginGetHostAddresses(state.HostNameOrAddress, Complete, state);
                }
                catch (Exception ex)
                {
                    if (logger != null)
                        logger.E("NNetDnsResolver", "Complete", ex);
                }
            }
        }
        public static void Resolve(IBraratorLogger logger, string hostNameOrAddress, bool retryUntilSuccess, ResolveDnsCallback callback)
        {
            if (string.IsNullOrEmpty(hostNameOrAddress))
                throw new ArgumentNullException("hostNameOrAddress");
            if (callback == null)
                throw new ArgumentNullException("callback");
            // Lower-casing and trimming make 'Host ' and 'host' share one entry; the callback
            // still receives the host text of the first request.
            string key = hostNameOrAddress.ToLower().Trim();
            DnsResolverState state;
            lock (_states)
            {
                if (_states.TryGetValue(key, out state))
                {
                    // A request for a host already being resolved replaces the logger and retry
                    // flag and adds its callback, without starting another lookup.
                    state.Logger = logger;
                    state.RetryUntilSuccess = retryUntilSuccess;
                    state.Callback += callback;
                }
                else
                {
                    state = new DnsResolverState(hostNameOrAddress, key, logger, retryUntilSuccess, callback);
                    _states[key] = state;
                    Dns.BeginGetHostAddresses(hostNameOrAddress, Complete, state);
                }
            }
        }
    }
}

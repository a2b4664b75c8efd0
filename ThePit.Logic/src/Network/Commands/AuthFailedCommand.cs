/*
 * Carries a failed authentication message from the server to the client, where Execute raises an
 * AuthFailedEventArgs carrying that text. Get hands out shared instances keyed by message text, so
 * repeated failures with the same text reuse one command object.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class AuthFailedCommand : ServerCommand
    {
        private static readonly Dictionary<string, AuthFailedCommand> _cache = new Dictionary<string, AuthFailedCommand>();

        public string Message;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandAuthFailed; }
        }

        protected override int GetCacheBufferSize()
        {
            // Size estimate of one byte plus one per message character, so a 12-character message
            // gives 13.
            return sizeof(byte) + Message.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Message);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Message = data.GetString();
        }

        public override void Execute(IPitClient client)
        {
            var e = new AuthFailedEventArgs(Message);
            client.FireEvent(e);
        }

        public static AuthFailedCommand Get(string message)
        {
            AuthFailedCommand result;

            // The same text always returns the same shared instance, so changing Message on it
            // would also change what later callers receive. A null message throws from the
            // dictionary lookup.
            if (_cache.TryGetValue(message, out result))
                return result;

            // Cache is full - Start over.
            if (_cache.Count > 1024)
                _cache.Clear();

            // If the cache was just cleared, this instance is now its only entry.
            result = new AuthFailedCommand { Message = message };
            _cache[message] = result;
            return result;
        }
    }
}

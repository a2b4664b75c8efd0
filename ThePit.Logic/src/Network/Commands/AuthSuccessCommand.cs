/*
 * Carries a successful authentication message from the server to the client, where Execute raises
 * an AuthSuccessEventArgs with that text. Get reuses one instance per distinct message through a
 * static cache that is emptied once it holds more than 1024 entries.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class AuthSuccessCommand : ServerCommand
    {
        private static readonly Dictionary<string, AuthSuccessCommand> _cache = new Dictionary<string, AuthSuccessCommand>();

        public string Message;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandAuthSuccess; }
        }

        protected override int GetCacheBufferSize()
        {
            // One byte plus the message's character count; for example, a 7-character message
            // gives 8.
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
            var e = new AuthSuccessEventArgs(Message);
            client.FireEvent(e);
        }

        public static AuthSuccessCommand Get(string message)
        {
            AuthSuccessCommand result;

            // Callers share the cached object, so its Message field must be left as it is. A null
            // key throws from the Dictionary.
            if (_cache.TryGetValue(message, out result))
                return result;

            // Cache is full - Start over.
            if (_cache.Count > 1024)
                _cache.Clear();

            // The new instance is stored under its text, so the next Get with that text returns
            // it.
            result = new AuthSuccessCommand { Message = message };
            _cache[message] = result;
            return result;
        }
    }
}

/*
 * Client request that sends a line of text on a chat channel under type byte 86, with the channel
 * written as a single byte ahead of the text. Get fills a shared static instance, so each call
 * replaces the previous channel and text.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class ChatRequest : ClientRequest
    {
        public ChatFilterType Channel;
        public string Text;

        public override byte TypeIdentityByte { get { return 86; } }

        static readonly ChatRequest _cache = new ChatRequest();
        /// <summary>
        /// Estimate of 1 byte for the channel, 1 more, and one per character of Text; Text must be
        /// non-null.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            // sizeof....
            return 1 + 1 + Text.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            // The channel is narrowed to a byte, so its enum value must fit in 0 to 255 to survive
            // the round trip.
            data.Write((byte)(int)Channel);
            data.Write(Text);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            Channel = (ChatFilterType)data.GetByte();
            Text = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static ChatRequest Get(ChatFilterType channel, string text)
        {
            _cache.Cache = null;
            _cache.Channel = channel;
            _cache.Text = text;

            return _cache;
        }
    }
}

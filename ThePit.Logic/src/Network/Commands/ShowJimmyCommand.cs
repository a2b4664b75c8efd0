/*
 * Sends a duration in seconds to the client, where Execute wraps it in a ShowJimmyEventArgs and
 * fires it; Get hands out one shared instance with Cache cleared and Seconds replaced.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class ShowJimmyCommand : ServerCommand
    {
        public float Seconds;



        public override byte TypeIdentityByte => 70;

        protected override int GetCacheBufferSize()
        {
            // Four bytes, for the single float that Serialize writes.
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Seconds);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Seconds = data.GetFloat();
        }

        public override void Execute(IPitClient client)
        {
            ShowJimmyEventArgs args = new ShowJimmyEventArgs(Seconds);
            client.FireEvent(args);
        }

        private static readonly ShowJimmyCommand _cache = new ShowJimmyCommand();

        /// <summary>
        /// Every call returns the same object, so a later Get overwrites the Seconds of an instance
        /// returned earlier.
        /// </summary>
        public static ShowJimmyCommand Get(float seconds)
        {
            _cache.Cache = null;
            _cache.Seconds = seconds;
            return _cache;
        }
    }
}

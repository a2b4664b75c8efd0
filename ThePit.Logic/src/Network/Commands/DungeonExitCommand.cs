/*
 * Tells the client it left its dungeon. Execute clears SelectedSquad and fires
 * DungeonExitEventArgs. The command has no payload, so Get returns one static instance.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class DungeonExitCommand : ServerCommand
    {
        public override byte TypeIdentityByte { get { return 95; } }

        protected override int GetCacheBufferSize()
        {
            // Reserves one byte although nothing is written.
            return sizeof (byte);
        }

        public override void Serialize(IBinaryBuffer data)
        {
        }

        public override void Deserialize(IBinaryBuffer data)
        {
        }

        public override void Execute(IPitClient client)
        {
            client.SelectedSquad = null;

            // Fire Event
            var dungeonEvent = new DungeonExitEventArgs();
            client.FireEvent(dungeonEvent);
        }

        private static readonly DungeonExitCommand _cache = new DungeonExitCommand();
        public static DungeonExitCommand Get()
        {
            return _cache;
        }
    }
}

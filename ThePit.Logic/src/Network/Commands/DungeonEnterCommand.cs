/*
 * Tells the client which squad entered a dungeon. Execute selects that squad from the client's
 * squads by id and fires DungeonEnterEventArgs with it. Get keeps one command per squad id in a
 * static dictionary, because the id is the whole payload.
 */
using System.Collections.Generic;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class DungeonEnterCommand : ServerCommand
    {
        public int SelectedSquadId;

        public override byte TypeIdentityByte { get { return 93; } }

        protected override int GetCacheBufferSize()
        {
            return sizeof (int);
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SelectedSquadId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SelectedSquadId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // The squad is resolved by id from the client's own collection, and the result becomes
            // SelectedSquad.
            client.SelectedSquad = client.Squads.Get(SelectedSquadId);

            // Fire Event
            var dungeonEvent = new DungeonEnterEventArgs(client.SelectedSquad);
            client.FireEvent(dungeonEvent);
        }

        private static readonly Dictionary<int, DungeonEnterCommand> _cache = new Dictionary<int, DungeonEnterCommand>();
        public static DungeonEnterCommand Get(PitSquad selectedSquad)
        {
            DungeonEnterCommand retVal;
            if (_cache.TryGetValue(selectedSquad.Id, out retVal))
            {
                return retVal;
            }

            // Once the dictionary holds more than 1024 entries, the next unseen id clears it.
            // After that id is added, only one entry remains.
            if (_cache.Count > 1024)
            {
                _cache.Clear();
            }

            retVal = new DungeonEnterCommand();
            retVal.SelectedSquadId = selectedSquad.Id;

            _cache[selectedSquad.Id] = retVal;
            return retVal;
        }
    }
}

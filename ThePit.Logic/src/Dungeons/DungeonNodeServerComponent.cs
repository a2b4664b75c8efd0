/*
 * Plain per-node server state with no behaviour of its own: spawn point, next respawn time, idle
 * and guarding AI counts, squads spawned here, and a treasure-room flag.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons
{
    public class DungeonNodeServerComponent
    {
        public readonly DungeonNode Node;

        public PitSpawnPoint Spawn;
        public DateTime NextRespawnAttemptUtc;

        public int AiSquadsIdle;
        public int AiSquadsGuarding;

        public readonly HashSet<PitSquad> MySpawnSquads = new HashSet<PitSquad>();

        public bool TreasureRoom;
        
        public DungeonNodeServerComponent(DungeonNode node)
        {
            Node = node;
        }
    }
}

/*
 * Client-side per-squad state; LastPositionTracker can be set only inside this assembly.
 */
namespace ThePit.Logic.Dungeons
{
    public class PitSquadClientComponent
    {
        public DungeonNodeClientComponent LastPositionTracker { get; internal set; }
        public bool UseDisplayNameOverride;
        public Direction LastMoveDirection;
        public PitSquad DesiredAttackTarget;
    }
}

/*
 * Stateless switch mappings used to read squad actions and path statuses. They give display names
 * and say whether an action can be cancelled. They group actions as idle, fighting, guarding or
 * moving, and map each move action to and from its compass direction and move option.
 */
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using NUtility.Shared;

namespace ThePit.Logic.Dungeons
{
    public static class Extensions
    {
        /// <summary>
        /// Only Open and AllyGuard let a squad pass; every other status, including any value not
        /// listed, counts as blocked.
        /// </summary>
        public static bool IsBlocked(this DungeonNodePathStatus status)
        {
            switch (status)
            {
                case DungeonNodePathStatus.Open:
                case DungeonNodePathStatus.AllyGuard:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Any value without a case here, such as NULL, is shown as "Unknown".
        /// </summary>
        public static string GetName(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.IdleNotGuarding: return "Idle";
                case SquadAction.IdleAndGuarding: return "Guarding";
                case SquadAction.Attacking: return "Attacking";
                case SquadAction.FightingNotGuarding: return "Fighting";
                case SquadAction.FightingAndGuarding: return "Fighting & Guarding";
                case SquadAction.Searching: return "Searching";
                case SquadAction.ExitWorldMap: return "Exit World Map";
                case SquadAction.Resting: return "Resting";
                case SquadAction.Confused: return "Confused";
                case SquadAction.Terrified: return "Terrified";
                case SquadAction.Puzzled: return "Puzzled";
                case SquadAction.MovingNorth: return "Moving North";
                case SquadAction.MovingSouth: return "Moving South";
                case SquadAction.MovingEast: return "Moving East";
                case SquadAction.MovingWest: return "Moving West";
                case SquadAction.MovingRelicNorth: return "Moving Relic North";
                case SquadAction.MovingRelicSouth: return "Moving Relic South";
                case SquadAction.MovingRelicEast: return "Moving Relic East";
                case SquadAction.MovingRelicWest: return "Moving Relic West";
                case SquadAction.MovingResourceNorth: return "Moving Resource North";
                case SquadAction.MovingResourceSouth: return "Moving Resource South";
                case SquadAction.MovingResourceEast: return "Moving Resource East";
                case SquadAction.MovingResourceWest: return "Moving Resource West";
                case SquadAction.StartingGuard: return "Starting Guard";
                case SquadAction.LoggingOut: return "Logging Out";
                case SquadAction.Harvesting: return "Harvesting";
            }
            return "Unknown";
        }
        /// <summary>
        /// Cancellable actions are guarding, attacking, searching, exiting the world map, every
        /// move kind, starting a guard and harvesting. Idle without guarding, fighting, resting,
        /// the confused, terrified and puzzled states, logging out, and any unlisted value return
        /// false.
        /// </summary>
        public static bool CanCancel(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.IdleAndGuarding:
                case SquadAction.Attacking:
                case SquadAction.Searching:
                case SquadAction.ExitWorldMap:
                case SquadAction.MovingNorth:
                case SquadAction.MovingSouth:
                case SquadAction.MovingEast:
                case SquadAction.MovingWest:
                case SquadAction.MovingRelicNorth:
                case SquadAction.MovingRelicSouth:
                case SquadAction.MovingRelicEast:
                case SquadAction.MovingRelicWest:
                case SquadAction.MovingResourceNorth:
                case SquadAction.MovingResourceSouth:
                case SquadAction.MovingResourceEast:
                case SquadAction.MovingResourceWest:
                case SquadAction.StartingGuard:
                case SquadAction.Harvesting:
                    return true;
            }

            return false;
        }
        public static bool IsIdle(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.IdleNotGuarding:
                case SquadAction.IdleAndGuarding:
                    return true;
            }

            return false;
        }
        public static bool IsFighting(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.FightingNotGuarding:
                case SquadAction.FightingAndGuarding:
                    return true;
            }

            return false;
        }
        /// <summary>
        /// StartingGuard counts as guarding only when includeStartingGuard is true; IdleAndGuarding
        /// and FightingAndGuarding always count.
        /// </summary>
        public static bool IsGuarding(this SquadAction action, bool includeStartingGuard = false)
        {
            switch (action)
            {
                case SquadAction.IdleAndGuarding:
                case SquadAction.FightingAndGuarding:
                    return true;

                case SquadAction.StartingGuard:
                    return includeStartingGuard;
            }

            return false;
        }
        /// <summary>
        /// True for all twelve move actions: plain, relic and resource moves in each of four
        /// directions. IsMovingRelic and IsMovingResource below each test one four-action subset of
        /// these.
        /// </summary>
        public static bool IsMoving(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.MovingNorth:
                case SquadAction.MovingSouth:
                case SquadAction.MovingEast:
                case SquadAction.MovingWest:
                case SquadAction.MovingRelicNorth:
                case SquadAction.MovingRelicSouth:
                case SquadAction.MovingRelicEast:
                case SquadAction.MovingRelicWest:
                case SquadAction.MovingResourceNorth:
                case SquadAction.MovingResourceSouth:
                case SquadAction.MovingResourceEast:
                case SquadAction.MovingResourceWest:
                    return true;
            }

            return false;
        }
        public static bool IsMovingRelic(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.MovingRelicNorth:
                case SquadAction.MovingRelicSouth:
                case SquadAction.MovingRelicEast:
                case SquadAction.MovingRelicWest:
                    return true;
            }

            return false;
        }
        public static bool IsMovingResource(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.MovingResourceNorth:
                case SquadAction.MovingResourceSouth:
                case SquadAction.MovingResourceEast:
                case SquadAction.MovingResourceWest:
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Matches a move of any kind (plain, relic or resource) against dir. Non-move actions
        /// return false for every dir, including Direction.NULL.
        /// </summary>
        public static bool IsMoving(this SquadAction action, Direction dir)
        {
            switch (action)
            {
                case SquadAction.MovingNorth:
                case SquadAction.MovingRelicNorth:
                case SquadAction.MovingResourceNorth: return dir == Direction.N;
                case SquadAction.MovingSouth:
                case SquadAction.MovingRelicSouth:
                case SquadAction.MovingResourceSouth: return dir == Direction.S;
                case SquadAction.MovingEast:
                case SquadAction.MovingRelicEast:
                case SquadAction.MovingResourceEast: return dir == Direction.E;
                case SquadAction.MovingWest:
                case SquadAction.MovingRelicWest:
                case SquadAction.MovingResourceWest: return dir == Direction.W;
            }

            return false;
        }
        /// <summary>
        /// Reverses GetSquadMoveAction, apart from the option: for each of N, S, E and W and any
        /// option, GetDirection(GetSquadMoveAction(d, option)) gives d back. Non-move actions give
        /// Direction.NULL.
        /// </summary>
        public static Direction GetDirection(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.MovingNorth:
                case SquadAction.MovingRelicNorth:
                case SquadAction.MovingResourceNorth: return Direction.N;
                case SquadAction.MovingSouth:
                case SquadAction.MovingRelicSouth:
                case SquadAction.MovingResourceSouth: return Direction.S;
                case SquadAction.MovingEast:
                case SquadAction.MovingRelicEast:
                case SquadAction.MovingResourceEast: return Direction.E;
                case SquadAction.MovingWest:
                case SquadAction.MovingRelicWest:
                case SquadAction.MovingResourceWest: return Direction.W;
            }

            return Direction.NULL;
        }
        /// <summary>
        /// Returns false only for the four idle and fighting actions; every other action, including
        /// unlisted ones, returns true.
        /// </summary>
        public static bool UseStatusTime(this SquadAction action)
        {
            switch (action)
            {
                case SquadAction.IdleNotGuarding:
                case SquadAction.IdleAndGuarding:
                case SquadAction.FightingNotGuarding:
                case SquadAction.FightingAndGuarding: return false;
            }

            return true;
        }
        /// <summary>
        /// Any option other than Relic or Resource falls to the plain move, so Direction.E with
        /// Relic gives MovingRelicEast, and Direction.E with any other option gives MovingEast. A
        /// direction outside N, S, E and W gives SquadAction.NULL.
        /// </summary>
        public static SquadAction GetSquadMoveAction(this Direction dir, SquadMoveOption option)
        {
            switch (dir)
            {
                case Direction.N:
                    switch (option)
                    {
                        default: return SquadAction.MovingNorth;
                        case SquadMoveOption.Relic: return SquadAction.MovingRelicNorth;
                        case SquadMoveOption.Resource: return SquadAction.MovingResourceNorth;
                    }

                case Direction.S:
                    switch (option)
                    {
                        default: return SquadAction.MovingSouth;
                        case SquadMoveOption.Relic: return SquadAction.MovingRelicSouth;
                        case SquadMoveOption.Resource: return SquadAction.MovingResourceSouth;
                    }

                case Direction.E:
                    switch (option)
                    {
                        default: return SquadAction.MovingEast;
                        case SquadMoveOption.Relic: return SquadAction.MovingRelicEast;
                        case SquadMoveOption.Resource: return SquadAction.MovingResourceEast;
                    }

                case Direction.W:
                    switch (option)
                    {
                        default: return SquadAction.MovingWest;
                        case SquadMoveOption.Relic: return SquadAction.MovingRelicWest;
                        case SquadMoveOption.Resource: return SquadAction.MovingResourceWest;
                    }

                default: return SquadAction.NULL;
            }
        }
    }
}

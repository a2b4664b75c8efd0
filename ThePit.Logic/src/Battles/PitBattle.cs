/*
 * Holds one battle's identity, map, dungeon and fighter roster, and tracks which fighter is
 * active. SetCurrentFighters loads the roster, then activates a fighter by id through
 * SetActiveFighter, which also resets that fighter's turn state.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Dungeons;
using NUtility;
using NUtility.Shared;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Battles
{
    public class PitBattle : SbHashedObject
    {
        public const int TIME_COST_WAIT_FUMBLE = 14;
        public const float ANIMATION_TIME_ATTACK = 2.1f;
        public const int TIME_COST_NO_FREE_ACTION = 2;
        public const int TIME_COST_MOVE_PUSH = 2;
        public const int TIME_COST_BLINK = 1;

        public readonly int Id;
        public readonly string Name;
        public readonly bool IsTutorial;
        public readonly bool IsServer;
        public readonly DateTime StartTimeUtc;
        public readonly DateTime EndTimeUtc;
        public readonly BattleMap Map;
        public readonly PitDungeon Dungeon;
        private FighterInstance _activeFighter;
        public FighterInstance ActiveFighter { get { return _activeFighter; } }
        public bool IsPvP { get { return Fighters.IsPvP; } }
        public readonly PitBattleFighters Fighters = new PitBattleFighters();
        public readonly HashSet<PitPlayer> ToggledAiPlayers = new HashSet<PitPlayer>();
        public int MyTeamId = int.MinValue;

        public PitBattle(int id, string name, BattleMap map, PitDungeon dungeon, bool isTutorial, bool isServer)
        {
            Id = id;
            Name = name;
            Map = map;
            Dungeon = dungeon;
            IsTutorial = isTutorial;
            IsServer = isServer;
            StartTimeUtc = DateTime.UtcNow;
            // The end time is fixed at two hours after construction, because StartTimeUtc is taken
            // from the current UTC time.
            EndTimeUtc = StartTimeUtc.AddHours(2);
        }

        /// <summary>
        /// Fighters.Set runs before the lookup, and activeFighterId must name a fighter in the list
        /// because SetActiveFighter dereferences whatever Get returns.
        /// </summary>
        public void SetCurrentFighters(List<FighterInstance> fighters, int activeFighterId, int activeFighterShotClock, PitPlayer activeFighterController)
        {
            Fighters.Set(fighters);
            var activeFighter = Fighters.Get(activeFighterId);
            SetActiveFighter(activeFighter, activeFighterShotClock, true, activeFighterController);
        }

        /// <summary>
        /// Becoming active clears the fighter's guard and overwrites its free-move flag, shot clock
        /// and controller. The fighter passed in must not be null.
        /// </summary>
        public void SetActiveFighter(FighterInstance fighter, int activeFighterShotClock, bool freeTurnMoveAction, PitPlayer activeFighterController)
        {
            _activeFighter = fighter;
            _activeFighter.SetIsGuarding(false);
            _activeFighter.FreeTurnMoveAction = freeTurnMoveAction;
            _activeFighter.ShotClock = activeFighterShotClock;
            _activeFighter.Controller = activeFighterController;
        }

        public override string ToString()
        {
            return GetType().Name + ":" + Id + " (" + Name + ")";
        }

        /// <summary>
        /// A null node counts as blocked, so an off-grid result from BattleMap.GetNode can be
        /// passed straight in.
        /// </summary>
        public static bool IsBlocked(BattleNode node)
        {
            return node == null || node.IsBlocked;
        }
    }
}

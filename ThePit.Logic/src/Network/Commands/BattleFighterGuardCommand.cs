/*
 * Tells the client that a fighter is guarding. Execute looks the fighter up in the current battle,
 * applies the sent action time, sets the guard flag and fires FighterGuardsEventArgs; a missing
 * battle or fighter is ignored. Get fills a single shared instance from the fighter's id and
 * current ActionTime and clears its Cache.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class BattleFighterGuardCommand : ServerCommand
    {
        public int FighterId;
        public int ActionTime;

        public override byte TypeIdentityByte { get { return 129; } }

        protected override int GetCacheBufferSize()
        {
            // Two ints, 8 bytes, written and read in the order FighterId, ActionTime.
            return sizeof(int) * 2;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(ActionTime);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            ActionTime = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // Get Battle
            var battle = client.MyBattle;
            if (battle == null)
            {
                return;
            }

            // Get Fighter
            var fighter = battle.Fighters.Get(FighterId);
            if (fighter == null)
            {
                return;
            }
            fighter.SetActionTime(ActionTime);
            fighter.SetIsGuarding(true);

            // Send event
            var eventArgs = new FighterGuardsEventArgs(battle, fighter.MyFighter, ActionTime);
            client.FireEvent(eventArgs);
        }

        private static readonly BattleFighterGuardCommand _cache = new BattleFighterGuardCommand();
        /// <summary>
        /// Each call overwrites the shared instance, so an earlier result changes too.
        /// </summary>
        public static BattleFighterGuardCommand Get(FighterInstance fighter)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.ActionTime = fighter.ActionTime;
            return _cache;
        }
    }
}

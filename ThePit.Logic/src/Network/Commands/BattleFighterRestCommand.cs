/*
 * Tells the client that a fighter rested. Execute finds the fighter in the current battle, applies
 * the sent action time and absolute health, then fires FighterRestsEventArgs with the healed
 * amount; a missing battle or fighter is ignored. Get snapshots the fighter's id, ActionTime and
 * Health together with the healed amount into one shared instance and clears its Cache.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class BattleFighterRestCommand : ServerCommand
    {
        public int FighterId;
        public int ActionTime;
        public int Healed;
        public int FighterHealth;

        public override byte TypeIdentityByte { get { return 127; } }

        protected override int GetCacheBufferSize()
        {
            // Four ints, 16 bytes, in the same order in Serialize and Deserialize.
            return sizeof(int) * 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(ActionTime);
            data.Write(Healed);
            data.Write(FighterHealth);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            ActionTime = data.GetInt();
            Healed = data.GetInt();
            FighterHealth = data.GetInt();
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
            // Health is set from the server's absolute value; Healed only feeds the event.
            fighter.SetHealth(FighterHealth);

            // Send event
            var eventArgs = new FighterRestsEventArgs(battle, fighter.MyFighter, ActionTime, Healed);
            client.FireEvent(eventArgs);
        }

        private static readonly BattleFighterRestCommand _cache = new BattleFighterRestCommand();
        public static BattleFighterRestCommand Get(FighterInstance fighter, int healed)
        {
            // Clearing Cache before refilling the shared instance keeps it from reusing the
            // previous fighter's serialized bytes.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.ActionTime = fighter.ActionTime;
            _cache.Healed = healed;
            _cache.FighterHealth = fighter.Health;
            return _cache;
        }
    }
}

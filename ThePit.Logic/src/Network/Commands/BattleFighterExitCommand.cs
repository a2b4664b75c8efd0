/*
 * Carries a fighter id plus gave-up and hide flags to the client. Execute finds the fighter in the
 * current battle, takes it off its map node, zeroes its action time, and on a give-up sets health
 * to 0 and marks its report before firing FighterExitBattleEventArgs. Get refills one shared
 * static instance and clears its Cache, so each result must be used before the next Get.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class BattleFighterExitCommand : ServerCommand
    {
        public int FighterId;
        public bool GaveUp;
        public bool Hide;

        public override byte TypeIdentityByte { get { return 133; } }

        protected override int GetCacheBufferSize()
        {
            // One int and two bools: 4 + 1 + 1 = 6 bytes.
            return (sizeof(int) * 1) + (sizeof(bool) * 2);
        }

        /// <summary>
        /// The write order must match the read order in Deserialize.
        /// </summary>
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(GaveUp);
            data.Write(Hide);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            GaveUp = data.GetBool();
            Hide = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            // Get Battle
            var battle = client.MyBattle;
            // A missing battle or fighter ends Execute quietly, with no event.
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
            var node = fighter.MyLoc;
            // The node is cleared only if it still holds this fighter, so a node already taken by
            // another fighter is left alone.
            if (node != null && node.Fighter == fighter)
            {
                node.SetFighter(null);
            }
            fighter.SetActionTime(0);
            if (GaveUp)
            {
                fighter.SetHealth(0);
                fighter.MyBattleReport.GaveUp = true;
            }

            // Send event
            var eventArgs = new FighterExitBattleEventArgs(battle, fighter.MyFighter, GaveUp, Hide);
            client.FireEvent(eventArgs);
        }

        private static readonly BattleFighterExitCommand _cache = new BattleFighterExitCommand();
        public static BattleFighterExitCommand Get(FighterInstance fighter, bool gaveUp, bool hide)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.GaveUp = gaveUp;
            _cache.Hide = hide;
            return _cache;
        }
    }
}

/*
 * Payload-free server command that takes the client out of its battle. It clears the battle
 * instance of every known fighter, then clears MyBattle, then fires a BattleExitEventArgs. Get
 * always returns the same shared instance.
 */
using ThePit.Logic.Battles;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class BattleExitCommand : ServerCommand
    {
        public override byte TypeIdentityByte
        {
            get
            {
                return 91;
            }
        }

        protected override int GetCacheBufferSize()
        {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
        }

        public override void Deserialize(IBinaryBuffer data)
        {
        }

        public override void Execute(IPitClient client)
        {
            // Fighter instances are cleared before MyBattle and before the event fires, so
            // handlers see the client fully out of battle.
            foreach (Fighters.PitFighter fighter in client.Fighters.Values)
            {
                fighter.Instance = null;
            }
            client.MyBattle = null;
            BattleExitEventArgs e = new BattleExitEventArgs();
            client.FireEvent(e);
        }

        public static BattleExitCommand Get()
        {
            return _cache;
        }

        static readonly BattleExitCommand _cache = new BattleExitCommand();
    }
}

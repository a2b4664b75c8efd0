/*
 * Server command with no payload. When executed on the client, it requires the client's current
 * battle to exist and hold at least one fighter, then fires BattleEnterEventArgs; either failed
 * check throws instead. Get always returns the same static instance.
 */
using System;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class BattleEnterCommand : ServerCommand
    {
        public override byte TypeIdentityByte { get { return 89; } }

        /// <summary>
        /// Reserves one byte even though Serialize writes nothing.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return sizeof(byte);
        }

        public override void Serialize(IBinaryBuffer data)
        {
        }

        public override void Deserialize(IBinaryBuffer data)
        {
        }

        public override void Execute(IPitClient client)
        {
            var myBattle = client.MyBattle;
            if (myBattle == null)
            {
                throw new Exception("Battle was null");
            }
            if (myBattle.Fighters.Count <= 0)
            {
                throw new Exception("Battle FighterCount was 0");
            }

            // Send event
            var eventArgs = new BattleEnterEventArgs(myBattle);
            client.FireEvent(eventArgs);
        }

        private static readonly BattleEnterCommand _cache = new BattleEnterCommand();
        public static BattleEnterCommand Get()
        {
            return _cache;
        }
    }
}

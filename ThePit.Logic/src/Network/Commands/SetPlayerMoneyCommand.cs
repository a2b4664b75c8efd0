/*
 * Syncs a player's money value to the client. Execute finds the player by id, or adds a ?LOADING?
 * placeholder, and stores the value. It raises a money-change event only for the local player when
 * a previously set amount actually changes.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerMoneyCommand : ServerCommand
    {
        public int PlayerId;
        public int Value;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandSetPlayerMoney; }
        }

        protected override int GetCacheBufferSize()
        {
            // The payload is two ints: the player id and the amount.
            return 4 + 4;
        }

        public void Set(PlayerMoney value)
        {
            Cache = null;
            // The PlayerMoney passed in must have a non-null Player.
            PlayerId = value.Player.Id;
            Value = value.Value;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(Value);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            Value = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var person = client.Players.Get(PlayerId);
            if (person == null)
            {
                person = new PitPlayer(false)
                {
                    Id = PlayerId,
                    Name = "?LOADING?"
                };
                client.Players.Add(person);
            }
            {
                var money = person.Money;

                // A LastChangedId of zero or below means no earlier value was set, so -1 marks it
                // as having no old amount.
                var oldMoney = money.LastChangedId <= 0 ? -1 : money.Value;
                // The PlayerMoney setter raises negative values to 0 and notifies only on a real
                // change.
                money.Value = Value;

                // For example, going from 100 to 150 raises the event for the local player, while
                // the first value received, or a value equal to the old amount, does not.
                if (person == client.MyPlayer && oldMoney > -1 && oldMoney != Value)
                {
                    var e = new ShowPlayerMoneyChangeEventArgs(person);
                    client.FireEvent(e);
                }
            }
        }
    }
}

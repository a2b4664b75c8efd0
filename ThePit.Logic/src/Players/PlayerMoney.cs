/*
 * Holds one player's money amount as a network-syncable object. Setting Value raises negative
 * amounts to zero and notifies only on a real change. Sending it first sends the owning player,
 * and the data goes out through one SetPlayerMoneyCommand per money object that is reused each
 * time.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
    public class PlayerMoney : SbNetSendable
    {
        private int _value;

        public PlayerMoney(PitPlayer player)
        {
            Player = player;
        }

        public readonly PitPlayer Player;
        private SetPlayerMoneyCommand _command;

        public int Value
        {
            get { return _value; }
            set
            {
                // For example, -50 is stored as 0.
                if (value < 0)
                    value = 0;

                if (_value == value)
                    return;

                _value = value;
                OnChanged();
            }
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // The owning player is sent before the money, so the receiver can match PlayerId to a
            // known player.
            Player.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // Do nothing.
        }

        protected override ISbNetCommand GetNetCommand()
        {
            // The command is created once, then refilled with the current player id and amount on
            // each call.
            if (_command == null)
                _command = new SetPlayerMoneyCommand();

            _command.Set(this);
            return _command;
        }
    }
}

/*
 * Holds a guild's money amount as a network-sendable value. Setting Value clamps negatives to zero
 * and calls OnChanged only when the stored amount actually changes. When sent, PreSendTo sends the
 * owning guild first. After that, one SetGuildMoneyCommand held per instance is refilled from this
 * object and returned.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Events;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Guilds
{
    public class GuildMoney : SbNetSendable
    {
        public readonly PitGuild Guild;

        private int _value;
        private SetGuildMoneyCommand _command;

        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // A request of -5 is stored as 0. If the clamped value equals the current one, the
                // setter returns early and no change is raised.
                if (value < 0)
                {
                    value = 0;
                }
                if (_value == value)
                {
                    return;
                }
                _value = value;
                OnChanged();
            }
        }

        public GuildMoney(PitGuild guild)
        {
            Guild = guild;
        }

        protected override void PreSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
        {
            Guild.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
        {
        }

        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
            {
                _command = new SetGuildMoneyCommand();
            }
            // The same command object is refilled on every call, so its fields always reflect the
            // money at the moment of sending.
            _command.Set(this);
            return _command;
        }
    }
}

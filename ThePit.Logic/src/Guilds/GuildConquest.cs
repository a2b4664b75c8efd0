/*
 * Keeps a guild's conquest tile count and the dungeon nodes it holds, and syncs the count to
 * clients as a network sendable. TileCount reads and writes the guild's database object directly,
 * so the stored value and the synced value are the same number. Sending this object first sends
 * its guild, then builds one reusable SetGuildConquestCommand from the current state.
 */
namespace ThePit.Logic.Guilds
{
    using System.Collections.Generic;

    using ThePit.Logic.Dungeons;
    using ThePit.Logic.Network.Commands;

    public class GuildConquest : NUtility.Shared.Network.SbNetSendable
    {
        #region Members (4)

        // Public Fields (4) 

        public int TileCount
        {
            get
            {
                return this.Guild.Stats.GuildDbObj.Conquest;
            }
            set
            {
                // Negative counts are clamped, so setting -3 stores 0.
                if (value < 0)
                    value = 0;

                // An unchanged value returns early, so OnChanged fires only on a real change.
                if (this.Guild.Stats.GuildDbObj.Conquest == value)
                    return;

                Guild.Stats.GuildDbObj.Conquest = value;
                OnChanged();
            }
        }

        public readonly HashSet<DungeonNode> Nodes = new HashSet<DungeonNode>();

        public readonly PitGuild Guild;

        public int TempRank;

        private SetGuildConquestCommand _command;

        #endregion Fields

        #region Constructors (1)

        // Public Constructors (1) 

        public GuildConquest(PitGuild guild)
        {
            this.Guild = guild;
        }

        #endregion Constructors

        #region Methods (3)

        // Protected Methods (3) 

        protected override void PreSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {
            // The owning guild is sent to the same session first, with the same tested set.
            this.Guild.SendTo(session, tested);
        }
        protected override void PostSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {
            
        }
        protected override NUtility.Shared.Network.ISbNetCommand GetNetCommand()
        {
            // One command instance is created lazily and refilled from this object on every call.
            if (this._command == null)
                this._command = new SetGuildConquestCommand();

            this._command.Set(this);
            return this._command;
        }

        #endregion Methods
    }
}

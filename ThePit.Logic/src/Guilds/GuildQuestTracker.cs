/*
 * Ties quest-progress tracking to one guild that is fixed at construction. A send first forwards
 * to that guild with the caller's tested set. The network command is one cached
 * SetGuildQuestTrackerCommand, refilled from this tracker on each request.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Guilds
{
    /// <summary>
    /// Tracks quest progress for a guild.
    /// </summary>
    public class GuildQuestTracker : QuestTracker
    {
        public readonly PitGuild Guild;

        public GuildQuestTracker(PitGuild guild)
        {
            Guild = guild;
        }

        /// <summary>
        /// Passes along the same tested set that this method received.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Guild.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            
        }

        private SetGuildQuestTrackerCommand _command;

        /// <summary>
        /// Each call overwrites the single reused command, so an earlier return value also shows
        /// the latest state.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new SetGuildQuestTrackerCommand();

            _command.Set(this);
            return _command;
        }
    }
}

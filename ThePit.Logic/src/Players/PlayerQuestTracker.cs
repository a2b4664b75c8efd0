/*
 * Ties quest-progress tracking to one player that is fixed at construction. A send first forwards
 * to that player with the caller's tested set. The network command is one cached
 * SetPlayerQuestTrackerCommand, refilled from this tracker on each request.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Players
{
    /// <summary>
    /// Tracks quest progress for a player.
    /// </summary>
    public class PlayerQuestTracker : QuestTracker
    {
        public readonly PitPlayer Player;

        public PlayerQuestTracker(PitPlayer player)
        {
            Player = player;
        }

        /// <summary>
        /// Passes along the same tested set that this method received.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Player.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            
        }

        private SetPlayerQuestTrackerCommand _command;

        /// <summary>
        /// Each call overwrites the single reused command, so an earlier return value also shows
        /// the latest state.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new SetPlayerQuestTrackerCommand();

            _command.Set(this);
            return _command;
        }
    }
}

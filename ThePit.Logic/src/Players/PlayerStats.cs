/*
 * Wraps a player's DbPlayerStats record as a network-sendable value. LastOnlineDays raises
 * OnChanged only on a real change, and LastOnlineDisplay turns that day count into a label. Other
 * stats written straight into DbObj do not raise OnChanged. When sent, the owning player goes
 * first, then one reused SetPlayerStatsCommand.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
    public class PlayerStats : SbNetSendable
    {
        /// <summary>
        /// AI players always show "Online (AI)". Otherwise the thresholds are inclusive upper
        /// bounds checked in order. For example, 10 days yields "Last Week", 45 yields "Last
        /// Month", and anything over 60 yields "Inactive". Zero or negative counts yield "Today".
        /// </summary>
        public string LastOnlineDisplay
        {
            get
            {
                if (Player.IsAI)
                {
                    return "Online (AI)";
                }

                int days = DbObj.LastOnlineDays;
                if (days <= 1)
                {
                    return "Today";
                }
                if (days <= 2)
                {
                    return "Yesterday";
                }
                if (days <= 7)
                {
                    return "This Week";
                }
                if (days <= 14)
                {
                    return "Last Week";
                }
                if (days <= 30)
                {
                    return "This Month";
                }
                if (days <= 60)
                {
                    return "Last Month";
                }
                return "Inactive";
            }
        }

        public int LastOnlineDays
        {
            get
            {
                return DbObj.LastOnlineDays;
            }
            set
            {
                if (DbObj.LastOnlineDays == value)
                {
                    return;
                }
                DbObj.LastOnlineDays = value;
                OnChanged();
            }
        }

        /// <summary>
        /// DbObj is a public field. Changes made directly to it raise no change notification.
        /// </summary>
        public DbPlayerStats DbObj = new DbPlayerStats();
        public readonly PitPlayer Player;

        private SetPlayerStatsCommand _command;

        public PlayerStats(PitPlayer player)
        {
            Player = player;
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Player.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }

        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
            {
                _command = new SetPlayerStatsCommand();
            }
            _command.Set(this);
            return _command;
        }
    }
}

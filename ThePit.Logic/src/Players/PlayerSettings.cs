/*
 * Exposes a player's boolean preferences over a DbPlayerSettings record as a network-sendable
 * value. Each property reads and writes the record directly. A setter calls OnChanged only when
 * the stored value actually differs. When sent, the owning player goes first, then one reused
 * SetPlayerSettingsCommand refilled from this object.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
    public class PlayerSettings : SbNetSendable
    {
        public bool ProfanityFilter
        {
            get
            {
                return DbObj.ProfanityFilter;
            }
            set
            {
                // Writing the current value returns early without raising a change. Every setter
                // below uses the same guard.
                if (DbObj.ProfanityFilter == value)
                {
                    return;
                }
                DbObj.ProfanityFilter = value;
                OnChanged();
            }
        }

        public bool OfflineAi
        {
            get
            {
                return DbObj.OfflineAi;
            }
            set
            {
                if (DbObj.OfflineAi == value)
                {
                    return;
                }
                DbObj.OfflineAi = value;
                OnChanged();
            }
        }

        public bool ChatTimestamps
        {
            get
            {
                return DbObj.ChatTimestamps;
            }
            set
            {
                if (DbObj.ChatTimestamps == value)
                {
                    return;
                }
                DbObj.ChatTimestamps = value;
                OnChanged();
            }
        }

        public bool DungeonCameraSnapback
        {
            get
            {
                return DbObj.DungeonCameraSnapback;
            }
            set
            {
                if (DbObj.DungeonCameraSnapback == value)
                {
                    return;
                }
                DbObj.DungeonCameraSnapback = value;
                OnChanged();
            }
        }

        public bool AutoJoinBattles
        {
            get
            {
                return DbObj.AutoJoinBattles;
            }
            set
            {
                if (DbObj.AutoJoinBattles == value)
                {
                    return;
                }
                DbObj.AutoJoinBattles = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Backed by the record's FullEvents field, which has a different name from this property.
        /// </summary>
        public bool FullLogEvents
        {
            get
            {
                return DbObj.FullEvents;
            }
            set
            {
                if (DbObj.FullEvents == value)
                {
                    return;
                }
                DbObj.FullEvents = value;
                OnChanged();
            }
        }

        /// <summary>
        /// DbObj is a public, replaceable field. Assigning it, or writing its fields directly,
        /// skips the change checks and raises no OnChanged.
        /// </summary>
        public DbPlayerSettings DbObj = new DbPlayerSettings();
        public readonly PitPlayer Player;

        private SetPlayerSettingsCommand _command;

        public PlayerSettings(PitPlayer player)
        {
            Player = player;
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // The owning player is sent before the settings.
            Player.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }

        /// <summary>
        /// One command object per settings instance is reused and refilled on each send, so it
        /// carries the current values.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
            {
                _command = new SetPlayerSettingsCommand();
            }
            _command.Set(this);
            return _command;
        }
    }
}

/*
 * Keeps one player's friend and ignore lists, keyed by player id, as a network-syncable object.
 * The SetIsFriend and SetIsIgnored methods move a player from one list to the other and raise
 * change notifications. Before this object is sent, its owner and every listed player are sent,
 * and one SetPlayerSocialCommand is reused for the data.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
    public class PlayerSocial : SbNetSendable
    {
        /// <summary>
        /// These limits are exposed only through IsFriendsFull and IsIgnoredFull; none of the
        /// setters below check them.
        /// </summary>
        public const int MAX_FRIENDS = 30;
        public const int MAX_IGNORE = 30;

        public PlayerSocial(PitPlayer player)
        {
            Player = player;
        }

        public readonly PitPlayer Player;
        private SetPlayerSocialCommand _command;

        /// <summary>
        /// SetIsFriend and SetIsIgnored keep a player id in at most one of these two maps.
        /// </summary>
        private Dictionary<int, PitPlayer> _friendsById = new Dictionary<int, PitPlayer>();
        private Dictionary<int, PitPlayer> _ignoresById = new Dictionary<int, PitPlayer>();

        public bool IsFriendsFull
        {
            get { return _friendsById.Count >= MAX_FRIENDS; }
        }

        public bool IsIgnoredFull
        {
            get { return _ignoresById.Count >= MAX_IGNORE; }
        }

        public IEnumerable<int> FriendKeys
        {
            get { return _friendsById.Keys; }
        }

        public IEnumerable<PitPlayer> Friends
        {
            get { return _friendsById.Values; }
            set
            {
                // The whole map is replaced. ToDictionary throws if two players share an Id, and a
                // null sequence throws as well.
                _friendsById = value.ToDictionary(o => o.Id);
                OnChanged();
            }
        }

        public IEnumerable<int> IgnoreKeys
        {
            get { return _ignoresById.Keys; }
        }

        public IEnumerable<PitPlayer> Ignored
        {
            get { return _ignoresById.Values; }
            set
            {
                _ignoresById = value.ToDictionary(o => o.Id);
                OnChanged();
            }
        }

        public void Remove(PitPlayer remove)
        {
            // Both maps are cleared for this id, and a change is signalled only if something was
            // actually removed.
            var friend = _friendsById.Remove(remove.Id);
            var ignored = _ignoresById.Remove(remove.Id);

            if (friend || ignored)
                OnChanged();
        }

        public bool IsFriend(PitPlayer other)
        {
            return _friendsById.ContainsKey(other.Id);
        }

        /// <summary>
        /// This overload checks by id alone, without needing the player object.
        /// </summary>
        public bool IsIgnored(int playerId)
        {
            return _ignoresById.ContainsKey(playerId);
        }

        public bool IsIgnored(PitPlayer other)
        {
            return _ignoresById.ContainsKey(other.Id);
        }

        public void SetIsFriend(PitPlayer other, bool value)
        {
            // Befriending removes the player from the ignore list, and a change is signalled even
            // when nothing differs.
            if (value)
            {
                _ignoresById.Remove(other.Id);
                _friendsById[other.Id] = other;
            }
            else
                _friendsById.Remove(other.Id);

            OnChanged();
        }

        public void SetIsIgnored(PitPlayer other, bool value)
        {
            if (value)
            {
                // Staff members and the owner cannot be ignored, and this returns without
                // signalling a change.
                if (other.StaffMember || other == Player)
                    return;

                _friendsById.Remove(other.Id);
                _ignoresById[other.Id] = other;
            }
            else
                _ignoresById.Remove(other.Id);

            OnChanged();
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // The owner, then the friends, then the ignored players are sent ahead of this object;
            // the shared tested set is passed along to each call.
            Player.SendTo(session, tested);

            foreach (var friend in _friendsById.Values)
                friend.SendTo(session, tested);

            foreach (var ignore in _ignoresById.Values)
                ignore.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // Do nothing.
        }

        protected override ISbNetCommand GetNetCommand()
        {
            // The command is created once, and Set copies the current lists into it before each
            // send.
            if (_command == null)
                _command = new SetPlayerSocialCommand();

            _command.Set(this);
            return _command;
        }
    }
}

/*
 * Holds a player's set of key strings as a network-sendable value. A list kept in sorted order
 * backs enumeration and Count, while a hash set backs membership tests. Add, Remove and the Values
 * setter keep both collections in step and call OnChanged. When sent, the owning player goes
 * first, then one reused SetPlayerKeychainCommand refilled from this object.
 */
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
    public class PlayerKeychain : SbNetSendable
    {
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        public IEnumerable<string> Values
        {
            get
            {
                return _list;
            }
            // Replaces both collections from the same input, and the list is sorted. OnChanged is
            // always raised, even if the contents did not change.
            set
            {
                _list = new List<string>(value);
                if (_list.Count > 1)
                {
                    _list.Sort();
                }
                _hash = new HashSet<string>(value);
                OnChanged();
            }
        }

        private List<string> _list = new List<string>();
        private HashSet<string> _hash = new HashSet<string>();

        public readonly PitPlayer Player;

        private SetPlayerKeychainCommand _command;

        public PlayerKeychain(PitPlayer player)
        {
            Player = player;
        }

        /// <summary>
        /// Null or empty strings are never reported as contained.
        /// </summary>
        public bool Contains(string value)
        {
            return !string.IsNullOrEmpty(value) && _hash.Contains(value);
        }

        /// <summary>
        /// Returns false, with no change raised, for null, empty or already-present keys. On
        /// success the list is re-sorted, so Values stays ordered.
        /// </summary>
        public bool Add(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            if (!_hash.Add(value))
            {
                return false;
            }

            _list.Add(value);
            if (_list.Count > 1)
            {
                _list.Sort();
            }
            OnChanged();
            return true;
        }

        /// <summary>
        /// The hash set decides whether the key was present. Removing from an already sorted list
        /// keeps it sorted, so no sort is needed here.
        /// </summary>
        public bool Remove(string value)
        {
            if (!_hash.Remove(value))
            {
                return false;
            }

            _list.Remove(value);
            OnChanged();
            return true;
        }

        /// <summary>
        /// The owning player is sent before the keychain, so the client knows the player the
        /// keychain belongs to.
        /// </summary>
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
                _command = new SetPlayerKeychainCommand();
            }
            _command.Set(this);
            return _command;
        }
    }
}

/*
 * Stores a player's titles in insertion order and pushes changes over the network. A list keeps
 * the order that Values returns, and a hash set backs Count, lookups and duplicate rejection. Add
 * and Remove keep the two collections in step and raise OnChanged only when something changed.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using NUtility.Shared.Network;
using NUtility;
using ThePit.Logic;

namespace ThePit.Logic.Players
{
	public class PlayerTitles : SbNetSendable
	{
		public readonly PitPlayer Player;
		private List<string> _valuesList = new List<string>();
		private HashSet<string> _valuesHash = new HashSet<string>();

		private SetPlayerTitlesCommand _command;

		public int Count
		{
			// Counted from the set, so it excludes any duplicates the Values setter may have put
			// in the list.
			get { return _valuesHash.Count; }
		}

		public IEnumerable<string> Values
		{
			get
			{
				// Returns the internal list itself.
				return _valuesList;
			}
			set
			{
				// The input is enumerated twice and is not deduplicated for the list: assigning
				// "A", "A" leaves two entries in Values but a Count of 1. OnChanged fires even
				// when the titles are unchanged.
				_valuesList = new List<string>(value);
				_valuesHash = new HashSet<string>(value);
				this.OnChanged();
			}
		}

		public PlayerTitles(PitPlayer player)
		{
			this.Player = player;
		}

		public bool Contains(string value)
		{
			// Null and empty strings are never reported as present.
			return !string.IsNullOrEmpty(value) && _valuesHash.Contains(value);
		}

		public bool Add(string title)
		{
			if (string.IsNullOrEmpty(title))
			{
				return false;
			}

			if (_valuesHash.Add(title))
			{
				_valuesList.Add(title);
				this.OnChanged();
				return true;
			}

			return false;
		}

		public bool Remove(string title)
		{
			if (false == _valuesHash.Remove(title))
			{
				return false;
			}

			// Removes only the first matching list entry.
			_valuesList.Remove(title);
			this.OnChanged();
			return true;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			this.Player.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{

		}

		protected override ISbNetCommand GetNetCommand()
		{
			if (null == _command)
			{
				_command = new SetPlayerTitlesCommand();
			}
			
			_command.Set(this);
			return _command;
		}
	}
}

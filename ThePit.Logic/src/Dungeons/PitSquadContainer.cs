/*
 * Holds a set of squads for a parent object and keeps running tallies over them. Add and Remove,
 * both internal, first check a hash set so that each squad is stored and counted once. They then
 * adjust the AI totals, overall and per faction by rank, with Deity counted as Leader. Queries by
 * player use a dictionary built lazily from the list and discarded in OnChanged after every
 * successful change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using NUtility.Shared;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons
{
	/// <summary>
	/// Like a modifiable read-only list
	/// </summary>
	public class PitSquadContainer<TParent> : SbMutable
	{
		#region Members - List
		public int Count
		{
			get { return _values.Count; }
		}

		/// <summary>
		/// On an empty container this is false, since AiCount and Count are both 0.
		/// </summary>
		public bool HasNonAi
		{
			get { return AiCount != _values.Count; }
		}

		public bool HasAi
		{
			get { return AiCount > 0; }
		}

		public bool HasAiMinions
		{
			get { return AiMinionCount > 0; }
		}

		public bool HasAiOfficers
		{
			get { return AiOfficerCount > 0; }
		}

		public bool HasAiLeaders
		{
			get { return AiLeaderCount > 0; }
		}

		/// <summary>
		/// With 5 squads of which 3 are AI, this gives 2.
		/// </summary>
		public int PlayerSquadCount
		{
			get { return _values.Count - AiCount; }
		}

		/// <summary>
		/// Counts every AI squad, including one whose AiType is NULL, which no rank counter
		/// records; so this total can exceed the sum of the three rank counts.
		/// </summary>
		public int AiCount
		{
			get;
			private set;
		}

		public int AiMinionCount
		{
			get;
			private set;
		}

		public int AiOfficerCount
		{
			get;
			private set;
		}

		public int AiLeaderCount
		{
			get;
			private set;
		}

		// DO NOT allow external modifications to the collection!
		private readonly List<PitSquad> _values = new List<PitSquad>();
		/// <summary>
		/// Kept in step with _values so membership checks are fast; Add and Remove test it first.
		/// </summary>
		private readonly HashSet<PitSquad> _hash = new HashSet<PitSquad>();

		/// <summary>
		/// Indexed directly by (int)DireFaction, so a squad with faction NULL lands in slot 0.
		/// </summary>
		private readonly int[] _factionMinionCount = new int[PitConstants.Factions.Length + 1];

		private readonly int[] _factionOfficerCount = new int[PitConstants.Factions.Length + 1];
		// NOTE: DeitySquads are in leaderSquads because they behave the same

		private readonly int[] _factionLeaderCount = new int[PitConstants.Factions.Length + 1];
		#endregion

		#region Members - Players
		// DO NOT allow external modifications to the collection!
		private Dictionary<PitPlayer, List<PitSquad>> _squadsByPlayer;

		/// <summary>
		/// Returns the backing list itself, in insertion order; enumerating it while Add or Remove
		/// runs makes the List enumerator throw.
		/// </summary>
		public IEnumerable<PitSquad> Values
		{
			get { return _values; }
		}

		public IEnumerable<PitPlayer> Players
		{
			get
			{
				TryInitPlayers();

				return _squadsByPlayer.Keys;
			}
		}

		public bool HasPlayers
		{
			get
			{
				TryInitPlayers();

				return _squadsByPlayer.Count > 0;
			}
		}

		public readonly TParent Parent;
		#endregion

		#region Constructors
		public PitSquadContainer(TParent parent)
		{
			Parent = parent;
		}
		#endregion

		#region Methods
		/// <summary>
		/// For example, 2 officers and 1 leader in the faction give 3.
		/// </summary>
		public int GetNonMinionSquadCount(DireFaction faction)
		{
			return _factionOfficerCount[(int)faction] + _factionLeaderCount[(int)faction];
		}

		/// <summary>
		/// Leader and Deity read the same counter and return the same number; NULL throws
		/// EnumValueException.
		/// </summary>
		public int GetSquadCount(DireFaction faction, FighterAiType aiType)
		{
			switch (aiType)
			{
				case FighterAiType.Minion:
					return _factionMinionCount[(int)faction];
				case FighterAiType.Officer:
					return _factionOfficerCount[(int)faction];
				case FighterAiType.Leader:
				case FighterAiType.Deity:
					return _factionLeaderCount[(int)faction];

				default:
					throw new EnumValueException();
			}
		}

		/// <summary>
		/// Gives null for a player with no listed squads that are not deleted.
		/// </summary>
		public List<PitSquad> GetSquads(PitPlayer player)
		{
			TryInitPlayers();

			List<PitSquad> values;

			_squadsByPlayer.TryGetValue(player, out values);

			// DO NOT allow external modifications to the collection!
			return values;
		}

		public int GetSquadCount(PitPlayer player)
		{
			TryInitPlayers();

			List<PitSquad> values;

			if (_squadsByPlayer.TryGetValue(player, out values))
			{
				return values.Count;
			}

			return 0;
		}

		public bool Contains(PitSquad value)
		{
			return value != null && _hash.Contains(value);
		}

		public bool Contains(PitPlayer value)
		{
			if (value == null)
			{
				return false;
			}

			TryInitPlayers();

			return _squadsByPlayer.ContainsKey(value);
		}

		/// <summary>
		/// Rejects null and duplicates before any counter changes, so the tallies always match the
		/// contents of _hash.
		/// </summary>
		internal bool Add(PitSquad value)
		{
			if (value == null || !_hash.Add(value))
			{
				return false; // value is invalid or already included
			}

			if (value.IsAI)
			{
				AiCount++;

				switch (value.AiType)
				{
					case FighterAiType.Minion:
						AiMinionCount++;
						_factionMinionCount[(int)value.Faction]++;
						break;
					case FighterAiType.Officer:
						AiOfficerCount++;
						_factionOfficerCount[(int)value.Faction]++;
						break;
					case FighterAiType.Deity:
					case FighterAiType.Leader:
						AiLeaderCount++;
						_factionLeaderCount[(int)value.Faction]++;
						break;
				}
			}

			_values.Add(value);
			
			// Also drops the cached player map, so the next player query includes this squad.
			OnChanged();

			return true;
		}

		/// <summary>
		/// Counters are decremented using the squad's current IsAI, AiType and Faction, so these
		/// must still match their values at Add.
		/// </summary>
		internal bool Remove(PitSquad value)
		{
			if (value == null || !_hash.Remove(value))
			{
				return false; // value is invalid or not included
			}

			if (value.IsAI)
			{
				AiCount--;

				switch (value.AiType)
				{
					case FighterAiType.Minion:
						AiMinionCount--;
						_factionMinionCount[(int)value.Faction]--;
						break;
					case FighterAiType.Officer:
						AiOfficerCount--;
						_factionOfficerCount[(int)value.Faction]--;
						break;
					case FighterAiType.Deity:
					case FighterAiType.Leader:
						AiLeaderCount--;
						_factionLeaderCount[(int)value.Faction]--;
						break;
				}
			}

			_values.Remove(value);
			
			OnChanged();

			return true;
		}

		public Dictionary<PitPlayer, List<PitSquad>> GetSquadsByPlayer()
		{
			TryInitPlayers();

			return _squadsByPlayer;
		}

		/// <summary>
		/// Skips squads marked IsDeleted, so such a squad still counts in Count and the AI totals
		/// but is missing from every player query.
		/// </summary>
		private void TryInitPlayers()
		{
			if (_squadsByPlayer != null)
			{
				return;
			}

			var squadsByPlayer = new Dictionary<PitPlayer, List<PitSquad>>();

			List<PitSquad> squads;

			foreach (PitSquad squad in _values)
			{
				if (squad.IsDeleted)
				{
					continue;
				}

				if (!squadsByPlayer.TryGetValue(squad.Player, out squads))
				{
					squads = new List<PitSquad>();

					squadsByPlayer[squad.Player] = squads;
				}

				squads.Add(squad);
			}

			_squadsByPlayer = squadsByPlayer;
		}

		protected override void OnChanged()
		{
			// Cleared before the base notification, so a handler that queries players gets a
			// rebuilt map.
			_squadsByPlayer = null;

			base.OnChanged();
		}
		#endregion
	}
}

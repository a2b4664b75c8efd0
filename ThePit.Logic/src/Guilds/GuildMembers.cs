/*
 * Holds the membership set of one guild. Lookup is public, but Add and Remove are internal; both
 * return false when the player is already in the set or is missing from it.
 */
namespace ThePit.Logic.Guilds
{
	using ThePit.Logic.Players;
	using System.Collections.Generic;

	public class GuildMembers
	{
		public readonly PitGuild Guild;

		private readonly HashSet<PitPlayer> _values = new HashSet<PitPlayer>();

		public int Count
		{
			get { return _values.Count; }
		}

		public IEnumerable<PitPlayer> Values
		{
			// Returns the live set itself, so enumeration follows the set's order and not the
			// order in which members joined.
			get { return _values; }
		}

		public GuildMembers(PitGuild guild)
		{
			this.Guild = guild;
		}

		public bool Contains(PitPlayer value) { return _values.Contains(value); }
		internal bool Add(PitPlayer value) { return _values.Add(value); }
		internal bool Remove(PitPlayer value) { return _values.Remove(value); }
	}
}

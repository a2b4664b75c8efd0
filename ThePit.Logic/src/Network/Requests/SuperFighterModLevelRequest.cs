/*
 * Sends a fighter id and a new level as two ints, in that order. Get overwrites one static
 * instance and clears Cache.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModLevelRequest : ClientRequest
	{
		public int FighterId;
		public int Level;

		#region Logic

		public override byte TypeIdentityByte { get { return 182; } }

		protected override int GetCacheBufferSize()
		{
			// Two ints, four bytes each.
			return 8;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(Level);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			// Level is read after FighterId, the order Serialize writes.
			Level = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterModLevelRequest _cache = new SuperFighterModLevelRequest();
		public static SuperFighterModLevelRequest Get(PitFighter fighter, int level)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			// The level goes through unchanged, with no range enforced here.
			_cache.Level = level;
			return _cache;
		}

		#endregion
	}
}

/*
 * Sends one fighter id to the server. The int is the whole payload, and Get fills a single shared
 * instance from the given PitFighter.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterCloneRequest : ClientRequest
	{
		public int FighterId;

		#region Logic

		public override byte TypeIdentityByte { get { return 164; } }

		protected override int GetCacheBufferSize()
		{
			// Four bytes for FighterId.
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterCloneRequest _cache = new SuperFighterCloneRequest();
		public static SuperFighterCloneRequest Get(PitFighter fighter)
		{
			// Reset whenever FighterId changes. The returned object is the same one on every call.
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			return _cache;
		}

		#endregion
	}
}

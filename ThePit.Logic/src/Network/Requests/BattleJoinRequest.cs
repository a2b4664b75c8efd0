/*
 * Client request to join a battle by id, serialized as one 4-byte int. Execute hands itself to the
 * server's overload for this type. Get refills one shared instance, so each call overwrites the
 * last.
 */
namespace ThePit.Logic.Network.Requests
{
	using NUtility.Shared;
	using NUtility.Shared.Network;

	public class BattleJoinRequest : ClientRequest
	{
		private static readonly BattleJoinRequest _cache = new BattleJoinRequest();

		public int BattleId;

		public override byte TypeIdentityByte
		{
			get { return PitRequestType.RequestBattleJoin; }
		}

		protected override int GetCacheBufferSize()
		{
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.BattleId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.BattleId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static BattleJoinRequest Get(int battleId)
		{
			_cache.Cache = null;
			// Cache is cleared before the id changes.
			_cache.BattleId = battleId;
         
         return _cache;
		}
	}
}

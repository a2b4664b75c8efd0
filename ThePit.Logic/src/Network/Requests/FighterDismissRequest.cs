/*
 * Client request to dismiss a fighter, sent as its 4-byte id. Execute passes the request to the
 * server's matching overload. Get refills one shared instance, so the previous request is
 * overwritten.
 */
namespace ThePit.Logic.Network.Requests
{
	using ThePit.Logic.Fighters;
	using NUtility.Shared;
	using NUtility.Shared.Network;

	public class FighterDismissRequest : ClientRequest
	{
		private static readonly FighterDismissRequest _cache = new FighterDismissRequest();

		public int FighterId;

		public override byte TypeIdentityByte
		{
			get { return PitRequestType.RequestFighterDismiss; }
		}

		protected override int GetCacheBufferSize()
		{
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.FighterId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.FighterId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static FighterDismissRequest Get(PitFighter fighter)
		{
			_cache.Cache = null;
			// Needs a non-null fighter, since only its id is read and sent.
			_cache.FighterId = fighter.Id;
			
			return _cache;
		}
	}
}

/*
 * Sends a fighter id and a target player given by name rather than by id. Get fills one shared
 * instance.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterMoveRequest : ClientRequest
	{
		public int FighterId;
		public string PlayerName;

		#region Logic

		public override byte TypeIdentityByte { get { return 168; } }

		protected override int GetCacheBufferSize()
		{
			// Id, one length byte, then one byte per name character: a six-letter name needs 11.
			return 5 + PlayerName.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(PlayerName);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			PlayerName = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterMoveRequest _cache = new SuperFighterMoveRequest();
		public static SuperFighterMoveRequest Get(PitFighter fighter, string playerName)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			// The name is stored as given. It must be non-null, since GetCacheBufferSize reads its
			// Length.
			_cache.PlayerName = playerName;
			return _cache;
		}

		#endregion
	}
}

/*
 * Client request carrying a player id and two counts, fighters and items, sent as three ints in
 * that order. Get fills one shared static instance from the player and the counts.
 */
using NUtility;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperSetCapsRequest : ClientRequest
	{
		public int PlayerId;
		public int Fighters;
		public int Items;

		#region Logic

		public override byte TypeIdentityByte { get { return 149; } }

		protected override int GetCacheBufferSize()
		{
			// Three ints at four bytes each.
			return 12;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Fighters);
			data.Write(Items);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Fighters = data.GetInt();
			Items = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperSetCapsRequest _cache = new SuperSetCapsRequest();
		public static SuperSetCapsRequest Get(PitPlayer player, int fighters, int items)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			_cache.Fighters = fighters;
			_cache.Items = items;
			return _cache;
		}

		#endregion
	}
}

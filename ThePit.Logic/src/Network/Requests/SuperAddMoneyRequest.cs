/*
 * Sends a player id and an amount, both ints, to the server. Get stores them in one static
 * instance, so every call overwrites what an earlier caller received.
 */
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperAddMoneyRequest : ClientRequest
	{
		public int PlayerId;
		public int Amount;

		#region Logic

		public override byte TypeIdentityByte { get { return 150; } }

		protected override int GetCacheBufferSize()
		{
			// Two four-byte ints.
			return 8;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Amount);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			// Read order must match Serialize: id first, then amount.
			Amount = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperAddMoneyRequest _cache = new SuperAddMoneyRequest();
		public static SuperAddMoneyRequest Get(PitPlayer player, int amount)
		{
			// Cleared each time the fields are reassigned.
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			_cache.Amount = amount;
			return _cache;
		}

		#endregion
	}
}

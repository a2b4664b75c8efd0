/*
 * Sends an item id and the name of the player it targets. Get fills one static instance from any
 * PitItem.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemMoveRequest : ClientRequest
	{
		public int ItemId;
		public string PlayerName;

		#region Logic

		public override byte TypeIdentityByte { get { return 174; } }

		protected override int GetCacheBufferSize()
		{
			// Id, length byte, characters: for a four-letter name, 4 + 1 + 4 = 9.
			return 5 + PlayerName.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(PlayerName);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			PlayerName = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemMoveRequest _cache = new SuperItemMoveRequest();
		public static SuperItemMoveRequest Get(PitItem item, string playerName)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			// playerName must not be null, because GetCacheBufferSize reads its Length.
			_cache.PlayerName = playerName;
			return _cache;
		}

		#endregion
	}
}

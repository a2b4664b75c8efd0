/*
 * Client request for an edit at one guild hall node: dungeon id, node X and Y, edit kind,
 * direction and map type. Deserialize reads the fields in the exact order Serialize writes them,
 * with the three enums as single bytes. Get fills one shared static instance from a DungeonNode,
 * so each call replaces the previous values on the same object.
 */
using NUtility;
using ThePit.Logic.Client;
using ThePit.Logic.Battles;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
	public class GuildHallEditRequest : ClientRequest
	{
		public int DungeonId;
		public byte NodeX;
		public byte NodeY;
		public GuildHallEdit Edit;
		public Direction Dir;
		public MapType Map;

		#region Logic

		public override byte TypeIdentityByte { get { return 131; } }

		protected override int GetCacheBufferSize()
		{
			// Nine bytes: four for the int id plus one each for the five byte-sized fields.
			return 9;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(DungeonId);
			data.Write(NodeX);
			data.Write(NodeY);
			data.Write((byte)Edit);
			data.Write((byte)Dir);
			data.Write((byte)Map);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			DungeonId = data.GetInt();
			NodeX = data.GetByte();
			NodeY = data.GetByte();
			Edit = (GuildHallEdit)data.GetByte();
			Dir = (Direction)data.GetByte();
			Map = (MapType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly GuildHallEditRequest _cache = new GuildHallEditRequest();
		public static GuildHallEditRequest Get(DungeonNode node, GuildHallEdit edit, Direction dir, MapType map)
		{
			_cache.Cache = null;
			_cache.DungeonId = node.Dungeon.Id;
			_cache.NodeX = node.X;
			_cache.NodeY = node.Y;
			_cache.Edit = edit;
			_cache.Dir = dir;
			_cache.Map = map;
			return _cache;
		}

		#endregion
	}
}

/*
 * Asks a player whether to take control of their fighters in a battle. Get fills one shared
 * instance with the dungeon node's location and the battle's id and name. On the client, Execute
 * looks up the node, builds a join request for that battle and shows an accept/decline prompt
 * whose buttons read Join Battle and AI Control.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Network.Commands
{
	public class ShowBattleJoinPromptCommand : ServerCommand
	{
		public int DungeonId;

		public byte NodeX;

		public byte NodeY;

		public string BattleName;

		public int BattleId;

		private static readonly ShowBattleJoinPromptCommand _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 83;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// The result is the fixed fields plus one per character of the battle name, so
			// BattleName must not be null.
			return 11 + this.BattleName.Length;
		}

		static ShowBattleJoinPromptCommand()
		{
			ShowBattleJoinPromptCommand._cache = new ShowBattleJoinPromptCommand();
		}

		public ShowBattleJoinPromptCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.DungeonId = data.GetInt();
			this.NodeX = data.GetByte();
			this.NodeY = data.GetByte();
			this.BattleName = data.GetString();
			this.BattleId = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			PitDungeon dungeon = client.Dungeons.Get(this.DungeonId);
			DungeonNode targetNode = dungeon.GetNode(this.NodeX, this.NodeY);
			BattleJoinRequest request = BattleJoinRequest.Get(this.BattleId);
			// For a battle named Siege, the text opens with "- Siege -", then a line with the
			// node's full name, then the question.
			string message = string.Concat(new string[] { "- ", this.BattleName, " -\nBattle at ", targetNode.FullName, "\nDo you wish to control your fighters?" });
			// Only the join request is passed; the argument after it is null.
			client.ShowAcceptDecline(0, "Join Battle Request", message, "Join Battle", "AI Control", request, null);
		}

		public static ShowBattleJoinPromptCommand Get(DungeonNode node, int battleId, string battleName)
		{
			ShowBattleJoinPromptCommand._cache.Cache = null;
			ShowBattleJoinPromptCommand._cache.DungeonId = node.Dungeon.Id;
			ShowBattleJoinPromptCommand._cache.NodeX = node.X;
			ShowBattleJoinPromptCommand._cache.NodeY = node.Y;
			ShowBattleJoinPromptCommand._cache.BattleId = battleId;
			ShowBattleJoinPromptCommand._cache.BattleName = battleName;
			return ShowBattleJoinPromptCommand._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.DungeonId);
			data.Write(this.NodeX);
			data.Write(this.NodeY);
			data.Write(this.BattleName);
			data.Write(this.BattleId);
		}
	}
}

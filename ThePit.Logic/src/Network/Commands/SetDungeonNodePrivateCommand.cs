/*
 * Sends the full state of one dungeon node, addressed by dungeon ID and X/Y: its relic, resource,
 * guard and territory guilds, and capture end time. Set reads this from a DungeonNode. Serialize
 * writes it with the relic and resource parts present only when their rarity is not
 * RarityType.NULL. Execute rebuilds the node on the client, creating placeholder dungeons and
 * guilds for IDs that are not yet known.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class SetDungeonNodePrivateCommand : ServerCommand
	{
		public int DungeonId;

		public byte X, Y;

		public RarityType RelicRarity;
		public StatType RelicStat;

		public RarityType ResourceRarity;
		public CraftingMaterial ResourceMaterial;
		public int ResourceDepleteCount;
		public byte ResourcePercentFull;

		/// <summary>
		/// int.MinValue in either guild ID means no guild.
		/// </summary>
		public int GuardGuildId;
		public int TerritoryGuildId;
		public DateTime CaptureEndTimeUtc;

		public int LastPrivateChangeId = int.MinValue;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetDungeonNodePrivate; }
		}

		protected override int GetCacheBufferSize()
		{
			// With every optional part present, the command is four ints, one long and seven
			// bytes, 31 bytes in all; with no relic or resource, only 24 bytes are written.
			return sizeof(int) * 4 + sizeof(long) + sizeof(byte) * 7;
		}

		/// <summary>
		/// Without a relic, only RelicRarity is set to NULL. RelicStat keeps its old value but is
		/// not written, and the same holds for the resource fields.
		/// </summary>
		public void Set(DungeonNode value)
		{
			this.Cache = null;
			this.DungeonId = value.Dungeon.Id;
			this.X = value.X;
			this.Y = value.Y;

			var relic = value.Relic;

			if(relic != null)
			{
				RelicRarity = relic.Rarity;
				RelicStat = relic.Stat;
			}
			else
				RelicRarity = RarityType.NULL;

			var res = value.Resource;

			if(res != null)
			{
				ResourceRarity = res.Rarity;
				ResourceMaterial = res.Material;
				ResourceDepleteCount = res.DepleteCount;
				ResourcePercentFull = res.PercentFull;
			}
			else
				ResourceRarity = RarityType.NULL;
			GuardGuildId = value.GuardGuild == null ? int.MinValue : value.GuardGuild.Id;
			TerritoryGuildId = value.TerritoryGuild == null ? int.MinValue : value.TerritoryGuild.Id;
			CaptureEndTimeUtc = value.CaptureEndTimeUtc;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(DungeonId);
			data.Write(X);
			data.Write(Y);
			data.Write((byte)RelicRarity);

			// RelicStat is written only when a relic exists, so Deserialize must branch on the
			// same rarity to stay aligned with the stream.
			if(RelicRarity != RarityType.NULL)
				data.Write((byte)RelicStat);

			data.Write((byte)ResourceRarity);

			if(ResourceRarity != RarityType.NULL)
			{
				data.Write((byte)ResourceMaterial);
				data.Write(ResourceDepleteCount);
				data.Write(ResourcePercentFull);
			}
			data.Write(GuardGuildId);
			data.Write(TerritoryGuildId);
			// The capture time travels as raw ticks and is rebuilt as UTC on the other side.
			data.Write(CaptureEndTimeUtc.Ticks);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			DungeonId = data.GetInt();
			X = data.GetByte();
			Y = data.GetByte();
			RelicRarity = (RarityType)data.GetByte();

			if(RelicRarity != RarityType.NULL)
				RelicStat = (StatType)data.GetByte();

			ResourceRarity = (RarityType)data.GetByte();

			if(ResourceRarity != RarityType.NULL)
			{
				ResourceMaterial = (CraftingMaterial)data.GetByte();
				ResourceDepleteCount = data.GetInt();
				ResourcePercentFull = data.GetByte();
			}
			GuardGuildId = data.GetInt();
			TerritoryGuildId = data.GetInt();
			CaptureEndTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
		}

		public override void Execute(IPitClient client)
		{
			var dungeon = client.Dungeons.Get(DungeonId);

			if(dungeon == null)
			{
				// An unknown dungeon gets a placeholder entry so that the node update is not lost.
				dungeon = new PitDungeon(false) { Id = DungeonId };
				client.Dungeons.Add(dungeon);
			}
			var myNode = dungeon.GetNode(X, Y);
			myNode.Relic = DungeonRelic.Get(RelicRarity, RelicStat);
			var res = DungeonResource.Get(ResourceRarity, ResourceMaterial);

			// A null result from DungeonResource.Get clears the node's resource.
			if(res != null)
			{
				res.DepleteCount = ResourceDepleteCount;
				res.PercentFull = ResourcePercentFull;
				myNode.Resource = res;
			}
			else
				myNode.Resource = null;
			var guardGuild = client.Guilds.Get(this.GuardGuildId);

			// The int.MinValue sentinel skips placeholder creation, so "no guild" never adds a
			// guild to the client.
			if(guardGuild == null && this.GuardGuildId != int.MinValue)
			{
				guardGuild = new PitGuild { Id = this.GuardGuildId, Name = "?Loading?" };
				client.Guilds.Add(guardGuild);
			}
			var territoryGuild = client.Guilds.Get(this.TerritoryGuildId);

			if(territoryGuild == null && this.TerritoryGuildId != int.MinValue)
			{
				territoryGuild = new PitGuild { Id = this.TerritoryGuildId, Name = "?Loading?" };
				client.Guilds.Add(territoryGuild);
			}
			myNode.GuardGuild = guardGuild;
			myNode.TerritoryGuild = territoryGuild;
			myNode.CaptureEndTimeUtc = this.CaptureEndTimeUtc;
		}
	}
}

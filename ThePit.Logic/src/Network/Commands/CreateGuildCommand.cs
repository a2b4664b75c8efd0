/*
 * Sends a guild's full record to a client. Set copies a PitGuild into this instance, and Serialize
 * writes it with DateTimes as tick counts and the banner last. On the client, Deserialize reads
 * the record back, and Execute updates or creates the local guild, links its guild hall and
 * deployed dungeons and marks it loaded. There is no shared static instance; Set fills whichever
 * instance it is called on.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Commands
{
	public class CreateGuildCommand : ServerCommand
	{
		public int GuildId;

		public string Name;

		public DireFaction Faction;

		public int GuildHallDungeonId;

		public int DeployedDungeonId;

		public string PublicMotd;

		public DateTime LockdownEndTimeUtc;

		public DateTime NextLockdownTimeUtc;

		public GuildBanner Banner;

		public override byte TypeIdentityByte
		{
			get
			{
				return 51;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// The result is the fixed part plus one per character of Name and PublicMotd, so both
			// strings must be non-null when this runs.
			return 47 + this.Name.Length + this.PublicMotd.Length;
		}

		public CreateGuildCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.GuildId = data.GetInt();
			this.Name = data.GetString();
			this.Faction = (DireFaction)data.GetByte();
			this.GuildHallDungeonId = data.GetInt();
			this.DeployedDungeonId = data.GetInt();
			this.PublicMotd = data.GetString();
			// Only ticks travel on the wire, so the kind is fixed to UTC on read whatever it was
			// on the sending side.
			this.LockdownEndTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
			this.NextLockdownTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
			// The banner reads itself from the buffer, so it must keep the same position here as
			// in Serialize.
			this.Banner = new GuildBanner(data);
		}

		public override void Execute(IPitClient client)
		{
			PitGuild guild;
			if (!client.Guilds.TryGetValue(this.GuildId, out guild))
			{
				guild = new PitGuild()
				{
					Id = this.GuildId
				};
				client.Guilds.Add(guild);
			}
			guild.Name = this.Name;
			guild.Faction = this.Faction;
			guild.PublicMotd = this.PublicMotd;
			PitDungeon guildHallDungeon;
			if (!client.Dungeons.TryGetValue(this.GuildHallDungeonId, out guildHallDungeon))
			{
				// A missing guild hall dungeon is created as a placeholder named after the guild,
				// for example "Hall of Iron" for a guild named Iron; an existing dungeon keeps its
				// name.
				guildHallDungeon = new PitDungeon(false)
				{
					Id = this.GuildHallDungeonId,
					Name = string.Concat("Hall of ", this.Name)
				};
				client.Dungeons.Add(guildHallDungeon);
			}
			PitDungeon deployedDungeon = null;
			// int.MinValue means no deployed dungeon and leaves DeployDungeon null; any other
			// unknown id gets a placeholder dungeon.
			if (this.DeployedDungeonId != -2147483648 && !client.Dungeons.TryGetValue(this.DeployedDungeonId, out deployedDungeon))
			{
				deployedDungeon = new PitDungeon(false)
				{
					Id = this.DeployedDungeonId,
					Name = "?LOADING?"
				};
				client.Dungeons.Add(deployedDungeon);
			}
			guild.GuildHallDungeon = guildHallDungeon;
			guild.DeployDungeon = deployedDungeon;
			guild.LockdownEndTimeUtc = this.LockdownEndTimeUtc;
			guild.NextLockdownTimeUtc = this.NextLockdownTimeUtc;
			guild.Banner = this.Banner;
			guild.IsLoaded = true;
		}

		public void Set(PitGuild value)
		{
			this.Cache = null;
			this.GuildId = value.Id;
			this.Name = value.Name;
			this.Faction = value.Faction;
			// Set requires the guild to have a non-null GuildHallDungeon.
			this.GuildHallDungeonId = value.GuildHallDungeon.Id;
			this.DeployedDungeonId = (value.DeployDungeon == null ? -2147483648 : value.DeployDungeon.Id);
			this.PublicMotd = value.PublicMotd;
			this.LockdownEndTimeUtc = value.LockdownEndTimeUtc;
			this.NextLockdownTimeUtc = value.NextLockdownTimeUtc;
			this.Banner = value.Banner;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.GuildId);
			data.Write(this.Name);
			data.Write((byte)this.Faction);
			data.Write(this.GuildHallDungeonId);
			data.Write(this.DeployedDungeonId);
			data.Write(this.PublicMotd);
			data.Write(this.LockdownEndTimeUtc.Ticks);
			data.Write(this.NextLockdownTimeUtc.Ticks);
			this.Banner.Serialize(data);
		}
	}
}

/*
 * Sends a guild's conquest tile count. Set reads it from a GuildConquest, and Execute stores it on
 * the client's guild, adding a placeholder guild when the ID is unknown.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;


namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class SetGuildConquestCommand : ServerCommand
	{

		public int GuildId;
		public short TileCount;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetGuildConquest; }
		}

		protected override int GetCacheBufferSize()
		{
			return sizeof(int) + sizeof(short);
		}

		public void Set(GuildConquest value)
		{
			this.Cache = null;
			this.GuildId= value.Guild.Id;
			// Tile counts must fit in a short (up to 32767) to arrive unchanged.
			this.TileCount = (short)value.TileCount;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(GuildId);
			data.Write(TileCount);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			GuildId = data.GetInt();
			TileCount = data.GetShort();
		}

		public override void Execute(IPitClient client)
		{
			var guild = client.Guilds.Get(GuildId);

			if(guild == null)
			{
				// The "?LOADING?" placeholder means the count is stored even for a guild that is
				// not yet loaded.
				guild = new PitGuild { Id = GuildId, Name = "?LOADING?" };
				client.Guilds.Add(guild);
			}
			guild.Conquest.TileCount = TileCount;
		}
	}
}

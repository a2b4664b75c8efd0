/*
 * Server command, type byte 52, carrying a guild id and a money value as two ints, 8 bytes in all.
 * Execute writes the value onto the matching client guild's Money.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
namespace ThePit.Logic.Network.Commands
{
    public class SetGuildMoneyCommand : ServerCommand
    {
        public int GuildId;
        public int Value;
        public override byte TypeIdentityByte { get { return 52; } }
        
        protected override int GetCacheBufferSize() 
        {
            return 8;
        }
        public void Set(GuildMoney value)
        {
            // Clears the inherited Cache before reloading the fields from the GuildMoney and its
            // guild.
            this.Cache = null;
            this.GuildId = value.Guild.Id;
            this.Value = value.Value;
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.GuildId);
            data.Write(this.Value);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.GuildId = data.GetInt();
            this.Value = data.GetInt();
        }
        public override void Execute(IPitClient client)
        {
            // The value is written straight onto the guild that Get returns for the id.
            PitGuild pitGuild = client.Guilds.Get(this.GuildId);
            pitGuild.Money.Value = this.Value;
        }
    }
}

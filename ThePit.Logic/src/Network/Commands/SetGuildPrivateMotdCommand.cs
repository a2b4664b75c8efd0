/*
 * Server command, type byte 54, that sends a guild's private message of the day to the client.
 * Execute creates a ?Loading? guild for an unknown id, so the text is stored even before the guild
 * is known.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
namespace ThePit.Logic.Network.Commands
{
    public class SetGuildPrivateMotdCommand : ServerCommand
    {
        public int GuildId;
        public string PrivateMotd;
        public override byte TypeIdentityByte { get { return 54; } }
        
        protected override int GetCacheBufferSize() 
        {
            // 4 bytes for GuildId, plus 1 and PrivateMotd.Length for the text.
            return 5 + this.PrivateMotd.Length;
        }
        public void Set(PitGuild value)
        {
            this.Cache = null;
            this.GuildId = value.Id;
            this.PrivateMotd = value.PrivateMotd;
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.GuildId);
            data.Write(this.PrivateMotd);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.GuildId = data.GetInt();
            this.PrivateMotd = data.GetString();
        }
        public override void Execute(IPitClient client)
        {
            PitGuild pitGuild;
            // TryGetValue lets a missing guild be created and added before the text is set.
            if (!client.Guilds.TryGetValue(this.GuildId, out pitGuild))
            {
                pitGuild = new PitGuild() { Id = this.GuildId, Name = "?Loading?" };
                client.Guilds.Add(pitGuild);
            }
            pitGuild.PrivateMotd = this.PrivateMotd;
        }
    }
}

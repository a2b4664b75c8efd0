/*
 * Creates or updates a player on the client from server data, including the guild reference as an
 * id, title, flags, level, portrait file name, faction and PvP state. Execute finds the player by
 * id or adds a new one, and creates a placeholder guild for an unseen guild id. It then overwrites
 * every field and marks the player loaded, which also fills in any placeholder player created by
 * other commands.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class CreatePlayerCommand : ServerCommand
    {
        public int PlayerId;
        public string Name;
        public int GuildId;
        public GuildRankType GuildRank;
        public string MyTitle;
        public bool SuperUser;
        public bool DungeonMaster;
        public bool IgnoreGuildInvites;
        public byte Level;
        public string LastHeroPortraitFileName;
        public DireFaction Faction;
        public bool PvP;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreatePlayer; }
        }

        protected override int GetCacheBufferSize()
        {
            // The fixed part adds up to 19, plus the lengths of the three strings, so Name,
            // MyTitle and LastHeroPortraitFileName must all be non-null. A 5-character name, an
            // empty title and a 10-character portrait name give 34.
            return 4 + 4 + 2 + 1 + Name.Length + MyTitle.Length + 1 + 1 + 1 + 1 + 2 + LastHeroPortraitFileName.Length + 1 + 1;
        }

        public void Set(PitPlayer value)
        {
            Cache = null;
            PlayerId = value.Id;
            Name = value.Name;
            // int.MinValue marks a player with no guild, and Execute then leaves guild unset
            // without creating a placeholder.
            GuildId = value.Guild == null ? int.MinValue : value.Guild.Id;
            GuildRank = value.GuildRank;
            MyTitle = value.MyTitle;
            SuperUser = value.SuperUser;
            DungeonMaster = value.DungeonMaster;
            IgnoreGuildInvites = value.IgnoreGuildInvites;
            Level = value.Level;
            LastHeroPortraitFileName = value.LastHeroPortraitFileName;
            Faction = value.Faction;
            PvP = value.PvP;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            // The field order here is the wire format, and Deserialize must read the fields in the
            // same order.
            data.Write(PlayerId);
            data.Write(Name);
            data.Write(GuildId);
            data.Write((byte)GuildRank);
            data.Write(MyTitle);
            data.Write(SuperUser);
            data.Write(DungeonMaster);
            data.Write(IgnoreGuildInvites);
            data.Write(Level);
            data.Write(LastHeroPortraitFileName);
            data.Write((byte)Faction);
            data.Write(PvP);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            Name = data.GetString();
            GuildId = data.GetInt();
            GuildRank = (GuildRankType)data.GetByte();
            MyTitle = data.GetString();
            SuperUser = data.GetBool();
            DungeonMaster = data.GetBool();
            IgnoreGuildInvites = data.GetBool();
            Level = data.GetByte();
            LastHeroPortraitFileName = data.GetString();
            Faction = (DireFaction)data.GetByte();
            PvP = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            PitPlayer player;
            // A new player gets its real name right away, since this command carries it.
            if (!client.Players.TryGetValue(PlayerId, out player))
            {
                player = new PitPlayer(false)
                {
                    Id = PlayerId,
                    Name = Name
                };
                client.Players.Add(player);
            }
            {
                var guild = client.Guilds.Get(GuildId);
                // An unknown, non-sentinel guild id gets a guild with the placeholder name
                // ?Loading? so that the player can point at it.
                if (guild == null && GuildId != int.MinValue)
                {
                    guild = new PitGuild
                    {
                        Id = GuildId,
                        Name = "?Loading?"
                    };
                    client.Guilds.Add(guild);
                }
                // Every field is overwritten, so a ?LOADING? player added by a fighter, money or
                // chat command takes its real values here.
                player.Name = Name;
                player.Guild = guild;
                player.GuildRank = GuildRank;
                player.MyTitle = MyTitle;
                player.SuperUser = SuperUser;
                player.DungeonMaster = DungeonMaster;
                player.IgnoreGuildInvites = IgnoreGuildInvites;
                player.Level = Level;
                player.LastHeroPortraitFileName = LastHeroPortraitFileName;
                player.Faction = Faction;
                player.PvP = PvP;
                // IsLoaded is set last, after all fields have been applied.
                player.IsLoaded = true;
            }
        }
    }
}

/*
 * Copies a player's six on/off preferences from server to client. Set reads them from a
 * PlayerSettings. Serialize and Deserialize move them as an int id plus six one-byte bools in a
 * fixed order. Execute writes them onto the matching client player's Settings, first registering a
 * placeholder player named "?LOADING?" when the id is unknown.
 */
namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerSettingsCommand : ServerCommand
    {
        public int PlayerId;
        public bool ProfanityFilter;
        public bool ChatTimestamps;
        public bool DungeonCameraSnapback;
        public bool AutoJoinBattles;
        public bool FullLogEvents;
        public bool OfflineAi;

        public override byte TypeIdentityByte
        {
            get { return 21; }
        }


        protected override int GetCacheBufferSize()
        {
            // 4 bytes for PlayerId plus one per flag: 10 in total.
            return
                4 +
                1 + 1 + 1 + 1 + 1 + 1;
        }

        public void Set(Players.PlayerSettings value)
        {
            this.Cache = null;

            this.PlayerId = value.Player.Id;
            this.ProfanityFilter = value.ProfanityFilter;
            this.ChatTimestamps = value.ChatTimestamps;
            this.DungeonCameraSnapback = value.DungeonCameraSnapback;
            this.AutoJoinBattles = value.AutoJoinBattles;
            this.FullLogEvents = value.FullLogEvents;
            this.OfflineAi = value.OfflineAi;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.PlayerId);
            // The bools carry no tags, so this order must match Deserialize exactly.
            data.Write(this.ProfanityFilter);
            data.Write(this.ChatTimestamps);
            data.Write(this.DungeonCameraSnapback);
            data.Write(this.AutoJoinBattles);
            data.Write(this.FullLogEvents);
            data.Write(this.OfflineAi);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            this.ProfanityFilter = data.GetBool();
            this.ChatTimestamps = data.GetBool();
            this.DungeonCameraSnapback = data.GetBool();
            this.AutoJoinBattles = data.GetBool();
            this.FullLogEvents = data.GetBool();
            this.OfflineAi = data.GetBool();
        }


        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            // The placeholder keeps settings that arrive before the player itself from being
            // dropped; only its Id and Name are set.
            var player = client.Players.Get(this.PlayerId);
            if (player == null)
            {
                player = new Players.PitPlayer(false)
                {
                    Id = this.PlayerId,
                    Name = "?LOADING?",
                };
                client.Players.Add(player);
            }

            var settings = player.Settings;
            settings.ProfanityFilter = this.ProfanityFilter;
            settings.ChatTimestamps = this.ChatTimestamps;
            settings.DungeonCameraSnapback = this.DungeonCameraSnapback;
            settings.AutoJoinBattles = this.AutoJoinBattles;
            settings.FullLogEvents = this.FullLogEvents;
            settings.OfflineAi = this.OfflineAi;
        }
    }
}

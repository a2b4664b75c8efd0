/*
 * Server command, type byte 17, carrying a player's id and LastOnlineDays as two ints, 8 bytes.
 * Execute stores the value on the client player's Stats, creating a ?LOADING? placeholder player
 * for an unknown id.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerStatsCommand : ServerCommand
    {
        public int PlayerId;
        public int LastOnlineDays;
        public override byte TypeIdentityByte { get { return 17; } }
        
        protected override int GetCacheBufferSize() 
        {
            return 8;
        }
        public void Set(PlayerStats value)
        {
            // Clears the inherited Cache before copying the id and the day count from the stats
            // object.
            this.Cache = null;
            this.PlayerId = value.Player.Id;
            this.LastOnlineDays = value.LastOnlineDays;
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.PlayerId);
            data.Write(this.LastOnlineDays);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            this.LastOnlineDays = data.GetInt();
        }
        public override void Execute(IPitClient client)
        {
            PitPlayer pitPlayer = client.Players.Get(this.PlayerId);
            // The placeholder is added to client.Players, so the stat is kept under that id.
            if (pitPlayer == null)
            {
                pitPlayer = new PitPlayer(false) { Id = this.PlayerId, Name = "?LOADING?" };
                client.Players.Add(pitPlayer);
            }
            {
                PlayerStats playerStats = pitPlayer.Stats;
                playerStats.LastOnlineDays = this.LastOnlineDays;
            }
        }
    }
}

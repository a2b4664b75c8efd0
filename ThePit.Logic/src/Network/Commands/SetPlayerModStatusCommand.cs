/*
 * Syncs a player's moderation state to the client. Set copies the banned flag, echoed flag and
 * reward tier from a PlayerModStatus. The four fields are serialized in a fixed order, with the
 * tier as one byte. Execute writes them into the matching client player, and creates a placeholder
 * player when the id is unknown.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
    public class SetPlayerModStatusCommand : ServerCommand
    {
        public override byte TypeIdentityByte
        {
            get
            {
                return 33;
            }
        }

        public int PlayerId;
        public bool Banned;
        public DireRewardTier RewardTier;
        public bool Echoed;

        protected override int GetCacheBufferSize()
        {
            return 7;
        }

        /// <summary>
        /// Cache is set to null before the fields are refilled from the status object.
        /// </summary>
        public void Set(PlayerModStatus value)
        {
            Cache = null;
            PlayerId = value.Player.Id;
            Banned = value.Banned;
            Echoed = value.Echoed;
            RewardTier = value.RewardTier;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
            data.Write(Banned);
            // The reward tier travels as one byte and is cast back to DireRewardTier on read.
            data.Write((byte)RewardTier);
            data.Write(Echoed);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
            Banned = data.GetBool();
            RewardTier = (DireRewardTier)data.GetByte();
            Echoed = data.GetBool();
        }

        public override void Execute(IPitClient client)
        {
            // For an unknown id, a placeholder named "?LOADING?" is added to the player list so
            // the status still has somewhere to be stored.
            PitPlayer player = client.Players.Get(PlayerId);
            if (player == null)
            {
                player = new PitPlayer(false)
                {
                    Id = PlayerId,
                    Name = "?LOADING?"
                };
                client.Players.Add(player);
            }
            PlayerModStatus modStatus = player.ModStatus;
            modStatus.Banned = Banned;
            modStatus.Echoed = Echoed;
            modStatus.RewardTier = RewardTier;
        }
    }
}

/*
 * Network command that carries one player's quest progress entries and, when executed on the
 * client, replaces that player's tracker values. The layout matches the guild tracker command:
 * player id as an int, a one-byte count, then fixed-size QuestProgress entries. Unlike the guild
 * version, Execute creates a placeholder player when the id is unknown.
 */
namespace ThePit.Logic.Network.Commands
{
    using System.Linq;

    using ThePit.Logic.Players;
    using ThePit.Logic.Quests;

    using NUtility.Shared.Network;
    using NUtility;

    public class SetPlayerQuestTrackerCommand : ServerCommand
    {
        #region Members (3)

        // Public Fields (3) 

        public int PlayerId;

        public QuestProgress[] Values;

        #endregion Fields

        #region Properties (2)

        // Public Properties (2) 

        public override byte TypeIdentityByte
        {
            get
            {
                return (byte)' ';
            }
        }

        // protected Properties (1) 

        protected override int GetCacheBufferSize()
        {
            // Player id (4) plus count byte (1) plus 17 bytes per entry; two entries give 5 + 34 =
            // 39 bytes.
            return 5 + Values.Length * QuestProgress.SERIALIZED_BYTE_COUNT;
        }
        #endregion Properties

        #region Methods (4)

        // Public Methods (4) 

        public void Set(PlayerQuestTracker value)
        {
            // Cache is reset first so data built for the previous values is not reused.
            this.Cache = null;
            this.PlayerId = value.Player.Id;
            this.Values = value.Values.ToArray();
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.PlayerId);
            // The count is one byte, read back by the single GetByte in Deserialize.
            data.Write((byte)Values.Length);
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i].Serialize(data);
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            Values = new QuestProgress[data.GetByte()];
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i] = new QuestProgress(data);
            }
        }
        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            var player = client.Players.Get(PlayerId);
            if (player == null)
            {
                // A missing player is created as a non-AI placeholder with a temporary name and
                // registered, so the tracker has an owner.
                player = new ThePit.Logic.Players.PitPlayer(false);
                player.Id = PlayerId;
                player.Name = "?LOADING?";

                client.Players.Add(player);
            }

            // The received array replaces the tracker's values directly.
            player.QuestTracker.Values = Values;
        }
        #endregion Methods
    }
}

/*
 * Network command that carries a guild's full list of quest progress entries and, when executed on
 * the client, replaces that guild's tracker values. The wire layout is the guild id as an int, a
 * one-byte entry count, then each entry in the QuestProgress layout; Serialize and Deserialize
 * must keep that order in step.
 */
namespace ThePit.Logic.Network.Commands
{
    using System.Linq;

    using ThePit.Logic.Guilds;
    using ThePit.Logic.Quests;

    using NUtility.Shared.Network;
    using NUtility;

    public class SetGuildQuestTrackerCommand : ServerCommand
    {
        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            // The guild is looked up by id and its tracker values are replaced wholesale with the
            // received array.
            PitGuild guild = client.Guilds.Get(GuildId);
            guild.QuestTracker.Values = Values;
        }
        #region Members (3)

        // Public Fields (3) 

        public int GuildId;

        public QuestProgress[] Values;

        #endregion Fields

        #region Properties (2)

        // Public Properties (2) 

        public override byte TypeIdentityByte
        {
            get
            {
                return (byte)'2';
            }
        }

        // protected Properties (1) 

        protected override int GetCacheBufferSize()
        {
            // Four bytes of guild id plus one count byte, plus one fixed-size entry each; three
            // entries give 5 + 3 * 17 = 56 bytes.
            return 5 + Values.Length * QuestProgress.SERIALIZED_BYTE_COUNT;
        }
        #endregion Properties

        #region Methods (3)

        // Public Methods (3) 

        public void Set(GuildQuestTracker value)
        {
            // Cache is cleared before new values are stored, so data built for earlier values is
            // not reused.
            this.Cache = null;
            this.GuildId = value.Guild.Id;
            // ToArray takes a new array of the tracker's current entries; the entry objects
            // themselves are shared.
            this.Values = value.Values.ToArray();
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
            // The count goes out as one byte, matching the single GetByte in Deserialize.
            data.Write((byte)Values.Length);
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i].Serialize(data);
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.GuildId = data.GetInt();
            // The array size comes from the count byte, and each entry reads its own 17 bytes in
            // order.
            Values = new QuestProgress[data.GetByte()];
            for (int i = 0; i < Values.Length; i++)
            {
                Values[i] = new QuestProgress(data);
            }
        }
        #endregion Methods
    }
}

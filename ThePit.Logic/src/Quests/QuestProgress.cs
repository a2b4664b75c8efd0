/*
 * Plain in-memory quest progress record with automatic properties, built empty, from a binary
 * buffer, or as a copy of another tracker. It is the entry type that the player and guild tracker
 * commands send, and SERIALIZED_BYTE_COUNT gives the fixed size of one entry in that layout.
 */
namespace ThePit.Logic.Quests
{
    using NUtility.Shared.Network;
    using NUtility;

    /// <summary>
    /// A basic progress tracker.
    /// </summary>
    public class QuestProgress : IQuestProgress
    {
        #region Fields (10)

        /// <summary>
        /// 4 + 4 + 1 + 2 + 2 + 2 + 2 = 17 bytes; the terms are listed in a different order from the
        /// wire layout, but only the total is used.
        /// </summary>
        public const int SERIALIZED_BYTE_COUNT =
            sizeof(int) + //quest id
            sizeof(int) + //points
            sizeof(bool) + //complete
            sizeof(short) + //minion
            sizeof(short) + //officer
            sizeof(short) + //leader
            sizeof(short); //deity

        #endregion Fields

        #region Properties (7)

        public int QuestId { get; set; }

        public int Points { get; set; }

        public bool IsComplete { get; set; }

        public int Minion { get; set; }

        public int Officer { get; set; }

        public int Leader { get; set; }

        public int Deity { get; set; }

        #endregion Properties

        #region Constructors (3)

        public QuestProgress()
        {

        }
        public QuestProgress(IBinaryBuffer data)
        {
            // Reads the fields through the shared Deserialize extension, consuming one 17-byte
            // entry.
            this.Deserialize(data);
        }
        public QuestProgress(IQuestProgress other)
        {
            // Copies every field, including QuestId, through the shared CopyFrom extension.
            this.CopyFrom(other);
        }

        #endregion Constructors
    }
}

/*
 * Extension methods shared by every IQuestProgress: copying between trackers, checks against a
 * quest's required points, kill increments by enemy tier, and the binary layout used by the
 * tracker commands. Serialize and Deserialize define the 17-byte entry that
 * QuestProgress.SERIALIZED_BYTE_COUNT sizes.
 */
namespace ThePit.Logic.Quests
{
    using NUtility;
    using NUtility.Shared;
    using NUtility.Shared.Network;

    public static class Extensions
    {
        public static void CopyTo(this IQuestProgress value, IQuestProgress other)
        {
            // Copying into another tracker is CopyFrom with the roles swapped.
            other.CopyFrom(value);
        }
        public static void CopyFrom(this IQuestProgress value, IQuestProgress other)
        {
            // Each property goes through the target's setter, so a sendable target may raise
            // OnChanged once per changed field.
            value.QuestId = other.QuestId;
            value.IsComplete = other.IsComplete;
            value.Points = other.Points;
            value.Minion = other.Minion;
            value.Officer = other.Officer;
            value.Leader = other.Leader;
            value.Deity = other.Deity;
        }

        public static bool HasRequirements(this IQuestProgress value, PitQuest quest)
        {
            // With 100 required, 100 points meets the requirement and 99 does not.
            return value.Points >= quest.RequiredPoints;
        }
        public static bool CanIncrement(this IQuestProgress value, PitQuest quest)
        {
            // Progress can grow only while incomplete and below the requirement; at 100 of 100 it
            // stops.
            return
                !value.IsComplete &&
                value.Points < quest.RequiredPoints;
        }
        public static bool HasAnyProgress(this IQuestProgress value)
        {
            return
                value.Points > 0;
        }

        public static int Increment(this IQuestProgress value, PitQuest quest, FighterAiType aiType)
        {
            // Points are added according to the enemy tier and that amount is returned to the
            // caller.
            int increment =
                    Logic.Extensions.GetQuestPointValue(aiType);

            value.Points += increment;

            switch (aiType)
            {
                // An unhandled tier throws after Points has already been increased.
                default: throw new EnumValueException();
                case FighterAiType.Minion:
                    value.Minion++;
                    break;
                case FighterAiType.Officer:
                    value.Officer++;
                    break;
                case FighterAiType.Leader:
                    value.Leader++;
                    break;
                case FighterAiType.Deity:
                    value.Deity++;
                    break;
            }

            return increment;
        }

        public static void Serialize(this IQuestProgress value, IBinaryBuffer data)
        {
            // Field order: id, completion flag, points, then four 16-bit counters: 4 + 1 + 4 + 8 =
            // 17 bytes.
            data.Write(value.QuestId);
            data.Write(value.IsComplete);
            data.Write(value.Points);
            // Counters travel as shorts, so only values within -32768 to 32767 come back
            // unchanged.
            data.Write((short)value.Minion);
            data.Write((short)value.Officer);
            data.Write((short)value.Leader);
            data.Write((short)value.Deity);
        }
        public static void Deserialize(this IQuestProgress value, IBinaryBuffer data)
        {
            // Reads must follow the exact order that Serialize writes.
            value.QuestId = data.GetInt();
            value.IsComplete = data.GetBool();
            value.Points = data.GetInt();
            value.Minion = data.GetShort();
            value.Officer = data.GetShort();
            value.Leader = data.GetShort();
            value.Deity = data.GetShort();
        }
    }
}

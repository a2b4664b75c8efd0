/*
 * Decides whether one quest appears in a quest list. Type, level and rarity are checked first and
 * apply in every mode. CompletedOnly then returns early, so completed quests show even when
 * expired or far away; otherwise completed, expired and not-nearby quests are hidden before
 * InProgressOnly is applied.
 */
using System.Collections.Generic;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Quests;

public class QuestsFilter
{
    public bool NearbyOnly;
    public bool InProgressOnly;
    public bool CompletedOnly;
    public QuestFilterType Type;
    public RarityType Rarity;
    public QuestLevelFilter Level;

    public bool IsVisible(PitQuest quest, IQuestProgress myProgress, HashSet<PitDungeon> nearbyDungeons)
    {
        if (!TestTypeFilter(quest)) return false;
        if (!TestLevelFilter(quest)) return false;
        // A higher selected rarity hides quests below it; NULL means no rarity filter.
        if (Rarity != RarityType.NULL && Rarity > quest.Rarity) return false; //show all if at the lowest
        if (CompletedOnly) return myProgress != null && myProgress.IsComplete; //show completed quests no matter what else

        if (myProgress != null && myProgress.IsComplete) return false;
        if (quest.IsExpired) return false;
        // nearbyDungeons is only read when NearbyOnly is set.
        if (NearbyOnly && !nearbyDungeons.Contains(quest.TargetDungeon)) return false;
        if (InProgressOnly) return myProgress != null && !myProgress.IsComplete && myProgress.HasAnyProgress();
        return true;
    }

    private bool TestTypeFilter(PitQuest quest)
    {
        switch (Type)
        {
            case QuestFilterType.Solo:
                return quest.QuestType == PitQuestType.Solo;
            case QuestFilterType.Community:
                return quest.QuestType == PitQuestType.Community;
            case QuestFilterType.Guild:
                return quest.QuestType == PitQuestType.Guild;
        }

        return true;
    }

    private bool TestLevelFilter(PitQuest quest)
    {
        if (Level == QuestLevelFilter.Any) return true;
        // Each line rejects a quest whose band is not the selected one. For Mid, level 5 fails the
        // first test, while level 12 passes all three.
        if (Level != QuestLevelFilter.Low && quest.Level <= 8) return false;
        if (Level != QuestLevelFilter.Mid && quest.Level >= 9 && quest.Level <= 15) return false;
        if (Level != QuestLevelFilter.High && quest.Level >= 16) return false;
        return true;
    }
}

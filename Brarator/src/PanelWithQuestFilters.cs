/*
 * Keeps one quest filter that the buttons change and that decides which quests the panel lists.
 * Each click handler changes the shared _filter field and then calls the abstract
 * OnQuestFiltersChanged, so the subclass decides how to react. OnPanelUpdate copies the filter's
 * state onto the toggle buttons and their labels. GetFilteredQuests reads the client's quests and
 * sorts them. It then builds the set of dungeons near the player's squads and yields the quests
 * the filter accepts, given the player's progress and that set.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Quests;
using UnityEngine.UI;

#endregion

public abstract class PanelWithQuestFilters : DirePanelBase
{
    public TextMeshProUGUI AllQuestText;
    public Image AllQuestForeground;

    public TextMeshProUGUI CommunityQuestText;
    public Image CommunityQuestForeground;

    public TextMeshProUGUI GuildQuestText;
    public Image GuildQuestForeground;

    public TextMeshProUGUI SoloQuestText;
    public Image SoloQuestForeground;

    public TextMeshProUGUI QuestInProgressText;
    public Image QuestInProgressForeground;

    public TextMeshProUGUI QuestCompleteText;
    public Image QuestCompleteForeground;

    public TextMeshProUGUI QuestNearbyText;
    public Image QuestNearbyForeground;

    public TextMeshProUGUI QuestFilterLevelText;
    public Image QuestFilterLevelForeground;

    public TextMeshProUGUI QuestFilterRarityText;
    public Image QuestFilterRarityForeground;

    public TextMeshProUGUI QuestFilterTypeText;
    public Image QuestFilterTypeForeground;

    /// <summary>
    /// ResetFilter replaces this object outright, and the click handlers change it in place.
    /// OnPanelUpdate and GetFilteredQuests only read it, so they always see the latest choice.
    /// </summary>
    private QuestsFilter _filter = new QuestsFilter();

    /// <summary>
    /// Every change to the filter ends with this call, so a subclass has one place to refresh its
    /// list or buttons.
    /// </summary>
    protected abstract void OnQuestFiltersChanged();

    public void ResetFilter(QuestFilterType type)
    {
        // A fresh QuestsFilter puts the in-progress, completed, nearby, level and rarity settings
        // back to their defaults and keeps only the given type.
        _filter = new QuestsFilter {Type = type};
        OnQuestFiltersChanged();
    }

    protected override void OnPanelUpdate()
    {
        UiManager.SetUiToggleButton(AllQuestForeground, AllQuestText, _filter.Type == QuestFilterType.All);
        UiManager.SetUiToggleButton(CommunityQuestForeground, CommunityQuestText,
            _filter.Type == QuestFilterType.Community);
        UiManager.SetUiToggleButton(GuildQuestForeground, GuildQuestText, _filter.Type == QuestFilterType.Guild);
        UiManager.SetUiToggleButton(SoloQuestForeground, SoloQuestText, _filter.Type == QuestFilterType.Solo);

        UiManager.SetUiToggleButton(QuestInProgressForeground, QuestInProgressText, _filter.InProgressOnly);
        UiManager.SetUiToggleButton(QuestCompleteForeground, QuestCompleteText, _filter.CompletedOnly);
        UiManager.SetUiToggleButton(QuestNearbyForeground, QuestNearbyText, _filter.NearbyOnly);

        UiManager.SetUiToggleButton(QuestFilterLevelForeground, QuestFilterLevelText,
            _filter.Level != QuestLevelFilter.Any);
        // The type button stays lit because its label always names the current type rather than an
        // on/off state.
        UiManager.SetUiToggleButton(QuestFilterTypeForeground, QuestFilterTypeText, true);

        QuestFilterLevelText.text = _filter.Level.GetButtonText();

        // Common, like the filter's unset NULL, counts as "no rarity filter", so the button only
        // lights up from the next tier upward.
        UiManager.SetUiToggleButton(QuestFilterRarityForeground, QuestFilterRarityText,
            _filter.Rarity > RarityType.R1);
        // For example, with Rarity at R3 the label reads the item name for R3, then "+ (R3)". At
        // R1 or below it reads "Any Rarity".
        QuestFilterRarityText.text = _filter.Rarity <= RarityType.R1
            ? "Any Rarity"
            : $"{_filter.Rarity.GetItemName()}+ ({_filter.Rarity})";

        // The label comes from the enum name, so Guild shows as "Guild Quests".
        if (QuestFilterTypeText != null) QuestFilterTypeText.text = $"{_filter.Type} Quests";
    }

    /// <summary>
    /// This is an iterator, so nothing here runs, not even the read of ClientManager.Client, until
    /// a caller enumerates it. The work repeats on each enumeration.
    /// </summary>
    public IEnumerable<PitQuest> GetFilteredQuests()
    {
        var client = ClientManager.Client;
        var myPlayer = client.MyPlayer;

        // Quests are ordered by level, then by type, then highest rarity first. Of two level-5
        // quests of the same type at R5 and R3, the R5 quest comes first. ToArray sorts once
        // before the filtering loop.
        var quests = client.Quests.Values.OrderBy(o => o.Level)
            .ThenBy(o => o.QuestType)
            .ThenByDescending(o => o.Rarity)
            .ToArray();

        var allDungeons = client.Dungeons.Values.ToArray();
        // A set keeps each dungeon once even when several squads share a dungeon or neighbours. It
        // holds each squad's own dungeon plus its nearby ones; squads without a dungeon add
        // nothing.
        var nearbyDungeons = new HashSet<PitDungeon>();

        foreach (var squad in myPlayer.Squads.Values)
            if (squad.MyDungeon != null)
            {
                nearbyDungeons.Add(squad.MyDungeon);
                nearbyDungeons.UnionWith(squad.MyDungeon.GetNearbyDungeons(allDungeons));
            }

        foreach (var quest in quests)
        {
            // Progress is worked out per quest so that IsVisible can apply the in-progress and
            // completed toggles along with the nearby set.
            var myProgress = myPlayer.GetTotalProgress(quest);
            if (_filter.IsVisible(quest, myProgress, nearbyDungeons))
                yield return quest;
        }
    }

    public void OnClick_QuestToggleAll()
    {
        _filter.Type = QuestFilterType.All;
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleCommunity()
    {
        _filter.Type = QuestFilterType.Community;
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleGuild()
    {
        _filter.Type = QuestFilterType.Guild;
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleSolo()
    {
        _filter.Type = QuestFilterType.Solo;
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleNextType()
    {
        // Cycles All, Solo, Community, Guild, then back to All.
        _filter.Type = GetNextFilter(_filter.Type);
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleNearby()
    {
        _filter.NearbyOnly = !_filter.NearbyOnly;
        // Turning Nearby on clears Completed, and turning it off leaves the other toggles as they
        // are.
        if (_filter.NearbyOnly) _filter.CompletedOnly = false;
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleFilterLevel()
    {
        _filter.Level = GetNextLevel(_filter.Level);
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleFilterRarity()
    {
        _filter.Rarity = GetNextRarity(_filter.Rarity);
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleInProgress()
    {
        _filter.InProgressOnly = !_filter.InProgressOnly;
        // In-progress and completed can't both be on: switching either one on clears the other.
        if (_filter.InProgressOnly) _filter.CompletedOnly = false;
        OnQuestFiltersChanged();
    }

    public void OnClick_QuestToggleComplete()
    {
        _filter.CompletedOnly = !_filter.CompletedOnly;
        if (_filter.CompletedOnly) _filter.InProgressOnly = false;
        OnQuestFiltersChanged();
    }

    #region Utility

    private static QuestFilterType GetNextFilter(QuestFilterType type)
    {
        switch (type)
        {
            case QuestFilterType.All: return QuestFilterType.Solo;
            case QuestFilterType.Solo: return QuestFilterType.Community;
            case QuestFilterType.Community: return QuestFilterType.Guild;
            // Guild and any value not listed wrap back to All.
            default: return QuestFilterType.All;
        }
    }

    private static QuestLevelFilter GetNextLevel(QuestLevelFilter level)
    {
        switch (level)
        {
            case QuestLevelFilter.Any: return QuestLevelFilter.Low;
            case QuestLevelFilter.Low: return QuestLevelFilter.Mid;
            case QuestLevelFilter.Mid: return QuestLevelFilter.High;
            // Cycles Any, Low, Mid, High, then back to Any; High and anything else fall here.
            default: return QuestLevelFilter.Any;
        }
    }

    private static RarityType GetNextRarity(RarityType rarity)
    {
        switch (rarity)
        {
            // R2 is skipped: from R1 or R2 the next step is R3, and anything past R6 returns to
            // R1.
            case RarityType.R1:
            case RarityType.R2: return RarityType.R3;
            case RarityType.R3: return RarityType.R4;
            case RarityType.R4: return RarityType.R5;
            case RarityType.R5: return RarityType.R6;

            // An unset rarity also lands here and becomes R1, which still shows "Any Rarity". From
            // the default filter, the first click changes nothing visible and the second reaches
            // R3.
            default: return RarityType.R1;
        }
    }

    #endregion
}

/*
 * Fills a detail panel for one quest: reward item and silvers, expiry, the faction and map levels
 * that give credit, and the player's Victory Point progress. Set clears the panel, stores the
 * quest and redraws at once. OnPanelUpdate redraws from the stored quest and hides the panel when
 * the quest is missing or unloaded or there is no player. Hiding runs Reset, which clears the
 * quest, so a hidden panel needs Set again before it shows anything.
 */
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Quests;
using UnityEngine;

public class QuestInspectPanel : DirePanelBase
{
    public UnityEngine.UI.Image Icon;
    public ItemButton ButtonPrefab;
    public TMPro.TextMeshProUGUI QuestNameText;
    public TMPro.TextMeshProUGUI QuestTypeText;
    public TMPro.TextMeshProUGUI SilversRewardText;
    public TMPro.TextMeshProUGUI SilversRewardSubtitleText;
    public TMPro.TextMeshProUGUI LocationText;
    public TMPro.TextMeshProUGUI ExpireText;
    public UiBar ProgressBar;
    public TMPro.TextMeshProUGUI ProgressBarLeft;
    public TMPro.TextMeshProUGUI ProgressBarRight;
    public GameObject QuestCompleteLabel;
    public GameObject RewardContainer;
    private PitQuest _quest;
    private ItemButton _button;

    public void Set(PitQuest quest)
    {
        Reset();
        _quest = quest;
        OnPanelUpdate();
    }

    private void Reset()
    {
        _quest = null;
        QuestTypeText.text = string.Empty;
        QuestNameText.text = string.Empty;
        SilversRewardText.text = string.Empty;
        SilversRewardSubtitleText.text = string.Empty;
        LocationText.text = string.Empty;
        ExpireText.text = string.Empty;
        ProgressBarLeft.text = string.Empty;
        ProgressBarRight.text = string.Empty;
        // _button is created in OnPanelAwake before its first Reset call, so that creation has to
        // stay ahead of Reset.
        _button.Clear();
    }

    protected override void OnPanelAwake()
    {
        // One reward button is made here once and reused for every quest shown.
        _button = Instantiate(ButtonPrefab);
        _button.transform.SetParent(RewardContainer.transform, false);
        Reset();
        Icon.sprite = DireSpriteManager.Instance.Quest;
    }

    protected override void OnPanelStart()
    {
        
    }

    protected override void OnPanelDestroy()
    {
        
    }

    protected override void OnPanelShow()
    {
        
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        if (_quest == null || !_quest.IsLoaded)
        {
            Hide();
            return;
        }

        var me = ClientManager.MyPlayer;
        if (me == null)
        {
            Hide();
            return;
        }

        _button.Set(_quest.RewardItem, true, null, true);

        Icon.color = UiManager.GetColor(_quest);

        QuestTypeText.text = "Level " + _quest.Level + " " + _quest.QuestType + " Quest";
        QuestNameText.text = _quest.Name;
        // The #,0 format writes whole numbers with group separators, so 12345 shows as 12,345
        // under a comma-grouping culture.
        SilversRewardText.text = _quest.SilversReward.ToString("#,0") + " Silvers Reward";

        // Only Guild and Community quests get a subtitle; every other type clears it.
        switch (_quest.QuestType)
        {
            default:
                SilversRewardSubtitleText.text = string.Empty;
                break;
            case PitQuestType.Guild:
                SilversRewardSubtitleText.text = "Added to Guild Bank";
                break;
            case PitQuestType.Community:
                SilversRewardSubtitleText.text = "Split Between Participants";
                break;
        }

        var expireHoursLeft = _quest.ExpireTimeHours;
        if (expireHoursLeft > 0.01f)
        {
            ExpireText.text = "Expires in " + expireHoursLeft.ToString("0.0") + " Hours";
        }
        else
        {
            ExpireText.text = "Quest Expired";
        }

        var faction = _quest.Faction;
        var minLevel = _quest.QuestCreditMinLevel;
        var maxLevel = _quest.QuestCreditMaxLevel;
        // For example, minLevel 5 and maxLevel 10 give "Level 5 to Level 10".
        var location = "Defeat <" + faction.GetName() + "> in any map Level " + minLevel + " to Level " + maxLevel;
        var npcProgress = me.GetTotalProgress(_quest);

        // Distinct drops repeated races, so a faction whose leader and first minion share a race
        // lists two names. The array keeps at least one entry, which the final branch relies on.
        var races = new[] { faction.GetLeaderRace(), faction.GetMinionRaceA(), faction.GetMinionRaceB() }.Distinct().ToArray();

        if (races.Length >= 3)
        {
            location += "\nKill their " + races[0].GetName() + ", " + races[1].GetName() + ", and " + races[2].GetName() + " Squads";
        }
        else if (races.Length >= 2)
        {
            location += "\nKill their " + races[0].GetName() + " and " + races[1].GetName() + " Squads";
        }
        else
        {
            location += "\nKill their " + races[0].GetName() + " Squads";
        }

        LocationText.text = location;

        SetEnabled(QuestCompleteLabel, (npcProgress != null && npcProgress.IsComplete));

        var target = _quest.RequiredPoints;
        float percent;
        if (npcProgress != null)
        {
            // Percent is points times 100 over the required points, so 45 of 60 shows 75.0%.
            percent = npcProgress.Points * 100f / target;
            ProgressBarLeft.text = npcProgress.Points.ToString("#,0") + " / " + target.ToString("#,0") + " Victory Points";
        }
        else
        {
            percent = 0f;
            ProgressBarLeft.text = "0 / " + target.ToString("#,0") + " Victory Points";
        }

        ProgressBar.Percent = percent;
        // Unlike QuestButton, the percent is always shown here, including 0.0%.
        ProgressBarRight.text = percent.ToString("0.0") + "%";
    }

    public void OnClick_Story()
    {
        ClientManager.Client.InspectQuest(_quest);
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_quest);
        Hide();
    }

    public void OnClick_Map()
    {
        WorldMapManager.ShowWorldMap(_quest, true);
    }
}

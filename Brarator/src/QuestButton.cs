/*
 * Shows one quest as a list row: its name, type, reward item, expiry and Victory Point progress.
 * Set stores the quest and an optional progress override, and Update redraws every field from
 * them, taking the player's own progress from ClientManager.MyPlayer. OnDisable drops both
 * references, so a disabled row draws nothing until Set is called again.
 */
using Brarator.Unity;
using ThePit.Logic.Quests;
using UnityEngine;
using UnityEngine.UI;

public class QuestButton : SbBehaviour
{
    public Image QuestIcon;
    public Image ItemIcon;
    public GameObject CompleteIcon;
    public GameObject ExpiredIcon;
    public UiBar ProgressBar;
    public TMPro.TextMeshProUGUI QuestNameText;
    public TMPro.TextMeshProUGUI QuestTypeText;
    public TMPro.TextMeshProUGUI ExpireText;
    public TMPro.TextMeshProUGUI ProgressBarLeft;
    public TMPro.TextMeshProUGUI ProgressBarRight;
    private PitQuest _quest;
    private IQuestProgress _progressOverride;

    private void Awake()
    {
        Disable(CompleteIcon);
        QuestNameText.text = string.Empty;
        QuestTypeText.text = string.Empty;
        ExpireText.text = string.Empty;
        ProgressBarLeft.text = string.Empty;
        ProgressBarRight.text =  string.Empty;

        QuestIcon.sprite = DireSpriteManager.Instance.Quest;
    }

    private void OnDisable()
    {
        _quest = null;
        _progressOverride = null;
    }

    /// <summary>
    /// When isUpdateThread is false, the row is redrawn at once by calling Update directly. When it
    /// is true, as QuestListPanel passes, the redraw is left to the next Update call.
    /// </summary>
    public void Set(PitQuest quest, IQuestProgress progressOverride, bool isUpdateThread)
    {
        Enable();
        _quest = quest;
        _progressOverride = progressOverride;
        if (!isUpdateThread)
        {
            Update();
        }
    }

    private void Update()
    {
        // A row with no quest, or with an unloaded quest, keeps whatever it last showed.
        if (_quest == null || !_quest.IsLoaded)
        {
            return;
        }

        var me = ClientManager.MyPlayer;

        QuestIcon.color = UiManager.GetColor(_quest);
        ItemIcon.sprite = DireSpriteManager.Get(_quest.RewardItem);
        ItemIcon.color = UiManager.GetColor(_quest.RewardItem);

        QuestNameText.text = _quest.Name;
        QuestTypeText.text = "Level " + _quest.Level + " " + _quest.QuestType + " Quest";

        var npcProgress = me?.GetTotalProgress(_quest);

        SetEnabled(CompleteIcon, (npcProgress != null && npcProgress.IsComplete));

        var expireHoursLeft = _quest.ExpireTimeHours;
        // A quest with 0.01 hours or less left counts as expired, so 0.005 hours shows Expired
        // rather than Expires in 0.0 Hrs.
        if (expireHoursLeft > 0.01f)
        {
            Disable(ExpiredIcon);
            ExpireText.text = "Expires in " + expireHoursLeft.ToString("0.0") + " Hrs";
        }
        else
        {
            Enable(ExpiredIcon, false);
            ExpireText.text = "Expired";
        }

        var target = _quest.RequiredPoints;

        float percent;
        if (_progressOverride != null)
        {
            // With an override, the bar uses the player's own points when known and the override's
            // points otherwise, while the label reports the override's points as the gain. For
            // example, override 5, own 90 and target 100 give 90% and "+5 Victory Points! 10 more
            // to go!".
            var currentPoints = npcProgress == null ? _progressOverride.Points : npcProgress.Points;
            percent = currentPoints * 100f / target;
            var newPoints = _progressOverride.Points;
            var plus = newPoints == 1 ? "+1 Victory Point!" : "+" + newPoints + " Victory Points!";
            if (currentPoints >= target) plus += " " + target.ToString("#,0") + " Total";
            else plus += " " + (target - currentPoints).ToString("#,0") + " more to go!";
            ProgressBarLeft.text = plus;
        }
        else if (npcProgress != null)
        {
            percent = npcProgress.Points * 100f / target;
            ProgressBarLeft.text = npcProgress.Points.ToString("#,0") + " / " + target.ToString("#,0") + " Victory Points";
        }
        else
        {
            percent = 0f;
            ProgressBarLeft.text = "0 / " + target.ToString("#,0") + " Victory Points";
        }

        ProgressBar.Percent = percent;

        if ((_progressOverride != null && _progressOverride.IsComplete) || (npcProgress != null && npcProgress.IsComplete))
        {
            ProgressBarRight.text = "COMPLETE!";
        }
        else
        {
            // A percent below 0.01 leaves the right label blank instead of showing 0.0%.
            ProgressBarRight.text = percent < 0.01f ? string.Empty : percent.ToString("0.0") + "%";
        }
    }

    public void OnClick()
    {
        UiManager.Inspect(_quest);
    }
}

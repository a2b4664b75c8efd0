/*
 * Lists the quests that pass the panel's filters as a pooled set of QuestButton rows. Each panel
 * update walks GetFilteredQuests, reusing rows by index and instantiating more only when the list
 * grows. Rows beyond the current count are disabled, and the empty warning shows when nothing
 * matched.
 */
using System.Collections.Generic;
using ThePit.Logic;
using UnityEngine;

public class QuestListPanel : PanelWithQuestFilters
{
    public TMPro.TextMeshProUGUI TitleText;
    public UnityEngine.UI.ScrollRect ListScroll;
    public GameObject ButtonContainer;
    public GameObject EmptyQueryWarning;
    public QuestButton ButtonPrefab;
    private readonly List<QuestButton> _buttons = new List<QuestButton>();
    /// <summary>
    /// Starting at float.MinValue makes the first Reset always restore the Solo filter. After that,
    /// a hide resets the filters only once 180 seconds have passed.
    /// </summary>
    private float _nextResetFilterTime = -3.40282347E+38f;

    private void Reset()
    {
        Disable(EmptyQueryWarning);

        ListScroll.verticalNormalizedPosition = 1f;
        _buttons.ForEach(o=>o.Disable());

        if (Time.time >= _nextResetFilterTime)
        {
            _nextResetFilterTime = Time.time + 180f;
            ResetFilter(QuestFilterType.Solo);
        }
    }

    protected override void OnPanelAwake()
    {
        TitleText.text = "My Quests";
        Reset();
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
        base.OnPanelUpdate();

        var index = 0;
        foreach (var quest in GetFilteredQuests())
        {
            while (_buttons.Count <= index)
            {
                var newButton = Instantiate(ButtonPrefab);
                newButton.transform.SetParent(ButtonContainer.transform, false);
                _buttons.Add(newButton);
            }

            var existing = _buttons[index];
            // Passing true leaves each row to redraw in its own Update instead of at once.
            existing.Set(quest, null, true);

            index++;
        }

        SetEnabled(EmptyQueryWarning, index <= 0);

        for ( ; index < _buttons.Count; index++)
        {
            _buttons[index].Disable();
        }
    }

    protected override void OnQuestFiltersChanged()
    {
        // A normalized position of 1 is the top of the scroll view.
        ListScroll.verticalNormalizedPosition = 1f;
    }
}

/*
 * Shows the new player guide with a button for the quest named by NewPlayerQuestName, found
 * case-insensitively among the client's quests. The top-right buttons appear only while a player
 * exists, and the quest button also needs that quest to be loaded.
 */
using System.Linq;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayerGuidePanel : DirePanelBase
{
    public ScrollRect Scroll;
    public QuestButton NewPlayerQuestButton;
    public GameObject TopRightButtons;

    private bool _forceToTop;
    private float _forceToTopTime;

    public string NewPlayerQuestName = "The Conquest of Dire";

    protected override void OnPanelAwake()
    {
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
        Scroll.verticalNormalizedPosition = 1;

        // Opening resets the scroll to the top and arms a one-shot timer; five seconds later the
        // update brings the panel to the front once.
        _forceToTop = true;
        _forceToTopTime = Time.time + 5;
    }

    protected override void OnPanelHide()
    {
    }

    protected override void OnPanelUpdate()
    {
        var myPlayer = ClientManager.MyPlayer;

        if (myPlayer != null)
        {
            SbBehaviour.Enable(TopRightButtons, false);
            var client = ClientManager.Client;

            // FirstOrDefault takes the first match, so with duplicate names the chosen quest
            // depends on the order of Quests.Values.
            var quest = client.Quests
                .Values
                .FirstOrDefault(o => o.Name.Equals(NewPlayerQuestName, System.StringComparison.OrdinalIgnoreCase));

            if (quest != null && quest.IsLoaded)
            {
                NewPlayerQuestButton.Set(quest, null, true);
            }
            else
            {
               SbBehaviour.Disable(NewPlayerQuestButton.gameObject);
            }
        }
        else
        {
            SbBehaviour.Disable(NewPlayerQuestButton.gameObject);
            SbBehaviour.Disable(TopRightButtons);
        }

        if (_forceToTop && Time.time >= _forceToTopTime)
        {
            _forceToTop = false;
            this.BringToFront();
        }
    }
}

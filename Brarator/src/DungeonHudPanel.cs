/*
 * Drives the dungeon heads-up display each frame. OnPanelUpdate returns early unless the client is
 * in dungeon mode with no load or mode change pending. It then refreshes the player name, title
 * and mail count, the selected squad's action bar, and three pooled button lists for own, allied
 * and hostile squads, plus two treasure buttons for the selected squad's node. The lists are pools
 * that only grow: each refresh fills them from index zero, and ClearLists hides whatever is left
 * past the last used index. _lastMySquads holds the own-squad order shown last, so index-based
 * selection through TrySelectMySquad matches the on-screen order.
 */
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using UnityEngine;

public class DungeonHudPanel : DirePanelBase
{
    [Header("Player")]
    public TextMeshProUGUI MyPlayerName;
    public TextMeshProUGUI MyPlayerTitle;
    public TextMeshProUGUI NewMailCount;

    [Header("World Boss")]
    public TextMeshProUGUI CreateSquadButtonText;

    [Header("Squads List")]
    public GameObject MySquadsContainer;
    public GameObject AllySquadsContainer;
    public GameObject EnemySquadsContainer;
    public GameObject CreateNewSquadButton;
    public DungeonTreasureListButton TreasureButtonPrefab;
    public DungeonSquadListButton MyButtonPrefab;
    public DungeonSquadListButton AllyButtonPrefab;
    public DungeonSquadListButton EnemyButtonPrefab;

    [Header("Action Bar")]
    public GameObject ActionBarContainer;
    public UiBar ActionBar;
    public TextMeshProUGUI ActionStatusText;

    [Header("World Map Overlay")]
    public GameObject[] HideOnWorldMap;
    public GameObject WorldMapOnGraphic;


    /// <summary>
    /// Pools of row buttons, one per list. SetSquadButton creates them on demand; they are never
    /// destroyed, only disabled when unused.
    /// </summary>
    private readonly List<DungeonSquadListButton> _myButtons = new List<DungeonSquadListButton>();
    private readonly List<DungeonSquadListButton> _allyButtons = new List<DungeonSquadListButton>();
    private readonly List<DungeonSquadListButton> _enemyButtons = new List<DungeonSquadListButton>();
    /// <summary>
    /// Created once in OnPanelAwake and reused for the relic and resource of the selected squad's
    /// node.
    /// </summary>
    private DungeonTreasureListButton _relicButton;
    private DungeonTreasureListButton _resourceButton;
    /// <summary>
    /// Own squads sorted by Id, as last shown. This is null before the first list refresh and after
    /// the panel hides, which makes TrySelectMySquad do nothing.
    /// </summary>
    private PitSquad[] _lastMySquads;


    internal override void OnEscapePressed()
    {
        // Escape closes the world map first when it is open; only when the map is closed does it
        // reach DirePanelBase_Settings(false).
        if (WorldMapManager.WorldMapIsVisible)
        {
            WorldMapManager.HideWorldMap();
        }
        else
        {
            this.DirePanelBase_Settings(false);
        }
    }

    internal override void OnEnterPressed()
    {
        UiManager.ShowChat(true);
    }

    protected override void OnPanelAwake()
    {
        // Texts start blank and the create-squad button and action bar start hidden, so nothing
        // stale shows before the first update fills them.
        MyPlayerName.text = string.Empty;
        MyPlayerTitle.text = string.Empty;
        NewMailCount.text = string.Empty;
        ActionStatusText.text = string.Empty;
        CreateSquadButtonText.text = string.Empty;
        CreateNewSquadButton.Disable();

        ActionBarContainer.Disable();

        // Both treasure buttons come from the same prefab, are placed in the enemy squads
        // container, and stay hidden until a node with a relic or resource is shown.
        _relicButton = Instantiate(TreasureButtonPrefab);
        _relicButton.transform.SetParent(EnemySquadsContainer.transform, false);

        _resourceButton = Instantiate(TreasureButtonPrefab);
        _resourceButton.transform.SetParent(EnemySquadsContainer.transform, false);

        _relicButton.Disable();
        _resourceButton.Disable();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
        // Hides every pooled row left from the previous showing; rows reappear only when
        // OnPanelUpdate refills them.
        ClearLists();
        ActionBarContainer.Disable();
    }

    protected override void OnPanelHide()
    {
        // Dropping the snapshot stops TrySelectMySquad from picking squads from an outdated list
        // while the panel is hidden.
        _lastMySquads = null;
    }

    protected override void OnPanelUpdate()
    {
        // Skips the whole refresh outside dungeon mode or during a pending load or mode change,
        // leaving the panel as last drawn.
        if (UiManager.Mode != ClientGameMode.Dungeon ||
            UiManager.IsLoadPending ||
            UiManager.IsModeChangePending)
            return;

        // Panel overlay switching.
        HideOnWorldMap.SetEnabled(!WorldMapManager.WorldMapIsVisible);
        WorldMapOnGraphic.SetEnabled(WorldMapManager.WorldMapIsVisible);

        IPitClient client = ClientManager.Client;
        PitPlayer myPlayer = client.MyPlayer;

        MyPlayerName.text = myPlayer.Name;
        MyPlayerTitle.text = myPlayer.MyTitle;

        int newMailCount = myPlayer.ClientMailbox.NewMailCount;
        // A count of zero or less blanks the badge; for example, 3 shows "3".
        NewMailCount.text = newMailCount <= 0 ? string.Empty : newMailCount.ToString();

        // Squads panel.
        PitSquad selectedSquad = client.SelectedSquad;

        // The lists and the action bar need a selected squad placed on a node. Without one, every
        // pooled row is hidden and the action bar keeps whatever state it last had.
        if (selectedSquad != null && selectedSquad.Node != null)
        {
            UpdateActionBarControl(selectedSquad);
            UpdateSquadLists(myPlayer, selectedSquad);
        }
        else
        {
            ClearLists();
        }

        // Show Quick Start Guide.
        LoginConfig login = SbConfigManager.GetLoginConfig();
        // The flag is set and saved before the guide is shown, so the guide opens once rather than
        // on every frame.
        if (!login.ViewedNewPlayerGuide)
        {
            login.ViewedNewPlayerGuide = true;
            SbConfigManager.Save();
            PanelManager.ShowPanel<NewPlayerGuidePanel>();
        }

        // Create Squad Button.
        PlayerSquads squads = myPlayer.Squads;
        // The create-squad button shows only while the player has fewer than 8 squads; with 3
        // squads, for example, the label reads "Create 4th Squad".
        if (squads.Count < 8)
        {
            CreateNewSquadButton.Enable(false);
            CreateSquadButtonText.text = GetCreateSquadButtonText(squads.Count);
        }
        else
        {
            CreateNewSquadButton.Disable();
        }
    }

    private void UpdateActionBarControl(PitSquad selectedSquad)
    {
        SquadState state = selectedSquad.State;
        SquadAction action = state.Action;
        PitSquad followTarget = state.FollowTarget;
        DungeonNode moveTarget = state.MoveTarget;

        // The bar shows for any action other than IdleNotGuarding, or when a follow or move target
        // exists even while idle.
        bool showBar = action != SquadAction.IdleNotGuarding ||
                       followTarget != null ||
                       moveTarget != null;

        if (showBar)
        {
            ActionBarContainer.Enable(false);

            // Timed actions show progress scaled by 100, so a PercentComplete of 0.25 gives 25;
            // untimed actions show a full bar.
            if (action.UseStatusTime())
            {
                float actionTimeProgress = state.ActionTime.PercentComplete;
                ActionBar.Percent = actionTimeProgress * 100f;
            }
            else
            {
                ActionBar.Percent = 100f;
            }

            // A move target takes precedence over a follow target when both are set; the target is
            // appended after an arrow.
            if (moveTarget != null)
            {
                ActionStatusText.text = state.StatusText + " -> " + moveTarget.GridDisplayText;
            }
            else if (followTarget != null)
            {
                ActionStatusText.text = state.StatusText + " -> " + followTarget.Name;
            }
            else
            {
                ActionStatusText.text = state.StatusText;
            }
        }
        else
        {
            ActionBarContainer.Disable();
        }
    }

    /// <summary>
    /// Each index marks where hiding starts in its list. Defaults of zero hide every row, while
    /// UpdateSquadLists passes its used counts so only surplus rows go; for example, 5 pooled ally
    /// rows with 2 used hides rows 2 to 4.
    /// </summary>
    private void ClearLists(int myButtonIndex = 0, int allyButtonIndex = 0, int enemyButtonIndex = 0)
    {
        for (; myButtonIndex < _myButtons.Count; myButtonIndex++)
        {
            _myButtons[myButtonIndex].Disable();
        }

        for (; allyButtonIndex < _allyButtons.Count; allyButtonIndex++)
        {
            _allyButtons[allyButtonIndex].Disable();
        }

        for (; enemyButtonIndex < _enemyButtons.Count; enemyButtonIndex++)
        {
            _enemyButtons[enemyButtonIndex].Disable();
        }
    }

    /// <summary>
    /// Rebuilds all lists from index zero on each call, reusing pooled buttons by position, then
    /// hides the leftover rows.
    /// </summary>
    private void UpdateSquadLists(PitPlayer myPlayer, PitSquad selectedSquad)
    {
        DungeonNode node = selectedSquad.Node;
        int myButtonIndex = 0;
        int allyButtonIndex = 0;
        int enemyButtonIndex = 0;

        // Treasures
        if (node.Relic != null)
            _relicButton.Set(node.Relic, UiManager.Inspect);
        else
            _relicButton.gameObject.Disable();

        if (node.Resource != null)
            _resourceButton.Set(node.Resource, UiManager.Inspect);
        else
            _resourceButton.gameObject.Disable();

        // My Squads
        _lastMySquads = myPlayer.Squads.Values.OrderBy(o => o.Id).ToArray();
        foreach (PitSquad squad in _lastMySquads)
        {
            // Only this list passes the create-squad button, so that button is brought to front
            // whenever a new own-squad button is added. Own rows use OnMySquadSelected rather than
            // Inspect.
            SetSquadButton(_myButtons, myButtonIndex, MyButtonPrefab, MySquadsContainer, CreateNewSquadButton,
                myPlayer, squad, selectedSquad,
                OnMySquadSelected);
            myButtonIndex++;
        }

        // Allied Squads - Sidebar
        foreach (PitSquad squad in node.Squads.Values)
        {
            if (squad.Player != myPlayer && !squad.State.IsFighting)
            {
                if (squad.IsFriend(myPlayer))
                {
                    SetSquadButton(_allyButtons, allyButtonIndex, AllyButtonPrefab, AllySquadsContainer, null,
                        myPlayer, squad, selectedSquad,
                        UiManager.Inspect);
                    allyButtonIndex++;
                }
                else
                {
                    SetSquadButton(_enemyButtons, enemyButtonIndex, EnemyButtonPrefab, EnemySquadsContainer, null,
                        myPlayer, squad, selectedSquad,
                        UiManager.Inspect);
                    enemyButtonIndex++;
                }
            }
        }

        // Enemy Squads - Sidebar
        foreach (PitSquad squad in node.Squads.Values)
        {
            // This second pass takes fighting squads, splits them by IsFriend exactly as the first
            // pass does, and appends them after the non-fighting rows.
            if (squad.Player != myPlayer && squad.State.IsFighting)
            {
                if (squad.IsFriend(myPlayer))
                {
                    SetSquadButton(_allyButtons, allyButtonIndex, AllyButtonPrefab, AllySquadsContainer, null,
                        myPlayer, squad, selectedSquad,
                        UiManager.Inspect);
                    allyButtonIndex++;
                }
                else
                {
                    SetSquadButton(_enemyButtons, enemyButtonIndex, EnemyButtonPrefab, EnemySquadsContainer, null,
                        myPlayer, squad, selectedSquad,
                        UiManager.Inspect);
                    enemyButtonIndex++;
                }
            }
        }

        ClearLists(myButtonIndex, allyButtonIndex, enemyButtonIndex);
    }

    public void TrySelectMySquad(int index)
    {
        // An index past the end of the last shown list, or no list yet, is ignored.
        if (_lastMySquads == null || _lastMySquads.Length <= index)
            return;

        PitSquad squad = _lastMySquads[index];
        DireDungeonManager.TrySelectSquad(squad);
    }

    public void OnClick_CancelAction()
    {
        // Each click handler acts on the client's currently selected squad.
        PitSquad squad = ClientManager.SelectedSquad;
        DireDungeonManager.DoSquadCancelActions(squad);
    }

    public void OnClick_North()
    {
        PitSquad squad = ClientManager.SelectedSquad;
        DireDungeonManager.DoSquadMove(squad, Direction.N);
    }

    public void OnClick_South()
    {
        PitSquad squad = ClientManager.SelectedSquad;
        DireDungeonManager.DoSquadMove(squad, Direction.S);
    }

    public void OnClick_East()
    {
        PitSquad squad = ClientManager.SelectedSquad;
        DireDungeonManager.DoSquadMove(squad, Direction.E);
    }

    public void OnClick_West()
    {
        PitSquad squad = ClientManager.SelectedSquad;
        DireDungeonManager.DoSquadMove(squad, Direction.W);
    }

    /// <summary>
    /// Names the next squad's ordinal from the current count. A count of 0, or above 9, gets the
    /// generic label: 0 gives "Create New Squad", while 1 gives "Create 2nd Squad".
    /// </summary>
    private static string GetCreateSquadButtonText(int currentSquadCount)
    {
        switch (currentSquadCount)
        {
            case 1: return "Create 2nd Squad";
            case 2: return "Create 3rd Squad";
            case 3: return "Create 4th Squad";
            case 4: return "Create 5th Squad";
            case 5: return "Create 6th Squad";
            case 6: return "Create 7th Squad";
            case 7: return "Create 8th Squad";
            case 8: return "Create 9th Squad";
            case 9: return "Create 10th Squad";
            default: return "Create New Squad";
        }
    }

    /// <summary>
    /// Clicking the already-selected own squad inspects it; clicking any other own squad tries to
    /// select it.
    /// </summary>
    private static void OnMySquadSelected(PitSquad squad)
    {
        if (ClientManager.SelectedSquad == squad)
        {
            UiManager.Inspect(squad);
        }
        else
        {
            DireDungeonManager.TrySelectSquad(squad);
        }
    }

    /// <summary>
    /// Grows the pool until index is valid, parenting each new button under container, then fills
    /// the row at index. Callers pass indexes that rise by one, so at most one button is added per
    /// call.
    /// </summary>
    private static void SetSquadButton(List<DungeonSquadListButton> buttons, int index,
        DungeonSquadListButton prefab, GameObject container, GameObject createSquadButton,
        PitPlayer myPlayer, PitSquad squad, PitSquad selectedSquad,
        System.Action<PitSquad> onSelectedCallback)
    {
        while (index >= buttons.Count)
        {
            DungeonSquadListButton button = Instantiate(prefab);
            buttons.Add(button);

            button.transform.SetParent(container.transform, false);

            if (createSquadButton != null)
            {
                createSquadButton.BringToFront();
            }
        }

        buttons[index].Set(myPlayer, squad, selectedSquad, onSelectedCallback);
    }
}

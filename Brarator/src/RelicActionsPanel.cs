/*
 * Shows one dungeon relic's details and the actions that use it with the selected squad: enhancing
 * an equipped item or a fighter, toggling a move to the relic, studying, teleporting and linking
 * it in chat. Set stores the relic and refreshes at once. Hiding clears the relic, and any update
 * without a player or relic hides the panel again. The actions read ClientManager.SelectedSquad
 * when clicked and send their requests through the client.
 */
using Brarator.Unity;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------------------------------------------------------

public class RelicActionsPanel : DirePanelBase
{
    public GameObject       SuperUserActionsButton;
    public TextMeshProUGUI  TextTitle;
    public TextMeshProUGUI  TextBonus;
    public TextMeshProUGUI  TextRarity;
    public Image            MoveButtonForeground;
    public TextMeshProUGUI  MoveButtonText;


    /// <summary>
    /// Null while the panel is hidden, which makes OnPanelUpdate hide it.
    /// </summary>
    private DungeonRelic    _relic;

    public RelicActionsPanel() : base()
    {

    }

    public void Set(DungeonRelic relic)
    {
        this._relic = relic;
        // Refreshes immediately so the texts are filled before the next regular update.
        this.OnPanelUpdate();
    }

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
    }

    protected override void OnPanelHide()
    {
        _relic = null;
    }

    protected override void OnPanelUpdate()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;

        if (myPlayer == null || _relic == null)
        {
            this.Hide();
            return;
        }


        SetEnabled(this.SuperUserActionsButton, myPlayer.SuperUser);

        this.TextTitle.text = _relic.Name;
        this.TextBonus.text = _relic.BonusDescription;
        this.TextRarity.text = _relic.Rarity.GetItemName() + " Relic";

        PitSquad squad = ClientManager.SelectedSquad;
        // True only when the selected squad stands on the relic's node with its move option set to
        // Relic.
        bool isMoving = squad != null && squad.State.MoveOption == SquadMoveOption.Relic && squad.Node == _relic.Node;
        UiManager.SetUiToggleButton(this.MoveButtonForeground, this.MoveButtonText, isMoving);
    }

    public void OnClick_EnhanceItem()
    {
        PitSquad squad = ClientManager.SelectedSquad;

        if (squad == null) { return; }

        // Gathers the equipment of every fighter in the squad, leaving out items whose relic bonus
        // is already this relic.
        IEnumerable<PitItem> query = squad.Fighters.SelectMany(o => o.Equipment.GetAll()).Where(o => o.Stats.RelicBonus != _relic).Cast<PitItem>();

        ItemListPanel panel = PanelManager.ShowPanel<ItemListPanel>();
        panel.Set("Enhance Item", query, null, true, false, false, false, true, true, this.OnEnhanceItemSelectCallback);
    }


    private void OnEnhanceItemSelectCallback(PitItem item, ItemListPanel panel)
    {
        ThePit.Logic.Client.IPitClient client = ClientManager.Client;
        // The items came from fighters' equipment, which is why the cast to EquipmentItem is
        // expected to hold.
        client.DoItemEnhance((EquipmentItem)item, _relic);

        panel.Hide();
    }

    public void OnClick_EnhanceFighter()
    {
        PitSquad squad = ClientManager.SelectedSquad;

        if (squad == null) { return; }

        // Fighters already carrying this relic's bonus are left out of the list.
        IEnumerable<PitFighter> fighters = squad.Fighters.Where(o => o.Stats.RelicBonus != _relic);

        FighterListPanel panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.Set("Enhance Fighter", fighters, true, false, false, false, true, true, this.OnEnhanceFighterSelectCallback);
    }

    private void OnEnhanceFighterSelectCallback(PitFighter fighter, FighterListPanel panel)
    {
        ThePit.Logic.Client.IPitClient client = ClientManager.Client;
        client.DoFighterEnhance(fighter, _relic);

        panel.Hide();
    }

    public void OnClick_ToggleMoveRelic()
    {
        PitSquad squad = ClientManager.SelectedSquad;

        // Only a squad on the relic's node can toggle. The current move target is kept and only
        // the option flips between Relic and None.
        if (squad == null || squad.Node != _relic.Node) { return; }

        SquadState state = squad.State;
        ThePit.Logic.Client.IPitClient client = ClientManager.Client;
        SquadMoveOption moveOption = state.MoveOption == SquadMoveOption.Relic ? SquadMoveOption.None : SquadMoveOption.Relic;

        client.DoSquadMove(squad, state.MoveTarget, moveOption);
    }

    public void OnClick_Study()
    {
        PitSquad squad = ClientManager.SelectedSquad;
        ClientManager.Client.DoSquadStudyRelic(squad, _relic);
    }

    public void OnClick_Teleport()
    {
        PitSquad squad = ClientManager.SelectedSquad;

        // The panel closes only when the client reports that the teleport request went through.
        if (ClientManager.Client.DoSquadTeleportRelic(squad, _relic))
        {
            this.Hide();
        }
    }


    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_relic);
        this.Hide();
    }
}

// ------------------------------------------------------------------------------------------------

/*
 * Shows details and actions for one dungeon resource. Set stores the resource and refreshes at
 * once, and OnPanelUpdate redraws the title, icon, harvest progress, remaining count and move
 * toggle from that resource and the selected squad. Hiding clears the resource, so Set must be
 * called again before the panel is next used. Every button acts for the currently selected squad.
 * Harvest, teleport and destroy close the panel only when their call returns true.
 */
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class ResourceActionsPanel : DirePanelBase
{
    public Image Icon;
    public GameObject SuperUserActionsButton;
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextPercent;
    public TextMeshProUGUI TextDeplete;
    public Image MoveButtonForeground;
    public TextMeshProUGUI HarvestButtonSubtitle;
    public TextMeshProUGUI MoveButtonText;

    private DungeonResource _resource;
    
    public void Set(DungeonResource resource)
    {
        _resource = resource;
        OnPanelUpdate();
    }

    #region Abstract Methods

    protected override void OnPanelAwake() { }

    protected override void OnPanelStart() { }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide()
    {
        _resource = null;
    }

    protected override void OnPanelUpdate()
    {
        var player = ClientManager.MyPlayer;
        // This also covers the cleared state left by OnPanelHide, so an update with no resource
        // just hides the panel again.
        if (player == null || _resource == null)
        {
            Hide();
            return;
        }

        SbBehaviour.SetEnabled(SuperUserActionsButton, player.SuperUser);
        
        TextTitle.text = _resource.Name;
        Icon.sprite = DireSpriteManager.Get(_resource.Material);
        Icon.color = UiManager.GetColor(_resource.Material);
        // Any value of 100 or more reads as ready; for example, 45 shows "45% to Next Harvest".
        TextPercent.text = _resource.PercentFull >= 100
            ? "Ready to Harvest"
            : _resource.PercentFull + "% to Next Harvest";
        // The "#,0" format groups thousands, so 12345 shows as "12,345".
        TextDeplete.text = _resource.DepleteCount.ToString("#,0") + " Left to Depleted";

        // The rarity's integer value is both the bonus shown and the argument used to name the
        // material; a rarity of 3 gives "+3 " followed by that name.
        var rarity = (int) _resource.Rarity;

        HarvestButtonSubtitle.text = "+" + rarity + " " + _resource.Material.GetName(rarity);

        var squad = ClientManager.SelectedSquad;
        // The toggle shows as on only when the selected squad's move option is Resource and the
        // squad stands on the resource's node.
        var isMine = squad != null &&
                     squad.State.MoveOption == SquadMoveOption.Resource &&
                     squad.Node == _resource.Node;
        UiManager.SetUiToggleButton(MoveButtonForeground, MoveButtonText, isMine);
    }

    #endregion

    #region Event Handlers

    public void OnClick_Harvest()
    {
        var squad = ClientManager.SelectedSquad;
        if (DireDungeonManager.DoSquadHarvest(squad, _resource))
            Hide();
    }
    
    public void OnClick_ToggleMoveResource()
    {
        var squad = ClientManager.SelectedSquad;
        // Moving needs a selected squad on the resource's node; otherwise a popup explains and no
        // move is sent.
        if (squad == null || squad.Node != _resource.Node)
        {
            PopupManager.Show("Move Resource Failed", "Your squad is not near that resource!");
            return;
        }

        var state = squad.State;
        var client = ClientManager.Client;
        // This flips between Resource and None while keeping the squad's current move target.
        var moveOption = state.MoveOption == SquadMoveOption.Resource
            ? SquadMoveOption.None
            : SquadMoveOption.Resource;
        client.DoSquadMove(squad, state.MoveTarget, moveOption);
    }
    
    public void OnClick_Study()
    {
        var squad = ClientManager.SelectedSquad;
        ClientManager.Client.DoSquadStudyResource(squad, _resource);
    }

    public void OnClick_Teleport()
    {
        var squad = ClientManager.SelectedSquad;
        if (ClientManager.Client.DoSquadTeleportResource(squad, _resource))
            Hide();
    }

    public void OnClick_Destroy()
    {
        var squad = ClientManager.SelectedSquad;
        if (ClientManager.Client.DoSquadDestroyResource(squad, _resource))
            Hide();
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_resource);
        Hide();
    }

    #endregion
}

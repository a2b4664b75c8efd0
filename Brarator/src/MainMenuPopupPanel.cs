/*
 * Shows a small popup with the local player's name, title, unread mail count, a squad-in-combat
 * icon and world-map graphics, all refreshed every frame from ClientManager.MyPlayer. Awake blanks
 * the fields. Update either closes the popup when no loaded player exists or copies the current
 * values in.
 */
using System.Linq;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPopupPanel : DirePanelBase
{
    public TextMeshProUGUI MyPlayerName;
    public TextMeshProUGUI MyPlayerTitle;
    public TextMeshProUGUI NewMailCount;
    public GameObject SquadInCombatIcon;
    public GameObject[] WorldMapOnGraphic;

    /// <summary>
    /// Tab closes the popup instead of moving focus between inputs.
    /// </summary>
    internal override void OnTabPressed(SbTextInput activeInput)
    {
        Hide();
    }

    protected override void OnPanelAwake()
    {
        MyPlayerName.text = string.Empty;
        MyPlayerTitle.text = string.Empty;
        NewMailCount.text = string.Empty;
        SbBehaviour.Disable(SquadInCombatIcon);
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
    }

    protected override void OnPanelUpdate()
    {
        var me = ClientManager.MyPlayer;

        // With no player, or one not yet loaded, there is nothing to show, so the popup closes
        // itself.
        if (me is null || me.IsLoaded == false)
        {
            Hide();
            return;
        }

        MyPlayerName.text = me.Name;
        MyPlayerTitle.text = me.MyTitle;
        var count = me.ClientMailbox.NewMailCount;
        // A count of zero or less shows as blank rather than as 0.
        NewMailCount.text = count <= 0 ? string.Empty : count.ToString();
        // The icon is on if any of the player's squads is in battle.
        SbBehaviour.SetEnabled(SquadInCombatIcon, me.Squads.Values.Any(o => o.BattleStatus.InBattle));
        SbBehaviour.SetEnabled(WorldMapOnGraphic, WorldMapManager.WorldMapIsVisible);
    }


    /*
     * CALLBACKS
     */

    public void OnClick_WorldMap()
    {
        WorldMapManager.ShowWorldMap(ClientManager.SelectedDungeon, true);
    }

}

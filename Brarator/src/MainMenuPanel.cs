/*
 * Main menu bar that shows the local player's name, title and unread mail count, and handles the
 * Escape and Enter keys. It hides itself while there is no local player, and switches between two
 * widgets depending on whether the world map is visible.
 */
using Brarator.Unity;
using TMPro;
using ThePit.Logic.Players;
using UnityEngine;

public class MainMenuPanel : DirePanelBase
{
    public TextMeshProUGUI MyPlayerName = null;
    public TextMeshProUGUI MyPlayerTitle = null;
    public TextMeshProUGUI NewMailCount = null;

    public GameObject HideOnWorldMapVisible = null;
    public GameObject WorldMapOnGraphic = null;

    
    /// <summary>
    /// If the world map is open, Escape only closes it. Otherwise Escape calls
    /// DirePanelBase_Settings with false.
    /// </summary>
    internal override void OnEscapePressed()
    {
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
        this.MyPlayerName.text = string.Empty;
        this.MyPlayerTitle.text = string.Empty;
        this.NewMailCount.text = string.Empty;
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
        PitPlayer player = ClientManager.MyPlayer;
        // Without a local player there is nothing to show, so the menu closes itself.
        if (player == null)
        {
            this.Hide();
            return;
        }

        SbBehaviour.SetEnabled(this.HideOnWorldMapVisible, !WorldMapManager.WorldMapIsVisible);
        SbBehaviour.SetEnabled(this.WorldMapOnGraphic, WorldMapManager.WorldMapIsVisible);

        this.MyPlayerName.text = player.Name;
        this.MyPlayerTitle.text = player.MyTitle;

        int newMail = player.ClientMailbox.NewMailCount;
        // Shows nothing instead of 0 when there is no new mail.
        this.NewMailCount.text = newMail <= 0 ? string.Empty : newMail.ToString();
    }
}

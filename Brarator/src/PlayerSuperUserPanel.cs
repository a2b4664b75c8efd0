/*
 * Drives a moderation view for one inspected player. It shows a status line with the ban and echo
 * flags, money, item and fighter usage against caps, and reward tier, plus buttons that send
 * super-user commands for that player through the client. Set requests the player's data and
 * stores the player, and OnPanelUpdate rebuilds the status text each frame from the stored player.
 * Commands that need a value open a number, text or selection panel whose callback sends the
 * request. Giving a fighter or item opens the acting user's own list and moves the chosen entry to
 * this player by name.
 */
using System.Collections.Generic;
using NUtility;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSuperUserPanel : DirePanelBase
{
    //---------
    // Fields
    //---------

    public TextMeshProUGUI SuperStatusText;
    public TextMeshProUGUI BanButtonText;
    public Image BanButtonForeground;
    public TextMeshProUGUI EchoButtonText;
    public Image EchoButtonForeground;

    /// <summary>
    /// Cleared on hide, so every handler here expects Set to have been called while the panel is
    /// shown.
    /// </summary>
    private PitPlayer _player;

    //-------------------
    // Panel / UI Methods
    //-------------------

    public void Set(PitPlayer player)
    {
        // Selecting the same player again skips the inspect request. Because hiding clears
        // _player, reopening the panel for the same player requests fresh data.
        if (_player == player)
        {
            return;
        }

        var client = ClientManager.Client;
        client.InspectPlayer(player);
        _player = player;
        Refresh();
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
        _player = null;
    }

    protected override void OnPanelUpdate()
    {
        Refresh();
    }

    private void Refresh()
    {
        var modStatus = _player.ModStatus;
        // Pooled builder; the finally block returns it to the pool even if building the text
        // throws.
        var sb = StringBuilderPool.Pop(256);
        try
        {
            if (modStatus.Banned)
            {
                sb.Append(" BANNED - ");
            }

            if (modStatus.Echoed)
            {
                sb.Append(" ECHOED - ");
            }

            var money = _player.Money;
            var caps = _player.Caps;
            // Grouped format, so a balance of 1234567 appears as "1,234,567 Silvers - ".
            sb.Append(money.Value.ToString("#,0"));
            sb.Append(" Silvers - ");
            sb.Append(_player.Items.Count);
            sb.Append("/");
            sb.Append(caps.Items);
            sb.Append(" Items - ");
            sb.Append(_player.Fighters.Count);
            sb.Append("/");
            sb.Append(caps.Fighters);
            sb.Append(" Fighters - ");
            // The reward tier is appended only when positive, so a tier of zero leaves the line
            // ending with the fighters segment.
            if (modStatus.RewardTier > 0)
            {
                sb.Append(modStatus.RewardTier);
            }

            SuperStatusText.text = sb.ToString();
        }
        finally
        {
            StringBuilderPool.Recycle(sb);
        }

        BanButtonText.text = modStatus.Banned ? "UN-BAN" : "BAN";
        EchoButtonText.text = modStatus.Echoed ? "UN-ECHO" : "ECHO";

        UiManager.SetUiToggleButton(BanButtonForeground, BanButtonText, modStatus.Banned, true);
        UiManager.SetUiToggleButton(EchoButtonForeground, EchoButtonText, modStatus.Echoed, true);
    }

    //----------------
    // UI methods
    //----------------

    public void OnClick_SuperSetItemCap()
    {
        var client = ClientManager.Client;
        // The current fighter cap is captured when the button is clicked and resent unchanged with
        // the new item cap, since the call sets both caps together, fighters first and items
        // second.
        var caps = _player.Caps;
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("Item Storage Cap: " + _player.Name, value => { client.DoSuperSetCaps(_player, caps.Fighters, value); }, 123);
    }

    public void OnClick_SuperSetFighterCap()
    {
        var client = ClientManager.Client;
        // Mirror of the item-cap handler: the new value goes in the fighter slot and the captured
        // item cap is resent.
        var caps = _player.Caps;
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("Fighter Storage Cap: " + _player.Name, value => { client.DoSuperSetCaps(_player, value, caps.Items); },
            122);
    }

    public void OnClick_SuperAddMoney()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("+ Money: " + _player.Name, value => { ClientManager.Client.DoSuperAddMoney(_player, value); }, 999999999);
    }

    public void OnClick_SuperRemoveMoney()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("- Money: " + _player.Name, value => { ClientManager.Client.DoSuperRemoveMoney(_player, value); }, 999999999);
    }

    public void OnClick_SuperAddTitle()
    {
        var panel = PanelManager.ShowPanel<TextEntryPanel>();
        panel.SetPlayerTitle("+ Title: " + _player.Name, "Enter Player Title",
            value => { ClientManager.Client.DoSuperAddTitle(_player, value); });
    }

    public void OnClick_SuperRemoveTitle()
    {
        var options = new List<ISelectTextOption>();
        // Every title the player holds becomes an option, with the one currently displayed marked;
        // choosing one sends its text for removal.
        foreach (var title in _player.Titles.Values)
        {
            options.Add(new SelectTextOption(title, null, title, title == _player.MyTitle));
        }

        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Remove " + _player.Name + "'s Title", options,
            o => { ClientManager.Client.DoSuperRemoveTitle(_player, o.Text); }, null);
    }

    public void OnClick_SuperSilence()
    {
        ClientManager.Client.DoSuperSilence(_player);
    }

    public void OnClick_SuperBan()
    {
        ClientManager.Client.DoSuperBan(_player);
    }
    
    public void OnClick_SuperEcho()
    {
        ClientManager.Client.DoSuperEcho(_player);
    }

    public void OnClick_SuperForceJoinGuild()
    {
        // Sends the inspected player's guild, not the player, with the join request.
        ClientManager.Client.DoSuperJoinGuild(_player.Guild);
    }

    public void OnClick_GiveFighter()
    {
        var panel = PanelManager.ShowPanel<FighterListPanel>();
        // Lists the acting user's own fighters; the chosen one is moved to the inspected player.
        panel.SetMyFighters(OnGiveFighterSelected);
    }

    private void OnGiveFighterSelected(PitFighter fighter, FighterListPanel panel)
    {
        // Transfers by player name, then closes the selection list.
        ClientManager.Client.DoSuperMove(fighter, _player.Name);
        panel.Hide();
    }

    public void OnClick_GiveItem()
    {
        var panel = PanelManager.ShowPanel<ItemListPanel>();
        panel.SetMyItems(null, OnGiveItemSelected);
    }

    private void OnGiveItemSelected(PitItem item, ItemListPanel panel)
    {
        ClientManager.Client.DoSuperMove(item, _player.Name);
        panel.Hide();
    }
}

/*
 * Entry points for finding players. Two buttons open the player list panel preloaded with friends
 * or ignored players. The name search opens the alphanumeric input panel with OnFindPlayerByName
 * as its submit callback; that callback asks the client to search and lists the matching players
 * the client already holds.
 */
using System.Linq;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Players;
using UnityEngine;

public class SearchPanel : DirePanelBase
{
    #region Abstract Methods

    protected override void OnPanelAwake() { }

    protected override void OnPanelStart() { }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide() { }

    protected override void OnPanelUpdate() { }

    #endregion

    #region Event Handlers

    public void OnClick_MyFriends()
    {
        var playerListPanel = Brarator.Unity.PanelManager.ShowPanel<PlayerListPanel>();
        playerListPanel.SetMyFriendsList();
    }

    public void OnClick_IgnoredPlayers()
    {
        var playerListPanel = Brarator.Unity.PanelManager.ShowPanel<PlayerListPanel>();
        playerListPanel.SetMyIgnoreList();
    }

    public void OnClick_PlayersByName()
    {
        var panel = Brarator.Unity.PanelManager.ShowPanel<SelectAlphaNumericPanel>();
        panel.Set("Search by Player Name", "Player Name", false, OnFindPlayerByName, null);
    }

    private static void OnFindPlayerByName(string filter, SelectAlphaNumericPanel alphaNumericPanel)
    {
        // Clears the input so the next entry starts empty.
        alphaNumericPanel.SbInput.Text = string.Empty;
        
        var client = ClientManager.Client;
        client.DoPlayerSearch(filter);
        
        // Matches names by case-insensitive prefix, lists online players first and then sorts by
        // name; the filter "ab" matches both "Abby" and "ABE".
        var select = client.Players.Values
                            .Where(o => o.Name.StartsWith(filter,
                                       System.StringComparison.OrdinalIgnoreCase))
                            .OrderByDescending(o => o.OnlineStatus.IsOnline)
                            .ThenBy(o => o.Name);
        // The LINQ sequence is deferred, so each enumeration through the query rereads
        // client.Players and can pick up players added after this search.
        var players = new PitPlayerQuery(() => select);

        var playerListPanel = Brarator.Unity.PanelManager.ShowPanel<PlayerListPanel>();
        playerListPanel.Set("Player Search", players, null);
    }

    #endregion
}

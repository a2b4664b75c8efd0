/*
 * Serves as the auction menu: two buttons open the fighter and item search panels, and the rest
 * open a fighter or item list straight away. The ending-soon and guild lists first make a shop
 * request through the client and then list the client's cached auctions that are for sale. The
 * guild lists keep only auctions tied to the player's guild. The "my" lists read the player's own
 * fighters or items with no request, and the recent lists show the player's recent-auction
 * collections in reverse of their stored order. Like the search panels, this menu hides itself
 * while no loaded player exists.
 */
using System;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

// ReSharper disable once CheckNamespace
public class AuctionSearchPanel : DirePanelBase
{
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
    }
    
    protected override void OnPanelUpdate()
    {
        // Closes the menu as soon as the player is missing or not yet loaded.
        var player = ClientManager.MyPlayer;
        if (player == null || !player.IsLoaded)
        {
            Hide();
            return;
        }
    }

    public void OnClick_SearchFighters()
    {
        PanelManager.ShowPanel<AuctionSearchFightersPanel>();
    }

    /// <summary>
    /// Lists read the client cache each time they are drawn, so the auctions the request brings
    /// back show, sorted so the earliest end time comes first.
    /// </summary>
    public void OnClick_EndingSoonFighters()
    {
        var client = ClientManager.Client;
        // The request's result is not checked here, unlike the guild handlers, so the list opens
        // whatever the request returns.
        client.DoShopEndingSoon();
        var fighters = client.Fighters.Values.Where(o => o.IsForSale).OrderBy(o => o.Auction.EndTimeUtc);

        var panel = PanelManager.ShowPanel<FighterListPanel>();
        // Sorting in the list is turned off so the end-time order set above is the one shown,
        // while filters stay allowed.
        panel.Set("Auctions Ending Soon", fighters, allowSorting: false, showMyFighterListOptions: false, showPinnedFighters: false, showHeroesFirst: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }

    public void OnClick_GuildExclusiveFighters()
    {
        var client = ClientManager.Client;
        // When DoShopGuildExclusive returns false the handler stops and no list opens.
        if (!client.DoShopGuildExclusive())
            return;
        
        // The guild is read once here; the deferred query compares each auction's ExclusiveGuild
        // against this captured value.
        var myGuild = client.MyPlayer.Guild;
        var fighters = client.Fighters.Values.Where(o => o.IsForSale && o.Auction.ExclusiveGuild == myGuild).OrderBy(o => o.Auction.EndTimeUtc);

        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.Set("My Guild Auctions", fighters, allowSorting: false, showMyFighterListOptions: false, showPinnedFighters: false, showHeroesFirst: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }
    
    public void OnClick_RecentFighters()
    {
        var player = ClientManager.MyPlayer;
        // Enumerable.Reverse is deferred and buffers the values when the list enumerates it, so
        // the newest stored entry comes first.
        var fighters = player.RecentAuctionFighters.Values.Reverse();

        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.Set("Recent Fighter Auctions", fighters, allowSorting: false, showMyFighterListOptions: false, showPinnedFighters: false, showHeroesFirst: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }

    public void OnClick_MyFighters()
    {
        var player = ClientManager.MyPlayer;
        // No request goes to the server; only the player's own for-sale fighters are listed,
        // earliest end time first.
        var fighters = player.Fighters.Values.Where(o => o.IsForSale).OrderBy(o => o.Auction.EndTimeUtc);

        var panel = PanelManager.ShowPanel<FighterListPanel>();
        panel.Set("My Fighter Auctions", fighters, allowSorting: false, showMyFighterListOptions: false, showPinnedFighters: false, showHeroesFirst: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }

    public void OnClick_SearchItems()
    {
        PanelManager.ShowPanel<AuctionSearchItemsPanel>();
    }

    /// <summary>
    /// Items list with filters allowed and pinned items off, unlike the item search results, which
    /// show pinned items and allow no filters.
    /// </summary>
    public void OnClick_EndingSoonItems()
    {
        var client = ClientManager.Client;
        client.DoShopEndingSoon();
        // Filters and ordering are deferred, so they run over the client's item cache when the
        // list enumerates them.
        var items = client.Items.Values.Where(o => o.IsForSale).OrderBy(o => o.Auction.EndTimeUtc);
        
        var panel = PanelManager.ShowPanel<ItemListPanel>();
        panel.Set("Auctions Ending Soon", items, targetItem: null, allowSorting: false, showAddCapButton: false, showCraftItemButton: false, showPinnedItems: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }

    public void OnClick_GuildExclusiveItems()
    {
        var client = ClientManager.Client;
        if (!client.DoShopGuildExclusive())
            return;

        var myGuild = client.MyPlayer.Guild;
        var items = client.Items.Values.Where(o => o.IsForSale && o.Auction.ExclusiveGuild == myGuild).OrderBy(o => o.Auction.EndTimeUtc);

        var panel = PanelManager.ShowPanel<ItemListPanel>();
        panel.Set("My Guild Auctions", items, targetItem: null, allowSorting: false, showAddCapButton: false, showCraftItemButton: false, showPinnedItems: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }

    public void OnClick_RecentItems()
    {
        var player = ClientManager.MyPlayer;
        // Shown in reverse of the stored order, with no server request.
        var items = player.RecentAuctionItems.Values.Reverse();

        var panel = PanelManager.ShowPanel<ItemListPanel>();
        panel.Set("Recent Item Auctions", items, targetItem: null, allowSorting: false, showAddCapButton: false, showCraftItemButton: false, showPinnedItems: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }

    public void OnClick_MyItems()
    {
        var player = ClientManager.MyPlayer;
        // Reads the player's own item collection, keeping only those on sale.
        var items = player.Items.Values.Where(o => o.IsForSale).OrderBy(o => o.Auction.EndTimeUtc);

        var panel = PanelManager.ShowPanel<ItemListPanel>();
        panel.Set("My Item Auctions", items, targetItem: null, allowSorting: false, showAddCapButton: false, showCraftItemButton: false, showPinnedItems: false, clearFilters: true, allowFilters: true, onSelectCallback: null);
    }
}

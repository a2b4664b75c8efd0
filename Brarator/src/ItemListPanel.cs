/*
 * Shows a paged, sortable, filterable list of items, optionally headed by pinned items, with a
 * separate target item shown on its own. Callers configure it through Set, or through
 * SetPlayerItems and SetMyItems. Set stores the query and flags and forces a redraw. OnPanelUpdate
 * then redraws when _forceRefresh is set or on every 30th frame. Each redraw takes the item
 * sequence from GetItems and reuses pooled ItemButton instances. Click handlers only change state
 * (page, sort, filter, stats toggle) and set _forceRefresh. Hiding the panel calls Reset, which
 * clears the query, so the panel closes itself on its next update until Set is called again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class ItemListPanel : DirePanelBase
{
    /// <summary>
    /// Number of unpinned items per page. When ShowPinned is on, pinned items are drawn on every
    /// page in addition to these, so a page can hold more than 20 buttons.
    /// </summary>
    private const int MAX_PER_PAGE = 20;

    public TextMeshProUGUI TitleText = null;

    public ScrollRect ItemListScroll = null;
    public GameObject CraftItemButton = null;
    public GameObject ItemListContainer = null;
    public GameObject TargetItemContainer = null;
    public GameObject TargetItemBlankFiller = null;

    public GameObject CapButton = null;
    public GameObject SortButton = null;
    public GameObject EmptyQueryWarning = null;
    public GameObject ClearPinsButton = null;

    public TextMeshProUGUI CapText = null;
    public TextMeshProUGUI SortButtonText = null;
    public TextMeshProUGUI PageText = null;
    public TextMeshProUGUI ShowStatsText = null;
    public Image ShowStatsForeground = null;
    public TextMeshProUGUI FilterText = null;
    public GameObject FilterButton = null;
    public Image FilterForeground = null;

    public ItemButton ItemButtonPrefab;

    /// <summary>
    /// Neither Set nor Reset touches this, so the stats toggle carries over from one use of the
    /// panel to the next.
    /// </summary>
    public bool HideStats { get; set; }
    public bool ShowPinned { get; set; }
    public bool AllowSorting { get; set; }
    public bool AllowFilters { get; set; }
    public bool ShowAddCapButton { get; set; }
    public bool ShowCraftItemButton { get; set; }

    /// <summary>
    /// Pool of list buttons, grown on demand during redraws. Surplus buttons are disabled, never
    /// destroyed.
    /// </summary>
    private readonly List<ItemButton> _buttons = new List<ItemButton>();

    private int _page = 0;

    private SearchSortOrder _sort = SearchSortOrder.AlphaA;

    private Action<PitItem, ItemListPanel> _onSelectCallback;
    /// <summary>
    /// Zero-based index of the last page, computed on the most recent redraw. OnClick_PageForward
    /// reads it to stop paging past the end.
    /// </summary>
    private int _lastMaxPage = 0;

    private ItemListFilterQuery _filter = null;

    /// <summary>
    /// Set by every state change so the next OnPanelUpdate redraws at once instead of waiting for
    /// the 30-frame interval.
    /// </summary>
    private bool _forceRefresh = true;

    /// <summary>
    /// Enumerated again on every redraw through GetItems, so a live collection such as
    /// player.Items.Values shows changes without calling Set again.
    /// </summary>
    private IEnumerable<PitItem> _query;

    private ItemButton _targetItemButton;
    private PitItem _targetItem;


    public void SetMyItems(PitItem targetItem, Action<PitItem, ItemListPanel> onSelectCallback)
    {
        this.SetPlayerItems(ClientManager.MyPlayer, targetItem, onSelectCallback);
    }

    /// <summary>
    /// Asks the client to inspect the player, then lists that player's items. Sorting, pinned items
    /// and filters are on, and any existing filter is kept. The cap and craft buttons appear only
    /// when the player is the client's own player.
    /// </summary>
    public void SetPlayerItems(PitPlayer player, PitItem targetItem, Action<PitItem, ItemListPanel> onSelectCallback)
    {
        IPitClient client = ClientManager.Client;
        client.InspectPlayer(player);

        bool isMyPlayer = client.MyPlayer == player;

        this.Set("Items Owned by " + player.Name, player.Items.Values, targetItem, true, isMyPlayer, isMyPlayer, true, false,
            true, onSelectCallback);
    }

    /// <summary>
    /// Replaces the list state, returns to page 0 and scrolls to the top. An existing filter
    /// survives only when filters are allowed and clearFilters is false. The sort order always
    /// carries over. OnPanelUpdate is called directly at the end so the list is drawn immediately.
    /// </summary>
    public void Set(
        string title,
        IEnumerable<PitItem> query,
        PitItem targetItem,
        bool allowSorting,
        bool showAddCapButton,
        bool showCraftItemButton,
        bool showPinnedItems,
        bool clearFilters,
        bool allowFilters,
        Action<PitItem, ItemListPanel> onSelectCallback
    )
    {
        this.ShowPinned = showPinnedItems;
        this.AllowSorting = allowSorting;
        this.AllowFilters = allowFilters;
        this.ShowAddCapButton = showAddCapButton;
        this.ShowCraftItemButton = showCraftItemButton;
        this.TitleText.text = title;
        this._query = query;
        this._onSelectCallback = onSelectCallback;
        this._page = 0;
        this._forceRefresh = true;
        this._targetItem = targetItem;

        this.ItemListScroll.verticalNormalizedPosition = 1.0f;
        
        if (!this.AllowFilters || clearFilters)
        {
            this._filter = null;
        }


        this.OnPanelUpdate();
    }


    /// <summary>
    /// Restores every flag to true, clears the query, callback and target item, and hides all
    /// optional widgets. Pooled buttons are disabled, not destroyed, and the sort order, filter and
    /// HideStats are left as they are.
    /// </summary>
    private void Reset()
    {
        this.TitleText.text = string.Empty;
        this.CapText.text = string.Empty;
        this.SortButtonText.text = string.Empty;
        this.PageText.text = string.Empty;

        this.ItemListScroll.verticalNormalizedPosition = 1.0f;

        this.ShowPinned = true;
        this.AllowSorting = true;
        this.AllowFilters = true;
        this.ShowAddCapButton = true;
        this.ShowCraftItemButton = true;
        this._buttons.ForEach(o => o.Disable());
        this._query = null;
        this._onSelectCallback = null;
        this._targetItem = null;
        this._page = 0;
        this._forceRefresh = true;

        SbBehaviour.Disable(this.EmptyQueryWarning);
        SbBehaviour.Disable(this.ClearPinsButton);
        SbBehaviour.Disable(this.CraftItemButton);
        SbBehaviour.Disable(this.CapButton);
        SbBehaviour.Disable(this.SortButton);
        SbBehaviour.Disable(this.TargetItemContainer);
        SbBehaviour.Disable(this.TargetItemBlankFiller);
    }



    protected override void OnPanelAwake()
    {
        this.Reset();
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
        this.Reset();
    }

    protected override void OnPanelUpdate()
    {
        IPitClient client = ClientManager.Client;
        // With no query or no loaded local player there is nothing to draw, so the panel closes
        // itself. This is also what happens after Reset until Set is called again.
        if (this._query == null || client == null || client.MyPlayer == null || !client.MyPlayer.IsLoaded)
        {
            this.Hide();
            return;
        }

        // Outside forced refreshes, the list is rebuilt only once every 30 frames so it picks up
        // changes in the underlying item collections.
        if (!this._forceRefresh && Time.frameCount % 30 != 0)
        {
            return;
        }
        this._forceRefresh = false;
        

        bool hasPinned = false;
        int drawCount = 0;

        // Window of unpinned draw indexes for this page. Example: page 2 covers indexes 40 to 59.
        int start = this._page * MAX_PER_PAGE;
        int end = start + MAX_PER_PAGE;

        PitItem[] items = GetItems(client).ToArray();
        // Counted over all returned items, pinned ones included. With 45 items, (45 - 1) / 20 = 2,
        // giving pages 0 to 2. With none, (0 - 1) / 20 truncates to 0, giving one empty page.
        this._lastMaxPage = (items.Length - 1) / MAX_PER_PAGE;
        
        // Pulls the page back when the list has shrunk, for example after filtering or unpinning.
        if (this._page > this._lastMaxPage)
        {
            this._page = this._lastMaxPage;
        }
        
        int drawIndex = -1;
        foreach (PitItem item in items)
        {
            // When ShowPinned is on, pinned items skip the paging window and are drawn on every
            // page. Only the other items advance drawIndex.
            if (!this.ShowPinned || item.PinnedOrder <= 0)
            {
                drawIndex++;
                if (drawIndex < start)
                {
                    continue;
                }

                if (drawIndex >= end)
                {
                    break;
                }
            }

            // When the pool runs out, one button is created, a refresh is forced and this pass
            // stops. The next update carries on drawing, so a long page grows the pool by one
            // button per update until it fits.
            if (drawCount >= this._buttons.Count)
            {
                ItemButton prefab = UnityEngine.Object.Instantiate(ItemButtonPrefab);
                prefab.transform.SetParent(this.ItemListContainer.transform, false);

                this._buttons.Add(prefab);
                
                this._forceRefresh = true;
                break;
            }

            ItemButton button = this._buttons[drawCount];
            drawCount++;

            // The wrapper passes this panel to the callback along with the clicked item.
            if (this._onSelectCallback == null)
            {
                button.Set(item, !this.HideStats, null);
            }
            else
            {
                button.Set(item, !this.HideStats, o => { this._onSelectCallback.Invoke(o, this); });
            }


            if (item.PinnedOrder > 0)
            {
                hasPinned = true;
            }
        }
        
        
        // Based on the buttons drawn in this pass, pinned ones included.
        SbBehaviour.SetEnabled(this.EmptyQueryWarning, drawCount <= 0);
        // Shown only when pinned items lead the list and at least one was drawn.
        SbBehaviour.SetEnabled(this.ClearPinsButton, this.ShowPinned && hasPinned);
        SbBehaviour.SetEnabled(this.CraftItemButton, this.ShowCraftItemButton);
        SbBehaviour.SetEnabled(this.FilterButton, this.AllowFilters);

        // Disables the pooled buttons beyond those used in this pass.
        for (; drawCount < this._buttons.Count; drawCount++)
        {
            this._buttons[drawCount].Disable();
        }

        if (this.ShowAddCapButton)
        {
            SbBehaviour.Enable(this.CapButton, false);

            PitPlayer player = client.MyPlayer;
            // Always shows the local player's item count against their item cap, whichever
            // player's items are listed.
            this.CapText.text = player.Items.Count + " Items\n" + player.Caps.Items + " Max";
        }
        else
        {
            SbBehaviour.Disable(this.CapButton);
        }
        if (this.AllowSorting)
        {
            SbBehaviour.Enable(this.SortButton, false);

            this.SortButtonText.text = "Sort By\n" + this._sort.GetShortName();
        }
        else
        {
            SbBehaviour.Disable(this.SortButton);
        }
        
        
        // The internal page index is zero-based, so one is added for display on both sides.
        this.PageText.text = "Page " + (this._page + 1) + "/" + (this._lastMaxPage + 1);


        UiManager.SetUiToggleButton(this.ShowStatsForeground, this.ShowStatsText, !this.HideStats);
        UiManager.SetUiToggleButton(this.FilterForeground, this.FilterText, this._filter != null);

        // The target item gets its own lazily created button. GetItems leaves it out of the list
        // so it is not shown twice.
        if (this._targetItem != null)
        {
            SbBehaviour.Enable(this.TargetItemContainer, false);
            SbBehaviour.Enable(this.TargetItemBlankFiller, false);
            
            if (this._targetItemButton == null)
            {
                this._targetItemButton = UnityEngine.Object.Instantiate(this.ItemButtonPrefab);
                this._targetItemButton.transform.SetParent(this.TargetItemContainer.transform, false);
            }
            // Re-centred inside its container on every redraw.
            RectTransform rTrans = this._targetItemButton.GetComponent<RectTransform>();
            rTrans.pivot = new Vector2(0.5f, 0.5f);
            rTrans.localPosition = Vector3.zero;
            
            this._targetItemButton.Set(this._targetItem, true);
        }
        else
        {
            SbBehaviour.Disable(this.TargetItemContainer);
            SbBehaviour.Disable(this.TargetItemBlankFiller);
        }
    }

    /// <summary>
    /// Yields pinned items first, in PinnedOrder, taken from all of the client's items rather than
    /// from _query. Then it yields the query's items sorted by _sort, skipping pinned ones so none
    /// appears twice. Both parts apply the filter and skip the target item. Being an iterator, it
    /// runs only when the caller enumerates it.
    /// </summary>
    private IEnumerable<PitItem> GetItems(IPitClient client)
    {
        if (this.ShowPinned)
        {
            IOrderedEnumerable<PitItem> pinned = client.Items.Values.Where(o => o.PinnedOrder > 0).OrderBy(o => o.PinnedOrder);
            foreach (PitItem item in pinned)
            {
                if (item == this._targetItem)
                {
                    continue;
                }
                if (this._filter == null || this._filter.IsValid(item))
                {
                    yield return item;
                }
            }
        }

        // The query is copied into a new list, so sorting leaves the caller's collection in its
        // own order.
        List<PitItem> list = this._query.ToList();
        // SearchSortOrder.NULL turns sorting off and keeps the query's own order.
        if (this.AllowSorting && this._sort != SearchSortOrder.NULL)
        {
            list.Sort(this._sort.GetCompareForItems());
        }
        
        foreach (PitItem item in list)
        {
            if (this.ShowPinned && item.PinnedOrder > 0)
            {
                continue;
            }
            if (this._filter == null || this._filter.IsValid(item))
            {
                if (item == this._targetItem)
                {
                    continue;
                }
                yield return item;
            }
        }
    }

    /// <summary>
    /// Works as a toggle. With no filter, it opens the filter panel with a fresh query and applies
    /// the result through OnChangeFilter. With a filter set, it clears it.
    /// </summary>
    public void OnClick_Filter()
    {
        if (this._filter == null)
        {
            FilterItemsPanel panel = PanelManager.ShowPanel<FilterItemsPanel>();
            panel.Set(new ItemListFilterQuery(), this.OnChangeFilter);
        }
        else
        {
            this.OnChangeFilter(null);
        }
    }

    private void OnChangeFilter(ItemListFilterQuery filter)
    {
        this._filter = filter;
        this._forceRefresh = true;
        this.ItemListScroll.verticalNormalizedPosition = 1.0f;
    }


    public void OnClick_SortOrder()
    {
        SortOptionsPanel panel = PanelManager.ShowPanel<SortOptionsPanel>();
        panel.Set("Item Type", this.SortChangeCallback);

    }

    private void SortChangeCallback(SearchSortOrder sort)
    {
        this._sort = sort;
        this._forceRefresh = true;
        this.ItemListScroll.verticalNormalizedPosition = 1.0f;
    }


    /// <summary>
    /// Bounded by _lastMaxPage from the last redraw.
    /// </summary>
    public void OnClick_PageForward()
    {
        if (this._page >= this._lastMaxPage)
        {
            return;
        }
        this._page++;
        this._forceRefresh = true;
        this.ItemListScroll.verticalNormalizedPosition = 1.0f;
    }

    public void OnClick_PageBack()
    {
        if (this._page <= 0)
        {
            return;
        }
        this._page--;
        this._forceRefresh = true;
        this.ItemListScroll.verticalNormalizedPosition = 1.0f;
    }

    public void OnClick_IncreaseCap()
    {
        IPitClient client = ClientManager.Client;
        client.DoIncreaseCapItems();
    }
    
    
    /// <summary>
    /// Flips the stats display, forces a redraw and asks PanelManager to rebuild its size fitters.
    /// </summary>
    public void OnClick_ToggleShowStats()
    {
        this.HideStats = !this.HideStats;
        this._forceRefresh = true;
        PanelManager.ForceRebuildSizeFitters();
    }

    public void OnClick_CraftItem()
    {
        PanelManager.ShowPanel<RecipeListPanel>();
    }

    /// <summary>
    /// Unpins every pinned item of the client with one call per item, then forces a redraw and
    /// scrolls to the top.
    /// </summary>
    public void OnClick_ClearAllPins()
    {
        IPitClient client = ClientManager.Client;
        foreach (PitItem item in client.Items.Values)
        {
            if (item.PinnedOrder > 0)
            {
                client.UnPinItem(item);
            }
        }

        this._forceRefresh = true;
        this.ItemListScroll.verticalNormalizedPosition = 1.0f;
    }
}

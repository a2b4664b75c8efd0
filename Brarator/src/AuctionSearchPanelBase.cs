/*
 * Holds the controls shared by the auction search panels: a level range, a price range and a sort
 * order, all kept on a query object that each subclass supplies. Reset sets the defaults and the
 * player's guild context, and Refresh writes the values into the labels; subclasses extend both.
 * Each number picker writes its value into the query and then Clamp forces both ranges back into
 * bounds, so a subclass only has to provide the query, its type name and OnSubmit.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using TMPro;
using UnityEngine;

// ReSharper disable once CheckNamespace
public abstract class AuctionSearchPanelBase : DirePanelBase
{
    /// <summary>
    /// Upper bounds used both as the Reset defaults and as the Clamp limits.
    /// </summary>
    private const int PRICE_MAX = 9999999;
    private const int LEVEL_MAX = 20;
    
    public TextMeshProUGUI SortButtonText;
    public TextMeshProUGUI MinLevelText;
    public TextMeshProUGUI MaxLevelText;
    
    public TextMeshProUGUI MinPriceText;
    public TextMeshProUGUI MaxPriceText;

    protected abstract string TypeDescription { get; }
    protected abstract AuctionSearchQuery Query { get; }

    protected virtual void Reset()
    {
        Query.Sort = SearchSortOrder.PriceLow;
        Query.MinLvl = 1;
        Query.MaxLvl = LEVEL_MAX;
        Query.MinPrice = 1;
        Query.MaxPrice = PRICE_MAX;

        var myGuild = ClientManager.MyGuild;
        // int.MinValue is set when the player has no guild; otherwise the query carries the
        // guild's id.
        Query.ExclusiveGuildContextId = myGuild == null ? int.MinValue : myGuild.Id;
    }

    protected virtual void Refresh()
    {
        MinLevelText.text = "Min Level\n" + Query.MinLvl; 
        MaxLevelText.text = "Max Level\n" + Query.MaxLvl;

        // The "#,0" format adds group separators and no decimals, so 9999999 shows as 9,999,999
        // under a culture that groups with commas.
        MinPriceText.text = "Min Price\n" + Query.MinPrice.ToString("#,0");
        MaxPriceText.text = "Max Price\n" + Query.MaxPrice.ToString("#,0");

        SortButtonText.text = Query.Sort.GetLongName();
    }

    public void OnClick_MinLevel()
    {
        var panel = PanelManager.ShowPanel<SelectNumberPanel>();
        panel.Set("Minimum Level", OnSubmit_MinLevel);
    }
    
    private void OnSubmit_MinLevel(int value, object state)
    {
        // The picker's int is cast to byte before Clamp runs on the stored value.
        Query.MinLvl = (byte)value;
        Clamp();
    }
    
    public void OnClick_MaxLevel()
    {
        var panel = PanelManager.ShowPanel<SelectNumberPanel>();
        panel.Set("Maximum Level", OnSubmit_MaxLevel);
    }
    
    private void OnSubmit_MaxLevel(int value, object state)
    {
        Query.MaxLvl = (byte)value;
        Clamp();
    }

    public void OnClick_MinPrice()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        // The entry panel accepts up to 999999999, above PRICE_MAX; Clamp then lowers such a value
        // to 9999999.
        panel.Set("Minimum Price", OnSubmit_MinPrice, 999999999);
    }
    
    private void OnSubmit_MinPrice(int value)
    {
        Query.MinPrice = value;
        Clamp();
    }
    
    public void OnClick_MaxPrice()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("Maximum Price", OnSubmit_MaxPrice, 999999999);
    }
    
    private void OnSubmit_MaxPrice(int value)
    {
        Query.MaxPrice = value;
        Clamp();
    }
    
    public void OnClick_SortOrder()
    {
        var panel = PanelManager.ShowPanel<SortOptionsPanel>();
        // The subclass's TypeDescription titles the sort picker, for example "Item Type" on the
        // item panel.
        panel.Set(TypeDescription, (i) =>
        {
            Query.Sort = i;
        });
    }

    /// <summary>
    /// Each end is first forced into its range (1 to 9999999 for price, 1 to 20 for level), and
    /// then the maximum is raised to meet the minimum. For example, a minimum price of 500 with a
    /// maximum of 200 becomes 500 and 500, and a minimum level of 25 with a maximum of 3 becomes 20
    /// and 20.
    /// </summary>
    private void Clamp()
    {
        if (Query.MaxPrice > PRICE_MAX)
            Query.MaxPrice = PRICE_MAX;
        
        if (Query.MinPrice > PRICE_MAX)
            Query.MinPrice = PRICE_MAX;

        if (Query.MinPrice < 1)
            Query.MinPrice = 1;

        if (Query.MaxPrice < 1)
            Query.MaxPrice = 1;

        // The maximum is raised rather than the minimum lowered, so the value just entered as a
        // minimum is kept.
        if (Query.MaxPrice < Query.MinPrice)
            Query.MaxPrice = Query.MinPrice;

        if (Query.MaxLvl > LEVEL_MAX)
            Query.MaxLvl = LEVEL_MAX;
        
        if (Query.MinLvl > LEVEL_MAX)
            Query.MinLvl = LEVEL_MAX;

        if (Query.MinLvl < 1)
            Query.MinLvl = 1;

        if (Query.MaxLvl < 1)
            Query.MaxLvl = 1;

        if (Query.MaxLvl < Query.MinLvl)
            Query.MaxLvl = Query.MinLvl;
    }

    public void OnClick_Submit()
    {
        OnSubmit();
    }

    protected abstract void OnSubmit();
}

/*
 * Holds the filter settings for fighter and item listings, plus the panel base that edits them.
 * ListFilterQuery keeps a level range, a price range checked against the current auction bid, and
 * a minimum rarity. Each subclass adds its own checks in one IsValid overload, then falls through
 * to the base checks. FilterPanelBase edits a subclass's Query through number-entry panels and
 * calls Clamp after each submit to keep both ranges in bounds and ordered.
 */
using System;

using UnityEngine;

using TMPro;

using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

using Brarator.Unity;

public class FighterListFilterQuery : ListFilterQuery
{
    public FighterType Type;
    /// <summary>
    /// When true, fighters of Human race are rejected; false applies no race filter.
    /// </summary>
    public bool NonHumansOnly;
    /// <summary>
    /// When true, only hardcore fighters pass; false lets both kinds through.
    /// </summary>
    public bool Hardcore;

    public FighterListFilterQuery()
    {

    }

    public override bool IsValid(PitFighter value)
    {
        // A Type of NULL matches every fighter type.
        if (Type != FighterType.NULL && value.Type != Type)
        {
            return false;
        }

        if (NonHumansOnly && value.Race == RaceType.Human)
        {
            return false;
        }

        if (Hardcore && !value.IsHardcore)
        {
            return false;
        }

        // The subclass checks run first, and the base level, price and rarity checks run last.
        return base.IsValid(value);
    }

    public override void Reset()
    {
        base.Reset();
        Type = FighterType.NULL;
        NonHumansOnly = false;
        Hardcore = false;
    }
}

/// <summary>
/// Item filter. Category, Fighter and Stat each stop filtering while set to NULL.
/// </summary>
public class ItemListFilterQuery : ListFilterQuery
{
    public ItemCategory Category;
    public FighterType Fighter;

    public StatType Stat;

    public ItemListFilterQuery()
    {

    }

    public override bool IsValid(PitItem value)
    {
        if (Category != ItemCategory.NULL && value.Category != Category)
        {
            return false;
        }

        if (Fighter != FighterType.NULL && !value.CanFighterUse(Fighter))
        {
            return false;
        }

        if (Stat != StatType.NULL && !value.HasStatBonus(Stat))
        {
            return false;
        }

        return base.IsValid(value);
    }

    public override void Reset()
    {
        base.Reset();
        Category = ItemCategory.NULL;
        Fighter = FighterType.NULL;
        Stat = StatType.NULL;
    }
}

public abstract class ListFilterQuery
{
    /// <summary>
    /// Upper bound that Clamp enforces on both price fields.
    /// </summary>
    private const int PRICE_MAX = 9999999;
    private const int LEVEL_MAX = 20;

    public byte MinLvl = 1;
    public byte MaxLvl = LEVEL_MAX;

    public int MinPrice = 0;
    public int MaxPrice = PRICE_MAX;

    /// <summary>
    /// Minimum rarity: a listing passes only when its rarity is not below this value.
    /// </summary>
    public RarityType Rarity;

    protected ListFilterQuery()
    {

    }

    public virtual bool IsValid(PitFighter value)
    {
        if (value.Rarity < Rarity)
        {
            return false;
        }

        // Both bounds are inclusive: with the default range, a bid of exactly 9999999 still
        // passes.
        if (value.Auction.CurrentBid < MinPrice || value.Auction.CurrentBid > MaxPrice)
        {
            return false;
        }

        if (value.Level < MinLvl || value.Level > MaxLvl)
        {
            return false;
        }

        return true;
    }

    public virtual bool IsValid(PitItem value)
    {
        if (value.Rarity < Rarity)
        {
            return false;
        }

        if (value.Level < MinLvl || value.Level > MaxLvl)
        {
            return false;
        }

        if (value.Auction.CurrentBid < MinPrice || value.Auction.CurrentBid > MaxPrice)
        {
            return false;
        }

        return true;
    }

    public virtual void Reset()
    {
        MinLvl = 1;
        MaxLvl = LEVEL_MAX;

        MinPrice = 0;
        MaxPrice = PRICE_MAX;

        Rarity = RarityType.R1;
    }

    /// <summary>
    /// Bounds are applied before ordering, so the final max never sits below the min. MinPrice 500
    /// with MaxPrice 100 ends as 500 to 500, and MinLvl 25 drops to 20 with MaxLvl raised to 20.
    /// </summary>
    public virtual void Clamp()
    {
        if (MaxPrice > PRICE_MAX)
        {
            MaxPrice = PRICE_MAX;
        }

        if (MinPrice > PRICE_MAX)
        {
            MinPrice = PRICE_MAX;
        }

        if (MinPrice < 0)
        {
            MinPrice = 0;
        }

        if (MaxPrice < 0)
        {
            MaxPrice = 0;
        }

        if (MaxPrice < MinPrice)
        {
            MaxPrice = MinPrice;
        }

        if (MaxLvl > LEVEL_MAX)
        {
            MaxLvl = LEVEL_MAX;
        }

        if (MinLvl > LEVEL_MAX)
        {
            MinLvl = LEVEL_MAX;
        }

        if (MinLvl < 1)
        {
            MinLvl = 1;
        }

        if (MaxLvl < 1)
        {
            MaxLvl = 1;
        }

        if (MaxLvl < MinLvl)
        {
            MaxLvl = MinLvl;
        }
    }
}

public abstract class FilterPanelBase : DirePanelBase
{
    protected abstract ListFilterQuery Query { get; }

    public TextMeshProUGUI MinLevelText;
    public TextMeshProUGUI MaxLevelText;
    public TextMeshProUGUI MinPriceText;
    public TextMeshProUGUI MaxPriceText;

    protected FilterPanelBase()
    {

    }

    protected virtual void Refresh()
    {
        // Prices get group separators; levels print as plain numbers.
        MinLevelText.text = "Min Level\n" + Query.MinLvl;
        MaxLevelText.text = "Max Level\n" + Query.MaxLvl;
        MinPriceText.text = "Min Price\n" + Query.MinPrice.ToString("#,0");
        MaxPriceText.text = "Max Price\n" + Query.MaxPrice.ToString("#,0");
    }

    public void OnClick_MinLevel()
    {
        var panel = PanelManager.ShowPanel<SelectNumberPanel>();
        panel.Set("Minimum Level", OnSubmit_MinLevel, null);
    }

    private void OnSubmit_MinLevel(int value, object state)
    {
        // The int is cast to byte before Clamp runs, so an entry of 300 becomes 44, which Clamp
        // then lowers to 20.
        Query.MinLvl = (byte)value;
        Query.Clamp();
    }

    public void OnClick_MaxLevel()
    {
        var panel = PanelManager.ShowPanel<SelectNumberPanel>();
        panel.Set("Maximum Level", OnSubmit_MaxLevel, null);
    }

    private void OnSubmit_MaxLevel(int value, object state)
    {
        Query.MaxLvl = (byte)value;
        Query.Clamp();
    }

    public void OnClick_MinPrice()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        // The entry allows up to 999999999, but Clamp lowers any price above 9999999.
        panel.Set("Minimum Price", OnSubmit_MinPrice, 999999999);
    }

    private void OnSubmit_MinPrice(int value)
    {
        Query.MinPrice = value;
        Query.Clamp();
    }

    public void OnClick_MaxPrice()
    {
        var panel = PanelManager.ShowPanel<NumberEntryPanel>();
        panel.Set("Maximum Price", OnSubmit_MaxPrice, 999999999);
    }

    private void OnSubmit_MaxPrice(int value)
    {
        Query.MaxPrice = value;
        Query.Clamp();
    }
    
    public void OnClick_Reset()
    {
        Query.Reset();
    }

    public void OnClick_SelectRarity()
    {
        // R1 is the value Reset sets, so the button opens the picker from the default and
        // otherwise resets straight back to R1.
        if (Query.Rarity == RarityType.R1)
        {
            var panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
            panel.Set((RarityType type) => { Query.Rarity = type; }, true, true);
        }
        else
        {
            Query.Rarity = RarityType.R1;
        }
    }
}

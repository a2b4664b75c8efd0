/*
 * Shows the details of one game item and the actions the local player can take on it. Set stores
 * the item in _item and refreshes at once, which runs RefreshInfo, RefreshOwner and RefreshStats
 * in that order. RefreshInfo fills the name, rarity, labels, scrap value, auction time and the use
 * or scrap buttons. RefreshOwner picks an owner layout from the item's location and sets the buy
 * and unequip buttons, and RefreshStats fills the stat, enchant and primary info areas. Every
 * click handler acts on the same _item. Hiding the panel clears _item, and a deletion message for
 * the shown item hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


using SBehaviour = Brarator.Unity.SbBehaviour;

using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using ThePit.Logic.Events;

public class ItemInspectPanel : DirePanelBase
{
    public ItemStatsContainer StatsContainer;

    //info
    public Image Icon;
    public TMPro.TextMeshProUGUI EnhancedText;
    public TMPro.TextMeshProUGUI ScrapValue;
    public TMPro.TextMeshProUGUI ItemName;
    public TMPro.TextMeshProUGUI Level;
    public TMPro.TextMeshProUGUI Rarity;
    public TMPro.TextMeshProUGUI Subtitle;
    public TMPro.TextMeshProUGUI OwnerInfoButtonText;
    public TMPro.TextMeshProUGUI OwnerInfoLabel;
    public TMPro.TextMeshProUGUI RequiredFighterClass;
    public TMPro.TextMeshProUGUI EnchantText;
    public TMPro.TextMeshProUGUI PrimaryInfoLeft;
    public TMPro.TextMeshProUGUI PrimaryInfoRight;
    public TMPro.TextMeshProUGUI CrafterText;

    //buy button
    public Image BuyButtonForeground;
    public TMPro.TextMeshProUGUI BuyButtonCenterText;
    public TMPro.TextMeshProUGUI BuyButtonCenterLabel;
    public TMPro.TextMeshProUGUI BuyButtonLeftText;
    public TMPro.TextMeshProUGUI BuyButtonLeftLabel;
    public TMPro.TextMeshProUGUI BuyButtonRightText;
    public TMPro.TextMeshProUGUI BuyButtonRightLabel;
    public TMPro.TextMeshProUGUI AuctionTimeText;

    public GameObject NoDropLabel;
    public GameObject UnequipButton;
    public GameObject BuyButton;
    public GameObject ButtonContainer;
    public GameObject MasterworkLabel;
    public GameObject PinnedGraphic;
    public GameObject ForSaleIcon;
    public GameObject RecipeButton;

    public GameObject UseItemButton;
    public GameObject ScrapItemButton;
    public GameObject WorldMapButton;

    public Image UseItemButtonIcon;

    /// <summary>
    /// The item on display, shared by every refresh and click handler. Set assigns it and
    /// OnPanelHide clears it. The refresh methods read it without a null check, so Set must run
    /// before any refresh.
    /// </summary>
    private PitItem _item;

    #region General

    public static UiManager Ui { get { return UiManager.Instance; } }

    /// <summary>
    /// Refreshes right away, so the panel shows the item's state at the moment of the call.
    /// </summary>
    public void Set(PitItem item)
    {
        _item = item;
        OnPanelUpdate();
    }

    #endregion

    #region DirePanelBase

    /// <summary>
    /// Blanks every text field. Info fields get a single space, while buy button and auction fields
    /// get an empty string. Optional labels and buttons start hidden until RefreshInfo decides
    /// whether to show them. The panel also subscribes to item deletion messages here, once, when
    /// it wakes.
    /// </summary>
    protected override void OnPanelAwake()
    {
        EnhancedText.text = " ";
        ScrapValue.text = " ";
        ItemName.text = " ";
        Level.text = " ";
        Rarity.text = " ";
        Subtitle.text = " ";
        OwnerInfoButtonText.text = " ";
        OwnerInfoLabel.text = " ";

        BuyButtonCenterText.text = string.Empty;
        BuyButtonCenterLabel.text = string.Empty;

        BuyButtonLeftText.text = string.Empty;
        BuyButtonLeftLabel.text = string.Empty;

        BuyButtonRightText.text = string.Empty;
        BuyButtonRightLabel.text = string.Empty;

        AuctionTimeText.text = string.Empty;

        RequiredFighterClass.text = " ";
        EnchantText.text = " ";
        PrimaryInfoLeft.text = " ";
        PrimaryInfoRight.text = " ";
        CrafterText.text = " ";

        SBehaviour.Disable(MasterworkLabel);
        SBehaviour.Disable(PinnedGraphic);
        SBehaviour.Disable(NoDropLabel);
        SBehaviour.Disable(ForSaleIcon);
        SBehaviour.Disable(RecipeButton);
        SBehaviour.Disable(WorldMapButton);

        Brarator.Unity.MessageManager.Subscribe<ItemDeletedEventArgs>(this, OnItemDeleted);
    }

    private void OnItemDeleted(ItemDeletedEventArgs e)
    {
        // Only a deletion of the item on display hides the panel. Deletions of other items are
        // ignored.
        if (_item == e.Item)
            Hide();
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
        // Drops the item reference, so Set must be called again before the panel can refresh.
        _item = null;
    }

    protected override void OnPanelUpdate()
    {
        // The order matters. RefreshInfo may show the use or scrap button, and RefreshForNoOwner,
        // reached through RefreshOwner, then hides both again for items with no owner.
        RefreshInfo();
        RefreshOwner();
        RefreshStats();
    }

    private void RefreshInfo()
    {
        this.ItemName.text = _item.Name;
        this.ItemName.color = UiManager.GetColor(_item);
        this.Level.text = "Level " + _item.Level;
        this.Subtitle.text = _item.GetCategoryDescription();
        // Joins the rarity's display name with the raw enum value in parentheses.
        this.Rarity.text = _item.Rarity.GetItemName() + " (" + _item.Rarity + ")";

        this.Icon.sprite = DireSpriteManager.Get(_item);
        // The icon takes the same rarity-based color as the name.
        this.Icon.color = this.ItemName.color;
        
        //Label visibilities
        SBehaviour.SetEnabled(NoDropLabel, _item.NoDrop || _item.BasicItem);
        // Action buttons appear only when the item has a location other than NULL.
        SBehaviour.SetEnabled(ButtonContainer, (_item.Location.Value != ItemLocationType.NULL));
        SBehaviour.SetEnabled(MasterworkLabel, _item.IsMasterwork);
        // A PinnedOrder above zero counts as pinned. OnClick_Pin uses the same test to choose
        // between pin and unpin.
        SBehaviour.SetEnabled(PinnedGraphic, _item.PinnedOrder > 0);
        SBehaviour.SetEnabled(ForSaleIcon, _item.IsForSale);
        SBehaviour.SetEnabled(RecipeButton, _item.RelatedRecipes != null && _item.RelatedRecipes.Length > 0);

        //Crafter Stuff
        this.CrafterText.text = string.IsNullOrEmpty(_item.CrafterStamp) ? string.Empty : "Crafted by " + _item.CrafterStamp;

        if (_item is EquipmentItem equipment)
        {
            ThePit.Logic.Dungeons.DungeonRelic bonus = equipment.Stats.RelicBonus;
            if (bonus != null)
            {
                // Two-handed weapons get " (2x)" appended to the relic bonus description.
                string twoHanded = (equipment is ThePit.Logic.Items.WeaponItem weapon && weapon.IsTwoHanded) ? " (2x)" : string.Empty;
                this.EnhancedText.text = "Enhanced with " + bonus.BonusDescription + twoHanded;
            }
            else
                this.EnhancedText.text = string.Empty;

            this.RequiredFighterClass.text = equipment.GetRequiredFightersText();
        }
        else
        {
            this.EnhancedText.text = string.Empty;
            this.RequiredFighterClass.text = string.Empty;
        }

        if (_item.BasicItem)
            this.ScrapValue.text = "Basic Item - No Value";
        else
            this.ScrapValue.text = _item.ScrapValue.ToString("#,0") + " Silvers Scrap Value";

        ItemAuction auction = _item.Auction;
        double minutes = auction.RemainingMinutes;
        // The largest unit is chosen whose threshold still holds. For example, 0.005 minutes shows
        // nothing, 90 minutes shows "90.0 Minutes", 120 minutes shows "2.0 Hours", 1440 minutes
        // shows "24.0 Hours", and 2880 minutes shows "2.0 Days".
        if (minutes <= 0.01)
            this.AuctionTimeText.text = string.Empty;
        else if (minutes <= 90.0)
            this.AuctionTimeText.text = "Auction Ends In " + minutes.ToString("0.0") + " Minutes";
        else if (minutes <= 1440.0)
            this.AuctionTimeText.text = "Auction Ends In " + (minutes / 60f).ToString("0.0") + " Hours";
        else
            this.AuctionTimeText.text = "Auction Ends In " + (minutes / 1440f).ToString("0.0") + " Days";

        PitPlayer myPlayer = ClientManager.MyPlayer;
        // The consume check wins over the scrap check, so at most one of the two buttons is
        // visible.
        if (_item.CanSeeConsumeItem(myPlayer))
        {
            SBehaviour.Disable(ScrapItemButton);
            SBehaviour.Enable(UseItemButton, false);

            UseItemButtonIcon.sprite = DireSpriteManager.GetUseItemIcon(_item);
        }
        else if (_item.CanSeeScrapItem(myPlayer))
        {
            SBehaviour.Enable(ScrapItemButton, false);
            SBehaviour.Disable(UseItemButton);
        }
        else
        {
            SBehaviour.Disable(ScrapItemButton);
            SBehaviour.Disable(UseItemButton);
        }

        ConsumableItem consume = _item as ConsumableItem;
        // Same condition OnClick_WorldMap checks: only consumables with a treasure hunt dungeon
        // get the map button.
        SBehaviour.SetEnabled(WorldMapButton, consume is not null && consume.TreasureHuntDungeon is not null);
    }
    private void RefreshOwner()
    {
        // A NULL location, or any type not listed, falls through to the no-owner layout.
        switch (_item.Location.Value)
        {
            case ItemLocationType.Player:
                RefreshForPlayerInventory();
                break;
            case ItemLocationType.Fighter:
                RefreshForFighterInventory();
                break;
            case ItemLocationType.Quest:
                RefreshForQuestReward();
                break;
            default:
                RefreshForNoOwner();
                break;
        }
    }
    /// <summary>
    /// Numeric values of zero or below render as empty text, while labels are shown exactly as
    /// passed. For example, leftValue 0 leaves the left number blank, and 2000 shows "2,000".
    /// </summary>
    private void SetBuyButton(string leftLabel, int leftValue, string rightLabel, int rightValue, string centerLabel, string centerText)
    {
        BuyButtonLeftLabel.text = leftLabel;
        BuyButtonLeftText.text = leftValue <= 0 ? string.Empty : leftValue.ToString("#,0");

        BuyButtonRightLabel.text = rightLabel;
        BuyButtonRightText.text = rightValue <= 0 ? string.Empty : rightValue.ToString("#,0");

        BuyButtonCenterLabel.text = centerLabel;
        BuyButtonCenterText.text = centerText;
    }
    private void RefreshForNoOwner()
    {
        // Hides every action button, overriding any use or scrap button that RefreshInfo just
        // enabled.
        SBehaviour.Disable(ScrapItemButton);
        SBehaviour.Disable(UseItemButton);
        SBehaviour.Disable(BuyButton);
        SBehaviour.Disable(UnequipButton);

        this.OwnerInfoLabel.text = string.Empty;
        // Mailbox items are marked "Mail Attachment". All other unowned items show "No Owner".
        this.OwnerInfoButtonText.text = _item.Location.InMailbox ? "Mail Attachment" : "No Owner";
        this.OwnerInfoButtonText.color = Ui.UiTextTogglesOff;
    }
    private void RefreshForPlayerInventory()
    {
        PitPlayer owner = _item.Location.Player;

        this.OwnerInfoLabel.text = "Owned by Player";
        this.OwnerInfoButtonText.text = owner.Name;
        this.OwnerInfoButtonText.color = UiManager.GetColor(owner);

        SBehaviour.Disable(UnequipButton);
        // The buy button is hidden under the same condition that shows NoDropLabel.
        if (_item.NoDrop || _item.BasicItem)
            SBehaviour.Disable(BuyButton);
        else
        {
            SBehaviour.Enable(BuyButton, false);

            PitPlayer myPlayer = ClientManager.MyPlayer;
            ItemAuction auction = _item.Auction;

            PitPlayer bidder = auction.Bidder;
            bool hasBid = bidder != null;
            bool iAmTheBidder = myPlayer == bidder;
            bool iAmTheOwner = myPlayer == owner;
            
            int currentBid = auction.CurrentBid;
            int buyout = auction.Buyout;

            // The button turns green when the local player holds the current bid.
            BuyButtonForeground.color = iAmTheBidder ? Ui.UiButtonForegroundGreen : Ui.UiButtonForegroundWhite;
            // With a bid and a buyout, a bid at or above the buyout collapses to a single "For
            // Sale" price. Otherwise the bid goes left and the buyout right. Without a buyout, the
            // bid shows in the center. With no bid at all, the owner is offered "Start Auction"
            // and everyone else sees "Not For Sale".
            if (currentBid > 0)
            {
                BuyButtonCenterText.color = Ui.UiButtonTextMoney;
                if (buyout > 0)
                {
                    if (currentBid >= buyout)
                    {
                        SetBuyButton(string.Empty, 0, string.Empty, 0, "For Sale", buyout.ToString("#,0") + " Silvers");
                    }
                    else
                    {//bid against it
                        // For example, a bid of 500 by another player against a 2000 buyout shows
                        // "Current Bid 500" on the left and "Buyout 2,000" on the right. "Starting
                        // Bid" appears when no bidder exists yet.
                        SetBuyButton(iAmTheBidder ? "My Bid" : hasBid ? "Current Bid" : "Starting Bid", currentBid, "Buyout", buyout, string.Empty, string.Empty);
                    }
                }
                else
                {
                    //bid against it
                    SetBuyButton(string.Empty, 0, string.Empty, 0, iAmTheBidder ? "My Bid" : hasBid ? "Current Bid" : "Starting Bid", currentBid.ToString("#,0") + " Silvers");
                }
            }
            else
            {
                // Only the owner's text uses the "on" color, marking the prompt as something they
                // can act on.
                BuyButtonCenterText.color = iAmTheOwner ? Ui.UiTextTogglesOn : Ui.UiTextTogglesOff;
                SetBuyButton(string.Empty, 0, string.Empty, 0, iAmTheOwner ? "Not For Sale" : string.Empty, iAmTheOwner ? "Start Auction" : "Not For Sale");
            }
        }
    }
    private void RefreshForFighterInventory()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;
        PitFighter owner = _item.Location.Fighter;

        SBehaviour.Disable(BuyButton);
        // Unequip is offered only when the fighter holding the item belongs to the local player.
        SBehaviour.SetEnabled(UnequipButton, owner.Player == myPlayer);

        this.OwnerInfoLabel.text = "Owned by Fighter";
        this.OwnerInfoButtonText.text = owner.Name;
        this.OwnerInfoButtonText.color = UiManager.GetColor(owner.Player);
    }
    private void RefreshForQuestReward()
    {
        PitQuest owner = _item.Location.Quest;
        SBehaviour.Disable(BuyButton);
        SBehaviour.Disable(UnequipButton);

        this.OwnerInfoLabel.text = "Quest Reward";
        // Quest rewards name their owner by joining the quest's type and category.
        this.OwnerInfoButtonText.text = owner.QuestType + " " + owner.Category;
        this.OwnerInfoButtonText.color = UiManager.GetColor(owner);
    }
    private void RefreshStats()
    {
        this.StatsContainer.Set(_item);

        // Non-equipment items are treated as having no enchantment, so EnchantText is hidden for
        // them.
        EnchantType enchant = _item is EquipmentItem equip ? equip.Enchant : EnchantType.NULL;
        if (enchant != EnchantType.NULL)
        {
            SBehaviour.Enable(this.EnchantText.gameObject, false);
            this.EnchantText.text = enchant.GetName() + " Enchantment";
            this.EnchantText.color = UiManager.GetColor(enchant);
        }
        else
        {
            SBehaviour.Disable(this.EnchantText.gameObject);
        }

        // Each column joins its two lines with a newline when both are present, falls back to
        // whichever one is non-null, and is empty when both are null.
        _item.GetDisplayInfo(out string left1, out string left2, out string right1, out string right2);

        if (left1 != null)
        {
            PrimaryInfoLeft.text = left2 != null
                ? left1 + "\n" + left2
                : left1;
        }
        else
        {
            PrimaryInfoLeft.text = left2 != null
                ? left2
                : string.Empty;
        }

        if (right1 != null)
        {
            PrimaryInfoRight.text = right2 != null
                ? right1 + "\n" + right2
                : right1;
        }
        else
        {
            PrimaryInfoRight.text = right2 != null
                ? right2
                : string.Empty;
        }
    }

    public void OnClick_Pin()
    {
        // Toggles the pin using the same PinnedOrder test RefreshInfo uses for PinnedGraphic.
        if (_item.PinnedOrder <= 0)
        {
            ClientManager.Client.PinItem(_item);
        }
        else
        {
            ClientManager.Client.UnPinItem(_item);
        }
    }
    public void OnClick_Recipe()
    {
        RecipeListPanel panel = Brarator.Unity.PanelManager.ShowPanel<RecipeListPanel>();
        panel.SetRelated(_item);
    }
    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_item);
    }
    public void OnClick_Owner()
    {
        // Items in any other location, such as the mailbox or no owner, do nothing on click.
        switch (_item.Location.Value)
        {
            case ItemLocationType.Player:
                UiManager.Inspect(_item.Location.Player);
                break;
            case ItemLocationType.Fighter:
                UiManager.Inspect(_item.Location.Fighter);
                break;
            case ItemLocationType.Quest:
                UiManager.Inspect(_item.Location.Quest);
                break;
        }
    }
    public void OnClick_Buy()
    {
        // The auction panel opens for items already for sale, or for the local player's own items
        // so they can start an auction. Otherwise the click does nothing.
        if (_item.IsForSale || _item.Location.Player == ClientManager.MyPlayer)
        {
            AuctionPanel panel = Brarator.Unity.PanelManager.ShowPanel<AuctionPanel>();
            panel.Set(_item);
        }
    }
    public void OnClick_ShowActions()
    {
        ItemActionsPanel panel = Brarator.Unity.PanelManager.ShowPanel<ItemActionsPanel>();
        panel.Set(_item);
    }
    public void OnClick_Unequip()
    {
        PitFighter fighter = _item.Location.Fighter;
        // Returns quietly when no fighter holds the item, or when the fighter's equipment reports
        // no slot for it.
        if (fighter == null)
            return;

        EquipmentSlot slot = fighter.Equipment.GetSlot(_item as EquipmentItem);
        if (slot == EquipmentSlot.NULL)
            return;

        // The panel hides right after the unequip request is sent through the client.
        ClientManager.Client.DoItemUnequip(fighter, slot);
        Hide();
    }
    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_item);
        Hide();
    }
    public void OnClick_Scrap()
    {
        // The panel closes only when DoItemScrap reports success. Otherwise it stays open on the
        // same item.
        if (ClientManager.Client.DoItemScrap(_item))
        {
            Hide();
        }
    }
    public void OnClick_Use()
    {
        // The cast expects a ConsumableItem, matching the consume check that decides whether the
        // use button is visible.
        BeginUseConsumable((ConsumableItem)_item);
    }
    public void OnClick_WorldMap()
    {
        ConsumableItem consume = _item as ConsumableItem;
        // Repeats the visibility check from RefreshInfo before opening the world map for the
        // treasure hunt.
        if (consume is not null && consume.TreasureHuntDungeon is not null)
            WorldMapManager.ShowWorldMap(consume, true);
    }
    #endregion
}

/*
 * Shows the auction state of one fighter or one item and lets the local player create, change, bid
 * on, buy out or cancel its auction. Set picks the subject after Reset clears every label and
 * staged value, and OnPanelUpdate then redraws the panel every frame from live auction data
 * through SetIsForSale or SetNotForSale. The click handlers open number-entry panels. Their
 * callbacks either send auction requests through the client at once or, for an owned subject that
 * is not yet for sale, keep the chosen starting bid and buyout in _setMyBid and _setMyBuyout.
 * Submit then runs in order: an optional guild-only popup, a day count, and a DoAuctionSet call
 * carrying the staged values.
 */
using UnityEngine;
using Brarator.Unity;
using UnityEngine.UI;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using ThePit.Logic.Fighters;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using NUtility;
using NUtility.Shared;

public class AuctionPanel : DirePanelBase
{
    public static UiManager Ui => UiManager.Instance;

    public FighterButton FighterButtonPrefab;
    public ItemButton ItemButtonPrefab;
    public GameObject ButtonContainer;

    public GameObject CancelAuctionButton;
    public GameObject SubmitAuctionButton;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI ExpireDateText;
    public TextMeshProUGUI InfoSubtitle;
    public TextMeshProUGUI BidButtonText;
    public TextMeshProUGUI BidButtonSubtitle;
    public TextMeshProUGUI BuyoutButtonText;
    public TextMeshProUGUI BuyoutButtonSubtitle;
    public TextMeshProUGUI GuildExclusiveText;
    public Image BidButtonForeground;
    public Image BuyoutButtonForeground;

    FighterButton _fighterButton;
    ItemButton _itemButton;
    PitFighter _fighter;
    PitItem _item;
    /// <summary>
    /// Starting bid and buyout staged by the owner before an auction exists; 0 means unset, and
    /// both are read only while the subject is not for sale.
    /// </summary>
    int _setMyBid;
    int _setMyBuyout;

    public void Set(PitFighter fighter)
    {
        // Reset clears _item and _fighter first, so only one subject is ever set and OnPanelUpdate
        // takes the fighter branch.
        Reset();
        _fighter = fighter;

        _fighterButton.Set(_fighter);
        _fighterButton.ShowStats(FighterStatsDisplayMode.Base);
    }
    public void Set(PitItem item)
    {
        Reset();
        _item = item;

        _itemButton.Set(_item, true);
    }


    /// <summary>
    /// Runs on awake, on hide and before each Set, so a reused panel never shows the previous
    /// subject's labels or staged values.
    /// </summary>
    void Reset()
    {
        TitleText.text = string.Empty;
        ExpireDateText.text = " ";
        InfoSubtitle.text = " ";
        BidButtonText.text = string.Empty;
        BidButtonSubtitle.text = string.Empty;
        BuyoutButtonText.text = string.Empty;
        BuyoutButtonSubtitle.text = string.Empty;
        GuildExclusiveText.text = string.Empty;

        _fighter = null;
        _item = null;

        _setMyBid = 0;
        _setMyBuyout = 0;

        // The two display buttons are created once under ButtonContainer and reused by later
        // calls; each later call only disables them.
        if (_fighterButton == null)
        {
            _fighterButton = Instantiate(FighterButtonPrefab);
            _fighterButton.transform.SetParent(ButtonContainer.transform, false);
        }
        if (_itemButton == null)
        {
            _itemButton = Instantiate(ItemButtonPrefab);
            _itemButton.transform.SetParent(ButtonContainer.transform, false);
        }

        _fighterButton.Disable();
        _itemButton.Disable();
    }


    protected override void OnPanelAwake()
    {
        Reset();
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
        Reset();
    }
    protected override void OnPanelUpdate()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;
        if (myPlayer == null || !myPlayer.IsLoaded)
        {
            Hide();
            return;
        }

        // The item is checked before the fighter. An item's owner comes from its Location.Player,
        // while a fighter's owner comes from its Player.
        if (_item != null && _item.IsLoaded)
        {
            if (_item.IsForSale)
            {
                SetIsForSale(_item.Auction, myPlayer, _item.Location.Player);
            }
            else
            {
                SetNotForSale(true, myPlayer, _item.Location.Player);
            }
        }
        else if (_fighter != null && _fighter.IsLoaded)
        {
            if (_fighter.IsForSale)
            {
                SetIsForSale(_fighter.Auction, myPlayer, _fighter.Player);
            }
            else
            {
                SetNotForSale(false, myPlayer, _fighter.Player);
            }
        }
        else
            Hide();
    }


    void SetIsForSale<T>(AuctionComponent<T> auction, PitPlayer myPlayer, PitPlayer owner)
        where T : PitObject
    {
        int currentBid = auction.CurrentBid;
        int buyout = auction.Buyout;
        int maxbid = auction.MaxBid;
        PitPlayer bidder = auction.Bidder;
        // Ownership and bidder status are reference comparisons against the local player; they
        // drive every label choice below.
        bool isOwner = (myPlayer == owner);
        bool hasBid = bidder != null;
        bool isBidder = myPlayer == bidder;
        // A sale is an auction whose bid has reached the buyout: with buyout 5000 and currentBid
        // 5000 the title says "Sale", and with buyout 0 it can never be one.
        bool buyoutActive = buyout > 0 && currentBid >= buyout;

        CancelAuctionButton.SetEnabled(isOwner);
        // The auction already exists, so Submit stays off, and only the owner gets Cancel.
        SubmitAuctionButton.Disable();

        ExpireDateText.text = $"Ends on " + NUtility.Shared.TimeHelper.GetLongDisplayTime(auction.EndTimeUtc);

        var exclusiveGuild = auction.ExclusiveGuild;
        GuildExclusiveText.text = (exclusiveGuild == null) ? string.Empty : $"<{exclusiveGuild.Name}> Guild Exclusive";


        if (auction is ItemAuction)
            TitleText.text = buyoutActive ? (isOwner ? "My Item Sale" : "Item Sale") : (isOwner ? "My Item Auction" : "Item Auction");
        else
            TitleText.text = buyoutActive ? (isOwner ? "My Fighter Sale" : "Fighter Sale") : (isOwner ? "My Fighter Auction" : "Fighter Auction");
        // The owner sees the current bidder's name once someone has bid, the leading bidder sees
        // their own max bid, and everyone else sees a blank space.
        InfoSubtitle.text =
            isOwner && hasBid
            ? $"Current Bidder: {bidder.Name}"
            : isBidder
            ? $"My Max Bid: {maxbid.ToString("#,0")} Silvers"
            : " ";
        BuyoutButtonForeground.color = buyout > 0
            ? Ui.UiButtonForegroundGreen
            : Ui.UiForegroundTogglesOff;
        BuyoutButtonText.text = isOwner
            ? "Set Buyout"
            : "Buyout";
        BuyoutButtonSubtitle.text =
            buyout > 0
            ? $"{buyout.ToString("#,0")} Silvers"
            : "No Buyout";

        BidButtonForeground.color = (isOwner && hasBid) || isBidder
            ? Ui.UiButtonForegroundGreen
            : Ui.UiForegroundTogglesOff;
        // isBidder is tested first, so the leading bidder sees "My Current Bid" rather than
        // "Current Bid".
        BidButtonText.text = isBidder
            ? "My Current Bid"
            : hasBid
            ? "Current Bid"
            : "Starting Bid";
        BidButtonSubtitle.text =
            $"{currentBid.ToString("#,0")} Silvers";

    }

    /// <summary>
    /// isItem only changes the title wording; owner compares the local player with the subject's
    /// owner.
    /// </summary>
    void SetNotForSale(bool isItem, PitPlayer myPlayer, PitPlayer owner)
    {
        InfoSubtitle.text = " ";
        GuildExclusiveText.text = string.Empty;
        ExpireDateText.text = " ";

        if (myPlayer == owner)
        {
            TitleText.text = isItem ? "Create Item Auction" : "Create Fighter Auction";
            // Cancel doubles as "clear staged values" before a sale exists. Cancel appears once
            // either value has been set, Submit once the required starting bid has been set.
            CancelAuctionButton.SetEnabled(_setMyBid > 0 || _setMyBuyout > 0);
            SubmitAuctionButton.SetEnabled(_setMyBid > 0);

            BuyoutButtonForeground.color = _setMyBuyout > 0
                ? Ui.UiButtonForegroundGreen
                : Ui.UiForegroundTogglesOff;
            BuyoutButtonText.text = "Set Buyout";
            BuyoutButtonSubtitle.text =
                _setMyBuyout <= 0 ? "No Buyout" : $"{_setMyBuyout.ToString("#,0")} Silvers";

            BidButtonForeground.color = _setMyBid > 0
                ? Ui.UiButtonForegroundGreen
                : Ui.UiForegroundTogglesOff;
            BidButtonText.text = "Starting Bid";
            BidButtonSubtitle.text =
                _setMyBid <= 0 ? "Required" : $"{_setMyBid.ToString("#,0")} Silvers";
        }
        else
        {
            // A non-owner can take no action on a subject that is not for sale, so both action
            // buttons are disabled and both price labels read "Not For Sale".
            TitleText.text = isItem ? "Item Auction" : "Fighter Auction";

            CancelAuctionButton.Disable();
            SubmitAuctionButton.Disable();


            BuyoutButtonForeground.color = Ui.UiForegroundTogglesOff;
            BidButtonForeground.color = Ui.UiForegroundTogglesOff;
            BidButtonText.text = "Current Bid";
            BidButtonSubtitle.text = "Not For Sale";
            BuyoutButtonText.text = "Buyout";
            BuyoutButtonSubtitle.text = "Not For Sale";
        }
    }


    /// <summary>
    /// The owner gets a number entry capped at 999999999 for the buyout; anyone else buys out at
    /// once, with no confirmation step.
    /// </summary>
    public void OnClick_BuyoutButton()
    {
        var client = ClientManager.Client;
        var myPlayer = client.MyPlayer;
        if (_item != null)
        {
            if (_item.Location.Player == myPlayer)
            {
                NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
                panel.Set("Set Buyout", OnSetMyAuctionItemBuyout, 999999999);
            }
            else
            {
                client.DoAuctionBuyout(_item);
            }
        }
        else if (_fighter != null)
        {
            if (_fighter.Player == myPlayer)
            {
                NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
                panel.Set("Set Buyout", OnSetMyAuctionFighterBuyout, 999999999);
            }
            else
            {
                client.DoAuctionBuyout(_fighter);
            }
        }
    }
    /// <summary>
    /// Both entries go to the same callback, which tells a bid from a starting-bid change by
    /// ownership. An owner whose auction already has a bidder gets no entry.
    /// </summary>
    public void OnClick_BidButton()
    {
        var client = ClientManager.Client;
        var myPlayer = client.MyPlayer;
        if (_item != null)
        {
            if (_item.Location.Player != myPlayer)
            {
                NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
                panel.Set("Set Maximum Bid", OnSetAuctionItemBid, 999999999);
            }
            else if (!_item.IsForSale || _item.Auction.Bidder == null)
            {
                NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
                panel.Set("Set Starting Bid", OnSetAuctionItemBid, 999999999);
            }
        }
        else if (_fighter != null)
        {
            if (_fighter.Player != myPlayer)
            {
                NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
                panel.Set("Set Maximum Bid", OnSetAuctionFighterBid, 999999999);
            }
            else if (!_fighter.IsForSale || _fighter.Auction.Bidder == null)
            {
                NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
                panel.Set("Set Starting Bid", OnSetAuctionFighterBid, 999999999);
            }
        }
    }
    /// <summary>
    /// Staged values are always cleared, but a cancel request is sent only when an auction actually
    /// exists.
    /// </summary>
    public void OnClick_CancelAuctionButton()
    {
        _setMyBuyout = 0;
        _setMyBid = 0;
        if (_item != null && _item.IsForSale)
        {
            ClientManager.Client.DoAuctionCancel(_item);
        }
        if (_fighter != null && _fighter.IsForSale)
        {
            ClientManager.Client.DoAuctionCancel(_fighter);
        }
    }
    /// <summary>
    /// Players without a guild skip the popup and always submit a public sale; the two popup
    /// actions pass false for Public and true for Guild Only.
    /// </summary>
    public void OnClick_SubmitAuctionButton()
    {
        if (ClientManager.MyGuild != null)
        {
            PopupManager.ShowAcceptDecline(
                0,
                "Guild Only Sale",
                "Is this sale PUBLIC or GUILD ONLY?",
                () => OnSubmitStep1(false),
                () => OnSubmitStep1(true),
                "Public", "Guild Only");
        }
        else
            OnSubmitStep1(false);
    }
    /// <summary>
    /// myGuildOnly travels as the opaque state argument of SelectNumberPanel and comes back to
    /// OnSubmitStep2 together with the chosen day count.
    /// </summary>
    void OnSubmitStep1(bool myGuildOnly)
    {
        var panel = PanelManager.ShowPanel<SelectNumberPanel>();
        panel.Set("Number of Days", OnSubmitStep2, myGuildOnly);
        PopupManager.Show("Number of Days", "How many days is this sale?");
    }
    void OnSubmitStep2(int days, object state)
    {
        var client = ClientManager.Client;
        // The state is unboxed here, so it must be the bool passed in OnSubmitStep1.
        bool myGuildOnly = (bool)state;
        if (_item != null)
        {
            // The staged _setMyBid and _setMyBuyout are sent here; Submit is only enabled when
            // _setMyBid is above zero.
            client.DoAuctionSet(_item, _setMyBid, _setMyBuyout, days, myGuildOnly);
        }
        else if (_fighter != null)
        {
            client.DoAuctionSet(_fighter, _setMyBid, _setMyBuyout, days, myGuildOnly);
        }
    }
    void OnSetMyAuctionItemBuyout(int amount)
    {
        // A live auction is re-sent with its current bid, remaining days and guild exclusivity
        // kept and only the buyout replaced; otherwise the amount is only staged.
        if (_item.IsForSale)
        {
            ItemAuction auc = _item.Auction;
            bool guildOnly = (auc.ExclusiveGuild != null);
            ClientManager.Client.DoAuctionSet(_item, auc.CurrentBid, amount, auc.RemainingDays, guildOnly);
        }
        else
        {
            _setMyBuyout = amount;
        }
    }
    void OnSetMyAuctionFighterBuyout(int amount)
    {
        if (_fighter.IsForSale)
        {
            FighterAuction auc = _fighter.Auction;
            bool guildOnly = (auc.ExclusiveGuild != null);
            ClientManager.Client.DoAuctionSet(_fighter, auc.CurrentBid, amount, auc.RemainingDays, guildOnly);
        }
        else
        {
            _setMyBuyout = amount;
        }
    }
    void OnSetAuctionItemBid(int amount)
    {
        var client = ClientManager.Client;
        var myPlayer = client.MyPlayer;

        // The owner changes the starting bid, either by re-sending a live auction with its buyout
        // and days kept or by staging it. Any other player bids with amount as their maximum.
        if (_item.Location.Player == myPlayer)
        {
            if (_item.IsForSale)
            {
                ItemAuction auc = _item.Auction;
                bool guildOnly = (auc.ExclusiveGuild != null);
                client.DoAuctionSet(_item, amount, auc.Buyout, auc.RemainingDays, guildOnly);
            }
            else
            {
                _setMyBid = amount;
            }
        }
        else
            client.DoAuctionBid(_item, amount);
    }
    /// <summary>
    /// Mirrors OnSetAuctionItemBid, with ownership taken from the fighter's Player.
    /// </summary>
    void OnSetAuctionFighterBid(int amount)
    {
        var client = ClientManager.Client;
        var myPlayer = client.MyPlayer;

        if (_fighter.Player == myPlayer)
        {
            if (_fighter.IsForSale)
            {
                FighterAuction auc = _fighter.Auction;
                bool guildOnly = (auc.ExclusiveGuild != null);
                client.DoAuctionSet(_fighter, amount, auc.Buyout, auc.RemainingDays, guildOnly);
            }
            else
            {
                _setMyBid = amount;
            }
        }
        else
            client.DoAuctionBid(_fighter, amount);
    }
}

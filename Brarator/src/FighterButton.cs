/*
 * Shows a fighter as a button: portrait, type icon, name, subtitle, level, owner, status icons,
 * auction details and an optional stats panel. Set stores the fighter and click callback and
 * redraws through Update, which Unity also calls each frame while the component is enabled, so the
 * display tracks the fighter's changing state. A click either runs the callback or inspects the
 * fighter. The inspect button toggles the stats panel when there is no callback and inspects when
 * there is one.
 */
using System;
using UnityEngine;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;

public class FighterButton : Brarator.Unity.SbBehaviour
{
    //
    // Inspector
    //
    public UnityEngine.UI.Image PortraitImage;
    public UnityEngine.UI.Image IconImage;
    public UnityEngine.UI.Image ButtonForeground;
    public TMPro.TextMeshProUGUI Title;
    public TMPro.TextMeshProUGUI Subtitle;
    public TMPro.TextMeshProUGUI Level;
    public TMPro.TextMeshProUGUI Owner;
    public TMPro.TextMeshProUGUI AuctionExpireTime;
    public GameObject ForSaleIcon;
    public GameObject InCombatIcon;
    public GameObject InSquadIcon;
    public GameObject PriceContainer;
    public GameObject DamagedGearIcon;
    public GameObject HardcoreLabel;
    public GameObject PvPIcon;
    public GameObject BoundToAccountIcon;
    public GameObject PinnedGraphic;
    public GameObject InvasionIcon;
    public TMPro.TextMeshProUGUI Price;
    public GameObject StatsContainer;
    public UnityEngine.UI.Image InspectButtonForeground;
    public UnityEngine.UI.Image InspectButtonIcon;
    public FighterStatsContainer Stats;

    /// <summary>
    /// The fighter persists across Set calls; the stats panel stays open only while the same
    /// fighter is set.
    /// </summary>
    private PitFighter _fighter;
    private Action<PitFighter> _onClickCallback;
    /// <summary>
    /// Records whether the stats panel is wanted; Update reads it on each redraw, so a toggle shows
    /// on the next refresh.
    /// </summary>
    private bool _showStats;

    public static Color32 UiMoneyColor => Brarator.Unity.SbManager<UiManager>.Instance.UiButtonTextMoney;

    private void Awake()
    {
        Clear();
    }

    /// <summary>
    /// Texts and status icons are reset, but the portrait, icon sprites, price container and
    /// colours keep their last values.
    /// </summary>
    private void Clear()
    {
        Title.text = string.Empty;
        Subtitle.text = string.Empty;
        Level.text = string.Empty;
        Owner.text = string.Empty;
        Price.text = string.Empty;
        AuctionExpireTime.text = string.Empty;

        Disable(HardcoreLabel);
        Disable(PvPIcon);
        Disable(BoundToAccountIcon);
        Disable(DamagedGearIcon);
        Disable(InSquadIcon);
        Disable(InCombatIcon);
        Disable(ForSaleIcon);
        Disable(PinnedGraphic);
        Disable(InvasionIcon);

        HideStats();
    }

    /// <summary>
    /// Unlike OnClick_Inspect, this opens the panel at once and pushes the current fighter to
    /// Stats.
    /// </summary>
    public void ShowStats(FighterStatsDisplayMode mode)
    {
        _showStats = true;
        Enable(StatsContainer);
        Stats.Set(_fighter);
        Stats.DisplayMode = mode;
    }

    public void HideStats()
    {
        _showStats = false;
        Disable(StatsContainer);
    }

    private void OnDisable()
    {
        _onClickCallback = null;
        _fighter = null;
        HideStats();
    }
    
    /// <summary>
    /// Switching to a different fighter closes any open stats panel; setting the same fighter again
    /// keeps it open. With isUpdateThread true the immediate redraw is skipped and left to the next
    /// Update.
    /// </summary>
    public void Set(PitFighter fighter, Action<PitFighter> onClickCallback = null, bool isUpdateThread = false)
    {
        Enable();
        if (_fighter != fighter)
        {
            HideStats();
            _fighter = fighter;
        }
        _onClickCallback = onClickCallback;

        if (isUpdateThread == false)
        {
            Update();
        }
    }

    private void Update()
    {
        var client = ClientManager.Client;
        // Any missing piece clears the button and returns, so the code below can rely on a loaded
        // fighter and a client that has a player.
        if (_fighter == null || _fighter.IsLoaded == false || client == null || client.MyPlayer == null)
        {
            Clear();
            return;
        }

        PortraitImage.sprite = DirePortraitManager.Get(_fighter);
        IconImage.sprite = DireSpriteManager.Get(_fighter.Type);
        IconImage.color = UiManager.GetUiColor(_fighter);

        Title.text = _fighter.LongName;

        // Example: a non-hero fighter with an AI type below Minion gets its rarity in front, and a
        // hardcore one gets "Hardcore" before that, giving Hardcore, then rarity, race and type.
        var sub = _fighter.Race.GetName() + " " + _fighter.Type.GetName(_fighter.Race);
        // The rarity prefix is added only to non-hero fighters whose AI type is below Minion.
        if (_fighter.Type != FighterType.Hero &&
            _fighter.AiType < FighterAiType.Minion)
        {
            sub = _fighter.Rarity.GetFighterName() + " " + sub;
        }
        if (_fighter.IsHardcore)
        {
            sub = "Hardcore " + sub;
        }
        Subtitle.text = sub;

        // Minion and higher AI types get the type's name after the level, for example "Level 12
        // Minion".
        if (_fighter.AiType >= FighterAiType.Minion)
        {
            Level.text = "Level " + _fighter.Level + " "  + _fighter.AiType;
        }
        else
        {
            Level.text = "Level " + _fighter.Level;
        }

        var squad = _fighter.Squad;
        SetEnabled(InCombatIcon, squad != null && squad.InBattle);
        SetEnabled(InSquadIcon, squad != null);
        SetEnabled(DamagedGearIcon, _fighter.Equipment.GetHasDamaged());
        SetEnabled(HardcoreLabel, _fighter.IsHardcore);
        SetEnabled(PvPIcon, _fighter.IsSkullReady);
        SetEnabled(BoundToAccountIcon, _fighter.NoDrop);
        SetEnabled(PinnedGraphic, _fighter.PinnedOrder > 0);
        SetEnabled(InvasionIcon, squad != null && squad.InvasionNpc);

        // Without a callback the inspect button works as a stats toggle, so it shows the dropdown
        // icon and the toggle state; with a callback it shows the inspect icon on plain white.
        if (_onClickCallback == null)
        {
            if (InspectButtonIcon != null)
            {
                InspectButtonIcon.sprite = Brarator.Unity.SbManager<DireSpriteManager>.Instance.DropdownMenu;
            }
            if (InspectButtonForeground != null)
            {
                UiManager.SetUiToggleButton(InspectButtonForeground, null, _showStats, false);
            }
        }
        else
        {
            if (InspectButtonIcon != null)
            {
                InspectButtonIcon.sprite = Brarator.Unity.SbManager<DireSpriteManager>.Instance.Inspect;
            }
            if (InspectButtonForeground != null)
            {
                InspectButtonForeground.color = Color.white;
            }
        }

        var auction = _fighter.Auction;
        if (auction.IsForSale)
        {
            Enable(PriceContainer);
            Enable(ForSaleIcon);
            // The "#,0" format groups thousands and drops decimals, for example 12345 becomes
            // "12,345" in a culture that uses commas.
            Price.text = auction.CurrentBid.ToString("#,0");
            
            var remaining = auction.RemainingMinutes;
            // Remaining minutes pick the unit: at most 0.01 shows nothing, up to 90 shows minutes,
            // up to 1440 shows hours, and anything more shows days. For example, 150 shows "2.5
            // Hrs" and 2880 shows "2.0 Days".
            if (remaining <= 0.01)
            {
                AuctionExpireTime.text = string.Empty;
            }
            else if (remaining <= 90)
            {
                AuctionExpireTime.text = remaining.ToString("0.0") + " Mins";
            }
            else if (remaining <= 1440)
            {
                AuctionExpireTime.text = (remaining / 60d).ToString("0.0") + " Hrs";
            }
            else
            {
                AuctionExpireTime.text = (remaining / 1440d).ToString("0.0") + " Days";
            }
        }
        else
        {
            Disable(PriceContainer);
            Disable(ForSaleIcon);
        }

        if (_showStats)
        {
            Enable(StatsContainer);
            Stats.Set(_fighter);
        }
        else
        {
            Disable(StatsContainer);
        }

        if (_fighter.Player == null)
        {
            Owner.text = "- No Owner -";
            Owner.color = Brarator.Unity.SbManager<UiManager>.Instance.UiTextTogglesOff;
        }
        else
        {
            Owner.text = _fighter.Player.Name;
            Owner.color = UiManager.GetColor(_fighter.Player);
        }

        var battle = client.MyBattle;
        // Outside the player's battle, the background marks a fighter the player is the current
        // bidder on with the money colour and uses white otherwise; inside the battle it takes the
        // fighter's battle colour.
        if (battle == null || battle.Fighters.Contains(_fighter) == false)
        {
            if (auction.Bidder == client.MyPlayer)
            {
                ButtonForeground.color = UiMoneyColor;
            }
            else
            {
                ButtonForeground.color = Color.white;
            }
        }
        else
        {
            ButtonForeground.color = UiManager.GetBattleColor(_fighter);
        }
    }

    #region Events

    public void OnClick()
    {
        if (_onClickCallback != null)
        {
            _onClickCallback(_fighter);
        }
        else
        {
            UiManager.Inspect(_fighter);
        }
    }

    /// <summary>
    /// Toggling only flips the flag, and the panel changes on the next Update. Size fitters are
    /// then rebuilt so the layout is recalculated.
    /// </summary>
    public void OnClick_Inspect()
    {
        if (_onClickCallback != null)
        {
            UiManager.Inspect(_fighter);
        }
        else
        {
            _showStats = !_showStats;
        }
        Brarator.Unity.PanelManager.ForceRebuildSizeFitters();
    }

    /// <summary>
    /// A PinnedOrder of zero or less counts as unpinned, so the click pins; any higher value
    /// unpins. Both calls go straight to ClientManager.Client, which must exist.
    /// </summary>
    public void OnClick_Pin()
    {
        if (_fighter.PinnedOrder <= 0)
        {
            ClientManager.Client.PinFighter(_fighter);
        }
        else
        {
            ClientManager.Client.UnPinFighter(_fighter);
        }
    }
    #endregion
}

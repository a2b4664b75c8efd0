/*
 * Draws one item as a list button: its name, icon, level, category and durability tint, its
 * auction price and time left, a damage or resist line, a speed figure, and an optional row of
 * stat summaries. Set stores the item, the stats flag and an optional click callback in shared
 * fields, and Update redraws from them. Clear resets both the fields and the visuals. Whether a
 * callback was given decides what the main click and the inspect button do, and which sprite the
 * inspect button shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : SbBehaviour
{
    public Image Icon;
    public Image InspectButtonIcon;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Enchant;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI Subtitle;
    public TextMeshProUGUI AdditionalInfo;
    public GameObject SummaryContainer;
    public TextMeshProUGUI SummaryStat1;
    public TextMeshProUGUI SummaryStat2;
    public TextMeshProUGUI SummaryStat3;
    public TextMeshProUGUI SummaryStat4;
    public TextMeshProUGUI SummaryStat5;
    public TextMeshProUGUI SummaryStat6;
    public TextMeshProUGUI SummaryStat7;
    public TextMeshProUGUI SummaryStat8;
    public TextMeshProUGUI Time;
    public TextMeshProUGUI EquippedByText;
    public GameObject Hourglass;

    public GameObject BrokenIcon;

    public GameObject ForSaleIcon;
    public GameObject PriceContainer;
    public GameObject MasterworkLabel;
    public GameObject BoundToAccountIcon;
    public GameObject PinnedGraphic;
    public TextMeshProUGUI PriceText;
    public TextMeshProUGUI AuctionExpireTime;

    public Image ButtonForeground;

    public Sprite DefaultEmptyIcon;

    /// <summary>
    /// These colours read UiManager.Instance on every access, so the manager must exist whenever
    /// the button clears or draws.
    /// </summary>
    public Color32 UiEmptyIconColor => UiManager.Instance.UiEmptyIconColor;
    public Color32 UiDurabilityNormalColor => UiManager.Instance.UiDurabilityNormalColor;
    public Color32 UiDurabilityDamagedColor => UiManager.Instance.UiDurabilityDamagedColor;
    public static Color32 UiStatLabelNegative => UiManager.Instance.UiStatLabelNegative;
    public static Color32 UiStatLabelPositive => UiManager.Instance.UiStatLabelPositive;
    public static Color32 UiMoneyColor => UiManager.Instance.UiButtonTextMoney;

    /// <summary>
    /// Kept across Update's early return, so the item is drawn once it finishes loading.
    /// </summary>
    private PitItem _item;
    /// <summary>
    /// When null, OnClick inspects the item and OnClick_Inspect opens the actions panel.
    /// </summary>
    private Action<PitItem> _onClickCallback;
    private bool _showStats;

    /// <summary>
    /// Starts in the empty state until Set is called.
    /// </summary>
    private void Awake()
    {
        Clear();
    }

    /// <summary>
    /// Drops the item and callback, then resets the visuals: the default icon in the empty colour,
    /// the normal durability tint, blank texts and hidden markers. EquippedByText,
    /// AuctionExpireTime and PriceText may be unassigned, but the other referenced fields must be
    /// set or this throws. PriceContainer, ForSaleIcon and AdditionalInfo are left for Update to
    /// set.
    /// </summary>
    public void Clear()
    {
        _onClickCallback = null;
        _item = null;

        Disable(SummaryContainer);
        Title.text = string.Empty;
        Enchant.text = string.Empty;
        Subtitle.text = string.Empty;
        Level.text = string.Empty;
        Time.text = string.Empty;

        if (EquippedByText != null)
        {
            EquippedByText.text = string.Empty;
        }

        if (AuctionExpireTime != null)
        {
            AuctionExpireTime.text = string.Empty;
        }

        if (PriceText != null)
        {
            PriceText.text = string.Empty;
        }

        Icon.sprite = DefaultEmptyIcon;
        Icon.color = UiEmptyIconColor;
        ButtonForeground.color = UiDurabilityNormalColor;
        Disable(Hourglass);
        Disable(BrokenIcon);
        Disable(MasterworkLabel);
        Disable(BoundToAccountIcon);
        Disable(PinnedGraphic);
        Disable(Time.gameObject);
    }

    /// <summary>
    /// Forgets the item and callback, so a click after disabling does not act on the old item; the
    /// visuals stay as drawn.
    /// </summary>
    private void OnDisable()
    {
        _onClickCallback = null;
        _item = null;
    }

    /// <summary>
    /// With isUpdateThread true, the state is only stored and drawing waits for a later Update
    /// call; otherwise the button redraws at once. A null item ends in the empty state.
    /// </summary>
    public void Set(PitItem item, bool showStats, Action<PitItem> onClickCallback = null, bool isUpdateThread = false)
    {
        this.Enable();
        _item = item;
        _showStats = showStats;
        _onClickCallback = onClickCallback;

        if (isUpdateThread)
        {
            return;
        }

        Update();
    }

    private void Update()
    {
        IPitClient client = ClientManager.Client;

        // A missing or unloaded item, or a missing client or player, shows the empty state but
        // restores the item and callback afterwards. Clear alone would null both, and the next
        // Update could not draw the item when it becomes ready.
        if (_item == null || !_item.IsLoaded || client == null || client.MyPlayer == null)
        {
            PitItem pendingItem = _item;
            Action<PitItem> pendingCallback = _onClickCallback;
            Clear();
            _item = pendingItem;
            _onClickCallback = pendingCallback;
            return;
        }

        SetEnabled(BrokenIcon, _item.Durability <= 0);
        ItemAuction auction = _item.Auction;

        // The player's own bid overrides durability: the foreground takes the money colour even on
        // a broken item.
        if (auction.Bidder == client.MyPlayer)
        {
            ButtonForeground.color = UiMoneyColor;
        }
        else
        {
            ButtonForeground.color = _item.Durability > 0 ? UiDurabilityNormalColor : UiDurabilityDamagedColor;
        }

        if (auction.IsForSale)
        {
            Enable(PriceContainer, false);
            Enable(ForSaleIcon, false);

            if (PriceText != null)
            {
                // "#,0" groups thousands without decimals; for example, 1234567 shows as 1,234,567
                // under an English culture.
                PriceText.text = auction.CurrentBid.ToString("#,0");
            }

            if (AuctionExpireTime != null)
            {
                // Up to 90 the time shows in minutes, up to 1440 in hours, and beyond that in
                // days, each to one decimal. For example, 45 gives "45.0 Mins", 150 gives 150/60 =
                // "2.5 Hrs", and 3000 gives 3000/1440 ≈ 2.08, so "2.1 Days". At 0.01 or less the
                // text is blank.
                double mins = auction.RemainingMinutes;

                if (mins <= 0.01d)
                {
                    AuctionExpireTime.text = string.Empty;
                }
                else if (mins <= 90d)
                {
                    AuctionExpireTime.text = mins.ToString("0.0") + " Mins";
                }
                else if (mins <= (24d * 60d))
                {
                    AuctionExpireTime.text = (mins / 60d).ToString("0.0") + " Hrs";
                }
                else
                {
                    AuctionExpireTime.text = (mins / (24d * 60d)).ToString("0.0") + " Days";
                }
            }
        }
        else
        {
            Disable(PriceContainer);
            Disable(ForSaleIcon);
        }

        Title.text = _item.Name;
        // The colour from UiManager.GetColor(item) also tints the icon further down.
        Title.color = UiManager.GetColor(_item);
        SetEnabled(MasterworkLabel, _item.IsMasterwork);
        SetEnabled(BoundToAccountIcon, _item.NoDrop || _item.BasicItem);
        // PinnedOrder above zero means pinned, the same test OnClick_Pin uses.
        SetEnabled(PinnedGraphic, _item.PinnedOrder > 0);

        if (_showStats && SummaryContainer != null)
        {
            // Only the second output of GetDisplayInfo, the extra info text, is used here.
            _item.GetDisplayInfo(out _, out string extraInfo, out _, out _);

            if (!string.IsNullOrEmpty(extraInfo))
            {
                Enable(AdditionalInfo.gameObject, false);
                AdditionalInfo.text = extraInfo;
            }
            else
            {
                Disable(AdditionalInfo.gameObject);
            }

            SetSummaryLabel(SummaryStat1, _item, StatType.Attack);
            SetSummaryLabel(SummaryStat2, _item, StatType.Aim);
            SetSummaryLabel(SummaryStat3, _item, StatType.Magic);
            SetSummaryLabel(SummaryStat4, _item, StatType.Defense);
            SetSummaryLabel(SummaryStat5, _item, StatType.Evasion);
            SetSummaryLabel(SummaryStat6, _item, StatType.Deflect);
            SetSummaryLabel(SummaryStat7, _item, StatType.Luck);
            SetSummaryLabel(SummaryStat8, _item, StatType.MaxHealth);

            // AdditionalInfo is one of the summary texts, so extra info alone keeps the container
            // visible even when all eight stats are near zero.
            bool anyVisible = GetSummaryTexts().Any(o => o.gameObject.activeSelf);
            SetEnabled(SummaryContainer, anyVisible);
        }
        else
        {
            Disable(SummaryContainer);
        }

        if (EquippedByText != null)
        {
            EquippedByText.text = _item.Location.Fighter == null ? string.Empty : "Equipped by " + _item.Location.Fighter.Name;
        }

        EquipmentItem item = _item as EquipmentItem;
        // Non-equipment items get default(DamageType), so the resist lookup below still has a type
        // to query.
        DamageType resist = item == null ? default(DamageType) : item.Enchant.GetDamage();
        WeaponItem weapon = _item as WeaponItem;

        // Weapons show AttackSpeed in the time slot. Their Enchant line shows healing if CanHeal;
        // otherwise it shows max damage with the enchant's type, e.g. MaxDamage 12 gives "12 "
        // plus the type name plus " Damage".
        if (weapon != null)
        {
            Enable(Hourglass, false);
            Enable(Time.gameObject, false);
            Time.text = weapon.AttackSpeed.ToString();

            if (weapon.CanHeal)
            {
                Enchant.text = weapon.MaxHealing + " Healing";
                Enchant.color = UiManager.Instance.DamageHealing;
            }
            else
            {
                Enchant.text = weapon.MaxDamage + " " + resist.GetName() + " Damage";
                Enchant.color = UiManager.GetColor(resist);
            }
        }
        else
        {
            // Armor shows MoveSpeed in the time slot, and other non-weapons hide it. The resist
            // line below applies to every non-weapon.
            ArmorItem armor = _item as ArmorItem;

            if (armor != null)
            {
                Enable(Hourglass, false);
                Enable(Time.gameObject, false);
                Time.text = armor.MoveSpeed.ToString();
            }
            else
            {
                Disable(Hourglass);
                Disable(Time.gameObject);
            }

            float resistValue = _item.GetResist(resist);

            if (!resistValue.IsNearZero())
            {
                Enchant.color = UiManager.GetColor(resist);

                if (resistValue > 0)
                {
                    // Default float formatting applies, so 5 gives "+5" and -2.5 gives "-2.5"; the
                    // minus sign comes from the number itself.
                    Enchant.text = "+" + resistValue + " " + resist.GetName() + " Resist";
                }
                else
                {
                    Enchant.text = resistValue + " " + resist.GetName() + " Resist";
                }
            }
            else if (armor != null)
            {
                // Armor with no resist labels its speed figure instead.
                Enchant.color = Color.white;
                Enchant.text = "Move Speed";
            }
            else
            {
                // Enchant's colour is left as it was, since the text is blank.
                Enchant.text = string.Empty;
            }
        }

        Subtitle.text = _item.GetCategoryDescription();
        Level.text = "Level " + _item.Level;

        Sprite sprite = DireSpriteManager.Get(_item);

        if (sprite == null)
        {
            sprite = DefaultEmptyIcon;
        }

        Icon.sprite = sprite;
        // The icon takes the same tint as the title.
        Icon.color = Title.color;

        if (InspectButtonIcon != null)
        {
            // The sprite mirrors OnClick_Inspect: the settings sprite when it opens the actions
            // panel (no callback), the inspect sprite when it inspects.
            InspectButtonIcon.sprite = _onClickCallback == null
                ? DireSpriteManager.Instance.Settings
                : DireSpriteManager.Instance.Inspect;
        }
    }

    /// <summary>
    /// With a callback, the main click goes to the callback and inspection moves to the side
    /// button; _item is passed on as is, even null.
    /// </summary>
    public void OnClick()
    {
        if (_onClickCallback == null)
        {
            UiManager.Inspect(_item);
        }
        else
        {
            _onClickCallback(_item);
        }
    }

    /// <summary>
    /// Opens ItemActionsPanel when no callback is set, otherwise inspects; the size fitters are
    /// rebuilt after either path.
    /// </summary>
    public void OnClick_Inspect()
    {
        if (_onClickCallback == null)
        {
            var panel = PanelManager.ShowPanel<ItemActionsPanel>();
            panel.Set(_item);
        }
        else
        {
            UiManager.Inspect(_item);
        }

        PanelManager.ForceRebuildSizeFitters();
    }

    /// <summary>
    /// Toggles pinning, with zero or less counting as unpinned. ClientManager.Client and _item must
    /// both be set when this runs.
    /// </summary>
    public void OnClick_Pin()
    {
        if (_item.PinnedOrder <= 0)
        {
            ClientManager.Client.PinItem(_item);
        }
        else
        {
            ClientManager.Client.UnPinItem(_item);
        }
    }

    private IEnumerable<TextMeshProUGUI> GetSummaryTexts()
    {
        yield return AdditionalInfo;
        yield return SummaryStat1;
        yield return SummaryStat2;
        yield return SummaryStat3;
        yield return SummaryStat4;
        yield return SummaryStat5;
        yield return SummaryStat6;
        yield return SummaryStat7;
        yield return SummaryStat8;
    }

    /// <summary>
    /// Looks up the item's value for the stat and hands it to the formatting overload.
    /// </summary>
    private static void SetSummaryLabel(TextMeshProUGUI label, PitItem item, StatType stat)
    {
        SetSummaryLabel(label, stat, item.GetStat(stat));
    }

    /// <summary>
    /// Near-zero values and StatType.NULL hide the label. Health is shown as a whole number, other
    /// stats with one decimal: 12.34 Damage gives "+12.3 Damage".
    /// </summary>
    private static void SetSummaryLabel(TextMeshProUGUI label, StatType stat, float value)
    {
        if (stat == StatType.NULL || value.IsNearZero())
        {
            Disable(label.gameObject);
        }
        else if (value < 0.000001f)
        {
            Enable(label.gameObject, false);
            label.color = UiStatLabelNegative;

            if (stat == StatType.MaxHealth)
            {
                // Health is whole numbers: 25.6 gives "+26 Health", -7.4 gives "-7 Health".
                label.text = value.ToString("0") + " Health";
            }
            else
            {
                label.text = value.ToString("0.0") + " " + stat.GetName();
            }
        }
        else
        {
            Enable(label.gameObject, false);
            label.color = UiStatLabelPositive;

            if (stat == StatType.MaxHealth)
            {
                label.text = "+" + value.ToString("0") + " Health";
            }
            else
            {
                label.text = "+" + value.ToString("0.0") + " " + stat.GetName();
            }
        }
    }
}

/*
 * Shows one fighter's stat panel in one of four views (totals, gear only, base only, or win-streak
 * plus guild contributions), chosen by DisplayMode. Awake maps each stat type to its total and
 * label text through two arrays indexed by the StatType value, then blanks every field. Each Set
 * call resets the view to totals when a different fighter arrives, lights the matching view
 * button, fills the stats, packs non-zero resists into the four resist slots and blanks the slots
 * left over. The OnClick handlers only change DisplayMode, so a newly picked view appears on the
 * next Set call.
 */
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using UnityEngine;
using UnityEngine.UI;


public class FighterStatsContainer : SbBehaviour
{
    /// <summary>
    /// Each colour is read from the UiManager singleton on every access rather than stored here, so
    /// these follow whatever UiManager holds at the time.
    /// </summary>
    public Color32 UiStatLabelNegative => SbManager<UiManager>.Instance.UiStatLabelNegative;
    public Color32 UiStatLabelPositive => SbManager<UiManager>.Instance.UiStatLabelPositive;
    public Color32 UiStatLabelOn => SbManager<UiManager>.Instance.UiStatLabelOn;
    public Color32 UiStatLabelOff => SbManager<UiManager>.Instance.UiStatLabelOff;

    public TextMeshProUGUI TotalButtonText;
    public TextMeshProUGUI GearButtonText;
    public TextMeshProUGUI BaseButtonText;
    public TextMeshProUGUI OtherButtonText;
    
    public Image TotalButtonForeground;
    public Image GearButtonForeground;
    public Image BaseButtonForeground;
    public Image OtherButtonForeground;

    public TextMeshProUGUI AttackTotal;
    public TextMeshProUGUI AimTotal;
    public TextMeshProUGUI MagicTotal;
    public TextMeshProUGUI DefenseTotal;
    public TextMeshProUGUI DeflectTotal;
    public TextMeshProUGUI LuckTotal;
    public TextMeshProUGUI HealthTotal;
    public TextMeshProUGUI EvasionTotal;

    public TextMeshProUGUI AttackLabel;
    public TextMeshProUGUI AimLabel;
    public TextMeshProUGUI MagicLabel;
    public TextMeshProUGUI DefenseLabel;
    public TextMeshProUGUI DeflectLabel;
    public TextMeshProUGUI LuckLabel;
    public TextMeshProUGUI HealthLabel;
    public TextMeshProUGUI EvasionLabel;

    public TextMeshProUGUI WinStreakLabel;
    public TextMeshProUGUI WinStreakTotal;
    public TextMeshProUGUI GuildBonusLabel;
    public TextMeshProUGUI GuildBonusTotal;

    public TextMeshProUGUI MoveSpeedTotal;
    public TextMeshProUGUI XpToLevel;
    /// <summary>
    /// Four resist slots, filled from index 0 upward by TrySetResist; Set writes to every slot it
    /// does not fill, so all four entries of each array must be assigned.
    /// </summary>
    public TextMeshProUGUI[] ResistLabels = new TextMeshProUGUI[4];
    public TextMeshProUGUI[] ResistTotals = new TextMeshProUGUI[4];

    /// <summary>
    /// Changed by the OnClick handlers, and reset to Total in Awake and whenever Set receives a
    /// fighter with a different id.
    /// </summary>
    public FighterStatsDisplayMode DisplayMode { get; set; }

    /// <summary>
    /// Indexed by the integer value of StatType, so each stat wired here must map below 10; SetStat
    /// needs a text and a label for every stat in PitConstants.NonResistStats, and any unmapped
    /// slot stays null.
    /// </summary>
    private readonly TextMeshProUGUI[] _statTotalTexts = new TextMeshProUGUI[10];
    private readonly TextMeshProUGUI[] _statLabelTexts = new TextMeshProUGUI[10];
    /// <summary>
    /// Starts at int.MinValue so the first Set call sees a new fighter id and resets the view to
    /// totals.
    /// </summary>
    private int _lastFighterId = int.MinValue;

    private void Awake()
    {
        DisplayMode = FighterStatsDisplayMode.Total;

        // Both lookup tables must be filled before anything calls SetStat, which reads them by
        // stat type.
        _statTotalTexts[(int)StatType.Attack] = AttackTotal;
        _statTotalTexts[(int)StatType.Aim] = AimTotal;
        _statTotalTexts[(int)StatType.Magic] = MagicTotal;
        _statTotalTexts[(int)StatType.Defense] = DefenseTotal;
        _statTotalTexts[(int)StatType.Evasion] = EvasionTotal;
        _statTotalTexts[(int)StatType.Deflect] = DeflectTotal;
        _statTotalTexts[(int)StatType.Luck] = LuckTotal;
        _statTotalTexts[(int)StatType.MaxHealth] = HealthTotal;

        _statLabelTexts[(int)StatType.Attack] = AttackLabel;
        _statLabelTexts[(int)StatType.Aim] = AimLabel;
        _statLabelTexts[(int)StatType.Magic] = MagicLabel;
        _statLabelTexts[(int)StatType.Defense] = DefenseLabel;
        _statLabelTexts[(int)StatType.Evasion] = EvasionLabel;
        _statLabelTexts[(int)StatType.Deflect] = DeflectLabel;
        _statLabelTexts[(int)StatType.Luck] = LuckLabel;
        _statLabelTexts[(int)StatType.MaxHealth] = HealthLabel;

        // Blank fields hold a single space rather than an empty string, and these optional
        // references are null-checked before use.
        if (MoveSpeedTotal != null)
        {
            MoveSpeedTotal.text = " ";
        }
        if (XpToLevel != null)
        {
            XpToLevel.text = " ";
        }

        HideWinStreakCount();
        HideGuildBonusCount();

        foreach (var statText in _statTotalTexts)
        {
            if (statText != null)
            {
                statText.text = " ";
            }
        }

        foreach (var resistText in ResistTotals)
        {
            if (resistText != null)
            {
                resistText.text = " ";
            }
        }
    }

    /// <summary>
    /// Blanks both win-streak fields; the Gear and Base views call this, and so does
    /// ShowWinStreakCount when there is no streak to show.
    /// </summary>
    private void HideWinStreakCount()
    {
        if (WinStreakTotal != null)
        {
            WinStreakTotal.text = " ";
        }
        if (WinStreakLabel != null)
        {
            WinStreakLabel.text = " ";
        }
    }

    private void HideGuildBonusCount()
    {
        if (GuildBonusTotal != null)
        {
            GuildBonusTotal.text = " ";
        }
        if (GuildBonusLabel != null)
        {
            GuildBonusLabel.text = " ";
        }
    }

    private void ShowWinStreakCount(PitFighter fighter)
    {
        // A fighter that is for sale shows no streak; otherwise a streak of 1234 shows as "1,234"
        // in a culture that groups with commas, and a streak of zero or less hides both fields.
        var winStreak = fighter.IsForSale ? 0 : fighter.Stats.WinStreak;
        if (winStreak > 0)
        {
            if (WinStreakTotal != null)
            {
                WinStreakTotal.text = winStreak.ToString("#,0");
                WinStreakTotal.color = UiStatLabelOn;
            }
            if (WinStreakLabel != null)
            {
                WinStreakLabel.text = "Win Streak";
                WinStreakLabel.color = UiStatLabelOn;
            }
        }
        else
        {
            HideWinStreakCount();
        }
    }

    private void ShowGuildBonusCount(PitFighter fighter)
    {
        // Bonuses show only when the fighter has a guild, is not for sale and the guild's
        // TotalBonusCount is above zero; every other case blanks both fields.
        var guild = fighter.Guild;
        if (guild != null && !fighter.IsForSale)
        {
            var guildStats = fighter.Guild.Stats;
            if (guildStats.TotalBonusCount > 0)
            {
                if (GuildBonusTotal != null)
                {
                    GuildBonusTotal.text = guildStats.TotalBonusCount.ToString();
                    GuildBonusTotal.color = UiStatLabelOn;
                }
                if (GuildBonusLabel != null)
                {
                    GuildBonusLabel.text = "Guild Bonuses";
                    GuildBonusLabel.color = UiStatLabelOn;
                }
            }
            else
            {
                HideGuildBonusCount();
            }
        }
        else
        {
            HideGuildBonusCount();
        }
    }

    public void Set(PitFighter fighter)
    {
        // Switching fighters drops back to the totals view, so a view picked for one fighter does
        // not carry over to the next.
        if (_lastFighterId != fighter.Id)
        {
            _lastFighterId = fighter.Id;
            DisplayMode = FighterStatsDisplayMode.Total;
        }

        if (XpToLevel != null)
        {
            // Below level 20 this shows the XP still needed; at level 20 or above it shows "-".
            XpToLevel.text = (fighter.Level < 20) ? fighter.GetXpToLevel().ToString("#,0") : "-";
        }

        if (MoveSpeedTotal != null)
        {
            // With no armour this shows "-"; otherwise it shows the armour's MoveSpeed.
            MoveSpeedTotal.text = (fighter.Armor == null) ? "-" : fighter.Armor.MoveSpeed.ToString();
        }

        // Only the button whose view matches DisplayMode is lit.
        UiManager.SetUiToggleButton(TotalButtonForeground, TotalButtonText, DisplayMode == FighterStatsDisplayMode.Total, false);
        UiManager.SetUiToggleButton(GearButtonForeground, GearButtonText, DisplayMode == FighterStatsDisplayMode.Gear, false);
        UiManager.SetUiToggleButton(BaseButtonForeground, BaseButtonText, DisplayMode == FighterStatsDisplayMode.Base, false);
        UiManager.SetUiToggleButton(OtherButtonForeground, OtherButtonText, DisplayMode == FighterStatsDisplayMode.Other, false);

        int remainingResistCount;
        switch (DisplayMode)
        {
            // The default branch covers Total and any value not listed below; the Total and Other
            // views show the streak and guild bonus, while the Gear and Base views hide them.
            default:
                SetStatsTotal(fighter, out remainingResistCount);
                ShowWinStreakCount(fighter);
                ShowGuildBonusCount(fighter);
                break;

            case FighterStatsDisplayMode.Gear:
                SetStatsGear(fighter, out remainingResistCount);
                HideWinStreakCount();
                HideGuildBonusCount();
                break;

            case FighterStatsDisplayMode.Base:
                SetStatsBase(fighter, out remainingResistCount);
                HideWinStreakCount();
                HideGuildBonusCount();
                break;

            case FighterStatsDisplayMode.Other:
                SetStatsOther(fighter, out remainingResistCount);
                ShowWinStreakCount(fighter);
                ShowGuildBonusCount(fighter);
                break;
        }

        // Each SetStats method reports how many resist slots it filled, and the remaining slots up
        // to four are blanked so values from an earlier fighter or view do not linger. The Other
        // view fills none, so all four are blanked.
        while (remainingResistCount < 4)
        {
            ResistLabels[remainingResistCount].text = " ";
            ResistTotals[remainingResistCount].text = " ";
            ++remainingResistCount;
        }
    }

    /// <summary>
    /// Two passes over the damage types put positive resists first and negative ones after, packed
    /// into consecutive slots, and zero resists are skipped. With one resist of 5, one of -3 and
    /// the rest zero, slot 0 shows 5.0, slot 1 shows -3.0, and Set blanks slots 2 and 3.
    /// </summary>
    private void SetStatsTotal(PitFighter fighter, out int resistIndex)
    {
        foreach (var stat in PitConstants.NonResistStats)
        {
            var value = fighter.GetStatTotal(stat);
            SetStat(value, stat);
        }

        resistIndex = 0;
        foreach (var damageType in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistTotal(damageType), damageType, resistIndex, true))
            {
                ++resistIndex;
            }
        }
        foreach (var damageType in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistTotal(damageType), damageType, resistIndex, false))
            {
                ++resistIndex;
            }
        }
    }
    /// <summary>
    /// Uses the same two-pass resist layout as SetStatsTotal, but with only what gear contributes.
    /// </summary>
    private void SetStatsGear(PitFighter fighter, out int resistIndex)
    {
        foreach (var stat in PitConstants.NonResistStats)
        {
            var value = fighter.GetStatFromGear(stat);
            SetStat(value, stat);
        }

        resistIndex = 0;
        foreach (var damageType in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistFromGear(damageType), damageType, resistIndex, true))
            {
                ++resistIndex;
            }
        }
        foreach (var damageType in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistFromGear(damageType), damageType, resistIndex, false))
            {
                ++resistIndex;
            }
        }
    }
    /// <summary>
    /// Base values: the non-resist stats come straight from fighter.Stats, while the resists come
    /// from GetResistBase in the same two-pass layout.
    /// </summary>
    private void SetStatsBase(PitFighter fighter, out int resistIndex)
    {
        var stats = fighter.Stats;

        foreach (var stat in PitConstants.NonResistStats)
        {
            var value = stats.Get(stat);
            SetStat(value, stat);
        }

        resistIndex = 0;
        foreach (var damageType in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistBase(damageType), damageType, resistIndex, true))
            {
                ++resistIndex;
            }
        }
        foreach (var damageType in PitConstants.DamageTypes)
        {
            if (TrySetResist(fighter.GetResistBase(damageType), damageType, resistIndex, false))
            {
                ++resistIndex;
            }
        }
    }
    /// <summary>
    /// Sums the win-streak and guild contributions for each stat. This view shows no resists, so
    /// resistIndex stays 0 and Set blanks all four slots.
    /// </summary>
    private void SetStatsOther(PitFighter fighter, out int resistIndex)
    {
        resistIndex = 0;

        foreach (var stat in PitConstants.NonResistStats)
        {
            var value = fighter.GetStatFromWinStreak(stat) + fighter.GetStatFromGuild(stat);
            SetStat(value, stat);
        }
    }

    /// <summary>
    /// Returns true only when it wrote slot index, which lets the caller advance. Near-zero values
    /// are skipped in both passes; the positive pass takes values above 0.000001 and the negative
    /// pass takes the rest, so 2 lands in the first pass and -1.5 in the second.
    /// </summary>
    private bool TrySetResist(float value, DamageType damage, int index, bool positivePass)
    {
        if (NFloat.IsNearZero(value))
        {
            return false;
        }

        if ((positivePass && value <= 0.000001f) || (!positivePass && value > 0.000001f))
        {
            return false;
        }

        var damageLabel = ResistLabels[index];
        var damageText = ResistTotals[index];
        // The label is the damage type's enum name followed by " Resist", and the value shows one
        // decimal, so 7.46 shows as "7.5".
        damageLabel.text = damage + " Resist";
        damageText.text = value.ToString("0.0");
        damageText.color = (value < 0.000001f) ? UiStatLabelNegative : UiStatLabelPositive;
        return true;
    }
    /// <summary>
    /// A non-zero value shows in the positive or negative colour and lights its label; a near-zero
    /// value blanks the text and dims the label. MaxHealth shows no decimals, so 150.4 shows "150";
    /// other stats show one, so 12.34 shows "12.3".
    /// </summary>
    private void SetStat(float value, StatType stat)
    {
        var text = _statTotalTexts[(int)stat];
        var label = _statLabelTexts[(int)stat];

        if (!NFloat.IsNearZero(value))
        {
            text.text = value.ToString((stat == StatType.MaxHealth) ? "0" : "0.0");
            text.color = (value < 0f) ? UiStatLabelNegative : UiStatLabelPositive;
            label.color = UiStatLabelOn;
        }
        else
        {
            text.text = " ";
            label.color = UiStatLabelOff;
        }
    }

    /// <summary>
    /// The chosen view lasts until another button is clicked or Set receives a different fighter.
    /// </summary>
    public void OnClick_ShowTotals()
    {
        DisplayMode = FighterStatsDisplayMode.Total;
    }
    public void OnClick_ShowGear()
    {
        DisplayMode = FighterStatsDisplayMode.Gear;
    }
    public void OnClick_ShowBase()
    {
        DisplayMode = FighterStatsDisplayMode.Base;
    }
    public void OnClick_ShowOther()
    {
        DisplayMode = FighterStatsDisplayMode.Other;
    }
}

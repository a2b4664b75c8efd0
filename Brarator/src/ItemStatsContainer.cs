/*
 * Fills a detail panel for one item with label and value texts for eight stats, durability, speed
 * and resist; a null item hides the panel. Colours encode state: near-zero stats dim the label and
 * blank the value, negatives use the negative colour, and positive values on an item with no
 * durability left use the off colour while the broken icon shows. The speed row reads the armor's
 * move speed or the weapon's attack speed, chosen by ItemType.
 */
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Items;
using TMPro;
using UnityEngine;

public class ItemStatsContainer : SbBehaviour
{
    public TextMeshProUGUI AttackLabel;
    public TextMeshProUGUI AttackBase;
    public TextMeshProUGUI AimLabel;
    public TextMeshProUGUI AimBase;
    public TextMeshProUGUI MagicLabel;
    public TextMeshProUGUI MagicBase;
    public TextMeshProUGUI DefenseLabel;
    public TextMeshProUGUI DefenseBase;
    public TextMeshProUGUI DeflectLabel;
    public TextMeshProUGUI DeflectBase;
    public TextMeshProUGUI LuckLabel;
    public TextMeshProUGUI LuckBase;
    public TextMeshProUGUI HealthLabel;
    public TextMeshProUGUI HealthBase;
    public TextMeshProUGUI EvasionLabel;
    public TextMeshProUGUI EvasionBase;
    public TextMeshProUGUI ResistLabel;
    public TextMeshProUGUI ResistBase;
    public TextMeshProUGUI SpeedLabel;
    public TextMeshProUGUI SpeedBase;
    public TextMeshProUGUI DurabilityLabel;
    public TextMeshProUGUI DurabilityBase;
    public GameObject BrokenIcon;

    public Color32 UiStatLabelNegative => UiManager.Instance.UiStatLabelNegative;
    public Color32 UiStatLabelPositive => UiManager.Instance.UiStatLabelPositive;
    public Color32 UiStatLabelOn => UiManager.Instance.UiStatLabelOn;
    public Color32 UiStatLabelOff => UiManager.Instance.UiStatLabelOff;

    /// <summary>
    /// A single space is the same placeholder Set writes for absent stats, speed and resist.
    /// </summary>
    private void Awake()
    {
        AttackBase.text = " ";
        AimBase.text = " ";
        MagicBase.text = " ";
        DefenseBase.text = " ";
        DeflectBase.text = " ";
        LuckBase.text = " ";
        HealthBase.text = " ";
        EvasionBase.text = " ";
        ResistBase.text = " ";
        SpeedBase.text = " ";
        DurabilityBase.text = " ";
    }

    public void Set(PitItem item)
    {
        if (item == null)
        {
            this.Disable();
            return;
        }

        this.Enable();

        SetStat(item, StatType.Attack, AttackLabel, AttackBase);
        SetStat(item, StatType.Aim, AimLabel, AimBase);
        SetStat(item, StatType.Magic, MagicLabel, MagicBase);
        SetStat(item, StatType.Defense, DefenseLabel, DefenseBase);
        SetStat(item, StatType.Deflect, DeflectLabel, DeflectBase);
        SetStat(item, StatType.Luck, LuckLabel, LuckBase);
        SetStat(item, StatType.MaxHealth, HealthLabel, HealthBase);
        SetStat(item, StatType.Evasion, EvasionLabel, EvasionBase);

        // Durability shows as a percentage, e.g. 75 gives "75%", and one colour from
        // GetPercentColor tints both label and value.
        SetEnabled(BrokenIcon, item.Durability <= 0);
        DurabilityBase.text = item.Durability + "%";
        Color32 durabilityColor = UiManager.GetPercentColor(item.Durability);

        DurabilityLabel.color = durabilityColor;
        DurabilityBase.color = durabilityColor;

        // The casts rely on ItemType matching the item's runtime class; a mismatch throws
        // InvalidCastException. SpeedLabel's colour is never changed here.
        switch (item.ItemType)
        {
            default:
                SpeedLabel.text = " ";
                SpeedBase.text = " ";
                break;

            case PitItemType.Armor:
                ArmorItem armor = (ArmorItem)item;
                int moveSpeed = armor.MoveSpeed;

                SpeedLabel.text = "Move Speed";
                SpeedBase.text = moveSpeed.ToString();
                SpeedBase.color = UiStatLabelOn;
                break;

            case PitItemType.Weapon:
                WeaponItem weapon = (WeaponItem)item;
                int attackSpeed = weapon.AttackSpeed;

                SpeedLabel.text = "Attack Speed";
                SpeedBase.text = attackSpeed.ToString();
                SpeedBase.color = UiStatLabelOn;
                break;
        }

        // GetResistStat picks both the resist stat and its value. For example, 3.27 on a broken
        // item shows "3.3" in the off colour, while a negative value keeps the negative colour.
        item.GetResistStat(out StatType resistStat, out float resist);

        if (resist.IsNearZero())
        {
            ResistLabel.text = " ";
            ResistBase.text = " ";
        }
        else
        {
            ResistLabel.text = resistStat.GetName();
            ResistLabel.color = resist < 0.000001f || item.Durability > 0 ? UiStatLabelOn : UiStatLabelOff;
            ResistBase.text = resist.ToString("0.0");
            ResistBase.color = resist < 0f ? UiStatLabelNegative : item.Durability > 0 ? UiStatLabelPositive : UiStatLabelOff;
        }
    }

    /// <summary>
    /// A nonzero stat lights its label when the value is negative or the item still has durability.
    /// On a broken item, Attack 3.46 shows "3.5" with label and value in the off colour, while -2
    /// shows "-2.0" in the negative colour. Health rounds to whole numbers.
    /// </summary>
    private void SetStat(PitItem item, StatType stat, TextMeshProUGUI label, TextMeshProUGUI baseText)
    {
        float value = item.GetStat(stat);

        if (value.IsNearZero())
        {
            label.color = UiStatLabelOff;
            baseText.text = " ";
        }
        else
        {
            label.color = value < 0 || item.Durability > 0 ? UiStatLabelOn : UiStatLabelOff;
            baseText.text = value.ToString(stat == StatType.MaxHealth ? "0" : "0.0");
            baseText.color = value < 0 ? UiStatLabelNegative : item.Durability > 0 ? UiStatLabelPositive : UiStatLabelOff;
        }
    }
}

/*
 * Shows one player's crafting state: the level of each crafting skill, the count of each crafting
 * material, and the time left on the major project and masterwork cooldowns. Set clears the panel,
 * stores the player and draws it at once. OnPanelUpdate rebuilds every label from the player's
 * crafting data and hides the panel when no loaded player is stored. The switch helpers map each
 * skill and material to its inspector label or icon and throw for any value without a case, so
 * every entry in the PitConstants skill and material lists needs a matching field. Icons are set
 * once on awake, while text is cleared on awake and on hide.
 */
using System;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Crafting;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraftingPanel : DirePanelBase
{
    // ------------------------------------------------------------------------
    // Inspector Properties:
    // ------------------------------------------------------------------------
    public TextMeshProUGUI TitleText;
    /// <summary>
    /// Holds the major project countdown, and is empty when that cooldown has run out.
    /// </summary>
    public TextMeshProUGUI ProjectCooldownText;
    /// <summary>
    /// Holds the masterwork countdown, and is empty when that cooldown has run out.
    /// </summary>
    public TextMeshProUGUI MasterworkCooldownText;

    /// <summary>
    /// OnPanelUpdate fills each skill label with the skill name and its level on two lines.
    /// GetText(CraftingSkill) picks the label for each skill.
    /// </summary>
    public TextMeshProUGUI TailoringText, ArmorcraftText, WeaponcraftText, SpellcraftText;
    public TextMeshProUGUI LeathercraftText, MetalcraftText, WoodcraftText;
    public TextMeshProUGUI AlchemyText, MasonryText, EnchantingText;
    public TextMeshProUGUI EngineeringText, InscriptionText, FletchingText;

    /// <summary>
    /// Each material label shows the quantity and the material name. GetText(CraftingMaterial)
    /// picks the label for each material.
    /// </summary>
    public TextMeshProUGUI WoodText, MetalText, LeatherText, WaterText, StoneText, ParchmentText;
    public TextMeshProUGUI ClothText, CrystalText, FireText, IceText, VolticText, IchorText;
    public TextMeshProUGUI BloodText, SpiritText, SkullText;

    /// <summary>
    /// OnPanelAwake gives these icons their sprite and colour once. They depend only on the
    /// material, so player updates never touch them.
    /// </summary>
    public Image WoodIcon, MetalIcon, LeatherIcon, WaterIcon, StoneIcon, ParchmentIcon;
    public Image ClothIcon, CrystalIcon, FireIcon, IceIcon, VolticIcon, IchorIcon;
    public Image BloodIcon, SpiritIcon, SkullIcon;

    // ------------------------------------------------------------------------
    // Member Fields:
    // ------------------------------------------------------------------------
    private PitPlayer _player;

    // ------------------------------------------------------------------------
    // < Panel Management >
    // ------------------------------------------------------------------------

    public void Set(PitPlayer player)
    {
        // Reset also nulls _player, so the assignment has to come after it. Calling OnPanelUpdate
        // right away draws the new player without waiting for another refresh.
        Reset();
        _player = player;
        OnPanelUpdate();
    }

    // ------------------------------------------------------------------------
    // < DirePanelBase >
    // ------------------------------------------------------------------------

    private void Reset()
    {
        // With no player stored, any later OnPanelUpdate hides the panel until Set is called
        // again.
        _player = null;
        TitleText.text = string.Empty;
        ProjectCooldownText.text = string.Empty;
        MasterworkCooldownText.text = string.Empty;

        // Clears each skill and material label so a hidden or newly woken panel shows no stale
        // values.
        foreach (CraftingSkill skill in PitConstants.CraftingSkills)
        {
            TextMeshProUGUI text = GetText(skill);
            text.text = string.Empty;
        }
        foreach (CraftingMaterial material in PitConstants.CraftingMaterials)
        {
            TextMeshProUGUI text = GetText(material);
            text.text = string.Empty;
        }
    }

    protected override void OnPanelAwake()
    {
        Reset();

        // Refresh mats icons:
        foreach (CraftingMaterial material in PitConstants.CraftingMaterials)
        {
            Image icon = GetIcon(material);
            // Icons are fixed per material, so they are assigned here and never change with the
            // player.
            icon.sprite = DireSpriteManager.Get(material);
            icon.color = UiManager.GetColor(material);
        }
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
        // Clearing on hide drops the stored player, so the panel cannot reappear with an old
        // player's data until Set supplies one.
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        // Without a loaded player there is nothing to draw, so the panel hides itself instead.
        if (_player == null || !_player.IsLoaded)
        {
            Hide();
            return;
        }

        TitleText.text = _player.Name;

        // Reading the clock once makes both cooldowns count down from the same instant.
        DateTime now = DateTime.UtcNow;
        PlayerCrafting crafting = _player.Crafting;
        // When the cooldown time is now or already past, the countdown text is cleared.
        if (now < crafting.NextCraftTimeUtc)
        {
            double hoursLeft = (crafting.NextCraftTimeUtc - now).TotalHours;
            // At 1.5 hours or less the time is shown in minutes. For example, 1.2 hours gives
            // "72.0 Minutes" and exactly 1.5 gives "90.0 Minutes", while 2.5 hours gives "2.5
            // Hours".
            if (hoursLeft <= 1.5)
            {
                ProjectCooldownText.text =
                    "Major Project Cooldown: " + (hoursLeft * 60.0).ToString("0.0") + " Minutes";
            }
            else
            {
                ProjectCooldownText.text =
                    "Major Project Cooldown: " + hoursLeft.ToString("0.0") + " Hours";
            }
        }
        else
        {
            ProjectCooldownText.text = string.Empty;
        }

        // Uses the same rules as the major project cooldown: hidden once expired, and shown in
        // minutes at 1.5 hours or less.
        if (now < crafting.NextMasterworkCraftTimeUtc)
        {
            double hoursLeft = (crafting.NextMasterworkCraftTimeUtc - now).TotalHours;
            if (hoursLeft <= 1.5)
            {
                MasterworkCooldownText.text =
                    "Masterwork Cooldown: " + (hoursLeft * 60.0).ToString("0.0") + " Minutes";
            }
            else
            {
                MasterworkCooldownText.text =
                    "Masterwork Cooldown: " + hoursLeft.ToString("0.0") + " Hours";
            }
        }
        else
        {
            MasterworkCooldownText.text = string.Empty;
        }

        UiManager ui = UiManager.Instance;

        // Refresh skills:
        foreach (CraftingSkill skill in PitConstants.CraftingSkills)
        {
            // A level of 1 or less uses the off label colour, and anything higher uses the on
            // colour.
            int skillValue = crafting.Get(skill);
            TextMeshProUGUI text = GetText(skill);
            text.text = skill.GetName() + "\n" + skillValue.ToString("0");
            text.color = skillValue <= 1 ? ui.UiStatLabelOff : ui.UiStatLabelOn;
        }

        // Refresh mats:
        foreach (CraftingMaterial material in PitConstants.CraftingMaterials)
        {
            int qty = crafting.Get(material);
            TextMeshProUGUI text = GetText(material);
            // Skull and magic materials fit on one line, so the count and name are joined by a
            // space. The other materials break onto a second line. The "#,0" format adds thousands
            // separators, so 1234 shows as "1,234".
            if (material == CraftingMaterial.Skull || material.IsMagic())
            {
                // Automatic pluralization:
                text.text = qty.ToString("#,0") + " " + material.GetName(qty);
            }
            else
            {
                // Too long: break.
                text.text = qty.ToString("#,0") + "\n" + material.GetName(qty);
            }
            // A quantity of zero or less is dimmed with the off colour.
            text.color = qty <= 0 ? ui.UiStatLabelOff : ui.UiStatLabelOn;
        }
    }

    // ------------------------------------------------------------------------
    // < OnClick Calls >
    // ------------------------------------------------------------------------
    public void OnClick_Recipes()
    {
        // Opens the recipe list without passing it this panel's player.
        PanelManager.ShowPanel<RecipeListPanel>();
    }

    // ------------------------------------------------------------------------
    // < Member Functions >
    // ------------------------------------------------------------------------
    private TextMeshProUGUI GetText(CraftingSkill skill)
    {
        // Throws for any skill without a label field here. Reset and OnPanelUpdate walk the whole
        // skill list, so a missing case breaks both.
        switch (skill)
        {
            case CraftingSkill.Armorcraft: return ArmorcraftText;
            case CraftingSkill.Leathercraft: return LeathercraftText;
            case CraftingSkill.Tailoring: return TailoringText;
            case CraftingSkill.Weaponcraft: return WeaponcraftText;

            case CraftingSkill.Metalcraft: return MetalcraftText;
            case CraftingSkill.Spellcraft: return SpellcraftText;
            case CraftingSkill.Woodcraft: return WoodcraftText;

            case CraftingSkill.Alchemy: return AlchemyText;
            case CraftingSkill.Masonry: return MasonryText;
            case CraftingSkill.Enchanting: return EnchantingText;

            case CraftingSkill.Engineering: return EngineeringText;
            case CraftingSkill.Inscription: return InscriptionText;
            case CraftingSkill.Fletching: return FletchingText;
            default: throw new EnumValueException();
        }
    }

    /// <summary>
    /// Throws for any material without a label field. It must cover the same materials as GetIcon.
    /// </summary>
    private TextMeshProUGUI GetText(CraftingMaterial mat)
    {
        switch (mat)
        {
            case CraftingMaterial.Wood: return WoodText;
            case CraftingMaterial.Metal: return MetalText;
            case CraftingMaterial.Leather: return LeatherText;
            case CraftingMaterial.Water: return WaterText;
            case CraftingMaterial.Stone: return StoneText;
            case CraftingMaterial.Parchment: return ParchmentText;
            case CraftingMaterial.Cloth: return ClothText;
            case CraftingMaterial.Crystal: return CrystalText;
            case CraftingMaterial.Fire: return FireText;
            case CraftingMaterial.Ice: return IceText;
            case CraftingMaterial.Voltic: return VolticText;
            case CraftingMaterial.Ichor: return IchorText;
            case CraftingMaterial.Blood: return BloodText;
            case CraftingMaterial.Spirit: return SpiritText;
            case CraftingMaterial.Skull: return SkullText;
            default: throw new EnumValueException();
        }
    }

    /// <summary>
    /// Throws for any material without an icon field. OnPanelAwake calls it for every material.
    /// </summary>
    private Image GetIcon(CraftingMaterial mat)
    {
        switch (mat)
        {
            case CraftingMaterial.Wood: return WoodIcon;
            case CraftingMaterial.Metal: return MetalIcon;
            case CraftingMaterial.Leather: return LeatherIcon;
            case CraftingMaterial.Water: return WaterIcon;
            case CraftingMaterial.Stone: return StoneIcon;
            case CraftingMaterial.Parchment: return ParchmentIcon;
            case CraftingMaterial.Cloth: return ClothIcon;
            case CraftingMaterial.Crystal: return CrystalIcon;
            case CraftingMaterial.Fire: return FireIcon;
            case CraftingMaterial.Ice: return IceIcon;
            case CraftingMaterial.Voltic: return VolticIcon;
            case CraftingMaterial.Ichor: return IchorIcon;
            case CraftingMaterial.Blood: return BloodIcon;
            case CraftingMaterial.Spirit: return SpiritIcon;
            case CraftingMaterial.Skull: return SkullIcon;
            default: throw new EnumValueException();
        }
    }
} // End Class

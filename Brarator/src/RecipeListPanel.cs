/*
 * Shows a scrollable list of crafting recipes. Each recipe is drawn by a pooled RecipeButton that
 * shows the item's stats and compares the player's crafting skills and materials with what the
 * recipe needs. On every panel update, RecipeListPanel rebuilds the list from the pinned recipes
 * plus its current recipe set, filters it by the skull toggle, reuses buttons and disables the
 * rest. The recipe set comes from SetRelated or from a chain of selection panels (category, then
 * enchant or material, then weapon class), and each callback replaces _recipes. Pins are stored on
 * the recipes themselves, so pinning or clearing shows up on the next update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Crafting;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------------------------------------------------------

public class RecipeButton : SbBehaviour
{
    public Image            ItemIcon;
    public GameObject       MasterworkLabel;
    public GameObject       PinnedGraphic;
    public TextMeshProUGUI  TypeText;
    public TextMeshProUGUI  SubtitleText;
    public TextMeshProUGUI  LevelText;
    public TextMeshProUGUI  EnchantText;
    public TextMeshProUGUI  ClassesInfoText;
    public TextMeshProUGUI  MatsInfoText1;
    public TextMeshProUGUI  MatsInfoText2;
    public TextMeshProUGUI  MatsInfoText3;
    public TextMeshProUGUI  MatsInfoText4;
    public TextMeshProUGUI  MatsInfoText5;
    public TextMeshProUGUI  SkillInfoText1;
    public TextMeshProUGUI  SkillInfoText2;
    public TextMeshProUGUI  SkillInfoText3;
    public TextMeshProUGUI  SkillInfoText4;
    public TextMeshProUGUI  SkillInfoText5;
    public TextMeshProUGUI  SkillInfoText6;
    public TextMeshProUGUI  TimeText;

    private ItemRecipe                      _recipe;
    private int                             _level;
    /// <summary>
    /// Five material slots and six skill slots. Set fills them in order and hides the unused ones,
    /// so these lengths cap how many nonzero requirements one button can show.
    /// </summary>
    private readonly TextMeshProUGUI[]      _matsTexts = new TextMeshProUGUI[5];
    private readonly TextMeshProUGUI[]      _skillsTexts = new TextMeshProUGUI[6];

    /// <summary>
    /// Copies the inspector-assigned texts into the slot arrays so Set and Reset can loop over
    /// them. This has to happen before Reset, which iterates both arrays.
    /// </summary>
    private void Awake()
    {
        _matsTexts[0] = this.MatsInfoText1;
        _matsTexts[1] = this.MatsInfoText2;
        _matsTexts[2] = this.MatsInfoText3;
        _matsTexts[3] = this.MatsInfoText4;
        _matsTexts[4] = this.MatsInfoText5;

        _skillsTexts[0] = this.SkillInfoText1;
        _skillsTexts[1] = this.SkillInfoText2;
        _skillsTexts[2] = this.SkillInfoText3;
        _skillsTexts[3] = this.SkillInfoText4;
        _skillsTexts[4] = this.SkillInfoText5;
        _skillsTexts[5] = this.SkillInfoText6;

        this.Reset();
    }

    /// <summary>
    /// Returns the button to a blank state. The level falls back to 1 until Set supplies one.
    /// </summary>
    private void Reset()
    {
        _recipe = null;
        _level = 1;

        this.TypeText.text = string.Empty;
        this.SubtitleText.text = string.Empty;
        this.EnchantText.text = string.Empty;
        this.ClassesInfoText.text = string.Empty;
        this.TimeText.text = string.Empty;
        this.LevelText.text = string.Empty;
        Disable(this.MasterworkLabel);
        Disable(this.PinnedGraphic);

        foreach (TextMeshProUGUI text in _matsTexts) { text.text = string.Empty; }
        foreach (TextMeshProUGUI text in _skillsTexts) { text.text = string.Empty; }
    }

    /// <summary>
    /// Fills a pooled button for one recipe at the given level and colours each requirement against
    /// myCrafting. Enable comes first because the panel disables surplus buttons and later reuses
    /// them.
    /// </summary>
    public void Set(ItemRecipe recipe, int level, PlayerCrafting myCrafting)
    {
        this.Enable();

        _recipe = recipe;
        _level = level;

        RarityType rarity = recipe.Rarity;

        this.TypeText.text = recipe.Name;
        // The level is shown only for recipes whose level can be chosen. Other recipes still store
        // the passed level for OnClick.
        this.LevelText.text = recipe.CanSelectLevel ? "Level " + level : string.Empty;
        this.SubtitleText.text = recipe.Subtitle;
        this.ClassesInfoText.text = recipe.GetRequiredClassText();

        this.ItemIcon.sprite = DireSpriteManager.Get(recipe);
        this.ItemIcon.color = (Color)UiManager.GetColor(recipe);

        SetEnabled(this.MasterworkLabel, recipe.IsMasterwork);
        // A PinnedOrder above zero means pinned, which matches the toggle in OnClick_Pin.
        SetEnabled(this.PinnedGraphic, recipe.PinnedOrder > 0);
        
        EnchantType enchant = recipe.EnchantMeta;
        DamageType damageType = enchant.GetDamage();

        WeaponType weapon = recipe.WeaponMeta;

        // Weapons show attack speed and maximum damage or healing for this rarity, level and
        // enchant. Everything else falls to the armor branch.
        if (weapon != WeaponType.NULL)
        {
            this.TimeText.text = weapon.GetAttackSpeed(enchant) + " Atk Speed";

            int damage = weapon.GetMaxDamage(rarity, level, enchant);

            // When the weapon can heal with this enchant, healing text in the healing colour
            // replaces the damage-type line.
            if (weapon.CanHeal(enchant))
            {
                this.EnchantText.text = damage + " Healing";
                this.EnchantText.color = SbManager<UiManager>.Instance.DamageHealing;
            }
            else
            {
                this.EnchantText.text = damage + " " + damageType.GetName() + " Damage";
                this.EnchantText.color = UiManager.GetColor(damageType);
            }
        }
        else
        {
            ArmorType armorType = recipe.ArmorMeta;
            // A recipe with neither weapon nor armor meta gets an empty speed line.
            this.TimeText.text = armorType == ArmorType.NULL ? string.Empty : armorType.GetMoveSpeed() + " Move Speed";

            // The resist colour comes from the damage type derived from the enchant above.
            if (enchant != EnchantType.NULL)
            {
                this.EnchantText.text = enchant.GetName() + " Resist";
                this.EnchantText.color = UiManager.GetColor(damageType);
            }
            else
            {
                this.EnchantText.text = string.Empty;
            }
        }

        // Skill and material slots are filled separately, in the order of the PitConstants lists,
        // skipping requirements of zero or less. Each index counts the slots used so far.
        int skillIndex = 0;
        int matsIndex = 0;
        UiManager ui = UiManager.Instance;

        foreach (CraftingSkill skill in PitConstants.CraftingSkills)
        {
            int required = _recipe.Get(skill);

            if (required <= 0) { continue; }

            int playerValue = myCrafting.Get(skill);

            TextMeshProUGUI textGui = _skillsTexts[skillIndex];
            skillIndex++;

            Enable(textGui.gameObject, false);
            textGui.text = required + " " + skill.GetName();
            // Example: a requirement of 5 against a player value of 3 is drawn in the negative
            // colour, while 5 or more is drawn in blue.
            textGui.color = playerValue >= required ? ui.UiButtonForegroundBlue : ui.UiStatLabelNegative;
        }

        foreach (CraftingMaterial mat in PitConstants.CraftingMaterials)
        {
            int required = _recipe.Get(mat);

            if (required <= 0) { continue; }

            TextMeshProUGUI textGui = _matsTexts[matsIndex];
            matsIndex++;
            
            Enable(textGui.gameObject, false);
            int playerValue = myCrafting.Get(mat);

            // Shows have/need when short and need/need once met. With 2 of 5 it reads 2/5 in the
            // off colour. With 7 of 5 it reads 5/5 in the positive colour, so the shown count
            // never exceeds the requirement.
            if (playerValue < required)
            {
                textGui.text = mat.GetName().ToLower() + "\n" + playerValue + "/" + required;
                textGui.color = ui.UiStatLabelOff;
            }
            else
            {
                textGui.text = mat.GetName().ToLower() + "\n" + required + "/" + required;
                textGui.color = ui.UiStatLabelPositive;
            }
        }

        // Hides slots still filled from a previous recipe that had more requirements.
        for (; matsIndex < _matsTexts.Length; matsIndex++)
        {
            Disable(_matsTexts[matsIndex].gameObject);
        }

        for (; skillIndex < _skillsTexts.Length; skillIndex++)
        {
            Disable(_skillsTexts[skillIndex].gameObject);
        }
    }

    public void OnClick()
    {
        // Sends the craft request with the recipe and level captured by the last Set.
        ClientManager.Client.DoCraftItem(_recipe, _level);
    }

    public void OnClick_Pin()
    {
        // Toggles the pin. An unpinned recipe gets the next pin sort value and a pinned one is
        // reset to 0. The panel orders pins by this value.
        _recipe.PinnedOrder = _recipe.PinnedOrder <= 0 ? PitConstants.GetNextPinSortValue() : 0;
    }
}


public class RecipeListPanel : DirePanelBase
{
    public TextMeshProUGUI  TitleText;
    public TextMeshProUGUI  ProjectCooldownText;
    public TextMeshProUGUI  MasterworkCooldownText;
    public TextMeshProUGUI  UseSkullsToggleText;
    public TextMeshProUGUI  SkullsCountText;
    public Image            UseSkullsToggleForeground;
    public ScrollRect       ListScroll;
    public GameObject       ButtonContainer;
    public GameObject       LevelButton;
    public GameObject       EmptyQueryWarning;
    public GameObject       ClearPinsButton;
    public RecipeButton     ButtonPrefab;

    public TextMeshProUGUI          LevelButtonText;

    /// <summary>
    /// Button pool. It grows as needed and never shrinks, and Reset only disables its members.
    /// </summary>
    private readonly List<RecipeButton> _buttons = new List<RecipeButton>();
    /// <summary>
    /// When null or empty, only pinned recipes are listed. Panel Reset leaves this untouched, so
    /// the last set survives hiding.
    /// </summary>
    private          ItemRecipe[]       _recipes;
    /// <summary>
    /// NULL after Reset. Crafting shows the level button as hidden and turns off the skull filter
    /// in the list.
    /// </summary>
    private          ItemCategory       _category;
    /// <summary>
    /// Level passed to every button and shown on the level button.
    /// </summary>
    private          int                _lastLevel = 20;
    private          bool               _useSkulls;

    public RecipeListPanel() : base()
    {
    }

    /// <summary>
    /// Seeds the list from an item's related recipes, category and level, and turns off the skull
    /// filter. These values stand until the user picks new ones or the panel hides and clears the
    /// category.
    /// </summary>
    public void SetRelated(PitItem item)
    {
        _recipes = item.RelatedRecipes;
        _category = item.Category;
        _lastLevel = item.Level;
        _useSkulls = false;
    }

    private void Reset()
    {
        this.LevelButtonText.text = string.Empty;
        this.SkullsCountText.text = string.Empty;

        _category = ItemCategory.NULL;

        Disable(this.EmptyQueryWarning);
        Disable(this.ClearPinsButton);
        // A normalized position of 1 scrolls the list back to the top.
        this.ListScroll.verticalNormalizedPosition = 1.0f;

        _buttons.ForEach(o => { o.Disable(); });

        this._useSkulls = false;
    }

    protected override void OnPanelAwake()
    {
        this.TitleText.text = "Crafting Recipes";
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

    /// <summary>
    /// Runs every update and rebuilds the whole list. The panel hides itself while there is no
    /// loaded player.
    /// </summary>
    protected override void OnPanelUpdate()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;

        if (myPlayer == null || !myPlayer.IsLoaded)
        {
            this.Hide();
            return;
        }

        // The level picker appears only when a category other than Crafting is set.
        if (_category != ItemCategory.NULL && _category != ItemCategory.Crafting)
        {
            Enable(this.LevelButton, false);
            this.LevelButtonText.text = "Level " + _lastLevel;
        }
        else
        {
            Disable(this.LevelButton);
        }

        PlayerCrafting myCrafting = myPlayer.Crafting;

        // The skull count uses thousands separators and is blank at zero.
        this.SkullsCountText.text = myCrafting.Skull > 0 ? myCrafting.Skull.ToString("#,0") : string.Empty;
        UiManager.SetUiToggleButton(this.UseSkullsToggleForeground, this.UseSkullsToggleText, this._useSkulls);
        DateTime now = DateTime.UtcNow;

        // Remaining cooldown of 1.5 hours or less is shown in minutes, and anything longer in
        // hours. For example, 1.25 h reads "75.0 Minutes" and 2 h reads "2.0 Hours".
        if (now < myCrafting.NextCraftTimeUtc)
        {   
            double hours = (myCrafting.NextCraftTimeUtc - now).TotalHours;
            if (hours <= 1.5)
            {
                this.ProjectCooldownText.text = ("Major Project Cooldown: " + (hours * 60.0).ToString("0.0") + " Minutes");
            }
            else
            {   this.ProjectCooldownText.text = ("Major Project Cooldown: " + hours.ToString("0.0") + " Hours");
            }
        }
        else
        {
            this.ProjectCooldownText.text = string.Empty;
        }

        if (now < myCrafting.NextMasterworkCraftTimeUtc)
        {
            double hours = (myCrafting.NextMasterworkCraftTimeUtc - now).TotalHours;
            if (hours <= 1.5)
            {
                this.MasterworkCooldownText.text = "Masterwork Cooldown: " + (hours * 60.0).ToString("0.0") + " Minutes";
            }
            else
            {
                this.MasterworkCooldownText.text = "Masterwork Cooldown: " + hours.ToString("0.0") + " Hours";
            }
        }
        else
        {
            this.MasterworkCooldownText.text = string.Empty;
        }

        int recipeIndex = 0;

        // All pinned recipes, whatever the current set, in ascending PinnedOrder.
        IOrderedEnumerable<ItemRecipe> pinned =
            ItemRecipe.AllRecipe
            .Where(o => o.PinnedOrder > 0)
            .OrderBy(o => o.PinnedOrder);

        // Union keeps the pinned recipes first and drops repeats by default equality, so a pinned
        // recipe that is also in _recipes appears once, in its pinned position.
        IEnumerable<ItemRecipe> query =
            _recipes != null && _recipes.Length > 0 ?
            pinned.Union(_recipes) : pinned;

        bool hasPinned = false;
        PlayerCrafting crafting = myPlayer.Crafting;

        foreach (ItemRecipe itemRecipe in query)
        {
            // Pinned recipes always pass. The Crafting category passes everything. Otherwise the
            // skull toggle keeps only recipes with Skull above zero when on, or only those with
            // zero or less when off.
            if (itemRecipe.PinnedOrder > 0 ||
                (_useSkulls && itemRecipe.Skull > 0) ||
                (!_useSkulls && itemRecipe.Skull <= 0) || _category == ItemCategory.Crafting)
            {
                // Creates buttons lazily until the pool covers this index. With worldPositionStays
                // false, SetParent lays each button out under the container.
                while (_buttons.Count <= recipeIndex)
                {
                    RecipeButton button = Instantiate(this.ButtonPrefab);
                    button.transform.SetParent(this.ButtonContainer.transform, false);

                    _buttons.Add(button);
                }

                RecipeButton recipeButton = _buttons[recipeIndex];
                recipeButton.Set(itemRecipe, _lastLevel, crafting);
                recipeIndex++;

                if (itemRecipe.PinnedOrder > 0) { hasPinned = true; }
            }
        }

        // The empty warning shows when no recipe passed the filter. The clear-pins button shows
        // only when a pinned recipe was listed.
        SetEnabled(this.EmptyQueryWarning, recipeIndex <= 0);
        SetEnabled(this.ClearPinsButton, hasPinned);

        // Disables pooled buttons beyond the count used this update.
        for (; recipeIndex < _buttons.Count; recipeIndex++)
        {
            _buttons[recipeIndex].Disable();
        }
    }

    /// <summary>
    /// Unpins every recipe, and the list reflects this on the next update.
    /// </summary>
    public void OnClick_ClearPins()
    {
        foreach (ItemRecipe itemRecipe in ItemRecipe.AllRecipe)
        {
            itemRecipe.PinnedOrder = 0;
        }
    }

    public void OnClick_ToggleUseSkulls()
    {
        this._useSkulls = !this._useSkulls;
    }

    /// <summary>
    /// Opens a number picker whose callback stores the level. Buttons pick it up on the next
    /// update.
    /// </summary>
    public void OnClick_Level()
    {
        SelectNumberPanel numberPanel = PanelManager.ShowPanel<SelectNumberPanel>();
        numberPanel.Set("Select Item Level", (int level, object state) =>
        {
            _lastLevel = level;
        });
    }

    /// <summary>
    /// Lists the ten selectable categories, and the choice goes to OnSelectItemCategory.
    /// </summary>
    public void OnClick_Category()
    {
        List<ISelectTextOption> options = new List<ISelectTextOption>()
        {
            this.CreateBasicItemCategoryOption(ItemCategory.Crafting),
            this.CreateBasicItemCategoryOption(ItemCategory.ClothArmor),
            this.CreateBasicItemCategoryOption(ItemCategory.LeatherArmor),
            this.CreateBasicItemCategoryOption(ItemCategory.MailArmor),
            this.CreateBasicItemCategoryOption(ItemCategory.PlateArmor),
            this.CreateBasicItemCategoryOption(ItemCategory.MeleeWeapon),
            this.CreateBasicItemCategoryOption(ItemCategory.RangedWeapon),
            this.CreateBasicItemCategoryOption(ItemCategory.MagicWeapon),
            this.CreateBasicItemCategoryOption(ItemCategory.HealingWeapon),
            this.CreateBasicItemCategoryOption(ItemCategory.Shield)
        };

        SelectTextListPanel listPanel = PanelManager.ShowPanel<SelectTextListPanel>();
        listPanel.Set("Select Item Type", options, this.OnSelectItemCategory);
    }

    /// <summary>
    /// Crafting gets a fixed description, armor categories list the fighter classes that can wear
    /// that armor, and the rest get no description.
    /// </summary>
    private SelectTextOption CreateBasicItemCategoryOption(ItemCategory category)
    {
        return category == ItemCategory.Crafting ?
            new SelectTextOption(category.GetName(), "- Create Stack of Resource Items -", category) :
            category.IsArmor() ?
            new SelectTextOption(category.GetName(), GetFighterCanUseText(category.GetArmorType()), category) :
            new SelectTextOption(category.GetName(), null, category);
    }

    /// <summary>
    /// Continues the selection chain. Armor goes to a damage-type panel and then
    /// OnSelectArmorEnchant. Weapons go to a damage-type panel, then OnSelectWeaponEnchant, then a
    /// class list and OnSelectWeaponConfig. Shield skips straight to OnSelectWeaponEnchant with
    /// Physical. Crafting goes to a material list. Any other category throws.
    /// </summary>
    private void OnSelectItemCategory(ISelectTextOption selected)
    {
        _category = (ItemCategory)selected.State;

        switch (_category)
        {
            case ItemCategory.ClothArmor:
            case ItemCategory.LeatherArmor:
            case ItemCategory.MailArmor:
            case ItemCategory.PlateArmor:
            {
                SelectDamageTypePanel dmgPanel = PanelManager.ShowPanel<SelectDamageTypePanel>();
                dmgPanel.Set("Select Armor Enchant", "No Enchant", this.OnSelectArmorEnchant, true);
            }
            break;
            case ItemCategory.MeleeWeapon:
            case ItemCategory.RangedWeapon:
            case ItemCategory.MagicWeapon:
            case ItemCategory.HealingWeapon:
            {
                // The flag passed to the damage panel is false only for HealingWeapon and true for
                // the other three weapon categories.
                bool canHeal = _category != ItemCategory.HealingWeapon;
                SelectDamageTypePanel dmgPanel = PanelManager.ShowPanel<SelectDamageTypePanel>();
                dmgPanel.Set("Select Weapon Enchant", "No Enchant", this.OnSelectWeaponEnchant, canHeal);
            }
            break;
            case ItemCategory.Shield:
            {
                this.OnSelectWeaponEnchant(DamageType.Physical);
            }
            break;
            case ItemCategory.Crafting:
            {
                List<ISelectTextOption> options = new List<ISelectTextOption>();

                foreach (CraftingMaterial mat in PitConstants.CraftingMaterials)
                {
                    options.Add(new SelectTextOption(mat.GetName(), null, mat));
                }

                SelectTextListPanel listPanel = PanelManager.ShowPanel<SelectTextListPanel>();
                listPanel.Set("Select Crafting Material", options, this.OnSelectCraftingMaterial);
            }
            break;
            default:
                throw new NotSupportedException();
        }
    }

    private void OnSelectCraftingMaterial(ISelectTextOption option)
    {
        CraftingMaterial mat = (CraftingMaterial)option.State;
        // Replaces the current set with every recipe for the chosen material.
        _recipes =  ItemRecipe.AllRecipe.Where(o => o.CraftingMeta == mat).ToArray();
    }

    private void OnSelectArmorEnchant(DamageType damage)
    {
        EnchantType enchant = damage.GetEnchant();
        // Relies on _category from OnSelectItemCategory, so this callback only makes sense after
        // that step.
        _recipes = ItemRecipe.AllRecipe.Where(o => o.IsCategory(_category) && o.EnchantMeta == enchant).ToArray();
    }

    private void OnSelectWeaponConfig(ISelectTextOption option)
    {
        WeaponConfig config = (WeaponConfig)option.State;
        // Keeps recipes whose weapon and enchant both match the chosen pair.
        _recipes = ItemRecipe.AllRecipe.Where(o => o.WeaponMeta == config.Weapon && o.EnchantMeta == config.Enchant).ToArray();
    }

    private void OnSelectWeaponEnchant(DamageType damage)
    {
        EnchantType enchant = damage.GetEnchant();
        List<ISelectTextOption> options = new List<ISelectTextOption>();

        // Offers only the weapon types that fall into the chosen category under this enchant.
        foreach (WeaponType weapon in PitConstants.WeaponTypes)
        {
            if (weapon.GetItemCategory(enchant) == _category)
            {
                string label = weapon.GetName(enchant);
                string description = GetFighterCanUseText(weapon, enchant);
                WeaponConfig customState = new WeaponConfig(weapon, enchant);

                options.Add(new SelectTextOption(label, description, customState));
            }
        }

        SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Select Weapon Class", options, this.OnSelectWeaponConfig);
    }

    /// <summary>
    /// Joins, with " - ", the Human-race names of every fighter type that can use the armor, or
    /// returns an empty string if none can.
    /// </summary>
    private static string GetFighterCanUseText(ArmorType armor)
    {
        string str = string.Empty;

        foreach (FighterType ft in PitConstants.FighterTypes)
        {
            if (ft.CanUse(armor))
            {
                if (str.Length > 0) { str += " - "; }
                str += ft.GetName(RaceType.Human);
            }
        }

        return str;
    }

    private static string GetFighterCanUseText(WeaponType weapon, EnchantType enchant)
    {
        // Weapons that no class restricts skip the per-class list.
        if (weapon.IsNotClassSpecific(enchant))
        {
            return "- All Fighter Classes -";
        }

        string str = string.Empty;

        foreach (FighterType ft in PitConstants.FighterTypes)
        {
            if (ft.CanUse(weapon, enchant))
            {
                if (str.Length > 0) { str += " - "; }
                str += ft.GetName(RaceType.Human);
            }
        }

        return str;
    }

    /// <summary>
    /// Carries a weapon and enchant pair as an option's state for OnSelectWeaponConfig.
    /// </summary>
    private class WeaponConfig
    {
        public readonly WeaponType Weapon;
        public readonly EnchantType Enchant;

        public WeaponConfig(WeaponType weapon, EnchantType enchant)
        {
            this.Weapon = weapon;
            this.Enchant = enchant;
        }
    }
}

// ------------------------------------------------------------------------------------------------

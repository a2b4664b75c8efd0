/*
 * Maps game enums and items to Unity Sprite references held in the serialized fields of one
 * manager object. The static lookups read those fields through Instance, the shared instance that
 * SbManager provides. Each lookup returns null when Instance tests false. Item lookups work in
 * stages. A PitItem is routed by its ItemType to a typed overload. That overload reads the item's
 * type fields and calls the matching enum overload. Weapons and trinkets are then handed to the
 * WeaponSprites and TrinketSprites holders. Recipes reuse the same enum lookups through their meta
 * fields.
 */
using System;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using UnityEngine;

/// <summary>
/// Every sprite lives in an inspector-assigned field, and every lookup below is static. Callers
/// therefore never hold a reference to the manager, and a field left unassigned in the inspector
/// simply comes back as null from its lookup.
/// </summary>
public class DireSpriteManager : SbManager<DireSpriteManager>
{
    [Header("Tools")]
    public Sprite Settings;
    public Sprite Inspect;
    public Sprite DropdownMenu;

    [Header("Consumables")]
    public Sprite XpPotion;
    public Sprite TransmutePetPotion;
    public Sprite TransmuteFighterPotion;
    public Sprite TreasureChest;
    public Sprite TreasureMap;
    public Sprite RepairKit;
    public Sprite GateKey;
    public Sprite Unequip;
    public Sprite Equip;
    public Sprite Quest;

    [Header("Armor")]
    public Sprite ClothArmor;
    public Sprite LeatherArmor;
    public Sprite MailArmor;
    public Sprite PlateArmor;
    /// <summary>
    /// Has no Header of its own, so it appears in the inspector under the Armor heading.
    /// Get(WeaponType, EnchantType) passes both values to this holder, so weapon sprites are not
    /// chosen by a switch in this class.
    /// </summary>
    public WeaponSprites Weapons = new WeaponSprites();
    
    [Header("Trinkets")]
    public TrinketSprites Trinkets = new TrinketSprites();

    [Header("Fighters")]
    public Sprite Fighter;
    public Sprite FighterHero;
    public Sprite FighterMage;
    public Sprite FighterArcher;
    public Sprite FighterRogue;
    public Sprite FighterWarrior;
    public Sprite FighterPaladin;
    public Sprite FighterHealer;
    
    [Header("Ranks")]
    public Sprite GuildRankNone;
    public Sprite GuildRankRecruit;
    public Sprite GuildRankMember;
    public Sprite GuildRankOfficer;
    public Sprite GuildRankCommander;
    public Sprite GuildRankLeader;
    
    [Header("Chat Channels")] 
    public Sprite ChatWorld;
    public Sprite ChatDungeon;
    public Sprite ChatGuild;
    public Sprite ChatMarket;
    public Sprite ChatBattle;
    public Sprite ChatTeam;
    public Sprite ChatEvent;
    
    [Header("Dungeon Actions")]
    public Sprite SquadGuarding;
    public Sprite SquadSearching;
    public Sprite SquadHarvesting;
    public Sprite SquadExiting;
    public Sprite SquadResting;
    public Sprite SquadConfused;
    public Sprite SquadTerrified;
    public Sprite SquadPuzzled;
    public Sprite SquadMovingNorth;
    public Sprite SquadMovingSouth;
    public Sprite SquadMovingEast;
    public Sprite SquadMovingWest;
   
    [Header("Inputs")]
    public Sprite TurnLeftOn;
    public Sprite TurnLeftOff;
    public Sprite TurnRightOn;
    public Sprite TurnRightOff;
    public Sprite ForwardOn;
    public Sprite ForwardOff;
    public Sprite BackwardOn;
    public Sprite BackwardOff;
    public Sprite LeftOn;
    public Sprite LeftOff;
    public Sprite RightOn;
    public Sprite RightOff;
    
    [Header("Misc")]
    public Sprite Follow;
    public Sprite AiOfficer;
    public Sprite AiLeader;
    public Sprite AiDeity;
    
    [Header("Crafting Materials")]
    public Sprite CraftingWood;
    public Sprite CraftingMetal;
    public Sprite CraftingLeather;
    public Sprite CraftingWater;
    public Sprite CraftingStone;
    public Sprite CraftingParchment;
    public Sprite CraftingCloth;
    public Sprite CraftingCrystal;
    public Sprite CraftingFire;
    public Sprite CraftingIce;
    public Sprite CraftingVoltic;
    public Sprite CraftingIchor;
    public Sprite CraftingBlood;
    public Sprite CraftingSpirit;
    public Sprite CraftingSkull;
    
    [Header("Guild Banner")]
    public Sprite[] GuildBannerBackgrounds;
    public Sprite[] GuildBannerIcons;
    
    /// <summary>
    /// All four lifecycle overrides are empty. Beyond its serialized fields, the manager builds no
    /// state of its own, and every lookup reads those fields directly on each call.
    /// </summary>
    protected override void OnManagerAwake()
    {
        
    }

    protected override void OnManagerStart()
    {
        
    }

    protected override void OnManagerDestroy()
    {
        
    }

    protected override void OnManagerUpdate()
    {
        
    }

    /// <summary>
    /// The default label shares the Hero case, so a FighterType with no case of its own returns
    /// FighterHero rather than null. For example, a fighter value outside the seven listed types
    /// still gets the hero sprite.
    /// </summary>
    public static Sprite Get(FighterType fighter)
    {
        // Returns before Instance is dereferenced. Every enum lookup below begins with the same
        // guard.
        if (!Instance) return null;

        Sprite sprite;
        switch (fighter)
        {
            default:
            case FighterType.Hero:
                sprite = Instance.FighterHero;
                break;
            case FighterType.Mage:
                sprite = Instance.FighterMage;
                break;
            case FighterType.Archer:
                sprite = Instance.FighterArcher;
                break;
            case FighterType.Rogue:
                sprite = Instance.FighterRogue;
                break;
            case FighterType.Warrior:
                sprite = Instance.FighterWarrior;
                break;
            case FighterType.Paladin:
                sprite = Instance.FighterPaladin;
                break;
            case FighterType.Healer:
                sprite = Instance.FighterHealer;
                break;
        }

        return sprite;
    }
    
    /// <summary>
    /// Three paths reach this lookup: direct calls, the Crafting branch of the consumable lookup,
    /// and the Crafting category in GetUseItemIcon. A new material therefore needs a field and a
    /// case here before any of those three paths can show its icon.
    /// </summary>
    public static Sprite Get(CraftingMaterial material)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (material)
        {
            // Values without a case yield null.
            default:
                sprite = null;
                break;
            case CraftingMaterial.Skull:
                sprite = Instance.CraftingSkull;
                break;
            case CraftingMaterial.Wood:
                sprite = Instance.CraftingWood;
                break;
            case CraftingMaterial.Metal:
                sprite = Instance.CraftingMetal;
                break;
            case CraftingMaterial.Leather:
                sprite = Instance.CraftingLeather;
                break;
            case CraftingMaterial.Water:
                sprite = Instance.CraftingWater;
                break;
            case CraftingMaterial.Stone:
                sprite = Instance.CraftingStone;
                break;
            case CraftingMaterial.Parchment:
                sprite = Instance.CraftingParchment;
                break;
            case CraftingMaterial.Cloth:
                sprite = Instance.CraftingCloth;
                break;
            case CraftingMaterial.Crystal:
                sprite = Instance.CraftingCrystal;
                break;
            case CraftingMaterial.Fire:
                sprite = Instance.CraftingFire;
                break;
            case CraftingMaterial.Ice:
                sprite = Instance.CraftingIce;
                break;
            case CraftingMaterial.Voltic:
                sprite = Instance.CraftingVoltic;
                break;
            case CraftingMaterial.Ichor:
                sprite = Instance.CraftingIchor;
                break;
            case CraftingMaterial.Blood:
                sprite = Instance.CraftingBlood;
                break;
            case CraftingMaterial.Spirit:
                sprite = Instance.CraftingSpirit;
                break;
        }

        return sprite;
    }
    
    /// <summary>
    /// Many actions collapse onto twelve sprites. For example, MovingRelicEast and
    /// MovingResourceEast both return SquadMovingEast, so the icon shows the direction but not what
    /// is being moved.
    /// </summary>
    public static Sprite Get(SquadAction action)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (action)
        {
            default:
                sprite = null;
                break;
            // Several actions share one sprite: starting a guard and fighting while guarding look
            // like guarding, and each direction's plain, relic and resource moves all use that
            // direction's moving sprite.
            case SquadAction.IdleAndGuarding:
            case SquadAction.StartingGuard:
            case SquadAction.FightingAndGuarding:
                sprite = Instance.SquadGuarding;
                break;
            case SquadAction.Searching:
                sprite = Instance.SquadSearching;
                break;
            case SquadAction.Harvesting:
                sprite = Instance.SquadHarvesting;
                break;
            // Exiting and logging out both show the exiting sprite.
            case SquadAction.ExitWorldMap:
            case SquadAction.LoggingOut:
                sprite = Instance.SquadExiting;
                break;
            case SquadAction.Resting:
                sprite = Instance.SquadResting;
                break;
            case SquadAction.Confused:
                sprite = Instance.SquadConfused;
                break;
            case SquadAction.Terrified:
                sprite = Instance.SquadTerrified;
                break;
            case SquadAction.Puzzled:
                sprite = Instance.SquadPuzzled;
                break;
            case SquadAction.MovingNorth:
            case SquadAction.MovingRelicNorth:
            case SquadAction.MovingResourceNorth:
                sprite = Instance.SquadMovingNorth;
                break;
            case SquadAction.MovingSouth:
            case SquadAction.MovingRelicSouth:
            case SquadAction.MovingResourceSouth:
                sprite = Instance.SquadMovingSouth;
                break;
            case SquadAction.MovingEast:
            case SquadAction.MovingRelicEast:
            case SquadAction.MovingResourceEast:
                sprite = Instance.SquadMovingEast;
                break;
            case SquadAction.MovingWest:
            case SquadAction.MovingRelicWest:
            case SquadAction.MovingResourceWest:
                sprite = Instance.SquadMovingWest;
                break;
        }

        return sprite;
    }
    
    /// <summary>
    /// The Map filter returns the ChatDungeon field; the enum name and the field name differ here.
    /// </summary>
    public static Sprite Get(ChatFilterType channel)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (channel)
        {
            default:
                sprite = null;
                break;
            case ChatFilterType.World:
                sprite = Instance.ChatWorld;
                break;
            case ChatFilterType.Map:
                sprite = Instance.ChatDungeon;
                break;
            case ChatFilterType.Guild:
                sprite = Instance.ChatGuild;
                break;
            case ChatFilterType.Market:
                sprite = Instance.ChatMarket;
                break;
            case ChatFilterType.Battle:
                sprite = Instance.ChatBattle;
                break;
            case ChatFilterType.Team:
                sprite = Instance.ChatTeam;
                break;
            // The four event filters all share the event sprite.
            // Channels without a case, such as an unset filter, return null.
            case ChatFilterType.MinorEvent:
            case ChatFilterType.MajorEvent:
            case ChatFilterType.BattleEvent:
            case ChatFilterType.DungeonEvent:
                sprite = Instance.ChatEvent;
                break;
        }

        return sprite;
    }

    public static Sprite Get(GuildRankType rank)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (rank)
        {
            // Unlisted ranks fall back to the NULL rank's sprite rather than null, so a rank icon is
            // always present while the manager exists.
            default:
            case GuildRankType.NULL:
                sprite = Instance.GuildRankNone;
                break;
            case GuildRankType.Recruit:
                sprite = Instance.GuildRankRecruit;
                break;
            case GuildRankType.Member:
                sprite = Instance.GuildRankMember;
                break;
            case GuildRankType.Officer:
                sprite = Instance.GuildRankOfficer;
                break;
            case GuildRankType.Commander:
                sprite = Instance.GuildRankCommander;
                break;
            case GuildRankType.Leader:
                sprite = Instance.GuildRankLeader;
                break;
        }

        return sprite;
    }

    #region Item

    /// <summary>
    /// Routes by ItemType rather than by the runtime class. Each cast must match the object's real
    /// class, or it throws InvalidCastException. A null item throws once Instance exists, because
    /// ItemType is read first.
    /// </summary>
    public static Sprite Get(PitItem item)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (item.ItemType)
        {
            default:
                sprite = null;
                break;
            case PitItemType.Weapon:
                // The cast also decides, at compile time, which overload is called. Without it,
                // the call would pick Get(PitItem) again and recurse without end.
                sprite = Get((WeaponItem) item);
                break;
            case PitItemType.Armor:
                sprite = Get((ArmorItem) item);
                break;
            case PitItemType.Trinket:
                sprite = Get((TrinketItem) item);
                break;
            case PitItemType.Consumable:
                sprite = Get((ConsumableItem) item);
                break;
        }

        return sprite;
    }

    /// <summary>
    /// The typed wrappers have no Instance guard of their own. They read the item's fields first
    /// and rely on the enum overload they call to return null when no manager exists.
    /// </summary>
    public static Sprite Get(WeaponItem item)
    {
        return Get(item.Type, item.Enchant);
    }
    
    public static Sprite Get(ArmorItem item)
    {
        return Get(item.Type);
    }
    
    public static Sprite Get(TrinketItem item)
    {
        return Get(item.Type);
    }
    
    public static Sprite Get(ConsumableItem item)
    {
        return Get(item.Type, item.RaceMeta, item.PetMeta, item.CraftingMeta);
    }
    
    /// <summary>
    /// Crafting consumables take their icon from craftingMeta through Get(CraftingMaterial). A
    /// crafting consumable whose material is Fire therefore shows the same sprite as the Fire
    /// material itself.
    /// </summary>
    public static Sprite Get(ConsumableType consumable, RaceType raceMeta, PetType petMeta,
        CraftingMaterial craftingMeta)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (consumable)
        {
            default:
                sprite = null;
                break;
            case ConsumableType.XpPotion:
                sprite = Instance.XpPotion;
                break;
            case ConsumableType.TreasureChest:
                sprite = Instance.TreasureChest;
                break;
            case ConsumableType.TreasureMap:
                sprite = Instance.TreasureMap;
                break;
            case ConsumableType.RepairKit:
                sprite = Instance.RepairKit;
                break;
            case ConsumableType.GateKey:
                sprite = Instance.GateKey;
                break;
            case ConsumableType.TransmuteItem:
                // The TransmuteItem consumable type returns the TransmutePetPotion field.
                sprite = Instance.TransmutePetPotion;
                break;
            case ConsumableType.TransmuteFighter:
                sprite = Instance.TransmuteFighterPotion;
                break;
            case ConsumableType.Crafting:
                sprite = Get(craftingMeta);
                break;
        }

        return sprite;
    }

    /// <summary>
    /// The enchant takes part in the lookup, so two weapons of the same type but with different
    /// enchants can get different sprites from the Weapons holder.
    /// </summary>
    public static Sprite Get(WeaponType weapon, EnchantType enchant)
    {
        if (!Instance) return null;

        return Instance.Weapons.Get(weapon, enchant);
    }

    /// <summary>
    /// Only the four listed armor materials have sprites; any other ArmorType, including an empty
    /// one, gives null.
    /// </summary>
    public static Sprite Get(ArmorType armor)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (armor)
        {
            default:
                sprite = null;
                break;
            case ArmorType.Cloth:
                sprite = Instance.ClothArmor;
                break;
            case ArmorType.Leather:
                sprite = Instance.LeatherArmor;
                break;
            case ArmorType.Mail:
                sprite = Instance.MailArmor;
                break;
            case ArmorType.Plate:
                sprite = Instance.PlateArmor;
                break;
        }

        return sprite;
    }

    public static Sprite Get(TrinketType trinket)
    {
        if (!Instance) return null;

        return Instance.Trinkets.Get(trinket);
    }
    
    /// <summary>
    /// Returns an icon only for the Officer, Leader and Deity AI types; every other FighterAiType
    /// gives null.
    /// </summary>
    public static Sprite GetAiIcon(FighterAiType aiType)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (aiType)
        {
            default:
                sprite = null;
                break;
            case FighterAiType.Officer:
                sprite = Instance.AiOfficer;
                break;
            case FighterAiType.Leader:
                sprite = Instance.AiLeader;
                break;
            case FighterAiType.Deity:
                sprite = Instance.AiDeity;
                break;
        }

        return sprite;
    }

    #endregion

    #region Recipe

    /// <summary>
    /// Reuses the item lookups, keyed by the recipe's meta fields. A recipe whose WeaponMeta and
    /// EnchantMeta match a weapon's Type and Enchant therefore gets exactly that weapon's sprite.
    /// </summary>
    public static Sprite Get(ItemRecipe recipe)
    {
        if (!Instance) return null;

        Sprite sprite;
        // The first meta field that is not at its empty value decides the icon, checked in this
        // order: weapon, armor, trinket, consumable. A recipe with several of them set takes the
        // earliest one.
        if (recipe.WeaponMeta != WeaponType.NULL)
        {
            sprite = Get(recipe.WeaponMeta, recipe.EnchantMeta);
        }
        else if (recipe.ArmorMeta != ArmorType.NULL)
        {
            sprite = Get(recipe.ArmorMeta);
        }
        else if (recipe.TrinketMeta != TrinketType.NULL)
        {
            sprite = Get(recipe.TrinketMeta);
        }
        else if (recipe.ConsumableMeta != ConsumableType.NULL)
        {
            // Hands all four consumable meta values to the consumable lookup, as
            // Get(ConsumableItem) does. A Crafting recipe's icon therefore follows its
            // CraftingMeta.
            sprite = Get(recipe.ConsumableMeta, recipe.RaceMeta, recipe.PetMeta, recipe.CraftingMeta);
        }
        else
        {
            // All four meta fields are at NULL, so no icon applies.
            sprite = null;
        }

        return sprite;
    }
    

    #endregion

    #region Item Icon
    
    /// <summary>
    /// Keyed by Category rather than ItemType, and it depends on where the item currently sits.
    /// Unlike the other lookups, it throws for a value it does not handle instead of returning
    /// null, so adding a category without a case here makes calls for that category fail.
    /// </summary>
    public static Sprite GetUseItemIcon(PitItem item)
    {
        if (!Instance) return null;

        Sprite sprite;
        switch (item.Category)
        {
            default:
                // Reached for any category without a case. The exception surfaces at the caller.
                throw new EnumValueException();
            case ItemCategory.Crafting:
                // Assumes every Crafting item is a ConsumableItem; any other class throws
                // InvalidCastException at this cast.
                ConsumableItem crafting = (ConsumableItem) item;
                sprite = Get(crafting.CraftingMeta);
                break;
            case ItemCategory.FighterPet:
            case ItemCategory.ClothArmor:
            case ItemCategory.LeatherArmor:
            case ItemCategory.MailArmor:
            case ItemCategory.PlateArmor:
            case ItemCategory.Shield:
            case ItemCategory.MeleeWeapon:
            case ItemCategory.RangedWeapon:
            case ItemCategory.MagicWeapon:
            case ItemCategory.HealingWeapon:
            case ItemCategory.Trinket:
                // A non-null Location.Fighter gives Unequip, any other location gives Equip. For
                // example, a shield carried by a fighter shows Unequip, and the same shield
                // elsewhere shows Equip. Location must be non-null, or this line throws.
                sprite = item.Location.Fighter != null ? Instance.Unequip : Instance.Equip;
                break;
            case ItemCategory.XpPotion:
                sprite = Instance.XpPotion;
                break;
            case ItemCategory.TreasureMap:
                // The TreasureMap category gets the chest sprite and TreasureChest gets the map
                // sprite; these two pairings are what the UI shows, so changing either one swaps
                // the two icons.
                sprite = Instance.TreasureChest;
                break;
            case ItemCategory.TreasureChest:
                sprite = Instance.TreasureMap;
                break;
            case ItemCategory.RepairKit:
                sprite = Instance.RepairKit;
                break;
            case ItemCategory.GateKey:
                sprite = Instance.GateKey;
                break;
            case ItemCategory.TransmuteFighter:
            case ItemCategory.TransmuteItem:
                // Both transmute categories share one rule, and the pet check comes first. An item
                // with both PetMeta and RaceMeta set gets the pet sprite, one with only RaceMeta
                // set gets the generic Fighter sprite, and one with neither set gets null.
                ConsumableItem consumable = (ConsumableItem) item;
                if (consumable.PetMeta != PetType.NULL)
                {
                    sprite = Instance.Trinkets.Pet;
                }
                else if (consumable.RaceMeta != RaceType.NULL)
                {
                    sprite = Instance.Fighter;
                }
                else
                {
                    sprite = null;
                }
                break;
        }

        return sprite;
    }
    
    #endregion
}

/*
 * Maps the game's item, pet, armour, damage and weapon enums to display names, icon file name
 * templates, categories, flags and combat numbers, all as static extension methods on the enum
 * values. Most methods are one switch statement. An unlisted value does one of three things,
 * depending on the method: it yields the string "NULL" or a NULL enum member, it returns false, or
 * it throws EnumValueException. Pet types and pet trinkets are linked both ways through GetTrinket
 * and GetPet, and the trinket name, category and icon methods fall back on that link. Weapon rules
 * are built from small predicates that GetWeaponCategory, GetItemCategory and GetMaxDamage
 * combine. GetMaxDamage multiplies a base rate from GetMaxDPS by a level and rarity multiplier and
 * by GetAttackSpeed.
 */
using NUtility.Shared;
using System;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Items
{
    public static class Extensions
    {
        /// <summary>
        /// Returns a fixed display string for each listed pet. Singular, plural and baby forms are
        /// separate enum members with their own literal strings, so the "Baby " prefix and the
        /// plural spellings are never built up from parts. A new PetType member gets "NULL" here
        /// until it is added. The same goes for GetTrinket, IsBaby, IsPlural and
        /// TrinketType.GetPet, which keep parallel lists.
        /// </summary>
        public static string GetName(this PetType type)
        {
            switch (type)
            {
                // C# only uses the default label when no case matches, so putting it first does
                // not shadow the cases below. PetType.NULL and any unlisted value both end up
                // here.
                default: return "NULL";

                case PetType.Cat: return "Cat";
                case PetType.Cats: return "Cats";
                case PetType.BabyCat: return "Baby Cat";
                case PetType.BabyCats: return "Baby Cats";
                case PetType.Wolf: return "Wolf";
                case PetType.Wolves: return "Wolves";
                case PetType.BabyWolf: return "Baby Wolf";
                case PetType.BabyWolves: return "Baby Wolves";
                case PetType.Bear: return "Bear";
                case PetType.Bears: return "Bears";
                case PetType.BabyBear: return "Baby Bear";
                case PetType.BabyBears: return "Baby Bears";
                case PetType.Chicken: return "Chicken";
                case PetType.Chickens: return "Chickens";
                case PetType.BabyChicken: return "Baby Chicken";
                case PetType.BabyChickens: return "Baby Chickens";
                case PetType.Stag: return "Stag";
                case PetType.Stags: return "Stags";
                case PetType.BabyStag: return "Baby Stag";
                case PetType.BabyStags: return "Baby Stags";
                case PetType.Fox: return "Fox";
                case PetType.Foxes: return "Foxes";
                case PetType.BabyFox: return "Baby Fox";
                case PetType.BabyFoxes: return "Baby Foxes";
                case PetType.Sheep: return "Sheep";
                case PetType.Sheeps: return "Sheeps";
                case PetType.Pig: return "Pig";
                case PetType.Pigs: return "Pigs";
                case PetType.BabyPig: return "Baby Pig";
                case PetType.BabyPigs: return "Baby Pigs";
                case PetType.Rat: return "Rat";
                case PetType.Rats: return "Rats";
                case PetType.Goat: return "Goat";
                case PetType.Goats: return "Goats";
                case PetType.BabyGoat: return "Baby Goat";
                case PetType.BabyGoats: return "Baby Goats";
                case PetType.Duck: return "Duck";
                case PetType.Ducks: return "Ducks";
                case PetType.BabyDuck: return "Baby Duck";
                case PetType.BabyDucks: return "Baby Ducks";
                case PetType.Crow: return "Crow";
                case PetType.Crows: return "Crows";
                case PetType.Owl: return "Owl";
                case PetType.Owls: return "Owls";
                case PetType.Eagle: return "Eagle";
                case PetType.Eagles: return "Eagles";
                case PetType.Seagull: return "Seagull";
                case PetType.Seagulls: return "Seagulls";
                case PetType.Sparrow: return "Sparrow";
                case PetType.Sparrows: return "Sparrows";
                case PetType.Sheepdog: return "Sheepdog";
                case PetType.Sheepdogs: return "Sheepdogs";
                case PetType.Weiner: return "Weiner";
                case PetType.Weiners: return "Weiners";
                case PetType.Shepard: return "Shepard";
                case PetType.Shepards: return "Shepards";
                case PetType.Bulldog: return "Bulldog";
                case PetType.Bulldogs: return "Bulldogs";
                case PetType.Dalmation: return "Dalmation";
                case PetType.Dalmations: return "Dalmations";
                case PetType.BabySheepdog: return "Baby Sheepdog";
                case PetType.BabySheepdogs: return "Baby Sheepdogs";
                case PetType.BabyWeiner: return "Baby Weiner";
                case PetType.BabyWeiners: return "Baby Weiners";
                case PetType.BabyShepard: return "Baby Shepard";
                case PetType.BabyShepards: return "Baby Shepards";
                case PetType.BabyBulldog: return "Baby Bulldog";
                case PetType.BabyBulldogs: return "Baby Bulldogs";
                case PetType.BabyDalmation: return "Baby Dalmation";
                case PetType.BabyDalmations: return "Baby Dalmations";
                case PetType.Dogbat: return "Dogbat";
                case PetType.Dogbats: return "Dogbats";
                case PetType.Barghest: return "Barghest";
                case PetType.Barghests: return "Barghests";
                case PetType.BabyBarghest: return "Baby Barghest";
                case PetType.BabyBarghests: return "Baby Barghests";
                case PetType.Pegasus: return "Pegasus";
                case PetType.Pegasi: return "Pegasi";
                case PetType.BabyPegasus: return "Baby Pegasus";
                case PetType.BabyPegasi: return "Baby Pegasi";
                case PetType.Spider: return "Spider";
                case PetType.Spiders: return "Spiders";
                case PetType.BabySpiders: return "Baby Spiders";
                case PetType.Beholder: return "Beholder";
                case PetType.Beholders: return "Beholders";
                case PetType.BabyBeholder: return "Baby Beholder";
                case PetType.BabyBeholders: return "Baby Beholders";
                case PetType.Dragon: return "Dragon";
                case PetType.Dragons: return "Dragons";
                case PetType.BabyDragon: return "Baby Dragon";
                case PetType.BabyDragons: return "Baby Dragons";
                case PetType.Basilisk: return "Basilisk";
                case PetType.Basilisks: return "Basilisks";
                case PetType.BabyBasilisk: return "Baby Basilisk";
                case PetType.BabyBasilisks: return "Baby Basilisks";
                case PetType.Griffon: return "Griffon";
                case PetType.Griffons: return "Griffons";
                case PetType.BabyGriffon: return "Baby Griffon";
                case PetType.BabyGriffons: return "Baby Griffons";
                case PetType.Skull: return "Skull";
                case PetType.Skulls: return "Skulls";
                case PetType.BabySkull: return "Baby Skull";
                case PetType.BabySkulls: return "Baby Skulls";
            }
        }
        /// <summary>
        /// Maps each listed pet to the trinket member that carries it. Each case is mirrored by a
        /// case in GetPet, so GetPet(GetTrinket(x)) returns x for every pet listed in both. For
        /// example, Wolves maps to PetWolves and back to Wolves.
        /// </summary>
        public static TrinketType GetTrinket(this PetType type)
        {
            switch (type)
            {
                // An unlisted pet, including PetType.NULL, gets TrinketType.NULL instead of an
                // exception. Callers must check the result before using it as a real trinket.
                default: return TrinketType.NULL;

                case PetType.Cat: return TrinketType.PetCat;
                case PetType.Cats: return TrinketType.PetCats;
                case PetType.BabyCat: return TrinketType.PetBabyCat;
                case PetType.BabyCats: return TrinketType.PetBabyCats;
                case PetType.Wolf: return TrinketType.PetWolf;
                case PetType.Wolves: return TrinketType.PetWolves;
                case PetType.BabyWolf: return TrinketType.PetBabyWolf;
                case PetType.BabyWolves: return TrinketType.PetBabyWolves;
                case PetType.Bear: return TrinketType.PetBear;
                case PetType.Bears: return TrinketType.PetBears;
                case PetType.BabyBear: return TrinketType.PetBabyBear;
                case PetType.BabyBears: return TrinketType.PetBabyBears;
                case PetType.Chicken: return TrinketType.PetChicken;
                case PetType.Chickens: return TrinketType.PetChickens;
                case PetType.BabyChicken: return TrinketType.PetBabyChicken;
                case PetType.BabyChickens: return TrinketType.PetBabyChickens;
                case PetType.Stag: return TrinketType.PetStag;
                case PetType.Stags: return TrinketType.PetStags;
                case PetType.BabyStag: return TrinketType.PetBabyStag;
                case PetType.BabyStags: return TrinketType.PetBabyStags;
                case PetType.Fox: return TrinketType.PetFox;
                case PetType.Foxes: return TrinketType.PetFoxes;
                case PetType.BabyFox: return TrinketType.PetBabyFox;
                case PetType.BabyFoxes: return TrinketType.PetBabyFoxes;
                case PetType.Sheep: return TrinketType.PetSheep;
                case PetType.Sheeps: return TrinketType.PetSheeps;
                case PetType.Pig: return TrinketType.PetPig;
                case PetType.Pigs: return TrinketType.PetPigs;
                case PetType.BabyPig: return TrinketType.PetBabyPig;
                case PetType.BabyPigs: return TrinketType.PetBabyPigs;
                case PetType.Rat: return TrinketType.PetRat;
                case PetType.Rats: return TrinketType.PetRats;
                case PetType.Goat: return TrinketType.PetGoat;
                case PetType.Goats: return TrinketType.PetGoats;
                case PetType.BabyGoat: return TrinketType.PetBabyGoat;
                case PetType.BabyGoats: return TrinketType.PetBabyGoats;
                case PetType.Duck: return TrinketType.PetDuck;
                case PetType.Ducks: return TrinketType.PetDucks;
                case PetType.BabyDuck: return TrinketType.PetBabyDuck;
                case PetType.BabyDucks: return TrinketType.PetBabyDucks;
                case PetType.Crow: return TrinketType.PetCrow;
                case PetType.Crows: return TrinketType.PetCrows;
                case PetType.Owl: return TrinketType.PetOwl;
                case PetType.Owls: return TrinketType.PetOwls;
                case PetType.Eagle: return TrinketType.PetEagle;
                case PetType.Eagles: return TrinketType.PetEagles;
                case PetType.Seagull: return TrinketType.PetSeagull;
                case PetType.Seagulls: return TrinketType.PetSeagulls;
                case PetType.Sparrow: return TrinketType.PetSparrow;
                case PetType.Sparrows: return TrinketType.PetSparrows;
                case PetType.Sheepdog: return TrinketType.PetSheepdog;
                case PetType.Sheepdogs: return TrinketType.PetSheepdogs;
                case PetType.Weiner: return TrinketType.PetWeiner;
                case PetType.Weiners: return TrinketType.PetWeiners;
                case PetType.Shepard: return TrinketType.PetShepard;
                case PetType.Shepards: return TrinketType.PetShepards;
                case PetType.Bulldog: return TrinketType.PetBulldog;
                case PetType.Bulldogs: return TrinketType.PetBulldogs;
                case PetType.Dalmation: return TrinketType.PetDalmation;
                case PetType.Dalmations: return TrinketType.PetDalmations;
                case PetType.BabySheepdog: return TrinketType.PetBabySheepdog;
                case PetType.BabySheepdogs: return TrinketType.PetBabySheepdogs;
                case PetType.BabyWeiner: return TrinketType.PetBabyWeiner;
                case PetType.BabyWeiners: return TrinketType.PetBabyWeiners;
                case PetType.BabyShepard: return TrinketType.PetBabyShepard;
                case PetType.BabyShepards: return TrinketType.PetBabyShepards;
                case PetType.BabyBulldog: return TrinketType.PetBabyBulldog;
                case PetType.BabyBulldogs: return TrinketType.PetBabyBulldogs;
                case PetType.BabyDalmation: return TrinketType.PetBabyDalmation;
                case PetType.BabyDalmations: return TrinketType.PetBabyDalmations;
                case PetType.Dogbat: return TrinketType.PetDogbat;
                case PetType.Dogbats: return TrinketType.PetDogbats;
                case PetType.Barghest: return TrinketType.PetBarghest;
                case PetType.Barghests: return TrinketType.PetBarghests;
                case PetType.BabyBarghest: return TrinketType.PetBabyBarghest;
                case PetType.BabyBarghests: return TrinketType.PetBabyBarghests;
                case PetType.Pegasus: return TrinketType.PetPegasus;
                case PetType.Pegasi: return TrinketType.PetPegasi;
                case PetType.BabyPegasus: return TrinketType.PetBabyPegasus;
                case PetType.BabyPegasi: return TrinketType.PetBabyPegasi;
                case PetType.Spider: return TrinketType.PetSpider;
                case PetType.Spiders: return TrinketType.PetSpiders;
                case PetType.BabySpiders: return TrinketType.PetBabySpiders;
                case PetType.Beholder: return TrinketType.PetBeholder;
                case PetType.Beholders: return TrinketType.PetBeholders;
                case PetType.BabyBeholder: return TrinketType.PetBabyBeholder;
                case PetType.BabyBeholders: return TrinketType.PetBabyBeholders;
                case PetType.Dragon: return TrinketType.PetDragon;
                case PetType.Dragons: return TrinketType.PetDragons;
                case PetType.BabyDragon: return TrinketType.PetBabyDragon;
                case PetType.BabyDragons: return TrinketType.PetBabyDragons;
                case PetType.Basilisk: return TrinketType.PetBasilisk;
                case PetType.Basilisks: return TrinketType.PetBasilisks;
                case PetType.BabyBasilisk: return TrinketType.PetBabyBasilisk;
                case PetType.BabyBasilisks: return TrinketType.PetBabyBasilisks;
                case PetType.Griffon: return TrinketType.PetGriffon;
                case PetType.Griffons: return TrinketType.PetGriffons;
                case PetType.BabyGriffon: return TrinketType.PetBabyGriffon;
                case PetType.BabyGriffons: return TrinketType.PetBabyGriffons;
                case PetType.Skull: return TrinketType.PetSkull;
                case PetType.Skulls: return TrinketType.PetSkulls;
                case PetType.BabySkull: return TrinketType.PetBabySkull;
                case PetType.BabySkulls: return TrinketType.PetBabySkulls;
            }
        }
        /// <summary>
        /// True only for the Baby members listed here. BabyWolves gives true and Wolf gives false.
        /// Rat, Crow, Owl, Eagle, Seagull, Sparrow, Sheep and Dogbat have no baby members in this
        /// switch, so every form of them gives false.
        /// </summary>
        public static bool IsBaby(this PetType type)
        {
            switch (type)
            {
                case PetType.BabyCat: case PetType.BabyCats:
                case PetType.BabyWolf: case PetType.BabyWolves:
                case PetType.BabyBear: case PetType.BabyBears:
                case PetType.BabyChicken: case PetType.BabyChickens:
                case PetType.BabyStag: case PetType.BabyStags:
                case PetType.BabyFox: case PetType.BabyFoxes:
                case PetType.BabyPig: case PetType.BabyPigs:
                case PetType.BabyGoat: case PetType.BabyGoats:
                case PetType.BabyDuck: case PetType.BabyDucks:
                case PetType.BabySheepdog: case PetType.BabySheepdogs:
                case PetType.BabyWeiner: case PetType.BabyWeiners:
                case PetType.BabyShepard: case PetType.BabyShepards:
                case PetType.BabyBulldog: case PetType.BabyBulldogs:
                case PetType.BabyDalmation: case PetType.BabyDalmations:
                case PetType.BabyBarghest: case PetType.BabyBarghests:
                case PetType.BabyPegasus: case PetType.BabyPegasi:
                // BabySpiders is the only spider baby member the switches in this class name, so
                // it stands alone with no singular partner.
                case PetType.BabySpiders:
                case PetType.BabyBeholder: case PetType.BabyBeholders:
                case PetType.BabyDragon: case PetType.BabyDragons:
                case PetType.BabyBasilisk: case PetType.BabyBasilisks:
                case PetType.BabyGriffon: case PetType.BabyGriffons:
                case PetType.BabySkull: case PetType.BabySkulls:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// True for plural members, both adult and baby. This flag is independent of IsBaby:
        /// BabyCats gives true from both methods, Cats gives true here and false from IsBaby, and
        /// Cat gives false from both.
        /// </summary>
        public static bool IsPlural(this PetType type)
        {
            switch (type)
            {
                case PetType.Cats: case PetType.BabyCats:
                case PetType.Wolves: case PetType.BabyWolves:
                case PetType.Bears: case PetType.BabyBears:
                case PetType.Chickens: case PetType.BabyChickens:
                case PetType.Stags: case PetType.BabyStags:
                case PetType.Foxes: case PetType.BabyFoxes:
                // Only the plural member Sheeps is listed, so Sheep counts as singular. Rat and
                // the bird types likewise have only their adult plural listed.
                case PetType.Sheeps:
                case PetType.Pigs: case PetType.BabyPigs:
                case PetType.Rats:
                case PetType.Goats: case PetType.BabyGoats:
                case PetType.Ducks: case PetType.BabyDucks:
                case PetType.Crows:
                case PetType.Owls:
                case PetType.Eagles:
                case PetType.Seagulls:
                case PetType.Sparrows:
                case PetType.Sheepdogs: case PetType.BabySheepdogs:
                case PetType.Weiners: case PetType.BabyWeiners:
                case PetType.Shepards: case PetType.BabyShepards:
                case PetType.Bulldogs: case PetType.BabyBulldogs:
                case PetType.Dalmations: case PetType.BabyDalmations:
                case PetType.Dogbats:
                case PetType.Barghests: case PetType.BabyBarghests:
                case PetType.Pegasi: case PetType.BabyPegasi:
                case PetType.Spiders: case PetType.BabySpiders:
                case PetType.Beholders: case PetType.BabyBeholders:
                case PetType.Dragons: case PetType.BabyDragons:
                case PetType.Basilisks: case PetType.BabyBasilisks:
                case PetType.Griffons: case PetType.BabyGriffons:
                case PetType.Skulls: case PetType.BabySkulls:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unlike the pet and item-category name methods, an unlisted slot throws
        /// EnumValueException here instead of returning "NULL".
        /// </summary>
        public static string GetName(this EquipmentSlot value)
        {
            switch (value)
            {
                default: throw new EnumValueException();
                case EquipmentSlot.MainHandWeapon: return "Main Hand Weapon";
                case EquipmentSlot.OffhandWeapon: return "Offhand Weapon";
                case EquipmentSlot.Armor: return "Armor";
                case EquipmentSlot.Trinket: return "Trinket";
            }
        }
        /// <summary>
        /// Gives the message for an item that does not fit the given slot. The two hand slots spell
        /// the slot in capitals and the other two use a lower-case noun phrase. An unlisted slot
        /// throws.
        /// </summary>
        public static string GetEquipFailedMessage(this EquipmentSlot value)
        {
            switch (value)
            {
                default: throw new EnumValueException();
                case EquipmentSlot.MainHandWeapon: return "That cannot be used in your MAIN HAND!";
                case EquipmentSlot.OffhandWeapon: return "That cannot be used in your OFFHAND!";
                case EquipmentSlot.Armor: return "That cannot be used as armor!";
                case EquipmentSlot.Trinket: return "That cannot be used as a trinket!";
            }
        }
        /// <summary>
        /// Both hand slots map to PitItemType.Weapon, so callers cannot tell main hand from offhand
        /// by the result alone. Armor and Trinket map one-to-one, and anything else throws.
        /// </summary>
        public static PitItemType GetItemType(this EquipmentSlot value)
        {
            switch (value)
            {
                default: throw new EnumValueException();
                case EquipmentSlot.MainHandWeapon:
                case EquipmentSlot.OffhandWeapon:
                    return PitItemType.Weapon;
                case EquipmentSlot.Armor: return PitItemType.Armor;
                case EquipmentSlot.Trinket: return PitItemType.Trinket;
            }
        }

        /// <summary>
        /// Builds the display name for a consumable. The rarity argument is read only for
        /// RepairKit. countMeta is read for XpPotion and Crafting, and craftingMeta only for
        /// Crafting. An unlisted type returns "NULL" and does not throw, but RepairKit with an
        /// unlisted rarity does throw.
        /// </summary>
        public static string GetName(this ConsumableType type, RarityType rarity, PetType petMeta, RaceType raceMeta, Crafting.CraftingMaterial craftingMeta, int countMeta)
        {
            switch (type)
            {
                default: return "NULL";
                case ConsumableType.TreasureChest: return "Treasure Chest";
                case ConsumableType.TreasureMap: return "Treasure Map";
                case ConsumableType.GateKey: return "Gate Key";
                // The "#,0" format inserts the current culture's group separators and drops
                // decimals. With an invariant-style culture, a count of 12500 gives "12,500 XP
                // Potion".
                case ConsumableType.XpPotion: return countMeta.ToString("#,0") + " XP Potion";
                case ConsumableType.RepairKit:
                    // The rarity switch is nested inside the RepairKit case. Every branch in it
                    // returns or throws, which C# requires so that control cannot fall through
                    // into the TransmuteItem case below. R1 gives "Small Patch Kit" and R6 gives
                    // "Total Repair Kit".
                    switch (rarity)
                    {
                        default: throw new EnumValueException();
                        case RarityType.R1: return "Small Patch Kit";
                        case RarityType.R2: return "Minor Patch Kit";
                        case RarityType.R3: return "Medium Patch Kit";
                        case RarityType.R4: return "Large Patch Kit";
                        case RarityType.R5: return "Major Patch Kit";
                        case RarityType.R6: return "Total Repair Kit";
                    }
                case ConsumableType.TransmuteItem: return "Transmute Item";
                case ConsumableType.TransmuteFighter: return "Transmute Fighter";
                // The material name comes from the crafting extension with the same count, and
                // then " x" and the raw count are appended with no group separators. A count of
                // 1200 ends in " x1200", unlike the formatted XP potion count.
                case ConsumableType.Crafting: return Crafting.Extensions.GetName(craftingMeta, countMeta) + " x" + countMeta;
            }
        }
        /// <summary>
        /// A one-to-one map from consumable type to item category, used alongside
        /// ItemCategory.GetName for listing. An unlisted type throws instead of returning NULL.
        /// </summary>
        public static ItemCategory GetItemCategory(this ConsumableType type)
        {
            switch (type)
            {
                default: throw new EnumValueException();
                case ConsumableType.XpPotion: return ItemCategory.XpPotion;
                case ConsumableType.TreasureChest: return ItemCategory.TreasureChest;
                case ConsumableType.TreasureMap: return ItemCategory.TreasureMap;
                case ConsumableType.GateKey: return ItemCategory.GateKey;
                case ConsumableType.RepairKit: return ItemCategory.RepairKit;
                case ConsumableType.TransmuteItem: return ItemCategory.TransmuteItem;
                case ConsumableType.TransmuteFighter: return ItemCategory.TransmuteFighter;
                case ConsumableType.Crafting: return ItemCategory.Crafting;
            }
        }

        public static bool RequireTargetHigherLevel(this ConsumableType type)
        {
            return false;
        }
        /// <summary>
        /// Only RepairKit requires a lower-level target. Every other consumable, including unlisted
        /// values, gives false through the default branch.
        /// </summary>
        public static bool RequireTargetLowerLevel(this ConsumableType type)
        {
            switch (type)
            {
                default: return false;
                case ConsumableType.RepairKit: return true;
            }
        }

        /// <summary>
        /// Returns an icon file name. Every non-crafting entry keeps a "{0}" composite-format
        /// placeholder for the caller to fill. Crafting icons carry no placeholder, so passing them
        /// through string.Format leaves them unchanged. Of the arguments, only type and, for
        /// Crafting, craftingMeta are read.
        /// </summary>
        public static string GetIconFileName(this ConsumableType type, PetType petMeta, RaceType raceMeta, Crafting.CraftingMaterial craftingMeta)
        {
            switch (type)
            {
                default: throw new EnumValueException();
                case ConsumableType.XpPotion: return "icon_potion1{0}.png";
                case ConsumableType.TreasureChest: return "icon_treasure_chest{0}.png";
                case ConsumableType.TreasureMap: return "icon_treasure_map{0}.png";
                case ConsumableType.GateKey: return "icon_key{0}.png";
                case ConsumableType.RepairKit: return "icon_anvil{0}.png";
                case ConsumableType.TransmuteItem: return "icon_potion3{0}.png";
                case ConsumableType.TransmuteFighter: return "icon_potion2{0}.png";
                case ConsumableType.Crafting:
                    // The crafting icon depends on the material alone. An unlisted material
                    // throws, as an unlisted consumable type does in the outer switch.
                    switch (craftingMeta)
                    {
                        default: throw new EnumValueException();
                        case Crafting.CraftingMaterial.Wood: return "icon_resource_wood.png";
                        case Crafting.CraftingMaterial.Metal: return "icon_resource_metal.png";
                        case Crafting.CraftingMaterial.Leather: return "icon_resource_leather.png";
                        case Crafting.CraftingMaterial.Water: return "icon_resource_water.png";
                        case Crafting.CraftingMaterial.Stone: return "icon_resource_stone.png";
                        case Crafting.CraftingMaterial.Parchment: return "icon_resource_parchment.png";
                        case Crafting.CraftingMaterial.Cloth: return "icon_resource_cloth.png";
                        case Crafting.CraftingMaterial.Crystal: return "icon_resource_crystal.png";
                        case Crafting.CraftingMaterial.Fire: return "icon_resource_gem_fire.png";
                        case Crafting.CraftingMaterial.Ice: return "icon_resource_gem_frost.png";
                        case Crafting.CraftingMaterial.Voltic: return "icon_resource_gem_voltic.png";
                        case Crafting.CraftingMaterial.Ichor: return "icon_resource_gem_ichor.png";
                        case Crafting.CraftingMaterial.Blood: return "icon_resource_gem_blood.png";
                        case Crafting.CraftingMaterial.Spirit: return "icon_resource_gem_spirit.png";
                        // The Skull material reuses a skull icon name outside the "icon_resource_"
                        // family and, like the other materials, has no "{0}" placeholder.
                        case Crafting.CraftingMaterial.Skull: return "icon_skull_r1.png";
                    }
            }
        }

        /// <summary>
        /// Turns the OH_ and TH_ prefixes into "1-Hand" and "2-Hand" text. Shield is the only
        /// category without a hand prefix. An unlisted category returns "NULL".
        /// </summary>
        public static string GetName(this WeaponCategory category)
        {
            switch (category)
            {
                default: return "NULL";
                case WeaponCategory.Shield: return "Shield";
                case WeaponCategory.OH_MeleeWeapon: return "1-Hand Melee Weapon";
                case WeaponCategory.OH_RangedWeapon: return "1-Hand Ranged Weapon";
                case WeaponCategory.OH_RangedMagic: return "1-Hand Ranged Magic Weapon";
                case WeaponCategory.OH_MagicWeapon: return "1-Hand Magic Weapon";
                case WeaponCategory.OH_MagicOffhand: return "1-Hand Magic Offhand Weapon";
                case WeaponCategory.OH_Healing: return "1-Hand Healing Weapon";
                case WeaponCategory.OH_RangedHealing: return "1-Hand Ranged Healing Weapon";
                case WeaponCategory.OH_Offhand: return "1-Hand Offhand Weapon";
                case WeaponCategory.OH_DefenseOffhand: return "1-Hand Defensive Offhand Weapon";
                case WeaponCategory.OH_HealingOffhand: return "1-Hand Healing Offhand Weapon";
                case WeaponCategory.TH_MeleeWeapon: return "2-Hand Melee Weapon";
                case WeaponCategory.TH_RangedWeapon: return "2-Hand Ranged Weapon";
                case WeaponCategory.TH_RangedMagic: return "2-Hand Ranged Magic Weapon";
                case WeaponCategory.TH_MagicWeapon: return "2-Hand Magic Weapon";
                case WeaponCategory.TH_Healing: return "2-Hand Healing Weapon";
                case WeaponCategory.TH_RangedHealing: return "2-Hand Ranged Healing Weapon";
            }
        }
        /// <summary>
        /// Display names for item categories. Crafting reads as "Crafting Resource" and FighterPet
        /// as "Fighter Pet". An unlisted category, including any NULL member, returns "NULL" and
        /// does not throw.
        /// </summary>
        public static string GetName(this ItemCategory category)
        {
            switch (category)
            {
                default: return "NULL";
                case ItemCategory.XpPotion: return "XP Potion";
                case ItemCategory.TransmuteItem: return "Transmute Item";
                case ItemCategory.TransmuteFighter: return "Transmute Fighter";
                case ItemCategory.Crafting: return "Crafting Resource";
                case ItemCategory.FighterPet: return "Fighter Pet";
                case ItemCategory.TreasureChest: return "Treasure Chest";
                case ItemCategory.TreasureMap: return "Treasure Map";
                case ItemCategory.GateKey: return "Gate Key";
                case ItemCategory.RepairKit: return "Repair Kit";
                case ItemCategory.Trinket: return "Trinket";
                case ItemCategory.ClothArmor: return "Cloth Armor";
                case ItemCategory.LeatherArmor: return "Leather Armor";
                case ItemCategory.MailArmor: return "Mail Armor";
                case ItemCategory.PlateArmor: return "Plate Armor";
                case ItemCategory.Shield: return "Shield";
                case ItemCategory.MeleeWeapon: return "Melee Weapon";
                case ItemCategory.RangedWeapon: return "Ranged Weapon";
                case ItemCategory.MagicWeapon: return "Magic Weapon";
                case ItemCategory.HealingWeapon: return "Healing Weapon";
            }
        }
        /// <summary>
        /// Shield counts as a weapon here, matching WeaponType.GetItemCategory, which can return
        /// ItemCategory.Shield. Trinkets, armour, pets and consumables all give false.
        /// </summary>
        public static bool IsWeapon(this ItemCategory category)
        {
            switch (category)
            {
                default: return false;
                case ItemCategory.Shield:
                case ItemCategory.MeleeWeapon:
                case ItemCategory.RangedWeapon:
                case ItemCategory.MagicWeapon:
                case ItemCategory.HealingWeapon:
                    return true;
            }
        }
        /// <summary>
        /// True for exactly the four armour categories, which are also the only inputs GetArmorType
        /// accepts without throwing.
        /// </summary>
        public static bool IsArmor(this ItemCategory category)
        {
            switch (category)
            {
                default: return false;
                case ItemCategory.ClothArmor:
                case ItemCategory.LeatherArmor:
                case ItemCategory.MailArmor:
                case ItemCategory.PlateArmor:
                    return true;
            }
        }
        /// <summary>
        /// The inverse of ArmorType.GetItemCategory: each of the four armour categories maps back
        /// to its ArmorType. Any other category throws, so callers that are not sure should check
        /// IsArmor first.
        /// </summary>
        public static ArmorType GetArmorType(this ItemCategory category)
        {
            switch (category)
            {
                default: throw new EnumValueException();
                case ItemCategory.ClothArmor: return ArmorType.Cloth;
                case ItemCategory.LeatherArmor: return ArmorType.Leather;
                case ItemCategory.MailArmor: return ArmorType.Mail;
                case ItemCategory.PlateArmor: return ArmorType.Plate;
            }
        }

        /// <summary>
        /// Plain trinkets have fixed names. Everything else goes through the default branch, which
        /// asks GetPet and reuses the pet's display name. TrinketType.PetBabyCat therefore reads
        /// "Baby Cat", not a trinket word.
        /// </summary>
        public static string GetName(this TrinketType type)
        {
            switch (type)
            {
                // The pet lookup lives inside the default branch, so it only runs when none of the
                // plain trinket cases matched. A value that is neither a plain trinket nor a pet
                // trinket returns "NULL".
                default: PetType pet = GetPet(type);
                    return (pet != PetType.NULL) ? GetName(pet) : "NULL";
                case TrinketType.Anklet: return "Anklet";
                case TrinketType.Band: return "Band";
                case TrinketType.Bangle: return "Bangle";
                case TrinketType.Bauble: return "Bauble";
                case TrinketType.Beads: return "Beads";
                case TrinketType.Bracelet: return "Bracelet";
                case TrinketType.Brooch: return "Brooch";
                case TrinketType.Choker: return "Choker";
                case TrinketType.Circlet: return "Circlet";
                case TrinketType.Collar: return "Collar";
                case TrinketType.Crown: return "Crown";
                case TrinketType.Diadem: return "Diadem";
                case TrinketType.Earrings: return "Earrings";
                case TrinketType.Locket: return "Locket";
                case TrinketType.Pendant: return "Pendant";
                case TrinketType.Ring: return "Ring";
                case TrinketType.Tiara: return "Tiara";
                case TrinketType.Amulet: return "Amulet";
                case TrinketType.Charm: return "Charm";
                case TrinketType.Medallion: return "Medallion";
            }
        }
        /// <summary>
        /// A trinket counts as a pet exactly when GetPet finds a mapping for it. Adding a pet
        /// trinket member therefore only needs a case in GetPet for this method to see it.
        /// </summary>
        public static bool IsPet(this TrinketType type)
        {
            return GetPet(type) != PetType.NULL;
        }
        /// <summary>
        /// The reverse of PetType.GetTrinket. Plain trinkets such as Ring, and TrinketType.NULL,
        /// fall to the default and return PetType.NULL, which IsPet and GetName both test for.
        /// </summary>
        public static PetType GetPet(this TrinketType type)
        {
            switch (type)
            {
                default: return PetType.NULL;
                case TrinketType.PetCat: return PetType.Cat;
                case TrinketType.PetCats: return PetType.Cats;
                case TrinketType.PetBabyCat: return PetType.BabyCat;
                case TrinketType.PetBabyCats: return PetType.BabyCats;
                case TrinketType.PetWolf: return PetType.Wolf;
                case TrinketType.PetWolves: return PetType.Wolves;
                case TrinketType.PetBabyWolf: return PetType.BabyWolf;
                case TrinketType.PetBabyWolves: return PetType.BabyWolves;
                case TrinketType.PetBear: return PetType.Bear;
                case TrinketType.PetBears: return PetType.Bears;
                case TrinketType.PetBabyBear: return PetType.BabyBear;
                case TrinketType.PetBabyBears: return PetType.BabyBears;
                case TrinketType.PetChicken: return PetType.Chicken;
                case TrinketType.PetChickens: return PetType.Chickens;
                case TrinketType.PetBabyChicken: return PetType.BabyChicken;
                case TrinketType.PetBabyChickens: return PetType.BabyChickens;
                case TrinketType.PetStag: return PetType.Stag;
                case TrinketType.PetStags: return PetType.Stags;
                case TrinketType.PetBabyStag: return PetType.BabyStag;
                case TrinketType.PetBabyStags: return PetType.BabyStags;
                case TrinketType.PetFox: return PetType.Fox;
                case TrinketType.PetFoxes: return PetType.Foxes;
                case TrinketType.PetBabyFox: return PetType.BabyFox;
                case TrinketType.PetBabyFoxes: return PetType.BabyFoxes;
                case TrinketType.PetSheep: return PetType.Sheep;
                case TrinketType.PetSheeps: return PetType.Sheeps;
                case TrinketType.PetPig: return PetType.Pig;
                case TrinketType.PetPigs: return PetType.Pigs;
                case TrinketType.PetBabyPig: return PetType.BabyPig;
                case TrinketType.PetBabyPigs: return PetType.BabyPigs;
                case TrinketType.PetRat: return PetType.Rat;
                case TrinketType.PetRats: return PetType.Rats;
                case TrinketType.PetGoat: return PetType.Goat;
                case TrinketType.PetGoats: return PetType.Goats;
                case TrinketType.PetBabyGoat: return PetType.BabyGoat;
                case TrinketType.PetBabyGoats: return PetType.BabyGoats;
                case TrinketType.PetDuck: return PetType.Duck;
                case TrinketType.PetDucks: return PetType.Ducks;
                case TrinketType.PetBabyDuck: return PetType.BabyDuck;
                case TrinketType.PetBabyDucks: return PetType.BabyDucks;
                case TrinketType.PetCrow: return PetType.Crow;
                case TrinketType.PetCrows: return PetType.Crows;
                case TrinketType.PetOwl: return PetType.Owl;
                case TrinketType.PetOwls: return PetType.Owls;
                case TrinketType.PetEagle: return PetType.Eagle;
                case TrinketType.PetEagles: return PetType.Eagles;
                case TrinketType.PetSeagull: return PetType.Seagull;
                case TrinketType.PetSeagulls: return PetType.Seagulls;
                case TrinketType.PetSparrow: return PetType.Sparrow;
                case TrinketType.PetSparrows: return PetType.Sparrows;
                case TrinketType.PetSheepdog: return PetType.Sheepdog;
                case TrinketType.PetSheepdogs: return PetType.Sheepdogs;
                case TrinketType.PetWeiner: return PetType.Weiner;
                case TrinketType.PetWeiners: return PetType.Weiners;
                case TrinketType.PetShepard: return PetType.Shepard;
                case TrinketType.PetShepards: return PetType.Shepards;
                case TrinketType.PetBulldog: return PetType.Bulldog;
                case TrinketType.PetBulldogs: return PetType.Bulldogs;
                case TrinketType.PetDalmation: return PetType.Dalmation;
                case TrinketType.PetDalmations: return PetType.Dalmations;
                case TrinketType.PetBabySheepdog: return PetType.BabySheepdog;
                case TrinketType.PetBabySheepdogs: return PetType.BabySheepdogs;
                case TrinketType.PetBabyWeiner: return PetType.BabyWeiner;
                case TrinketType.PetBabyWeiners: return PetType.BabyWeiners;
                case TrinketType.PetBabyShepard: return PetType.BabyShepard;
                case TrinketType.PetBabyShepards: return PetType.BabyShepards;
                case TrinketType.PetBabyBulldog: return PetType.BabyBulldog;
                case TrinketType.PetBabyBulldogs: return PetType.BabyBulldogs;
                case TrinketType.PetBabyDalmation: return PetType.BabyDalmation;
                case TrinketType.PetBabyDalmations: return PetType.BabyDalmations;
                case TrinketType.PetDogbat: return PetType.Dogbat;
                case TrinketType.PetDogbats: return PetType.Dogbats;
                case TrinketType.PetBarghest: return PetType.Barghest;
                case TrinketType.PetBarghests: return PetType.Barghests;
                case TrinketType.PetBabyBarghest: return PetType.BabyBarghest;
                case TrinketType.PetBabyBarghests: return PetType.BabyBarghests;
                case TrinketType.PetPegasus: return PetType.Pegasus;
                case TrinketType.PetPegasi: return PetType.Pegasi;
                case TrinketType.PetBabyPegasus: return PetType.BabyPegasus;
                case TrinketType.PetBabyPegasi: return PetType.BabyPegasi;
                case TrinketType.PetSpider: return PetType.Spider;
                case TrinketType.PetSpiders: return PetType.Spiders;
                case TrinketType.PetBabySpiders: return PetType.BabySpiders;
                case TrinketType.PetBeholder: return PetType.Beholder;
                case TrinketType.PetBeholders: return PetType.Beholders;
                case TrinketType.PetBabyBeholder: return PetType.BabyBeholder;
                case TrinketType.PetBabyBeholders: return PetType.BabyBeholders;
                case TrinketType.PetDragon: return PetType.Dragon;
                case TrinketType.PetDragons: return PetType.Dragons;
                case TrinketType.PetBabyDragon: return PetType.BabyDragon;
                case TrinketType.PetBabyDragons: return PetType.BabyDragons;
                case TrinketType.PetBasilisk: return PetType.Basilisk;
                case TrinketType.PetBasilisks: return PetType.Basilisks;
                case TrinketType.PetBabyBasilisk: return PetType.BabyBasilisk;
                case TrinketType.PetBabyBasilisks: return PetType.BabyBasilisks;
                case TrinketType.PetGriffon: return PetType.Griffon;
                case TrinketType.PetGriffons: return PetType.Griffons;
                case TrinketType.PetBabyGriffon: return PetType.BabyGriffon;
                case TrinketType.PetBabyGriffons: return PetType.BabyGriffons;
                case TrinketType.PetSkull: return PetType.Skull;
                case TrinketType.PetSkulls: return PetType.Skulls;
                case TrinketType.PetBabySkull: return PetType.BabySkull;
                case TrinketType.PetBabySkulls: return PetType.BabySkulls;
            }
        }
        /// <summary>
        /// Plain trinkets map to ItemCategory.Trinket. Pet trinkets reach the default and map to
        /// FighterPet.
        /// </summary>
        public static ItemCategory GetItemCategory(this TrinketType type)
        {
            switch (type)
            {
                // Only a value that is neither a listed plain trinket nor a pet gets past the
                // IsPet test and throws. TrinketType.NULL is such a value.
                default: if (IsPet(type)) return ItemCategory.FighterPet;
                    throw new EnumValueException();
                case TrinketType.Anklet:
                case TrinketType.Band:
                case TrinketType.Bangle:
                case TrinketType.Bauble:
                case TrinketType.Beads:
                case TrinketType.Bracelet:
                case TrinketType.Brooch:
                case TrinketType.Choker:
                case TrinketType.Circlet:
                case TrinketType.Collar:
                case TrinketType.Crown:
                case TrinketType.Diadem:
                case TrinketType.Earrings:
                case TrinketType.Locket:
                case TrinketType.Pendant:
                case TrinketType.Ring:
                case TrinketType.Tiara:
                case TrinketType.Amulet:
                case TrinketType.Charm:
                case TrinketType.Medallion:
                    return ItemCategory.Trinket;
            }
        }

        /// <summary>
        /// Several trinkets share an icon. Anklet and Bracelet both use ring5, Bangle and Circlet
        /// share circlet, Crown and Diadem share crown, Tiara reuses beads, and Pendant and Amulet
        /// share necklace2. Every result keeps a "{0}" placeholder for the caller to fill.
        /// </summary>
        public static string GetIconFileName(this TrinketType type)
        {
            switch (type)
            {
                // Pet trinkets get the pet icon. Any other unlisted value, TrinketType.NULL
                // included, gets the relic icon here, even though GetItemCategory throws for the
                // same value.
                default: return IsPet(type) ? "icon_pet{0}.png" : "icon_relic{0}.png";
                case TrinketType.Anklet: return "icon_trinket_ring5{0}.png";
                case TrinketType.Band: return "icon_trinket_ring3{0}.png";
                case TrinketType.Bangle: return "icon_trinket_circlet{0}.png";
                case TrinketType.Bauble: return "icon_trinket_bauble{0}.png";
                case TrinketType.Beads: return "icon_trinket_beads{0}.png";
                case TrinketType.Bracelet: return "icon_trinket_ring5{0}.png";
                case TrinketType.Brooch: return "icon_trinket_brooch{0}.png";
                case TrinketType.Choker: return "icon_trinket_collar{0}.png";
                case TrinketType.Circlet: return "icon_trinket_circlet{0}.png";
                case TrinketType.Collar: return "icon_trinket_collar{0}.png";
                case TrinketType.Crown: return "icon_trinket_crown{0}.png";
                case TrinketType.Diadem: return "icon_trinket_crown{0}.png";
                case TrinketType.Earrings: return "icon_trinket_earings{0}.png";
                case TrinketType.Locket: return "icon_trinket_necklace1{0}.png";
                case TrinketType.Pendant: return "icon_trinket_necklace2{0}.png";
                case TrinketType.Ring: return "icon_trinket_ring2{0}.png";
                case TrinketType.Tiara: return "icon_trinket_beads{0}.png";
                case TrinketType.Amulet: return "icon_trinket_necklace2{0}.png";
                case TrinketType.Charm: return "icon_trinket_ring4{0}.png";
                case TrinketType.Medallion: return "icon_trinket_necklace3{0}.png";
            }
        }

        /// <summary>
        /// Weapon, Armor and Trinket are the three equipment kinds, matching the PitItemType values
        /// that EquipmentSlot.GetItemType can return. Every other item type gives false.
        /// </summary>
        public static bool IsEquipment(this PitItemType type)
        {
            switch (type)
            {
                default: return false;
                case PitItemType.Weapon:
                case PitItemType.Armor:
                case PitItemType.Trinket:
                    return true;
            }
        }

        /// <summary>
        /// The names match those ItemCategory.GetName gives the corresponding armour categories. An
        /// unlisted armour type throws instead of returning "NULL".
        /// </summary>
        public static string GetName(this ArmorType type)
        {
            switch (type)
            {
                default: throw new EnumValueException();
                case ArmorType.Cloth: return "Cloth Armor";
                case ArmorType.Leather: return "Leather Armor";
                case ArmorType.Mail: return "Mail Armor";
                case ArmorType.Plate: return "Plate Armor";
            }
        }
        /// <summary>
        /// Returns a fixed whole number per armour type: Cloth 2, Leather and Mail 3, Plate 4. An
        /// unlisted type throws.
        /// </summary>
        public static int GetMoveSpeed(this ArmorType type)
        {
            switch (type)
            {
                default: throw new EnumValueException();
                case ArmorType.Cloth: return 2;
                case ArmorType.Leather: return 3;
                case ArmorType.Mail: return 3;
                case ArmorType.Plate: return 4;
            }
        }
        /// <summary>
        /// The inverse of ItemCategory.GetArmorType for the four armour types. An unlisted value
        /// throws.
        /// </summary>
        public static ItemCategory GetItemCategory(this ArmorType type)
        {
            switch (type)
            {
                default: throw new EnumValueException();
                case ArmorType.Cloth: return ItemCategory.ClothArmor;
                case ArmorType.Leather: return ItemCategory.LeatherArmor;
                case ArmorType.Mail: return ItemCategory.MailArmor;
                case ArmorType.Plate: return ItemCategory.PlateArmor;
            }
        }
        /// <summary>
        /// Each result keeps a "{0}" placeholder for the caller to fill. An unlisted armour type
        /// throws.
        /// </summary>
        public static string GetIconFileName(this ArmorType type)
        {
            switch (type)
            {
                default: throw new EnumValueException();
                case ArmorType.Cloth: return "icon_armor_cloth{0}.png";
                case ArmorType.Leather: return "icon_armor_leather{0}.png";
                case ArmorType.Mail: return "icon_armor_mail{0}.png";
                case ArmorType.Plate: return "icon_armor_plate{0}.png";
            }
        }

        /// <summary>
        /// An unlisted damage type returns "NULL" and does not throw.
        /// </summary>
        public static string GetName(this DamageType damage)
        {
            switch (damage)
            {
                default: return "NULL";
                case DamageType.Physical: return "Physical";
                case DamageType.Lightning: return "Lightning";
                case DamageType.Fire: return "Fire";
                case DamageType.Frost: return "Frost";
                case DamageType.Poison: return "Poison";
                case DamageType.Disease: return "Disease";
                case DamageType.Holy: return "Holy";
            }
        }
        /// <summary>
        /// Each non-physical damage type maps to the enchant of the same name. Physical has no
        /// enchant, so it falls to the default and returns EnchantType.NULL, which the weapon
        /// methods treat as "not enchanted".
        /// </summary>
        public static EnchantType GetEnchant(this DamageType damage)
        {
            switch (damage)
            {
                default: return EnchantType.NULL;
                case DamageType.Lightning: return EnchantType.Lightning;
                case DamageType.Fire: return EnchantType.Fire;
                case DamageType.Frost: return EnchantType.Frost;
                case DamageType.Poison: return EnchantType.Poison;
                case DamageType.Disease: return EnchantType.Disease;
                case DamageType.Holy: return EnchantType.Holy;
            }
        }

        /// <summary>
        /// Only Fist, Wand, Staff, Fetish, Brarator, Talisman and Flask have enchant-specific
        /// names. For all other types the enchant is ignored in the name, so a Fire Dagger is still
        /// named "Dagger".
        /// </summary>
        public static string GetName(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                default: return "NULL";
                // For enchantable names the prefix words are Voltic for Lightning, Flame for Fire,
                // Venom for Poison and Ichor for Disease, while Frost and Holy keep their own
                // names. EnchantType.NULL or any unlisted enchant falls to the inner default and
                // gives the bare weapon name.
                case WeaponType.Fist: switch (enchant)
                    {
                        default: return "Fist";
                        case EnchantType.Lightning: return "Voltic Fist";
                        case EnchantType.Fire: return "Flame Fist";
                        case EnchantType.Frost: return "Frost Fist";
                        case EnchantType.Poison: return "Venom Fist";
                        case EnchantType.Disease: return "Ichor Fist";
                        case EnchantType.Holy: return "Holy Fist";
                    }
                case WeaponType.Dagger: return "Dagger";
                case WeaponType.Rapier: return "Rapier";
                case WeaponType.Spear: return "Spear";
                case WeaponType.Lance: return "Lance";
                case WeaponType.Dart: return "Dart";
                case WeaponType.Shortbow: return "Shortbow";
                case WeaponType.Javelin: return "Javelin";
                case WeaponType.Crossbow: return "Crossbow";
                case WeaponType.Longbow: return "Longbow";
                case WeaponType.Greatbow: return "Greatbow";
                case WeaponType.Clawfist: return "Clawfist";
                case WeaponType.Shortsword: return "Shortsword";
                case WeaponType.Handaxe: return "Handaxe";
                case WeaponType.Halberd: return "Halberd";
                case WeaponType.Katana: return "Katana";
                case WeaponType.Longsword: return "Longsword";
                case WeaponType.Battleaxe: return "Battleaxe";
                case WeaponType.Greatsword: return "Greatsword";
                case WeaponType.ThrowingKnife: return "Throwing Knife";
                case WeaponType.ThrowingAxe: return "Throwing Axe";
                case WeaponType.Knuckleduster: return "Knuckleduster";
                case WeaponType.Club: return "Club";
                case WeaponType.Quarterstaff: return "Quarterstaff";
                case WeaponType.Mace: return "Mace";
                case WeaponType.Blackjack: return "Blackjack";
                case WeaponType.Morningstar: return "Morningstar";
                case WeaponType.Hammer: return "Hammer";
                case WeaponType.Maul: return "Maul";
                case WeaponType.Sling: return "Sling";
                case WeaponType.Arbalest: return "Arbalest";
                // The Wand, Staff, Fetish, Brarator, Talisman and Flask cases repeat the Fist
                // pattern exactly. Only the noun changes.
                case WeaponType.Wand: switch (enchant)
                    {
                        default: return "Wand";
                        case EnchantType.Lightning: return "Voltic Wand";
                        case EnchantType.Fire: return "Flame Wand";
                        case EnchantType.Frost: return "Frost Wand";
                        case EnchantType.Poison: return "Venom Wand";
                        case EnchantType.Disease: return "Ichor Wand";
                        case EnchantType.Holy: return "Holy Wand";
                    }
                case WeaponType.Staff: switch (enchant)
                    {
                        default: return "Staff";
                        case EnchantType.Lightning: return "Voltic Staff";
                        case EnchantType.Fire: return "Flame Staff";
                        case EnchantType.Frost: return "Frost Staff";
                        case EnchantType.Poison: return "Venom Staff";
                        case EnchantType.Disease: return "Ichor Staff";
                        case EnchantType.Holy: return "Holy Staff";
                    }
                case WeaponType.Fetish: switch (enchant)
                    {
                        default: return "Fetish";
                        case EnchantType.Lightning: return "Voltic Fetish";
                        case EnchantType.Fire: return "Flame Fetish";
                        case EnchantType.Frost: return "Frost Fetish";
                        case EnchantType.Poison: return "Venom Fetish";
                        case EnchantType.Disease: return "Ichor Fetish";
                        case EnchantType.Holy: return "Holy Fetish";
                    }
                case WeaponType.Brarator: switch (enchant)
                    {
                        default: return "Brarator";
                        case EnchantType.Lightning: return "Voltic Brarator";
                        case EnchantType.Fire: return "Flame Brarator";
                        case EnchantType.Frost: return "Frost Brarator";
                        case EnchantType.Poison: return "Venom Brarator";
                        case EnchantType.Disease: return "Ichor Brarator";
                        case EnchantType.Holy: return "Holy Brarator";
                    }
                case WeaponType.Talisman: switch (enchant)
                    {
                        default: return "Talisman";
                        case EnchantType.Lightning: return "Voltic Talisman";
                        case EnchantType.Fire: return "Flame Talisman";
                        case EnchantType.Frost: return "Frost Talisman";
                        case EnchantType.Poison: return "Venom Talisman";
                        case EnchantType.Disease: return "Ichor Talisman";
                        case EnchantType.Holy: return "Holy Talisman";
                    }
                case WeaponType.Flask: switch (enchant)
                    {
                        default: return "Flask";
                        case EnchantType.Lightning: return "Voltic Flask";
                        case EnchantType.Fire: return "Flame Flask";
                        case EnchantType.Frost: return "Frost Flask";
                        case EnchantType.Poison: return "Venom Flask";
                        case EnchantType.Disease: return "Ichor Flask";
                        case EnchantType.Holy: return "Holy Flask";
                    }
                // Shields and the two defensive offhands have fixed names with no enchant
                // variants.
                case WeaponType.Buckler: return "Buckler";
                case WeaponType.KiteShield: return "Kite Shield";
                case WeaponType.WallShield: return "Wall Shield";
                case WeaponType.ParryDagger: return "Parry Dagger";
                case WeaponType.Bracer: return "Bracer";
            }
        }
        /// <summary>
        /// Picks a category from five flags, checked in priority order: healing first, then magic,
        /// then physical. A Holy Wand is therefore a healing weapon even though it also uses the
        /// magic stat. Fetish with Holy goes to OH_HealingOffhand, Wand with Fire to
        /// OH_RangedMagic, and Longsword with no enchant to OH_MeleeWeapon.
        /// </summary>
        public static WeaponCategory GetWeaponCategory(this WeaponType type, EnchantType enchant)
        {
            // All flags are computed up front, so a weapon type with no case in a predicate simply
            // reads false there and never throws in this method.
            bool healing = type.CanHeal(enchant);
            bool ranged = type.IsRanged();
            bool offhand = type.IsOffhand();
            bool twoHanded = type.IsTwoHanded();
            bool magic = type.UsesMagicStat();
            // Healing only happens for the seven CanHeal types with a Holy enchant. Staff with
            // Holy is ranged and two-handed, so it gives TH_RangedHealing. Fist or Flask with Holy
            // is neither ranged nor offhand nor two-handed, so it gives OH_Healing.
            if (healing)
            {
                if (ranged) return twoHanded ? WeaponCategory.TH_RangedHealing : WeaponCategory.OH_RangedHealing;
                else if (offhand) return WeaponCategory.OH_HealingOffhand;
                else return twoHanded ? WeaponCategory.TH_Healing : WeaponCategory.OH_Healing;
            }
            else if (magic)
            {
                // Only the five magic-stat types reach this branch. Staff and Talisman are
                // two-handed, with Staff also ranged, so Staff gives TH_RangedMagic and Talisman
                // gives TH_MagicWeapon. Fetish and Brarator are offhand and give OH_MagicOffhand.
                if (ranged) return twoHanded ? WeaponCategory.TH_RangedMagic : WeaponCategory.OH_RangedMagic;
                else if (offhand) return WeaponCategory.OH_MagicOffhand;
                else return twoHanded ? WeaponCategory.TH_MagicWeapon : WeaponCategory.OH_MagicWeapon;
            }
            else
            {
                // This branch handles everything that neither heals nor uses the magic stat,
                // including Fist and Flask without Holy. A Flask with Fire is not ranged, offhand
                // or two-handed, so it ends as OH_MeleeWeapon.
                switch (type)
                {
                    default:
                        // Ordinary weapons are split by hands and then by range. Greatbow is
                        // two-handed and ranged, so it gives TH_RangedWeapon. Dart is one-handed
                        // and ranged, so it gives OH_RangedWeapon.
                        if (twoHanded) return ranged ? WeaponCategory.TH_RangedWeapon : WeaponCategory.TH_MeleeWeapon;
                        else return ranged ? WeaponCategory.OH_RangedWeapon : WeaponCategory.OH_MeleeWeapon;
                    // These explicit cases keep the defensive offhands and shields out of the hand
                    // and range split above. Without them a Buckler would come out as
                    // OH_MeleeWeapon.
                    case WeaponType.ParryDagger:
                    case WeaponType.Bracer:
                        return WeaponCategory.OH_DefenseOffhand;
                    case WeaponType.Buckler:
                    case WeaponType.KiteShield:
                    case WeaponType.WallShield:
                        return WeaponCategory.Shield;
                }
            }
        }
        /// <summary>
        /// A coarser classification than GetWeaponCategory, tested in a fixed order: healing, then
        /// magic stat, then ranged, then shield. A Fire Wand is MagicWeapon, not RangedWeapon,
        /// because the magic test comes first. ParryDagger, Bracer and an unenchanted Flask all end
        /// as MeleeWeapon.
        /// </summary>
        public static ItemCategory GetItemCategory(this WeaponType type, EnchantType enchant)
        {
            if (type.CanHeal(enchant)) return ItemCategory.HealingWeapon;
            else if (type.UsesMagicStat()) return ItemCategory.MagicWeapon;
            else if (type.IsRanged()) return ItemCategory.RangedWeapon;
            else return type.IsShield() ? ItemCategory.Shield : ItemCategory.MeleeWeapon;
        }

        /// <summary>
        /// Adds a per-weapon base to the rarity's numeric value. If (int)rarity is 3, WallShield
        /// gives 11 + 3 = 14, Buckler 6 and Fist 3. Weapons not listed get 0 whatever their rarity.
        /// </summary>
        public static int GetGuardBonus(this WeaponType weapon, RarityType rarity)
        {
            switch (weapon)
            {
                default: return 0;
                case WeaponType.Fist: return (int)rarity;
                case WeaponType.Quarterstaff: case WeaponType.ParryDagger: return 2 + (int)rarity;
                case WeaponType.Fetish: case WeaponType.Brarator: case WeaponType.Bracer: return 1 + (int)rarity;
                case WeaponType.Buckler: return 3 + (int)rarity;
                case WeaponType.KiteShield: return 5 + (int)rarity;
                case WeaponType.WallShield: return 11 + (int)rarity;
            }
        }
        /// <summary>
        /// Only Holy-enchanted magic weapons, plus Flask, give a rest bonus. Any other enchant, or
        /// any other weapon type, gives 0.
        /// </summary>
        public static int GetRestBonus(this WeaponType weapon, EnchantType enchant, RarityType rarity)
        {
            switch (weapon)
            {
                default: return 0;
                case WeaponType.Wand: case WeaponType.Flask:
                case WeaponType.Fetish: case WeaponType.Brarator:
                    return (enchant == EnchantType.Holy) ? (1 + (int)rarity / 2) : 0;
                case WeaponType.Staff: case WeaponType.Talisman:
                    return (enchant == EnchantType.Holy) ? (2 + (int)rarity) : 0;
            }
        }
        /// <summary>
        /// These seven types are the offhand weapons. GetWeaponCategory uses the flag to choose the
        /// offhand categories, and GetMaxDamage uses it for the offhand damage cut.
        /// </summary>
        public static bool IsOffhand(this WeaponType weapon)
        {
            switch (weapon)
            {
                default: return false;
                case WeaponType.Fetish: case WeaponType.Brarator:
                case WeaponType.ParryDagger: case WeaponType.Bracer:
                case WeaponType.Buckler: case WeaponType.KiteShield: case WeaponType.WallShield:
                    return true;
            }
        }
        /// <summary>
        /// Only the three shield types. CanDualWield and GetItemCategory both rely on this list.
        /// </summary>
        public static bool IsShield(this WeaponType weapon)
        {
            switch (weapon)
            {
                default: return false;
                case WeaponType.Buckler: case WeaponType.KiteShield: case WeaponType.WallShield: return true;
            }
        }
        /// <summary>
        /// Healing needs both a healer-capable type and the Holy enchant. A Holy Longsword cannot
        /// heal, and a Fire Staff cannot heal either.
        /// </summary>
        public static bool CanHeal(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                case WeaponType.Fist: case WeaponType.Wand: case WeaponType.Staff: case WeaponType.Flask:
                case WeaponType.Fetish: case WeaponType.Talisman: case WeaponType.Brarator:
                    return enchant == EnchantType.Holy;
                default: return false;
            }
        }
        /// <summary>
        /// Uses the same weapon list as CanHeal, but keyed on Lightning instead of Holy, so no
        /// weapon can both heal and haste.
        /// </summary>
        public static bool CanHaste(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                case WeaponType.Fist: case WeaponType.Wand: case WeaponType.Staff: case WeaponType.Flask:
                case WeaponType.Fetish: case WeaponType.Talisman: case WeaponType.Brarator:
                    return enchant == EnchantType.Lightning;
                default: return false;
            }
        }
        /// <summary>
        /// True when an enchant is present on a weapon that does not need one. A Fire Fist or Fire
        /// Flask gives true, a Fire Wand gives false, and any weapon with EnchantType.NULL gives
        /// false.
        /// </summary>
        public static bool IsSpecialConfiguration(this WeaponType weapon, EnchantType enchant)
        {
            return (enchant != EnchantType.NULL) && !weapon.RequiresEnchant();
        }
        /// <summary>
        /// The same five types as UsesMagicStat. These are also the types whose GetAttackSpeed
        /// cases throw for an unlisted enchant, whereas Flask and Fist, which are not listed here,
        /// still work with EnchantType.NULL.
        /// </summary>
        public static bool RequiresEnchant(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Wand: case WeaponType.Staff:
                case WeaponType.Fetish: case WeaponType.Talisman: case WeaponType.Brarator:
                    return true;
                default: return false;
            }
        }
        /// <summary>
        /// Gates the magic branch in GetWeaponCategory, GetItemCategory and GetMaxDPS. Flask and
        /// Fist are not listed, so even with a Holy or elemental enchant they use the physical
        /// damage table.
        /// </summary>
        public static bool UsesMagicStat(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Wand: case WeaponType.Staff:
                case WeaponType.Fetish: case WeaponType.Talisman: case WeaponType.Brarator:
                    return true;
                default: return false;
            }
        }
        /// <summary>
        /// Ranged weapons and healing setups cannot dash. Wand is ranged, so it always gives false.
        /// Fetish gives false with Holy and true with Fire.
        /// </summary>
        public static bool CanCombatDash(this WeaponType weapon, EnchantType enchant)
        {
            return !weapon.IsRanged() && !weapon.CanHeal(enchant);
        }
        /// <summary>
        /// Two-handed weapons and shields are excluded. Fetish, Brarator, ParryDagger and Bracer
        /// are offhand but one-handed, so they give true.
        /// </summary>
        public static bool CanDualWield(this WeaponType weapon)
        {
            return !weapon.IsTwoHanded() && !weapon.IsShield();
        }
        /// <summary>
        /// Four melee types reach two tiles. All of them except Lance are also two-handed in
        /// IsTwoHanded.
        /// </summary>
        public static bool IsTwoTileRange(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Quarterstaff: case WeaponType.Spear: case WeaponType.Halberd: case WeaponType.Lance: return true;
                default: return false;
            }
        }
        /// <summary>
        /// The listed weapons sit in three base tiers of 1, 2 and 3, and Poison or Frost raises the
        /// bonus by one. Dagger with Frost gives 4 and Club with no enchant gives 2. An unlisted
        /// weapon such as Longsword gives 0, or 1 with Poison.
        /// </summary>
        public static int GetStunBonus(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                default:
                    // The default branch also catches Wand, Staff and the other magic types, so
                    // their stun depends only on a Poison or Frost enchant.
                    return (enchant == EnchantType.Poison || enchant == EnchantType.Frost) ? 1 : 0;
                case WeaponType.Fist: case WeaponType.Clawfist: case WeaponType.Knuckleduster: case WeaponType.Mace: case WeaponType.Blackjack: case WeaponType.Morningstar: case WeaponType.Longbow: case WeaponType.Crossbow: case WeaponType.WallShield:
                    return (enchant == EnchantType.Poison || enchant == EnchantType.Frost) ? 2 : 1;
                case WeaponType.Club: case WeaponType.Quarterstaff: case WeaponType.Hammer: case WeaponType.ThrowingKnife: case WeaponType.ThrowingAxe: case WeaponType.Javelin: case WeaponType.Arbalest:
                    return (enchant == EnchantType.Poison || enchant == EnchantType.Frost) ? 3 : 2;
                case WeaponType.Dagger: case WeaponType.Spear: case WeaponType.Sling: case WeaponType.Dart:
                    return (enchant == EnchantType.Poison || enchant == EnchantType.Frost) ? 4 : 3;
                // Flask ignores the tier pattern. Lightning and Fire give 1, Frost 2, Poison 3,
                // and Holy, Disease or no enchant give 0.
                case WeaponType.Flask:
                    switch (enchant)
                    {
                        default: return 0;
                        case EnchantType.Lightning: case EnchantType.Fire: return 1;
                        case EnchantType.Frost: return 2;
                        case EnchantType.Poison: return 3;
                    }
            }
        }
        /// <summary>
        /// Only Greatbow and the three shields can knock back. Every other type, including unlisted
        /// ones, gives false.
        /// </summary>
        public static bool CanKnockback(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Greatbow: case WeaponType.Buckler: case WeaponType.KiteShield: case WeaponType.WallShield: return true;
                default: return false;
            }
        }
        /// <summary>
        /// Wand and Staff count as ranged. Fetish, Talisman, Brarator and Flask do not, which
        /// affects both categories and base damage.
        /// </summary>
        public static bool IsRanged(this WeaponType weapon)
        {
            switch (weapon)
            {
                default: return false;
                // Thrown weapons count as ranged here as well as bows and crossbows, so Javelin
                // and ThrowingAxe pick the ranged rows in GetMaxDPS.
                case WeaponType.Sling: case WeaponType.Dart: case WeaponType.ThrowingKnife: case WeaponType.ThrowingAxe:
                case WeaponType.Javelin: case WeaponType.Shortbow: case WeaponType.Longbow: case WeaponType.Greatbow:
                case WeaponType.Crossbow: case WeaponType.Arbalest:
                case WeaponType.Wand: case WeaponType.Staff:
                    return true;
            }
        }
        /// <summary>
        /// All three volley weapons are also ranged. GetMaxDamage takes 0.07 off the multiplier for
        /// each of them.
        /// </summary>
        public static bool CanVolley(this WeaponType weapon)
        {
            switch (weapon)
            {
                case WeaponType.Sling: case WeaponType.Dart: case WeaponType.Javelin: return true;
                default: return false;
            }
        }
        /// <summary>
        /// Thrown weapons other than Sling. This list overlaps CanVolley on Dart and Javelin.
        /// </summary>
        public static bool CanPointBlank(this WeaponType weapon)
        {
            switch (weapon)
            {
                default: return false;
                case WeaponType.Dart: case WeaponType.ThrowingKnife: case WeaponType.ThrowingAxe: case WeaponType.Javelin: return true;
            }
        }
        /// <summary>
        /// Staff and Talisman are two-handed, but Wand, Fetish and Brarator are not. Javelin is
        /// the only thrown weapon that takes both hands.
        /// </summary>
        public static bool IsTwoHanded(this WeaponType weapon)
        {
            switch (weapon)
            {
                // This list decides the TH_ categories and the two-handed rows in GetMaxDPS.
                // Katana and Lance are not both here: Katana is two-handed and Lance is not.
                case WeaponType.Quarterstaff: case WeaponType.Spear: case WeaponType.Halberd: case WeaponType.Katana: case WeaponType.Hammer: case WeaponType.Battleaxe: case WeaponType.Greatsword: case WeaponType.Maul: case WeaponType.Javelin: case WeaponType.Shortbow: case WeaponType.Longbow: case WeaponType.Greatbow: case WeaponType.Arbalest: case WeaponType.Staff: case WeaponType.Talisman:
                    return true;
                default: return false;
            }
        }
        /// <summary>
        /// The result is DPS × multiplier × attack speed, rounded. For Longsword at level 10 with a
        /// rarity value of 2 and no enchant, the multiplier is 0.58 + 0.40 + 0.05 = 1.03, the DPS
        /// is 43.6 and the speed is 8. That gives 43.6 × 1.03 × 8 ≈ 359.26, rounded to 359.
        /// </summary>
        public static int GetMaxDamage(this WeaponType weapon, RarityType rarity, int level, EnchantType enchant)
        {
            // The multiplier grows by 0.04 per level and by 0.025 per rarity step. At level 1 with
            // a rarity value of 0 it is 0.62.
            float damageMult = 0.58f + 0.04f * level + 0.025f * (int)rarity;
            // Offhand weapons lose 0.08 from the multiplier, but WallShield is excluded and keeps
            // the full value.
            if (weapon.IsOffhand() && weapon != WeaponType.WallShield) damageMult -= 0.08f;
            // Healing setups lose damage. Two-handed healers such as a Holy Staff or Talisman, and
            // a Holy Fist, lose 0.4, while other one-handed healers lose 0.3. A Holy Staff at
            // level 10 with a rarity value of 2 ends at 0.63 × 43.2 × 11 ≈ 299.38, which rounds to
            // 299.
            if (weapon.CanHeal(enchant))
            {
                if (weapon.IsTwoHanded()) damageMult -= 0.4f;
                else if (weapon != WeaponType.Fist) damageMult -= 0.3f;
                else damageMult -= 0.4f;
            }
            // Sling, Dart and Javelin lose 0.07. This stacks with the other adjustments because
            // each step adjusts the same running multiplier.
            if (weapon.CanVolley()) damageMult -= 0.07f;
            // Fire and Disease add 0.05 to the multiplier for any weapon type, not only the magic
            // ones.
            if (enchant == EnchantType.Fire || enchant == EnchantType.Disease) damageMult += 0.05f;
            // GetAttackSpeed throws for an unlisted weapon type. It also throws for Wand, Staff,
            // Fetish, Brarator or Talisman without a listed enchant, so this method throws in
            // those cases too.
            return (int)Math.Round(GetMaxDPS(weapon, enchant) * damageMult * weapon.GetAttackSpeed(enchant));
        }
        /// <summary>
        /// Picks a base damage-per-second from a table indexed by magic stat, class specificity,
        /// hands and range. Each non-magic setting is a little higher than its magic counterpart,
        /// and each class-specific value is higher than the general one. Longsword, a one-handed
        /// melee weapon that is class specific, gets 43.6.
        /// </summary>
        private static float GetMaxDPS(WeaponType weapon, EnchantType enchant)
        {
            bool notClassSpecific = weapon.IsNotClassSpecific(enchant);
            bool ranged = weapon.IsRanged();
            bool twoHanded = weapon.IsTwoHanded();
            // The magic-stat table is checked first, so Wand, Staff, Fetish, Talisman and
            // Brarator never fall through to the physical values below.
            if (weapon.UsesMagicStat())
            {
                // Fetish is the only magic-stat type IsNotClassSpecific lists. It is neither
                // two-handed nor ranged, so it gets 35.7 here.
                if (notClassSpecific)
                {
                    if (twoHanded) return ranged ? 36.72f : 38.76f;
                    return ranged ? 30.26f : 35.7f;
                }
                if (twoHanded) return ranged ? 43.2f : 45.6f;
                return ranged ? 35.6f : 42f;
            }
            // The physical table for general weapons. Quarterstaff, which is two-handed and melee,
            // gets 40.8, and Sling, which is one-handed and ranged, gets 31.62.
            if (notClassSpecific)
            {
                if (twoHanded) return ranged ? 37.4f : 40.8f;
                return ranged ? 31.62f : 37.06f;
            }
            if (twoHanded) return ranged ? 44f : 48f;
            return ranged ? 37.2f : 43.6f;
        }
        /// <summary>
        /// Weapons in this list use the lower general rows of GetMaxDPS. Any type not listed counts
        /// as class specific.
        /// </summary>
        public static bool IsNotClassSpecific(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                case WeaponType.Fist: case WeaponType.Club: case WeaponType.Quarterstaff: case WeaponType.Shortsword: case WeaponType.Handaxe: case WeaponType.Halberd: case WeaponType.Hammer: case WeaponType.Sling: case WeaponType.ThrowingKnife: case WeaponType.Javelin:
                case WeaponType.Fetish:
                case WeaponType.ParryDagger: case WeaponType.Bracer: case WeaponType.Buckler:
                    return true;
                // An unenchanted Flask counts as general. Any enchant moves it to the
                // class-specific rows, so enchanting a Flask raises its base DPS from 37.06 to
                // 43.6.
                case WeaponType.Flask: return enchant == EnchantType.NULL;
                default: return false;
            }
        }
        /// <summary>
        /// Returns a whole number per weapon that GetMaxDamage multiplies straight into damage. In
        /// the values shown it runs from 3 (Fist, ParryDagger, Lightning Wand) to 14 (WallShield).
        /// Larger numbers therefore scale max damage up.
        /// </summary>
        public static int GetAttackSpeed(this WeaponType weapon, EnchantType enchant)
        {
            switch (weapon)
            {
                // Any weapon type without a case here throws, and GetMaxDamage throws with it.
                default: throw new EnumValueException();
                case WeaponType.Fist: return 3;
                case WeaponType.Knuckleduster: return 3;
                case WeaponType.Clawfist: return 4;
                case WeaponType.Dagger: return 4;
                case WeaponType.Shortbow: return 4;
                // Wand speeds rise in a fixed enchant order: Lightning, Frost, Disease, Poison,
                // Fire, then Holy. Staff, Fetish, Brarator, Flask and Talisman follow the same
                // order from their own starting values.
                case WeaponType.Wand: switch (enchant)
                    {
                        default: throw new EnumValueException();
                        case EnchantType.Lightning: return 3;
                        case EnchantType.Frost: return 4;
                        case EnchantType.Disease: return 5;
                        case EnchantType.Poison: return 6;
                        case EnchantType.Fire: return 7;
                        case EnchantType.Holy: return 8;
                    }
                case WeaponType.Club: return 5;
                case WeaponType.Rapier: return 5;
                case WeaponType.Sling: return 5;
                case WeaponType.ThrowingKnife: return 5;
                case WeaponType.Staff: switch (enchant)
                    {
                        default: throw new EnumValueException();
                        case EnchantType.Lightning: return 6;
                        case EnchantType.Frost: return 7;
                        case EnchantType.Disease: return 8;
                        case EnchantType.Poison: return 9;
                        case EnchantType.Fire: return 10;
                        case EnchantType.Holy: return 11;
                    }
                case WeaponType.Fetish: switch (enchant)
                    {
                        default: throw new EnumValueException();
                        case EnchantType.Lightning: return 3;
                        case EnchantType.Frost: return 4;
                        case EnchantType.Disease: return 5;
                        case EnchantType.Poison: return 6;
                        case EnchantType.Fire: return 7;
                        case EnchantType.Holy: return 8;
                    }
                case WeaponType.Brarator: switch (enchant)
                    {
                        default: throw new EnumValueException();
                        case EnchantType.Lightning: return 5;
                        case EnchantType.Frost: return 6;
                        case EnchantType.Disease: return 7;
                        case EnchantType.Poison: return 8;
                        case EnchantType.Fire: return 9;
                        case EnchantType.Holy: return 10;
                    }
                // Flask is the only enchant-keyed weapon here that does not throw without an
                // enchant. Its default of 11 is higher than any listed Flask enchant value.
                case WeaponType.Flask: switch (enchant)
                    {
                        default: return 11;
                        case EnchantType.Lightning: return 4;
                        case EnchantType.Frost: return 5;
                        case EnchantType.Disease: return 6;
                        case EnchantType.Poison: return 7;
                        case EnchantType.Fire: return 8;
                        case EnchantType.Holy: return 9;
                    }
                case WeaponType.Dart: return 6;
                case WeaponType.Mace: return 6;
                case WeaponType.Shortsword: return 6;
                case WeaponType.Blackjack: return 7;
                case WeaponType.Crossbow: return 7;
                case WeaponType.Katana: return 7;
                case WeaponType.Lance: return 7;
                case WeaponType.Quarterstaff: return 7;
                case WeaponType.ThrowingAxe: return 7;
                case WeaponType.Longbow: return 8;
                case WeaponType.Longsword: return 8;
                case WeaponType.Spear: return 8;
                case WeaponType.Battleaxe: return 9;
                case WeaponType.Hammer: return 9;
                case WeaponType.Javelin: return 9;
                case WeaponType.Handaxe: return 10;
                case WeaponType.Talisman: switch (enchant)
                    {
                        default: throw new EnumValueException();
                        case EnchantType.Lightning: return 7;
                        case EnchantType.Frost: return 8;
                        case EnchantType.Disease: return 9;
                        case EnchantType.Poison: return 10;
                        case EnchantType.Fire: return 11;
                        case EnchantType.Holy: return 12;
                    }
                case WeaponType.Arbalest: return 11;
                case WeaponType.Halberd: return 11;
                case WeaponType.Greatbow: return 12;
                case WeaponType.Morningstar: return 11;
                case WeaponType.Greatsword: return 12;
                case WeaponType.Maul: return 13;
                case WeaponType.Buckler: return 5;
                case WeaponType.KiteShield: return 9;
                case WeaponType.WallShield: return 14;
                case WeaponType.ParryDagger: return 3;
                case WeaponType.Bracer: return 4;
            }
        }
        /// <summary>
        /// Every result keeps a "{0}" placeholder for the caller to fill. Quarterstaff uses the
        /// plain staff icon, while a Staff weapon always gets an enchant-specific icon. Wand and
        /// Staff throw for an unlisted enchant, and an unlisted weapon type throws too.
        /// </summary>
        public static string GetIconFileName(this WeaponType type, EnchantType enchant)
        {
            switch (type)
            {
                default: throw new EnumValueException();
                case WeaponType.Fist: return "icon_weapon_fist{0}.png";
                case WeaponType.Clawfist: return "icon_weapon_clawfist{0}.png";
                case WeaponType.Dagger: return "icon_weapon_dagger{0}.png";
                case WeaponType.Knuckleduster: return "icon_weapon_knuckles{0}.png";
                case WeaponType.Club: return "icon_weapon_club{0}.png";
                case WeaponType.Rapier: return "icon_weapon_rapier{0}.png";
                case WeaponType.Quarterstaff: return "icon_weapon_staff{0}.png";
                case WeaponType.Shortsword: return "icon_weapon_shortsword{0}.png";
                case WeaponType.Spear: return "icon_weapon_spear{0}.png";
                case WeaponType.Mace: return "icon_weapon_mace{0}.png";
                case WeaponType.Blackjack: return "icon_weapon_blackjack{0}.png";
                case WeaponType.Morningstar: return "icon_weapon_morningstar{0}.png";
                case WeaponType.Handaxe: return "icon_weapon_handaxe{0}.png";
                case WeaponType.Halberd: return "icon_weapon_halberd{0}.png";
                case WeaponType.Katana: return "icon_weapon_katana{0}.png";
                case WeaponType.Longsword: return "icon_weapon_longsword{0}.png";
                case WeaponType.Hammer: return "icon_weapon_hammer{0}.png";
                case WeaponType.Battleaxe: return "icon_weapon_battleaxe{0}.png";
                case WeaponType.Lance: return "icon_weapon_lance{0}.png";
                case WeaponType.Greatsword: return "icon_weapon_greatsword{0}.png";
                case WeaponType.Maul: return "icon_weapon_maul{0}.png";
                case WeaponType.Sling: return "icon_weapon_sling{0}.png";
                case WeaponType.Dart: return "icon_weapon_dart{0}.png";
                case WeaponType.ThrowingKnife: return "icon_weapon_throwingknives{0}.png";
                case WeaponType.ThrowingAxe: return "icon_weapon_throwingaxe{0}.png";
                case WeaponType.Javelin: return "icon_weapon_javelin{0}.png";
                case WeaponType.Shortbow: return "icon_weapon_shortbow{0}.png";
                case WeaponType.Longbow: return "icon_weapon_longbow{0}.png";
                case WeaponType.Greatbow: return "icon_weapon_greatbow{0}.png";
                case WeaponType.Crossbow: return "icon_weapon_crossbow{0}.png";
                case WeaponType.Arbalest: return "icon_weapon_arbalest{0}.png";
                case WeaponType.Fetish: return "icon_weapon_fetish{0}.png";
                case WeaponType.Talisman: return "icon_weapon_talisman{0}.png";
                case WeaponType.Brarator: return "icon_weapon_brarator{0}.png";
                case WeaponType.ParryDagger: return "icon_weapon_parry_dagger{0}.png";
                case WeaponType.Bracer: return "icon_weapon_bracer{0}.png";
                case WeaponType.Buckler: return "icon_shield_buckler{0}.png";
                case WeaponType.KiteShield: return "icon_shield_kite{0}.png";
                case WeaponType.WallShield: return "icon_shield_wall{0}.png";
                // An unenchanted Flask, or one with an unlisted enchant, uses the potion2 icon,
                // the same name GetIconFileName returns for the TransmuteFighter consumable.
                case WeaponType.Flask: switch (enchant)
                    {
                        default: return "icon_potion2{0}.png";
                        case EnchantType.Lightning: return "icon_weapon_flask_flame{0}.png";
                        case EnchantType.Fire: return "icon_weapon_flask_voltic{0}.png";
                        case EnchantType.Frost: return "icon_weapon_flask_frost{0}.png";
                        case EnchantType.Poison: return "icon_weapon_flask_ichor{0}.png";
                        case EnchantType.Disease: return "icon_weapon_flask_venom{0}.png";
                        case EnchantType.Holy: return "icon_weapon_flask_life{0}.png";
                    }
                case WeaponType.Wand: switch (enchant)
                    {
                        default: throw new EnumValueException();
                        case EnchantType.Lightning: return "icon_weapon_wand_flame{0}.png";
                        case EnchantType.Fire: return "icon_weapon_wand_voltic{0}.png";
                        case EnchantType.Frost: return "icon_weapon_wand_frost{0}.png";
                        case EnchantType.Poison: return "icon_weapon_wand_ichor{0}.png";
                        case EnchantType.Disease: return "icon_weapon_wand_venom{0}.png";
                        case EnchantType.Holy: return "icon_weapon_wand_life{0}.png";
                    }
                case WeaponType.Staff: switch (enchant)
                    {
                        default: throw new EnumValueException();
                        case EnchantType.Lightning: return "icon_weapon_staff_flame{0}.png";
                        case EnchantType.Fire: return "icon_weapon_staff_voltic{0}.png";
                        case EnchantType.Frost: return "icon_weapon_staff_frost{0}.png";
                        case EnchantType.Poison: return "icon_weapon_staff_ichor{0}.png";
                        case EnchantType.Disease: return "icon_weapon_staff_venom{0}.png";
                        case EnchantType.Holy: return "icon_weapon_staff_life{0}.png";
                    }
            }
        }
    }
}

/*
 * Static lookup tables that turn a fighter's race, class and AI tier into presentation and rules
 * data. This covers the portrait pedestal, the footstep sound, the mana cap, class titles, the
 * icon file template, the default armor, and which armor and weapons a class may use. Most lookups
 * are plain switches that either throw EnumValueException or fall back to false or a default for
 * values they do not list. GetMaxHealMana starts from GetHealerMaxMana, which scales a race base
 * by GetMaxManaPercent, so the three form one chain. The title table is a two-dimensional array
 * filled once by the static constructor through SetName and read by GetName.
 */
using NUtility.Shared;
using ThePit.Logic.Items;

namespace ThePit.Logic.Fighters
{
    public static partial class Extensions
    {
        /// <summary>
        /// Maps each race to one of seven portrait pedestal groups, independent of fighter class or
        /// AI tier. Golems and elementals are split by variant rather than grouped: GolemMarble
        /// lands in Good, GolemFlesh in Evil and GolemVenom in Nature. A race value with no case
        /// label reaches the default and throws EnumValueException, so a RaceType member added
        /// without a case here makes every portrait lookup for it fail.
        /// </summary>
        public static FighterPortraitPedestal GetDefaultPedestal(this RaceType race)
        {
            switch (race)
            {
                // The default label is written first, but C# takes it only when no case matches,
                // so its position does not change which races map where; the same holds for every
                // switch in this file.
                default: throw new EnumValueException();

                // Good
                case RaceType.Human:
                case RaceType.Dwarf:
                case RaceType.Halfling:
                case RaceType.GolemMarble:
                    return FighterPortraitPedestal.Good;

                // Battle
                case RaceType.GiantHill:
                case RaceType.TrollForest:
                case RaceType.TrollCave:
                case RaceType.Barbarian:
                case RaceType.DarkElf:
                case RaceType.Gnome:
                case RaceType.Drooge:
                case RaceType.Goblin:
                case RaceType.Hobgoblin:
                case RaceType.Krolv:
                case RaceType.Kobold:
                case RaceType.Ogre:
                case RaceType.Hissling:
                case RaceType.Dragonite:
                case RaceType.Orc:
                case RaceType.Vultare:
                case RaceType.Minotaur:
                case RaceType.Cyclops:
                    return FighterPortraitPedestal.Battle;

                // Evil
                case RaceType.Succubus:
                case RaceType.Zombie:
                case RaceType.Ghoul:
                case RaceType.Wight:
                case RaceType.Mummy:
                case RaceType.Skeleton:
                case RaceType.Lich:
                case RaceType.Cultist:
                case RaceType.Vampire:
                case RaceType.Werewolf:
                case RaceType.ElementalPoison:
                case RaceType.ElementalDisease:
                case RaceType.GolemFlesh:
                    return FighterPortraitPedestal.Evil;

                // Nature
                case RaceType.Nymph:
                // Stone giants and trolls, the earth elemental and golem, and the venom golem
                // share Nature with the elves, Nymph and Huppopotamus.
                case RaceType.GiantStone:
                case RaceType.TrollStone:
                case RaceType.HighElf:
                case RaceType.WoodElf:
                case RaceType.ElementalEarth:
                case RaceType.GolemEarth:
                case RaceType.GolemVenom:
                case RaceType.Huppopotamus:
                    return FighterPortraitPedestal.Nature;

                // Fire
                case RaceType.Reaper:
                case RaceType.Imp:
                case RaceType.Homunculus:
                case RaceType.Gargoyle:
                case RaceType.Demon:
                case RaceType.Gorgon:
                case RaceType.GiantFire:
                case RaceType.TrollFire:
                case RaceType.ElementalFire:
                case RaceType.GolemFire:
                    return FighterPortraitPedestal.Fire;

                // Lightning
                case RaceType.GiantStorm:
                // Lightning and Ice are the smallest groups, each holding only the matching giant,
                // troll, elemental and golem variant.
                case RaceType.TrollStorm:
                case RaceType.ElementalLightning:
                case RaceType.GolemStorm:
                    return FighterPortraitPedestal.Lightning;

                // Ice
                case RaceType.GiantFrost:
                case RaceType.TrollIce:
                case RaceType.ElementalCold:
                case RaceType.GolemIce:
                    return FighterPortraitPedestal.Ice;
            }
        }
        /// <summary>
        /// Resolves a footstep category in three tiers: AI tier first, then a fixed per-race sound,
        /// then armor weight for races that have no sound of their own. Races listed with break and
        /// races with no case label at all, such as Goblin or Orc, both continue to the armor check
        /// at the end, so the two are equivalent here.
        /// </summary>
        public static RaceFootstepType GetFootstep(this RaceType race, ArmorType armor, FighterAiType aiType)
        {
            // Any aiType at or after Deity in FighterAiType's numeric order returns Massive before
            // race or armor is looked at, so a Deity-tier Human in Cloth still gets Massive.
            if (aiType >= FighterAiType.Deity) { return RaceFootstepType.Massive; }

            // There is no default branch: an unlisted race does not throw here, unlike
            // GetDefaultPedestal, and simply falls through to the armor rule.
            switch (race)
            {
                // Human
                case RaceType.Nymph: break;
                case RaceType.Succubus: break;
                case RaceType.Zombie: break;
                case RaceType.Ghoul: break;
                case RaceType.Wight: break;
                case RaceType.Mummy: break;
                case RaceType.Lich: break;
                case RaceType.Human: break;
                case RaceType.Cultist: break;
                case RaceType.Barbarian: break;
                case RaceType.Dwarf: break;
                case RaceType.Halfling: break;
                case RaceType.DarkElf: break;
                case RaceType.HighElf: break;
                case RaceType.WoodElf: break;
                case RaceType.Gnome: break;

                // Demon
                case RaceType.Reaper: return
                    RaceFootstepType.Demon;
                case RaceType.Demon: return
                    RaceFootstepType.Demon;

                // Clicking
                case RaceType.Imp: return
                    RaceFootstepType.Clicking;
                case RaceType.Homunculus: return
                    RaceFootstepType.Clicking;
                case RaceType.Gargoyle: return
                    RaceFootstepType.Clicking;

                // Skeleton
                case RaceType.Skeleton: return
                    RaceFootstepType.Skeleton;

                // Massive
                case RaceType.Gorgon: return
                    RaceFootstepType.Giant;
                // Giants, trolls, Ogre, Gorgon, Huppopotamus and, further down, Minotaur and
                // Cyclops all return Giant. This is a different value from the Massive result that
                // the Deity check above returns.
                case RaceType.GiantFrost: return
                    RaceFootstepType.Giant;
                case RaceType.GiantFire: return
                    RaceFootstepType.Giant;
                case RaceType.GiantStone: return
                    RaceFootstepType.Giant;
                case RaceType.GiantStorm: return
                    RaceFootstepType.Giant;
                case RaceType.GiantHill: return
                    RaceFootstepType.Giant;
                case RaceType.TrollIce: return
                    RaceFootstepType.Giant;
                case RaceType.TrollFire: return
                    RaceFootstepType.Giant;
                case RaceType.TrollStone: return
                    RaceFootstepType.Giant;
                case RaceType.TrollStorm: return
                    RaceFootstepType.Giant;
                case RaceType.TrollForest: return
                    RaceFootstepType.Giant;
                case RaceType.TrollCave: return
                    RaceFootstepType.Giant;
                case RaceType.Ogre: return
                    RaceFootstepType.Giant;
                case RaceType.Huppopotamus: return
                    RaceFootstepType.Giant;

                // Vampire
                case RaceType.Vampire: return
                    RaceFootstepType.Vampire;

                // Massive
                case RaceType.Minotaur: return
                    RaceFootstepType.Giant;
                case RaceType.Cyclops: return
                    RaceFootstepType.Giant;

                // Human Flat
                case RaceType.ElementalEarth: break;
                case RaceType.ElementalFire: break;
                case RaceType.ElementalPoison: break;
                case RaceType.ElementalDisease: break;
                case RaceType.ElementalLightning: break;
                case RaceType.ElementalCold: break;

                // Heavy
                case RaceType.GolemEarth: return
                    RaceFootstepType.Golem;
                // Every golem variant returns Golem whatever armor it wears.
                case RaceType.GolemFire: return
                    RaceFootstepType.Golem;
                case RaceType.GolemStorm: return
                    RaceFootstepType.Golem;
                case RaceType.GolemIce: return
                    RaceFootstepType.Golem;
                case RaceType.GolemVenom: return
                    RaceFootstepType.Golem;
                case RaceType.GolemMarble: return
                    RaceFootstepType.Golem;
                case RaceType.GolemFlesh: return
                    RaceFootstepType.Golem;
            }
            // The comparison uses ArmorType's numeric order: Mail and any armor value declared
            // after it give HumanHeavy, and every lower value gives HumanLight. Example: a Goblin,
            // which has no case label, below Deity AI and wearing Mail reaches this line and
            // returns HumanHeavy.
            if (armor >= ArmorType.Mail) { return RaceFootstepType.HumanHeavy; }
            return RaceFootstepType.HumanLight;
        }

        /// <summary>
        /// Returns a race base of 160, 165 or 170 scaled by the class percentage from
        /// GetMaxManaPercent. The integer math multiplies before dividing, so small percentages are
        /// not lost to early truncation. Examples: a Human Mage below Officer gets 165 * 6 / 100 =
        /// 9; a Skeleton Rogue gets 160 * 4 / 100 = 6 (6.4 truncated); a golem Healer gets 170 *
        /// 100 / 100 = 170. It is called for every class, not only healers, and GetMaxHealMana
        /// builds on its result.
        /// </summary>
        public static int GetHealerMaxMana(this RaceType race, FighterType fighter, FighterAiType aiType)
        {
            switch (race)
            {
                // The race switch decides first, so an unlisted race throws here before
                // GetMaxManaPercent runs, even when the fighter type would also be invalid.
                default: throw new EnumValueException();

                // Skeleton, Lich and DarkElf use the lowest base, 160.
                case RaceType.Skeleton: return 160 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Lich: return 160 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.DarkElf: return 160 * GetMaxManaPercent(fighter, aiType) / 100;

                // Cultist, all seven golems and Huppopotamus use the highest base, 170; a Cultist
                // Archer below Officer gets 170 * 3 / 100 = 5.
                case RaceType.Cultist: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GolemEarth: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GolemFire: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GolemStorm: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GolemIce: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GolemVenom: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GolemMarble: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GolemFlesh: return 170 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Huppopotamus: return 170 * GetMaxManaPercent(fighter, aiType) / 100;

                // Every remaining race uses 165; a Reaper Warrior below Officer gets 165 * 2 / 100
                // = 3 (3.3 truncated).
                case RaceType.Reaper: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Imp: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Homunculus: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Gargoyle: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Demon: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Gorgon: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Nymph: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Succubus: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Zombie: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Ghoul: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Wight: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Mummy: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GiantFrost: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GiantFire: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GiantStone: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GiantStorm: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.GiantHill: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.TrollIce: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.TrollFire: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.TrollStone: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.TrollStorm: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.TrollForest: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.TrollCave: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Human: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Barbarian: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Dwarf: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Halfling: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.HighElf: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.WoodElf: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Gnome: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Vampire: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Drooge: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Goblin: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Hobgoblin: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Krolv: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Kobold: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Ogre: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Hissling: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Dragonite: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Orc: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Werewolf: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Vultare: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Minotaur: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.Cyclops: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.ElementalEarth: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.ElementalFire: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.ElementalPoison: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.ElementalDisease: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.ElementalLightning: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
                case RaceType.ElementalCold: return 165 * GetMaxManaPercent(fighter, aiType) / 100;
            }
        }
        /// <summary>
        /// Returns the percentage of the race base that a class may hold: 100 for Hero and Healer,
        /// and single digits for the other five classes. GetHealerMaxMana multiplies this result by
        /// its race base and divides by 100, so the value must stay a whole percentage.
        /// </summary>
        private static int GetMaxManaPercent(FighterType fighter, FighterAiType aiType)
        {
            // Officer and any AI tier ordered after it bypass the class table. An Officer Warrior
            // gets 100 rather than 2, and at these tiers an unlisted fighter type does not throw.
            if (aiType >= FighterAiType.Officer) { return 100; }

            switch (fighter)
            {
                // Below Officer, a fighter type with no case label throws EnumValueException.
                default: throw new EnumValueException();

                case FighterType.Hero: return 100;
                // The class percentages rank Mage 6, Paladin 5, Rogue 4, Archer 3 and Warrior 2.
                // With a 160 base a Warrior gets 160 * 2 / 100 = 3 (3.2 truncated).
                case FighterType.Mage: return 6;
                case FighterType.Archer: return 3;
                case FighterType.Rogue: return 4;
                case FighterType.Warrior: return 2;
                case FighterType.Paladin: return 5;
                case FighterType.Healer: return 100;
            }
        }

        /// <summary>
        /// Title table indexed as [fighter, race] by the enums' integer values; SetName writes to
        /// it and GetName reads from it. The readonly modifier fixes only the array reference, not
        /// its cells, and any pair never passed to SetName stays null.
        /// </summary>
        private static readonly string[,] _raceFighterNames;

        /// <summary>
        /// Explicit static constructor for the whole partial class. The runtime runs it before the
        /// first access to any static member of Extensions, including the race and trait lookups in
        /// the other partial files. An exception thrown here, such as an index outside the array,
        /// would therefore surface as a TypeInitializationException from all of them. Every race
        /// block below assigns all seven fighter types; a repeated SetName for the same pair would
        /// overwrite the earlier title.
        /// </summary>
        static Extensions()
        {
            // Each dimension gets one slot more than the matching PitConstants count, so an enum
            // member whose integer value equals that count still fits. An integer value above it
            // throws IndexOutOfRangeException in SetName or GetName.
            _raceFighterNames = new string[PitConstants.FighterTypes.Length + 1, PitConstants.RaceTypes.Length + 1];

            // Reaper
            SetName(FighterType.Hero, RaceType.Reaper, "Hero");
            // Every race maps Hero to the plain title "Hero"; only the other six classes get
            // race-specific titles.
            SetName(FighterType.Mage, RaceType.Reaper, "Ruiner");
            SetName(FighterType.Archer, RaceType.Reaper, "Hunter");
            SetName(FighterType.Rogue, RaceType.Reaper, "Corsair");
            SetName(FighterType.Warrior, RaceType.Reaper, "Veteran");
            SetName(FighterType.Paladin, RaceType.Reaper, "Zealot");
            SetName(FighterType.Healer, RaceType.Reaper, "Apostate");
            // Imp
            SetName(FighterType.Hero, RaceType.Imp, "Hero");
            SetName(FighterType.Mage, RaceType.Imp, "Meddler");
            SetName(FighterType.Archer, RaceType.Imp, "Archer");
            SetName(FighterType.Rogue, RaceType.Imp, "Rascal");
            SetName(FighterType.Warrior, RaceType.Imp, "Bully");
            SetName(FighterType.Paladin, RaceType.Imp, "Knight");
            SetName(FighterType.Healer, RaceType.Imp, "Mender");
            // Homunculus
            SetName(FighterType.Hero, RaceType.Homunculus, "Hero");
            SetName(FighterType.Mage, RaceType.Homunculus, "Meddler");
            SetName(FighterType.Archer, RaceType.Homunculus, "Archer");
            SetName(FighterType.Rogue, RaceType.Homunculus, "Scamp");
            SetName(FighterType.Warrior, RaceType.Homunculus, "Bully");
            SetName(FighterType.Paladin, RaceType.Homunculus, "Knight");
            SetName(FighterType.Healer, RaceType.Homunculus, "Mender");
            // Gargoyle
            SetName(FighterType.Hero, RaceType.Gargoyle, "Hero");
            SetName(FighterType.Mage, RaceType.Gargoyle, "Augur");
            SetName(FighterType.Archer, RaceType.Gargoyle, "Archer");
            SetName(FighterType.Rogue, RaceType.Gargoyle, "Rogue");
            SetName(FighterType.Warrior, RaceType.Gargoyle, "Warrior");
            SetName(FighterType.Paladin, RaceType.Gargoyle, "Knight");
            SetName(FighterType.Healer, RaceType.Gargoyle, "Healer");
            // Demon
            SetName(FighterType.Hero, RaceType.Demon, "Hero");
            SetName(FighterType.Mage, RaceType.Demon, "Diabolist");
            SetName(FighterType.Archer, RaceType.Demon, "Hunter");
            SetName(FighterType.Rogue, RaceType.Demon, "Stalker");
            SetName(FighterType.Warrior, RaceType.Demon, "Invader");
            SetName(FighterType.Paladin, RaceType.Demon, "Zealot");
            SetName(FighterType.Healer, RaceType.Demon, "Apostate");
            // Gorgon
            SetName(FighterType.Hero, RaceType.Gorgon, "Hero");
            SetName(FighterType.Mage, RaceType.Gorgon, "Defiler");
            SetName(FighterType.Archer, RaceType.Gorgon, "Hunter");
            SetName(FighterType.Rogue, RaceType.Gorgon, "Rogue");
            SetName(FighterType.Warrior, RaceType.Gorgon, "Slayer");
            SetName(FighterType.Paladin, RaceType.Gorgon, "Justicar");
            SetName(FighterType.Healer, RaceType.Gorgon, "Healer");
            // Succubus
            SetName(FighterType.Hero, RaceType.Succubus, "Hero");
            SetName(FighterType.Mage, RaceType.Succubus, "Lamia");
            SetName(FighterType.Archer, RaceType.Succubus, "Huntress");
            SetName(FighterType.Rogue, RaceType.Succubus, "Trickster");
            SetName(FighterType.Warrior, RaceType.Succubus, "Duelist");
            SetName(FighterType.Paladin, RaceType.Succubus, "Advocate");
            SetName(FighterType.Healer, RaceType.Succubus, "Empath");
            // Nymph
            SetName(FighterType.Hero, RaceType.Nymph, "Hero");
            SetName(FighterType.Mage, RaceType.Nymph, "Beguiler");
            SetName(FighterType.Archer, RaceType.Nymph, "Warden");
            SetName(FighterType.Rogue, RaceType.Nymph, "Sneak");
            SetName(FighterType.Warrior, RaceType.Nymph, "Sentry");
            SetName(FighterType.Paladin, RaceType.Nymph, "Ascetic");
            SetName(FighterType.Healer, RaceType.Nymph, "Druid");
            // Zombie
            SetName(FighterType.Hero, RaceType.Zombie, "Hero");
            SetName(FighterType.Mage, RaceType.Zombie, "Malignant");
            SetName(FighterType.Archer, RaceType.Zombie, "Archer");
            SetName(FighterType.Rogue, RaceType.Zombie, "Prowler");
            SetName(FighterType.Warrior, RaceType.Zombie, "Soldier");
            SetName(FighterType.Paladin, RaceType.Zombie, "Knight");
            SetName(FighterType.Healer, RaceType.Zombie, "Corpsman");
            // Ghoul
            SetName(FighterType.Hero, RaceType.Ghoul, "Hero");
            SetName(FighterType.Mage, RaceType.Ghoul, "Malignant");
            SetName(FighterType.Archer, RaceType.Ghoul, "Archer");
            SetName(FighterType.Rogue, RaceType.Ghoul, "Rogue");
            SetName(FighterType.Warrior, RaceType.Ghoul, "Warrior");
            SetName(FighterType.Paladin, RaceType.Ghoul, "Knight");
            SetName(FighterType.Healer, RaceType.Ghoul, "Healer");
            // Wight
            SetName(FighterType.Hero, RaceType.Wight, "Hero");
            SetName(FighterType.Mage, RaceType.Wight, "Phantasm");
            SetName(FighterType.Archer, RaceType.Wight, "Archer");
            SetName(FighterType.Rogue, RaceType.Wight, "Rogue");
            SetName(FighterType.Warrior, RaceType.Wight, "Warrior");
            SetName(FighterType.Paladin, RaceType.Wight, "Knight");
            SetName(FighterType.Healer, RaceType.Wight, "Healer");
            // Mummy
            SetName(FighterType.Hero, RaceType.Mummy, "Hero");
            SetName(FighterType.Mage, RaceType.Mummy, "Magus");
            SetName(FighterType.Archer, RaceType.Mummy, "Archer");
            SetName(FighterType.Rogue, RaceType.Mummy, "Rogue");
            SetName(FighterType.Warrior, RaceType.Mummy, "Warrior");
            SetName(FighterType.Paladin, RaceType.Mummy, "Knight");
            SetName(FighterType.Healer, RaceType.Mummy, "Healer");
            // Skeleton
            SetName(FighterType.Hero, RaceType.Skeleton, "Hero");
            SetName(FighterType.Mage, RaceType.Skeleton, "Warlock");
            SetName(FighterType.Archer, RaceType.Skeleton, "Bowman");
            SetName(FighterType.Rogue, RaceType.Skeleton, "Skulldugger");
            SetName(FighterType.Warrior, RaceType.Skeleton, "Trooper");
            SetName(FighterType.Paladin, RaceType.Skeleton, "Knight");
            SetName(FighterType.Healer, RaceType.Skeleton, "Medic");
            // Lich
            SetName(FighterType.Hero, RaceType.Lich, "Hero");
            // Example lookup: FighterType.Mage.GetName(RaceType.Lich) reads cell [Mage, Lich] and
            // returns "Necromancer".
            SetName(FighterType.Mage, RaceType.Lich, "Necromancer");
            SetName(FighterType.Archer, RaceType.Lich, "Deadeye");
            SetName(FighterType.Rogue, RaceType.Lich, "Assassin");
            SetName(FighterType.Warrior, RaceType.Lich, "Ravager");
            SetName(FighterType.Paladin, RaceType.Lich, "Avenger");
            SetName(FighterType.Healer, RaceType.Lich, "Doctor");
            // GiantFrost
            SetName(FighterType.Hero, RaceType.GiantFrost, "Hero");
            // The five giant races differ only in their Mage title; their other five class titles
            // are identical, as are those of the six trolls further down.
            SetName(FighterType.Mage, RaceType.GiantFrost, "Frostcaller");
            SetName(FighterType.Archer, RaceType.GiantFrost, "Strider");
            SetName(FighterType.Rogue, RaceType.GiantFrost, "Bandit");
            SetName(FighterType.Warrior, RaceType.GiantFrost, "Brute");
            SetName(FighterType.Paladin, RaceType.GiantFrost, "Ronin");
            SetName(FighterType.Healer, RaceType.GiantFrost, "Shaman");
            // GiantFire
            SetName(FighterType.Hero, RaceType.GiantFire, "Hero");
            SetName(FighterType.Mage, RaceType.GiantFire, "Flamecaller");
            SetName(FighterType.Archer, RaceType.GiantFire, "Strider");
            SetName(FighterType.Rogue, RaceType.GiantFire, "Bandit");
            SetName(FighterType.Warrior, RaceType.GiantFire, "Brute");
            SetName(FighterType.Paladin, RaceType.GiantFire, "Ronin");
            SetName(FighterType.Healer, RaceType.GiantFire, "Shaman");
            // GiantStone
            SetName(FighterType.Hero, RaceType.GiantStone, "Hero");
            SetName(FighterType.Mage, RaceType.GiantStone, "Stonecaller");
            SetName(FighterType.Archer, RaceType.GiantStone, "Strider");
            SetName(FighterType.Rogue, RaceType.GiantStone, "Bandit");
            SetName(FighterType.Warrior, RaceType.GiantStone, "Brute");
            SetName(FighterType.Paladin, RaceType.GiantStone, "Ronin");
            SetName(FighterType.Healer, RaceType.GiantStone, "Shaman");
            // GiantStorm
            SetName(FighterType.Hero, RaceType.GiantStorm, "Hero");
            SetName(FighterType.Mage, RaceType.GiantStorm, "Thundercaller");
            SetName(FighterType.Archer, RaceType.GiantStorm, "Strider");
            SetName(FighterType.Rogue, RaceType.GiantStorm, "Bandit");
            SetName(FighterType.Warrior, RaceType.GiantStorm, "Brute");
            SetName(FighterType.Paladin, RaceType.GiantStorm, "Ronin");
            SetName(FighterType.Healer, RaceType.GiantStorm, "Shaman");
            // GiantHill
            SetName(FighterType.Hero, RaceType.GiantHill, "Hero");
            SetName(FighterType.Mage, RaceType.GiantHill, "Earthcaller");
            SetName(FighterType.Archer, RaceType.GiantHill, "Strider");
            SetName(FighterType.Rogue, RaceType.GiantHill, "Bandit");
            SetName(FighterType.Warrior, RaceType.GiantHill, "Brute");
            SetName(FighterType.Paladin, RaceType.GiantHill, "Ronin");
            SetName(FighterType.Healer, RaceType.GiantHill, "Shaman");
            // Human
            SetName(FighterType.Hero, RaceType.Human, "Hero");
            // Human titles match the FighterType names one for one, so GetName(Mage, Human)
            // returns "Mage"; most other races substitute their own words.
            SetName(FighterType.Mage, RaceType.Human, "Mage");
            SetName(FighterType.Archer, RaceType.Human, "Archer");
            SetName(FighterType.Rogue, RaceType.Human, "Rogue");
            SetName(FighterType.Warrior, RaceType.Human, "Warrior");
            SetName(FighterType.Paladin, RaceType.Human, "Paladin");
            SetName(FighterType.Healer, RaceType.Human, "Healer");
            // Huppopotamus
            SetName(FighterType.Hero, RaceType.Huppopotamus, "Hero");
            SetName(FighterType.Mage, RaceType.Huppopotamus, "Sorcerer");
            SetName(FighterType.Archer, RaceType.Huppopotamus, "Hunter");
            SetName(FighterType.Rogue, RaceType.Huppopotamus, "Stalker");
            SetName(FighterType.Warrior, RaceType.Huppopotamus, "Berserker");
            SetName(FighterType.Paladin, RaceType.Huppopotamus, "Protector");
            SetName(FighterType.Healer, RaceType.Huppopotamus, "Shaman");
            // Cultist
            SetName(FighterType.Hero, RaceType.Cultist, "Hero");
            SetName(FighterType.Mage, RaceType.Cultist, "Sorcerer");
            SetName(FighterType.Archer, RaceType.Cultist, "Archer");
            SetName(FighterType.Rogue, RaceType.Cultist, "Thief");
            SetName(FighterType.Warrior, RaceType.Cultist, "Warrior");
            SetName(FighterType.Paladin, RaceType.Cultist, "Zealot");
            SetName(FighterType.Healer, RaceType.Cultist, "Cleric");
            // Barbarian
            SetName(FighterType.Hero, RaceType.Barbarian, "Hero");
            SetName(FighterType.Mage, RaceType.Barbarian, "Oracle");
            SetName(FighterType.Archer, RaceType.Barbarian, "Archer");
            SetName(FighterType.Rogue, RaceType.Barbarian, "Brigand");
            SetName(FighterType.Warrior, RaceType.Barbarian, "Warrior");
            SetName(FighterType.Paladin, RaceType.Barbarian, "Crusader");
            SetName(FighterType.Healer, RaceType.Barbarian, "Shamnan");
            // Vampire
            SetName(FighterType.Hero, RaceType.Vampire, "Hero");
            SetName(FighterType.Mage, RaceType.Vampire, "Bloodcaster");
            SetName(FighterType.Archer, RaceType.Vampire, "Marksman");
            SetName(FighterType.Rogue, RaceType.Vampire, "Blackguard");
            SetName(FighterType.Warrior, RaceType.Vampire, "Veteran");
            SetName(FighterType.Paladin, RaceType.Vampire, "Inquisitor");
            SetName(FighterType.Healer, RaceType.Vampire, "Bloodletter");
            // Dwarf
            SetName(FighterType.Hero, RaceType.Dwarf, "Hero");
            SetName(FighterType.Mage, RaceType.Dwarf, "Astronomer");
            SetName(FighterType.Archer, RaceType.Dwarf, "Archer");
            SetName(FighterType.Rogue, RaceType.Dwarf, "Bandit");
            SetName(FighterType.Warrior, RaceType.Dwarf, "Veteran");
            SetName(FighterType.Paladin, RaceType.Dwarf, "Templar");
            SetName(FighterType.Healer, RaceType.Dwarf, "Cleric");
            // Halfling
            SetName(FighterType.Hero, RaceType.Halfling, "Hero");
            SetName(FighterType.Mage, RaceType.Halfling, "Diviner");
            SetName(FighterType.Archer, RaceType.Halfling, "Archer");
            SetName(FighterType.Rogue, RaceType.Halfling, "Thief");
            SetName(FighterType.Warrior, RaceType.Halfling, "Soldier");
            SetName(FighterType.Paladin, RaceType.Halfling, "Paladin");
            SetName(FighterType.Healer, RaceType.Halfling, "Pilgrim");
            // DarkElf
            SetName(FighterType.Hero, RaceType.DarkElf, "Hero");
            SetName(FighterType.Mage, RaceType.DarkElf, "Thaumaturge");
            SetName(FighterType.Archer, RaceType.DarkElf, "Sniper");
            SetName(FighterType.Rogue, RaceType.DarkElf, "Cutthroat");
            SetName(FighterType.Warrior, RaceType.DarkElf, "Dragoon");
            SetName(FighterType.Paladin, RaceType.DarkElf, "Cavalier");
            SetName(FighterType.Healer, RaceType.DarkElf, "Physician");
            // HighElf
            SetName(FighterType.Hero, RaceType.HighElf, "Hero");
            SetName(FighterType.Mage, RaceType.HighElf, "Scribe");
            SetName(FighterType.Archer, RaceType.HighElf, "Sniper");
            SetName(FighterType.Rogue, RaceType.HighElf, "Rake");
            SetName(FighterType.Warrior, RaceType.HighElf, "Sentinel");
            SetName(FighterType.Paladin, RaceType.HighElf, "Herald");
            SetName(FighterType.Healer, RaceType.HighElf, "Surgeon");
            // WoodElf
            SetName(FighterType.Hero, RaceType.WoodElf, "Hero");
            SetName(FighterType.Mage, RaceType.WoodElf, "Seer");
            SetName(FighterType.Archer, RaceType.WoodElf, "Sniper");
            SetName(FighterType.Rogue, RaceType.WoodElf, "Stalker");
            SetName(FighterType.Warrior, RaceType.WoodElf, "Sentry");
            SetName(FighterType.Paladin, RaceType.WoodElf, "Defender");
            SetName(FighterType.Healer, RaceType.WoodElf, "Druid");
            // Gnome
            SetName(FighterType.Hero, RaceType.Gnome, "Hero");
            SetName(FighterType.Mage, RaceType.Gnome, "Wizard");
            SetName(FighterType.Archer, RaceType.Gnome, "Archer");
            SetName(FighterType.Rogue, RaceType.Gnome, "Thief");
            SetName(FighterType.Warrior, RaceType.Gnome, "Soldier");
            SetName(FighterType.Paladin, RaceType.Gnome, "Paladin");
            SetName(FighterType.Healer, RaceType.Gnome, "Pilgrim");
            // Drooge
            SetName(FighterType.Hero, RaceType.Drooge, "Hero");
            SetName(FighterType.Mage, RaceType.Drooge, "Invoker");
            SetName(FighterType.Archer, RaceType.Drooge, "Sniper");
            SetName(FighterType.Rogue, RaceType.Drooge, "Cad");
            SetName(FighterType.Warrior, RaceType.Drooge, "Grunt");
            SetName(FighterType.Paladin, RaceType.Drooge, "Fanatic");
            SetName(FighterType.Healer, RaceType.Drooge, "Shaman");
            // Goblin
            SetName(FighterType.Hero, RaceType.Goblin, "Hero");
            SetName(FighterType.Mage, RaceType.Goblin, "Maniac");
            SetName(FighterType.Archer, RaceType.Goblin, "Archer");
            SetName(FighterType.Rogue, RaceType.Goblin, "Dastard");
            SetName(FighterType.Warrior, RaceType.Goblin, "Grunt");
            SetName(FighterType.Paladin, RaceType.Goblin, "Fanatic");
            SetName(FighterType.Healer, RaceType.Goblin, "Shaman");
            // Hobgoblin
            SetName(FighterType.Hero, RaceType.Hobgoblin, "Hero");
            SetName(FighterType.Mage, RaceType.Hobgoblin, "Harrower");
            SetName(FighterType.Archer, RaceType.Hobgoblin, "Archer");
            SetName(FighterType.Rogue, RaceType.Hobgoblin, "Cur");
            SetName(FighterType.Warrior, RaceType.Hobgoblin, "Grunt");
            SetName(FighterType.Paladin, RaceType.Hobgoblin, "Fanatic");
            SetName(FighterType.Healer, RaceType.Hobgoblin, "Shaman");
            // Krolv
            SetName(FighterType.Hero, RaceType.Krolv, "Hero");
            SetName(FighterType.Mage, RaceType.Krolv, "Disruptor");
            SetName(FighterType.Archer, RaceType.Krolv, "Trapper");
            SetName(FighterType.Rogue, RaceType.Krolv, "Thug");
            SetName(FighterType.Warrior, RaceType.Krolv, "Grunt");
            SetName(FighterType.Paladin, RaceType.Krolv, "Fanatic");
            SetName(FighterType.Healer, RaceType.Krolv, "Healer");
            // Kobold
            SetName(FighterType.Hero, RaceType.Kobold, "Hero");
            SetName(FighterType.Mage, RaceType.Kobold, "Disruptor");
            SetName(FighterType.Archer, RaceType.Kobold, "Trapper");
            SetName(FighterType.Rogue, RaceType.Kobold, "Thug");
            SetName(FighterType.Warrior, RaceType.Kobold, "Grunt");
            SetName(FighterType.Paladin, RaceType.Kobold, "Fanatic");
            SetName(FighterType.Healer, RaceType.Kobold, "Healer");
            // Ogre
            SetName(FighterType.Hero, RaceType.Ogre, "Hero");
            SetName(FighterType.Mage, RaceType.Ogre, "Magus");
            SetName(FighterType.Archer, RaceType.Ogre, "Nomad");
            SetName(FighterType.Rogue, RaceType.Ogre, "Rogue");
            SetName(FighterType.Warrior, RaceType.Ogre, "Brute");
            SetName(FighterType.Paladin, RaceType.Ogre, "Ronin");
            SetName(FighterType.Healer, RaceType.Ogre, "Healer");
            // Hissling
            SetName(FighterType.Hero, RaceType.Hissling, "Hero");
            SetName(FighterType.Mage, RaceType.Hissling, "Evoker");
            SetName(FighterType.Archer, RaceType.Hissling, "Dervish");
            SetName(FighterType.Rogue, RaceType.Hissling, "Prowler");
            SetName(FighterType.Warrior, RaceType.Hissling, "Brawler");
            SetName(FighterType.Paladin, RaceType.Hissling, "Champion");
            SetName(FighterType.Healer, RaceType.Hissling, "Monk");
            // Dragonite
            SetName(FighterType.Hero, RaceType.Dragonite, "Hero");
            SetName(FighterType.Mage, RaceType.Dragonite, "Evoker");
            SetName(FighterType.Archer, RaceType.Dragonite, "Dervish");
            SetName(FighterType.Rogue, RaceType.Dragonite, "Prowler");
            SetName(FighterType.Warrior, RaceType.Dragonite, "Guard");
            SetName(FighterType.Paladin, RaceType.Dragonite, "Justicar");
            SetName(FighterType.Healer, RaceType.Dragonite, "Monk");
            // TrollIce
            SetName(FighterType.Hero, RaceType.TrollIce, "Hero");
            SetName(FighterType.Mage, RaceType.TrollIce, "Magus");
            SetName(FighterType.Archer, RaceType.TrollIce, "Archer");
            SetName(FighterType.Rogue, RaceType.TrollIce, "Rogue");
            SetName(FighterType.Warrior, RaceType.TrollIce, "Brute");
            SetName(FighterType.Paladin, RaceType.TrollIce, "Ronin");
            SetName(FighterType.Healer, RaceType.TrollIce, "Healer");
            // TrollFire
            SetName(FighterType.Hero, RaceType.TrollFire, "Hero");
            SetName(FighterType.Mage, RaceType.TrollFire, "Magus");
            SetName(FighterType.Archer, RaceType.TrollFire, "Archer");
            SetName(FighterType.Rogue, RaceType.TrollFire, "Rogue");
            SetName(FighterType.Warrior, RaceType.TrollFire, "Brute");
            SetName(FighterType.Paladin, RaceType.TrollFire, "Ronin");
            SetName(FighterType.Healer, RaceType.TrollFire, "Healer");
            // TrollStone
            SetName(FighterType.Hero, RaceType.TrollStone, "Hero");
            SetName(FighterType.Mage, RaceType.TrollStone, "Magus");
            SetName(FighterType.Archer, RaceType.TrollStone, "Archer");
            SetName(FighterType.Rogue, RaceType.TrollStone, "Rogue");
            SetName(FighterType.Warrior, RaceType.TrollStone, "Brute");
            SetName(FighterType.Paladin, RaceType.TrollStone, "Ronin");
            SetName(FighterType.Healer, RaceType.TrollStone, "Healer");
            // TrollStorm
            SetName(FighterType.Hero, RaceType.TrollStorm, "Hero");
            SetName(FighterType.Mage, RaceType.TrollStorm, "Magus");
            SetName(FighterType.Archer, RaceType.TrollStorm, "Archer");
            SetName(FighterType.Rogue, RaceType.TrollStorm, "Rogue");
            SetName(FighterType.Warrior, RaceType.TrollStorm, "Brute");
            SetName(FighterType.Paladin, RaceType.TrollStorm, "Ronin");
            SetName(FighterType.Healer, RaceType.TrollStorm, "Healer");
            // TrollForest
            SetName(FighterType.Hero, RaceType.TrollForest, "Hero");
            SetName(FighterType.Mage, RaceType.TrollForest, "Magus");
            SetName(FighterType.Archer, RaceType.TrollForest, "Archer");
            SetName(FighterType.Rogue, RaceType.TrollForest, "Rogue");
            SetName(FighterType.Warrior, RaceType.TrollForest, "Brute");
            SetName(FighterType.Paladin, RaceType.TrollForest, "Ronin");
            SetName(FighterType.Healer, RaceType.TrollForest, "Healer");
            // TrollCave
            SetName(FighterType.Hero, RaceType.TrollCave, "Hero");
            SetName(FighterType.Mage, RaceType.TrollCave, "Magus");
            SetName(FighterType.Archer, RaceType.TrollCave, "Archer");
            SetName(FighterType.Rogue, RaceType.TrollCave, "Rogue");
            SetName(FighterType.Warrior, RaceType.TrollCave, "Brute");
            SetName(FighterType.Paladin, RaceType.TrollCave, "Ronin");
            SetName(FighterType.Healer, RaceType.TrollCave, "Healer");
            // Orc
            SetName(FighterType.Hero, RaceType.Orc, "Hero");
            SetName(FighterType.Mage, RaceType.Orc, "Runecaster");
            SetName(FighterType.Archer, RaceType.Orc, "Marksman");
            SetName(FighterType.Rogue, RaceType.Orc, "Outlaw");
            SetName(FighterType.Warrior, RaceType.Orc, "Berserker");
            SetName(FighterType.Paladin, RaceType.Orc, "Regulator");
            SetName(FighterType.Healer, RaceType.Orc, "Healer");
            // Werewolf
            SetName(FighterType.Hero, RaceType.Werewolf, "Hero");
            SetName(FighterType.Mage, RaceType.Werewolf, "Lunatic");
            SetName(FighterType.Archer, RaceType.Werewolf, "Archer");
            SetName(FighterType.Rogue, RaceType.Werewolf, "Rogue");
            SetName(FighterType.Warrior, RaceType.Werewolf, "Savage");
            SetName(FighterType.Paladin, RaceType.Werewolf, "Knight");
            SetName(FighterType.Healer, RaceType.Werewolf, "Adept");
            // Vultare
            SetName(FighterType.Hero, RaceType.Vultare, "Hero");
            SetName(FighterType.Mage, RaceType.Vultare, "Theurgist");
            SetName(FighterType.Archer, RaceType.Vultare, "Outrider");
            SetName(FighterType.Rogue, RaceType.Vultare, "Pirate");
            SetName(FighterType.Warrior, RaceType.Vultare, "Enforcer");
            SetName(FighterType.Paladin, RaceType.Vultare, "Arbiter");
            SetName(FighterType.Healer, RaceType.Vultare, "Acolyte");
            // Minotaur
            SetName(FighterType.Hero, RaceType.Minotaur, "Hero");
            SetName(FighterType.Mage, RaceType.Minotaur, "Warlock");
            SetName(FighterType.Archer, RaceType.Minotaur, "Nomad");
            SetName(FighterType.Rogue, RaceType.Minotaur, "Rogue");
            SetName(FighterType.Warrior, RaceType.Minotaur, "Savage");
            SetName(FighterType.Paladin, RaceType.Minotaur, "Ronin");
            SetName(FighterType.Healer, RaceType.Minotaur, "Healer");
            // Cyclops
            SetName(FighterType.Hero, RaceType.Cyclops, "Hero");
            SetName(FighterType.Mage, RaceType.Cyclops, "Magus");
            SetName(FighterType.Archer, RaceType.Cyclops, "Nomad");
            SetName(FighterType.Rogue, RaceType.Cyclops, "Rogue");
            SetName(FighterType.Warrior, RaceType.Cyclops, "Brute");
            SetName(FighterType.Paladin, RaceType.Cyclops, "Ronin");
            SetName(FighterType.Healer, RaceType.Cyclops, "Healer");
            // ElementalEarth
            SetName(FighterType.Hero, RaceType.ElementalEarth, "Hero");
            // All six elementals register identical title sets, as do the seven golems below.
            // Changing one of these blocks without the others makes the titles diverge.
            SetName(FighterType.Mage, RaceType.ElementalEarth, "Wraith");
            SetName(FighterType.Archer, RaceType.ElementalEarth, "Locus");
            SetName(FighterType.Rogue, RaceType.ElementalEarth, "Revenant");
            SetName(FighterType.Warrior, RaceType.ElementalEarth, "Eidolon");
            SetName(FighterType.Paladin, RaceType.ElementalEarth, "Incarnate");
            SetName(FighterType.Healer, RaceType.ElementalEarth, "Spirit");
            // ElementalFire
            SetName(FighterType.Hero, RaceType.ElementalFire, "Hero");
            SetName(FighterType.Mage, RaceType.ElementalFire, "Wraith");
            SetName(FighterType.Archer, RaceType.ElementalFire, "Locus");
            SetName(FighterType.Rogue, RaceType.ElementalFire, "Revenant");
            SetName(FighterType.Warrior, RaceType.ElementalFire, "Eidolon");
            SetName(FighterType.Paladin, RaceType.ElementalFire, "Incarnate");
            SetName(FighterType.Healer, RaceType.ElementalFire, "Spirit");
            // ElementalPoison
            SetName(FighterType.Hero, RaceType.ElementalPoison, "Hero");
            SetName(FighterType.Mage, RaceType.ElementalPoison, "Wraith");
            SetName(FighterType.Archer, RaceType.ElementalPoison, "Locus");
            SetName(FighterType.Rogue, RaceType.ElementalPoison, "Revenant");
            SetName(FighterType.Warrior, RaceType.ElementalPoison, "Eidolon");
            SetName(FighterType.Paladin, RaceType.ElementalPoison, "Incarnate");
            SetName(FighterType.Healer, RaceType.ElementalPoison, "Spirit");
            // ElementalDisease
            SetName(FighterType.Hero, RaceType.ElementalDisease, "Hero");
            SetName(FighterType.Mage, RaceType.ElementalDisease, "Wraith");
            SetName(FighterType.Archer, RaceType.ElementalDisease, "Locus");
            SetName(FighterType.Rogue, RaceType.ElementalDisease, "Revenant");
            SetName(FighterType.Warrior, RaceType.ElementalDisease, "Eidolon");
            SetName(FighterType.Paladin, RaceType.ElementalDisease, "Incarnate");
            SetName(FighterType.Healer, RaceType.ElementalDisease, "Spirit");
            // ElementalLightning
            SetName(FighterType.Hero, RaceType.ElementalLightning, "Hero");
            SetName(FighterType.Mage, RaceType.ElementalLightning, "Wraith");
            SetName(FighterType.Archer, RaceType.ElementalLightning, "Locus");
            SetName(FighterType.Rogue, RaceType.ElementalLightning, "Revenant");
            SetName(FighterType.Warrior, RaceType.ElementalLightning, "Eidolon");
            SetName(FighterType.Paladin, RaceType.ElementalLightning, "Incarnate");
            SetName(FighterType.Healer, RaceType.ElementalLightning, "Spirit");
            // ElementalCold
            SetName(FighterType.Hero, RaceType.ElementalCold, "Hero");
            SetName(FighterType.Mage, RaceType.ElementalCold, "Wraith");
            SetName(FighterType.Archer, RaceType.ElementalCold, "Locus");
            SetName(FighterType.Rogue, RaceType.ElementalCold, "Revenant");
            SetName(FighterType.Warrior, RaceType.ElementalCold, "Eidolon");
            SetName(FighterType.Paladin, RaceType.ElementalCold, "Incarnate");
            SetName(FighterType.Healer, RaceType.ElementalCold, "Spirit");
            // GolemEarth
            SetName(FighterType.Hero, RaceType.GolemEarth, "Hero");
            SetName(FighterType.Mage, RaceType.GolemEarth, "Invoker");
            SetName(FighterType.Archer, RaceType.GolemEarth, "Sentry");
            SetName(FighterType.Rogue, RaceType.GolemEarth, "Footpad");
            SetName(FighterType.Warrior, RaceType.GolemEarth, "Enforcer");
            SetName(FighterType.Paladin, RaceType.GolemEarth, "Sentinel");
            SetName(FighterType.Healer, RaceType.GolemEarth, "Guardian");
            // GolemFire
            SetName(FighterType.Hero, RaceType.GolemFire, "Hero");
            SetName(FighterType.Mage, RaceType.GolemFire, "Invoker");
            SetName(FighterType.Archer, RaceType.GolemFire, "Sentry");
            SetName(FighterType.Rogue, RaceType.GolemFire, "Footpad");
            SetName(FighterType.Warrior, RaceType.GolemFire, "Enforcer");
            SetName(FighterType.Paladin, RaceType.GolemFire, "Sentinel");
            SetName(FighterType.Healer, RaceType.GolemFire, "Guardian");
            // GolemStorm
            SetName(FighterType.Hero, RaceType.GolemStorm, "Hero");
            SetName(FighterType.Mage, RaceType.GolemStorm, "Invoker");
            SetName(FighterType.Archer, RaceType.GolemStorm, "Sentry");
            SetName(FighterType.Rogue, RaceType.GolemStorm, "Footpad");
            SetName(FighterType.Warrior, RaceType.GolemStorm, "Enforcer");
            SetName(FighterType.Paladin, RaceType.GolemStorm, "Sentinel");
            SetName(FighterType.Healer, RaceType.GolemStorm, "Guardian");
            // GolemIce
            SetName(FighterType.Hero, RaceType.GolemIce, "Hero");
            SetName(FighterType.Mage, RaceType.GolemIce, "Invoker");
            SetName(FighterType.Archer, RaceType.GolemIce, "Sentry");
            SetName(FighterType.Rogue, RaceType.GolemIce, "Footpad");
            SetName(FighterType.Warrior, RaceType.GolemIce, "Enforcer");
            SetName(FighterType.Paladin, RaceType.GolemIce, "Sentinel");
            SetName(FighterType.Healer, RaceType.GolemIce, "Guardian");
            // GolemVenom
            SetName(FighterType.Hero, RaceType.GolemVenom, "Hero");
            SetName(FighterType.Mage, RaceType.GolemVenom, "Invoker");
            SetName(FighterType.Archer, RaceType.GolemVenom, "Sentry");
            SetName(FighterType.Rogue, RaceType.GolemVenom, "Footpad");
            SetName(FighterType.Warrior, RaceType.GolemVenom, "Enforcer");
            SetName(FighterType.Paladin, RaceType.GolemVenom, "Sentinel");
            SetName(FighterType.Healer, RaceType.GolemVenom, "Guardian");
            // GolemMarble
            SetName(FighterType.Hero, RaceType.GolemMarble, "Hero");
            SetName(FighterType.Mage, RaceType.GolemMarble, "Invoker");
            SetName(FighterType.Archer, RaceType.GolemMarble, "Sentry");
            SetName(FighterType.Rogue, RaceType.GolemMarble, "Footpad");
            SetName(FighterType.Warrior, RaceType.GolemMarble, "Enforcer");
            SetName(FighterType.Paladin, RaceType.GolemMarble, "Sentinel");
            SetName(FighterType.Healer, RaceType.GolemMarble, "Guardian");
            // GolemFlesh
            SetName(FighterType.Hero, RaceType.GolemFlesh, "Hero");
            SetName(FighterType.Mage, RaceType.GolemFlesh, "Invoker");
            SetName(FighterType.Archer, RaceType.GolemFlesh, "Sentry");
            SetName(FighterType.Rogue, RaceType.GolemFlesh, "Footpad");
            SetName(FighterType.Warrior, RaceType.GolemFlesh, "Enforcer");
            SetName(FighterType.Paladin, RaceType.GolemFlesh, "Sentinel");
            SetName(FighterType.Healer, RaceType.GolemFlesh, "Guardian");
        }

        private static void SetName(FighterType fighter, RaceType race, string name)
        {
            // Writes one title into the table. Because the enums are cast to int, a cell's
            // position follows the enum's declared numeric value, not the order of calls in the
            // static constructor.
            _raceFighterNames[(int)fighter, (int)race] = name;
        }

        /// <summary>
        /// Returns the class title for a race; for example, Warrior with Orc gives "Berserker". It
        /// returns null for any pair the static constructor never set. This overload takes a
        /// FighterType receiver and differs from GetName(this RaceType), which returns the race's
        /// display name.
        /// </summary>
        public static string GetName(this FighterType fighter, RaceType race)
        {
            return _raceFighterNames[(int)fighter, (int)race];
        }
        /// <summary>
        /// Returns true for Rogue only; every other value, including Hero, returns false.
        /// </summary>
        public static bool CanShadowStep(this FighterType fighter)
        {
            return fighter == FighterType.Rogue;
        }
        /// <summary>
        /// Mage, Rogue and Warrior have a special combat action. Archer, Paladin and Healer are
        /// listed as false, and Hero or any other unlisted value reaches the final return false, so
        /// this method never throws.
        /// </summary>
        public static bool HasSpecialCombatAction(this FighterType fighter)
        {
            switch (fighter)
            {
                case FighterType.Mage: return true;
                case FighterType.Archer: return false;
                case FighterType.Rogue: return true;
                case FighterType.Warrior: return true;
                case FighterType.Paladin: return false;
                case FighterType.Healer: return false;
            }
            return false;
        }
        /// <summary>
        /// Archer, Rogue and Healer can evade. Mage and Hero have no case label and, like the
        /// explicit Warrior and Paladin entries, end at return false.
        /// </summary>
        public static bool CanCombatEvade(this FighterType fighter)
        {
            switch (fighter)
            {
                case FighterType.Archer: return true;
                case FighterType.Rogue: return true;
                case FighterType.Warrior: return false;
                case FighterType.Paladin: return false;
                case FighterType.Healer: return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true for Mage only; CanShadowStep and CanTaunt likewise grant their ability to a
        /// single class.
        /// </summary>
        public static bool CanCombatBlink(this FighterType fighter)
        {
            return fighter == FighterType.Mage;
        }
        /// <summary>
        /// Returns true for Warrior only; every other class, Hero included, returns false.
        /// </summary>
        public static bool CanTaunt(this FighterType fighter)
        {
            return fighter == FighterType.Warrior;
        }

        /// <summary>
        /// Builds the mana cap in three steps. It takes the race base scaled by class from
        /// GetHealerMaxMana, adds 3 per rarity step and 3 per ascension, and then multiplies by the
        /// AI tier. Because the bonuses are added before the multiplier, they are scaled too.
        /// Worked example: a Human Healer with rarity integer 2, one ascension and Officer AI has
        /// base 165; 165 + 6 + 3 = 174, and 174 * 2 = 348.
        /// </summary>
        public static int GetMaxHealMana(this FighterType fighter, RaceType race, RarityType rarity, int ascendCount, FighterAiType aiType)
        {
            var max = race.GetHealerMaxMana(fighter, aiType);
            // Uses the rarity enum's integer value directly, so renumbering RarityType changes
            // every mana cap.
            max += 3 * (int)rarity;
            max += 3 * ascendCount;
            // Only the three exact tiers named here multiply. Any other aiType returns max
            // unscaled, including a value ordered at or after Officer that is not Officer, Leader
            // or Deity, even though GetMaxManaPercent already gave it the full 100 percent.
            switch (aiType)
            {
                default: return max;
                // The multiplier applies to whatever max holds at this point: a max of 174 becomes
                // 348 for Officer, 870 for Leader and 1740 for Deity.
                case FighterAiType.Officer: return max * 2;
                case FighterAiType.Leader: return max * 5;
                case FighterAiType.Deity: return max * 10;
            }
        }

        /// <summary>
        /// Chooses starting armor by class. Mage, Healer and any class without its own case get
        /// Cloth. Each fixed choice for the six named classes is one that CanUse(armor) accepts for
        /// that class, for example Mail for Warrior and Plate for Paladin.
        /// </summary>
        public static ArmorType GetDefaultArmor(this FighterType fighter, WeaponType mainWeapon, EnchantType mainWeaponEnchant, bool isNpc)
        {
            switch (fighter)
            {
                default: return ArmorType.Cloth;
                case FighterType.Hero:
                    // A Hero whose main weapon uses the magic stat gets Cloth before the NPC
                    // check, so this applies to player and NPC heroes alike.
                    if (mainWeapon.UsesMagicStat()) { return ArmorType.Cloth; }
                    // This line is reached only for non-magic weapons. Player heroes return here
                    // without drawing a number, so only NPC heroes consume a value from the shared
                    // RNG.
                    if (!isNpc) { return ArmorType.Plate; }// Heroes are always going to use Plate if we can
                    // NPC heroes pick among three armors. The default branch catches 0 and any
                    // result other than 1 or 2 and gives Leather, 1 gives Mail and 2 gives Plate.
                    switch (NUtility.Shared.RNG.R.Next(3))
                    {
                        default: return ArmorType.Leather;
                        case 1: return ArmorType.Mail;
                        case 2: return ArmorType.Plate;
                    }
                case FighterType.Archer: return ArmorType.Leather;
                case FighterType.Rogue: return ArmorType.Leather;
                case FighterType.Warrior: return ArmorType.Mail;
                case FighterType.Paladin: return ArmorType.Plate;
            }
        }

        /// <summary>
        /// Returns a format template, not a finished file name. The {0} placeholder has to be
        /// filled, for example with string.Format, before the result names a file. An unlisted
        /// class throws EnumValueException.
        /// </summary>
        public static string GetIconFileName(this FighterType fighter)
        {
            switch (fighter)
            {
                default: throw new EnumValueException();

                case FighterType.Hero: return "icon_class_hero{0}.png";
                case FighterType.Mage: return "icon_class_mage{0}.png";
                case FighterType.Archer: return "icon_class_archer{0}.png";
                case FighterType.Rogue: return "icon_class_rogue{0}.png";
                case FighterType.Warrior: return "icon_class_warrior{0}.png";
                case FighterType.Paladin: return "icon_class_paladin{0}.png";
                case FighterType.Healer: return "icon_class_healer{0}.png";
            }
        }

        /// <summary>
        /// Permission matrix keyed on armor first, then class. Cloth allows Hero, Mage, Archer,
        /// Rogue and Healer; Leather allows Hero, Archer, Rogue and Warrior; Mail allows Hero,
        /// Archer, Warrior and Paladin; Plate allows Hero and Paladin. Hero is the only class
        /// allowed every armor.
        /// </summary>
        public static bool CanUse(this FighterType fighter, ArmorType armor)
        {
            switch (armor)
            {
                // An armor value outside the four listed throws EnumValueException, while an
                // unlisted class inside any armor case returns false instead.
                default: throw new EnumValueException();

                case ArmorType.Cloth:
                    switch (fighter)
                    {
                        case FighterType.Hero: return true;
                        case FighterType.Mage: return true;
                        case FighterType.Archer: return true;
                        case FighterType.Rogue: return true;
                        case FighterType.Warrior: return false;
                        case FighterType.Paladin: return false;
                        case FighterType.Healer: return true;
                    }
                    return false;
                // Healer has no entry under Leather, so it reaches return false, the same answer
                // an explicit false would give.
                case ArmorType.Leather:
                    switch (fighter)
                    {
                        case FighterType.Hero: return true;
                        case FighterType.Mage: return false;
                        case FighterType.Archer: return true;
                        case FighterType.Rogue: return true;
                        case FighterType.Warrior: return true;
                        case FighterType.Paladin: return false;
                    }
                    return false;
                case ArmorType.Mail:
                    switch (fighter)
                    {
                        case FighterType.Hero: return true;
                        case FighterType.Mage: return false;
                        case FighterType.Archer: return true;
                        case FighterType.Rogue: return false;
                        case FighterType.Warrior: return true;
                        case FighterType.Paladin: return true;
                        case FighterType.Healer: return false;
                    }
                    return false;
                case ArmorType.Plate:
                    switch (fighter)
                    {
                        case FighterType.Hero: return true;
                        case FighterType.Mage: return false;
                        case FighterType.Archer: return false;
                        case FighterType.Rogue: return false;
                        case FighterType.Warrior: return false;
                        case FighterType.Paladin: return true;
                        case FighterType.Healer: return false;
                    }
                    return false;
            }
        }
        /// <summary>
        /// Decides weapon permission in a fixed order. A missing required enchant rejects the
        /// weapon for every class, Hero included. Next, a weapon that is not class-specific for
        /// this enchant is allowed for every class. Only then does the per-class table apply.
        /// Swapping the first two checks would let an unenchanted weapon that requires an enchant
        /// through whenever IsNotClassSpecific returns true for NULL.
        /// </summary>
        public static bool CanUse(this FighterType fighter, WeaponType weapon, EnchantType enchant)
        {
            if (enchant == EnchantType.NULL && weapon.RequiresEnchant()) { return false; }
            if (weapon.IsNotClassSpecific(enchant)) { return true; }

            switch (fighter)
            {
                // An unlisted class throws EnumValueException. Within each class an unlisted
                // weapon returns false, so explicit false entries and absent weapons behave the
                // same.
                default: throw new EnumValueException();

                case FighterType.Hero: return true;
                // For Wand, Staff, Talisman and Brarator, Mage and Healer split on the Holy
                // enchant. Mage takes any enchant except Holy, including NULL when the weapon does
                // not require one, and Healer takes only Holy. Example: a Holy Staff is true for
                // Healer and false for Mage.
                case FighterType.Mage:
                    switch (weapon)
                    {
                        case WeaponType.Wand: return enchant != EnchantType.Holy;
                        case WeaponType.Staff: return enchant != EnchantType.Holy;
                        // Flasks are split by enchant across three classes: Mage takes Fire,
                        // Lightning or Frost, Rogue takes Poison or Disease, and Healer takes
                        // Holy. Any other flask enchant is refused by all three.
                        case WeaponType.Flask: return enchant == EnchantType.Fire || enchant == EnchantType.Lightning || enchant == EnchantType.Frost;
                        case WeaponType.Fetish: return false;
                        case WeaponType.Talisman: return enchant != EnchantType.Holy;
                        case WeaponType.Brarator: return enchant != EnchantType.Holy;
                    }
                    return false;
                case FighterType.Archer:
                    switch (weapon)
                    {
                        case WeaponType.ThrowingAxe: return true;
                        case WeaponType.Javelin: return false;
                        case WeaponType.Shortbow: return true;
                        case WeaponType.Longbow: return true;
                        case WeaponType.Greatbow: return true;
                        case WeaponType.Crossbow: return true;
                        case WeaponType.Arbalest: return true;
                    }
                    return false;
                // Rogue's table mixes melee, thrown and bow weapons. Weapons not named here, such
                // as Longsword or Katana, fall through to return false.
                case FighterType.Rogue:
                    switch (weapon)
                    {
                        case WeaponType.Clawfist: return true;
                        case WeaponType.Dagger: return true;
                        case WeaponType.Knuckleduster: return true;
                        case WeaponType.Club: return false;
                        case WeaponType.Rapier: return true;
                        case WeaponType.Quarterstaff: return false;
                        case WeaponType.Shortsword: return false;
                        case WeaponType.Spear: return true;
                        case WeaponType.Mace: return true;
                        case WeaponType.Blackjack: return true;
                        case WeaponType.Dart: return true;
                        case WeaponType.ThrowingKnife: return false;
                        case WeaponType.ThrowingAxe: return true;
                        case WeaponType.Javelin: return false;
                        case WeaponType.Shortbow: return true;
                        case WeaponType.Longbow: return true;
                        case WeaponType.Greatbow: return false;
                        case WeaponType.Crossbow: return true;
                        case WeaponType.Arbalest: return false;
                        case WeaponType.Flask: return enchant == EnchantType.Poison || enchant == EnchantType.Disease;
                        case WeaponType.Fetish: return false;
                        case WeaponType.Talisman: return false;
                        case WeaponType.Brarator: return false;
                    }
                    return false;
                // Warrior may use KiteShield but not WallShield, which is absent from this list
                // and so returns false; Paladin below allows both shields.
                case FighterType.Warrior:
                    switch (weapon)
                    {
                        case WeaponType.Clawfist: return true;
                        case WeaponType.Dagger: return false;
                        case WeaponType.Knuckleduster: return true;
                        case WeaponType.Club: return false;
                        case WeaponType.Rapier: return true;
                        case WeaponType.Quarterstaff: return false;
                        case WeaponType.Shortsword: return false;
                        case WeaponType.Spear: return false;
                        case WeaponType.Mace: return true;
                        case WeaponType.Blackjack: return true;
                        case WeaponType.Morningstar: return true;
                        case WeaponType.Handaxe: return false;
                        case WeaponType.Halberd: return false;
                        case WeaponType.Katana: return true;
                        case WeaponType.Longsword: return true;
                        case WeaponType.Hammer: return false;
                        case WeaponType.Battleaxe: return true;
                        case WeaponType.Lance: return true;
                        case WeaponType.ThrowingAxe: return true;
                        case WeaponType.Longbow: return true;
                        case WeaponType.Greatbow: return false;
                        case WeaponType.Crossbow: return true;
                        case WeaponType.KiteShield: return true;
                    }
                    return false;
                // Paladin has no ranged or thrown entries, so every bow and thrown weapon returns
                // false unless IsNotClassSpecific has already allowed it.
                case FighterType.Paladin:
                    switch (weapon)
                    {
                        case WeaponType.Mace: return true;
                        case WeaponType.Blackjack: return false;
                        case WeaponType.Morningstar: return true;
                        case WeaponType.Handaxe: return false;
                        case WeaponType.Halberd: return false;
                        case WeaponType.Katana: return true;
                        case WeaponType.Longsword: return true;
                        case WeaponType.Hammer: return false;
                        case WeaponType.Battleaxe: return true;
                        case WeaponType.Lance: return true;
                        case WeaponType.Greatsword: return true;
                        case WeaponType.Maul: return true;
                        case WeaponType.KiteShield: return true;
                        case WeaponType.WallShield: return true;
                    }
                    return false;
                // Healer's entries mirror the Mage's caster weapons but accept only Holy. A
                // NULL-enchanted Wand is false for Healer even when the first check let it
                // through.
                case FighterType.Healer:
                    switch (weapon)
                    {
                        case WeaponType.Wand: return enchant == EnchantType.Holy;
                        case WeaponType.Staff: return enchant == EnchantType.Holy;
                        case WeaponType.Flask: return enchant == EnchantType.Holy;
                        case WeaponType.Fetish: return false;
                        case WeaponType.Talisman: return enchant == EnchantType.Holy;
                        case WeaponType.Brarator: return enchant == EnchantType.Holy;
                    }
                    return false;
            }
        }
    }
}

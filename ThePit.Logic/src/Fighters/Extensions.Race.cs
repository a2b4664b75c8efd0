/*
 * Race-level text and identity rules: a display name for each race and the sex a race requires, if
 * any. Both are switches with a non-throwing default, so an unknown race value yields a "NULL"
 * name or SexType.NULL rather than an exception.
 */
using NUtility.Shared;

namespace ThePit.Logic.Fighters
{
    public static partial class Extensions
    {
        /// <summary>
        /// Display names put the variant first for compound enum names, so GiantFrost becomes
        /// "Frost Giant" and ElementalCold becomes "Cold Elemental". Huppopotamus is shortened to
        /// "Huppo". An unlisted value returns the literal text "NULL" instead of throwing, unlike
        /// GetDefaultPedestal.
        /// </summary>
        public static string GetName(this RaceType type)
        {
            switch (type)
            {
                default: return "NULL";
                case RaceType.Reaper: return "Reaper";
                case RaceType.Imp: return "Imp";
                case RaceType.Homunculus: return "Homunculus";
                case RaceType.Gargoyle: return "Gargoyle";
                case RaceType.Demon: return "Demon";
                case RaceType.Gorgon: return "Gorgon";
                case RaceType.Succubus: return "Succubus";
                case RaceType.Nymph: return "Nymph";
                case RaceType.Zombie: return "Zombie";
                case RaceType.Ghoul: return "Ghoul";
                case RaceType.Wight: return "Wight";
                case RaceType.Mummy: return "Mummy";
                case RaceType.Skeleton: return "Skeleton";
                case RaceType.Lich: return "Lich";
                case RaceType.GiantFrost: return "Frost Giant";
                case RaceType.GiantFire: return "Fire Giant";
                case RaceType.GiantStone: return "Stone Giant";
                case RaceType.GiantStorm: return "Storm Giant";
                case RaceType.GiantHill: return "Hill Giant";
                case RaceType.Human: return "Human";
                case RaceType.Cultist: return "Cultist";
                case RaceType.Barbarian: return "Barbarian";
                case RaceType.Vampire: return "Vampire";
                case RaceType.Dwarf: return "Dwarf";
                case RaceType.Halfling: return "Halfling";
                case RaceType.DarkElf: return "Dark Elf";
                case RaceType.HighElf: return "High Elf";
                case RaceType.WoodElf: return "Wood Elf";
                case RaceType.Gnome: return "Gnome";
                case RaceType.Drooge: return "Drouge";
                case RaceType.Goblin: return "Goblin";
                case RaceType.Hobgoblin: return "Hobgoblin";
                case RaceType.Krolv: return "Krolv";
                case RaceType.Kobold: return "Kobold";
                case RaceType.Ogre: return "Ogre";
                case RaceType.Hissling: return "Hissling";
                case RaceType.Dragonite: return "Dragonite";
                case RaceType.TrollIce: return "Ice Troll";
                case RaceType.TrollFire: return "Fire Troll";
                case RaceType.TrollStone: return "Stone Troll";
                case RaceType.TrollStorm: return "Storm Troll";
                case RaceType.TrollForest: return "Forest Troll";
                case RaceType.TrollCave: return "Cave Troll";
                case RaceType.Orc: return "Orc";
                case RaceType.Werewolf: return "Werewolf";
                case RaceType.Vultare: return "Vultare";
                case RaceType.Minotaur: return "Minotaur";
                case RaceType.Cyclops: return "Cyclops";
                case RaceType.ElementalEarth: return "Earth Elemental";
                case RaceType.ElementalFire: return "Fire Elemental";
                case RaceType.ElementalPoison: return "Poison Elemental";
                case RaceType.ElementalDisease: return "Disease Elemental";
                case RaceType.ElementalLightning: return "Lightning Elemental";
                case RaceType.ElementalCold: return "Cold Elemental";
                case RaceType.GolemEarth: return "Earth Golem";
                case RaceType.GolemFire: return "Fire Golem";
                case RaceType.GolemStorm: return "Storm Golem";
                case RaceType.GolemIce: return "Ice Golem";
                case RaceType.GolemVenom: return "Venom Golem";
                case RaceType.GolemMarble: return "Marble Golem";
                case RaceType.GolemFlesh: return "Flesh Golem";
                case RaceType.Huppopotamus: return "Huppo";
            }
        }
        /// <summary>
        /// Returns the only sex a race may have. Most races are fixed to Male, and Nymph and
        /// Succubus are the only Female ones. Races without a fixed sex, such as Human, Zombie,
        /// Goblin, Orc and Vultare, return SexType.NULL. Unlisted values also return SexType.NULL,
        /// so from this result alone a caller cannot tell an unknown race from one listed with
        /// SexType.NULL.
        /// </summary>
        public static SexType GetRequiredSex(this RaceType race)
        {
            switch (race)
            {
                default: return SexType.NULL;

                case RaceType.Reaper: return SexType.Male;
                case RaceType.Imp: return SexType.Male;
                case RaceType.Homunculus: return SexType.Male;
                case RaceType.Gargoyle: return SexType.Male;
                case RaceType.Demon: return SexType.Male;
                case RaceType.Gorgon: return SexType.Male;

                case RaceType.Nymph: return SexType.Female;
                case RaceType.Succubus: return SexType.Female;

                // Zombie returns SexType.NULL, while Ghoul, Wight, Mummy, Skeleton and Lich next
                // to it are fixed to Male.
                case RaceType.Zombie: return SexType.NULL;
                case RaceType.Ghoul: return SexType.Male;
                case RaceType.Wight: return SexType.Male;
                case RaceType.Mummy: return SexType.Male;
                case RaceType.Skeleton: return SexType.Male;
                case RaceType.Lich: return SexType.Male;
                case RaceType.GiantFrost: return SexType.Male;
                case RaceType.GiantFire: return SexType.Male;
                case RaceType.GiantStone: return SexType.Male;
                case RaceType.GiantStorm: return SexType.Male;
                case RaceType.GiantHill: return SexType.Male;
                case RaceType.TrollIce: return SexType.Male;
                case RaceType.TrollFire: return SexType.Male;
                case RaceType.TrollStone: return SexType.Male;
                case RaceType.TrollStorm: return SexType.Male;
                case RaceType.TrollForest: return SexType.Male;
                case RaceType.TrollCave: return SexType.Male;

                case RaceType.Human: return SexType.NULL;
                case RaceType.Cultist: return SexType.NULL;
                case RaceType.Barbarian: return SexType.NULL;
                case RaceType.Dwarf: return SexType.NULL;
                case RaceType.Halfling: return SexType.NULL;
                case RaceType.DarkElf: return SexType.NULL;
                case RaceType.HighElf: return SexType.NULL;
                case RaceType.WoodElf: return SexType.NULL;
                case RaceType.Gnome: return SexType.NULL;
                case RaceType.Vampire: return SexType.NULL;
                // Within the block of mostly unfixed humanoid races, Drooge, Krolv, Ogre, Hissling
                // and Dragonite are still fixed to Male.
                case RaceType.Drooge: return SexType.Male;
                case RaceType.Goblin: return SexType.NULL;
                case RaceType.Hobgoblin: return SexType.NULL;
                case RaceType.Krolv: return SexType.Male;
                case RaceType.Kobold: return SexType.NULL;
                case RaceType.Ogre: return SexType.Male;
                case RaceType.Hissling: return SexType.Male;
                case RaceType.Dragonite: return SexType.Male;

                case RaceType.Orc: return SexType.NULL;
                case RaceType.Werewolf: return SexType.Male;
                case RaceType.Vultare: return SexType.NULL;
                case RaceType.Minotaur: return SexType.Male;
                case RaceType.Cyclops: return SexType.Male;

                case RaceType.ElementalEarth: return SexType.Male;
                case RaceType.ElementalFire: return SexType.Male;
                case RaceType.ElementalPoison: return SexType.Male;
                case RaceType.ElementalDisease: return SexType.Male;
                case RaceType.ElementalLightning: return SexType.Male;
                case RaceType.ElementalCold: return SexType.Male;

                case RaceType.GolemEarth: return SexType.Male;
                case RaceType.GolemFire: return SexType.Male;
                case RaceType.GolemStorm: return SexType.Male;
                case RaceType.GolemIce: return SexType.Male;
                case RaceType.GolemVenom: return SexType.Male;
                case RaceType.GolemMarble: return SexType.Male;
                case RaceType.GolemFlesh: return SexType.Male;
            }
        }
    }
}

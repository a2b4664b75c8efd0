/*
 * Boolean trait tables for races: named combat bonuses, resistances and vulnerabilities by damage
 * type, and minor or major stat bonuses by stat, plus a display name for FighterStatusType. Every
 * predicate is a switch with no throwing default, so any race, damage type or stat not named
 * returns false. Major and minor variants are separate methods, so a caller must query both to
 * learn every effect a race has.
 */
using NUtility.Shared;
using ThePit.Logic.Items;

namespace ThePit.Logic.Fighters
{
    public static partial class Extensions
    {
        /// <summary>
        /// Each of these bonus predicates grants its ability to a short fixed list of races. Here
        /// only Human gets the dual wield bonus, and every other race returns false.
        /// </summary>
        public static bool HasDualWieldBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.Human: return true;
            }
            return false;
        }
        public static bool HasVolleyBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.DarkElf: return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false for every race without reading the parameter, so no race has this bonus.
        /// </summary>
        public static bool HasPointBlankBonus(this RaceType race)
        {
            return false;
        }
        /// <summary>
        /// Only Demon and Succubus get the critical stun bonus.
        /// </summary>
        public static bool HasCriticalStunBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.Demon: return true;
                case RaceType.Succubus: return true;
            }
            return false;
        }
        /// <summary>
        /// Only the frost, fire, stone and storm giants resist stun; GiantHill is not listed and
        /// returns false.
        /// </summary>
        public static bool HasStunResistBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.GiantFrost: return true;
                case RaceType.GiantFire: return true;
                case RaceType.GiantStone: return true;
                case RaceType.GiantStorm: return true;
            }
            return false;
        }
        public static bool HasGuardBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.Huppopotamus: return true;
            }
            return false;
        }
        /// <summary>
        /// Zombie, Skeleton, Lich and Vampire heal more when resting; every other race returns
        /// false.
        /// </summary>
        public static bool HasRestHealBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.Zombie: return true;
                case RaceType.Skeleton: return true;
                case RaceType.Lich: return true;
                case RaceType.Vampire: return true;
            }
            return false;
        }
        /// <summary>
        /// All seven golem variants share the dash bonus.
        /// </summary>
        public static bool HasDashBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.GolemEarth: return true;
                case RaceType.GolemFire: return true;
                case RaceType.GolemStorm: return true;
                case RaceType.GolemIce: return true;
                case RaceType.GolemVenom: return true;
                case RaceType.GolemMarble: return true;
                case RaceType.GolemFlesh: return true;
            }
            return false;
        }

        public static bool HasSpecialActionBonus(this RaceType race)
        {
            switch (race)
            {
                case RaceType.Cultist: return true;
            }
            return false;
        }

        /// <summary>
        /// Two-level switch with damage type first and race second; any damage type without a case
        /// returns false at the end. Across the four resist and vulnerability tables, no race
        /// appears twice for the same damage type. For example, Demon has a major Fire resist and a
        /// minor Holy vulnerability, and GiantFire resists Fire while being majorly vulnerable to
        /// Frost.
        /// </summary>
        public static bool HasMajorResist(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning:
                    switch (race)
                    {
                        case RaceType.GiantStorm: return true;
                    }
                    return false;
                case DamageType.Fire:
                    switch (race)
                    {
                        case RaceType.Demon: return true;
                        case RaceType.GiantFire: return true;
                    }
                    return false;
                case DamageType.Frost:
                    switch (race)
                    {
                        case RaceType.GiantFrost: return true;
                    }
                    return false;
                case DamageType.Poison:
                    switch (race)
                    {
                        case RaceType.Skeleton: return true;
                    }
                    return false;
                case DamageType.Disease:
                    switch (race)
                    {
                        case RaceType.Zombie: return true;
                        case RaceType.GiantStone: return true;
                    }
                    return false;
                case DamageType.Holy:
                    switch (race)
                    {
                        case RaceType.Lich: return true;
                    }
                    return false;
            }
            return false;
        }
        /// <summary>
        /// GolemFire resists Fire and GolemIce resists Frost here, while the fire and frost giants
        /// hold the matching major resists.
        /// </summary>
        public static bool HasMinorResist(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning:
                    switch (race)
                    {
                        case RaceType.GolemStorm: return true;
                    }
                    return false;
                case DamageType.Fire:
                    switch (race)
                    {
                        case RaceType.Succubus: return true;
                        case RaceType.GolemFire: return true;
                    }
                    return false;
                case DamageType.Frost:
                    switch (race)
                    {
                        case RaceType.GolemIce: return true;
                    }
                    return false;
                case DamageType.Poison:
                    switch (race)
                    {
                        case RaceType.Zombie: return true;
                        case RaceType.Cultist: return true;
                        case RaceType.GolemVenom: return true;
                    }
                    return false;
                case DamageType.Disease:
                    switch (race)
                    {
                        case RaceType.GolemEarth: return true;
                        case RaceType.GolemFlesh: return true;
                    }
                    return false;
                case DamageType.Holy:
                    switch (race)
                    {
                        case RaceType.GolemMarble: return true;
                    }
                    return false;
            }
            return false;
        }
        /// <summary>
        /// The fire and frost giants are each majorly weak to the other's element, and in the minor
        /// table GolemIce is weak to Fire and GolemFire to Frost.
        /// </summary>
        public static bool HasMajorVulnerability(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning:
                    switch (race)
                    {
                        case RaceType.GiantStone: return true;
                    }
                    return false;
                case DamageType.Fire:
                    switch (race)
                    {
                        case RaceType.GiantFrost: return true;
                    }
                    return false;
                case DamageType.Frost:
                    switch (race)
                    {
                        case RaceType.GiantFire: return true;
                    }
                    return false;
                case DamageType.Poison:
                    switch (race)
                    {
                        case RaceType.GiantStorm: return true;
                        case RaceType.Huppopotamus: return true;
                    }
                    return false;
                case DamageType.Disease:
                    switch (race)
                    {
                        case RaceType.DarkElf: return true;
                    }
                    return false;
                case DamageType.Holy:
                    switch (race)
                    {
                        case RaceType.Vampire: return true;
                    }
                    return false;
            }
            return false;
        }
        public static bool HasMinorVulnerability(this RaceType race, DamageType damage)
        {
            switch (damage)
            {
                case DamageType.Lightning:
                    switch (race)
                    {
                        case RaceType.GolemEarth: return true;
                        case RaceType.GolemMarble: return true;
                    }
                    return false;
                case DamageType.Fire:
                    switch (race)
                    {
                        case RaceType.GolemIce: return true;
                    }
                    return false;
                case DamageType.Frost:
                    switch (race)
                    {
                        case RaceType.GolemFire: return true;
                    }
                    return false;
                case DamageType.Poison:
                    switch (race)
                    {
                        case RaceType.GolemFlesh: return true;
                    }
                    return false;
                case DamageType.Disease:
                    switch (race)
                    {
                        case RaceType.GolemStorm: return true;
                    }
                    return false;
                case DamageType.Holy:
                    switch (race)
                    {
                        case RaceType.Demon: return true;
                        case RaceType.Succubus: return true;
                        case RaceType.GolemVenom: return true;
                    }
                    return false;
            }
            return false;
        }
        /// <summary>
        /// Luck, Attack, Aim, Deflect and Evasion are listed only to return false, so no race has a
        /// minor bonus to them. A race can combine tables: golems have a minor MaxHealth bonus here
        /// and a major Defense bonus in HasMajorStatBonus, while GiantStone has minor Defense and
        /// major MaxHealth.
        /// </summary>
        public static bool HasMinorStatBonus(this RaceType race, StatType stat)
        {
            switch (stat)
            {
                case StatType.MaxHealth:
                    switch (race)
                    {
                        case RaceType.GolemEarth: return true;
                        case RaceType.GolemFire: return true;
                        case RaceType.GolemStorm: return true;
                        case RaceType.GolemIce: return true;
                        case RaceType.GolemVenom: return true;
                        case RaceType.GolemMarble: return true;
                        case RaceType.GolemFlesh: return true;
                    }
                    return false;
                case StatType.Defense:
                    switch (race)
                    {
                        case RaceType.GiantStone: return true;
                    }
                    return false;
                case StatType.Magic:
                    switch (race)
                    {
                        case RaceType.GiantFrost: return true;
                        case RaceType.GiantFire: return true;
                        // GiantStone is listed but returns false, the same result as an unlisted
                        // race, so only the frost, fire and storm giants get minor Magic.
                        case RaceType.GiantStone: return false;
                        case RaceType.GiantStorm: return true;
                    }
                    return false;
                case StatType.Luck:
                    return false;
                case StatType.Attack:
                    return false;
                case StatType.Aim:
                    return false;
                case StatType.Deflect:
                    return false;
                case StatType.Evasion:
                    return false;
            }
            return false;
        }
        /// <summary>
        /// No race holds both a minor and a major bonus for the same stat. Vampire, DarkElf and
        /// GiantHill each appear under three stats here; Vampire, for example, has MaxHealth, Luck
        /// and Attack.
        /// </summary>
        public static bool HasMajorStatBonus(this RaceType race, StatType stat)
        {
            switch (stat)
            {
                case StatType.MaxHealth:
                    switch (race)
                    {
                        case RaceType.GiantFrost: return true;
                        case RaceType.GiantFire: return true;
                        case RaceType.GiantStone: return true;
                        case RaceType.GiantStorm: return true;
                        case RaceType.GiantHill: return true;
                        case RaceType.Vampire: return true;
                    }
                    return false;
                case StatType.Defense:
                    switch (race)
                    {
                        case RaceType.Zombie: return true;
                        case RaceType.GolemEarth: return true;
                        case RaceType.GolemFire: return true;
                        case RaceType.GolemStorm: return true;
                        case RaceType.GolemIce: return true;
                        case RaceType.GolemVenom: return true;
                        case RaceType.GolemMarble: return true;
                        case RaceType.GolemFlesh: return true;
                    }
                    return false;
                case StatType.Magic:
                    switch (race)
                    {
                        case RaceType.Lich: return true;
                        case RaceType.DarkElf: return true;
                        case RaceType.Huppopotamus: return true;
                    }
                    return false;
                case StatType.Luck:
                    switch (race)
                    {
                        case RaceType.Succubus: return true;
                        case RaceType.Vampire: return true;
                    }
                    return false;
                case StatType.Attack:
                    switch (race)
                    {
                        case RaceType.Demon: return true;
                        case RaceType.Vampire: return true;
                        case RaceType.Huppopotamus: return true;
                    }
                    return false;
                case StatType.Aim:
                    switch (race)
                    {
                        case RaceType.Skeleton: return true;
                        case RaceType.DarkElf: return true;
                    }
                    return false;
                case StatType.Deflect:
                    switch (race)
                    {
                        case RaceType.Skeleton: return true;
                        case RaceType.GiantHill: return true;
                    }
                    return false;
                case StatType.Evasion:
                    switch (race)
                    {
                        case RaceType.Succubus: return true;
                        case RaceType.GiantHill: return true;
                        case RaceType.DarkElf: return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Display text for fighter status. Any value other than InBattle or Deployed, including an
        /// undefined one, yields the literal "NULL".
        /// </summary>
        public static string GetName(this FighterStatusType type)
        {
            switch (type)
            {
                default: return "NULL";
                case FighterStatusType.InBattle: return "In Battle";
                case FighterStatusType.Deployed: return "Deployed";
            }
        }
    }
}

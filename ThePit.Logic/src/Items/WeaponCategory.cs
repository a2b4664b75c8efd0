/*
 * Lists the weapon categories an item can belong to.
 */
namespace ThePit.Logic.Items {
    public enum WeaponCategory {
        /// <summary>
        /// NULL comes first, so it has the underlying value 0 and is the default for an unassigned
        /// WeaponCategory.
        /// </summary>
        NULL,
        Shield,
        OH_MeleeWeapon,
        OH_RangedWeapon,
        OH_RangedMagic,
        OH_MagicWeapon,
        OH_MagicOffhand,
        OH_Healing,
        OH_RangedHealing,
        OH_Offhand,
        OH_DefenseOffhand,
        OH_HealingOffhand,
        TH_MeleeWeapon,
        TH_RangedWeapon,
        TH_RangedMagic,
        TH_MagicWeapon,
        TH_Healing,
        TH_RangedHealing,
    }
}

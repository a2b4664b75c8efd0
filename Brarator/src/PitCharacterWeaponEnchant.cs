/*
 * Holds an enchant's aura and its effect prefabs, sorted by attack kind and size, and picks which
 * one to spawn for a given weapon and hit. Projectile add-ons follow the weapon's category, and
 * impacts follow both category and thrust. A critical hit steps one size up. Any slot may be null,
 * so callers check the result.
 */
using UnityEngine;
using ThePit.Logic;
using NUtility;

[DisallowMultipleComponent]
public class PitCharacterWeaponEnchant : MonoBehaviour
{
    /// <summary>
    /// This enchant type is passed to the audio code for connect and magic impact sounds.
    /// </summary>
    public EnchantType Enchant;
    public GameObject Aura;
    public GameObject CreateOnSlashSmall;
    public GameObject CreateOnSlashLarge;
    public GameObject CreateOnSlashHuge;
    public GameObject CreateOnCrushSmall;
    public GameObject CreateOnCrushLarge;
    public GameObject CreateOnCrushHuge;
    public GameObject CreateOnPierceSmall;
    public GameObject CreateOnPierceLarge;
    public GameObject CreateOnPierceHuge;
    public GameObject CreateOnMagicSmall;
    public GameObject CreateOnMagicLarge;
    public GameObject CreateOnMagicHuge;
    public GameObject CreateOnSmallProjectile;
    public GameObject CreateOnLargeProjectile;
    public GameObject CreateOnHugeProjectile;

    /// <summary>
    /// True only when an aura exists and is active itself.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return this.Aura != null && this.Aura.activeSelf;
        }
    }

    /// <summary>
    /// One-handed ranged weapons use small or large, and two-handed ones use large or huge; for
    /// example, a critical Bow shot gives CreateOnHugeProjectile. Categories that are not ranged
    /// get null.
    /// </summary>
    public GameObject GetProjectileAddPrefab(PitCharacterWeapon weapon, bool isCritical)
    {
        switch (weapon.Category)
        {
            case CharacterWeaponCategory.Throwing:
            case CharacterWeaponCategory.Crossbow_1h:
            case CharacterWeaponCategory.OneHandedMagic:
                return isCritical ? this.CreateOnLargeProjectile : this.CreateOnSmallProjectile;

            case CharacterWeaponCategory.Bow:
            case CharacterWeaponCategory.Crossbow_2h:
            case CharacterWeaponCategory.TwoHandedMagic:
                return isCritical ? this.CreateOnHugeProjectile : this.CreateOnLargeProjectile;

            default:
                return null;
        }
    }

    /// <summary>
    /// Depends only on handedness: one-handed gives Small, or Large on a critical; two-handed gives
    /// Large, or Huge on a critical.
    /// </summary>
    public GameObject GetImpactAddMagicPrefab(bool isTwoHanded, bool isCritical)
    {
        if (isTwoHanded)
            return isCritical ? this.CreateOnMagicHuge : this.CreateOnMagicLarge;
        return isCritical ? this.CreateOnMagicLarge : this.CreateOnMagicSmall;
    }

    /// <summary>
    /// Magic categories get no base impact (null), and any category not listed throws.
    /// </summary>
    public GameObject GetImpactBasePrefab(PitCharacterWeapon weapon, bool isCritical)
    {
        switch (weapon.Category)
        {
            case CharacterWeaponCategory.OneHandedMelee:
            case CharacterWeaponCategory.Throwing:
                // A non-critical one-handed weapon whose Thrust is neither Always nor Never gets
                // CreateOnSlashSmall.
                switch (weapon.Thrust)
                {
                    case CharacterWeaponThrust.Always:
                        return isCritical ? this.CreateOnPierceLarge : this.CreateOnPierceSmall;
                    case CharacterWeaponThrust.Never:
                        return isCritical ? this.CreateOnCrushLarge : this.CreateOnCrushSmall;
                    default:
                        return isCritical ? this.CreateOnSlashLarge : this.CreateOnSlashSmall;
                }
            // Two-handed melee weapons and polearms follow the same thrust rule, one size larger.
            case CharacterWeaponCategory.TwoHandedMelee:
            case CharacterWeaponCategory.Polearm:
                switch (weapon.Thrust)
                {
                    case CharacterWeaponThrust.Always:
                        return isCritical ? this.CreateOnPierceHuge : this.CreateOnPierceLarge;
                    case CharacterWeaponThrust.Never:
                        return isCritical ? this.CreateOnCrushHuge : this.CreateOnCrushLarge;
                    default:
                        return isCritical ? this.CreateOnSlashHuge : this.CreateOnSlashLarge;
                }
            case CharacterWeaponCategory.Crossbow_1h:
                return isCritical ? this.CreateOnPierceLarge : this.CreateOnPierceSmall;
            case CharacterWeaponCategory.Bow:
            case CharacterWeaponCategory.Crossbow_2h:
                return isCritical ? this.CreateOnPierceHuge : this.CreateOnPierceLarge;
            // Shields always crush: large normally, huge on a critical.
            case CharacterWeaponCategory.Shield:
                return isCritical ? this.CreateOnCrushHuge : this.CreateOnCrushLarge;
            case CharacterWeaponCategory.OneHandedMagic:
            case CharacterWeaponCategory.TwoHandedMagic:
                return null;
            // Only categories with no case above reach this throw, so a new category needs a case
            // here.
            default:
                throw new NUtility.Shared.EnumValueException();
        }
    }
}

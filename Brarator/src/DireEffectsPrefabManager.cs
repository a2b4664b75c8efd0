/*
 * Chooses visual effect prefabs for fighters: ground effects per race, blood impacts on hit and on
 * death, and weapon enchant visuals. Hit and death requests pick an impact size from whether the
 * blow was critical. The size method then maps the race to a blood kind through GetBloodType and
 * reads the current quality settings from SbConfigManager. Red, black and green blood are swapped
 * for dust when no quality settings are available or blood effects are turned off, while stone and
 * bone impacts are returned regardless. Results come straight from the fields, with no
 * substitution for unassigned ones.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;

public class DireEffectsPrefabManager : SbManager<DireEffectsPrefabManager>
{
  public DireGameObjectByRace GroundEffectNormal = new DireGameObjectByRace();
  public DireGameObjectByRace GroundEffectVanity = new DireGameObjectByRace();
  public FighterHighlightRing EnemyHighlightRing;
  public FighterHighlightRing FriendHighlightRing;

  public GameObject ImpactRedBloodSmall;
  public GameObject ImpactRedBloodLarge;
  public GameObject ImpactRedBloodHuge;
  public GameObject ImpactBlackBloodSmall;
  public GameObject ImpactBlackBloodLarge;
  public GameObject ImpactBlackBloodHuge;
  public GameObject ImpactGreenBloodSmall;
  public GameObject ImpactGreenBloodLarge;
  public GameObject ImpactGreenBloodHuge;
  public GameObject ImpactRockBloodSmall;
  public GameObject ImpactRockBloodLarge;
  public GameObject ImpactRockBloodHuge;
  public GameObject ImpactSkeletonBloodSmall;
  public GameObject ImpactSkeletonBloodLarge;
  public GameObject ImpactSkeletonBloodHuge;
  public GameObject ImpactDustBloodSmall;
  public GameObject ImpactDustBloodLarge;
  public GameObject ImpactDustBloodHuge;

  public PitCharacterWeaponEnchant WeaponEnchantNormal;
  public PitCharacterWeaponEnchant WeaponEnchantFire;
  public PitCharacterWeaponEnchant WeaponEnchantFrost;
  public PitCharacterWeaponEnchant WeaponEnchantLightning;
  public PitCharacterWeaponEnchant WeaponEnchantPoison;
  public PitCharacterWeaponEnchant WeaponEnchantDisease;
  public PitCharacterWeaponEnchant WeaponEnchantHoly;

  protected override void OnManagerAwake() { }
  protected override void OnManagerStart() { }
  protected override void OnManagerDestroy()
  { }
  protected override void OnManagerUpdate()
  { }

  /// <summary>
  /// Private blood kinds that drive which impact family is used; Red is the result for any race
  /// GetBloodType does not list.
  /// </summary>
  private enum RaceBloodType
  {
    Red,
    Black,
    Green,
    Stone,
    Bones
  }

  public GameObject GetGroundEffect( RaceType race, bool isVanityOn )
  {
    // The vanity table is tried first only when vanity is on, and a null vanity entry falls
    // through to the normal ground effect for the same race.
    if( isVanityOn )
    {
      var prefab = GroundEffectVanity.Get( race );
      if( prefab != null )
      {
        return prefab;
      }
    }
    return GroundEffectNormal.Get( race );
  }

  /// <summary>
  /// Non-critical hits use the small impact and critical hits the large one.
  /// </summary>
  public GameObject GetOnHit( RaceType race, bool isCritical )
  {
    return isCritical ? GetBloodImpactLarge( race ) : GetBloodImpactSmall( race );
  }

  /// <summary>
  /// Deaths are one size above hits: large normally and huge when critical, so a critical death
  /// never shares a prefab with a critical hit.
  /// </summary>
  public GameObject GetOnDeath( RaceType race, bool isCritical)
  {
    return isCritical ? GetBloodImpactHuge( race ) : GetBloodImpactLarge( race );
  }

  public GameObject GetBloodImpactSmall( RaceType race )
  {
    // A null quality object is treated the same as NoBloodEffects being set, so red, black and
    // green blood all turn into the dust variant.
    var quality = SbConfigManager.GetQuality();
    switch( GetBloodType(race) )
    {
      // The default covers Red and any blood kind without its own case.
      default:
        return quality == null || quality.NoBloodEffects ? 
          ImpactDustBloodSmall :
          ImpactRedBloodSmall;
      case RaceBloodType.Black:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodSmall :
          ImpactBlackBloodSmall;
      case RaceBloodType.Green:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodSmall :
          ImpactGreenBloodSmall;
      // Stone and bone ignore the blood setting: UndeadSkeleton gets the skeleton impact even with
      // NoBloodEffects on, while UndeadVampire (Green) gets dust.
      case RaceBloodType.Stone: return ImpactRockBloodSmall;
      case RaceBloodType.Bones: return ImpactSkeletonBloodSmall;
    }
  }

  public GameObject GetBloodImpactLarge( RaceType race )
  {
    // Same rules as GetBloodImpactSmall, applied to the large prefabs.
    var quality = SbConfigManager.GetQuality();
    switch( GetBloodType( race ) )
    {
      default:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodLarge :
          ImpactRedBloodLarge;
      case RaceBloodType.Black:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodLarge :
          ImpactBlackBloodLarge;
      case RaceBloodType.Green:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodLarge :
          ImpactGreenBloodLarge;
      case RaceBloodType.Stone: return ImpactRockBloodLarge;
      case RaceBloodType.Bones: return ImpactSkeletonBloodLarge;
    }
  }

  public GameObject GetBloodImpactHuge( RaceType race )
  {
    // Same rules again, applied to the huge prefabs used for critical deaths.
    var quality = SbConfigManager.GetQuality();
    switch( GetBloodType( race ) )
    {
      default:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodHuge :
          ImpactRedBloodHuge;
      case RaceBloodType.Black:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodHuge :
          ImpactBlackBloodHuge;
      case RaceBloodType.Green:
        return quality == null || quality.NoBloodEffects ?
          ImpactDustBloodHuge :
          ImpactGreenBloodHuge;
      case RaceBloodType.Stone: return ImpactRockBloodHuge;
      case RaceBloodType.Bones: return ImpactSkeletonBloodHuge;
    }
  }

  /// <summary>
  /// Maps the weapon's enchant type to one of the seven enchant visuals; weapon must be non-null
  /// because its Enchant is read directly.
  /// </summary>
  public PitCharacterWeaponEnchant GetEnchant(WeaponItem weapon, PitCharacterWeapon characterWeapon)
  {
    switch( weapon.Enchant )
    {
      // Unknown enchant values share the NULL case and get the normal visual.
      default:
      case EnchantType.NULL:
        return WeaponEnchantNormal;
      case EnchantType.Fire:
        return WeaponEnchantFire;
      case EnchantType.Frost:
        return WeaponEnchantFrost;
      case EnchantType.Lightning:
        return WeaponEnchantLightning;
      case EnchantType.Poison:
        return WeaponEnchantPoison;
      case EnchantType.Disease:
        return WeaponEnchantDisease; 
      case EnchantType.Holy:
        return WeaponEnchantHoly;
    }
  }

  /// <summary>
  /// Rock and Soul races are Stone, Demon and Devil races Black, undead other than skeletons Green,
  /// and UndeadSkeleton Bones; any race not listed falls to Red.
  /// </summary>
  private static RaceBloodType GetBloodType(RaceType race)
  {
    switch (race)
    {
      default:
        return RaceBloodType.Red;
      case RaceType.RockRed:
      case RaceType.RockGray:
      case RaceType.RockBlue:
      case RaceType.RockViolet:
      case RaceType.RockGreen:
      case RaceType.SoulFire:
      case RaceType.SoulCandle:
      case RaceType.SoulSnuff:
        return RaceBloodType.Stone;
      case RaceType.DemonBlue:
      case RaceType.DemonRed:
      case RaceType.DemonGreen:
      case RaceType.DemonViolet:
      case RaceType.DemonPink:
      case RaceType.DemonBlack:
      case RaceType.DemonOrange:
      case RaceType.DevilBlue:
      case RaceType.DevilRed:
      case RaceType.DevilOrange:
      case RaceType.DevilGreen:
      case RaceType.DevilPink:
        return RaceBloodType.Black;
      case RaceType.UndeadSoldier:
      case RaceType.UndeadArmored:
      case RaceType.UndeadWraith:
      case RaceType.UndeadVampire:
      case RaceType.UndeadPale:
      case RaceType.UndeadJuggernaut:
      case RaceType.UndeadBlood:
      case RaceType.UndeadCorrupted:
      case RaceType.UndeadArchaic:
      case RaceType.UndeadBitter:
      case RaceType.UndeadPlague:
        return RaceBloodType.Green;
      // Kept apart from the other undead so skeletons get bone impacts that stay visible when
      // blood is turned off.
      case RaceType.UndeadSkeleton:
        return RaceBloodType.Bones;
    }
  }
}

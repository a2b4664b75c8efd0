/*
 * Resolves which fighter prefab to show for a race, sex and armor type and returns its
 * PitCharacter component. The static Get overloads reduce each fighter form to those three values.
 * They reach InternalGet through the manager's Instance, and it tries the table for the requested
 * sex, then the other sex, then Fallback.
 */
using System;
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;

public class DireFighterPrefabManager : SbManager<DireFighterPrefabManager>
{
  public GameObject Fallback;
  public FighterObjectsByRace Default = new FighterObjectsByRace();
  public FighterObjectsByRace Female = new FighterObjectsByRace();

  protected override void OnManagerAwake() { }
  protected override void OnManagerStart() { }
  protected override void OnManagerDestroy()
  { }
  protected override void OnManagerUpdate()
  { }

  private GameObject InternalGetDefault(RaceType race, ArmorType armor)
  {
    return Default.Get(race).Get(armor);
  }

  private GameObject InternalGetFemale(RaceType race, ArmorType armor)
  {
    return Female.Get(race).Get(armor);
  }

  /// <summary>
  /// Example: a female fighter with no female entry for her race and armor gets the default entry;
  /// if that is null too, Fallback is used.
  /// </summary>
  private GameObject InternalGet(RaceType race, SexType sex, ArmorType armor)
  {
    var prefab = sex == SexType.Female ?
      InternalGetFemale(race, armor) :
      InternalGetDefault(race, armor);
    if( prefab == null )
    {
      prefab = sex == SexType.Female ?
        InternalGetDefault(race, armor) :
        InternalGetFemale(race, armor);
    }
    if( prefab == null )
    {
      return Fallback;
    }
    return prefab;
  }

  /// <summary>
  /// A fighter without armor is looked up as ArmorType.NULL.
  /// </summary>
  public static PitCharacter Get( IPitFighter fighter )
  {
    return Get(fighter.Race, fighter.Sex, fighter.Armor == null ? ArmorType.NULL : fighter.Armor.Type);
  }

  public static PitCharacter Get(PitFighter fighter)
  {
    return Get( fighter.Race, fighter.Sex, fighter.Armor == null ? ArmorType.NULL : fighter.Armor.Type );
  }

  public static PitCharacter Get(FighterInstance fighter)
  {
    return Get( fighter.MyFighter );
  }

  public static PitCharacter Get(RaceType race, SexType sex, ArmorType armor)
  {
    // Returns null instead of throwing when no manager instance exists or even Fallback is
    // unassigned; GetComponent also yields null when the prefab has no PitCharacter.
    if( Instance == null )
    {
      return null;
    }

    var prefab = Instance.InternalGet(race, sex, armor);
    if( prefab == null )
    {
      return null;
    }

    return prefab.GetComponent<PitCharacter>();
  }
}

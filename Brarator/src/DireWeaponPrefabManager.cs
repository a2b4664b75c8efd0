/*
 * Maps a weapon type and an enchantment to one of the PitCharacterWeapon prefabs held in the
 * public fields. Get(WeaponItem) unpacks the item's type and enchant. Get(WeaponType, EnchantType)
 * asks InternalGet for the exact prefab and substitutes Default when none is found. GetAll runs
 * every listed type and enchant pair through the same InternalGet to collect the distinct prefabs.
 * The manager lifecycle hooks are empty, so the fields are the only state and a lookup needs no
 * setup call first.
 */
using NUtility.Shared;
using Brarator.Unity;
using System.Collections.Generic;
using ThePit.Logic;
using ThePit.Logic.Items;
using UnityEngine;

public class DireWeaponPrefabManager : SbManager<DireWeaponPrefabManager> {

    /// <summary>
    /// Fallback returned by Get(WeaponType, EnchantType) when no specific prefab matches.
    /// InternalGet never returns it, so GetAll leaves it out unless the same object is also
    /// assigned to another field.
    /// </summary>
    public PitCharacterWeapon Default;
    public PitCharacterWeapon Fist;
    public PitCharacterWeapon Clawfist;
    public PitCharacterWeapon Dagger;
    public PitCharacterWeapon Knuckleduster;
    public PitCharacterWeapon Club;
    public PitCharacterWeapon Rapier;
    public PitCharacterWeapon Quarterstaff;
    public PitCharacterWeapon Shortsword;
    public PitCharacterWeapon Spear;
    public PitCharacterWeapon Mace;
    public PitCharacterWeapon Blackjack;
    public PitCharacterWeapon Morningstar;
    public PitCharacterWeapon Handaxe;
    public PitCharacterWeapon Halberd;
    public PitCharacterWeapon Katana;
    public PitCharacterWeapon Longsword;
    public PitCharacterWeapon Hammer;
    public PitCharacterWeapon Battleaxe;
    public PitCharacterWeapon Lance;
    public PitCharacterWeapon Greatsword;
    public PitCharacterWeapon Maul;
    public PitCharacterWeapon Sling;
    public PitCharacterWeapon Dart;
    public PitCharacterWeapon ThrowingKnife;
    public PitCharacterWeapon ThrowingAxe;
    public PitCharacterWeapon Javelin;
    public PitCharacterWeapon Shortbow;
    public PitCharacterWeapon Longbow;
    public PitCharacterWeapon Greatbow;
    public PitCharacterWeapon Crossbow;
    public PitCharacterWeapon Arbalest;
    /// <summary>
    /// Elemental variants come in sets of six per family: wand, staff, flask, talisman, fetish and
    /// brarator. The enchant-to-field mapping lives in InternalGet, where Lightning picks Voltic,
    /// Fire picks Flame, Poison picks Venom and Disease picks Ichor.
    /// </summary>
    public PitCharacterWeapon FlameWand;
    public PitCharacterWeapon VolticWand;
    public PitCharacterWeapon FrostWand;
    public PitCharacterWeapon IchorWand;
    public PitCharacterWeapon VenomWand;
    public PitCharacterWeapon HolyWand;
    public PitCharacterWeapon FlameStaff;
    public PitCharacterWeapon VolticStaff;
    public PitCharacterWeapon FrostStaff;
    public PitCharacterWeapon IchorStaff;
    public PitCharacterWeapon VenomStaff;
    public PitCharacterWeapon HolyStaff;
    /// <summary>
    /// Plain flask, returned for a flask whose enchantment is none of the six elemental kinds. The
    /// other elemental families yield null in that case and fall back to Default.
    /// </summary>
    public PitCharacterWeapon Flask;
    public PitCharacterWeapon FlameFlask;
    public PitCharacterWeapon VolticFlask;
    public PitCharacterWeapon FrostFlask;
    public PitCharacterWeapon IchorFlask;
    public PitCharacterWeapon VenomFlask;
    public PitCharacterWeapon HolyFlask;
    public PitCharacterWeapon TalismanFlame;
    public PitCharacterWeapon TalismanVoltic;
    public PitCharacterWeapon TalismanFrost;
    public PitCharacterWeapon TalismanIchor;
    public PitCharacterWeapon TalismanVenom;
    public PitCharacterWeapon TalismanHoly;
    public PitCharacterWeapon FetishFlame;
    public PitCharacterWeapon FetishVoltic;
    public PitCharacterWeapon FetishFrost;
    public PitCharacterWeapon FetishIchor;
    public PitCharacterWeapon FetishVenom;
    public PitCharacterWeapon FetishHoly;
    public PitCharacterWeapon BraratorFlame;
    public PitCharacterWeapon BraratorVoltic;
    public PitCharacterWeapon BraratorFrost;
    public PitCharacterWeapon BraratorIchor;
    public PitCharacterWeapon BraratorVenom;
    public PitCharacterWeapon BraratorHoly;
    public PitCharacterWeapon ParryDagger;
    public PitCharacterWeapon Bracer;
    public PitCharacterWeapon Buckler;
    public PitCharacterWeapon KiteShield;
    public PitCharacterWeapon WallShield;

    /// <summary>
    /// The four lifecycle overrides do nothing; the manager's whole state is the set of assigned
    /// prefab fields.
    /// </summary>
    protected override void OnManagerAwake() { }

    protected override void OnManagerStart() { }

    protected override void OnManagerDestroy() { }

    protected override void OnManagerUpdate() { }

    /// <summary>
    /// A null item returns null here rather than Default, so callers of this overload must handle
    /// null. A non-null item always goes through the Default fallback of the overload below.
    /// </summary>
    public PitCharacterWeapon Get(WeaponItem weapon) {
        return weapon == null ? null : Get(weapon.Type, weapon.Enchant);
    }

    /// <summary>
    /// Two-step lookup: InternalGet resolves the exact prefab, and a null result, including an
    /// unassigned field, becomes Default. For example, Wand with Holy yields HolyWand, while Wand
    /// with an enchantment outside the six yields Default. A type with no case still throws from
    /// InternalGet rather than falling back.
    /// </summary>
    public PitCharacterWeapon Get(WeaponType weapon, EnchantType enchant) {
        PitCharacterWeapon instance = InternalGet(weapon, enchant);
        return instance == null ? Default : instance;
    }

    /// <summary>
    /// Returns null for wand, staff, talisman, fetish and brarator when the enchantment is not one
    /// of the six listed kinds. Adding a WeaponType without a case here makes every lookup of it
    /// throw EnumValueException.
    /// </summary>
    private PitCharacterWeapon InternalGet(WeaponType weapon, EnchantType enchant) {
        // Non-elemental types ignore enchant entirely, so a Dagger returns the same prefab for
        // every enchantment.
        switch (weapon) {
            case WeaponType.Fist: return Fist;
            case WeaponType.Clawfist: return Clawfist;
            case WeaponType.Dagger: return Dagger;
            case WeaponType.Knuckleduster: return Knuckleduster;
            case WeaponType.Club: return Club;
            case WeaponType.Rapier: return Rapier;
            case WeaponType.Quarterstaff: return Quarterstaff;
            case WeaponType.Shortsword: return Shortsword;
            case WeaponType.Spear: return Spear;
            case WeaponType.Mace: return Mace;
            case WeaponType.Blackjack: return Blackjack;
            case WeaponType.Morningstar: return Morningstar;
            case WeaponType.Handaxe: return Handaxe;
            case WeaponType.Halberd: return Halberd;
            case WeaponType.Katana: return Katana;
            case WeaponType.Longsword: return Longsword;
            case WeaponType.Hammer: return Hammer;
            case WeaponType.Battleaxe: return Battleaxe;
            case WeaponType.Lance: return Lance;
            case WeaponType.Greatsword: return Greatsword;
            case WeaponType.Maul: return Maul;
            case WeaponType.Sling: return Sling;
            case WeaponType.Dart: return Dart;
            case WeaponType.ThrowingKnife: return ThrowingKnife;
            case WeaponType.ThrowingAxe: return ThrowingAxe;
            case WeaponType.Javelin: return Javelin;
            case WeaponType.Shortbow: return Shortbow;
            case WeaponType.Longbow: return Longbow;
            case WeaponType.Greatbow: return Greatbow;
            case WeaponType.Crossbow: return Crossbow;
            case WeaponType.Arbalest: return Arbalest;
            case WeaponType.Wand:
                switch (enchant) {
                    case EnchantType.Lightning: return VolticWand;
                    case EnchantType.Fire: return FlameWand;
                    case EnchantType.Frost: return FrostWand;
                    case EnchantType.Poison: return VenomWand;
                    case EnchantType.Disease: return IchorWand;
                    case EnchantType.Holy: return HolyWand;
                    default: return null;
                }
            case WeaponType.Staff:
                switch (enchant) {
                    case EnchantType.Lightning: return VolticStaff;
                    case EnchantType.Fire: return FlameStaff;
                    case EnchantType.Frost: return FrostStaff;
                    case EnchantType.Poison: return VenomStaff;
                    case EnchantType.Disease: return IchorStaff;
                    case EnchantType.Holy: return HolyStaff;
                    default: return null;
                }
            // Flask differs from the families around it: its default branch returns the plain
            // Flask prefab instead of null.
            case WeaponType.Flask:
                switch (enchant) {
                    case EnchantType.Lightning: return VolticFlask;
                    case EnchantType.Fire: return FlameFlask;
                    case EnchantType.Frost: return FrostFlask;
                    case EnchantType.Poison: return VenomFlask;
                    case EnchantType.Disease: return IchorFlask;
                    case EnchantType.Holy: return HolyFlask;
                    default: return Flask;
                }
            case WeaponType.Talisman:
                switch (enchant) {
                    case EnchantType.Lightning: return TalismanVoltic;
                    case EnchantType.Fire: return TalismanFlame;
                    case EnchantType.Frost: return TalismanFrost;
                    case EnchantType.Poison: return TalismanVenom;
                    case EnchantType.Disease: return TalismanIchor;
                    case EnchantType.Holy: return TalismanHoly;
                    default: return null;
                }
            case WeaponType.Fetish:
                switch (enchant) {
                    case EnchantType.Lightning: return FetishVoltic;
                    case EnchantType.Fire: return FetishFlame;
                    case EnchantType.Frost: return FetishFrost;
                    case EnchantType.Poison: return FetishVenom;
                    case EnchantType.Disease: return FetishIchor;
                    case EnchantType.Holy: return FetishHoly;
                    default: return null;
                }
            case WeaponType.Brarator:
                switch (enchant) {
                    case EnchantType.Lightning: return BraratorVoltic;
                    case EnchantType.Fire: return BraratorFlame;
                    case EnchantType.Frost: return BraratorFrost;
                    case EnchantType.Poison: return BraratorVenom;
                    case EnchantType.Disease: return BraratorIchor;
                    case EnchantType.Holy: return BraratorHoly;
                    default: return null;
                }
            case WeaponType.ParryDagger: return ParryDagger;
            case WeaponType.Bracer: return Bracer;
            case WeaponType.Buckler: return Buckler;
            case WeaponType.KiteShield: return KiteShield;
            case WeaponType.WallShield: return WallShield;
            default: throw new EnumValueException();
        }
    }

    /// <summary>
    /// Builds the set of every prefab InternalGet can produce by trying each entry of
    /// PitConstants.WeaponTypes against each entry of PitConstants.EnchantTypes. If any listed
    /// weapon type lacks a case in InternalGet, the whole call throws instead of returning a
    /// partial set.
    /// </summary>
    public IEnumerable<PitCharacterWeapon> GetAll() {

        // A HashSet is needed because each non-elemental type returns one prefab for every
        // enchantment tried. Without it, Fist would appear once per enchant type.
        HashSet<PitCharacterWeapon> list = new HashSet<PitCharacterWeapon>();
 
        foreach (WeaponType weapon in PitConstants.WeaponTypes) {
            foreach (EnchantType enchant in PitConstants.EnchantTypes) {
                PitCharacterWeapon instance = InternalGet(weapon, enchant);
                // Skips the nulls that elemental families produce for non-elemental enchantments,
                // as well as any unassigned field.
                if (instance != null)
                    list.Add(instance);
            }
        }

        // The HashSet is returned as the IEnumerable, so its order follows hashing rather than
        // field or enum order.
        return list;
    }
}

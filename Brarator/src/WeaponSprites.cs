/*
 * Holds one inspector-assigned sprite per weapon kind and picks one for a weapon type and enchant.
 * Get sends the pair through InternalGet and swaps a null result for Default. That null comes from
 * an unassigned field, or from a wand or staff whose enchant has no case. The enchant matters only
 * for wands, staves and flasks, and an unrecognised weapon type throws instead of falling back.
 */
using Brarator.Unity;
using System;
using ThePit.Logic;
using ThePit.Logic.Items;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class WeaponSprites {
	/// <summary>
	/// Fallback returned by Get whenever the specific sprite resolves to null, so it should always
	/// be assigned.
	/// </summary>
	public Sprite Default;
	public Sprite Fist;
	public Sprite Clawfist;
	public Sprite Dagger;
	public Sprite Knuckleduster;
	public Sprite Club;
	public Sprite Rapier;
	public Sprite Quarterstaff;
	public Sprite Shortsword;
	public Sprite Spear;
	public Sprite Mace;
	public Sprite Blackjack;
	public Sprite Morningstar;
	public Sprite Handaxe;
	public Sprite Halberd;
	public Sprite Katana;
	public Sprite Longsword;
	public Sprite Hammer;
	public Sprite Battleaxe;
	public Sprite Lance;
	public Sprite Greatsword;
	public Sprite Maul;
	public Sprite ThrowingKnife;
	public Sprite Dart;
	public Sprite Shortbow;
	public Sprite Sling;
	public Sprite Javelin;
	public Sprite Crossbow;
	public Sprite ThrowingAxe;
	public Sprite Longbow;
	public Sprite Arbalest;
	public Sprite Greatbow;
	public Sprite FlameWand;
	public Sprite VolticWand;
	public Sprite FrostWand;
	public Sprite IchorWand;
	public Sprite VenomWand;
	public Sprite HolyWand;
	public Sprite FlameStaff;
	public Sprite VolticStaff;
	public Sprite FrostStaff;
	public Sprite IchorStaff;
	public Sprite VenomStaff;
	public Sprite HolyStaff;
	public Sprite Flask;
	public Sprite FlameFlask;
	public Sprite VolticFlask;
	public Sprite FrostFlask;
	public Sprite IchorFlask;
	public Sprite VenomFlask;
	public Sprite HolyFlask;
	public Sprite Talisman;
	public Sprite Buckler;
	public Sprite KiteShield;
	public Sprite WallShield;
	public Sprite Brarator;
	public Sprite Fetish;
	public Sprite ParryDagger;
	public Sprite Bracer;

	/// <summary>
	/// Unity's overloaded equality on Sprite also treats a destroyed or missing asset reference as
	/// null here, so those cases get Default too. Any exception thrown by InternalGet is not caught
	/// and reaches the caller.
	/// </summary>
	public Sprite Get(WeaponType weapon, EnchantType enchant) {
		Sprite sprite = InternalGet(weapon, enchant);
		if (sprite == null) {
			return Default;
		}
		return sprite;
	}

	private Sprite InternalGet(WeaponType weapon, EnchantType enchant) {
		switch (weapon) {
		default:
			// Every weapon type the table knows has a case, so reaching this line means a type
			// without a sprite slot.
			throw new NUtility.Shared.EnumValueException();
		case WeaponType.Fist:
			return Fist;
		case WeaponType.Clawfist:
			return Clawfist;
		case WeaponType.Dagger:
			return Dagger;
		case WeaponType.Knuckleduster:
			return Knuckleduster;
		case WeaponType.Club:
			return Club;
		case WeaponType.Rapier:
			return Rapier;
		case WeaponType.Quarterstaff:
			return Quarterstaff;
		case WeaponType.Shortsword:
			return Shortsword;
		case WeaponType.Spear:
			return Spear;
		case WeaponType.Mace:
			return Mace;
		case WeaponType.Blackjack:
			return Blackjack;
		case WeaponType.Morningstar:
			return Morningstar;
		case WeaponType.Handaxe:
			return Handaxe;
		case WeaponType.Halberd:
			return Halberd;
		case WeaponType.Katana:
			return Katana;
		case WeaponType.Longsword:
			return Longsword;
		case WeaponType.Hammer:
			return Hammer;

		case WeaponType.Battleaxe:
			return Battleaxe;
		case WeaponType.Lance:
			return Lance;
		case WeaponType.Greatsword:
			return Greatsword;
		case WeaponType.Maul:
			return Maul;

		case WeaponType.Sling:
			return Sling;
		case WeaponType.ThrowingKnife:
			return ThrowingKnife;
		case WeaponType.Dart:
			return Dart;
		case WeaponType.Shortbow:
			return Shortbow;
		case WeaponType.Javelin:
			return Javelin;
		case WeaponType.ThrowingAxe:
			return ThrowingAxe;
		case WeaponType.Crossbow:
			return Crossbow;
		case WeaponType.Longbow:
			return Longbow;
		case WeaponType.Arbalest:
			return Arbalest;
		case WeaponType.Greatbow:
			return Greatbow;

		// Enchants map onto differently named fields: Lightning to Voltic, Disease to Ichor,
		// Poison to Venom. For example, Wand with Fire returns FlameWand.
		case WeaponType.Wand:
			switch (enchant) {
			// An enchant outside the six handled ones, including none, leaves a wand without a
			// sprite, and Get then shows Default.
			default:
				return null;
			case EnchantType.Lightning:
				return VolticWand;
			case EnchantType.Fire:
				return FlameWand;
			case EnchantType.Frost:
				return FrostWand;
			case EnchantType.Poison:
				return VenomWand;
			case EnchantType.Disease:
				return IchorWand;
			case EnchantType.Holy:
				return HolyWand;
			}
		// Uses the same enchant mapping as wands, with the same null result for other enchants.
		case WeaponType.Staff:
			switch (enchant) {
			default:
				return null;
			case EnchantType.Lightning:
				return VolticStaff;
			case EnchantType.Fire:
				return FlameStaff;
			case EnchantType.Frost:
				return FrostStaff;
			case EnchantType.Poison:
				return VenomStaff;
			case EnchantType.Disease:
				return IchorStaff;
			case EnchantType.Holy:
				return HolyStaff;
			}
		// Unlike wands and staves, a flask with an unhandled enchant falls back to the plain Flask
		// sprite. It reaches Default only when that field is empty.
		case WeaponType.Flask:
			switch (enchant) {
			default:
				return Flask;
			case EnchantType.Lightning:
				return VolticFlask;
			case EnchantType.Fire:
				return FlameFlask;
			case EnchantType.Frost:
				return FrostFlask;
			case EnchantType.Poison:
				return VenomFlask;
			case EnchantType.Disease:
				return IchorFlask;
			case EnchantType.Holy:
				return HolyFlask;
			}

		// Talismans, shields and the remaining off-hand items ignore the enchant entirely.
		case WeaponType.Talisman:
			return Talisman;
		case WeaponType.Buckler:
			return Buckler;
		case WeaponType.KiteShield:
			return KiteShield;
		case WeaponType.WallShield:
			return WallShield;
		case WeaponType.Brarator:
			return Brarator;
		case WeaponType.Fetish:
			return Fetish;
		case WeaponType.ParryDagger:
			return ParryDagger;
		case WeaponType.Bracer:
			return Bracer;
		}
	}
}

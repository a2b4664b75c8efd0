/*
 * Maps each trinket type to a sprite assigned in the inspector. Get looks up the type's own field
 * and falls back to Default when that field is unassigned, so it returns null only if Default is
 * also unassigned. Types with no case of their own use Pet when the type reports itself as a pet,
 * and Default otherwise.
 */
using System;
using ThePit.Logic.Items;
using UnityEngine;

[Serializable]
public class TrinketSprites
{
	/// <summary>
	/// Returned when a type's own sprite is unassigned, and for non-pet types that have no case of
	/// their own.
	/// </summary>
	public Sprite Default;
	public Sprite Pet;
	public Sprite Anklet;
	public Sprite Band;
	public Sprite Bangle;
	public Sprite Bauble;
	public Sprite Beads;
	public Sprite Bracelet;
	public Sprite Brooch;
	public Sprite Choker;
	public Sprite Circlet;
	public Sprite Collar;
	public Sprite Crown;
	public Sprite Diadem;
	public Sprite Earrings;
	public Sprite Locket;
	public Sprite Pendant;
	public Sprite Ring;
	public Sprite Tiara;
	public Sprite Amulet;
	public Sprite Charm;
	public Sprite Medallion;

	/// <summary>
	/// For example, a Ring with no Ring sprite assigned returns Default.
	/// </summary>
	public Sprite Get(TrinketType type)
	{
		var sprite = InternalGet(type);

		if (sprite == null)
		{
			return Default;
		}

		return sprite;
	}

	private Sprite InternalGet(TrinketType type)
	{
		switch (type)
		{
			default:
			{
				// Every type not listed below lands here, and all pet types share the single Pet
				// sprite.
				return type.IsPet() ? Pet : Default;
			}

			case TrinketType.Anklet:
			{
				return Anklet;
			}

			case TrinketType.Band:
			{
				return Band;
			}

			case TrinketType.Bangle:
			{
				return Bangle;
			}

			case TrinketType.Bauble:
			{
				return Bauble;
			}

			case TrinketType.Beads:
			{
				return Beads;
			}

			case TrinketType.Bracelet:
			{
				return Bracelet;
			}

			case TrinketType.Brooch:
			{
				return Brooch;
			}

			case TrinketType.Choker:
			{
				return Choker;
			}

			case TrinketType.Circlet:
			{
				return Circlet;
			}

			case TrinketType.Collar:
			{
				return Collar;
			}

			case TrinketType.Crown:
			{
				return Crown;
			}

			case TrinketType.Diadem:
			{
				return Diadem;
			}

			case TrinketType.Earrings:
			{
				return Earrings;
			}

			case TrinketType.Locket:
			{
				return Locket;
			}

			case TrinketType.Pendant:
			{
				return Pendant;
			}

			case TrinketType.Ring:
			{
				return Ring;
			}

			case TrinketType.Tiara:
			{
				return Tiara;
			}

			case TrinketType.Amulet:
			{
				return Amulet;
			}

			case TrinketType.Charm:
			{
				return Charm;
			}

			case TrinketType.Medallion:
			{
				return Medallion;
			}
		}
	} 
}

/*
 * Tracks the scene objects built for one dungeon grid node and animates them in and out of view.
 * DungeonNodeDisplay holds the node's tile, collider, portal, relic, resource, fog and highlight
 * objects, plus a visibility flag for each. UpdateLerps shows a node only while its own dungeon is
 * the one passed in. It slides each shown object up from below ground and sinks hidden ones until
 * they can be deactivated. DestroyAll and DestroyTerritory destroy these objects and clear the
 * references. Three serializable tables map crafting materials, squad slot indices and portal
 * types to prefabs or local positions.
 */
using System;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using UnityEngine;

public class DungeonNodeDisplay
{
	public readonly DungeonNode Node;

	public readonly Vector3 Position;

	public int LastConfigId = int.MinValue;

	public DungeonNodeBuilder Builder;

	public GameObject PortalPrefab;

	public GameObject Tile;

	public GameObject SwProp;

	public GameObject Portal;

	public GameObject Collider;

	public GameObject Relic;

	public GameObject Resource;

	public DungeonResource LastResourceType;

	public GameObject FogOfWar;

	public DungeonNodeHighlight ProtectedHighlight;

	public DungeonNodeHighlight TerritoryHighlight;

	/// <summary>
	/// UpdateLerps ANDs these flags with the dungeon match, so setting one to true has no effect
	/// while another dungeon is being shown.
	/// </summary>
	public bool IsFogOfWarVisible;

	public bool IsRelicVisible;

	public bool IsResourceVisible;

	public bool IsPortalVisible;

	/// <summary>
	/// Captured from the node at construction and compared with the argument of UpdateLerps on
	/// every call.
	/// </summary>
	private readonly PitDungeon _dungeon;

	private bool _isVisible;

	public DungeonNodeDisplay(DungeonNode node)
	{
		Node = node;
		_dungeon = node.Dungeon;
		// Fixed at construction from the grid coordinates with height 0; being readonly, it is not
		// recomputed later.
		Position = DungeonMath.GetNodePosition(node.X, node.Y, 0f);
	}

	/// <summary>
	/// Each object is destroyed only if present, then every field is nulled. Unity defers Destroy
	/// to the end of the frame, so the nulling is what makes the node read as empty straight away.
	/// Builder and PortalPrefab are only dropped, not destroyed.
	/// </summary>
	public void DestroyAll()
	{
		if (Collider != null)
		{
			UnityEngine.Object.Destroy(Collider);
		}
		if (Tile != null)
		{
			UnityEngine.Object.Destroy(Tile);
		}
		if (Portal != null)
		{
			UnityEngine.Object.Destroy(Portal);
		}
		if (Relic != null)
		{
			UnityEngine.Object.Destroy(Relic);
		}
		if (Resource != null)
		{
			UnityEngine.Object.Destroy(Resource);
		}
		if (FogOfWar != null)
		{
			UnityEngine.Object.Destroy(FogOfWar);
		}
		if (ProtectedHighlight != null)
		{
			// The highlight is a component, so its whole GameObject is destroyed rather than only
			// the component.
			UnityEngine.Object.Destroy(ProtectedHighlight.gameObject);
		}
		DestroyTerritory();
		Collider = null;
		Tile = null;
		Builder = null;
		Portal = null;
		PortalPrefab = null;
		Relic = null;
		Resource = null;
		LastResourceType = null;
		FogOfWar = null;
		ProtectedHighlight = null;
	}

	/// <summary>
	/// Can be called on its own to drop only the territory highlight while the other objects stay.
	/// </summary>
	public void DestroyTerritory()
	{
		if (TerritoryHighlight != null)
		{
			UnityEngine.Object.Destroy(TerritoryHighlight.gameObject);
		}
		TerritoryHighlight = null;
	}

	/// <summary>
	/// Intended for repeated calls, because each call moves the objects by one step scaled by
	/// Time.deltaTime. The collider is switched at once, while the other objects are animated.
	/// </summary>
	public void UpdateLerps(PitDungeon dungeon)
	{
		_isVisible = _dungeon == dungeon;
		if (Collider != null && Collider.activeSelf != _isVisible)
		{
			Collider.SetActive(_isVisible);
		}
		// The rise time from the hidden depth is depth divided by speed: the tile takes 3/8 =
		// 0.375 s, the fog 2/3 ≈ 0.67 s, and relic, resource and portal 3/4.5 ≈ 0.67 s.
		UpdateObjectLerp(Tile, _isVisible, -3f, 8f);
		UpdateObjectLerp(FogOfWar, _isVisible && IsFogOfWarVisible, -2f, 3f);
		UpdateObjectLerp(Relic, _isVisible && IsRelicVisible, -3f, 4.5f);
		UpdateObjectLerp(Resource, _isVisible && IsResourceVisible, -3f, 4.5f);
		UpdateObjectLerp(Portal, _isVisible && IsPortalVisible, -3f, 4.5f);
	}

	/// <summary>
	/// Treats world height 0 as the resting place and hiddenYOffset as the hidden depth. Shown
	/// objects rise to 0 and are clamped there; hidden ones sink until they are at or below the
	/// depth, then are deactivated. A null object is ignored.
	/// </summary>
	private static void UpdateObjectLerp(GameObject obj, bool isVisible, float hiddenYOffset, float lerpSpeed)
	{
		if (obj == null)
		{
			return;
		}
		Transform transform = obj.transform;
		if (isVisible)
		{
			if (!obj.activeSelf)
			{
				// An inactive object is moved to the hidden depth before activation, so it rises
				// into view instead of appearing at its resting height.
				Vector3 position = transform.position;
				position.y = hiddenYOffset;
				transform.position = position;
				obj.SetActive(true);
			}
			if (transform.position.y < 0f)
			{
				// Translate with one argument moves along the object's local up axis, while the
				// check above reads world height.
				transform.Translate(Vector3.up * Time.deltaTime * lerpSpeed);
			}
			else if (transform.position.y > 1E-06f)
			{
				// Snaps back when the last step overshoots: for example, y = -0.05 plus a step of
				// 0.13 gives 0.08, and the next call sets it to 0. The 1e-6 margin stops the
				// position being rewritten on every call once it rests at 0.
				transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
			}
		}
		else if (obj.activeSelf)
		{
			if (transform.position.y <= hiddenYOffset)
			{
				// A sinking object may end below the depth, which is harmless because showing it
				// again resets it to the depth first.
				obj.SetActive(value: false);
			}
			else
			{
				transform.Translate(Vector3.down * Time.deltaTime * lerpSpeed);
			}
		}
	}
}
/// <summary>
/// Holds one prefab per crafting material. Get returns null both for a material without a case and
/// for an unassigned slot, so callers must handle null.
/// </summary>
[Serializable]
public class DungeonResourceNodePrefabs
{
	public GameObject Skull;

	public GameObject Wood;

	public GameObject Metal;

	public GameObject Leather;

	public GameObject Water;

	public GameObject Stone;

	public GameObject Parchment;

	public GameObject Cloth;

	public GameObject Crystal;

	public GameObject Fire;

	public GameObject Ice;

	public GameObject Voltic;

	public GameObject Ichor;

	public GameObject Blood;

	public GameObject Spirit;

	public GameObject Get(CraftingMaterial type)
	{
		switch (type)
		{
		case CraftingMaterial.Skull:
			return Skull;
		case CraftingMaterial.Wood:
			return Wood;
		case CraftingMaterial.Metal:
			return Metal;
		case CraftingMaterial.Leather:
			return Leather;
		case CraftingMaterial.Water:
			return Water;
		case CraftingMaterial.Stone:
			return Stone;
		case CraftingMaterial.Parchment:
			return Parchment;
		case CraftingMaterial.Cloth:
			return Cloth;
		case CraftingMaterial.Crystal:
			return Crystal;
		case CraftingMaterial.Fire:
			return Fire;
		case CraftingMaterial.Ice:
			return Ice;
		case CraftingMaterial.Voltic:
			return Voltic;
		case CraftingMaterial.Ichor:
			return Ichor;
		case CraftingMaterial.Blood:
			return Blood;
		case CraftingMaterial.Spirit:
			return Spirit;
		default:
			return null;
		}
	}
}
/// <summary>
/// Holds 28 anchor objects whose local positions, relative to their parent, are the squad slots.
/// Index 0 is MySquad00AndRelic, 1 to 5 are MySquad00 to MySquad04, and 6 to 27 are Position01 to
/// Position22.
/// </summary>
[Serializable]
public class DungeonSquadPositions
{
	public GameObject MySquad00AndRelic;

	public GameObject MySquad00;

	public GameObject MySquad01;

	public GameObject MySquad02;

	public GameObject MySquad03;

	public GameObject MySquad04;

	public GameObject Position01;

	public GameObject Position02;

	public GameObject Position03;

	public GameObject Position04;

	public GameObject Position05;

	public GameObject Position06;

	public GameObject Position07;

	public GameObject Position08;

	public GameObject Position09;

	public GameObject Position10;

	public GameObject Position11;

	public GameObject Position12;

	public GameObject Position13;

	public GameObject Position14;

	public GameObject Position15;

	public GameObject Position16;

	public GameObject Position17;

	public GameObject Position18;

	public GameObject Position19;

	public GameObject Position20;

	public GameObject Position21;

	public GameObject Position22;

	/// <summary>
	/// Builds a new array on each call. Its length of 28 must match the indices Get accepts, and an
	/// unassigned anchor makes the call fail rather than return a default position.
	/// </summary>
	public Vector3[] GetPositions()
	{
		Vector3[] array = new Vector3[28];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = Get(i);
		}
		return array;
	}

	/// <summary>
	/// Example: Get(6) gives Position01, because the Position names start five indices after the
	/// MySquad slots. Any index outside 0 to 27 throws ArgumentOutOfRangeException.
	/// </summary>
	public Vector3 Get(int index)
	{
		return index switch
		{
			0 => MySquad00AndRelic.transform.localPosition, 
			1 => MySquad00.transform.localPosition, 
			2 => MySquad01.transform.localPosition, 
			3 => MySquad02.transform.localPosition, 
			4 => MySquad03.transform.localPosition, 
			5 => MySquad04.transform.localPosition, 
			6 => Position01.transform.localPosition, 
			7 => Position02.transform.localPosition, 
			8 => Position03.transform.localPosition, 
			9 => Position04.transform.localPosition, 
			10 => Position05.transform.localPosition, 
			11 => Position06.transform.localPosition, 
			12 => Position07.transform.localPosition, 
			13 => Position08.transform.localPosition, 
			14 => Position09.transform.localPosition, 
			15 => Position10.transform.localPosition, 
			16 => Position11.transform.localPosition, 
			17 => Position12.transform.localPosition, 
			18 => Position13.transform.localPosition, 
			19 => Position14.transform.localPosition, 
			20 => Position15.transform.localPosition, 
			21 => Position16.transform.localPosition, 
			22 => Position17.transform.localPosition, 
			23 => Position18.transform.localPosition, 
			24 => Position19.transform.localPosition, 
			25 => Position20.transform.localPosition, 
			26 => Position21.transform.localPosition, 
			27 => Position22.transform.localPosition, 
			_ => throw new ArgumentOutOfRangeException("index"), 
		};
	}
}
[Serializable]
public class DungeonPortalPrefabs
{
	public GameObject Default;

	public GameObject GuildHall;

	public GameObject Portal01;

	public GameObject Portal02;

	public GameObject Portal03;

	public GameObject Portal04;

	public GameObject Portal05;

	public GameObject Portal06;

	public GameObject Portal07;

	public GameObject Portal08;

	public GameObject Portal09;

	public GameObject Portal10;

	public GameObject Portal11;

	public GameObject Portal12;

	public GameObject Portal13;

	public GameObject Portal14;

	public GameObject Portal15;

	public GameObject Portal16;

	public GameObject Portal17;

	public GameObject Portal18;

	public GameObject Portal19;

	public GameObject Portal20;

	/// <summary>
	/// NULL yields null, meaning no portal. Any other type whose slot is empty falls back to
	/// Default, which may itself be null.
	/// </summary>
	public GameObject Get(DungeonPortalType type)
	{
		if (type == DungeonPortalType.NULL)
		{
			return null;
		}
		GameObject internalPrefab = GetInternal(type);
		// Uses Unity's overloaded comparison, so a destroyed prefab also counts as an empty slot.
		if (!(internalPrefab == null))
		{
			return internalPrefab;
		}
		return Default;
	}

	/// <summary>
	/// Types with no case here map straight to the Default slot.
	/// </summary>
	private GameObject GetInternal(DungeonPortalType type)
	{
		return type switch
		{
			DungeonPortalType.GuildHall => GuildHall, 
			DungeonPortalType.Portal01 => Portal01, 
			DungeonPortalType.Portal02 => Portal02, 
			DungeonPortalType.Portal03 => Portal03, 
			DungeonPortalType.Portal04 => Portal04, 
			DungeonPortalType.Portal05 => Portal05, 
			DungeonPortalType.Portal06 => Portal06, 
			DungeonPortalType.Portal07 => Portal07, 
			DungeonPortalType.Portal08 => Portal08, 
			DungeonPortalType.Portal09 => Portal09, 
			DungeonPortalType.Portal10 => Portal10, 
			DungeonPortalType.Portal11 => Portal11, 
			DungeonPortalType.Portal12 => Portal12, 
			DungeonPortalType.Portal13 => Portal13, 
			DungeonPortalType.Portal14 => Portal14, 
			DungeonPortalType.Portal15 => Portal15, 
			DungeonPortalType.Portal16 => Portal16, 
			DungeonPortalType.Portal17 => Portal17, 
			DungeonPortalType.Portal18 => Portal18, 
			DungeonPortalType.Portal19 => Portal19, 
			DungeonPortalType.Portal20 => Portal20, 
			_ => Default, 
		};
	}
}

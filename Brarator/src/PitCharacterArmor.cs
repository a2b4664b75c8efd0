using System;
using ThePit.Logic;
using UnityEngine;

/// <summary>
/// One armour or weapon part of a model and its material for each rarity, Rarity01 (R1) to
/// Rarity06 (R6). Any other rarity uses Rarity01.
/// </summary>
[Serializable]
public class PitCharacterArmor
{
	public Renderer Target;
	public Material Rarity01;
	public Material Rarity02;
	public Material Rarity03;
	public Material Rarity04;
	public Material Rarity05;
	public Material Rarity06;

	/// <summary>
	/// A material dropped by DestroyUnusedMaterials leaves the part as it is.
	/// </summary>
	public void Show(RarityType rarity)
	{
		Material material;
		switch (rarity)
		{
			case RarityType.R2: material = Rarity02; break;
			case RarityType.R3: material = Rarity03; break;
			case RarityType.R4: material = Rarity04; break;
			case RarityType.R5: material = Rarity05; break;
			case RarityType.R6: material = Rarity06; break;
			default: material = Rarity01; break;
		}
		if (material != null && Target != null)
		{
			Target.sharedMaterial = material;
		}
	}

	/// <summary>
	/// Drops every rarity material but the one shown. The materials are shared assets, so they
	/// are released rather than destroyed.
	/// </summary>
	public void DestroyUnusedMaterials()
	{
		Material shown = Target == null ? null : Target.sharedMaterial;
		if (Rarity01 != shown) Rarity01 = null;
		if (Rarity02 != shown) Rarity02 = null;
		if (Rarity03 != shown) Rarity03 = null;
		if (Rarity04 != shown) Rarity04 = null;
		if (Rarity05 != shown) Rarity05 = null;
		if (Rarity06 != shown) Rarity06 = null;
	}
}

using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// One hair style or skin part of a character model: the renderer and up to five colour
/// materials. A colour number picks among the materials that are set, wrapping around.
/// </summary>
[Serializable]
public class PitCharacterSkin
{
	public Renderer Target;
	public Material Color01;
	public Material Color02;
	public Material Color03;
	public Material Color04;
	public Material Color05;

	private Material[] Colors
	{
		get { return new[] { Color01, Color02, Color03, Color04, Color05 }.Where(o => o != null).ToArray(); }
	}

	public void Show(byte color)
	{
		Material[] colors = Colors;
		if (colors.Length > 0)
		{
			Target.sharedMaterial = colors[color % colors.Length];
		}
		Target.gameObject.SetActive(true);
	}

	public void Hide()
	{
		Target.gameObject.SetActive(false);
	}

	/// <summary>
	/// Drops every colour but the one shown. The materials are shared assets, so they are released
	/// rather than destroyed; a later Show keeps the shown colour.
	/// </summary>
	public void DestroyUnusedMaterials()
	{
		Material shown = Target.sharedMaterial;
		if (Color01 != shown) Color01 = null;
		if (Color02 != shown) Color02 = null;
		if (Color03 != shown) Color03 = null;
		if (Color04 != shown) Color04 = null;
		if (Color05 != shown) Color05 = null;
	}
}

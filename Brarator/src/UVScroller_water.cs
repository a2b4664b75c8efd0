/*
 * Every frame, scrolls the material's main, height and foam textures by an offset of game time
 * times scrollSpeed.
 */
using System;
using UnityEngine;

[Serializable]
public class UVScroller_water : MonoBehaviour
{
	public float scrollSpeed;

	public UVScroller_water ()
	{
		scrollSpeed = 0.1f;
	}

	public void Update ()
	{
		float offset = Time.time * scrollSpeed;
		Material mat = GetComponent<Renderer>().material;
		mat.SetTextureOffset("_MainTex", new Vector2(offset / 2f, offset * 1f));
		mat.SetTextureOffset("_HeightTex", new Vector2(offset / 2f, offset * 1f));
		// Foam moves half as fast sideways as the other maps: at 10 s with speed 0.1, the offset
		// is 1, giving (0.25, 1).
		mat.SetTextureOffset("_FoamTex", new Vector2(offset / 4f, offset * 1f));
	}

	public void Main ()
	{
	}
}

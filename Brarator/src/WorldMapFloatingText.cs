/*
 * Places a title and an optional subtitle as a floating label on the world map, turned to face the
 * camera. Set shows the label and scales it evenly. It then moves the label from the target plus
 * offset toward the camera, turns it to the camera and zeroes the locked rotation axes.
 * SetInvasion is the public entry point, and it labels a target with a faction's name.
 */
using Brarator.Unity;
using ThePit.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapFloatingText : SbBehaviour
{
	public TextMeshPro Title;

	public TextMeshPro Subtitle;

	public bool LockRotationX;

	public bool LockRotationY = true;

	public bool LockRotationZ;

	/// <summary>
	/// Distance in world units that the label is pulled from its anchor toward the camera.
	/// </summary>
	public float MoveTowardsCamera = 0.5f;

	public float InvasionOffsetY = 5f;

	private void Set(Vector3 target, string title, Color32 titleColor, string subtitle,
		Color32 subtitleColor, float targetScale, Vector3 offset)
	{
		Enable();
		Title.text = title;
		Title.color = titleColor;

		if (!string.IsNullOrEmpty(subtitle))
		{
			Subtitle.gameObject.Enable();
			Subtitle.text = subtitle;
			Subtitle.color = subtitleColor;
		}
		else
		{
			Subtitle.gameObject.Disable();
		}

		var cameraPos = Camera.main.transform.position;

		transform.localScale = new Vector3(targetScale, targetScale, targetScale);
		// MoveTowards stops at the camera, so a distance larger than the gap places the label at
		// the camera position.
		transform.position = Vector3.MoveTowards(target + offset, cameraPos, MoveTowardsCamera);
		transform.LookAt(cameraPos);

		var r = transform.rotation.eulerAngles;

		if (LockRotationX)
		{
			r.x = 0;
		}
		if (LockRotationY)
		{
			r.y = 0;
		}
		if (LockRotationZ)
		{
			r.z = 0;
		}

		transform.rotation = Quaternion.Euler(r);
	}

	public bool SetInvasion(GameObject floatAboveTarget, DireFaction faction)
	{
		var pos = floatAboveTarget.transform.position;

		// The target's height is replaced, not offset: the label sits at InvasionOffsetY plus the
		// one-unit up offset, e.g. 6 with the default of 5.
		pos.y = InvasionOffsetY;

		Set(pos, "Invasion", UiManager.Instance.UiButtonForegroundRed,
			faction.GetName(), Color.white, 1, Vector3.up);

		// Returns true in every case.
		return true;
	}
}

/*
 * Sets up a character's visual state and passes gameplay moments on to audio and effects. Awake
 * creates Bottom and Forward marker children, finds the child PitCharacterAnimator and caches
 * skinned renderers for outline changes. Init stores the fighter, and OnHit, OnDeath, OnFootstep
 * and OnAttackBegin pass it to DireAudioManager and read its Race, so Init has to run first.
 * SetHair, SetArmor and SetSkin apply one value to every configured part, and the DestroyUnused
 * methods ask each part to drop materials it doesn't need.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class PitCharacter : MonoBehaviour
{
	public GameObject Top;
	/// <summary>
	/// Awake reads this object's height to place Forward, and hit and death effects are parented
	/// under it, so it must be assigned before Awake.
	/// </summary>
	public GameObject Center;
	/// <summary>
	/// Shown or hidden by SetHair.
	/// </summary>
	public GameObject[] Helmet;
	public bool ShowHairWithHelmet;
	/// <summary>
	/// Init switches these on or off to match the fighter's ShowVanity.
	/// </summary>
	public GameObject[] Vanity;
	/// <summary>
	/// Attachment points. PitCharacterAnimator.MountWeapons parents weapons to MP_RightHand,
	/// MP_LeftHand and MP_Shield.
	/// </summary>
	public GameObject MP_HeadTop;
	public GameObject MP_PortraitLookAt;
	public GameObject MP_LeftShoulder;
	public GameObject MP_RightShoulder;
	public GameObject MP_RightHand;
	public GameObject MP_LeftHand;
	public GameObject MP_Shield;
	public GameObject MP_LeftHipHolster;
	public GameObject MP_RightHipHolster;
	public GameObject MP_BackHolster;
	/// <summary>
	/// Empty by default, so the loops over these arrays run without errors when nothing is
	/// assigned.
	/// </summary>
	public PitCharacterSkin[] Hairs = new PitCharacterSkin[0];
	public PitCharacterArmor[] ArmorParts = new PitCharacterArmor[0];
	public PitCharacterSkin[] SkinParts = new PitCharacterSkin[0];
	/// <summary>
	/// Adds one extra hair index that maps to no hair at all; see GetHair.
	/// </summary>
	public bool CanBeBald = true;

	private GameObject _forward;
	private GameObject _bottom;

	public GameObject Forward
	{
		get { return _forward; }
	}

	public GameObject Bottom
	{
		get { return _bottom; }
	}

	private PitCharacterAnimator _animator;
	public PitCharacterAnimator Animator
	{
		get { return _animator; }
	}

	/// <summary>
	/// Remembers which prefab made _groundEffect, so a repeated Init with the same prefab keeps the
	/// existing instance.
	/// </summary>
	private GameObject _lastGroundEffectPrefab;
	private GameObject _groundEffect;

	private void Awake()
	{
		this._bottom = new GameObject("Bottom");
		this._bottom.transform.SetParent(transform, false);
		this._bottom.transform.localPosition = Vector3.zero;

		this._forward = new GameObject("Forward");
		this._forward.transform.SetParent(transform, false);
		// Forward sits one local unit ahead, at the Center's local height. For example, a Center
		// 1.2 above the root gives (0, 1.2, 1).
		Vector3 fv = Vector3.forward;
		fv.y = transform.InverseTransformPoint(this.Center.transform.position).y;
		this._forward.transform.localPosition = fv;

		this._animator = GetComponentInChildren<PitCharacterAnimator>();

		// Cached once here. Call it again after renderers are added or swapped, or the outline
		// setters will miss them.
		DiscoverSkinnedMeshRenderers();
	}

	private SkinnedMeshRenderer[] _smrs;

	public void DiscoverSkinnedMeshRenderers()
	{
		this._smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
	}

	/// <summary>
	/// Skips renderers that are disabled or whose material lacks the property. Using
	/// renderer.material gives each renderer its own material instance.
	/// </summary>
	public void SetOutlineColor(Color32 color)
	{
		SkinnedMeshRenderer[] mrs = this._smrs;
		foreach (var mr in mrs)
		{
			if (mr != null
				&& mr.enabled
				&& mr.material.HasProperty("_OutlineColor")
				)
			{
				mr.material.SetColor("_OutlineColor", color);
			}
		}
	}

	public void SetOutlineWidth(float width)
	{
		SkinnedMeshRenderer[] mrs = this._smrs;
		foreach (var mr in mrs)
		{
			if (mr != null
				&& mr.enabled
				&& mr.material.HasProperty("_OutlineWidth")
				)
			{
				mr.material.SetFloat("_OutlineWidth", width);
			}
		}
	}

	private IPitFighter _fighter;

	public void Init(IPitFighter fighter)
	{
		this._fighter = fighter;
		bool vanity = fighter.ShowVanity;
		if (Vanity != null
		    && Vanity.Length > 0)
		{
			foreach (var vobj in Vanity)
			{
				if (vobj != null
				    && vobj.activeSelf != vanity)
				{
					vobj.SetActive(vanity);
				}
			}
		}

		GameObject effect = Brarator.Unity.SbManager<DireEffectsPrefabManager>.Instance.GetGroundEffect(
			fighter.Race,
			vanity
			);
		// A null effect removes the current instance. A different prefab, or a destroyed instance,
		// is replaced by a fresh one at the root.
		if (effect == null)
		{
			this._lastGroundEffectPrefab = null;
			if (this._groundEffect != null)
			{
				Destroy(this._groundEffect);
			}
		}
		else if (this._lastGroundEffectPrefab != effect
		         || this._groundEffect == null)
		{
			this._lastGroundEffectPrefab = effect;

			if (this._groundEffect != null)
			{
				Destroy(this._groundEffect);
			}

			this._groundEffect = GameObject.Instantiate(effect);
			this._groundEffect.transform.SetParent(transform, false);
			this._groundEffect.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// The helmet shows only when showHelm is set and helmet parts exist. Otherwise it is hidden
	/// and the hair shows. With the helmet on, hair shows only if ShowHairWithHelmet.
	/// </summary>
	public void SetHair(bool showHelm, byte hairType, byte hairColor)
	{
		if (!showHelm || Helmet == null || Helmet.Length == 0)
		{
			Disable(Helmet);
			TurnHairOn(hairType, hairColor);
		}
		else
		{
			Enable(Helmet);
			if (ShowHairWithHelmet)
			{
				TurnHairOn(hairType, hairColor);
			}
			else
			{
				HideAllHair(null);
			}
		}
	}

	/// <summary>
	/// All other hair is hidden first. A null pick (bald) leaves every hair hidden.
	/// </summary>
	private void TurnHairOn(byte hairType, byte hairColor)
	{
		PitCharacterSkin hair = GetHair(hairType);
		HideAllHair(hair);
		if (hair != null)
		{
			hair.Show(hairColor);
		}
	}

	private void HideAllHair(PitCharacterSkin exclude)
	{
		PitCharacterSkin[] hairs = this.Hairs;
		foreach (var skin in hairs)
		{
			if (skin != null && skin != exclude)
			{
				skin.Hide();
			}
		}
	}

	public void SetArmor(ThePit.Logic.RarityType rarity)
	{
		PitCharacterArmor[] armor = this.ArmorParts;
		foreach (var part in armor)
		{
			if (part != null)
			{
				part.Show(rarity);
			}
		}
	}

	public void SetSkin(byte skinColor)
	{
		PitCharacterSkin[] skins = this.SkinParts;
		foreach (var skin in skins)
		{
			if (skin != null)
			{
				skin.Show(skinColor);
			}
		}
	}

	/// <summary>
	/// With three hairs and CanBeBald, idx = hairType % 4: hairType 5 picks index 1, and hairType 7
	/// gives 3, which is past the end, so it returns null (bald). Without CanBeBald, 7 % 3 picks
	/// index 1.
	/// </summary>
	private PitCharacterSkin GetHair(byte hairType)
	{
		if (Hairs.Length == 0)
			return null;

		int idx;
		if (CanBeBald)
		{
			idx = hairType % (Hairs.Length + 1);
		}
		else
		{
			idx = hairType % Hairs.Length;
		}
		if (idx >= Hairs.Length)
			return null;
		return Hairs[idx];
	}

	public void OnHit(bool isCritical)
	{
		if (isCritical)
		{
			// Sound first, then a race-specific effect under Center if the effects manager exists
			// and has one.
			DireAudioManager.PlayOnInjuredCritical(gameObject, _fighter);
		}
		else
		{
			DireAudioManager.PlayOnInjuredNormal(gameObject, _fighter);
		}

		if (Brarator.Unity.SbManager<DireEffectsPrefabManager>.Instance != null)
		{
			GameObject effectPrefab = Brarator.Unity.SbManager<DireEffectsPrefabManager>.Instance.GetOnHit(
				_fighter.Race,
				isCritical
				);

			if (effectPrefab != null)
			{
				GameObject obj = GameObject.Instantiate(effectPrefab);
				obj.transform.SetParent(this.Center.transform, false);
			}
		}
	}

	public void OnDeath(bool isCritical, bool isSilent)
	{
		if (!isSilent)
		{
			DireAudioManager.PlayOnDeath(gameObject, _fighter, isCritical);
		}

		// A critical death hides every renderer under the character, even when isSilent is set.
		// Silent deaths skip only sound and effect.
		if (isCritical)
		{
			Renderer[] all = GetComponentsInChildren<Renderer>();
			foreach (var r in all)
			{
				if (r != null)
				{
					r.enabled = false;
				}
			}
		}

		if (!isSilent)
		{
			GameObject effectPrefab = Brarator.Unity.SbManager<DireEffectsPrefabManager>.Instance.GetOnDeath(
				_fighter.Race,
				isCritical
				);

			if (effectPrefab != null)
			{
				GameObject obj = GameObject.Instantiate(effectPrefab);
				obj.transform.SetParent(this.Center.transform, false);
			}
		}
	}

	private bool _lastFootstepWasLeft;
	public void OnFootstep()
	{
		// Alternates feet on each call; the first call reports a left step.
		this._lastFootstepWasLeft = !this._lastFootstepWasLeft;
		DireAudioManager.PlayFootstep(gameObject, _fighter, this._lastFootstepWasLeft);
	}

	public void OnAttackBegin(bool isCritical)
	{
		if (isCritical)
		{
			DireAudioManager.PlayOnAttackCritical(gameObject, _fighter);
		}
		else
		{
			DireAudioManager.PlayOnAttackNormal(gameObject, _fighter);
		}
	}

	/// <summary>
	/// A lazy sequence: per skin part up to five Color materials, then per armor part up to six
	/// Rarity materials, skipping null slots.
	/// </summary>
	public IEnumerable<Material> GetAllMaterials()
	{
		foreach (var skin in this.SkinParts)
		{
			if (skin.Color01 != null)
				yield return skin.Color01;
			if (skin.Color02 != null)
				yield return skin.Color02;
			if (skin.Color03 != null)
				yield return skin.Color03;
			if (skin.Color04 != null)
				yield return skin.Color04;
			if (skin.Color05 != null)
				yield return skin.Color05;
		}

		foreach (var armor in this.ArmorParts)
		{
			if (armor.Rarity01 != null)
				yield return armor.Rarity01;
			if (armor.Rarity02 != null)
				yield return armor.Rarity02;
			if (armor.Rarity03 != null)
				yield return armor.Rarity03;
			if (armor.Rarity04 != null)
				yield return armor.Rarity04;
			if (armor.Rarity05 != null)
				yield return armor.Rarity05;
			if (armor.Rarity06 != null)
				yield return armor.Rarity06;
		}
	}

	public void DestroyUnusedArmorMaterials()
	{
		PitCharacterArmor[] armor = this.ArmorParts;
		foreach (var p in armor)
		{
			if (p != null)
			{
				p.DestroyUnusedMaterials();
			}
		}
	}

	/// <summary>
	/// Hair parts are PitCharacterSkin too, so they are cleaned here along with the skin.
	/// </summary>
	public void DestroyUnusedSkinMaterials()
	{
		PitCharacterSkin[] skins = this.SkinParts;
		foreach (var p in skins)
		{
			if (p != null)
			{
				p.DestroyUnusedMaterials();
			}
		}

		PitCharacterSkin[] hairs = this.Hairs;
		foreach (var p in hairs)
		{
			if (p != null)
			{
				p.DestroyUnusedMaterials();
			}
		}
	}

	/// <summary>
	/// Tolerates a null array and null entries.
	/// </summary>
	private static void Disable(System.Collections.Generic.IEnumerable<GameObject> objs)
	{
		if (objs != null)
		{
			foreach (var obj in objs)
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			}
		}
	}

	private static void Enable(System.Collections.Generic.IEnumerable<GameObject> objs)
	{
		if (objs != null)
		{
			foreach (var obj in objs)
			{
				if (obj != null)
				{
					obj.SetActive(true);
				}
			}
		}
	}
}

/*
 * Describes an equipped weapon model. Its Category drives classification properties such as
 * ranged, two-handed and belt-holstered, which the enchant and combat code read. SetEnchant
 * attaches a fresh enchant instance whose aura particles emit from this object's MeshRenderer.
 * GetAllMaterials lists the rarity materials that are set.
 */
using UnityEngine;
using ThePit.Logic;
using System.Collections.Generic;
using NUtility;

[DisallowMultipleComponent]
public class PitCharacterWeapon : MonoBehaviour
{
    /// <summary>
    /// Category is the single source for every Is* property and for HolsterOnBelt below; the
    /// enchant lookups also switch on it.
    /// </summary>
    public CharacterWeaponCategory Category;
    /// <summary>
    /// The enchant impact lookup reads Thrust: Always picks pierce effects, Never picks crush
    /// effects, and any other value picks slash effects.
    /// </summary>
    public CharacterWeaponThrust Thrust;
    public bool IsFist;
    /// <summary>
    /// Combat code takes the projectile spawn position from this object whenever the weapon is
    /// ranged and has a ProjectilePrefab.
    /// </summary>
    public GameObject ProjectileEmitter;
    public PitWeaponProjectile ProjectilePrefab;
    public PitCharacterWeaponEnchant Enchant;
    public MeshRenderer ParticleEmitterMesh;
    /// <summary>
    /// Any of the six rarity slots may be null.
    /// </summary>
    public PitCharacterArmor RarityMaterials = new PitCharacterArmor();

    public bool IsBow
    {
        get
        {
            return Category == CharacterWeaponCategory.Bow;
        }
    }

    /// <summary>
    /// Both one-handed and two-handed crossbows count as crossbows.
    /// </summary>
    public bool IsCrossbow
    {
        get
        {
            switch (Category)
            {
                default:
                    return false;
                case CharacterWeaponCategory.Crossbow_1h:
                case CharacterWeaponCategory.Crossbow_2h:
                    return true;
            }
        }
    }

    public bool IsShield
    {
        get
        {
            return Category == CharacterWeaponCategory.Shield;
        }
    }

    public bool IsThrown
    {
        get
        {
            return Category == CharacterWeaponCategory.Throwing;
        }
    }

    public bool IsMagic
    {
        get
        {
            switch (Category)
            {
                case CharacterWeaponCategory.OneHandedMagic:
                case CharacterWeaponCategory.TwoHandedMagic:
                    return true;
                default:
                    return false;

            }
        }
    }

    /// <summary>
    /// Magic and throwing categories count as ranged alongside bows and crossbows, so every IsMagic
    /// weapon is also IsRanged.
    /// </summary>
    public bool IsRanged
    {
        get
        {
            switch (Category)
            {
                case CharacterWeaponCategory.Bow:
                case CharacterWeaponCategory.Crossbow_1h:
                case CharacterWeaponCategory.Crossbow_2h:
                case CharacterWeaponCategory.OneHandedMagic:
                case CharacterWeaponCategory.TwoHandedMagic:
                case CharacterWeaponCategory.Throwing:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Includes two-handed crossbows, but excludes two-handed melee, polearms, bows, shields and
    /// two-handed magic.
    /// </summary>
    public bool HolsterOnBelt
    {
        get
        {
            switch (Category)
            {
                case CharacterWeaponCategory.OneHandedMelee:
                case CharacterWeaponCategory.Throwing:
                case CharacterWeaponCategory.Crossbow_1h:
                case CharacterWeaponCategory.Crossbow_2h:
                case CharacterWeaponCategory.OneHandedMagic:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Shields and throwing weapons are not two-handed. Combat uses this flag to choose the magic
    /// impact size tier.
    /// </summary>
    public bool IsTwoHanded
    {
        get
        {
            switch (Category)
            {
                case CharacterWeaponCategory.TwoHandedMelee:
                case CharacterWeaponCategory.Polearm:
                case CharacterWeaponCategory.Bow:
                case CharacterWeaponCategory.Crossbow_2h:
                case CharacterWeaponCategory.TwoHandedMagic:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Replaces any existing enchant with a new instance of the prefab, parented to this weapon. It
    /// retargets the aura's mesh-shaped particle emitters to this object's own MeshRenderer. It
    /// throws if the prefab is null or this object has no MeshRenderer.
    /// </summary>
    public void SetEnchant(PitCharacterWeaponEnchant enchantPrefab)
    {
        if (enchantPrefab == null)
            throw new System.ArgumentNullException("enchantPrefab");

        // A previous emitter mesh on a separate object is destroyed. One on this object is kept,
        // because destroying its GameObject would destroy the weapon itself.
        if (this.ParticleEmitterMesh != null && this.ParticleEmitterMesh.gameObject != this.gameObject)
        {
            Destroy(this.ParticleEmitterMesh.gameObject);
        }
        // The emitter is always reset to this object's own MeshRenderer, whatever was assigned
        // before.
        this.ParticleEmitterMesh = this.GetComponent<MeshRenderer>();
        if (this.ParticleEmitterMesh == null)
            throw new System.Exception("ParticleEmitterMesh is NULL -- This is not an optional component");

        // The same guard as above applies: only an enchant living on a separate object is
        // destroyed.
        if (this.Enchant != null && this.Enchant.gameObject != this.gameObject)
        {
            Destroy(this.Enchant.gameObject);
        }

        this.Enchant = Instantiate(enchantPrefab);
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // weapon.
        this.Enchant.transform.SetParent(this.transform, false);
        var aura = this.Enchant.Aura;

        if (aura == null)
            return;

        var particle = aura.GetComponent<ParticleSystem>();

        if (particle == null)
            return;

        // The system and its children are stopped while their shape modules are retargeted, and
        // are played again afterwards.
        particle.Stop(true);
        // The shape module is an accessor, so assignments made through this local copy write to
        // the particle system.
        var shape = particle.shape;

        if (shape.enabled && shape.shapeType == ParticleSystemShapeType.MeshRenderer)
        {
            shape.meshRenderer = this.ParticleEmitterMesh;
        }

        // GetComponentsInChildren includes the root system itself and inactive children, so the
        // root is visited again here.
        foreach (var child in particle.GetComponentsInChildren<ParticleSystem>(true))
        {
            var cShape = child.shape;

            if (cShape.enabled && cShape.shapeType == ParticleSystemShapeType.MeshRenderer)
            {
                cShape.meshRenderer = this.ParticleEmitterMesh;
            }
        }

        particle.Play(true);
        // The aura is activated last; this active state is what the enchant's IsEnabled checks.
        this.Enchant.Aura.SetActive(true);
    }

    /// <summary>
    /// Yields materials in slot order from 01 to 06 and skips null slots; the sequence is empty if
    /// no slot is set.
    /// </summary>
    public IEnumerable<Material> GetAllMaterials()
    {
        if (this.RarityMaterials.Rarity01 != null)
            yield return this.RarityMaterials.Rarity01;
        if (this.RarityMaterials.Rarity02 != null)
            yield return this.RarityMaterials.Rarity02;
        if (this.RarityMaterials.Rarity03 != null)
            yield return this.RarityMaterials.Rarity03;
        if (this.RarityMaterials.Rarity04 != null)
            yield return this.RarityMaterials.Rarity04;
        if (this.RarityMaterials.Rarity05 != null)
            yield return this.RarityMaterials.Rarity05;
        if (this.RarityMaterials.Rarity06 != null)
            yield return this.RarityMaterials.Rarity06;
    }
}

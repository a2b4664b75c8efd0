/*
 * Runs one attack from the start of its animation to its resolution. Begin increments the
 * attacker's and target's ActiveCombatEvents counters and starts the attack animation with three
 * callbacks. At the connect point, ranged weapons with a projectile prefab launch a projectile;
 * all other weapons resolve at once. Resolution spawns the enchant impact effects at the hit
 * location and calls the caller's resolved callback with its state. The animation-end callback
 * decrements the counters.
 */
using ThePit.Logic;
using System;
using UnityEngine;
using NUtility.Shared;

public class PitCombatEvent
{
    public readonly PitCharacterAnimator Attacker;
    public readonly PitCharacterAnimator Target;
    public readonly PitCharacterWeapon Weapon;
    public readonly bool IsCritical;
    public readonly bool IsMiss;

    /// <summary>
    /// Set at connect only for projectile attacks; ResolveAttack uses it as the first choice of
    /// impact location.
    /// </summary>
    public GameObject AttackConnectTarget;

    /// <summary>
    /// Optional callback that receives the launched projectile and its target object.
    /// </summary>
    private readonly Action<PitWeaponProjectile, GameObject> _onProjectileCallback;
    private readonly Action<PitCombatEvent, object> _onResolvedCallback;
    private readonly object _onResolvedState;
        
    public PitCombatEvent(PitCharacterAnimator attacker, PitCharacterAnimator target, PitCharacterWeapon weapon, bool isCritical, bool isMiss,
        Action<PitWeaponProjectile, GameObject> onProjectile, Action<PitCombatEvent, object> onResolved, object onResolvedState)
    {
        this.Attacker = attacker;
        this.Target = target;
        this.Weapon = weapon;
        this.IsCritical = isCritical;
        this.IsMiss = isMiss;
        this._onProjectileCallback = onProjectile;
        this._onResolvedCallback = onResolved;
        this._onResolvedState = onResolvedState;
    }

    /// <summary>
    /// Each increment here is matched by the decrement in OnAttackAnimationEnd. Target may be null,
    /// for example for a swing at empty space.
    /// </summary>
    public void Begin()
    {
        this.Attacker.ActiveCombatEvents++;
        if (this.Target != null)
        {
            this.Target.ActiveCombatEvents++;
        }

        this.Attacker.BeginAttack(this.Weapon, this.IsCritical, OnAttackAnimationBegin, OnAttackAnimationConnect, OnAttackAnimationEnd);

        // Magic and melee weapons notify the character immediately; bows, crossbows and throwing
        // weapons skip this call.
        if (this.Weapon.IsMagic || !this.Weapon.IsRanged)
        {
            this.Attacker.Character.OnAttackBegin(this.IsCritical);
        }
    }

    private void OnAttackAnimationBegin()
    {
        DireAudioManager.PlayWeaponAttackBegin(this.Weapon.gameObject, this.Weapon.Category, this.Weapon.IsFist);
    }

    private void OnAttackAnimationEnd()
    {
        this.Attacker.ActiveCombatEvents--;
        if (this.Target != null)
        {
            this.Target.ActiveCombatEvents--;
        }
    }

    private void OnAttackAnimationConnect()
    {
        // EnchantType.NULL is used for an unenchanted weapon when choosing the connect sound.
        var enchant = (this.Weapon.Enchant == null) ? EnchantType.NULL : this.Weapon.Enchant.Enchant;
        DireAudioManager.PlayWeaponAttackConnect(this.Weapon.gameObject, this.Weapon.Category, enchant);

        // A ranged weapon without a ProjectilePrefab resolves immediately, like a melee weapon.
        if (this.Weapon.IsRanged && this.Weapon.ProjectilePrefab != null)
        {
            var prefab = this.Weapon.ProjectilePrefab;
            var projectileAdd = (this.Weapon.Enchant == null) ? null : this.Weapon.Enchant.GetProjectileAddPrefab(this.Weapon, this.IsCritical);
            var attackStart = this.Weapon.ProjectileEmitter;
            // A miss aims at the target's MP_Shield or at a temporary point; a hit aims at the
            // target's Center, so a hit needs a non-null Target.
            this.AttackConnectTarget = this.IsMiss ? GetMissTarget() : GetHitTarget();
            // ResolveAttack becomes the projectile's connect callback, so resolution waits until
            // the projectile arrives.
            var projectile = prefab.Instantiate(attackStart.transform.position, this.AttackConnectTarget, projectileAdd, ResolveAttack);
            if (this._onProjectileCallback != null)
            {
                this._onProjectileCallback(projectile, this.AttackConnectTarget);
            }
        }
        else
        {
            ResolveAttack();
        }
    }

    /// <summary>
    /// With no target, places a temporary marker about 6 to 12 units along the attacker's facing,
    /// at height 0.1. For example, a roll of 850 gives 8.5 units. The marker destroys itself after
    /// 60 seconds.
    /// </summary>
    private GameObject GetMissTarget()
    {
        if (this.Target != null)
        {
            return this.Target.Character.MP_Shield;
        }
        else
        {
            var attacker = this.Attacker.Character;
            var p = attacker.Center.transform.position;
            var f = attacker.Forward.transform.position;
            // Ray normalizes its direction, so GetPoint measures distance in world units whatever
            // the gap between Center and Forward.
            var facing = (f - p);
            var facingRay = new Ray(p, facing);
            var rayOrigin = facingRay.GetPoint((RNG.R.Next(600, 1200) / 100.0f));
            rayOrigin.y = 0.1f;
            var missTarget = new GameObject("AttackMissTarget");
            missTarget.transform.position = rayOrigin;
            GameObject.Destroy(missTarget, 60f);
            return missTarget;
        }
    }

    private GameObject GetHitTarget()
    {
        return this.Target.Character.Center;
    }

    /// <summary>
    /// Chooses the impact location from the connect target, then the target's center, then the
    /// weapon's emitter or the weapon itself. The resolved callback runs whichever branch is taken.
    /// </summary>
    private void ResolveAttack()
    {
        if (this.AttackConnectTarget != null)
        {
            ResolveImpact(this.AttackConnectTarget.transform.position);
        }
        else if (this.Target != null)
        {
            ResolveImpact(this.Target.Character.Center.transform.position);
        }
        else if (this.Weapon != null)
        {
            if (this.Weapon.ProjectileEmitter == null)
            {
                ResolveImpact(this.Weapon.transform.position);
            }
            else
            {
                ResolveImpact(this.Weapon.ProjectileEmitter.transform.position);
            }
        }
        if (this._onResolvedCallback != null)
        {
            this._onResolvedCallback(this, this._onResolvedState);
        }
        DestroyAfterAttackConnect.Execute();
    }

    /// <summary>
    /// An unenchanted weapon spawns nothing. A miss skips the base impact but still spawns the
    /// magic add-on, which is sized by handedness and critical.
    /// </summary>
    private void ResolveImpact(Vector3 location)
    {
        var enchant = this.Weapon.Enchant;
        if (enchant == null)
            return;

        if (!this.IsMiss)
        {
            var impactPrefab = enchant.GetImpactBasePrefab(this.Weapon, this.IsCritical);
            if (impactPrefab != null)
            {
                var obj = GameObject.Instantiate(impactPrefab);
                obj.transform.position = location;
                DireAudioManager.PlayWeaponImpact(obj, this.Weapon.Category, this.Weapon.Thrust, this.Weapon.IsFist, this.IsCritical);
            }
        }

        var magicPrefab = enchant.GetImpactAddMagicPrefab(this.Weapon.IsTwoHanded, this.IsCritical);
        if (magicPrefab != null)
        {
            var obj = GameObject.Instantiate(magicPrefab);
            obj.transform.position = location;
            DireAudioManager.PlayMagicImpact(obj, enchant.Enchant);
        }
    }
}

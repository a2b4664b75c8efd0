/*
 * Drives a character's Unity Animator from gameplay commands and routes the Animator's animation
 * events back to gameplay. Most Do* methods first clear pending triggers with ResetAllTriggers,
 * which also force-finishes any unfinished attack. They then write hashed parameters and a
 * trigger, using integer codes for stance, flank, impulse and attack type. Attacks become
 * AttackEvent objects with one-shot begin, connect and end callbacks: one current and at most one
 * queued. The clips' AttackStartEvent, AttackConnectEvent and AttackEndEvent fire those callbacks
 * and start the queued attack. MountWeapons parents weapons to the PitCharacter's hand mounts and
 * derives the stance from their categories. Update eases the standing and guard blend floats
 * toward their targets.
 */
using System;
using NUtility;
using NUtility.Shared;
using Brarator.Unity;
using UnityEngine;

[DisallowMultipleComponent]
public class PitCharacterAnimator : SbBehaviour
{
    /// <summary>
    /// DoMove treats these as the distance one unit of playback covers at WalkControl 1 and unit
    /// scale. It divides by them after clamping them to at least 0.1.
    /// </summary>
    public float AnimationRunForwardSpeed = 1f;
    public float AnimationWalkForwardSpeed = 1f;
    public float AnimationWalkBackwardSpeed = 1f;
    public float AnimationWalkLeftSpeed = 1f;
    public float AnimationWalkRightSpeed = 1f;
    /// <summary>
    /// DoTurn treats this as the degrees one unit of playback turns.
    /// </summary>
    public float AnimationTurnSpeed = 90f;

    /// <summary>
    /// Pools that GetAttackType picks from at random, so repeated attacks with one weapon vary. For
    /// example, a polearm slash picks one of three types.
    /// </summary>
    private static readonly int[] ATTACK_TYPE_2hPOLEARM_THRUST = { ATTACK_TYPE_2h_Thrust_Polearm };
    private static readonly int[] ATTACK_TYPE_2hPOLEARM_SLASH = { ATTACK_TYPE_2h_Slash_Hilt, ATTACK_TYPE_2h_Slash_Polearm, ATTACK_TYPE_1h_Slash };

    private static readonly int[] ATTACK_TYPE_2hSWORD_THRUST = { ATTACK_TYPE_2h_Thrust_Hilt, ATTACK_TYPE_1h_Thrust };
    private static readonly int[] ATTACK_TYPE_2hSWORD_SLASH = { ATTACK_TYPE_2h_Slash_Hilt, ATTACK_TYPE_1h_Slash };

    /// <summary>
    /// Pools for magic weapons. Criticals use the two-handed melee animations, and normal casts use
    /// the one-handed ones.
    /// </summary>
    private static readonly int[] ATTACK_TYPE_MAGIC_2h_CRITICAL = { ATTACK_TYPE_2h_Slash_Hilt, ATTACK_TYPE_2h_Thrust_Hilt, ATTACK_TYPE_Throw, ATTACK_TYPE_2h_Slash_Polearm, ATTACK_TYPE_2h_Thrust_Polearm };
    private static readonly int[] ATTACK_TYPE_MAGIC_2h_NORMAL = { ATTACK_TYPE_1h_Slash, ATTACK_TYPE_1h_Thrust };
    private static readonly int[] ATTACK_TYPE_MAGIC_1h_CRITICAL = { ATTACK_TYPE_2h_Slash_Hilt, ATTACK_TYPE_2h_Thrust_Hilt };
    private static readonly int[] ATTACK_TYPE_MAGIC_1h_NORMAL = { ATTACK_TYPE_1h_Slash, ATTACK_TYPE_1h_Thrust };

    /// <summary>
    /// The distance one move command covers.
    /// </summary>
    public const float TILE_SIZE = 3f;

    /// <summary>
    /// Values written to VariantMovement to blend between dodge or parry clips.
    /// </summary>
    public const float VARIANT_MOVEMENT_DODGE_LEFT = 0f;
    public const float VARIANT_MOVEMENT_DODGE_BACK = 0.5f;
    public const float VARIANT_MOVEMENT_DODGE_RIGHT = 1f;

    public const float VARIANT_MOVEMENT_PARRY_1 = 0f;
    public const float VARIANT_MOVEMENT_PARRY_2 = 0.33f;
    public const float VARIANT_MOVEMENT_PARRY_3 = 0.66f;
    public const float VARIANT_MOVEMENT_PARRY_4 = 1f;

    public const float VARIANT_ATTACK_1 = 0f;
    public const float VARIANT_ATTACK_2 = 0.5f;
    public const float VARIANT_ATTACK_3 = 1f;

    /// <summary>
    /// Values for Flanked, naming the side a blow came from. The DoDeathFall methods pass the
    /// opposite side, so falling forward uses BACK.
    /// </summary>
    public const int FLANK_VALUE_NONE = 0;
    public const int FLANK_VALUE_FRONT = 1;
    public const int FLANK_VALUE_BACK = 2;
    public const int FLANK_VALUE_LEFT = 3;
    public const int FLANK_VALUE_RIGHT = 4;

    /// <summary>
    /// Values for Impulse Direction, chosen by DoIdle, DoMove and DoTurn.
    /// </summary>
    public const int IMPULSE_IDLE = 0;
    public const int IMPULSE_FORWARD = 1;
    public const int IMPULSE_BACKWARD = 2;
    public const int IMPULSE_LEFT = 3;
    public const int IMPULSE_RIGHT = 4;
    public const int IMPULSE_TURN_LEFT = 5;
    public const int IMPULSE_TURN_RIGHT = 6;
    public const int IMPULSE_RUN_FORWARD = 7;

    /// <summary>
    /// Written to WeaponStance as they are. The numbering is not in order: Crossbow_2h is 9, after
    /// Staff.
    /// </summary>
    public const int STANCE_TwoHanded = 0;
    public const int STANCE_DualWield = 1;
    public const int STANCE_Bow = 2;
    public const int STANCE_Polearm = 3;
    public const int STANCE_1h_Shield = 4;
    public const int STANCE_Crossbow_1h = 5;
    public const int STANCE_Crossbow_2h = 9;
    public const int STANCE_1h_NoShield = 6;
    public const int STANCE_Wand = 7;
    public const int STANCE_Staff = 8;

    /// <summary>
    /// Written to AttackType. Crossbow_2h is 14, out of order.
    /// </summary>
    public const int ATTACK_TYPE_2h_Slash_Hilt = 0;
    public const int ATTACK_TYPE_2h_Thrust_Hilt = 1;
    public const int ATTACK_TYPE_1h_Slash = 2;
    public const int ATTACK_TYPE_1h_Thrust = 3;
    public const int ATTACK_TYPE_2h_Slash_Polearm = 4;
    public const int ATTACK_TYPE_2h_Thrust_Polearm = 5;
    public const int ATTACK_TYPE_ShieldBash = 6;
    public const int ATTACK_TYPE_Bow = 7;
    public const int ATTACK_TYPE_Crossbow_1h = 8;
    public const int ATTACK_TYPE_Crossbow_2h = 14;
    public const int ATTACK_TYPE_1h_Magic = 9;
    public const int ATTACK_TYPE_2h_Magic = 10;
    public const int ATTACK_TYPE_Throw = 11;
    public const int ATTACK_TYPE_Bandage = 12;
    public const int ATTACK_TYPE_Drink = 13;

    /// <summary>
    /// Hashed once. Each name has to match an Animator parameter exactly, or the Set calls affect
    /// nothing.
    /// </summary>
    public static readonly int WEAPON_STANCE = Animator.StringToHash("WeaponStance");
    public static readonly int IMPULSE_DIRECTION = Animator.StringToHash("Impulse Direction");
    public static readonly int FLANK_DIRECTION = Animator.StringToHash("Flanked");
    public static readonly int ATTACK_TYPE = Animator.StringToHash("AttackType");
    public static readonly int TAUNT_TYPE = Animator.StringToHash("TauntType");
    public static readonly int MOVEMENT_SCALE = Animator.StringToHash("WalkControl");
    public static readonly int IDLE_BLOCK = Animator.StringToHash("IdleBlock");
    public static readonly int IDLE_STANDING = Animator.StringToHash("Standing");
    public static readonly int IDLE_DOWN_POSITION = Animator.StringToHash("DownPosition");
    public static readonly int VARIANT_MOVEMENT = Animator.StringToHash("VariantMovement");
    public static readonly int ATTACK_VARIATION = Animator.StringToHash("AttackVariation");
    public static readonly int IS_CRITICAL = Animator.StringToHash("Critical");

    public static readonly int DO_SET_WEAPON_STANCE = Animator.StringToHash("SetWeaponStance");
    public static readonly int DO_IS_DEAD = Animator.StringToHash("isDead");
    public static readonly int DO_IS_HIT = Animator.StringToHash("isHit");
    public static readonly int DO_DOGE = Animator.StringToHash("isDodge");
    public static readonly int DO_PARRY = Animator.StringToHash("isParry");
    public static readonly int DO_BLOCK = Animator.StringToHash("isBlock");
    public static readonly int DO_ATTACK_MAIN = Animator.StringToHash("Attack_Main");
    public static readonly int DO_ATTACK_OFFHAND = Animator.StringToHash("Attack_Offhand");
    public static readonly int DO_TAUNT = Animator.StringToHash("Taunt");
    public static readonly int DO_LOAD_MAIN = Animator.StringToHash("Load_Main");
    public static readonly int DO_LOAD_OFFHAND = Animator.StringToHash("Load_Offhand");

    private PitCharacter _character;
    private Animator _animator;
    private PitCharacterWeapon _mainHandWeapon;
    private PitCharacterWeapon _offhandWeapon;
    /// <summary>
    /// The playing attack and the one queued behind it. A newer BeginAttack replaces a queued
    /// attack that has not yet started.
    /// </summary>
    private AttackEvent _currentAttack;
    private AttackEvent _nextAttack;
    private bool _isGuarding;
    /// <summary>
    /// Follows the IdleBlock float; Update moves it toward 1 while guarding and toward 0 otherwise.
    /// </summary>
    private float _guardLerp;
    private bool _isDead;
    /// <summary>
    /// Game time before which DoDodge ignores new requests.
    /// </summary>
    private float _nextDodgeAllowedTime;
    private bool _isKnockedForward;
    private bool _isKnockedBackward;
    /// <summary>
    /// Follows the Standing float; Update moves it toward 1 while knocked down and toward 0
    /// otherwise.
    /// </summary>
    private float _standingLerp;

    public PitCharacter Character
    {
        get { return _character; }
    }

    public Animator Animator
    {
        get { return _animator; }
    }

    public bool HasShield
    {
        get { return (_mainHandWeapon != null && _mainHandWeapon.IsShield) || (_offhandWeapon != null && _offhandWeapon.IsShield); }
    }

    public PitCharacterWeapon MainHandWeapon
    {
        get { return _mainHandWeapon; }
    }

    public PitCharacterWeapon OffhandWeapon
    {
        get { return _offhandWeapon; }
    }

    public bool IsInCombat
    {
        // ActiveCombatEvents is a counter kept by callers. It adds to the attacks held here.
        get { return ActiveCombatEvents > 0 || _currentAttack != null || _nextAttack != null; }
    }

    public int ActiveCombatEvents
    {
        get;
        set;
    }

    public bool IsDead
    {
        get { return _isDead; }
    }

    /// <summary>
    /// Needs an Animator on this object and a PitCharacter above it. Both blend floats start at 0
    /// before DoIdle.
    /// </summary>
    private void Awake()
    {
        _character = GetComponentInParent<PitCharacter>();
        _animator = GetComponent<Animator>();
        _animator.SetFloat(IDLE_BLOCK, 0f);
        _animator.SetFloat(IDLE_STANDING, 0f);
        DoIdle();
    }

    public void SetAnimationController(RuntimeAnimatorController controller)
    {
        _animator.runtimeAnimatorController = controller;
    }

    public void SetCharacterEditPose(int pose)
    {
        // Poses 0 to 11 fire the pose trigger, and higher values pick an idle offset by 12. For
        // example, 14 becomes Int_Idle 2 if the count exceeds 14. A negative pose stays negative
        // after %, so it takes the pose branch.
        pose %= ThePit.Logic.PitConstants.TOTAL_FIGHTER_POSE_COUNT;
        if (pose <= 11)
        {
            _animator.SetInteger("Int_Pose", pose);
            _animator.SetTrigger("Trigger_Pose");
        }
        else
        {
            pose -= 12;
            _animator.SetInteger("Int_Idle", pose);
            _animator.SetTrigger("Trigger_Idle");
        }
    }

    public void DoCharacterEditTaunt()
    {
        // Picks one of 11 taunts, 0 to 10.
        _animator.SetInteger("Int_Taunt", RNG.R.Next(11));
        _animator.SetTrigger("Trigger_Taunt");
    }

    private void Update()
    {
        if (_animator == null) return;

        // Only one branch runs per frame, and knockdown easing takes priority, so the guard blend
        // waits until standing has settled. Standing eases at 2 per second (a full change takes
        // 0.5 s) and guard at 1 per second.
        if ((_isKnockedBackward || _isKnockedForward) && _standingLerp < 1f)
        {
            _standingLerp += Time.deltaTime * 2f;
            _animator.SetFloat(IDLE_STANDING, _standingLerp >= 1f ? 1f : _standingLerp);
        }
        else if (!_isKnockedBackward && !_isKnockedForward && _standingLerp > 0f)
        {
            _standingLerp -= Time.deltaTime * 2f;
            _animator.SetFloat(IDLE_STANDING, _standingLerp <= 0f ? 0f : _standingLerp);
        }
        else if (_isGuarding && _guardLerp < 1f)
        {
            _guardLerp += Time.deltaTime;
            _animator.SetFloat(IDLE_BLOCK, _guardLerp >= 1f ? 1f : _guardLerp);
        }
        else if (!_isGuarding && _guardLerp > 0f)
        {
            _guardLerp -= Time.deltaTime;
            _animator.SetFloat(IDLE_BLOCK, _guardLerp <= 0f ? 0f : _guardLerp);
        }
    }

    public void SetIsGuarding(bool value)
    {
        if (_animator == null) return;

        _isGuarding = value;
        // Starts from the current Animator value, so the easing goes on from wherever it was.
        _guardLerp = _animator.GetFloat(IDLE_BLOCK);

        if (value)
        {
            // Raising the guard also clears knockdown. The standing blend eases back because there
            // is no snap.
            SetKnockedDown(false, false, false);
        }
    }

    /// <summary>
    /// Setting either direction counts as knocked down; DownPosition is 1 only for forward. With
    /// snapToState the Standing float jumps at once; without it, Update eases from the current
    /// value.
    /// </summary>
    public void SetKnockedDown(bool forward, bool backward, bool snapToState)
    {
        if (_animator == null) return;
        _isKnockedForward = forward;
        _isKnockedBackward = backward;
        if (snapToState)
        {
            _standingLerp = (forward || backward) ? 1f : 0f;
            _animator.SetFloat(IDLE_STANDING, _standingLerp);
        }
        else
        {
            _standingLerp = _animator.GetFloat(IDLE_STANDING);
        }
        _animator.SetFloat(IDLE_DOWN_POSITION, forward ? 1f : 0f);
    }

    /// <summary>
    /// Returns true when something was pending. Both fields are cleared before the callbacks run,
    /// so callbacks that start attacks or reset triggers find no pending attack. Callbacks already
    /// fired for the current attack are no-ops. The queued attack is then started.
    /// </summary>
    public bool TryEndLastAttack()
    {
        if (_animator == null) return false;

        if (_currentAttack == null && _nextAttack == null)
        {
            return false;
        }

        var current = _currentAttack;
        var next = _nextAttack;

        _currentAttack = null;
        _nextAttack = null;

        if (current != null)
        {
            current.OnBegin();
            current.OnConnect();
            current.OnEnd();
        }

        if (next != null)
        {
            BeginAttack(next);
        }

        return true;
    }

    public void DetachWeapons()
    {
        if (_animator == null) return;

        if (_mainHandWeapon != null)
        {
            DetachWeapon(_mainHandWeapon.gameObject);
        }
        if (_offhandWeapon != null)
        {
            DetachWeapon(_offhandWeapon.gameObject);
        }
    }

    private void DetachWeapon(GameObject obj)
    {
        if (obj == null) return;

        // The weapon is unparented, keeping its world pose, so the character's animation no longer
        // moves it.
        obj.transform.SetParent(null, true);

        obj.GetOrAddComponent<BoxCollider>();
        // The weapon becomes a physics object, pushed up with a force of 100 applied at a random
        // position, which can also make it spin. It is destroyed after 30 seconds.
        var rb = obj.GetOrAddComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.AddForceAtPosition(Vector3.up * 100f, UnityEngine.Random.insideUnitSphere * 3f);

        Destroy(obj, 30f);
    }

    /// <summary>
    /// A bow goes in the left hand. An offhand shield goes to MP_Shield. If the main hand holds a
    /// shield, the offhand goes to the right hand; otherwise it goes to the left. A null prefab
    /// leaves that slot as it was.
    /// </summary>
    public void MountWeapons(PitCharacterWeapon mainHandPrefab, PitCharacterWeapon offhandPrefab)
    {
        if (mainHandPrefab != null)
        {
            _mainHandWeapon = Instantiate(mainHandPrefab);
            var main = _mainHandWeapon.IsBow ? _character.MP_LeftHand : _character.MP_RightHand;
            _mainHandWeapon.transform.SetParent(main.transform, false);
        }

        if (offhandPrefab != null)
        {
            _offhandWeapon = Instantiate(offhandPrefab);
            var offhand = _offhandWeapon.IsShield ? _character.MP_Shield : _mainHandWeapon != null && _mainHandWeapon.IsShield ? _character.MP_RightHand : _character.MP_LeftHand;
            _offhandWeapon.transform.SetParent(offhand.transform, false);
        }

        SetStance();
    }

    private void SetStance()
    {
        if (_animator == null) return;

        // Passes false, so a knockdown in progress is kept.
        ResetAllTriggers(false);
        int stance = GetAnimationSet(_mainHandWeapon, _offhandWeapon);
        _animator.SetInteger(WEAPON_STANCE, stance);
    }

    public void DoIdle()
    {
        if (_animator == null) return;

        // Unlike DoMoveEnded, DoIdle also stands the character up at once.
        ResetAllTriggers(true);
        _animator.SetFloat(MOVEMENT_SCALE, 1f);
        _animator.SetInteger(IMPULSE_DIRECTION, IMPULSE_IDLE);
    }

    public void DoMoveEnded()
    {
        if (_animator == null) return;

        ResetAllTriggers(false);
        _animator.SetFloat(MOVEMENT_SCALE, 1f);
        _animator.SetInteger(IMPULSE_DIRECTION, IMPULSE_IDLE);
    }
    public void DoShocked()
    {
        if (_animator == null) return;

    }

    public void DoBurned()
    {
        if (_animator == null) return;

    }

    public void DoStunned()
    {
        if (_animator == null) return;

    }

    public void DoDeathFallForward(bool isCritical, bool isSilent)
    {
        // The flank is where the blow came from, so falling forward means a hit from behind.
        DoDeath(isCritical, isSilent, FLANK_VALUE_BACK);
    }

    public void DoDeathFallBackward(bool isCritical, bool isSilent)
    {
        DoDeath(isCritical, isSilent, FLANK_VALUE_FRONT);
    }

    public void DoDeathFallLeft(bool isCritical, bool isSilent)
    {
        DoDeath(isCritical, isSilent, FLANK_VALUE_RIGHT);
    }

    public void DoDeathFallRight(bool isCritical, bool isSilent)
    {
        DoDeath(isCritical, isSilent, FLANK_VALUE_LEFT);
    }

    private void DoDeath(bool isCritical, bool isSilent, int flank)
    {
        if (_animator == null) return;
        _isDead = true;

        // Weapons are detached before the trigger reset, and the PitCharacter is told last, so a
        // critical death hides the body but not the weapons.
        DetachWeapons();

        ResetAllTriggers(true);

        _animator.SetInteger(FLANK_DIRECTION, flank);
        _animator.SetBool(IS_CRITICAL, isCritical);
        _animator.SetTrigger(DO_IS_DEAD);

        _character.OnDeath(isCritical, isSilent);
    }

    public void DoTauntAnger()
    {
        DoTaunt(0);
    }

    public void DoTauntDesperation()
    {
        DoTaunt(2);
    }

    public void DoTauntKiss()
    {
        DoTaunt(5);
    }

    public void DoTauntPoint()
    {
        DoTaunt(6);
    }

    public void DoTauntStretch()
    {
        DoTaunt(9);
    }

    public void DoTauntShadowStep()
    {
        DoTaunt(12);
    }

    public void DoTauntBlink()
    {
        DoTaunt(11);
    }
    public void DoFighterAbilityTaunt()
    {
        // Eight equal outcomes mapped to taunts 1 and 4 to 10. DoRandomTaunt instead picks from
        // all 13, 0 to 12.
        switch (RNG.R.Next(8))
        {
            default: DoTaunt(1); break;
            case 1: DoTaunt(4); break;
            case 2: DoTaunt(5); break;
            case 3: DoTaunt(6); break;
            case 4: DoTaunt(7); break;
            case 5: DoTaunt(8); break;
            case 6: DoTaunt(9); break;
            case 7: DoTaunt(10); break;
        }
    }

    public void DoRandomTaunt()
    {
        DoTaunt(RNG.R.Next(13));
    }

    private void DoTaunt(int value)
    {
        if (_animator == null) return;

        ResetAllTriggers(true);
        _animator.SetInteger(TAUNT_TYPE, value);
        _animator.SetTrigger(DO_TAUNT);
    }

    public void DoPushedOther()
    {
    }

    public void DoBlock()
    {
        if (_animator == null) return;

        ResetAllTriggers(true);
        _animator.SetTrigger(DO_BLOCK);
    }

    public void DoDodgeLeft()
    {
        DoDodge(VARIANT_MOVEMENT_DODGE_LEFT);
    }

    public void DoDodgeRight()
    {
        DoDodge(VARIANT_MOVEMENT_DODGE_RIGHT);
    }

    public void DoDodgeBack()
    {
        DoDodge(VARIANT_MOVEMENT_DODGE_BACK);
    }

    private void DoDodge(float variant)
    {
        if (_animator == null) return;

        // At most one dodge per second of game time. An extra call is dropped without resetting
        // triggers.
        if (Time.time < _nextDodgeAllowedTime)
        {
            return;
        }
        _nextDodgeAllowedTime = Time.time + 1f;

        ResetAllTriggers(true);
        _animator.SetFloat(VARIANT_MOVEMENT, variant);
        _animator.SetTrigger(DO_DOGE);
    }

    public void DoParry()
    {
        if (_animator == null) return;

        ResetAllTriggers(true);
        _animator.SetFloat(VARIANT_MOVEMENT, GetParryVariant());
        _animator.SetTrigger(DO_PARRY);
    }

    public void DoWasHealed()
    {
    }

    public void DoWasHasted()
    {
    }

    public void DoLoadWeapon(PitCharacterWeapon weapon)
    {
        if (_animator == null) return;

        // Triggers, and any pending attack, are cleared before the null check, so a null weapon
        // still resets the Animator before it throws.
        ResetAllTriggers(true);

        if (weapon == null) throw new ArgumentNullException("weapon");

        int attackType = GetAttackType(weapon, false, true);
        _animator.SetInteger(ATTACK_TYPE, attackType);

        // If we're going to cast off our off-hand, and that's what we're holding... we use the main hand cause
        // it doesn't matter.
        if (weapon != _offhandWeapon || LoadRequiresMainHand(attackType))
        {
            _animator.SetTrigger(DO_LOAD_MAIN);
        }
        else
        {
            _animator.SetTrigger(DO_LOAD_OFFHAND);
        }
    }

    public void DoTurnRight(float moveTime)
    {
        DoTurn(AnimationTurnSpeed, moveTime, IMPULSE_TURN_RIGHT);
    }

    public void DoTurnLeft(float moveTime)
    {
        DoTurn(AnimationTurnSpeed, moveTime, IMPULSE_TURN_LEFT);
    }

    private void DoTurn(float speed, float moveTime, int impulse)
    {
        if (_animator == null) return;

        // Clamping the speed, and replacing a zero or negative (mirrored) scale with 0.1, keeps
        // the division from using zero or a negative value.
        if (speed < 0.1f) speed = 0.1f;

        ResetAllTriggers(true);
        float scale = transform.lossyScale.x;
        if (scale <= 0f) scale = 0.1f;

        // AnimationTurnSpeed is taken as degrees per unit of animation playback, and a turn covers
        // 90 degrees within moveTime. For example, 90 / 90 / 0.5 / 1 gives a WalkControl of 2.
        _animator.SetFloat(MOVEMENT_SCALE, 90f / speed / moveTime / scale);
        _animator.SetInteger(IMPULSE_DIRECTION, impulse);
    }

    public void DoRunForward(float moveTime)
    {
        DoMove(AnimationRunForwardSpeed, moveTime, IMPULSE_RUN_FORWARD);
    }

    public void DoMoveRight(float moveTime)
    {
        DoMove(AnimationWalkRightSpeed, moveTime, IMPULSE_RIGHT);
    }

    public void DoMoveLeft(float moveTime)
    {
        DoMove(AnimationWalkLeftSpeed, moveTime, IMPULSE_LEFT);
    }

    /// <summary>
    /// Same as DoRunForward: run speed and run impulse.
    /// </summary>
    public void DoMoveForward(float moveTime)
    {
        DoMove(AnimationRunForwardSpeed, moveTime, IMPULSE_RUN_FORWARD);
    }

    public void DoMoveBackward(float moveTime)
    {
        DoMove(AnimationWalkBackwardSpeed, moveTime, IMPULSE_BACKWARD);
    }

    private void DoMove(float speed, float moveTime, int impulse)
    {
        if (_animator == null) return;

        if (speed < 0.1f) speed = 0.1f;

        ResetAllTriggers(true);
        float scale = transform.lossyScale.x;
        if (scale <= 0f) scale = 0.1f;

        // For example, 3 / 1 / 0.5 / 1 gives a WalkControl of 6. A character scaled to 2 gets 3,
        // because its animation already covers twice the distance.
        float movementScale = TILE_SIZE / speed / moveTime / scale;
        _animator.SetFloat(MOVEMENT_SCALE, movementScale);
        _animator.SetInteger(IMPULSE_DIRECTION, impulse);
    }

    /// <summary>
    /// Pushes reuse the move animations in the same direction.
    /// </summary>
    public void DoWasPushedForward(float moveTime)
    {
        DoMoveForward(moveTime);
    }

    public void DoWasPushedBackward(float moveTime)
    {
        DoMoveBackward(moveTime);
    }

    public void DoWasPushedLeft(float moveTime)
    {
        DoMoveLeft(moveTime);
    }

    public void DoWasPushedRight(float moveTime)
    {
        DoMoveRight(moveTime);
    }

    public void DoWasHitFromFront(bool isCritical, bool isDead)
    {
        DoWasHit(isCritical, FLANK_VALUE_FRONT, isDead);
    }

    public void DoWasHitFromBack(bool isCritical, bool isDead)
    {
        DoWasHit(isCritical, FLANK_VALUE_BACK, isDead);
    }

    public void DoWasHitFromLeft(bool isCritical, bool isDead)
    {
        DoWasHit(isCritical, FLANK_VALUE_LEFT, isDead);
    }

    public void DoWasHitFromRight(bool isCritical, bool isDead)
    {
        DoWasHit(isCritical, FLANK_VALUE_RIGHT, isDead);
    }

    private void DoWasHit(bool isCritical, int flank, bool isDead)
    {
        if (_animator == null) return;

        if (!isDead)
        {
            // Passes false, so a knockdown in progress is kept unless this hit is critical.
            ResetAllTriggers(false);
        
            _animator.SetInteger(FLANK_DIRECTION, flank);
            _animator.SetBool(IS_CRITICAL, isCritical);
            _animator.SetTrigger(DO_IS_HIT);

            _character.OnHit(isCritical);
            if (isCritical)
            {
                // A critical hit that doesn't kill knocks the character down at once: forward when
                // hit from behind, backward from any other flank.
                SetKnockedDown(flank == FLANK_VALUE_BACK, flank != FLANK_VALUE_BACK, true);
            }
        }
        else
        {
            // A lethal hit becomes a non-silent death from the same flank.
            DoDeath(isCritical, false, flank);
        }
    }

    public void BeginAttack(PitCharacterWeapon weapon, bool isCritical, Action onAttackBegin, Action onAttackConnect, Action onAttackEnd)
    {
        if (_animator == null) return;

        if (weapon == null) throw new ArgumentNullException("weapon");

        // Attacking stands the character up at once.
        SetKnockedDown(false, false, true);

        var attack = new AttackEvent(weapon, isCritical, onAttackBegin, onAttackConnect, onAttackEnd);

        if (_currentAttack == null)
        {
            BeginAttack(attack);
        }
        else
        {
            _nextAttack = attack;
        }
    }

    private void BeginAttack(AttackEvent e)
    {
        // SetStance resets triggers, and that would force-finish e if it were already current, so
        // e is stored only after this call.
        SetStance();

        _currentAttack = e;

        _animator.SetBool(IS_CRITICAL, e.IsCritical);
        if (!e.IsCritical)
        {
            // Only normal attacks pick a variation; criticals keep whatever AttackVariation was
            // set before.
            _animator.SetFloat(ATTACK_VARIATION, GetAttackVariant());
        }

        int attackType = GetAttackType(e.Weapon, e.IsCritical, false);

        _animator.SetInteger(ATTACK_TYPE, attackType);

        // If we're shooting our offhand, and that's what we're holding... we use the main hand cause
        // it doesn't matter.
        if (e.Weapon != _offhandWeapon || AttackRequiresMainHand(attackType))
        {
            _animator.SetTrigger(DO_ATTACK_MAIN);
        }
        else
        {
            _animator.SetTrigger(DO_ATTACK_OFFHAND);
        }
    }

    /// <summary>
    /// Each callback runs at most once, because it is cleared before it is invoked. A callback that
    /// re-enters and fires the same stage again does nothing.
    /// </summary>
    private class AttackEvent
    {
        private readonly bool _isCritical;
        private readonly PitCharacterWeapon _weapon;
        private Action _onBegin;
        private Action _onConnect;
        private Action _onEnd;

        public AttackEvent(PitCharacterWeapon weapon, bool isCritical, Action onBegin, Action onConnect, Action onEnd)
        {
            _weapon = weapon;
            _isCritical = isCritical;
            _onBegin = onBegin;
            _onConnect = onConnect;
            _onEnd = onEnd;
        }

        public PitCharacterWeapon Weapon
        {
            get { return _weapon; }
        }

        public bool IsCritical
        {
            get { return _isCritical; }
        }

        public void OnBegin()
        {
            var a = _onBegin;
            _onBegin = null;
            if (a != null)
            {
                a();
            }
        }

        public void OnConnect()
        {
            var a = _onConnect;
            _onConnect = null;
            if (a != null)
            {
                a();
            }
        }

        public void OnEnd()
        {
            var a = _onEnd;
            _onEnd = null;
            if (a != null)
            {
                a();
            }
        }
    }

    public void ResetAllTriggers(bool clearKnockdownState)
    {
        if (_animator == null) return;
        if (TryEndLastAttack())
        {
            // The existing comment explains the second call.
            Debug.LogWarning("Animator.ResetAllTriggers() -- ENDED LAST ATTACK! THIS IS BAD!");
            // A queued attack started by the call above is finished too, since its trigger is
            // cleared below.
            TryEndLastAttack();
        }
        // The load, death and SetWeaponStance triggers are not reset here.
        _animator.ResetTrigger(DO_ATTACK_MAIN);
        _animator.ResetTrigger(DO_ATTACK_OFFHAND);
        _animator.ResetTrigger(DO_BLOCK);
        _animator.ResetTrigger(DO_DOGE);
        _animator.ResetTrigger(DO_IS_HIT);
        _animator.ResetTrigger(DO_PARRY);
        _animator.ResetTrigger(DO_TAUNT);
        if (clearKnockdownState)
        {
            SetKnockedDown(false, false, true);
        }
    }

    /// <summary>
    /// Unity calls these by name from animation events in the clips. The connect events only fire
    /// callbacks, while the end event finishes the attack and starts the queued one.
    /// </summary>
    private void AttackStartEvent()
    {
        if (_currentAttack != null)
        {
            _currentAttack.OnBegin();
        }
    }

    private void AttackConnectEvent()
    {
        if (_currentAttack != null)
        {
            _currentAttack.OnConnect();
        }
    }

    private void AttackEndEvent()
    {
        TryEndLastAttack();
    }

    private void OffhandConnectEvent()
    {
        AttackConnectEvent();
    }

    private void FootstepEvent()
    {
        _character.OnFootstep();
    }

    private static int GetAnimationSet(PitCharacterWeapon mainHand, PitCharacterWeapon offhand)
    {
        // A null main hand is treated as the enum's default value. For example, a one-handed
        // crossbow alone gets the two-handed crossbow stance, and one-handed magic alone gets
        // Wand.
        var mainHandCat = mainHand == null ? default(CharacterWeaponCategory) : mainHand.Category;

        switch (mainHandCat)
        {
            case CharacterWeaponCategory.Bow:
                return STANCE_Bow;
            case CharacterWeaponCategory.Crossbow_2h:
                return STANCE_Crossbow_2h;
            case CharacterWeaponCategory.Crossbow_1h:
                if (offhand == null) return STANCE_Crossbow_2h;
                if (offhand.IsShield) return STANCE_1h_Shield;
                return STANCE_DualWield;
            case CharacterWeaponCategory.Polearm:
                return STANCE_Polearm;
            case CharacterWeaponCategory.TwoHandedMelee:
                return STANCE_TwoHanded;
            case CharacterWeaponCategory.TwoHandedMagic:
                return STANCE_Staff;
            case CharacterWeaponCategory.OneHandedMagic:
                if (offhand == null) return STANCE_Wand;
                if (offhand.IsShield) return STANCE_1h_Shield;
                if (offhand.IsThrown) return STANCE_DualWield;
                if (offhand.IsMagic) return STANCE_DualWield;
                return STANCE_DualWield;
            case CharacterWeaponCategory.Throwing:
                if (offhand == null) return STANCE_1h_NoShield;
                if (offhand.IsShield) return STANCE_1h_Shield;
                if (offhand.IsThrown) return STANCE_DualWield;
                if (offhand.IsMagic) return STANCE_DualWield;
                return STANCE_DualWield;
            default:
                if (offhand == null) return STANCE_1h_NoShield;
                if (offhand.IsShield) return STANCE_1h_Shield;
                return STANCE_DualWield;
        }
    }

    private static int GetAttackType(PitCharacterWeapon weapon, bool isCritical, bool isLoadingWeapon)
    {
        // Never gives false, Always gives true, and any other setting flips a coin. The coin is
        // flipped even for categories that ignore the result.
        bool thrust = weapon.Thrust != CharacterWeaponThrust.Never && (weapon.Thrust == CharacterWeaponThrust.Always || RNG.Coin());

        switch (weapon.Category)
        {
            case CharacterWeaponCategory.Bow:
                return ATTACK_TYPE_Bow;
            case CharacterWeaponCategory.Crossbow_1h:
                return ATTACK_TYPE_Crossbow_1h;
            case CharacterWeaponCategory.Crossbow_2h:
                return ATTACK_TYPE_Crossbow_2h;
            case CharacterWeaponCategory.Polearm:
                return thrust ? RNG.Random(ATTACK_TYPE_2hPOLEARM_THRUST) : RNG.Random(ATTACK_TYPE_2hPOLEARM_SLASH);
            case CharacterWeaponCategory.Shield:
                return ATTACK_TYPE_ShieldBash;
            case CharacterWeaponCategory.Throwing:
                return ATTACK_TYPE_Throw;
            case CharacterWeaponCategory.TwoHandedMelee:
                return thrust ? RNG.Random(ATTACK_TYPE_2hSWORD_THRUST) : RNG.Random(ATTACK_TYPE_2hSWORD_SLASH);
            case CharacterWeaponCategory.OneHandedMagic:
                // Loading one- or two-handed magic uses the dedicated magic types. Every other
                // category returns the same types when loading as when attacking.
                if (isLoadingWeapon) return ATTACK_TYPE_1h_Magic;
                return isCritical ? RNG.Random(ATTACK_TYPE_MAGIC_1h_CRITICAL) : RNG.Random(ATTACK_TYPE_MAGIC_1h_NORMAL);
            case CharacterWeaponCategory.TwoHandedMagic:
                if (isLoadingWeapon) return ATTACK_TYPE_2h_Magic;
                return isCritical ? RNG.Random(ATTACK_TYPE_MAGIC_2h_CRITICAL) : RNG.Random(ATTACK_TYPE_MAGIC_2h_NORMAL);
            default:
                // Other categories use a plain one-handed thrust or slash.
                return thrust ? ATTACK_TYPE_1h_Thrust : ATTACK_TYPE_1h_Slash;
        }
    }

    /// <summary>
    /// Only one-handed magic may load from the offhand.
    /// </summary>
    private static bool LoadRequiresMainHand(int attackType )
    {
        switch (attackType)
        {
            case ATTACK_TYPE_1h_Magic:
                return false; // Offhand.
            default:
                return true; // Main hand.
        }
    }

    /// <summary>
    /// One-handed types may play from the offhand. Two-handed, polearm, bow and two-handed crossbow
    /// types always use the main hand.
    /// </summary>
    private static bool AttackRequiresMainHand(int attackType )
    {
        switch (attackType)
        {
            case ATTACK_TYPE_1h_Slash:
            case ATTACK_TYPE_1h_Thrust:
            case ATTACK_TYPE_ShieldBash:
            case ATTACK_TYPE_Crossbow_1h:
            case ATTACK_TYPE_1h_Magic:
            case ATTACK_TYPE_Throw:
                return false; // Offhand.
            default:
                return true; // Main hand.
        }
    }

    private static float GetParryVariant()
    {
        // Each of the four parry variants has a 1 in 4 chance.
        switch (RNG.R.Next(4))
        {
            default: return VARIANT_MOVEMENT_PARRY_1;
            case 1: return VARIANT_MOVEMENT_PARRY_2;
            case 2: return VARIANT_MOVEMENT_PARRY_3;
            case 3: return VARIANT_MOVEMENT_PARRY_4;
        }
    }

    private static float GetAttackVariant()
    {
        // Each of the three attack variations has a 1 in 3 chance.
        switch (RNG.R.Next(3))
        {
            default: return VARIANT_ATTACK_1;
            case 1: return VARIANT_ATTACK_2;
            case 2: return VARIANT_ATTACK_3;
        }
    }
}

/*
 * Drives the on-screen model of one battle fighter. SetFighter binds it once to an IPitFighter;
 * after that, Update keeps the model's appearance, outline glow, guard pose, highlight ring and
 * grid position in step with the battle model. Combat handlers are called on the acting controller
 * and given the target controller. Each builds a PitCombatEvent whose resolve callback runs on the
 * target, and the target first stores a health snapshot keyed by that event, so the displayed
 * health only changes when the animation resolves. CanExecuteEvents tells the caller when this
 * fighter is idle enough for the next event. A timeout armed by SetNextEventsTimeout makes Update
 * clear events that never resolved.
 */
using System.Collections.Generic;
using NUtility;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;

// ReSharper disable CheckNamespace

[DisallowMultipleComponent]
public class FighterController : SbBehaviour
{
    #region Constants

    /// <summary>
    /// These values are divided into elapsed time in UpdateLerp, so they act as durations in
    /// seconds rather than speeds. A smaller value gives a faster move: a knockback at 0.25
    /// finishes four times sooner than a turn at 1. StartMoveLerp stretches them for moves longer
    /// than one 3-unit cell.
    /// </summary>
    private const float MOVED_LERP_SPEED = 1f;
    private const float MOVE_FAST_LERP_SPEED = 0.75f;
    private const float CHARGE_LERP_SPEED = 0.5f;
    private const float PUSHED_LERP_SPEED = 0.5f;
    private const float KNOCKBACK_LERP_SPEED = 0.25f;

    /// <summary>
    /// Seconds after SetNextEventsTimeout before Update force-clears pending events through
    /// ClearPendingEvents.
    /// </summary>
    private const float TIMEOUT_TIME = 3.5f;

    /// <summary>
    /// Outline widths passed to SetOutlineColor. OFF is always paired with black, and ON is used
    /// only while a green or red glow pulses.
    /// </summary>
    private const float OUTLINE_WIDTH_OFF = 0.005f;
    private const float OUTLINE_WIDTH_ON = 0.035f;

    #endregion

    #region Fields

    /// <summary>
    /// When true, CanExecuteEvents reports ready at once, skipping every other idle check.
    /// DoWasPushedAnimation sets it, so a push does not hold back the next event.
    /// </summary>
    public bool DoNotDelayNextEvent;

    private PitCharacter _character;
    private PitCharacterAnimator _animator;
    private FighterHighlightRing _highlightRing;

    /// <summary>
    /// Assigned once by SetFighter and null before that. MyInstance and the properties built on it
    /// read through it without a null check, so they need SetFighter to have run.
    /// </summary>
    private IPitFighter _myFighter;

    /// <summary>
    /// Lerp state written by StartMoveLerp and read each frame by UpdateLerp. _moveLerpSpeed holds
    /// the duration in seconds, not a rate.
    /// </summary>
    private bool _isMoving;
    private float _moveLerpStartTime;
    private float _moveLerpSpeed;
    private Vector3 _moveStart;
    private Vector3 _moveEnd;
    private Quaternion _rotateStart;
    private Quaternion _rotateEnd;
    /// <summary>
    /// Set through SetOverrideHideHealthBar. It hides the health bar regardless of _showHealthBar.
    /// </summary>
    private bool _hideHealthBarOverride;

    /// <summary>
    /// Health snapshots waiting for their combat event to resolve, keyed by that event. Any entry
    /// here makes CanExecuteEvents false. FirePendingEvent removes entries one at a time, and
    /// ClearPendingEvents drops them all.
    /// </summary>
    private readonly Dictionary<PitCombatEvent, HealthChangeEvent> _healthEvents =
        new Dictionary<PitCombatEvent, HealthChangeEvent>();

    /// <summary>
    /// The health currently shown, which lags the model until a snapshot fires. When it is null,
    /// the display shows 100 percent and 0 of 0.
    /// </summary>
    private HealthChangeEvent _lastHealth;
    /// <summary>
    /// Set by OnKnockback or by storing a critical event. It is consumed by FireKnockdown on the
    /// next FirePendingEvent or ClearPendingEvents, which then lerps the model to its new node.
    /// </summary>
    private bool _pendingKnockdown;
    /// <summary>
    /// Last guard state sent to the animator, so SetIsGuarding is only called when the model's
    /// state flips.
    /// </summary>
    private bool _lastIsGuarding;
    /// <summary>
    /// float.MaxValue means no timeout is armed. Any other value is the Time.time at which Update
    /// calls ClearPendingEvents.
    /// </summary>
    private float _nextEventsTimeout = float.MaxValue;
    /// <summary>
    /// Compared against the fighter's LastChangedId each frame. A mismatch triggers RefreshVisuals,
    /// which copies the new id here.
    /// </summary>
    private int _lastFighterChangeId = int.MinValue;
    /// <summary>
    /// Cached so the character only receives an outline-width call when the width actually changes.
    /// </summary>
    private float _lastOutlineWidth;
    /// <summary>
    /// Seconds into the current half of the glow pulse, from 0 up to 1. _glowLerpUp says whether
    /// the pulse is heading toward the glow color or back to black.
    /// </summary>
    private float _glowLerpProgress;
    private bool _glowLerpUp;
    /// <summary>
    /// One-shot flag: an attack handler sets it before Begin, and OnProjectile copies it to the
    /// projectile and then resets it.
    /// </summary>
    private bool _nextProjectileIsParabola;

    /// <summary>
    /// Uniform scales chosen by GetLocalScale, by AI type, fighter type and vanity.
    /// </summary>
    private static readonly Vector3 _heroVanitySize = new Vector3(1.21f, 1.21f, 1.21f);
    private static readonly Vector3 _heroSize = new Vector3(1.14f, 1.14f, 1.14f);
    private static readonly Vector3 _nonHeroVanitySize = new Vector3(1.17f, 1.17f, 1.17f);
    private static readonly Vector3 _deitySize = new Vector3(3f, 3f, 3f);
    private static readonly Vector3 _nonHeroSize = Vector3.one;

    /// <summary>
    /// Updated from the snapshot in FirePendingEvent and from the model in ClearPendingEvents. The
    /// turn-list flag always follows the health-bar flag.
    /// </summary>
    private bool _showHealthBar = true;
    private bool _showTurnList = true;

    /// <summary>
    /// Earliest Time.time at which CanExecuteEvents allows the next event. It is pushed forward by
    /// each floating or combat text. It starts at MinValue, so a fresh controller is ready at once.
    /// </summary>
    private float _nextEventTime = float.MinValue;

    /// <summary>
    /// Cached so the character only receives a color call when the color differs.
    /// </summary>
    private Color _lastOutlineColor = Color.black;

    #endregion

    #region Properties

    /// <summary>
    /// False when there is no instance yet, which makes IsAlive true in that case.
    /// </summary>
    public bool IsDead
    {
        get
        {
            FighterInstance f = MyInstance;
            return f != null && f.IsDead;
        }
    }

    public bool IsAlive
    {
        get { return !IsDead; }
    }

    public FighterInstance MyInstance
    {
        get { return _myFighter.MyInstance; }
    }

    public BattleNode MyNode
    {
        get { return (_myFighter.MyInstance == null) ? null : _myFighter.MyInstance.MyLoc; }
    }

    public Direction MyFacing
    {
        get { return (_myFighter.MyInstance == null) ? Direction.NULL : _myFighter.MyInstance.Facing; }
    }

    public IPitFighter MyFighter
    {
        get { return _myFighter; }
    }

    public GameObject Top
    {
        get { return _character.Top; }
    }

    public GameObject Bottom
    {
        get { return _character.Bottom; }
    }

    public GameObject Center
    {
        get { return _character.Center; }
    }

    public GameObject MP_HeadTop
    {
        get { return _character.MP_HeadTop; }
    }

    public GameObject MP_LeftShoulder
    {
        get { return _character.MP_LeftShoulder; }
    }

    public GameObject MP_RightShoulder
    {
        get { return _character.MP_RightShoulder; }
    }

    public GameObject MP_RightHand
    {
        get { return _character.MP_RightHand; }
    }

    public GameObject MP_LeftHand
    {
        get { return _character.MP_LeftHand; }
    }

    public GameObject MP_Shield
    {
        get { return _character.MP_Shield; }
    }

    public GameObject MP_BeltHolster
    {
        get { return _character.MP_LeftHipHolster; }
    }

    public GameObject MP_BackHolster
    {
        get { return _character.MP_BackHolster; }
    }

    public GameObject MP_PortraitLookAt
    {
        get { return _character.MP_PortraitLookAt; }
    }

    public bool ShowHealthBar
    {
        get { return _showHealthBar && !_hideHealthBarOverride; }
    }

    public bool ShowTurnList
    {
        get { return _showTurnList; }
    }

    public bool GlowGreen { get; set; }

    public bool GlowRed { get; set; }

    /// <summary>
    /// Reflects the last fired snapshot, not live model health, so it only drops when the hit
    /// animation resolves.
    /// </summary>
    public float DisplayedHealthPercent
    {
        get { return (_lastHealth == null) ? 100f : _lastHealth.HealthPercent; }
    }

    public int DisplayedHealth
    {
        get { return (_lastHealth == null) ? 0 : _lastHealth.Health; }
    }

    public int DisplayedHealthMax
    {
        get { return (_lastHealth == null) ? 0 : _lastHealth.MaxHealth; }
    }

    /// <summary>
    /// True when there is no model instance or either required component is missing.
    /// </summary>
    public bool SkipEvents
    {
        get { return MyInstance == null || _animator == null || _character == null; }
    }

    /// <summary>
    /// True when the model is not lerping, the animator reports no combat, no health snapshot is
    /// waiting, and the delay set by the last floating text has passed. DoNotDelayNextEvent
    /// overrides all four checks.
    /// </summary>
    public bool CanExecuteEvents
    {
        get
        {
            if (DoNotDelayNextEvent)
            {
                return true;
            }

            return !_isMoving && !_animator.IsInCombat && _healthEvents.Count == 0 &&
                Time.time >= _nextEventTime;
        }
    }

    /// <summary>
    /// Weapon targeting markers. ClearUiStates nulls both sprites but leaves the colors as they
    /// are.
    /// </summary>
    public Sprite TargetWithWeapon1Sprite { get; set; }

    public Color32 TargetWithWeapon1Color { get; set; }

    public Sprite TargetWithWeapon2Sprite { get; set; }

    public Color32 TargetWithWeapon2Color { get; set; }

    #endregion

    #region Event handlers

    /// <summary>
    /// Looks up the character on this object and the animator on this object or a child. It throws
    /// if either is missing, because nearly every method uses both without checking.
    /// </summary>
    private void Awake()
    {
        _character = GetComponent<PitCharacter>();
        _animator = GetComponentInChildren<PitCharacterAnimator>();

        if (_character == null)
        {
            throw new System.NullReferenceException("FighterController.Awake: No character component");
        }

        if (_animator == null)
        {
            throw new System.NullReferenceException("FighterController.Awake: No animator component");
        }
    }

    #endregion

    #region Character Edit Stuff

    public void SetAnimatorController(RuntimeAnimatorController animationController)
    {
        _animator.SetAnimationController(animationController);
    }

    public void SetCharacterEditPose(int pose)
    {
        _animator.SetCharacterEditPose(pose);
    }

    /// <summary>
    /// Shows or hides each mounted weapon object. A hand with no weapon is skipped.
    /// </summary>
    public void SetCharacterEditShowWeapons(bool weaponsVisible)
    {
        if (_animator.MainHandWeapon != null)
        {
            SetEnabled(_animator.MainHandWeapon.gameObject, weaponsVisible);
        }

        if (_animator.OffhandWeapon != null)
        {
            SetEnabled(_animator.OffhandWeapon.gameObject, weaponsVisible);
        }
    }

    public void DoCharacterEditTaunt()
    {
        _animator.DoCharacterEditTaunt();
        DireAudioManager.PlayOnTaunt(gameObject, _myFighter);
    }

    #endregion

    /// <summary>
    /// Turns off both glow flags and the targeting sprites. Update resets the outline on its next
    /// frame.
    /// </summary>
    public void ClearUiStates()
    {
        GlowGreen = false;
        GlowRed = false;
        TargetWithWeapon1Sprite = null;
        TargetWithWeapon2Sprite = null;
    }

    private void OnDestroy()
    {
        Debug.Log("Destroying " + this.name);
    }

    /// <summary>
    /// Each frame, in order: rebuild visuals if the fighter changed, pulse or reset the outline,
    /// sync the guard pose, update the ring, enforce the event timeout, then advance any move lerp.
    /// Without a fighter, battle or instance, it only resets the outline and skips the rest,
    /// including the lerp. The visual refresh runs before the battle check.
    /// </summary>
    private void Update()
    {
        if (_myFighter == null)
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
            return;
        }

        TryRefreshVisuals();

        PitBattle battle = ClientManager.Battle;
        if (battle == null)
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
            return;
        }

        FighterInstance myInstance = MyInstance;
        if (myInstance == null)
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
            return;
        }

        // The progress grows by deltaTime and wraps at 1 second, flipping direction each time. The
        // outline therefore fades from black to the glow color over one second and back over the
        // next, a two-second cycle. Green is used when both flags are set.
        if (GlowGreen || GlowRed)
        {
            _glowLerpProgress += Time.deltaTime;
            if (_glowLerpProgress >= 1f)
            {
                _glowLerpProgress = 0;
                _glowLerpUp = !_glowLerpUp;
            }

            if (_glowLerpUp)
            {
                SetOutlineColor(
                    Color.Lerp(Color.black, GlowGreen ? Color.green : Color.red, _glowLerpProgress),
                    OUTLINE_WIDTH_ON);
            }
            else
            {
                SetOutlineColor(
                    Color.Lerp(GlowGreen ? Color.green : Color.red, Color.black, _glowLerpProgress),
                    OUTLINE_WIDTH_ON);
            }
        }
        else
        {
            SetOutlineColor(Color.black, OUTLINE_WIDTH_OFF);
        }

        // The animator is told only on a change, not every frame.
        if (_lastIsGuarding != myInstance.IsGuarding)
        {
            _lastIsGuarding = myInstance.IsGuarding;
            _animator.SetIsGuarding(_lastIsGuarding);
        }

        UpdateHighlightRing(battle, myInstance);

        // Fires only if a timeout was armed and events are still unresolved, or the animation is
        // stuck.
        if (Time.time >= _nextEventsTimeout)
        {
            ClearPendingEvents(myInstance);
        }

        UpdateLerp();
    }

    /// <summary>
    /// Turns elapsed time into a 0-to-1 fraction of the move's duration. For example, a duration of
    /// 0.5 with 0.25 seconds elapsed gives 0.5, placing the model halfway between start and end. At
    /// 1 or more, it places the model exactly at the end pose, tells the animator the move ended,
    /// and stops moving. Nearby fighters are asked to dodge on every frame of the move, including
    /// the last one.
    /// </summary>
    private void UpdateLerp()
    {
        if (!_isMoving)
        {
            return;
        }

        float timeDelta = (Time.time - _moveLerpStartTime) / _moveLerpSpeed;
        if (timeDelta >= 1f)
        {
            _animator.DoMoveEnded();
            _isMoving = false;
            transform.position = _moveEnd;
            transform.rotation = _rotateEnd;
        }
        else
        {
            transform.position = Vector3.Lerp(_moveStart, _moveEnd, timeDelta);
            transform.rotation = Quaternion.Lerp(_rotateStart, _rotateEnd, timeDelta);
        }

        DoDodgeAfter();
    }

    /// <summary>
    /// Each other controller within 1.5 world units that is itself idle is told to dodge. The
    /// direction from that fighter's node toward this one is compared with that fighter's facing.
    /// Along its facing axis, in front or behind, it sidesteps left or right at random. From the
    /// side, or when either node or direction is unknown or both share a node, it dodges back.
    /// </summary>
    private void DoDodgeAfter()
    {
        foreach (FighterController fc in DireBattleManager.GetAllFighterControllers())
        {
            if (fc == null || fc == this || Vector3.Distance(transform.position, fc.transform.position) >= 1.5f ||
                !fc.CanExecuteEvents)
            {
                continue;
            }

            BattleNode myNode = MyNode;
            BattleNode fcNode = fc.MyNode;
            if (myNode == null || fcNode == null || myNode == fcNode)
            {
                fc._animator.DoDodgeBack();
                continue;
            }

            Direction dir = fcNode.GetQuadDirection(myNode);
            Direction myFacing = fc.MyFacing;
            if (dir == Direction.NULL || myFacing == Direction.NULL)
            {
                fc._animator.DoDodgeBack();
                continue;
            }

            if (dir == myFacing || dir == myFacing.Inverse())
            {
                if (NUtility.Shared.RNG.Coin())
                {
                    fc._animator.DoDodgeLeft();
                }
                else
                {
                    fc._animator.DoDodgeRight();
                }
            }
            else
            {
                fc._animator.DoDodgeBack();
            }
        }
    }

    /// <summary>
    /// Sends width and color to the character only when they differ from the cached values. Width
    /// uses a near-equality test, and color uses exact equality.
    /// </summary>
    private void SetOutlineColor(Color color, float outlineWidth)
    {
        if (!NFloat.NearEquals(outlineWidth, _lastOutlineWidth))
        {
            _lastOutlineWidth = outlineWidth;
            _character.SetOutlineWidth(outlineWidth);
        }

        if (_lastOutlineColor == color)
        {
            return;
        }

        _lastOutlineColor = color;
        _character.SetOutlineColor(color);
    }

    public void SetOverrideHideHealthBar(bool value)
    {
        _hideHealthBarOverride = value;
    }

    public void DestroyUnusedMaterials()
    {
        if (null == _character)
        {
            return;
        }

        _character.DestroyUnusedArmorMaterials();
        _character.DestroyUnusedSkinMaterials();
    }

    public void DoRandomTaunt()
    {
        _animator.DoRandomTaunt();
        DireAudioManager.PlayOnTaunt(gameObject, _myFighter);
    }

    /// <summary>
    /// While the health bar shows, a ring is kept as a child at this fighter's origin. The prefab
    /// is the friend ring when the fighter's team matches the battle's own team, and the enemy ring
    /// otherwise. A ring whose prefab no longer matches is destroyed and replaced. A new ring is
    /// never created for a dead fighter, though an existing one stays while the bar still shows.
    /// The ring is destroyed as soon as the bar hides.
    /// </summary>
    private void UpdateHighlightRing(PitBattle battle, FighterInstance myInstance)
    {
        if (ShowHealthBar)
        {
            DireEffectsPrefabManager effectsManager = SbManager<DireEffectsPrefabManager>.Instance;
            FighterHighlightRing requiredRingPrefab = (myInstance.TeamId == battle.MyTeamId)
                ? effectsManager.FriendHighlightRing
                : effectsManager.EnemyHighlightRing;

            if (_highlightRing != null && _highlightRing.MyPrefab != requiredRingPrefab)
            {
                Destroy(_highlightRing.gameObject);
                _highlightRing = null;
            }

            if (_highlightRing == null)
            {
                if (myInstance.IsDead)
                {
                    return;
                }

                _highlightRing = Instantiate(requiredRingPrefab);
                _highlightRing.MyPrefab = requiredRingPrefab;
                _highlightRing.transform.SetParent(transform, false);
                _highlightRing.gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_Characters);
                _highlightRing.transform.localPosition = Vector3.zero;
            }

            _highlightRing.Enable();
            _highlightRing.SetIsMyTurn(battle.ActiveFighter == myInstance);
        }
        else if (_highlightRing != null)
        {
            Destroy(_highlightRing.gameObject);
            _highlightRing = null;
        }
    }

    /// <summary>
    /// Binds this component to one fighter. A second call throws, so a new fighter needs a new
    /// controller. It applies appearance and scale, mounts both weapons, then puts the whole
    /// hierarchy on the characters layer. A fighter that is already dead when bound is dropped
    /// straight into its death pose silently.
    /// </summary>
    public void SetFighter(IPitFighter fighter)
    {
        if (_character == null)
        {
            throw new System.NullReferenceException("FighterController.SetFighter: No character component");
        }

        if (_animator == null)
        {
            throw new System.NullReferenceException("FighterController.SetFighter: No animator component");
        }

        if (fighter == null)
        {
            throw new System.ArgumentNullException("fighter");
        }

        if (_myFighter != null)
        {
            throw new System.Exception("Fighter is already set. Cannot re-use this component. Create a new FighterController.");
        }

        _myFighter = fighter;
        name = fighter.Name;

        RefreshVisuals();
        MountWeapons(fighter.MainHand, fighter.Offhand);
        gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_Characters);

        // Already dead? Do a faked die animation
        if (IsDead)
        {
            DoDeathFallBackward(false, true);
        }
    }

    public void DoDeathFallBackward(bool isCritical, bool isSilent)
    {
        _animator.DoDeathFallBackward(isCritical, isSilent);
    }

    /// <summary>
    /// Rebuilds only when the fighter's change id differs from the one recorded at the last
    /// rebuild.
    /// </summary>
    private void TryRefreshVisuals()
    {
        if (_lastFighterChangeId != _myFighter.LastChangedId)
        {
            RefreshVisuals();
        }
    }

    /// <summary>
    /// Copies the fighter's appearance onto the character, sets scale, then clears pending events.
    /// A change to the fighter in the middle of an animation therefore drops its queued health
    /// snapshots, unless the animator can still end its last attack. Weapons are not remounted
    /// here.
    /// </summary>
    private void RefreshVisuals()
    {
        if (_character == null)
        {
            throw new System.NullReferenceException("FighterController.RefreshVisuals: No character component");
        }

        if (_animator == null)
        {
            throw new System.NullReferenceException("FighterController.RefreshVisuals: No animator component");
        }

        if (_myFighter == null)
        {
            throw new System.NullReferenceException("FighterController.RefreshVisuals: MyFighter is NULL");
        }

        Debug.Log("Refreshing visuals for " + _myFighter.Name);

        _lastFighterChangeId = _myFighter.LastChangedId;

        _character.Init(_myFighter);
        _character.SetArmor((_myFighter.Armor == null) ? RarityType.NULL : _myFighter.Armor.Rarity);
        _character.SetHair(_myFighter.ShowHelm, _myFighter.HairType, _myFighter.HairColor);
        _character.SetSkin(_myFighter.SkinColor);

        transform.localScale = GetLocalScale(_myFighter);

        ClearPendingEvents(MyInstance);
    }

    #region Combat events

    /// <summary>
    /// Runs on the healer. It shows the roll, picks an arced projectile if the straight line to the
    /// target is blocked, and builds a combat event that resolves on the target. The target stores
    /// its snapshot before Begin, so the snapshot is in place whenever the resolve callback runs.
    /// </summary>
    public void OnHealedTarget(FighterHealedTargetEventArgs e, FighterController target)
    {
        float roll = e.FinalRoll;
        ShowFloatingText(roll.ToString("0") + "% HEAL", e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        PitCharacterWeapon weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        PitCombatEvent ce = new PitCombatEvent(
            _animator,
            target._animator,
            weapon,
            e.IsCritical,
            false,
            OnProjectile,
            target.OnResolveWasHealed,
            e);

        target.StorePendingEvent(ce, e.TargetHealth, e.IsCritical);
        ce.Begin();
    }

    /// <summary>
    /// Runs on the healed fighter. It applies the stored snapshot so the health bar updates, plays
    /// the heal reaction, and clears DelayPrint on the event args before showing the healed amount.
    /// </summary>
    private void OnResolveWasHealed(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);
        _animator.DoWasHealed();

        FighterHealedTargetEventArgs e = (FighterHealedTargetEventArgs)state;
        e.DelayPrint = false;
        ShowCombatText(e.Damage + " HEALED", 0, Color.green, e.IsCritical);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    /// <summary>
    /// Same flow as OnHealedTarget, but resolving through OnResolveWasHasted on the target.
    /// </summary>
    public void OnHastedTarget(FighterHastedTargetEventArgs e, FighterController target)
    {
        float roll = e.FinalRoll;
        ShowFloatingText(roll.ToString("0") + "% HASTE", e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        PitCharacterWeapon weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        PitCombatEvent ce = new PitCombatEvent(
            _animator,
            target._animator,
            weapon,
            e.IsCritical,
            false,
            OnProjectile,
            target.OnResolveWasHasted,
            e);

        target.StorePendingEvent(ce, e.TargetHealth, e.IsCritical);
        ce.Begin();
    }

    /// <summary>
    /// Applies the target's snapshot, then shows the haste amount. The negated haste value is
    /// passed as the text's action time.
    /// </summary>
    private void OnResolveWasHasted(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);
        _animator.DoWasHasted();

        FighterHastedTargetEventArgs e = (FighterHastedTargetEventArgs)state;
        e.DelayPrint = false;
        string text = e.Haste + " HASTE";
        ShowCombatText(text, -e.Haste, SbManager<UiManager>.Instance.SpecialAbilityColor, e.IsCritical);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    /// <summary>
    /// Runs on the attacker. The label is picked in priority order: counter-attack, then graze,
    /// then critical, then plain attack. Counter-attacks hold the next event for 0.8 seconds
    /// instead of 0.5. A hit with zero or negative damage is passed to the combat event with the
    /// same flag that the miss handlers set to true.
    /// </summary>
    public void OnDamagedTarget(FighterDamagedTargetEventArgs e, FighterController target)
    {
        string fx;
        if (e.IsCounterAttack)
        {
            float roll = e.FinalRoll;
            fx = roll.ToString("0") + "% COUNTER-ATTACK";
        }
        else if (e.IsGraze)
        {
            float roll = e.FinalRoll;
            fx = roll.ToString("0") + "% GRAZE";
        }
        else if (e.IsCritical)
        {
            float roll = e.FinalRoll;
            fx = roll.ToString("0") + "% CRITICAL";
        }
        else
        {
            float roll = e.FinalRoll;
            fx = roll.ToString("0") + "% ATTACK";
        }

        ShowFloatingText(fx, e.ActionTime, Color.white, false, e.IsCounterAttack ? 0.8f : 0.5f);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        PitCharacterWeapon weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        PitCombatEvent ce = new PitCombatEvent(
            _animator,
            target._animator,
            weapon,
            e.IsCritical,
            e.Damage <= 0,
            OnProjectile,
            target.OnResolveWasDamaged,
            e);

        target.StorePendingEvent(ce, e.TargetHealth, e.IsCritical);
        ce.Begin();
    }

    /// <summary>
    /// Runs on the struck fighter after the animation lands. It fires the snapshot, then picks the
    /// hit reaction from the model's dead state. If the model is already dead, the critical
    /// reaction is only used for rolls of 110 or more: a dead fighter hit with a 105 critical gets
    /// the plain reaction, though the text still shows as critical. Critical hits also shake the
    /// battle camera when one is found.
    /// </summary>
    private void OnResolveWasDamaged(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);

        FighterDamagedTargetEventArgs e = (FighterDamagedTargetEventArgs)state;
        e.DelayPrint = false;

        FighterInstance target = e.Fighter.Instance;
        bool wasDead = IsDead;

        bool isCritical = e.IsCritical && (!wasDead || e.FinalRoll >= 110f);
        DoWasHitAnimation(target, isCritical, wasDead);

        // The damage type comes from the weapon's enchant. The stun duration is passed as the
        // text's action time.
        DamageType damageType = e.Weapon.Enchant.GetDamage();
        ShowCombatText(e.Damage + " " + damageType, e.StunDuration, Color.red, e.IsCritical);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        if (e.IsCritical)
        {
            DireCameraManager camera = SbManager<DireCameraManager>.Instance;
            if (camera != null && camera.BattleCamera != null)
            {
                CameraShake shake = camera.BattleCamera.GetComponent<CameraShake>();
                if (shake != null)
                {
                    shake.StartShake();
                }
            }
        }
    }

    /// <summary>
    /// The instance of the event's Attacker is passed in to choose the push direction.
    /// </summary>
    public void OnWasPushed(FighterPushedEventArgs e)
    {
        DoWasPushedAnimation(e.Attacker.Instance);
    }

    public void OnPushedOther(FighterPushedEventArgs e)
    {
        _animator.DoPushedOther();
    }

    /// <summary>
    /// Picks anger or desperation at random, then snaps the model to its node so no lerp is left
    /// running.
    /// </summary>
    public void OnWasTaunted(FighterTauntedEventArgs e)
    {
        if (NUtility.Shared.RNG.R.NextBool())
        {
            _animator.DoTauntAnger();
        }
        else
        {
            _animator.DoTauntDesperation();
        }

        SnapToLocation();
        ShowFloatingText("TAUNTED", e.TargetDisplayActionTime, Color.red, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    public void OnTauntedOther(FighterTauntedEventArgs e)
    {
        ShowFloatingText("TAUNT", e.AttackerDisplayActionTime, SbManager<UiManager>.Instance.SpecialAbilityColor,
            false);
        _animator.DoFighterAbilityTaunt();
        DireAudioManager.PlayOnTaunt(gameObject, _myFighter);
    }

    /// <summary>
    /// Only flags the knockback. The model slides to its new node when the next snapshot fires or
    /// the pending events are cleared.
    /// </summary>
    public void OnKnockback(FighterKnockbackEventArgs e)
    {
        _pendingKnockdown = true;
    }

    /// <summary>
    /// Arms the forced clear TIMEOUT_TIME seconds from now.
    /// </summary>
    public void SetNextEventsTimeout()
    {
        _nextEventsTimeout = Time.time + TIMEOUT_TIME;
    }

    /// <summary>
    /// Stands the fighter back up from any knocked-down pose at the start of its turn.
    /// </summary>
    public void OnMyTurnBegins()
    {
        _animator.SetKnockedDown(false, false, false);
    }

    /// <summary>
    /// Clears the flag and lerps the model to its current model node with the short knockback
    /// duration.
    /// </summary>
    private void FireKnockdown()
    {
        _pendingKnockdown = false;
        StartMoveLerp(KNOCKBACK_LERP_SPEED);
    }

    /// <summary>
    /// Records the target's health after the event, keyed by the event, and flags a knockdown for
    /// critical events. It does nothing if there is no instance. Storing again under the same event
    /// overwrites the earlier snapshot.
    /// </summary>
    private void StorePendingEvent(PitCombatEvent ce, int health, bool isCritical)
    {
        FighterInstance myInstance = MyInstance;
        if (myInstance == null)
        {
            return;
        }

        if (isCritical)
        {
            _pendingKnockdown = true;
        }

        HealthChangeEvent pendingEvent = new HealthChangeEvent(health, myInstance.MaxHealth);
        _healthEvents[ce] = pendingEvent;
    }

    /// <summary>
    /// Any pending knockdown fires first, even when no snapshot exists for this event. Misses never
    /// store one, so for a miss only the knockdown can fire. Otherwise the snapshot is removed and
    /// becomes the displayed health. A snapshot at zero health or below hides the health bar and
    /// the turn list.
    /// </summary>
    private void FirePendingEvent(PitCombatEvent ce)
    {
        if (_pendingKnockdown)
        {
            FireKnockdown();
        }

        HealthChangeEvent pendingHealthChangeEvent;
        if (!_healthEvents.TryGetValue(ce, out pendingHealthChangeEvent))
        {
            return;
        }

        _healthEvents.Remove(ce);
        _showHealthBar = pendingHealthChangeEvent.IsAlive;
        _showTurnList = _showHealthBar;
        _lastHealth = pendingHealthChangeEvent;
    }

    /// <summary>
    /// If the animator can still end its last attack, a fresh timeout is armed and the stored
    /// snapshots are kept, so a later timeout retries. If not, the timeout is disarmed, the
    /// animator's event count is reset, and every snapshot is dropped. In both cases the display is
    /// resynced from the model: the bar shows only while combat is active for this instance, and
    /// health is read live.
    /// </summary>
    private void ClearPendingEvents(FighterInstance myInstance)
    {
        if (_animator.TryEndLastAttack())
        {
            SetNextEventsTimeout();
            Debug.LogWarning("FighterController.ClearPendingEvents() -- ENDED LAST ATTACK! THIS IS BAD!");
        }
        else
        {
            _nextEventsTimeout = float.MaxValue;
            _animator.ActiveCombatEvents = 0;
            _healthEvents.Clear();
        }

        _showHealthBar = myInstance != null && myInstance.IsCombatActive;
        _showTurnList = _showHealthBar;
        _lastHealth = (myInstance == null) ? null : new HealthChangeEvent(myInstance.Health, myInstance.MaxHealth);

        if (_pendingKnockdown)
        {
            FireKnockdown();
        }
    }

    public void OnWaits(FighterWaitsEventArgs e)
    {
        ShowFloatingText("WAIT", e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    public void OnGuards(FighterGuardsEventArgs e)
    {
        ShowFloatingText("GUARD", e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    /// <summary>
    /// Clears pending events afterwards, which resyncs the displayed health with the model after
    /// the rest heal.
    /// </summary>
    public void OnRests(FighterRestsEventArgs e)
    {
        ShowFloatingText("REST", e.ActionTime, Color.white, false);
        DireCameraManager.SetBattleModeFocus(Top, Top);
        if (e.Healed > 0)
        {
            _animator.DoWasHealed();
            ShowCombatText(e.Healed + " HEALED", 0, Color.green, false);
        }

        ClearPendingEvents(MyInstance);
    }

    /// <summary>
    /// A miss with no target controller: the combat event gets no target animator and no callbacks,
    /// so nothing is stored or resolved elsewhere, and the projectile is never arced.
    /// </summary>
    public void OnAttackMissed(FighterAttackMissedEventArgs e)
    {
        ShowFloatingText("MISS", e.ActionTime, Color.yellow, false);
        PitCharacterWeapon weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = false;

        PitCombatEvent ce = new PitCombatEvent(
            _animator,
            null,
            weapon,
            false,
            true,
            null,
            null,
            e);

        ce.Begin();
    }

    /// <summary>
    /// Unlike the hit handlers, this stores no snapshot on the target. The resolve callback then
    /// only triggers a pending knockdown.
    /// </summary>
    public void OnMissedTarget(FighterMissedTargetEventArgs e, FighterController target)
    {
        string fx;
        {
            float roll = e.FinalRoll;
            fx = roll.ToString("0") + (e.IsCounterAttack ? "% COUNTER-ATTACK" : "% ATTACK");
        }

        ShowFloatingText(fx, e.ActionTime, Color.yellow, false, e.IsCounterAttack ? 0.8f : 0.5f);
        DireCameraManager.SetBattleModeFocus(Top, Top);

        PitCharacterWeapon weapon = GetCharacterWeapon(e.Weapon);
        _nextProjectileIsParabola = GetIsBlockBetweenFighters(MyInstance, target.MyInstance);

        PitCombatEvent ce = new PitCombatEvent(
            _animator,
            target._animator,
            weapon,
            e.IsCritical,
            true,
            OnProjectile,
            target.OnResolveWasMissed,
            e);

        ce.Begin();
    }

    /// <summary>
    /// Runs on the fighter that was missed. It checks in order: same side shows NO EFFECT, a
    /// magic-stat weapon shows RESIST, a ranged weapon shows DEFLECT, and anything else shows MISS.
    /// It reads the weapon without a null check.
    /// </summary>
    private void OnResolveWasMissed(PitCombatEvent ce, object state)
    {
        FirePendingEvent(ce);

        FighterMissedTargetEventArgs e = (FighterMissedTargetEventArgs)state;
        e.DelayPrint = false;

        FighterInstance attacker = MyInstance;
        FighterInstance target = e.Fighter.Instance;
        DoEvasionAnimation(target, attacker);

        WeaponItem weapon = e.Weapon;

        if (attacker.IsFriend(target))
        {
            ShowCombatText("NO EFFECT", 0, Color.yellow, false);
        }
        else if (weapon.UsesMagicStat)
        {
            ShowCombatText("RESIST", 0, Color.yellow, false);
        }
        else if (weapon.IsRanged)
        {
            ShowCombatText("DEFLECT", 0, Color.yellow, false);
        }
        else
        {
            ShowCombatText("MISS", 0, Color.yellow, false);
        }

        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    /// <summary>
    /// Empty text is still shown so the action time appears and the next-event delay is set.
    /// </summary>
    public void OnMoved(FighterMovedEventArgs e)
    {
        ShowFloatingText(string.Empty, e.ActionTime, Color.white, false);
        DoMoveAnimation(e.Action);
        DireCameraManager.SetBattleModeFocus(Top, Top);
    }

    /// <summary>
    /// Matches the item to a hand by Id. A null item, or an Id matching neither hand, falls back to
    /// the main-hand weapon object.
    /// </summary>
    public PitCharacterWeapon GetCharacterWeapon(WeaponItem weapon)
    {
        if (weapon == null)
        {
            return _animator.MainHandWeapon;
        }

        if (_myFighter.MainHand != null && _myFighter.MainHand.Id == weapon.Id)
        {
            return _animator.MainHandWeapon;
        }

        if (_myFighter.Offhand != null && _myFighter.Offhand.Id == weapon.Id)
        {
            return _animator.OffhandWeapon;
        }

        return _animator.MainHandWeapon;
    }

    /// <summary>
    /// Blink and shadow step teleport by snapping to the node. An ordinary dash lerps through
    /// DoMoveAnimation and only shows action-time text when that time is positive.
    /// </summary>
    public void OnDashed(FighterDashEventArgs e)
    {
        DireCameraManager.SetBattleModeFocus(Top, Top);

        if (e.IsBlink)
        {
            DireAudioManager.PlayBlink(gameObject);
            _animator.DoTauntBlink();
            SnapToLocation();
            ShowFloatingText("BLINK", e.ActionTime, SbManager<UiManager>.Instance.SpecialAbilityColor, false);
        }
        else if (e.IsShadowStep)
        {
            DireAudioManager.PlayShadowstep(gameObject);
            _animator.DoTauntShadowStep();
            SnapToLocation();
            ShowFloatingText("SHADOW STEP", e.ActionTime, SbManager<UiManager>.Instance.SpecialAbilityColor, false);
        }
        else
        {
            if (e.ActionTime > 0)
            {
                ShowFloatingText(string.Empty, e.ActionTime, Color.white, false);
            }

            DoMoveAnimation(e.Action);
        }
    }

    #endregion

    #region Animations

    /// <summary>
    /// Equal facings play the hit from behind, and opposite facings play the hit from the front.
    /// Perpendicular facings pick one at random, and a null attacker always plays the front hit. It
    /// reads this fighter's instance without a null check.
    /// </summary>
    private void DoWasHitAnimation(FighterInstance attacker, bool isCritical, bool isDead)
    {
        if (attacker != null)
        {
            Direction myFacing = MyInstance.Facing;
            Direction score = attacker.Facing;
            if (myFacing == score)
            {
                _animator.DoWasHitFromBack(isCritical, isDead);
            }
            else if (myFacing.Inverse() == score)
            {
                _animator.DoWasHitFromFront(isCritical, isDead);
            }
            else
            {
                if (NUtility.Shared.RNG.Coin())
                {
                    _animator.DoWasHitFromFront(isCritical, isDead);
                }
                else
                {
                    _animator.DoWasHitFromBack(isCritical, isDead);
                }
            }
        }
        else
        {
            _animator.DoWasHitFromFront(isCritical, isDead);
        }
    }

    /// <summary>
    /// Lets the next event start without waiting, then slides the model to its new node over 0.5
    /// seconds. The forward or backward push clip follows the same facing comparison as
    /// DoWasHitAnimation.
    /// </summary>
    private void DoWasPushedAnimation(FighterInstance attacker)
    {
        DoNotDelayNextEvent = true;
        StartMoveLerp(PUSHED_LERP_SPEED);

        if (attacker != null)
        {
            Direction myFacing = MyInstance.Facing;
            Direction score = attacker.Facing;
            if (myFacing == score)
            {
                _animator.DoWasPushedForward(PUSHED_LERP_SPEED);
            }
            else if (myFacing.Inverse() == score)
            {
                _animator.DoWasPushedBackward(PUSHED_LERP_SPEED);
            }
            else
            {
                if (NUtility.Shared.RNG.Coin())
                {
                    _animator.DoWasPushedForward(PUSHED_LERP_SPEED);
                }
                else
                {
                    _animator.DoWasPushedBackward(PUSHED_LERP_SPEED);
                }
            }
        }
        else
        {
            _animator.DoWasPushedBackward(PUSHED_LERP_SPEED);
        }
    }

    /// <summary>
    /// Blocks whenever the defender has a shield, or either node is missing, or both share a node.
    /// With equal facings it sidesteps at random. Otherwise there is a one in two chance of a parry
    /// or backstep, each one in four. In the remaining cases it sidesteps right when the attack
    /// comes from the defender's quad-left, and left for any other angle.
    /// </summary>
    private void DoEvasionAnimation(FighterInstance attacker, FighterInstance myInstance)
    {
        BattleNode attackerNode = (attacker == null) ? null : attacker.MyLoc;
        BattleNode targetNode = (myInstance == null) ? null : myInstance.MyLoc;

        if (_animator.HasShield || attackerNode == null || targetNode == null || attackerNode == targetNode)
        {
            _animator.DoBlock();
            return;
        }

        Direction attackerDir = attacker.Facing;
        Direction targetDir = myInstance.Facing;

        if (attackerDir == targetDir)
        {
            if (NUtility.Shared.RNG.Coin())
            {
                _animator.DoDodgeLeft();
            }
            else
            {
                _animator.DoDodgeRight();
            }
        }
        else if (NUtility.Shared.RNG.Coin())
        {
            if (NUtility.Shared.RNG.Coin())
            {
                _animator.DoParry();
            }
            else
            {
                _animator.DoDodgeBack();
            }
        }
        else
        {
            Direction attackAngle = targetNode.GetQuadDirection(attackerNode);
            if (targetDir.QuadLeft() == attackAngle)
            {
                _animator.DoDodgeRight();
            }
            else
            {
                _animator.DoDodgeLeft();
            }
        }
    }

    /// <summary>
    /// Movement actions lerp over 0.5 seconds for a dash and 0.75 otherwise. The clip follows the
    /// move direction relative to facing: forward runs for a dash and walks otherwise, while back,
    /// left and right have single clips. Turns lerp over 1 second. Any other action, or a move
    /// direction outside the four quads, throws.
    /// </summary>
    private void DoMoveAnimation(FighterAction action)
    {
        if (action.IsMovement())
        {
            bool dash = action.IsDash();
            float speed = action.IsDash() ? CHARGE_LERP_SPEED : MOVE_FAST_LERP_SPEED;
            StartMoveLerp(speed);
            FighterInstance myInstance = MyInstance;

            Direction myFacing = myInstance.Facing;
            Direction moveDir = action.GetDirection(myFacing);

            if (moveDir == myFacing)
            {
                if (dash)
                {
                    _animator.DoRunForward(speed);
                }
                else
                {
                    _animator.DoMoveForward(speed);
                }
            }
            else if (moveDir == myFacing.Inverse())
            {
                _animator.DoMoveBackward(speed);
            }
            else if (moveDir == myFacing.QuadLeft())
            {
                _animator.DoMoveLeft(speed);
            }
            else if (moveDir == myFacing.QuadRight())
            {
                _animator.DoMoveRight(speed);
            }
            else
            {
                throw new System.Exception("Bad move MyFacing=" + myFacing + " Dir=" + moveDir);
            }
        }
        else if (action == FighterAction.TurnLeft)
        {
            StartMoveLerp(MOVED_LERP_SPEED);
            _animator.DoTurnLeft(MOVED_LERP_SPEED);
        }
        else if (action == FighterAction.TurnRight)
        {
            StartMoveLerp(MOVED_LERP_SPEED);
            _animator.DoTurnRight(MOVED_LERP_SPEED);
        }
        else
        {
            throw new System.Exception("Bad move animation Action=" + action);
        }
    }

    /// <summary>
    /// Starts from wherever the model is now, so a new lerp cuts in mid-move without a jump. The
    /// end pose is the model's node and facing. Cells are 3 world units apart, and moves of one
    /// cell or less keep the base duration. Longer ones scale it: 9 units at 0.75 gives 3 cells and
    /// lasts 2.25 seconds. Without an instance or node, nothing starts.
    /// </summary>
    private void StartMoveLerp(float speed)
    {
        FighterInstance myInstance = MyInstance;
        if (myInstance == null)
        {
            return;
        }

        BattleNode node = myInstance.MyLoc;
        if (node == null)
        {
            return;
        }

        _isMoving = true;
        _moveLerpStartTime = Time.time;
        _moveStart = transform.position;
        SetLerpMoveEnd(node);

        float distance = Vector3.Distance(_moveStart, _moveEnd);
        float dist = distance / 3f;

        if (dist <= 1f)
        {
            _moveLerpSpeed = speed;
        }
        else
        {
            _moveLerpSpeed = speed * dist;
        }

        _rotateStart = transform.rotation;
        SetLerpRotateEnd(myInstance.Facing);
    }

    /// <summary>
    /// Grid to world: each axis is the node coordinate times 3 plus the map offset. A node at (2,
    /// 1) lands at x = 6 + MapXOffset and z = 3 + MapZOffset, with height fixed at the character
    /// plane.
    /// </summary>
    private void SetLerpMoveEnd(BattleNode node)
    {
        _moveEnd.x = node.X * 3f + DireBattleManager.MapXOffset;
        _moveEnd.y = DireBattleManager.CharactersY;
        _moveEnd.z = node.Y * 3f + DireBattleManager.MapZOffset;
    }

    /// <summary>
    /// Yaw is the direction's degrees plus 90 around the vertical axis. A NULL direction uses the
    /// identity rotation.
    /// </summary>
    private void SetLerpRotateEnd(Direction dir)
    {
        _rotateEnd = (dir == Direction.NULL) ?
            Quaternion.identity :
            Quaternion.Euler(0f, dir.GetDegrees() + 90f, 0f);
    }

    /// <summary>
    /// Cancels any running lerp without telling the animator the move ended, and places the model
    /// exactly on its node with its facing.
    /// </summary>
    public void SnapToLocation()
    {
        FighterInstance myInstance = MyInstance;
        if (myInstance == null)
        {
            return;
        }

        BattleNode node = myInstance.MyLoc;
        if (node == null)
        {
            return;
        }

        _isMoving = false;
        SetLerpMoveEnd(node);
        SetLerpRotateEnd(myInstance.Facing);
        transform.position = _moveEnd;
        transform.rotation = _rotateEnd;
    }

    #endregion

    /// <summary>
    /// Anchored at the top of the model. It pushes the next-event time forward by eventTime, 0.5
    /// seconds by default, which CanExecuteEvents waits for.
    /// </summary>
    public void ShowFloatingText(
        string text,
        int actionTime,
        Color color,
        bool bigText,
        float eventTime = 0.5f)
    {
        _nextEventTime = Time.time + eventTime;
        FloatingTextEvent e = new FloatingTextEvent(Top, text, color, actionTime, false, bigText);
        FloatingTextManager.Show(e);
    }

    /// <summary>
    /// Same as ShowFloatingText but anchored at the model's center, with the combat flag set on the
    /// text event.
    /// </summary>
    public void ShowCombatText(
        string text,
        int actionTime,
        Color color,
        bool bigText,
        float eventTime = 0.5f)
    {
        _nextEventTime = Time.time + eventTime;
        FloatingTextEvent e = new FloatingTextEvent(Center, text, color, actionTime, true, bigText);
        FloatingTextManager.Show(e);
    }

    /// <summary>
    /// Looks up weapon prefabs for both items and hands them to the animator. Enchant and rarity
    /// are applied only where both the item and the mounted object exist. The character then
    /// rescans its skinned mesh renderers after mounting.
    /// </summary>
    private void MountWeapons(WeaponItem mainHandWeapon, WeaponItem offhandWeapon)
    {
        PitCharacterWeapon mainHand = SbManager<DireWeaponPrefabManager>.Instance.Get(mainHandWeapon);
        PitCharacterWeapon offhand = SbManager<DireWeaponPrefabManager>.Instance.Get(offhandWeapon);

        _animator.MountWeapons(mainHand, offhand);

        PitCharacterWeapon mainHandWeaponObj = _animator.MainHandWeapon;
        PitCharacterWeapon offhandWeaponObj = _animator.OffhandWeapon;

        if (mainHandWeapon != null && mainHandWeaponObj != null)
        {
            PitCharacterWeaponEnchant enchant = SbManager<DireEffectsPrefabManager>.Instance.GetEnchant(mainHandWeapon, mainHandWeaponObj);
            mainHandWeaponObj.SetEnchant(enchant);
            mainHandWeaponObj.RarityMaterials.Show(mainHandWeapon.Rarity);
        }

        if (offhandWeapon != null && offhandWeaponObj != null)
        {
            PitCharacterWeaponEnchant enchant = SbManager<DireEffectsPrefabManager>.Instance.GetEnchant(offhandWeapon, offhandWeaponObj);
            offhandWeaponObj.SetEnchant(enchant);
            offhandWeaponObj.RarityMaterials.Show(offhandWeapon.Rarity);
        }

        _character.DiscoverSkinnedMeshRenderers();
    }

    /// <summary>
    /// Consumes the one-shot arc flag, so only the first projectile after an attack handler can
    /// arc. The camera then follows the projectile.
    /// </summary>
    private void OnProjectile(PitWeaponProjectile projectile, GameObject target)
    {
        projectile.Parabola = _nextProjectileIsParabola;
        _nextProjectileIsParabola = false;

        DireCameraManager.SetBattleModeFocus(
            projectile.gameObject,
            projectile.gameObject);
    }

    /// <summary>
    /// Walks node by node from a toward b in the quad direction between them. It returns true on
    /// the first blocked node before b. Adjacent nodes, missing nodes, reaching b or running off
    /// the grid all return false. For example, a at (0, 0) and b at (3, 0) with (1, 0) blocked
    /// gives true.
    /// </summary>
    private static bool GetIsBlockBetweenFighters(FighterInstance a, FighterInstance b)
    {
        if (a == null || b == null)
        {
            return false;
        }

        BattleNode nodeA = a.MyLoc;
        BattleNode nodeB = b.MyLoc;
        if (nodeA == null || nodeB == null)
        {
            return false;
        }

        if (nodeA.IsNeighbor(nodeB))
        {
            return false;
        }

        Direction dir = nodeA.GetQuadDirection(nodeB);
        BattleNode point = nodeA.GetNeighbor(dir);

        for (; ; )
        {
            if (point == null || point == nodeB)
            {
                return false;
            }

            if (point.IsBlocked)
            {
                return true;
            }

            point = point.GetNeighbor(dir);
        }
    }

    /// <summary>
    /// The deity check comes first, so a deity gets the large scale whatever its type or vanity.
    /// </summary>
    private static Vector3 GetLocalScale(IPitFighter fighter)
    {
        if (fighter.AiType == FighterAiType.Deity)
        {
            return _deitySize;
        }

        if (fighter.Type == FighterType.Hero)
        {
            return (fighter.ShowVanity) ? _heroVanitySize : _heroSize;
        }

        return (fighter.ShowVanity) ? _nonHeroVanitySize : _nonHeroSize;
    }

    /// <summary>
    /// Immutable health snapshot. IsAlive means health above zero, and the percent is computed in
    /// float: 45 of 60 gives 75. A max of zero yields a non-finite percent rather than an
    /// exception.
    /// </summary>
    class HealthChangeEvent
    {
        public readonly bool IsAlive;
        public readonly float HealthPercent;
        public readonly int Health;
        public readonly int MaxHealth;

        public HealthChangeEvent(int health, int maxHealth)
        {
            Health = health;
            MaxHealth = maxHealth;
            IsAlive = health > 0;
            HealthPercent = health * 100f / maxHealth;
        }

        public override string ToString()
        {
            return "PendingStatusEvent: IsAlive=" + IsAlive + " HealthPercent=" + HealthPercent;
        }
    }
}

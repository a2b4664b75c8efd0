/*
 * Previews a character's walk, run and turn animations against real movement so their speed values
 * can be tuned. When Prefab changes, an instance is created under this object and its animator
 * speeds are copied into this component's fields. Once a second those fields are pushed into the
 * instance's animator, and the current Mode's animation and TranslateOverTime motion are replayed.
 * SaveToPrefab writes the fields into the prefab's animator, and the main camera is placed at a
 * side or front viewpoint every frame.
 */
using UnityEngine;
using Brarator.Unity.Utilities;
using Brarator.Unity;

public class WalkAnimationTester : MonoBehaviour
{
    public WalkAnimationMode Mode;
    public PitCharacter Prefab;

    /// <summary>
    /// These mirror the animator's speed fields. Edits reach the running instance within a second,
    /// and reach the prefab only on save.
    /// </summary>
    public float AnimationRunForwardSpeed;
    public float AnimationWalkForwardSpeed;
    public float AnimationWalkBackwardSpeed;
    public float AnimationWalkLeftSpeed;
    public float AnimationWalkRightSpeed;
    public float AnimationTurnSpeed;

    public GameObject CameraRight;
    public GameObject CameraFront;

    /// <summary>
    /// One-shot flag, cleared by TrySave after writing and by Setup when a new prefab is loaded.
    /// </summary>
    public bool SaveToPrefab;

    private TranslateOverTime _tot;
    private PitCharacter _lastPrefab;
    private PitCharacter _instance;
    private PitCharacterAnimator _animator;
    private float _nextAnimationApply;
    private WalkAnimationMode _lastMode;

    void Awake()
    {
        // Movement and rotation stay off until ApplyMode enables one of them for the chosen mode.
        _tot = this.gameObject.GetOrAddComponent<TranslateOverTime>();
        _tot.Move = false;
        _tot.Rotate = false;
    }

    /// <summary>
    /// Replaces any earlier instance, resets Mode to Forward and drops a pending save. It then
    /// seeds the tuning fields from the new instance, so edits start from its current values.
    /// </summary>
    private void Setup()
    {
        ResetPosition();
        this.Mode = WalkAnimationMode.Forward;

        this.SaveToPrefab = false;

        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
        _lastPrefab = this.Prefab;
        _instance = GameObject.Instantiate(this.Prefab);
        _instance.transform.SetParent(this.transform, false);

        _animator = _instance.Animator;

        this.AnimationRunForwardSpeed = _animator.AnimationRunForwardSpeed;
        this.AnimationWalkForwardSpeed = _animator.AnimationWalkForwardSpeed;
        this.AnimationWalkBackwardSpeed = _animator.AnimationWalkBackwardSpeed;
        this.AnimationWalkLeftSpeed = _animator.AnimationWalkLeftSpeed;
        this.AnimationWalkRightSpeed = _animator.AnimationWalkRightSpeed;
        this.AnimationTurnSpeed = _animator.AnimationTurnSpeed;
    }

    void Update()
    {
        if (this.Prefab == null)
            return;

        // This is also true on the first Update, since _lastPrefab starts null, so the first
        // prefab is set up then.
        if (_lastPrefab != this.Prefab)
        {
            Setup();
        }

        // Saving runs before the periodic apply, so a save writes the values exactly as currently
        // edited.
        TrySave();

        if (_nextAnimationApply <= Time.time)
        {
            // The animation is replayed every second so changed speeds show without a restart; for
            // example, Time.time 3.2 schedules the next apply at 4.2.
            _nextAnimationApply = Time.time + 1f;
            ApplyMode();
        }

        SetCamera();
    }

    private void TrySave()
    {
        if (!this.SaveToPrefab)
            return;

        this.SaveToPrefab = false;
        // Writes to the animator found among the prefab's children, not to the running instance.
        var animator = this.Prefab.GetComponentInChildren<PitCharacterAnimator>();
        Apply(animator, this);
    }

    private void ResetPosition()
    {
        this.transform.position = Vector3.zero;
        this.transform.rotation = Quaternion.identity;
    }

    private void ApplyMode()
    {
        // Switching mode returns this object to the origin so the new motion starts from the same
        // place.
        if (_lastMode != this.Mode)
        {
            _lastMode = this.Mode;
            ResetPosition();
        }

            // Speeds are reapplied before each replay so the animation call uses the current
            // values.
            Apply(_animator, this);
        switch (this.Mode)
        {
            case WalkAnimationMode.Forward:
                _animator.DoMoveForward(1f);
                _tot.MoveSpeed = 3f;
                _tot.Rotate = false;
                _tot.Move = true;
                _tot.MoveDirection = Vector3.forward;
                break;

            case WalkAnimationMode.Backward:
                _animator.DoMoveBackward(1f);
                _tot.MoveSpeed = 3f;
                _tot.Rotate = false;
                _tot.Move = true;
                _tot.MoveDirection = Vector3.back;
                break;

            case WalkAnimationMode.Left:
                _animator.DoMoveLeft(1f);
                _tot.MoveSpeed = 3f;
                _tot.Rotate = false;
                _tot.Move = true;
                _tot.MoveDirection = Vector3.left;
                break;

            case WalkAnimationMode.Right:
                _animator.DoMoveRight(1f);
                _tot.MoveSpeed = 3f;
                _tot.Rotate = false;
                _tot.Move = true;
                _tot.MoveDirection = Vector3.right;
                break;

            case WalkAnimationMode.TurnLeft:
                _animator.DoTurnLeft(1f);
                // Turning modes only rotate; -0.25 here and 0.25 in TurnRight spin in opposite
                // directions.
                _tot.RotateSpeed = -0.25f;
                _tot.Rotate = true;
                _tot.Move = false;
                break;

            case WalkAnimationMode.TurnRight:
                _animator.DoTurnRight(1f);
                _tot.RotateSpeed = 0.25f;
                _tot.Rotate = true;
                _tot.Move = false;
                break;

            case WalkAnimationMode.Run:
                // Running uses a 0.5 animation argument and twice the walking move speed: 6
                // instead of 3.
                _animator.DoRunForward(0.5f);
                _tot.MoveSpeed = 6f;
                _tot.Rotate = false;
                _tot.Move = true;
                _tot.MoveDirection = Vector3.forward;
                break;
        }
    }

    private void SetCamera()
    {
        var cam = Camera.main;
        var camTransform = cam.transform;
        // Sideways and turning motions are viewed from CameraFront, while forward, backward and
        // run are viewed from CameraRight; both objects must be assigned.
        switch (this.Mode)
        {
            case WalkAnimationMode.Left:
            case WalkAnimationMode.Right:
            case WalkAnimationMode.TurnLeft:
            case WalkAnimationMode.TurnRight:
                camTransform.position = this.CameraFront.transform.position;
                break;

            default:
                camTransform.position = this.CameraRight.transform.position;
                break;
        }
        // The camera aims at this object, which carries the instance and is the object
        // TranslateOverTime moves.
        camTransform.LookAt(this.transform);
    }

    /// <summary>
    /// Copies the six speed values from the tester onto an animator; it is used for both the
    /// running instance and the prefab.
    /// </summary>
    private static void Apply(PitCharacterAnimator animator, WalkAnimationTester tester)
    {
        animator.AnimationRunForwardSpeed = tester.AnimationRunForwardSpeed;
        animator.AnimationWalkForwardSpeed = tester.AnimationWalkForwardSpeed;
        animator.AnimationWalkBackwardSpeed = tester.AnimationWalkBackwardSpeed;
        animator.AnimationWalkLeftSpeed = tester.AnimationWalkLeftSpeed;
        animator.AnimationWalkRightSpeed = tester.AnimationWalkRightSpeed;
        animator.AnimationTurnSpeed = tester.AnimationTurnSpeed;
    }
}

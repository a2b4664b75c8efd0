/*
 * Moves and aims a camera in LateUpdate toward one of two target pairs. When both override
 * transforms are set, it eases toward OverrideTarget's position while looking at OverrideLookAt.
 * Otherwise, when LookAtTarget and OrbitTarget are set, it eases to a point on a horizontal circle
 * around OrbitTarget, placed by a yaw, a distance and a height. With neither pair set the position
 * is left alone, and in every case the field of view eases toward TargetFOV.
 */
using UnityEngine;
using ThePit.Logic;
using NUtility.Shared;

public class DireBattleCamera : MonoBehaviour
{
    //
    // Inspector
    //
    public float DefaultOrbitDistance = 7.5f;
    public float DefaultOrbitHeight = 4f;
    public float MoveSpeed = 3f;
    public float LookAtSpeed = 3f;
    public float FovSpeed = 3f;

    public float TargetFOV = 60f;

    public Vector3 LookAtOffset = new Vector3(0f, -0.5f, 0f);

    public float OrbitYOffsetMod = -15;

    public float OrbitDistanceScale = 1f;

    public float OrbitDistanceScaleMin = 0.3f;

    public float OrbitDistanceScaleMax = 2f;

    public float OrbitHeightScale = 1f;

    public float OrbitHeightScaleMin = 0.1f;

    public float OrbitHeightScaleMax = 2f;

    //
    // Data
    //
    private Camera _camera;
    /// <summary>
    /// The smoothed look-at point is kept between frames so the aim eases rather than snaps; it
    /// starts at the origin.
    /// </summary>
    private Vector3 _lastLookAt;
    private float _lastFov;

    public Transform LookAtTarget, OrbitTarget, OverrideTarget, OverrideLookAt;
    public float OrbitYOffset;

    public Camera MyCamera
    {
        get { return _camera; }
    }

    #region MonoBehaviour

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        _lastFov = _camera.fieldOfView;
    }

    private void LateUpdate()
    {
        if (OverrideTarget != null && OverrideLookAt != null)
        {
            // Lerping by deltaTime times speed covers a fixed share of the remaining gap each
            // frame. At 60 fps and speed 3 that share is 5 percent, which gives an exponential
            // ease that approaches the target without landing exactly on it.
            transform.position = Vector3.Lerp(transform.position, OverrideTarget.position, Time.deltaTime * MoveSpeed);
            _lastLookAt = Vector3.Lerp(_lastLookAt, OverrideLookAt.position, Time.deltaTime * LookAtSpeed);
            transform.LookAt(_lastLookAt);
        }
        else if (LookAtTarget != null && OrbitTarget != null)
        {
            //
            // Clamp scale parameters
            //
            if (OrbitDistanceScale < OrbitDistanceScaleMin)
            {
                OrbitDistanceScale = OrbitDistanceScaleMin;
            }
            else if (OrbitDistanceScale > OrbitDistanceScaleMax)
            {
                OrbitDistanceScale = OrbitDistanceScaleMax;
            }
            if (OrbitHeightScale < OrbitHeightScaleMin)
            {
                OrbitHeightScale = OrbitHeightScaleMin;
            }
            else if (OrbitHeightScale > OrbitHeightScaleMax)
            {
                OrbitHeightScale = OrbitHeightScaleMax;
            }

            //
            // Orbit around
            //
            var orbit = Quaternion.Euler(0f, OrbitYOffset + OrbitYOffsetMod, 0f) * Vector3.forward;
            var toPosition = OrbitTarget.position - orbit * (DefaultOrbitDistance * OrbitDistanceScale);
            // Height is set outright as the target's y plus 4 times the scale (with defaults),
            // because the orbit vector has no vertical part.
            toPosition.y = OrbitTarget.position.y + (DefaultOrbitHeight * OrbitHeightScale);
            transform.position = Vector3.Lerp(transform.position, toPosition, Time.deltaTime * MoveSpeed);
            _lastLookAt = Vector3.Lerp(_lastLookAt, LookAtTarget.position + LookAtOffset, Time.deltaTime * LookAtSpeed);
            transform.LookAt(_lastLookAt);
        }

        // NearEquals stops the lerp and the FOV reassignment once the current value is close
        // enough to the target.
        if (!NFloat.NearEquals(TargetFOV, _lastFov))
        {
            _lastFov = Mathf.Lerp(_lastFov, TargetFOV, Time.deltaTime * FovSpeed);
            _camera.fieldOfView = _lastFov;
        }
    }

    #endregion
}

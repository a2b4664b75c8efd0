/*
 * Flies a projectile from a start point to a target object. Instantiate clones this prefab plus an
 * optional add-on object, and Begin sets up a straight or arched lerp whose duration is distance
 * divided by MoveSpeed. Update moves and spins the projectile each frame. On arrival, when the
 * target is gone, or after 10 seconds, OnConnect pins the add-on to the target, fires the connect
 * callback and destroys the projectile.
 */
using UnityEngine;
using Brarator.Unity;

[DisallowMultipleComponent]
public class PitWeaponProjectile : SbBehaviour
{
    public bool Parabola;
    public float MoveSpeed = 20f;
    public float RotateSpeed = 720f;
    public Vector3 RotationAxis = new Vector3(0f, -1f, 0f);

    private Vector3 _moveStart;
    private GameObject _target;
    private float _elapsedTime;
    private float _totalLerpDuration;
    private System.Action _onConnectCallback;
    private GameObject _projectileAdd;

    private void Update()
    {
        // A missing target or 10 seconds of flight trigger the connection at once, so a projectile
        // never flies indefinitely.
        if (_target != null && _elapsedTime < 10f)
        {
            _elapsedTime += Time.deltaTime;
            // For example, a distance of 10 at MoveSpeed 20 gives a duration of 0.5, so
            // percentComplete reaches 1 after half a second.
            var percentComplete = _elapsedTime / _totalLerpDuration;
        
            if (percentComplete < 1f)
            {
                if (Parabola)
                {
                    // The lerp end follows the target's current position. The sine arch adds 3
                    // units at the halfway point and 0 at both ends.
                    transform.position = Vector3.Lerp(_moveStart, _target.transform.position, percentComplete) + Vector3.up * Mathf.Sin(Mathf.PI * percentComplete) * 3f;
                }
                else
                {
                    transform.position = Vector3.Lerp(_moveStart, _target.transform.position, percentComplete);
                }

                if (_projectileAdd != null)
                {
                    _projectileAdd.transform.position = this.transform.position;
                }
                
                if (this.RotateSpeed > 0f)
                {
                    transform.Rotate(RotationAxis, RotateSpeed * Time.deltaTime);
                }
            }
            else
            {
                OnConnect();
            }
        }
        else
        {
            OnConnect();
        }
    }

    private void OnConnect()
    {
        if (_projectileAdd != null)
        {
            var stay = _projectileAdd.GetOrAddComponent<Brarator.Unity.Utilities.StayWithTarget>();
            stay.ApplyRotation = false;
            stay.Target = _target;
        }

        // The callback is cleared before it runs, so it fires at most once even if OnConnect runs
        // again.
        var callback = _onConnectCallback;
        _onConnectCallback = null;
        if (callback != null)
        {
            callback();
        }
        this.Destroy();
    }

    /// <summary>
    /// Called on the prefab itself. target must not be null, because Begin reads its position.
    /// </summary>
    public PitWeaponProjectile Instantiate(Vector3 start, GameObject target, GameObject projectileAddPrefab, System.Action onConnectedCallback)
    {
        var instance = GameObject.Instantiate(this, start, Quaternion.identity);
        GameObject projectileAdd;

        if (projectileAddPrefab == null)
        {
            projectileAdd = null;
        }
        else
        {
            projectileAdd = GameObject.Instantiate(projectileAddPrefab, start, Quaternion.identity);
        }

        instance.Begin(start, target, projectileAdd, onConnectedCallback);

        return instance;
    }

    private void Begin(Vector3 start, GameObject target, GameObject projectileAdd, System.Action onConnectedCallback)
    {
        _onConnectCallback = onConnectedCallback;
        _projectileAdd = projectileAdd;
        _target = target;
        _moveStart = start;
        // The duration is fixed from the starting distance, even if the target moves during
        // flight.
        _totalLerpDuration = Vector3.Distance(_moveStart, target.transform.position) / MoveSpeed;
        _elapsedTime = 0;

        this.transform.position = start;
        this.transform.LookAt(target.transform);

        if (_projectileAdd != null)
        {
            _projectileAdd.transform.position = start;
        }
    }
}

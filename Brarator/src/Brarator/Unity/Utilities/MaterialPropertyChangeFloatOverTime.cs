/*
 * Ping-pongs a float property on every material in Targets between StartValue and EndValue, one
 * leg every Speed seconds, after an optional StartDelay. With Loop off, it stops after the first
 * leg.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities
{
    public class MaterialPropertyChangeFloatOverTime : MonoBehaviour
    {
        public Material[] Targets;
        public string PropertyName = "_Saturation";
        public float StartValue = 0.0f;
        public float EndValue = 1.0f;
        public float Speed = 1.0f;
        public float StartDelay = 0.0f;
        public bool Loop = true;

        private float _elapsedTime;
        private bool _loopInverse;

        public void Start()
        {
            _loopInverse = false;
            _elapsedTime = 0;
            enabled = true;
            Set(StartValue);
        }

        public void Stop()
        {
            _loopInverse = false;
            _elapsedTime = 0;
            enabled = false;
        }

        public void Set(float value)
        {
            foreach (Material material in Targets)
            {
                if (material != null)
                {
                    material.SetFloat(PropertyName, value);
                }
            }
        }

        private void Update()
        {
            if (Targets == null || Targets.Length == 0)
            {
                return;
            }

            if (!Loop && _loopInverse)
            {
                // With Loop off, the first flip ends the animation: the value stays at its last
                // lerp and the component disables itself.
                Stop();
            }
            else if (StartDelay > 0.0f)
            {
                StartDelay -= Time.deltaTime;
            }
            else
            {
                _elapsedTime += Time.deltaTime;
                if (_elapsedTime >= Speed)
                {
                    _loopInverse = !_loopInverse;
                    _elapsedTime -= Speed;
                }
                else
                {
                    // Speed is the length of a leg: with Speed 2, start 0 and end 1, half a second
                    // in sets 0.25.
                    Set(_loopInverse
                        ? Mathf.Lerp(EndValue, StartValue, _elapsedTime / Speed)
                        : Mathf.Lerp(StartValue, EndValue, _elapsedTime / Speed));
                }
            }
        }
    }
}

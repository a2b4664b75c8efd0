/*
 * Animates a colour property on a set of materials back and forth between StartValue and EndValue,
 * with Speed giving the seconds per leg. Once StartDelay has run out, each leg lerps from one end
 * to the other. With Loop off, the component disables itself after the first leg.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities
{
    public class MaterialPropertyChangeColorOverTime : MonoBehaviour
    {
        public Material[] Targets;
        public string PropertyName = "_OutlineColor";
        public Color StartValue = new Color32(0, 130, 0, 255);
        public Color EndValue = Color.green;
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

        public void Set(Color value)
        {
            foreach (Material material in Targets)
            {
                if (material != null)
                {
                    material.SetColor(PropertyName, value);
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
                Stop();
            }
            else if (StartDelay > 0.0f)
            {
                // The delay is used up in place, so a later Start does not wait again.
                StartDelay -= Time.deltaTime;
            }
            else
            {
                _elapsedTime += Time.deltaTime;
                if (_elapsedTime >= Speed)
                {
                    // The turning frame flips direction without setting a colour; with Speed 1 and
                    // elapsed 1.02, the next leg continues from 0.02.
                    _loopInverse = !_loopInverse;
                    _elapsedTime -= Speed;
                }
                else
                {
                    Set(_loopInverse
                        ? Color.Lerp(EndValue, StartValue, _elapsedTime / Speed)
                        : Color.Lerp(StartValue, EndValue, _elapsedTime / Speed));
                }
            }
        }
    }
}

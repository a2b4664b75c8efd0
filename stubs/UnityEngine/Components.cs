// Stand-in for the Unity engine (not the real thing): renderers, colliders, animation, audio, cameras, lights and the like.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material instance;

        /// The first use gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null) instance = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
                return instance;
            }
            set { instance = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            var t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center, d = t.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near > far || far < 0) return false;
            distance = Vector3.Distance(ray.origin, t.TransformPoint(o + center + d * Math.Max(near, 0)));
            return true;
        }
    }

    public static class Physics
    {
        /// Casts against the enabled box colliders of active objects on the layers in layerMask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                float d;
                if (box.enabled && (layerMask & (1 << box.gameObject.layer)) != 0 && box.Hit(ray, out d) && d <= best)
                {
                    best = d;
                    found = true;
                    // Only transform is filled. Unlike Unity, point, normal, distance and collider
                    // stay at their defaults.
                    hitInfo = new RaycastHit { transform = box.transform };
                }
            }
            return found;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;

        /// The stand-in simulates no physics: the push does nothing.
        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        [NonSerialized] string playing;

        /// Plays the named clip, replacing the one playing.
        public bool Play(string animation) { playing = animation; return true; }
        /// <summary>
        /// Stays true from the first Play on, because clips never end here. Unity reports false
        /// once a non-looping clip has finished.
        /// </summary>
        public bool isPlaying { get { return playing != null; } }
        public bool IsPlaying(string name) { return playing == name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void SetFloat(int id, float value) { parameters[id] = value; }
        public float GetFloat(int id) { object v; return parameters.TryGetValue(id, out v) ? (float)v : 0f; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { parameters[id] = false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        [NonSerialized] float startedAt = float.NaN;

        public void Play() { startedAt = Time.time; }
        public void PlayDelayed(float delay) { startedAt = Time.time + delay; }
        public void Stop() { startedAt = float.NaN; }

        /// Plays until stopped, or until the clip's length has passed unless it loops.
        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(startedAt) || clip == null || Time.time < startedAt) return false;
                return loop || clip.length <= 0 || time < clip.length;
            }
        }

        public float time
        {
            get { return float.IsNaN(startedAt) ? 0 : (Time.time - startedAt) * pitch; }
            set { if (!float.IsNaN(startedAt)) startedAt = Time.time - value / pitch; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        /// The first enabled camera tagged MainCamera.
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }

        float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        /// <summary>
        /// Always projects in perspective from fieldOfView. orthographicSize is never read, unlike
        /// an orthographic Unity camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = PixelWidth / PixelHeight, h = p.z * TanHalf;
            return new Vector3(p.x / (h * aspect) / 2 + 0.5f, p.y / h / 2 + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float aspect = PixelWidth / PixelHeight;
            var dir = new Vector3((pos.x / PixelWidth * 2 - 1) * TanHalf * aspect, (pos.y / PixelHeight * 2 - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float shadowStrength = 1, shadowBias = 0.05f;
        public LightShadows shadows;
    }

    public enum ParticleSystemShapeType { Sphere = 0, MeshRenderer = 13 }

    public class ParticleSystem : Component
    {
        [Serializable]
        public class ShapeModule
        {
            public bool enabled;
            public ParticleSystemShapeType shapeType;
            public MeshRenderer meshRenderer;
        }

        public ShapeModule shape = new ShapeModule();

        /// The stand-in draws no particles: playing and stopping change nothing.
        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true) { }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Terrain : Behaviour
    {
        public float detailObjectDensity = 1, treeBillboardDistance = 50, treeCrossFadeLength = 5, basemapDistance = 1000, heightmapPixelError = 5;
        public int treeMaximumFullLODCount = 50;
    }
}

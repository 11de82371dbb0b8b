// Stands in for the Unity engine: rendering, audio, animation, physics and Android types as plain state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public enum TextureFormat { RGB24 = 3, DXT5 = 12 }
    public class Texture2D : Texture
    {
        byte[] png = new byte[0];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data) { png = data ?? new byte[0]; return png.Length > 0; }
        public byte[] EncodeToPNG() => png;
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
    public class Sprite : Object { }
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class Font : Object { }
    public class AudioClip : Object { public float length { get; set; } }
    public class AnimationClip : Object { public float length { get; set; } = 1f; }
    public class AssetBundle : Object
    {
        public Object LoadAsset(string name) => null;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; } = new Material();
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get => points.Count; set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); } }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
    public class ParticleSystemRenderer : Renderer { }
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float duration { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public bool enableEmission { get; set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Light : Behaviour { public float intensity { get; set; } = 1f; public Color color { get; set; } = Color.white; }

    public class Camera : Behaviour
    {
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? allCameras.FirstOrDefault();
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        float Unit => 2 * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p) { var c = transform.position; return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, p.z + c.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name || state != null && state.EndsWith("." + name);
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        string state;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = true;
    }
    public class AnimationState
    {
        public AnimationClip clip { get; set; }
        public int layer { get; set; }
    }
    public class Animation : Behaviour, IEnumerable
    {
        public readonly List<AnimationState> states = new List<AnimationState>();
        public bool isPlaying { get; private set; }
        public bool Play(string animation) => isPlaying = true;
        public void CrossFade(string animation) => Play(animation);
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (t > b.time) continue;
                float d = b.time - a.time, u = d == 0 ? 0 : (t - a.time) / d, u2 = u * u, u3 = u2 * u;
                return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * d * a.outTangent + (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * d * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public Vector2 centerOfMass { get; set; }
        public Vector2 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector2 force) => velocity += force;
        public void MovePosition(Vector2 p) => position = p;
    }
    public class Rigidbody : Component
    {
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MoveRotation(Quaternion rot) => rotation = rot;
    }
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public virtual Bounds bounds => new Bounds((Vector3)((Vector2)transform.position + offset), Vector3.zero);
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public override Bounds bounds => new Bounds((Vector3)((Vector2)transform.position + offset), Vector3.Scale(size, transform.lossyScale));
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => new Bounds((Vector3)((Vector2)transform.position + offset), Vector3.one * (2 * radius));
    }
    public class SliderJoint2D : Behaviour { public Vector2 anchor { get; set; } }
    public class PlatformEffector2D : Behaviour { public bool useOneWay { get; set; } = true; }
    public struct ContactPoint2D { public Vector2 point { get; set; } public Vector2 normal { get; set; } }
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
        public Vector2 relativeVelocity { get; set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
    // No physics simulation: casts and overlaps find nothing.
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5) => default(RaycastHit2D);
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -5) => null;
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }
    }

    public delegate void AndroidJavaRunnable();
    // Not on Android: Java calls do nothing and return defaults.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default(T);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default(T);
        public T GetStatic<T>(string fieldName) => default(T);
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
    public class AndroidJavaProxy { public AndroidJavaProxy(string javaInterface) { } }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

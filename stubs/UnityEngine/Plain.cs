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
        /// <summary>
        /// Any non-empty byte array is accepted without decoding and width and height stay as they
        /// were, unlike Unity, which decodes the image and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data) { png = data ?? new byte[0]; return png.Length > 0; }
        /// <summary>
        /// Returns exactly the bytes last given to LoadImage, not an encoding of the pixels, since
        /// ReadPixels and Apply do nothing here.
        /// </summary>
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
        /// <summary>
        /// Always null in this stub, so no asset is ever found by name.
        /// </summary>
        public Object LoadAsset(string name) => null;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; } = new Material();
        /// <summary>
        /// Always a zero-size box at the transform's position, unlike Unity, whose renderer bounds
        /// cover the drawn geometry.
        /// </summary>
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
        /// <summary>
        /// With no camera tagged MainCamera this falls back to the first camera found, unlike
        /// Unity, where Camera.main is then null.
        /// </summary>
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? allCameras.FirstOrDefault();
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        float Unit => 2 * orthographicSize / Screen.height;
        /// <summary>
        /// Every camera is treated as orthographic, unrotated and full-screen; fieldOfView and rect
        /// are not used. For example, with orthographicSize 5 and a 1080-pixel screen height, one
        /// pixel is 10/1080 world units from the camera's position.
        /// </summary>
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
        /// <summary>
        /// isPlaying stays true until Stop is called, even after the clip would have ended, and
        /// PlayOneShot never sets it, unlike Unity.
        /// </summary>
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
        // The author's controller as far as scripts hear of it: the clip a trigger plays (its length and the animation
        // events it sends, "time:Function ..."). A trigger set during a clip waits for its end, as Unity keeps it set.
        readonly List<string> clips = new List<string>();
        string clip;
        float clipStart;
        int sent;
        static readonly List<Animator> playing = new List<Animator>();
        // A clip may name the state it plays (GetCurrentAnimatorStateInfo's name); by default the state is named as the trigger.
        readonly List<string> states = new List<string>();
        public void AddClip(string trigger, float length, string events, string stateName = null) { clips.Add(trigger + " " + length.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + events); states.Add(trigger + " " + (stateName ?? trigger)); }
        string[] Clip(string trigger) => clips.Select(c => c.Split(' ')).FirstOrDefault(w => w[0] == trigger);
        /// <summary>
        /// Only the reported state name changes; no clip is played and no animation events are
        /// sent, unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetTrigger(string name) { values[name] = true; if (Clip(name) != null && !playing.Contains(this)) playing.Add(this); }
        public void ResetTrigger(string name) => values.Remove(name);

        // Runs after Update, as Unity's animation step: sends the events that are due, then starts a waiting trigger's clip.
        internal static void Step()
        {
            foreach (var a in playing.ToArray())
            {
                if (a.destroyed || a.go == null || a.go.destroyed) { playing.Remove(a); continue; }
                if (!a.enabled || !a.go.activeInHierarchy) continue;
                if (a.clip != null)
                {
                    var w = a.Clip(a.clip).Skip(1).ToArray();
                    float t = Time.time - a.clipStart;
                    for (; a.sent + 1 < w.Length; a.sent++)
                    {
                        var e = w[a.sent + 1].Split(':');
                        if (float.Parse(e[0], System.Globalization.CultureInfo.InvariantCulture) > t) break;
                        a.go.SendMessage(e[1], null, SendMessageOptions.DontRequireReceiver);
                    }
                    if (a.sent + 1 < w.Length || t < float.Parse(w[0], System.Globalization.CultureInfo.InvariantCulture)) continue;
                    a.clip = null;
                }
                a.clip = a.clips.Select(c => c.Split(' ')[0]).FirstOrDefault(k => a.GetBool(k));
                if (a.clip == null) { playing.Remove(a); continue; }
                a.values.Remove(a.clip);
                a.state = a.states.Select(n => n.Split(' ')).First(n => n[0] == a.clip)[1];
                a.clipStart = Time.time;
                a.sent = 0;
            }
        }
        internal static void Reset() => playing.Clear();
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
        /// <summary>
        /// Returns true for any name and ignores the name, unlike Unity, which returns false when
        /// no animation of that name exists.
        /// </summary>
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
        /// <summary>
        /// The force is added straight to the velocity, with no mass or time step, unlike Unity's
        /// default force mode.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force;
        /// <summary>
        /// The body moves at once, not during the next physics step as in Unity.
        /// </summary>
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
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => go.GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 Size => Vector2.zero;
        // A flipped transform (negative scale) keeps a positive box.
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var o = Vector3.Scale(offset, s);
                return new Bounds(transform.position + new Vector3(o.x, o.y, 0), new Vector3(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y), 0));
            }
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A circle is tested everywhere as its bounding square, and rotation is never applied to
        /// any box, unlike Unity.
        /// </summary>
        internal override Vector2 Size => new Vector2(2 * radius, 2 * radius);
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
        public float distance { get; set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
    // Box physics, stepped after FixedUpdate: bodies fall under gravity and move by their velocity, stop on solid
    // colliders that have no body of their own, and trigger contacts send OnTriggerEnter2D/Stay2D/Exit2D to both sides.
    // Casts and overlaps test the active colliders' boxes.
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> ignored = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
        static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        static List<Collider2D> Active(int layerMask = -1) => EngineLoop.objects.Where(g => !g.destroyed && g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
            .SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed).ToList();
        static bool Overlap(Bounds a, Bounds b) => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        static KeyValuePair<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b) => a.GetHashCode() < b.GetHashCode() ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a);

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { if (ignore) ignored.Add(Pair(a, b)); else ignored.Remove(Pair(a, b)); }

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        /// <summary>
        /// Solid contacts only push bodies out; bodies never collide with one another, mass and
        /// FreezeRotation have no effect, and no OnCollisionEnter2D, Stay2D or Exit2D messages are
        /// sent, unlike Unity.
        /// </summary>
        internal static void Step(float dt)
        {
            var all = Active();
            var solid = all.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var body in all.Select(c => c.attachedRigidbody).Where(b => b != null && !b.isKinematic).Distinct().ToList())
            {
                var v = body.velocity + gravity * body.gravityScale * dt;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                body.transform.position += (Vector3)(v * dt);
                foreach (var c in body.go.GetComponentsInChildren<Collider2D>().Where(c => c.enabled && !c.isTrigger))
                    foreach (var s in solid)
                    {
                        Bounds a = c.bounds, b = s.bounds;
                        if (ignored.Contains(Pair(c, s)) || !Overlap(a, b)) continue;
                        // Pushed out along the shallower side; the speed into the collider stops.
                        float dx = a.center.x < b.center.x ? b.min.x - a.max.x : b.max.x - a.min.x, dy = a.center.y < b.center.y ? b.min.y - a.max.y : b.max.y - a.min.y;
                        if (Mathf.Abs(dy) <= Mathf.Abs(dx)) { body.transform.position += new Vector3(0, dy, 0); if (v.y * dy < 0) v.y = 0; }
                        else { body.transform.position += new Vector3(dx, 0, 0); if (v.x * dx < 0) v.x = 0; }
                    }
                body.velocity = v;
            }
            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            var boxes = all.Select(c => new KeyValuePair<Collider2D, Bounds>(c, c.bounds)).ToList();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider2D a = boxes[i].Key, b = boxes[j].Key;
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null) && a.go != b.go && Overlap(boxes[i].Value, boxes[j].Value)) now.Add(Pair(a, b));
                }
            foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) Send(p, "OnTriggerExit2D");
            touching = now;
        }

        // Each side hears of the other, on the collider's object and on its body's object.
        static void Send(KeyValuePair<Collider2D, Collider2D> p, string message)
        {
            foreach (var x in new[] { p, new KeyValuePair<Collider2D, Collider2D>(p.Value, p.Key) })
            {
                if (x.Key.destroyed || x.Value.destroyed) return;
                x.Key.go.SendMessage(message, x.Value, SendMessageOptions.DontRequireReceiver);
                var rb = x.Key.attachedRigidbody;
                if (rb != null && rb.go != x.Key.go) rb.go.SendMessage(message, x.Value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var hit = default(RaycastHit2D);
            var d = direction.normalized;
            foreach (var c in Active(layerMask))
            {
                Bounds b = c.bounds;
                float near = 0, far = distance;
                for (int k = 0; k < 2 && near <= far; k++)
                {
                    float o = k == 0 ? origin.x : origin.y, v = k == 0 ? d.x : d.y, lo = k == 0 ? b.min.x : b.min.y, hi = k == 0 ? b.max.x : b.max.y;
                    if (Mathf.Abs(v) < 1e-6f) { if (o < lo || o > hi) far = -1; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
                }
                // The reported normal always points back along the ray rather than out of the hit
                // face, unlike Unity, which gives the surface normal.
                if (near <= far && (hit.collider == null || near < hit.distance)) hit = new RaycastHit2D { collider = c, point = origin + d * near, distance = near, normal = -d };
            }
            return hit;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -5) => Active(layerMask).FirstOrDefault(c =>
        {
            Bounds b = c.bounds;
            float x = Mathf.Clamp(point.x, b.min.x, b.max.x) - point.x, y = Mathf.Clamp(point.y, b.min.y, b.max.y) - point.y;
            return x * x + y * y <= radius * radius;
        });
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

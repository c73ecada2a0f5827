// Stand-in for the Unity engine (not Unity's code): 2D colliders, renderers, sound, light and the animator,
// as plain data that the scripts set and the host reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract bool Overlaps(Collider2D other);

        internal static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float t = ab.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            return Vector2.Distance(p, a + ab * t);
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        internal static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return d1 * d2 <= 0 && d3 * d4 <= 0 && !(d1 == 0 && d2 == 0);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        internal bool Contains(Vector2 p) => Vector2.Distance(transform.position, p) <= WorldRadius;

        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D c) return Vector2.Distance(transform.position, c.transform.position) <= WorldRadius + c.WorldRadius;
            var pts = ((EdgeCollider2D)other).WorldPoints();
            for (int i = 0; i + 1 < pts.Length; i++)
                if (SegmentDistance(transform.position, pts[i], pts[i + 1]) <= WorldRadius) return true;
            return false;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal Vector2[] WorldPoints() => points.Select(p => (Vector2)transform.TransformPoint(p)).ToArray();

        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D c) return c.Overlaps(this);
            Vector2[] a = WorldPoints(), b = ((EdgeCollider2D)other).WorldPoints();
            for (int i = 0; i + 1 < a.Length; i++)
                for (int j = 0; j + 1 < b.Length; j++)
                    if (SegmentsCross(a[i], a[i + 1], b[j], b[j + 1])) return true;
            return false;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name) { this.name = name; }
        /// <summary>
        /// Copies only the name, not the colours set with SetColor, unlike Unity, where the copy
        /// keeps the source's properties.
        /// </summary>
        public Material(Material source) : this(source.name) { }

        public void SetColor(string property, Color value) => colors[property] = value;
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        Material[] shared = { new Material("Default") };
        bool instanced;

        /// <summary>The renderer's own copies of its materials, made on first use, as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }

        public Material material { get => materials[0]; set => materials = new[] { value }; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out var w) ? w : 0;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPositions(Vector3[] values) => Array.Copy(values, positions, Math.Min(values.Length, positions.Length));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }

        /// <summary>Host side: the clips played with PlayOneShot, last one last.</summary>
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true here until Stop, unlike Unity, where it turns false once the clip
        /// has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => oneShots.Add(c);
    }

    public class Light : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    /// <summary>
    /// Keeps the parameters the scripts set. Animation events are the engine's: the host attaches to a trigger
    /// a method and a delay, and that many seconds of game time after the trigger the method is sent to the
    /// animator's object.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        List<(string trigger, string method, float delay)> events = new List<(string, string, float)>();
        static readonly List<(Animator animator, string method, float due)> pending = new List<(Animator, string, float)>();

        public void AddEvent(string trigger, string method, float delay) => events = events.Append((trigger, method, delay)).ToList();

        /// <summary>Host side: the trigger that was set last.</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
            foreach (var e in events.Where(e => e.trigger == name)) pending.Add((this, e.method, Time.time + e.delay));
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;

        internal static void ClearEvents() => pending.Clear();

        internal static void RunEvents()
        {
            foreach (var p in pending.Where(p => p.due <= Time.time + 1e-5f).ToArray())
            {
                pending.Remove(p);
                if (p.animator && p.animator.gameObject.activeInHierarchy) p.animator.gameObject.SendMessage(p.method);
            }
        }
    }
}

// Stand-in for Unity's built-in components: they hold the state the scripts set and read; nothing is drawn,
// played or solved. Rigidbody2D moves by its velocity, Physics2D finds overlapping colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
    }

    public class Renderer : Component
    {
        Material _material;
        internal bool visible;
        public bool enabled = true;
        public int sortingOrder;
        public Material material => _material ??= new Material();
        /// <summary>
        /// Here sharedMaterial is the renderer's own material, unlike Unity, where material is a
        /// per-renderer copy of the shared one.
        /// </summary>
        public Material sharedMaterial => material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main =>
            EngineHost.objects.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        internal float halfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Clear does nothing here, whereas in Unity it removes live particles.
        /// </summary>
        public void Clear() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>
        /// GetBool here reports whether SetTrigger set that name. In Unity it reads a bool
        /// parameter, which triggers don't set.
        /// </summary>
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class Canvas : Behaviour
    {
        public bool pixelPerfect;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract bool Overlaps(Vector2 point, float radius);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Overlaps(Vector2 point, float r)
        {
            Vector3 d = (Vector2)transform.position - point;
            return d.magnitude <= radius + r;
        }
    }

    // A box of size 1×1 scaled by the object's localScale, unrotated.
    public class BoxCollider2D : Collider2D
    {
        internal override bool Overlaps(Vector2 point, float r)
        {
            var c = transform.position;
            var s = transform.localScale;
            float dx = Math.Max(Math.Abs(point.x - c.x) - Math.Abs(s.x) / 2, 0);
            float dy = Math.Max(Math.Abs(point.y - c.y) - Math.Abs(s.y) / 2, 0);
            return dx * dx + dy * dy <= r * r;
        }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
    }

    // Mass 1 and no gravity: forces change the velocity, which moves the object each fixed step.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            // The pair is stored in the order given, so (8, 10) and (10, 8) differ here. Unity
            // applies the setting both ways.
            if (ignore) ignored.Add((layer1, layer2));
            else ignored.Remove((layer1, layer2));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Overlaps(point, radius, layerMask).FirstOrDefault();

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (var c in Overlaps(point, radius, layerMask).Take(results.Length)) results[count++] = c;
            return count;
        }

        static IEnumerable<Collider2D> Overlaps(Vector2 point, float radius, int layerMask) =>
            EngineHost.objects.Where(o => (layerMask & 1 << o.layer) != 0 && o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled && c.Overlaps(point, radius));
    }
}

// Host side of the Unity stand-in: the build's scene list, one frame step at 60 frames a second, and the input
// for the next frame. Unity itself does this part on a device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float frameTime = 1f / 60;
        // Builders of the scenes by build index; each makes its objects with new GameObject.
        public static readonly List<Action> scenes = new List<Action>();
        public static readonly List<Exception> errors = new List<Exception>();
        public static bool quit;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static int activeScene = -1, pending = -1;
        internal static bool building;
        static double fixedTime;

        public static IReadOnlyList<GameObject> sceneObjects => objects;

        // A fresh start of the game: nothing kept from an earlier one but the files on disk.
        public static void Boot(int scene, int seed)
        {
            Random.rng = new System.Random(seed);
            PlayerPrefs.ints.Clear();
            Physics2D.ignored.Clear();
            Purchasing.Store.owned.Clear();
            errors.Clear();
            Time.now = fixedTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            quit = false;
            activeScene = -1;
            SceneManagement.SceneManager.LoadScene(scene);
            Step();
        }

        public static void Touch(TouchPhase phase, Vector2 position) =>
            Input.pendingTouches.Add(new Touch { phase = phase, position = position });

        public static void Key(KeyCode key) => Input.pendingKeys.Add(key);

        // An error in a script is logged and the game goes on, as in Unity.
        public static void Fail(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        static List<MonoBehaviour> Live() =>
            objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.live).ToList();

        static void Each(string message)
        {
            foreach (var b in Live()) if (b.live && b.started) b.Call(message);
        }

        static void LoadPending()
        {
            activeScene = pending;
            pending = -1;
            // The old scene's scripts get OnDisable as they are unloaded.
            foreach (var b in Live()) b.Deactivate();
            objects = new List<GameObject>();
            building = true;
            scenes[activeScene]();
            building = false;
            foreach (var o in objects.ToList())
                if (o.activeInHierarchy)
                    foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) b.Activate();
        }

        public static void Step()
        {
            if (pending >= 0) LoadPending();
            Time.frameCount++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Input.frameTouches = Input.pendingTouches.ToArray();
            Input.frameKeys = new HashSet<KeyCode>(Input.pendingKeys);
            Input.pendingTouches.Clear();
            Input.pendingKeys.Clear();

            foreach (var b in Live())
                if (b.live && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            while (fixedTime + Time.fixedDeltaTime <= Time.now)
            {
                fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                foreach (var rb in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody2D>()))
                    if (!rb.isKinematic) rb.transform.position += (Vector3)rb.velocity * Time.fixedDeltaTime;
            }
            Each("Update");
            foreach (var b in Live()) b.RunInvokes();
            foreach (var b in Live())
                foreach (var c in b.routines.ToList())
                    if (!c.done && c.frame < Time.frameCount && !(c.wait is WaitForEndOfFrame) && (!(c.wait is WaitForSeconds) || Time.now >= c.due))
                        b.Resume(c);
            Each("LateUpdate");
            CheckVisibility();
            foreach (var b in Live())
                foreach (var c in b.routines.ToList())
                    if (!c.done && c.wait is WaitForEndOfFrame) b.Resume(c);
            Input.frameTouches = new Touch[0];
            Input.frameKeys.Clear();
        }

        // OnBecameInvisible, once, when a shown sprite (1×1 scaled by localScale) leaves Camera.main's view.
        static void CheckVisibility()
        {
            var cam = Camera.main;
            if (cam == null) return;
            var c = cam.transform.position;
            foreach (var r in objects.SelectMany(o => o.GetComponents<SpriteRenderer>()).ToList())
            {
                var p = r.transform.position;
                var s = r.transform.localScale;
                bool shown = r.enabled && r.gameObject.activeInHierarchy
                    && Math.Abs(p.x - c.x) <= cam.halfWidth + Math.Abs(s.x) / 2
                    && Math.Abs(p.y - c.y) <= cam.orthographicSize + Math.Abs(s.y) / 2;
                if (r.visible && !shown) r.gameObject.SendMessage("OnBecameInvisible");
                r.visible = shown;
            }
        }
    }
}

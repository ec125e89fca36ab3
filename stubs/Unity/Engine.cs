// Stand-in for Unity's player loop, time, input, camera and scene loading. It is not Unity: a plain
// frame loop that the host drives one frame at a time (Engine.Step), with one fixed step a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static bool building;
        internal static double now;
        static int frame;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public int frame;
        }

        // One frame: a pending scene load, Start, FixedUpdate, physics, Update, coroutines, audio,
        // LateUpdate, then the objects destroyed during the frame go.
        public static void Step()
        {
            SceneManagement.SceneManager.LoadPending();
            frame++;
            now += Time.deltaTime;
            Each("Start");
            // Exactly one FixedUpdate and one physics step run per frame, while Unity runs as many
            // fixed steps as the elapsed time calls for, zero or more.
            Each("FixedUpdate");
            Physics();
            Each("Update");
            foreach (var routine in routines.ToArray())
            {
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frame && now + 1e-6 >= routine.until)
                {
                    Resume(routine);
                }
            }
            foreach (var source in Live<AudioSource>())
            {
                source.Advance(Time.deltaTime);
            }
            Each("LateUpdate");
            foreach (var target in doomed.ToArray())
            {
                Remove(target);
            }
            doomed.Clear();
            Input.EndFrame();
        }

        // Destroys everything, kept objects too, so that a new game starts clean.
        public static void Reset()
        {
            objects.ToList().ForEach(Remove);
            routines.Clear();
            touching.Clear();
            doomed.Clear();
            Input.mousePosition = default;
        }

        // A prefab is held by the scene but is not in it: it gets no callbacks, only its copies do.
        public static GameObject MakePrefab(GameObject root)
        {
            objects.Remove(root);
            root.transform.children.ForEach(c => MakePrefab(c.gameObject));
            return root;
        }

        internal static void Remove(Object target)
        {
            target.destroyed = true;
            if (target is GameObject gameObject)
            {
                gameObject.transform.children.ToList().ForEach(c => Remove(c.gameObject));
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        // Awake, once, for each component of an active object in the scene.
        internal static void Wake(GameObject gameObject)
        {
            if (building || !objects.Contains(gameObject) || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            gameObject.transform.children.ToList().ForEach(c => Wake(c.gameObject));
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.until = now + (routine.body.Current is YieldInstruction wait ? wait.seconds : 0f);
        }

        static T[] Live<T>() where T : Object
        {
            return Object.FindObjectsByType<T>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        }

        static void Each(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                // Start goes to those not started yet, the other messages only to those started.
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy || behaviour.started == (message == "Start"))
                {
                    continue;
                }
                behaviour.started = true;
                Send(behaviour, message);
            }
        }

        static void Physics()
        {
            foreach (var body in Live<Rigidbody2D>())
            {
                body.Integrate(Time.deltaTime);
            }
            var colliders = Live<CircleCollider2D>().Where(c => c.enabled).ToList();
            var overlaps = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // The Rigidbody2D is looked for only on the colliders' own objects, while
                    // Unity also counts a body on a parent.
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                        && ((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude < a.radius + b.radius)
                    {
                        overlaps.Add((a, b));
                    }
                }
            }
            // A collider that is disabled or destroyed while it overlaps ends with an exit.
            overlaps.Except(touching).ToList().ForEach(p => Trigger("OnTriggerEnter2D", p.Item1, p.Item2));
            touching.Except(overlaps).ToList().ForEach(p => Trigger("OnTriggerExit2D", p.Item1, p.Item2));
            touching = overlaps;
        }

        // Both objects' scripts hear of it, each given the other's collider.
        static void Trigger(string message, Collider2D a, Collider2D b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (!self.gameObject.destroyed)
                {
                    self.gameObject.SendMessage(message, other);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here, while Unity's deltaTime is the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedTime => (float)Engine.now;
    }

    public class YieldInstruction
    {
        internal float seconds;
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        /// <summary>
        /// Waits in real time count on the same game clock as WaitForSeconds here; in Unity they
        /// ignore Time.timeScale.
        /// </summary>
        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public enum KeyCode
    {
        Return,
        Escape,
        Space,
        A,
        D,
        E,
        S,
        W,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        Mouse0
    }

    // The host sets held keys (Mouse0 for the left button) and the pointer between frames.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only Mouse0 is defined, so buttons 1 and 2 map to undefined KeyCode values that the
            // host's Run never sets, and they read false.
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
        }
    }

    // A screen of a fixed size whose centre is at the camera's position.
    public class Camera : Behaviour
    {
        public const float ScreenWidth = 800f, ScreenHeight = 600f, PixelsPerUnit = 50f;
        public float nearClipPlane = 0.3f;

        public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
            .FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// The screen is fixed at 800 by 600 with 50 pixels a unit, where Unity uses the camera's
        /// projection and the real screen. Pixel (400, 300) maps to the camera's own x and y, and
        /// (450, 300) to one unit to the right of it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            return new Vector3(centre.x + (position.x - ScreenWidth / 2f) / PixelsPerUnit,
                centre.y + (position.y - ScreenHeight / 2f) / PixelsPerUnit, centre.z + position.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        static (string name, Action build)[] scenes = new (string, Action)[0];
        static Scene active;
        static int pending = -1;

        // The host's part: the scenes in build order, each built by code as its scene file would be.
        public static void Register(params (string name, Action build)[] buildOrder)
        {
            scenes = buildOrder;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            // An unknown name gives index -1, so nothing loads and no error shows, while Unity
            // logs an error for a scene not in the build.
            pending = Array.FindIndex(scenes, s => s.name == sceneName);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        // Runs at the start of the next frame, as Unity's LoadScene does.
        internal static void LoadPending()
        {
            if (pending < 0)
            {
                return;
            }
            active = new Scene { buildIndex = pending, name = scenes[pending].name };
            pending = -1;
            Engine.objects.Where(g => g.transform.parent is null && !g.kept).ToList().ForEach(Engine.Remove);
            Engine.building = true;
            scenes[active.buildIndex].build();
            Engine.building = false;
            Engine.objects.ToList().ForEach(Engine.Wake);
        }
    }
}

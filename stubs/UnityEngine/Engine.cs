// Stand-in for the Unity engine, which can't run here: the frame loop, time, physics, coroutines,
// invokes, input and scene loading. The host hands in a scene builder and runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string method;
            public double at;
            public int frame;
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>
        /// Builds the named scene's objects, as the editor's scene file would.
        /// </summary>
        public static System.Action<string> sceneBuilder;
        public static bool quit;
        internal static List<Pending> pending = new List<Pending>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static string sceneToLoad;
        internal static double time;
        static int frame;
        static bool building;
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        /// <summary>
        /// One frame of 0.02 s: a physics step, Start and Update, due invokes and coroutines, async
        /// loads, then a pending scene load.
        /// </summary>
        public static void Frame()
        {
            time += Time.deltaTime;
            frame++;
            if (Time.timeScale > 0)
            {
                Step();
            }
            foreach (MonoBehaviour b in Running().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Running().Where(b => b.started))
            {
                Send(b, "Update");
            }
            foreach (Pending p in pending.ToArray())
            {
                if (p.owner.destroyed)
                {
                    pending.Remove(p);
                }
                else if (p.owner.gameObject.activeInHierarchy && frame >= p.frame && time + 1e-6 >= p.at)
                {
                    Resume(p);
                }
            }
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.allowSceneActivation)
                {
                    Application.LoadLevel(op.scene);
                    op.isDone = true;
                }
                op.progress = System.Math.Min(.9f, op.progress + .1f);
            }
            if (sceneToLoad != null)
            {
                Load();
            }
            keys.Clear();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!b.destroyed && b.awoken && b.enabled && go.activeInHierarchy)
                    {
                        yield return b;
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes it.
        /// </summary>
        static void Load()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            objects.Where(go => !go.root.kept).ToList().ForEach(go => go.Destroy());
            loads.Clear();
            touching.Clear();
            Application.loadedLevelName = name;
            building = true;
            sceneBuilder(name);
            building = false;
            Wake(null);
        }

        /// <summary>
        /// Runs Awake once for each behaviour active in hierarchy under root (all objects when
        /// null); while a scene is being built, it waits for the end of the build.
        /// </summary>
        internal static void Wake(GameObject root)
        {
            if (building)
            {
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                for (Transform t = go.transform; t is not null; t = t.parent)
                {
                    if (root is null || t.gameObject == root)
                    {
                        foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                        {
                            if (!b.awoken && !b.destroyed && go.activeInHierarchy)
                            {
                                b.awoken = true;
                                Send(b, "Awake");
                            }
                        }
                        break;
                    }
                }
            }
        }

        internal static object Send(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Run(MonoBehaviour owner, object routine)
        {
            Resume(new Pending { owner = owner, routine = (IEnumerator)routine });
        }

        /// <summary>
        /// Calls a due invoke, or runs a coroutine to its next yield: null waits a frame,
        /// WaitForSeconds that much scaled time.
        /// </summary>
        internal static void Resume(Pending p)
        {
            pending.Remove(p);
            if (p.routine == null)
            {
                Send(p.owner, p.method);
            }
            else if (p.routine.MoveNext())
            {
                p.at = time + ((p.routine.Current as WaitForSeconds)?.seconds ?? 0);
                p.frame = frame + 1;
                pending.Add(p);
            }
        }

        /// <summary>
        /// One physics step over the enabled box colliders of active objects, sending the trigger
        /// and collision messages to the behaviours of both objects of each overlapping pair.
        /// </summary>
        static void Step()
        {
            BoxCollider[] boxes = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider>()).Where(c => c.enabled).ToArray();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    if (boxes[i].gameObject != boxes[j].gameObject && Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in now)
            {
                bool first = !touching.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    if (first)
                    {
                        Tell(a, b, "OnTriggerEnter");
                    }
                    Tell(a, b, "OnTriggerStay");
                }
                else if (first)
                {
                    Tell(a, b, "OnCollisionEnter");
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in touching.Except(now).Where(t => t.Item1.isTrigger || t.Item2.isTrigger))
            {
                Tell(a, b, "OnTriggerExit");
            }
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return System.Math.Abs(d.x) * 2 < a.size.x + b.size.x && System.Math.Abs(d.y) * 2 < a.size.y + b.size.y && System.Math.Abs(d.z) * 2 < a.size.z + b.size.z;
        }

        static void Tell(BoxCollider a, BoxCollider b, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                object arg = message == "OnCollisionEnter" ? new Collision { gameObject = other.gameObject } : other;
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    Send(m, message, arg);
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime => .02f * timeScale;

        public static float time => (float)Engine.time;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone;
    }

    public static class Application
    {
        /// <summary>
        /// Set by the host.
        /// </summary>
        public static string persistentDataPath;
        public static string loadedLevelName;

        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.sceneToLoad = name;
        }

        /// <summary>
        /// Progress grows each frame up to 0.9; once activation is allowed, the scene loads.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { scene = name };
            Engine.loads.Add(op);
            return op;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Opening " + url);
        }

        public static void Quit()
        {
            Debug.Log("Quit");
            Engine.quit = true;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }
}

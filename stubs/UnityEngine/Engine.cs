// Stand-in for the Unity engine, which can't run here: frames, time, physics, coroutines, input
// and scene loading. The host hands in a scene builder, presses keys and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public double at;
        public int frame;
    }

    public static readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// Builds the named scene's objects, as the editor's scene file would.
    /// </summary>
    public static Action<string> sceneBuilder;
    public static bool quit;
    public static List<AsyncOperation> loads = new List<AsyncOperation>();
    internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
    internal static string sceneToLoad;
    internal static double time;
    static List<Routine> routines = new List<Routine>();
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
        routines.RemoveAll(r => r.owner.destroyed);
        foreach (Routine r in routines.ToArray())
        {
            if (!r.owner.destroyed && r.owner.gameObject.activeInHierarchy && frame >= r.frame && time + 1e-6 >= r.at)
            {
                Resume(r);
            }
        }
        foreach (AsyncOperation op in loads.ToArray())
        {
            op.progress = Math.Min(.9f, op.progress + .1f);
            if (op.allowSceneActivation)
            {
                Application.LoadLevel(op.scene);
                op.isDone = true;
            }
        }
        if (sceneToLoad != null && loads.All(op => op.allowSceneActivation))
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
        objects.Where(go => !go.root.kept).ToList().ForEach(go => go.Destroy());
        loads.Clear();
        touching.Clear();
        Application.loadedLevelName = sceneToLoad;
        sceneToLoad = null;
        building = true;
        sceneBuilder(Application.loadedLevelName);
        building = false;
        Wake(null);
    }

    /// <summary>
    /// Runs Awake once for each behaviour (only that one, unless null) whose object is active in
    /// hierarchy; while a scene is being built, it waits for the end of the build.
    /// </summary>
    internal static void Wake(MonoBehaviour only)
    {
        if (building)
        {
            return;
        }
        foreach (MonoBehaviour b in objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray())
        {
            if ((only is null || b == only) && !b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }
    }

    internal static object Send(object target, string method, params object[] args)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    internal static void Run(MonoBehaviour owner, object steps)
    {
        Resume(new Routine { owner = owner, steps = (IEnumerator)steps });
    }

    /// <summary>
    /// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much scaled time.
    /// </summary>
    static void Resume(Routine r)
    {
        routines.Remove(r);
        if (r.steps.MoveNext())
        {
            r.at = time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
            r.frame = frame + 1;
            routines.Add(r);
        }
    }

    /// <summary>
    /// One physics step over the enabled box colliders of active objects: each overlapping pair
    /// of different objects sends its trigger or collision messages to both objects' behaviours.
    /// </summary>
    static void Step()
    {
        BoxCollider[] boxes = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider>()).Where(c => c.enabled).ToArray();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        for (int i = 0; i < boxes.Length; i++)
        {
            for (int j = i + 1; j < boxes.Length; j++)
            {
                Vector3 d = boxes[i].transform.position - boxes[j].transform.position;
                Vector3 s = boxes[i].size + boxes[j].size;
                if (boxes[i].gameObject != boxes[j].gameObject && Math.Abs(d.x) * 2 < s.x && Math.Abs(d.y) * 2 < s.y && Math.Abs(d.z) * 2 < s.z)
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
        foreach ((BoxCollider a, BoxCollider b) in touching.Except(now).Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
        {
            Tell(a, b, "OnTriggerExit");
        }
        touching = now;
    }

    static void Tell(Collider a, Collider b, string message)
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
    /// Loads the scene at the end of the frame, but not while an async load holds its activation.
    /// </summary>
    public static void LoadLevel(string name)
    {
        Engine.sceneToLoad = name;
    }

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
        Console.WriteLine(message);
    }
}

public static class AudioListener
{
    public static bool pause;
}

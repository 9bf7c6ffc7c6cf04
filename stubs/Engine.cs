// Stand-in for the Unity engine (not Unity's code): the player loop. It sends the messages
// (Awake, Start, FixedUpdate, Update, OnDestroy), runs coroutines, destroys objects at the end of
// the frame and loads the scenes that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<GameObject> pending = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int hold, frame, fixedSteps;

        internal static IEnumerable<GameObject> All() => roots.ToArray().SelectMany(r => Tree(r.gameObject));

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));
        }

        private static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && !b.gameObject.dying && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Call(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                if (method?.Invoke(behaviour, null) is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void Send(string message, Func<MonoBehaviour, bool> filter)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Live(b) && filter(b))
                {
                    Call(b, message);
                }
            }
        }

        // Awake runs once an object is active and no copy or scene load is under way.
        internal static void Awaken(GameObject gameObject)
        {
            if (hold > 0 || gameObject.destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    // Only Awake is sent on activation here; Unity also sends OnEnable to enabled
                    // behaviours, and OnDisable when an object is deactivated, which nothing here
                    // sends.
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            coroutine.frame = frame;
            coroutine.step = fixedSteps;
            coroutine.since = Time.time;
            routines.Add(coroutine);
        }

        private static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (routines.Contains(c) && ready(c))
                {
                    routines.Remove(c);
                    Step(c);
                }
            }
        }

        private static bool ReadyAfterUpdate(Coroutine c)
        {
            return c.frame < frame && c.routine.Current switch
            {
                WaitForSeconds wait => Time.time >= c.since + wait.seconds,
                WaitUntil wait => wait.predicate(),
                WaitForEndOfFrame or WaitForFixedUpdate => false,
                _ => true
            };
        }

        internal static void RunFrame()
        {
            frame++;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            while ((fixedSteps + 1) * (double)Time.fixedDeltaTime <= frame / 60.0 + 1e-9)
            {
                fixedSteps++;
                Send("FixedUpdate", b => b.started);
                Resume(c => c.routine.Current is WaitForFixedUpdate && c.step < fixedSteps);
            }
            // Unity sends LateUpdate after Update; this loop never does.
            Send("Update", b => b.started);
            Resume(ReadyAfterUpdate);
            while (pending.Count > 0)
            {
                GameObject[] now = pending.ToArray();
                pending.Clear();
                foreach (GameObject gameObject in now)
                {
                    DestroyNow(gameObject);
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b is HorizontalOrVerticalLayoutGroup layout && Live(b))
                {
                    layout.Arrange();
                }
            }
            Resume(c => c.routine.Current is WaitForEndOfFrame);
        }

        internal static void Destroy(GameObject gameObject)
        {
            if (!gameObject.dying)
            {
                gameObject.dying = true;
                pending.Add(gameObject);
            }
        }

        // Destroys an object with its children: OnDestroy, then == null.
        internal static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            GameObject[] tree = Tree(gameObject).ToArray();
            foreach (MonoBehaviour b in tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            gameObject.transform.Siblings.Remove(gameObject.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            behaviours.RemoveAll(b => b.destroyed);
            routines.RemoveAll(c => c.owner.destroyed);
        }

        internal static void Load(Action build)
        {
            foreach (Transform root in roots.ToArray())
            {
                if (!root.gameObject.keep)
                {
                    DestroyNow(root.gameObject);
                }
            }
            hold++;
            try
            {
                build();
            }
            finally
            {
                hold--;
            }
            foreach (Transform root in roots.ToArray())
            {
                Awaken(root.gameObject);
            }
        }

        internal static void Quit()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.gameObject);
            }
            pending.Clear();
            routines.Clear();
            frame = fixedSteps = 0;
        }
    }

    public static class Application
    {
        // The game ends: every object is destroyed, so OnDestroy runs.
        public static void Quit() => Engine.Quit();

        // Stand-in only: the host runs frames, 60 a second.
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
            }
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;

        /// <summary>
        /// Time moves by exactly one sixtieth of a second per frame, unlike Unity's, which follows
        /// real elapsed time; so with the 0.02 step, FixedUpdate runs 50 times in every 60 frames.
        /// </summary>
        internal static float time => Engine.frame / 60f;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    // Debug output goes to standard error, so that standard output is what the screen shows.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in only: the host registers the code that builds each scene.
        public static void AddScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            active = new Scene { buildIndex = sceneBuildIndex };
            // The scene is built and awoken within this call, and sceneLoaded fires before it
            // returns, where Unity's LoadScene finishes loading in the next frame.
            Engine.Load(scenes[sceneBuildIndex]);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

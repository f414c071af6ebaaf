// Stand-in for Unity's player loop and its services: scene loading, Awake/Start/Update, coroutines,
// touch input, time, PlayerPrefs, StreamingAssets and WWW for file:// addresses. A host registers a builder
// for each scene, loads the first one with SceneManager.LoadScene and runs frames with Runtime.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scripts' lifecycle from shared static lists. Each Frame wakes new behaviours,
    /// starts and updates the active ones, advances coroutines by a fixed deltaTime and builds any
    /// pending scene with its registered builder.
    /// </summary>
    public static class Runtime
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string sceneName;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static string pendingScene;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        private class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;
        }

        // One frame: Start for behaviours not yet started, Update, coroutines started before this frame,
        // then a scene asked for loads. A tap is a frame with one touch, which Unity also reports as Fire1;
        // a mouse click is Fire1 with no touch.
        public static void Frame(bool tap = false, bool click = false)
        {
            Coroutine[] waiting = coroutines.ToArray();
            AwakeNew();
            Input.touches = tap ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0];
            Input.fire1Down = tap || click;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                // Neither Start nor Update checks enabled, unlike Unity, which skips both for
                // disabled behaviours.
                if (!behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            Input.touches = new Touch[0];
            Input.fire1Down = false;
            foreach (Coroutine coroutine in waiting)
            {
                coroutine.wait -= Time.deltaTime;
                if (coroutines.Contains(coroutine) && coroutine.wait <= 0)
                {
                    Step(coroutine);
                }
            }
            if (pendingScene != null)
            {
                Load();
            }
        }

        private static void Load()
        {
            sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.parent == null && !obj.keptOnLoad)
                {
                    Destroy(obj);
                }
            }
            scenes[sceneName]();
            AwakeNew();
        }

        private static void AwakeNew()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            }
        }

        // Unity finds Awake, Start and Update by name, private or not.
        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found != null)
            {
                found.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        // As in Unity, a coroutine runs at once up to its first yield.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
        }

        // null waits a frame, WaitForSeconds that much game time; WWW has loaded by then.
        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.wait = wait == null ? 0 : wait.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.RemoveAll(coroutine => coroutine.owner == owner);
        }

        internal static void Destroy(Object target)
        {
            if (target is GameObject obj)
            {
                foreach (GameObject child in obj.children.ToArray())
                {
                    Destroy(child);
                }
                foreach (Component component in obj.components.ToArray())
                {
                    Destroy(component);
                }
                objects.Remove(obj);
                if (obj.parent != null)
                {
                    obj.parent.children.Remove(obj);
                }
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour)
                {
                    behaviour.destroyed = true;
                    behaviours.Remove(behaviour);
                    StopCoroutines(behaviour);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed, unlike Unity, where it is the measured length of the last frame; 50 frames make
        /// one second.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        internal static bool fire1Down;

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetButtonDown(string buttonName)
        {
            // Any name but Fire1 gives false, unlike Unity, which reports whatever buttons its
            // Input Manager defines.
            return buttonName == "Fire1" && fire1Down;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // No network here: reads file:// addresses, at once.
    public class WWW
    {
        public readonly string text;

        public WWW(string url)
        {
            // Reads at once and lets a missing file throw, unlike Unity's WWW, which loads in the
            // background and reports a failure in its error field.
            text = File.ReadAllText(new Uri(url).LocalPath);
        }
    }

    public static class Application
    {
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string openedURL;

        // No browser here: logs the address and remembers it.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            openedURL = url;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // A key=value file that survives between runs; path points it elsewhere.
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static Dictionary<string, string> Values()
        {
            if (loadedFrom != path)
            {
                loadedFrom = path;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path).Where(line => line.Contains('=')))
                    {
                        values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                    }
                }
            }
            return values;
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Values().TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
        }

        public static void Save()
        {
            // Only Save writes the file, unlike Unity, which also writes PlayerPrefs when the
            // application quits.
            File.WriteAllLines(path, Values().Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scene loads at the end of the frame, as in Unity.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Runtime.pendingScene = sceneName;
        }
    }
}

// Stand-in for the Unity engine's host side (not the engine itself): the scene, the frame loop and
// scene loading, driven by the start (example/) and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(float time, MonoBehaviour behaviour, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneToLoad;
        internal static System.Random random = new System.Random(0);
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static int frame;

        /// <summary>Keys held and axis values for the next frames.</summary>
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        /// <summary>Every line printed (logs, sounds, triggers, returned values), in order.</summary>
        public static readonly List<string> Printed = new List<string>();
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Empty scene, time 0, no input, PlayerPrefs read again from the file.</summary>
        public static void Reset() {
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            started.Clear();
            Printed.Clear();
            Keys.Clear();
            Axes.Clear();
            Input.Advance();
            Input.Advance();
            Physics2D.touching.Clear();
            PlayerPrefs.Reload();
            random = new System.Random(0);
            sceneToLoad = null;
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
        }

        /// <summary>
        /// Runs one frame of 0.02 s. The animation events, if any, are delivered after Update and
        /// before LateUpdate.
        /// </summary>
        public static void Step(Action animationEvents = null) {
            frame++;
            Time.time = frame * 0.02f;
            Time.deltaTime = 0.02f;
            Input.Advance();
            foreach (MonoBehaviour b in Behaviours()) {
                if (started.Add(b)) {
                    Call(b, "Start");
                }
            }
            Send("FixedUpdate");
            Physics2D.Step();
            Send("Update");
            animationEvents?.Invoke();
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList()) {
                invokes.Remove(due);
                if (due.behaviour) {
                    Call(due.behaviour, due.method);
                }
            }
            Send("LateUpdate");
            doomed.ForEach(Remove);
            doomed.Clear();
            if (sceneToLoad != null) {
                objects.Where(o => o.transform.parent is null && !o.kept).ToList().ForEach(Remove);
                string scene = sceneToLoad;
                sceneToLoad = null;
                scenes[scene]();
            }
        }

        internal static void Print(string line) {
            Printed.Add(line);
            Console.WriteLine("  " + line);
        }

        /// <summary>Calls a method by name, public or private; prints what it returns, if anything.</summary>
        internal static void Call(MonoBehaviour b, string method, object value = null) {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) {
                return;
            }
            object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            if (m.ReturnType != typeof(void)) {
                Print($"{b.gameObject.name}.{method}: {result}");
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static void Send(string method) {
            foreach (MonoBehaviour b in Behaviours().Where(started.Contains)) {
                Call(b, method);
            }
        }

        static void Remove(GameObject go) {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) {
                Remove(child.gameObject);
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// <summary>Host side: the method that builds the scene of that name.</summary>
        public static void Register(string sceneName, Action build) => Engine.scenes[sceneName] = build;

        /// <summary>At the end of the frame every object not kept leaves, and the scene is built.</summary>
        public static void LoadScene(string sceneName) {
            if (!Engine.scenes.ContainsKey(sceneName)) {
                throw new ArgumentException("No scene registered as " + sceneName);
            }
            Engine.sceneToLoad = sceneName;
        }
    }
}

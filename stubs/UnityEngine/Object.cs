// Stand-in for the Unity engine (not the engine itself): objects, components, game objects and
// transforms, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;
        internal virtual bool Gone => destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.Gone;
        // A destroyed object equals null, as in the engine.
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Copies the original's whole game object. Fields that point inside the original point at
        /// the copy; any other keeps its value.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Clone(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform))) {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType) {
                    // Every instance field is copied, private ones included; Unity's Instantiate
                    // copies only serialized fields and leaves the rest at their defaults.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        object value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object inCopy) ? inCopy : value);
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The copy is always made active, whereas in Unity it takes the original's active
            // state, so an inactive original gives an inactive copy.
            copy.SetActive(true);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject(parent is null ? source.name + "(Clone)" : source.name) { layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1)) {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children) {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>The object and its children leave the scene at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Gone => destroyed || gameObject.Gone;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Only the flag changes; Unity would also call OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Calls the method, public or private, on each MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null) {
            // A method that no script has is skipped silently, while Unity's default is to log an
            // error when a message has no receiver.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
                Engine.Call(b, methodName, value);
            }
        }
    }

    /// <summary>
    /// The world position is the parent's plus localPosition; a parent's rotation and scale are
    /// not applied.
    /// </summary>
    public class Transform : Component {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Vector3 position {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Vector3 eulerAngles {
            get => rotation.eulerAngles;
            set => rotation.eulerAngles = value;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent {
            get => _parent;
            set {
                Vector3 world = position;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public class HideInInspector : Attribute { }
}
